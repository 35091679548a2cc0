/*
 * Builds a small assembly runner around p4engine. When Run is pressed, the form clears myRam, the
 * labels, the instruction list, the registers, the flags, the output and the errors. It then
 * assembles the editor's lines into myRam data and a list of instructions. It runs them only if
 * every line assembled, and shows the registers either way. The program counter epc is an index
 * into that list, and each label holds such an index. requestPrint and requestInput are public
 * hooks that write to the output box and hand out the input box's words one at a time.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Pentium4emulator
{
    public partial class Form1 : Form
    {
        //top int slot of myRam's stack segment (int offsets 10000 to 11023)
        private const int stackTop = 11023 * 4;
        private static Regex labelLine = new Regex(@"^([A-Za-z_][A-Za-z_0-9]*)\s*:(.*)$");

        /// <summary>
        /// One assembled source line; line is the 1-based editor line that a runtime error is
        /// reported against.
        /// </summary>
        private class instruction
        {
            public int line;
            public string opcode;
            public Operand op1, op2;
        }

        public myRam mr = new myRam();
        public Dictionary<string, int> labels = new Dictionary<string, int>();
        private List<instruction> instructions = new List<instruction>();
        private p4engine engine;
        private string[] input = new string[0];
        private int inputIndex;

        public Form1()
        {
            InitializeComponent();
            engine = new p4engine(mr, this);
            showRegisters();
        }

        public void requestPrint(string text)
        {
            outputBox.AppendText(text.Replace("\n", Environment.NewLine));
        }

        //the text of the input box's next number, null when there is none
        public string requestInput()
        {
            // Words come from the input box split on whitespace at Run, so "3 0x10" yields "3"
            // then "0x10", then null.
            return inputIndex < input.Length ? input[inputIndex++] : null;
        }

        private void runButton_Click(object sender, EventArgs e)
        {
            labels.Clear();
            mr.Clear();
            instructions.Clear();
            foreach (p4engine.regtype r in Enum.GetValues(typeof(p4engine.regtype)))
                engine.setReg(r, 0);
            engine.setReg(p4engine.regtype.esp, stackTop);
            engine.setReg(p4engine.regtype.ebp, stackTop);
            engine.resetflags();
            outputBox.Clear();
            errorList.Items.Clear();
            // A null separator array splits on any whitespace, and empty entries are dropped, so
            // blank lines and repeated spaces give no words.
            input = inputBox.Text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            inputIndex = 0;

            if (assemble())
            {
                // Without a _main label epc stays at the 0 set above, so the run starts at the
                // first instruction.
                if (labels.ContainsKey("_main"))
                    engine.setReg(p4engine.regtype.epc, labels["_main"]);
                execute();
            }
            // Runs even after a failed assembly or run, so the list shows the reset values or the
            // values at the point of failure.
            showRegisters();
        }

        private bool assemble()
        {
            bool ok = true;
            string[] lines = editor.Lines;
            // Assembly goes on past a failing line, so every bad line gets its own error row, but
            // any failure stops the run.
            for (int i = 0; i < lines.Length; i++)
            {
                try
                {
                    assembleLine(lines[i].Trim(), i + 1);
                }
                catch (Exception ex)
                {
                    addError(i + 1, ex);
                    ok = false;
                }
            }
            return ok;
        }

        private void assembleLine(string line, int number)
        {
            Match m = labelLine.Match(line);
            if (m.Success)
            {
                string name = m.Groups[1].Value;
                line = m.Groups[2].Value.Trim();
                // .long and .asciz define named data instead of a label. int.Parse accepts only
                // decimal, and a literal backslash-n in the string becomes a newline.
                if (line.StartsWith(".long"))
                {
                    mr.addInt(name, int.Parse(line.Substring(5).Trim()));
                    return;
                }
                if (line.StartsWith(".asciz"))
                {
                    mr.addString(name, line.Substring(6).Trim().Trim('"').Replace("\\n", "\n"));
                    return;
                }
                // The label points at the next instruction's index. A trailing label such as
                // "end:" equals the count, so jumping there ends the run. A duplicate name throws
                // from Dictionary.Add and becomes an error.
                labels.Add(name, instructions.Count);
            }

            if (line.StartsWith(".comm"))
            {
                string[] parts = line.Substring(5).Split(',');
                // The size is in bytes and is turned into int slots by integer division, so ".comm
                // buf, 8" reserves 2 slots.
                mr.malloc(parts[0].Trim(), int.Parse(parts[1].Trim()) / 4);
            }
            else if (line.Length > 0 && !line.StartsWith("."))
            {
                //the operands are split at the comma that stands outside parentheses
                int space = line.IndexOfAny(new char[] { ' ', '\t' });
                string operands = space < 0 ? "" : line.Substring(space + 1);
                // For "addl 8(%ebx,%ecx,4), %eax" the commas inside the parentheses are skipped,
                // giving op1 "8(%ebx,%ecx,4)" and op2 " %eax". A missing operand becomes
                // Operand("").
                int depth = 0, comma = -1;
                for (int j = 0; j < operands.Length && comma < 0; j++)
                {
                    if (operands[j] == '(') depth++;
                    else if (operands[j] == ')') depth--;
                    else if (operands[j] == ',' && depth == 0) comma = j;
                }

                instruction ins = new instruction();
                ins.line = number;
                ins.opcode = space < 0 ? line : line.Substring(0, space);
                ins.op1 = new Operand(comma < 0 ? operands : operands.Substring(0, comma));
                ins.op2 = new Operand(comma < 0 ? "" : operands.Substring(comma + 1));
                instructions.Add(ins);
            }
        }

        private void execute()
        {
            int epc = 0;
            try
            {
                // epc is read again on each pass, so control moves only through the engine's own
                // changes to it. The loop ends once epc is negative or past the last instruction.
                while ((epc = engine.getReg(p4engine.regtype.epc)) >= 0 && epc < instructions.Count)
                    engine.executeOpcode(instructions[epc].opcode, instructions[epc].op1, instructions[epc].op2);
            }
            catch (Exception ex)
            {
                // The first exception ends the run, and it is reported at the line of the
                // instruction epc points to.
                addError(instructions[epc].line, ex);
            }
        }

        private void addError(int line, Exception ex)
        {
            errorList.Items.Add(new ListViewItem(new string[] { ErrorTypes.Error.ToString(), line.ToString(), errorChecking.getErrorText(ex.Message) }));
        }

        private void showRegisters()
        {
            registerList.Items.Clear();
            foreach (p4engine.regtype r in Enum.GetValues(typeof(p4engine.regtype)))
                registerList.Items.Add(r.ToString(), r.ToString(), -1).SubItems.Add(engine.getReg(r).ToString());
        }
    }
}
