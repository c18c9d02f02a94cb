/*
 * Drives a DALI adapter through MyHid for one port, and every operation becomes one or more DALI
 * frames sent by WriteToDali. Write and Read tunnel a framed byte protocol one byte per frame, and
 * cmd replays batches of raw frames. timer1 keeps the device open and probes it with command 0xA2
 * until bfinddrv is set. timerDiscovery runs a state machine that clears or rescans short
 * addresses, binary-searches random addresses and programs free short addresses into the
 * dgv_update grid. devIsNotReady refreshes the shared bfinddev and bfinddrv flags on nearly every
 * call, and debug text queues in msg until getMsg drains it.
 */
using System;
using System.Data;
using System.IO.Ports;
using System.Text;
using System.Windows.Forms;

namespace Config
{
    public partial class PortDali : System.Windows.Forms.Form
    {
        /// <summary>
        /// Set by startUpdate from iHid.FindTheHid() and never cleared here; while it is false,
        /// timerDiscovery_Tick only re-arms itself and sends nothing.
        /// </summary>
        private bool myDeviceDetected;
        /// <summary>
        /// Sent as the DALI address byte in WriteByte, with the payload byte in the command
        /// position. It has the same value as BRIVOVIK_DALI_ADJ, but that one is sent as a command
        /// after BRIVOVIK_TAB_ADDR, so the two frames differ.
        /// </summary>
        private const byte BRIVOVIK_TX_DTR = 218;
        /// <summary>
        /// Address byte for the adapter's own service requests (read, reset, adjust, status);
        /// discovery_init also sends it as a data byte to load 0xFF into the DTR.
        /// </summary>
        private const byte BRIVOVIK_TAB_ADDR = 255;
        /// <summary>
        /// Command sent with BRIVOVIK_TAB_ADDR by ReadByte to fetch one byte of a tunnelled reply.
        /// </summary>
        private const byte BRIVOVIK_RX_DTR = 219;
        /// <summary>
        /// Command sent by Reset; the byte that comes back is used by Read as the length for its
        /// next attempt.
        /// </summary>
        private const byte BRIVOVIK_RESET_DTR = 220;
        private const byte BRIVOVIK_DALI_ADJ = 218;
        /// <summary>
        /// Sent by hasDriver with BRIVOVIK_TAB_ADDR; 144 is 0x90, the same code the daliCmd table
        /// lists for QUERY STATUS.
        /// </summary>
        private const byte QUERY_STATUS = 144;

        /// <summary>
        /// Product and vendor IDs are handed to MyHid in the constructor to select the adapter.
        /// </summary>
        private int myProductID;
        private int myVendorID;
        //
        private System.Threading.Thread childThread;

        /// <summary>
        /// Command id awaited by checkCmdTimeout; zero means nothing is pending. Set by
        /// initCmdTimeout and cleared when a timeout fires.
        /// </summary>
        public int send_cmd;
        /// <summary>
        /// Number of checkCmdTimeout calls allowed before the pending command is reported as
        /// failed.
        /// </summary>
        public int read_time_out;
        /// <summary>
        /// Calls counted so far toward read_time_out; reset whenever nothing is pending or a
        /// timeout fires.
        /// </summary>
        public int read_time_count;

        /// <summary>
        /// Provides the localised text that getMsg substitutes for the HID's in and out notices.
        /// </summary>
        private System.Resources.ResourceManager MfRs;
        /// <summary>
        /// Prefix for log lines. StartScan builds it from MyStr.daliPortKey and the port number,
        /// and Open takes it as given.
        /// </summary>
        public string portName;
        /// <summary>
        /// Only its pname is read, as the first word of every log line.
        /// </summary>
        private Parts ipart;
        /// <summary>
        /// Enables setText logging and lets getMsg pass on HID messages that are neither the in nor
        /// the out notice.
        /// </summary>
        private bool bdebug;
        /// <summary>
        /// The HID link that every DALI frame goes through; created once in the constructor and
        /// closed by CloseObj.
        /// </summary>
        MyHid iHid;
        /// <summary>
        /// Builds and parses the framed probe in check_dali_ack, stores the level limits and
        /// receives timeout results.
        /// </summary>
        private MyCmd iCmd;

        /// <summary>
        /// Overwritten by devIsNotReady on each call, so it reflects the latest open attempt;
        /// ClosePort clears it.
        /// </summary>
        public bool bfinddev = false;
        /// <summary>
        /// Set by timer1 after a successful probe, mirrored from bfinddev when probing is not
        /// required, and cleared by ClosePort and by the watchdog reaching zero.
        /// </summary>
        public bool bfinddrv = false;
        /// <summary>
        /// When true, bfinddrv is set only when Check_Dali succeeds; when false, setdrv copies
        /// device presence into it.
        /// </summary>
        public bool bReqFindDrv = true;
        /// <summary>
        /// Debug text queued by setText. getMsg returns and clears it, but only when no HID message
        /// is waiting.
        /// </summary>
        public string msg = "";
        /// <summary>
        /// Count of lines appended to msg; any positive value marks the queue as non-empty.
        /// </summary>
        public int bmsg = 0;
        /// <summary>
        /// While true, the watchdog thread counts wdgcnt down every 100 ms.
        /// </summary>
        public bool bwdgStart = false;
        /// <summary>
        /// Watchdog ticks left. CheckWdg clears bfinddrv when it reaches exactly zero, and setwdg
        /// reloads it with 10, about one second at 100 ms a tick.
        /// </summary>
        public int wdgcnt = 3;
        /// <summary>
        /// Keeps the watchdog loop alive; CloseObj clears it to let the thread leave.
        /// </summary>
        public bool brun = true;
        /// <summary>
        /// Only cleared here, by ClosePort.
        /// </summary>
        public bool bFormfind = false;
        /// <summary>
        /// Set in CheckWdg's finally block once the watchdog thread is leaving; CloseObj reads it
        /// after waiting.
        /// </summary>
        public bool bexit = false;

        /// <summary>
        /// Port index passed to every iCmd call so that results land on the right port.
        /// </summary>
        public int portNo { get; set; }
        /// <summary>
        /// Signed copy of reply byte 3 from the last WriteToDali whose reply report had at least
        /// five bytes; adjustDali derives dtxh from it.
        /// </summary>
        public sbyte drxh { get; set; }
        /// <summary>
        /// Signed copy of reply byte 4, kept under the same rule as drxh; adjustDali derives dtxl
        /// from it.
        /// </summary>
        public sbyte drxl { get; set; }

