/*
 * Runs the dialogs one after another in a single thread, stopping early when the update dialog
 * sets its exit flag or the sign-in closes with anything but OK.
 */
using System;
using System.Resources;
using System.Windows.Forms;

namespace Config
{
    /// <summary>
    /// Does the host window's part for the library's dialogs, opening them in turn: the software
    /// update check, the sign-in, the configuration form and the timing schedule.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            FormUpdate fu = new FormUpdate();
            fu.ShowDialog();
            fu.Dispose();
            if (fu.bexit)
                return;
            Parts ipart = new Parts();
            // The same Parts object is read after the dialog closes, for its name and jobs.
            using (Login login = new Login("win_en_US", ipart, false))
            {
                if (login.ShowDialog() != DialogResult.OK)
                    return;
            }
            Console.WriteLine(ipart.pname + " signed in, jobs " + ipart.jobs);
            using (FormCfg cfg = new FormCfg())
                cfg.ShowDialog();
            DateTime[] times = new DateTime[7];
            decimal[] outs = new decimal[7];
            // Seven steps, T1 to T7, start at 17:00 and run two hours apart, so T7 is 17 + 12 = 29
            // hours after midnight, 05:00 the next day; the outputs fall by 10 from 100 to 40.
            for (int i = 0; i < 7; i++)
            {
                times[i] = DateTime.Today.AddHours(17 + 2 * i);
                outs[i] = 100 - 10 * i;
            }
            TimingStep_calculate ts = new TimingStep_calculate(times, outs, "English", new ResourceManager(typeof(Program)));
            // The handler prints the first seven entries of whatever time and output arrays it is
            // given.
            ts.handler = (t, o) =>
            {
                for (int i = 0; i < 7; i++)
                    Console.WriteLine("T" + (i + 1) + " " + t[i].ToString("HH:mm") + " " + o[i] + "%");
            };
            ts.ShowDialog();
            ts.Dispose();
        }
    }
}
