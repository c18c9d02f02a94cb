/*
 * Turns eight timed dimming points (indices 0–7) into step curves on a chart for four output
 * channels, and finds the level that applies at a chosen moment. draw is the entry point.
 * tx2rtd_timing turns the shared time pickers (Lth) and level boxes (Ltr) into minute positions in
 * ttd and levels in rtd1–rtd4. compute then finds each channel's current level (and, in
 * virtual-midnight mode, its midnight level) into lcury, lmny, curx and mnx, and line_td draws
 * from those, so the three steps must run in that order. init, update_dtx, update_midnight and
 * update_dtmn keep the cached times dt0l–dt8l and dtmn in step with the pickers, and the DEBUG
 * define keeps the Debug.Write calls that report caught exceptions.
 */
#define DEBUG
using System;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms; 
using System.Windows.Forms.DataVisualization.Charting;
using System.Collections;

namespace Config
{
    class MyTiming
    {
        /// <summary>
        /// Its rounded value is the minimum non-zero level: tx2rtd_timing passes it to getl200 and
        /// raises any level between 0 and it up to it.
        /// </summary>
        public NumericUpDown rmin;
        /// <summary>
        /// Parsed as a minute offset: in timing and self-adaption modes it counts from point 1, in
        /// virtual-midnight mode from half a period before midnight.
        /// </summary>
        public TextBox poth;
        /// <summary>
        /// Parsed as a period in minutes; it replaces the point 1 to point 7 span only when it is
        /// at least 80% of that span (getCurx needs strictly more).
        /// </summary>
        public TextBox ptma;
        /// <summary>
        /// The selected item is compared with the resource strings Timming, Virtual_Midnight and
        /// Self_Adaption to choose how compute places the current moment.
        /// </summary>
        public ComboBox TimType;
        /// <summary>
        /// Virtual midnight; compute may push it one day later, and update_midnight and update_dtmn
        /// rewrite it.
        /// </summary>
        public DateTimePicker midnight;
        public ComboBox dimCurve;
        public MyCV iCV;
        public ResourceManager MfRs;
        public MyCmd iCmd;

        /// <summary>
        /// dt1l–dt7l cache the times of points 1–7, while dt0l and dt8l are bounds from getdtp0;
        /// update_dtx uses these as neighbour limits for each point.
        /// </summary>
        DateTime dt0l = new DateTime();
        DateTime dt1l = new DateTime();
        DateTime dt2l = new DateTime();
        DateTime dt3l = new DateTime();
        DateTime dt4l = new DateTime();
        DateTime dt5l = new DateTime();
        DateTime dt6l = new DateTime();
        DateTime dt7l = new DateTime();
        DateTime dt8l = new DateTime();
        /// <summary>
        /// Midnight as cached by init; update_dtmn compares the picker's hour with it to spot an
        /// hour wrap.
        /// </summary>
        DateTime dtmn = new DateTime();
        DateTimePicker dateTimePicker0 = new DateTimePicker();
        MyLevel ilevel = new MyLevel();
        /// <summary>
        /// OLE Automation dates of the current moment and of midnight, left by the last compute
        /// call and shared by every channel's drawing.
        /// </summary>
        double curx,mnx;
        /// <summary>
        /// Segment index last chosen by getYval with bcheck set; 255 matches no segment index
        /// (1–7), so the next lookup reads the table.
        /// </summary>
        int last_index;

        /// <summary>
        /// Last point seen by isRepeat; it carries over across series and across draw calls.
        /// </summary>
        double xr, yr;
        /// <summary>
        /// Rated current from iCV.getMaxIo, set only while bma is true; it scales percent to mA and
        /// becomes the Y axis maximum.
        /// </summary>
        int irated;

        /// <summary>
        /// Per-point level boxes (Ltr) and time pickers (Lth), indexed 0–7 and cast on each access,
        /// so each list needs at least eight controls of those types.
        /// </summary>
        public ArrayList Ltr = new ArrayList();
        public ArrayList Lth = new ArrayList();

