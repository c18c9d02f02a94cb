/*
 * Builds and checks two nested frame formats. The inner frame opens with 0xCC and the sub-message
 * byte, and carries destination and source UIDs, a transaction number, a command class, a PID and
 * a payload, ending in a 16-bit sum. The outer widget frame wraps any bytes between 0x7e and 0xe7,
 * adding a label, a length and a sum. msg2rdm and checkRdm share the static suid and tranNum: each
 * msg2rdm call bumps tranNum, and checkRdm accepts a reply only if it echoes the latest value and
 * is addressed to suid. The size helpers give the lengths of the frames these builders produce.
 */
using System;

namespace Config
{
    public class MyRdm
    {
        static byte SC_SUB_MESSAGE = 0x01;
        /// <summary>
        /// Byte that wraps from 255 to 0; it is incremented before being written, so the first
        /// message carries 2.
        /// </summary>
        static byte tranNum = 0x01;
        public static int getWid_App(int len)
        {
            int t_len = 0;
            // Widget frame around an inner frame, len + 26 + 7, so a 4-byte payload gives 37
            // bytes.
            t_len = len + 33;      // 0xCC 32..0xAA + SOF EOF
            return t_len;
        }
        public static int getWid_Rdm(int len)
        {
            int t_len = 0;
            // Matches msg2widget when len > 0: 0x7e, label, two length bytes, data, two sum bytes
            // and 0xe7.
            t_len = len + 7;       // 0xCC 6..cs + SOF EOF
            return t_len;
        }
        public static int getRdm_App(int len)
        {
            int t_len = 0;
            // The 24 header bytes plus the 2-byte sum, the same value msg2rdm returns; a 4-byte
            // payload gives 30.
            t_len = len + 26;      // 0xCC app-data ..
            return t_len;
        }
        /// <summary>
        /// Treats uid as 48 bits: bits 32-47 here, bits 24-31 in getDrvType and the low 24 bits in
        /// getDrvSn, so 0x123456789ABC splits into 0x1234, 0x56 and 0x789ABC.
        /// </summary>
        public static UInt16 getManId(UInt64 uid)
        {
            // 2 bytes
            return (UInt16)((uid >> 32) & 0xFFFF);
        }
        public static byte getDrvType(UInt64 uid)
        {
            // 1 bytes
            return (byte)((uid >> 24) & 0xFF);
        }
        public static UInt32 getDrvSn(UInt64 uid)
        {
            // 3 bytes
            return (UInt32)((uid) & 0xFFFFFF);
        }
        public static UInt64 buid = 0xffffffffffff;
        public static UInt64 duid = 0xffffffffffff;      // the widget UID
        /// <summary>
        /// Written as the source UID by msg2rdm; checkRdm rejects any reply whose destination field
        /// differs from it.
        /// </summary>
        public static UInt64 suid = 0xffffffffffff;      // the ucompany UID

