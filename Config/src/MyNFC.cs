/*
 * Wraps whichever one of three reader backends the constructor picks from the device string, and
 * turns block reads, block writes, inventory and a flag check on a tag into request frames sent
 * through that backend. Each tag operation packs the tag UID and an address into a buffer, has
 * iCmd.set_cmd frame it, and sends it with the backend's write. The reply is accepted only after
 * isAck checks its header and echoed UID. Replies are read by fixed position: command bytes at 1
 * and 2, a length at 3, the UID from 4, an echoed address at 12 and data from 14. Callers open the
 * device with OpenDev or StartScan before any tag operation, and close it with CloseDev, CloseObj
 * or Dispose.
 */
using System;

namespace Config
{
    class MyNFC:IDisposable
    {
        MyComR iCom;
        MyFeig iFeig;
        MyHfr iHfr;
        MyCmd iCmd;
        public string dstr;
        public int portNo;
        /// <summary>
        /// The serial key is tested first, and Feig and Hfr backends are only built when
        /// ipart.check_jobs accepts the given mask. If no branch matches, all three fields stay
        /// null and the operations below fall through to their false, 0 or empty result.
        /// </summary>
        public MyNFC(MyCmd iCmd, string dstr,bool bdebug, Parts ipart)
        {
            this.iCmd = iCmd;
            this.dstr = dstr;
            if (dstr.Contains(MyStr.serialPortKey))
            {
                iCom = new MyComR(iCmd, MyStr.nfcIn, MyStr.nfcOut,bdebug);
            }
            else if (ipart.check_jobs(72057594037927936ul))
            {
                if (dstr.Contains(MyStr.feigPortKey))
                {
                    iFeig = new MyFeig(iCmd, MyStr.nfcIn, MyStr.nfcOut, bdebug);
                }
                else if (dstr.Contains(MyStr.hfrPortKey))
                {
                    iHfr = new MyHfr(iCmd, MyStr.nfcIn, MyStr.nfcOut, bdebug);

                }
            }
        }
        /// <summary>
        /// The constructor sets at most one backend, so these checks never compete: the result is
        /// that backend's bfindDev flag, or false when none exists.
        /// </summary>
        public bool getbfindDev()
        {
            bool r = false;
            if (iCom != null)
            {
                r = iCom.bfindDev;
            }
            if (iFeig != null)
            {
                r = iFeig.bfindDev;
            }
            if (iHfr != null)
            {
                r = iHfr.bfindDev;
            }
            return r;
        }
        /// <summary>
        /// Stores portNo and dstr on the instance before opening, so a later OpenDev reopens the
        /// same device string.
        /// </summary>
        public bool StartScan(int portNo, string dstr)
        {
            bool r = false;

            this.portNo = portNo;
            this.dstr = dstr;
            if (iCom != null)
            {
                iCom.OpenDev(dstr);
                r = iCom.bfindDev;
            }
            if (iFeig != null)
            {
                iFeig.OpenDev(dstr);
                r = iFeig.bfindDev;
            }
            if (iHfr != null)
            {
                iHfr.OpenDev(dstr);
                r = iHfr.bfindDev;
            }

            return r;
        }
        /// <summary>
        /// Copies len bytes from sbuf at soffset to dbuf at doffset and returns the next free
        /// destination offset, truncated to a byte; for doffset 8 and len 2 it returns 10, which
        /// callers chain as the next write position.
        /// </summary>
        byte buf2buf(byte[] dbuf, byte doffset, byte[] sbuf, byte soffset, int len)
        {
            byte i;
            for (i = 0; i < len; i++)
            {
                dbuf[i + doffset] = sbuf[i + soffset];
            }
            i = (byte)(len + doffset);
            return i;
        }
        /// <summary>
        /// For cmd2 3 addresses and counts are in 4-byte units, otherwise in bytes: addr 2, num 3
        /// with cmd2 3 sends address 8 and count 12. The reply's length byte must equal 10 plus
        /// that count, because the ten bytes from offset 4 to 13 come before the data. The data
        /// from offset 14 is then copied into pBlock.block, clipped to its length. Returns the
        /// number of bytes copied, or 0 when the reply is refused or has another length.
        /// </summary>
        public int ReadBlock(byte[] pUid, ref ISO15693_BLOCKPARAM pBlock, int port, byte cmd2)
        {
            int r = 0;
            byte[] s = new byte[32]; byte[] ss = new byte[256];
            byte[] r1 = new byte[256];
            byte so, sso, ri = 0;
            uint rn = getblocksize(cmd2);
            so = 0;
            // Request layout is 8 UID bytes, a 2-byte start address and a 1-byte count, so so ends
            // at 11.
            so = buf2buf(s, so, pUid, 0, 8);
            so = iCmd.val2buf(s, so, 2, pBlock.addr * rn);
            so = iCmd.val2buf(s, so, 1, pBlock.num * rn);
            // set_cmd wraps the first so bytes of s into the frame ss and reports its length in
            // sso; the other out value overwrites so, which is not read afterwards.
            iCmd.set_cmd((byte)enum_cmd1.CMD_RD_NFC_A9, cmd2, so, s, ss, out so, out sso, port);
            if (iCom != null) { ri = iCom.write(ss, sso, true, true, r1); }
            if (iFeig != null) { ri = iFeig.write(ss, sso, true, true, r1); }
            if (iHfr != null) { ri = iHfr.write(ss, sso, true, true, r1); }
            // The reply must have at least 18 bytes and echo the same UID, so an answer from
            // another tag is rejected.
            if (!isAck(r1, ri, (byte)enum_cmd1.CMD_RD_NFC_ACK_AA, cmd2, pUid, 18))
            {//cmd
                return 0;
            }
            if (r1[3] == 10 + pBlock.num * rn)
            {//len

                ri = (byte)(r1[3] - 10);
                if (ri > pBlock.block.Length)
                {
                    ri = (byte)pBlock.block.Length;
                }
                buf2buf(pBlock.block, 0, r1, 14, ri);
            }
            else
            {
                ri = 0;
            }
            r = ri;
            return r;
        }
        /// <summary>
        /// Returns 4 for cmd2 3 and 1 for every other value; ReadBlock and WriteBlock multiply both
        /// the address and the count by it.
        /// </summary>
        uint getblocksize(byte cmd2)
        {
            return (uint)(cmd2 == 3 ? 4 : 1);
        }
        /// <summary>
        /// Sends the UID, the scaled start address, then num*rn data bytes taken from pBlock.block.
        /// Success needs an acknowledged reply whose address at offset 12 matches the one sent and
        /// whose byte at 14 is 0. The return is then the number of bytes written, for example 8 for
        /// num 2 with cmd2 3, and 0 on any failure.
        /// </summary>
        public int WriteBlock(byte[] pUid, ref ISO15693_BLOCKPARAM pBlock, int port, byte cmd2)
        {
            byte[] s = new byte[256]; byte[] ss = new byte[256];
            byte[] r1 = new byte[256];
            byte so, sso, ri = 0, rb;
            uint rn = getblocksize(cmd2);
            uint rv;
            uint a = pBlock.addr * rn;
            so = 0;
            so = buf2buf(s, so, pUid, 0, 8);
            so = iCmd.val2buf(s, so, 2, a);
            // The count is cut to a byte and pBlock.block must hold at least that many bytes for
            // the copy below.
            rb = (byte)(pBlock.num * rn);
            so = buf2buf(s, so, pBlock.block, 0, rb);
            iCmd.set_cmd((byte)enum_cmd1.CMD_WR_NFC_A7, cmd2, so, s, ss, out so, out sso, port);
            if (iHfr != null) { ri = iHfr.write(ss, sso, true, true, r1); }
            if (iCom != null) { ri = iCom.write(ss, sso, true, true, r1); }
            if (iFeig != null) { ri = iFeig.write(ss, sso, true, true, r1); }

            if (!isAck(r1, ri, (byte)enum_cmd1.CMD_WR_NFC_ACK_A8, cmd2, pUid, 18))
            {
                return 0;
            }

            iCmd.buf2val(r1, 12, 2, out rv);
            if (rv != a)
            {
                return 0;
            }

            iCmd.buf2val(r1, 14, 1, out rv);
            if (rv != 0)
            {
                return 0;
            }
            return rb;
        }
        /// <summary>
        /// Runs an inventory with cmd2 2 and the 8 mask bytes from sdata. The reply's length byte
        /// says how many UID bytes follow from offset 4. They are copied into pUid.uid, clipped to
        /// its size, and num is that count divided by 8, so a length of 16 reports 2 tags. Returns
        /// num, or 0 when the reply fails isAck.
        /// </summary>
        public int GetUid(ref ISO15693_UIDPARAM pUid, int port)
        {
            int r = 0;
            byte[] s = new byte[256];
            byte[] ss = new byte[256];
            byte so, sso, ri = 0;
            byte[] sdata = new byte[32];
            byte cmd2 = 2;//#define TYPE_ISO15693_INVENTORY              2
            iCmd.val2buf(sdata, 0, 8, 0);//mask =0
            iCmd.set_cmd((byte)enum_cmd1.CMD_RD_NFC_A9, cmd2, 8, sdata, s, out so, out sso, port);
            if (iHfr != null) { ri = iHfr.write(s, sso, true, true, ss); }
            if (iCom != null) { ri = iCom.write(s, sso, true, true, ss); }
            if (iFeig != null) { ri = iFeig.write(s, sso, true, true, ss); }
            // No UID is known yet, so isAck skips the UID test and needs only 15 bytes.
            if (!isAck(ss, ri, (byte)enum_cmd1.CMD_RD_NFC_ACK_AA, cmd2, null, 15))
            {//cmd
                return 0;
            }
            if (true)
            {
                ri = ss[3];//len
                if (ri > pUid.uid.Length)
                {
                    ri = (byte)pUid.uid.Length;
                }
                buf2buf(pUid.uid, 0, ss, 4, ri);
                // A length that is not a multiple of 8 rounds down here: 20 bytes give num 2.
                pUid.num = (uint)(ri / 8);
            }
            pUid.result.flag = 0;

            r = (int)pUid.num;
            return r;
        }
        /// <summary>
        /// checkFFM runs first and may write to the tag, and the read below runs whatever it
        /// returns. The read takes one byte at address 13 with cmd2 6 and requires the echoed
        /// address to match. Bit 0 of the data byte at offset 14 goes into nfc.bffm. Returns 1 when
        /// that byte was read and 0 otherwise.
        /// </summary>
        internal int GetFFM(ref st_nfc nfc, int port)
        {
            int r = 0;
            byte[] s = new byte[32]; byte[] ss = new byte[256];
            byte[] r1 = new byte[256];
            byte so, sso, ri = 0;
            byte cmd2 = 6;
            uint ADDR = 13;
            uint rv;

            byte[] uid = new byte[8];

            checkFFM(ref nfc, port);

            nfc.getUid(uid);
            so = 0;
            so = buf2buf(s, so, uid, 0, 8);
            so = iCmd.val2buf(s, so, 2, ADDR);
            so = iCmd.val2buf(s, so, 1, 1);

            iCmd.set_cmd((byte)enum_cmd1.CMD_RD_NFC_A9, cmd2, so, s, ss, out so, out sso, port);
            if (iHfr != null) { ri = iHfr.write(ss, sso, true, true, r1); }
            if (iCom != null) { ri = iCom.write(ss, sso, true, true, r1); }
            if (iFeig != null) { ri = iFeig.write(ss, sso, true, true, r1); }


            if (!isAck(r1, ri, (byte)enum_cmd1.CMD_RD_NFC_ACK_AA, cmd2, uid, 18))
            {
                return 0;
            }
            iCmd.buf2val(r1, 12, 2, out rv);
            if (rv != ADDR)
            {
                return 0;
            }


            r = 1;
            iCmd.buf2val(r1, 14, 1, out rv);
            nfc.bffm = (rv & 1) == 1;
            return r;
        }
        /// <summary>
        /// Reads the byte at address 13 with cmd2 5 and returns true without writing when its bit 0
        /// is set. Otherwise it writes 1 to address 13 and then 0x90 to address 0, the second write
        /// only after the first is acknowledged, and returns whether the last attempted write
        /// succeeded. A refused reply or a wrong echoed address returns false before any write.
        /// </summary>
        internal bool checkFFM(ref st_nfc nfc, int port)
        {
            bool r = false;
            byte[] s = new byte[32]; byte[] ss = new byte[256];
            byte[] r1 = new byte[256];
            byte so, sso, ri = 0;
            byte cmd2 = 5;
            uint ADDR = 13;
            uint rv;
            byte[] uid = new byte[8];
            nfc.getUid(uid);
            so = 0;
            so = buf2buf(s, so, uid, 0, 8);
            so = iCmd.val2buf(s, so, 2, ADDR);
            so = iCmd.val2buf(s, so, 1, 1);


            iCmd.set_cmd((byte)enum_cmd1.CMD_RD_NFC_A9, cmd2, so, s, ss, out so, out sso, port);
            if (iHfr != null) { ri = iHfr.write(ss, sso, true, true, r1); }
            if (iCom != null) { ri = iCom.write(ss, sso, true, true, r1); }
            if (iFeig != null) { ri = iFeig.write(ss, sso, true, true, r1); }

            if (!isAck(r1, ri, (byte)enum_cmd1.CMD_RD_NFC_ACK_AA, cmd2, uid, 18))
            {
                return r;
            }
            iCmd.buf2val(r1, 12, 2, out rv);
            if (rv != ADDR)
            {
                return r;
            }
            iCmd.buf2val(r1, 14, 1, out rv);
            if ((rv & 1) == 1)
            {
                return true;
            }
            r = writeByte(port, 5, 13, 1, uid);
            if (!r)
            {
                return r;
            }
            r = writeByte(port, 5, 0, 0x90, uid);
            return r;
        }
        /// <summary>
        /// Writes one value byte at a 2-byte address for the given UID. Unlike WriteBlock, it
        /// checks only the acknowledgement and not the echoed address or status byte.
        /// </summary>
        bool writeByte(int port, byte cmd2, uint addr, byte val, byte[] pUid)
        {
            bool r = false;
            byte[] s = new byte[32]; byte[] ss = new byte[256];
            byte[] r1 = new byte[256];
            byte so, sso, ri = 0;
            so = 0;
            so = buf2buf(s, so, pUid, 0, 8);
            so = iCmd.val2buf(s, so, 2, addr);
            so = iCmd.val2buf(s, so, 1, val);

            iCmd.set_cmd((byte)enum_cmd1.CMD_WR_NFC_A7, cmd2, so, s, ss, out so, out sso, port);
            if (iHfr != null) { ri = iHfr.write(ss, sso, true, true, r1); }
            if (iCom != null) { ri = iCom.write(ss, sso, true, true, r1); }
            if (iFeig != null) { ri = iFeig.write(ss, sso, true, true, r1); }

            if (!isAck(r1, ri, (byte)enum_cmd1.CMD_WR_NFC_ACK_A8, cmd2, pUid, 18))
            {
                return r;
            }
            return true;
        }
        /// <summary>
        /// Checks in this order: at least minlen bytes, a valid frame per iCmd.checkFrame, cmd1 at
        /// offset 1 and cmd2 at offset 2. When pUid is given, each UID byte is then compared with
        /// rxbuf from offset 4. The first mismatch returns false.
        /// </summary>
        bool isAck(byte[] rxbuf, byte rxlen, byte cmd1, byte cmd2, byte[] pUid, int minlen)
        {
            bool r = false;
            int i;
            int k = 4;
            if (rxlen < minlen)
            {//Status,cmd,cmd2,len,uid,

                return r;
            }
            if (!iCmd.checkFrame(rxbuf, 0, rxlen))
            {
                return r;
            }

            if (rxbuf[1] != cmd1)
            {
                return r;
            }
            if (rxbuf[2] != cmd2)
            {
                return r;
            }
            if (pUid != null)
            {
                for (i = 0; i < pUid.Length; i++)
                {
                    if (rxbuf[k + i] != pUid[i])
                    {
                        return r;
                    }
                }

            }
            return true;
        }
        /// <summary>
        /// Reopens with the dstr kept from the constructor or from the last StartScan.
        /// </summary>
        internal bool OpenDev()
        {
            bool r = false;
            if (iCom != null)
            {
                iCom.OpenDev(dstr);
                r = iCom.bfindDev; 
            }
            if (iFeig != null)
            {
                iFeig.OpenDev(dstr);
                r = iFeig.bfindDev; 
            }
            if (iHfr != null)
            {
                iHfr.OpenDev(dstr);
                r = iHfr.bfindDev; 
            }
            return r;
        }
        /// <summary>
        /// Only closes the device and keeps the backend objects, so OpenDev can reopen them.
        /// </summary>
        internal void CloseDev()
        {
            if (iHfr != null)
            {
                iHfr.CloseDev();
            }
            if (iCom != null)
            {
                iCom.CloseDev();
            }
            if (iFeig != null)
            {
                iFeig.CloseDev();
            }
        }
        //用using释放的IDisposable方法进行资源释放
        public void Dispose()
        {
            // Each field is set to null after closing, so later calls on this instance fall
            // through and a second Dispose does nothing.
            if (iHfr != null)
            {
                iHfr.CloseDev();
                iHfr = null;
            }
            if (iCom != null)
            {
                iCom.CloseDev();
                iCom = null;
            }
            if (iFeig != null)
            {
                iFeig.CloseDev();
                iFeig = null;
            }
        }
        /// <summary>
        /// Calls each backend's CloseObj and then Close but leaves the fields set, unlike Dispose.
        /// </summary>
        internal void CloseObj()
        {
            if (iHfr != null)
            {
                iHfr.CloseObj();
                iHfr.Close();
            }
            if (iCom != null)
            {
                iCom.CloseObj();
                iCom.Close();
            }
            if (iFeig != null)
            {
                iFeig.CloseObj();
                iFeig.Close();
            }
        }
        internal void timer_tick()
        {
            if (iHfr != null)
            {
                iHfr.timer_tick();
            }
            if (iCom != null)
            {
                iCom.timer_tick();
            }
            if (iFeig != null)
            {
                iFeig.timer_tick();
            }
        }

        /// <summary>
        /// Returns the backend's reader name, or "" when there is no backend.
        /// </summary>
        internal string getsReader()
        {
            string r = "";
            if (iHfr != null)
            {
                r= iHfr.getsReader();
            }
            if (iCom != null)
            {
                r = iCom.getsReader();
            }
            if (iFeig != null)
            {
                r = iFeig.getsReader();
            }
            return r;
        }

        /// <summary>
        /// Only the serial backend reports a firmware version; with Feig or Hfr this returns 0.
        /// </summary>
        internal int getFWVer()
        {
            if (iCom != null)
            {
                return iCom.getFWVer();
            }
            return 0;
        }

        /// <summary>
        /// Sends a prebuilt frame through the serial backend only, and the reply read into the
        /// local buffer is dropped. The length is passed as a byte, so buf must not be longer than
        /// 255 bytes.
        /// </summary>
        internal void Write(byte[] buf)
        {
            byte rxlen;
            byte[] rxbuf=new byte[256];
            if (iCom != null)
            {
                rxlen=iCom.write(buf, (byte)buf.Length, true, true, rxbuf);
            }
        }
    }
}
