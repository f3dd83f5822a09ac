/*
 * A WPF control that shows CPU and GPU temperature and usage through four DisplayDataItem slots.
 * Loading starts a dispatcher timer. On each tick, if the control's Tag matches the active or
 * custom theme index, the slots are refreshed through SimulationUIHelper and published with
 * App.Set_DisplayDataItems. Unloading stops the timer and detaches its handler. DisplayBackground
 * shows or hides the background elements, and ForegroundUC recolours the text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using SoldeRo.Model;

namespace SoldeRo.UserControls.DefaultThemes
{
    /// <summary>
    /// UCTheme4.xaml 的交互逻辑
    /// </summary>
    public partial class UCTheme4 : UserControl
    {
        DisplayDataItem _DisplayData1;
        DisplayDataItem _DisplayData2;
        DisplayDataItem _DisplayData3;
        DisplayDataItem _DisplayData4;
        /// <summary>
        /// One timer per instance. It is configured and started in uc_Loaded rather than here, so
        /// the refresh interval is read each time the control loads.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _dispatcherCpuTimer = new System.Windows.Threading.DispatcherTimer();
        bool _DisplayBackground = true;
        /// <summary>
        /// Starts as null, meaning no colour has been assigned. Assigning an empty string selects
        /// the default colours instead of a custom one.
        /// </summary>
        string _ForegroundUC = null;
        public UCTheme4()
        {
            _DisplayData1 = new DisplayDataItem();
            _DisplayData2 = new DisplayDataItem();
            _DisplayData3 = new DisplayDataItem();
            _DisplayData4 = new DisplayDataItem();
            InitializeComponent();
        }
        public DisplayDataItem DisplayData1
        {
            get { return _DisplayData1; }
            set { _DisplayData1 = value; }
        }

        public DisplayDataItem DisplayData2
        {
            get { return _DisplayData2; }
            set { _DisplayData2 = value; }
        }

        public DisplayDataItem DisplayData3
        {
            get { return _DisplayData3; }
            set { _DisplayData3 = value; }
        }

        public DisplayDataItem DisplayData4
        {
            get { return _DisplayData4; }
            set { _DisplayData4 = value; }
        }
        public bool DisplayBackground
        {
            get { return _DisplayBackground; }
            set
            {
                _DisplayBackground = value;

                // img1 and me1 are always shown or collapsed together. The named elements only
                // exist after InitializeComponent, which the constructor has already run.
                if (_DisplayBackground)
                {
                    img1.Visibility = Visibility.Visible;
                    me1.Visibility = Visibility.Visible;
                }
                else
                {
                    img1.Visibility = Visibility.Collapsed;
                    me1.Visibility = Visibility.Collapsed;
                }
            }
        }
        public string ForegroundUC
        {
            get { return _ForegroundUC; }
            set
            {
                _ForegroundUC = value;
                // Any non-empty value goes to ColorConverter, so it must be a form it parses, such
                // as "#FF3366CC" or "Red"; otherwise the conversion throws before the dispatcher
                // call.
                if (_ForegroundUC != "")
                {
                    // The brush is built on the calling thread and frozen, then applied through the
                    // application dispatcher so the TextBlocks are touched on the UI thread.
                    var brush = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString(_ForegroundUC));
                    brush.Freeze();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        tbGpuWenDuValue.Foreground = brush;
                        tbCpu.Foreground = brush;
                        tbCpuWenDuValue.Foreground = brush;
                        tbGpuWenDuUnit.Foreground = brush;
                        tbGpuFuZai.Foreground = brush;
                        tbCpuFuZai.Foreground = brush;
                        tbCpuWenDuUnit.Foreground = brush;
                        tbGpu.Foreground = brush;
                    });
                }
                else
                {
                    // The empty-string case applies two colours. The first goes to the labels, the
                    // CPU temperature value, the GPU temperature unit and both usage texts. The
                    // second goes to the CPU temperature unit and the GPU temperature value. It
                    // also makes img1 and me1 visible without changing _DisplayBackground.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var brush = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("DefaultForegroundColor1"));
                        tbCpu.Foreground = brush;
                        tbGpu.Foreground = brush;
                        tbCpuWenDuValue.Foreground = brush;
                        tbGpuWenDuUnit.Foreground = brush;
                        tbCpuFuZai.Foreground = brush;
                        tbGpuFuZai.Foreground = brush;
                        brush = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("DefaultForegroundColor2"));
                        tbCpuWenDuUnit.Foreground = brush;
                        tbGpuWenDuValue.Foreground = brush;
                        img1.Visibility = Visibility.Visible;
                        me1.Visibility = Visibility.Visible;
                    });
                }

            }
        }
        private void uc_Loaded(object sender, RoutedEventArgs e)
        {
            // The Tick handler is attached here and removed in uc_Unloaded. This pairing keeps a
            // control that reloads from ending up with two handlers.
            _dispatcherCpuTimer.Interval = TimeSpan.FromSeconds(App.ThemeRefreshTimeSpan);
            _dispatcherCpuTimer.Tick += _dispatcherTimer_Tick;
            _dispatcherCpuTimer.Start();
        }
        private void uc_Unloaded(object sender, RoutedEventArgs e)
        {
            _dispatcherCpuTimer.Stop();
            _dispatcherCpuTimer.Tick -= _dispatcherTimer_Tick;
        }

        /// <summary>
        /// Each read refreshes all four items and returns a new list. The list order is CPU
        /// temperature, CPU usage, GPU usage, GPU temperature, so slot 4 comes before slot 3. A
        /// value assigned through the setter is replaced on the next read.
        /// </summary>
        public List<DisplayDataItem> DisplayDataItems
        {
            get
            {
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU温度);
                SimulationUIHelper.SetDisplayData(DisplayData2, SimulationUIHelper.ShowType.CPU使用率);
                SimulationUIHelper.SetDisplayData(DisplayData3, SimulationUIHelper.ShowType.GPU温度);
                SimulationUIHelper.SetDisplayData(DisplayData4, SimulationUIHelper.ShowType.GPU使用率);
                _DisplayDataItems = new List<DisplayDataItem> {
                    DisplayData1,
                    DisplayData2,
                    DisplayData4,
                    DisplayData3
                    };
                return _DisplayDataItems;
            }
            set { _DisplayDataItems = value; }
        }
        List<DisplayDataItem> _DisplayDataItems = new List<DisplayDataItem>();
        private void _dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Tag must hold an integer string, since int.Parse throws otherwise. For example, with
            // Tag "4", the tick publishes only when ThemeIndex or CurCustomeThemeIndexForTheme is
            // 4. Instances for other themes do nothing, so they don't overwrite the app's data.
            if (App.mainModelData.ThemeIndex == int.Parse(this.Tag.ToString())
                || App.CurCustomeThemeIndexForTheme == int.Parse(this.Tag.ToString()))
            {
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU温度);
                SimulationUIHelper.SetDisplayData(DisplayData2, SimulationUIHelper.ShowType.CPU使用率);
                SimulationUIHelper.SetDisplayData(DisplayData3, SimulationUIHelper.ShowType.GPU温度);
                SimulationUIHelper.SetDisplayData(DisplayData4, SimulationUIHelper.ShowType.GPU使用率);
                // The same slot order as the DisplayDataItems getter, so both paths publish an
                // identical list.
                App.Set_DisplayDataItems(new List<DisplayDataItem> {
                    DisplayData1,
                    DisplayData2,
                    DisplayData4,
                    DisplayData3
                    });

            }
        }
    }
}
