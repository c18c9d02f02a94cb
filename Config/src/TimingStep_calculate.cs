/*
 * Edits a seven-step time schedule, with an output level per step, and re-centres its outer start
 * and end times on a local midnight derived from a location. The caller's arrays come in through
 * the constructor and fill the first group of pickers. Each change in that group is copied into
 * the second group, which holds the result. On Load, rows from Location.csv fill Location_data;
 * picking a row fills latitude, longitude, time zone and midnight offset, and the calculate button
 * turns these into a shifted midnight and new T1 and T7 times. Confirming writes the second group
 * back into the caller's arrays and passes them to handler, while the language button switches the
 * UI culture and relabels the controls and the location list.
 */
using System;
using System.IO;
using System.Globalization; 
using System.Resources;
using System.Threading;
using System.Windows.Forms;


namespace Config
{
    public partial class TimingStep_calculate : Form
    {
        /// <summary>
        /// Called with the confirmed arrays when the schedule is accepted; when it is null, nothing
        /// is notified.
        /// </summary>
        public UpdateTimersEventHandler handler;
        // ****************************************
        /// <summary>
        /// 參數使用區
        /// </summary>
        public static DateTime StartT1 = MyUtil.ToDateTime("15:00:00.0000000");
        /// <summary>
        /// MidNightT is nine hours after StartT1 and EndT7 is eighteen hours after it, so a StartT1
        /// of 15:00 gives 00:00 and 09:00 of the next day; the picker wrapping and calculateONOFF
        /// measure against these static values.
        /// </summary>
        public static DateTime MidNightT = StartT1.AddHours(+9);
        public static DateTime EndT7 = StartT1.AddHours(18);
        /// <summary>
        /// The constructor replaces these arrays with the caller's, so the writes in
        /// bt_schedule_ok_Click land in the caller's data; indexes 0..6 match steps T1..T7.
        /// </summary>
        public DateTime[] Schedule_Time = new DateTime[7];
        public Decimal[] Schedule_Out = new Decimal[7];
        /// <summary>
        /// One row per accepted CSV line: columns 0 and 1 form the non-English label, 2 the English
        /// label, 3 latitude, 4 longitude, 5 time zone and 6 the midnight offset in minutes; at
        /// most 200 rows fit.
        /// </summary>
        public string[,] Location_data = new string[200, 7];
        public ResourceManager MfRs;
        /// <summary>
        /// Key looked up in MfRs for the text of the confirm prompt.
        /// </summary>
        public static string Str_Confirm = "Str_Confirm";
        /// <summary>
        /// These are static, so every instance of this form shares the loaded row count and the
        /// remembered selection; Number_Location bounds the loop in Update_Location.
        /// </summary>
        static ushort Number_Location = 0;
        static int Location_index = 0;
        // ****************************************
        /// <summary>
        /// 標準格式區
        /// </summary>
        public TimingStep_calculate(DateTime[] Schedule_Time, Decimal[] Schedule_Out, string Language, ResourceManager MfRs)
        {
            // Must come first, because init_Schedule writes to the pickers created here, and the
            // ValueChanged handlers wired here copy those writes into the second group.
            InitializeComponent();
            this.Schedule_Time = Schedule_Time;
            this.Schedule_Out = Schedule_Out;
            this.MfRs = MfRs;
            init_Schedule();
            // Set before Load, where init_au reads this text to choose the culture.
            bt_language.Text = Language;
        }
        private void init_Schedule()
        {
            // Only steps T2..T6 come from the caller. Each assignment that changes a value fires
            // the matching Schedule1 handler, which wraps the time and copies it to Schedule2.
            Schedule1_T2.Value = this.Schedule_Time[1];
            Schedule1_T3.Value = this.Schedule_Time[2];
            Schedule1_T4.Value = this.Schedule_Time[3];
            Schedule1_T5.Value = this.Schedule_Time[4];
            Schedule1_T6.Value = this.Schedule_Time[5];
            Schedule1_Out1.Value = this.Schedule_Out[0];
            Schedule1_Out2.Value = this.Schedule_Out[1];
            Schedule1_Out3.Value = this.Schedule_Out[2];
            Schedule1_Out4.Value = this.Schedule_Out[3];
            Schedule1_Out5.Value = this.Schedule_Out[4];
            Schedule1_Out6.Value = this.Schedule_Out[5];
            Schedule1_Out7.Value = this.Schedule_Out[6];

            // The second group's T1, midnight and T7 start from the fixed reference times rather
            // than from the caller's array; calculateONOFF later overwrites T1 and T7.
            Schedule2_T1.Value = StartT1;
            Schedule2_mid.Value = MidNightT;
            Schedule2_T7.Value = EndT7;
        }
        private void ApplyResource()
        {
            // Re-reads the localized properties for the current UI culture, keyed by each
            // control's Name; it covers only the form's direct children and the children of the
            // two group boxes.
            System.ComponentModel.ComponentResourceManager c = new System.ComponentModel.ComponentResourceManager(typeof(TimingStep_calculate));
            foreach (Control i in Controls)
            {
                c.ApplyResources(i, i.Name);
            }
            foreach (Control i in gb_schedule1.Controls)
            {
                c.ApplyResources(i, i.Name);
            }
            foreach (Control i in gp_schedule2.Controls)
            {
                c.ApplyResources(i, i.Name);
            }
        }
        private void TimingStep_calculate_Load(object sender, EventArgs e)
        {
            // The culture must be set before ApplyResource so the resources come from the chosen
            // language; the location list is then rebuilt with labels in that language.
            init_au();
            ApplyResource();

            GetLocationData();
            Update_Location();
            // Starts on the first location, replacing whatever Update_Location selected from
            // Location_index.
            if (cb_location.Items.Count > 0)
                cb_location.SelectedIndex = 0;
        }

