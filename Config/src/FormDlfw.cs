/*
 * Routes firmware download work either to a Models drive object or to a PortNfc reader. Each init
 * method stores its target and records a DlfwType, and dlfw and the two isNew queries read that
 * type, so an init call must come first. getNewFW turns a dotted version in a text box into one
 * number and passes it, with the user string, to the getNewFW of the target it is given.
 */
using System;
using System.Windows.Forms;
using System.IO.Ports;

namespace Config
{
    public class FormDlfw
    {
        DlfwType tdlfw;
        Models md;
        PortNfc nfc;

        /// <summary>
        /// Text like "1.5" gives 1*10+5 = 15. The text needs a dot and each part must fit in a
        /// byte. The md parameter is used here, not the stored field.
        /// </summary>
        internal bool getNewFW(TextBox fwversion, string guser, Models md)
        {
            bool ret = false;
            if (md == null)
                return ret;
            string s1 = fwversion.Text;
            string[] s2 = s1.Split('.');
            int appver = Convert.ToByte(s2[0]);
            appver *= 10;
            appver += Convert.ToByte(s2[1]);
            ret = md.getNewFW(appver, guser);
            return ret;
        }

        /// <summary>
        /// Same parsing as the Models overload, but the number goes to the reader instead.
        /// </summary>
        internal bool getNewFW(TextBox fwver, string guser, PortNfc nfc)
        {
            bool ret = false;
            if (nfc == null)
                return ret;
            string s1 = fwver.Text;
            string[] s2 = s1.Split('.');
            int appver = Convert.ToByte(s2[0]);
            appver *= 10;
            appver += Convert.ToByte(s2[1]);
            ret = nfc.getNewFW(appver, guser);
            return ret;
        }

        internal void initDrvDlfw(SerialPort serialPort1, Models md)
        {
            if (md != null)
            {
                this.md = md;
                tdlfw = DlfwType.DM_PARTS;     //默认部件版本         
                // Job flag 32 switches to the HDAC variant, and this happens before initDlfw
                // receives the type.
                if (md.check_jobs(32UL))
                    tdlfw = DlfwType.DM_PARTS_HDAC;
                md.initDlfw(serialPort1,tdlfw);
            }
        }

        internal void initNfcDlfw(SerialPort serialPort1, PortNfc nfc)
        {
            if (nfc != null)
            {
                this.nfc = nfc;
                nfc.initDlfw(serialPort1);
                tdlfw = DlfwType.DM_READER;
            }
        }

        /// <summary>
        /// Returns false when the stored type has no matching target stored, for example when no
        /// init ran. Otherwise p is passed by reference to the chosen target.
        /// </summary>
        internal bool dlfw(ref int p)
        {
            if (md != null && (tdlfw == DlfwType.DM_PARTS || tdlfw == DlfwType.DM_PARTS_HDAC))
                return md.dlfw(ref p);
            else if (nfc != null && tdlfw == DlfwType.DM_READER)
                return nfc.dlfw(ref p);
            return false;
        }

        internal bool isNewDrvFW()
        {
            return tdlfw == DlfwType.DM_PARTS || tdlfw == DlfwType.DM_PARTS_HDAC;
        }
        internal bool isNewReaderFW()
        {
            return tdlfw == DlfwType.DM_READER;
        }


    }
}
