/*
 * Parses one operand written in AT&T-style assembler syntax into an addressing mode plus the
 * registers, numbers or name it contains. setValue trims the text and tests it against a chain of
 * start-anchored regular expressions in a fixed order. On the first match it sets AddressingMode
 * and fills only the fields that mode uses, leaving the others as they were. getRegisterFromString
 * turns register names into p4engine.regtype values and throws for any name it does not know. Text
 * that matches no pattern throws as well.
 */
using System;
using System.Text.RegularExpressions;

namespace Pentium4emulator
{
    public class Operand
    {
        /// <summary>
        /// Each pattern is anchored only at the start, so a match proves the operand begins with
        /// that form. The slicing code below then relies on the text ending right after it, for
        /// example on a closing parenthesis being the last character.
        /// </summary>
        private static Regex regImmediateValue = new Regex(@"^\$-?(0x)?[0-9]+");
        private static Regex regimmediateregister = new Regex(@"^\%[a-z]+");
        private static Regex regindirectByRegister = new Regex(@"^\(\s*\%[a-z]+\s*\)");
        private static Regex regoffsetBase = new Regex(@"^-?[0-9]+\s*\(\s*\%[a-z]+\s*\)");
        private static Regex regbaseOffset = new Regex(@"^\(\s*\%[a-z]+\s*,\s*\%[a-z]+\s*\)");
        private static Regex regbaseOffsetScaling = new Regex(@"^\(\s*\%[a-z]+\s*,\s*\%[a-z]+\s*\,\s*[0-9]+\s*\)");
        private static Regex regoffsetBaseOffsetScaling = new Regex(@"^-?[0-9]+\s*\(\s*\%[a-z]+\s*,\s*\%[a-z]+\s*\,\s*[0-9]+\s*\)");
        private static Regex regnamedVariable = new Regex(@"^[A-Za-z_]+[A-Za-z_0-9]*");
        private addressingMode _mode;
        private const string kszImmediateValue = @"^\$-?(0x)?[0-9]+";
        private const string kszimmediateregister = @"^\%[a-z]+";
        private const string kszindirectByRegister = @"^\(\s*\%[a-z]+\s*\)";
        private const string kszoffsetBase = @"^-?[0-9]+\s*\(\s*\%[a-z]+\s*\)";
        private const string kszbaseOffset = @"^\(\s*\%[a-z]+\s*,\s*\%[a-z]+\s*\)";
        private const string kszbaseOffsetScaling = @"^\(\s*\%[a-z]+\s*,\s*\%[a-z]+\s*\,\s*[0-9]+\s*\)";
        private const string kszoffsetBaseOffsetScaling = @"^-?[0-9]+\s*\(\s*\%[a-z]+\s*,\s*\%[a-z]+\s*\,\s*[0-9]+\s*\)";
        private const string ksznamedVariable = @"^[A-Za-z_]+[A-Za-z_0-9]*";
        /// <summary>
        /// Which public fields are meaningful depends on AddressingMode: FirstRegister is set by
        /// every register form, and SecondRegister only by the two-register forms.
        /// </summary>
        public p4engine.regtype FirstRegister, SecondRegister;
        /// <summary>
        /// Immediate holds the $ value, the leading offset in offsetBase, or the scale factor in
        /// the two scaling forms. Displacement is set only by offsetBaseOffsetScaling.
        /// </summary>
        public int Immediate, Displacement;
        /// <summary>
        /// Set only for namedVariable operands, to the whole trimmed text.
        /// </summary>
        public string name;

        public Operand(string s )
        {
            setValue(s);
        }
        /// <summary>
        /// Leaves every field at its default until setValue is called.
        /// </summary>
        public Operand() { }
        public addressingMode AddressingMode
        {
            get { return this._mode; }
            set { 
                this._mode = value; 
            }
        }

