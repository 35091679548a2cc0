/*
 * Base class that drives the main window as a user would. Each test object builds and shows its
 * own form and disposes it afterwards. The helpers fill the editor and input box, press Run, and
 * read registers and errors from the lists. The assembly-wide setting makes the tests run one at a
 * time.
 */
using System;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pentium4emulator.Tests
{
    //drives the main window as a user does: the program's text into the editor, Run pressed
    public abstract class WindowTest : IDisposable
    {
        internal Form1 form = new Form1();

        protected WindowTest()
        {
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
        }

        internal void run(string program, string input = "")
        {
            // The newlines are converted so that the editor's Lines splits the program into one
            // entry per source line.
            form.editor.Text = program.Replace("\n", Environment.NewLine);
            form.inputBox.Text = input;
            form.runButton.PerformClick();
        }

        internal int reg(string name)
        {
            // Relies on the register list keying its items by register name and showing values in
            // decimal.
            return int.Parse(form.registerList.Items[name].SubItems[1].Text);
        }

        internal void assertNoErrors()
        {
            Assert.Empty(form.errorList.Items);
        }
    }
}
