/*
 * Finds and keeps serial links to devices by probing each port listed under the registry key
 * Hardware\DeviceMap\SerialComm with a command frame and checking the framed reply. Both classes
 * are forms that own a WinForms timer and a SerialPort. While nothing is found, the timer probes
 * the last chosen name on every tick, and after more than 10 counted open failures it rescans
 * every listed port. A probe claims a port name through the static MyNames calls and releases it
 * on failure. PortCom then forwards unsolicited frames to MyCmd.setRbuf from the DataReceived
 * event, while MyComR works by synchronous request and reply and also reads the device's
 * identification text and firmware number.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Config
{
    /// <summary>
    /// Serial link that is probed with command A2 and then listens asynchronously. Once bfindcom is
    /// true, Write sends data and serialPort1_DataReceived passes each complete incoming frame to
    /// iCmd.setRbuf, except a frame whose bytes equal the last bytes sent.
    /// </summary>
    public class PortCom : Form
    {
        /// <summary>
        /// Shared by every wait loop in tx2rx, which resets it on each use.
        /// </summary>
        private Stopwatch stopWatch;
        /// <summary>
        /// Ports that answered the probe in the last getlcom scan; the timer keeps only the first
        /// and removes the rest from this list.
        /// </summary>
        public List<string> lcom;
        public string portName;
        /// <summary>
        /// True only after Check_com succeeds; Write and DataReceived do nothing until then, and
        /// send or receive exceptions clear it so the timer starts probing again.
        /// </summary>
        public bool bfindcom = false;
        private MyCmd iCmd;
        private ResourceManager MfRs;
        private Parts ipart;
        /// <summary>
        /// Fill position of the frame being assembled in rd_buf by DataReceived, kept across events
        /// so a frame split over several events is still joined; tx2rx uses its own local of the
        /// same name.
        /// </summary>
        private int rxlen = 0;
        private byte[] rd_buf = new byte[256];
        /// <summary>
        /// Holds a copy of the most recent Write at its start, so DataReceived can recognise an
        /// echo of what was just sent.
        /// </summary>
        private byte[] wr_buf = new byte[256];

        /// <summary>
        /// Command being timed by checkCmdTimeout; 0 means none is pending.
        /// </summary>
        public int send_cmd;
        public int read_time_out;
        public int read_time_count;

        private System.Windows.Forms.Timer timer1;
        private SerialPort serialPort1;
        private IContainer components = null;

        private string str_connect = MyStr.comIn;
        private string str_remove = MyStr.comOut;
        private bool bdebug = false;
        public bool bFormfind = false;

        public PortCom(MyCmd iCmd, ResourceManager MfRs, Parts ipart, bool bdebug, bool bfinddrv)
        {
            InitializeComponent();
            this.iCmd = iCmd;
            this.MfRs = MfRs;
            this.bdebug = bdebug;
            this.ipart = ipart;
            this.bfinddrv = bfinddrv;

            stopWatch = new Stopwatch();
            lcom = new List<string>();
        }

        public int portNo { get; set; }

        public string name { get; set; }

        /// <summary> 开始扫描 </summary>
        public bool StartScan(int n, string name)
        {
            this.name = name;
            portNo = n;
            portName = MyStr.serialPortKey + n.ToString();
            bfindcom = false;
            timer1.Enabled = true;
            return bfindcom;
        }

        /// <summary>
        /// Closes any open port and opens the named one with no probe. It leaves bfindcom
        /// untouched, so Write and DataReceived stay idle until the timer or a probe sets it.
        /// </summary>
        public bool Open(string name)
        {
            bool re = false;
            this.name = name;
            try
            {
                if (serialPort1.IsOpen)
                {
                    serialPort1.Close();
                }

                serialPort1.PortName = name;
                serialPort1.Open();
                if (serialPort1.IsOpen)
                {	
                    re = true;
                }
            }
            catch (Exception ex)
            {
                outdbi(ex.Message);
            }
            return re;
        }

        public int nException { get; set; }


        /// <summary>
        /// Stops the timer first so that a tick cannot reopen the port after it is closed.
        /// </summary>
        public void ClosePort()
        {
            timer1.Enabled = false;
            bfindcom = false;
            if (serialPort1.IsOpen)
            {
                serialPort1.Close();
            }
            bFormfind = false;
        }

        /// <summary>
        /// Returns txlen even when the send throws; the failure shows only through bfindcom going
        /// false. With no device found it sends nothing and returns 0.
        /// </summary>
        public int Write(byte[] buf, int offset, int txlen)
        {
            if (!bfindcom)
            {
                return 0;
            }

            try
            {
                // The copy is made before the write so the echo check in DataReceived sees these
                // bytes even if the reply comes back at once.
                buf2buf(wr_buf, buf, offset, txlen);
                serialPort1.Write(buf, offset, txlen);
            }
            catch (Exception ex)
            {
                outdbi(ex.Message + "\n");
                bfindcom = false;
            }
            return txlen;
        }

        //原缓冲区wr_buf只是记录所有已发送数据
        //添加参数，指向要发送的数组和长度， 把发送数据写到wr_buf
        private void buf2buf(byte[] dbuf, byte[] sbuf, int offset, int len)
        {
            for (int i = 0; i < len; i++)
            {
                dbuf[i] = sbuf[i + offset];
            }
        }

        /// <summary>
        /// Sends txlen bytes from offset and, when a reply is expected, collects two complete
        /// frames one after another into rxbuf. It returns their combined length, or 0 when no
        /// reply was asked for. Reading stops after two frames or after 50 idle polls of at least
        /// 10 ms each.
        /// </summary>
        private int tx2rx(byte[] txbuf, byte offset, byte txlen, bool responseExpected, bool waitAfterSend, byte[] rxbuf)
        {
            int re = 0;
            int readCount = 2;
            int rdata = 0;
            int retryCounter = 0;
            int rxlen = 0;

            try
            {
                // Drops stale input so that only bytes arriving after this command are read as its
                // reply.
                serialPort1.DiscardInBuffer();
                serialPort1.Write(txbuf, offset, txlen);

                // A fixed 25 ms pause after sending, before the first read.
                if (waitAfterSend | responseExpected)
                {
                    stopWatch.Reset();
                    stopWatch.Start();
                    while (stopWatch.ElapsedMilliseconds < 25) Thread.Sleep(5);
                }

                if (!responseExpected)
                {
                    return re;
                }

                // Cleared so that the header checks in check_com_ack never see bytes from an
                // earlier reply.
                for (int i = 0; i < rxbuf.Length; i++)
                {
                    rxbuf[i] = 0x00;
                }

                do
                {
                    if (serialPort1.BytesToRead > 0)
                    {
                        rdata = serialPort1.ReadByte();

                        // After the first frame completes, rxlen moves to its end so the second
                        // frame is stored right after it; for example, a first frame of 8 bytes
                        // puts the second frame's head at index 8.
                        if (setRdata(rxbuf, ref re, rdata, rxlen))
                        {
                            rxlen = re;
                            readCount--;
                            if (readCount == 0)
                            {
                                break;
                            }
                        }
                    }
                    else
                    {
                        stopWatch.Reset();
                        stopWatch.Start();
                        while (stopWatch.ElapsedMilliseconds < 10) Thread.Sleep(5);
                        retryCounter++;
                    }
                } while (retryCounter < 50);
            }
            catch (Exception ex)
            {
                outdbi(ex.Message + "\n");
                bfindcom = false;
            }
            return re;
        }

        /// <summary>
        /// Feeds one byte into a frame stored at buf[offset]: bytes are ignored until the 0x3A
        /// head, then three more header bytes are kept, and buf[offset+3] gives the data count. The
        /// frame is 7 bytes longer than that count, as 4 header bytes, the data, then 3 trailing
        /// bytes. Returns true only on the byte that completes the frame; len then equals offset
        /// plus the frame length.
        /// </summary>
        private bool setRdata(byte[] buf, ref int len, int rdata, int offset)   //回调数据
        {
            bool result = false;
            // -1 is what ReadByte gives at end of stream; the byte is ignored and the state is
            // unchanged.
            if (rdata == -1)
            {
                return result;
            }
            if (len == offset)
            {
                if (rdata == (byte)enum_frame.FRAME_HEAD_3A)
                {
                    buf[len] = (byte)rdata;
                    len = 1 + offset;
                }
            }
            else if (len < (4 + offset))
            {
                buf[len] = (byte)rdata;
                len++;
                if (len == (4 + offset))
                {
                    // A frame that would run past the buffer is dropped by rewinding to offset,
                    // which makes the parser wait for a new head; for example, offset 0 with a
                    // count byte of 250 needs 257 bytes, more than the 256 available.
                    if ((7 + buf[3 + offset] + offset) > buf.Length)
                    {
                        len = offset;
                    }
                }
            }
            else if (len < (7 + buf[3 + offset] + offset))
            {
                buf[len] = (byte)rdata;
                len++;

                if (len == (7 + buf[3 + offset] + offset))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Runs every 1000 ms. When connected it only checks that the port is still open; otherwise
        /// it probes name again. After more than 10 counted exceptions it first rescans all ports,
        /// keeps the first responder as name and calls MyNames.del on the others so they are free
        /// for other users.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (bfindcom)
            {
                isReady();
                return;
            }

            if (nException > 10)
            {
                getlcom();	

                if (lcom.Count > 0)
                {
                    name = lcom[0];				// 先选择第一个串口测试，如不正确，遍历测试。
                    lcom.Remove(name);
                    if (lcom.Count > 0)
                    {
                        for (int i = 0; i < lcom.Count; i++)
                        {
							MyNames.del(lcom[i]);
                        }
                    }
                }
            }

            // Set before the probe so that an open failure in Check_com increments nException;
            // getlcom clears this flag, so failures during a scan reset the count instead.
            bCareful = true;
            bfindcom = Check_com(name);
        }
        public bool bCareful { get; set; }

        private void isReady()
        {
            try
            {
                if (serialPort1.IsOpen)
                {
                    if (serialPort1.BytesToRead > 0)						// 终端采用手动放卡是串口状态需要保持
                    {
                    }
                }
                else
                {
                    bfindcom = false;
                }
            }
            catch (Exception ex)
            {
                outdbi(ex.Message);
                bfindcom = false;
            }

        }

        // 获取串口信息
        /// <summary> 获取串口信息 </summary>
        private bool getComs(ref List<string> lcom)
        {
            bool result = false;
            RegistryKey RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Hardware\DeviceMap\SerialComm");
            if (RegKey != null)
            {
                string[] sSubKeys = RegKey.GetValueNames();
                foreach (string sName in sSubKeys)
                {
                    string sValue = (string)RegKey.GetValue(sName);
                    if (!lcom.Contains(sValue))
                    {
                        lcom.Add(sValue);
                        result = true;
                    }
                }
                RegKey.Close();
            }
            return result;
        }

        // 扫描所有串口列表
        ///<summary>根据重新扫描添加删除串口的方法</summary>
        public List<string> getlcom()           
        {
            bCareful = false;

            lcom.Clear();
            List<string> ports = new List<string>();
            getComs(ref ports);
            if (!MyNames.beFree(name))
            {
                MyNames.del(name);
            }
            foreach (string sValue in ports)
            {
                try
                {
                    if (!MyNames.beFree(sValue))
                    {
                        continue;
                    }

					// The name is claimed before opening, so a concurrent scan by another user of
					// MyNames skips it while the probe runs.
					MyNames.add(sValue);
                    if (Check_com(sValue))
                    {
                        lcom.Add(sValue);
                        serialPort1.Close();
                    }
                    else
                    {
                        MyNames.del(sValue);
                    }

                
                }
                catch (Exception ex)
                {
                    outdbi(ex.Message);
                }
            }
            return lcom;
        }
        private void outdbi(string msg)
        {
            if (bdebug)
            {
                Debug.Write(msg);
            }
        }

        /// <summary> 打开串口 </summary>
        private bool Check_com(string name)
        {
            bool re = false;
            int len;
            byte[] rxbuf = new byte[256];

            try
            {
                if (serialPort1.IsOpen)
                {
                    serialPort1.Close();
                }

                    serialPort1.PortName = name;
                    serialPort1.Open();

                if (serialPort1.IsOpen)
                {
                    if (check_com_ack(rxbuf, out len))
                    {
                        re = true;
                    }
                    else
                    {
                        serialPort1.Close();
                    }
                }
            }
            catch (Exception ex)
            {               
                if (bCareful)
                {
                    nException++;
                }
                else
                {
                    nException = 0;
                }
                outdbi(ex.Message + " nException = " + nException.ToString() + "\n");
            }
            return re;
        }




        /// <summary>
        /// When false, check_com_ack accepts any port that opens without sending a probe.
        /// </summary>
        public bool bfinddrv { get; set; }
        /// <summary>
        /// Sends command A2 with one parameter byte of 0x00 and expects tx2rx to return two frames.
        /// The first frame must start with ':' A2 01 and the second, at index txlen, must start
        /// with ':' A3 01. The second frame is then checked through iCmd.command and iCmd.cmpCmd.
        /// The length test requires both frames to be present before any header byte is read.
        /// </summary>
        private bool check_com_ack(byte[] rxbuf, out int len)
        {
            bool re = false;
            int re1;
            byte[] bff = new byte[256];

            len = 0;
            if (!serialPort1.IsOpen)
            {
                return re;
            }

            if (!bfinddrv)          // 返回视为连接上成功
            {
                return true;
            }

            byte txlen, offset;
            iCmd.set_cmd((byte)enum_cmd1.CMD_BRIVOVIK_RD_A2, 1, 0x00, null, bff, out offset, out txlen, portNo);//命令 ， 参数长度 ， 参数  
            len = tx2rx(bff, offset, (byte)(txlen - 1), true, true, rxbuf); //rxbuf      [ 3A A2 01 00 |芯片类型 CheckSum 回车换行 ]

            if (len > (txlen + 7)) // datalength  = 7  data and buf don't to be covered
            {
                re1 = 0;
                if (rxbuf[re1] == ':' && rxbuf[re1 + 1] == (byte)enum_cmd1.CMD_BRIVOVIK_RD_A2 && rxbuf[re1 + 2] == 0X01)
                {
                    re1 = txlen;

                    if (rxbuf[re1] == ':' && rxbuf[re1 + 1] == (byte)enum_cmd1.CMD_BRIVOVIK_RD_ACK_A3 && rxbuf[re1 + 2] == 0X01)
                    {
                        int cmd = iCmd.command(rxbuf, re1, portNo);//计算校验
                        re = iCmd.cmpCmd(cmd, (byte)enum_cmd1.CMD_BRIVOVIK_RD_A2, 1);	// 比较
                    }
                }
            }
            return re;
        }



        /// <summary>
        /// Raised by SerialPort on a thread other than the UI thread. It drains every available
        /// byte through setRdata with offset 0, and each completed frame either goes to
        /// iCmd.setRbuf or is dropped as an echo, after which assembly restarts at index 0. Probing
        /// through tx2rx runs only while bfindcom is false, and in that state this handler returns
        /// at once, so the two readers do not compete.
        /// </summary>
        private void serialPort1_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (!bfindcom)
            {
                return;
            }

            try
            {
                int n = serialPort1.BytesToRead;
                while (n > 0)
                {
                    int rdata = serialPort1.ReadByte();
                    if (setRdata(rd_buf, ref rxlen, rdata, 0))
                    {
                        if (!isBuf(rd_buf, wr_buf, rxlen))
                        {
                            iCmd.setRbuf(rd_buf, rxlen, portNo);
                        }
                        rxlen = 0;
                    }
                    n = serialPort1.BytesToRead;
                }
            }
            catch (Exception ex)
            {
                outdbi(ex.Message + " nException = " + nException.ToString() + "\n");
                bfindcom = false;
            }
        }

        /// <summary>
        /// Compares only the first len bytes; true means the received frame matches the start of
        /// the last data written.
        /// </summary>
        private bool isBuf(byte[] sbuf, byte[] dbuf, int len)
        {
            for (int i = 0; i < len; i++)
            {
                if (sbuf[i] != dbuf[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 命令超时检测
        /// </summary>
        /// <returns></returns>
        public bool checkCmdTimeout()
        {
            bool b = false;
            if (send_cmd == 0)
            {
                read_time_out = 0;
                read_time_count = 0;
            }
            else if(read_time_out > read_time_count)
            {
                read_time_count++;
                if(read_time_out == read_time_count)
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
        /// Arms the timeout; a new command replaces any pending one and restarts the count.
        /// </summary>
        public void initCmdTimeout(int cmd, int retry)
        {
            send_cmd = cmd;
            read_time_count = 0;
            read_time_out = retry;
        }

        /// <summary>
        /// The timer and serial port were created inside components, so disposing it also closes
        /// and releases them.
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
        /// Timer ticks every 1000 ms. BaudRate is not set here, so the SerialPort default of 9600
        /// applies, while reads and writes time out after 500 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // serialPort1
            // 
            this.serialPort1.ReadTimeout = 500;
            this.serialPort1.WriteTimeout = 500;
            this.serialPort1.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.serialPort1_DataReceived);
            // 
            // PortCom
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "PortCom";
            this.Text = "MyComD";
            this.ResumeLayout(false);
        }
        
    }

    /// <summary>
    /// Serial link to a device that is probed with command A9, which carries the key bytes. The
    /// reply's text is kept in sReader, and the firmware number is taken from it. Traffic after
    /// connection goes through write, which waits synchronously for one reply frame; no
    /// DataReceived handler is attached.
    /// </summary>
    public class MyComR : Form
    {

        /// <summary>
        /// Passed as the parameter bytes of every A9 probe; filled once in the constructor by
        /// iCmd.val2buf.
        /// </summary>
        private byte[] key = new byte[16];

        private MyCmd iCmd;
        private string str_connect;
        private string str_remove;
        public List<string> ldev;

        public string portName;
        public bool bfindDev = false;
        /// <summary>
        /// True during timer probes, so open failures accumulate in nException; getLdev clears it
        /// so failures during a scan reset the count.
        /// </summary>
        public bool bCareful;       // 与是否主动复位相关 = false 可以频繁
        /// <summary>
        /// Counts open failures in timer probes; above 10, timer_tick rescans all ports.
        /// </summary>
        public int nException;
        public bool bdebug;

        private System.Windows.Forms.Timer timer1;
        private SerialPort serialPort1;
        private IContainer components = null;

        public MyComR(MyCmd iCmd, string str_connect, string str_remove, bool bdebug)
        {
            InitializeComponent();
            this.iCmd = iCmd;
            this.str_connect = str_connect;
            this.str_remove = str_remove;
            this.bdebug = bdebug;
            iCmd.val2buf(key, 0, 8, 2774156647ul);//初始化key
            ldev = new List<string>();
        }

        /// <summary>
        /// Opens the port without a probe and starts the 500 ms timer, so a lost port is retried
        /// later. sReader is not read here; getsReader or getFWVer fetch it on demand.
        /// </summary>
        public bool OpenDev(string portName)
        {
            this.portName = portName;
            try
            {
                serialPort1.PortName = portName;
                serialPort1.Open();
                bfindDev = serialPort1.IsOpen;
                timer1.Enabled = true;
            }
            catch (Exception ex)
            {
                outdbi(ex.Message);
            }
            return bfindDev;
        }

        internal void CloseDev()
        {
            try
            {
                // The timer would find the closed port and open it again; OpenDev restarts it.
                timer1.Enabled = false;
                serialPort1.Close();
            }
            catch (Exception ex)
            {
                outdbi(ex.Message);
            }
        }

        /// <summary>
        /// Releases the claimed name so that scans by this or another object may probe that port
        /// again.
        /// </summary>
        internal void CloseObj()
        {
			MyNames.del(portName);
        }

        /// <summary>
        /// Sends txlen bytes from index 0 and returns the length of the reply frame, or 0 when no
        /// device is found, no reply is wanted, or none arrives within the retry window.
        /// </summary>
        internal byte write(byte[] txbuf, byte txlen, bool responseExpected, bool waitAfterSend, byte[] rxbuf)
        {
            byte re = 0;
            if (!bfindDev)
            {
                return re;
            }

            re = tx2rx(txbuf, 0, txlen, responseExpected, waitAfterSend, rxbuf);
            return re;
        }

        /// <summary>
        /// Same timing as PortCom.tx2rx, with a 25 ms pause after sending and up to 50 idle polls
        /// of at least 10 ms. It stops at the first complete frame, and the returned byte is that
        /// frame's length.
        /// </summary>
        private byte tx2rx(byte[] txbuf, byte offset, byte txlen, bool responseExpected, bool waitAfterSend, byte[] rxbuf)
        {
            byte re = 0;
            int rdata = 0;
            int retryCounter = 0;
            Stopwatch stopWatch = new Stopwatch();

            try
            {
                serialPort1.DiscardInBuffer();
                serialPort1.Write(txbuf, offset, txlen);

                if (waitAfterSend | responseExpected)
                {
                    stopWatch.Reset();
                    stopWatch.Start();
                    while (stopWatch.ElapsedMilliseconds < 25) Thread.Sleep(5);
                }

                if (!responseExpected)
                {
                    return re;
                }

                for (int i = 0; i < rxbuf.Length; i++)
                {
                    rxbuf[i] = 0x00;
                }

                do
                {
                    if (serialPort1.BytesToRead > 0)
                    {
                        rdata = serialPort1.ReadByte();
                        if (setRdata(rxbuf, ref re, rdata))//(rxbuf  没有0x0D 0x0A)
                        {
                            break;
                        }
                    }
                    else
                    {
                        stopWatch.Reset();
                        stopWatch.Start();
                        while (stopWatch.ElapsedMilliseconds < 10) Thread.Sleep(5);
                        retryCounter++;
                    }
                } while (retryCounter < 50);
            }
            catch (Exception ex)
            {
                outdbi(ex.Message);
                bfindDev = false;
            }
            return re;
        }




        /// <summary>
        /// Frame assembly for a buffer starting at index 0: it waits for 0x3A, reads three header
        /// bytes, and the frame ends 7 bytes past the count in rxbuf[3]. For example, ':' A A 01 05
        /// followed by 5 data bytes and 3 trailing bytes completes at 12 bytes. A count that would
        /// pass the buffer end makes it wait for a new head.
        /// </summary>
        private bool setRdata(byte[] rxbuf,ref byte rxlen, int rdata)   //回调数据
        {
            bool result = false;
            if (rdata == -1)
            {
                return result;
            }

            if (rxlen == 0)
            {
                if (rdata == (byte)enum_frame.FRAME_HEAD_3A)
                {
                    rxbuf[rxlen] = (byte)rdata;
                    rxlen = 1;
                }
            }
            else if (rxlen < 4)
            {
                rxbuf[rxlen] = (byte)rdata;
                rxlen++;
                if (rxlen == 4)
                {
                    if ((rxbuf[3] + 7) > rxbuf.Length)
                    {
                        rxlen = 0;
                    }
                }
            }
            else if (rxlen < (rxbuf[3] + 7))
            {
                rxbuf[rxlen] = (byte)rdata;
                rxlen++;
                if (rxlen == (rxbuf[3] + 7))
                {
                    result = true;
                }
            }
            return result;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            timer_tick();
        }

        /// <summary>
        /// Public so that a caller can drive the reconnect step without the timer. When not
        /// connected, it probes portName each call and, after more than 10 counted failures,
        /// rescans with no limit, keeps the first responder and calls MyNames.del on the others.
        /// </summary>
        public void timer_tick()
        {
            if (bfindDev)
            {
                isReady();
                return;
            }

            if (nException > 10)
            {
                getLdev(0);
                if (ldev.Count > 0)
                {
                    portName = ldev[0];                             // 先选择第一个串口测试，如不正确，遍历测试。
                    ldev.Remove(portName);
                    if (ldev.Count > 0)
                    {
                        for (int i = 0; i < ldev.Count; i++)
                        {
                            MyNames.del(ldev[i]);
                        }
                    }
                }
            }

            bCareful = true;
            bfindDev = Check_dev(portName);
        }

        private void isReady()
        {
            try
            {
                if (serialPort1.IsOpen)
                {
                    if (serialPort1.BytesToRead > 0)						// 终端采用手动放卡是串口状态需要保持
                    {
                    }
                }
                else
                {
                    bfindDev = false;
                }
            }
            catch (Exception ex)
            {
                outdbi(ex.Message);
                bfindDev = false;
            }
        }


        // debug
        public void debug(string str)
        {
            if (bdebug)
            {
                Console.WriteLine(str);
            }
        }

        // 获取设备信息
        private bool getDevs(ref List<string> ldev)
        {
            bool result = false;
            RegistryKey RegKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Hardware\DeviceMap\SerialComm");
            if (RegKey != null)
            {
                string[] sSubKeys = RegKey.GetValueNames();
                foreach (string sName in sSubKeys)
                {
                    string sValue = (string)RegKey.GetValue(sName);
                    if (!ldev.Contains(sValue))
                    {
                        ldev.Add(sValue);
                        result = true;
                    }
                }
                RegKey.Close();
            }
            return result;
        }

        // 扫描所有设备列表
        public List<string> getLdev(int n)
        {
            Stopwatch stopWatch = new Stopwatch();
            int num = 0;
            stopWatch.Reset();
            stopWatch.Start();

            bCareful = false;
            ldev.Clear();
            List<string> dev = new List<string>();
            getDevs(ref dev);

            // The current port is released first so it is not skipped as busy by its own owner.
            if (!MyNames.beFree(portName))
            {
                MyNames.del(portName);
            }

            foreach (string sValue in dev)
            {
                if (!MyNames.beFree(sValue))
                {
                    continue;
                }
                if(isReader(sValue))
                {
                    ldev.Add(sValue);
                    num++;
                    if (num >= n  && n > 0)
                    {
                        break;
                    }
                }
                debug(stopWatch.ElapsedMilliseconds.ToString() + "ms 1111 " + sValue);
            }
            return ldev;
        }

        /// <summary>
        /// Claims the name, probes it and, on success, closes the port but keeps the claim; on
        /// failure or an exception from the probe steps the claim is released.
        /// </summary>
        private bool isReader(string str)
        {
            bool result = false;
            try
            {
                MyNames.add(str);
                if (Check_dev(str))
                {
                    serialPort1.Close();
                    result = true;
                }
                else
                {
                    MyNames.del(str);
                }

            }
            catch (Exception ex)
            {
                outdbi(ex.Message);
            }
            return result;
        }


        // 打开设备
        private bool Check_dev(string portName)
        {
            bool re = false;
            int len;
            byte[] rxbuf = new byte[256];

            try
            {
                if (serialPort1.IsOpen)
                {
                    serialPort1.Close();
                }

                serialPort1.PortName = portName;
                serialPort1.Open();

                if (serialPort1.IsOpen)
                {
                    if (check_dev_ack(rxbuf, out len))
                    {
                        re = true;
                    }
                    else
                    {
                        serialPort1.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                if (bCareful)
                {
                    nException++;
                }
                else
                {
                    nException = 0;
                }
                outdbi(ex.Message + " nException = " + nException.ToString() + "\n");
            }
            return re;
        }


        /// <summary>
        /// Identification text read from the last successful probe; null until one succeeds.
        /// </summary>
        public string sReader;

        /// <summary>
        /// Sends A9 with 8 parameter bytes from key and accepts a reply whose header is ':' AA 01.
        /// The length byte at index 3 gives how many ASCII bytes from index 4 form sReader; for
        /// example, 6 reads bytes 4 to 9. On success, len is overwritten with that text length and
        /// getFWVer is called, with its result unused.
        /// </summary>
        private bool check_dev_ack(byte[] rxbuf, out int len)
        {
            bool re = false;
            int re1;
            byte[] bff = new byte[256];
            byte txlen, offset;

            len = 0;
            if (!serialPort1.IsOpen)
            {
                return re;
            }
            iCmd.set_cmd((byte)enum_cmd1.CMD_RD_NFC_A9, 1, 0x08, this.key, bff, out offset, out txlen, 0); //设置命令
            len = tx2rx(bff, offset, txlen, true, true, rxbuf);	// write to reader

            if (len > 7)
            {
                re1 = 0;
                if (rxbuf[re1] == ':' && rxbuf[re1 + 1] == (byte)enum_cmd1.CMD_RD_NFC_ACK_AA && rxbuf[re1 + 2] == 0x01)
                {
                    len = rxbuf[re1 + 3];
                    sReader = System.Text.Encoding.ASCII.GetString(rxbuf, re1 + 4, len);
                    sReader = sReader.Replace("\0", "");//移除\0

                    debug(sReader + "\n");
                    // sReader is already set at this point, so getFWVer does not call Check_dev
                    // again and the two methods cannot recurse.
                    getFWVer();
                    re = true;
                }
            }
            return re;
        }

        /// <summary>
        /// Probes once only while no text has been read; the probe's result is discarded, and the
        /// return is null if it fails.
        /// </summary>
        internal string getsReader()
        {
            if (sReader == null)
            {
                int len;
                byte[] rxbuf = new byte[256];

                bool re = check_dev_ack(rxbuf, out len);
            }
            return sReader;
        }



        /// <summary>
        /// Returns the firmware number scaled by 10, probing the port first when no text has been
        /// read. If the probe still leaves sReader null, the Substring call throws, and the catch
        /// returns 0.
        /// </summary>
        internal int getFWVer()
        {
            int re = 0;
            try
            {
                if (sReader == null)
                {
                    Check_dev(portName);
                }
                string test = "Fw V";
                // Takes the text after "Fw V" as a decimal and multiplies by 10, so "Fw V1.2"
                // gives 12 whatever the culture. If the marker is missing, IndexOf gives -1 and
                // the text from index 3 onward is parsed instead. Any parse error is logged and 0
                // is returned.
                string test2 = sReader.Substring(sReader.IndexOf(test) + test.Length);
                re = (int)(Convert.ToDecimal(test2, System.Globalization.CultureInfo.InvariantCulture) * 10);
            }

            catch (Exception ex)
            {
                outdbi(ex.Message);
            }
            return re;
        }

        /// <summary>
        /// Writes through System.Diagnostics.Debug only when bdebug is set, so release use stays
        /// silent.
        /// </summary>
        private void outdbi(string msg)
        {
            if (bdebug)
            {
                Debug.Write(msg);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Timer ticks every 500 ms, the port runs at 115200 baud, and reads and writes time out
        /// after 500 ms. Unlike PortCom, no DataReceived handler is attached, so all reads happen
        /// inside tx2rx.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // serialPort1
            // 
            this.serialPort1.BaudRate = 115200;
            this.serialPort1.ReadTimeout = 500;
            this.serialPort1.WriteTimeout = 500;
            // 
            // MyComR
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Name = "MyComR";
            this.Text = "MyComR";
            this.ResumeLayout(false);
        }


    }
}
