/*
 * Runs a program that reads two numbers with _scanf and prints their sum with _printf. It checks
 * hexadecimal input, the %% escape, the newline, and what happens when the input runs out.
 */
using System;
using Xunit;

namespace Pentium4emulator.Tests
{
    public class InputOutputTests : WindowTest
    {
        /// <summary>
        /// The arguments are pushed last to first, so the format string's address sits on top when
        /// each call is made. addl $12 removes the three 4-byte scanf arguments.
        /// </summary>
        private const string readTwo = @"fmt: .asciz ""%d %d""
out: .asciz ""%d + %d = %d (100%%)\n""
a: .long 0
b: .long 9
_main:
    leal b, %eax
    pushl %eax
    leal a, %eax
    pushl %eax
    leal fmt, %eax
    pushl %eax
    call _scanf
    addl $12, %esp
    movl a, %eax
    addl b, %eax
    pushl %eax
    pushl b
    pushl a
    leal out, %eax
    pushl %eax
    call _printf";

        [Fact]
        public void scanfReadsTwoNumbersAndPrintfPrintsTheirSum()
        {
            // Run twice so that a single line of output also proves the output box is cleared and
            // the input is read again on each run. Here 0x10 is read as 16.
            run(readTwo, "3 0x10");
            run(readTwo, "3 0x10");
            assertNoErrors();
            Assert.Equal("3 + 16 = 19 (100%)" + Environment.NewLine, form.outputBox.Text);
        }

        [Fact]
        public void scanfStopsWhereTheInputEnds()
        {
            // With only one word, a becomes -7 and b keeps its .long 9, giving 2.
            run(readTwo, "-7");
            assertNoErrors();
            Assert.Equal("-7 + 9 = 2 (100%)" + Environment.NewLine, form.outputBox.Text);
        }
    }
}