        private void TimingStep_calculate_FormClosed(object sender, FormClosedEventArgs e)
        {

        }

        private void GetLocationData()
        {
            string filename = "Location.csv";
            string filedir = MyUtil.getdatadir() + filename;
            string[] currentLine;
            string mylineString;

            ushort count = 0;
            Number_Location = 0;
            try
            {
                cb_location.Items.Clear();
                if (File.Exists(filedir))
                {
                    StreamReader mystreamInfo = new StreamReader(filedir);
                    // The first line is read and thrown away as a header.
                    mylineString = mystreamInfo.ReadLine();
                    while (mystreamInfo.Peek() >= 0) {
                        mylineString = mystreamInfo.ReadLine();
                        if (mylineString != "")
                        {
                            currentLine = mylineString.Split(',');
                            // Lines with fewer than seven comma fields are skipped without using a
                            // row slot, and extra fields are ignored. No quoting is handled, so a
                            // comma inside a field shifts the columns.
                            if (currentLine.Length < 7) continue;
                            for (UInt16 i = 0; i < 7; i++) Location_data[count, i] = currentLine[i];
                            // Update_Location clears and rebuilds this list right after Load calls
                            // this method.
                            cb_location.Items.Add(Location_data[count, 2]);
                        }
                        // Past the 200th row, the store throws inside the try, and the empty catch
                        // ends loading with the rows read so far.
                        Number_Location++;
                        count++;                   
                    }
                    mystreamInfo.Close();
                }
                else
                {
                    // If the file is missing, the form shows a message and closes itself during
                    // Load.
                    MessageBox.Show("No Location.csv");
                    this.Close();
                }
            }
            catch (Exception) { }
        }

        private void bt_calculate_Click(object sender, EventArgs e)
        {
            try
            {
                // These boxes are enabled only for combo entry 1, which is then computed from its
                // coordinates; every other entry uses its stored offset text.
                if (tb_longitudes.Enabled && tb_timezone.Enabled)
                {
                    // Minutes between zone time and local mean time, (zone − longitude/15) × 60,
                    // cast to int. For example, zone 8 and longitude 112.5 give 7.5 and then (8 −
                    // 7.5) × 60 = 30, so midnight moves 30 minutes later.
                    int m2 = (int)((Convert.ToDouble(tb_timezone.Text) - (Convert.ToDouble(tb_longitudes.Text) / 15)) * 60);
                    tb_midnight_offset.Text = Convert.ToString(m2);
                    Schedule2_mid.Value = MidNightT.AddMinutes(m2);
                }
                else Schedule2_mid.Value = MidNightT.AddMinutes(Convert.ToInt16(tb_midnight_offset.Text));
                // Reached only if parsing succeeded; a parse failure jumps to the empty catch and
                // leaves every picker unchanged.
                calculateONOFF();
            }
            catch { }
        }