        /// <summary>
        /// Per-channel levels of points 0–7 in display units; only the first eight slots are used.
        /// </summary>
        decimal[] rtd1 = new decimal[20];
        decimal[] rtd2 = new decimal[20];
        decimal[] rtd3 = new decimal[20];
        decimal[] rtd4 = new decimal[20];
        /// <summary>
        /// Point positions in minutes: slot 0 is point 0's minute of day, later slots add minutes
        /// since point 0, so times past midnight exceed 1440.
        /// </summary>
        decimal[] ttd = new decimal[20];
        /// <summary>
        /// Current and midnight levels per channel at index id - 1, so compute fills slots 0–3.
        /// </summary>
        double[] lcury = new double[8];
        double[] lmny = new double[8];
        /// <summary>
        /// First active point; point 0 serves only as the time base in tx2rtd_timing.
        /// </summary>
        int idsta = 1;
        /// <summary>
        /// When true, levels and chart labels are in mA instead of percent.
        /// </summary>
        bool bma = false;

        public MyTiming()
        {
        }

        /// <summary>
        /// Minutes from point idsta to point 7 on the ttd scale, e.g. 18:00 to 06:00 next day gives
        /// 720.
        /// </summary>
        private decimal getptm(decimal [] tm)
        {
            int b = idsta;
            int e = 7;
            decimal a = tm[e] - tm[b];

            return a;
        }

        /// <summary>
        /// Fills ttd1 with positions and rtd1 with levels of points 0–7 for channel id; all
        /// channels read the same pickers, so each call writes the same positions.
        /// </summary>
        private void tx2rtd_timing(decimal[] ttd1, decimal[] rtd1, int id)
        {
            DateTime dtime = new DateTime();
            DateTime dtime0 = new DateTime();
            decimal y;
            int i;
            NumericUpDown dv;
            DateTimePicker tv;
            int idc = dimCurve.SelectedIndex;
            byte mv,pm=100;
            // The rounded minimum, and pm below, must lie within 0–255 for the byte casts.
            byte pmn = (byte)Math.Round(rmin.Value, 0, MidpointRounding.AwayFromZero);

            // Without Program.iUI, ttd1 and rtd1 keep their old contents.
            if (Program.iUI == null) return;
            // pm stays 100 for an id outside 1–4; for 1–4 it is the rounded getRmax of that
            // channel's maxRio value.
            if (id == 1)
            {
                pm = (byte)Math.Round(Program.iUI.getRmax(iCV.maxRio1.Value), 0, MidpointRounding.AwayFromZero);
            }
            else if (id == 2) {
                pm = (byte)Math.Round(Program.iUI.getRmax(iCV.maxRio2.Value), 0, MidpointRounding.AwayFromZero);
            }
            else if (id == 3){
                pm = (byte)Math.Round(Program.iUI.getRmax(iCV.maxRio3.Value), 0, MidpointRounding.AwayFromZero);
            }
            else if (id == 4) {
                pm = (byte)Math.Round(Program.iUI.getRmax(iCV.maxRio4.Value), 0, MidpointRounding.AwayFromZero);
            }
            
            for (i = 0; i < 8; i++)
            {
                tv = (DateTimePicker)Lth[i];
                dv = (NumericUpDown)Ltr[i];
                dtime = tv.Value;
                if (i == 0)
                {
                    dtime0 = dtime;
                    // Point 0 anchors the scale at its minute of day, e.g. 18:00 gives 1080.
                    ttd1[0] = (decimal)(dtime0.Hour * 60 + dtime0.Minute);
                }
                else
                {
                    // Later points add whole minutes since point 0 (fractions truncated): 02:00
                    // next day after an 18:00 point 0 gives 1080 + 480 = 1560.
                    ttd1[i] = (decimal)getMinute(dtime, dtime0) + ttd1[0];
                }
                
                // The box value is doubled and truncated, e.g. 37.3 becomes 74; it must not exceed
                // 127.5 to fit a byte.
                mv = (byte)(dv.Value * 2);
                if (mv == 0) 
                    y = (decimal)0;
                else
                {
                    y = (decimal)ilevel.getl200(mv, pm, pmn, idc);
                    // A zero level stays zero; other levels below the minimum are lifted to it.
                    if (y < pmn && y > (decimal)0) y = pmn;
                    
                }
               
                // Converted to mA here when bma is set, so rtd holds display units.
                rtd1[i] = getYval(y, id);
            }
        }

