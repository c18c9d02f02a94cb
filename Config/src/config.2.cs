using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.IO.Ports;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Config
{
    public class MyLevel
    {
        double[] level1 = {0,394,787,1181,1575,1969,2362,2756,3150,3543,
3937,4331,4724,5118,5512,5906,6299,6693,7087,7480,
7874,8268,8661,9055,9449,9843,10236,10630,11024,11417,
11811,12205,12598,12992,13386,13780,14173,14567,14961,15354,
15748,16142,16535,16929,17323,17717,18110,18504,18898,19291,
19685,20079,20472,20866,21260,21654,22047,22441,22835,23228,
23622,24016,24409,24803,25197,25591,25984,26378,26772,27165,
27559,27953,28346,28740,29134,29528,29921,30315,30709,31102,
31496,31890,32283,32677,33071,33465,33858,34252,34646,35039,
35433,35827,36220,36614,37008,37402,37795,38189,38583,38976,
39370,39764,40157,40551,40945,41339,41732,42126,42520,42913,
43307,43701,44094,44488,44882,45276,45669,46063,46457,46850,
47244,47638,48031,48425,48819,49213,49606,50000,50394,50787,
51181,51575,51969,52362,52756,53150,53543,53937,54331,54724,
55118,55512,55906,56299,56693,57087,57480,57874,58268,58661,
59055,59449,59843,60236,60630,61024,61417,61811,62205,62598,
62992,63386,63780,64173,64567,64961,65354,65748,66142,66535,
66929,67323,67717,68110,68504,68898,69291,69685,70079,70472,
70866,71260,71654,72047,72441,72835,73228,73622,74016,74409,
74803,75197,75591,75984,76378,76772,77165,77559,77953,78346,
78740,79134,79528,79921,80315,80709,81102,81496,81890,82283,
82677,83071,83465,83858,84252,84646,85039,85433,85827,86220,
86614,87008,87402,87795,88189,88583,88976,89370,89764,90157,
90551,90945,91339,91732,92126,92520,92913,93307,93701,94094,
94488,94882,95276,95669,96063,96457,96850,97244,97638,98031,
98425,98819,99213,99606,100000,0};

        double[] level2 = {0,100,103,106,109,112,115,118,121,124,
128,131,135,139,143,147,151,155,159,163,
168,173,177,182,187,193,198,203,209,215,
221,227,233,240,246,253,260,267,275,282,
290,298,306,315,324,332,342,351,361,371,
381,392,402,414,425,437,449,461,474,487,
501,515,529,543,559,574,590,606,623,640,
658,676,695,714,734,754,775,796,819,841,
864,888,913,938,964,991,1018,1047,1076,1105,
1136,1167,1200,1233,1267,1302,1338,1375,1413,1452,
1492,1534,1576,1620,1665,1711,1758,1807,1857,1908,
1961,2015,2071,2128,2187,2248,2310,2374,2440,2507,
2577,2648,2721,2797,2874,2954,3035,3119,3206,3294,
3386,3479,3576,3675,3776,3881,3988,4099,4212,4329,
4449,4572,4698,4828,4962,5099,5240,5385,5535,5688,
5845,6007,6173,6344,6520,6700,6886,7076,7272,7473,
7680,7893,8111,8336,8567,8804,9047,9298,9555,9820,
10091,10371,10658,10953,11256,11568,11888,12217,12555,12902,
13260,13627,14004,14391,14790,15199,15620,16052,16496,16953,
17422,17905,18400,18909,19433,19971,20524,21092,21675,22275,
22892,23526,24177,24846,25534,26241,26967,27713,28480,29269,
30079,30911,31767,32646,33550,34479,35433,36414,37422,38457,
39522,40616,41740,42895,44083,45303,46557,47846,49170,50531,
51930,53367,54844,56362,57922,59526,61173,62866,64607,66395,
68233,70121,72062,74057,76107,78213,80378,82603,84889,87239,
89654,92135,94686,97307,100000,0};

        double[] p2i ={0,100,200,300,400,500,600,700,800,900,1000};

        int[] ilevel1 = new int[255];
        int[] ilevel2 = new int[255];
        int[] ilevel3 = new int[255];
        int lmax = 255;

        public MyLevel()
        {
            for (int i = 1; i < 255; i++)
            {
                double c, d, e;
                // Linear curve: 254 equal steps from 0 to 32768, so index 127 gives 16384 and
                // index 254 gives exactly 32768. Index 0 is never written and stays 0.
                c = i * 32768.0 / (lmax - 1);
                // Logarithmic curve over three decades: index 1 gives 10^-1 % and index 254 gives
                // 10^2 %. Scaled to 32768, index 254 is 32768 and index 1 is about 33.
                d = (i - 1) * 3.0 / 253.0 - 1;
                d = System.Math.Pow(10.0, d);
                d = d * 32768.0 / 100.0;

                // Square-law curve with a 5 % floor (3025 / 65025): index 254 gives about 32768
                // and low indices stay near 1524.
                e = (0.95 * i * i + 3025) * 32768.0 / 65025;

                ilevel1[i] = (int)System.Math.Round(c, MidpointRounding.AwayFromZero);
                ilevel2[i] = (int)System.Math.Round(d, MidpointRounding.AwayFromZero);
                ilevel3[i] = (int)System.Math.Round(e, MidpointRounding.AwayFromZero);
            }
        }

        /// <summary>
        /// Rebuilds all three tables for the given minimum brightness. Only ilevel3 actually
        /// depends on rmin; the other two come out the same as in the constructor.
        /// </summary>
        public void RefreshLevel(byte rmin)//接SW中minbrightness
        {
            int j, se;
            double c, d, e;
            // Integer division, so rmin = 10 gives se = 6502, not 6502.5. The floor then becomes
            // 6502 / 65025 of full scale, about 10 %.
            se = 65025 * System.Convert.ToInt16(rmin) / 100;
            // Scales the j*j term so the top entry still lands near 32768. With rmin = 10, mse is
            // about 0.90 and index 254 gives about 32537.
            double mse = (65025.0 - se) / 65025.0;
            for (j = 1; j < 255; j++)
            {
                c = j * 32768.0 / (lmax - 1);
                d = (j - 1) * 3.0 / 253.0 - 1;
                d = System.Math.Pow(10.0, d);
                d = d * 32768.0 / 100.0;

                e = (mse * j * j + se) * 32768.0 / 65025;

                ilevel1[j] = (int)System.Math.Round(c, MidpointRounding.AwayFromZero);
                ilevel2[j] = (int)System.Math.Round(d, MidpointRounding.AwayFromZero);
                ilevel3[j] = (int)System.Math.Round(e, MidpointRounding.AwayFromZero);
            }
        }
        /// <summary>
        /// Takes a level on a 0..200 scale and evaluates it on the 254-step tables.
        /// </summary>
        public double getl200(byte i200, byte rmax, byte rmin, int linear)
        {
            byte i254 = i200i254(i200);
            double r = getl254(i254, rmax, rmin, linear);
            return r;
        }
        /// <summary>
        /// Returns the output in percent with one decimal, for a curve index i254 (0..254). rmax is
        /// the percent ceiling and rmin is the floor.
        /// </summary>
        public double getl254(byte i254, byte rmax, byte rmin, int linear)
        {
            int[] ilevel = new int[16];

            // This has to run before a table is picked, because the square-law table depends on
            // rmin.
            RefreshLevel(rmin);

            if (linear == 1)
            {
                ilevel = ilevel1;
            }
            else if (linear == 0)
            {
                ilevel = ilevel2;
            }
            else if (linear == 2)
            {
                ilevel = ilevel3;
            }

            uint l;
            ushort d, e, r;

            byte i = i254;
            // r = rmax * 32768 / 100, so rmax = 100 gives r = 32768, which is unity in Q15.
            l = rmax;
            l <<= 15;
            r = (ushort)(l / 100);
            d = (ushort)ilevel[i];
            l = r;
            l *= d;
            // Scales the table value by rmax in Q15. With rmax = 100, d equals ilevel[i]
            // unchanged.
            d = (ushort)(l >> 15);
            // Clamps the result up to the table value at the index of the minimum brightness, so
            // no level goes below rmin.
            byte lminx = getLevel(rmin, linear);
            e = (ushort)ilevel[lminx];
            if (d < e)
            {
                d = e;
            }
            // 32768 >> 3 = 4096, so full scale becomes 4096 here, and the next lines map that to
            // 100.0.
            l = (uint)((d >> 3));//8 bit precission
            Double tr = l * 100;
            tr /= 4096;
            // Truncates to tenths before the final rounding. For example, d = 16384 gives 2048,
            // then 50.0.
            l = (uint)(tr * 10);
            tr = l;
            tr /= 10;
            tr = System.Math.Round(tr, 1, MidpointRounding.AwayFromZero);
            return tr;
        }


        /// <summary>
        /// Works out the minimum-brightness index for all three curves and returns the one for the
        /// selected curve. When ratioMin is 100 or more, the values are kept and the previous
        /// var_PHM is returned.
        /// </summary>
        public byte updatePHM(byte ratioMin,byte var_dimmingCurve)
        {
            if(ratioMin< 100)
            {
                PHM_Linear = getLevel(ratioMin, 1);
                PHM_logarithm = getLevel(ratioMin, 0);
                PHM_dmxlogarithm = getLevel(ratioMin, 2);
                if (var_dimmingCurve == 1)
                {
                    var_PHM = PHM_Linear;
                }
                else if (var_dimmingCurve == 0)
                {
                    var_PHM = PHM_logarithm;
                }
                else if (var_dimmingCurve == 2)
                {
                    var_PHM = PHM_dmxlogarithm;
                }
            }
            return var_PHM;
        }

        /// <summary>
        /// Maps 0..200 onto 0..254 with truncation: 100 gives 127 and 200 gives 254. 200 * 254 fits
        /// in ushort.
        /// </summary>
        byte i200i254(byte i200)
        {
            ushort m = i200;
            m = (ushort)(i200 * 254);
            m /= 200;
            byte i254 = (byte)m;
            return i254;
        }

        /// <summary>
        /// Binary search for the first curve index whose table value reaches ratio % of 32768. For
        /// example, ratio 50 gives d = 16384, which is index 127 on the linear curve. Tables must
        /// be ascending.
        /// </summary>
        public byte getLevel(byte ratio, int linear)
        {
            int[] ilevel = new int[16];
            if (linear == 1)
            {
                ilevel = ilevel1;
            }
            else if (linear == 0)
            {
                ilevel = ilevel2;
            }
            else if (linear == 2)
            {
                ilevel = ilevel3;
            }

            uint l;
            ushort d;
            byte k, m;
            byte lmax = 254;
            l = ratio;
            l <<= 15;
            d = (ushort)(l / 100);
            // Starts in the middle (k = 127). The step m roughly halves each pass: 64, 32, ... 1.
            m = (byte)(lmax >> 1);
            k = m;

            do {
                m++;
                m >>= 1;

                if (d == ilevel[k])
                {
                    return (k);
                }
                else if (d > ilevel[k])
                {
                    // Checking the neighbour k + 1 lets the search stop on the upper index of the
                    // interval that holds d.
                    if (d == ilevel[k + 1])
                    {
                        return (byte)(k + 1);
                    }
                    else if (d < ilevel[k + 1])
                    {
                        return (byte)(k + 1);
                    }
                    else
                    {
                        k += m;
                    }
                }
                else if (d < ilevel[k])
                {
                    if (d == ilevel[k - 1])
                    {
                        return (byte)(k - 1);
                    }
                    else if (d > ilevel[k - 1])
                    {
                        return (k);
                    }
                    else
                    {
                        k -= m;
                    }

                }
                // Stops at either end so that k - 1 and k + 1 stay inside the 255-entry table.
                if (k == 0 || k == lmax)
                {
                    break;
                }

            } while (m != 0);

            return k;
        }

        public byte PHM_Linear { get; set; }        //接SW中minbrightness
        public byte var_PHM { get; set; }           //接SW中minbrightness
        public byte PHM_logarithm { get; set; }     //接SW中minbrightness
        public byte PHM_dmxlogarithm { get; set; }  //接SW中minbrightness

        public void level2c()
        {
            create_file("D:\\work\\SPROM2.bin", "level2", ilevel2, lmax, "logarithm dimmer , level2[254] max =32768");
        }
        /// <summary>
        /// Writes len 16-bit values as a raw binary image. Each pair is stored odd entry first,
        /// then even. The last entry is written once more at the end, so len = 255 fills all 510
        /// bytes.
        /// </summary>
        void create_file(string fn, string vn, int[] dx, int len, string msg)
        {
            byte[] buf = new byte[len * 2];
            int offset = 0;
            uint v;
            FileStream ss = File.Create(fn);
            try
            {
                for (int i = 0; i < len / 2; i++)
                {
                    v = (uint)dx[i * 2 + 1];
                    offset = MyUtil.val2buf(buf, offset, 2, v);
                    v = (uint)dx[i * 2];
                    offset = MyUtil.val2buf(buf, offset, 2, v);
                }
                v = (uint)dx[len - 1];
                offset = MyUtil.val2buf(buf, offset, 2, v);

                ss.Write(buf, 0, buf.Length);
                ss.Close();
            }
            finally
            {
                if (ss != null) ((IDisposable)ss).Dispose();
            }
        }
    }

    [DataContract]
    public class MyLog
    {
        [DataMember]
        public int num { get; set; }
        [DataMember]
        public string dt1 { get; set; }
        [DataMember]
        public string dt2 { get; set; }
        [DataMember]
        public string linfo { get; set; }
        public MyLog(string msg)
        {
            num = 1;
            linfo = msg;
            dt1 = MyUtil.gettime();
            dt2 = dt1;
        }
        /// <summary>
        /// Merges repeated messages: an equal text bumps the count and the last-seen time instead
        /// of adding an entry.
        /// </summary>
        internal bool isInfo(string info)
        {
            if (linfo.Equals(info))
            {
                num++;
                dt2 = MyUtil.gettime();
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    class MyNFC:IDisposable
    {
        MyComR iCom;
        MyFeig iFeig;
        MyHfr iHfr;
        MyCmd iCmd;
        public string dstr;
        public int portNo;
        /// <summary>
        /// Makes at most one reader. A serial port key wins; the Feig and HFR readers are only
        /// created when the parts check passes.
        /// </summary>
        public MyNFC(MyCmd iCmd, string dstr,bool bdebug, Parts ipart)
        {
            this.iCmd = iCmd;
            this.dstr = dstr;
            if (dstr.Contains(MyStr.serialPortKey))
            {
                iCom = new MyComR(iCmd, MyStr.nfcIn, MyStr.nfcOut,bdebug);
            }
            else if (ipart.check_jobs(72057594037927936ul))
            {
                if (dstr.Contains(MyStr.feigPortKey))
                {
                    iFeig = new MyFeig(iCmd, MyStr.nfcIn, MyStr.nfcOut, bdebug);
                }
                else if (dstr.Contains(MyStr.hfrPortKey))
                {
                    iHfr = new MyHfr(iCmd, MyStr.nfcIn, MyStr.nfcOut, bdebug);

                }
            }
        }
        /// <summary>
        /// When more than one reader exists, the one checked last decides the result. The
        /// constructor only ever creates one.
        /// </summary>
        public bool getbfindDev()
        {
            bool r = false;
            if (iCom != null)
            {
                r = iCom.bfindDev;
            }
            if (iFeig != null)
            {
                r = iFeig.bfindDev;
            }
            if (iHfr != null)
            {
                r = iHfr.bfindDev;
            }
            return r;
        }
        public bool StartScan(int portNo, string dstr)
        {
            bool r = false;

            this.portNo = portNo;
            this.dstr = dstr;
            if (iCom != null)
            {
                iCom.OpenDev(dstr);
                r = iCom.bfindDev;
            }
            if (iFeig != null)
            {
                iFeig.OpenDev(dstr);
                r = iFeig.bfindDev;
            }
            if (iHfr != null)
            {
                iHfr.OpenDev(dstr);
                r = iHfr.bfindDev;
            }

            return r;
        }
        /// <summary>
        /// Returns the next write offset as a byte, so buffers past 255 bytes are not addressable
        /// this way.
        /// </summary>
        byte buf2buf(byte[] dbuf, byte doffset, byte[] sbuf, byte soffset, int len)
        {
            byte i;
            for (i = 0; i < len; i++)
            {
                dbuf[i + doffset] = sbuf[i + soffset];
            }
            i = (byte)(len + doffset);
            return i;
        }
        /// <summary>
        /// Request layout: 8-byte UID, 2-byte start address, 1-byte count. Both address and count
        /// are in block-size units from getblocksize.
        /// </summary>
        public int ReadBlock(byte[] pUid, ref ISO15693_BLOCKPARAM pBlock, int port, byte cmd2)
        {
            int r = 0;
            byte[] s = new byte[32]; byte[] ss = new byte[256];
            byte[] r1 = new byte[256];
            byte so, sso, ri = 0;
            uint rn = getblocksize(cmd2);
            so = 0;
            so = buf2buf(s, so, pUid, 0, 8);
            so = iCmd.val2buf(s, so, 2, pBlock.addr * rn);
            so = iCmd.val2buf(s, so, 1, pBlock.num * rn);
            iCmd.set_cmd(0xa9, cmd2, so, s, ss, out so, out sso, port);
            if (iCom != null) { ri = iCom.write(ss, sso, true, true, r1); }
            if (iFeig != null) { ri = iFeig.write(ss, sso, true, true, r1); }
            if (iHfr != null) { ri = iHfr.write(ss, sso, true, true, r1); }
            if (!isAck(r1, ri, 0xaa, cmd2, pUid, 18))
            {//cmd
                return 0;
            }
            // Reply layout: status, cmd, cmd2, length, 8-byte UID at 4, address at 12, data from
            // 14. The length must be 10 plus the requested data, otherwise 0 bytes are reported.
            if (r1[3] == 10 + pBlock.num * rn)
            {//len

                ri = (byte)(r1[3] - 10);
                // Caps the copy at the caller's buffer size.
                if (ri > pBlock.block.Length)
                {
                    ri = (byte)pBlock.block.Length;
                }
                buf2buf(pBlock.block, 0, r1, 14, ri);
            }
            else
            {
                ri = 0;
            }
            r = ri;
            return r;
        }
        uint getblocksize(byte cmd2)
        {
            // Command type 3 uses 4-byte blocks; every other type addresses single bytes.
            return (uint)(cmd2 == 3 ? 4 : 1);
        }
        /// <summary>
        /// Returns the byte count written. It returns 0 when the reply's echoed address differs or
        /// the status byte at 14 is not zero.
        /// </summary>
        public int WriteBlock(byte[] pUid, ref ISO15693_BLOCKPARAM pBlock, int port, byte cmd2)
        {
            int r = 0;
            byte[] s = new byte[256]; byte[] ss = new byte[256];
            byte[] r1 = new byte[256];
            byte so, sso, ri = 0, rb;
            uint rn = getblocksize(cmd2);
            uint rv;
            uint a = pBlock.addr * rn;
            so = 0;
            so = buf2buf(s, so, pUid, 0, 8);
            so = iCmd.val2buf(s, so, 2, a);
            rb = (byte)(pBlock.num * rn);
            so = buf2buf(s, so, pBlock.block, 0, rb);
            iCmd.set_cmd(0xa7, cmd2, so, s, ss, out so, out sso, port);
            if (iHfr != null) { ri = iHfr.write(ss, sso, true, true, r1); }
            if (iCom != null) { ri = iCom.write(ss, sso, true, true, r1); }
            if (iFeig != null) { ri = iFeig.write(ss, sso, true, true, r1); }

            if (!isAck(r1, ri, 0xa8, cmd2, pUid, 18))
            {
                return 0;
            }

            iCmd.buf2val(r1, 12, 2, out rv);
            if (rv != a)
            {
                return 0;
            }

            iCmd.buf2val(r1, 14, 1, out rv);
            if (rv != 0)
            {
                return 0;
            }
            return rb;
        }
        /// <summary>
        /// Inventory with an all-zero mask. Each returned UID takes 8 bytes, so num is the reply
        /// length divided by 8 after capping it to the buffer.
        /// </summary>
        public int GetUid(ref ISO15693_UIDPARAM pUid, int port)
        {
            int r = 0;
            byte[] s = new byte[256];
            byte[] ss = new byte[256];
            byte so, sso, ri = 0;
            byte[] sdata = new byte[32];
            byte cmd2 = 2;//#define TYPE_ISO15693_INVENTORY              2
            iCmd.val2buf(sdata, 0, 8, 0);//mask =0
            iCmd.set_cmd(0xa9, cmd2, 8, sdata, s, out so, out sso, port);
            if (iHfr != null) { ri = iHfr.write(s, sso, true, true, ss); }
            if (iCom != null) { ri = iCom.write(s, sso, true, true, ss); }
            if (iFeig != null) { ri = iFeig.write(s, sso, true, true, ss); }
            if (!isAck(ss, ri, 0xaa, cmd2, null, 15))
            {//cmd
                return 0;
            }
            if (true)
            {
                ri = ss[3];//len
                if (ri > pUid.uid.Length)
                {
                    ri = (byte)pUid.uid.Length;
                }
                buf2buf(pUid.uid, 0, ss, 4, ri);
                pUid.num = (uint)(ri / 8);
            }
            pUid.result.flag = 0;

            r = (int)pUid.num;
            return r;
        }
        /// <summary>
        /// Runs checkFFM first so the flag may already be set. That result is ignored, and bit 0 of
        /// byte 13 is read back with command type 6.
        /// </summary>
        internal int GetFFM(ref st_nfc nfc, int port)
        {
            int r = 0;
            byte[] s = new byte[32]; byte[] ss = new byte[256];
            byte[] r1 = new byte[256];
            byte so, sso, ri = 0;
            byte cmd2 = 6;
            uint ADDR = 13;
            uint rv;

            byte[] uid = new byte[8];

            checkFFM(ref nfc, port);

            nfc.getUid(uid);
            so = 0;
            so = buf2buf(s, so, uid, 0, 8);
            so = iCmd.val2buf(s, so, 2, ADDR);
            so = iCmd.val2buf(s, so, 1, 1);

            iCmd.set_cmd(0xa9, cmd2, so, s, ss, out so, out sso, port);
            if (iHfr != null) { ri = iHfr.write(ss, sso, true, true, r1); }
            if (iCom != null) { ri = iCom.write(ss, sso, true, true, r1); }
            if (iFeig != null) { ri = iFeig.write(ss, sso, true, true, r1); }


            if (!isAck(r1, ri, 0xaa, cmd2, uid, 18))
            {
                return 0;
            }
            iCmd.buf2val(r1, 12, 2, out rv);
            if (rv != ADDR)
            {
                return 0;
            }


            r = 1;
            iCmd.buf2val(r1, 14, 1, out rv);
            nfc.bffm = (rv & 1) == 1;
            return r;
        }
        /// <summary>
        /// Returns true at once when bit 0 of byte 13 is already set. Otherwise it writes 1 to
        /// address 13 and then 0x90 to address 0, and stops at the first failed write.
        /// </summary>
        internal bool checkFFM(ref st_nfc nfc, int port)
        {
            bool r = false;
            byte[] s = new byte[32]; byte[] ss = new byte[256];
            byte[] r1 = new byte[256];
            byte so, sso, ri = 0;
            byte cmd2 = 5;
            uint ADDR = 13;
            uint rv;
            byte[] uid = new byte[8];
            nfc.getUid(uid);
            so = 0;
            so = buf2buf(s, so, uid, 0, 8);
            so = iCmd.val2buf(s, so, 2, ADDR);
            so = iCmd.val2buf(s, so, 1, 1);


            iCmd.set_cmd(0xa9, cmd2, so, s, ss, out so, out sso, port);
            if (iHfr != null) { ri = iHfr.write(ss, sso, true, true, r1); }
            if (iCom != null) { ri = iCom.write(ss, sso, true, true, r1); }
            if (iFeig != null) { ri = iFeig.write(ss, sso, true, true, r1); }

            if (!isAck(r1, ri, 0xaa, cmd2, uid, 18))
            {
                return r;
            }
            iCmd.buf2val(r1, 12, 2, out rv);
            if (rv != ADDR)
            {
                return r;
            }
            iCmd.buf2val(r1, 14, 1, out rv);
            if ((rv & 1) == 1)
            {
                return true;
            }
            r = writeByte(port, 5, 13, 1, uid);
            if (!r)
            {
                return r;
            }
            r = writeByte(port, 5, 0, 0x90, uid);
            return r;
        }
        bool writeByte(int port, byte cmd2, uint addr, byte val, byte[] pUid)
        {
            bool r = false;
            byte[] s = new byte[32]; byte[] ss = new byte[256];
            byte[] r1 = new byte[256];
            byte so, sso, ri = 0;
            so = 0;
            so = buf2buf(s, so, pUid, 0, 8);
            so = iCmd.val2buf(s, so, 2, addr);
            so = iCmd.val2buf(s, so, 1, val);

            iCmd.set_cmd(0xa7, cmd2, so, s, ss, out so, out sso, port);
            if (iHfr != null) { ri = iHfr.write(ss, sso, true, true, r1); }
            if (iCom != null) { ri = iCom.write(ss, sso, true, true, r1); }
            if (iFeig != null) { ri = iFeig.write(ss, sso, true, true, r1); }

            if (!isAck(r1, ri, 0xa8, cmd2, pUid, 18))
            {
                return r;
            }
            return true;
        }
        /// <summary>
        /// minlen covers status, cmd, cmd2, length and the 8-byte UID (at least 12 bytes). When
        /// pUid is null, the UID comparison is skipped.
        /// </summary>
        bool isAck(byte[] rxbuf, byte rxlen, byte cmd1, byte cmd2, byte[] pUid, int minlen)
        {
            bool r = false;
            int i;
            int k = 4;
            if (rxlen < minlen)
            {//Status,cmd,cmd2,len,uid,

                return r;
            }
            if (!iCmd.checkFrame(rxbuf, 0, rxlen))
            {
                return r;
            }

            if (rxbuf[1] != cmd1)
            {
                return r;
            }
            if (rxbuf[2] != cmd2)
            {
                return r;
            }
            if (pUid != null)
            {
                for (i = 0; i < pUid.Length; i++)
                {
                    if (rxbuf[k + i] != pUid[i])
                    {
                        return r;
                    }
                }

            }
            return true;
        }
        internal bool OpenDev()
        {
            bool r = false;
            if (iCom != null)
            {
                iCom.OpenDev(dstr);
                r = iCom.bfindDev; 
            }
            if (iFeig != null)
            {
                iFeig.OpenDev(dstr);
                r = iFeig.bfindDev; 
            }
            if (iHfr != null)
            {
                iHfr.OpenDev(dstr);
                r = iHfr.bfindDev; 
            }
            return r;
        }
        internal void CloseDev()
        {
            if (iHfr != null)
            {
                iHfr.CloseDev();
            }
            if (iCom != null)
            {
                iCom.CloseDev();
            }
            if (iFeig != null)
            {
                iFeig.CloseDev();
            }
        }
        //用using释放的IDisposable方法进行资源释放
        public void Dispose()
        {
            if (iHfr != null)
            {
                iHfr.CloseDev();
                iHfr = null;
            }
            if (iCom != null)
            {
                iCom.CloseDev();
                iCom = null;
            }
            if (iFeig != null)
            {
                iFeig.CloseDev();
                iFeig = null;
            }
        }
        /// <summary>
        /// Calls CloseObj before Close for each reader.
        /// </summary>
        internal void CloseObj()
        {
            if (iHfr != null)
            {
                iHfr.CloseObj();
                iHfr.Close();
            }
            if (iCom != null)
            {
                iCom.CloseObj();
                iCom.Close();
            }
            if (iFeig != null)
            {
                iFeig.CloseObj();
                iFeig.Close();
            }
        }
        internal void timer_tick()
        {
            if (iHfr != null)
            {
                iHfr.timer_tick();
            }
            if (iCom != null)
            {
                iCom.timer_tick();
            }
            if (iFeig != null)
            {
                iFeig.timer_tick();
            }
        }

        internal string getsReader()
        {
            string r = "";
            if (iHfr != null)
            {
                r= iHfr.getsReader();
            }
            if (iCom != null)
            {
                r = iCom.getsReader();
            }
            if (iFeig != null)
            {
                r = iFeig.getsReader();
            }
            return r;
        }

        /// <summary>
        /// Only the serial reader reports a firmware version; all others give 0.
        /// </summary>
        internal int getFWVer()
        {
            if (iCom != null)
            {
                return iCom.getFWVer();
            }
            return 0;
        }

        /// <summary>
        /// The reply is read into a local buffer and dropped. Only the serial reader is written to.
        /// </summary>
        internal void Write(byte[] buf)
        {
            byte rxlen;
            byte[] rxbuf=new byte[256];
            if (iCom != null)
            {
                rxlen=iCom.write(buf, (byte)buf.Length, true, true, rxbuf);
            }
        }
    }
    //温度R0 at25℃

    public class MyRT
    {
        /// <summary>
        /// Thermistor resistance in kΩ for 0..125 °C, one entry per degree. Index 25 is 100, the 25
        /// °C reference.
        /// </summary>
        double[] rt={346.69,328.43,311.27,295.11,279.9,265.57,252.08,239.35,227.36,216.04,
205.36,195.28,185.76,176.76,168.26,160.23,152.62,145.43,138.62,132.18,
126.07,120.29,114.81,109.61,104.68,100,95.561,91.346,87.344,83.541,
79.928,76.493,73.227,70.12,67.164,64.351,61.673,59.122,56.692,54.377,
52.17,50.066,48.059,46.145,44.318,42.574,40.909,39.32,37.801,36.35,
34.963,33.637,32.369,31.156,29.995,28.885,27.822,26.804,25.829,24.896,
24.001,23.143,22.321,21.533,20.777,20.052,19.356,18.689,18.048,17.432,
16.841,16.273,15.728,15.204,14.7,14.215,13.75,13.301,12.87,12.456,
12.057,11.673,11.303,10.946,10.603,10.273,9.9545,9.6477,9.3519,9.0668,
8.7918,8.5266,8.2708,8.0241,7.7859,7.5561,7.3342,7.12,6.9132,6.7134,
6.5205,6.334,6.1539,5.9798,5.8115,5.6488,5.4914,5.3393,5.1921,5.0497,
4.912,4.7787,4.6496,4.5247,4.4038,4.2867,4.1733,4.0634,3.957,3.8539,
3.754,3.6571,3.5633,3.4723,3.384,3.2984}
;
        int pmax = 126;//0~125℃
        double[] vrt = new double[126];//0~125℃
        double[] dvrt= new double[126];//0~125℃
        public MyRT()
        {
        }
        /// <summary>
        /// Beta equation, R(T) = R25 / exp(B/298.15 - B/(T+273.15)). At vt = 25 the exponent is 0,
        /// so the result equals vrt.
        /// </summary>
        public static int  t2r(int vt,int vb,int vrt)
        {
            double d;
            double b = vb;
            double rt = vrt;           
            d = b / 298.15 - b / (vt + 273.15);
            d= System.Math.Exp(d);
            d= rt/ d;
            int y = (int)Math.Round(d, MidpointRounding.AwayFromZero);
            return y;
        }
        /// <summary>
        /// Inverse of t2r: T = B*298.15 / (B - 298.15*ln(R25/R)) - 273.15. vr must be non-zero.
        /// </summary>
        public static int r2t(int vr,int vb,int vrt)
        {
            double d;
            double b = vb;
            double rt = vrt;           
            d = rt / vr;
            d= Math.Log(d);
            d= b - 298.15 * d;
            d = b *298.15 / d;
            d -=273.15;
            int y = (int)Math.Round(d, MidpointRounding.AwayFromZero);
            return y;
        }

        /// <summary>
        /// Runs only once per instance, because rt is overwritten in place.
        /// </summary>
        public void rt2c()
        {

            double p = 22;
            double v;
            double pu = (double)5000 ;
            for (int i = 0; i < pmax; i++)
            {
                v=rt[i];
                // kΩ to units of 8 Ω: 100 kΩ becomes 12500. The largest entry, 346.69, becomes
                // about 43336, which still fits in UInt16.
                rt[i] = v*1000/8;
                // Divider output for 5000 full scale with a 22 kΩ partner: 100 kΩ gives about
                // 4098.
                v= (double)(v * pu / (v +p));
                vrt[i] = v;
                if (i > 0)
                {
                    dvrt[i] = vrt[i] - vrt[i - 1];
                }
                else
                {
                    dvrt[i] = 0;
                }
            }
            create_file(@"d:\work\nbpower\rt.c", "rt", rt, pmax, "unit:8Ω");
        }
        /// <summary>
        /// Emits a C array of len UINT16 values, ten per row, with a row number after each full
        /// row. Fractions are truncated.
        /// </summary>
        public void create_file(string fn, string vn, double[] dx, int len, string msg)
        {
            int i;
            string tmp;
            ushort v;
            StreamWriter ss = new StreamWriter(fn);
            try
            {
                tmp = "#include \t\"Common.h\"\n";
                tmp += "/* " + msg + "*/\n";
                tmp += "const UINT16 " + vn + "[]={" + "\n \t \t ";
                for (i = 0; i < len; i++)
                {
                    v = (UInt16)dx[i];
                    tmp += "\t" + v.ToString() + ",";
                    if (((i + 1) % 10) == 0)
                    {
                        tmp += ("\t/*" + (i / 10).ToString() + "*/\n \t \t ");
                    }
                }
                tmp += "\n};";
                tmp += " \t \t /* ";
                for (i = 0; i < 10; i++)
                {
                    v = (UInt16)i;
                    tmp += "\t0000" + v.ToString() + " ,";
                }
                tmp += "*/\n";
                ss.Write(tmp);
                ss.Close();
            }
            finally
            {
                if (ss != null) ((IDisposable)ss).Dispose();
            }
        }
    }
    

    [DataContract]
    public class MySW
    {
        [DataMember]
        public int tag { get; set; }
        [DataMember]
        public string smid { get; set; }
        [DataMember]
        public int ver { get; set; }
        [DataMember]
        public string url { get; set; }
        [DataMember]
        public string md5 { get; set; }
        public MySW(string smid)
        {
            this.smid = smid;//SMID不允许升级，只做比对，防止误操作
        }
        public string Json()
        {
            // The replace turns keys such as "<tag>k__BackingField" into "tag". Only text in that
            // form inside quotes is changed.
            string sret = MyJson.ObjectToJson(this);
            //只需替换双引号内的
            sret = sret.Replace("\"<", "\"").Replace(">k__BackingField\"", "\"");
            return sret;
        }
    }

  
}
