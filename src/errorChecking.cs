/*
 * Turns the fault strings thrown by the engine and by Operand into readable text, and declares the
 * ErrorTypes levels and the operand addressing modes used across the emulator.
 */
using System.Windows.Forms;


namespace Pentium4emulator
{
    enum ErrorTypes { Error, Warning, Message };

    static class errorChecking
    {
        //the engine and Operand throw their faults as "code" or "code,detail"
        public static string getErrorText(string message)
        {
            // Splits the message at its first comma, so "17, %s" gives code "17" and trimmed
            // detail "%s", which becomes "Format not supported: %s".
            int comma = message.IndexOf(',');
            string code = comma < 0 ? message : message.Substring(0, comma);
            string detail = comma < 0 ? "" : message.Substring(comma + 1).Trim();
            switch (code)
            {
                case "5": return "A value can't be stored into an immediate value";
                case "8": return "An operand is missing";
                case "9": return "Unknown addressing mode";
                case "10": return "Label not found";
                case "11": return "An immediate value has no address";
                case "12": return "A register has no address";
                case "13": return "Unknown register: " + detail;
                case "16": return "ret with no return address on the stack";
                case "17": return "Format not supported: " + detail;
                case "18": return "call needs the name of a label";
                // Any unlisted code returns the whole original message, detail included.
                default: return message;
            }
        }
    }

    public enum addressingMode
    {
        nullOperand = 0x00,
        immediateValue = 0x01,
        immediateRegister = 0x02,
        indirectByRegister = 0x03,
        offsetBase = 0x04,
        baseOffset = 0x05,
        baseOffsetScaling = 0x06,
        offsetBaseOffsetScaling = 0x07,
        namedVariable = 0x08
    }

    
}
