using System;
using System.Collections.Generic;
using System.IO;
using System.Resources;

namespace Config
{
    /// <summary>
    /// Console join of a FEIG reader port and a .cfg: writes the .cfg to each new tag put on the
    /// reader (WaitAndWrite) or shows the records a tag holds (ReadAndShow). Results are
    /// enum_code_cmd values; 0 means go on waiting.
    /// </summary>
    public class MyNfcCmd
    {
        private MyCmd iCmd = new MyCmd(false);
        private PortNfc iPort;
        private string cfgFile;
        private int nport;
        private string DeviceID;
        private byte[] cfg = new byte[4096];
        private int cfglen;
        private int code;

        public MyNfcCmd(string cfgFile, int nport, string DeviceID) : this(cfgFile, nport, DeviceID, 0, "", "")
        {
        }

        public MyNfcCmd(string cfgFile, int nport, string DeviceID, ulong quality, string orderRefer1, string orderRefer2)
        {
            this.cfgFile = cfgFile;
            this.nport = nport;
            this.DeviceID = DeviceID;
            init();
        }

        private void init()
        {
            code = 0;
            if (cfgFile != "")
            {
                try
                {
                    using (FileStream f = File.OpenRead(cfgFile))
                        cfglen = f.Read(cfg, 0, cfg.Length);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    code = (int)enum_code_cmd.ER_CFG_FILE;
                    return;
                }
                if (cfglen <= (int)configMap.HEADER_END_INDEX || cfg[(int)configMap.HEADER_END_INDEX] != (byte)enum_frame.FRAME_HEAD_3A)
                {
                    code = (int)enum_code_cmd.ER_CFG_DATA;
                    return;
                }
            }
            MyFeig iFeig = new MyFeig(iCmd, MyStr.nfcIn, MyStr.nfcOut, false);
            List<string> ldev = iFeig.getLdev(0);
            string name = String.IsNullOrEmpty(DeviceID) ? (nport >= 1 && nport <= ldev.Count ? ldev[nport - 1] : null)
                : ldev.Find(x => x == MyStr.feigPortKey + DeviceID);
            foreach (string s in ldev)
            {
                if (s != name)
                    MyNames.del(s);
            }
            iFeig.Dispose();
            if (name != null)
            {
                iPort = new PortNfc(iCmd, new ResourceManager(typeof(MyNfcCmd)), MyUtil.getPart(), false, name, true);
                iPort.bAutoSet = true;
                iPort.StartScan(nport, name);
                iPort.timer_ticks();
            }
            if (iPort == null || !iPort.bFindDev)
                code = (int)enum_code_cmd.ER_NO_NFC_PORT;
            show();
        }

        private void show()
        {
            if (iPort != null && iPort.msg != "")
            {
                Console.Write(iPort.msg);
                iPort.msg = "";
            }
        }

        /// <summary>
        /// One tick of the port; true once a new tag answers.
        /// </summary>
        private bool newTag()
        {
            if (code != 0)
                return false;
            iPort.timer_ticks();
            show();
            if (!iPort.bFindDrv)
                return false;
            iPort.bFindDrv = false;
            iPort.bReqFindDrv = true;
            return true;
        }

        public int WaitAndWrite()
        {
            if (!newTag())
                return code;
            // Records of area 1 are staged and written with an A4 frame, the luminaire records
            // (0x21, 0x22) go to area 2 with an A5 frame.
            int r = (int)enum_code_cmd.OK_WR_NTAG;
            int area = -1;
            int off = (int)configMap.HEADER_END_INDEX;
            int len;
            do
            {
                len = iCmd.findCmd(cfg, ref off, cfglen);
                int next = len == 0 ? -1 : (cfg[off + 2] == 0x21 || cfg[off + 2] == 0x22) ? 1 : 0;
                if (area >= 0 && next != area && !writeArea(area))
                    r = (int)enum_code_cmd.ER_WR_NTAG;
                area = next;
                if (len > 0 && iPort.txCmd_ConfigureCmd(cfg, off, len, (byte)area) != 1)
                    r = (int)enum_code_cmd.ER_WR_NTAG;
                off += len;
            } while (len > 0);
            Console.WriteLine(iPort.getUid() + " : " + (enum_code_cmd)r);
            return r == (int)enum_code_cmd.OK_WR_NTAG ? 0 : r;
        }

        /// <summary>
        /// The A4 (area 1) or A5 (area 2) frame writes what is staged to the tag.
        /// </summary>
        private bool writeArea(int area)
        {
            byte[] end = new byte[8];
            byte o, len;
            iCmd.set_cmd((byte)(area == 0 ? enum_cmd1.CMD_NFC_RD_A4 : enum_cmd1.CMD_NFC_RD2_A5), (byte)enum_cmd2.NFC_USER_MEMORY_03, 0, null, end, out o, out len, nport);
            return iPort.txCmd_ConfigureCmd(end, 0, len - 1, (byte)area) == 2;
        }

        /// <summary>
        /// Shows the A3 records of a new tag's read area (1 or 2).
        /// </summary>
        public int ReadAndShow(int nArea)
        {
            if (!newTag())
                return code;
            byte[] req = new byte[8];
            byte[] rx = new byte[288];
            byte o, len;
            Console.WriteLine("NTAG " + iPort.getUid());
            for (byte cmd2 = 0; cmd2 <= (byte)enum_cmd2.BRIVOVIK_ControlPhase_27; cmd2++)
            {
                iCmd.set_cmd((byte)enum_cmd1.CMD_BRIVOVIK_RD_A2, cmd2, 0, null, req, out o, out len, nport);
                int l = cmd2 == 0 ? iPort.rdCmd(req, 0, len - 1, rx, (byte)(nArea - 1)) : iPort.cmd_rdCmd(req, 0, len - 1, rx);
                if (l > 0)
                    Console.WriteLine(BitConverter.ToString(rx, 0, l).Replace("-", " "));
            }
            return 0;
        }

        public void reInit()
        {
            CloseObj();
            init();
        }

        public void CloseObj()
        {
            if (iPort != null)
            {
                iPort.CloseObj();
                iPort.Dispose();
                iPort = null;
            }
        }
    }
}
