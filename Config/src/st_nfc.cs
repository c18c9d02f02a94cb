/*
 * Carries one NFC exchange: 512-byte transmit and receive buffers with their lengths, a status, an
 * index and the tag UID packed into 64 bits.
 */
using System;


namespace Config
{
    public struct st_nfc
    {
        public UInt64 uid64;

        public int sta; 
        public int rxlen;
        public int txlen;
        public int index;
        public byte[] rxbuf;
        public byte[] txbuf;

        public bool bffm;
        public st_nfc(byte[] txbuf)
        {
            this.sta = 0;
            this.uid64 = 0;
            this.rxlen = 0;
            this.txlen = 0;
            this.rxbuf = new byte[512];
            // A supplied txbuf is kept by reference, not copied.
            if (txbuf == null)
                this.txbuf = new byte[512];
            else
                this.txbuf = txbuf;
            this.bffm = false;
            this.index = 0;
        }

        /// <summary>
        /// Reads 8 bytes starting at offset, first byte most significant: 01 02 03 04 05 06 07 08
        /// gives 0x0102030405060708.
        /// </summary>
        public void setUid(byte[] buf, int offset)
        { 
            uid64 = buf[offset];
            for (int k = 1; k < 8; k++)
            {
                uid64 = uid64<<8;
                uid64 += buf[offset+k];
            }
        }
        /// <summary>
        /// Writes the UID in the same byte order, always to buf[0..7].
        /// </summary>
        public void getUid(byte[] buf)
        {
            UInt64 temp = uid64;
            for (int k = 7; k > -1; k--)
            {
                buf[k] = (Byte)(temp & 0xFF);
                temp = temp >> 8;
            }
        }
    }
}
