/*
 * Converts values to and from a packed form whose low 13 bits hold a mantissa and bits 13..15 a
 * power-of-two exponent, or to scaled integers when bfloat is false. Packed current and voltage
 * conversions store their exponents in static fields that the power conversions read, so setUvi,
 * or both with bfloat true, must run first; this state is shared by all callers.
 */
using System;

namespace Config
{
    public class MyFloat
    {
        private static int uv = 0;
        private static int ui = 0;

        static public void setUvi(uint v, uint i)
        {
            current2float(i, true);
            volt2float(v, true);
        }

        /// <summary>
        /// Halves until the value fits in 13 bits, counting the halvings: 20000 becomes 5000 after
        /// two, packed as 5000 | 2 &lt;&lt; 13 = 0x5388. Shifted-out bits are lost.
        /// </summary>
        public static uint uint2float(uint x)
        {
            uint index = 0;
            uint temp;
            temp = x;
            while (temp > 8191)
            {
                index++;
                temp >>= 1;
            }
            temp = temp | index << 13;
            return temp;
        }

        /// <summary>
        /// 0x5388 gives 5000 &lt;&lt; 2 = 20000; only three exponent bits are read.
        /// </summary>
        public static uint float2uint(uint x)
        {
            uint val;
            uint unit;

            val = x & 0x1FFF;
            unit = (x >> 13) & 0x07;
            val <<= (int)unit;
            return val;
        }

        /// <summary>
        /// Packed current is scaled by 10 first and its exponent kept in ui; the plain form divides
        /// by 4.
        /// </summary>
        public static uint current2float(uint i, bool bfloat)
        {
            uint val = 0;
            if (bfloat)
            {
                val = i * 10;
                val = uint2float(val);
                ui = getUnit(val);
            }
            else
            {
                val = i >> 2;
            }
            return val;
        }

        private static int getUnit(uint x)
        {
            return (int)(x >> 13) & 0x7;
        }


        public static uint volt2float(uint v, bool bfloat)
        {
            uint val = 0;
            if (bfloat)
            {
                val = v * 1000;
                val = uint2float(val);
                uv = getUnit(val);
            }
            else
            {
                val = (v * 125) >> 1;
            }
            return val;
        }

        /// <summary>
        /// Divides p * 15625 by 2 to the power ui + uv + 9; with both exponents 0, p = 512 gives
        /// 15625.
        /// </summary>
        public static uint power2float(uint p, bool bfloat)
        {
            uint val = 0;
            if (bfloat)
            {
                double t = (double)p * 15625;
                int bValue = 1 << (ui + uv + 9);

                t = t / bValue;
                val = (uint)Math.Round(t, 0, MidpointRounding.AwayFromZero); ;
            }
            else
            {
                val = p / 10;
            }
            return val;
        }

        public static uint float2current(uint i, bool bfloat)
        {
            uint val = 0;
            if (bfloat)
            {
                val = float2uint(i);
            }
            else
            {
                val = i << 2;
                val = val * 10;
            }
            return val;
        }

        /// <summary>
        /// Both paths end by dividing by 100 with rounding, so packed 0x5388 gives 20000, then 200.
        /// </summary>
        public static uint float2volt(uint v, bool bfloat)
        {
            uint val = v;
            if (bfloat)
            {
                val = float2uint(v);
            }
            else
            {
                val = v << 4;
            }

            {
                float f;
                f = val;
                f = f / 100;
                val = (uint)Math.Round(f, 0, MidpointRounding.AwayFromZero);
            }

            return val;
        }

        /// <summary>
        /// With both exponents 0, p = 78125 shifts to 20000000 and gives 256.
        /// </summary>
        public static uint float2power(uint p, bool bfloat)
        {
            uint val = 0;
            if (bfloat)
            {
                int b = ui + uv + 8;
                val = p << b;
                double dou;
                dou = val;
                dou = dou / 78125;
                val = (uint)Math.Round(dou, 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                val = p;
            }
            return val;
        }

        static public double getdouble(double x, int wei)
        {
            double t;
            t = Math.Round(x, wei, MidpointRounding.AwayFromZero);

            return t;
        }
    }
}
