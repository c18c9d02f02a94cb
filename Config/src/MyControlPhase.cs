/*
 * Draws two preview charts of a control phase output from the state of public WinForms controls,
 * which must be assigned before draw runs. draw picks a curve shape from the mode and
 * impulse/permanent radio buttons and has l2r_Controlphase fill shared x/y buffers. It plots these
 * into the series named by the caller plus three vertical marker series, then reuses the same
 * buffers through l2r_ControlSignal for a signal chart. The buffers are fields, so each fill
 * overwrites what the previous one wrote, and the charts must already contain every series name
 * looked up.
 */
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;

namespace Config
{
    class MyControlPhase
    {
        public MyCmd iCmd;
        public RadioButton rb_controlphase_mode0, rb_controlphase_mode1, rb_controlphase_mode2, rb_controlphase_impulse, rb_controlphase_permanent;
        public NumericUpDown nud_controlphase_out, nud_controlphase_h, nud_controlphase_m, nud_controlphase_s;
        public ComboBox cbFadeTime2;
        public Label lb_controlpicture_top, lb_controlpicture_bottom;
        uint curx;
        /// <summary>
        /// Fixed 20-slot buffers. The fill methods write at most 6 points, so the remaining slots
        /// are unused.
        /// </summary>
        double[] nbr1 = new double[20], nbl = new double[20], nbr2 = new double[20], nb2 = new double[20]; //字符串转double存放缓存
        double[] lcury = new double[8];

        public MyControlPhase(MyCmd iCmd)
        {
            this.iCmd = iCmd;
        }

        /// <summary>
        /// Writes x values into nbl and y values into nbr, then returns the count written. Shape 1
        /// holds at 100, then dips to the output value between x 100 and 160; shape 2 is its
        /// mirror. Example, output 30 with mode 1:
        /// (0,100),(60,100),(100,30),(160,30),(200,100),(270,100), giving a count of 6. Any other
        /// mode gives a flat line from 0 to 270 at 100, count 2.
        /// </summary>
        private int l2r_Controlphase(double[] nbl, double[] nbr, byte mode) //画图
        {
            int j = 0;
            if (mode == 1)      //模式为持续时间
            {
                nbl[j] = 0; nbr[j++] = 100;
                nbl[j] = 60; nbr[j++] = 100;
                nbl[j] = 100; nbr[j++] = (double)(nud_controlphase_out.Value);
                nbl[j] = 160; nbr[j++] = (double)(nud_controlphase_out.Value);
                nbl[j] = 200; nbr[j++] = 100;
                nbl[j] = 270; nbr[j++] = 100;
            }
            else if (mode == 2)       //模式为信号
            {
                nbl[j] = 0; nbr[j++] = (double)(nud_controlphase_out.Value);
                nbl[j] = 60; nbr[j++] = (double)(nud_controlphase_out.Value);
                nbl[j] = 100; nbr[j++] = 100;
                nbl[j] = 160; nbr[j++] = 100;
                nbl[j] = 200; nbr[j++] = (double)(nud_controlphase_out.Value);
                nbl[j] = 270; nbr[j++] = (double)(nud_controlphase_out.Value);
            }
            else                    //固定输出状态
            {
                nbl[j] = 0; nbr[j++] = 100;
                nbl[j] = 270; nbr[j++] = 100;
            }
            return j;
        }

        /// <summary>
        /// Of the two array parameters, only nbl is written. The y values go straight to the nbr1
        /// field, and a second trace goes to nb2/nbr2 with exactly 3 points. The return counts only
        /// the first trace: 3 for signal 1 (high until x 60, then dropping to 0), or 4 otherwise (a
        /// pulse from 60 to 100). For signal 1 the second trace rises at 100 and stays high to 160;
        /// otherwise it is high from 100 to 160, then drops.
        /// </summary>
        private int l2r_ControlSignal(double[] nbl, double[] nbr, byte Signal) //画图
        {
            int j = 0; int k = 0;
            if (Signal == 1)
            {
                nbl[j] = 0; nbr1[j++] = 100;
                nbl[j] = 60; nbr1[j++] = 100;
                nbl[j] = 60; nbr1[j++] = 0;

                nb2[k] = 100; nbr2[k++] = 0;
                nb2[k] = 100; nbr2[k++] = 100;
                nb2[k] = 160; nbr2[k++] = 100;
            }
            else
            {
                nbl[j] = 60; nbr1[j++] = 0;
                nbl[j] = 60; nbr1[j++] = 100;
                nbl[j] = 100; nbr1[j++] = 100;
                nbl[j] = 100; nbr1[j++] = 0;

                nb2[k] = 100; nbr2[k++] = 100;
                nb2[k] = 160; nbr2[k++] = 100;
                nb2[k] = 160; nbr2[k++] = 0;

            }
            return j;
        }

