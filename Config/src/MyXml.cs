/*
 * Xml2Cfg looks a part number up in the map rows, finds the Models entry with the matching driver
 * name, and loads the XML. getCfg lays the header and records into one 4096-byte buffer, which is
 * saved as the XML file's name with .cfg in outpath. getCfg returns the first failing
 * enum_code_xml code. Every outcome goes through result, which sets erstr, prints it, and makes
 * Xml2Cfg true only for code 0. Records are built one after another in a shared 64-byte scratch
 * buffer, and record turns each into a frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Config
{
    /// <summary>
    /// One row of the map file: part number, driver name.
    /// </summary>
    public class MyPlm
    {
        public string Privivik;
        public string Brivovik;
    }

    /// <summary>
    /// Turns a driver's settings XML (the layout MyXmlLog writes) into a .cfg: the 8-byte header
    /// (configMap), then ':' A0 records, each the inverse of MyXmlLog's decoder for it.
    /// </summary>
    public class MyXml
    {
        public List<MyPlm> lplm = new List<MyPlm>();
        private ArrayList lmod = new ArrayList();
        private MyCmd iCmd = new MyCmd(false);
        private string outpath;
        private uint uiVer;
        private uint drvVer;
        private string erstr = "";
        /// <summary>
        /// Taken from a MyXmlLog built with null and 0 arguments, so fade-time strings are looked
        /// up in the same list that class uses.
        /// </summary>
        private string[] fdtime = new MyXmlLog(null, null, 0, null, null, null).fdtime;

        public MyXml(string mapfn)
        {
            InitPara(mapfn);
        }

        public MyXml(string spn, string outpath, uint uiVer, uint drvVer, string mapfn)
        {
            InitPara(spn, outpath, uiVer, drvVer, mapfn);
        }

        public void InitPara(string spn, string outpath, uint uiVer, uint drvVer, string mapfn)
        {
            this.outpath = outpath;
            this.uiVer = uiVer;
            this.drvVer = drvVer;
            InitPara(mapfn);
        }

        /// <summary>
        /// Reads the map (one "part number,driver name" a line) and the models list.
        /// </summary>
        public void InitPara(string mapfn)
        {
            lplm.Clear();
            lmod.Clear();
            // The models list is filled before the map file is checked. A missing map therefore
            // leaves lplm empty, and every Xml2Cfg then fails with ER_NOMAP.
            MyUtil.getclmod(lmod);
            if (mapfn == null || !File.Exists(mapfn))
                return;
            foreach (string line in File.ReadAllLines(mapfn))
            {
                string[] vals = line.Split(',');
                // Lines with fewer than two fields or an empty first field are skipped and further
                // fields are ignored. With duplicate part numbers, Find later takes the first row.
                if (vals.Length >= 2 && vals[0].Trim() != "")
                    lplm.Add(new MyPlm { Privivik = vals[0].Trim(), Brivovik = vals[1].Trim() });
            }
        }

        public string getErStr()
        {
            return erstr;
        }

        public void CloseObj()
        {
            lplm.Clear();
            lmod.Clear();
        }

        private bool result(int code, string str)
        {
            // 0 keeps str as the message; positive codes are named from enum_code_xml and negative
            // ones from enum_code_cmd.
            if (code == 0)
                erstr = str;
            else if (code > 0)
                erstr = ((enum_code_xml)code).ToString() + " " + str;
            else
                erstr = ((enum_code_cmd)code).ToString() + " " + str;
            Console.WriteLine(erstr);
            return code == 0;
        }

        public bool Xml2Cfg(string xmlFile, string spn)
        {
            MyPlm plm = lplm.Find(x => x.Privivik == spn);
            if (plm == null)
                return result((int)enum_code_cmd.ER_NOMAP, spn);
            Models md = null;
            foreach (Models x in lmod)
            {
                if (x.mname == plm.Brivovik)
                {
                    md = x;
                    break;
                }
            }
            if (md == null)
                return result((int)enum_code_cmd.ER_NOMODEL, plm.Brivovik);
            // outpath is only set by the five-argument InitPara, so an instance built from a map
            // file alone stops here.
            if (outpath == null || !Directory.Exists(outpath))
                return result((int)enum_code_xml.ER_INVALD_DIR, outpath);
            byte[] buf = new byte[4096];
            int len;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(xmlFile);
                // A missing Device node makes getCfg throw, and the catch reports it as
                // ER_XML_FILE; the same happens for any other missing element that is
                // dereferenced.
                XmlNode dev = doc.SelectSingleNode("/Datalogging/Device");
                int code = getCfg(dev, md, buf, out len);
                if (code != 0)
                    return result(code, xmlFile);
            }
            catch (Exception e)
            {
                return result((int)enum_code_xml.ER_XML_FILE, xmlFile + " " + e.Message);
            }
            // File.Create overwrites an existing .cfg of that name. Nothing is written when getCfg
            // failed.
            string fn = Path.Combine(outpath, Path.GetFileNameWithoutExtension(xmlFile) + ".cfg");
            try
            {
                using (FileStream f = File.Create(fn))
                    f.Write(buf, 0, len);
            }
            catch (Exception e)
            {
                return result((int)enum_code_xml.ER_GEN_CFG, fn + " " + e.Message);
            }
            return result(0, fn);
        }

        private int getCfg(XmlNode dev, Models md, byte[] buf, out int offset)
        {
            // The buffer is newly allocated, so the bytes between the model id and
            // HEADER_END_INDEX stay zero; records start at that index.
            offset = 0;
            offset = MyUtil.val2buf(buf, offset, 1, uiVer);
            offset = MyUtil.val2buf(buf, offset, 1, drvVer);
            offset = MyUtil.val2buf(buf, offset, 2, md.mid);
            offset = (int)configMap.HEADER_END_INDEX;

            XmlNode info = dev.SelectSingleNode("DeviceInfo");
            XmlElement dt = (XmlElement)dev.SelectSingleNode("Parameter/Dimming/DimmingType");
            byte[] d = new byte[64];
            int n = 0;

            // 0x01 ratio: ratio word, dim type, options, power, fade time
            uint io = num(info, "MaxCurrent");
            // The current must lie between a tenth of md.iomax and md.iomax: with iomax 1050, 105
            // passes and 104 fails as too low.
            if (io > md.iomax)
                return (int)enum_code_xml.ER_High_CURR;
            if (io * 10 < md.iomax)
                return (int)enum_code_xml.ER_LOW_CURR;
            // Per-mille of the model's maximum, rounded to even on ties: io 700 of 1050 gives 667.
            uint vrmax = (uint)Math.Round(io * 1000.0 / md.iomax);
            uint rmin = num(info, "Min_Out_Ratio") & 0x3F;
            // Drivers above version 22 get rmin in bits 10–15 and vrmax in bits 0–9, so rmin 5
            // with vrmax 667 gives 5787. Older drivers get only the low 8 bits of vrmax, placed in
            // the high byte.
            n = iCmd.val2buf(d, n, 2, drvVer > 22 ? (rmin << 10) | vrmax : (vrmax & 0xFF) << 8);
            // dimTypes and dimCodes are parallel, so "Timing_DALI" at index 6 becomes 0x14. An
            // unknown name is an XML error, and a missing DimmingType element throws.
            int dimtype = Array.IndexOf(dimTypes, dt.GetAttribute("DimmingType"));
            if (dimtype < 0)
                return (int)enum_code_xml.ER_XML_FILE;
            dimtype = dimCodes[dimtype];
            n = iCmd.val2buf(d, n, 1, (uint)dimtype);
            uint opt = 0;
            // Each option bit needs the exact text shown; a missing element leaves the bit clear.
            if (text(dev, "Parameter/Dimming/DimmingCurve") == "Linear")
                opt |= (uint)enum_const.MASK_BIT_DIMC;
            if (text(dt, "Power_On_Level") == "False")
                opt |= (uint)enum_const.MASK_BIT_NPOL;
            if (text(dt, "System_Failure_Level") == "False")
                opt |= (uint)enum_const.MASK_BIT_NSFL;
            if (text(dt, "BusPower") == "True")
                opt |= (uint)enum_const.MASK_BIT_BPON;
            n = iCmd.val2buf(d, n, 1, opt);
            MyFloat.setUvi(md.uomax, md.iomax);
            // MaxPower is multiplied by 10 before conversion, so "40W" goes in as 400.
            n = iCmd.val2buf(d, n, 2, MyFloat.power2float(num(info, "MaxPower") * 10, true));
            // A trailing s is trimmed before the lookup, so "2.8s" looks for "2.8". An unlisted
            // value is stored as 0, and a missing FadeTime element throws.
            int fd = Array.IndexOf(fdtime, text(info, "FadeTime").TrimEnd('s'));
            n = iCmd.val2buf(d, n, 1, (uint)(fd < 0 ? 0 : fd));
            // The ratio record is already in buf when a feature check below fails, but Xml2Cfg
            // then saves nothing.
            offset = record(buf, offset, 0x01, d, n);

            if ((opt & (uint)enum_const.MASK_BIT_BPON) != 0 && !md.check_jobs((ulong)enum_mfun.F_BUS_POWER))
                return (int)enum_code_xml.ER_NA_BiPower;
            if ((dimtype & (int)enum_dimtype.SIG_DIM) != 0 && !md.check_jobs((ulong)enum_mfun.F_SIGNAL_DIM))
                return (int)enum_code_xml.ER_NA_ZEROTENV;
            if ((dimtype & (int)enum_dimtype.AC_DIM) != 0 && !md.check_jobs((ulong)enum_mfun.F_AC_DIM))
                return (int)enum_code_xml.ER_NA_AMP;

            // 0x09 timing: midnight, mode, 7 x (time, level in 0.5 %), reference days
            if ((dimtype & (int)enum_dimtype.TIMING_DIM) != 0)
            {
                n = 0;
                string mode = text(dt, "TimmingDimmingType");
                // minutes counts from startdt and wraps over midnight: a time equal to startdt
                // gives 0, and one minute earlier gives 1439. A missing Midnight uses "00:00".
                n = iCmd.val2buf(d, n, 2, minutes(text(dt, "Midnight") ?? "00:00"));
                n = iCmd.val2buf(d, n, 1, mode == "Virtual_Midnight" ? 1u : mode == "Self_Adaption" ? 2u : 0u);
                // Each "=hh:mm" and "=n" is taken in document order. Only the first seven pairs
                // are used, and fewer than seven of either is an error. A level of 50 is stored as
                // 100.
                MatchCollection th = Regex.Matches(text(dt, "Timer") ?? "", @"=(\d+:\d+)");
                MatchCollection tr = Regex.Matches(text(dt, "Dimming") ?? "", @"=(\d+)");
                if (th.Count < 7 || tr.Count < 7)
                    return (int)enum_code_xml.ER_XML_FILE;
                for (int i = 0; i < 7; i++)
                {
                    n = iCmd.val2buf(d, n, 2, minutes(th[i].Groups[1].Value));
                    n = iCmd.val2buf(d, n, 1, uint.Parse(tr[i].Groups[1].Value) * 2);
                }
                n = iCmd.val2buf(d, n, 1, num(dt, "RefDays"));
                offset = record(buf, offset, 0x09, d, n);
            }

            // 0x0A constant lumen: on, 14 x (time, ratio)
            XmlNode lac = dev.SelectSingleNode("Parameter/Constant_Lumen");
            if (lac != null)
            {
                if (!md.check_jobs((ulong)enum_mfun.F_LAC))
                    return (int)enum_code_xml.ER_NA_CLO;
                // The same pattern is used for 14 pairs. A missing Timer_KHours or Dimming_percent
                // element throws and becomes ER_XML_FILE. The record is 29 bytes: the on byte and
                // 28 values.
                MatchCollection lt = Regex.Matches(text(lac, "Timer_KHours"), @"=(\d+)");
                MatchCollection lr = Regex.Matches(text(lac, "Dimming_percent"), @"=(\d+)");
                if (lt.Count < 14 || lr.Count < 14)
                    return (int)enum_code_xml.ER_XML_FILE;
                n = iCmd.val2buf(d, 0, 1, 1);
                for (int i = 0; i < 14; i++)
                {
                    n = iCmd.val2buf(d, n, 1, uint.Parse(lt[i].Groups[1].Value));
                    n = iCmd.val2buf(d, n, 1, uint.Parse(lr[i].Groups[1].Value));
                }
                offset = record(buf, offset, 0x0A, d, n);
            }

            // 0x0B driver OTP: on, start and end temperature, output ratio
            XmlElement otp = (XmlElement)dev.SelectSingleNode("Parameter/Over_Temperature_Protection/Driver_Over_Temperature_Protection");
            // A record is produced only when the element's own attribute of the same name is
            // exactly "True".
            if (otp != null && otp.GetAttribute("Driver_Over_Temperature_Protection") == "True")
            {
                n = iCmd.val2buf(d, 0, 1, 1);
                n = iCmd.val2buf(d, n, 1, num(otp, "Driver_Start_Derating_Temperature"));
                n = iCmd.val2buf(d, n, 1, num(otp, "Driver_End_Derating_Temperature"));
                n = iCmd.val2buf(d, n, 1, num(otp, "Over_Temperature_Protection_OutRatio"));
                offset = record(buf, offset, 0x0B, d, n);
            }

            // 0x16 lamps NTC: on, start and end resistance / 8, ratio, B, R25 in kOhm
            XmlElement ntc = (XmlElement)dev.SelectSingleNode("Parameter/Over_Temperature_Protection/Lamps_Over_Temperature_Protection");
            if (ntc != null && ntc.GetAttribute("Lamps_Over_Temperature_Protection") == "True")
            {
                // The first of the two Driver_Start_Derating_Temperature nodes supplies the B
                // constant and the second the start temperature; the end temperature comes from
                // Driver_End_Derating_Temperature.
                XmlNodeList ts = ntc.SelectNodes("Driver_Start_Derating_Temperature");
                if (ts.Count < 2)
                    return (int)enum_code_xml.ER_XML_FILE;
                int b = (int)number(ts[0].InnerText);
                int rt = (int)num(ntc, "Resistance_at_25_Celsius");
                n = iCmd.val2buf(d, 0, 1, 1);
                // R25 is given in kOhm and multiplied by 1000. The resistance is divided by 8 and
                // rounded, so a start of 25 with R25 100 gives 100000 / 8 = 12500.
                n = iCmd.val2buf(d, n, 2, (uint)Math.Round(MyRT.t2r((int)number(ts[1].InnerText), b, rt * 1000) / 8.0));
                n = iCmd.val2buf(d, n, 2, (uint)Math.Round(MyRT.t2r((int)num(ntc, "Driver_End_Derating_Temperature"), b, rt * 1000) / 8.0));
                n = iCmd.val2buf(d, n, 1, num(ntc, "Over_Temperature_Protection_OutRatio"));
                n = iCmd.val2buf(d, n, 2, (uint)b);
                n = iCmd.val2buf(d, n, 2, (uint)rt);
                offset = record(buf, offset, 0x16, d, n);
            }

            // 0x1F input (AC dimming)
            if ((dimtype & (int)enum_dimtype.AC_DIM) != 0)
            {
                // Four 2-byte voltages and two 1-byte currents, ten bytes in all, in the order
                // read.
                n = iCmd.val2buf(d, 0, 2, num(dt, "UnderVoltage"));
                n = iCmd.val2buf(d, n, 2, num(dt, "OverVoltage"));
                n = iCmd.val2buf(d, n, 2, num(dt, "Start_Input_Voltage"));
                n = iCmd.val2buf(d, n, 1, num(dt, "Start_Output_Current"));
                n = iCmd.val2buf(d, n, 2, num(dt, "Cutoff_Input_Voltage"));
                n = iCmd.val2buf(d, n, 1, num(dt, "Cutoff_Output_Current"));
                offset = record(buf, offset, 0x1F, d, n);
            }

            // 0x27 control phase: mode << 4 | signal, level, hold time in s, fade time
            if ((dimtype & (int)enum_dimtype.PHASE_DIM) != 0)
            {
                string cpm = text(dt, "Control_Phase_Mode");
                // Mode 2 with a permanent signal gives the byte 0x21; any other mode text gives
                // mode 0.
                uint m = cpm == "Control Phase mode1" ? 1u : cpm == "Control Phase mode2" ? 2u : 0u;
                n = iCmd.val2buf(d, 0, 1, (m << 4) | (text(dt, "Control_Phase_Signal") == "Permanent Signal" ? 1u : 0u));
                n = iCmd.val2buf(d, n, 1, num(dt, "Control_Phase_Out"));
                // "1h 2m 3s" gives 3723 seconds; text that does not match all three parts gives 0.
                Match hms = Regex.Match(text(dt, "Control_Phase_Hold_Time") ?? "", @"(\d+)h\s*(\d+)m\s*(\d+)s");
                uint hold = hms.Success ? uint.Parse(hms.Groups[1].Value) * 3600 + uint.Parse(hms.Groups[2].Value) * 60 + uint.Parse(hms.Groups[3].Value) : 0;
                n = iCmd.val2buf(d, n, 2, hold);
                n = iCmd.val2buf(d, n, 1, num(dt, "Control_Phase_FadeTime"));
                offset = record(buf, offset, 0x27, d, n);
            }

            // 0x21, 0x22 luminaire information
            XmlNode lum = dev.SelectSingleNode("Luminaire_Info");
            if (lum != null)
            {
                // Record 0x21 is 57 bytes: GTIN 6, ID 8, format 2 (stored minus 3), year and week
                // 1 each, four powers 2 each, output 3, CRI 1, CCT 2, light type 1 and a 24-byte
                // colour.
                n = iCmd.val2buf(d, 0, 6, (ulong)number(text(lum, "Luminaire_Manufacturer_GTIN")));
                n = iCmd.val2buf(d, n, 8, (ulong)number(text(lum, "Luminaire_Identification_Number")));
                n = iCmd.val2buf(d, n, 2, num(lum, "Content_Format_ID") - 3);
                // For "nWeek yYear" the year byte comes before the week byte. Without a match,
                // year 0 and week 1 are stored.
                Match wy = Regex.Match(text(lum, "Luminaire_Date_Of_Manufacture") ?? "", @"(\d+)Week\s*(\d+)Year");
                n = iCmd.val2buf(d, n, 1, wy.Success ? uint.Parse(wy.Groups[2].Value) : 0);
                n = iCmd.val2buf(d, n, 1, wy.Success ? uint.Parse(wy.Groups[1].Value) : 1);
                n = iCmd.val2buf(d, n, 2, num(lum, "Luminaire_InputPower"));
                n = iCmd.val2buf(d, n, 2, num(lum, "Luminaire_MinDimOutPower"));
                n = iCmd.val2buf(d, n, 2, num(lum, "Luminaire_MinInputPower"));
                n = iCmd.val2buf(d, n, 2, num(lum, "Luminaire_MaxInputPower"));
                n = iCmd.val2buf(d, n, 3, num(lum, "Luminaire_NLOutput"));
                n = iCmd.val2buf(d, n, 1, num(lum, "Luminaire_CRI"));
                n = iCmd.val2buf(d, n, 2, num(lum, "Luminaire_CCT"));
                n = iCmd.val2buf(d, n, 1, num(lum, "Luminaire_LightType"));
                n = ascii(d, n, text(lum, "Luminaire_Color"), 24);
                offset = record(buf, offset, 0x21, d, n);
                // 0x22 reuses d from offset 0 and holds only the 60-byte identification text.
                n = ascii(d, 0, text(lum, "Luminaire_Identiffication"), 60);
                offset = record(buf, offset, 0x22, d, n);
            }
            return 0;
        }

        private static readonly string[] dimTypes = { "Dimming", "NB_Dim", "DALI", "Timing_Dim", "Timing_Signal", "Timing_NB", "Timing_DALI", "ACdim", "Control Phase", "IMCU" };
        private static readonly int[] dimCodes = { 0x01, 0x02, 0x04, 0x10, 0x11, 0x12, 0x14, 0x20, 0x40, 0x80 };

        private int record(byte[] buf, int offset, byte cmd2, byte[] data, int n)
        {
            // set_cmd wraps the n data bytes in an A0 frame with this cmd2 and port 0, in an array
            // of n + 8 bytes. writeCmd puts len bytes of it at offset and returns the offset the
            // next record starts from.
            byte[] frame = new byte[n + 8];
            byte off, len;
            iCmd.set_cmd((byte)enum_cmd1.CMD_BRIVOVIK_WR_A0, cmd2, (byte)n, data, frame, out off, out len, 0);
            return iCmd.writeCmd(buf, offset, frame, len);
        }

        private static int ascii(byte[] d, int n, string s, int len)
        {
            // Writes s as exactly len ASCII bytes: longer text is cut, and shorter or null text is
            // padded with zeros. Returns n + len.
            byte[] b = Encoding.ASCII.GetBytes(s ?? "");
            for (int i = 0; i < len; i++)
                d[n + i] = i < b.Length ? b[i] : (byte)0;
            return n + len;
        }

        /// <summary>
        /// "HH:mm" as minutes after MyUtil.startdt (15:00).
        /// </summary>
        private static uint minutes(string hhmm)
        {
            // Adding 1440 and taking the remainder keeps the result in 0..1439 when hhmm falls
            // earlier in the day than startdt.
            TimeSpan t = TimeSpan.Parse(hhmm) - MyUtil.ToDateTime(MyUtil.startdt).TimeOfDay;
            return (uint)(((int)t.TotalMinutes + 1440) % 1440);
        }

        private static string text(XmlNode node, string path)
        {
            // A missing node yields null rather than throwing; callers either test for null or
            // fail later when they use it.
            XmlNode x = node.SelectSingleNode(path);
            return x == null ? null : x.InnerText.Trim();
        }

        /// <summary>
        /// The number a value starts with, without its unit: "1050mA" gives 1050.
        /// </summary>
        private static decimal number(string s)
        {
            // A sign or leading text is not matched, so "-5" and "abc" give 0, as does null.
            Match m = Regex.Match(s ?? "", @"^\s*\d+(\.\d+)?");
            return m.Success ? decimal.Parse(m.Value, System.Globalization.CultureInfo.InvariantCulture) : 0;
        }

        private static uint num(XmlNode node, string path)
        {
            // Math.Round on a decimal rounds half to even: "2.5" gives 2 and "3.5" gives 4.
            return (uint)Math.Round(number(text(node, path)));
        }
    }
}
