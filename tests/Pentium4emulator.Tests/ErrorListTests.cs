/*
 * Checks how errors reach the error list as one row of type, line and text. A line that fails to
 * assemble means nothing runs, while a runtime error stops execution at its own line and keeps the
 * effects of earlier instructions. A later clean run on the same window starts with an empty list.
 */
using System.Windows.Forms;
using Xunit;

namespace Pentium4emulator.Tests
{
    public class ErrorListTests : WindowTest
    {
        private void assertError(string line, string text)
        {
            Assert.Single(form.errorList.Items);
            ListViewItem error = form.errorList.Items[0];
            Assert.Equal("Error", error.SubItems[0].Text);
            Assert.Equal(line, error.SubItems[1].Text);
            Assert.Equal(text, error.SubItems[2].Text);
        }

        [Fact]
        public void unknownRegisterStopsAssembling()
        {
            run("_main:\nmovl $1, %eax\nmovl $2, %exx");
            assertError("3", "Unknown register: exx");
            Assert.Equal(0, reg("eax"));
        }

        [Theory]
        [InlineData(".globl _main\nmovl $1, %eax\njmp nowhere", "3", "Label not found")]
        [InlineData("movl $1, %eax\nret", "2", "ret with no return address on the stack")]
        [InlineData("movl $1, %eax\nmovl %eax, $2", "2", "A value can't be stored into an immediate value")]
        public void runtimeErrorStopsTheRunAtItsLine(string program, string line, string text)
        {
            // The appended line would set eax to 5, so eax still being 1 proves execution stopped
            // at the failing line.
            run(program + "\nmovl $5, %eax");
            assertError(line, text);
            Assert.Equal(1, reg("eax"));

            // Reuses the same form, so this shows the error list and state are reset between runs.
            run("movl $1, %eax");
            assertNoErrors();
            Assert.Equal(1, reg("eax"));
        }
    }
}