        /// <summary>
        /// Returns false without touching either chart unless the selected tab's Name equals
        /// tpname.
        /// </summary>
        public bool draw(TabControl tabControl1, Chart chart1, Chart chart2, string tpname)  //数字面板图形绘制
        {
            bool ret = false;
            int count = 0, count1 = 0;
            if (tabControl1.TabPages[MyUtil.getPageIndex(tabControl1)].Name == tpname)     //是否主界面）
            {
                // Places the bottom label on a scale of 2.5 pixels per percent. For example,
                // output 40 gives y = (100-40)*2.5-5 = 145.
                lb_controlpicture_bottom.Location = new Point(348, (int)((100 - (int)nud_controlphase_out.Value) * 2.5 - 5));
                // When none of the three mode radios is checked, count stays 0 and sCp1 is simply
                // cleared.
                if (rb_controlphase_mode0.Checked)
                {
                    count = l2r_Controlphase(nbl, nbr1, 0);    //常电
                    lb_controlpicture_bottom.Visible = false;
                    lb_controlpicture_top.Visible = false;
                }
                else if (rb_controlphase_mode1.Checked)    //模式1
                {
                    lb_controlpicture_bottom.Visible = true;
                    lb_controlpicture_top.Visible = true;
                    // Mode 1 maps permanent to shape 2 and impulse to shape 1; mode 2 below swaps
                    // them.
                    if (rb_controlphase_permanent.Checked)
                    {
                        count = l2r_Controlphase(nbl, nbr1, 2);    //常数字量
                    }
                    else
                    {
                        count = l2r_Controlphase(nbl, nbr1, 1);    //脉冲方式
                    }
                }
                else if (rb_controlphase_mode2.Checked)    //模式2
                {
                    lb_controlpicture_bottom.Visible = true;
                    lb_controlpicture_top.Visible = true;
                    if (rb_controlphase_permanent.Checked)
                    {
                        count = l2r_Controlphase(nbl, nbr1, 1);
                    }
                    else
                    {
                        count = l2r_Controlphase(nbl, nbr1, 2);
                    }
                }

                // The phase chart must be drawn here, before l2r_ControlSignal overwrites nbl and
                // nbr1 for the signal chart.
                drawDim_ControlPhase(chart1, "sCp1", nbl, nbr1, count);

                if (rb_controlphase_permanent.Checked)
                {
                    count1 = l2r_ControlSignal(nbl, nbr1, 1);
                }
                else
                {
                    count1 = l2r_ControlSignal(nbl, nbr1, 0);
                }
                drawDim_ControlSignal(chart2, nbl, nbr1, nb2, nbr2, count1);

                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Replots series str from the first len buffer points. FindByName yields null for a
        /// missing name, so every series used here must already exist in the chart.
        /// </summary>
        private void drawDim_ControlPhase(Chart chart, string str, double[] x1, double[] y1, int len)
        {
            int i;
            double ltemp;
            double utemp;
            Series Obj1 = chart.Series.FindByName(str);
            Obj1.ChartType = SeriesChartType.Line;
            Obj1.BorderWidth = 2;
            Obj1.ShadowOffset = 1;
            Obj1.MarkerSize = 2;
            // Clearing first makes inserting at index i the same as appending in order.
            Obj1.Points.Clear();
            for (i = 0; i < len; i++)
            {
                ltemp = x1[i];
                utemp = y1[i];
                DataPoint ctrRollPoint = new DataPoint(ltemp, utemp);
                Obj1.Points.Insert(i, ctrRollPoint);
            }

            Series Obj2 = chart.Series.FindByName("sCp2");
            Series Obj3 = chart.Series.FindByName("sCp3");
            Series Obj4 = chart.Series.FindByName("sCp4");
            Obj2.Points.Clear();
            Obj3.Points.Clear();
            Obj4.Points.Clear();
            // These conditions match draw's choice of shape 1. The three drop lines at x 60, 100
            // and 160 start from the curve's height at those points: 100 at x 60, and the output
            // value at 100 and 160.
            if ((rb_controlphase_mode1.Checked && rb_controlphase_impulse.Checked) || (rb_controlphase_mode2.Checked && rb_controlphase_permanent.Checked))
            {
                DataPoint ctrRollPoint = new DataPoint(60, 100);
                Obj2.Points.Insert(0, ctrRollPoint);
                ctrRollPoint = new DataPoint(60, 0);
                Obj2.Points.Insert(1, ctrRollPoint);

                ctrRollPoint = new DataPoint(100, (double)(nud_controlphase_out.Value));
                Obj3.Points.Insert(0, ctrRollPoint);
                ctrRollPoint = new DataPoint(100, 0);
                Obj3.Points.Insert(1, ctrRollPoint);

                ctrRollPoint = new DataPoint(160, (double)(nud_controlphase_out.Value));
                Obj4.Points.Insert(0, ctrRollPoint);
                ctrRollPoint = new DataPoint(160, 0);
                Obj4.Points.Insert(1, ctrRollPoint);
            }
            else if ((rb_controlphase_mode1.Checked && rb_controlphase_permanent.Checked) || (rb_controlphase_mode2.Checked && rb_controlphase_impulse.Checked))
            {
                DataPoint ctrRollPoint = new DataPoint(60, (double)(nud_controlphase_out.Value));
                Obj2.Points.Insert(0, ctrRollPoint);
                ctrRollPoint = new DataPoint(60, 0);
                Obj2.Points.Insert(1, ctrRollPoint);

                ctrRollPoint = new DataPoint(100, 100);
                Obj3.Points.Insert(0, ctrRollPoint);
                ctrRollPoint = new DataPoint(100, 0);
                Obj3.Points.Insert(1, ctrRollPoint);

                ctrRollPoint = new DataPoint(160, 100);
                Obj4.Points.Insert(0, ctrRollPoint);
                ctrRollPoint = new DataPoint(160, 0);
                Obj4.Points.Insert(1, ctrRollPoint);
            }
            else
            {
            }
        }


        /// <summary>
        /// Plots len points of the first trace into sCs1 and always 3 points of the second trace
        /// into sCs2, matching the fixed count that l2r_ControlSignal writes.
        /// </summary>
        private void drawDim_ControlSignal(Chart chart, double[] x1, double[] y1, double[] x2, double[] y2, int len)
        {
            int i;
            Series Obj1 = chart.Series.FindByName("sCs1");
            Obj1.ChartType = SeriesChartType.Line;
            Obj1.BorderWidth = 2;
            Obj1.ShadowOffset = 1;
            Obj1.MarkerSize = 2;
            Obj1.Points.Clear();

            for (i = 0; i < len; i++)
            {
                DataPoint ctrRollPoint = new DataPoint(x1[i], y1[i]);
                Obj1.Points.Insert(i, ctrRollPoint);
            }

            Series Obj2 = chart.Series.FindByName("sCs2");
            Obj2.Points.Clear();
            for (i = 0; i < 3; i++)
            {
                DataPoint ctrRollPoint = new DataPoint(x2[i], y2[i]);
                Obj2.Points.Insert(i, ctrRollPoint);
            }

            Series Obj3 = chart.Series.FindByName("sCs3");
            Obj3.Points.Clear();
            // Each point is inserted at index 0, so the series ends as
            // (260,100),(160,100),(160,0). Without permanent, sCs3 stays empty.
            if (rb_controlphase_permanent.Checked)
            {
                DataPoint ctrRollPoint = new DataPoint(160, 0);
                Obj3.Points.Insert(0, ctrRollPoint);
                ctrRollPoint = new DataPoint(160, 100);
                Obj3.Points.Insert(0, ctrRollPoint);
                ctrRollPoint = new DataPoint(260, 100);
                Obj3.Points.Insert(0, ctrRollPoint);
            }
            else
            {

            }
        }

    }
}