        /// <summary>
        /// With bma set, returns r × irated / 100 rounded half away from zero, e.g. 50 with irated
        /// 350 gives 175; otherwise returns r.
        /// </summary>
        private decimal getYval(decimal r, int id)
        {
            decimal y = r;
            if (bma)
            {
                irated = MyUtil.ToInt(iCV.getMaxIo());
                y = y * irated / 100;
                y = Math.Round(y, 0, MidpointRounding.AwayFromZero);
            }
            return y;
        }

        /// <summary>
        /// Whole minutes from date1 to date2, truncated toward zero; negative when date2 is
        /// earlier.
        /// </summary>
        private int getMinute(DateTime date2, DateTime date1)
        {
            TimeSpan ts = date2 - date1;

            return (int)ts.TotalMinutes;
        }

        /// <summary>
        /// Finds channel id's level at the moment chosen by TimType, stores it in lcury and hands
        /// it to iCV.setOutCV; virtual-midnight mode also stores the midnight level in lmny and
        /// sets mnx.
        /// </summary>
        private void compute(decimal [] ttd1, decimal [] rtd, int id)
        {
            DateTime dtime = new DateTime();
            DateTime dtime0 = new DateTime();
            decimal x=0;
            decimal ptm, ptmx, tm0;
            string ty;
            double y = 0;
            double mny = 0;

            // With idsta at 1, every segment index getYval can choose is 1 or more, so this reset
            // makes the bcheck lookups below read rtd.
            last_index = 0;
            getdtx(out dtime0, 0);
            try
            {
                getdtx(out dtime0, idsta);
                ty = (string)TimType.SelectedItem;
                // ty is null when nothing is selected, so Equals throws and the catch leaves lcury
                // and lmny unchanged.
                if (ty.Equals(MfRs.GetString("Timming")))
                {
                    x = MyUtil.ToUInt16(poth.Text);
                    // Timing mode: the moment is point idsta plus poth minutes.
                    dtime = dtime0.AddMinutes((double)x);
                    curx = dtime.ToOADate();
                    x = getXval(ttd1, dtime, dtime0, curx);
                    y = getYval(ttd1, x, true, rtd);
                }
                else if (ty.Equals(MfRs.GetString("Virtual_Midnight")))
                {
                    ptm = getptm(ttd1);
                    // Span 600 gives a threshold of 480: ptma 300 falls back to 600, while ptma
                    // 700 is kept.
                    ptmx = ptm * 4 / 5;
                    x = MyUtil.ToUInt16(ptma.Text);
                    if (x < ptmx)
                    {
                        x = ptm;
                    }
                    // Start half a period before midnight: 600 gives −300 minutes, and the int
                    // cast drops any half minute.
                    x = (int)(x / 2 * (decimal)-1);

                    dtime = midnight.Value;
                    // Midnight must come after point idsta; otherwise it moves to the next day and
                    // the picker is updated.
                    if (dtime.ToOADate() < dtime0.ToOADate())
                    {
                        dtime = dtime.AddDays((double)1);
                        midnight.Value = dtime;
                    }
                    dtime = dtime.AddMinutes((double)x);
                    x = MyUtil.ToUInt16(poth.Text);
                    dtime = dtime.AddMinutes((double)x);
                    curx = dtime.ToOADate();

                    x = getXval(ttd1, dtime, dtime0, curx);
                    y = getYval(ttd1, x, true, rtd);

                    // The midnight lookup passes bcheck false so last_index is left alone.
                    dtime = midnight.Value;
                    mnx = dtime.ToOADate();
                    x = getXval(ttd1, dtime, dtime0, mnx);
                    mny = getYval(ttd1, x, false, rtd);
                }
                else if (ty.Equals(MfRs.GetString("Self_Adaption")))
                {
                    // Self-adaption: getCurx places the moment on the point pattern stretched to
                    // the period.
                    curx = getCurx(ttd1, out dtime, dtime0);
                    x = getXval(ttd1, dtime, dtime0, curx);
                    y = getYval(ttd1, x, true, rtd);
                }
                else 
                {
                    // An unmatched mode leaves y and mny at 0.
                    x = 0;
                }
                lcury[id - 1] = y;
                lmny[id - 1] = mny;
                iCV.setOutCV(y);
            }
            catch (System.Exception e)
            {
                // Any exception is only written to debug output; draw still computes the remaining
                // channels.
                Debug.Write(e.Message);
            }

        }

