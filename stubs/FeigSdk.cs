// Stand-in for the FEIG RFID reader SDK (FEDM.Core), which is not available here: only the
// members MyFeig calls. A reader is a folder named by its USB device id under the folder that
// the environment variable FEIG_STUB_DIR names; a tag on it is a file <UID as 16 hex digits>.tag
// in that folder, holding 256 blocks of 4 bytes that are really read and written.
using System;
using System.Collections.Generic;
using System.IO;
using FEDM.Core.TagHandler;

namespace FEDM.Core
{
    public class ReaderModule
    {
        internal string dir;
        internal int lastStatus;

        public HmTableGroup IHmTable { get; } = new HmTableGroup();
        public PortGroup IPort { get; }
        public IInfoGroup IInfo { get; }
        public TagGroup ITag { get; }

        public ReaderModule()
        {
            IPort = new PortGroup(this);
            IInfo = new IInfoGroup(this);
            ITag = new TagGroup(this);
        }

        public int GetLastStatus() { return lastStatus; }
        public int GetLastError() { return lastStatus; }
        public string GetStatusText(int status) { return ErrorCode.GetErrorText(status); }

        internal string checkDir()
        {
            if (dir == null || !Directory.Exists(dir))
            {
                lastStatus = -1;
                throw new IOException(ErrorCode.GetErrorText(lastStatus));
            }
            return dir;
        }

        public class HmTableGroup
        {
            public int SetSize(int size) { return size > 0 ? 0 : -1; }
        }

        public class PortGroup
        {
            private ReaderModule rm;
            internal PortGroup(ReaderModule rm) { this.rm = rm; }

            public void ConnectUSB(uint deviceID)
            {
                rm.dir = Path.Combine(UsbManager.Root, deviceID.ToString());
                rm.checkDir();
            }
            public void DisConnect() { rm.dir = null; }
            public bool IsConnected() { return rm.dir != null && Directory.Exists(rm.dir); }
        }

        public class TagGroup
        {
            private ReaderModule rm;
            internal TagGroup(ReaderModule rm) { this.rm = rm; }

            public Dictionary<string, TH_Base> Inventory(bool all, int mode, int timeout)
            {
                Dictionary<string, TH_Base> tags = new Dictionary<string, TH_Base>();
                string[] fns = Directory.GetFiles(rm.checkDir(), "*.tag");
                Array.Sort(fns);
                foreach (string fn in fns)
                {
                    string idd = Path.GetFileNameWithoutExtension(fn).ToUpperInvariant();
                    tags[idd] = new TH_Base(rm, fn, idd);
                }
                return tags;
            }
        }
    }

    public class IInfoGroup
    {
        private ReaderModule rm;
        internal IInfoGroup(ReaderModule rm) { this.rm = rm; }

        public ReaderInfo ReadReaderInfo()
        {
            return new ReaderInfo(rm.checkDir());
        }

        public class ReaderInfo
        {
            public string Path { get; }
            public ReaderInfo(string path) { Path = path; }
        }
    }

    public class UsbManager
    {
        public static readonly UsbManager Instance = new UsbManager();

        internal static string Root
        {
            get { return Environment.GetEnvironmentVariable("FEIG_STUB_DIR") ?? ""; }
        }

        public class ScanListItem
        {
            public uint deviceID;
        }

        public List<ScanListItem> Scan(int timeout)
        {
            List<ScanListItem> l = new List<ScanListItem>();
            if (Root != "" && Directory.Exists(Root))
            {
                foreach (string d in Directory.GetDirectories(Root))
                {
                    uint id;
                    if (uint.TryParse(Path.GetFileName(d), out id))
                        l.Add(new ScanListItem { deviceID = id });
                }
            }
            return l;
        }
    }

    public class ErrorCode
    {
        public static string GetErrorText(int code)
        {
            return code == 0 ? "OK" : "error " + code.ToString();
        }
    }
}

namespace FEDM.Core.TagHandler
{
    public class TH_Base
    {
        public const int BLOCKS = 256;
        public const uint BLOCK_SIZE = 4;
        private ReaderModule rm;
        private string fn;
        private string idd;

        internal TH_Base(ReaderModule rm, string fn, string idd)
        {
            this.rm = rm;
            this.fn = fn;
            this.idd = idd;
        }

        public uint GetTagHandlerType() { return 0; }
        public string GetIDD() { return idd; }

        private byte[] load()
        {
            byte[] mem = new byte[BLOCKS * BLOCK_SIZE];
            byte[] f = File.ReadAllBytes(fn);
            Array.Copy(f, mem, Math.Min(f.Length, mem.Length));
            return mem;
        }

        public uint ReadMultipleBlocks(uint addr, uint n, out uint blockSize, out byte[] data)
        {
            blockSize = BLOCK_SIZE;
            data = null;
            if (addr + n > BLOCKS || !File.Exists(fn))
                return rm_status(1);
            data = new byte[n * BLOCK_SIZE];
            Array.Copy(load(), addr * BLOCK_SIZE, data, 0, data.Length);
            return rm_status(0);
        }

        public uint WriteMultipleBlocks(uint addr, uint n, uint blockSize, byte[] data)
        {
            if (addr + n > BLOCKS || blockSize != BLOCK_SIZE || data.Length < n * blockSize || !File.Exists(fn))
                return rm_status(1);
            byte[] mem = load();
            Array.Copy(data, 0, mem, addr * BLOCK_SIZE, n * BLOCK_SIZE);
            File.WriteAllBytes(fn, mem);
            return rm_status(0);
        }

        private uint rm_status(int status)
        {
            rm.lastStatus = status;
            return (uint)status;
        }
    }
}

namespace FEDM.Core.Utility
{
    public class HexConvert
    {
        public static byte[] HexStringToByteArray(string hex, int start, int len)
        {
            byte[] b = new byte[len / 2];
            for (int i = 0; i < b.Length; i++)
                b[i] = Convert.ToByte(hex.Substring(start + i * 2, 2), 16);
            return b;
        }
    }
}
