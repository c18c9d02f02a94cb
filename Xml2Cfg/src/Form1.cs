/*
 * Takes a mapping CSV path, an input XML file or folder, an output folder and a chosen part
 * number, and passes them to MyXml for conversion. Loading or editing the map path rebuilds the
 * part list from iXml.lplm, and picking a part shows its paired driver name. Start converts one
 * file at once, or, for a folder, one .xml file per timer tick.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Config {
    public partial class Form1 : Form {
        public MyXml iXml;
        private String str_spn;
        private String str_outpath;
        private String str_mapfn;
        private uint uiVer = 67;
        private uint drvVer = 40;
        private String str_xmlfn;
        /// <summary>
        /// Batch state: lxml holds the folder's .xml files, ilxml the next index to convert and
        /// oknum the successes; startCon_Click resets them.
        /// </summary>
        private String[] lxml;
        private int ilxml;
        private int oknum;
        /// <summary>
        /// True only when the last start resolved to an existing folder; the timer does nothing
        /// otherwise.
        /// </summary>
        private bool bdir = false;
        private String str_xmlPath;

        public Form1() {

            InitializeComponent();

        }

        /// <summary>
        /// Converts one file per tick. Success turns the text green with a 500 ms gap; failure
        /// turns it red with a 2000 ms gap, so an error stays on screen longer.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e) {
            if (!bdir)
                return;
            // Stopped during the conversion so no tick fires mid-work; re-enabled at the end only
            // while files remain.
            timer1.Enabled = false;
            if (ilxml >= lxml.Length)
                return;
            String strins = lxml[ilxml];
            if (iXml.Xml2Cfg(strins, str_spn)) {
                oknum++;
                str_result.ForeColor = System.Drawing.Color.Green;
                timer1.Interval = 500;
            }
            else {
                str_result.ForeColor = System.Drawing.Color.Red;
                timer1.Interval = 2000;
            }
            str_result.Text = strins + " -> " + iXml.getErStr();
            ilxml++;
            timer1.Enabled = ilxml < lxml.Length;
        }

        private void startCon_Click(object sender, EventArgs e) {
            InitParas();
            // An existing folder starts batch mode; any other value is treated as a single file
            // path and converted right away.
            bdir = Directory.Exists(str_xmlfn);
            if (!bdir) {
                if (iXml.Xml2Cfg(str_xmlfn, str_spn)) {
                    str_result.ForeColor = System.Drawing.Color.Green;
                }
                else {
                    str_result.ForeColor = System.Drawing.Color.Red;
                }
                str_result.Text = iXml.getErStr();
            }
            else {
                lxml = Directory.GetFiles(str_xmlfn, "*.xml");
                if (lxml.Length == 0) {
                    return;
                }
                ilxml = 0;
                oknum = 0;
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// Rereads the path boxes and pushes the full parameter set into MyXml, creating it on
        /// first use, then rebuilds the part list.
        /// </summary>
        private void InitParas() {
            str_outpath = outPath.Text;
            str_mapfn = mapfn.Text;
            if (null == iXml) {
                iXml = new MyXml(str_spn, str_outpath, uiVer, drvVer, str_mapfn);
            }
            else {
                iXml.InitPara(str_spn, str_outpath, uiVer, drvVer, str_mapfn);
            }
            updateSpn();
        }

        /// <summary>
        /// Refills the combo with map entries that have a Privivik value. It keeps the current part
        /// if it is still listed, else selects the first; setting SelectedIndex fires
        /// spn_SelectedIndexChanged, which updates str_spn.
        /// </summary>
        void updateSpn() {
            spn.Items.Clear();
            foreach (var item in iXml.lplm) {
                if (null == item.Privivik) {
                    continue;
                }
                spn.Items.Add(item.Privivik);
                if (item.Privivik.Equals(str_spn)) {
                    drvName.Text = item.Brivovik;
                }
            }
            if (spn.Items.Count == 0) {
                return;
            }
            if (null != str_spn) {
                int ii = spn.Items.IndexOf(str_spn);
                spn.SelectedIndex = -1 != ii ? ii : 0;
            }
            else {
                spn.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Copies the path box directly because its default text was set before its TextChanged
        /// handler was attached.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e) {
            initPara();
            if (spn.Items.Count > 0)
                spn.SelectedIndex = 0;
            str_xmlPath = xmlfn.Text;
            updateXmlFn();
        }

        /// <summary>
        /// Loads only the map file into MyXml, without paths or versions, then refreshes the part
        /// list.
        /// </summary>
        private void initPara() {
            if (null == iXml) {
                iXml = new MyXml(mapfn.Text);
            }
            else {
                iXml.InitPara(mapfn.Text);
            }
            updateSpn();
        }

        /// <summary>
        /// Stops at the first entry with the selected part number, so with duplicates the first
        /// driver name wins.
        /// </summary>
        private void spn_SelectedIndexChanged(object sender, EventArgs e) {
            str_spn = (String)spn.SelectedItem;
            foreach (var item in iXml.lplm) {
                if (null == item.Privivik) {
                    continue;
                }
                if (item.Privivik.Equals(str_spn)) {
                    drvName.Text = item.Brivovik;
                    break;
                }
            }
        }

        private void xmlfn_TextChanged(object sender, EventArgs e) {
            str_xmlPath = xmlfn.Text;
            updateXmlFn();
        }

        /// <summary>
        /// Fires on every edit, so each keystroke reloads the map from the text typed so far.
        /// </summary>
        private void mapfn_TextChanged(object sender, EventArgs e) {
            initPara();
        }

        private void outPath_TextChanged(object sender, EventArgs e) {

        }

        private void openXml_Click(object sender, EventArgs e) {
            FolderBrowserDialog userFolder = new FolderBrowserDialog();
            if (null == userFolder)
                return;
            userFolder.RootFolder = Environment.SpecialFolder.MyComputer;
            if (userFolder.ShowDialog() == DialogResult.OK)
            {
                str_xmlPath = userFolder.SelectedPath;
                xmlfn.Text = str_xmlPath;
            }
            userFolder.Dispose();
        }

        private void openMap_Click(object sender, EventArgs e) {
            
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            if (null == openFileDialog1)
                return;
            // The chosen file goes into mapfn, whose change handler reloads the map.
            openFileDialog1.InitialDirectory =  MyUtil.getdatadir();
            openFileDialog1.Filter = "csv files (*.csv)|*.csv";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;
            if (openFileDialog1.ShowDialog() == DialogResult.OK) {
                mapfn.Text = openFileDialog1.FileName;
            }
            openFileDialog1.Dispose();
        }

        private void bt_outPath_Click(object sender, EventArgs e) {
            FolderBrowserDialog userFolder = new FolderBrowserDialog();
            if (null == userFolder)
                return;
            userFolder.RootFolder = Environment.SpecialFolder.MyComputer;
            if (userFolder.ShowDialog() == DialogResult.OK)
            {
                outPath.Text = userFolder.SelectedPath;
            }
            userFolder.Dispose();
        }


        private void dimCode_TextChanged(object sender, EventArgs e) {
            updateXmlFn();
        }
        /// <summary>
        /// Joins folder and dimming code: for folder E:\X and code D1 the target is E:\X\D1.xml. An
        /// empty code leaves the folder itself, which startCon_Click then converts as a batch.
        /// </summary>
        void updateXmlFn() {
            if ("".Equals(dimCode.Text)) {
                str_xmlfn = str_xmlPath;
            }
            else {
                str_xmlfn = str_xmlPath + "\\" + dimCode.Text + ".xml";
            }
        }
    }
}
