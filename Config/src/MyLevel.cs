/*
 * Converts dimming levels into output percentages using three 255-entry curves scaled with 32768
 * as full output: linear, power-of-ten, and quadratic lifted by a minimum. getl254, or getl200 for
 * a 0–200 input, scales a curve value by rmax percent and raises it to the curve point getLevel
 * finds for rmin. It then returns the result as a percentage with one decimal. getl254 first calls
 * RefreshLevel, so ilevel3 keeps the last rmin used, and that is what getLevel and updatePHM later
 * read for curve 2. level2c writes the power-of-ten curve to a binary file.
 */
using System;
using System.IO;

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

        /// <summary>
        /// Indexes 1 to 254 hold curve values. Index 0 is never written and stays 0; getLevel
        /// compares against it when it steps down to k = 1.
        /// </summary>
        int[] ilevel1 = new int[255];
        int[] ilevel2 = new int[255];
        int[] ilevel3 = new int[255];
        /// <summary>
        /// lmax - 1 = 254 is the top index, so ilevel1 reaches exactly 32768 there (254 * 32768 /
        /// 254).
        /// </summary>
        int lmax = 255;

        public MyLevel()
        {
            for (int i = 1; i < 255; i++)
            {
                double c, d, e;
                c = i * 32768.0 / (lmax - 1);
                // The exponent runs from -1 at i = 1 to 2 at i = 254, so d spans 10^-1 to 10^2
                // percent of 32768. After rounding that is 33 at the bottom and 32768 at the top.
                d = (i - 1) * 3.0 / 253.0 - 1;
                d = System.Math.Pow(10.0, d);
                d = d * 32768.0 / 100.0;

                // Quadratic curve lifted by a fixed 3025 out of 65025 (255 squared); i = 1 gives
                // about 1525 and i = 254 about 32410.
                e = (0.95 * i * i + 3025) * 32768.0 / 65025;

                // AwayFromZero rounding sends exact halves up for these positive values.
                ilevel1[i] = (int)System.Math.Round(c, MidpointRounding.AwayFromZero);
                ilevel2[i] = (int)System.Math.Round(d, MidpointRounding.AwayFromZero);
                ilevel3[i] = (int)System.Math.Round(e, MidpointRounding.AwayFromZero);
            }
        }

        public void RefreshLevel(byte rmin)//接SW中minbrightness
        {
            int j, se;
            double c, d, e;
            // se is rmin percent of 65025 in integer arithmetic, and mse is the share left. With
            // rmin 10, se is 6502 and j = 1 gives about 3277, roughly 10 percent of 32768. Higher
            // j rises toward full scale.
            se = 65025 * System.Convert.ToInt16(rmin) / 100;
            double mse = (65025.0 - se) / 65025.0;
            for (j = 1; j < 255; j++)
            {
                // ilevel1 and ilevel2 come out the same as in the constructor; only ilevel3
                // depends on rmin.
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
        public double getl200(byte i200, byte rmax, byte rmin, int linear)
        {
            // Maps the 0–200 input onto the 0–254 index range first, so 100 becomes 127.
            byte i254 = i200i254(i200);
            return getl254(i254, rmax, rmin, linear);
        }
        public double getl254(byte i254, byte rmax, byte rmin, int linear)
        {
            int[] ilevel = new int[16];

            // Rebuilds the curves for this rmin before any read, so the getLevel search below uses
            // the same ilevel3. The rebuilt curve then stays in place for later getLevel and
            // updatePHM calls.
            RefreshLevel(rmin);

            // Only linear values 1, 0 and 2 choose a curve: ilevel1, ilevel2 and ilevel3 in turn.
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
            // r is rmax percent of 32768: rmax 100 gives 32768 and rmax 50 gives 16384.
            l = rmax;
            l <<= 15;
            r = (ushort)(l / 100);
            d = (ushort)ilevel[i];
            l = r;
            l *= d;
            // Multiplying by r and shifting right 15 scales the curve value by rmax percent. With
            // rmax 50 and ilevel1[127] = 16384, d becomes 8192.
            d = (ushort)(l >> 15);
            // The curve value at the index getLevel finds for rmin is the lowest output allowed.
            byte lminx = getLevel(rmin, linear);
            e = (ushort)ilevel[lminx];
            if (d < e)
            {
                d = e;
            }
            // Dropping 3 bits maps 0–32768 to 0–4096, and tr becomes that as a percent truncated
            // to tenths. d 32768 gives 4096 and 100.0; d 16384 gives 50.0.
            l = (uint)((d >> 3));//8 bit precission
            Double tr = l * 100;
            tr /= 4096;
            l = (uint)(tr * 10);
            tr = l;
            tr /= 10;
            tr = System.Math.Round(tr, 1, MidpointRounding.AwayFromZero);
            return tr;
        }


        public byte updatePHM(byte ratioMin,byte var_dimmingCurve)
        {
            // A ratioMin of 100 or more leaves all four properties untouched and returns the
            // previous var_PHM, which is 0 before any update.
            if(ratioMin< 100)
            {
                PHM_Linear = getLevel(ratioMin, 1);
                PHM_logarithm = getLevel(ratioMin, 0);
                // Curve 2 is searched in ilevel3 as last rebuilt, so this result depends on the
                // rmin of the most recent RefreshLevel or getl254 call.
                PHM_dmxlogarithm = getLevel(ratioMin, 2);
                // A var_dimmingCurve other than 0, 1 or 2 still updates the three curve properties
                // but leaves var_PHM as it was.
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

        byte i200i254(byte i200)
        {
            ushort m = i200;
            // Integer division truncates: 1 gives 254 / 200 = 1, and 199 gives 252.
            m = (ushort)(i200 * 254);
            m /= 200;
            return (byte)m;
        }

        /// <summary>
        /// Binary-searches the chosen rising curve for the lowest index whose value reaches ratio
        /// percent of 32768.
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
            // d is the target: ratio 50 gives 16384, which equals ilevel1[127], so the first pass
            // returns 127.
            d = (ushort)(l / 100);
            // The search starts at index 127 with a step that halves, rounding up, through 64, 32
            // and so on down to 1, then stays at 1. The loop ends through one of the returns or
            // when k hits 0 or 254.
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
                    // When the target is above ilevel[k], k+1 is the answer if ilevel[k+1] reaches
                    // the target; otherwise k moves up by the step.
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
                    // When the target is below ilevel[k], the answer is k-1 on an exact match, or
                    // k if ilevel[k-1] is already below the target; otherwise k moves down.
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
                // Stopping at 0 or 254 keeps k-1 and k+1 inside the table on the next pass. Ratio
                // 100 climbs through 191, 223, 239, 247, 251 and 253, then returns 254.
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
            // Writes all 255 entries of ilevel2 through create_file.
            create_file("D:\\work\\SPROM2.bin", "level2", ilevel2, lmax, "logarithm dimmer , level2[254] max =32768");
        }
        void create_file(string fn, string vn, int[] dx, int len, string msg)
        {
            // Two bytes per entry give 510 bytes for 255 entries.
            byte[] buf = new byte[len * 2];
            int offset = 0;
            uint v;
            // File.Create replaces any existing file at that path.
            FileStream ss = File.Create(fn);
            try
            {
                // Entries go out in swapped pairs: index 1 then 0, 3 then 2, up to 253 then 252.
                // The last entry, 254, follows alone, and each value takes two bytes as
                // MyUtil.val2buf lays them out.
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
}
