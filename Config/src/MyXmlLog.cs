/*
 * Reads a binary driver configuration file, decodes its header and tagged records into the public
 * string, bool and list fields, and writes those fields as an XML data log with one Device element
 * per NFC UID. GenerateXmlLog drives the work. openCfg reads up to 4096 bytes, getCfg walks the
 * records and passes each one to a get_ decoder, and xml_device turns the shared fields into
 * elements. The decoders talk to each other only through these fields, so a later record
 * overwrites values set by an earlier one. Model data from a PARA_00 or RATIO_01 record must be in
 * place before power values are decoded. Fields are not reset between decodes, so a file that
 * lacks a record keeps whatever an earlier decode left.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;

namespace Config
{
    /// <summary>
    /// One instance holds the decoded state of one configuration file; after getCfgPara or openCfg
    /// the public cfg_ fields can also be read directly, without writing a log.
    /// </summary>
    public class MyXmlLog
    {
        /// <summary>
        /// inpath is the configuration file that GenerateXmlLog decodes; xmlpath is a directory
        /// prefix joined directly to the log file name, so it needs its own trailing separator.
        /// </summary>
        private string inpath;
        private string xmlpath;
        /// <summary>
        /// Batch size from the caller. It is written as BatchSize in every device and, together
        /// with the length of cfg_nfcuid, limits how many devices are logged.
        /// </summary>
        public ulong quality;
        private string orderRefer1;
        private string orderRefer2;
        private string FileName;
        private string model;
        private string hardware;
        private string firmware;
        private string nfc_tag;
        private string gtin;
        /// <summary>
        /// Decoded values kept as display text. Each get_ decoder fills its own group and
        /// xml_device writes them as they stand; where a unit is appended, a field that no record
        /// has set gives just the unit, such as "mA".
        /// </summary>
        public string cfg_drvname;
        public string cfg_CfgVersion;
        public string cfg_HWversion;
        public string cfg_FWversion;
        public string cfg_GTIN;
        public string cfg_MaxIo;
        public string cfg_MaxVo;
        public string cfg_MaxPo;
        public string cfg_rmin;
        public string cfg_fadetime;
        public string cfg_DimmingType = "";
        public string cfg_DimmingCurve;
        public string cfg_POL;
        public string cfg_SFL;
        public string cfg_BusPower;
        public string cfg_CP_mode;
        public string cfg_CP_signal;
        public string cfg_CP_out;
        public string cfg_CP_holdtime;
        public string cfg_CP_FadeTime;
        public string cfg_TimmingDimmingType;
        public string cfg_ptma;
        public string cfg_poth;
        public string cfg_midnight;
        public string cfg_refDays;
        public string cfg_DrvOTP_T1;
        public string cfg_DrvOTP_T2;
        public string cfg_DrvOTP_Outratio;
        public string cfg_Ntc_Rt;
        public string cfg_Ntc_B;
        public string cfg_Ntc_R1;
        public string cfg_Ntc_R2;
        public string cfg_Ntc_OutRatio;
        public string cfg_Vac_low;
        public string cfg_Vac_high;
        public string cfg_Vac_start;
        public string cfg_startCurrent;
        public string cfg_Vac_off;
        public string cfg_offCurrent;
        public string cfg_LuminaireGTIN;
        public string cfg_LuminaireNum;
        public string cfg_Content_Format_ID;
        public string cfg_LuminaireYear;
        public string cfg_LuminaireWeek;
        public string cfg_InputPower;
        public string cfg_MinDimOutPower;
        public string cfg_MinInputPower;
        public string cfg_MaxInputPower;
        public string cfg_NLOutput;
        public string cfg_CRI;
        public string cfg_CCT;
        public string cfg_LightType;
        public string cfg_LuminaireColor;
        public string cfg_Identiffication;
        /// <summary>
        /// Flags that decide which optional blocks xml_device writes: driver OTP details, lamp OTP
        /// details, the Constant_Lumen block and Luminaire_Info.
        /// </summary>
        public bool cfg_DrvOTP;
        public bool cfg_LampsOTP;
        public bool cfg_LAC;
        public bool cfg_luminaire_info;
        /// <summary>
        /// Seven timing-dimming times as "HH:mm" and their ratios, cleared and refilled by each
        /// TIMING_DIM_09 record.
        /// </summary>
        public ArrayList cfg_Lth = new ArrayList();
        public ArrayList cfg_Ltr = new ArrayList();
        /// <summary>
        /// Fourteen LAC timer and ratio bytes held as boxed uint values, cleared and refilled by
        /// each LAC_0A record.
        /// </summary>
        public ArrayList cfg_Lact = new ArrayList();
        public ArrayList cfg_Lacr = new ArrayList();
        /// <summary>
        /// Record reader shared by all decoders. buf2val reads a field of the given byte count at a
        /// position and returns the position just past it, and each decoder chains these calls to
        /// walk its record.
        /// </summary>
        public MyCmd iCmd = new MyCmd(false);
        /// <summary>
        /// Model table that getModel searches by product ID.
        /// </summary>
        private ArrayList lmod = new ArrayList();
        /// <summary>
        /// NFC UIDs, one per device to log. The list passed to the constructor is kept by
        /// reference, not copied.
        /// </summary>
        public  ArrayList cfg_nfcuid = new ArrayList();
        /// <summary>
        /// Driver version byte from the header; setRatio uses it to choose between two layouts of
        /// the ratio word.
        /// </summary>
        private byte cfg_nVerDrv;
        /// <summary>
        /// Maximum output ratio from setRatio, used as a factor over 1000 when the model current is
        /// scaled into cfg_MaxIo.
        /// </summary>
        private uint cfg_vrmax;
        /// <summary>
        /// Model for the most recently decoded product ID; init_Uvi reads its voltage and current
        /// limits.
        /// </summary>
        private Models md;
        private string cmd_version = "ConfigureXmLLog_V1.0";
        /// <summary>
        /// Fade times in seconds as text, indexed by the low nibble of a fade byte, so nibble 7
        /// gives "6" and nibble 15 gives "90"; the 16 entries cover every nibble value.
        /// </summary>
        public string[] fdtime = new string[16] { "0", "0.7", "1", "1.4", "2", "3", "4", "6", "8", "11", "16", "23", "32", "45", "64", "90" };

        /// <summary>
        /// Only stores its arguments; nothing is read until openCfg, getCfgPara or GenerateXmlLog
        /// runs.
        /// </summary>
        public MyXmlLog(string inpath,string xmlpath,ulong quality,string orderRefer1,string orderRefer2,ArrayList cfg_nfcuid)
        {
            this.inpath = inpath;
            this.xmlpath = xmlpath;
            this.quality = quality;
            this.orderRefer1 = orderRefer1;
            this.orderRefer2 = orderRefer2;
            this.cfg_nfcuid = cfg_nfcuid;
        }

        /// <summary>
        /// Decodes cfg_path into the fields if the file exists and returns quietly if it does not;
        /// the caller is not told whether decoding worked.
        /// </summary>
        public void getCfgPara(string cfg_path)
        {
            if (System.IO.File.Exists(cfg_path))
            {
                this.openCfg(cfg_path);
            }
            else
            {
                return;
            }
        }

        /// <summary>
        /// Reads at most the first 4096 bytes with a single Read call and decodes them. Returns
        /// true only when at least one byte was read and getCfg finished. Any exception, such as a
        /// missing file or a decode error, is swallowed and gives false. An empty file also gives
        /// false and leaves the fields unchanged.
        /// </summary>
        public bool openCfg(string fn)
        {
            bool flag = false;
            try
            {
                byte[] buf = new byte[4096];
                System.IO.FileStream f = System.IO.File.Open(fn, System.IO.FileMode.Open);
                if (!(f == null))
                {
                    // A file longer than the buffer is decoded only up to 4096 bytes, and a short
                    // read decodes only what this one call returned.
                    int len = f.Read(buf, 0, 4096);
                    // Closed before decoding, so a decode error does not leave the file open.
                    f.Close();
                    if (len > 0)
                    {
                        // getCfg is given len, not 4096, so it never walks the unused tail of the
                        // buffer.
                        getCfg(buf, len);
                        flag = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return flag;
        }

        /// <summary>
        /// Decodes the fixed header, then walks the tagged records that start at
        /// configMap.HEADER_END_INDEX. findCmd moves offset to the next record and returns its
        /// length. The bytes at offset+1 and offset+2 select the decoder, and offset then skips the
        /// whole record. Records with other codes are stepped over without being read. The header
        /// PID is kept in mid and used only when a RATIO_01 record arrives.
        /// </summary>
        private void getCfg(byte[] buf, int len)
        {
            int offset = 0;
            int cmdlen = 0;

            // lmod is passed to MyUtil.getclmod before any record is decoded, so this runs ahead
            // of every getModel lookup.
            int smod = MyUtil.getclmod(lmod);

            enum_cmd1 cmd1;
            byte cfg_DV;
            byte version;
            byte cfg_conv;
            enum_cmd2 cmd2;
            uint temp;
            uint mid;

            // Header byte 0 is the configuration version and byte 1 is the driver version.
            iCmd.buf2val(buf, 0, 1, out temp);
            cfg_conv = (byte)temp;
            iCmd.buf2val(buf, 1, 1, out temp);/* 驱动版本 */
            version = (byte)temp;

            cfg_nVerDrv = version;
            // The two nibbles of the version byte give major and minor, so 0x23 becomes "V2.3".
            // The config version is built as "V0." + value + "40", so 5 becomes "V0.540".
            cfg_FWversion = "V" + Convert.ToString((version >> 4) & 0X0F) + "." + Convert.ToString(version & 0X0F);
            cfg_CfgVersion = "V0." + Convert.ToString(cfg_conv) + "40";

            iCmd.buf2val(buf, 2, 2, out temp);/* Product ID */
            mid = temp;
            iCmd.buf2val(buf, 4, 1, out temp);/* 比例dt2 */
            cfg_DV = (byte)temp;

            offset = (int)configMap.HEADER_END_INDEX;

            while (len > offset)
            {
                cmdlen = iCmd.findCmd(buf, ref offset, len);
                // findCmd reports that no further record exists by leaving offset at or past len.
                if (offset >= len)
                {
                    break;
                }
                cmd1 = (enum_cmd1)buf[offset + 1];
                cmd2 = (enum_cmd2)buf[offset + 2];
                // Only records whose first command byte is CMD_BRIVOVIK_WR_A0 are decoded; the
                // second byte picks the block.
                if ((cmd1 == enum_cmd1.CMD_BRIVOVIK_WR_A0) && (cmd2 == enum_cmd2.BRIVOVIK_PARA_00))
                { get_para(buf, offset, cmdlen); }
                else if ((cmd1 == enum_cmd1.CMD_BRIVOVIK_WR_A0) && (cmd2 == enum_cmd2.BRIVOVIK_RATIO_01))
                {
                    // The model is looked up by the header PID before get_ratio runs, because
                    // get_ratio calls init_Uvi, which reads md.
                    md = getModel(mid);
                    // The F_NFC_D4i bit of the model job flags decides whether the Luminaire_Info
                    // block is written for each device.
                    cfg_luminaire_info = Convert.ToBoolean(md.jobs & (ulong)enum_mfun.F_NFC_D4i);
                    cfg_drvname = md.mname;
                    cfg_HWversion = md.hwid;
                    get_ratio(buf, offset, cmdlen);
                    // Rated model current scaled by the ratio that get_ratio just set. For
                    // example, iomax 700 with cfg_vrmax 500 gives Math.Round(350.0), which is
                    // logged as 350.
                    cfg_MaxIo = Convert.ToString(Math.Round((double)md.iomax * cfg_vrmax / 1000.0));
                    cfg_MaxVo = Convert.ToString(md.uomax);
                }
                else if ((cmd1 == enum_cmd1.CMD_BRIVOVIK_WR_A0) && (cmd2 == enum_cmd2.BRIVOVIK_TIMING_DIM_09))
                { get_timingdim(buf, offset, cmdlen); }
                else if ((cmd1 == enum_cmd1.CMD_BRIVOVIK_WR_A0) && (cmd2 == enum_cmd2.BRIVOVIK_LAC_0A))
                { get_lac(buf, offset, cmdlen); }
                else if ((cmd1 == enum_cmd1.CMD_BRIVOVIK_WR_A0) && (cmd2 == enum_cmd2.BRIVOVIK_OTP_0B))
                { get_otp(buf, offset, cmdlen); }
                else if ((cmd1 == enum_cmd1.CMD_BRIVOVIK_WR_A0) && (cmd2 == enum_cmd2.BRIVOVIK_NTC_16))
                { get_ntc(buf, offset, cmdlen); }
                else if ((cmd1 == enum_cmd1.CMD_BRIVOVIK_WR_A0) && (cmd2 == enum_cmd2.BRIVOVIK_INPUT_1F))
                { get_input(buf, offset, cmdlen); }
                else if ((cmd1 == enum_cmd1.CMD_BRIVOVIK_WR_A0) && (cmd2 == enum_cmd2.BRIVOVIK_LUMINAIRE1_21))
                { get_Luminaire1(buf, offset, cmdlen); }
                else if ((cmd1 == enum_cmd1.CMD_BRIVOVIK_WR_A0) && (cmd2 == enum_cmd2.BRIVOVIK_LUMINAIRE2_22))
                { get_Luminaire2(buf, offset, cmdlen); }
                else if ((cmd1 == enum_cmd1.CMD_BRIVOVIK_WR_A0) && (cmd2 == enum_cmd2.BRIVOVIK_ControlPhase_27))
                { get_controlphase(buf, offset, cmdlen); };
                // Advancing by the record length keeps the loop on record boundaries, whatever
                // number of bytes the decoder read.
                offset += cmdlen;
            }
        }

        /// <summary>
        /// Decodes a PARA_00 record. The length byte at offset+3 gates each field, and the
        /// thresholds rise, so any field that is read implies that every earlier field was read and
        /// pos is in the right place. The dimming type and start flags are held in reg1 and start
        /// and applied only in the PID branch.
        /// </summary>
        private void get_para(byte[] buf, int offset, int cmdlen)
        {
            uint temp, tlen;
            uint start = 0;
            uint reg1 = 0;
            ulong tgtin;//gtin
            int pos = offset + 3;
            pos = iCmd.buf2val(buf, pos, 1, out tlen);

            if (tlen > 1)/* >= 1 Out_Ratio  短字节   量化100% flash 0-100 ram 0-1023; */
            {
                pos = iCmd.buf2val(buf, pos, 2, out temp);
                // The ratio word comes first, so cfg_vrmax is ready for the current scaling later
                // in the same record.
                setRatio(temp, 1);

            }
            if (tlen > 2)/* >= 2 dim type 0x03DALI 0x02NB  0x01模拟(0-10V/PWM)*/
            {
                pos = iCmd.buf2val(buf, pos, 1, out temp);
                reg1 = temp;
            }
            if (tlen > 3)/* >= 3 dim curve PWM:POL芯片开机默认值(上电Soft Start定义);DALI:system start level*/
            {
                pos = iCmd.buf2val(buf, pos, 1, out temp);
                start = temp;
            }
            // A record too short to carry a PID leaves the model, dimming type and curve fields as
            // an earlier record set them.
            if (tlen > 5)/* >= 4 Module pid*/
            {
                pos = iCmd.buf2val(buf, pos, 2, out temp);
                // Replaces any model found by an earlier 0x01 record. getModel returns an empty
                // model when no entry has this PID.
                md = getModel(temp);
                cfg_drvname = md.mname;
                cfg_HWversion = md.hwid;
                cfg_luminaire_info = Convert.ToBoolean(md.jobs & (ulong)enum_mfun.F_NFC_D4i);
                cfg_DimmingType = getDimType(reg1);

                // Start flags: bit 0 picks the curve, bits 4 and 5 are logged inverted as POL and
                // SFL, and bit 6 is logged as it is. For example, 0x41 gives Linear, POL True, SFL
                // True and BusPower True.
                if ((start & 0X01) == 0X01)
                {
                    cfg_DimmingCurve = "Linear";
                }
                else
                { cfg_DimmingCurve = "Logistic"; }

                cfg_POL = Convert.ToString(!((start & 0X10) == 0X10));
                cfg_SFL = Convert.ToString(!((start & 0X20) == 0X20));
                cfg_BusPower = Convert.ToString((start & 0X40) == 0X40);
            }
            if (tlen > 11)/* >= 12 product gtin  u48 初始化为0xFFFFFFFFFFFF*/
            {
                // A 6-byte GTIN, read as a ulong and logged in decimal.
                pos = iCmd.buf2val(buf, pos, 6, out tgtin);
                cfg_GTIN = Convert.ToString(tgtin);
            }
            if (tlen > 13)/* >= 14 be current*/
            {
                pos = iCmd.buf2val(buf, pos, 2, out temp);
                // The current goes through MyFloat.float2current, is divided by 10 and is then
                // scaled by cfg_vrmax over 1000; it replaces any value set by a RATIO_01 record.
                cfg_MaxIo = Convert.ToString(MyFloat.float2current(temp, true) / 10 * cfg_vrmax / 1000);
            }
            if (tlen > 15)/* >= 16 be voltage*/
            {
                pos = iCmd.buf2val(buf, pos, 2, out temp);
                cfg_MaxVo = Convert.ToString(MyFloat.float2volt(temp, true) / 10);
            }
            if (tlen > 18)/* >= 19 be power*/
            {
                // One byte before the power field is skipped.
                pos++;
                pos = iCmd.buf2val(buf, pos, 2, out temp);
                // init_Uvi must run before float2power so that MyFloat has the model limits. md is
                // already set here, because any tlen above 18 has also passed the PID branch.
                init_Uvi();
                cfg_MaxPo = Convert.ToString(MyFloat.float2power(temp, true));
            }
            if (tlen > 27)/* >= 28 fadetime */
            {
                // Eight bytes between the power field and the fade byte are skipped.
                pos = pos + 8;
                pos = iCmd.buf2val(buf, pos, 1, out temp);
                // Only the low nibble selects the fade time, so the fdtime index is always 0 to
                // 15.
                cfg_fadetime = Convert.ToString(temp & 0X0f);
                cfg_fadetime = fdtime[Convert.ToInt32(cfg_fadetime)];
            }
            if (tlen > 28)/* >= 29 针对有多种调光功能的情况 */
            {
                // A count byte of 2, 3 or 4 is followed by one, two or three 2-byte parameters.
                // They are read only to move pos past them.
                pos = iCmd.buf2val(buf, pos, 1, out temp);
                if (temp == 0x02)/* 存储一个参数 */
                {
                    pos = iCmd.buf2val(buf, pos, 2, out temp);
                }
                else if (temp == 0x03)/* 存储两个参数 */
                {
                    pos = iCmd.buf2val(buf, pos, 2, out temp);
                    pos = iCmd.buf2val(buf, pos, 2, out temp);
                }
                else if (temp == 0x04)/* 存储三个参数 */
                {
                    pos = iCmd.buf2val(buf, pos, 2, out temp);
                    pos = iCmd.buf2val(buf, pos, 2, out temp);
                    pos = iCmd.buf2val(buf, pos, 2, out temp);
                }
            }
        }

        /// <summary>
        /// Decodes a RATIO_01 record with the same length-gated layout as the start of a PARA_00
        /// record. Here the dimming type and start flags are applied at once, and the power field
        /// follows the flags without a skipped byte or a PID.
        /// </summary>
        private void get_ratio(byte[] buf, int offset, int cmdlen)
        {
            uint temp, tlen;
            int pos = offset + 3;
            pos = iCmd.buf2val(buf, pos, 1, out tlen);

            if (tlen > 1)/* >= 1 Out_Ratio  短字节   量化100% flash 0-100 ram 0-1023; */
            {
                pos = iCmd.buf2val(buf, pos, 2, out temp);
                setRatio(temp, 1);

            }
            if (tlen > 2)/* >= 2 dim type 0x03DALI 0x02NB  0x01模拟(0-10V/PWM)*/
            {
                pos = iCmd.buf2val(buf, pos, 1, out temp);
                cfg_DimmingType = getDimType(temp);
            }
            if (tlen > 3)/* >= 3 dim curve PWM:POL芯片开机默认值(上电Soft Start定义);DALI:system start level*/
            {
                pos = iCmd.buf2val(buf, pos, 1, out temp);

                if ((temp & 0X01) == 0X01)
                {
                    cfg_DimmingCurve = "Linear";
                }
                else
                { cfg_DimmingCurve = "Logistic"; }

                cfg_POL = Convert.ToString(!((temp & 0X10) == 0X10));
                cfg_SFL = Convert.ToString(!((temp & 0X20) == 0X20));
                cfg_BusPower = Convert.ToString((temp & 0X40) == 0X40);
            }
            // getCfg set md just before calling this method, so init_Uvi has the model limits
            // here.
            if (tlen > 5)/* >= 5 be power*/
            {
                pos = iCmd.buf2val(buf, pos, 2, out temp);
                init_Uvi();
                cfg_MaxPo = Convert.ToString(MyFloat.float2power(temp, true));
            }
            if (tlen > 6)/* >= 6 fadetime */
            {
                pos = iCmd.buf2val(buf, pos, 1, out temp);
                cfg_fadetime = Convert.ToString(temp & 0X0f);
                cfg_fadetime = fdtime[Convert.ToInt32(cfg_fadetime)];
            }
        }

        /// <summary>
        /// Splits the 16-bit ratio word. For driver versions above 22 the maximum ratio is the low
        /// 10 bits; otherwise it is the high byte. The minimum ratio is bits 10 to 15 in both
        /// cases. For example, 0x0C64 gives cfg_vrmax 100 and cfg_rmin "3" on a newer driver, or
        /// cfg_vrmax 12 on an older one.
        /// </summary>
        private void setRatio(uint temp, int id)
        {
            uint ua;
            if (cfg_nVerDrv > 22)
            {
                ua = temp & 0X3FF;
                cfg_rmin = Convert.ToString((temp >> 10) & 0X3F);
            }
            else
            {
                ua = (temp >> 8) & 0XFF;
                cfg_rmin = Convert.ToString((temp >> 10) & 0X3F);
            }
            cfg_vrmax = ua;
        }

        /// <summary>
        /// Maps a dimming type byte to its log name; adding 0x10 to 0x01, 0x02 or 0x04 gives the
        /// Timing_ variant. Any other value gives the text "false", which xml_device writes as the
        /// DimmingType attribute with no child elements.
        /// </summary>
        private string getDimType(uint temp)
        {
            if (temp == 0x04)
            {
                return "DALI";
            }
            else if (temp == 0x14)
            {
                return "Timing_DALI";
            }
            else if (temp == 0x02)
            {
                return "NB_Dim";
            }
            else if (temp == 0x12)
            {
                return "Timing_NB";
            }
            else if (temp == 0x01)
            {
                return "Dimming";
            }
            else if (temp == 0x11)
            {
                return "Timing_Signal";
            }
            else if (temp == 0x10)
            {
                return "Timing_Dim";
            }
            else if (temp == 0x020)
            {
                return "ACdim";
            }
            else if (temp == 0x040)
            {
                return "Control Phase";
            }
            else if (temp == 0x80)
            {
                return "IMCU";
            }
            return "false";
        }

        /// <summary>
        /// Linear search of lmod in which the first entry with a matching mid wins.
        /// </summary>
        private Models getModel(uint mid)
        {
            for (int i = 0; i < this.lmod.Count; i++)
            {
                Models f = (Models)(this.lmod[i]);
                if (mid == f.mid)
                {
                    return f;
                }
            }
            // An unknown PID decodes on with no name and no limits.
            return new Models { mid = mid };
        }

        /// <summary>
        /// Hands the current model's voltage and current maxima to MyFloat.setUvi. Both decoders
        /// call it just before MyFloat.float2power.
        /// </summary>
        public void init_Uvi()
        {
            uint uomax = md.uomax;
            uint iomax = md.iomax;
            MyFloat.setUvi(uomax, iomax);
        }

        /// <summary>
        /// Decodes a TIMING_DIM_09 record from offset+4: a 2-byte midnight in minutes, a 1-byte
        /// mode, seven entries of a 2-byte time in minutes and a 1-byte ratio, and then a 1-byte
        /// reference day count. Each time is added to MyUtil.startdt, and only the clock part is
        /// kept.
        /// </summary>
        private void get_timingdim(byte[] buf, int offset, int cmdlen)
        {
            DateTime dt;
            DateTime sdt;
            ArrayList Lth = new ArrayList();
            ArrayList Ltr = new ArrayList();
            DateTime[] h = new DateTime[7];
            decimal[] r = new decimal[7];
            cfg_Lth.Clear();
            cfg_Ltr.Clear();
            uint tmp;
            int pos = offset + 4;
            // getPtma reads the same entries again from offset+7 to get the span between the first
            // and last times.
            cfg_ptma = Convert.ToString(getPtma(buf, offset));
            cfg_poth = "0";
            
            sdt = MyUtil.ToDateTime(MyUtil.startdt);

            pos = iCmd.buf2val(buf, pos, 2, out tmp);
            // AddMinutes may go past midnight, and HH:mm then shows the time on the next day. For
            // example, a start of 00:00 plus 1530 minutes gives "01:30".
            dt = sdt.AddMinutes(tmp);
            cfg_midnight=dt.ToString("HH:mm");

            pos = iCmd.buf2val(buf, pos, 1, out tmp);
            // Modes 1 and 2 have names; every other value is logged as "Timming".
            if (tmp == 1)
            {
                cfg_TimmingDimmingType= "Virtual_Midnight";
            }
            else if (tmp == 2)
            {
                cfg_TimmingDimmingType= "Self_Adaption";
            }
            else
            {
                cfg_TimmingDimmingType= "Timming";
            }

            for (int i = 0; i < 7; i++)
            {
                pos = iCmd.buf2val(buf, pos, 2, out tmp);
                dt = sdt.AddMinutes(tmp);
                h[i] = dt;
                cfg_Lth.Add(h[i].ToString("HH:mm"));
                pos = iCmd.buf2val(buf, pos, 1, out tmp);
                // Halving uses integer division, so a raw 101 is logged as 50.
                tmp = tmp / 2;
                r[i] = tmp;/* 以0.5%为单位 */
                cfg_Ltr.Add(Convert.ToString(r[i]));
            }
            pos = iCmd.buf2val(buf, pos, 1, out tmp);
            cfg_refDays = Convert.ToString(tmp);
        }

        /// <summary>
        /// Returns the minutes of the last timing entry minus those of the first. Starting at
        /// offset+7 skips the record header, the midnight word and the mode byte, and each pass
        /// reads a time and then the ratio byte after it. For example, a first time of 1080 and a
        /// last time of 1800 give 720.
        /// </summary>
        private uint getPtma(byte[] buf, int offset)
        {
            uint tmp;
            uint dawn = 0;
            uint dusk = 0x02D0;

            int pos = offset + 7;
            for (int i = 1; i < 8; i++)
            {
                pos = iCmd.buf2val(buf, pos, 2, out tmp);
                if (i == 1)
                {
                    dawn = tmp;
                }
                else if (i + 1 == 8)
                {
                    dusk = tmp;
                }
                pos = iCmd.buf2val(buf, pos, 1, out tmp);
            }
            tmp = dusk - dawn;
            return tmp;
        }

        /// <summary>
        /// Decodes a LAC_0A record: an enable byte, where any nonzero value counts as set, then 14
        /// pairs of timer and ratio bytes. The pairs are read even when LAC is off, but xml_device
        /// logs them only when cfg_LAC is true.
        /// </summary>
        private void get_lac(byte[] buf, int offset, int cmdlen)
        {
            uint temp;
            int pos = offset + 4;
            cfg_Lact.Clear();
            cfg_Lacr.Clear();

            pos = iCmd.buf2val(buf, pos, 1, out temp);/* LAC图是否设置 */
            if (temp == 0)
            {
                cfg_LAC = false;
            }
            else { cfg_LAC = true; }

            for (int i = 0; i < 14; i++)
            {
                pos = iCmd.buf2val(buf, pos, 1, out temp);
                cfg_Lact.Add(temp);
                pos = iCmd.buf2val(buf, pos, 1, out temp);
                cfg_Lacr.Add(temp);
            }
        }

        /// <summary>
        /// Decodes an OTP_0B record from offset+4: an enable byte in which only 1 counts as on, two
        /// temperature bytes and an output ratio byte, all logged as plain numbers.
        /// </summary>
        private void get_otp(byte[] buf, int offset, int cmdlen)
        {
            uint temp;
            int pos = offset + 4;
            pos = iCmd.buf2val(buf, pos, 1, out temp);/* Driver_OTP */
            cfg_DrvOTP = (temp == 1);
            
            pos = iCmd.buf2val(buf, pos, 1, out temp);
            cfg_DrvOTP_T1 = Convert.ToString(temp);
            pos = iCmd.buf2val(buf, pos, 1, out temp);
            cfg_DrvOTP_T2 = Convert.ToString(temp);

            pos = iCmd.buf2val(buf, pos, 1, out temp);/* Lamps_OTP_OutRatio */
            cfg_DrvOTP_Outratio = Convert.ToString(temp);
        }

        /// <summary>
        /// Decodes an NTC_16 record: an enable byte in which only 1 counts as on, two 2-byte
        /// temperature values, a 1-byte output ratio, a 2-byte B value and a 2-byte resistance. The
        /// resistance is logged raw but passed to MyRT.r2t multiplied by 1000, and each temperature
        /// value is passed multiplied by 8. For example, a raw resistance of 10 is logged as "10"
        /// and reaches r2t as 10000.
        /// </summary>
        private void get_ntc(byte[] buf, int offset, int cmdlen)
        {
            uint temp, Ntc_t1, Ntc_t2, Ntc_r;
            int pos = offset + 4;

            pos = iCmd.buf2val(buf, pos, 1, out temp);
            cfg_LampsOTP = (temp == 1);
            pos = iCmd.buf2val(buf, pos, 2, out Ntc_t1);
            pos = iCmd.buf2val(buf, pos, 2, out Ntc_t2);
            pos = iCmd.buf2val(buf, pos, 1, out Ntc_r);
            cfg_Ntc_OutRatio = Convert.ToString(Ntc_r);

            pos = iCmd.buf2val(buf, pos, 2, out Ntc_r);
            int ntc_B = (int)Ntc_r;
            cfg_Ntc_B = Convert.ToString(ntc_B);

            pos = iCmd.buf2val(buf, pos, 2, out Ntc_r);
            int Ntc_Rt = (int)Ntc_r * 1000;
            cfg_Ntc_Rt = Convert.ToString(Ntc_r);

            int Ntc_mt = (int)Ntc_t1 * 8;
            cfg_Ntc_R1 = Convert.ToString(MyRT.r2t(Ntc_mt, ntc_B, Ntc_Rt));

            Ntc_mt = (int)Ntc_t2 * 8;
            cfg_Ntc_R2 = Convert.ToString(MyRT.r2t(Ntc_mt, ntc_B, Ntc_Rt));
        }

        /// <summary>
        /// Decodes an INPUT_1F record: low, high and start voltages as 2-byte values, a 1-byte
        /// start current, a 2-byte cut-off voltage and a 1-byte cut-off current. xml_device writes
        /// them only for the ACdim type.
        /// </summary>
        private void get_input(byte[] buf, int offset, int cmdlen)
        {
            uint temp;
            int pos = offset + 4;

            pos = iCmd.buf2val(buf, pos, 2, out temp);
            cfg_Vac_low = Convert.ToString(temp);
            pos = iCmd.buf2val(buf, pos, 2, out temp);
            cfg_Vac_high = Convert.ToString(temp);
            pos = iCmd.buf2val(buf, pos, 2, out temp);
            cfg_Vac_start = Convert.ToString(temp);
            pos = iCmd.buf2val(buf, pos, 1, out temp);
            cfg_startCurrent = Convert.ToString(temp);
            pos = iCmd.buf2val(buf, pos, 2, out temp);
            cfg_Vac_off = Convert.ToString(temp);
            pos = iCmd.buf2val(buf, pos, 1, out temp);
            cfg_offCurrent = Convert.ToString(temp);
        }

        /// <summary>
        /// Decodes a LUMINAIRE1_21 record from offset+4. Most fields are range-checked and replaced
        /// by a fixed fallback when they are out of range or equal to their all-ones unset value.
        /// </summary>
        private void get_Luminaire1(byte[] buf, int offset, int cmdlen)
        {

            long temp1;
            ulong temp2;
            byte[] buff = new byte[24];
            uint temp;
            string Color;
            int pos = offset + 4;

            pos = iCmd.buf2val(buf, pos, 6, out temp1);
            // An all-ones 6-byte GTIN means unset and is logged as "0"; the 8-byte identification
            // number below is handled the same way.
            if (temp1 == 0xffffffffffff)
                cfg_LuminaireGTIN = "0";
            else
                cfg_LuminaireGTIN = Convert.ToString(temp1);

            pos = iCmd.buf2val(buf, pos, 8, out temp2);
            if (temp2 == 0xffffffffffffffff)
                cfg_LuminaireNum = "0";
            else
                cfg_LuminaireNum = Convert.ToString(temp2);

            pos = iCmd.buf2val(buf, pos, 2, out temp);
            try
            {
                // The stored value is logged plus 3, so a raw 0 gives "3".
                cfg_Content_Format_ID = Convert.ToString(temp + 3);
            }
            catch
            {
                cfg_Content_Format_ID = Convert.ToString(3);
            }

            pos = iCmd.buf2val(buf, pos, 1, out temp);
            // Years above 99 become 0.
            if (temp > 99)
                temp = 0;
            cfg_LuminaireYear = Convert.ToString(temp);

            pos = iCmd.buf2val(buf, pos, 1, out temp);
            // Weeks outside 1 to 53 become 1.
            if (temp > 53 || temp < 1)
                temp = 1;
            cfg_LuminaireWeek = Convert.ToString(temp);

            pos = iCmd.buf2val(buf, pos, 2, out temp);
            // 0xFFFF means unset and is logged as 0, for both input power and minimum dimmed
            // output power.
            if (temp == 0xffff)
                cfg_InputPower = Convert.ToString(0);
            else
                cfg_InputPower = Convert.ToString(temp);

            pos = iCmd.buf2val(buf, pos, 2, out temp);
            if (temp == 0xffff)
                cfg_MinDimOutPower = Convert.ToString(0);
            else
                cfg_MinDimOutPower = Convert.ToString(temp);

            pos = iCmd.buf2val(buf, pos, 2, out temp);
            // Input powers outside 90 to 480 become 90, for both the minimum and the maximum.
            if (temp > 480 || temp < 90)
                temp = 90;
            cfg_MinInputPower = Convert.ToString(temp);

            pos = iCmd.buf2val(buf, pos, 2, out temp);
            if (temp > 480 || temp < 90)
                temp = 90;
            cfg_MaxInputPower = Convert.ToString(temp);

            pos = iCmd.buf2val(buf, pos, 3, out temp);
            // Only the all-ones 3-byte value 0xFFFFFF is above 16777214, so only that marker
            // becomes 0.
            if (temp > 16777214)
                temp = 0;
            cfg_NLOutput = Convert.ToString(temp);

            pos = iCmd.buf2val(buf, pos, 1, out temp);
            // CRI above 100 becomes 1.
            if (temp > 100)
                temp = 1;
            cfg_CRI = Convert.ToString(temp);

            pos = iCmd.buf2val(buf, pos, 2, out temp);
            // CCT above 17000 becomes 1.
            if (temp > 17000)
                temp = 1;
            cfg_CCT = Convert.ToString(temp);

            pos = iCmd.buf2val(buf, pos, 1, out temp);
            cfg_LightType = Convert.ToString(temp);

            // 24 bytes of color text follow. They are decoded as ASCII and every NUL is removed,
            // not only trailing ones.
            for (int i = 0; i < 24; i++)
            {
                pos = iCmd.buf2val(buf, pos, 1, out temp);
                buff[i] = Convert.ToByte(temp);
            }

            Color = Encoding.ASCII.GetString(buff);
            cfg_LuminaireColor = Color.Replace("\0", "");
        }

        /// <summary>
        /// Decodes a LUMINAIRE2_22 record: 60 ASCII bytes from offset+4, with every NUL removed.
        /// </summary>
        private void get_Luminaire2(byte[] buf, int offset, int cmdlen)
        {
            int pos = offset + 4;
            string ident;
            byte[] buff = new byte[60];
            uint temp;

            for (int i = 0; i < 60; i++)
            {
                pos = iCmd.buf2val(buf, pos, 1, out temp);
                buff[i] = Convert.ToByte(temp);
            }

            ident = Encoding.ASCII.GetString(buff);
            cfg_Identiffication = ident.Replace("\0", "");
        }

        /// <summary>
        /// Decodes a ControlPhase_27 record: a mode byte, an activation level byte, a 2-byte hold
        /// time in seconds and a fade time byte.
        /// </summary>
        private void get_controlphase(byte[] buf, int offset, int cmdlen)
        { 
            uint temp, cfg_Hmod, cfg_Lmod;
            ushort ph, pm, ps;
            int pos = offset + 4;
            pos = iCmd.buf2val(buf, pos, 1, out temp);//Byte0:control_Phase_mode     高四位：调控相模式   低四位：调控相信号

            // The high nibble is the mode and the low nibble is the signal type; unknown values
            // fall back to deactivated and impulse.
            cfg_Hmod = temp >> 4;
            cfg_Lmod = temp & 0x0f;

            if (cfg_Hmod==0x00)
            {
                cfg_CP_mode ="Control Phase deactivated";
            }
            else if (cfg_Hmod == 0x01)
            {
                cfg_CP_mode ="Control Phase mode1" ;
            }
            else if (cfg_Hmod == 0x02)
            {
                cfg_CP_mode ="Control Phase mode2" ;
            }
            else
            {
                cfg_CP_mode ="Control Phase deactivated";
            }

            if (cfg_Lmod == 0x00 )
            {
                cfg_CP_signal ="impulse";
            }
            else if (cfg_Lmod == 0x01 )
            {
                cfg_CP_signal ="Permanent Signal" ;
            }
            else
            {
                cfg_CP_signal ="impulse";
            }

            pos = iCmd.buf2val(buf, pos, 1, out temp);//Byte1:control_phase Activation level
            cfg_CP_out =Convert.ToString(temp);

            pos = iCmd.buf2val(buf, pos, 2, out temp);//Byte2-3:control_phase hold time(H:M:S)
            // Splits the seconds into hours, minutes and seconds, so 3725 gives 1h 2m 5s. A 2-byte
            // value is at most 18 hours, so the byte casts hold every part.
            ph = (byte)(temp / 3600);
            pm = (byte)((temp % 3600) / 60);
            ps = (byte)((temp % 3600) % 60);
            cfg_CP_holdtime = "  "+Convert.ToString(ph) + "h  " + Convert.ToString(pm) + "m  " + Convert.ToString(ps)+"s  ";

            pos = iCmd.buf2val(buf, pos, 1, out temp);//Byte4:control_phase fade time
            // Logged with an "s" suffix and no unit conversion.
            cfg_CP_FadeTime = Convert.ToString(temp) + "s";

        }

        /// <summary>
        /// Decodes inpath first, so the logged values always come from that file. If it is missing
        /// or can't be decoded, no log is written and false is returned.
        /// </summary>
        public bool GenerateXmlLog()
        {
            if (!openCfg(inpath))
                return false;
            string strvalue,strdevicenum;
            XmlDocument doc = new XmlDocument();
            //write head
            XmlDeclaration declaration = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(declaration);

            //write root
            XmlElement root = doc.CreateElement(string.Empty, "Datalogging", string.Empty);

            // Created in the xmlns namespace so that they are written as xmlns:xsi and xmlns:xsd
            // declarations on the root.
            XmlAttribute cfg_xmlns_xsi = doc.CreateAttribute("xmlns", "xsi", "http://www.w3.org/2000/xmlns/");
            cfg_xmlns_xsi.Value = "http://www.w3.org/2001/XMLSchema-instance";
            root.Attributes.Append(cfg_xmlns_xsi);

            XmlAttribute cfg_xmlns_xsd = doc.CreateAttribute("xmlns", "xsd", "http://www.w3.org/2000/xmlns/");
            cfg_xmlns_xsd.Value = "http://www.w3.org/2001/XMLSchema";
            root.Attributes.Append(cfg_xmlns_xsd);

            XmlAttribute version = doc.CreateAttribute(string.Empty, "Version", string.Empty);
            version.Value = "1";
            root.Attributes.Append(version);
            
            doc.AppendChild(root);

            // Writes one Device per UID, numbered from 1, and stops at whichever of quality and
            // cfg_nfcuid.Count is smaller. For example, quality 5 with 3 UIDs writes devices 1 to
            // 3.
            for (ulong i = 0; i < quality; i++)
            {
                if (Convert.ToInt32(i) < cfg_nfcuid.Count)
                {
                    strvalue = Convert.ToString(cfg_nfcuid[Convert.ToInt32(i)]);
                    strdevicenum = Convert.ToString(Convert.ToInt32(i) + 1);
                    xml_device(doc, root, strvalue, strdevicenum);
                }
                else
                {
                    break;
                }
            }
            // xmlpath is joined without a separator, so "out\" with references "A" and "B" saves
            // "out\LOG-A-B.xml"; an existing file of that name is overwritten.
            FileName = "LOG-" + orderRefer1 + "-"+ orderRefer2 + ".xml";
            try
            {
                doc.Save(xmlpath + FileName);
                return true;
            }
            catch
            {
                // Any save error, such as a missing directory, gives false.
                return false;
            }
        }

        /// <summary>
        /// Builds one Device with ConfigurationData, DeviceInfo, Parameter and an optional
        /// Luminaire_Info, all from the shared fields. Apart from Datetime, which is read for each
        /// device, only the NFC UID and the device number differ between devices.
        /// </summary>
        private void xml_device(XmlDocument xmlDoc, XmlElement root, string NFCuid, string Devicenum)
        {
            XmlElement device = xmlDoc.CreateElement("", "Device", "");
            root.AppendChild(device);

            XmlElement ConfigurationData = xmlDoc.CreateElement("", "ConfigurationData", "");
            device.AppendChild(ConfigurationData);

            XmlElement cfg_Datetime = xmlDoc.CreateElement("", "Datetime", "");
            // Local time, in the current culture's default format.
            cfg_Datetime.InnerText = System.DateTime.Now.ToString();
            ConfigurationData.AppendChild(cfg_Datetime);

            XmlElement cfg_Configuration_Tools_Version = xmlDoc.CreateElement("", "Configuration_Tools_Version", "");
            cfg_Configuration_Tools_Version.InnerText = cfg_CfgVersion;
            ConfigurationData.AppendChild(cfg_Configuration_Tools_Version);

            XmlElement cfg_BatchSize = xmlDoc.CreateElement("", "BatchSize", "");
            // The full batch size is written even when fewer devices are logged.
            cfg_BatchSize.InnerText = Convert.ToString(quality);
            ConfigurationData.AppendChild(cfg_BatchSize);

            XmlElement cfg_DeviceNumber = xmlDoc.CreateElement("", "DeviceNumber", "");
            cfg_DeviceNumber.InnerText = Devicenum;
            ConfigurationData.AppendChild(cfg_DeviceNumber);

            XmlElement cfg_OrderRefer1 = xmlDoc.CreateElement("", "OrderRefer1", "");
            cfg_OrderRefer1.InnerText = orderRefer1;
            ConfigurationData.AppendChild(cfg_OrderRefer1);

            XmlElement cfg_OrderRefer2 = xmlDoc.CreateElement("", "OrderRefer2", "");
            cfg_OrderRefer2.InnerText = orderRefer2;
            ConfigurationData.AppendChild(cfg_OrderRefer2);

            XmlElement DeviceInfo = xmlDoc.CreateElement("", "DeviceInfo", "");
            device.AppendChild(DeviceInfo);

            XmlElement cfg_NFC_UID = xmlDoc.CreateElement("", "NFC_UID", "");
            cfg_NFC_UID.InnerText = NFCuid;
            DeviceInfo.AppendChild(cfg_NFC_UID);

            XmlElement cfg_DeviceName = xmlDoc.CreateElement("DeviceName");
            cfg_DeviceName.InnerText = cfg_drvname;
            DeviceInfo.AppendChild(cfg_DeviceName);

            XmlElement cfg_FirmwareRevision = xmlDoc.CreateElement("", "FirmwareRevision", "");
            cfg_FirmwareRevision.InnerText = cfg_FWversion;
            DeviceInfo.AppendChild(cfg_FirmwareRevision);

            // GTIN appears only when a PARA_00 record long enough to carry it has been decoded.
            if (cfg_GTIN != null)
            {
                XmlElement cfg_GTIN_ = xmlDoc.CreateElement("", "GTIN", "");
                cfg_GTIN_.InnerText = cfg_GTIN;
                DeviceInfo.AppendChild(cfg_GTIN_);
            }

            XmlElement cfg_MaxCurrent = xmlDoc.CreateElement("", "MaxCurrent", "");
            cfg_MaxCurrent.InnerText = cfg_MaxIo+"mA";
            DeviceInfo.AppendChild(cfg_MaxCurrent);

            XmlElement cfg_MaxVolt = xmlDoc.CreateElement("", "MaxVolt", "");
            cfg_MaxVolt.InnerText = cfg_MaxVo+"V";
            DeviceInfo.AppendChild(cfg_MaxVolt);

            XmlElement cfg_MaxPower = xmlDoc.CreateElement("", "MaxPower", "");
            cfg_MaxPower.InnerText = cfg_MaxPo+"W";
            DeviceInfo.AppendChild(cfg_MaxPower);

            XmlElement cfg_Min_Out_Ratio = xmlDoc.CreateElement("Min_Out_Ratio");
            cfg_Min_Out_Ratio.InnerText =  cfg_rmin+"%";
            DeviceInfo.AppendChild(cfg_Min_Out_Ratio);

            XmlElement cfg_FadeTime = xmlDoc.CreateElement("FadeTime");
            cfg_FadeTime.InnerText = cfg_fadetime+"s";
            DeviceInfo.AppendChild(cfg_FadeTime);

            XmlElement Parameter = xmlDoc.CreateElement("", "Parameter", "");
            device.AppendChild(Parameter);

            XmlElement cfg_Dimming = xmlDoc.CreateElement("Dimming");
            Parameter.AppendChild(cfg_Dimming);

            XmlElement cfg_DimmingType = xmlDoc.CreateElement("DimmingType");
            // The type is written as an attribute, and the settings for that type become child
            // elements of this element below.
            cfg_DimmingType.SetAttribute("DimmingType", this.cfg_DimmingType);
            cfg_Dimming.AppendChild(cfg_DimmingType);

            XmlElement cfg_DimmingCurve = xmlDoc.CreateElement("DimmingCurve");
            cfg_DimmingCurve.InnerText = this.cfg_DimmingCurve;
            cfg_Dimming.AppendChild(cfg_DimmingCurve);

            // this.cfg_DimmingType stays "" until a record sets it. The local variable of the same
            // name is the XML element.
            if (this.cfg_DimmingType.Equals("DALI"))
            {
                XmlElement cfg_Power_On_Level = xmlDoc.CreateElement("Power_On_Level");
                cfg_Power_On_Level.InnerText = cfg_POL;
                cfg_DimmingType.AppendChild(cfg_Power_On_Level);

                XmlElement cfg_System_Failure_Level = xmlDoc.CreateElement("System_Failure_Level");
                cfg_System_Failure_Level.InnerText = cfg_SFL;
                cfg_DimmingType.AppendChild(cfg_System_Failure_Level);

                XmlElement cfg_BusPower = xmlDoc.CreateElement("BusPower");
                cfg_BusPower.InnerText = this.cfg_BusPower;
                cfg_DimmingType.AppendChild(cfg_BusPower);
            }
            else if (this.cfg_DimmingType.Equals("Timing_DALI"))
            {
                XmlElement cfg_Power_On_Level = xmlDoc.CreateElement("Power_On_Level");
                cfg_Power_On_Level.InnerText = cfg_POL;
                cfg_DimmingType.AppendChild(cfg_Power_On_Level);

                XmlElement cfg_System_Failure_Level = xmlDoc.CreateElement("System_Failure_Level");
                cfg_System_Failure_Level.InnerText = cfg_SFL;
                cfg_DimmingType.AppendChild(cfg_System_Failure_Level);

                XmlElement cfg_BusPower = xmlDoc.CreateElement("BusPower");
                cfg_BusPower.InnerText = this.cfg_BusPower;
                cfg_DimmingType.AppendChild(cfg_BusPower);

                XmlElement TimmingDimmingType = xmlDoc.CreateElement("TimmingDimmingType");
                TimmingDimmingType.InnerText = cfg_TimmingDimmingType;
                cfg_DimmingType.AppendChild(TimmingDimmingType);

                XmlElement cfg_Timer = xmlDoc.CreateElement("Timer");
                // Needs the seven entries that a TIMING_DIM_09 record adds to cfg_Lth and cfg_Ltr;
                // with no such record the lists are empty and indexing them throws.
                cfg_Timer.InnerText = "  Timer1=" + Convert.ToString(cfg_Lth[0]) + "  Timer2=" + Convert.ToString(cfg_Lth[1]) + "  Timer3=" + Convert.ToString(cfg_Lth[2]) + "  Timer4=" + Convert.ToString(cfg_Lth[3]) + "  Timer5=" + Convert.ToString(cfg_Lth[4]) + "  Timer6=" + Convert.ToString(cfg_Lth[5]) + "  Timer7=" + Convert.ToString(cfg_Lth[6]);
                cfg_DimmingType.AppendChild(cfg_Timer);

                XmlElement cfg_dim = xmlDoc.CreateElement("Dimming");
                cfg_dim.InnerText = "  Dimming1=" + Convert.ToString(cfg_Ltr[0]) + "%  Dimming2=" + Convert.ToString(cfg_Ltr[1]) + "%  Dimming3=" + Convert.ToString(cfg_Ltr[2]) + "%  Dimming4=" + Convert.ToString(cfg_Ltr[3]) + "%  Dimming5=" + Convert.ToString(cfg_Ltr[4]) + "%  Dimming6=" + Convert.ToString(cfg_Ltr[5]) + "%  Dimming7=" + Convert.ToString(cfg_Ltr[6]) + "%";
                cfg_DimmingType.AppendChild(cfg_dim);

                // Virtual_Midnight logs both the midnight time and the reference days,
                // Self_Adaption logs only the days, and plain Timming logs neither.
                if (cfg_TimmingDimmingType.Equals("Virtual_Midnight"))
                {
                    XmlElement cfg_midnight = xmlDoc.CreateElement("Midnight");
                    cfg_midnight.InnerText = this.cfg_midnight;
                    cfg_DimmingType.AppendChild(cfg_midnight);

                    XmlElement cfg_RefDays = xmlDoc.CreateElement("RefDays");
                    cfg_RefDays.InnerText = cfg_refDays;
                    cfg_DimmingType.AppendChild(cfg_RefDays);
                }
                else if (cfg_TimmingDimmingType.Equals("Self_Adaption"))
                {
                    XmlElement cfg_RefDays = xmlDoc.CreateElement("RefDays");
                    cfg_RefDays.InnerText = cfg_refDays;
                    cfg_DimmingType.AppendChild(cfg_RefDays);
                }
            }
            else if (this.cfg_DimmingType.Equals("Control Phase"))
            {
                // Filled from a ControlPhase_27 record; without one, these elements are written
                // from unset fields.
                XmlElement cfg_Control_Phase_Mode = xmlDoc.CreateElement("Control_Phase_Mode");
                cfg_Control_Phase_Mode.InnerText = cfg_CP_mode;
                cfg_DimmingType.AppendChild(cfg_Control_Phase_Mode);

                XmlElement cfg_Control_Phase_Signal = xmlDoc.CreateElement("Control_Phase_Signal");
                cfg_Control_Phase_Signal.InnerText = cfg_CP_signal;
                cfg_DimmingType.AppendChild(cfg_Control_Phase_Signal);

                XmlElement cfg_Control_Phase_Out = xmlDoc.CreateElement("Control_Phase_Out");
                cfg_Control_Phase_Out.InnerText = cfg_CP_out;
                cfg_DimmingType.AppendChild(cfg_Control_Phase_Out);

                XmlElement cfg_Control_Phase_Hold_time = xmlDoc.CreateElement("Control_Phase_Hold_Time");
                cfg_Control_Phase_Hold_time.InnerText = cfg_CP_holdtime;
                cfg_DimmingType.AppendChild(cfg_Control_Phase_Hold_time);

                XmlElement cfg_Control_Phase_FadeTime = xmlDoc.CreateElement("Control_Phase_FadeTime");
                cfg_Control_Phase_FadeTime.InnerText = cfg_CP_FadeTime;
                cfg_DimmingType.AppendChild(cfg_Control_Phase_FadeTime);
            }
            else if (this.cfg_DimmingType.Equals("ACdim"))
            {
                // Values from an INPUT_1F record, with V or % appended.
                XmlElement cfg_UnderVoltage = xmlDoc.CreateElement("UnderVoltage");
                cfg_UnderVoltage.InnerText = cfg_Vac_low+"V";
                cfg_DimmingType.AppendChild(cfg_UnderVoltage);

                XmlElement cfg_OverVoltage = xmlDoc.CreateElement("OverVoltage");
                cfg_OverVoltage.InnerText = cfg_Vac_high+"V";
                cfg_DimmingType.AppendChild(cfg_OverVoltage);

                XmlElement cfg_Start_Input_Voltage = xmlDoc.CreateElement("Start_Input_Voltage");
                cfg_Start_Input_Voltage.InnerText = cfg_Vac_start+"V";
                cfg_DimmingType.AppendChild(cfg_Start_Input_Voltage);

                XmlElement cfg_Start_Output_Current = xmlDoc.CreateElement("Start_Output_Current");
                cfg_Start_Output_Current.InnerText = cfg_startCurrent+"%";
                cfg_DimmingType.AppendChild(cfg_Start_Output_Current);

                XmlElement cfg_Cutoff_Input_Voltage = xmlDoc.CreateElement("Cutoff_Input_Voltage");
                cfg_Cutoff_Input_Voltage.InnerText = cfg_Vac_off+"V";
                cfg_DimmingType.AppendChild(cfg_Cutoff_Input_Voltage);

                XmlElement cfg_Cutoff_Output_Current = xmlDoc.CreateElement("Cutoff_Output_Current");
                cfg_Cutoff_Output_Current.InnerText = cfg_offCurrent+"%";
                cfg_DimmingType.AppendChild(cfg_Cutoff_Output_Current);
            }

            else if (this.cfg_DimmingType.Equals("Timing_Dim"))
            {
                // The same timing content as Timing_DALI, with the same need for decoded timing
                // entries, but without the DALI level elements.
                XmlElement TimmingDimmingType = xmlDoc.CreateElement("TimmingDimmingType");
                TimmingDimmingType.InnerText = cfg_TimmingDimmingType;
                cfg_DimmingType.AppendChild(TimmingDimmingType);

                XmlElement cfg_Timer = xmlDoc.CreateElement("Timer");
                cfg_Timer.InnerText = "  Timer1=" + Convert.ToString(cfg_Lth[0]) + "  Timer2=" + Convert.ToString(cfg_Lth[1]) + "  Timer3=" + Convert.ToString(cfg_Lth[2]) + "  Timer4=" + Convert.ToString(cfg_Lth[3]) + "  Timer5=" + Convert.ToString(cfg_Lth[4]) + "  Timer6=" + Convert.ToString(cfg_Lth[5]) + "  Timer7=" + Convert.ToString(cfg_Lth[6]);
                cfg_DimmingType.AppendChild(cfg_Timer);

                XmlElement cfg_dim = xmlDoc.CreateElement("Dimming");
                cfg_dim.InnerText = "  Dimming1=" + Convert.ToString(cfg_Ltr[0]) + "%  Dimming2=" + Convert.ToString(cfg_Ltr[1]) + "%  Dimming3=" + Convert.ToString(cfg_Ltr[2]) + "%  Dimming4=" + Convert.ToString(cfg_Ltr[3]) + "%  Dimming5=" + Convert.ToString(cfg_Ltr[4]) + "%  Dimming6=" + Convert.ToString(cfg_Ltr[5]) + "%  Dimming7=" + Convert.ToString(cfg_Ltr[6]) + "%";
                cfg_DimmingType.AppendChild(cfg_dim);

                if (cfg_TimmingDimmingType.Equals("Virtual_Midnight"))
                {
                    XmlElement cfg_midnight = xmlDoc.CreateElement("Midnight");
                    cfg_midnight.InnerText = this.cfg_midnight;
                    cfg_DimmingType.AppendChild(cfg_midnight);

                    XmlElement cfg_RefDays = xmlDoc.CreateElement("RefDays");
                    cfg_RefDays.InnerText = cfg_refDays;
                    cfg_DimmingType.AppendChild(cfg_RefDays);
                }
                else if (cfg_TimmingDimmingType.Equals("Self_Adaption"))
                {
                    XmlElement cfg_RefDays = xmlDoc.CreateElement("RefDays");
                    cfg_RefDays.InnerText = cfg_refDays;
                    cfg_DimmingType.AppendChild(cfg_RefDays);
                }
            }
            
            XmlElement cfg_Over_Temperature_Protection = xmlDoc.CreateElement("Over_Temperature_Protection");
            Parameter.AppendChild(cfg_Over_Temperature_Protection);

            XmlElement cfg_Driver_Over_Temperature_Protection = xmlDoc.CreateElement("Driver_Over_Temperature_Protection");
            // The enable flag is an attribute, and the derating details are added under it only
            // when the flag is true.
            cfg_Driver_Over_Temperature_Protection.SetAttribute("Driver_Over_Temperature_Protection", Convert.ToString(cfg_DrvOTP));
            cfg_Over_Temperature_Protection.AppendChild(cfg_Driver_Over_Temperature_Protection);

            if (cfg_DrvOTP)
            {
                XmlElement cfg_Driver_Start_Derating_Temperature = xmlDoc.CreateElement("Driver_Start_Derating_Temperature");
                // Driver derating temperatures get a °C suffix and the output ratio gets a %
                // suffix.
                cfg_Driver_Start_Derating_Temperature.InnerText = cfg_DrvOTP_T1+"°C";
                cfg_Driver_Over_Temperature_Protection.AppendChild(cfg_Driver_Start_Derating_Temperature);

                XmlElement cfg_Driver_End_Derating_Temperature = xmlDoc.CreateElement("Driver_End_Derating_Temperature");
                cfg_Driver_End_Derating_Temperature.InnerText = cfg_DrvOTP_T2 + "°C";
                cfg_Driver_Over_Temperature_Protection.AppendChild(cfg_Driver_End_Derating_Temperature);

                XmlElement cfg_Over_Temperature_Protection_OutRatio = xmlDoc.CreateElement("Over_Temperature_Protection_OutRatio");
                cfg_Over_Temperature_Protection_OutRatio.InnerText = cfg_DrvOTP_Outratio+"%";
                cfg_Driver_Over_Temperature_Protection.AppendChild(cfg_Over_Temperature_Protection_OutRatio);
            }

            XmlElement cfg_Lamps_Over_Temperature_Protection = xmlDoc.CreateElement("Lamps_Over_Temperature_Protection");
            cfg_Lamps_Over_Temperature_Protection.SetAttribute("Lamps_Over_Temperature_Protection", Convert.ToString(cfg_LampsOTP));
            cfg_Over_Temperature_Protection.AppendChild(cfg_Lamps_Over_Temperature_Protection);

            if (cfg_LampsOTP)
            {
                // Lamp OTP logs the raw resistance, the B value, the two temperatures from
                // MyRT.r2t and the output ratio, in that order and with no units.
                XmlElement cfg_Resistance_at_25_Celsius = xmlDoc.CreateElement("Resistance_at_25_Celsius");
                cfg_Resistance_at_25_Celsius.InnerText =cfg_Ntc_Rt;
                cfg_Lamps_Over_Temperature_Protection.AppendChild(cfg_Resistance_at_25_Celsius);

                XmlElement cfg_Driver_Start_Derating_Temperature = xmlDoc.CreateElement("Driver_Start_Derating_Temperature");
                cfg_Driver_Start_Derating_Temperature.InnerText = cfg_Ntc_B;
                cfg_Lamps_Over_Temperature_Protection.AppendChild(cfg_Driver_Start_Derating_Temperature);

                XmlElement cfg_Driver_Derating_Temperature = xmlDoc.CreateElement("Driver_Start_Derating_Temperature");
                cfg_Driver_Derating_Temperature.InnerText = cfg_Ntc_R1;
                cfg_Lamps_Over_Temperature_Protection.AppendChild(cfg_Driver_Derating_Temperature);

                XmlElement cfg_Driver_End_Derating_Temperature = xmlDoc.CreateElement("Driver_End_Derating_Temperature");
                cfg_Driver_End_Derating_Temperature.InnerText = cfg_Ntc_R2;
                cfg_Lamps_Over_Temperature_Protection.AppendChild(cfg_Driver_End_Derating_Temperature);

                XmlElement cfg_Over_Temperature_Protection_OutRatio = xmlDoc.CreateElement("Over_Temperature_Protection_OutRatio");
                cfg_Over_Temperature_Protection_OutRatio.InnerText = cfg_Ntc_OutRatio;
                cfg_Lamps_Over_Temperature_Protection.AppendChild(cfg_Over_Temperature_Protection_OutRatio);
            }

            // Each Constant_Lumen line needs the 14 entries that a LAC_0A record adds. In this
            // class cfg_LAC is set only by get_lac, which always adds them, so the indexes are in
            // range here.
            if (cfg_LAC)
            {
                XmlElement cfg_Constant_Lumen = xmlDoc.CreateElement("Constant_Lumen");
                Parameter.AppendChild(cfg_Constant_Lumen);

                XmlElement cfg_Timer_KHours = xmlDoc.CreateElement("Timer_KHours");
                cfg_Timer_KHours.InnerText = "  Timer1=" + Convert.ToString(cfg_Lact[0]) + "  Timer2=" + Convert.ToString(cfg_Lact[1]) + "  Timer3=" + Convert.ToString(cfg_Lact[2]) + "  Timer4=" + Convert.ToString(cfg_Lact[3]) + "  Timer5=" + Convert.ToString(cfg_Lact[4]) + "  Timer6=" + Convert.ToString(cfg_Lact[5]) + "  Timer7=" + Convert.ToString(cfg_Lact[6]) + "  Timer8=" + Convert.ToString(cfg_Lact[7]) + "  Timer9=" + Convert.ToString(cfg_Lact[8]) + "  Timer10=" + Convert.ToString(cfg_Lact[9]) + "  Timer11=" + Convert.ToString(cfg_Lact[10]) + "  Timer12=" + Convert.ToString(cfg_Lact[11]) + "  Timer13=" + Convert.ToString(cfg_Lact[12]) + "  Timer14=" + Convert.ToString(cfg_Lact[13]);
                cfg_Constant_Lumen.AppendChild(cfg_Timer_KHours);

                XmlElement cfg_Dimming_percent = xmlDoc.CreateElement("Dimming_percent");
                cfg_Dimming_percent.InnerText = "  Ratio1=" + Convert.ToString(cfg_Lacr[0]) + "  Ratio2=" + Convert.ToString(cfg_Lacr[1]) + "  Ratio3=" + Convert.ToString(cfg_Lacr[2]) + "  Ratio4=" + Convert.ToString(cfg_Lacr[3]) + "  Ratio5=" + Convert.ToString(cfg_Lacr[4]) + "  Ratio6=" + Convert.ToString(cfg_Lacr[5]) + "  Ratio7=" + Convert.ToString(cfg_Lacr[6]) + "  Ratio8=" + Convert.ToString(cfg_Lacr[7]) + "  Ratio9=" + Convert.ToString(cfg_Lacr[8]) + "  Ratio10=" + Convert.ToString(cfg_Lacr[9]) + "  Ratio11=" + Convert.ToString(cfg_Lacr[10]) + "  Ratio12=" + Convert.ToString(cfg_Lacr[11]) + "  Ratio13=" + Convert.ToString(cfg_Lacr[12]) + "  Ratio14=" + Convert.ToString(cfg_Lacr[13]);
                cfg_Constant_Lumen.AppendChild(cfg_Dimming_percent);
            }

            // Written only when the model's job flags include F_NFC_D4i. The values come from
            // LUMINAIRE1_21 and LUMINAIRE2_22 records.
            if(cfg_luminaire_info)
            {
                XmlElement Luminaire_Info = xmlDoc.CreateElement("", "Luminaire_Info", "");
                device.AppendChild(Luminaire_Info);

                XmlElement cfg_Luminaire_Manufacturer_GTIN = xmlDoc.CreateElement("Luminaire_Manufacturer_GTIN");
                cfg_Luminaire_Manufacturer_GTIN.InnerText = cfg_LuminaireGTIN;
                Luminaire_Info.AppendChild(cfg_Luminaire_Manufacturer_GTIN);

                XmlElement cfg_Luminaire_Identification_Number = xmlDoc.CreateElement("Luminaire_Identification_Number");
                cfg_Luminaire_Identification_Number.InnerText = cfg_LuminaireNum;
                Luminaire_Info.AppendChild(cfg_Luminaire_Identification_Number);

                XmlElement cfg_Content_Format_ID = xmlDoc.CreateElement("Content_Format_ID");
                cfg_Content_Format_ID.InnerText = this.cfg_Content_Format_ID;
                Luminaire_Info.AppendChild(cfg_Content_Format_ID);

                XmlElement cfg_Luminaire_Date_Of_Manufacture = xmlDoc.CreateElement("Luminaire_Date_Of_Manufacture");
                // Week comes before year, so week 12 of year 23 gives "12Week  23Year".
                cfg_Luminaire_Date_Of_Manufacture.InnerText = cfg_LuminaireWeek + "Week  " + cfg_LuminaireYear + "Year";
                Luminaire_Info.AppendChild(cfg_Luminaire_Date_Of_Manufacture);

                XmlElement cfg_Luminaire_InputPower = xmlDoc.CreateElement("Luminaire_InputPower");
                cfg_Luminaire_InputPower.InnerText = cfg_InputPower;
                Luminaire_Info.AppendChild(cfg_Luminaire_InputPower);

                XmlElement cfg_Luminaire_MinDimOutPower = xmlDoc.CreateElement("Luminaire_MinDimOutPower");
                cfg_Luminaire_MinDimOutPower.InnerText = cfg_MinDimOutPower;
                Luminaire_Info.AppendChild(cfg_Luminaire_MinDimOutPower);

                XmlElement cfg_Luminaire_MinInputPower = xmlDoc.CreateElement("Luminaire_MinInputPower");
                cfg_Luminaire_MinInputPower.InnerText = cfg_MinInputPower;
                Luminaire_Info.AppendChild(cfg_Luminaire_MinInputPower);

                XmlElement cfg_Luminaire_MaxInputPower = xmlDoc.CreateElement("Luminaire_MaxInputPower");
                cfg_Luminaire_MaxInputPower.InnerText = cfg_MaxInputPower;
                Luminaire_Info.AppendChild(cfg_Luminaire_MaxInputPower);

                XmlElement cfg_Luminaire_NLOutput = xmlDoc.CreateElement("Luminaire_NLOutput");
                cfg_Luminaire_NLOutput.InnerText = cfg_NLOutput;
                Luminaire_Info.AppendChild(cfg_Luminaire_NLOutput);

                XmlElement cfg_Luminaire_CRI = xmlDoc.CreateElement("Luminaire_CRI");
                cfg_Luminaire_CRI.InnerText = cfg_CRI;
                Luminaire_Info.AppendChild(cfg_Luminaire_CRI);

                XmlElement cfg_Luminaire_CCT = xmlDoc.CreateElement("Luminaire_CCT");
                cfg_Luminaire_CCT.InnerText = cfg_CCT;
                Luminaire_Info.AppendChild(cfg_Luminaire_CCT);

                XmlElement cfg_Luminaire_LightType = xmlDoc.CreateElement("Luminaire_LightType");
                cfg_Luminaire_LightType.InnerText = cfg_LightType;
                Luminaire_Info.AppendChild(cfg_Luminaire_LightType);

                XmlElement cfg_Luminaire_Color = xmlDoc.CreateElement("Luminaire_Color");
                cfg_Luminaire_Color.InnerText = cfg_LuminaireColor;
                Luminaire_Info.AppendChild(cfg_Luminaire_Color);

                XmlElement cfg_Luminaire_Identiffication = xmlDoc.CreateElement("Luminaire_Identiffication");
                cfg_Luminaire_Identiffication.InnerText = cfg_Identiffication;
                Luminaire_Info.AppendChild(cfg_Luminaire_Identiffication);
            }
        }
    }
}
