/*
 * Starts the Windows Forms application with visual styles on and runs Form1 as its main window
 * until it closes.
 */
using System;
using System.Windows.Forms;

namespace Config {
    internal static class Program {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main() {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
