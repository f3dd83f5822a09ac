/*
 * A WPF control that shows one CPU temperature item and lets callers switch its background image
 * on or off and set the colour of its four text blocks. When the control loads, it starts a timer.
 * On each tick, it checks whether its integer Tag matches one of the two theme indexes kept in
 * App. If so, it refreshes DisplayData1 and hands it to App. Unloading stops the timer and removes
 * the handler. DisplayDataItems refreshes the same item whenever it is read.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using SoldeRo.Model;

namespace SoldeRo.UserControls.DefaultThemes
{
    public partial class UCTheme5 : UserControl
    {
        /// <summary>
        /// Refreshed in place by both the timer and the DisplayDataItems getter, so each list
        /// either one builds holds this same instance.
        /// </summary>
        private DisplayDataItem _displayData1 = new DisplayDataItem();

        private DispatcherTimer timer;

        private bool _displayBackground = true;

        private string _foregroundUC;

        private List<DisplayDataItem> _displayDataItems = new List<DisplayDataItem>();

        public UCTheme5()
        {
            InitializeComponent();
            timer = new DispatcherTimer();
        }

        public DisplayDataItem DisplayData1 { get => _displayData1; set => _displayData1 = value; }
        /// <summary>
        /// Unlike ForegroundUC, this setter touches img1 without the dispatcher, so it has to be
        /// called on the control's own thread.
        /// </summary>
        public bool DisplayBackground
        {
            get => _displayBackground;
            set
            {
                _displayBackground = value;
                if (_displayBackground)
                    img1.Visibility = Visibility.Visible;
                else
                    img1.Visibility = Visibility.Collapsed;
            }
        }
        public string ForegroundUC
        {
            get => _foregroundUC;
            set
            {
                _foregroundUC = value;

                // Any non-empty value must be a colour ColorConverter accepts, such as "#ff0000".
                // An unparseable value throws before any text block changes.
                if (_foregroundUC != "")
                {
                    SolidColorBrush foregroundscb = new SolidColorBrush((Color)ColorConverter.ConvertFromString(_foregroundUC));
                    // The brush is built on the calling thread and frozen; only the assignments go
                    // through the dispatcher.
                    foregroundscb.Freeze();
                    App.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        tbCpuWenDuValue.Foreground = foregroundscb;
                        tbTitle.Foreground = foregroundscb;
                        tbCpu.Foreground = foregroundscb;
                        tbCpuWenDuUnit.Foreground = foregroundscb;
                    }));
                }
                else
                {
                    // Clearing the colour resets the text to white and also makes img1 and me1
                    // visible again, even after DisplayBackground was set to false.
                    App.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        SolidColorBrush foregroundscb = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff"));
                        tbCpuWenDuValue.Foreground = foregroundscb;
                        tbTitle.Foreground = foregroundscb;
                        tbCpu.Foreground = foregroundscb;
                        tbCpuWenDuUnit.Foreground = foregroundscb;

                        img1.Visibility = Visibility.Visible;
                        me1.Visibility = Visibility.Visible;
                    }));

                }
            }
        }
        #region 引用
        /// <summary>
        /// 加载
        /// </summary>
        private void uc_Loaded(object sender, RoutedEventArgs e)
        {
            // App.ThemeRefreshTimeSpan is read as seconds, so a value of 2 gives one tick every
            // two seconds.
            timer.Interval = TimeSpan.FromSeconds(App.ThemeRefreshTimeSpan);
            timer.Tick += Timer_Refresh;
            timer.Start();
        }
        /// <summary>
        /// 卸载
        /// </summary>
        private void uc_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler keeps a later Loaded event from adding a second Timer_Refresh
            // subscription.
            timer.Stop();
            timer.Tick -= Timer_Refresh;
        }
        /// <summary>
        /// 计时器刷新
        /// </summary>
        private void Timer_Refresh(object sender, EventArgs e)
        {
            //如果与当前进程相符
            if (App.CurCustomeThemeIndexForTheme == int.Parse(this.Tag.ToString()) || App.mainModelData.ThemeIndex == int.Parse(this.Tag.ToString()))
            {
                // Runs only when Tag parses to the same number as either theme index in App. A Tag
                // that is not an integer string makes int.Parse throw here.
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU温度);
                App.Set_DisplayDataItems(new List<DisplayDataItem>() { DisplayData1 });
            }
        }

        /// <summary>
        /// DisplayDataItems  获取主题的显示数据项集合
        /// </summary>
        public List<DisplayDataItem> DisplayDataItems
        {
            get
            {
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU温度);
                // Reading the property replaces any list given to the setter with a fresh one-item
                // list.
                _displayDataItems = new List<DisplayDataItem>() { DisplayData1 };
                return _displayDataItems;
            }
            set => _displayDataItems = value;
        }
        #endregion
    }
}
