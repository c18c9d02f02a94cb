/*
 * Shared string constants: short keys that name each kind of port, and the status messages shown
 * when a DALI, NFC, COM or DMX port is connected or removed.
 */
namespace Config
{
    public class MyStr
    {
        //str
        public static string daliPortKey = "HID";
        public static string nfcPortKey = "NFC";
        public static string serialPortKey = "SP";
        public static string feigPortKey = "FEIG";
        public static string hfrPortKey = "HFR";
        public static string dmxPortKey = "DMX";
        public static string daliIn = "Str:DALI-connected";
        public static string daliOut = "Str:DALI-unconnected";
        public static string nfcIn = "Str:NFC-connected";
        public static string nfcOut = "Str:NFC-unconnected";
        public static string comIn = "str:COM connect";
        public static string comOut = "str:COM remove";
        public static string dmxIn = "Str:DMX-connected";
        public static string dmxOut = "Str:DMX-unconnected";
    }
}
