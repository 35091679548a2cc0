using System.Windows.Forms;


namespace Pentium4emulator
{
    enum ErrorTypes { Error, Warning, Message };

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
