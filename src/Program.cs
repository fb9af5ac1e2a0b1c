/*
 * Runs the main window on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;
using FreeSMS.Forms;

namespace FreeSMS
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new FormMain());
        }
    }
}
