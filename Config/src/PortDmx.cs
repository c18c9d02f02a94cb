/*
 * Drives a HID-attached DMX/RDM interface and runs RDM discovery from a form timer. The Write
 * overloads wrap a payload in a widget frame, and optionally first in an RDM packet, then send it
 * through MyHid; the Read overloads undo those layers with bounds checks. Each Write and Read
 * overload first calls devIsNotReady, which opens the HID on demand and refreshes bfinddev and the
 * buffer lengths. Discovery is a timer-driven state machine: startDiscover un-mutes everything and
 * mutes known drivers, then ticks alternate between sending a range request, reading the answer
 * and taking the next range from iscan, until none remain and ldrv is pruned and queried. WriteDmx
 * and the UID-only Write and Read refuse to run while discovery is busy, and status text piles up
 * in msg until getMsg hands it out.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Config
{
    /// <summary>
    /// Derives from Form so the designer-made System.Windows.Forms.Timer in timer1 has a component
    /// container and raises Tick on the UI message loop.
    /// </summary>
    public class PortDmx : Form
    {
        /// <summary>
        /// Set by devIsNotReady to whether the HID is open; while it stays true, the open is not
        /// retried.
        /// </summary>
        public bool bfinddev = false;
        public bool bfinddrv = false;
        /// <summary>
        /// While true, timer ticks run discovery and setdrv does not copy bfinddev into bfinddrv;
        /// startDiscover sets it and rdm_set_new_range clears it when the scan ends.
        /// </summary>
        public bool bReqFindDrv = true;
        /// <summary>
        /// Local log text and the number of lines appended to it; getMsg returns and clears both,
        /// but only when the HID has no pending message of its own.
        /// </summary>
        public string msg = "";
        public int bmsg = 0;
        public int maxMsgLen = 512;

        /// <summary>
        /// Default command class and parameter id: Write(UInt64, ...) sends them and Read(UInt64,
        /// ...) requires them back in the reply.
        /// </summary>
        public byte cc = 0x30;
        public ushort pid = 0xE0;
        public UInt64 duid = MyRdm.suid;
        public UInt64 suid = MyRdm.suid;
        public UInt64 buid = MyRdm.buid;

        public byte[] slotval = new byte[4];
        public LABEL_MSG label = LABEL_MSG.LABEL_SEND_RDM_PACKET_REQ;
        public bool bFormfind = false;
        public bool bexit = false;
        public string portName;
        private System.Resources.ResourceManager MfRs;
        private Parts ipart;
        private bool bdebug;
        private MyHid iHid;
        private MyCmd iCmd;
        private int myProductID;
        private int myVendorID;

        /// <summary>
        /// Pending command state for checkCmdTimeout: the command id (0 means none), the call count
        /// at which it times out, and the calls counted so far.
        /// </summary>
        public int send_cmd = 0;
        public int read_time_out = 0;
        public int read_time_count = 0;
        public int portNo;
        public int txLen;
        public int rxLen;

        /// <summary>
        /// Number of accepted discovery replies in the current run; startDiscover resets it and it
        /// is shown in each "Find driver" line, so a UID answering twice counts twice.
        /// </summary>
        int gNdrv = 0;

        /// <summary>
        /// True from startDiscover until the scan ends or a range request cannot be written; while
        /// set, tick_discovery acts and the public DMX/RDM calls are refused.
        /// </summary>
        bool rdm_discovery_busy = false;
        /// <summary>
        /// Set by rdm_start_search; ParseDiscovery only moves on to the next range after a found
        /// device when it is true.
        /// </summary>
        bool rdm_find_new_devices = false;
        bool single_device_found = false;
        int discovery_retry_cnt = 0;

        /// <summary>
        /// The range currently being searched, written by iscan.getNext and by rdm_search_half.
        /// </summary>
        private UInt64 lower_bound;
        private UInt64 upper_bound;
        /// <summary>
        /// Drivers found so far; it persists across discovery runs, so startDiscover can mute known
        /// UIDs before searching again.
        /// </summary>
        List<MyRdmDrv> ldrv = new List<MyRdmDrv>();
        /// <summary>
        /// Chooses what tick_discovery does on the next tick: start the search, read an answer, or
        /// move to the next range.
        /// </summary>
        private app_timer_mode timer1mode;
        bool retry_same = true;
        private UInt64 mask_bound;
        private UInt64 end_bound;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Read timeout in ms for discovery answers, also used as the timer interval after a
        /// discovery response is decoded; startDiscover overwrites it.
        /// </summary>
        private int dis_tms = 20;
        /// <summary>
        /// Records which widget mode was last selected: false after the DMX-out mode, true after
        /// the RDM mode, so startDiscover can skip the mode command.
        /// </summary>
        public bool bWidgetRdm = false;
        bool bscanDir;
        /// <summary>
        /// Supplies the sequence of UID ranges to search and takes the ack result for each range
        /// through updateSta.
        /// </summary>
        MyScan iscan = new MyScan();
        /// <summary>
        /// Builds timer1 through InitializeComponent, keeps the collaborators, and creates the HID
        /// wrapper with fixed product and vendor ids; the device is not opened here.
        /// </summary>
        public PortDmx(MyCmd iCmd, System.Resources.ResourceManager MfRs, Parts ipart, bool bdebug, bool bReqFindDrv)
        {
            InitializeComponent();
            this.iCmd = iCmd;
            this.MfRs = MfRs;
            this.ipart = ipart;
            this.bdebug = bdebug;
            this.bReqFindDrv = bReqFindDrv;
            myProductID = 2051;
            myVendorID = 1228;
            iHid = new MyHid(myProductID, myVendorID, MyStr.dmxIn, MyStr.dmxOut, bdebug);
        }
        /// <summary>
        /// Hands out at most one pending message per call. A HID message that names the input or
        /// output key is replaced by the localized resource text and prefixed with part name, time
        /// and port; any other HID message appears only in debug mode and is otherwise dropped as
        /// null. Either way the HID message is cleared. Only when the HID has nothing does the
        /// local msg queue get returned, all lines at once. Returns null when neither has anything.
        /// </summary>
        public String getMsg()
        {
            if (iHid.bmsg > 0)
            {
                string str = iHid.msg;
                if (str.Contains(MyStr.dmxIn))
                {
                    str = MfRs.GetString(MyStr.dmxIn);
                    str = ipart.pname + " " + MyUtil.gettime() + " " + portName + " : " + str + "\n";
                }
                else
                    if (str.Contains(MyStr.dmxOut))
                {
                    str = MfRs.GetString(MyStr.dmxOut);
                    str = ipart.pname + " " + MyUtil.gettime() + " " + portName + " : " + str + "\n";
                }
            else
                {
                    if (bdebug)
                        str = ipart.pname + " " + MyUtil.gettime() + " " + portName + " : " + str + "\n";
                    else
                        str = null;
                }
                iHid.bmsg = 0;
                iHid.msg = "";
            return str;
        }
            else
                if (bmsg > 0)
            {
                string str = msg;
                msg = "";
                bmsg = 0;
                return str;
            }
            return null;
        }
        /// <summary>
        /// Starts the HID scan for hidname, names the port by appending n to the port key, tries to
        /// open the device and enables the timer. The return value is whether that first open
        /// attempt succeeded.
        /// </summary>
        public bool StartScan(int n, string hidname)
        {
            if (iHid != null)
                iHid.StartScan(hidname);
            portName = MyStr.dmxPortKey + n.ToString();
            portNo = n;
            devIsNotReady();
            timer1.Enabled = true;
            return bfinddev;
        }
        /// <summary>
        /// Mirrors the device state into bfinddrv only when no driver search is requested; during a
        /// search bfinddrv stays as startDiscover left it.
        /// </summary>
        private void setdrv(bool bfinddev)
        {
            if (!bReqFindDrv)
                bfinddrv = bfinddev;
        }
        /// <summary>
        /// Like StartScan but with a caller-given name and without starting a HID scan.
        /// </summary>
        public void Open(String name)
        {
            portName = name;
            devIsNotReady();
            timer1.Enabled = true;
        }
        /// <summary>
        /// Stops the timer and clears the found flags but leaves the HID open; CloseObj also closes
        /// the HID.
        /// </summary>
        public void ClosePort()
        {
            timer1.Enabled = false;
            bfinddev = false;
            bfinddrv = false;
            bFormfind = false;
        }
        public void CloseObj()
        {
            ClosePort();
            if (iHid != null)
            {
                iHid.CloseHid();
                iHid.Close();
            }
        }
        /// <summary>
        /// Fills txlen and rxlen from the HID only when the device is ready; otherwise the ref
        /// arguments are left as they were and false is returned.
        /// </summary>
        public bool getWidgetBufLen(ref int txlen, ref int rxlen)
        {
            bool bok = false;
            if (devIsNotReady()) return bok;
            txlen = txLen;
            rxlen = rxLen;
            return true;
        }
        /// <summary>
        /// Sends a mode command before each send: the DMX-out label selects TRUE_OF_WIDGET_MSG and
        /// then sets widget parameters, and any other label selects FALSE_OF_WIDGET_MSG. A failed
        /// mode command or parameter check makes the send fail.
        /// </summary>
        private bool setWidgetDmxOutMode(LABEL_MSG label)
        {
            bool bok = label == LABEL_MSG.LABEL_OUT_ONLY_DMX_PACKET;
            if (bok)
            {
                if(!setWidgetMode(WIDGET_MSG.TRUE_OF_WIDGET_MSG))
                {
                    return false;
                }
                // Arguments are tms, ibreak, imab and irate of setWidPara; tms is the read timeout
                // for the parameter reply.
                if (!setWidPara(105, 88, 8, 40))
                {
                    return false;
                }
                bWidgetRdm = false;
            }
            else
            {
                if (!setWidgetMode(WIDGET_MSG.FALSE_OF_WIDGET_MSG))
                {
                    return false;
                }
                bWidgetRdm = true;
            }
            return true;
        }
        /// <summary>
        /// Refused while discovery is busy. A DMX frame costs a mode command, a parameter exchange
        /// and then the frame itself.
        /// </summary>
        public bool WriteDmx(byte[] buf, int offset, int len)
        {
            bool bok = false;
            if (!isStopDiscover())
            {
                return bok;
            }
            label = LABEL_MSG.LABEL_OUT_ONLY_DMX_PACKET;
            bok = setWidgetDmxOutMode(label);
            if (!bok) return bok;
            bok = Write(label, buf, offset, len);
            return bok;
        }
        /// <summary>
        /// Sends buf as an RDM packet to duid using the default cc and pid fields; refused while
        /// discovery is busy.
        /// </summary>
        public bool Write(UInt64 duid, byte[] buf, int offset, int len)
        {
            bool bok = false;
            if (!isStopDiscover())
            {
                return bok;
            }
            label = LABEL_MSG.LABEL_SEND_RDM_PACKET_REQ;
            bok = Write(cc, pid, duid, label, buf, offset, len);
            return bok;
        }
        /// <summary>
        /// Reads one RDM reply with a 105 ms timeout and accepts it only when it has the
        /// packet-receive label, the default cc and pid, acktype 0, and a UID whose manufacturer id
        /// matches the one addressed. On a failed read len is set to 0.
        /// </summary>
        public bool Read(UInt64 duid, byte[] buf, int offset, ref int len)
        {
            bool bok = false;
            Byte cc = this.cc;
            UInt16 pid = this.pid;
            UInt64 uid = duid;
            LABEL_MSG label = LABEL_MSG.LABEL_REC_DMX_PACKET;
            Byte acktype = 0;
            int tms = 105;
            if (!isStopDiscover())
            {
                return false;
            }
            bok = Read(ref cc, ref pid, ref uid, ref label, buf, offset, ref len, tms, ref acktype);
            // A reply from a different UID changes duid and suid only inside this method; the
            // manufacturer-id check below compares it with the UID addressed.
            UInt64 duid0 = duid;
            if (uid != duid)
            {
                duid = uid;
                suid = uid;
            }
            if (!bok)
            {
                len = 0;
                return bok;
            }
            // cc and pid are locals that the inner Read may overwrite from the reply, so they are
            // compared with the fields they started from.
            bok = label == LABEL_MSG.LABEL_REC_DMX_PACKET &&
                cc == this.cc &&
                pid == this.pid &&
                acktype == 0 &&
                MyRdm.getManId(uid) == MyRdm.getManId(duid0);
            return bok;
        }
        /// <summary>
        /// Wraps the payload in a widget frame with no RDM layer. The frame buffer is sized by
        /// getWid_Rdm(len), and success means the HID accepted the whole frame.
        /// </summary>
        public bool Write(LABEL_MSG label, byte[] buf, int offset, int len)
        {
            int offset2 = 0;
            int widlen = MyRdm.getWid_Rdm(len);
            byte[] widbuf = new byte[widlen];
            if (devIsNotReady()) return false;
            widlen = MyRdm.msg2widget(label, widbuf, buf, offset, len);
            offset2 = iHid.write(widbuf, 0, widlen);
            return offset2 == widlen;
        }
        /// <summary>
        /// Builds an RDM packet from cc, pid, duid and the payload, then wraps that packet in a
        /// widget frame. Both buffers are sized from the payload length before encoding, and the
        /// lengths actually produced are the ones passed on.
        /// </summary>
        public bool Write(byte cc, UInt16 pid, UInt64 duid, LABEL_MSG label, byte[] buf, int offset, int len)
        {
            int offset2 = 0;
            int rdmlen = MyRdm.getRdm_App(len);
            int widlen = MyRdm.getWid_App(len);
            byte[] rdmbuf = new byte[rdmlen];
            byte[] widbuf = new byte[widlen];
            if (devIsNotReady()) return false;
            // Every packet sent this way is preceded by a widget mode command, so a discovery
            // write also resends the RDM mode.
            bool bok = setWidgetDmxOutMode(label);
            if (!bok) return bok;
            rdmlen = MyRdm.msg2rdm(cc, pid, duid, rdmbuf, buf, offset, len);
            widlen = MyRdm.msg2widget(label, widbuf, rdmbuf, 0, rdmlen);
            offset2 = iHid.write(widbuf, 0, widlen);
            return offset2 == widlen;
        }
        /// <summary>
        /// Reads one widget frame with a tms ms timeout. checkWidget validates it and can set
        /// label, which it takes by ref. The 2-byte length at frame offset 2 gives the payload
        /// size, and buf2val returns where the payload starts.
        /// </summary>
        public bool Read(ref LABEL_MSG label, byte[] buf, int offset, ref int len, int tms)
        {
            int offset2 = 0;
            int widlen = MyRdm.getWid_App(len);
            byte[] widbuf = new byte[widlen];
            if (devIsNotReady()) return false;
            offset2 = iHid.read(widbuf, 0, widlen, tms);
            if (!MyRdm.checkWidget(ref label, widbuf, 0, offset2)) return false;
            int index;
            UInt32 val32;
            index = MyUtil.buf2val(widbuf, 2, 2, out val32);
            // At most len bytes are copied: with len 512 and a length field of 10, ten bytes are
            // copied and len becomes 10.
            offset2 = val32 < len ? (int)val32 : len;
            if (index < 0 || offset2 < 0 || offset2 > widbuf.Length - index || offset2 > buf.Length - offset) return false;
            MyUtil.buf2buf(buf, offset, widbuf, index, offset2);
            len = offset2;
            return true;
        }
        /// <summary>
        /// Reads one widget frame, copies the RDM packet inside it into rdmbuf, and lets checkRdm
        /// validate the packet and fill cc, pid, duid and acktype from it. The length field must
        /// fit both rdmbuf and the bytes received after its index.
        /// </summary>
        public bool Read(ref byte cc, ref UInt16 pid, ref UInt64 duid, ref LABEL_MSG label, byte[] buf, int offset, ref int len, int tms, ref byte acktype)
        {
            bool bok = false;
            int offset2 = 0;
            int index;
            UInt32 val32;
            int widlen = MyRdm.getWid_App(len);
            int rdmlen = MyRdm.getRdm_App(len);
            byte[] widbuf = new byte[widlen];
            byte[] rdmbuf = new byte[rdmlen];
            if (devIsNotReady()) return bok;
            offset2 = iHid.read(widbuf, 0, widlen, tms);
            if (!MyRdm.checkWidget(ref label, widbuf, 0, offset2)) return bok;
            index = MyUtil.buf2val(widbuf, 2, 2, out val32);
            if (index < 0 || val32 > (UInt32)rdmbuf.Length || (int)val32 > widbuf.Length - index) return bok;
            rdmlen = (int)val32;
            MyUtil.buf2buf(rdmbuf, 0, widbuf, index, rdmlen);
            // An ASCII frame is logged as debug text and the call returns false, because bok has
            // not been set yet.
            if (label == LABEL_MSG.LABEL_ASCII_REQ)
            {
                setText(System.Text.Encoding.ASCII.GetString(rdmbuf, 0, rdmlen));
                return bok;
            }
            bok = MyRdm.checkRdm(ref cc, ref pid, ref duid, rdmbuf, 0, rdmlen, ref acktype);
            if (bok)
            {
                // Byte 23 of the RDM packet is the parameter data length and the data follows it:
                // with rdmlen 30 and a length byte of 6, bytes 24 to 29 are copied and len becomes
                // 6.
                index = 23;
                if (rdmlen <= index) return false;
                int pdl = rdmbuf[index++];
                if (pdl > rdmlen - index || pdl > buf.Length - offset) return false;
                len = pdl;
                MyUtil.buf2buf(buf, offset, rdmbuf, index, len);
            }
            return bok;
        }
        /// <summary>
        /// Appends to the local log only in debug mode.
        /// </summary>
        private void setText(string str)
        {
            if (bdebug)
            {
                msg = msg + ipart.pname + " " + MyUtil.gettime() + " " + str + "\n";
                bmsg++;
            }
        }
        /// <summary>
        /// Returns true when the device is NOT usable. An already open HID is kept; otherwise
        /// OpenTheHid is tried, so each call can open the device. The result updates bfinddev,
        /// bfinddrv through setdrv, and the cached txLen and rxLen when open. A null iHid always
        /// reports not ready.
        /// </summary>
        private bool devIsNotReady()
        {
            bool bok = false;
            if (iHid != null)
            {
                bok = iHid.bfindHid && bfinddev;
                if (!bok)
                    bok = iHid.OpenTheHid();
            }
            bfinddev = bok;
            setdrv(bfinddev);
            if (bfinddev)
            {
                txLen = iHid.txLen;
                rxLen = iHid.rxLen;
            }
            return !bok;
        }
        /// <summary>
        /// Ticks only do work while a driver search is requested; tick_discovery also returns early
        /// unless discovery is busy.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (bReqFindDrv)
            {
                tick_discovery();
            }
        }
        /// <summary>
        /// Counts one step per call for the pending command. With initCmdTimeout(cmd, 3), the first
        /// two calls return false and the third reports cmd as failed through showCmdResult, clears
        /// it and returns true. With no pending command the counters are reset. A retry value of 0
        /// or less never times out, and the command stays pending.
        /// </summary>
        public bool checkCmdTimeout()
        {
            bool bok = false;
            if (send_cmd == 0)
            {
                read_time_out = 0;
                read_time_count = 0;
                return bok;
            }
            if (read_time_out <= read_time_count) return bok;
            read_time_count++;
            if (read_time_out == read_time_count)
            {
                iCmd.showCmdResult(send_cmd, false, portNo);
                send_cmd = 0;
                read_time_count = 0;
                bok = true;
            }
            return bok;
        }
        /// <summary>
        /// Arms checkCmdTimeout: retry is the number of calls before the command is reported as
        /// failed.
        /// </summary>
        public void initCmdTimeout(int cmd, int retry)
        {
            send_cmd = cmd;
            read_time_count = 0;
            read_time_out = retry;
        }
        /// <summary>
        /// Always reports true.
        /// </summary>
        public bool hasDriver()
        {
            bool bok = true;
            return bok;
        }
        /// <summary>
        /// Resets the retry count and asks iscan for the next range. With a range, it sends the
        /// discovery request for it. When none is left, discovery ends: the timer stops, the busy
        /// and search flags clear, drivers not marked in line are dropped, the rest are asked for
        /// device info with 15 ms pauses, and the count is logged.
        /// </summary>
        private void rdm_set_new_range(bool retry_same)
        {
            discovery_retry_cnt = 0;
            bool bok = iscan.getNext(ref lower_bound, ref upper_bound);
            if (!bok)
            {
                timer1.Enabled = false;
                rdm_discovery_busy = false;
                bReqFindDrv = false;
                int ndrv = ldrv.Count;
                // Walking backwards keeps RemoveAt from shifting entries that have not been
                // visited yet.
                for (int i=ndrv-1;i>=0;i--)
                {
                    if(!ldrv[i].hasSta(DRV_STATE.DRV_IN_LINE))
                    {
                        ldrv.RemoveAt(i);
                        ndrv--;
                    }
                    else
                    if(ldrv[i].hasSta(DRV_STATE.DRV_IS_NEW))
                    {
                        UInt64 dd = ldrv[i].uid;
                        rdm_send_device_info_cmd(dd, ldrv[i]);
                        System.Threading.Thread.Sleep(15);
                    }
                    else
                    if (ldrv[i].hasSta(DRV_STATE.DRV_IS_OLD))
                    {
                        UInt64 dd = ldrv[i].uid;
                        rdm_send_device_info_cmd(dd, ldrv[i]);
                        System.Threading.Thread.Sleep(15);
                    }
                }
                outMsg(String.Format("Find {0} drivers", ndrv));
                return;
            }
            rdm_search_range(lower_bound, upper_bound);
        }
        /// <summary>
        /// 0xffff selects the whole range from 0 to 0x00ffffffffffff. Any other value becomes the
        /// bits above the low 32: u32 0x1234 gives 0x123400000000 to 0x1234ffffffff.
        /// </summary>
        private void init_bound(UInt32 u32)
        {
            UInt64 h,l;
            if (u32 == 0xffff)
            {
                l = 0;
                h = 0x00ffffffffffff;
            }
            else
            {
                l = u32;
                l <<= 32;
                h = l | 0xffffffff;
            }
            iscan.init(l, h);
        }
        /// <summary>
        /// True when the current lower bound has reached end_bound.
        /// </summary>
        bool isScanEnd()
        {
            return lower_bound == end_bound;
        }
        /// <summary>
        /// Halves the current range and searches one half. offset is half the span plus one: with
        /// bounds 0 and 0xFF it is 0x80, so the upper half becomes 0x80 to 0xFF and the lower half
        /// 0 to 0x7F.
        /// </summary>
        void rdm_search_half(bool bupper)
        {
            UInt64 offset = ((upper_bound - lower_bound) / 2) + 1;
            bscanDir = bupper;
            if (bupper)
                lower_bound += offset;
            else
                upper_bound -= offset;
            rdm_search_range(lower_bound, upper_bound);
        }
        /// <summary>
        /// Takes the first range from iscan and sends its discovery request. It also sets
        /// rdm_find_new_devices so ParseDiscovery advances after each found device. Returns false
        /// if there is no range or the write fails.
        /// </summary>
        private bool rdm_start_search()
        {
            bool bok = false;
            bok = iscan.getNext(ref lower_bound, ref upper_bound);
                if (bok)
                {
                    discovery_retry_cnt = 0;
                    rdm_find_new_devices = true;
                    bok = rdm_search_range(lower_bound, upper_bound);
                }
                return bok;
        }
        /// <summary>
        /// A discovery request is only followed by ack polling when the write succeeded. Once sent,
        /// timer1 is restarted at 20 ms in ack mode so the first tick reads the reply. A failed
        /// write ends the discovery, so it does not stay busy with the timer off.
        /// </summary>
        private bool rdm_search_range(UInt64 min, UInt64 max)
        {
            single_device_found = false;
            bool bok = rdm_send_discovery_cmd(min, max);
            if (bok)
            {
                timer1.Enabled = false;
                timer1mode = app_timer_mode.TIMER_DISCOVERY_ACK;
                timer1.Interval = 20;
                timer1.Enabled = true;
            }
            else
            {
                rdm_discovery_busy = false;
            }
            // The range is logged in debug output whether or not the request was written.
            outScanSta(min, max);
            return bok;
        }
        /// <summary>
        /// The payload is 12 bytes, the lower bound then the upper bound, each written as 6 bytes
        /// by val2buf, sent to MyRdm.buid with the discovery label.
        /// </summary>
        private bool rdm_send_discovery_cmd(UInt64 lower_bound, UInt64 upper_bound)
        {
            bool bok = false;
            int off = 0;
            byte[] rdmParas = new byte[32];
            LABEL_MSG label;
            byte cc = 0x10;
            UInt16 pid = 1;
            UInt64 duid;
            duid = MyRdm.buid;
            label = LABEL_MSG.LABEL_SEND_RDM_DISCOVERY_REQ;
            off = MyUtil.val2buf(rdmParas, off, 6, lower_bound);
            off = MyUtil.val2buf(rdmParas, off, 6, upper_bound);
            bok = Write(cc, pid, duid, label, rdmParas, 0, off);
            return bok;
        }
        /// <summary>
        /// Sends a request with empty parameter data and reads the reply with a 40 ms timeout, then
        /// stores the reply bytes as ASCII in sfwVer. Without idrv, the driver is looked up by the
        /// UID the reply carried; no match returns false.
        /// </summary>
        public bool rdm_send_software_label_cmd(UInt64 uid, MyRdmDrv idrv)
        {
            bool bok = false;
            int n;
            int len = 0;
            byte[] para = new byte[8];
            byte[] buf = new byte[maxMsgLen];
            LABEL_MSG label;
            byte cc;
            UInt16 pid;
            byte acktype=0;
            int rxlen = maxMsgLen;
            label = LABEL_MSG.LABEL_SEND_RDM_PACKET_REQ;
            cc = 0x20;
            pid = 0xC0;
            bok = Write(cc, pid, uid, label, para, 0, 0);
            if (!bok) return bok;
            bok = Read(ref cc, ref pid, ref uid, ref label, buf, 0, ref rxlen, 40, ref acktype);
            if (!bok) return false;
            // uid now holds the UID from the reply, because Read took it by ref.
            if (idrv == null)
                idrv = findRdmDrv(uid);
            if (idrv == null) return false;
            len = rxlen;
            idrv.sfwVer = System.Text.Encoding.ASCII.GetString(buf, 0, len);
            return bok;
        }
        /// <summary>
        /// Same request and reply pattern as rdm_send_software_label_cmd, but the reply data is
        /// decoded into the driver's device fields. Returns false on a failed write or read, or
        /// when no driver matches the replying UID.
        /// </summary>
        public bool rdm_send_device_info_cmd(UInt64 uid, MyRdmDrv idrv)
        {
            bool bok = false;
            int n;
            int len = 0;
            byte[] para = new byte[8];
            byte[] buf = new byte[maxMsgLen];
            LABEL_MSG label;
            byte cc;
            UInt16 pid;
            byte acktype = 0;
            int rxlen = maxMsgLen;
            label = LABEL_MSG.LABEL_SEND_RDM_PACKET_REQ;
            cc = 0x20;
            pid = 0x60;
            bok = Write(cc, pid, uid, label, para, 0, 0);
            if (!bok)
            {
                return false;
            }
            bok = Read(ref cc, ref pid, ref uid, ref label, buf, 0, ref rxlen, 40, ref acktype);
            if (!bok)
            {
                return false;
            }
            if (idrv == null)
                idrv = findRdmDrv(uid);
            if (idrv == null) return false;
            n = 0;
            // Each buf2val returns the index after the field it read, so the fields sit at offsets
            // 0, 2, 4, 6, 10, 12, 14, 16 and 18 and use 19 bytes in all.
            n = MyUtil.buf2val(buf, n, 2, out idrv.protocolVersion);
            n = MyUtil.buf2val(buf, n, 2, out idrv.modelType);
            n = MyUtil.buf2val(buf, n, 2, out idrv.productCategory);
            n = MyUtil.buf2val(buf, n, 4, out idrv.nfwVer);
            n = MyUtil.buf2val(buf, n, 2, out idrv.footprint);
            n = MyUtil.buf2val(buf, n, 2, out idrv.personality);
            n = MyUtil.buf2val(buf, n, 2, out idrv.address);
            n = MyUtil.buf2val(buf, n, 2, out idrv.subDeviceCount);
            n = MyUtil.buf2val(buf, n, 1, out idrv.sensorCount);
            return true;
        }
        /// <summary>
        /// Linear search that returns the first driver with this UID, or null.
        /// </summary>
        private MyRdmDrv findRdmDrv(UInt64 duid)
        {
            for (int i = 0; i < ldrv.Count; i++)
            {
                if (duid == ldrv[i].uid)
                    return ldrv[i];
            }
            return null;
        }
        /// <summary>
        /// Returns the live list itself, so callers see later discovery changes and share the same
        /// entries.
        /// </summary>
        public List<MyRdmDrv> getLdrv()
        {
            return ldrv;
        }
        /// <summary>
        /// True when no discovery is running.
        /// </summary>
        public bool isStopDiscover()
        {
            bool bok = !rdm_discovery_busy;
            return bok;
        }
        /// <summary>
        /// Fails if the device cannot be opened or a discovery is already running. It stores the
        /// ack timeout, sets the range for u32 and marks discovery busy. Then it ensures RDM widget
        /// mode and broadcasts an un-mute without reading a reply, with 30 ms pauses. Each failure
        /// here clears the busy flag again.
        /// </summary>
        public bool startDiscover(UInt32 u32,int dis_tms)
        {
            bool bok = false;
            this.dis_tms = dis_tms;
            if (devIsNotReady() || !isStopDiscover()) return false;//busy
            init_bound(u32);
            rdm_find_new_devices = false;
            rdm_discovery_busy = true;
            // The mode command is skipped when RDM mode was already selected.
            if(!bWidgetRdm)
            if (!setWidgetMode(WIDGET_MSG.FALSE_OF_WIDGET_MSG))
            {
                rdm_discovery_busy = false;
                return false;
            }
            bWidgetRdm = true;
            System.Threading.Thread.Sleep(30);
            if (!rdm_send_disc_un_mute_cmd(MyRdm.buid, false))
            {
                rdm_discovery_busy = false;
                return false;
            }
            System.Threading.Thread.Sleep(30);
            // With no known drivers, searching starts at once. Otherwise each known UID is muted
            // with its reply read, so it does not answer again, and the search is deferred to a
            // START tick 200 ms later.
            int ndrv = ldrv.Count;
            gNdrv = 0;
            if (ndrv == 0)
            {
                bok = rdm_start_search();
            }
            else
            {
                for (int i=0;i<ndrv;i++)
                {
                    UInt64 dd = ldrv[i].uid;
                    bok = rdm_send_disc_mute_cmd(dd, true);
                    if (!bok)
                    {
                        // A driver that does not acknowledge its mute loses the in-line flag, so
                        // it is removed at the end of the scan unless it answers discovery again.
                        ldrv[i].clrSta((uint)DRV_STATE.DRV_IN_LINE);
                    }
                    System.Threading.Thread.Sleep(15);
                }
                timer1.Enabled = false;
                timer1mode = app_timer_mode.TIMER_DISCOVERY_START;
                timer1.Interval = 200;
                timer1.Enabled = true;
            }
            // With known drivers, the result returned is that of the last mute, not of starting
            // the search.
            bReqFindDrv = true;
            bfinddrv = false;
            return bok;
        }
        /// <summary>
        /// Sends the mode as one byte under the exit-receive label; no reply is read.
        /// </summary>
        public bool setWidgetMode(WIDGET_MSG mode)
        {
            LABEL_MSG label;
            bool bok;
            byte[] buf = new byte[16];
            buf[0] = (byte)mode;
            label = LABEL_MSG.LABEL_EXIT_REC_DMX_PACKET;
            bok = Write(label, buf, 0, 1);
            return bok;
        }
        /// <summary>
        /// Handles one discovery answer in one of three ways, chosen by its shape. A packet reply
        /// whose header, command byte, 2-byte field, status byte and length byte pass the checks
        /// yields a UID. A 24-byte answer is decoded as a raw discovery response. Any other answer
        /// marks the range as having more than one ack and moves on.
        /// </summary>
        private void ParseDiscovery(byte[] msg, int msg_len)
        {
            UInt32 val32;
            bool bok = false;
            outbuf(msg, msg_len);
            if (msg[0] == 0xCC &&
                msg[1] == 0x01 && msg[20] == 0x11 && msg_len >= 28)
            {
                MyUtil.buf2val(msg, 21, 2, out val32);
                if (val32 != 2) return;
                if (msg[16] != 0 || msg[23] != 2)
                    return;
                UInt64 uid = 0;
                // The UID is the 6 bytes at offset 9; a known UID gets its flags set again, and an
                // unknown one is added.
                MyUtil.buf2val(msg, 9, 6, out uid);
                bool found = false;
                for (int i = 0; i < ldrv.Count; i++)
                {
                    UInt64 dd = ldrv[i].uid;
                    if (uid == dd)
                    {
                        ldrv[i].setSta((uint)(DRV_STATE.DRV_IN_LINE | DRV_STATE.DRV_IS_NEW));
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    // A first-time UID is added as in line and new, so rdm_set_new_range sends it
                    // a device info query when the scan finishes.
                    MyRdmDrv idrv = new MyRdmDrv(uid, (uint)(DRV_STATE.DRV_IN_LINE | DRV_STATE.DRV_IS_NEW));
                    ldrv.Add(idrv);
                }
                outFindDrv(uid, ++gNdrv);
                // The range is recorded as having exactly one answer before the next range is
                // chosen.
                iscan.updateSta(lower_bound, upper_bound, SCAN_STA.SCAN_STA_ONE_ACK);
                // Without rdm_find_new_devices the timer stays in ack mode and keeps reading
                // answers.
                if (rdm_find_new_devices)
                {
                    if (lower_bound != upper_bound)
                        rdm_set_new_range(true);
                    else
                        rdm_set_new_range(false);
                }
            }
            else
            if (msg_len == 24)
            {
                // Finds the first 0xaa byte. The 12 bytes after it hold the UID and the next 4
                // hold a checksum, each value spread over a byte pair that is ANDed back together.
                for (int i = 0; i < msg_len; i++)
                {
                    if (0xaa != msg[i]) continue;
                    byte chkh, chkl;
                    ushort uchk;
                    // Fewer than 16 bytes after the marker cannot hold a full response, so
                    // scanning stops.
                    if ((msg_len - i) < 16) break;
                    // Pair example: 0xFE AND 0x55 is 0x54. The checksum is the 16-bit getSum16 of
                    // the 12 encoded UID bytes and must equal the decoded checksum; on a mismatch
                    // the range is marked as more than one ack and the timer mode is left
                    // unchanged.
                    chkh = (byte)(msg[13 + i] & msg[14 + i]);
                    chkl = (byte)(msg[15 + i] & msg[16 + i]);
                    uchk = (ushort)((chkh << 8) | chkl);
                    var ucrc = MyUtil.getSum16(msg, i + 1, 12);
                    if (ucrc != uchk)
                    {
                        outdebugMsg(String.Format("crc er {0:X8} != {1:X8}", ucrc, uchk));
                        iscan.updateSta(lower_bound, upper_bound, SCAN_STA.SCAN_STA_MORE_ACK);
                        break;
                    }
                    byte uh, ul, um, um2, ul2, ul3;
                    // The six decoded bytes are shifted in most significant first, so the first
                    // pair becomes the top byte of the UID.
                    uh = (byte)(msg[1 + i] & msg[2 + i]);
                    ul = (byte)(msg[3 + i] & msg[4 + i]);
                    um = (byte)(msg[5 + i] & msg[6 + i]);
                    um2 = (byte)(msg[7 + i] & msg[8 + i]);
                    ul2 = (byte)(msg[9 + i] & msg[10 + i]);
                    ul3 = (byte)(msg[11 + i] & msg[12 + i]);
                    bok = true;
                    UInt64 uuid = 0;
                    uuid |= uh;
                    uuid <<= 8;
                    uuid |= ul;
                    uuid <<= 8;
                    uuid |= um;
                    uuid <<= 8;
                    uuid |= um2;
                    uuid <<= 8;
                    uuid |= ul2;
                    uuid <<= 8;
                    uuid |= ul3;
                    // The mute is sent without reading its reply; the timer is re-armed in ack
                    // mode at dis_tms so the next tick reads what follows.
                    rdm_send_disc_mute_cmd(uuid, false);
                    timer1.Enabled = false;
                    timer1mode = app_timer_mode.TIMER_DISCOVERY_ACK;
                    timer1.Interval = dis_tms;
                    timer1.Enabled = true;
                    break;
                }
            }
            else
            {
                // Any other length is treated as several devices answering at once.
                iscan.updateSta(lower_bound, upper_bound, SCAN_STA.SCAN_STA_MORE_ACK);
                rdm_set_new_range(false);
            }
        }
        /// <summary>
        /// Logs len bytes as two-digit hex values in debug mode.
        /// </summary>
        void outbuf(byte[] buf,int len)
        {
            string str = len.ToString() + "bytes ";
            for(int i=0;i<len;i++)
            {
                str += String.Format( "{0:X2},",buf[i]);
            }
            outdebugMsg(str);
        }
        /// <summary>
        /// Logs the UID with the running count and passes the UID to iCmd when there is one.
        /// </summary>
        void outFindDrv(UInt64 uid,int ndrv)
        {
            string msg=String.Format("Find driver {0:X8} : {1}", uid,ndrv);
            {
                outMsg(msg);
            }
            if(iCmd != null) iCmd.addDevUid(uid);
        }
        /// <summary>
        /// Debug-only log line with the range bounds in hex.
        /// </summary>
        void outScanSta(UInt64 min, UInt64 max)
        {
            string msg = String.Format("Scanning {0:X8} : {1:X8}", 
                min,max);
            {
                outdebugMsg(msg);
            }
        }
        /// <summary>
        /// Appends to the local log whatever the debug setting.
        /// </summary>
        void outMsg(string str)
        {
            bool bok = true;
            {
                msg += ipart.pname + " " + MyUtil.gettime() + " " + str + "\n";
                bmsg++;
            }
        }
        /// <summary>
        /// Appends to the local log only in debug mode.
        /// </summary>
        void outdebugMsg(string str)
        {
            if (bdebug)
            {
                msg += ipart.pname + " " + MyUtil.gettime() + " " + str + "\n";
                bmsg++;
            }
        }
        /// <summary>
        /// One step of the discovery state machine per tick.
        /// </summary>
        void tick_discovery()
        {
            if(!rdm_discovery_busy)
            {
                return;
            }
            switch (timer1mode)
            {
                // The timer is disabled first; rdm_search_range re-enables it in ack mode only
                // when the request is written.
                case app_timer_mode.TIMER_DISCOVERY_START:
                    timer1.Enabled = false;
                    rdm_start_search();
                    break;
                case app_timer_mode.TIMER_DISCOVERY_ACK:
                    rdm_read_disAck();
                    break;
                // The timer is disabled first; a new range request re-arms it, and the end of the
                // scan leaves it off.
                case app_timer_mode.TIMER_DISCOVERY_CONTINU:
                    timer1.Enabled = false;
                    rdm_set_new_range(retry_same);
                    break;
            }

        }
        /// <summary>
        /// Reads a discovery answer with the dis_tms timeout. No answer marks the range as
        /// unanswered and switches to CONTINU, so the next tick, with the timer still enabled,
        /// moves to the next range. Otherwise ParseDiscovery handles the answer.
        /// </summary>
        void rdm_read_disAck()
        {
            //--------------------ack-------------------------------
            LABEL_MSG label;
            byte[] buf = new byte[maxMsgLen];
            int rxlen = maxMsgLen;
            bool bok;
            label = LABEL_MSG.LABEL_REC_DMX_PACKET;
            bok = Read(ref label, buf, 0, ref rxlen, dis_tms);
            if (!bok || rxlen == 0)
            {
                timer1mode = app_timer_mode.TIMER_DISCOVERY_CONTINU;
                iscan.updateSta(lower_bound, upper_bound, SCAN_STA.SCAN_STA_NONE_ACK);
            }
            else
                ParseDiscovery(buf, rxlen);
        }
        /// <summary>
        /// Sends ibreak, imab and irate at txbuf offsets 2 to 4 (the first two bytes stay zero) as
        /// a 5-byte parameter request, and waits up to tms ms for the reply.
        /// </summary>
        public bool setWidPara(int tms, byte ibreak, byte imab, byte irate)
        {
            LABEL_MSG label=LABEL_MSG.LABEL_SET_PARA_REQ;
            int offset = 2;
            int rxlen = 513;
            byte[] txbuf = new byte[16];
            byte[] rxbuf = new byte[rxlen];
            bool bok;

            txbuf[offset++] = ibreak;
            txbuf[offset++] = imab;
            txbuf[offset++] = irate;
            bok = WidgetCmd(ref label, txbuf, offset, rxbuf, ref rxlen, tms);
            // Success requires the get-parameters label, a reply of exactly 5 bytes, and bytes 2
            // to 4 equal to what was sent; cmpData returning -1 is taken as no difference.
            if (bok && label == LABEL_MSG.LABEL_GET_PARA_REQ)
            {
                UInt32 val32;
                MyUtil.buf2val(rxbuf, 0, 2, out val32);
                if (rxlen == offset)
                {
                    int ndiff=MyUtil.cmpData(txbuf, 2, rxbuf, 2, offset - 2);
                    if (-1 == ndiff)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Writes a widget frame and reads one reply frame with a tms ms timeout; a failed write
        /// and a failed or empty read are logged and return false.
        /// </summary>
        public bool WidgetCmd(ref LABEL_MSG label, byte[] txbuf, int txlen, byte[] rxbuf, ref int rxlen, int tms)
        {
            bool bok = false;
            int ret = 0;
            int paylen = txlen > 0 ? (txlen + 2 + 5) : (txlen + 2 + 3);

            bok = Write(label, txbuf, 0, txlen);
            if (!bok)
            {
                setText("Write->label:"+label.ToString()+  "...return:" + ret.ToString());
                return bok;
            }
            bok = Read(ref label, rxbuf, 0, ref rxlen, tms);
            // A failed or empty read is a failure.
            if (!bok || rxlen == 0)
            {
                setText( "Read->label:" + label.ToString() + "...return:" + rxlen.ToString());
                return false;
            }
            if (label == LABEL_MSG.LABEL_ASCII_REQ)
            {
                // The reply text is logged without its last byte.
                setText("WidgetCmd => " + System.Text.Encoding.ASCII.GetString(rxbuf, 0, rxlen - 1));
            }
            return true;
        }
        /// <summary>
        /// Sends an RDM packet and, unless acktype is 4, reads one reply. The reply counts as
        /// success only with the packet-receive label and the same cc, pid, UID and acktype as
        /// requested. With acktype 4 only the write result is returned.
        /// </summary>
        public bool RdmCmd(byte cc, ushort pid, UInt64 uid, byte[] txbuf, int txlen, byte[] rxbuf, ref int rxlen, int tms, byte acktype)
        {
            bool bok = false;
            int ret = 0;
            LABEL_MSG label = LABEL_MSG.LABEL_SEND_RDM_PACKET_REQ;
            byte cc2 = cc;
            ushort pid2 = pid;
            ulong uid2 = uid;
            byte acktype2 = acktype;
            bok = Write(cc, pid, uid, label, txbuf, 0, txlen);
            if (!bok)
            {
                setText("Write(" + cc.ToString() + "," + pid.ToString() + "," + uid.ToString() + "...return:" + ret.ToString());
                return bok;
            }
            if (acktype2 == 4) return bok;
            bok = Read(ref cc2, ref pid2, ref uid2, ref label, rxbuf, 0, ref rxlen, tms, ref acktype2);
            if (bok == false)
            {
                setText("Read(" + cc.ToString() + "," + pid.ToString() + "," + uid.ToString() + "...Fail");
                return bok;
            }
            bok = label == LABEL_MSG.LABEL_REC_DMX_PACKET &&
                    cc == cc2 &&
                    pid == pid2 &&
                    uid == uid2 &&
                    acktype2 == acktype;
            return bok;
        }
        public bool rdm_send_disc_mute_cmd(UInt64 duid,bool bReadAck)
        {
            bool bok = false;
            byte[] rdmParas = new byte[8];
            byte cc = 0x10;
            UInt16 pid = 0x0002;
            int rxlen = 513;
            byte[] rxbuf = new byte[rxlen];
            int off = 0;
            // acktype 0, meaning wait for a reply, is used only for a UID other than MyRdm.buid
            // when bReadAck is set; otherwise 4 makes RdmCmd return after the write. The reply
            // timeout is 100 ms and the parameter data is empty.
            byte acktype = (duid != MyRdm.buid && bReadAck) ? (byte)0 : (byte)4;
            bok = RdmCmd(cc, pid, duid, rdmParas, off, rxbuf, ref rxlen, 100, acktype);
            return bok;
        }
        /// <summary>
        /// Same as rdm_send_disc_mute_cmd except for the pid, including when a reply is read.
        /// </summary>
        public bool rdm_send_disc_un_mute_cmd(UInt64 duid, bool bReadAck)
        {
            bool bok = false;
            byte[] rdmParas = new byte[8];
            byte cc = 0x10;
            UInt16 pid = 0x0003;
            int rxlen = 513;
            byte[] rxbuf = new byte[rxlen];
            int off = 0;
            byte acktype = (duid != MyRdm.buid && bReadAck) ? (byte)0 : (byte)4;
            bok = RdmCmd(cc, pid, duid, rdmParas, off, rxbuf, ref rxlen, 100, acktype);
            return bok;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Creates timer1 inside components with a 200 ms interval and routes its Tick to
        /// timer1_Tick; components is what Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 200;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // PortDmx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "PortDmx";
            this.Text = "PortDmx";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
