/*
 * Checks for a newer build and, if the user accepts, downloads and launches it while showing
 * progress. Load sets the UI culture from gapp, applies localized resources, then asks hasNewUI,
 * which compares the local version with the one returned for smid and uid; with no accepted update
 * the form closes at once. Accepting starts dlTask on a worker thread and enables timer1, which
 * copies MyUtil.pVal into the progress bar until dlTask sets dlTaskExit, then closes the form.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using System.Diagnostics;
using System.Globalization;

namespace Config
{
    public partial class FormUpdate : Form
    {
        /// <summary>
        /// User string followed by app string, the key passed to getMySW.
        /// </summary>
        private string smid;
        private string gapp;
        private MySW isw;
        private int ver;
        private Thread childThread;

        ResourceManager MfRs = new ResourceManager(typeof(FormUpdate));

        /// <summary>
        /// True only when the installer process was started.
        /// </summary>
        public bool bexit = false;
        private Parts ipart = new Parts();
        public FormUpdate()
        {
            InitializeComponent();
            // Replaces the part created by the field initializer with the stored one.
            ipart = MyUtil.getPart();
            smid = ipart.guser + ipart.gapp;
            gapp =  ipart.gapp;
        }



        private void FormUpdate_Load(object sender, EventArgs e)
        {
            // Literal first, so a null gapp falls to English instead of throwing.
            if ("win_zh_CN".Equals(gapp))
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("zh-CN");
            }
            else
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
            }
            // Must follow the culture change, since resources are looked up for the current UI
            // culture.
            ApplyResource();
            if (!hasNewUI()) { this.Close(); }
        }

        private void ApplyResource()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUpdate));
            foreach (System.Windows.Forms.Control lt in this.Controls)
            {
                resources.ApplyResources(lt, lt.Name);
            }
            this.Text = MfRs.GetString("new_ui_3");
        }

        /// <summary>
        /// Starts the installer; false when it could not be started. Its output is not read here,
        /// so it is not redirected either (a full pipe would stop it).
        /// </summary>
        private bool ExcuteCommand(String cmd)
        {
            try
            {
                Process p = new Process();
                // A full path: Mono starts no relative one without the shell.
                p.StartInfo.FileName = System.IO.Path.GetFullPath(cmd);
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = false;
                p.StartInfo.RedirectStandardError = false;
                return p.Start();
            }
            catch (Exception e)
            {
                Debug.Write(e.Message);
                return false;
            }
        }

        private bool hasNewUI()
        {
            bool res = false;
            ver = MyUtil.getVer();
            int uid = ipart !=null ? ipart.uid:1;
            isw = MyUtil.getMySW(smid,uid);
            // Offered only for a known URL and a strictly higher version: local 5 and remote 6
            // prompts; 6 and 6 does not.
            if ((isw.url != null) && (ver < isw.ver))
            {
                MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                DialogResult dlt = MessageBox.Show(MfRs.GetString("new_ui_2"),MfRs.GetString("new_ui_1"), buttons);
                if (dlt == DialogResult.Yes)
                {
                    // Saved before the download starts, whatever its outcome.
                    ipart.bnew = false;
                    MyUtil.setPart(ipart);
                    startTask();
                    res = true;
                }
            }
            return res;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The flag is the only handoff from the worker; the timer runs on the UI thread, so
            // controls are touched here.
            if (dlTaskExit)
            {
                timer1.Enabled = false;
                Close();
            }
            else
            {
                progressBar1.Value = MyUtil.pVal;
            }
        }

        private void startTask()
        {
            // Guard keeps a second call from starting another download.
            if (childThread == null)
            {
                childThread = new Thread(new ThreadStart(dlTask));
                timer1.Enabled = true;
                childThread.Start();
            }
        }
        
        private bool dlTaskExit = false;

        public void dlTask()
        {
            try
            {

                // A null result skips launching; otherwise the extension decides between running
                // an .exe and unpacking a .zip.
                string ws = MyUtil.DownloadFile(isw.url, isw.md5);
                if (ws != null)
                {
                    if (ws.EndsWith(".exe"))
                    {
                        // The launched path is built from the md5, relative to the current
                        // directory, not from ws.
                        bexit = ExcuteCommand(isw.md5+ ".exe");
                    }
                    else if (ws.EndsWith(".zip"))
                    {
                        if (ZipHelper.UnZip(ws, isw.md5))
                        {
                            // The archive is unpacked into a directory named by the md5, which
                            // must hold setup.exe.
                            bexit = ExcuteCommand(isw.md5 + "/setup.exe");
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            // Reached on completion or abort, letting the timer close the form.
            dlTaskExit = true;
        }
    }
}