        // daliCmd list
        private daliCmd_t[] daliCmd = new daliCmd_t[]
                    {
                        //direct power command
                        new daliCmd_t(dali_cmd_number.DALI_CMD_NO_COMMAND, "-   DIRECT ARC POWER CONTROL", 0, 0,true,true,false),

                        // DALI bus power command
                        new daliCmd_t(dali_cmd_number.DALI_CMD_OFF, "0   OFF", 0x01, 0x00,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_UP, "1   UP", 0x01, 0x01,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_DOWN, "2   DOWN", 0x01, 0x02,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STEP_UP, "3   STEP UP", 0x01, 0x03,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STEP_DOWN, "4   STEP DOWN", 0x01, 0x04,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RECALL_MAX_LEVEL, "5   RECALL MAX LEVEL", 0x01, 0x05,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RECALL_MIN_LEVEL, "6   RECALL MIN LEVEL", 0x01, 0x06,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STEP_DOWN_AND_OFF, "7   STEP DOWN AND OFF", 0x01, 0x07,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ON_AND_STEP_UP, "8   ON AND STEP UP", 0x01, 0x08,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ENABLE_DAPC_SEQUENCE, "9   ENABLE DAPC SEQUENCE", 0x01, 0x09,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_0, "16  GO TO SCENE  0", 0x01, 0x10,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_1, "17  GO TO SCENE  1", 0x01, 0x11,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_2, "18  GO TO SCENE  2", 0x01, 0x12,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_3, "19  GO TO SCENE  3", 0x01, 0x13,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_4, "20  GO TO SCENE  4", 0x01, 0x14,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_5, "21  GO TO SCENE  5", 0x01, 0x15,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_6, "22  GO TO SCENE  6", 0x01, 0x16,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_7, "23  GO TO SCENE  7", 0x01, 0x17,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_8, "24  GO TO SCENE  8", 0x01, 0x18,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_9, "25  GO TO SCENE  9", 0x01, 0x19,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_10, "26  GO TO SCENE 10", 0x01, 0x1A,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_11, "27  GO TO SCENE 11", 0x01, 0x1B,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_12, "28  GO TO SCENE 12", 0x01, 0x1C,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_13, "29  GO TO SCENE 13", 0x01, 0x1D,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_14, "30  GO TO SCENE 14", 0x01, 0x1E,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_GO_TO_SCENE_15, "31  GO TO SCENE 15", 0x01, 0x1F,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESET, "32  RESET", 0x01, 0x20,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_ACTUAL_LEVEL_IN_THE_DTR, "33  STORE ACTUAL LEVEL IN THE DTR", 0x01, 0x21,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_MAX_LEVEL, "42  STORE THE DTR AS MAX LEVEL", 0x01, 0x2A,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_MIN_LEVEL, "43  STORE THE DTR AS MIN LEVEL", 0x01, 0x2B,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SYSTEM_FAILURE_LEVEL, "44  STORE THE DTR AS SYSTEM FAILURE LEVEL", 0x01, 0x2C,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_POWER_ON_LEVEL, "45  STORE THE DTR AS POWER ON LEVEL", 0x01, 0x2D,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_FADE_TIME, "46  STORE THE DTR AS FADE TIME", 0x01, 0x2E,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_FADE_RATE, "47  STORE THE DTR AS FADE RATE", 0x01, 0x2F,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_0, "64  STORE THE DTR AS SCENE  0", 0x01, 0x40,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_1, "65  STORE THE DTR AS SCENE  1", 0x01, 0x41,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_2, "66  STORE THE DTR AS SCENE  2", 0x01, 0x42,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_3, "67  STORE THE DTR AS SCENE  3", 0x01, 0x43,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_4, "68  STORE THE DTR AS SCENE  4", 0x01, 0x44,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_5, "69  STORE THE DTR AS SCENE  5", 0x01, 0x45,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_6, "70  STORE THE DTR AS SCENE  6", 0x01, 0x46,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_7, "71  STORE THE DTR AS SCENE  7", 0x01, 0x47,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_8, "72  STORE THE DTR AS SCENE  8", 0x01, 0x48,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_9, "73  STORE THE DTR AS SCENE  9", 0x01, 0x49,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_10, "74  STORE THE DTR AS SCENE 10", 0x01, 0x4A,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_11, "75  STORE THE DTR AS SCENE 11", 0x01, 0x4B,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_12, "76  STORE THE DTR AS SCENE 12", 0x01, 0x4C,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_13, "77  STORE THE DTR AS SCENE 13", 0x01, 0x4D,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_14, "78  STORE THE DTR AS SCENE 14", 0x01, 0x4E,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_THE_DTR_AS_SCENE_15, "79  STORE THE DTR AS SCENE 15", 0x01, 0x4F,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_0, "80  REMOVE FROM SCENE  0", 0x01, 0x50,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_1, "81  REMOVE FROM SCENE  1", 0x01, 0x51,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_2, "82  REMOVE FROM SCENE  2", 0x01, 0x52,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_3, "83  REMOVE FROM SCENE  3", 0x01, 0x53,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_4, "84  REMOVE FROM SCENE  4", 0x01, 0x54,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_5, "85  REMOVE FROM SCENE  5", 0x01, 0x55,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_6, "86  REMOVE FROM SCENE  6", 0x01, 0x56,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_7, "87  REMOVE FROM SCENE  7", 0x01, 0x57,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_8, "88  REMOVE FROM SCENE  8", 0x01, 0x58,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_9, "89  REMOVE FROM SCENE  9", 0x01, 0x59,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_10, "90  REMOVE FROM SCENE 10", 0x01, 0x5A,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_11, "91  REMOVE FROM SCENE 11", 0x01, 0x5B,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_12, "92  REMOVE FROM SCENE 12", 0x01, 0x5C,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_13, "93  REMOVE FROM SCENE 13", 0x01, 0x5D,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_14, "94  REMOVE FROM SCENE 14", 0x01, 0x5E,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_SCENE_15, "95  REMOVE FROM SCENE 15", 0x01, 0x5F,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_0, "96  ADD TO GROUP  0", 0x01, 0x60,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_1, "97  ADD TO GROUP  1", 0x01, 0x61,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_2, "98  ADD TO GROUP  2", 0x01, 0x62,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_3, "99  ADD TO GROUP  3", 0x01, 0x63,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_4, "100 ADD TO GROUP  4", 0x01, 0x64,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_5, "101 ADD TO GROUP  5", 0x01, 0x65,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_6, "102 ADD TO GROUP  6", 0x01, 0x66,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_7, "103 ADD TO GROUP  7", 0x01, 0x67,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_8, "104 ADD TO GROUP  8", 0x01, 0x68,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_9, "105 ADD TO GROUP  9", 0x01, 0x69,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_10, "106 ADD TO GROUP 10", 0x01, 0x6A,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_11, "107 ADD TO GROUP 11", 0x01, 0x6B,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_12, "108 ADD TO GROUP 12", 0x01, 0x6C,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_13, "109 ADD TO GROUP 13", 0x01, 0x6D,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_14, "110 ADD TO GROUP 14", 0x01, 0x6E,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ADD_TO_GROUP_15, "111 ADD TO GROUP 15", 0x01, 0x6F,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_0, "112 REMOVE FROM GROUP  0", 0x01, 0x70,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_1, "113 REMOVE FROM GROUP  1", 0x01, 0x71,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_2, "114 REMOVE FROM GROUP  2", 0x01, 0x72,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_3, "115 REMOVE FROM GROUP  3", 0x01, 0x73,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_4, "116 REMOVE FROM GROUP  4", 0x01, 0x74,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_5, "117 REMOVE FROM GROUP  5", 0x01, 0x75,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_6, "118 REMOVE FROM GROUP  6", 0x01, 0x76,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_7, "119 REMOVE FROM GROUP  7", 0x01, 0x77,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_8, "120 REMOVE FROM GROUP  8", 0x01, 0x78,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_9, "121 REMOVE FROM GROUP  9", 0x01, 0x79,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_10, "122 REMOVE FROM GROUP 10", 0x01, 0x7A,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_11, "123 REMOVE FROM GROUP 11", 0x01, 0x7B,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_12, "124 REMOVE FROM GROUP 12", 0x01, 0x7C,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_13, "125 REMOVE FROM GROUP 13", 0x01, 0x7D,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_14, "126 REMOVE FROM GROUP 14", 0x01, 0x7E,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_15, "127 REMOVE FROM GROUP 15", 0x01, 0x7F,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_STORE_DTR_AS_SHORT_ADDRESS, "128 STORE DTR AS SHORT ADDRESS", 0x01, 0x80,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ENABLE_WRITE_MEMORY, "129 ENABLE WRITE MEMORY", 0x01, 0x81,true,false,false),

                        // DALI bus query command

                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_STATUS, "144 QUERY STATUS", 0x01, 0x90,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_CONTROL_GEAR, "145 QUERY CONTROL GEAR", 0x01, 0x91,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_LAMP_FAILURE, "146 QUERY LAMP FAILURE", 0x01, 0x92,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_LAMP_POWER_ON, "147 QUERY LAMP POWER ON", 0x01, 0x93,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_LIMIT_ERROR, "148 QUERY LIMIT ERROR", 0x01, 0x94,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_RESET_STATE, "149 QUERY RESET STATE", 0x01, 0x95,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_MISSING_SHORT_ADDRESS, "150 QUERY MISSING SHORT ADDRESS", 0x01, 0x96,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_VERSION_NUMBER, "151 QUERY VERSION NUMBER", 0x01, 0x97,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_CONTENT_DTR, "152 QUERY CONTENT DTR", 0x01, 0x98,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_DEVICE_TYPE, "153 QUERY DEVICE TYPE", 0x01, 0x99,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_PHYSICAL_MINIMUM_LEVEL, "154 QUERY PHYSICAL MINIMUM LEVEL", 0x01, 0x9A,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_POWER_FAILURE, "155 QUERY POWER FAILURE", 0x01, 0x9B,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_CONTENT_DTR1, "156 QUERY CONTENT DTR1", 0x01, 0x9C,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_CONTENT_DTR2, "157 QUERY CONTENT DTR2", 0x01, 0x9D,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_ACTUAL_LEVEL, "160 QUERY ACTUAL LEVEL", 0x01, 0xA0,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_MAX_LEVEL, "161 QUERY MAX LEVEL", 0x01, 0xA1,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_MIN_LEVEL, "162 QUERY MIN LEVEL", 0x01, 0xA2,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_POWER_ON_LEVEL, "163 QUERY POWER ON LEVEL", 0x01, 0xA3,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SYSTEM_FAILURE_LEVEL, "164 QUERY SYSTEM FAILURE LEVEL", 0x01, 0xA4,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_FADE_TIME_FADE_RATE, "165 QUERY FADE TIME/FADE RATE", 0x01, 0xA5,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_0, "176 QUERY SCENE LEVEL  0", 0x01, 0xB0,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_1, "177 QUERY SCENE LEVEL  1", 0x01, 0xB1,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_2, "178 QUERY SCENE LEVEL  2", 0x01, 0xB2,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_3, "179 QUERY SCENE LEVEL  3", 0x01, 0xB3,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_4, "180 QUERY SCENE LEVEL  4", 0x01, 0xB4,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_5, "181 QUERY SCENE LEVEL  5", 0x01, 0xB5,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_6, "182 QUERY SCENE LEVEL  6", 0x01, 0xB6,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_7, "183 QUERY SCENE LEVEL  7", 0x01, 0xB7,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_8, "184 QUERY SCENE LEVEL  8", 0x01, 0xB8,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_9, "185 QUERY SCENE LEVEL  9", 0x01, 0xB9,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_10, "186 QUERY SCENE LEVEL 10", 0x01, 0xBA,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_11, "187 QUERY SCENE LEVEL 11", 0x01, 0xBB,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_12, "188 QUERY SCENE LEVEL 12", 0x01, 0xBC,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_13, "189 QUERY SCENE LEVEL 13", 0x01, 0xBD,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_14, "190 QUERY SCENE LEVEL 14", 0x01, 0xBE,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SCENE_LEVEL_15, "191 QUERY SCENE LEVEL 15", 0x01, 0xBF,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_GROUPS_0_7, "192 QUERY GROUPS 0-7", 0x01, 0xC0,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_GROUPS_8_15, "193 QUERY GROUPS 8-15", 0x01, 0xC1,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_RANDOM_ADDRESS_H, "194 QUERY RANDOM ADDRESS H", 0x01, 0xC2,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_RANDOM_ADDRESS_M, "195 QUERY RANDOM ADDRESS M", 0x01, 0xC3,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_RANDOM_ADDRESS_L, "196 QUERY RANDOM ADDRESS L", 0x01, 0xC4,true,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_READ_MEMORY_LOCATION, "197 READ MEMORY LOCATION", 0x01, 0xC5,true,false,true),

