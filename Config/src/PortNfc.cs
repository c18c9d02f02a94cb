/*
 * Drives one NFC reader and the tags in its field, turning the configuration tool's 0x3A command
 * frames into block reads and writes on each tag. read() takes an inventory into lnfc and loads
 * each tag's data into its rxbuf; getCmd then pulls reply frames out of that image, while wrBuf
 * and setCmd stage outgoing frames in nfcb.txbuf or in the first tag's rxbuf until writenfc or
 * writenfcrb write them to the tag in chunks of blocks. A one-second WinForms timer watches
 * whether the reader is present and, while a driver search is requested, polls for a tag holding a
 * valid A3 01 reply. Block and inventory calls to the reader go through the bOperatingSerial flag,
 * and the batch methods narrow lnfc to one tag at a time because getCmd and setCmd only use
 * lnfc[0]. The remaining methods fetch reader firmware and flash it through MyDlfw.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Config
{
    public class PortNfc : Form
    {
        /// <summary>
        /// Busy flag around each block or inventory call: readBlocks, writeBlocks and read spin
        /// until it is false, then set it for the length of the reader call and clear it
        /// afterwards.
        /// </summary>
        private bool bOperatingSerial = false;

        public string portName;
        public bool IsOpen = false;
        public string msg = "";
        /// <summary>
        /// Counts the messages setText has appended to msg.
        /// </summary>
        public int bmsg = 0;

        private MyCmd iCmd;
        private System.Resources.ResourceManager MfRs;
        private Parts ipart;

        private bool bdebug = false;
        /// <summary>
        /// Tags found by the last inventory that found any, as st_nfc entries; read() replaces its
        /// contents and leaves it untouched when the field is empty. The batch methods narrow it to
        /// one tag at a time.
        /// </summary>
        private ArrayList lnfc;
        /// <summary>
        /// Staging state rather than a tag: txbuf collects outgoing frames in wrBuf, txlen is how
        /// much is staged, and index is where setCmd writes next in the first tag's rxbuf. Each tag
        /// built by read() is constructed with nfcb.txbuf.
        /// </summary>
        private st_nfc nfcb;
        /// <summary>
        /// While true and a reader is present, each timer tick polls for a driver reply; a
        /// successful poll clears it and sets bFindDrv, and OpenDev sets it again.
        /// </summary>
        public bool bReqFindDrv = true;

        public enum_state sta_setAll;
        private MyNFC iNfc;
        public string dstr;
        public string uid = "";

        /// <summary>
        /// Command awaiting a reply, 0 when none; initCmdTimeout sets it and checkCmdTimeout clears
        /// it when the wait runs out.
        /// </summary>
        public int send_cmd;
        public int read_time_out;
        public int read_time_count;
        public bool bFindDev = false;
        public bool bFindDrv = false;
        /// <summary>
        /// Reader presence as last logged by check_reader, so arrival and removal are each reported
        /// once.
        /// </summary>
        public bool biready;

        public int portNo;
        public int sta_wntag;
        /// <summary>
        /// UID seen by isNewNtag on the previous poll; unlike uid it is reset to an empty string
        /// when no tag is listed.
        /// </summary>
        public string lastUid;
        public byte nVerDrv;
        public uint nDrvXh;
        public string comstr;
        /// <summary>
        /// Chooses the tag address area: 1 uses the RX1/TX1 data addresses, any other value uses 0
        /// for reads and TX_NFC_DATA_ADDR for writes. rdCmd, txCmd and txCmd_ConfigureCmd overwrite
        /// it from their argument.
        /// </summary>
        public byte Readarea = 0;
        public bool bFormfind = false;
        public bool bcmdRun = false;
        /// <summary>
        /// In auto-set mode a tag that completes an A3 NFC_17 write-back is dropped from lnfc, and
        /// the timer only reports a driver for a tag whose UID differs from the last one.
        /// </summary>
        public bool bAutoSet = false;
        private MyDlfw idlfw;
        public byte[] buf { get; set; }
        public int ver { get; set; }
        public string md5 { get; set; }
        public string ver_boot { get; set; }
        public int nver_boot { get; set; }
        public int fwlen { get; set; }
        public string hwid { get; set; }
        /// <summary>
        /// Four words handed to MyDlfw; getNewFW fills [0] and [1] from a firmware trailer.
        /// </summary>
        public uint[] newConfig;

        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds timer1 (disabled) and the MyNFC reader wrapper from the same command handler,
        /// device string, debug flag and part; lnfc starts empty. Nothing touches the device until
        /// StartScan or OpenDev.
        /// </summary>
        public PortNfc(MyCmd iCmd, System.Resources.ResourceManager MfRs, Parts ipart, bool bdebug, string dstr, bool bReqFindDrv)
        {
            InitializeComponent();
            this.MfRs = MfRs;
            this.ipart = ipart;
            this.iCmd = iCmd;
            this.bdebug = bdebug;
            this.dstr = dstr;
            this.bReqFindDrv = bReqFindDrv;
            iNfc = new MyNFC(iCmd, dstr, bdebug, ipart);
            nfcb = new st_nfc(null);
            lnfc = new ArrayList();
        }

        /// <summary>
        /// Same setup with auto-set mode chosen; the base constructor runs first, so bAutoSet is
        /// the only difference.
        /// </summary>
        public PortNfc(MyCmd iCmd, System.Resources.ResourceManager MfRs, Parts ipart, bool bdebug, string dstr, bool bReqFindDrv, bool bAutoSet)
            : this(iCmd, MfRs, ipart, bdebug, dstr, bReqFindDrv)
        {
            this.bAutoSet = bAutoSet;
        }

        /// <summary>
        /// Records port number n and builds portName from MyStr.nfcPortKey followed by n, e.g. n =
        /// 3 appends "3". Asks MyNFC to scan with dstr, sets comstr and hwid for firmware download,
        /// then enables the timer and clears bFindDrv so a driver must be found again. Returns
        /// whether the scan found the device; false when iNfc is null.
        /// </summary>
        public bool StartScan(int n, string dstr)
        {
            bool b = false;
            portNo = n;
            portName = MyStr.nfcPortKey + n.ToString();
            if (iNfc != null)
            {
                b = iNfc.StartScan(n, dstr);
                nfc2Dlfw(dstr);
            }
            bFindDev = b;
            timer1.Enabled = true;
            bFindDrv = false;
            return bFindDev;
        }

        /// <summary>
        /// Opens the device through MyNFC, keeps name as portName and re-arms the driver search and
        /// the timer. When iNfc is null nothing changes and the previous IsOpen is returned.
        /// </summary>
        public bool OpenDev(string name)
        {
            if (iNfc != null)
            {
                portName = name;
                IsOpen = iNfc.OpenDev();
                bReqFindDrv = true;
                timer1.Enabled = true;
            }
            return IsOpen;
        }

        /// <summary>
        /// Stops the timer first, then closes the device and resets the open, device and driver
        /// flags; bFormfind is cleared even without a reader object.
        /// </summary>
        public void CloseDev()
        {
            if (iNfc != null)
            {
                timer1.Enabled = false;
                iNfc.CloseDev();
                IsOpen = false;
                bFindDev = false;
                bFindDrv = false;
            }
            bFormfind = false;

        }

        /// <summary>
        /// Same reset as CloseDev, but calls MyNFC.CloseObj instead of CloseDev.
        /// </summary>
        public void CloseObj()
        {
            if (iNfc != null)
            {
                timer1.Enabled = false;
                iNfc.CloseObj();
                IsOpen = false;
                bFindDev = false;
                bFindDrv = false;
            }
            bFormfind = false;

        }
        /// <summary>
        /// Formats the first listed tag's 64-bit UID as 16 upper-case hex digits, e.g. 0x1234 gives
        /// "0000000000001234", and keeps it in uid; with an empty lnfc it returns the stored uid,
        /// which starts as an empty string.
        /// </summary>
        public string getUid()
        {
            string s = "";
            if (lnfc.Count > 0)
            {
                st_nfc nfc = (st_nfc)lnfc[0];
                s = string.Format("{0:X16}", nfc.uid64);
                if (!s.Equals(uid))
                {
                    uid = s;
                }
            }
            else
            {
                s = uid;
            }
            return s;
        }

        /// <summary>
        /// True only when the first tag's UID differs from lastUid, which it then updates; an empty
        /// lnfc resets lastUid, so the same tag taken away and put back counts as new. timer_tick
        /// calls it on every successful poll.
        /// </summary>
        public bool isNewNtag()
        {
            bool b = false;
            string s = "";
            if (lnfc.Count > 0)
            {
                st_nfc nfc = (st_nfc)lnfc[0];
                s = string.Format("{0:X16}", nfc.uid64);
                if (!s.Equals(lastUid))
                {
                    lastUid = s;
                    b = true;
                }
            }
            else
            {
                lastUid = s;
            }
            return b;
        }

        /// <summary>
        /// Appends to the msg log and counts the append in bmsg; nothing here clears msg.
        /// </summary>
        private void setText(string str)
        {
            msg += str;
            bmsg++;
        }

        /// <summary>
        /// One log line: part name, time, portName, a colon and the text, ending with a newline.
        /// </summary>
        private string getMsg(string msg)
        {
            return ipart.pname + " " + MyUtil.gettime() + " " + portName + " : " + msg + "\n";
        }

        /// <summary>
        /// Maps a reader result to 0 when result.flag is 0, else to its errType with anything above
        /// 4 folded into 5, e.g. errType 7 gives 5. In debug mode the resource strings istr and
        /// nfc_ec followed by ec as two hex digits (e.g. nfc_ec05) are logged, for successes too.
        /// </summary>
        private int getErrCode(string istr, HFREADER_OPRESULT result)
        {
            int ec = 0;
            if (result.flag != 0)
            {
                ec = (int)result.errType;
                ec = (ec > 4) ? 5 : ec;
            }

            if (bdebug)
            {
                string sec = "nfc_ec" + String.Format("{0:X2}", ec);
                setText(getMsg(MfRs.GetString(istr) + MfRs.GetString(sec)));
            }

            return ec;
        }

        /// <summary>
        /// Reads blockNum blocks from blockAddr of one tag, addressed by its 8-byte UID, and copies
        /// them to rxbuf at offset. Returns num times getblocksize(cmd2) bytes only when the reader
        /// answered and the result maps to error 0, otherwise 0; errCode is left as it was when the
        /// reader does not answer. param.block holds 64 bytes, the size of the at most 16 four-byte
        /// blocks readnfc asks for.
        /// </summary>
        private int readBlocks(st_nfc nfc, uint blockAddr, uint blockNum, byte[] rxbuf, int offset, ref int errCode, byte cmd2)
        {
            Stopwatch sw = new Stopwatch();
            sw.Start();
            int i = 0;
            int len = 0;
            byte[] uid = new byte[8];
            ISO15693_BLOCKPARAM param;
            param = new ISO15693_BLOCKPARAM();
            param.block = new byte[64];


            nfc.getUid(uid);
            param.addr = blockAddr;
            param.num = blockNum;

            // Waits for any other reader call to finish; idevIsReady then refreshes bFindDev so an
            // absent reader is not called.
            while (bOperatingSerial)
            {
            }
            bOperatingSerial = true;
            int l = 0;
            if (idevIsReady())
            {
                l = iNfc.ReadBlock(uid, ref param, portNo, cmd2);
            }
            bOperatingSerial = false;


            if (l > 0)
            {
                errCode = getErrCode("nfc_rd", param.result);
                if (errCode == 0)
                {
                    // The block size follows cmd2 (4 bytes for 3, single bytes otherwise), so
                    // rxbuf needs offset + num*blocksize bytes of room.
                    len = (int)(param.num * getblocksize(cmd2));
                    for (i = 0; i < len; i++)
                    {
                        rxbuf[i + offset] = param.block[i];
                    }
                }
            }

            sw.Stop();

            return len;
        }
        /// <summary>
        /// Refreshes bFindDev from MyNFC and returns it; with no reader object the stored value is
        /// returned.
        /// </summary>
        private bool idevIsReady()
        {
            if (iNfc != null)
            {
                bFindDev = iNfc.getbfindDev();
            }
            return bFindDev;
        }

        /// <summary>
        /// cmd2 3 addresses 4-byte blocks and every other value single bytes; readnfc, writenfc and
        /// the PWM methods size their transfers from this.
        /// </summary>
        private uint getblocksize(byte cmd2)
        {
            return (uint)((cmd2 == 3) ? 4 : 1);
        }

        /// <summary>
        /// Copies blockNum times the block size bytes from txbuf at offset into the request and
        /// writes them to the tag at blockAddr. A reader that does not answer or is absent sets
        /// errCode to 1; otherwise errCode comes from getErrCode. Returns the byte count only when
        /// errCode is 0.
        /// </summary>
        private int writeBlocks(st_nfc nfc, uint blockAddr, uint blockNum, byte[] txbuf, int offset, ref int errCode, byte cmd2)
        {
            int len = 0;
            int i = 0;
            byte[] uid = new byte[8];
            ISO15693_BLOCKPARAM param;
            param = new ISO15693_BLOCKPARAM();
            param.block = new byte[128]; // 128 single bytes (cmd2 4) or 16 blocks of 4

            nfc.getUid(uid);
            param.addr = blockAddr;
            param.num = blockNum;
            len = (int)(param.num * getblocksize(cmd2));

            for (i = 0; i < len; i++)
            {
                param.block[i] = txbuf[i + offset];
            }

            while (bOperatingSerial)
            {
            }
            bOperatingSerial = true;
            int l = 0;
            if (idevIsReady())
            {
                l = iNfc.WriteBlock(uid, ref param, portNo, cmd2);
            }
            bOperatingSerial = false;
            if (l > 0)
            {
                errCode = getErrCode("nfc_wr", param.result);
            }
            else
            {
                errCode = 1;
            }
            return (errCode == 0) ? len : 0;
        }

        /// <summary>
        /// Reads reqLen bytes from reqAddr into the tag's rxbuf in chunks of at most 16 blocks,
        /// adding each chunk's bytes to nfc.rxlen and returning the running total. For cmd2 3 the
        /// length becomes whole 4-byte blocks, e.g. 70 bytes gives 18 blocks, read as 16 then 2.
        /// </summary>
        private int readnfc(ref st_nfc nfc, uint reqAddr, int reqLen, byte cmd2)
        {
            int ec = 0;
            int retry = 3;
            uint addr = reqAddr;
            int len = reqLen;
            int l;
            uint blockSize = getblocksize(cmd2);
            byte[] rxbuf;
            uint num;
            int offlen = 0;

            rxbuf = nfc.rxbuf;

            if (blockSize > 1)
            {
                len = (len % blockSize != 0) ? (int)(len / blockSize + 1) : (int)(len / blockSize);
            }

            while (len > 0)
            {
                num = (uint)((len > 16) ? 16 : len);
                // Buffer offsets are relative to the area being read: from RX1_NFC_DATA_ADDR
                // onwards block addresses count from that base, below it from 0. E.g. 18 blocks
                // from RX1_NFC_DATA_ADDR land at offsets 0 and 64.
                if (addr >= (uint)nfc_map.RX1_NFC_DATA_ADDR)
                {
                    offlen = ((int)addr - (int)nfc_map.RX1_NFC_DATA_ADDR);
                    offlen *= (int)(blockSize);
                }
                else
                {
                    offlen = (int)(addr * blockSize);
                }

                l = 0;
                // The three tries are shared by the whole call: retry is not reset after a chunk
                // succeeds, so three failed reads in total end the loop and the remaining chunks
                // are skipped, while the rxlen already gathered is still returned.
                for (; retry > 0; retry--)
                {
                    l = readBlocks(nfc, addr, num, rxbuf, offlen, ref ec, cmd2);
                    if ((l > 0) || (retry == 0))
                    {
                        break;
                    }
                }

                if (l == 0)
                {
                    break;
                }
                addr += num;
                len -= (int)num;
                nfc.rxlen += l;
            }
            return nfc.rxlen;
        }

        /// <summary>
        /// Takes an inventory through MyNFC with room for 200 bytes of UIDs, that is 25 eight-byte
        /// UIDs. When at least one tag answers, lnfc is rebuilt: UID i is cut from the buffer at i
        /// * 8 and, for tags whose bffm is false, readnfcR loads the data area. Returns the tag
        /// count; a failed call or an empty field returns 0 and leaves lnfc as it was.
        /// </summary>
        private int read()
        {
            int rlt = 0;
            ISO15693_UIDPARAM param;
            param = new ISO15693_UIDPARAM();
            param.uid = new byte[200];

            while (bOperatingSerial)
            {
            }
            bOperatingSerial = true;
            int l = 0;
            if (idevIsReady())
            {
                l = iNfc.GetUid(ref param, portNo);
            }
            bOperatingSerial = false;

            if (l > 0)
            {
                if (param.num != 0)
                {
                    getErrCode("nfc_uid", param.result);

                    int i;
                    lnfc.Clear();
                    for (i = 0; i < param.num; i++)
                    {
                        st_nfc nfc = new st_nfc(nfcb.txbuf);
                        nfc.setUid(param.uid, i * 8);
                        idevIsReady();
                        // bffm tags are not read here; rdCmd and cmd_rdCmd read them back after
                        // writing a request.
                        if (!nfc.bffm)
                        {
                            readnfcR(ref rlt, ref nfc);
                        }
                        lnfc.Add(nfc);
                    }
                    return lnfc.Count;
                }
            }
            return 0;
        }
        /// <summary>
        /// Loads a whole tag image: 256 single bytes from address 0 for bffm tags, otherwise
        /// RX_MAX_LEN_NFC bytes as 4-byte blocks from RX1_NFC_DATA_ADDR (Readarea 1) or from 0. Up
        /// to three attempts with a 100 ms pause after each empty result; rlt gets the last readnfc
        /// result, the tag's rxlen.
        /// </summary>
        private void readnfcR(ref int rlt, ref st_nfc nfc)
        {
            int n = 3;
            byte cmd2;
            uint addr;
            int ll;

            if (nfc.bffm)
            {
                cmd2 = 4;
                addr = (0);
                ll = 256;
            }
            else
            {
                if (Readarea == 1)
                {
                    addr = (uint)nfc_map.RX1_NFC_DATA_ADDR;
                }
                else
                {
                    addr = (0);
                }

                cmd2 = 3;
                ll = (int)nfc_map.RX_MAX_LEN_NFC;
            }

            do
            {
                rlt = readnfc(ref nfc, addr, ll, cmd2);
                if (rlt > 0)
                {
                    break;
                }
                else
                {
                    Thread.Sleep(100);
                    n--;
                }

            } while (n > 0);
        }

        /// <summary>
        /// Writes nfc.txlen bytes of nfc.txbuf to the tag: bffm tags take up to 128 single bytes
        /// per write from address 0, others whole 4-byte blocks, 16 per write, at TX1_NFC_DATA_ADDR
        /// (Readarea 1) or TX_NFC_DATA_ADDR. E.g. txlen 70 gives 18 blocks: 16 from offset 0, then
        /// 2 from offset 64 at addr + 16, the last block carrying 2 buffer bytes past txlen.
        /// Returns txlen, or 0 once a chunk still fails after writeBlockR's retries.
        /// </summary>
        private int writenfc(st_nfc nfc)
        {
            int ec = 0;
            uint addr = 0;
            uint len;
            byte[] txbuf;
            int off = 0;
            int val = nfc.txlen;
            byte cmd2;
            uint num;
            int psize;
            if (nfc.bffm)
            {
                cmd2 = 4;
                num = 128;
                psize = 1;
                addr = 0;
                txbuf = nfc.txbuf;
            }
            else
            {
                cmd2 = 3;
                num = 16;
                psize = 4;
                if (Readarea == 1)
                {
                    addr = (uint)nfc_map.TX1_NFC_DATA_ADDR;
                }
                else
                {
                    addr = (uint)nfc_map.TX_NFC_DATA_ADDR;
                }

                txbuf = nfc.txbuf;
                val = (val % psize != 0) ? val / psize + 1 : val / psize;
            }
            while (val > 0)
            {
                len = (uint)((val > num) ? (int)num : val);
                int r = writeBlockR(ref nfc, ref ec, addr, len, txbuf, off, cmd2);
                if (r == 0 || ec != 0)
                {
                    break;
                }
                addr += len;
                val -= (int)len;
                off += (int)(len * psize);
            }
            return (ec == 0) ? nfc.txlen : 0;
        }

        /// <summary>
        /// Writes the tag's rxbuf image, rxlen bytes rounded up to whole blocks, back to the area
        /// readnfcR reads (RX1_NFC_DATA_ADDR for Readarea 1, else 0), in the same 16-block chunks
        /// as writenfc. Used for A3 NFC_17 after setCmd has edited the image; bffm tags are not
        /// written and give 0.
        /// </summary>
        private int writenfcrb(st_nfc nfc)
        {
            int ec = 0;
            uint addr = 0;
            uint len;
            byte[] txbuf;
            int off = 0;
            int val = nfc.rxlen;
            byte cmd2;
            uint num;
            int psize;
            if (nfc.bffm)
            {
                return 0;
            }
            else
            {
                cmd2 = 3;
                num = 16;
                psize = 4;
                if (Readarea == 1)
                {
                    addr = (uint)nfc_map.RX1_NFC_DATA_ADDR;
                    txbuf = nfc.rxbuf;
                }
                else
                {
                    addr = (0);
                    txbuf = nfc.rxbuf;
                }

                val = (val % psize != 0) ? val / psize + 1 : val / psize;
            }
            while (val > 0)
            {
                len = (uint)((val > num) ? (int)num : val);
                int r = writeBlockR(ref nfc, ref ec, addr, len, txbuf, off, cmd2);
                if (r == 0 || ec != 0)
                {
                    break;
                }
                addr += len;
                val -= (int)len;
                off += (int)(len * psize);
            }
            return (ec == 0) ? nfc.rxlen : 0;
        }

        /// <summary>
        /// Up to 10 attempts of writeBlocks, each preceded by a 100 ms pause, so one write takes at
        /// least 100 ms and one that keeps failing about a second plus reader time. Returns the
        /// last attempt's byte count, with errCode holding its code.
        /// </summary>
        private int writeBlockR(ref st_nfc nfc, ref int errCode, uint blockAddr, uint blockNum, byte[] txbuf, int offset, byte cmd2)
        {
            int l;
            int retry = 10;
            do
            {

                System.Threading.Thread.Sleep(100);
                l = writeBlocks(nfc, blockAddr, blockNum, txbuf, offset, ref errCode, cmd2);
                if (l > 0 && errCode == 0)
                {
                    break;
                }
                else
                {
                    retry--;
                }
            } while (retry > 0);
            return l;
        }

        /// <summary>
        /// Refreshes the tag list and, when any tag answered, returns the length of the first A3 01
        /// frame found in the first tag's data, copied to rxbuf; 0 when there is no tag or no such
        /// frame.
        /// </summary>
        private int ReadNfcAck(byte[] rxbuf, int offset, int reqlen)
        {
            int len = 0;
            len = read();
            if (len == 0)
            {
                return 0;
            }
            return getCmd(rxbuf, (byte)enum_cmd1.CMD_BRIVOVIK_RD_ACK_A3, (byte)enum_cmd2.BRIVOVIK_RATIO_01);
        }

        /// <summary>
        /// Stages one outgoing frame in nfcb.txbuf. An A0 frame with cmd2 PARA_00, RATIO_01 or
        /// LUMINAIRE1_21 starts a new batch by resetting txlen; any other frame is appended after
        /// the staged bytes. A frame that would take the total past TX_MAX_LEN_NFC returns 0
        /// without being copied, a starting frame having already reset txlen by then; otherwise len
        /// is returned.
        /// </summary>
        private int wrBuf(byte[] buf, int offset, int len)
        {
            int i, n;
            byte[] p = nfcb.txbuf;

            int init = 0;

            byte cmd1 = buf[offset + 1];
            byte cmd2 = buf[offset + 2];

            if ((cmd1 == (byte)enum_cmd1.CMD_BRIVOVIK_WR_A0) && ((cmd2 == (byte)enum_cmd2.BRIVOVIK_PARA_00) || (cmd2 == (byte)enum_cmd2.BRIVOVIK_RATIO_01) || (cmd2 == (byte)enum_cmd2.BRIVOVIK_LUMINAIRE1_21)))
            {
                nfcb.txlen = 0;
            }

            n = nfcb.txlen;
            if (n + len > (int)nfc_map.TX_MAX_LEN_NFC)
            {
                return 0;
            }
            for (i = 0; i < len; i++)
            {
                if (n < p.Length)
                {
                    p[n] = buf[offset + i];
                    n++;
                }
            }
            n -= init;
            nfcb.txlen = n;
            return len;
        }

        /// <summary>
        /// Copies a frame into the first tag's rxbuf at nfcb.index, so a sequence of A3 frames
        /// rebuilds that tag's receive image; an A3 frame with cmd2 RATIO_01 or LUMINAIRE1_21
        /// restarts at offset 0. Returns 0 with no tag or when index plus txlen would pass
        /// RX_MAX_LEN_NFC, else txlen. rxlen is not changed, so writenfcrb writes back as many
        /// bytes as were read from the tag.
        /// </summary>
        private int setCmd(byte[] txbuf, int offset, int txlen, byte cmd1, byte cmd2)
        {
            if (lnfc.Count == 0)
            {
                return 0;
            }

            st_nfc nfc = (st_nfc)lnfc[0];
            byte[] p = nfc.rxbuf;
            if ((cmd1 == (byte)enum_cmd1.CMD_BRIVOVIK_RD_ACK_A3) && (cmd2 == (byte)enum_cmd2.BRIVOVIK_RATIO_01 || cmd2 == (byte)enum_cmd2.BRIVOVIK_LUMINAIRE1_21))
            {
                nfcb.index = 0;
            }
            int n = nfcb.index;
            if (n + txlen > (int)nfc_map.RX_MAX_LEN_NFC)
            {
                return 0;
            }

            for (int i = 0; i < txlen; i++)
            {
                p[n++] = txbuf[i + offset];
            }
            nfcb.index = n;

            return txlen;
        }

        /// <summary>
        /// For cmd2 NFC_17 the first tag's edited image is written back, and success means all
        /// rxlen bytes were written; any other cmd2 is only staged by setCmd and succeeds when the
        /// whole frame fit. False when lnfc is empty.
        /// </summary>
        public bool UpdateRdRatioCmdAck(byte[] txbuf, int offset, int txlen, byte cmd2)
        {
            if (lnfc.Count == 0)
            {
                return false;
            }

            if ((byte)enum_cmd2.BRIVOVIK_NFC_17 == cmd2)
            {
                st_nfc nfc = (st_nfc)lnfc[0];
                int rt = writenfcrb(nfc);
                return (rt == nfc.rxlen);
            }

            int n = setCmd(txbuf, offset, txlen, (byte)enum_cmd1.CMD_BRIVOVIK_RD_ACK_A3, cmd2);
            if (n != txlen)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the first frame in the first tag's rxbuf with the given cmd1 and cmd2, copies it
        /// to rxbuf and returns its length, or 0. A frame starts with FRAME_HEAD_3A, byte 3 is the
        /// data length and the whole frame is that plus 7 bytes, e.g. length 10 gives 17. Frames
        /// failing iCmd.checkFrame are skipped one byte at a time so a later head can still be
        /// found, valid frames with other commands are skipped whole, and a frame running past
        /// rxlen ends the search.
        /// </summary>
        private int getCmd(byte[] rxbuf, byte cmd1, byte cmd2)
        {
            if (lnfc.Count == 0)
            {
                return 0;
            }
            st_nfc nfc = (st_nfc)lnfc[0];
            int j, k, i, l, m, n;
            byte[] p = nfc.rxbuf;

            for (i = 0; i < nfc.rxlen;)
            {
                if (p[i] == (byte)enum_frame.FRAME_HEAD_3A)
                {
                    if (i + 3 >= nfc.rxlen)
                    {
                        break;
                    }
                    k = p[i + 3] + 7;
                    if (i + k > nfc.rxlen)
                    {
                        break;
                    }

                    if (!iCmd.checkFrame(p, i, k))
                    {
                        i++;
                        continue;
                    }
                    if ((p[i + 1] == cmd1) && (p[i + 2] == cmd2))
                    {
                        byte tmac = 0;

                        if (k > rxbuf.Length)
                        {
                            return 0;
                        }

                        // A LUMINAIRE1_21 reply spans two stored frames and is returned as one:
                        // the first frame up to and including its checksum byte, then the bytes
                        // found two and four places after its 0D 0A (the next frame's head and
                        // cmd2 when the frames are back to back), that frame's data and its three
                        // closing bytes. The length byte becomes k - 7, e.g. data lengths 10 and
                        // 20 give n = 15, k = 40 and length 33.
                        if (cmd2 == (byte)enum_cmd2.BRIVOVIK_LUMINAIRE1_21)
                        {
                            n = p[i + 3] + 5;
                            m = i + 3;
                            for (j = 0; j < n; j++)
                            {
                                rxbuf[j] = p[i++];
                            }
                            if (i + 6 > nfc.rxlen)
                            {
                                return 0;
                            }
                            // Without 0D 0A straight after the first frame only its first n bytes
                            // are copied and the single frame length k is returned.
                            if (p[i] == (byte)enum_frame.FRAME_END1_0D && p[i + 1] == (byte)enum_frame.FRAME_END2_0A)
                            {
                                rxbuf[j++] = p[i + 2];
                                rxbuf[j++] = p[i + 4];
                                i += 5;

                                l = p[i++];
                                k = n + l + 5;
                                if (k > rxbuf.Length || m >= rxbuf.Length || i + (k - j) > nfc.rxlen)
                                {
                                    return 0;
                                }
                                rxbuf[m] = (byte)(k - 7);

                                for (; j < k; j++)
                                {
                                    rxbuf[j] = p[i++];
                                    // The checksum is summed when byte k - 3 is copied, over bytes
                                    // 1 to k - 4 (all but the head, checksum and end bytes); byte
                                    // arithmetic keeps the low 8 bits, and the sum then replaces
                                    // the copied checksum.
                                    if (j == k - 3)
                                    {
                                        for (int x = 1; x < k - 3; x++)
                                        {
                                            tmac += rxbuf[x];
                                        }
                                    }
                                }
                                rxbuf[j - 3] = tmac;
                            }
                            return k;
                        }

                        for (j = 0; j < k; j++)
                        {
                            rxbuf[j] = p[i++];
                        }
                        return k;
                    }
                    i += k;
                }
                else
                {
                    i++;
                }
            }
            return 0;
        }

        /// <summary>
        /// Refreshes the tag list for area Readarea and looks for the reply to the request in
        /// txbuf. bffm tags get the request written and their 256-byte image read back into rxbuf
        /// as the reply; other tags are answered from data already read, by the A3 frame with the
        /// request's cmd2 (txbuf[offset + 2]) in the first tag. Stops at the first reply; with no
        /// tag it returns 0, and exceptions go only to the debug output.
        /// </summary>
        public int rdCmd(byte[] txbuf, int offset, int txlen, byte[] rxbuf, byte Readarea)
        {
            int ver = 0;
            int result = 0;
            try
            {
                this.Readarea = Readarea;
                ver = read();
                if (ver == 0)
                {
                    return ver;
                }
                for (int i = 0; i < lnfc.Count; i++)
                {
                    st_nfc nfc = (st_nfc)lnfc[i];
                    if (nfc.bffm)
                    {
                        nfc.txlen = txlen;
                        MyUtil.buf2buf(nfc.txbuf, 0, txbuf, offset, txlen);
                        result = writenfc(nfc);
                        // sta records the outcome: 0x5a83 after the request was written in full,
                        // 0x5a81 when it was not.
                        if (result == nfc.txlen)
                        {
                            nfc.sta = 0x5a83;
                            readnfcR(ref result, ref nfc);
                            if (result > 0)
                            {
                                MyUtil.buf2buf(rxbuf, 0, nfc.rxbuf, 0, nfc.rxlen);
                                ver = nfc.rxlen;
                                break;
                            }
                        }
                        else
                        {
                            nfc.sta = 0x5a81;
                        }
                    }
                    else
                    {
                        byte cmd1, cmd2;
                        cmd1 = (byte)enum_cmd1.CMD_BRIVOVIK_RD_ACK_A3;
                        cmd2 = txbuf[offset + 2];

                        ver = getCmd(rxbuf, cmd1, cmd2);
                        if (ver > 0)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Write(ex.Message);
            }
            return ver;
        }

        /// <summary>
        /// Same lookup as rdCmd, but on the tags already in lnfc: no new inventory and Readarea
        /// left as it is, so with an empty lnfc it returns 0 at once.
        /// </summary>
        public int cmd_rdCmd(byte[] txbuf, int offset, int txlen, byte[] rxbuf)
        {
            int ver = 0;
            int result = 0;
            try
            {
                for (int i = 0; i < lnfc.Count; i++)
                {
                    st_nfc nfc = (st_nfc)lnfc[i];
                    if (nfc.bffm)
                    {
                        nfc.txlen = txlen;
                        MyUtil.buf2buf(nfc.txbuf, 0, txbuf, offset, txlen);
                        result = writenfc(nfc);
                        if (result == nfc.txlen)
                        {
                            nfc.sta = 0x5a83;
                            readnfcR(ref result, ref nfc);
                            if (result > 0)
                            {
                                MyUtil.buf2buf(rxbuf, 0, nfc.rxbuf, 0, nfc.rxlen);
                                ver = nfc.rxlen;
                                break;
                            }
                        }
                        else
                        {
                            nfc.sta = 0x5a81;
                        }
                    }
                    else
                    {
                        byte cmd1, cmd2;
                        cmd1 = (byte)enum_cmd1.CMD_BRIVOVIK_RD_ACK_A3;
                        cmd2 = txbuf[offset + 2];

                        ver = getCmd(rxbuf, cmd1, cmd2);
                        if (ver > 0)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Write(ex.Message);
            }
            return ver;
        }

        /// <summary>
        /// Delivers one frame to every listed tag, taking an inventory first when lnfc is empty,
        /// and returns how many steps succeeded. bffm tags get the frame written directly. For
        /// other tags A3 frames edit the stored receive image (NFC_17 writes it back, sets sta and
        /// in auto-set mode drops the tag); any other frame is staged by wrBuf, and A4 or A5 also
        /// writes the whole staged TX area, so such a frame scores 2 per tag when staging and
        /// writing both succeed.
        /// </summary>
        public int txCmd(byte[] buf, int offset, int len, byte Readarea)
        {
            int ver = 0;
            this.Readarea = Readarea;
            try
            {
                int result;

                byte cmd1 = buf[offset + 1];
                byte cmd2 = buf[offset + 2];

                if (lnfc.Count == 0)
                {
                    read();
                }
                for (int i = 0; i < lnfc.Count; i++)
                {
                    st_nfc nfc = (st_nfc)lnfc[i];
                    if (nfc.bffm)
                    {
                        nfc.txlen = len;
                        MyUtil.buf2buf(nfc.txbuf, 0, buf, offset, len);
                        result = writenfc(nfc);
                        if (result == nfc.txlen)
                        {
                            nfc.sta = 0x5a83;
                            ver++;
                        }
                        else
                        {
                            nfc.sta = 0x5a81;
                        }
                    }
                    else
                    {
                        if (cmd1 == (byte)enum_cmd1.CMD_BRIVOVIK_RD_ACK_A3)
                        {
                            if (cmd2 != (byte)enum_cmd2.BRIVOVIK_NFC_17)
                            {
                                if (UpdateRdRatioCmdAck(buf, offset, len, cmd2))
                                {
                                    ver++;
                                }
                            }
                            else
                            {
                                if (UpdateRdRatioCmdAck(buf, offset, len, cmd2))
                                {
                                    nfc.sta = 0x5a83;
                                    if (bAutoSet)
                                    {
                                        // Removing the entry shifts the next tag into index i,
                                        // so i steps back and the loop takes it next.
                                        lnfc.RemoveAt(i--);
                                    }
                                    ver++;
                                }
                                else
                                {
                                    nfc.sta = 0x5a81;
                                    if (bAutoSet)
                                    {
                                        lnfc.RemoveAt(i--);
                                    }
                                }
                            }
                        }
                        else
                        {
                            result = wrBuf(buf, offset, len);
                            if (result == len)
                            {
                                ver++;
                            }
                            if (cmd1 == (byte)enum_cmd1.CMD_NFC_RD_A4 || cmd1 == (byte)enum_cmd1.CMD_NFC_RD2_A5)
                            {
                                getUid();
                                // The staged frames are padded with zeros up to TX_MAX_LEN_NFC so
                                // the full TX area is written and older data behind the frames is
                                // overwritten; writenfc sends nfc.txbuf, which read() built from
                                // nfcb.txbuf.
                                for (int j = nfcb.txlen; j < (int)nfc_map.TX_MAX_LEN_NFC; j++)
                                {
                                    nfcb.txbuf[j] = 0;
                                }
                                nfc.txlen = (int)nfc_map.TX_MAX_LEN_NFC;
                                result = writenfc(nfc);
                                if (result == nfc.txlen)
                                {
                                    ver++;
                                }
                            }
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Write(ex.Message);
            }
            return ver;
        }

        /// <summary>
        /// Same as txCmd except for A3 NFC_17: when the write-back succeeds and the length byte
        /// buf[offset + 3] is not 1 the tag only scores; a length of 1, or a failed write-back,
        /// also sets sta and in auto-set mode removes the tag.
        /// </summary>
        public int txCmd_ConfigureCmd(byte[] buf, int offset, int len, byte Readarea)
        {
            int ver = 0;
            this.Readarea = Readarea;
            try
            {
                int result;

                byte cmd1 = buf[offset + 1];
                byte cmd2 = buf[offset + 2];

                if (lnfc.Count == 0)
                {
                    read();
                }
                for (int i = 0; i < lnfc.Count; i++)
                {
                    st_nfc nfc = (st_nfc)lnfc[i];
                    if (nfc.bffm)
                    {
                        nfc.txlen = len;
                        MyUtil.buf2buf(nfc.txbuf, 0, buf, offset, len);
                        result = writenfc(nfc);
                        if (result == nfc.txlen)
                        {
                            nfc.sta = 0x5a83;
                            ver++;
                        }
                        else
                        {
                            nfc.sta = 0x5a81;
                        }
                    }
                    else
                    {
                        if (cmd1 == (byte)enum_cmd1.CMD_BRIVOVIK_RD_ACK_A3)
                        {
                            if (cmd2 != (byte)enum_cmd2.BRIVOVIK_NFC_17)
                            {
                                if (UpdateRdRatioCmdAck(buf, offset, len, cmd2))
                                {
                                    ver++;
                                }
                            }
                            else
                            {
                                bool bAck = UpdateRdRatioCmdAck(buf, offset, len, cmd2);
                                if (bAck && buf[offset + 3] != 0x01)
                                {
                                    ver++;
                                }
                                else
                                {
                                    if (bAck)
                                    {
                                        nfc.sta = 0x5a83;
                                        if (bAutoSet)
                                        {
                                            lnfc.RemoveAt(i--);
                                        }
                                        ver++;
                                    }
                                    else
                                    {
                                        nfc.sta = 0x5a81;
                                        if (bAutoSet)
                                        {
                                            lnfc.RemoveAt(i--);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            result = wrBuf(buf, offset, len);
                            if (result == len)
                            {
                                ver++;
                            }
                            if (cmd1 == (byte)enum_cmd1.CMD_NFC_RD_A4 || cmd1 == (byte)enum_cmd1.CMD_NFC_RD2_A5)
                            {
                                getUid();
                                for (int j = nfcb.txlen; j < (int)nfc_map.TX_MAX_LEN_NFC; j++)
                                {
                                    nfcb.txbuf[j] = 0;
                                }
                                nfc.txlen = (int)nfc_map.TX_MAX_LEN_NFC;
                                result = writenfc(nfc);
                                if (result == nfc.txlen)
                                {
                                    ver++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Write(ex.Message);
            }
            return ver;
        }
        /// <summary>
        /// Feeds the records of a .cfg (from byte 8) to the tags in lnfc: the records of area 1 are
        /// staged and written by an A4 frame, the luminaire records (0x21, 0x22) go to area 2 and
        /// are written by an A5 frame.
        /// </summary>
        public bool txCfg(byte[] cfg, int cfglen)
        {
            bool ok = true;
            byte area0 = Readarea;
            int area = -1;
            // Records start after the header; iCmd.findCmd returns the next record's length and
            // updates off, returning 0 when no record is left.
            int off = (int)configMap.HEADER_END_INDEX;
            int len;
            do
            {
                len = iCmd.findCmd(cfg, ref off, cfglen);
                // next is the area of the record just found: 1 for LUMINAIRE1_21 or LUMINAIRE2_22
                // records, 0 for any other, -1 at the end.
                int next = len == 0 ? -1 : (cfg[off + 2] == (byte)enum_cmd2.BRIVOVIK_LUMINAIRE1_21 || cfg[off + 2] == (byte)enum_cmd2.BRIVOVIK_LUMINAIRE2_22) ? 1 : 0;
                // When the area changes, and at the end, the finished area is flushed by an empty
                // NFC_USER_MEMORY_03 frame, A4 for area 0 and A5 for area 1, which
                // txCmd_ConfigureCmd scores 2 when staged and written. E.g. records 00, 01, 21, 22
                // flush A4 when 21 appears and A5 at the end; nothing is flushed before the first
                // record.
                if (area >= 0 && next != area)
                {
                    byte[] end = new byte[8];
                    byte o, elen;
                    iCmd.set_cmd((byte)(area == 0 ? enum_cmd1.CMD_NFC_RD_A4 : enum_cmd1.CMD_NFC_RD2_A5), (byte)enum_cmd2.NFC_USER_MEMORY_03, 0, null, end, out o, out elen, portNo);
                    ok &= txCmd_ConfigureCmd(end, 0, elen - 1, (byte)area) == 2;
                }
                area = next;
                // A record is only staged, so it must score exactly 1; a failure clears ok but the
                // remaining records are still sent.
                if (len > 0)
                    ok &= txCmd_ConfigureCmd(cfg, off, len, (byte)area) == 1;
                off += len;
            } while (len > 0);
            // Restored because txCmd_ConfigureCmd sets Readarea on every call.
            Readarea = area0;
            return ok;
        }

        /// <summary>
        /// uid64 values of tags whose configuration failed in the last
        /// Batch_InventoryAndConfigure_await; mode 1 retries only these, and each batch clears the
        /// list after choosing its tags.
        /// </summary>
        private ArrayList lfailed = new ArrayList();

        /// <summary>
        /// The tags in the field: [0, i] UID, [1, i] "Ready" when the driver's model (its A3 01
        /// record) is mid, or any model with differentModel, ER_Differentmodel for another model.
        /// A blank tag is "Ready" with the NFC_FIRST_SET licence, else "UnReady"; those come last.
        /// </summary>
        public string[,] Batch_Inventory(uint mid, bool differentModel)
        {
            // Cleared first because read() keeps the old list when the field is empty; this way no
            // tag gives an empty result.
            lnfc.Clear();
            read();
            ArrayList tags = new ArrayList(lnfc);
            List<string[]> l = new List<string[]>();
            byte[] rx = new byte[288];
            foreach (st_nfc nfc in tags)
            {
                // getCmd only looks at lnfc[0], so each tag is made the only entry in turn; the
                // full list is put back afterwards.
                lnfc.Clear();
                lnfc.Add(nfc);
                int len = getCmd(rx, (byte)enum_cmd1.CMD_BRIVOVIK_RD_ACK_A3, (byte)enum_cmd2.BRIVOVIK_RATIO_01);
                // More than 7 bytes means an A3 01 frame with data was found in this tag's image.
                string s = len > 7 ? (differentModel || iCmd.getDrvXh(rx, 0, len) == mid ? "Ready" : enum_code_cmd.ER_Differentmodel.ToString())
                    : ipart.check_jobs((ulong)enum_jobs.NFC_FIRST_SET) ? "Ready" : "UnReady";
                l.Add(new string[] { string.Format("{0:X16}", nfc.uid64), s });
            }
            lnfc = tags;
            // OrderBy is stable, so UnReady tags move to the end and the others keep inventory
            // order.
            l = l.OrderBy(x => x[1] == "UnReady").ToList();
            string[,] r = new string[2, l.Count];
            for (int i = 0; i < l.Count; i++)
            {
                r[0, i] = l[i][0];
                r[1, i] = l[i][1];
            }
            return r;
        }

        /// <summary>
        /// Writes the .cfg to each tag in the field in turn (mode 0), or to those that failed the
        /// last time (mode 1): [0, i] UID, [1, i] "Success" or ER_WR_NTAG.
        /// </summary>
        public Task<string[,]> Batch_InventoryAndConfigure_await(byte[] cfgBuf, int mode, IProgress<ProgressReport> progress)
        {
            // Runs on a thread-pool thread through Task.Run; its reader calls go through
            // bOperatingSerial like those of the timer, and lnfc is replaced while it runs.
            return Task.Run(() =>
            {
                lnfc.Clear();
                read();
                ArrayList tags = new ArrayList();
                // Mode 0 takes every tag found; mode 1 only tags whose uid64 is in lfailed.
                foreach (st_nfc nfc in lnfc)
                {
                    if (mode == 0 || lfailed.Contains(nfc.uid64))
                        tags.Add(nfc);
                }
                lfailed.Clear();
                string[,] r = new string[2, tags.Count];
                for (int i = 0; i < tags.Count; i++)
                {
                    st_nfc nfc = (st_nfc)tags[i];
                    lnfc.Clear();
                    lnfc.Add(nfc);
                    bool ok = txCfg(cfgBuf, cfgBuf.Length);
                    if (!ok)
                        lfailed.Add(nfc.uid64);
                    r[0, i] = string.Format("{0:X16}", nfc.uid64);
                    r[1, i] = ok ? "Success" : enum_code_cmd.ER_WR_NTAG.ToString();
                    // Progress is the share of chosen tags done, e.g. 4 tags report 25, 50, 75 and
                    // 100; with no tags nothing is reported.
                    if (progress != null)
                        progress.Report(new ProgressReport { Percentage = (i + 1) * 100.0 / tags.Count });
                }
                // lnfc is left holding only the tags this batch handled.
                lnfc = tags;
                return r;
            });
        }

        /// <summary>
        /// Reads the PWM ratio of channel i (low bit of buf[offset + 4]) from every listed tag:
        /// MyNfcPwm gives the tag block address for the channel, one 4-byte block is read from each
        /// tag and decoded, and each value is appended to rxbuf as 2 bytes after rxbuf[0] =
        /// channel. Returns offs - 1, the count of value bytes; a tag that cannot be read or
        /// decoded adds nothing, and 0 comes back when MyNfcPwm rejects the request. An inventory
        /// is taken first when lnfc is empty.
        /// </summary>
        internal int getNfcPwm(byte[] buf, int offset, byte[] rxbuf)
        {
            int ver = 0;
            int j = 6;
            uint Addr = 0;
            byte[] txbuf = new byte[256];

            byte cmd2 = 3;

            MyNfcPwm nfcpwm = new MyNfcPwm();

            bool bR;
            int i, offs;
            uint val = 0;

            offs = offset + 4;
            i = buf[offs++] & 1;

            bR = nfcpwm.setPwm(i, j, val, true);
            if (!bR)
            {
                return ver;
            }

            bR = nfcpwm.getbuf(i, txbuf);
            if (!bR)
            {
                return ver;
            }

            bR = nfcpwm.getAddr(i, ref Addr);
            if (!bR)
            {
                return ver;
            }

            if (lnfc.Count == 0)
            {
                read();
            }

            rxbuf[0] = (byte)i;
            offs = 1;

            for (int k = 0; k < lnfc.Count; k++)
            {
                int errc = 0;
                st_nfc nfc = (st_nfc)lnfc[k];
                ver = readBlocks(nfc, Addr, 1, txbuf, 0, ref errc, cmd2);
                if (ver == 0)
                {
                    continue;
                }

                bR = nfcpwm.setbuf(i, txbuf);
                if (!bR)
                {
                    continue;
                }

                bR = nfcpwm.getRatio(i, ref val);
                if (!bR)
                {
                    continue;
                }
                offs = MyUtil.val2buf(rxbuf, offs, 2, val);
            }
            ver = offs - 1;
            return ver;
        }

        /// <summary>
        /// After offset + 4 the request holds a channel byte (low bit used), a 2-byte value and one
        /// more byte j, all handed to MyNfcPwm to build the block and its address. That single
        /// 4-byte block is written to every listed tag with writeBlockR, and the bytes written are
        /// summed, e.g. three tags that all succeed give 12 while a failing tag adds 0.
        /// </summary>
        internal int setNfcPwm(byte[] buf, int offset)
        {
            int ver = 0;
            int j = 6;
            uint Addr = 0;
            byte[] txbuf = new byte[256];

            byte cmd2 = 3;

            MyNfcPwm nfcpwm = new MyNfcPwm();


            bool bR;
            int i, offs;
            uint val;
            offs = offset + 4;
            i = buf[offs++] & 1;
            offs = MyUtil.buf2val(buf, offs, 2, out val);
            j = buf[offs++];
            bR = nfcpwm.setPwm(i, j, val, true);
            if (!bR)
            {
                return ver;
            }

            bR = nfcpwm.getbuf(i, txbuf);
            if (!bR)
            {
                return ver;
            }

            bR = nfcpwm.getAddr(i, ref Addr);
            if (!bR)
            {
                return ver;
            }

            if (lnfc.Count == 0)
            {
                read();
            }

            for (int k = 0; k < lnfc.Count; k++)
            {
                int errc = 0;
                st_nfc nfc = (st_nfc)lnfc[k];
                ver += writeBlockR(ref nfc, ref errc, Addr, 1, txbuf, 0, cmd2);
            }
            return ver;
        }

        /// <summary>
        /// True when there is no reader object or MyNFC reports no device.
        /// </summary>
        private bool devIsNotReady()
        {
            bool b = false;
            if (iNfc != null)
            {
                b |= idevIsReady();
            }
            return !b;
        }

        /// <summary>
        /// Lets a caller drive polling itself: ticks MyNFC first, then does the same work as the
        /// form's timer.
        /// </summary>
        public void timer_ticks()
        {
            if (iNfc != null)
            {
                iNfc.timer_tick();
            }
            timer_tick();
        }
        /// <summary>
        /// Raised every 1000 ms on the UI thread once StartScan or OpenDev has enabled timer1.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            timer_tick();
        }
        /// <summary>
        /// Reports reader arrival or removal, then, while a driver search is requested and a reader
        /// is present, polls the tags. A poll that finds a driver ends the search, except when
        /// auto-set mode sees the same UID as before: then the list is cleared and the thread
        /// blocks for one second. A poll that finds nothing clears lastUid, so a tag put back later
        /// counts as new. Exceptions only reach the debug output.
        /// </summary>
        private void timer_tick()
        {
            try
            {
                check_reader(bFindDev);

                if (bReqFindDrv && bFindDev)
                {
                    if (Check_Nfc() == true)
                    {
                        if (isNewNtag() || !bAutoSet)
                        {
                            bFindDrv = true;
                            bReqFindDrv = false;
                        }
                        else
                        {
                            lnfc.Clear();
                            Thread.Sleep(1000);
                        }
                    }
                    else
                    {
                        lastUid = "";
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.Write(ex.Message);
            }
        }

        /// <summary>
        /// Keeps biready in step with idevIsReady and logs nfcIn (with reader details in debug
        /// mode) or nfcOut only when that state changes; bfind only chooses which case is tested
        /// first, both branches give the same result.
        /// </summary>
        private void check_reader(bool bfind)
        {
            if (bfind)
            {
                if (!idevIsReady())
                {
                    if (biready)
                    {
                        biready = false;
                        setText(getMsg(MfRs.GetString(MyStr.nfcOut)));
                    }
                }
                else
                {
                    if (!biready)
                    {
                        biready = true;
                        setText(getMsg(MfRs.GetString(MyStr.nfcIn)) + getsReader() + "\n");
                    }
                }
            }
            else
            {
                if (idevIsReady())
                {
                    if (!biready)
                    {
                        biready = true;
                        setText(getMsg(MfRs.GetString(MyStr.nfcIn)) + getsReader() + "\n");
                    }
                }
                else
                {
                    if (biready)
                    {
                        biready = false;
                        setText(getMsg(MfRs.GetString(MyStr.nfcOut)));
                    }
                }
            }
        }
        /// <summary>
        /// Reader description for the arrival message, only in debug mode; empty otherwise.
        /// </summary>
        private string getsReader()
        {
            string str = "";
            if (iNfc != null)
            {
                if (bdebug)
                {
                    str = iNfc.getsReader();
                }
            }
            return str;
        }
        /// <summary>
        /// Polls with a 288-byte reply buffer, the size Batch_Inventory uses too; the reply length
        /// is not passed on.
        /// </summary>
        private bool Check_Nfc()
        {
            bool b = false;
            int l;
            byte[] rxbuf = new byte[288];

            b = check_nfc_ack(rxbuf, out l);
            return b;
        }

        /// <summary>
        /// Succeeds when the first tag holds a frame longer than 7 bytes starting 3A A3 01. With
        /// bcmdRun false the frame goes to iCmd.command and success needs cmpCmd(l, 0xa2, 1); with
        /// bcmdRun true nVerDrv and nDrvXh are taken from it directly. Without such a frame,
        /// success needs job flag 0x200000 and at least one listed tag.
        /// </summary>
        private bool check_nfc_ack(byte[] rxbuf, out int len)
        {
            bool b = false;
            if (devIsNotReady())
            {
                len = 0;
                return b;
            }
            len = ReadNfcAck(rxbuf, 0, 36);
            if (len > 7)
            {
                if (rxbuf[0] == 0x3a && rxbuf[1] == 0xa3 && rxbuf[2] == 0x01)
                {
                    if (bcmdRun == false)
                    {
                        int l = iCmd.command(rxbuf, 0, portNo);
                        b = iCmd.cmpCmd(l, 0xa2, 1);
                    }
                    else
                    {
                        nVerDrv = iCmd.getDrvVer(rxbuf, 0, len);
                        nDrvXh = iCmd.getDrvXh(rxbuf, 0, len);
                        b = true;
                    }
                }

            }
            else
            {
                if (ipart.check_jobs(0x200000UL))
                {
                    b = lnfc.Count > 0;
                }
            }

            return b;

        }

        /// <summary>
        /// While send_cmd is nonzero each call counts one tick and, on reaching read_time_out,
        /// reports send_cmd as failed through showCmdResult, clears it and returns true that once.
        /// E.g. after initCmdTimeout(cmd, 3) the third call returns true. With send_cmd 0 the
        /// counters are zeroed; with read_time_out 0 a pending command never times out.
        /// </summary>
        public bool checkCmdTimeout()
        {
            bool b = false;
            if (send_cmd == 0)
            {
                read_time_out = 0;
                read_time_count = 0;
            }
            else if (read_time_out > read_time_count)
            {
                read_time_count++;
                if (read_time_out == read_time_count)
                {
                    iCmd.showCmdResult(send_cmd, false, portNo);
                    send_cmd = 0;
                    read_time_count = 0;
                    b = true;
                }
            }
            return b;
        }
        /// <summary>
        /// Starts a wait of retry ticks for the reply to cmd; checkCmdTimeout reports it failed on
        /// the retry-th tick without a reply.
        /// </summary>
        public void initCmdTimeout(int cmd, int retry)
        {
            send_cmd = cmd;
            read_time_count = 0;
            read_time_out = retry;
        }

        /// <summary>
        /// Looks up the firmware entry for guser plus hwid and fills buf, ver and md5 when a newer
        /// image is available. Returns true at once when the entry's md5 equals the one already
        /// held, and false when the reader reports version 10. An image shorter than 16 bytes is
        /// discarded; the result says whether buf holds an image.
        /// </summary>
        public bool getNewFW(int x, String guser)
        {
            bool rlt = false;
            int p;
            uint val;

            int nver = getFWVer();
            string s = guser + hwid;
            MySW sw = MyUtil.getMySW(s, 0);

            if (sw.md5 != null && sw.md5.Equals(md5))
            {
                return true;
            }

            if (nver == 10)
            {
                return false;
            }
            if (sw.url != null && nver < sw.ver)
            {
                buf = MyUtil.DownloadBytes(sw.url, sw.md5);
                if (buf == null)
                {
                    return false;
                }
                if (buf.Length >= 16)
                {
                    ver = sw.ver;
                    md5 = sw.md5;

                    // The last 16 bytes may be a trailer: when its first 4-byte value matches the
                    // marker, fwlen excludes the trailer and the next two values become
                    // newConfig[0] and [1]. E.g. a 1040-byte file with the marker gives fwlen
                    // 1024.
                    p = buf.Length - 16;
                    p = MyUtil.buf2val(buf, p, 4, out val);
                    if (val == 0xa55a6789)
                    {
                        if (newConfig == null)
                        {
                            newConfig = new uint[4];
                        }
                        fwlen = buf.Length - 16;
                        p = MyUtil.buf2val(buf, p, 4, out val);
                        newConfig[0] = val;
                        p = MyUtil.buf2val(buf, p, 4, out val);
                        newConfig[1] = val;
                    }
                    else
                    {
                        fwlen = buf.Length;
                    }
                }
                else
                {
                    buf = null;
                    ver = nver;
                    md5 = null;
                }
            }
            else
            {
                buf = null;
                ver = nver;
                md5 = null;
            }
            rlt = (buf != null);
            return rlt;
        }

        /// <summary>
        /// Prepares MyDlfw on serialPort1 as a reader download, reusing the object when there is
        /// one, then derives nver_boot from hwid. hwid must hold at least two characters, set by
        /// StartScan on a serial device or by the caller; newConfig is created here when getNewFW
        /// did not create it.
        /// </summary>
        public bool initDlfw(System.IO.Ports.SerialPort serialPort1)
        {
            if (newConfig == null)
            {
                newConfig = new uint[4];
            }

            if (idlfw != null)
            {
                idlfw.init(serialPort1, newConfig, DlfwType.DLFW_READER);
            }
            else
            {
                idlfw = new MyDlfw(serialPort1, newConfig, DlfwType.DLFW_READER);
            }
            setVerBoot(hwid);
            return true;
        }
        /// <summary>
        /// Passes the image in buf and nver_boot to MyDlfw and sets p to the share of fwlen between
        /// m_StartAddr and m_EndAddr in percent, e.g. 512 of 1024 bytes gives 50. Needs initDlfw
        /// and a getNewFW that found an image, so idlfw and fwlen are set.
        /// </summary>
        public bool dlfw(ref int p)
        {
            bool rlt = idlfw.Dlfw(buf, nver_boot);
            int i = (int)(idlfw.m_EndAddr - idlfw.m_StartAddr);
            p = i * 100 / fwlen;
            return rlt;
        }

        /// <summary>
        /// Keeps the string and reads its last two characters as hex, e.g. "f103_10" gives 0x10 =
        /// 16. Throws when sver has fewer than two characters or they are not hex digits.
        /// </summary>
        public int setVerBoot(string sver)
        {
            ver_boot = sver;
            string str = sver.Substring(sver.Length - 2, 2);
            nver_boot = System.Convert.ToInt32(str, 16);
            return nver_boot;
        }

        /// <summary>
        /// For a device string containing MyStr.serialPortKey, keeps str as comstr and sets hwid
        /// for the firmware lookup; otherwise clears comstr. The test uses the dstr field from the
        /// constructor, while comstr takes the argument.
        /// </summary>
        private void nfc2Dlfw(String str)
        {
            if (dstr.Contains(MyStr.serialPortKey))
            {
                comstr = str;
                hwid = "f103_10";
            }
            else
            {
                comstr = "";
            }
        }
        /// <summary>
        /// Reader firmware version from MyNFC, 0 without a reader object; getNewFW compares it with
        /// the server's version.
        /// </summary>
        public int getFWVer()
        {
            if (iNfc != null)
            {
                return iNfc.getFWVer();
            }
            return 0;
        }
        /// <summary>
        /// Sends a fixed A7 frame in the usual layout: head, cmd1, cmd2, length 1, one data byte, a
        /// checksum of bytes 1 to 4 (A7 + 01 + 01 + 01 = AA) and 0D 0A. It goes straight to
        /// MyNFC.Write, outside bOperatingSerial.
        /// </summary>
        public void reboot()
        {
            byte[] txbuf = { 0x3a, 0xa7, 0x01, 0x01, 0x01, 0xaa, 0x0d, 0x0a };
            if (iNfc == null)
            {
                return;
            }
            iNfc.Write(txbuf);
        }

        /// <summary>
        /// Disposes the container that owns timer1, then the form itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates timer1 inside components with a 1000 ms interval and hooks timer1_Tick; the
        /// timer stays disabled until StartScan or OpenDev.
        /// </summary>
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
            // PortNfc
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "PortNfc";
            this.Text = "PortNfc";
            this.ResumeLayout(false);
        }
    }
}
