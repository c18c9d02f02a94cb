/*
 * Holds two 32-bit PWM words, one for channel 0 and one for channel 1, which setPwm builds and
 * getbuf and setbuf move to and from block bytes. Every method rejects any other channel number
 * with false.
 */
namespace Config
{
    /// <summary>
    /// The two PWM words of a tag (blocks NFC_PWM_ADDR1/2), 4 bytes big-endian each: bit 31 on,
    /// bits 16-23 j, bits 0-15 the ratio.
    /// </summary>
    public class MyNfcPwm
    {
        private uint[] pwm = new uint[2];

        public bool setPwm(int ch, int j, uint val, bool bon)
        {
            if (ch < 0 || ch > 1 || val > 0xffff)
                return false;
            // For ch 0, j 3, val 500 and bon false the word is 0x000301F4; only the low 8 bits of
            // j are kept.
            pwm[ch] = (bon ? (uint)nfc_map.NFC_PWM_ON_BIT : 0) | (((uint)j & 0xff) << 16) | val;
            return true;
        }

        public bool getbuf(int ch, byte[] buf)
        {
            if (ch < 0 || ch > 1)
                return false;
            MyUtil.val2buf(buf, 0, 4, pwm[ch]);
            return true;
        }

        public bool setbuf(int ch, byte[] buf)
        {
            if (ch < 0 || ch > 1)
                return false;
            MyUtil.buf2val(buf, 0, 4, out pwm[ch]);
            return true;
        }

        public bool getAddr(int ch, ref uint addr)
        {
            if (ch < 0 || ch > 1)
                return false;
            // Channel 1 maps to the block right after NFC_PWM_ADDR1.
            addr = (uint)nfc_map.NFC_PWM_ADDR1 + (uint)ch;
            return true;
        }

        public bool getRatio(int ch, ref uint val)
        {
            if (ch < 0 || ch > 1)
                return false;
            val = pwm[ch] & 0xffff;
            return true;
        }
    }
}
