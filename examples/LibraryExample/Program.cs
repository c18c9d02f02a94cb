using System;
using System.Windows.Forms;

namespace Config
{
    /// <summary>
    /// Does the host window's part for the library's dialogs, opening them in turn: the software
    /// update check, the sign-in, and the configuration form.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            FormUpdate fu = new FormUpdate();
            fu.ShowDialog();
            if (fu.bexit)
                return;
            Parts ipart = new Parts();
            if (new Login("win_en_US", ipart, false).ShowDialog() != DialogResult.OK)
                return;
            Console.WriteLine(ipart.pname + " signed in, jobs " + ipart.jobs);
            new FormCfg().ShowDialog();
        }
    }
}
