using System;
using System.Windows.Forms;
using MachO;

namespace CrashLogsSymbolicateUtility_iOS
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, otherwise the call throws.
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until the root window closes.
            Application.Run(new Root());
        }
    }
}