        private void bt_schedule_ok_Click(object sender, EventArgs e)
        {
            // The prompt text comes from the ResourceManager passed in by the caller.
            String Str_ask = MfRs.GetString(Str_Confirm);
            DialogResult dr = MessageBox.Show(Str_ask, "提示", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);//带确定，取消按钮
            if (dr == DialogResult.OK)
            {
                // The result comes from the second group, so T1 and T7 are whatever calculateONOFF
                // or init_Schedule last set.
                Schedule_Time[0] = Schedule2_T1.Value;
                Schedule_Time[1] = Schedule2_T2.Value;
                Schedule_Time[2] = Schedule2_T3.Value;
                Schedule_Time[3] = Schedule2_T4.Value;
                Schedule_Time[4] = Schedule2_T5.Value;
                Schedule_Time[5] = Schedule2_T6.Value;
                Schedule_Time[6] = Schedule2_T7.Value;

                Schedule_Out[0] = Schedule2_Out1.Value;
                Schedule_Out[1] = Schedule2_Out2.Value;
                Schedule_Out[2] = Schedule2_Out3.Value;
                Schedule_Out[3] = Schedule2_Out4.Value;
                Schedule_Out[4] = Schedule2_Out5.Value;
                Schedule_Out[5] = Schedule2_Out6.Value;
                Schedule_Out[6] = Schedule2_Out7.Value;
                // The arrays passed are the constructor's, already updated in place. On Cancel the
                // form stays open and the arrays are untouched.
                if (handler != null)  handler(Schedule_Time, Schedule_Out);  //call  
                Close();
            }
            else {  //这里是取消按钮要进行的   
            }
        }

        private void cb_location_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 1 is the only entry whose latitude, longitude and time zone can be typed in.
            if (cb_location.SelectedIndex == 1)
            {
                    tb_latitude.Enabled = true;
                    tb_longitudes.Enabled = true;
                    tb_timezone.Enabled = true;
            }
            else {
                tb_latitude.Enabled = false;
                tb_longitudes.Enabled = false;
                tb_timezone.Enabled = false;
            }
            // Every selection overwrites all four boxes from the row, including values typed for
            // entry 1.
            tb_latitude.Text = Location_data[cb_location.SelectedIndex, 3];
            tb_longitudes.Text = Location_data[cb_location.SelectedIndex, 4];
            tb_timezone.Text = Location_data[cb_location.SelectedIndex, 5];
            tb_midnight_offset.Text = Location_data[cb_location.SelectedIndex, 6];
        }
        private void Schedule1_T2_ValueChanged(object sender, EventArgs e)
        {
            // Keeps the value within StartT1 up to StartT1 plus 24 hours. If StartT1 is 15:00 on
            // day D, then 02:00 on D becomes 02:00 on D+1. Setting Value raises this handler
            // again, which repeats the check.
            if (Schedule1_T2.Value < StartT1)
                Schedule1_T2.Value = Schedule1_T2.Value.AddHours(24);
            else if ((Schedule1_T2.Value - StartT1) > new TimeSpan(24, 0, 0))
                Schedule1_T2.Value = Schedule1_T2.Value.AddHours(-24);

            // The second group's T2 always follows the wrapped value.
            Schedule2_T2.Value = Schedule1_T2.Value;
        }

        private void Schedule1_T3_ValueChanged(object sender, EventArgs e)
        {
            if (Schedule1_T3.Value < StartT1)
                Schedule1_T3.Value = Schedule1_T3.Value.AddHours(24);
            else if ((Schedule1_T3.Value - StartT1) > new TimeSpan(24, 0, 0))
                Schedule1_T3.Value = Schedule1_T3.Value.AddHours(-24);

            Schedule2_T3.Value = Schedule1_T3.Value;
        }