        /// <summary>
        /// Maps poth, read on the point pattern stretched to the chosen period, back onto the real
        /// pattern, then sets curx and returns it with the date. Example: span 600 and ptma 720
        /// give factor 1.2, so a point 300 minutes after point 1 sits at 360; poth 360 in that
        /// segment maps back to 360 × 600 / 720 = 300. A zero span makes the decimal division
        /// throw, which compute catches.
        /// </summary>
        private double getCurx(decimal[] ttd1, out DateTime date, DateTime date0)
        {
            decimal pm;
            decimal ptm = getptm(ttd1);
            decimal[] ttd = new decimal[20];
            decimal ptmx = ptm * 4 / 5;
            decimal ptmn = MyUtil.ToUInt16(ptma.Text);
            // A zero override means the span itself, giving factor 1.
            if (ptmn == 0) ptmn = ptm;
            pm = ptmn > ptmx ? ptmn : ptm;
            for (int i = 2; i < 8; i++)
            {
                // Scaled offsets from point 1, truncated to whole minutes.
                ttd[i] = (decimal)(int)((ttd1[i] - ttd1[1]) * pm / ptm);
            }
            ttd[1] = (decimal)0;
            pm = MyUtil.ToUInt16(poth.Text);
            // When poth is at or past the last scaled point, no segment matches and poth stays
            // unscaled.
            for (int i = 1; i < 7; i++)
            {
                if (pm >= ttd[i] && pm < ttd[i + 1])
                {
                    // Mapped back by the same stretch the points got.
                    pm = pm * ptm / (ptmn > ptmx ? ptmn : ptm);
                    if (pm < ttd1[i] - ttd1[1])
                        pm = Math.Round(pm, 0, MidpointRounding.AwayFromZero);
                    break;
                }
            }
            date = date0.AddMinutes((double)pm);
            // The curx field is overwritten here as well as returned.
            curx = date.ToOADate();
            return curx;
        }

        /// <summary>
        /// Minute of day on the ttd scale: a time before point 0's minute of day but later than
        /// date0 falls on the next day and gets 1440 added. With points 0 and 1 at 18:00, 02:00
        /// next day gives 120 + 1440 = 1560.
        /// </summary>
        private decimal getXval(decimal[] ttd1, DateTime date, DateTime date0, double curx)
        {
            decimal x = (decimal)(date.Hour * 60 + date.Minute);
            if (x < ttd1[0] && curx > date0.ToOADate())
                x = x + 1440;

            return x;
        }

        /// <summary>
        /// Step lookup starting from iCV.getLastLevel(), rounded to one decimal. With bcheck, rtd
        /// is read only when the segment differs from last_index, which is then updated; without it
        /// the table is always read and last_index is untouched.
        /// </summary>
        private double getYval(decimal[] ttd1, decimal x, bool bcheck, decimal[] rtd)
        {
            decimal y = iCV.getLastLevel();
            int i;
            for (i = idsta; i < 8; i++)
            {
                // At or before point idsta, that point's level applies.
                if (x <= ttd1[idsta])
                {
                    if (bcheck) {
                        if (last_index != idsta)
                        {
                            last_index = idsta;
                            y = rtd[last_index];
                        }
                    }
                    else {
                        y = rtd[idsta];
                    }
                        
                    break;
                }
                // x in [ttd1[i-1], ttd1[i]) takes point i-1's level; with ttd1[2]=1200 and
                // ttd1[3]=1300, x=1250 selects rtd[2].
                if (x < ttd1[i] & x >= ttd1[i-1])
                {
                    if (bcheck) { 
                        if (last_index != i - 1)
                        {
                            last_index = i - 1;
                            y = rtd[last_index];
                        }
                    }
                    else
                    {
                        y = rtd[i-1];
                    }
                    break;
                }
            }
            // The loop ran out, so x is at or after point 7 and its level holds.
            if (i == 8)
            {
                if (bcheck)
                {
                    if (last_index != i - 1)
                    {
                        last_index = i - 1;
                        y = rtd[last_index];
                    }
                }
                else
                {
                    y = rtd[i-1];
                }
            }
            y = Math.Round(y, 1, MidpointRounding.AwayFromZero);
            return (double)y;
        }

