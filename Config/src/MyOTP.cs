/*
 * Builds and plots a temperature-over-hours chart for the drv inputs. It plots up to 24 recent
 * hourly readings from tld, a maximum and a current point at the present hour, and two constant
 * threshold lines from otp_T1 and otp_T2. display_otpd computes the four parallel arrays through
 * otd2th_otp, draws them, and stores count, Y maximum and X minimum in fields. draw reuses those
 * fields and arrays without reading the text boxes, so nothing is drawn until display_otpd has
 * produced points. Conversion failures are caught and logged to debug output.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;


namespace Config
{
    class MyOTP
    {
        /// <summary>
        /// Cached result of the last display_otpd: valid point count, Y-axis maximum and X-axis
        /// minimum.
        /// </summary>
        int ld_otp,tmd_otp,hmind_otp; 
        int[] tlmd_otp = new int[30];
        int[] td_otp1 = new int[30];
        int[] td_otp2 = new int[30];
        int[] hud_otp = new int[30];
        /// <summary>
        /// Hourly readings with the newest at index 0; a null array makes the copy throw, which is
        /// caught and yields no points.
        /// </summary>
        public int[] tld = null;

        public TextBox use_hour;
        public TextBox drv_tc;
        public TextBox drv_tcmax;
        public TextBox drv_thmax;
        public TextBox otp_T1;
        public TextBox otp_T2;
        public TextBox h_dthmax;

        /// <summary>
        /// Marker at the hour count and the current drv reading.
        /// </summary>
        int curxd, curyd;
            /// <summary>
            /// Returns the number of valid points written into hud_otp, tlmd_otp, td_otp1 and
            /// td_otp2, or 0 when an input fails to convert before the count is assigned.
            /// </summary>
            int otd2th_otp(out int tmax, out int hmin)
        {
            int i = 0;
            int j, ll;
            int len = 0;
            tmax = 0; hmin = 0;

            try
            {

                int nuh = Convert.ToInt32(use_hour.Text);
                int hdmax = Convert.ToInt32(h_dthmax.Text);
                int tdhmax = Convert.ToInt32(drv_thmax.Text);
                int tdmax = Convert.ToInt32(drv_tcmax.Text);
                int tdc = Convert.ToInt32(drv_tc.Text);

                if (tdhmax == 0)
                {
                    tdhmax = tdmax != 0 ? tdmax : 0;
                    hdmax = nuh - 24;
                }

                // Left edge of the X axis, e.g. 40 hours gives 16, while anything up to 24 gives
                // 0.
                hmin = nuh > 24 ? nuh - 24 : 0;
                // tld must hold at least ll+1 entries, newest at index 0; with 40 hours, hours
                // 16..39 are plotted, and with 10 hours, hours 0..9.
                ll = nuh < 24 ? nuh - 1 : 23;
                // Stored oldest first, so x rises with i; hour nuh - j - 1 pairs with reading
                // tld[j].
                for (j = ll; j >= 0; j--)
                {
                    hud_otp[i] = nuh - j - 1; tlmd_otp[i] = tld[j];
                    if (tmax < tlmd_otp[i])
                        tmax = tlmd_otp[i];
                    i++;
                }
                // The maximum and then the current reading both sit at x = nuh, closing the line
                // with a vertical step; 40 hours yields 26 points.
                hud_otp[i] = nuh; tlmd_otp[i++] = tdmax; if (tmax < tdmax) tmax = tdmax;
                hud_otp[i] = nuh; tlmd_otp[i++] = tdc;

                len = i;
                // tdcmax and tdm come from otp_T1 and otp_T2; both raise tmax so the threshold
                // lines fit under the Y maximum.
                int tdcmax = Convert.ToInt32(otp_T1.Text);
                int tdm = Convert.ToInt32(otp_T2.Text);
                if (tmax < tdcmax) tmax = tdcmax;
                if (tmax < tdm) tmax = tdm;
                // The same threshold value at every x draws a flat line across the plotted hours.
                for (i = 0; i < len; i++)
                {
                    td_otp1[i] = tdcmax;
                    td_otp2[i] = tdm;
                }

                // At 0 hours only the two hour-0 points exist, so one more at hour 1 gives the
                // lines length; the count becomes 3.
                if (nuh == 0)
                {
                    hud_otp[i] = 1; tlmd_otp[i] = tdc; td_otp1[i] = tdcmax; td_otp2[i] = tdm;
                    len = i + 1;
                }
                curxd = nuh; curyd = tdc;
            }
            catch (Exception ee) { Debug.Write(ee.Message); }

            return len;
        }

                /// <summary>
                /// Plots y on "sltd", it1 on "sotpd1" and it2 on "sotpd2" against shared x, plus
                /// the marker on "sCurXY"; these series must already exist on the chart.
                /// </summary>
                void lineotd_otp(Chart chart, int[] x, int[] y, int[] it1,int[] it2,  int len, int xmin, int ymax)
        {
            int i;
            int xmax, ymin;
            int xx, yy;  
                       
            Series s1 = chart.Series.FindByName("sltd");            
            Series s2 = chart.Series.FindByName("sotpd1");            
            Series s3= chart.Series.FindByName("sotpd2");
            s1.ChartType=SeriesChartType.Line;s1.BorderWidth=2;s1.ShadowOffset=1;s1.MarkerSize=4;s1.ToolTip="#VALXh #VALY℃";
            s2.ChartType=SeriesChartType.Line;s2.BorderWidth=2;s2.ShadowOffset=1;s2.MarkerSize=4;s2.ToolTip="#VALXh #VALY℃";
            s3.ChartType=SeriesChartType.Line;s3.BorderWidth=2;s3.ShadowOffset=1;s3.MarkerSize=4;s3.ToolTip="#VALXh #VALY℃";

            s1.Points.Clear();s2.Points.Clear();s3.Points.Clear();
            xmax = x[0];
            ymin = y[0];
            for (i = 0; i < len; i++)
            {
                xx = x[i];
                yy = y[i];
                DataPoint p1 = new DataPoint(xx, yy);
                s1.Points.Insert(i, p1);

                yy = it2[i];
                DataPoint p3 = new DataPoint(xx, yy);
                s3.Points.Insert(i, p3);

                yy = it1[i];
                DataPoint p2 = new DataPoint(xx, yy);
                s2.Points.Insert(i, p2);


                if (xmax < xx) xmax = xx;
                if (ymin > yy) ymin = yy;
            }
            // A floor of 1 keeps the X range from collapsing to a single hour.
            if (xmax < 1) xmax = 1;
            chart.ChartAreas["ChartArea1"].AxisX.Minimum = xmin;
            chart.ChartAreas["ChartArea1"].AxisX.Maximum = xmax;
            // The Y minimum is left to the chart; only the maximum is forced, to tmax.
            chart.ChartAreas["ChartArea1"].AxisY.Maximum = ymax;

            Series s4 = chart.Series.FindByName("sCurXY");
            s4.ChartType = SeriesChartType.Point;
            s4.BorderWidth = 2; s4.ShadowOffset = 1; 
            s4.Points.Clear();
            DataPoint p4 = new DataPoint(curxd, curyd);
            s4.Points.Add(p4);
            s4.MarkerSize = 4; s4.ToolTip = "#VALXh #VALY℃";
        }
         public bool draw(System.Windows.Forms.TabControl tabControl1, Chart chart_otpd, string tpname)
        {

            bool ret = false;
            if (tabControl1.TabPages[MyUtil.getPageIndex(tabControl1)].Name == tpname)
            {
                // Without a prior display_otpd the count is 0 and nothing is drawn, though true is
                // still returned for the matching tab.
                if (ld_otp > 0)
                {
                    lineotd_otp(chart_otpd, hud_otp, tlmd_otp,td_otp1,td_otp2, ld_otp, hmind_otp, tmd_otp);
                }          
                ret= true;       
            }
            return ret;
        }

         public void display_otpd(Chart chart_otpd)
         {
             // Refreshes the cache that draw relies on, then draws immediately if any points
             // resulted.
             ld_otp = otd2th_otp(out tmd_otp, out hmind_otp);
             if(ld_otp>0)
             {
                 lineotd_otp(chart_otpd, hud_otp, tlmd_otp, td_otp1, td_otp2, ld_otp, hmind_otp, tmd_otp);
             }
         }
    }
}
