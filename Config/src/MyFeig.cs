/*
 * Drives one USB reader through the FEDM.Core ReaderModule from a Windows Forms object whose
 * one-second timer finds, opens and supervises it. Readers are named MyStr.feigPortKey plus the
 * USB device ID. A name is claimed with MyNames.add when MyNames.beFree reports it free, and
 * released with MyNames.del. timer_tick opens the first free reader, releases the others, and sets
 * bfindDev once Check_dev confirms the link. write then turns command frames into tag operations:
 * a UID read runs an inventory and caches its tag handlers, and the block reads and writes only
 * search that cached list, so an inventory must come before them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using FEDM.Core;

namespace Config
{
    public class MyFeig : System.Windows.Forms.Form
    {
        /// <summary>
        /// Shared by all instances, like ndev0. It starts at 1, hasNeDev decrements it on each rise
        /// in device count, and it is reset to 1 whenever a scan shows no rise.
        /// </summary>
        static int hasNewDevTimes = 1;

        private bool bdebug = false;
        private MyCmd iCmd;
        private string str_connect;
        private string str_remove;
        /// <summary>
        /// Holds the reader names found by the last getLdev. timer_tick removes the one it opened
        /// and releases the rest, and getLdev returns this same list object.
        /// </summary>
        public List<string> ldev;

        FEDM.Core.ReaderModule iReader = null;
        bool bInitDev = false;  //bool. Flag for  initDEV().
        /// <summary>
        /// USB device ID parsed from portName by getHandle; -1 means the name was unusable.
        /// check_dev_ack reconnects with this value.
        /// </summary>
        int handle = -1;
        string portName;
        bool bOpenDev = false;  //opened COM for this class, ready for work. 
        bool breqFindDev = false; //A trigger, signal to tell tick() to findDevs()，use it in in different thread
        /// <summary>
        /// Set only after Check_dev has confirmed the opened reader. write ignores commands while
        /// it is false, and isReady clears it when the link drops.
        /// </summary>
        public bool bfindDev = false;

        FEDM.Core.IInfoGroup.ReaderInfo iReaderInfo;
        /// <summary>
        /// Tag handlers from the most recent inventory in getUids. rdUserBlock and wrUserBlock
        /// search only this collection, which is null before any inventory and after one that found
        /// no tag.
        /// </summary>
        Dictionary<string, FEDM.Core.TagHandler.TH_Base> iTagList;
        Dictionary<string, FEDM.Core.TagHandler.TH_Base>.ValueCollection listTagHandler;
        
        /// <summary>
        /// While true, outdbi counts exceptions in nException. timer_tick sets it before Check_dev,
        /// and getLdev clears it.
        /// </summary>
        bool bCareful = false;
        private int nException = 0;
        /// <summary>
        /// Device count from the previous hasNeDev scan, shared by all instances.
        /// </summary>
        static int ndev0 = 0;

        //===================================================
        public MyFeig(MyCmd iCmd, string str_connect, string str_remove, bool bdebug)
        {
            InitializeComponent();

            this.iCmd = iCmd;
            this.str_connect = str_connect;
            this.str_remove = str_remove;
            this.bdebug = bdebug;
            ldev = new List<string>();
            //==========  fidm
            iReader = new FEDM.Core.ReaderModule();
            if (iReader != null)
            {
                // IHmTable is sized to 50. Any nonzero result leaves bInitDev false, and OpenDev
                // then refuses to connect.
                int hret = iReader.IHmTable.SetSize(50);
                bInitDev = (hret == 0);
            }

        }

        /// <summary>
        /// Reports whether a USB scan finds more readers than the previous scan did. Example: with
        /// ndev0 at 0, one reader appears, so cnt is 1 and greater than 0; hasNewDevTimes goes from
        /// 1 to 0, which is not above 0, so true is returned and ndev0 becomes 1. The next scan,
        /// still finding one reader, returns false and resets the counter to 1. A failed scan
        /// zeroes ndev0, so the next successful scan that finds any reader reports true.
        /// </summary>
        public static bool hasNeDev()
        {
            bool ret = false;
            try
            {
                // Scan for FEDM readers USB connected
                List<UsbManager.ScanListItem> scanResult = UsbManager.Instance.Scan(15);
                int cnt = scanResult.Count;
                ret = (cnt > ndev0);
                if (ret)
                {
                    hasNewDevTimes--;
                    if (hasNewDevTimes > 0)
                        ret = false;
                }
                else
                {
                    hasNewDevTimes = 1;
                }

                ndev0 = cnt;
            }
            catch (Exception e)
            {
                ndev0 = 0;
                System.Diagnostics.Debug.Write(e.Message);
            }
            return ret;
        }

        //===========================================================
        internal void OpenDev(string portName)
        {
            // Returns quietly, leaving bOpenDev false and the timer off, when the name lacks
            // MyStr.feigPortKey or the module setup failed.
            handle = getHandle(portName);
            if (handle == -1) return;
            if (!bInitDev) return;
            try
            {

                // Reading the reader info right after connecting makes the reader answer. An
                // exception here skips the state changes below, so the object stays closed.
                iReader.IPort.ConnectUSB(((uint)handle));
                iReaderInfo = iReader.IInfo.ReadReaderInfo();
                this.portName = portName;
                bOpenDev = true;
                // The timer is enabled only here, so supervision in timer_tick begins once a
                // reader has been opened.
                this.timer1.Enabled = true;
            }
            catch (Exception e)
            {
                outdbi(e.Message);
            }
        }

        internal void CloseDev()
        {
            try
            {
                // bfindDev is cleared together with bOpenDev so that write stops accepting
                // commands. If DisConnect throws, both flags keep their values.
                iReader.IPort.DisConnect();
                bOpenDev = false;
                bfindDev = false;
            }
            catch (Exception e)
            {
                outdbi(e.Message);
            }
        }

        internal void CloseObj()
        {
            try
            {
                // Stopping the timer first means no tick runs while the port is being closed and
                // its name released.
                this.timer1.Enabled = false;
                CloseDev();
                MyNames.del(portName);
            }
            catch (Exception e)
            {
                outdbi(e.Message);
            }
        }

        /// <summary>
        /// Dispatches a command frame on txbuf[1] and txbuf[2] and returns the reply length the
        /// handler wrote for rxbuf. It returns 0 when no reader is confirmed, the pair is unknown
        /// or the handler fails. txbuf[3] is passed on as the frame length; wrUserMem uses it, and
        /// the read handlers do not.
        /// </summary>
        internal byte write(byte[] txbuf, byte txlen, bool bpccc, bool bl, byte[] rxbuf)
        {
            byte ret = 0;
            if (!bfindDev) return ret;
            byte cmd1 = txbuf[1];
            byte cmd2 = txbuf[2];
            int hret = 0;
            int usln = txbuf[3];
            if ((byte)enum_cmd1.CMD_WR_NFC_A7 == cmd1)
            {
                switch (cmd2)
                {
                    case 3: hret = wrUserMem(txbuf, rxbuf, ref ret, cmd2, ref usln); break;
                }
            }

            if ((byte)enum_cmd1.CMD_RD_NFC_A9 == cmd1)
            {
                switch (cmd2)
                {
                    case 2: hret = rdUid(txbuf, rxbuf, ref ret, cmd2, ref usln); break;
                    case 3: hret = rdUserMem(txbuf, rxbuf, ref ret, cmd2, ref usln); break;
                }
            }

            return ret;
        }

        //rx : 08 04 AA 2E 00  20 0C 36 89 00 40 07
        private int rdUid(byte[] txbuf, byte[] rxbuf, ref byte rxlen, byte cmd2, ref int len)
        {
            // Replies with the 8-byte UIDs of the tags in the field, placed one after another.
            // Example: two tags give pUid.num 2 and a 16-byte payload. With no tag, rxlen is left
            // untouched, so write returns 0.
            int items;
            ISO15693_UIDPARAM pUid = new ISO15693_UIDPARAM();
            // 200 bytes hold the 25 UIDs at which getUids stops, so buflen is at most 200 and
            // survives the byte cast.
            pUid.uid = new byte[200];
            items = getUids(ref pUid);
            if (items > 0)
            {
                byte rxlen1 = 0;
                byte[] paraUid = new byte[256];

                uint buflen = pUid.num * 8;
                rxlen1 = (byte)MyUtil.buf2buf(paraUid, rxlen1, pUid.uid, 0, (Byte)buflen);
                iCmd.set_cmd((byte)enum_cmd1.CMD_RD_NFC_ACK_AA, cmd2, rxlen1, paraUid, rxbuf, out rxlen1, out rxlen, 0);
                rxlen = (byte)(rxlen - 1);

            }
            return items;
        }

        /// <summary>
        /// Runs an inventory and caches its tag handlers for the block calls. It copies the first 8
        /// bytes of each tag's IDD (16 hex digits) into pUid.uid and stops at 25 tags. pUid.num is
        /// set only when the loop completes; after an exception the count so far is returned and
        /// num keeps its prior value.
        /// </summary>
        private int getUids(ref ISO15693_UIDPARAM pUid)
        {
            int cnt = 0;
            try
            {
                byte[] pL1Uid = pUid.uid;
                int offset = 0;
                iTagList = iReader.ITag.Inventory(true,
                        0,
                        1);
                if (iTagList.Count > 0)
                {
                    listTagHandler = iTagList.Values;
                }
                else
                {
                    // No tag in the field: the previous inventory's tags are gone too.
                    listTagHandler = null;
                }

                if (listTagHandler == null) return cnt;
                foreach (FEDM.Core.TagHandler.TH_Base v in listTagHandler)
                {
                    uint thtype = v.GetTagHandlerType();
                    var L1MID = FEDM.Core.Utility.HexConvert.HexStringToByteArray(v.GetIDD(), 0, 16);
                    // The return value of buf2buf is used as the offset for the next UID.
                    offset = MyUtil.buf2buf(pL1Uid, offset, L1MID, 0, 8);
                    cnt++;
                    if (cnt >= 25) break;//max card amounts
                }
                pUid.num = (uint)cnt;
            }
            catch (Exception e)
            {
                outdbi(e.Message);
            }

            return cnt;
        }

        // TX		= A9 FF [UID 64 Bit] [Adr] [LEN]
        // RX		= A9 FF [UID 64 Bit] [0x00or0x80] ([Data])
        private int rdUserMem(byte[] txbuf, byte[] rxbuf, ref byte rxlen, byte cmd2, ref int len)
        {
            // txbuf holds the UID at bytes 4-11, a byte address at 12-13 and a byte length at 14.
            // Both the address and the length are divided by 4 to address 4-byte blocks, and any
            // remainder is dropped. Example: address 8 and length 16 read blocks 2 to 5. The reply
            // echoes the 10 UID and address bytes, followed by num*4 data bytes.
            int hret;
            uint value;
            byte[] cardid = new byte[8];
            ISO15693_BLOCKPARAM pBlock = new ISO15693_BLOCKPARAM();
            pBlock.block = new byte[64];

            MyUtil.buf2buf(cardid, 0, txbuf, 4, 8);
            iCmd.buf2val(txbuf, 12, 2, out value);
            pBlock.addr = value / 4;
            iCmd.buf2val(txbuf, 14, 1, out value);
            pBlock.num = value / 4;

            hret = rdUserBlock(cardid, ref pBlock);

            // hret is the byte count read by rdUserBlock. A value of 0 means no matching tag or a
            // failed read, and no reply is built.
            if (hret > 0)
            {
                byte rxlen1 = 0;
                byte[] paraMem = new byte[256];

                rxlen1 = (byte)MyUtil.buf2buf(paraMem, 0, txbuf, 4, 10);

                value = pBlock.num * 4;
                rxlen1 = (byte)MyUtil.buf2buf(paraMem, rxlen1, pBlock.block, 0, (Byte)value);
                iCmd.set_cmd((byte)enum_cmd1.CMD_RD_NFC_ACK_AA, cmd2, rxlen1, paraMem, rxbuf, out rxlen1, out rxlen, 0);
                rxlen = (byte)(rxlen - 1);
            }
            return hret;
        }

        /// <summary>
        /// Finds the cached tag whose first 8 IDD bytes equal pUid and reads pBlock.num blocks from
        /// pBlock.addr into pBlock.block, returning the byte count. The loop stops at the first
        /// match whether or not the read succeeds. With no match it returns 0, and also when there
        /// is no cached inventory, because foreach over null throws and the exception is caught.
        /// </summary>
        private int rdUserBlock(byte[] pUid, ref ISO15693_BLOCKPARAM pBlock)
        {
            int ret = 0;
            try
            {
                foreach (FEDM.Core.TagHandler.TH_Base v in listTagHandler)
                {
                    uint thtype = v.GetTagHandlerType();
                    var L1MID = FEDM.Core.Utility.HexConvert.HexStringToByteArray(v.GetIDD(), 0, 16);
                    if (!MyUtil.isEqual(L1MID, pUid, 8))
                        continue;
                    uint hret = 0;
                    uint blockSize = 4;
                    byte[] data = null;
                    int offset = 0;
                    byte[] lDtb = pBlock.block;

                    hret = v.ReadMultipleBlocks(pBlock.addr, pBlock.num,
                           out blockSize,
                           out data);
                    if (hret == 0)
                    {
                        // Byte count is the block count times the block size the tag reports; 64
                        // bytes of block buffer limit how much can be copied, and a read that
                        // does not fit throws before it is counted.
                        int n = (int)(pBlock.num * blockSize);
                        MyUtil.buf2buf(lDtb, offset, data, 0, n);
                        ret = n;
                    }
                    else
                    {
                        System.Console.WriteLine(iReader.GetStatusText(iReader.GetLastStatus()));
                    }
                    break;
                }
            }
            catch (Exception e)
            {
                outdbi(e.Message);
            }
            return ret;
        }

        // TX		= A7 FF [UID 64 Bit] [Adr by4] [LEN] [Data]
        private int wrUserMem(byte[] txbuf, byte[] rxbuf, ref byte rxlen, byte cmd2, ref int len)
        {
            // Writes data into a tag's 4-byte blocks. On success it replies under
            // CMD_WR_NFC_ACK_A8 with the 10 UID and address bytes followed by one value appended
            // by iCmd.val2buf.
            int hret;
            uint value;
            byte[] cardid = new byte[8];
            ISO15693_BLOCKPARAM pBlock = new ISO15693_BLOCKPARAM();
            pBlock.block = new byte[64];

            MyUtil.buf2buf(cardid, 0, txbuf, 4, 8);
            iCmd.buf2val(txbuf, 12, 2, out value);

            // txbuf[3] counts the 10 UID and address bytes plus the data, which is taken from
            // txbuf[14] onward. Example: txbuf[3] = 26 gives 16 data bytes written as 4 blocks,
            // starting at block address/4. A length that is not a multiple of 4 copies every byte
            // but writes only whole blocks.
            len = len - 10;
            // The data must fit the 64-byte block buffer; anything else is no write.
            if (len < 0 || len > pBlock.block.Length) return 0;
            pBlock.addr = value / 4;
            pBlock.num = (uint)(len / 4);
            MyUtil.buf2buf(pBlock.block, 0, txbuf, 14, len);
            hret = wrUserBlock(cardid, pBlock);

            // A zero-length write gives zero blocks, so wrUserBlock returns 0 and no reply is
            // built.
            if (hret > 0)
            {
                byte[] paraMem = new byte[64];
                byte rxlen1 = 0;

                rxlen1 = (byte)MyUtil.buf2buf(paraMem, rxlen1, txbuf, 4, 10);
                rxlen1 = iCmd.val2buf(paraMem, rxlen1, 1, 0);

                iCmd.set_cmd((byte)enum_cmd1.CMD_WR_NFC_ACK_A8, cmd2, rxlen1, paraMem, rxbuf, out rxlen1, out rxlen, 0);
                rxlen = (byte)(rxlen - 1);
            }
            return hret;
        }

        /// <summary>
        /// Uses the same tag lookup over the cached inventory as rdUserBlock, with the block size
        /// fixed at 4. The result is the byte count written, or 0 when no tag matches, the status
        /// is nonzero or an exception occurs.
        /// </summary>
        private int wrUserBlock(byte[] pUid, ISO15693_BLOCKPARAM pBlock)
        {
            int ret = 0;
            try
            {
                foreach (FEDM.Core.TagHandler.TH_Base v in listTagHandler)
                {
                    uint thtype = v.GetTagHandlerType();
                    var L1MID = FEDM.Core.Utility.HexConvert.HexStringToByteArray(v.GetIDD(), 0, 16);
                    if (!MyUtil.isEqual(L1MID, pUid, 8))
                        continue;
                    uint hret = 0;
                    uint blockSize = 4;
                    byte[] lStb = pBlock.block;
                    hret = v.WriteMultipleBlocks(pBlock.addr,
                            pBlock.num,
                            blockSize,
                            lStb);
                    if (hret == 0)
                    {
                        ret = (int)(pBlock.num * blockSize);
                    }
                    else
                    {
                        System.Console.WriteLine(iReader.GetStatusText(iReader.GetLastStatus()));
                    }
                    break;
                }
            }
            catch (Exception e)
            {
                outdbi(e.Message);
            }
            return ret;
        }

        //===============================================
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer_tick();
        }

        /// <summary>
        /// Runs every second once OpenDev enables the timer, and can also be called directly. With
        /// a confirmed reader it only checks the link. Otherwise it handles a pending find request
        /// and, while a reader is open, re-runs Check_dev, so a lost link is retried on each tick.
        /// </summary>
        internal void timer_tick()
        {
            if (bfindDev) //=======  for check_dev()
            {
                //Check if the reader is still online.
                isReady();
            }
            else  //====for findDev() in different thread
            {

                //====== step1======
                if (breqFindDev)
                {
                    breqFindDev = false;
                    // getLdev(0) claims every free reader in MyNames. Only the first is opened, so
                    // the rest are released again below.
                    getLdev(0);
                    if (ldev.Count > 0)
                    {
                        portName = ldev[0];
                        OpenDev(portName);
                        ldev.Remove(portName);
                        if (ldev.Count > 0)
                        {
                            for (int k = 0; k < ldev.Count; k++)
                                MyNames.del(ldev[k]);
                        }
                    }
                }

                //====== step2======
                if (bOpenDev)
                {
                    // From here until the next getLdev, outdbi counts exceptions.
                    bCareful = true;
                    bfindDev = Check_dev();
                }
            }
        }

        /// <summary>
        /// Reading the reader info is a round trip to the reader. If it throws, or the port then
        /// reports disconnected, bfindDev is cleared. Because bOpenDev stays true, the next tick
        /// goes through Check_dev, which tries to reconnect.
        /// </summary>
        private void isReady()
        {
            bool bret = false;
            try
            {
                bret = (bInitDev) && (bOpenDev);
                if (bret)
                {
                    iReaderInfo = iReader.IInfo.ReadReaderInfo();
                    bret = iReader.IPort.IsConnected();
                }

                if (!bret)
                    bfindDev = false;
            }
            catch (Exception e)
            {
                outdbi(e.Message);
                bfindDev = false;
            }
        }

        /// <summary>
        /// getDevs builds names as MyStr.feigPortKey followed by the decimal device ID, so
        /// stripping the key yields the ID that is passed to ConnectUSB.
        /// </summary>
        private static int getHandle(string portName)
        {
            if (portName.Contains(MyStr.feigPortKey) == false)
                return -1;
            return MyUtil.ToInt(portName.Replace(MyStr.feigPortKey, ""));
        }

        /// <summary>
        /// Appends each scanned reader's name to ldev unless it is already there. It returns true
        /// only when at least one name was added, and false on an empty scan or a logged exception.
        /// </summary>
        private bool getDevs(ref List<string> ldev)
        {
            bool ret = false;
            try
            {
                // Scan for FEDM readers USB connected
                List<UsbManager.ScanListItem> scanResult = UsbManager.Instance.Scan(15);

                if (scanResult.Count > 0)
                {
                    foreach (UsbManager.ScanListItem item in scanResult)
                    {
                        uint h = item.deviceID;
                        string s = MyStr.feigPortKey + Convert.ToString(h);
                        if (!ldev.Contains(s))
                        {
                            ldev.Add(s);
                            ret = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                outdbi(e.Message);
            }
            return ret;
        }

        /// <summary>
        /// Rebuilds ldev with the readers this instance can claim, registering each free name with
        /// MyNames as it is found. When maxnp is positive, the scan stops after maxnp claims; 0
        /// takes all. Callers must release the claims they do not keep, as timer_tick does.
        /// </summary>
        public List<string> getLdev(int maxnp)
        {
            Stopwatch sw = new Stopwatch();
            sw.Reset();
            sw.Start();
            // With bCareful cleared, outdbi resets nException during the search.
            bCareful = false;
            ldev.Clear();
            // Any claim on the current portName is dropped first, so that name can be found free
            // again.
            if (!MyNames.beFree(portName))
                MyNames.del(portName);
            //====================================
            List<string> ldev0 = new List<string>();
            getDevs(ref ldev0);
            int nf = 0;
            foreach (string s in ldev0)
            {
                if (isFreeReader(s))
                {
                    ldev.Add(s);
                    nf++;
                    if (nf >= maxnp && maxnp > 0)
                        break;
                }
                debug(sw.ElapsedMilliseconds.ToString() +"ms 1111 "+ s);
            }
            return ldev;
        }

        /// <summary>
        /// Checks and claims in one step: a free name is added to MyNames and true is returned. A
        /// taken name or an exception gives false.
        /// </summary>
        private bool isFreeReader(string str)
        {
            bool ret = false;
            try
            {
                if (MyNames.beFree(str))
                {
                    MyNames.add(str);
                    ret = true;
                }
            }
            catch (Exception e)
            {
                outdbi(e.Message);
            }
            return ret;
        }

        /// <summary>
        /// When the check fails, the port is disconnected so that check_dev_ack reconnects on a
        /// later tick. The result becomes bfindDev.
        /// </summary>
        private bool Check_dev()
        {
            bool hret = false;
            try
            {
                if (check_dev_ack())
                {
                    hret = true;
                }
                else
                {
                    iReader.IPort.DisConnect();
                }
            }
            catch (Exception e)
            {
                outdbi(e.Message + " nException = " + nException.ToString() + "\n");
            }
            return hret;
        }

        /// <summary>
        /// Requires the module set up and a reader opened. It reconnects with the stored handle if
        /// the port is down, then reads the reader info and reports the port state after that round
        /// trip. Any exception counts as not ready.
        /// </summary>
        private bool check_dev_ack()
        {
            bool b = false;
            try
            {
                b = (bInitDev) && (bOpenDev);
                if (b)
                {
                    b = iReader.IPort.IsConnected();
                    if (!b)
                    {
                        iReader.IPort.ConnectUSB(((uint)handle));
                    }
                    iReaderInfo = iReader.IInfo.ReadReaderInfo();
                    b = iReader.IPort.IsConnected();
                }
            }
            catch (Exception e)
            {
                b = false;
                outdbi(e.Message);
            }
            return b;
        }

        internal string getsReader()
        {
            return portName;
        }

        /// <summary>
        /// Always writes the module's last error text to debug output; the message and the count
        /// are written only when bdebug is set. nException grows while bCareful is true and is
        /// reset to 0 otherwise.
        /// </summary>
        private void outdbi(string msg)
        {
            System.Diagnostics.Debug.Write(ErrorCode.GetErrorText(iReader.GetLastError()));
            if (bCareful)
                this.nException++;
            else
                nException = 0;

            if (bdebug)
            {
                System.Diagnostics.Debug.Write(msg + " nE = " + nException.ToString());
            }
        }

        public void debug(string str)
        {
            if (bdebug)
            {
                System.Console.WriteLine(str);
            }
        }

        //===========================================================
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Ticks every 1000 ms. The timer starts disabled; OpenDev switches it on and CloseObj
        /// switches it off.
        /// </summary>
        private System.Windows.Forms.Timer timer1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // MyFeig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "MyFeig";
            this.Text = "MyFeig";
            this.ResumeLayout(false);
        }
        #endregion

    }
}