        /// <summary>
        /// Draws the four step lines, then the midnight markers; the X axis range ends up set by
        /// the last channel that iCV.bDraw allows.
        /// </summary>
        private void line_td(Chart chart, ArrayList Lth,int len)
        {
            double mx;
            mx = drawTim(chart, "sTim1", Lth, this.rtd1, len, 1);
            drawTim(chart, "sTim2", Lth, this.rtd2, len, 2);
            drawTim(chart, "sTim3", Lth, this.rtd3, len, 3);
            drawTim(chart, "sTim4", Lth, this.rtd4, len, 4);

            drawSmn(chart, "smn1", 1);
            drawSmn(chart, "smn2", 2);
            drawSmn(chart, "smn3", 3);
            drawSmn(chart, "smn4", 4);
        }

        /// <summary>
        /// Clears the series, then adds one marker at (mnx, lmny[id - 1]) only in virtual-midnight
        /// mode and only for a channel iCV.bDraw allows.
        /// </summary>
        private void drawSmn(Chart chart, string str, int id)
        {
            Series mySeriesOfPoint = chart.Series.FindByName(str);

            mySeriesOfPoint.ChartType = SeriesChartType.Point;
            mySeriesOfPoint.XValueType = ChartValueType.Time;
            mySeriesOfPoint.BorderWidth = 2;
            mySeriesOfPoint.ShadowOffset = 1;
            mySeriesOfPoint.Points.Clear();

            if (!iCV.bDraw(id)) return;

            string ty = (string)TimType.SelectedItem;
            if (ty==null) return;
            if (ty.Equals(MfRs.GetString("Virtual_Midnight")))
            {
                DataPoint dp = new DataPoint(mnx, lmny[id - 1]);
                mySeriesOfPoint.Points.Add(dp);
                
                mySeriesOfPoint.MarkerSize = 4;
                if (bma)
                {
                    mySeriesOfPoint.ToolTip = "V" + id.ToString() + " : #VALX #VALYmA";
                    mySeriesOfPoint.Label = "#VALmA";
                }
                else
                {
                    mySeriesOfPoint.ToolTip = "V" + id.ToString() + " : #VALX #VALY%";
                }
            }
        }

        /// <summary>
        /// Plots a channel's current-level marker; curx is first limited to x2, and the limited
        /// value stays in the field for later calls.
        /// </summary>
        private void drawScur(Chart chart, string str, int id, double x2)
        {
            Series mySeriesOfPoint = chart.Series.FindByName(str);

            mySeriesOfPoint.ChartType = SeriesChartType.Point;
            mySeriesOfPoint.XValueType = ChartValueType.Time;
            mySeriesOfPoint.BorderWidth = 2;
            mySeriesOfPoint.ShadowOffset = 1;
            mySeriesOfPoint.Points.Clear();

            if (!iCV.bDraw(id)) return;

            if (x2 < curx) curx = x2;
            DataPoint dp = new DataPoint(curx, lcury[id - 1]);
            mySeriesOfPoint.Points.Add(dp);
             mySeriesOfPoint.MarkerSize = 4;
            if (bma)
            {
                mySeriesOfPoint.ToolTip = "V" + id.ToString() + " : #VALX #VALYmA";
                mySeriesOfPoint.Label = "#VALmA";
            }
            else
            {
                mySeriesOfPoint.ToolTip = "V" + id.ToString() + " : #VALX #VALY%";
            }

        }

