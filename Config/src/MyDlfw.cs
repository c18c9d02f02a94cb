/*
 * Drives a serial-port bootloader download as a state machine: each Dlfw call performs one step
 * (connect, sync packet number, check version and device ID, read or rewrite the configuration
 * words, send the image in packets, start the application) and tells the caller whether to call
 * again. Each command pairs write, which sends a fixed txLen-byte packet and records its checksum,
 * with read, which accepts an rxLen-byte reply only if it carries that checksum and, when asked,
 * the expected index. The buffer, index, checksum and retry fields are shared, so commands must
 * run one after another on one instance. The DlfwType given to init picks sizes, timeouts and
 * states.
 */
using System;
using System.IO.Ports;
using System.Threading;


namespace Config
{
    public class MyDlfw
    {
        //SerialPort direct io
        private SerialPort serialPort1;

        #region varible about obid download
        private uint[] newConfig;               /* New configuration */
        /// <summary>
        /// Holds the two configuration words last read from or written back by the device; only
        /// indexes 0 and 1 are used here.
        /// </summary>
        internal uint[] curConfig = new uint[4];
        /// <summary>
        /// Current step of the download; init sets it to STA_CONNECT and Dlfw advances it at most
        /// one step per call.
        /// </summary>
        internal DlfwSta dlfwSta = DlfwSta.STA_INIT;

        /// <summary>
        /// Shared by write and read for both the outgoing packet and the incoming reply, so a reply
        /// overwrites the packet that was sent; write zeroes all 1024 bytes each time.
        /// </summary>
        private byte[] m_acBuffer = new byte[1024];
        /// <summary>
        /// Packet index sent in bytes 4..7 of each packet; SyncPackno seeds it and write adds 2
        /// after each send, so a checked reply must carry the sent index plus 1.
        /// </summary>
        private uint m_uCmdIndex;
        /// <summary>
        /// Checksum of the last packet sent; read requires the first two reply bytes to equal it.
        /// </summary>
        private ushort m_usCheckSum;
        private uint m_deviceId;

        private byte m_version;

        internal uint m_uAPROM_Addr;
        internal uint m_uAPROM_Offset;
        internal uint m_uAPROM_Size;

        internal uint m_StartAddr;
        internal uint m_EndAddr;
        internal uint m_wlen;
        /// <summary>
        /// Count of consecutive failed steps, shared by all states through mayTry and cleared on
        /// any success or when the limit is hit.
        /// </summary>
        private uint retry;

        private DlfwType ndlfw;
        /// <summary>
        /// Bytes per outgoing packet and per expected reply, set by init for the chosen DlfwType.
        /// </summary>
        private int txLen;
        private int rxLen;

        /// <summary>
        /// Device IDs compared with the ID read from the board; UpdateSizeInfo knows sizes for all
        /// of them except STM103_UID, which only reader mode accepts.
        /// </summary>
        private uint NDA102_UID = 0xB05720;
        private uint STM103_UID = 0xA55A0103;
        private uint NDA102SD_UID = 0xF25112;
        private uint M251_UID = 0xF25111;
        private uint NDA102TD_UID = 0xF251C5;
        private uint NDA102SE3_UID = 0xF25116;
        /// <summary>
        /// Reply timeout in milliseconds used only by CMD_Connect; init sets 160 for the driver and
        /// 50 for reader and DMX.
        /// </summary>
        private int conDelay = 160;

        #endregion

        /* Load config to read and control the board */
        public MyDlfw(SerialPort serialPort1, uint[] newConfig, DlfwType ndlfw)
        {
            init(serialPort1, newConfig, ndlfw);
        }

