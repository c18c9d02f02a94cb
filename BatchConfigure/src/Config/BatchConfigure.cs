/*
 * Runs a WPF window that loads a configuration file, finds NFC reader ports, scans a batch of tags
 * on the chosen port and writes the configuration to them. At startup a one-second timer polls for
 * readers until at least one port is found, then fills the port list. Importing a .cfg file fills
 * cfgBuf, takes the model id from it and enables the scan button. A scan lists the tags and
 * enables Configure only when every tag is Ready. Configure, and the Reconfigure_Failed button
 * with mode 1, pass cfgBuf to the selected PortNfc and show the result for each tag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Documents;
using System.ComponentModel;
using System.Resources;
using System.Windows.Threading;
using Config.Properties;

namespace Config
{
    /// <summary>
    /// BatchConfigure.xaml 的交互逻辑
    /// </summary>
    public partial class BatchConfigure : Window, INotifyPropertyChanged
    {
        private DispatcherTimer timer1 = null;
        private DispatcherTimer timer2 = null;
        private DispatcherTimer timer3 = null;

        private MyCmd iCmd;
        private MyFeig iFeig;
        private Models model;
        private Dictionary<string, FEDM.Core.TagHandler.TH_Base> iTagList = null;

        private Dictionary<string, FEDM.Core.TagHandler.TH_Base>.ValueCollection listTagHandler = null;

        /// <summary>
        /// Holds the bytes of the imported .cfg file; it is zeroed before each import and passed
        /// whole to the configure calls.
        /// </summary>
        byte[] cfgBuf = new byte[4096];
        byte[] configBuf = new byte[4096];
        /// <summary>
        /// Uid and State keep, in scan order, the scanned tags whose state is not UnReady; ShowUid
        /// reads their first entries.
        /// </summary>
        string[] Uid = new string[50];
        string[] State = new string[50];
        /// <summary>
        /// Row 0 holds tag UIDs and row 1 the matching state strings, one column per tag, so Length
        /// / 2 gives the tag count.
        /// </summary>
        string[,] stateResult = new string[2, 50];
        string[,] configResult = new string[2, 50];
        /// <summary>
        /// True once findFeig has opened at least one port; while it is true the polling tick does
        /// nothing, and a port rescan sets it false again.
        /// </summary>
        public bool scanSta = false;

        //变量声明
        private bool flag_Config_Failure = false;
        /// <summary>
        /// flag_Config and flag_Scan mark a configure or scan in progress, so a second click
        /// returns at once; flag_fail carries the outcome to the message box and is reset
        /// afterwards.
        /// </summary>
        private bool flag_Config = false;
        private bool flag_Scan = false;
        private bool flag_fail = false;
        

        //显示读取到的UID
        public ObservableCollection<MyDataItem> DataItems { get; set; }

        //status
        private int _Configure = 0;

       
        System.Resources.ResourceManager MfRs = new ResourceManager(typeof(BatchConfigure));

        //part
        Parts ipart = new Parts();

        /// <summary>
        /// Holds Models objects; index i here is item i of drv_xh, which getDriverName relies on.
        /// </summary>
        System.Collections.ArrayList lmod = new System.Collections.ArrayList();

        //nfc port list
        public int nport = 0;
        /// <summary>
        /// One PortNfc per reader port found; cb_port.SelectedIndex is used directly as an index
        /// into this list, so its order must match the combo box items.
        /// </summary>
        private List<PortNfc> lnfc = new List<PortNfc>();

        //用来纪录配置卡的ModelID
        private uint mid = 0;


        /// <summary>
        /// iCmd must exist before iFeig, which takes it as an argument, and before init_timer
        /// starts polling, since findFeig hands it to each PortNfc.
        /// </summary>
        public BatchConfigure()
        {
            InitializeComponent();
            ipart = MyUtil.getPart();

            iCmd = new MyCmd(false);
            iFeig = new MyFeig(iCmd, MyStr.nfcIn, MyStr.nfcOut, false);

            init_model();

            DataItems = new ObservableCollection<MyDataItem>();

            this.DataContext = this;

            init_timer();
        }


        /// <summary>
        /// Fills drv_xh with the name of each Models entry loaded into lmod, or hides the model
        /// selector when MyUtil reports no connection.
        /// </summary>
        private void init_model()
        {
            int nret;
            int xret = 0;
            xret = MyUtil.getslmod(lmod, 0);
            if (!MyUtil.flag_connectSuccess)
            {
                drv_xh.Visibility = Visibility.Hidden;
                tb_drv_xh.Visibility = Visibility.Hidden;
            }
            else
            {
                // When the first load with 0 returns 0, it calls getslmod with 1, empties lmod and
                // loads again with 0, so the list shown comes from that second load.
                if (xret == 0)
                {
                    xret = MyUtil.getslmod(lmod, 1);

                    lmod.Clear();

                    xret = MyUtil.getslmod(lmod, 0);
                }

                drv_xh.Items.Clear();
                for (nret = 0; nret < lmod.Count; nret++)
                {
                    model = (Models)lmod[nret];
                    drv_xh.Items.Insert(nret, model.mname);
                }
            }
        }

        /// <summary>
        /// Both timers fire every 1000 ms on the UI thread; timer2 does the reader polling and
        /// stops itself once ports are found.
        /// </summary>
        public void init_timer()
        {

            timer1 = new DispatcherTimer();
            timer2 = new DispatcherTimer();

            timer1.Interval = TimeSpan.FromMilliseconds(1000);
            timer2.Interval = TimeSpan.FromMilliseconds(1000);

            timer1.Tick += new EventHandler(Timer1_Tick);
            timer2.Tick += new EventHandler(Timer2_Tick);



            timer1.Start();
            timer2.Start();
        }

        //进度条进度
        public int Configure
        {
            get
            {
                return _Configure;
            }
            set
            {
                _Configure = value;
                this.OnPropertyChanged("Configure");
                // The change event is raised before the cap, so a handler reading Configure during
                // it sees the value as set, for example 120; later reads return 100.
                if (_Configure >= 100)
                {
                    _Configure = 100;
                }
            }
        }

        //发现Feig读写器
        private bool findFeig()
        {
            // Creates and starts one PortNfc for each entry in iFeig's device list, numbering them
            // from nport, and returns true if there was any entry. Example: with nport 0 and two
            // entries the ports get 0 and 1, and nport becomes 2.
            bool bret = false;
            PortNfc pNfc;
            List<string> lports = iFeig.getLdev(0);


            for (int i = 0; i < lports.Count; i++)
            {
                pNfc = new PortNfc(this.iCmd, this.MfRs, this.ipart, false, MyStr.feigPortKey, false, true);
                pNfc.StartScan(i + this.nport, lports[i]);
                this.lnfc.Add(pNfc);
                bret = true;
            }
            this.nport += lports.Count;

            return bret;
        }

        //Combox下拉显示Port
        private void getNFCPort()
        {
            // Adds each port name not already in cb_port; when called off the UI thread, the add
            // goes through Dispatcher.Invoke, since WPF controls may only be touched on their own
            // thread.
            foreach (PortNfc portNfc in lnfc)
            {
                // 在 Invoke 中更新设备端口列表
                if (!Dispatcher.CheckAccess())
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (!cb_port.Items.Contains(portNfc.portName))
                        {
                            cb_port.Items.Add(portNfc.portName);
                        }

                    }));
                }
                else
                {
                    if (!cb_port.Items.Contains(portNfc.portName))
                    {
                        cb_port.Items.Add(portNfc.portName);
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        //process_bar
        public void Scan_Enable(Boolean flag) 
        {
            // Leaves bt_ScanDriver alone; Configuring_Enable below toggles the same buttons plus
            // bt_ScanDriver.
            bt_ImportCfg.IsEnabled = flag;
            bt_Configure.IsEnabled = flag;
            bt_ScanPort.IsEnabled = flag;
            cb_differentModel.IsEnabled = flag;
        }

        public void Configuring_Enable(Boolean flag) 
        {
            bt_ImportCfg.IsEnabled = flag;
            bt_ScanDriver.IsEnabled = flag;
            bt_ScanPort.IsEnabled = flag;
            cb_differentModel.IsEnabled = flag;
            bt_Configure.IsEnabled = flag;
        }


        //连续扫描Feig读写器
        private void Timer1_Tick(object sender, EventArgs e)
        {
            timer1.Start();
        }
        //扫描干扰
        private void Timer2_Tick(object sender, EventArgs e)
        {
            // Each tick tries findFeig until it succeeds; an exception counts as no reader found,
            // and the next tick tries again.
            if (!scanSta)
            {
                try
                {
                    scanSta = findFeig();
                }
                catch
                {
                    scanSta = false;
                }

                if (scanSta)
                {
                    getNFCPort();
                    cb_port.SelectedIndex = 0;
                    timer2.Stop();
                }
            }

        }

        //bt_ScanDriver:扫描读卡器标签
        private void bt_ScanDriver_Click(object sender, RoutedEventArgs e)
        {
            bool flag_ready = false;
            bool? flag_sta = cb_differentModel.IsChecked;

            if (flag_Scan)
            {
                return;
            }
            flag_Scan = true;
            Scan_Enable(false);

            bt_Reconfigure_Failed.Visibility = Visibility.Hidden;

            int uid_num = 0;
            try
            {
                // Any failure, including an empty port list where SelectedIndex is -1, is caught
                // and treated as a scan of zero tags.
                stateResult = lnfc[this.cb_port.SelectedIndex].Batch_Inventory(mid, flag_sta.Value);

                uid_num = stateResult.Length / 2;
            }
            catch
            {
                stateResult = null;
                uid_num = 0;
            }
            // UnReady tags are left out of the list: j counts the rows kept.
            int tags = uid_num, j = 0;
            for (int i = 0; i < tags; i++)
            {
                // An UnReady row is still written at j but is overwritten by the next row.
                // Example: the states Ready, UnReady, Ready give uid_num 2, rows 0 and 2 shown,
                // and flag_ready true.
                Uid[j] = stateResult[0, i];
                State[j] = stateResult[1, i];
                if (State[j] != "Ready")
                {
                    flag_ready = true;
                }
                if (State[j] == "UnReady")
                {
                    uid_num--;
                }
                else
                {
                    j++;
                }
            }

            ShowUid(uid_num);

            Scan_Enable(true);
            flag_Scan = false;

            tb_numSuccess.Text = "0";
            tb_numFail.Text = "0";

            // Configuring is allowed only when at least one tag was kept and every scanned state
            // was exactly Ready.
            if (flag_ready || uid_num == 0)
            {
                bt_Configure.IsEnabled = false;
            }
            else
            {
                bt_Configure.IsEnabled = true;//使能配置按钮
            }
            
        }

        //bt_Configure:配置所有读卡器
        private async void bt_Configure_Click(object sender, RoutedEventArgs e)
        {
            if (flag_Config)
            {
                return;
            }
            flag_Config = true;
            
            Configure = 0;
            tb_progress.Text = string.Format("{0:g3}%", 0);

            //使能进度条控制滚条
            Configuring_Enable(false);
            pb_config.Visibility = Visibility.Visible;
            tb_progress.Visibility = Visibility.Visible; 

            //配置进度条
            IProgress<ProgressReport> progressConfig = new Progress<ProgressReport>(report =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    Configure = (int)report.Percentage;
                    tb_progress.Text = string.Format("{0:g3}%", report.Percentage);

                });
            });

            try
            {
                // Mode 0 configures with the imported cfgBuf and yields the same two-row UID and
                // state table that showResult reads.
                configResult = await this.lnfc[this.cb_port.SelectedIndex].Batch_InventoryAndConfigure_await(cfgBuf, 0, progressConfig);
            }
            catch
            {
                // On failure, configResult keeps whatever it held before, and showResult below
                // displays that.
                System.Windows.MessageBox.Show("Error:Configure Fail");
            }
           
            uint num_fail = showResult(configResult);
            if (num_fail != 0)
            {
                flag_fail = true;
                bt_Reconfigure_Failed.Visibility = Visibility.Visible;
            }
            else 
            {
                bt_Reconfigure_Failed.Visibility = Visibility.Hidden;
            }

            flag_Config = false;
            Configuring_Enable(true);
            // A new scan enables configuring again.
            bt_Configure.IsEnabled = false;

            if (flag_fail)
            {
                System.Windows.MessageBox.Show("Configure Finish,The number of failures is " + Convert.ToString(num_fail));
            }
            else 
            {
                System.Windows.MessageBox.Show("Configure Success");
            }

            flag_fail = false;
        }

        //showResult
        private uint showResult(string[,] Result)
        {
            // The tag count comes from the Result argument while the rows are read from the
            // configResult field; both callers pass configResult, so the two agree.
            uint uid_num = (uint)Result.Length / 2;
            uint num_success = 0, num_fail = 0;

            this.tb_number.Text = Convert.ToString(uid_num);
            DataItems.Clear();
            for (uint i = 0; i < uid_num; i++)
            {
                DataItems.Add(new MyDataItem() { Uid = configResult[0, i], State = configResult[1, i] });

                // Any state other than exactly Success, null included, counts as a failure.
                if (configResult[1, i] == "Success")
                {
                    num_success++;
                }
                else 
                {
                    num_fail++;
                }
            }

            this.tb_numSuccess.Text = Convert.ToString(num_success);
            this.tb_numFail.Text = Convert.ToString(num_fail);

            return num_fail;
        }

        //Scan_Port
        private void bt_ScanPort_Click(object sender, RoutedEventArgs e)
        {
            // Closes every open port, empties lnfc and cb_port, and restarts polling so findFeig
            // looks for readers on the next tick. An exception from any close is swallowed and
            // skips the remaining steps.
            int Port_nums = this.lnfc.Count;
            try
            {
                for (int i = 0; i < Port_nums; i++)
                {
                    PortNfc pNfc = this.lnfc[i];
                    pNfc.CloseDev();
                    pNfc.CloseObj();
                    pNfc.Close();
                    // Each closed port takes one off nport, so new ports are numbered from where
                    // the closed ones started.
                    this.nport--;
                }
                this.lnfc.Clear();
                // The port list is built again from the readers found.
                this.cb_port.Items.Clear();
                this.scanSta = false;
                this.timer2.Start();
            }
            catch
            {

            }
        }


        //重配失败读卡器
        private async void bt_Reconfigure_Failed_Click(object sender, RoutedEventArgs e)
        {
            if (flag_Config_Failure)
            {
                return;
            }
            flag_Config_Failure = true;            

            Configure = 0;
            tb_progress.Text = string.Format("{0:g3}%", 0);

            //使能进度条控制滚条
            Configuring_Enable(false);
            // Unlike the full configure, the progress bar and percentage text stay hidden during
            // this run.
            pb_config.Visibility = Visibility.Hidden;
            tb_progress.Visibility = Visibility.Hidden;

            //配置进度条
            IProgress<ProgressReport> progressConfig = new Progress<ProgressReport>(report =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    Configure = (int)report.Percentage;
                    tb_progress.Text = string.Format("{0:g3}%", report.Percentage);

                });
            });

            try
            {
                configResult = await this.lnfc[this.cb_port.SelectedIndex].Batch_InventoryAndConfigure_await(cfgBuf, 1, progressConfig);
            }
            catch
            {
                System.Windows.MessageBox.Show("Error:Configure Fail");
            }

            uint num_fail = showResult(configResult);
            if (num_fail != 0)
            {
                flag_fail = true;
                bt_Reconfigure_Failed.Visibility = Visibility.Visible;
            }
            else
            {
                bt_Reconfigure_Failed.Visibility = Visibility.Hidden;
            }

            Configuring_Enable(true);
            bt_Configure.IsEnabled = false;

            if (flag_fail)
            {
                System.Windows.MessageBox.Show("Configure Finish,The number of failures is " + Convert.ToString(num_fail));
            }
            else
            {
                System.Windows.MessageBox.Show("Configure Success");
            }

            flag_fail = false;

            flag_Config_Failure = false;
        }

        //导入config文件
        private void bt_ImportCfg_Click(object sender, RoutedEventArgs e)
        {
            string filePath = string.Empty;
            OpenFileDialog openFileDialog = new OpenFileDialog();

            openFileDialog.InitialDirectory = MyUtil.getdatadir();
            openFileDialog.Filter = "cfg files (*.cfg)|*.cfg";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;

            rtb_path.Document.Blocks.Clear();
            Paragraph p = new Paragraph();

            if (openFileDialog != null)
            {
                try
                {

                    if (openFileDialog.ShowDialog() == true)
                    {
                        filePath = openFileDialog.FileName;

                        p.Inlines.Add(new Run(filePath));

                        this.rtb_path.Document.Blocks.Add(p);

                        System.IO.Stream fileStream = openFileDialog.OpenFile();

                        if (fileStream != null)
                        {
                            ClearBuf();

                            // A single Read of at most 4096 bytes; bytes of the file past that are
                            // not loaded.
                            int readLen = fileStream.Read(cfgBuf, 0, 4096);

                            // The file is accepted only if something was read and byte 8 equals
                            // FRAME_HEAD_3A; cfgBuf was zeroed first, so a file shorter than 9
                            // bytes reads byte 8 as 0.
                            if ((readLen > 0) && (cfgBuf[8] == (byte)enum_frame.FRAME_HEAD_3A))
                            {
                                uint midval;

                                iCmd.buf2val(cfgBuf, 2, 2, out midval);//获取mid值

                                this.mid = midval;

                                // The mid kept here is what a later scan passes to
                                // Batch_Inventory.
                                getDriverName(midval);

                                this.bt_ScanDriver.IsEnabled = true;
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Cfg File Error");
                            }
                            fileStream.Close();
                        }
                    }
                }
                //异常处理
                catch
                {

                }

            }
        }

        //清空数据
        private void ClearBuf()
        {
            // Zeroes both 4096-byte buffers, so no bytes from an earlier, longer file remain after
            // a shorter one is read.
            for (int i = 0; i < 4096; i++)
            {
                this.configBuf[i] = 0x00;
                this.cfgBuf[i] = 0x00;
            }
        }

        //识别Model
        private void getDriverName(uint mid)
        {
            // Each non-matching entry before the match sets the index to 0, and a match sets its
            // own index and stops. A mid matching entry 2 ends at 2, no match ends at 0, and an
            // empty lmod leaves the selection unchanged.
            for (var i = 0; i < this.lmod.Count; i++)
            {
                Models md1;

                md1 = (Models)lmod[i];

                if (mid == md1.mid)
                {
                    drv_xh.SelectedIndex = i;

                    break;
                }
                else
                {
                    this.drv_xh.SelectedIndex = 0;//识别失败显示第0个Model名称
                }
            }
        }

        //显示扫描UID
        public void ShowUid(int num)
        {
            // Rebuilds the bound list from the first num entries of Uid and State and shows num as
            // the tag count; a num of 0 just empties the list.
            DataItems.Clear();
            for (uint i = 0; i < num; i++)
            {
                DataItems.Add(new MyDataItem() { Uid = Uid[i], State = State[i] });
            }
            this.tb_number.Text = Convert.ToString(num);
        }

        /// <summary>
        /// One row of the bound DataItems list: a tag UID and its state string.
        /// </summary>
        public class MyDataItem
        {
            public string Uid { get; set; }
            public string State { get; set; }
        }

        /// <summary>
        /// RX_MAX_LEN_NFC 288 plus TX_MAX_LEN_NFC 224 equals BUF_MAX_LEN_NFC 512, and in each area
        /// the transmit address lies 72 above the receive address (0 to 72, 128 to 200).
        /// </summary>
        public enum nfc_map : uint
        {
            //uint
            BUF_MAX_LEN_NFC = 512,
  
            RX_MAX_LEN_NFC = 288,
            TX_MAX_LEN_NFC = 224,

            RX_NFC_DATA_ADDR_AREA1 = 0,   // 接收User Data缓冲区首地址位置,NFC TT2 area1
            TX_NFC_DATA_ADDR_AREA1 = 72,  //TT2 Area1发送首地址

            RX1_NFC_DATA_ADDR_AREA2 = 128,  // 接收User Data缓冲区首地址位置,NFC TT2 area2
            TX1_NFC_DATA_ADDR_AREA2 = 200,  //TT2 Area2发送首地址

            NFC_PWM_ADDR1 = 248,  //nfc pwm功能
            NFC_PWM_ADDR2 = 249,  //nfc pwm功能
            NFC_PWM_ON_BIT = 0x80000000,  //使能PWM码头

        };
    }
}