        /// <summary>
        /// Draws points 1 to len−1 as a step line, adds a closing point, sets the X axis, and
        /// returns the closing X (0 when the channel is not drawn). In the loop, x tracks the
        /// smallest X and y2 the largest.
        /// </summary>
        private double drawTim(Chart chart, string str, ArrayList Lth,decimal [] y, int len, int id)
        {
            DateTime dtime = new DateTime();
            DateTime dtime0 = new DateTime();
            double x = 0, x2;
            DataPoint dp;
            int ix,count=0;
            double y2 = 0;
            x2 = 0;
            double y1 = 0;

            Series mySeriesOfPoint = chart.Series.FindByName(str);

            mySeriesOfPoint.ChartType = SeriesChartType.StepLine;
            mySeriesOfPoint.BorderWidth = 2;
            mySeriesOfPoint.ShadowOffset = 1;
            mySeriesOfPoint.MarkerSize = 4;
            if (bma)
            {
                mySeriesOfPoint.ToolTip = "V" + id.ToString() + " : #VALX #VALYmA";
                mySeriesOfPoint.Label = "#VALmA";
            }
            else
            {
                mySeriesOfPoint.ToolTip = "V" + id.ToString() + " : #VALX #VALY%";
            }
            mySeriesOfPoint.XValueType = ChartValueType.Time;
            x = 0;
            mySeriesOfPoint.Points.Clear();
            if (!iCV.bDraw(id)) return x2;

            DateTimePicker tv;
            for (ix = 1; ix < len; ix++)
            {
                tv = (DateTimePicker)Lth[ix];

                dtime = tv.Value;
                if (ix == 1)
                {
                    dtime0 = dtime;
                }

                y1 = (double)y[ix];
                x2 = dtime.ToOADate();
                // A point equal to the previous one isRepeat saw is skipped; count keeps
                // insertions contiguous.
                if (!isRepeat(x2, y1))
                {
                    dp = new DataPoint(x2, y1);
                    mySeriesOfPoint.Points.Insert(count++,dp);
                    if (ix == 1)
                    {
                        x = x2;
                        y2 = x2;
                    }
                    else
                    {
                        if (x > x2) x = x2;
                        if (y2 < x2) y2 = x2;
                    }
                }
            }

            // The closing point sits one hour past the last point when the span's hours component
            // is non-zero, else one minute; a days component of exactly 1 pulls it back a day. For
            // 18:00 to 06:00 next day (12 h) it lands at 07:00.
            TimeSpan span = dtime.Subtract(dtime0);
            if (span.Hours > 0)
            {
                dtime = dtime.AddHours(1);
            }
            else 
            {
                dtime = dtime.AddMinutes(1);
            }
            if (span.Days == 1)
            {
                dtime = dtime.AddDays(-1);
            }

            y2 = dtime.ToOADate();
            // It repeats the last level so the final step has width.
            dp = new DataPoint(y2, y1);
            mySeriesOfPoint.Points.Insert(count++,dp);

            // The axis widens to include the current moment when that is earlier than the first
            // point.
            if (curx < x) x = curx;
            
            ChartArea MyChartArea = chart.ChartAreas.FindByName("ChartArea1");
            MyChartArea.AxisX.Maximum = y2;
            MyChartArea.AxisX.Minimum = x;
            if (bma)
            {
                MyChartArea.AxisY.Maximum = irated;
                MyChartArea.AxisY.Title = "Current(mA)";
            }
            // Recomputed with the closing point: hour ticks when the hours component is non-zero,
            // minute ticks otherwise.
            span = dtime.Subtract(dtime0);
            if (span.Hours > 0)
            {
                MyChartArea.AxisX.IntervalType = DateTimeIntervalType.Hours;
            }
            else
            {
                MyChartArea.AxisX.IntervalType = DateTimeIntervalType.Minutes;
            }
            MyChartArea.AxisX.Interval = 1;

            return y2;
        }

        /// <summary>
        /// True when (x, y) equals the previous call's pair; otherwise the pair is stored. This
        /// state is shared by all series.
        /// </summary>
        private bool isRepeat(double x, double y)
        {
            bool bval = false;
            if (x == xr && y == yr)
            {
                bval = true;
            }
            else
            {
                xr = x;
                yr = y;
            }
            return bval;
        }

