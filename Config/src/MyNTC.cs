/*
 * Builds and plots a temperature-over-hours chart from text-box inputs. It plots up to the last 24
 * hourly readings from tll, two points at the current hour for the maximum and the current value,
 * and two flat threshold lines read from ntc_R1 and ntc_R2. display_otpl fills four parallel
 * arrays through otl2th_otp, draws them, and keeps the point count, Y maximum and X minimum in
 * fields. draw then redraws those stored arrays without rereading the inputs, so display_otpl must
 * run first for anything to appear. Conversion errors are caught and written to debug output.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;


namespace Config
{
    class MyNTC
    {
        /// <summary>
        /// Point count, Y-axis maximum and X-axis minimum from the last display_otpl, reused by
        /// draw.
        /// </summary>
        int ll_otp,tml_otp,hminl_otp;

        int[] tlml_otp = new int[30];
        int[] tl_otp1 = new int[30];
        int[] tl_otp2 = new int[30];
        int[] hul_otp = new int[30];
        /// <summary>
        /// Hourly readings, newest at index 0; must be assigned before display_otpl, or indexing it
        /// throws and is caught, giving no points.
        /// </summary>
        public int[] tll = null;

        public TextBox use_hour;
        public TextBox h_lthmax;
        public TextBox ntc_R1;
        public TextBox ntc_R2;
        public TextBox lamps_tc;
        public TextBox lamps_tcmax;
        public TextBox lamps_thmax;

        /// <summary>
        /// Marker position: the hour count and the current reading.
        /// </summary>
        int curxl, curyl;

        /// <summary>
        /// Fills hul_otp with hours, tlml_otp with readings and tl_otp1/tl_otp2 with thresholds,
        /// returning how many points are valid; it returns 0 if a conversion or tll access fails
        /// before the count is set.
        /// </summary>
        int otl2th_otp(out int tmax, out int hmin)
        {
            int i = 0;
            int j, ll;
            int len = 0;
            tmax = 0;hmin = 0;

            try
            {

                int nuh = Convert.ToInt32(use_hour.Text);
                int hlmax = Convert.ToInt32(h_lthmax.Text);
                int tlhmax = Convert.ToInt32(lamps_thmax.Text);
                int tlcmax = Convert.ToInt32(lamps_tcmax.Text);
                int tlc = Convert.ToInt32(lamps_tc.Text);

                if (tlhmax == 0)
                {
                    tlhmax = tlcmax != 0 ? tlcmax : 0;
                    hlmax = nuh - 24;
                }

                // The X-axis minimum trails the hour count by 24, e.g. 30 hours gives 6 and 10
                // hours gives 0.
                hmin = nuh > 24 ? nuh - 24 : 0;
                // tll must hold at least ll+1 entries, newest first; with 30 hours, j runs 23..0
                // and plots hours 6..29, and with 5 hours, j runs 4..0 for hours 0..4.
                ll = nuh < 24 ? nuh - 1 : 23;
                // Walking j downward stores the oldest reading first, so hours ascend from left to
                // right.
                for (j = ll; j >= 0; j--)
                {
                    hul_otp[i] = nuh - j - 1; tlml_otp[i] = tll[j];
                    if (tmax < tlml_otp[i])
                        tmax = tlml_otp[i];
                    i++;
                }

                // Two points share x = nuh, the maximum then the current value, so the line ends
                // in a vertical step; with 30 hours the count becomes 26 of the 30 slots.
                hul_otp[i] = nuh; tlml_otp[i++] = tlcmax; if (tmax < tlcmax) tmax = tlcmax;
                hul_otp[i] = nuh; tlml_otp[i++] = tlc;
                

                len =i;
                int t1 = Convert.ToInt32(ntc_R1.Text);
                int t2 = Convert.ToInt32(ntc_R2.Text);
                if (tmax < t1) tmax = t1;
                if (tmax < t2) tmax = t2;
                // Each threshold repeats its value at every x, which draws it as a horizontal line
                // over the same span.
                for (i = 0; i < len; i++)
                {
                    tl_otp1[i] = t1;
                    tl_otp2[i] = t2;
                }

                // With 0 hours, ll is -1 and the loop is skipped, leaving both points at hour 0;
                // the extra point at hour 1 gives the line width and makes the count 3.
                if (nuh == 0)
                {
                    hul_otp[i] = 1; tlml_otp[i] = tlc; tl_otp1[i] = t1; tl_otp2[i] = t2;
                    len = i + 1;
                }
                curxl = nuh;curyl = tlc;
            }
            catch (Exception ee) { Debug.Write(ee.Message); }

            return len;
        }

        /// <summary>
        /// Draws y, ir1 and ir2 against the same x on series "sltl", "sotpl1" and "sotpl2", which
        /// must already exist; it sets the X axis to xmin..max x and the Y maximum to ymax.
        /// </summary>
        void lineotl_otp(Chart chart, int[] x, int[] y, int[] ir1, int[] ir2,  int len,int xmin, int ymax)
        {
            int i;
            int xmax, ymin;
            int xx, yy;       
                     
                         
            Series s1 = chart.Series.FindByName("sltl");       
            Series s2 = chart.Series.FindByName("sotpl1");
            Series s3 = chart.Series.FindByName("sotpl2");

            s1.ChartType = SeriesChartType.Line; s1.BorderWidth = 2; s1.ShadowOffset = 1; s1.MarkerSize = 4; s1.ToolTip = "#VALXh #VALY℃";
            s2.ChartType = SeriesChartType.Line; s2.BorderWidth = 2; s2.ShadowOffset = 1; s2.MarkerSize = 4; s2.ToolTip = "#VALXh #VALY℃";
            s3.ChartType = SeriesChartType.Line; s3.BorderWidth = 2; s3.ShadowOffset = 1; s3.MarkerSize = 4; s3.ToolTip = "#VALXh #VALY℃";

            s1.Points.Clear();s2.Points.Clear();s3.Points.Clear();
            xmax = x[0];
            ymin = y[0];
            for (i = 0; i < len; i++)
            {
                xx = x[i];
                yy = y[i];
                DataPoint p1 = new DataPoint(xx, yy);
                s1.Points.Insert(i, p1);

                yy = ir2[i];
                DataPoint p3 = new DataPoint(xx, yy); 
                s3.Points.Insert(i, p3);

                yy = ir1[i];
                DataPoint p2 = new DataPoint(xx, yy);
                s2.Points.Insert(i, p2);
                
                
                if (xmax < xx) xmax = xx;
                if (ymin > yy) ymin = yy;
            }
            // Keeps the X axis reaching at least 1.
            if (xmax < 1) xmax = 1;
            chart.ChartAreas["ChartArea1"].AxisX.Minimum = xmin;
            chart.ChartAreas["ChartArea1"].AxisX.Maximum = xmax;
            // ymax is the largest of the history, the maximum and the two thresholds; the current
            // value is not included.
            chart.ChartAreas["ChartArea1"].AxisY.Maximum = ymax;

            Series s4 = chart.Series.FindByName("sCurXY");
            s4.ChartType = SeriesChartType.Point;
            s4.BorderWidth = 2; s4.ShadowOffset = 1; 
            s4.Points.Clear();
            DataPoint p4 = new DataPoint(curxl, curyl);
            s4.Points.Add(p4);
            s4.MarkerSize = 4; s4.ToolTip = "#VALXh #VALY℃";
        }


         public bool draw(System.Windows.Forms.TabControl tabControl1, Chart chart_otpl,string tpname)
        {

            bool ret = false;
            if (tabControl1.TabPages[MyUtil.getPageIndex(tabControl1)].Name == tpname)
            {
                // Draws only if a previous display_otpl produced points, but still returns true
                // whenever the tab matches.
                if (ll_otp > 0)
                {
                    lineotl_otp(chart_otpl, hul_otp, tlml_otp,tl_otp1, tl_otp2, ll_otp, hminl_otp, tml_otp);
                }                                 
                ret = true;
            }
            return ret;
        }

                 public void display_otpl(Chart chart_otpl)
         {
             // Recomputes from the text boxes and caches count, Y maximum and X minimum for later
             // draw calls.
             ll_otp = otl2th_otp(out tml_otp, out hminl_otp);
             if (ll_otp > 0)
             {
                 lineotl_otp(chart_otpl, hul_otp, tlml_otp, tl_otp1, tl_otp2, ll_otp, hminl_otp, tml_otp);
             }
         }


 
    }

}
