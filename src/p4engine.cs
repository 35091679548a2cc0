/*
 * Emulates a set of 32-bit x86 instructions in source-then-destination operand order, over a
 * register file and a flag set kept in dictionaries, with memory reached through parent.mr.
 * executeOpcode runs one instruction per call. It reads operands through getValueFrom, writes them
 * through saveValueTo and computes addresses through getPointerTo, then advances epc. Because of
 * that final step, jumps store the label index minus one. Calls to _printf and _scanf are serviced
 * in place from a format pointer and argument slots on the stack. Faults are thrown as numeric
 * code strings, which errorChecking.getErrorText turns into text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Pentium4emulator
{
    public partial class p4engine
    {
        /// <summary>
        /// Offset added to pushed return addresses. ret accepts only stack values at or above it,
        /// so a call at instruction 12 pushes 60012 and execution resumes at instruction 13.
        /// </summary>
        private const int codesegment = 60000;

        /// <summary>
        /// Among these flags, executeOpcode sets and reads only zero and carry; resetflags clears
        /// all of them.
        /// </summary>
        private enum flags
        {
            overflow = 0,
            sign = 1,
            zero = 2,
            auxiliarycarry = 3,
            parity = 4,
            carry = 5,
            tf = 6,
            iflag = 7,
            df = 8,
            nt = 9,
            rf = 10
        };

        /// <summary>
        /// Labels and return addresses both resolve to values that are written straight into epc,
        /// so it counts instructions, not memory bytes.
        /// </summary>
        public enum regtype
        {
            eax = 0,
            ebx = 1,
            ecx = 2,
            edx = 3,
            esi = 4,
            edi = 5,
            esp = 6,
            ebp = 7,
            epc = 8
        };


        private Form1 parent;
        private myRam ram;

        /// <summary>
        /// Each register and flag key is added in the constructor; getReg and the flag reads index
        /// them directly, and setReg overwrites an existing entry.
        /// </summary>
        private Dictionary<regtype, int> registers = new Dictionary<regtype, int>(10);
        private Dictionary<flags, bool> flag = new Dictionary<flags, bool>(12);


        public p4engine(myRam _ram, Form1 _parent)
        {
            ram = _ram;
            parent = _parent;

            registers.Add(regtype.eax, 0);
            registers.Add(regtype.ebx, 0);
            registers.Add(regtype.ecx, 0);
            registers.Add(regtype.edx, 0);
            registers.Add(regtype.esp, 0);
            registers.Add(regtype.ebp, 0);
            registers.Add(regtype.esi, 0);
            registers.Add(regtype.edi, 0);
            registers.Add(regtype.epc, 0);

            flag.Add(flags.auxiliarycarry, false);
            flag.Add(flags.carry, false);
            flag.Add(flags.df, false);
            flag.Add(flags.iflag, false);
            flag.Add(flags.nt, false);
            flag.Add(flags.overflow, false);
            flag.Add(flags.parity, false);
            flag.Add(flags.rf, false);
            flag.Add(flags.sign, false);
            flag.Add(flags.tf, false);
            flag.Add(flags.zero, false);

        }

        public int getReg(regtype r)
        {
            return registers[r];
        }

        internal void resetflags()
        {
            flag[flags.auxiliarycarry] = false;
            flag[flags.carry] = false;
            flag[flags.df] = false;
            flag[flags.iflag] = false;
            flag[flags.nt] = false;
            flag[flags.overflow] = false;
            flag[flags.parity] = false;
            flag[flags.rf] = false;
            flag[flags.sign] = false;
            flag[flags.tf] = false;
            flag[flags.zero] = false;
        }

        public void setReg(regtype r, int i)
        {
            registers[r] = i;
        }


        /// <summary>
        /// Parses scanf input. A leading "0x" or "-0x" selects hexadecimal, so "0x1A" gives 26 and
        /// "-0x10" gives -16; anything else goes to decimal int.Parse. The prefix check is
        /// case-sensitive and runs after trimming, and parse failures propagate as exceptions.
        /// </summary>
        private int getGoodInt(string numberstring)
        {
            numberstring = numberstring.Trim();
            if (numberstring.StartsWith("0x"))
            {
                numberstring = numberstring.Substring(2);
                return int.Parse(numberstring, System.Globalization.NumberStyles.HexNumber);
            }
            else
                if (numberstring.StartsWith("-0x"))
            {
                numberstring = numberstring.Substring(3);
                return -int.Parse(numberstring, System.Globalization.NumberStyles.HexNumber);
            }
            else
                return int.Parse(numberstring);
        }

        /// <summary>
        /// op1 is the source and op2 the destination for two-operand forms, while negl, incl, decl,
        /// pushl and popl use op1 alone. An unknown opcode only advances epc.
        /// </summary>
        internal void executeOpcode(string opcode, Operand op1, Operand op2)
        {
            int tmp = 0;
            switch (opcode)
            {
                case "movl":
                    tmp = getValueFrom(op1);
                    saveValueTo(op2, tmp);
                    break;
                case "addl":
                    tmp = getValueFrom(op1);
                    tmp = tmp + getValueFrom(op2);
                    saveValueTo(op2, tmp);
                    // Only the zero flag changes here; carry keeps the value left by the last cmpl
                    // or resetflags.
                    flag[flags.zero] = tmp == 0;
                    break;
                case "subl":
                    // Destination minus source: with eax = 10 and a source of 3, eax becomes 7.
                    tmp = getValueFrom(op2);
                    tmp = tmp - getValueFrom(op1);
                    saveValueTo(op2, tmp);
                    flag[flags.zero] = tmp == 0;
                    break;
                case "imul":
                    tmp = getValueFrom(op1);
                    // With no second operand the product goes to eax; otherwise it goes to op2. No
                    // flag is updated in either branch.
                    if (op2.AddressingMode == addressingMode.nullOperand)
                    {
                        tmp = tmp * getReg(regtype.eax);
                        setReg(regtype.eax, tmp);
                    }
                    else
                    {
                        tmp = tmp * getValueFrom(op2);
                        saveValueTo(op2, tmp);
                    }
                    break;
                case "andl":
                    tmp = getValueFrom(op1);
                    tmp = tmp & getValueFrom(op2);
                    saveValueTo(op2, tmp);
                    flag[flags.zero] = tmp == 0;
                    break;
                case "orl":
                    tmp = getValueFrom(op1);
                    tmp = tmp | getValueFrom(op2);
                    saveValueTo(op2, tmp);
                    flag[flags.zero] = tmp == 0;
                    break;
                case "xorl":
                    tmp = getValueFrom(op1);
                    tmp = tmp ^ getValueFrom(op2);
                    saveValueTo(op2, tmp);
                    flag[flags.zero] = tmp == 0;
                    break;
                case "negl":
                    tmp = getValueFrom(op1);
                    tmp = -tmp;
                    saveValueTo(op1, tmp);
                    flag[flags.zero] = tmp == 0;
                    break;
                case "incl":
                    tmp = getValueFrom(op1);
                    tmp++;
                    saveValueTo(op1, tmp);
                    flag[flags.zero] = tmp == 0;
                    break;
                case "decl":
                    tmp = getValueFrom(op1);
                    tmp--;
                    saveValueTo(op1, tmp);
                    flag[flags.zero] = tmp == 0;
                    break;
                case "shll":
                    tmp = getValueFrom(op2);
                    // C#'s << on int uses only the low five bits of the count, so a count of 33
                    // shifts by 1. sall below behaves the same way.
                    tmp = tmp << getValueFrom(op1);
                    saveValueTo(op2, tmp);
                    break;
                case "sall":
                    tmp = getValueFrom(op2);
                    tmp = tmp << getValueFrom(op1);
                    saveValueTo(op2, tmp);
                    break;
                case "sarl":
                    tmp = getValueFrom(op2);
                    // >> on a signed int copies the sign bit in, so -8 shifted by 1 gives -4.
                    tmp = tmp >> getValueFrom(op1);
                    saveValueTo(op2, tmp);
                    break;
                case "shrl":
                    // A zero count returns without writing the destination.
                    if (getValueFrom(op1) == 0)
                        break;
                    tmp = getValueFrom(op2);
                    // For negative values, one bit is shifted and the sign bit cleared first, so
                    // the remaining count-1 shifts fill with zeros. For -8 shifted by 1: -4, then
                    // 0x7FFFFFFC, then a shift by 0.
                    if (tmp < 0)
                    {
                        tmp = tmp >> 1;
                        tmp = tmp & int.MaxValue;
                        tmp = tmp >> (getValueFrom(op1) - 1);
                    }
                    else
                        tmp = tmp >> getValueFrom(op1);
                    saveValueTo(op2, tmp);
                    break;
                case "cmpl":
                    // Computes op2 minus op1 without storing it. Carry is set when that signed
                    // difference is negative: with eax = 3 and a source of 5, carry is set and
                    // zero cleared. The conditional jumps below read only these two flags.
                    tmp = getValueFrom(op2);
                    tmp = tmp - getValueFrom(op1);
                    if (tmp == 0)
                        flag[flags.zero] = true;
                    else
                        flag[flags.zero] = false;
                    if (tmp < 0)
                        flag[flags.carry] = true;
                    else
                        flag[flags.carry] = false;
                    break;
                case "pushl":
                    tmp = getValueFrom(op1);
                    // The stack grows downward in 4-byte slots: esp drops first and the value is
                    // stored at the new esp. popl reverses this, reading before it raises esp.
                    registers[regtype.esp] = registers[regtype.esp] - 4;

                    parent.mr.saveValue(getReg(regtype.esp), tmp);
                    break;
                case "popl":
                    tmp = parent.mr.getIntValue(getReg(regtype.esp));
                    registers[regtype.esp] = registers[regtype.esp] + 4;

                    saveValueTo(op1, tmp);
                    break;
                case "call":
                    // Only a named operand is accepted; any other mode throws 18.
                    if (op1.AddressingMode != addressingMode.namedVariable)
                        throw new Exception("18");
                    else
                    {
                        // _printf and _scanf are serviced here without pushing a return address,
                        // and neither changes esp, so their arguments stay on the stack.
                        if (op1.name.Equals("_printf"))
                        {
                            //printing is hardcoded
                            handle_printf();
                        }
                        else
                            if (op1.name.Equals("_scanf"))
                        {
                            handle_scanf();
                        }
                        else
                        {
                            // The return address pushed is codesegment plus the index of this
                            // call. The increment at the end of executeOpcode after ret then moves
                            // past the call.
                            registers[regtype.esp] = registers[regtype.esp] - 4;
                            //push the return address onto the stack
                            parent.mr.saveValue(getReg(regtype.esp), codesegment + getReg(regtype.epc));
                            //and jump

                            
                            try { tmp = parent.labels[op1.name]; }
                            catch
                            {
                                throw new Exception("10");
                            }

                            // The label lookup runs after the push, so an unknown label raises 10
                            // with esp already lowered. Storing label minus one lets the closing
                            // increment land on the label: label 7 gives 6, then 7.
                            registers[regtype.epc] = tmp - 1;
                        }
                    }
                    break;
                case "ret":
                    // Pops the top slot. esp is raised before the check, so a value below
                    // codesegment raises 16 with the slot already popped.
                    tmp = parent.mr.getIntValue(registers[regtype.esp]);
                    registers[regtype.esp] = registers[regtype.esp] + 4;
                    if (tmp >= codesegment)
                        registers[regtype.epc] = (tmp - codesegment);
                    else
                        throw new Exception("16");//can't call ret, there's no return adress
                    break;
                case "jmp":
                    // Unconditional. As in every jump, any exception from the label lookup is
                    // replaced with code 10.
                    try { tmp = parent.labels[op1.name]; }
                    catch{ throw new Exception("10");}
                    registers[regtype.epc] = tmp - 1;
                    break;
                case "jge":

                    // Jumps when carry is clear, that is when the last cmpl found op2 - op1
                    // non-negative.
                    if (!flag[flags.carry])
                    {
                        try { tmp = parent.labels[op1.name]; }
                        catch { throw new Exception("10"); }
                        registers[regtype.epc] = tmp - 1;
                    }
                    break;
                case "jg":
                    // Jumps when neither carry nor zero is set, so the cmpl difference was
                    // positive.
                    if (!(flag[flags.carry] || flag[flags.zero]))
                    {
                        try { tmp = parent.labels[op1.name]; }
                        catch { throw new Exception("10"); }
                        registers[regtype.epc] = tmp - 1;
                    }
                    break;
                case "je":
                    if (flag[flags.zero])
                    {
                        try { tmp = parent.labels[op1.name]; }
                        catch { throw new Exception("10"); }
                        registers[regtype.epc] = tmp - 1;
                    }
                    break;
                case "jle":
                    // Jumps when carry or zero is set, so the cmpl difference was negative or
                    // zero.
                    if (flag[flags.carry] || flag[flags.zero])
                    {
                        try { tmp = parent.labels[op1.name]; }
                        catch { throw new Exception("10"); }
                        registers[regtype.epc] = tmp - 1;
                    }
                    break;
                case "jl":
                    // The double negation reduces to carry set and zero clear.
                    if (!(!flag[flags.carry] || flag[flags.zero]))
                    {
                        try { tmp = parent.labels[op1.name]; }
                        catch { throw new Exception("10"); }
                        registers[regtype.epc] = tmp - 1;
                    }
                    break;
                case "jne":
                    if (!flag[flags.zero])
                    {
                        try { tmp = parent.labels[op1.name]; }
                        catch { throw new Exception("10"); }
                        registers[regtype.epc] = tmp - 1;
                    }
                    break;
                case "jz":
                    // jz tests the same flag as je, and jnz the same as jne.
                    if (flag[flags.zero])
                    {
                        try { tmp = parent.labels[op1.name]; }
                        catch { throw new Exception("10"); }
                        registers[regtype.epc] = tmp - 1;
                    }
                    break;
                case "jnz":
                    if (!flag[flags.zero])
                    {
                        try { tmp = parent.labels[op1.name]; }
                        catch { throw new Exception("10"); }
                        registers[regtype.epc] = tmp - 1;
                    }
                    break;
                case "leal":
                    // Stores the computed address, not the value found there. With offsetBase, ebp
                    // = 1000 and Immediate 8, the destination receives 1008.
                    tmp = getPointerTo(op1);
                    saveValueTo(op2, tmp);
                    break;

                default:
                    break;
            }

            // Runs after every case, taken jumps included. That is why jumps store target minus
            // one and ret restores the call's own index.
            registers[regtype.epc] = registers[regtype.epc] + 1;
        }

        private void handle_printf()
        {
            //printf follows the next convention: PRINTF(charpointer, adress)
            //it's pointing to the string which we must write to the screen
            string format = parent.mr.getStringValue(parent.mr.getIntValue(registers[regtype.esp]));
            bool precededbypercent = false;
            int add = 4;
            //for starters, this is will do up to type 'd'
            StringBuilder sb = new StringBuilder();
            // A lone % at the end of the format sets precededbypercent and is then dropped when
            // the loop ends.
            for (int i = 0; i < format.Length; i++)
            {
                if (precededbypercent)
                {
                    switch (format[i])
                    {
                        case 'd':
                            sb.Append(parent.mr.getIntValue(registers[regtype.esp]+add));
                            add += 4;
                            break;
                        case '%':
                            sb.Append('%');
                            break;
                        // The detail carries the pair itself, so getErrorText shows "Format not
                        // supported: %s" for "%s".
                        default: throw new Exception("17, %" + format[i]);
                    }

                    precededbypercent = false;
                }
                else
                    if (format[i] == '%')
                        precededbypercent = true;
                    else
                    {
                        sb.Append(format[i]);
                    }

            }
            parent.requestPrint(sb.ToString());


        }

        private void handle_scanf()
        {
            //scanf follows the same convention: SCANF(charpointer, adress)
            //each %d reads the next number of the input into the adress pushed for it
            string format = parent.mr.getStringValue(parent.mr.getIntValue(registers[regtype.esp]));
            bool precededbypercent = false;
            int add = 4;
            string numberstring;
            for (int i = 0; i < format.Length; i++)
            {
                if (precededbypercent)
                {
                    switch (format[i])
                    {
                        case 'd':
                            numberstring = parent.requestInput();
                            if (numberstring == null)
                                return;//the input holds no more numbers
                            parent.mr.saveValue(parent.mr.getIntValue(registers[regtype.esp] + add), getGoodInt(numberstring));
                            add += 4;
                            break;
                        case '%':
                            break;
                        default: throw new Exception("17, %" + format[i]);
                    }

                    precededbypercent = false;
                }
                else
                    if (format[i] == '%')
                        precededbypercent = true;
            }
        }

        private int getPointerTo(Operand op1)
        {
            // Returns the effective address of a memory operand. Missing, immediate and register
            // operands have no address and throw 8, 11 and 12.
            switch (op1.AddressingMode)
            {
                case addressingMode.nullOperand:
                    throw new Exception("8");

                case addressingMode.immediateValue:
                    throw new Exception("11");

                case addressingMode.immediateRegister:
                    throw new Exception("12");//a register itself has no address

                case addressingMode.indirectByRegister:
                    return getReg(op1.FirstRegister);


                case addressingMode.offsetBase:
                    // Here Immediate is a plain offset; in the scaled forms below it is the scale
                    // applied to SecondRegister.
                    return getReg(op1.FirstRegister) + op1.Immediate;


                case addressingMode.baseOffset:
                    return getReg(op1.FirstRegister) + getReg(op1.SecondRegister);


                case addressingMode.baseOffsetScaling:
                    return getReg(op1.FirstRegister) + op1.Immediate * getReg(op1.SecondRegister);


                case addressingMode.offsetBaseOffsetScaling:
                    // FirstRegister 100, SecondRegister 3, Immediate 4 and Displacement 8 give 100
                    // + 12 + 8 = 120.
                    return getReg(op1.FirstRegister) + op1.Immediate * getReg(op1.SecondRegister) + op1.Displacement;

                case addressingMode.namedVariable:
                    return parent.mr.getPointer(op1.name);

                default:
                    throw new Exception("9");
            }
        }

        /// <summary>
        /// Immediates and registers return their value directly. The memory forms use the same
        /// address arithmetic as getPointerTo and read the int stored there.
        /// </summary>
        private int getValueFrom(Operand op1)
        {
            int address = 0;
            int ofs = 0;
            switch (op1.AddressingMode)
            {
                case addressingMode.nullOperand:
                    throw new Exception("8");


                case addressingMode.immediateValue:
                    return op1.Immediate;


                case addressingMode.immediateRegister:
                    return getReg(op1.FirstRegister);


                case addressingMode.indirectByRegister:
                    address = getReg(op1.FirstRegister);
                    return parent.mr.getIntValue(address);

                case addressingMode.offsetBase:
                    address = getReg(op1.FirstRegister);
                    address += op1.Immediate;
                    return parent.mr.getIntValue(address);

                case addressingMode.baseOffset:
                    address = getReg(op1.FirstRegister);
                    ofs = getReg(op1.SecondRegister);
                    return parent.mr.getIntValue(address + ofs);

                case addressingMode.baseOffsetScaling:
                    address = getReg(op1.FirstRegister);
                    ofs = getReg(op1.SecondRegister);
                    return parent.mr.getIntValue(address + op1.Immediate * ofs);

                case addressingMode.offsetBaseOffsetScaling:
                    address = getReg(op1.FirstRegister);
                    ofs = getReg(op1.SecondRegister);
                    return parent.mr.getIntValue(address + op1.Immediate * ofs + op1.Displacement);

                case addressingMode.namedVariable:
                    // A named variable is read by name from memory, not through getPointer.
                    return parent.mr.getIntValue(op1.name);

                default:
                    throw new Exception("9");
            }
        }

        /// <summary>
        /// The write counterpart of getValueFrom, with the same address formulas. Changing a
        /// formula in one of the three methods without the others would make reads, writes and leal
        /// disagree. An immediate destination throws 5.
        /// </summary>
        private void saveValueTo(Operand op1, int value)
        {
            int adress = 0;
            int ofs = 0;
            switch (op1.AddressingMode)
            {
                case addressingMode.nullOperand:
                    throw new Exception("8");

                case addressingMode.immediateValue:
                    throw new Exception("5");

                case addressingMode.immediateRegister:
                    setReg(op1.FirstRegister, value);
                    break;

                case addressingMode.indirectByRegister:
                    adress = getReg(op1.FirstRegister);
                    parent.mr.saveValue(adress, value);
                    break;

                case addressingMode.offsetBase:
                    adress = getReg(op1.FirstRegister);
                    adress += op1.Immediate;
                    parent.mr.saveValue(adress, value);
                    break;

                case addressingMode.baseOffset:
                    adress = getReg(op1.FirstRegister);
                    ofs = getReg(op1.SecondRegister);
                    parent.mr.saveValue(adress + ofs, value);
                    break;

                case addressingMode.baseOffsetScaling:
                    adress = getReg(op1.FirstRegister);
                    ofs = getReg(op1.SecondRegister);
                    parent.mr.saveValue(adress + op1.Immediate * ofs, value);
                    break;

                case addressingMode.offsetBaseOffsetScaling:
                    adress = getReg(op1.FirstRegister);
                    ofs = getReg(op1.SecondRegister);
                    parent.mr.saveValue(adress + op1.Immediate * ofs + op1.Displacement, value);
                    break;

                case addressingMode.namedVariable:
                    parent.mr.saveValue(op1.name, value);
                    break;

                default:
                    throw new Exception("9");
            }
        }

    }
}