        /// <summary>
        /// Prepares the instance for a new download: port, sizes and timeout follow the DlfwType,
        /// the addresses are cleared and the state returns to STA_CONNECT, while m_uCmdIndex and
        /// retry keep their values. In reader mode newConfig is never read.
        /// </summary>
        public void init(SerialPort serialPort1, uint[] newConfig, DlfwType ndlfw)
        {
            this.ndlfw = ndlfw;
            this.serialPort1 = serialPort1;

            if (ndlfw == DlfwType.DLFW_DRIVER)
            {
                // A copy is kept so later changes to the caller's array do not affect the
                // comparisons in STA_READ_CONFIG and STA_WRITE_CONFIG.
                this.newConfig = new uint[newConfig.Length];
                for (int i = 0; i < newConfig.Length; i++)
                {
                    this.newConfig[i] = newConfig[i];
                }
                txLen = 64;
                // The driver reply is 80 bytes, 16 more than the packet, and read skips those
                // first 16 bytes before decoding.
                rxLen = 80;
                conDelay = 160;
            }
            else if (ndlfw == DlfwType.DLFW_READER)
            {
                txLen = 64;
                rxLen = 16;
                conDelay = 50;
            }
            else if (ndlfw == DlfwType.DLFW_DMX)
            {
                this.newConfig = new uint[newConfig.Length];
                for (int i = 0; i < newConfig.Length; i++)
                {
                    this.newConfig[i] = newConfig[i];
                }
                txLen = 64;
                rxLen = 16;
                conDelay = 50;
            }

            m_uAPROM_Addr = 0;
            m_StartAddr = 0;
            m_EndAddr = 0;
            dlfwSta = DlfwSta.STA_CONNECT;
        }

        /* copy buffers len from offset2 to offset1 */
        private void buf2buf(byte[] buf1, int offset1, byte[] buf2, int offset2, int len)
        {
            int i;
            for (i = 0; i < len; i++)
            {
                buf1[i + offset1] = buf2[i + offset2];
            }
        }

        /* set buffer with val len times */
        private void setbuf(byte[] buf, byte val, int len)
        {
            int i;
            for (i = 0; i < len; i++)
            {
                buf[i] = val;
            }
        }

        /* write val to buf[i0..i0+len-1]
	       * return i0+len */
        public byte val2buf(byte[] buf, byte i0, int len, uint val)
        {
            // Writes val low byte first: 0x12345678 with len 4 at i0 0 gives 78 56 34 12 and
            // returns 4. The offset and result are bytes, so positions stay below 256; a len
            // outside 1..4 writes nothing and returns i0.
            byte t = i0;
            if (len == 1)
            {
                buf[t++] = (byte)(val);
            }
            else if (len == 2)
            {
                buf[t++] = (byte)(val);
                buf[t++] = (byte)(val >> 8);
            }
            else if (len == 3)
            {
                buf[t++] = (byte)(val);
                buf[t++] = (byte)(val >> 8);
                buf[t++] = (byte)(val >> 16);
            }
            else if (len == 4)
            {
                buf[t++] = (byte)(val);
                buf[t++] = (byte)(val >> 8);
                buf[t++] = (byte)(val >> 16);
                buf[t++] = (byte)(val >> 24);
            }

            return t;
        }

        /* retriev val from buf[i0..i0+len-1] 
         * return i0+len */
        public int buf2val(byte[] buf, int i0, int len, out uint val)
        {
            // Reads the layout val2buf writes: bytes 78 56 34 12 with len 4 give 0x12345678 and
            // the result i0 + 4. For any other len, val is 0 and i0 is returned unchanged.
            if (len == 1)
            {
                val = buf[i0];
            }
            else if (len == 2)
            {
                val = buf[i0 + 1];
                val = val << 8;
                val = val | buf[i0];
            }
            else if (len == 3)
            {
                val = buf[i0 + 2];
                val = val << 8;
                val = val | buf[i0 + 1];
                val = val << 8;
                val = val | buf[i0];
            }
            else if (len == 4)
            {
                val = buf[i0 + 3];
                val = val << 8;
                val = val | buf[i0 + 2];
                val = val << 8;
                val = val | buf[i0 + 1];
                val = val << 8;
                val = val | buf[i0];
            }
            else
            {
                val = 0;
                return i0;
            }
            return (i0 + len);
        }

        private ushort Checksum(byte[] buf, int offset, int len)
        {
            // Plain byte sum kept in 16 bits, so it wraps modulo 65536; write sums the whole txLen
            // packet including its zero padding.
            ushort i, sum;
            for (i = 0, sum = 0; i < len; i++)
            {
                sum = (ushort)(sum + buf[i + offset]);
            }
            return sum;
        }

