/*
 * Converts between NTC thermistor temperature and resistance with the B-parameter equation around
 * 25 °C in t2r and r2t. rt2c and create_file turn a fixed table of 126 values into a C source
 * array.
 */
using System;
using System.IO;

namespace Config
{
    //温度R0 at25℃

    public class MyRT
    {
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
        /// Computes R = R25 / exp(B/298.15 − B/T), with T in kelvin. At vt 25 the exponent is 0 and
        /// the result equals vrt, and higher temperatures give lower resistance. The result is
        /// rounded half away from zero.
        /// </summary>
        public static int  t2r(int vt,int vb,int vrt)
        {
            double d;
            double b = vb;
            double rt = vrt;           
            d = b / 298.15 - b / (vt + 273.15);
            d= System.Math.Exp(d);
            d= rt/ d;
            return (int)Math.Round(d, MidpointRounding.AwayFromZero);
        }
        /// <summary>
        /// Inverse of t2r, T = B·298.15 / (B − 298.15·ln(R25/R)) − 273.15, so vr equal to vrt gives
        /// 25. A vr of 0 makes the log infinite and the result −273.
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
            return (int)Math.Round(d, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rewrites rt in place as value·1000/8 (346.69 becomes 43336.25) before writing it, so a
        /// second call scales values that are already scaled. vrt gets the divider value
        /// v·5000/(v+22), which is about 4098.4 for 100. dvrt gets that value's step from the
        /// previous entry, with 0 for the first.
        /// </summary>
        public void rt2c()
        {

            double p = 22;
            double v;
            double pu = 5000;
            for (int i = 0; i < pmax; i++)
            {
                v=rt[i];
                rt[i] = v*1000/8;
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
        /// Builds the whole text in memory and writes it at once: an include line, msg inside a
        /// comment, then a const UINT16 array named vn. Its values are truncated to UInt16
        /// (43336.25 becomes 43336) and written ten per line, each line tagged with its row index.
        /// A closing comment lists column labels 0 to 9. The finally disposes the writer even if
        /// building the text throws.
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
}