        private void Schedule1_T4_ValueChanged(object sender, EventArgs e)
        {
            if (Schedule1_T4.Value < StartT1)
                Schedule1_T4.Value = Schedule1_T4.Value.AddHours(24);
            else if ((Schedule1_T4.Value - StartT1) > new TimeSpan(24, 0, 0))
                Schedule1_T4.Value = Schedule1_T4.Value.AddHours(-24);

            Schedule2_T4.Value = Schedule1_T4.Value;
        }

        private void Schedule1_T5_ValueChanged(object sender, EventArgs e)
        {
            if (Schedule1_T5.Value < StartT1)
                Schedule1_T5.Value = Schedule1_T5.Value.AddHours(24);
            else if ((Schedule1_T5.Value - StartT1) > new TimeSpan(24,0,0)) 
                Schedule1_T5.Value = Schedule1_T5.Value.AddHours(-24);

            Schedule2_T5.Value = Schedule1_T5.Value;
        }
        /// <summary>
        /// T6 follows the same wrapping; calculateONOFF uses T2 and T6 from the second group as the
        /// ends of the span.
        /// </summary>
        private void Schedule1_T6_ValueChanged(object sender, EventArgs e)
        {
            if (Schedule1_T6.Value < StartT1)
                Schedule1_T6.Value = Schedule1_T6.Value.AddHours(24);
            else if ((Schedule1_T6.Value - StartT1) > new TimeSpan(24, 0, 0))
                Schedule1_T6.Value = Schedule1_T6.Value.AddHours(-24);

            Schedule2_T6.Value = Schedule1_T6.Value;
        }
        private void Schedule1_Out1_ValueChanged(object sender, EventArgs e)
        {
            // Output levels pass through with no checks; the Schedule2 copies are what gets
            // confirmed.
            Schedule2_Out1.Value = Schedule1_Out1.Value;
        }

        private void Schedule1_Out2_ValueChanged(object sender, EventArgs e)
        {
            Schedule2_Out2.Value = Schedule1_Out2.Value;
        }

        private void Schedule1_Out3_ValueChanged(object sender, EventArgs e)
        {
            Schedule2_Out3.Value = Schedule1_Out3.Value;
        }

        private void Schedule1_Out4_ValueChanged(object sender, EventArgs e)
        {
            Schedule2_Out4.Value = Schedule1_Out4.Value;
        }

        private void Schedule1_Out5_ValueChanged(object sender, EventArgs e)
        {
            Schedule2_Out5.Value = Schedule1_Out5.Value;
        }

        private void Schedule1_Out6_ValueChanged(object sender, EventArgs e)
        {
            Schedule2_Out6.Value = Schedule1_Out6.Value;
        }

        private void Schedule1_Out7_ValueChanged(object sender, EventArgs e)
        {
            Schedule2_Out7.Value = Schedule1_Out7.Value;
        }
        /// <summary>
        /// Finds the midpoint of T2..T6 and extends one end of the span so the new T1..T7 span is
        /// centred on Schedule2_mid.
        /// </summary>
        private void calculateONOFF()
        {
            DateTime t4;
            t4 = Schedule2_T6.Value;
            TimeSpan M2s = t4 - Schedule2_T2.Value;
            t4 = Schedule2_T2.Value.AddMinutes(M2s.TotalMinutes / 2);
            TimeSpan M2A = t4 - Schedule2_mid.Value;
            double M2 = M2A.TotalMinutes;
            // After the sign flip, M2 is the number of minutes from the span's midpoint to the
            // shifted midnight, positive when the midpoint comes before midnight.
            M2 = -M2;
            if (M2 < 0)
            {
                // The midpoint is after midnight, so the start moves back by twice the gap,
                // because extending one end by 2 × gap moves the midpoint by that gap.
                Schedule2_T1.Value = Schedule2_T2.Value.AddMinutes(M2 * 2);
                Schedule2_T7.Value = Schedule2_T6.Value;
            }
            else if (M2 > 0)
            {
                Schedule2_T1.Value = Schedule2_T2.Value;
                // Example: T2 19:00, T6 05:00 and midnight 00:30 give a midpoint of 00:00 and M2 =
                // 30, so T7 = 06:00 and 19:00..06:00 is centred on 00:30.
                Schedule2_T7.Value = Schedule2_T6.Value.AddMinutes(M2 * 2);
            }
            else
            {
                Schedule2_T1.Value = Schedule2_T2.Value;
                Schedule2_T7.Value = Schedule2_T6.Value;
            }
            // Five minutes on each side keep the centre unchanged; in the example the result is
            // 18:55 to 06:05.
            Schedule2_T1.Value = Schedule2_T1.Value.AddMinutes(-5);
            Schedule2_T7.Value = Schedule2_T7.Value.AddMinutes(5);
        }