        /// <summary>
        /// Waits for and checks the reply to the last write. It polls BytesToRead every 10 ms until
        /// exactly rxLen bytes are waiting or the time runs out, then reads up to rxLen bytes
        /// either way. Returns false on a short or mismatched reply or on any exception, which is
        /// reported through MyUtil.DisplayException.
        /// </summary>
        private bool read(byte[] buf, int maxLen, int timeout, bool bCheckIndex)
        {
            try
            {
                if (!serialPort1.IsOpen)
                {
                    serialPort1.Open();
                }
                int offset = 0;
                uint usReceived, dwStatusCode;
                int iRead;
                int toTemp;
                int minLen;
                // Reply data starts after rxLen - txLen bytes when the reply is the longer one: 16
                // for the driver (80 - 64), 0 for reader and DMX. A read of no more than that many
                // bytes counts as failure.
                minLen = (rxLen) > (txLen) ? (rxLen - txLen) : 0;
                // The timeout becomes 10 ms polls rounded up: 200 gives 20 polls, 155 gives 16.
                toTemp = timeout / 10;
                if ((timeout % 10) > 0)
                {
                    toTemp++;
                }
                while (toTemp != 0)
                {
                    if (serialPort1.BytesToRead == rxLen)
                    {
                        break;
                    }
                    Thread.Sleep(10);
                    toTemp--;
                }

                iRead = serialPort1.Read(m_acBuffer, 0, rxLen);
                if (iRead <= minLen)
                    return false;
                else
                    offset = minLen;

                // From offset, reply bytes 0..1 hold the checksum of the sent packet, bytes 4..7
                // an index and the payload starts at byte 8.
                buf2val(m_acBuffer, offset, 2, out usReceived);
                buf2val(m_acBuffer, offset + 4, 4, out dwStatusCode);
                // With bCheckIndex the reply index must be m_uCmdIndex - 1, the sent index plus 1
                // since write already added 2; sending 0xaa55aa55 expects 0xaa55aa56.
                if (iRead >= 8 && (!bCheckIndex || (dwStatusCode == (m_uCmdIndex - 1))) && (usReceived == m_usCheckSum))
                {
                    /* Remove Report ID */
                    if (maxLen > (iRead - 8 - offset))
                    {
                        // Copies at most what the reply holds after its 8-byte header: a full
                        // 80-byte driver reply gives 80 - 8 - 16 = 56 bytes.
                        maxLen = iRead - 8 - offset;
                    }
                    // buf may be null when the caller only needs the acknowledgement.
                    if (buf != null && maxLen > 0)
                    {
                        buf2buf(buf, 0, m_acBuffer, offset + 8, maxLen);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                MyUtil.DisplayException("MyDlfw", e);
                return false;
            }
        }

        /// <summary>
        /// Sends one packet of exactly txLen bytes: command word in bytes 0..3, m_uCmdIndex in
        /// 4..7, then up to txLen - 8 payload bytes with the rest zero. Longer payloads are cut to
        /// fit without error.
        /// </summary>
        private bool write(uint uCmd, byte[] buf, int dwLen)
        {
            try
            {
                if (!serialPort1.IsOpen)
                {
                    serialPort1.Open();
                }
                int iWritten = txLen;
                int iWriteLen = dwLen;

                if (iWriteLen > iWritten - 8)
                    iWriteLen = iWritten - 8;
                setbuf(m_acBuffer, 0, m_acBuffer.Length);
                val2buf(m_acBuffer, 0, 4, uCmd);
                val2buf(m_acBuffer, 4, 4, m_uCmdIndex);

                if (buf != null && iWriteLen > 0)
                    buf2buf(m_acBuffer, 8, buf, 0, iWriteLen);

                /* Calculate the CheckSum of package */
                m_usCheckSum = Checksum(m_acBuffer, 0, iWritten);
                // Stale bytes are dropped before sending so read's BytesToRead count only sees the
                // reply to this packet.
                serialPort1.DiscardInBuffer();
                serialPort1.Write(m_acBuffer, 0, iWritten);
                // Advances only after a successful send; on an exception the index stays and false
                // is returned.
                m_uCmdIndex += 2;
                return true;
            }
            catch (Exception e)
            {
                MyUtil.DisplayException("MyDlfw", e);
                return false;
            }
        }

        /// <summary>
        /// Seeds the packet index with 0xaa55aa55 and sends it as the payload. The write result is
        /// ignored and the reply is read without the index check, so success rests on the checksum
        /// alone.
        /// </summary>
        internal bool SyncPackno()
        {
            bool ret = false;
            byte i = 0;

            byte[] buf = new byte[64];
            m_uCmdIndex = 0xaa55aa55;
            i = val2buf(buf, 0, 4, m_uCmdIndex);
            write(0xA400A55A, buf, i); /* Don't care response of CMD_SYNC_PACKNO */
            ret = read(null, 0, 200, false);
            return ret;
        }

        /// <summary>
        /// Takes the first reply byte as the version; Dlfw compares it with the version the caller
        /// expects.
        /// </summary>
        internal bool ReadVersion(ref byte ver)
        {
            bool ret = false;
            byte[] buf = new byte[16];
            write(0xA600A55A, null, 0); /* Don't care response of CMD_GET_VERSION */
            ret = read(buf, 1, 200, true);

            if (ret)
            {
                ver = buf[0];
            }
            return ret;
        }

        /// <summary>
        /// Takes the first four reply bytes as the device ID, low byte first.
        /// </summary>
        internal bool ReadDeviceID(ref uint uID)
        {
            bool ret = false;
            byte[] buf = new byte[16];
            write(0xB100A55A, null, 0);  /* Don't care response of CMD_GET_DEVICEID */
            ret = read(buf, 4, 200, true);

            if (ret)
            {
                buf2val(buf, 0, 4, out uID);
            }
            return ret;
        }

        /// <summary>
        /// Fills config[0] and config[1] from the 8 payload bytes, so config needs at least two
        /// elements.
        /// </summary>
        internal bool ReadConfig(uint[] config)
        {
            bool ret = false;
            byte[] buf = new byte[16];
            write(0xA200A55A, null, 0);   /* Don't care response of CMD_READ_CONFIG */
            ret = read(buf, 8, 200, true);

            if (ret)
            {
                buf2val(buf, 0, 4, out config[0]);
                buf2val(buf, 4, 4, out config[1]);
            }
            return ret;
        }

        /// <summary>
        /// Sends both configuration words and returns the words the device reports back in
        /// response, which Dlfw compares with what was sent; buf is reused for the reply.
        /// </summary>
        internal bool UpdateConfig(uint[] config, uint[] response)
        {
            /* Update Configuration bits to response config[] */
            bool ret = false;
            byte[] buf = new byte[16];
            byte j = 0;
            j = val2buf(buf, j, 4, config[0]);
            j = val2buf(buf, j, 4, config[1]);
            write(0xA100A55A, buf, 8); /* Don't care response of CMD_UPDATE_CONFIG */
            ret = read(buf, 8, 200, true);

            if (ret)
            {
                buf2val(buf, 0, 4, out response[0]);
                buf2val(buf, 4, 4, out response[1]);
            }

            return ret;
        }

        /// <summary>
        /// Sends the next slice of the image from offset cur_addr - start_addr and reports its data
        /// length in wlen. The first packet carries start_addr and total_len in 8 header bytes,
        /// leaving txLen - 16 = 48 data bytes; later packets carry up to txLen - 8 = 56. A 100-byte
        /// image goes as 48 bytes, then the remaining 52.
        /// </summary>
        internal bool UpdateAPROM(uint start_addr, uint total_len, uint cur_addr, byte[] buf, ref uint wlen)
        {
            bool ret = false;
            // Bytes still to send, then clamped below to what one packet holds.
            int len = (int)(total_len - (cur_addr - start_addr));
            byte temp;
            byte[] bufTemp = new byte[txLen - 8];

            int startPtr = (int)(cur_addr - start_addr);

            if (start_addr == cur_addr)
            {
                /* First package, need to reset address and erase block */
                if (len > (bufTemp.Length - 8))
                {
                    len = bufTemp.Length - 8;
                }
                temp = 0;
                temp = val2buf(bufTemp, temp, 4, start_addr);
                temp = val2buf(bufTemp, temp, 4, total_len);
                buf2buf(bufTemp, temp, buf, startPtr, len);
                // The first packet is given 500 ms to answer and later ones 400 ms; neither reply
                // is checked against the index.
                ret = write(0xA000A55A, bufTemp, (len + 8));
                if (ret == true)
                    ret = read(null, 0, 500, false); ;
            }
            else
            {
                /* Normal package, program to flash */
                if (len > (bufTemp.Length))
                {
                    len = bufTemp.Length;
                }
                buf2buf(bufTemp, 0, buf, startPtr, len);
                ret = write(0xA700A55A, bufTemp, (len));
                if (ret == true)
                    ret = read(null, 0, 400, false);
            }
            // wlen is set even when sending failed, but Dlfw adds it to m_EndAddr only after
            // success or a successful resend.
            wlen = (uint)(len);
            return ret;
        }

        /// <summary>
        /// Sends the new configuration words with the 0xA300A55A command and waits up to 500 ms for
        /// an index-checked reply; Dlfw then writes the configuration in STA_WRITE_CONFIG.
        /// </summary>
        internal bool EraseAll(uint[] config)
        {
            bool ret = false;
            byte[] buf = new byte[16];
            byte j = 0;
            j = val2buf(buf, j, 4, config[0]);
            j = val2buf(buf, j, 4, config[1]);
            if (write(0xA300A55A, buf, 8))
            {
                ret = read(null, 0, 500, true);
            }
            return ret;
        }

        /// <summary>
        /// Opening handshake: the reply is not index-checked, its first four bytes are stored as
        /// m_deviceId and the timeout is conDelay.
        /// </summary>
        internal bool CMD_Connect()
        {
            bool ret = false;
            byte[] buf = new byte[16];

            if (write(0xAE00A55A, null, 0))
            {
                ret = read(buf, 4, conDelay, false);

                if (ret)
                {
                    buf2val(buf, 0, 4, out m_deviceId);
                }
            }
            return ret;
        }

        /// <summary>
        /// Sends the 0xFF00A55A command with no payload and waits up to 500 ms without an index
        /// check; Dlfw uses it after a failed data packet.
        /// </summary>
        internal bool CMD_Resend()
        {
            bool ret = false;

            if (write(0xFF00A55A, null, 0))
            {
                ret = read(null, 0, 500, false);
            }
            return ret;
        }

        /// <summary>
        /// No reply is read, so success only means the packet was written to the port.
        /// </summary>
        internal bool RunAPROM()
        {
            return write(0xAB00A55A, null, 0); /* Don't care response of CMD_RECONFIG_AND_RUN */
        }

        /// <summary>
        /// Sets the flash layout for a known device ID: start and offset 0, size from the low 15,
        /// 16 or 17 bits of cfg2 depending on the ID. An unknown ID returns false and leaves the
        /// fields unchanged.
        /// </summary>
        internal bool UpdateSizeInfo(uint uID, uint cfg1, uint cfg2)
        {
            if (uID == NDA102_UID)
            {
                m_StartAddr = 0x00000000;
                m_uAPROM_Size = (cfg2 & 0x7FFF);
                m_uAPROM_Offset = 0x00000000;
                return true;
            }
            else if (uID == NDA102SD_UID)
            {
                m_StartAddr = 0x00000000;
                m_uAPROM_Size = (cfg2 & 0xFFFF);
                m_uAPROM_Offset = 0x00000000;
                return true;
            }
            else if (uID == NDA102TD_UID)
            {
                m_StartAddr = 0x00000000;
                m_uAPROM_Size = (cfg2 & 0xFFFF);
                m_uAPROM_Offset = 0x00000000;
                return true;
            }
            else if (uID == NDA102SE3_UID)
            {
                m_StartAddr = 0x00000000;
                m_uAPROM_Size = (cfg2 & 0x1FFFF);
                m_uAPROM_Offset = 0x00000000;
                return true;
            }
            else if (uID == M251_UID)
            {
                m_StartAddr = 0x00000000;
                m_uAPROM_Size = (cfg2 & 0x1FFFF);
                m_uAPROM_Offset = 0x00000000;
                return true;
            }
            else {
                return false;
            }
        }

        /* return true: means not finished
         * return false:means finished
         */
        public bool Dlfw(byte[] buf, int version)
        {
            bool ret = false;
            uint len;

            // For driver and DMX images the last 16 bytes of buf are not sent, so a 1040-byte
            // buffer uploads 1024 bytes.
            if (ndlfw == DlfwType.DLFW_DRIVER || ndlfw == DlfwType.DLFW_DMX)
            {
                len = (uint)(buf.Length - 16);
            }
            else {
                len = (uint)(buf.Length);
            }

            switch (dlfwSta)
            {
                case DlfwSta.STA_CONNECT:
                    ret = CMD_Connect();
                    mayTry(ret, 50);
                    if (ret)
                    {
                        dlfwSta = DlfwSta.STA_SYNC_PACKNO1;
                    }
                    break;

                case DlfwSta.STA_SYNC_PACKNO1:
                    ret = SyncPackno();
                    mayTry(ret, 10);
                    if (ret)
                    {
                        dlfwSta = DlfwSta.STA_READ_VERSION;
                    }
                    break;

                case DlfwSta.STA_READ_VERSION:
                    ret = ReadVersion(ref m_version);
                    mayTry(ret, 10);
                    if (ret)
                    {
                        // A version other than the expected one stops the download at once,
                        // without retries.
                        if (version == m_version)
                        {
                            dlfwSta = DlfwSta.STA_READ_DEVICE_ID;
                        }
                        else
                        {
                            dlfwSta = DlfwSta.STA_ERROR;
                            return false;
                        }
                    }
                    break;
                case DlfwSta.STA_READ_DEVICE_ID:
                    ret = ReadDeviceID(ref m_deviceId);
                    mayTry(ret, 10);
                    if (ret)
                    {
                        if (ndlfw == DlfwType.DLFW_DRIVER || ndlfw == DlfwType.DLFW_DMX)
                        {
                            dlfwSta = DlfwSta.STA_READ_CONFIG;
                        }
                        else if (ndlfw == DlfwType.DLFW_READER)
                        {
                            // In reader mode, only the STM103 ID advances. Any other ID is not a
                            // reader this image is for, and the download stops at once.
                            if (m_deviceId == STM103_UID)
                            {
                                m_StartAddr = 0x08004000;   /* Stm chips */
                                m_EndAddr = m_StartAddr;
                                dlfwSta = DlfwSta.STA_SYNC_PACKNO2;
                            }
                            else
                            {
                                dlfwSta = DlfwSta.STA_ERROR;
                                return false;
                            }
                        }
                    }
                    break;

                case DlfwSta.STA_READ_CONFIG:
                    ret = ReadConfig(curConfig);
                    mayTry(ret, 10);
                    if (ret)
                    {
                        if (curConfig[0] == newConfig[0] && curConfig[1] == newConfig[1])
                        {
                            /* Same config, skip to write the same config */
                            UpdateSizeInfo(m_deviceId, curConfig[0], curConfig[1]);
                            // m_uAPROM_Addr is 0 from init, so data starts at m_uAPROM_Offset, and
                            // m_EndAddr tracks how far it has been acknowledged.
                            m_StartAddr = m_uAPROM_Addr + m_uAPROM_Offset;
                            m_EndAddr = m_StartAddr;

                            // Stops when the image does not fit: with offset 0 and a size of
                            // 0x8000, at most 32768 bytes are accepted.
                            if (m_uAPROM_Size < (m_uAPROM_Offset + len))
                            {
                                dlfwSta = DlfwSta.STA_ERROR;
                                return false;
                            }
                            dlfwSta = DlfwSta.STA_SYNC_PACKNO2;
                        }
                        else
                        {
                            /* Different Config, try erase all then write config */
                            dlfwSta = DlfwSta.STA_ERASE_ALL;
                        }
                    }
                    break;

                case DlfwSta.STA_ERASE_ALL:
                    ret = EraseAll(newConfig);
                    mayTry(ret, 10);
                    if (ret)
                    {
                        dlfwSta = DlfwSta.STA_WRITE_CONFIG;
                    }
                    break;
                case DlfwSta.STA_WRITE_CONFIG:
                    ret = UpdateConfig(newConfig, curConfig);
                    mayTry(ret, 10);
                    if (ret)
                    {
                        // The configuration is accepted only if the device reports back exactly
                        // the words written; otherwise the download ends in error.
                        if (curConfig[0] == newConfig[0] && curConfig[1] == newConfig[1])
                        {
                            UpdateSizeInfo(m_deviceId, curConfig[0], curConfig[1]);
                            m_StartAddr = m_uAPROM_Addr + m_uAPROM_Offset;
                            m_EndAddr = m_StartAddr;

                            if (m_uAPROM_Size < (m_uAPROM_Offset + len))
                            {
                                dlfwSta = DlfwSta.STA_ERROR;
                                return false;
                            }
                            dlfwSta = DlfwSta.STA_SYNC_PACKNO2;
                        }
                        else
                        {
                            /* Different Config, Return error */
                            dlfwSta = DlfwSta.STA_ERROR;
                            return false;
                        }
                    }
                    break;
                /* FirstTimeProgram to flash, need to be write to update address */
                case DlfwSta.STA_SYNC_PACKNO2:
                    if (len != 0)  /* Bin file length is 0, then no update */
                    {
                        // Syncing again before the data restarts the packet index from a known
                        // value.
                        ret = SyncPackno();
                        mayTry(ret, 10);
                        if (ret)
                        {
                            dlfwSta = DlfwSta.STA_TX_FIRST_APROM;
                        }
                    }
                    else
                    {
                        dlfwSta = DlfwSta.STA_RUN_APROM;
                    }
                    break;

                case DlfwSta.STA_TX_FIRST_APROM:
                    // m_EndAddr still equals m_StartAddr here, so UpdateAPROM sends the header
                    // packet.
                    ret = UpdateAPROM(m_StartAddr, len, m_EndAddr, buf, ref m_wlen);
                    mayTry(ret, 10);
                    if (ret)
                    {
                        m_EndAddr += m_wlen;
                        dlfwSta = DlfwSta.STA_TX_NEXT_APROM;
                    }
                    break;

                case DlfwSta.STA_TX_NEXT_APROM:
                    // Done once the acknowledged bytes equal the image length.
                    if (len == (m_EndAddr - m_StartAddr))
                    {
                        dlfwSta = DlfwSta.STA_RUN_APROM;
                    }
                    else
                    {
                        ret = UpdateAPROM(m_StartAddr, len, m_EndAddr, buf, ref m_wlen);
                        mayTry(ret, 10);
                        if (ret)
                        {
                            m_EndAddr += m_wlen;
                            dlfwSta = DlfwSta.STA_TX_NEXT_APROM;
                        }
                        else if (dlfwSta != DlfwSta.STA_ERROR)
                        {
                            // A failed packet switches to the resend command instead of resending
                            // the data, so the packet index is not advanced twice. Once mayTry
                            // has given up, the error state stays.
                            dlfwSta = DlfwSta.STA_TX_LAST_APROM;
                        }
                    }
                    break;

                case DlfwSta.STA_TX_LAST_APROM:
                    ret = CMD_Resend();
                    mayTry(ret, 10);
                    if (ret)
                    {
                        // A successful resend counts the failed packet's length, still held in
                        // m_wlen, so m_EndAddr moves past it.
                        m_EndAddr += m_wlen;
                        dlfwSta = DlfwSta.STA_TX_NEXT_APROM;
                    }
                    else if (dlfwSta != DlfwSta.STA_ERROR)
                    {
                        // Stays here to resend until it succeeds or mayTry ends the download.
                        dlfwSta = DlfwSta.STA_TX_LAST_APROM;
                    }
                    break;

                case DlfwSta.STA_RUN_APROM:
                    // RunAPROM's result is ignored; the download is reported finished either way.
                    ret = RunAPROM();
                    dlfwSta = DlfwSta.STA_OK;
                    return false;

                default:
                    // States without a case, such as STA_INIT, STA_OK and STA_ERROR, restart the
                    // sequence at STA_CONNECT.
                    dlfwSta = DlfwSta.STA_CONNECT;
                    break;
            }

            return (dlfwSta != DlfwSta.STA_ERROR);
        }

        /// <summary>
        /// Counts consecutive failures; reaching ntry sets STA_ERROR and clears retry, as does any
        /// success. Because retry is shared, the failure that moves STA_TX_NEXT_APROM to
        /// STA_TX_LAST_APROM already counts toward the resend limit.
        /// </summary>
        private void mayTry(bool bret, int ntry)
        {
            if (bret == false)
            {
                retry++;
                if (retry >= ntry)
                {
                    dlfwSta = DlfwSta.STA_ERROR;
                    retry = 0;
                }
            }
            else
            {
                retry = 0;
            }
        }

    }
}
