/*
 * Keeps the UI, driver and boot versions both as numbers and as display strings. Each setter
 * stores the number and rebuilds its string. The compare methods use strict less-than or
 * greater-than on the stored numbers.
 */
using System;

namespace Config
{
    public class MyVersion
    {
        public MyVersion(int nver_ui, int nver_drv)
        {
            this.nver_ui = nver_ui;
            this.nver_drv = nver_drv;
            // only for caculater
            setnVerUI(nver_ui);
            setnVerDrv(nver_drv);
        }
        private int nver_ui;
        private int nver_drv;
        private int nver_boot;
        private string ver_ui;
        private string ver_drv;
        private string ver_boot;

        public bool lowVerDrv(int maxVerDrv)
        {
            return nver_drv < maxVerDrv;
        }
        public bool highVerDrv(int minVerDrv)
        {
            return nver_drv > minVerDrv;
        }
        public bool highVerUI(int minVerUI)
        {
            return nver_ui > minVerUI;
        }
        public byte getnVerDrv()
        {
            return (byte)(nver_drv & 0xff);
        }
        public byte getnVerUI()
        {
            return (byte)(nver_ui & 0xff);
        }
        public string getVerDrv()
        {
            return ver_drv;
        }
        public string getVerUI()
        {
            return ver_ui;
        }
        public string setnVerDrv(int nver)
        {
            nver_drv = nver;
            // Driver versions pack major and minor into the two low nibbles, so 0x23 gives "2.3";
            // bits above the low 8 are ignored here and by getnVerDrv.
            ver_drv = Convert.ToString((nver>>4) & 0xf) + "." + Convert.ToString((nver) & 0xf);
            return ver_drv;
        }
        public string setnVerUI(int nver)
        {
            nver_ui = nver;
            // UI versions are decimal: 105 gives "1.05" and 150 gives "1.50", the remainder
            // zero-padded to two digits.
            ver_ui = Convert.ToString((nver/100)) + "." + (nver%100).ToString("00");
            return ver_ui;
        }
        public int setVerBoot(string sver)
        {
            ver_boot = sver;
            // Only the last two characters count, read as hex, so "V1.1A" gives 26. A string
            // shorter than two characters makes Substring throw, and non-hex characters make
            // Convert.ToInt32 throw.
            string v1 = sver.Substring(sver.Length - 2, 2);
            nver_boot = Convert.ToInt32(v1,16);
            return nver_boot;
        }
        public bool isVerBoot(int nver_boot)
        {
            return this.nver_boot == nver_boot;
        }
    }
}
