/*
 * Builds a command packet for the eFF parameter block and appends it to an outgoing buffer. The
 * packet content comes from text boxes in lEff, which init can fill through init_dkey.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace Config
{
    class MyEff
    {
        MyCmd iCmd;
        MyCV iCV;
        Parts ipart;
        MyVersion iver;
        UInt16[] Eff = new UInt16[20];
        ArrayList lEff = new ArrayList();

        public MyEff(ArrayList lEff,Parts ipart, MyCmd iCmd, MyCV iCV, MyVersion iver)
        {
            this.lEff = lEff;
            this.iCmd = iCmd;
            this.iCV = iCV;
            this.iver = iver;
            this.ipart = ipart;
        }


        /// <summary>
        /// Does nothing, leaving offset unchanged, when iCV.hasEFF() is false. val is encoded first
        /// with argument 1. When val is 10, the first ten text box values follow, each with
        /// argument 2, so lEff must then hold at least ten TextBoxes. set_cmd builds outpk from cmd
        /// with codes 0xa0 and 0x24 and the port, and writeCmd writes it at offset and returns the
        /// next offset.
        /// </summary>
        public void adjust(uint val, int port, byte[] buf,ref int offset)
        {
            byte[] cmd = new byte[MyUtil.BUFFERMAX];
            byte[] outpk = new byte[2 * MyUtil.BUFFERMAX];
            if (iCV.hasEFF())
            {
                byte cmdlen = 0;
                cmdlen = iCmd.val2buf(cmd, cmdlen, 1, val);
                if (val == 10)    //保存数据
                {
                    UInt32 val1;
                    for (int i = 0; i < 10; i++)
                    {
                        TextBox tb = (TextBox)lEff[i];
                        val1 = MyUtil.ToUInt16(tb.Text);
                        cmdlen = iCmd.val2buf(cmd, cmdlen, 2, val1);
                    }


                }
                byte outpkLen = 0;
                iCmd.set_cmd(0xa0, 0x24, cmdlen, cmd, outpk, out cmdlen, out outpkLen, port);
                offset = iCmd.writeCmd(buf, offset, outpk, outpkLen);
            }
        }

        public bool init()
        {
            // Returns false without filling lEff when the job mask lacks this flag. Otherwise
            // init_dkey fills lEff by reference under the "eFF" key.
            if (!ipart.check_jobs(0x4000000000000UL))
                return false;
            iCV.init_dkey(ref lEff, "eFF");
            return true;
        }
    }
}