        /// <summary>
        /// Does nothing and returns false unless the selected tab page is named tpname; otherwise
        /// converts every channel, computes every channel, then draws, since each stage reads what
        /// the previous one wrote.
        /// </summary>
        public bool draw(TabControl tabControl1, Chart chart, string tpname)
        {
            bool bval = false;
            if (tabControl1.TabPages[MyUtil.getPageIndex(tabControl1)].Name == tpname)
            {
                decimal[] xdata = new decimal[9];
                if (TimType.SelectedIndex == -1) TimType.SelectedIndex = 0;
                tx2rtd_timing(ttd, rtd1, 1);
                tx2rtd_timing(ttd, rtd2, 2);
                tx2rtd_timing(ttd, rtd3, 3);
                tx2rtd_timing(ttd, rtd4, 4);
                compute(ttd, rtd1, 1);
                compute(ttd, rtd2, 2);
                compute(ttd, rtd3, 3);
                compute(ttd, rtd4, 4);

                line_td(chart, Lth, 8);
                bval = true;
            }
            return bval;
        }

        /// <summary>
        /// Disables the time and level controls of points idsta–7 and leaves point 0's alone; a
        /// short list or a wrong control type stops the loop and is logged.
        /// </summary>
        internal void disable()
        {
            try
            {
                NumericUpDown dv;
                DateTimePicker tv;
                for (int i = idsta; i < 8; i++)
                {
                    tv = (DateTimePicker)Lth[i];
                    tv.Enabled = false;
                    dv = (NumericUpDown)Ltr[i];
                    dv.Enabled = false;
                }
            }
            catch (System.Exception e)
            {
                Debug.Write(e.Message);
            }
        }

        /// <summary>
        /// Shifts points 1–7 and midnight by whole days so point 1 falls on today, keeping their
        /// spacing, recomputes the bounds, writes the times back and resets last_index.
        /// </summary>
        internal void init()
        {
            DateTime dtime = DateTime.Now.Date;
            
            getdtx(out dt1l, 1);
            getdtx(out dt2l, 2);
            getdtx(out dt3l, 3);
            getdtx(out dt4l, 4);
            getdtx(out dt5l, 5);
            getdtx(out dt6l, 6);
            getdtx(out dt7l, 7);
            // Point 1's seconds component is added to the midnight time.
            dtmn = midnight.Value.AddSeconds(dt1l.Second);

            // Whole days from point 1's date to today: three days ago gives 3, and a future date
            // gives a negative shift.
            double day = getday(dtime, dt1l);
            dt2l = dt2l.AddDays(day);
            dt3l = dt3l.AddDays(day);
            dt4l = dt4l.AddDays(day);
            dt5l = dt5l.AddDays(day);
            dt6l = dt6l.AddDays(day);
            dt7l = dt7l.AddDays(day);
            dtmn = dtmn.AddDays(day);
            dt1l = dt1l.AddDays(day);
            // Bounds come from the shifted times before these are written back.
            getdtp0();
            
            setdtx(dt1l, 1);
            setdtx(dt2l, 2);
            setdtx(dt3l, 3);
            setdtx(dt4l, 4);
            setdtx(dt5l, 5);
            setdtx(dt6l, 6);
            setdtx(dt7l, 7);
            
            midnight.Value = dtmn;

            last_index = 255;

        }

        internal void reset()
        {
            last_index = 255;
        }

        /// <summary>
        /// dt0l is point 7 truncated to the hour minus 23 hours, and dt8l is point 1 truncated to
        /// the hour plus 23 hours; point 7 at 06:40 gives 07:00 the day before.
        /// </summary>
        private void getdtp0()
        {
            DateTime dt = new DateTime(dt7l.Year, dt7l.Month, dt7l.Day, dt7l.Hour, 0, 0);
            dt0l = dt.AddHours(-23);
            dateTimePicker0.Value = dt0l;

            dt = new DateTime(dt1l.Year, dt1l.Month,dt1l.Day, dt1l.Hour, 0, 0);
            dt8l = dt.AddHours(23);
        }

        /// <summary>
        /// Whole days from the date part of dt2 to dt; dt's time of day also counts.
        /// </summary>
        private double getday(DateTime dt, DateTime dt2)
        {
            DateTime dt3 = new DateTime(dt2.Year,dt2.Month,dt2.Day,0,0,0);
            TimeSpan span = dt.Subtract(dt3);
            int a = span.Days;
            return a;
        }

