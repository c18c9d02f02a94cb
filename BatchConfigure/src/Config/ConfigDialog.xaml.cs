/*
 * Shows a modal window whose Configure value climbs by one every 50 ms. StartProgress zeroes the
 * bar, starts the timer and then blocks in ShowDialog while the ticks run. When the setter reaches
 * 100, it stops the timer and closes the window, returning control to the caller after about 100
 * ticks, roughly five seconds.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;

namespace Config
{
    /// <summary>
    /// ConfigDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ConfigDialog : Window, INotifyPropertyChanged
    {
        private DispatcherTimer timer = null;
     
        public ConfigDialog()
        {
            InitializeComponent();

            timer = new DispatcherTimer();

            timer.Interval = TimeSpan.FromMilliseconds(50);

            timer.Tick += new EventHandler(Timer_Tick);

            // The window is its own DataContext, so XAML bindings can reach Configure.
            this.DataContext = this;
        }

        public void StartProgress()
        {
            //Progress初始化为零
            progressBar.Value = 0;

            //启动Timer，进度条开始加载
            timer.Start();

            //设置进度条位置
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;

            //打开进度条
            this.ShowDialog();
        }

        //Timer function
        private void Timer_Tick(object sender, EventArgs e)
        {
            // Counting stops once the setter reaches 100, stops the timer and closes the dialog.
            Configure++;
        }

        //关闭进度条
        private int _Configure = 0;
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
                if (_Configure >= 100)
                {
                    // Stopping the timer before Close keeps ticks from pushing the value past 100
                    // on a closed window.
                    timer.Stop();
                    this.Close();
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
    }
}
