/*
 * Runs whole programs and checks the registers that result. The programs cover data and addressing
 * modes, loops, flags, calls and shifts, plus a reset on every run.
 */
using Xunit;

namespace Pentium4emulator.Tests
{
    public class RunTests : WindowTest
    {
        [Fact]
        public void dataArithmeticAndAddressingModes()
        {
            // Data labels are consecutive 4-byte slots: a, then b at +4, then c at +8. eax goes
            // 10, +20, +c 30, -b 20, +c 30, giving 70, and imul $2 makes it 140. edx is 16*3 = 48,
            // stored through -4(a+12), which is c, and then read back into esi.
            run(@".data
a: .long 10
b: .long 20
c: .long 30
.comm buf, 8
.text
.globl _main
_main:
    leal a, %ebx
    movl (%ebx), %eax
    addl 4(%ebx), %eax
    movl $2, %ecx
    addl (%ebx,%ecx,4), %eax
    movl $4, %esi
    subl (%ebx,%esi), %eax
    movl $0, %ecx
    addl 8(%ebx,%ecx,4), %eax
    imul $2
    movl %eax, buf
    leal buf, %edi
    movl $0x10, 4(%edi)
    movl 4(%edi), %edx
    movl buf, %ecx
    movl $3, %esi
    imul %esi, %edx
    movl %edx, -4(%ebx,%esi,4)
    movl c, %esi");
            assertNoErrors();
            Assert.Equal(140, reg("eax"));
            Assert.Equal(140, reg("ecx"));
            Assert.Equal(48, reg("edx"));
            Assert.Equal(48, reg("esi"));
        }

        [Fact]
        public void loopWithCompareAndConditionalJump()
        {
            // Sums 1 through 10, which is 55, and the loop leaves once ecx reaches 11.
            run(@"_main:
    movl $0, %eax
    movl $1, %ecx
loop: addl %ecx, %eax
    incl %ecx
    cmpl $10, %ecx
    jle loop");
            assertNoErrors();
            Assert.Equal(55, reg("eax"));
            Assert.Equal(11, reg("ecx"));
        }

        [Fact]
        public void arithmeticSetsTheZeroFlag()
        {
            // There is no _main, so the run starts at the first line. decl gives 0, so the first
            // jz skips eax. cmpl sets zero, but subl then gives -2 and clears it, so ebx is set.
            run(@"movl $1, %ecx
    decl %ecx
    jz zero
    movl $1, %eax
zero: cmpl $0, %ecx
    subl $2, %ecx
    jz end
    movl $1, %ebx
end:");
            assertNoErrors();
            Assert.Equal(0, reg("eax"));
            Assert.Equal(1, reg("ebx"));
        }

        [Fact]
        public void callAndRetWithPushAndPop()
        {
            // _main comes after triple, so the run starts at _main. Inside triple, 4(%esp) skips
            // the return address to reach the 7. esp equal to ebp shows the stack is balanced back
            // at its top.
            run(@"triple:
    movl 4(%esp), %eax
    imul $3
    ret
_main:
    pushl $7
    call triple
    popl %ebx");
            assertNoErrors();
            Assert.Equal(21, reg("eax"));
            Assert.Equal(7, reg("ebx"));
            Assert.Equal(reg("ebp"), reg("esp"));
        }

        [Fact]
        public void arithmeticAndLogicalShiftRightOfNegativeNumber()
        {
            // -8 is 0xFFFFFFF8. sarl keeps the sign and gives -4, while shrl shifts in a zero and
            // gives 0x7FFFFFFC, which is 2147483644.
            run(@"movl $-8, %eax
sarl $1, %eax
movl $-8, %ebx
shrl $1, %ebx");
            Assert.Equal(-4, reg("eax"));
            Assert.Equal(2147483644, reg("ebx"));
        }

        [Fact]
        public void everyRunStartsAfresh()
        {
            string program = "msg: .asciz \"hi\\n\"\nleal msg, %eax";
            run(program);
            int first = reg("eax");
            // msg's address is the same after 130 runs, so memory allocation starts over on each
            // run.
            for (int i = 0; i < 129; i++)
                run(program);
            assertNoErrors();
            Assert.Equal(first, reg("eax"));
        }
    }
}
