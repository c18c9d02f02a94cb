// Stand-in for the HF reader wrapper MyHfr, whose SDK is not available here: it finds no device,
// so a port that names "HFR" stays without a reader.
namespace Config
{
    public class MyHfr
    {
        public bool bfindDev = false;

        public MyHfr(MyCmd iCmd, string str_connect, string str_remove, bool bdebug)
        {
        }

        public void OpenDev(string portName) { bfindDev = false; }
        public byte write(byte[] txbuf, byte txlen, bool bpccc, bool bl, byte[] rxbuf) { return 0; }
        public void CloseDev() { bfindDev = false; }
        public void CloseObj() { }
        public void Close() { }
        public void timer_tick() { }
        public string getsReader() { return ""; }
    }
}