        public void setValue(string s)
        {
            // Null, empty and all-blank input all end as nullOperand instead of throwing.
            s = s == null ? null : s.Trim();
            if (s == null || s.Length < 1)
            {
                AddressingMode = addressingMode.nullOperand;
                return;
            }
            #region immediateValue
            if (regImmediateValue.IsMatch(s))
            {
                this.AddressingMode = addressingMode.immediateValue;
                // Drops the $, so $0x10 leaves 0x10, which is parsed as hex to 16, while $-5
                // leaves -5 for decimal parsing.
                s = s.Substring(1).Trim();
                if (s.StartsWith("0x"))
                    this.Immediate = int.Parse(s.Substring(2), System.Globalization.NumberStyles.HexNumber);
                else
                    this.Immediate = int.Parse(s);
                return;
            }
            #endregion
            #region immediateregister
            else if (regimmediateregister.IsMatch(s))
            {
                this.AddressingMode = addressingMode.immediateRegister;
                // Skips the % sign, so %eax passes eax.
                FirstRegister = getRegisterFromString(s.Substring(1));
                return;
            }
            #endregion
            #region indirectByRegister
            else if (regindirectByRegister.IsMatch(s))
            {
                this.AddressingMode = addressingMode.indirectByRegister;
                // Strips the outer parentheses, and Substring(1) on the next line then drops the
                // %.
                s = s.Substring(1, s.Length - 2).Trim();
                FirstRegister = getRegisterFromString(s.Substring(1));
                return;
            }
            #endregion
            #region offsetBase
            else if (regoffsetBase.IsMatch(s))
            {
                this.AddressingMode = addressingMode.offsetBase;
                // For -8(%ebp), the text before the parenthesis gives Immediate -8, and the next
                // two steps cut the rest down to %ebp.
                Immediate = int.Parse(s.Substring(0, s.IndexOf('(')).Trim());
                s = s.Substring(s.IndexOf('(') + 1);
                s = s.Substring(0, s.Length - 1).Trim();
                FirstRegister = getRegisterFromString(s.Substring(1));
                return;
            }
            #endregion
            #region baseOffset
            else if (regbaseOffset.IsMatch(s))
            {
                this.AddressingMode = addressingMode.baseOffset;
                s = s.Substring(1, s.Length - 2).Trim();
                // Splitting (%eax,%ebx) yields %eax and %ebx, each of which is trimmed and loses
                // its % before lookup.
                string[] parts = s.Split(',');
                FirstRegister = getRegisterFromString(parts[0].Trim().Substring(1));
                SecondRegister = getRegisterFromString(parts[1].Trim().Substring(1));
                return;
            }
            #endregion
            #region baseOffsetScaling
            else if (regbaseOffsetScaling.IsMatch(s))
            {
                this.AddressingMode = addressingMode.baseOffsetScaling;
                s = s.Substring(1, s.Length - 2).Trim();
                string[] parts = s.Split(',');
                FirstRegister = getRegisterFromString(parts[0].Trim().Substring(1));
                SecondRegister = getRegisterFromString(parts[1].Trim().Substring(1));
                // The third part is the scale, so (%eax,%ebx,4) gives Immediate 4.
                Immediate = int.Parse(parts[2].Trim());
                return;
            }
            #endregion
            #region offsetBaseOffsetScaling
            else if (regoffsetBaseOffsetScaling.IsMatch(s))
            {
                this.AddressingMode = addressingMode.offsetBaseOffsetScaling;
                // For 4(%eax,%ebx,2) this gives Displacement 4; the parenthesised rest is then
                // split as in the form above, giving Immediate 2 as the scale.
                Displacement = int.Parse(s.Substring(0, s.IndexOf('(')).Trim());
                s = s.Substring(s.IndexOf('('));
                s = s.Substring(1, s.Length - 2).Trim();
                string[] parts = s.Split(',');
                FirstRegister = getRegisterFromString(parts[0].Trim().Substring(1));
                SecondRegister = getRegisterFromString(parts[1].Trim().Substring(1));
                Immediate = int.Parse(parts[2].Trim());
                return;
            }
            #endregion
            #region namedVariable
            else if (regnamedVariable.IsMatch(s))
            {
                // Tested last, after every form that begins with $, %, ( or a digit, so only text
                // starting with a letter or underscore reaches it.
                this.AddressingMode = addressingMode.namedVariable;
                this.name = s;
                return;
            }
            #endregion
            //Was none of the Matches. (Error..)
            else{
                throw new Exception("Addressing Mode Unrecognized");
            }
        }
        /// <summary>
        /// Recognises only eax, ebx, ecx, edx, esp, ebp, esi and edi. It checks that the first
        /// letter is e, uses the third letter to pick the group (x, p or i) and the second to pick
        /// the register, so ebp is read as e, then p, then b. Letters after the third are not
        /// examined, and any other name throws with the message 13, followed by the name.
        /// </summary>
        private p4engine.regtype getRegisterFromString(string regname)
        {
            if (regname[0] == 'e')
            {
                if (regname[2] == 'x')
                {
                    switch (regname[1])
                    {
                        case 'a': return p4engine.regtype.eax;
                        case 'b': return p4engine.regtype.ebx;
                        case 'c': return p4engine.regtype.ecx;
                        case 'd': return p4engine.regtype.edx;
                        default: throw new Exception("13," + regname);
                    }
                }
                else if (regname[2] == 'p')
                {
                    if (regname[1] == 's') return p4engine.regtype.esp;
                    else if (regname[1] == 'b') return p4engine.regtype.ebp;
                    else throw new Exception("13," + regname);
                }
                else if (regname[2] == 'i')
                {
                    if (regname[1] == 's') return p4engine.regtype.esi;
                    else if (regname[1] == 'd') return p4engine.regtype.edi;
                    else throw new Exception("13," + regname);
                }
                else throw new Exception("13," + regname);
            }
            else throw new Exception("13," + regname);
        }
    }
}