        /// <summary>
        /// Layout: bytes 3-8 destination, 9-14 suid, 15 transaction number, 16-17 fixed 1 and 0,
        /// 18-19 zero, 20 cc, 21-22 pid, 23 len, and the payload from byte 24, followed by the sum.
        /// Returns len + 26, so rbuf must hold that many bytes. The duid parameter hides the static
        /// field of the same name.
        /// </summary>
        public static int msg2rdm(byte cc, UInt16 pid, UInt64 duid, byte[] rbuf, byte[] abuf, int offset, int len)
        {
            int ptr = 0;
            UInt32 value;
            // The length byte counts everything except the sum, len + 24; because it is cast to a
            // byte, only payloads up to 231 bytes fit.
            int t_len = MyRdm.getRdm_App(len) - 2;          // missing crc16
            rbuf[ptr++] = 0xCC;
            rbuf[ptr++] = MyRdm.SC_SUB_MESSAGE; 
            rbuf[ptr++] = (byte)t_len;

            ptr = MyUtil.val2buf(rbuf, ptr, 6, duid);       // destiny UID
            ptr = MyUtil.val2buf(rbuf, ptr, 6, MyRdm.suid);      // own UID

            MyRdm.tranNum += 1;
            rbuf[ptr++] = MyRdm.tranNum;
            rbuf[ptr++] = 1;                                // 1 response
            rbuf[ptr++] = 0;                                // byte 17 is empty


            ptr = MyUtil.val2buf(rbuf, ptr, 2, 0);          // Source PID
            rbuf[ptr++] = cc;                               // CC
            value = pid;
            ptr = MyUtil.val2buf(rbuf, ptr, 2, value);          // PID
            rbuf[ptr++] = (byte)len;

            ptr = MyUtil.buf2buf(rbuf, ptr, abuf, offset, len);     // append data

            // At this point exactly t_len bytes have been written, so the sum covers 0xCC through
            // the last payload byte.
            value = MyUtil.getSum16(rbuf, 0, t_len);
            ptr = MyUtil.val2buf(rbuf, ptr, 2, value);

            return ptr;
        }
        /// <summary>
        /// Wraps rbuf[offset..offset+len] as 0x7e, label, 2-byte length, data, 16-bit sum of the
        /// data, 0xe7. With len 0 no sum is written, so the frame is 5 bytes rather than len + 7.
        /// </summary>
        public static int msg2widget(LABEL_MSG label, byte[] wbuf, byte[] rbuf, int offset, int len)
        {
            int ptr = 0;
            wbuf[ptr++] = 0x7e;
            wbuf[ptr++] = (byte)label;

            ptr = MyUtil.val2buf(wbuf, ptr, 2, (UInt32)len);

            ptr = MyUtil.buf2buf(wbuf, ptr, rbuf, offset, len);

            if (len > 0)
            {
                // Summing starts at index 4, just past 0x7e, the label and the two length bytes.
                UInt32 value = MyUtil.getSum16(wbuf, 4, len);
                ptr = MyUtil.val2buf(wbuf, ptr, 2, value);
            }

            wbuf[ptr++] = 0xe7;

            return ptr;
        }
        /// <summary>
        /// Validates a widget frame of len bytes at offset, and stores the label even if a later
        /// test fails. Unless the label is LABEL_ASCII_REQ or the length field is zero, the total
        /// must equal the length field plus 7 and the stored sum must match the data. Otherwise
        /// both tests are skipped and length plus 2 bytes are stepped over before the 0xe7 check.
        /// </summary>
        public static bool checkWidget(ref LABEL_MSG label, byte[] buf, int offset, int len)
        { 
            bool bRet;                  // best case is true
            UInt32 value, t_crc, rd_crc;

            int ptr = offset;

            bRet = (len) > 0;
            if (!bRet) return bRet;
            // check SOF and EOF    
            bRet = buf[ptr++] == 0x7e;
            if (!bRet) return bRet;
            label = (LABEL_MSG)buf[ptr++];

            // read frame len
            ptr = MyUtil.buf2val(buf, ptr, 2, out value);
            if (label != LABEL_MSG.LABEL_ASCII_REQ && value > 0)
            {
                bRet = len == (value + 0x7);
                if (!bRet) return bRet;
                // Sums the same span msg2widget sums: the data right after the two length bytes.
                t_crc = MyUtil.getSum16(buf, ptr, (int)value);
            
                // check crc16   
                ptr += (int)value;
                ptr = MyUtil.buf2val(buf, ptr, 2, out rd_crc);
                bRet = (rd_crc == t_crc);
                if (!bRet) return bRet;
            } else
            {
                ptr += (int)value + 0x2;        // skip crc
            }

            bRet = buf[ptr] == 0xe7;            // check EOF

            return bRet;
        }
        /// <summary>
        /// No ref argument changes until the start bytes, length byte, sum and destination UID all
        /// pass. After that, the source UID goes into duid, the PID into pid and the ack type into
        /// acktype, so these can change even when false is returned. cc is replaced unless the
        /// reply's class is exactly cc + 1: sending 0x20 and getting 0x21 leaves cc at 0x20.
        /// </summary>
        public static bool checkRdm(ref byte cc, ref UInt16 pid, ref UInt64 duid, byte[] buf, int offset, int len, ref byte acktype)
        {
            bool bRet;                              // best case is true
            UInt32 value, t_crc, rd_crc;
            int ptr = offset;
            int d_len;

            bRet = (len) > 0;
            if (!bRet) return bRet;

            bRet = (buf[offset] == 0xCC);
            if (!bRet) return bRet;
            bRet = (buf[offset + 1] == MyRdm.SC_SUB_MESSAGE);
            if (!bRet) return bRet;
            
            d_len = buf[offset + 2];
            // The length byte excludes the 2-byte sum, so a 30-byte frame carries 28.
            bRet = d_len == (len - 2);
            if (!bRet) return bRet;
            // The stored sum sits right after the counted bytes.
            ptr = offset + d_len;

            // read crc from frame
            ptr = MyUtil.buf2val(buf, ptr, 2, out rd_crc);
            t_crc = MyUtil.getSum16(buf, offset, d_len);
            bRet = (t_crc == rd_crc);
            if (!bRet) return bRet;

            UInt64 uid;
            MyUtil.buf2val(buf, offset + 3, 6, out uid);
            bRet = (MyRdm.suid == uid);
            if (!bRet) return bRet;

            // rd_uid
            MyUtil.buf2val(buf, offset + 9, 6, out uid);
            MyUtil.buf2val(buf, offset + 21, 2, out value);
            byte t_cc = buf[offset + 20];
            if (t_cc != cc + 1)
            {
                cc = t_cc;
            }
            if (uid != duid)
            {
                duid = uid;
            }
            if (value != pid)
            {
                pid = (UInt16)value;
            }
            acktype = buf[offset + 16];
            // An ACK, the transaction number sent and the length all must hold.
            bRet = acktype == 0;
            bRet = bRet && buf[offset+15] == MyRdm.tranNum;
            int subdev = buf[offset + 23];
            // Byte 23 is the payload length, so d_len must be 24 plus that value; a 4-byte payload
            // needs d_len 28.
            bRet = bRet && (d_len + 2 == getRdm_App(subdev));

            return bRet;
        }
    }
}