        /// <summary>
        /// Puts midnight halfway between points 1 and 7; the gap's days component is dropped and
        /// the half is cut to whole minutes. For 18:00 to 06:00 next day (720 minutes), midnight
        /// becomes 00:00.
        /// </summary>
        internal void update_midnight()
        {
            int m = 0;
            DateTime d1;
            getdtx(out d1, 1);
            TimeSpan ts1 = new TimeSpan(d1.Ticks);
            DateTime d2;
            getdtx(out d2, 7);
            TimeSpan ts2 = new TimeSpan(d2.Ticks);
            TimeSpan ts = ts2 - ts1;
            ts = new TimeSpan(ts.Hours, ts.Minutes, ts.Seconds);
            m = ts.Hours * 60 + ts.Minutes;
            m = m / 2;
            ts = new TimeSpan(m / 60, m % 60, 0);
            midnight.Value = d1 + ts;
        }

        /// <summary>
        /// An hour change of ±23 against dtmn on the same day means the picker's hour wrapped, so
        /// the date moves back or forward one day.
        /// </summary>
        internal void update_dtmn()
        {
            DateTime dtime1 = new DateTime();
            getdtx(out dtime1, 1);
            DateTime dtime7 = new DateTime();
            getdtx(out dtime7, 7);
            DateTime dtimen = midnight.Value;
            double d1, d2;

            double d3 = dtimen.Hour - dtmn.Hour;
            if (d3 == 23 && dtimen.Day == dtmn.Day)
            {
                dtimen = dtimen.AddDays(-1);
                midnight.Value = dtimen;
            }
            else if (d3 == -23 && dtimen.Day == dtmn.Day)
            {
                dtimen = dtimen.AddDays(1);
                midnight.Value = dtimen;
            }
            // A midnight one hour before point 1 then snaps to point 1, and one hour after point 7
            // snaps to point 7.
            d1 = dtimen.Hour - dtime7.Hour;
            d2 = dtime1.Hour - dtimen.Hour;
            if (d2 == 1)
            {
                dtimen = dtime1;
                midnight.Value = dtimen;
            }
            else if (d1 == 1)
            {
                dtimen = dtime7;
                midnight.Value = dtimen;
            }
        }

        /// <summary>
        /// x must be a valid Lth index holding a DateTimePicker.
        /// </summary>
        private void getdtx(out DateTime dtx, int x)
        {
            DateTimePicker tv = (DateTimePicker)Lth[x];
            dtx = tv.Value;
        }

        private void setdtx(DateTime dtx, int x)
        {
            DateTimePicker tv = (DateTimePicker)Lth[x];
            tv.Value = dtx;
        }

        /// <summary>
        /// Hands point p's picker, its neighbours' cached times as lower and upper limits, and its
        /// old cached time to iCmd.cmpDatetime, then caches the result; p outside 1–7 does nothing.
        /// </summary>
        internal void update_dtx(int p)
        {
            switch (p)
            {
                case 1:
                    dt1l = iCmd.cmpDatetime((DateTimePicker)Lth[1], dt0l, dt2l, dt1l);
                    // A new point 1 changes dt8l, the upper bound for point 7.
                    getdtp0();
                    break;
                case 2:
                    dt2l = iCmd.cmpDatetime((DateTimePicker)Lth[2], dt1l, dt3l, dt2l);
                    break;
                case 3:
                    dt3l = iCmd.cmpDatetime((DateTimePicker)Lth[3], dt2l, dt4l, dt3l);
                    break;
                case 4:
                    dt4l = iCmd.cmpDatetime((DateTimePicker)Lth[4], dt3l, dt5l, dt4l);
                    break;
                case 5:
                    dt5l = iCmd.cmpDatetime((DateTimePicker)Lth[5], dt4l, dt6l, dt5l);
                    break;
                case 6:
                    dt6l = iCmd.cmpDatetime((DateTimePicker)Lth[6], dt5l, dt7l, dt6l);
                    break;
                case 7:
                    dt7l = iCmd.cmpDatetime((DateTimePicker)Lth[7], dt6l, dt8l, dt7l);
                    // A new point 7 changes dt0l, the lower bound for point 1.
                    getdtp0();
                    break;

            }
        }
    }

}
