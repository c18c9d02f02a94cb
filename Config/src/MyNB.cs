/*
 * Keeps a dim level from 0 to 200 in step between a text box and an inverted vertical scroll bar.
 * dim_out sends that level through MyCmd as command 60 whenever it differs from the last value
 * sent. draw plots a 13-point curve of output against level, rebuilt each time from the rmin and
 * rmax controls and the selected curve index through MyLevel. It marks the text box's current
 * level on the curve and passes that point's output to iCV.setOutCV. Drawing happens only while
 * the named tab page is selected.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace Config
{
    class MyNB
    {
        NumericUpDown rmax, rmin;
        TextBox dimVal;
        MyCV iCV;
        ComboBox dimCurve;
        /// <summary>
        /// Current level and its output, set by l2r_nb and drawn by line_NB as the single marker;
        /// both keep their old values if the text box fails to parse.
        /// </summary>
        double curx, cury;
        MyLevel ilevel=new MyLevel();
        MyCmd iCmd;
        VScrollBar ivsb;
        /// <summary>
        /// gdimval is the level shared by the scroll bar, the text box and dim_out; lastgdimval is
        /// the level dim_out last sent.
        /// </summary>
        byte gdimval, lastgdimval;

        /// <summary>
        /// Room for 20 points, of which l2r_nb fills indices 0 to 12.
        /// </summary>
        double[] nbr = new double[20];
        double[] nbl = new double[20];
        public MyNB(NumericUpDown rmax, NumericUpDown rmin,  TextBox dimVal, MyCV iCV, ComboBox dimCurve, MyCmd iCmd, VScrollBar ivsb) 
        {
            this.rmax = rmax;
            this.rmin = rmin;
            this.dimVal = dimVal;
            this.iCV = iCV;
            this.dimCurve = dimCurve;
            this.iCmd = iCmd;
            this.ivsb = ivsb;
            // Both are 0 at this point, so dim_out sends nothing until gdimval changes.
            gdimval = lastgdimval;
        }


        /// <summary>
        /// Fills nbl (level) and nbr (output) and returns the point count, 13, or 0 when
        /// Program.iUI is null, in which case the arrays keep their previous contents.
        /// </summary>
        int l2r_nb()
        {
            int len;
            double mv=200;
           
            double l0;
            int icurv = dimCurve.SelectedIndex;
            if (Program.iUI == null) return 0;

            double rm = Convert.ToDouble(rmin.Value);
            double rmx = Program.iUI.getRmax(rmax.Value);
            l0 = ilevel.updatePHM((byte)rmin.Value,(byte)icurv);
            // Rescales by 200/254 onto the 0 to 200 level axis, e.g. 127 becomes 100.
            l0 = l0 * 200 / 254;
            l0 = MyFloat.getdouble(l0, 1);
            // The first three points sit at output rm for levels 0, 1 and l0, so the curve stays
            // flat at the minimum up to l0.
            nbl[0] = 0;nbr[0] = rm;
            nbl[1] = 1; nbr[1] = rm;
            nbl[2] = l0;nbr[2] = rm;
            for (len=3;len<12;len++)
            {
                // Nine levels stepping evenly from l0 toward 200, e.g. l0 = 20 gives 38, 56, …
                // 182; the final 200 is added after the loop.
                nbl[len] = l0 + (mv - l0) * (len - 2) / 10;
                nbr[len] = ilevel.getl200((byte)nbl[len],(byte)rmx,(byte)rm, icurv);
                nbl[len] = MyFloat.getdouble(nbl[len], 1);
                nbr[len] = MyFloat.getdouble(nbr[len], 1);
            }
            // Pins the last point to (200, rmx); the post-increment makes the returned count 13.
            nbl[len] = mv; nbr[len++] = rmx;

            try
            {
                curx = Convert.ToDouble(dimVal.Text);
                // Level 0 forces output 0 instead of a curve value; text that fails to convert
                // throws, is logged, and setOutCV is skipped.
                if (curx == 0)
                    cury = 0;
                else
                {
                    cury = ilevel.getl200((byte)curx, (byte)rmx, (byte)rm, icurv);
                    // Nonzero outputs below the minimum are raised to it, e.g. rm = 10 turns 4
                    // into 10, while 0 stays 0.
                    if (cury < rm && cury > 0) cury = rm; // % low_level
                    
                }
                iCV.setOutCV(cury);
            }
            catch (Exception ee) { Debug.Write(ee.Message); }
            return len;
        }

        /// <summary>
        /// Requires the chart to already hold series named "snb" and "sCurXY"; it draws the first
        /// len points of x/y as a line and (curx, cury) as one marker.
        /// </summary>
        void line_NB(Chart chart, double[] x, double[] y, int len)
        {
            int i;
            double xmax, xmin, ymax, ymin;
            double xx, yy;

        Series s1 = chart.Series.FindByName("snb");
        s1.ChartType = SeriesChartType.Line;
        s1.BorderWidth = 2;
        s1.ShadowOffset = 1;
        s1.MarkerSize = 4;
        s1.ToolTip = "#VALY% #VALX";

        // Clearing first makes each draw replace the curve rather than append to it.
        s1.Points.Clear();
            xmax = x[0];
            xmin = xmax;
            ymax = y[0];
            ymin = ymax;
            for (i = 0; i < len; i++)
            {
                xx = x[i];
                yy = y[i];
                DataPoint p2 = new DataPoint(xx, yy);
                s1.Points.Insert(i, p2);
                if (xmax < xx) xmax = xx;
                if (xmin > xx) xmin = xx;
                if (ymax < yy) ymax = yy;
                if (ymin > yy) ymin = yy;

            }

            Series s2 = chart.Series.FindByName("sCurXY");
            s2.ChartType = SeriesChartType.Point;
            s2.BorderWidth = 2;
            s2.ShadowOffset = 1;
            s2.Points.Clear();
            DataPoint p = new DataPoint(curx, cury);
            s2.Points.Add(p);
            s2.MarkerSize = 8;
            s2.ToolTip = "#VALY% #VALX";
        }

        public bool draw(System.Windows.Forms.TabControl tabControl1, Chart chart, string tpname)
        {
            
            bool ret = false;
            // Returns true, after recomputing and drawing, only when the page at
            // MyUtil.getPageIndex's index has the name tpname.
            if (tabControl1.TabPages[MyUtil.getPageIndex(tabControl1)].Name == tpname)
            {
                int len = l2r_nb();
                line_NB(chart, nbl, nbr, len);
                ret = true;
            }
 
            return ret;
           
         }

        public void dim_out(int port)
        {
            byte[] d = new byte[16];
            byte[] e = new byte[30];
            byte adrL = 0;

            // Sends only on change, so repeated calls with the same level write nothing.
            if (lastgdimval != gdimval)
            {
                lastgdimval = gdimval;
                // The payload is the single level byte, and adrL ends at 1 as its length.
                d[adrL++] = gdimval;
                byte len;
                // set_cmd fills e from d and returns a byte count in len, which sWrite then writes
                // from offset 0 on the port.
                iCmd.set_cmd(60, 0, adrL, d, e, out adrL, out len, port);
                iCmd.sWrite(e,0, len);
            }

        }

        public void vsbChanged()
        {
            // Inverted mapping: scroll value 0 gives level 200, and value 150 gives 50.
            gdimval = (byte)(200 - ivsb.Value);
            dimVal.Text = Convert.ToString(gdimval);
        }
        public void dimValChanged()
        {
            // Empty or non-numeric text reads as 0.
            int num = MyUtil.ToInt(dimVal.Text);
            // Out-of-range input clamps to 200 or 0 and puts the previous level back in the text
            // box.
            if (num > 200)
            {
                num = 200;
                dimVal.Text = Convert.ToString(gdimval);
            }
            else if (num < 0)
            {
                num = 0;
                dimVal.Text = Convert.ToString(gdimval);
            }
            // The scroll bar is written only when the level actually changes, e.g. typing 120 sets
            // its Value to 80.
            if (num != gdimval)
            {
                gdimval = (byte)num;
                ivsb.Value = 200 - gdimval;
            }
                     
        }

    }
}
