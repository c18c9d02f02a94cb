/*
 * Loads a .cfg into memory, picks one reader from the devices MyFeig lists, and drives a PortNfc
 * on it. init does the loading, the device choice and the first scan, and leaves an error in code
 * when any step fails. WaitAndWrite and ReadAndShow each run one port tick through newTag and act
 * only when a new tag has just answered. Callers poll either method until it returns non-zero,
 * then call reInit or CloseObj to release the port.
 */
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
        /// <summary>
        /// A file longer than 4096 bytes is cut to this buffer; cfglen holds what the single Read
        /// returned.
        /// </summary>
        private byte[] cfg = new byte[4096];
        private int cfglen;
        /// <summary>
        /// Set by init. Once it is non-zero, newTag refuses to poll, so every poll returns this
        /// code until reInit.
        /// </summary>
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
            // An empty cfgFile skips loading and leaves cfglen 0, but the port is still opened, so
            // ReadAndShow can run without a configuration.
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
                // The file must reach past HEADER_END_INDEX and hold FRAME_HEAD_3A there, the
                // offset where MyXml writes its first record.
                if (cfglen <= (int)configMap.HEADER_END_INDEX || cfg[(int)configMap.HEADER_END_INDEX] != (byte)enum_frame.FRAME_HEAD_3A)
                {
                    code = (int)enum_code_cmd.ER_CFG_DATA;
                    return;
                }
            }
            // A temporary MyFeig lists the devices. With DeviceID empty, nport picks by 1-based
            // position, so nport 2 of three devices takes the second. Otherwise the name must
            // equal feigPortKey plus DeviceID.
            MyFeig iFeig = new MyFeig(iCmd, MyStr.nfcIn, MyStr.nfcOut, false);
            List<string> ldev = iFeig.getLdev(0);
            string name = String.IsNullOrEmpty(DeviceID) ? (nport >= 1 && nport <= ldev.Count ? ldev[nport - 1] : null)
                : ldev.Find(x => x == MyStr.feigPortKey + DeviceID);
            // Every listed name except the chosen one is released in MyNames, so other ports may
            // take it.
            foreach (string s in ldev)
            {
                if (s != name)
                    MyNames.del(s);
            }
            iFeig.Dispose();
            if (name != null)
            {
                // bAutoSet is set before StartScan and the first tick.
                iPort = new PortNfc(iCmd, new ResourceManager(typeof(MyNfcCmd)), MyUtil.getPart(), false, name, true);
                iPort.bAutoSet = true;
                iPort.StartScan(nport, name);
                iPort.timer_ticks();
            }
            // This also covers a chosen port whose device the first tick did not find.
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
            // Acknowledges the detection by clearing bFindDrv and raising bReqFindDrv before
            // reporting the tag.
            iPort.bFindDrv = false;
            iPort.bReqFindDrv = true;
            return true;
        }

        public int WaitAndWrite()
        {
            if (!newTag())
                return code;
            // A successful write returns 0 so the caller keeps waiting for the next tag; a failed
            // write returns ER_WR_NTAG.
            int r = iPort.txCfg(cfg, cfglen) ? (int)enum_code_cmd.OK_WR_NTAG : (int)enum_code_cmd.ER_WR_NTAG;
            Console.WriteLine(iPort.getUid() + " : " + (enum_code_cmd)r);
            return r == (int)enum_code_cmd.OK_WR_NTAG ? 0 : r;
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
            // cmd2 0 is read from the chosen area with rdCmd, where nArea 1 or 2 becomes 0 or 1.
            // Every other cmd2 up to BRIVOVIK_ControlPhase_27 goes through cmd_rdCmd. The frame
            // length less one is passed, and each non-empty answer is printed as spaced hex. The
            // method always returns 0 after a tag, so polling continues.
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
            // The current port is closed first, and only then does init look for devices again.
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
