namespace Config
{
    partial class TimingStep_calculate
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimingStep_calculate));
            this.cb_location = new System.Windows.Forms.ComboBox();
            this.tb_longitudes = new System.Windows.Forms.TextBox();
            this.tb_latitude = new System.Windows.Forms.TextBox();
            this.tb_timezone = new System.Windows.Forms.TextBox();
            this.lb_longitudes = new System.Windows.Forms.Label();
            this.lb_latitude = new System.Windows.Forms.Label();
            this.lb_TimeZone = new System.Windows.Forms.Label();
            this.lb_location = new System.Windows.Forms.Label();
            this.gb_schedule1 = new System.Windows.Forms.GroupBox();
            this.tb_Schedule1_Off = new System.Windows.Forms.TextBox();
            this.tb_schedule1_On = new System.Windows.Forms.TextBox();
            this.lb_s1_uint1 = new System.Windows.Forms.Label();
            this.Schedule1_Out4 = new System.Windows.Forms.NumericUpDown();
            this.lb_schedule1_T7 = new System.Windows.Forms.Label();
            this.Schedule1_T2 = new System.Windows.Forms.DateTimePicker();
            this.lb_s1_uint2 = new System.Windows.Forms.Label();
            this.Schedule1_Out1 = new System.Windows.Forms.NumericUpDown();
            this.lb_schedule1_T1 = new System.Windows.Forms.Label();
            this.Schedule1_T3 = new System.Windows.Forms.DateTimePicker();
            this.lb_schedule1_T6 = new System.Windows.Forms.Label();
            this.lb_S1_t1_uint = new System.Windows.Forms.Label();
            this.lb_schedule1_T5 = new System.Windows.Forms.Label();
            this.lb_S1_t7_uint = new System.Windows.Forms.Label();
            this.lb_schedule1_T4 = new System.Windows.Forms.Label();
            this.Schedule1_Out2 = new System.Windows.Forms.NumericUpDown();
            this.lb_schedule1_T3 = new System.Windows.Forms.Label();
            this.Schedule1_T4 = new System.Windows.Forms.DateTimePicker();
            this.lb_schedule1_T2 = new System.Windows.Forms.Label();
            this.lb_S1_t2_uint = new System.Windows.Forms.Label();
            this.Schedule1_Out7 = new System.Windows.Forms.NumericUpDown();
            this.lb_S1_t5_uint = new System.Windows.Forms.Label();
            this.Schedule1_Out3 = new System.Windows.Forms.NumericUpDown();
            this.Schedule1_Out6 = new System.Windows.Forms.NumericUpDown();
            this.Schedule1_T5 = new System.Windows.Forms.DateTimePicker();
            this.Schedule1_Out5 = new System.Windows.Forms.NumericUpDown();
            this.lb_S1_t3_uint = new System.Windows.Forms.Label();
            this.Schedule1_T6 = new System.Windows.Forms.DateTimePicker();
            this.lb_S1_t6_uint = new System.Windows.Forms.Label();
            this.lb_S1_t4_uint = new System.Windows.Forms.Label();
            this.lb_mid_offset = new System.Windows.Forms.Label();
            this.tb_midnight_offset = new System.Windows.Forms.TextBox();
            this.lb_Longitudes_uint = new System.Windows.Forms.Label();
            this.lb_latitude_uint = new System.Windows.Forms.Label();
            this.gp_schedule2 = new System.Windows.Forms.GroupBox();
            this.Schedule2_mid = new System.Windows.Forms.DateTimePicker();
            this.lb_Midnight_T2 = new System.Windows.Forms.Label();
            this.Schedule2_T1 = new System.Windows.Forms.DateTimePicker();
            this.lb_s2_uint1 = new System.Windows.Forms.Label();
            this.Schedule2_Out4 = new System.Windows.Forms.NumericUpDown();
            this.lb_schedule2_T7 = new System.Windows.Forms.Label();
            this.Schedule2_T2 = new System.Windows.Forms.DateTimePicker();
            this.lb_s2_uint2 = new System.Windows.Forms.Label();
            this.Schedule2_Out1 = new System.Windows.Forms.NumericUpDown();
            this.lb_schedule2_T1 = new System.Windows.Forms.Label();
            this.Schedule2_T3 = new System.Windows.Forms.DateTimePicker();
            this.lb_schedule2_T6 = new System.Windows.Forms.Label();
            this.lb_S2_t1_uint = new System.Windows.Forms.Label();
            this.lb_schedule2_T5 = new System.Windows.Forms.Label();
            this.lb_S2_t7_uint = new System.Windows.Forms.Label();
            this.lb_schedule2_T4 = new System.Windows.Forms.Label();
            this.Schedule2_Out2 = new System.Windows.Forms.NumericUpDown();
            this.lb_schedule2_T3 = new System.Windows.Forms.Label();
            this.Schedule2_T4 = new System.Windows.Forms.DateTimePicker();
            this.lb_schedule2_T2 = new System.Windows.Forms.Label();
            this.lb_S2_t2_uint = new System.Windows.Forms.Label();
            this.Schedule2_T7 = new System.Windows.Forms.DateTimePicker();
            this.Schedule2_Out7 = new System.Windows.Forms.NumericUpDown();
            this.lb_S2_t5_uint = new System.Windows.Forms.Label();
            this.Schedule2_Out3 = new System.Windows.Forms.NumericUpDown();
            this.Schedule2_Out6 = new System.Windows.Forms.NumericUpDown();
            this.Schedule2_T5 = new System.Windows.Forms.DateTimePicker();
            this.Schedule2_Out5 = new System.Windows.Forms.NumericUpDown();
            this.lb_S2_t3_uint = new System.Windows.Forms.Label();
            this.Schedule2_T6 = new System.Windows.Forms.DateTimePicker();
            this.lb_S2_t6_uint = new System.Windows.Forms.Label();
            this.lb_S2_t4_uint = new System.Windows.Forms.Label();
            this.bt_schedule_ok = new System.Windows.Forms.Button();
            this.lb_midoffset_uint = new System.Windows.Forms.Label();
            this.bt_calculate = new System.Windows.Forms.Button();
            this.bt_language = new System.Windows.Forms.Button();
            this.gb_schedule1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out5)).BeginInit();
            this.gp_schedule2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out5)).BeginInit();
            this.SuspendLayout();
            // 
            // cb_location
            // 
            this.cb_location.DropDownHeight = 150;
            this.cb_location.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cb_location.DropDownWidth = 170;
            resources.ApplyResources(this.cb_location, "cb_location");
            this.cb_location.FormattingEnabled = true;
            this.cb_location.Name = "cb_location";
            this.cb_location.SelectedIndexChanged += new System.EventHandler(this.cb_location_SelectedIndexChanged);
            // 
            // tb_longitudes
            // 
            resources.ApplyResources(this.tb_longitudes, "tb_longitudes");
            this.tb_longitudes.Name = "tb_longitudes";
            this.tb_longitudes.Leave += new System.EventHandler(this.tb_longitudes_Leave);
            // 
            // tb_latitude
            // 
            resources.ApplyResources(this.tb_latitude, "tb_latitude");
            this.tb_latitude.Name = "tb_latitude";
            this.tb_latitude.Leave += new System.EventHandler(this.tb_latitude_Leave);
            // 
            // tb_timezone
            // 
            resources.ApplyResources(this.tb_timezone, "tb_timezone");
            this.tb_timezone.Name = "tb_timezone";
            this.tb_timezone.Leave += new System.EventHandler(this.tb_timezone_Leave);
            // 
            // lb_longitudes
            // 
            resources.ApplyResources(this.lb_longitudes, "lb_longitudes");
            this.lb_longitudes.Name = "lb_longitudes";
            // 
            // lb_latitude
            // 
            resources.ApplyResources(this.lb_latitude, "lb_latitude");
            this.lb_latitude.Name = "lb_latitude";
            // 
            // lb_TimeZone
            // 
            resources.ApplyResources(this.lb_TimeZone, "lb_TimeZone");
            this.lb_TimeZone.Name = "lb_TimeZone";
            // 
            // lb_location
            // 
            resources.ApplyResources(this.lb_location, "lb_location");
            this.lb_location.Name = "lb_location";
            // 
            // gb_schedule1
            // 
            this.gb_schedule1.Controls.Add(this.tb_Schedule1_Off);
            this.gb_schedule1.Controls.Add(this.tb_schedule1_On);
            this.gb_schedule1.Controls.Add(this.lb_s1_uint1);
            this.gb_schedule1.Controls.Add(this.Schedule1_Out4);
            this.gb_schedule1.Controls.Add(this.lb_schedule1_T7);
            this.gb_schedule1.Controls.Add(this.Schedule1_T2);
            this.gb_schedule1.Controls.Add(this.lb_s1_uint2);
            this.gb_schedule1.Controls.Add(this.Schedule1_Out1);
            this.gb_schedule1.Controls.Add(this.lb_schedule1_T1);
            this.gb_schedule1.Controls.Add(this.Schedule1_T3);
            this.gb_schedule1.Controls.Add(this.lb_schedule1_T6);
            this.gb_schedule1.Controls.Add(this.lb_S1_t1_uint);
            this.gb_schedule1.Controls.Add(this.lb_schedule1_T5);
            this.gb_schedule1.Controls.Add(this.lb_S1_t7_uint);
            this.gb_schedule1.Controls.Add(this.lb_schedule1_T4);
            this.gb_schedule1.Controls.Add(this.Schedule1_Out2);
            this.gb_schedule1.Controls.Add(this.lb_schedule1_T3);
            this.gb_schedule1.Controls.Add(this.Schedule1_T4);
            this.gb_schedule1.Controls.Add(this.lb_schedule1_T2);
            this.gb_schedule1.Controls.Add(this.lb_S1_t2_uint);
            this.gb_schedule1.Controls.Add(this.Schedule1_Out7);
            this.gb_schedule1.Controls.Add(this.lb_S1_t5_uint);
            this.gb_schedule1.Controls.Add(this.Schedule1_Out3);
            this.gb_schedule1.Controls.Add(this.Schedule1_Out6);
            this.gb_schedule1.Controls.Add(this.Schedule1_T5);
            this.gb_schedule1.Controls.Add(this.Schedule1_Out5);
            this.gb_schedule1.Controls.Add(this.lb_S1_t3_uint);
            this.gb_schedule1.Controls.Add(this.Schedule1_T6);
            this.gb_schedule1.Controls.Add(this.lb_S1_t6_uint);
            this.gb_schedule1.Controls.Add(this.lb_S1_t4_uint);
            resources.ApplyResources(this.gb_schedule1, "gb_schedule1");
            this.gb_schedule1.Name = "gb_schedule1";
            this.gb_schedule1.TabStop = false;
            // 
            // tb_Schedule1_Off
            // 
            resources.ApplyResources(this.tb_Schedule1_Off, "tb_Schedule1_Off");
            this.tb_Schedule1_Off.Name = "tb_Schedule1_Off";
            // 
            // tb_schedule1_On
            // 
            resources.ApplyResources(this.tb_schedule1_On, "tb_schedule1_On");
            this.tb_schedule1_On.Name = "tb_schedule1_On";
            // 
            // lb_s1_uint1
            // 
            resources.ApplyResources(this.lb_s1_uint1, "lb_s1_uint1");
            this.lb_s1_uint1.Name = "lb_s1_uint1";
            // 
            // Schedule1_Out4
            // 
            resources.ApplyResources(this.Schedule1_Out4, "Schedule1_Out4");
            this.Schedule1_Out4.Name = "Schedule1_Out4";
            this.Schedule1_Out4.Value = new decimal(new int[] { 50, 0, 0, 0 });
            this.Schedule1_Out4.ValueChanged += new System.EventHandler(this.Schedule1_Out4_ValueChanged);
            // 
            // lb_schedule1_T7
            // 
            resources.ApplyResources(this.lb_schedule1_T7, "lb_schedule1_T7");
            this.lb_schedule1_T7.Name = "lb_schedule1_T7";
            // 
            // Schedule1_T2
            // 
            this.Schedule1_T2.AllowDrop = true;
            resources.ApplyResources(this.Schedule1_T2, "Schedule1_T2");
            this.Schedule1_T2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule1_T2.Name = "Schedule1_T2";
            this.Schedule1_T2.ShowUpDown = true;
            this.Schedule1_T2.Value = new System.DateTime(2019, 12, 19, 19, 0, 0, 0);
            this.Schedule1_T2.ValueChanged += new System.EventHandler(this.Schedule1_T2_ValueChanged);
            // 
            // lb_s1_uint2
            // 
            resources.ApplyResources(this.lb_s1_uint2, "lb_s1_uint2");
            this.lb_s1_uint2.Name = "lb_s1_uint2";
            // 
            // Schedule1_Out1
            // 
            resources.ApplyResources(this.Schedule1_Out1, "Schedule1_Out1");
            this.Schedule1_Out1.Name = "Schedule1_Out1";
            this.Schedule1_Out1.Value = new decimal(new int[] { 50, 0, 0, 0 });
            this.Schedule1_Out1.ValueChanged += new System.EventHandler(this.Schedule1_Out1_ValueChanged);
            // 
            // lb_schedule1_T1
            // 
            resources.ApplyResources(this.lb_schedule1_T1, "lb_schedule1_T1");
            this.lb_schedule1_T1.Name = "lb_schedule1_T1";
            // 
            // Schedule1_T3
            // 
            this.Schedule1_T3.AllowDrop = true;
            resources.ApplyResources(this.Schedule1_T3, "Schedule1_T3");
            this.Schedule1_T3.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule1_T3.Name = "Schedule1_T3";
            this.Schedule1_T3.ShowUpDown = true;
            this.Schedule1_T3.Value = new System.DateTime(2019, 12, 19, 21, 0, 0, 0);
            this.Schedule1_T3.ValueChanged += new System.EventHandler(this.Schedule1_T3_ValueChanged);
            // 
            // lb_schedule1_T6
            // 
            resources.ApplyResources(this.lb_schedule1_T6, "lb_schedule1_T6");
            this.lb_schedule1_T6.Name = "lb_schedule1_T6";
            // 
            // lb_S1_t1_uint
            // 
            resources.ApplyResources(this.lb_S1_t1_uint, "lb_S1_t1_uint");
            this.lb_S1_t1_uint.Name = "lb_S1_t1_uint";
            // 
            // lb_schedule1_T5
            // 
            resources.ApplyResources(this.lb_schedule1_T5, "lb_schedule1_T5");
            this.lb_schedule1_T5.Name = "lb_schedule1_T5";
            // 
            // lb_S1_t7_uint
            // 
            resources.ApplyResources(this.lb_S1_t7_uint, "lb_S1_t7_uint");
            this.lb_S1_t7_uint.Name = "lb_S1_t7_uint";
            // 
            // lb_schedule1_T4
            // 
            resources.ApplyResources(this.lb_schedule1_T4, "lb_schedule1_T4");
            this.lb_schedule1_T4.Name = "lb_schedule1_T4";
            // 
            // Schedule1_Out2
            // 
            resources.ApplyResources(this.Schedule1_Out2, "Schedule1_Out2");
            this.Schedule1_Out2.Name = "Schedule1_Out2";
            this.Schedule1_Out2.Value = new decimal(new int[] { 100, 0, 0, 0 });
            this.Schedule1_Out2.ValueChanged += new System.EventHandler(this.Schedule1_Out2_ValueChanged);
            // 
            // lb_schedule1_T3
            // 
            resources.ApplyResources(this.lb_schedule1_T3, "lb_schedule1_T3");
            this.lb_schedule1_T3.Name = "lb_schedule1_T3";
            // 
            // Schedule1_T4
            // 
            this.Schedule1_T4.AllowDrop = true;
            resources.ApplyResources(this.Schedule1_T4, "Schedule1_T4");
            this.Schedule1_T4.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule1_T4.Name = "Schedule1_T4";
            this.Schedule1_T4.ShowUpDown = true;
            this.Schedule1_T4.Value = new System.DateTime(2019, 12, 20, 0, 0, 0, 0);
            this.Schedule1_T4.ValueChanged += new System.EventHandler(this.Schedule1_T4_ValueChanged);
            // 
            // lb_schedule1_T2
            // 
            resources.ApplyResources(this.lb_schedule1_T2, "lb_schedule1_T2");
            this.lb_schedule1_T2.Name = "lb_schedule1_T2";
            // 
            // lb_S1_t2_uint
            // 
            resources.ApplyResources(this.lb_S1_t2_uint, "lb_S1_t2_uint");
            this.lb_S1_t2_uint.Name = "lb_S1_t2_uint";
            // 
            // Schedule1_Out7
            // 
            resources.ApplyResources(this.Schedule1_Out7, "Schedule1_Out7");
            this.Schedule1_Out7.Name = "Schedule1_Out7";
            this.Schedule1_Out7.ValueChanged += new System.EventHandler(this.Schedule1_Out7_ValueChanged);
            // 
            // lb_S1_t5_uint
            // 
            resources.ApplyResources(this.lb_S1_t5_uint, "lb_S1_t5_uint");
            this.lb_S1_t5_uint.Name = "lb_S1_t5_uint";
            // 
            // Schedule1_Out3
            // 
            resources.ApplyResources(this.Schedule1_Out3, "Schedule1_Out3");
            this.Schedule1_Out3.Name = "Schedule1_Out3";
            this.Schedule1_Out3.Value = new decimal(new int[] { 50, 0, 0, 0 });
            this.Schedule1_Out3.ValueChanged += new System.EventHandler(this.Schedule1_Out3_ValueChanged);
            // 
            // Schedule1_Out6
            // 
            resources.ApplyResources(this.Schedule1_Out6, "Schedule1_Out6");
            this.Schedule1_Out6.Name = "Schedule1_Out6";
            this.Schedule1_Out6.Value = new decimal(new int[] { 60, 0, 0, 0 });
            this.Schedule1_Out6.ValueChanged += new System.EventHandler(this.Schedule1_Out6_ValueChanged);
            // 
            // Schedule1_T5
            // 
            this.Schedule1_T5.AllowDrop = true;
            resources.ApplyResources(this.Schedule1_T5, "Schedule1_T5");
            this.Schedule1_T5.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule1_T5.Name = "Schedule1_T5";
            this.Schedule1_T5.ShowUpDown = true;
            this.Schedule1_T5.Value = new System.DateTime(2019, 12, 20, 3, 0, 0, 0);
            this.Schedule1_T5.ValueChanged += new System.EventHandler(this.Schedule1_T5_ValueChanged);
            // 
            // Schedule1_Out5
            // 
            resources.ApplyResources(this.Schedule1_Out5, "Schedule1_Out5");
            this.Schedule1_Out5.Name = "Schedule1_Out5";
            this.Schedule1_Out5.Value = new decimal(new int[] { 20, 0, 0, 0 });
            this.Schedule1_Out5.ValueChanged += new System.EventHandler(this.Schedule1_Out5_ValueChanged);
            // 
            // lb_S1_t3_uint
            // 
            resources.ApplyResources(this.lb_S1_t3_uint, "lb_S1_t3_uint");
            this.lb_S1_t3_uint.Name = "lb_S1_t3_uint";
            // 
            // Schedule1_T6
            // 
            this.Schedule1_T6.AllowDrop = true;
            resources.ApplyResources(this.Schedule1_T6, "Schedule1_T6");
            this.Schedule1_T6.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule1_T6.Name = "Schedule1_T6";
            this.Schedule1_T6.ShowUpDown = true;
            this.Schedule1_T6.Value = new System.DateTime(2019, 12, 20, 5, 0, 0, 0);
            this.Schedule1_T6.ValueChanged += new System.EventHandler(this.Schedule1_T6_ValueChanged);
            // 
            // lb_S1_t6_uint
            // 
            resources.ApplyResources(this.lb_S1_t6_uint, "lb_S1_t6_uint");
            this.lb_S1_t6_uint.Name = "lb_S1_t6_uint";
            // 
            // lb_S1_t4_uint
            // 
            resources.ApplyResources(this.lb_S1_t4_uint, "lb_S1_t4_uint");
            this.lb_S1_t4_uint.Name = "lb_S1_t4_uint";
            // 
            // lb_mid_offset
            // 
            resources.ApplyResources(this.lb_mid_offset, "lb_mid_offset");
            this.lb_mid_offset.Name = "lb_mid_offset";
            // 
            // tb_midnight_offset
            // 
            resources.ApplyResources(this.tb_midnight_offset, "tb_midnight_offset");
            this.tb_midnight_offset.Name = "tb_midnight_offset";
            // 
            // lb_Longitudes_uint
            // 
            resources.ApplyResources(this.lb_Longitudes_uint, "lb_Longitudes_uint");
            this.lb_Longitudes_uint.Name = "lb_Longitudes_uint";
            // 
            // lb_latitude_uint
            // 
            resources.ApplyResources(this.lb_latitude_uint, "lb_latitude_uint");
            this.lb_latitude_uint.Name = "lb_latitude_uint";
            // 
            // gp_schedule2
            // 
            this.gp_schedule2.Controls.Add(this.Schedule2_mid);
            this.gp_schedule2.Controls.Add(this.lb_Midnight_T2);
            this.gp_schedule2.Controls.Add(this.Schedule2_T1);
            this.gp_schedule2.Controls.Add(this.lb_s2_uint1);
            this.gp_schedule2.Controls.Add(this.Schedule2_Out4);
            this.gp_schedule2.Controls.Add(this.lb_schedule2_T7);
            this.gp_schedule2.Controls.Add(this.Schedule2_T2);
            this.gp_schedule2.Controls.Add(this.lb_s2_uint2);
            this.gp_schedule2.Controls.Add(this.Schedule2_Out1);
            this.gp_schedule2.Controls.Add(this.lb_schedule2_T1);
            this.gp_schedule2.Controls.Add(this.Schedule2_T3);
            this.gp_schedule2.Controls.Add(this.lb_schedule2_T6);
            this.gp_schedule2.Controls.Add(this.lb_S2_t1_uint);
            this.gp_schedule2.Controls.Add(this.lb_schedule2_T5);
            this.gp_schedule2.Controls.Add(this.lb_S2_t7_uint);
            this.gp_schedule2.Controls.Add(this.lb_schedule2_T4);
            this.gp_schedule2.Controls.Add(this.Schedule2_Out2);
            this.gp_schedule2.Controls.Add(this.lb_schedule2_T3);
            this.gp_schedule2.Controls.Add(this.Schedule2_T4);
            this.gp_schedule2.Controls.Add(this.lb_schedule2_T2);
            this.gp_schedule2.Controls.Add(this.lb_S2_t2_uint);
            this.gp_schedule2.Controls.Add(this.Schedule2_T7);
            this.gp_schedule2.Controls.Add(this.Schedule2_Out7);
            this.gp_schedule2.Controls.Add(this.lb_S2_t5_uint);
            this.gp_schedule2.Controls.Add(this.Schedule2_Out3);
            this.gp_schedule2.Controls.Add(this.Schedule2_Out6);
            this.gp_schedule2.Controls.Add(this.Schedule2_T5);
            this.gp_schedule2.Controls.Add(this.Schedule2_Out5);
            this.gp_schedule2.Controls.Add(this.lb_S2_t3_uint);
            this.gp_schedule2.Controls.Add(this.Schedule2_T6);
            this.gp_schedule2.Controls.Add(this.lb_S2_t6_uint);
            this.gp_schedule2.Controls.Add(this.lb_S2_t4_uint);
            resources.ApplyResources(this.gp_schedule2, "gp_schedule2");
            this.gp_schedule2.Name = "gp_schedule2";
            this.gp_schedule2.TabStop = false;
            // 
            // Schedule2_mid
            // 
            this.Schedule2_mid.AllowDrop = true;
            resources.ApplyResources(this.Schedule2_mid, "Schedule2_mid");
            this.Schedule2_mid.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule2_mid.Name = "Schedule2_mid";
            this.Schedule2_mid.ShowUpDown = true;
            this.Schedule2_mid.Value = new System.DateTime(2019, 12, 20, 0, 0, 0, 0);
            // 
            // lb_Midnight_T2
            // 
            resources.ApplyResources(this.lb_Midnight_T2, "lb_Midnight_T2");
            this.lb_Midnight_T2.Name = "lb_Midnight_T2";
            // 
            // Schedule2_T1
            // 
            this.Schedule2_T1.AllowDrop = true;
            resources.ApplyResources(this.Schedule2_T1, "Schedule2_T1");
            this.Schedule2_T1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule2_T1.Name = "Schedule2_T1";
            this.Schedule2_T1.ShowUpDown = true;
            this.Schedule2_T1.Value = new System.DateTime(2019, 12, 19, 17, 0, 0, 0);
            // 
            // lb_s2_uint1
            // 
            resources.ApplyResources(this.lb_s2_uint1, "lb_s2_uint1");
            this.lb_s2_uint1.Name = "lb_s2_uint1";
            // 
            // Schedule2_Out4
            // 
            resources.ApplyResources(this.Schedule2_Out4, "Schedule2_Out4");
            this.Schedule2_Out4.Name = "Schedule2_Out4";
            this.Schedule2_Out4.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // lb_schedule2_T7
            // 
            resources.ApplyResources(this.lb_schedule2_T7, "lb_schedule2_T7");
            this.lb_schedule2_T7.Name = "lb_schedule2_T7";
            // 
            // Schedule2_T2
            // 
            this.Schedule2_T2.AllowDrop = true;
            resources.ApplyResources(this.Schedule2_T2, "Schedule2_T2");
            this.Schedule2_T2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule2_T2.Name = "Schedule2_T2";
            this.Schedule2_T2.ShowUpDown = true;
            this.Schedule2_T2.Value = new System.DateTime(2019, 12, 19, 19, 0, 0, 0);
            // 
            // lb_s2_uint2
            // 
            resources.ApplyResources(this.lb_s2_uint2, "lb_s2_uint2");
            this.lb_s2_uint2.Name = "lb_s2_uint2";
            // 
            // Schedule2_Out1
            // 
            resources.ApplyResources(this.Schedule2_Out1, "Schedule2_Out1");
            this.Schedule2_Out1.Name = "Schedule2_Out1";
            this.Schedule2_Out1.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // lb_schedule2_T1
            // 
            resources.ApplyResources(this.lb_schedule2_T1, "lb_schedule2_T1");
            this.lb_schedule2_T1.Name = "lb_schedule2_T1";
            // 
            // Schedule2_T3
            // 
            this.Schedule2_T3.AllowDrop = true;
            resources.ApplyResources(this.Schedule2_T3, "Schedule2_T3");
            this.Schedule2_T3.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule2_T3.Name = "Schedule2_T3";
            this.Schedule2_T3.ShowUpDown = true;
            this.Schedule2_T3.Value = new System.DateTime(2019, 12, 19, 21, 0, 0, 0);
            // 
            // lb_schedule2_T6
            // 
            resources.ApplyResources(this.lb_schedule2_T6, "lb_schedule2_T6");
            this.lb_schedule2_T6.Name = "lb_schedule2_T6";
            // 
            // lb_S2_t1_uint
            // 
            resources.ApplyResources(this.lb_S2_t1_uint, "lb_S2_t1_uint");
            this.lb_S2_t1_uint.Name = "lb_S2_t1_uint";
            // 
            // lb_schedule2_T5
            // 
            resources.ApplyResources(this.lb_schedule2_T5, "lb_schedule2_T5");
            this.lb_schedule2_T5.Name = "lb_schedule2_T5";
            // 
            // lb_S2_t7_uint
            // 
            resources.ApplyResources(this.lb_S2_t7_uint, "lb_S2_t7_uint");
            this.lb_S2_t7_uint.Name = "lb_S2_t7_uint";
            // 
            // lb_schedule2_T4
            // 
            resources.ApplyResources(this.lb_schedule2_T4, "lb_schedule2_T4");
            this.lb_schedule2_T4.Name = "lb_schedule2_T4";
            // 
            // Schedule2_Out2
            // 
            resources.ApplyResources(this.Schedule2_Out2, "Schedule2_Out2");
            this.Schedule2_Out2.Name = "Schedule2_Out2";
            this.Schedule2_Out2.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // lb_schedule2_T3
            // 
            resources.ApplyResources(this.lb_schedule2_T3, "lb_schedule2_T3");
            this.lb_schedule2_T3.Name = "lb_schedule2_T3";
            // 
            // Schedule2_T4
            // 
            this.Schedule2_T4.AllowDrop = true;
            resources.ApplyResources(this.Schedule2_T4, "Schedule2_T4");
            this.Schedule2_T4.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule2_T4.Name = "Schedule2_T4";
            this.Schedule2_T4.ShowUpDown = true;
            this.Schedule2_T4.Value = new System.DateTime(2019, 12, 20, 0, 0, 0, 0);
            // 
            // lb_schedule2_T2
            // 
            resources.ApplyResources(this.lb_schedule2_T2, "lb_schedule2_T2");
            this.lb_schedule2_T2.Name = "lb_schedule2_T2";
            // 
            // lb_S2_t2_uint
            // 
            resources.ApplyResources(this.lb_S2_t2_uint, "lb_S2_t2_uint");
            this.lb_S2_t2_uint.Name = "lb_S2_t2_uint";
            // 
            // Schedule2_T7
            // 
            this.Schedule2_T7.AllowDrop = true;
            resources.ApplyResources(this.Schedule2_T7, "Schedule2_T7");
            this.Schedule2_T7.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule2_T7.Name = "Schedule2_T7";
            this.Schedule2_T7.ShowUpDown = true;
            this.Schedule2_T7.Value = new System.DateTime(2019, 12, 20, 7, 0, 0, 0);
            // 
            // Schedule2_Out7
            // 
            resources.ApplyResources(this.Schedule2_Out7, "Schedule2_Out7");
            this.Schedule2_Out7.Name = "Schedule2_Out7";
            // 
            // lb_S2_t5_uint
            // 
            resources.ApplyResources(this.lb_S2_t5_uint, "lb_S2_t5_uint");
            this.lb_S2_t5_uint.Name = "lb_S2_t5_uint";
            // 
            // Schedule2_Out3
            // 
            resources.ApplyResources(this.Schedule2_Out3, "Schedule2_Out3");
            this.Schedule2_Out3.Name = "Schedule2_Out3";
            this.Schedule2_Out3.Value = new decimal(new int[] { 50, 0, 0, 0 });
            // 
            // Schedule2_Out6
            // 
            resources.ApplyResources(this.Schedule2_Out6, "Schedule2_Out6");
            this.Schedule2_Out6.Name = "Schedule2_Out6";
            this.Schedule2_Out6.Value = new decimal(new int[] { 60, 0, 0, 0 });
            // 
            // Schedule2_T5
            // 
            this.Schedule2_T5.AllowDrop = true;
            resources.ApplyResources(this.Schedule2_T5, "Schedule2_T5");
            this.Schedule2_T5.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule2_T5.Name = "Schedule2_T5";
            this.Schedule2_T5.ShowUpDown = true;
            this.Schedule2_T5.Value = new System.DateTime(2019, 12, 20, 3, 0, 0, 0);
            // 
            // Schedule2_Out5
            // 
            resources.ApplyResources(this.Schedule2_Out5, "Schedule2_Out5");
            this.Schedule2_Out5.Name = "Schedule2_Out5";
            this.Schedule2_Out5.Value = new decimal(new int[] { 20, 0, 0, 0 });
            // 
            // lb_S2_t3_uint
            // 
            resources.ApplyResources(this.lb_S2_t3_uint, "lb_S2_t3_uint");
            this.lb_S2_t3_uint.Name = "lb_S2_t3_uint";
            // 
            // Schedule2_T6
            // 
            this.Schedule2_T6.AllowDrop = true;
            resources.ApplyResources(this.Schedule2_T6, "Schedule2_T6");
            this.Schedule2_T6.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.Schedule2_T6.Name = "Schedule2_T6";
            this.Schedule2_T6.ShowUpDown = true;
            this.Schedule2_T6.Value = new System.DateTime(2019, 12, 20, 5, 0, 0, 0);
            // 
            // lb_S2_t6_uint
            // 
            resources.ApplyResources(this.lb_S2_t6_uint, "lb_S2_t6_uint");
            this.lb_S2_t6_uint.Name = "lb_S2_t6_uint";
            // 
            // lb_S2_t4_uint
            // 
            resources.ApplyResources(this.lb_S2_t4_uint, "lb_S2_t4_uint");
            this.lb_S2_t4_uint.Name = "lb_S2_t4_uint";
            // 
            // bt_schedule_ok
            // 
            resources.ApplyResources(this.bt_schedule_ok, "bt_schedule_ok");
            this.bt_schedule_ok.Name = "bt_schedule_ok";
            this.bt_schedule_ok.UseVisualStyleBackColor = true;
            this.bt_schedule_ok.Click += new System.EventHandler(this.bt_schedule_ok_Click);
            // 
            // lb_midoffset_uint
            // 
            resources.ApplyResources(this.lb_midoffset_uint, "lb_midoffset_uint");
            this.lb_midoffset_uint.Name = "lb_midoffset_uint";
            // 
            // bt_calculate
            // 
            resources.ApplyResources(this.bt_calculate, "bt_calculate");
            this.bt_calculate.Name = "bt_calculate";
            this.bt_calculate.UseVisualStyleBackColor = true;
            this.bt_calculate.Click += new System.EventHandler(this.bt_calculate_Click);
            // 
            // bt_language
            // 
            this.bt_language.Cursor = System.Windows.Forms.Cursors.Hand;
            resources.ApplyResources(this.bt_language, "bt_language");
            this.bt_language.Name = "bt_language";
            this.bt_language.UseVisualStyleBackColor = true;
            this.bt_language.Click += new System.EventHandler(this.bt_language_Click);
            // 
            // TimingStep_calculate
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bt_language);
            this.Controls.Add(this.bt_calculate);
            this.Controls.Add(this.lb_midoffset_uint);
            this.Controls.Add(this.bt_schedule_ok);
            this.Controls.Add(this.gp_schedule2);
            this.Controls.Add(this.lb_latitude_uint);
            this.Controls.Add(this.lb_Longitudes_uint);
            this.Controls.Add(this.tb_midnight_offset);
            this.Controls.Add(this.lb_mid_offset);
            this.Controls.Add(this.gb_schedule1);
            this.Controls.Add(this.lb_location);
            this.Controls.Add(this.lb_TimeZone);
            this.Controls.Add(this.lb_latitude);
            this.Controls.Add(this.lb_longitudes);
            this.Controls.Add(this.tb_timezone);
            this.Controls.Add(this.tb_latitude);
            this.Controls.Add(this.tb_longitudes);
            this.Controls.Add(this.cb_location);
            this.MaximizeBox = false;
            this.Name = "TimingStep_calculate";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.TimingStep_calculate_FormClosed);
            this.Load += new System.EventHandler(this.TimingStep_calculate_Load);
            this.gb_schedule1.ResumeLayout(false);
            this.gb_schedule1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule1_Out5)).EndInit();
            this.gp_schedule2.ResumeLayout(false);
            this.gp_schedule2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Schedule2_Out5)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ComboBox cb_location;
        private System.Windows.Forms.TextBox tb_longitudes;
        private System.Windows.Forms.TextBox tb_latitude;
        private System.Windows.Forms.TextBox tb_timezone;
        private System.Windows.Forms.Label lb_longitudes;
        private System.Windows.Forms.Label lb_latitude;
        private System.Windows.Forms.Label lb_TimeZone;
        private System.Windows.Forms.Label lb_location;
        private System.Windows.Forms.GroupBox gb_schedule1;
        private System.Windows.Forms.Label lb_mid_offset;
        private System.Windows.Forms.TextBox tb_midnight_offset;
        private System.Windows.Forms.Label lb_Longitudes_uint;
        private System.Windows.Forms.Label lb_latitude_uint;
        private System.Windows.Forms.GroupBox gp_schedule2;
        private System.Windows.Forms.Label lb_s1_uint1;
        private System.Windows.Forms.NumericUpDown Schedule1_Out4;
        private System.Windows.Forms.Label lb_schedule1_T7;
        private System.Windows.Forms.DateTimePicker Schedule1_T2;
        private System.Windows.Forms.Label lb_s1_uint2;
        private System.Windows.Forms.NumericUpDown Schedule1_Out1;
        private System.Windows.Forms.Label lb_schedule1_T1;
        private System.Windows.Forms.DateTimePicker Schedule1_T3;
        private System.Windows.Forms.Label lb_schedule1_T6;
        private System.Windows.Forms.Label lb_S1_t1_uint;
        private System.Windows.Forms.Label lb_schedule1_T5;
        private System.Windows.Forms.Label lb_S1_t7_uint;
        private System.Windows.Forms.Label lb_schedule1_T4;
        private System.Windows.Forms.NumericUpDown Schedule1_Out2;
        private System.Windows.Forms.Label lb_schedule1_T3;
        private System.Windows.Forms.DateTimePicker Schedule1_T4;
        private System.Windows.Forms.Label lb_schedule1_T2;
        private System.Windows.Forms.Label lb_S1_t2_uint;
        private System.Windows.Forms.NumericUpDown Schedule1_Out7;
        private System.Windows.Forms.Label lb_S1_t5_uint;
        private System.Windows.Forms.NumericUpDown Schedule1_Out6;
        private System.Windows.Forms.DateTimePicker Schedule1_T5;
        private System.Windows.Forms.NumericUpDown Schedule1_Out5;
        private System.Windows.Forms.Label lb_S1_t3_uint;
        private System.Windows.Forms.DateTimePicker Schedule1_T6;
        private System.Windows.Forms.Label lb_S1_t6_uint;
        private System.Windows.Forms.Label lb_S1_t4_uint;
        public System.Windows.Forms.DateTimePicker Schedule2_T1;
        private System.Windows.Forms.Label lb_s2_uint1;
        private System.Windows.Forms.Label lb_schedule2_T7;
        public System.Windows.Forms.DateTimePicker Schedule2_T2;
        private System.Windows.Forms.Label lb_s2_uint2;
        public System.Windows.Forms.NumericUpDown Schedule2_Out1;
        private System.Windows.Forms.Label lb_schedule2_T1;
        public System.Windows.Forms.DateTimePicker Schedule2_T3;
        private System.Windows.Forms.Label lb_schedule2_T6;
        private System.Windows.Forms.Label lb_S2_t1_uint;
        private System.Windows.Forms.Label lb_schedule2_T5;
        private System.Windows.Forms.Label lb_S2_t7_uint;
        private System.Windows.Forms.Label lb_schedule2_T4;
        public System.Windows.Forms.NumericUpDown Schedule2_Out2;
        private System.Windows.Forms.Label lb_schedule2_T3;
        public System.Windows.Forms.DateTimePicker Schedule2_T4;
        private System.Windows.Forms.Label lb_schedule2_T2;
        private System.Windows.Forms.Label lb_S2_t2_uint;
        public System.Windows.Forms.DateTimePicker Schedule2_T7;
        public System.Windows.Forms.NumericUpDown Schedule2_Out7;
        private System.Windows.Forms.Label lb_S2_t5_uint;
        public System.Windows.Forms.NumericUpDown Schedule2_Out3;
        public System.Windows.Forms.NumericUpDown Schedule2_Out6;
        public System.Windows.Forms.DateTimePicker Schedule2_T5;
        public System.Windows.Forms.NumericUpDown Schedule2_Out5;
        private System.Windows.Forms.Label lb_S2_t3_uint;
        public System.Windows.Forms.DateTimePicker Schedule2_T6;
        private System.Windows.Forms.Label lb_S2_t6_uint;
        private System.Windows.Forms.Label lb_S2_t4_uint;
        private System.Windows.Forms.Button bt_schedule_ok;
        private System.Windows.Forms.Label lb_midoffset_uint;
        private System.Windows.Forms.Button bt_calculate;
        private System.Windows.Forms.NumericUpDown Schedule1_Out3;
        public System.Windows.Forms.NumericUpDown Schedule2_Out4;
        private System.Windows.Forms.DateTimePicker Schedule2_mid;
        private System.Windows.Forms.Label lb_Midnight_T2;
        private System.Windows.Forms.TextBox tb_Schedule1_Off;
        private System.Windows.Forms.TextBox tb_schedule1_On;
        private System.Windows.Forms.Button bt_language;
    }
}
