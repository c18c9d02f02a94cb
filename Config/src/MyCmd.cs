using System;

namespace Config
{
    /// <summary>
    /// Builds and checks ':' frames: 3A cmd1 cmd2 n data[n] cs 0D 0A, where cs is the low byte of
    /// the sum of cmd1..data. A reply's cmd1 is the request's plus one. Values are big-endian.
    /// </summary>
    public class MyCmd
    {
        private bool bdebug = false;

        public MyCmd(bool bdebug)
        {
            this.bdebug = bdebug;
        }

        public int buf2val(byte[] buf, int pos, int len, out uint val)
        {
            return MyUtil.buf2val(buf, pos, len, out val);
        }
        public int buf2val(byte[] buf, int pos, int len, out ulong val)
        {
            return MyUtil.buf2val(buf, pos, len, out val);
        }
        public int buf2val(byte[] buf, int pos, int len, out long val)
        {
            return MyUtil.buf2val(buf, pos, len, out val);
        }
        public byte val2buf(byte[] buf, byte pos, int len, uint val)
        {
            return (byte)MyUtil.val2buf(buf, pos, len, val);
        }
        public int val2buf(byte[] buf, int pos, int len, uint val)
        {
            return MyUtil.val2buf(buf, pos, len, val);
        }
        public int val2buf(byte[] buf, int pos, int len, ulong val)
        {
            return MyUtil.val2buf(buf, pos, len, val);
        }

        /// <summary>
        /// Builds the frame at outbuf[0]; len is the frame length plus one, so callers send len-1
        /// bytes.
        /// </summary>
        public void set_cmd(byte cmd1, byte cmd2, byte n, byte[] data, byte[] outbuf, out byte offset, out byte len, int port)
        {
            int i = 0;
            offset = 0;
            outbuf[i++] = (byte)enum_frame.FRAME_HEAD_3A;
            outbuf[i++] = cmd1;
            outbuf[i++] = cmd2;
            outbuf[i++] = n;
            if (data != null)
                i = MyUtil.buf2buf(outbuf, i, data, 0, n);
            outbuf[i] = (byte)MyUtil.getSum16(outbuf, 1, i - 1);
            i++;
            outbuf[i++] = (byte)enum_frame.FRAME_END1_0D;
            outbuf[i++] = (byte)enum_frame.FRAME_END2_0A;
            len = (byte)(i + 1);
        }

        /// <summary>
        /// Appends a frame built by set_cmd (len as it returns) and gives the next offset.
        /// </summary>
        public int writeCmd(byte[] buf, int offset, byte[] frame, int len)
        {
            return MyUtil.buf2buf(buf, offset, frame, 0, len - 1);
        }

        public bool checkFrame(byte[] buf, int off, int len)
        {
            if (len < 7 || off + 7 > buf.Length || buf[off] != (byte)enum_frame.FRAME_HEAD_3A)
                return false;
            int n = buf[off + 3];
            if (len < n + 7 || off + n + 7 > buf.Length)
                return false;
            return buf[off + 4 + n] == (byte)MyUtil.getSum16(buf, off + 1, n + 3);
        }

        /// <summary>
        /// Moves off onto the next valid frame and returns its length; off = len when none is left.
        /// </summary>
        public int findCmd(byte[] buf, ref int off, int len)
        {
            for (; off < len; off++)
            {
                if (checkFrame(buf, off, len - off))
                    return buf[off + 3] + 7;
            }
            off = len;
            return 0;
        }

        /// <summary>
        /// Takes a received frame and returns the command it answers as (cmd1 &lt;&lt; 8) | cmd2,
        /// for example A3 01 gives A2 01; -1 when the frame is bad.
        /// </summary>
        public int command(byte[] rx, int off, int port)
        {
            if (!checkFrame(rx, off, rx.Length - off))
                return -1;
            int r = ((rx[off + 1] - 1) << 8) | rx[off + 2];
            if (bdebug)
                Console.WriteLine(string.Format("port {0} : {1:X4}", port, r));
            return r;
        }

        public bool cmpCmd(int r, int cmd1, int cmd2)
        {
            return r == ((cmd1 << 8) | cmd2);
        }

        /// <summary>
        /// The driver version and model id sit in the data as in the cfg header (configMap).
        /// </summary>
        public byte getDrvVer(byte[] buf, int off, int len)
        {
            return buf[off + 4 + (int)configMap.DRV_VER_INDEX];
        }

        public uint getDrvXh(byte[] buf, int off, int len)
        {
            uint xh;
            buf2val(buf, off + 4 + (int)configMap.DRV_XH_INDEX, 2, out xh);
            return xh;
        }

        public void showCmdResult(int cmd, bool ok, int port)
        {
            if (bdebug)
                Console.WriteLine(string.Format("port {0} : {1:X4} {2}", port, cmd, ok ? "OK" : "timeout"));
        }

        public void setRbuf(byte[] buf, int len, int port)
        {
            showCmdResult(command(buf, 0, port), true, port);
        }
    }
}