        /// <summary>
        /// 初始化多國語系
        /// </summary>
        private void init_au()
        {
            // Chooses the culture from the button's current label; text matching none of the three
            // labels falls to the last branch.
            if (bt_language.Text == "English") { Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("zh-Hans"); }
            else if (bt_language.Text == "Spanish") { Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("es-US"); }
            else if (bt_language.Text == "中文") { Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("es-ES"); }
            else { Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("es-US"); }
        }
        //多國轉換切換
        private void bt_language_Click(object sender, EventArgs e)
        {
            // Saved before Update_Location clears the list, so the same row is selected again
            // under its new label.
            Location_index = cb_location.SelectedIndex;
            // The labels cycle English, Spanish, 中文 and back; any other text becomes Spanish.
            if (bt_language.Text == "English") { bt_language.Text = "Spanish"; }
            else if (bt_language.Text == "Spanish") { bt_language.Text = "中文"; }
            else if (bt_language.Text == "中文") { bt_language.Text = "English"; }
            else { bt_language.Text = "Spanish"; }

            init_au();
            ApplyResource();
            Update_Location();
        }
        private void Update_Location()
        {
            cb_location.Items.Clear();
            try
            {
                for (int i = 0; i < Number_Location; i++)
                {
                    // English uses column 2. Other languages join columns 0 and 1 with " ," unless
                    // column 1 is empty.
                    if (bt_language.Text == "English") cb_location.Items.Add(Location_data[i, 2]);
                    else 
                    {
                        if (Location_data[i, 1] != "") cb_location.Items.Add(Location_data[i, 0] + " ," + Location_data[i, 1]);
                        else cb_location.Items.Add(Location_data[i, 0] + Location_data[i, 1]);
                    }
                }
                // If the saved index is out of range, this throws and the catch selects the first
                // item. Either selection raises SelectedIndexChanged, which refills the four text
                // boxes.
                cb_location.SelectedIndex = Location_index;
            }
            catch { if (cb_location.Items.Count > 0) cb_location.SelectedIndex = 0; }
            

        }

        private void tb_timezone_Leave(object sender, EventArgs e)
        {
            try
            {
                // When focus leaves, a value outside ±12, or text that does not parse (including
                // an empty box), is reset to "0".
                if ((Convert.ToDouble(tb_timezone.Text) > 12) || (Convert.ToDouble(tb_timezone.Text) < -12)) { tb_timezone.Text = "0"; }
            }
            catch { tb_timezone.Text = "0"; }
        }

        private void tb_longitudes_Leave(object sender, EventArgs e)
        {
            try
            {
                // Same rule with a ±180 limit; bt_calculate_Click reads this value.
                if ((Convert.ToDouble(tb_longitudes.Text) > 180) || (Convert.ToDouble(tb_longitudes.Text) < -180)) { tb_longitudes.Text = "0"; }
            }
            catch { tb_longitudes.Text = "0"; }
        }

        private void tb_latitude_Leave(object sender, EventArgs e)
        {
            try
            {
                // Same rule with a ±90 limit.
                if ((Convert.ToDouble(tb_latitude.Text) > 90) || (Convert.ToDouble(tb_latitude.Text) < -90)) { tb_latitude.Text = "0"; }
            }
            catch { tb_latitude.Text = "0"; }
        }
    }
}
