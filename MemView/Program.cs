/*
 * Starts the MemView main window and runs its message loop until the window closes.
 */
using System;
using System.Windows.Forms;

namespace MemView
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