                        // DALI bus special command

                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_224, "224 APPLICATION EXTENDED CMD", 0x01, 0xE0,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_225, "225 APPLICATION EXTENDED CMD", 0x01, 0xE1,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_226, "226 APPLICATION EXTENDED CMD", 0x01, 0xE2,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_227, "227 APPLICATION EXTENDED CMD", 0x01, 0xE3,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_228, "228 APPLICATION EXTENDED CMD", 0x01, 0xE4,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_229, "229 APPLICATION EXTENDED CMD", 0x01, 0xE5,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_230, "230 APPLICATION EXTENDED CMD", 0x01, 0xE6,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_231, "231 APPLICATION EXTENDED CMD", 0x01, 0xE7,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_232, "232 APPLICATION EXTENDED CMD", 0x01, 0xE8,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_233, "233 APPLICATION EXTENDED CMD", 0x01, 0xE9,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_234, "234 APPLICATION EXTENDED CMD", 0x01, 0xEA,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_235, "235 APPLICATION EXTENDED CMD", 0x01, 0xEB,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_236, "236 APPLICATION EXTENDED CMD", 0x01, 0xEC,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_237, "237 APPLICATION EXTENDED CMD", 0x01, 0xED,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_238, "238 APPLICATION EXTENDED CMD", 0x01, 0xEE,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_239, "239 APPLICATION EXTENDED CMD", 0x01, 0xEF,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_240, "240 APPLICATION EXTENDED CMD", 0x01, 0xF0,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_241, "241 APPLICATION EXTENDED CMD", 0x01, 0xF1,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_242, "242 APPLICATION EXTENDED CMD", 0x01, 0xF2,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_243, "243 APPLICATION EXTENDED CMD", 0x01, 0xF3,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_244, "244 APPLICATION EXTENDED CMD", 0x01, 0xF4,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_245, "245 APPLICATION EXTENDED CMD", 0x01, 0xF5,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_246, "246 APPLICATION EXTENDED CMD", 0x01, 0xF6,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_247, "247 APPLICATION EXTENDED CMD", 0x01, 0xF7,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_248, "248 APPLICATION EXTENDED CMD", 0x01, 0xF8,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_249, "249 APPLICATION EXTENDED CMD", 0x01, 0xF9,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_250, "250 APPLICATION EXTENDED CMD", 0x01, 0xFA,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_251, "251 APPLICATION EXTENDED CMD", 0x01, 0xFB,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_252, "252 APPLICATION EXTENDED CMD", 0x01, 0xFC,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_253, "253 APPLICATION EXTENDED CMD", 0x01, 0xFD,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_APP_EXTENDED_254, "254 APPLICATION EXTENDED CMD", 0x01, 0xFE,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_EXTENDED_VERSION_NUM, "255 QUERY EXTENDED VERSION NUM", 0x01, 0xFF,true,false,true),

                        // special command

