/*
 * Login dialog that collects a name and a password, checks them through MyUtil.slogin and saves
 * the resulting part. Load picks the language from gapp, fills the fields from the stored part
 * unless its state has bit 8, and with bauto presses Login itself. The password is kept only as
 * its MD5 string, so every path hands a hash to ipart.init. The dialog ends with OK only when the
 * saved part has neither state bit 2 nor 8.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Globalization;
using System.Threading;

namespace Config
{
    public partial class Login : Form
    {
        private string name;
        private string password ;
        private string hkey;
        /// <summary>
        /// Placeholder shown for a stored password; leaving it in the box keeps the stored hash.
        /// </summary>
        private string pw;
        private string gapp;
        private Parts ipart;
        private bool bauto = false;

        ResourceManager MfRs = new ResourceManager(typeof(Login));

        public Login(string gapp,Parts ipart,bool bauto)
        {
            InitializeComponent();
            button_Login.Enabled = true;
            // The agree box is hidden and the button already enabled, so Login works without it.
            gpdr_agree.Visible = false;
            this.pw = "******";
            this.gapp = gapp;
            this.ipart = ipart;
            this.bauto = bauto;
            
        }



        private void Click_Agree(object sender, EventArgs e)
        {
            if (gpdr_agree.Checked)
            {
                button_Login.Enabled = true;                
            }
        }

        private void button_Login_Click(object sender, EventArgs e)
        {
            // With either field empty nothing happens and no message is shown.
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                return;
            }
            hkey = MyUtil.getCpuInfo();
            ipart.init(name, password, hkey);
            Parts login = MyUtil.slogin(ipart);
            // With state bit 2 the stored part is re-read and copied only if it has neither job
            // bit 57 nor 58 and the same name; otherwise the slogin result is copied.
            if (login.check_state(2))
            {
                login = MyUtil.getPart();
                if (!(login.check_jobs(1UL << 57) || login.check_jobs(1UL << 58)) && ipart.pname.Equals(login.pname))
                {
                    copy(login);
                }
            }
            else
            {
                copy(login);
            }

            // The form's current language overrides whatever copy brought in, so a language switch
            // is saved.
            ipart.gapp =gapp;
            MyUtil.setPart(ipart);
            // Bit 2 shows a tip and keeps the dialog open; bit 8 keeps it open silently.
            if (ipart.check_state(2))
            {
                MessageBox.Show(MfRs.GetString("login_tip"));
            }
            else if(!ipart.check_state(8))
            {
                DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// pname, ppw and hkey stay as init set them.
        /// </summary>
        private void copy(Parts lpart)
        {
            ipart.jobs = lpart.jobs;
            ipart.sta = lpart.sta;
            ipart.gapp = lpart.gapp;
            ipart.gurl = lpart.gurl;
            ipart.guser = lpart.guser;
            ipart.uid = lpart.uid;
        }

        private void onInameChanged(object sender, EventArgs e)
        {
            name = iname.Text;
        }

        private void onIpasswordOnchanged(object sender, EventArgs e)
        {
            // Load puts the placeholder into this box, firing this handler; the comparison keeps
            // the placeholder itself from being hashed.
            if (!pw.Equals(ipassword.Text))
            {
                password = MyUtil.getMD5(ipassword.Text);
            }
        }

        private void Login_Load(object sender, EventArgs e)
        {           
            setLang();
            Parts upart = MyUtil.getPart();

            // Bit 8 is the parameterless Parts default, read here as no saved login.
            if (!upart.check_state(8))
            {
                // Setting Text fires onInameChanged, which fills name.
                iname.Text = upart.pname;
                ipassword.Text = pw;
                hkey = upart.hkey;

                password = upart.ppw;
            }
            if (bauto)
            {
                gpdr_agree.Checked=true;
                button_Login.Enabled = true;
                // The handler does not use its arguments, so nulls are passed.
                button_Login_Click(null,null);
            }
            return;
        }

        /// <summary>
        /// An unmatched gapp keeps the current culture but still reapplies resources.
        /// </summary>
        private void setLang()
        {
            if ("win_en_US".Equals(gapp))
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                // Each label names the next language: English shows Spanish, Spanish shows 中文,
                // Chinese shows English; bt_lang_Click maps the label back to gapp, making a
                // cycle.
                bt_lang.Text = "Spanish";
            }
            else if ("win_es_ES".Equals(gapp))
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("es-ES");
                bt_lang.Text = "中文";
            }
            else if ("win_zh_CN".Equals(gapp))
            {
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("zh-CN");
                bt_lang.Text = "English";
            }
            ApplyResource();
        }

        private void ApplyResource()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Login));
            foreach (System.Windows.Forms.Control lt in this.Controls)
            {
                resources.ApplyResources(lt, lt.Name);
            }
        }

        private void bt_lang_Click(object sender, EventArgs e)
        {
            if (bt_lang.Text.Equals("中文"))
            {
                gapp = "win_zh_CN";
            }else if(bt_lang.Text.Equals("English"))
            {
                gapp = "win_en_US";
            }
            else if (bt_lang.Text.Equals("Spanish"))
            {
                gapp = "win_es_ES";
            }
            setLang();
            // Carried out as the last field of Parts.getstring.
            ipart.bulang = true;
        }

        private void Login_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.Close();
        }

        private void gpdr_agree_CheckedChanged(object sender, EventArgs e)
        {

        }
    }
}
