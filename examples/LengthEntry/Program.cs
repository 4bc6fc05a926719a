/*
 * Runs the length entry form in an STA message loop.
 */
using System;
using System.Windows.Forms;

namespace LengthEntry
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new LengthEntryForm());
        }
    }
}