                        new daliCmd_t(dali_cmd_number.DALI_CMD_TERMINATE, "256 TERMINATE", 0xA1,0x00,false,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_DATA_TRANSFER_REGISTER_DTR, "257 DATA TRANSFER REGISTER", 0xA3, 0x00,false,true,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_INITIALISE, "258 INITIALISE", 0xA5,0x00,false,true,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RANDOMISE, "259 RANDOMISE", 0xA7, 0x00,false,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_COMPARE, "260 COMPARE", 0xA9, 0x00,false,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_WITHDRAW, "261 WITHDRAW", 0xAB, 0x00,false,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_SEARCH_ADDR_H, "264 SEARCHADDRH", 0xB1, 0x00,false,true,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_SEARCH_ADDR_M, "265 SEARCHADDRM", 0xB3, 0x00,false,true,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_SEARCH_ADDR_L, "266 SEARCHADDRL", 0xB5, 0x00,false,true,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_PROGRAM_SHORT_ADDRESS, "267 PROGRAM SHORT ADDRESS", 0xB7, 0x01,false,true,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_VERIFY_SHORT_ADDRESS, "268 VERIFY SHORT ADDRESS", 0xB9, 0x01,false,true,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_QUERY_SHORT_ADDRESS, "269 QUERY SHORT ADDRESS", 0xBB, 0x00,false,false,true),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_PHYSICAL_SELECTION, "270 PHYSICAL SELECTION", 0xBD, 0x00,false,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_ENABLE_DEVICE_TYPE_X, "272 ENABLE DEVICE TYPE X", 0xC1, 0x00,false,true,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_DATA_TRANSFER_REGISTER_1, "273 DATA TRANSFER REGISTER 1", 0xC3, 0x00,false,true,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_DATA_TRANSFER_REGISTER_2, "274 DATA TRANSFER REGISTER 2", 0xC5, 0x00,false,true,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_WRITE_MEMORY_LOCATION, "275 WRITE MEMORY LOCATION", 0xC7, 0x00,false,true,false),

                        // Undefined commands/responses reserved for future standardisation

                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_10, "10 Reserved", 0x01, 0x0A,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_11, "11 Reserved", 0x01, 0x0B,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_12, "12 Reserved", 0x01, 0x0C,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_13, "13 Reserved", 0x01, 0x0D,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_14, "14 Reserved", 0x01, 0x0E,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_15, "15 Reserved", 0x01, 0x0F,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_34, "34 Reserved", 0x01, 0x22,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_35, "35 Reserved", 0x01, 0x23,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_36, "36 Reserved", 0x01, 0x24,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_37, "37 Reserved", 0x01, 0x25,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_38, "38 Reserved", 0x01, 0x26,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_39, "39 Reserved", 0x01, 0x27,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_40, "40 Reserved", 0x01, 0x28,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_41, "41 Reserved", 0x01, 0x29,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_48, "48 Reserved", 0x01, 0x30,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_49, "49 Reserved", 0x01, 0x31,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_50, "50 Reserved", 0x01, 0x32,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_51, "51 Reserved", 0x01, 0x33,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_52, "52 Reserved", 0x01, 0x34,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_53, "53 Reserved", 0x01, 0x35,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_54, "54 Reserved", 0x01, 0x36,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_55, "55 Reserved", 0x01, 0x37,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_56, "56 Reserved", 0x01, 0x38,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_57, "57 Reserved", 0x01, 0x39,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_58, "58 Reserved", 0x01, 0x3A,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_59, "59 Reserved", 0x01, 0x3B,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_60, "60 Reserved", 0x01, 0x3C,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_61, "61 Reserved", 0x01, 0x3D,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_62, "62 Reserved", 0x01, 0x3E,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_63, "63 Reserved", 0x01, 0x3F,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_130, "130 Reserved", 0x01, 0x82,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_131, "131 Reserved", 0x01, 0x83,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_132, "132 Reserved", 0x01, 0x84,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_133, "133 Reserved", 0x01, 0x85,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_134, "134 Reserved", 0x01, 0x86,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_135, "135 Reserved", 0x01, 0x87,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_136, "136 Reserved", 0x01, 0x88,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_137, "137 Reserved", 0x01, 0x89,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_138, "138 Reserved", 0x01, 0x8A,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_139, "139 Reserved", 0x01, 0x8B,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_140, "140 Reserved", 0x01, 0x8C,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_141, "141 Reserved", 0x01, 0x8D,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_142, "142 Reserved", 0x01, 0x8E,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_143, "143 Reserved", 0x01, 0x8F,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_158, "158 Reserved", 0x01, 0x9E,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_159, "159 Reserved", 0x01, 0x9F,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_166, "166 Reserved", 0x01, 0xA6,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_167, "167 Reserved", 0x01, 0xA7,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_168, "168 Reserved", 0x01, 0xA8,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_169, "169 Reserved", 0x01, 0xA9,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_170, "170 Reserved", 0x01, 0xAA,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_171, "171 Reserved", 0x01, 0xAB,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_172, "172 Reserved", 0x01, 0xAC,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_173, "173 Reserved", 0x01, 0xAD,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_174, "174 Reserved", 0x01, 0xAE,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_175, "175 Reserved", 0x01, 0xAF,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_198, "198 Reserved", 0x01, 0xC6,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_199, "199 Reserved", 0x01, 0xC7,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_200, "200 Reserved", 0x01, 0xC8,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_201, "201 Reserved", 0x01, 0xC9,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_202, "202 Reserved", 0x01, 0xCA,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_203, "203 Reserved", 0x01, 0xCB,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_204, "204 Reserved", 0x01, 0xCC,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_205, "205 Reserved", 0x01, 0xCD,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_206, "206 Reserved", 0x01, 0xCE,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_207, "207 Reserved", 0x01, 0xCF,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_208, "208 Reserved", 0x01, 0xD0,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_209, "209 Reserved", 0x01, 0xD1,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_210, "210 Reserved", 0x01, 0xD2,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_211, "211 Reserved", 0x01, 0xD3,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_212, "212 Reserved", 0x01, 0xD4,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_213, "213 Reserved", 0x01, 0xD5,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_214, "214 Reserved", 0x01, 0xD6,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_215, "215 Reserved", 0x01, 0xD7,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_216, "216 Reserved", 0x01, 0xD8,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_217, "217 Reserved", 0x01, 0xD9,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_218, "218 Reserved", 0x01, 0xDA,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_219, "219 Reserved", 0x01, 0xDB,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_220, "220 Reserved", 0x01, 0xDC,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_221, "221 Reserved", 0x01, 0xDD,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_222, "222 Reserved", 0x01, 0xDE,true,false,false),
                        new daliCmd_t(dali_cmd_number.DALI_CMD_RESERVED_223, "223 Reserved", 0x01, 0xDF,true,false,false)
                    };

        //DataGridView
        private System.Windows.Forms.DataGridView dgv_update = new DataGridView();

        // discovery state
        private discovery_state discoveryState = discovery_state.DISCOVERY_IDLE;
        /// <summary>
        /// Group counter for the removal stage. It is reset to 0 when group 0 is removed and
        /// incremented before each discoveryRemoveFromGroup call, so values 1 to 15 remove groups
        /// and 16 starts randomising. discovery_init sets it to 15 to jump straight to 16.
        /// </summary>
        private byte discoveryGroupAddress = 0;
        /// <summary>
        /// The 24-bit search address as last pushed to the gear. discoverySearchAddr sends one
        /// differing byte per tick until it equals discoverySearchAddrNew.
        /// </summary>
        private uint discoverySearchAddrCurrent = 0;
        /// <summary>
        /// Next search address to test. It is 0xFFFFFF at the start of each device search, so the
        /// first COMPARE covers the whole range.
        /// </summary>
        private uint discoverySearchAddrNew = 0;
        /// <summary>
        /// Exclusive upper bound of the binary search, starting one past the largest 24-bit value;
        /// lowered to the current address on each answered COMPARE.
        /// </summary>
        private uint discoverySearchAddrUpper = 0;
        /// <summary>
        /// Lower bound of the binary search, raised to the current address each time COMPARE gets
        /// no answer.
        /// </summary>
        private uint discoverySearchAddrLower = 0;
        /// <summary>
        /// Shared scratch short address: it holds the decoded reply of QUERY SHORT ADDRESS during
        /// discovery and the grid row value while discovery_init scans.
        /// </summary>
        private byte dev_addr = 0;
        /// <summary>
        /// Chosen by startUpdate; discovery_init uses it to choose between a full re-address and a
        /// rescan that keeps existing short addresses.
        /// </summary>
        private bool bnewInit = false;

        /// <summary>
        /// Stores the collaborators and builds the HID link for the fixed product and vendor IDs.
        /// No device is opened until StartScan, Open or an I/O call reaches devIsNotReady.
        /// </summary>
        public PortDali(MyCmd iCmd, System.Resources.ResourceManager MfRs, Parts ipart, bool bdebug, bool bReqFindDrv)
        {
            // Creates both timers. timer1 ticks every 1000 ms once enabled, and timerDiscovery
            // gets its interval from startUpdate and from each discovery step.
            InitializeComponent();
            this.iCmd = iCmd;
            this.MfRs = MfRs;
            this.ipart = ipart;
            this.bdebug = bdebug;
            this.bReqFindDrv = bReqFindDrv;
            myProductID = 0x0802; // set up your own PID and VID here
            myVendorID = 0x04CC;
            // The same MyStr.daliIn and MyStr.daliOut keys are what getMsg later looks for in
            // iHid.msg.
            iHid = new MyHid(myProductID, myVendorID, MyStr.daliIn, MyStr.daliOut, bdebug);
        }

        /// <summary>
        /// Returns at most one pending message per call, HID messages first; the caller must poll
        /// again to receive the form's own debug queue.
        /// </summary>
        public string getMsg()
        {
            if (iHid.bmsg > 0)
            {
                string str = iHid.msg;
                // A HID message containing the in key is replaced whole by its localised resource
                // text with a timestamped prefix. The in key is tested before the out key, so a
                // message holding both is reported as in.
                if (str.Contains(MyStr.daliIn))
                {
                    str = MfRs.GetString(MyStr.daliIn);
                    str = ipart.pname + " " + MyUtil.gettime() + " " + portName + " : " + str + "\n";
                }
                else if (str.Contains(MyStr.daliOut))
                {
                    str = MfRs.GetString(MyStr.daliOut);
                    str = ipart.pname + " " + MyUtil.gettime() + " " + portName + " : " + str + "\n";
                }
                else if (bdebug)
                {
                    // Any other HID message is passed on raw, with the same prefix, and only in
                    // debug mode.
                    str = ipart.pname + " " + MyUtil.gettime() + " " + portName + " : " + str + "\n";
                }
                else
                {
                    // Outside debug mode the message is dropped. The method returns null but still
                    // clears the HID queue below, so the message is not offered again.
                    str = null;
                }
                // Clearing here delivers each HID message at most once, whether or not it was
                // shown.
                iHid.bmsg = 0;
                iHid.msg = "";
                return str;
            }
            else if (bmsg > 0)
            {
                // The form's own debug text is handed over as one block, possibly many lines, and
                // the queue is reset.
                string str = msg;
                msg = "";
                bmsg = 0;
                return str;
            }
            // Nothing pending in either queue.
            return null;
        }

        /// <summary>
        /// Binds this instance to port n, asks the HID to scan for the named device and makes one
        /// open attempt. The return value is that attempt's result, while timer1 keeps retrying
        /// every second afterwards.
        /// </summary>
        public bool StartScan(int n, string hidname)
        {
            if (iHid != null)
            {
                iHid.StartScan(hidname);
            }
            // Gives log lines a port name such as the key followed by the number, e.g. n = 2
            // appends "2".
            portName = MyStr.daliPortKey + n.ToString();
            portNo = n;
            // The result is ignored here; the call updates bfinddev, which is returned below.
            devIsNotReady();
            timer1.Enabled = true;
            return bfinddev;
        }

        /// <summary>
        /// Copies device presence into bfinddrv only when probing is off; with bReqFindDrv set,
        /// devIsNotReady never touches bfinddrv.
        /// </summary>
        private void setdrv(bool bfinddev)
        {
            if (!bReqFindDrv)
            {
                bfinddrv = bfinddev;
            }
        }

        /// <summary>
        /// Like StartScan, but takes the port name directly, leaves portNo unchanged and starts no
        /// HID scan.
        /// </summary>
        public void Open(string name)
        {
            portName = name;
            devIsNotReady();
            timer1.Enabled = true;
        }

        /// <summary>
        /// Stops polling and forgets the detection flags. The HID stays open, so a later Open or
        /// StartScan can resume.
        /// </summary>
        public void ClosePort()
        {
            timer1.Enabled = false;
            bfinddev = false;
            bfinddrv = false;
            bFormfind = false;
        }

        /// <summary>
        /// Full shutdown: stops polling, closes the HID and stops the watchdog thread if one was
        /// started.
        /// </summary>
        public void CloseObj()
        {
            ClosePort();
            brun = false;
            if (iHid != null)
            {
                iHid.CloseHid();
                iHid.Close();
            }
            if (childThread != null)
            {
                brun = false;
                // Gives the watchdog loop, which sleeps 100 ms per pass, time to see brun false
                // and leave.
                System.Threading.Thread.Sleep(200);
                // bexit is set only in the watchdog's finally block, so Abort is reached only
                // after that block has run.
                if (bexit)
                {
                    childThread.Abort();
                }
                // Dropping the reference lets a later setwdg(true) create a fresh thread.
                childThread = null;
            }
        }

        /// <summary>
        /// Sends buf[offset] to buf[offset+len-1] one byte per DALI frame and returns how many
        /// bytes were sent, or 0 if the HID cannot be opened. Each byte costs at least 10 ms, so 20
        /// bytes take 200 ms or more.
        /// </summary>
        public int Write(byte[] buf, int offset, int len)
        {
            if (devIsNotReady())
            {
                return 0;
            }
            int i;
            for (i = 0; i < len; i++)
            {
                // WriteByte fails only when the device drops out, which stops the loop early and
                // returns the count sent so far.
                if (!WriteByte(buf[i + offset]))
                {
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// Reads a framed reply one byte per DALI request. A frame whose buf[0] is 0x3A carries a
        /// length in byte 3 and is that plus 7 bytes long, so 5 means 12 bytes in all; ilen only
        /// caps the read until that byte arrives. On a short read it waits 100 ms, asks the adapter
        /// via Reset how many bytes remain, and retries with that length, three attempts at most.
        /// It returns the count read in the last attempt.
        /// </summary>
        public int Read(byte[] buf, int offset, int ilen)
        {
            int i = 0;
            // Counted down once per failed attempt; the loop ends when it reaches zero.
            int retry = 3;
            int len = ilen;
            if (devIsNotReady())
            {
                return 0;
            }
            byte rbyte;
            System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            setText(portName + " : Read " + len.ToString() + "B start...");
            do
            {
                for (i = 0; i < len; i++)
                {
                    if (!ReadByte(out rbyte, true))
                    {
                        break;
                    }
                    buf[i + offset] = rbyte;
                    // The length header is examined right after the fourth byte is stored.
                    if (i == 3)
                    {
                        if (buf[0] == 0x3A)
                        {
                            // Replaces the caller's length for the rest of this attempt; the
                            // smallest possible result is 7.
                            len = buf[i + offset] + 7;
                        }
                        else
                        {
                            // A frame not starting with 0x3A ends the attempt with i = 3 while len
                            // is at least 4, so it is handled as a short read.
                            break;
                        }
                    }
                }
                // Success when all len bytes arrived. A device that has dropped out also ends the
                // loop, so no reset is sent.
                if (devIsNotReady() || i == len)
                {
                    sw.Stop();
                    setText(portName + " : Read " + len.ToString() + "B Time = " + sw.ElapsedMilliseconds.ToString() + "ms");
                    break;
                }
                System.Threading.Thread.Sleep(100);
                // If Reset gets no status 2 reply, there is no usable length, so the read gives up
                // with what it has.
                if (!Reset(out rbyte))
                {
                    break;
                }
                setText(portName + " : Read(" + i.ToString() + ") fail...len=" + rbyte.ToString());
                // A zero length from the adapter means nothing is left to read.
                if (rbyte == 0)
                {
                    break;
                }
                // The retry restarts at index 0 and overwrites the bytes read before.
                len = rbyte;
                retry--;
            } while (retry != 0);
            return i;
        }

        /// <summary>
        /// Runs a batch of raw DALI frames described in buf. Byte offset+2 holds the count, and
        /// each entry is three bytes from offset+4 (address, code, response flag), so with count 2
        /// the entries sit at offset+4..6 and offset+7..9. Each reply goes into bufrd[i], 0xFF when
        /// none arrived. Returns the number of frames sent, or 0 if the HID cannot be opened.
        /// </summary>
        public int cmd(byte[] buf, int offset, int len, byte[] bufrd)
        {
            int i, count;
            byte addr, code, ack;
            bool bresponseExpected;
            if (devIsNotReady())
            {
                return 0;
            }
            count = buf[offset + 2];
            for (i = 0; i < count; i++)
            {
                addr = buf[offset + i * 3 + 4];
                code = buf[offset + i * 3 + 5];
                // Any non-zero flag byte means a reply is awaited.
                bresponseExpected = buf[offset + i * 3 + 6] != 0;
                cmd(addr, code, bresponseExpected, out ack);
                bufrd[i] = ack;
                // Spaces frames by 50 ms on top of the 10 ms inside the single-frame cmd, so a
                // batch of 4 takes at least 240 ms.
                System.Threading.Thread.Sleep(50);
            }
            return i;
        }

        /// <summary>
        /// Queues a timestamped debug line for getMsg; nothing is kept when bdebug is false.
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
        /// Tunnels one payload byte in the command position, with BRIVOVIK_TX_DTR as the address.
        /// The reply is ignored, so the result is true whenever the device is ready.
        /// </summary>
        private bool WriteByte(byte wbyte)
        {
            if (devIsNotReady())
            {
                return false;
            }
            byte response, responseStatus;
            WriteToDali(BRIVOVIK_TX_DTR, wbyte, false, true, out response, out responseStatus);
            // The same 10 ms gap follows every frame in the single-frame helpers.
            System.Threading.Thread.Sleep(10);
            return true;
        }

        /// <summary>
        /// Asks the adapter for the next payload byte. Only status 2 counts as data, unlike
        /// WriteToDali's own result, which also accepts 3.
        /// </summary>
        private bool ReadByte(out byte rbyte, bool bresponseExpected)
        {
            bool ok = false;
            if (devIsNotReady())
            {
                rbyte = 0;
                return ok;
            }
            byte response, responseStatus;
            WriteToDali(BRIVOVIK_TAB_ADDR, BRIVOVIK_RX_DTR, bresponseExpected, true, out response, out responseStatus);
            rbyte = response;
            // Any other status leaves ok false, though rbyte still holds the raw reply byte.
            if (responseStatus == 2)
            {
                ok = true;
            }
            System.Threading.Thread.Sleep(10);
            return ok;
        }

        /// <summary>
        /// Sends one raw frame. Without an expected reply it succeeds once sent. With one, only
        /// status 2 counts, and ack keeps 0xFF otherwise.
        /// </summary>
        private bool cmd(byte addr, byte code, bool bresponseExpected, out byte ack)
        {
            bool ok = false;
            // 0xFF is what the public cmd stores in bufrd for a frame that got no usable reply.
            ack = 0xFF;
            if (devIsNotReady())
            {
                return ok;
            }
            byte response, responseStatus;
            WriteToDali(addr, code, bresponseExpected, true, out response, out responseStatus);
            if (bresponseExpected)
            {
                if (responseStatus == 2)
                {
                    ack = response;
                    ok = true;
                }
            }
            else
            {
                ok = true;
            }
            System.Threading.Thread.Sleep(10);
            return ok;
        }

        /// <summary>
        /// Requests the adapter's reset. On status 2 the reply byte is returned, which Read uses as
        /// its next length; otherwise rbyte is 0.
        /// </summary>
        private bool Reset(out byte rbyte)
        {
            bool ok = false;
            if (devIsNotReady())
            {
                rbyte = 0;
                return ok;
            }
            byte response, responseStatus;
            WriteToDali(BRIVOVIK_TAB_ADDR, BRIVOVIK_RESET_DTR, true, true, out response, out responseStatus);
            if (responseStatus == 2)
            {
                rbyte = response;
                ok = true;
            }
            else
            {
                rbyte = 0;
            }
            System.Threading.Thread.Sleep(10);
            return ok;
        }

        /// <summary>
        /// Returns true when the device is not usable. The device counts as ready only if the HID
        /// is found and bfinddev was already set; otherwise it tries OpenTheHid. Either way
        /// bfinddev, and through setdrv possibly bfinddrv, are overwritten, so every I/O method
        /// that calls this also refreshes the detection state.
        /// </summary>
        private bool devIsNotReady()
        {
            bool ready = false;
            if (iHid != null)
            {
                ready = iHid.bfindHid && bfinddev;
                if (!ready)
                {
                    // A successful open makes this call report ready even if the previous one did
                    // not.
                    ready = iHid.OpenTheHid();
                }
            }
            // A false result here is what ClosePort's cleared flags turn back into true on the
            // next successful open.
            bfinddev = ready;
            setdrv(bfinddev);
            return !ready;
        }

        /// <summary>
        /// Runs every 1000 ms while enabled. Once a driver is known it only re-checks the device;
        /// before that, if probing is required, it sends the 0xA2 probe and sets bfinddrv on
        /// success.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (bfinddrv)
            {
                devIsNotReady();
            }
            else if (bReqFindDrv)
            {
                if (Check_Dali())
                {
                    bfinddrv = true;
                }
            }
        }

        /// <summary>
        /// Any exception thrown during the probe counts as failure, so timer1 simply tries again on
        /// its next tick.
        /// </summary>
        private bool Check_Dali()
        {
            bool ok = false;
            try
            {
                int len;
                byte[] rxbuf = new byte[256];
                ok = check_dali_ack(rxbuf, out len);
            }
            catch (Exception ex)
            {
                // The exception text goes only to the debug output.
                System.Diagnostics.Debug.Write(ex.Message + "\n");
            }
            return ok;
        }

        /// <summary>
        /// Probe: asks iCmd to build command 0xA2 for this port, sends it, waits 100 ms and reads
        /// the reply. The reply counts only if more than 7 bytes came back and it starts with 0x3A,
        /// 0xA3, 1. iCmd then parses it and cmpCmd checks it against 0xA2. On success this port's
        /// DALI level limits are set to 254 and 1.
        /// </summary>
        private bool check_dali_ack(byte[] rxbuf, out int len)
        {
            bool ok = false;
            if (devIsNotReady())
            {
                len = 0;
                return ok;
            }
            byte[] param = new byte[8];
            byte[] txbuf = new byte[32];
            // Hands this instance to iCmd before the frame is built.
            iCmd.set_madc(this);
            byte txOffset, txLen;
            iCmd.set_cmd(0xA2, 1, 0, param, txbuf, out txOffset, out txLen, portNo);
            Write(txbuf, txOffset, txLen);
            // Gives the adapter time to prepare its reply before the first byte is requested.
            System.Threading.Thread.Sleep(100);
            // 48 is only the initial cap; Read switches to the length given in the frame header.
            len = Read(rxbuf, 0, 48);
            if (len > 7)
            {
                // Anything shorter, or with a different header, leaves ok false without calling
                // iCmd.
                if (rxbuf[0] == 0x3A && rxbuf[1] == 0xA3 && rxbuf[2] == 1)
                {
                    int ret = iCmd.command(rxbuf, 0, portNo);
                    ok = iCmd.cmpCmd(ret, 0xA2, 1);
                    if (ok)
                    {
                        // Maximum 254 and minimum 1 are stored only after a confirmed reply.
                        iCmd.set_dali_max(254, portNo);
                        iCmd.set_dali_min(1, portNo);
                    }
                }
            }
            return ok;
        }

        /// <summary>
        /// Sends one DALI frame as a HID report: byte 0 is 0, byte 1 the address, and byte 2 the
        /// command or data. The reply's status is byte 1 and its data byte 2, and statuses 2 and 3
        /// count as a reply being available. Callers that need data check for status 2 themselves.
        /// </summary>
        private bool WriteToDali(byte daliAddress, byte daliCommand, bool responseExpected, bool waitAfterSend, out byte response, out byte responseStatus)
        {
            byte[] txBuf = new byte[iHid.txLen];
            byte[] rxBuf = new byte[iHid.rxLen];
            txBuf[0] = 0;
            txBuf[1] = daliAddress;
            txBuf[2] = daliCommand;
            // Only reports of five or more bytes carry these two fixed bytes, the same test that
            // hasAdj uses.
            if (iHid.txLen >= 5)
            {
                txBuf[3] = 0x2A;
                txBuf[4] = 0xD2;
            }
            bool responseAvailable = false;
            iHid.write(txBuf, responseExpected, waitAfterSend, rxBuf);
            // Read from the reply buffer whatever the status; callers decide whether the data byte
            // is valid.
            responseStatus = rxBuf[1];
            response = rxBuf[2];
            // The two extra reply bytes are kept for adjustDali; with a shorter reply, drxh and
            // drxl keep their previous values.
            if (iHid.rxLen >= 5)
            {
                drxh = (sbyte)rxBuf[3];
                drxl = (sbyte)rxBuf[4];
            }
            // Every other status, including 0 and 1, means no reply.
            switch (responseStatus)
            {
                case 2:
                case 3:
                    responseAvailable = true;
                    break;
                default: break;
            }
            return responseAvailable;
        }

        /// <summary>
        /// Asks the adapter for its measured offsets and turns them into corrections: dtxh = 4 -
        /// drxh and dtxl = -7 - drxl, cast back to sbyte. For example, drxh = 1 and drxl = -2 give
        /// dtxh = 3 and dtxl = -5. The ref values change only on success. It fails without sending
        /// if the device is not ready or the report is too short to carry the offsets.
        /// </summary>
        public bool adjustDali(ref sbyte dtxh, ref sbyte dtxl)
        {
            bool ok = false;
            if (devIsNotReady())
            {
                return ok;
            }
            if (!hasAdj())
            {
                return ok;
            }
            byte response, responseStatus;
            // ok is true for status 2 or 3, and this call has just refreshed drxh and drxl because
            // hasAdj guaranteed a long report.
            ok = WriteToDali(BRIVOVIK_TAB_ADDR, BRIVOVIK_DALI_ADJ, true, true, out response, out responseStatus);
            System.Threading.Thread.Sleep(10);
            if (ok)
            {
                // The sbyte cast wraps, so drxh = -125 gives 129, which becomes -127.
                dtxh = (sbyte)(4 - drxh);
                dtxl = (sbyte)(-7 - drxl);
            }
            return ok;
        }

        /// <summary>
        /// Only the five-byte report format has room for the offset bytes.
        /// </summary>
        private bool hasAdj()
        {
            return iHid.txLen >= 5;
        }

        /// <summary>
        /// Arms or disarms the watchdog. Arming reloads 10 ticks and starts the thread the first
        /// time only; disarming just stops the countdown without reloading it.
        /// </summary>
        private void setwdg(bool bstart)
        {
            bwdgStart = bstart;
            if (bstart)
            {
                // Re-arming before the count runs out pushes the deadline back to a full second.
                wdgcnt = 10;
                if (childThread == null)
                {
                    childThread = new System.Threading.Thread(new System.Threading.ThreadStart(CheckWdg));
                    childThread.Start();
                }
            }
        }

        /// <summary>
        /// Watchdog loop, polling every 100 ms until brun is cleared. While armed it counts down
        /// and clears bfinddrv when the count reaches exactly zero. After that the count goes
        /// negative and nothing more happens until setwdg reloads it.
        /// </summary>
        public void CheckWdg()
        {
            try
            {
                while (brun)
                {
                    if (bwdgStart)
                    {
                        wdgcnt--;
                        // Only the step from 1 to 0 clears the flag; once the count is negative,
                        // later ticks leave bfinddrv alone.
                        if (wdgcnt == 0)
                        {
                            bfinddrv = false;
                        }
                    }
                    System.Threading.Thread.Sleep(100);
                }
            }
            catch (System.Threading.ThreadAbortException ex)
            {
                // An aborted thread ends here, with the message only in debug output.
                System.Diagnostics.Debug.Write(ex.Message);
            }
            finally
            {
                // Runs on every exit path and tells CloseObj that the loop has ended.
                bexit = true;
            }
        }

        /// <summary>
        /// Meant to be called once per polling period while a command is awaited. After
        /// initCmdTimeout(cmd, 3), the first two calls return false and the third reports failure
        /// through iCmd.showCmdResult, clears send_cmd and returns true. With nothing pending the
        /// counters are reset. If read_time_out is 0, the count never advances and no timeout is
        /// reported.
        /// </summary>
        public bool checkCmdTimeout()
        {
            bool timeout = false;
            // With nothing pending, counters are zeroed so the next initCmdTimeout starts clean.
            if (send_cmd == 0)
            {
                read_time_out = 0;
                read_time_count = 0;
            }
            else if (read_time_out > read_time_count)
            {
                read_time_count++;
                // Exactly read_time_out calls are needed because the count is checked right after
                // each increment.
                if (read_time_out == read_time_count)
                {
                    iCmd.showCmdResult(send_cmd, false, portNo);
                    send_cmd = 0;
                    read_time_count = 0;
                    timeout = true;
                }
            }
            return timeout;
        }

        /// <summary>
        /// Starts waiting for cmd, where retry is the number of checkCmdTimeout calls before
        /// failure. A second call replaces any command still pending.
        /// </summary>
        public void initCmdTimeout(int cmd, int retry)
        {
            send_cmd = cmd;
            read_time_count = 0;
            read_time_out = retry;
        }

        /// <summary>
        /// Queries the adapter's status with a single frame and returns true only for status 2.
        /// Unlike the other single-frame helpers, it adds no 10 ms pause.
        /// </summary>
        public bool hasDriver()
        {
            bool ok = false;
            if (devIsNotReady())
            {
                return ok;
            }
            byte response, responseStatus;
            WriteToDali(BRIVOVIK_TAB_ADDR, QUERY_STATUS, true, true, out response, out responseStatus);
            if (responseStatus == 2)
            {
                ok = true;
            }
            return ok;
        }

        /// <summary>
        /// Starts a discovery run. bnewInit true wipes the device list and re-addresses all gear;
        /// false rescans the 64 short addresses and only addresses gear that has none. The state
        /// machine begins 15 ms later.
        /// </summary>
        public void startUpdate(bool bnewInit)
        {
            this.bnewInit = bnewInit;
            // search for device
            if (!myDeviceDetected)
            {
                // The HID is searched for only until it has been found once; later runs reuse that
                // result.
                myDeviceDetected = iHid.FindTheHid();
            }
            // start discovery
            discoveryState = discovery_state.DISCOVERY_START;
            // The timer is the only driver of discovery; each tick performs one step and picks the
            // next interval.
            timerDiscovery.Interval = 15;
            timerDiscovery.Enabled = true;
        }

        /// <summary>
        /// Looks the command number up in daliCmd by linear search and returns its address, code
        /// and reply flag; the first matching row wins. An unknown number returns false with the
        /// outputs left at zero and false.
        /// </summary>
        private bool findDaliCmdDetails(dali_cmd_number cmd_nr, out byte addr, out byte code,out bool responseExpected)
        {
            int idx;
            addr = 0;
            code = 0;
            responseExpected = false;
            
            for (idx = 0; idx < daliCmd.Length;idx ++)
            {
                if (cmd_nr == daliCmd[idx].daliCommandNumber)
                {
                    addr = daliCmd[idx].daliCommandAddr;
                    code = daliCmd[idx].daliCommandCode;
                    responseExpected = daliCmd[idx].daliExpectedResponse;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the lowest free short address, assuming the grid is sorted ascending by column 0:
        /// it returns the first index whose row holds a larger address. Rows 0, 1, 3 give 2; rows
        /// 0, 1, 2 give 3, the row count.
        /// </summary>
        private byte getNewDaliAddress()
        {
            byte addr = 0;
            while (addr < dgv_update.RowCount)
            {
                // In a sorted list of distinct addresses, row n holds at least n, so the first row
                // holding more than its index marks a gap.
                if (addr < int.Parse(dgv_update.Rows[addr].Cells[0].Value.ToString()))
                {
                    break;
                }
                addr++;
            }
            return addr;
        }

        /// <summary>
        /// Empties the device grid row by row from the front.
        /// </summary>
        private void clearDaliDeviceList()
        {
            while (dgv_update.RowCount > 0)
            {
                dgv_update.Rows.RemoveAt(0);
            }
        }
        /// <summary>
        /// Writes randomAddr in upper-case hex (0x12AB becomes "12AB") into column 1 of the first
        /// row whose short address matches; no match leaves the grid unchanged.
        /// </summary>
        private void setDaliDeviceListRandomAddr(uint shortAddress,uint randomAddr)
        {
            for (int i = 0;i < dgv_update.RowCount;i ++)
            {
                if (shortAddress == int.Parse(dgv_update.Rows[i].Cells[0].Value.ToString()))
                {
                    dgv_update.Rows[i].Cells[1].Value = randomAddr.ToString("X");
                    break;
                }
            }
        }

        /// <summary>
        /// Inserts shortAddress into the sorted grid with "?" in the other three columns. It
        /// appends an empty row, finds the first existing row with a larger address, shifts that
        /// row and all after it down one by copying four cells, and writes the new values into the
        /// freed row. Rows 1, 4 plus 3 become 1, 3, 4. An address equal to an existing one goes
        /// after it, so it then appears twice.
        /// </summary>
        private void createNewPlaceInDeviceList(uint shortAddress)
        {
            int i;
            dgv_update.Rows.Add();
            i = 0;
            if (dgv_update.RowCount > 1)
            {
                // The new empty last row is excluded from the search because it has no value yet.
                while(i < (dgv_update.RowCount - 1))
                {
                    if (shortAddress < int.Parse(dgv_update.Rows[i].Cells[0].Value.ToString()))
                    {
                        break;
                    }
                    i++;
                }
                // Copies from the bottom up, so no row is overwritten before it has been moved.
                for (int j = dgv_update.RowCount - 1; j > i; j--)
                {
                    dgv_update.Rows[j].Cells[0].Value = dgv_update.Rows[j - 1].Cells[0].Value;
                    dgv_update.Rows[j].Cells[1].Value = dgv_update.Rows[j - 1].Cells[1].Value;
                    dgv_update.Rows[j].Cells[2].Value = dgv_update.Rows[j - 1].Cells[2].Value;
                    dgv_update.Rows[j].Cells[3].Value = dgv_update.Rows[j - 1].Cells[3].Value;
                }
            }
            // With an empty grid, or an address larger than all others, i ends at the new last row
            // and nothing is shifted.
            dgv_update.Rows[i].Cells[0].Value = shortAddress.ToString();
            dgv_update.Rows[i].Cells[1].Value = "?";
            dgv_update.Rows[i].Cells[2].Value = "?";
            dgv_update.Rows[i].Cells[3].Value = "?";

        }

        //DaliDiscovery测试
        private void timerDiscovery_Tick(object sender, EventArgs e)
        {
            // Discovery state machine, one step per tick. The timer is disabled on entry and
            // re-armed at the end unless the state is idle, so a step cannot overlap the next.
            // Each step sets the interval for the following one, 30 or 60 ms after sending and 15
            // ms after steps that only recompute.
            timerDiscovery.Enabled = false;
            // Until the HID has been found nothing is sent, and the timer keeps polling while a
            // run is pending.
            if (!myDeviceDetected)
            {
                if (discoveryState != discovery_state.DISCOVERY_IDLE)
                {
                    timerDiscovery.Enabled = true;
                }
                return;
            }
            
            byte dali_adr, dali_cmd;
            bool responseExpected;

            byte response_data;
            byte responseStatus;

            switch (discoveryState)
            {
                // Step 1: TERMINATE, using table address 0xA1 with data 0x00, ends any special
                // mode left on the bus before INITIALISE.
                case discovery_state.DISCOVERY_START:
                    // terminate
                    findDaliCmdDetails(dali_cmd_number.DALI_CMD_TERMINATE, out dali_adr, out dali_cmd,out responseExpected);
                    WriteToDali(dali_adr, dali_cmd, responseExpected, false, out response_data, out responseStatus);
                    discoveryState = discovery_state.DISCOVERY_TERMINATE;
                    timerDiscovery.Interval = 30;
                    break;
                // Step 2: INITIALISE with the table's data 0x00, followed by 60 ms before
                // discovery_init runs.
                case discovery_state.DISCOVERY_TERMINATE:
                    // initialise
                    findDaliCmdDetails(dali_cmd_number.DALI_CMD_INITIALISE,out dali_adr,out dali_cmd,out responseExpected);
                    WriteToDali(dali_adr, dali_cmd, responseExpected,false,out response_data,out responseStatus);
                    discoveryState = discovery_state.DISCOVERY_INITIALISE;
                    timerDiscovery.Interval = 60;
                    break;
                // Step 3: discovery_init sends its own frames and returns the next state, having
                // set the interval.
                case discovery_state.DISCOVERY_INITIALISE:
                    discoveryState = discovery_init(bnewInit);
                    break;
                // New-init path: the gear store the 0xFF that discovery_init loaded into their DTR
                // as their short address.
                case discovery_state.DISCOVERY_RESET_DTR:
                    // store the DTR as a short address with no device
                    findDaliCmdDetails(dali_cmd_number.DALI_CMD_STORE_DTR_AS_SHORT_ADDRESS, out dali_adr, out dali_cmd, out responseExpected);
                    // Table address 0x01 ORed with 0xFE gives 0xFF, the DALI broadcast address.
                    WriteToDali((byte)(dali_adr | 0xFE), dali_cmd, responseExpected, false, out response_data, out responseStatus);
                    discoveryState = discovery_state.DISCOVERY_STORE_DTR_AS_SHORT_ADDRESS;
                    timerDiscovery.Interval = 60;
                    break;
                // All gear leave group 0 here; groups 1 to 15 follow one per tick in
                // discoveryRemoveFromGroup.
                case discovery_state.DISCOVERY_STORE_DTR_AS_SHORT_ADDRESS:
                    // set pointer to start removing devices from groups
                    discoveryGroupAddress = 0;
                    findDaliCmdDetails(dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_0, out dali_adr, out dali_cmd, out responseExpected);
                    WriteToDali((byte)(dali_adr | 0xFE), dali_cmd, responseExpected, false, out response_data, out responseStatus);
                    discoveryState = discovery_state.DISCOVERY_REMOVE_FROM_GROUP;
                    timerDiscovery.Interval = 60;
                    break;
                // Incremented before the call, so after group 0 the values run 1 to 16, and 16
                // starts randomising and the binary search.
                case discovery_state.DISCOVERY_REMOVE_FROM_GROUP:
                    discoveryGroupAddress ++ ;
                    discoveryRemoveFromGroup(discoveryGroupAddress);
                    break;
                // One search step per tick until a device is isolated or none is left.
                case discovery_state.DISCOVERY_SEARCH_ADDR:
                    discoverySearchAddr();
                    break;
                // Confirms that PROGRAM SHORT ADDRESS took effect by asking the isolated device
                // for its short address.
                case discovery_state.DISCOVERY_PROGRAM_SHORT_ADDRESS:
                    findDaliCmdDetails(dali_cmd_number.DALI_CMD_QUERY_SHORT_ADDRESS, out dali_adr, out dali_cmd,out responseExpected);
                    responseExpected = WriteToDali(dali_adr, dali_cmd,responseExpected,false,out response_data,out responseStatus);
                    if (responseExpected)
                    {
                        // The reply has the form addr << 1 | 1, so a device given address 2
                        // answers 0x05, and 0x05 >> 1 = 2.
                        dev_addr = (byte)(response_data >> 1);
                        createNewPlaceInDeviceList(dev_addr);
                        // The random address at which the device was found is recorded next to its
                        // short address.
                        setDaliDeviceListRandomAddr(dev_addr, discoverySearchAddrCurrent);
                        //send the DALI_CMD_WITHDRAW command
                        findDaliCmdDetails(dali_cmd_number.DALI_CMD_WITHDRAW, out dali_adr, out dali_cmd, out responseExpected);
                        // WITHDRAW takes this device out of later COMPARE rounds, so the next
                        // search finds a different one.
                        WriteToDali(dali_adr, dali_cmd, responseExpected, false, out response_data, out responseStatus);
                        // next step: get additional infos
                        discoveryState = discovery_state.DISCOVERY_GET_INFO;
                    }
                    else
                    {
                        // no device answered
                        // terminate and finish discovery range
                        findDaliCmdDetails(dali_cmd_number.DALI_CMD_TERMINATE, out dali_adr, out dali_cmd, out responseExpected);
                        // The search matched but no device confirms an address, so the run ends.
                        WriteToDali(dali_adr, dali_cmd, responseExpected, false, out response_data, out responseStatus);
                        discoveryState = discovery_state.DISCOVERY_STOP;
                    }
                    timerDiscovery.Interval = 30;
                    break;
                // Resets the search bounds as discoveryRemoveFromGroup does but sends no
                // RANDOMISE, so the remaining devices keep their random addresses.
                case discovery_state.DISCOVERY_GET_INFO:
                    // prepare searching for the next device
                    discoverySearchAddrCurrent = 0;
                    discoverySearchAddrNew = 0xFFFFFF;
                    discoverySearchAddrUpper = 0xFFFFFF + 1;
                    discoverySearchAddrLower = 0;
                    discoveryState = discovery_state.DISCOVERY_SEARCH_ADDR;
                    timerDiscovery.Interval = 15;
                    break;
                // A final TERMINATE, then the UPDATE_TX_* states; the interval stays as the
                // previous step left it.
                case discovery_state.DISCOVERY_STOP:
                    findDaliCmdDetails(dali_cmd_number.DALI_CMD_TERMINATE, out dali_adr, out dali_cmd, out responseExpected);
                    WriteToDali(dali_adr, dali_cmd, responseExpected, false, out response_data, out responseStatus);
                    discoveryState = discovery_state.UPDATE_TX_SWI;
                    break;
                // Moves on without sending anything.
                case discovery_state.UPDATE_TX_SWI:
                    discoveryState = discovery_state.UPDATE_TX_RSWI;
                    break;
                // Keeps the state, so the timer is re-armed at the same interval on every tick
                // while discoveryState stays here.
                case discovery_state.UPDATE_TX_RSWI:
                    break;
                case discovery_state.UPDATE_TX_SWD:
                    break;
                // In this switch, only this case sets the idle state, after which the timer stays
                // off.
                case discovery_state.UPDATE_TX_STOP:
                    discoveryState = discovery_state.DISCOVERY_IDLE;
                    break;
                default: break;
            }

            // Every non-idle state, including the error-free end states above, keeps the timer
            // running.
            if (discoveryState != discovery_state.DISCOVERY_IDLE)
            {
                timerDiscovery.Enabled = true;
            }

        }

        //=========================function================================
        private discovery_state discovery_init(bool bNewInit)
        {
            // Third discovery step. With bNewInit it clears the grid and loads 0xFF into the DTR,
            // so the next states erase every short address and group. Otherwise it reconciles the
            // grid with the bus by querying short addresses 0 to 63, then terminates, sends
            // INITIALISE 0xFF and skips group removal, going straight to randomising. It returns
            // the next state and sets the timer interval.
            byte dali_adr, dali_cmd;
            bool responseExpected;

            byte response_data;
            byte responseStatus;

            discovery_state ret_state;
            if (bNewInit)
            {
                // The full re-address rebuilds the list from scratch as devices are found.
                clearDaliDeviceList();
                // store 0xFF in the DTR
                findDaliCmdDetails(dali_cmd_number.DALI_CMD_DATA_TRANSFER_REGISTER_DTR, out dali_adr, out dali_cmd, out responseExpected);
                // BRIVOVIK_TAB_ADDR (255) is sent here as the data byte, not as an address, so the
                // DTR is loaded with 0xFF.
                WriteToDali(dali_adr, BRIVOVIK_TAB_ADDR, responseExpected,false,out response_data,out responseStatus);

                // reset the DTR for all found devices
                ret_state = discovery_state.DISCOVERY_RESET_DTR;
                timerDiscovery.Interval = 30;
            }
            else
            {
                // Cursor into the sorted grid, kept in step with device_id: it points at the row
                // expected to hold the next answering address.
                byte existedDeviceAddrIndex = 0;
                // Example: with grid 2, 5, where devices 2 and 3 answer and 5 is silent, id 2
                // matches row 0, id 3 is inserted before 5, and id 5 is removed, leaving 2, 3.
                for (uint device_id = 0; device_id < 64; device_id++)
                {
                    bool existedDevice = false;
                    if (existedDeviceAddrIndex < dgv_update.RowCount)
                    {
                        dev_addr = byte.Parse(dgv_update.Rows[existedDeviceAddrIndex].Cells[0].Value.ToString());
                        if (device_id == dev_addr)
                        {
                            existedDevice = true;
                        }
                    }
                    // QUERY CONTROL GEAR from the table, with the short address added to the
                    // address byte below.
                    findDaliCmdDetails(dali_cmd_number.DALI_CMD_QUERY_CONTROL_GEAR, out dali_adr, out dali_cmd, out responseExpected);
                    // Table address 0x01 with the short address shifted in, so device 5 is queried
                    // at 0x0B.
                    dali_adr |= (byte)(device_id << 1);
                    // Status 2 or 3 counts as a device present at this address.
                    responseExpected = WriteToDali(dali_adr, dali_cmd, responseExpected, false, out response_data, out responseStatus);
                    if (responseExpected) // there is a device at this address
                    {
                        if (!existedDevice)
                        {
                            // An answering address missing from the grid is inserted in order, and
                            // the cursor then moves past it.
                            createNewPlaceInDeviceList(device_id);
                        }
                        existedDeviceAddrIndex++;
                    }
                    else // there is no device
                    {
                        if (existedDevice)
                        {
                            // A listed address that no longer answers is removed; the cursor stays
                            // put because the next row moves into its place.
                            dgv_update.Rows.RemoveAt(existedDeviceAddrIndex);
                        }
                    }
                    
                }

                // terminate (stop 'wave')
                findDaliCmdDetails(dali_cmd_number.DALI_CMD_TERMINATE, out dali_adr, out dali_cmd, out responseExpected);
                // TERMINATE ends the special mode that the earlier INITIALISE opened, before a new
                // INITIALISE is sent.
                WriteToDali(dali_adr, dali_cmd, responseExpected, true, out response_data, out responseStatus);


               // send initialise with the 255 wildcard value
                findDaliCmdDetails(dali_cmd_number.DALI_CMD_INITIALISE, out dali_adr, out dali_cmd, out responseExpected);
                // INITIALISE with data 0xFF instead of the earlier 0x00; in DALI this enables only
                // gear without a short address, so devices already addressed stay out of the
                // search.
                WriteToDali(dali_adr, BRIVOVIK_TAB_ADDR, responseExpected, false, out response_data, out responseStatus);
                // Set to 15 so the next tick's increment reaches 16: group memberships are kept
                // and RANDOMISE follows at once.
                discoveryGroupAddress = 15;
                ret_state = discovery_state.DISCOVERY_REMOVE_FROM_GROUP;
                timerDiscovery.Interval = 60;
            }
            return ret_state;
        }

        /// <summary>
        /// One binary-search step per tick over the 24-bit random address space. It first brings
        /// the gear's search address up to discoverySearchAddrNew one byte per call, low then
        /// middle then high, sending only bytes that differ; when all three match it sends COMPARE
        /// and narrows the range. An answered COMPARE lowers the upper bound to the current
        /// address, and an unanswered one raises the lower bound. When the upper bound is one above
        /// the lower after an answer, a short address is programmed.
        /// </summary>
        private void discoverySearchAddr()
        {
            byte dali_adr, dali_cmd;
            bool responseExpected;
            bool bResponseAvailable;
            byte response_data;
            byte responseStatus;

            // search the 'discoverySearchAddrCurrent' stepwise 'down to' the 'discoverySearchAddrNew'
            if ((byte)(discoverySearchAddrCurrent & 0xFF) != (byte)(discoverySearchAddrNew & 0xFF))
            {
                // Only the low byte changes here; the others keep what the gear already holds.
                // From 0x000000 towards 0xFFFFFF, the current value goes 0x0000FF, 0x00FFFF, then
                // 0xFFFFFF over three ticks, and COMPARE follows on the fourth.
                discoverySearchAddrCurrent &= 0xFFFF00;
                discoverySearchAddrCurrent |= (discoverySearchAddrNew & 0x0000FF);
                findDaliCmdDetails(dali_cmd_number.DALI_CMD_SEARCH_ADDR_L, out dali_adr, out dali_cmd, out responseExpected);
                WriteToDali(dali_adr
                                            , (byte)(discoverySearchAddrCurrent & 0xFF)
                                            , responseExpected
                                            , false
                                            , out response_data
                                            , out responseStatus);
                timerDiscovery.Interval = 30;
            }
            else if ((byte)((discoverySearchAddrCurrent >> 8) & 0xFF) != (byte)((discoverySearchAddrNew >> 8) & 0xFF))
            {
                // Middle byte, sent only once the low byte already matches.
                discoverySearchAddrCurrent &= 0xFF00FF;
                discoverySearchAddrCurrent |= (discoverySearchAddrNew & 0x00FF00);
                findDaliCmdDetails(dali_cmd_number.DALI_CMD_SEARCH_ADDR_M, out dali_adr, out dali_cmd, out responseExpected);
                WriteToDali(dali_adr
                                            , (byte)((discoverySearchAddrCurrent >> 8) & 0xFF)
                                            , responseExpected
                                            , false
                                            , out response_data
                                            , out responseStatus);
                timerDiscovery.Interval = 30;
            }
            else if ((byte)((discoverySearchAddrCurrent >> 16) & 0xFF) != (byte)((discoverySearchAddrNew >> 16) & 0xFF))
            {
                // High byte, sent last; the next call finds all three equal and compares.
                discoverySearchAddrCurrent &= 0x00FFFF;
                discoverySearchAddrCurrent |= (discoverySearchAddrNew & 0xFF0000);
                findDaliCmdDetails(dali_cmd_number.DALI_CMD_SEARCH_ADDR_H, out dali_adr, out dali_cmd, out responseExpected);
                WriteToDali(dali_adr
                                            , (byte)((discoverySearchAddrCurrent >> 16) & 0xFF)
                                            , responseExpected
                                            , false
                                            , out response_data
                                            , out responseStatus);
                timerDiscovery.Interval = 30;
            }
            else
            {
                // last step
                // compare the current value with the random address in the devices
                findDaliCmdDetails(dali_cmd_number.DALI_CMD_COMPARE, out dali_adr, out dali_cmd, out responseExpected);
                // The result is true for status 2 or 3, meaning at least one device answered
                // COMPARE at this search address.
                bResponseAvailable = WriteToDali(dali_adr, dali_cmd, responseExpected, false, out response_data, out responseStatus);

                // A current address of 0xFFFFFF is treated as the opening test of a search; no
                // answer there means no device is left to find.
                if (discoverySearchAddrCurrent == 0xFFFFFF)
                {
                    // this is the first search - is it worthwhile to proceed?
                    if (bResponseAvailable)
                    {
                        // 'some' devices with a lower random address are there - search further
                        discoverySearchAddrNew = (discoverySearchAddrUpper - discoverySearchAddrLower) / 2;
                        timerDiscovery.Interval = 15;
                    }
                    else
                    {
                        // no device found
                        // terminate and stop
                        findDaliCmdDetails(dali_cmd_number.DALI_CMD_TERMINATE, out dali_adr, out dali_cmd, out responseExpected);
                        WriteToDali(dali_adr, dali_cmd, responseExpected, false, out response_data, out responseStatus);
                        discoveryState = discovery_state.DISCOVERY_STOP;
                        timerDiscovery.Interval = 30;
                    }
                }
                else
                {
                    if (bResponseAvailable)
                    {
                        // there are devices with a lower random address
                        discoverySearchAddrUpper = discoverySearchAddrCurrent;
                        // Upper one above Lower after an answer leaves only the current address as
                        // a device's random address.
                        if (discoverySearchAddrUpper == (discoverySearchAddrLower + 1) || discoverySearchAddrUpper == 0)
                        {
                            // Short addresses run from 0 to 63, so a full list of 64 ends the run
                            // instead.
                            if (dgv_update.RowCount < 64)
                            {
                                // The lowest free address is programmed with data addr << 1 | 1,
                                // so address 2 is sent as 0x05.
                                byte addr = getNewDaliAddress();
                                // we found one specific address
                                findDaliCmdDetails(dali_cmd_number.DALI_CMD_PROGRAM_SHORT_ADDRESS, out dali_adr, out dali_cmd, out responseExpected);
                                WriteToDali(dali_adr
                                                            , (byte)(addr << 1 | 0x01)
                                                            , responseExpected
                                                            , false
                                                            , out response_data
                                                            , out responseStatus);
                                discoveryState = discovery_state.DISCOVERY_PROGRAM_SHORT_ADDRESS;
                                timerDiscovery.Interval = 30;
                            }
                            else
                            {   // avoid overflow!
                                findDaliCmdDetails(dali_cmd_number.DALI_CMD_TERMINATE, out dali_adr, out dali_cmd, out responseExpected);
                                WriteToDali(dali_adr
                                                            , dali_cmd
                                                            , responseExpected
                                                            , false
                                                            , out response_data
                                                            , out responseStatus);
                                discoveryState = discovery_state.DISCOVERY_STOP;
                                timerDiscovery.Interval = 30;
                            }
                        }
                        else
                        {
                            // Halves towards the lower bound: Upper 0x800000 and Lower 0 give
                            // 0x400000.
                            discoverySearchAddrNew = discoverySearchAddrUpper - ((discoverySearchAddrUpper - discoverySearchAddrLower) / 2);
                            timerDiscovery.Interval = 15;
                        }
                    }
                    else
                    {
                        // there are only devices with a higher random address
                        discoverySearchAddrLower = discoverySearchAddrCurrent;
                        // search further
                        if (discoverySearchAddrUpper == (discoverySearchAddrLower + 1))
                        {
                            // With no gap left, the next test is the upper bound itself; an answer
                            // there ends the search at that address.
                            discoverySearchAddrNew = discoverySearchAddrUpper;
                        }
                        else
                        {
                            // Halves towards the upper bound: Lower 0x800000 and Upper 0x1000000
                            // give 0xC00000.
                            discoverySearchAddrNew = discoverySearchAddrLower + ((discoverySearchAddrUpper - discoverySearchAddrLower) / 2);
                        }
                        timerDiscovery.Interval = 15;
                    }
                }               
            }
        }// discoverySearchAddr()
        
        /// <summary>
        /// Handles one tick of the group-removal stage, and the parameter hides the field of the
        /// same name. For 1 to 15 it sends REMOVE FROM GROUP n to 0xFF (0x01 | 0xFE) and leaves the
        /// state and the 60 ms interval unchanged. At 16 it resets the search bounds, sends
        /// RANDOMISE and moves to the search state. Other values send nothing.
        /// </summary>
        private void discoveryRemoveFromGroup(byte discoveryGroupAddress)
        {
            byte dali_adr, dali_cmd;
            bool responseExpected;
            byte response_data;
            byte responseStatus;
            
            // Indexed by group number; the range check below reaches only indexes 1 to 15.
            dali_cmd_number[] rmGroup = new dali_cmd_number[] { 
                            dali_cmd_number.DALI_CMD_OFF,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_1,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_2,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_3,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_4,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_5,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_6,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_7,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_8,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_9,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_10,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_11,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_12,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_13,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_14,
                            dali_cmd_number.DALI_CMD_REMOVE_FROM_GROUP_15
            };

            // Each call sends one removal, so groups 1 to 15 take 15 ticks at 60 ms, about 0.9 s.
            if (discoveryGroupAddress >= 1 && discoveryGroupAddress < 16)
            {
                findDaliCmdDetails(rmGroup[discoveryGroupAddress], out dali_adr, out dali_cmd, out responseExpected);
                WriteToDali((byte)(dali_adr | 0xFE), dali_cmd, responseExpected, false, out response_data, out responseStatus); // next one
            }
            else if (discoveryGroupAddress == 16)
            {
                // Same starting bounds as a new device search, so the first COMPARE tests 0xFFFFFF
                // and the first midpoint is (0x1000000 - 0) / 2 = 0x800000.
                discoverySearchAddrCurrent = 0;
                discoverySearchAddrNew = 0xFFFFFF;
                discoverySearchAddrUpper = 0xFFFFFF + 1;
                discoverySearchAddrLower = 0;
                // send Randomize-Command to randomize all devices
                findDaliCmdDetails(dali_cmd_number.DALI_CMD_RANDOMISE, out dali_adr, out dali_cmd, out responseExpected);
                // RANDOMISE makes each initialised device pick a new random address before the
                // search starts, with 60 ms for it to take effect.
                WriteToDali(dali_adr, dali_cmd, responseExpected, false, out response_data, out responseStatus);
                // start new loop
                discoveryState = discovery_state.DISCOVERY_SEARCH_ADDR;
                timerDiscovery.Interval = 60;
            }
        }
        
    }
}
