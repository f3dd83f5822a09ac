/*
 * A WPF user control that shows four hardware readings (CPU model, GPU temperature, CPU
 * temperature and CPU usage) and refreshes them on a DispatcherTimer. Loaded subscribes and starts
 * the timer, and Unloaded stops and unsubscribes it. On each tick it refills the four shared
 * DisplayDataItem objects through SimulationUIHelper, shortens a long CPU model string, and passes
 * them to App.Set_DisplayDataItems. The DisplayDataItems getter runs the same refill on demand.
 * ForegroundUC and DisplayBackground restyle the XAML text blocks and the img1 image.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using SoldeRo.Model;
using System.Security.Policy;
using System.Windows.Interop;

namespace SoldeRo.UserControls.DefaultThemes
{
    /// <summary>
    /// UCTheme6.xaml 的交互逻辑
    /// </summary>
    public partial class UCTheme6 : UserControl
    {
        /// <summary>
        /// These four instances are reused, so each refresh changes them in place, and every list
        /// built below holds these same objects.
        /// </summary>
        public DisplayDataItem DisplayData1 { get; set; } = new DisplayDataItem();
        public DisplayDataItem DisplayData2 { get; set; } = new DisplayDataItem();
        public DisplayDataItem DisplayData3 { get; set; } = new DisplayDataItem();
        public DisplayDataItem DisplayData4 { get; set; } = new DisplayDataItem();

        
        private DispatcherTimer timer = new DispatcherTimer();//定时器

        public UCTheme6()
        {
            InitializeComponent();
        }
        private bool DisplayBackgroundField = true;
        public bool DisplayBackground
        {
            get
            {
                return DisplayBackgroundField;
            }
            set
            {
                // Collapsed rather than Hidden, so the image also gives up its layout space.
                if (value)
                {
                    img1.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    img1.Visibility = System.Windows.Visibility.Collapsed;
                }
                DisplayBackgroundField = value;
            }
        }
        private string ForegroundUCField;

        public string ForegroundUC
        {
            get
            {
                return ForegroundUCField;
            }
            set
            {
                ForegroundUCField = value;

                // A null value also takes this branch. A text such as "#FF00FF00" is parsed by
                // ColorConverter and then frozen, so the brush can be used inside
                // Dispatcher.Invoke from any thread.
                if (ForegroundUCField != "")
                {
                    var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(ForegroundUCField));
                    brush.Freeze();

                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        tbCpuType.Foreground = brush;

                        tbCpuWenDuValue.Foreground = brush;
                        tbCpuWenDuUnit.Foreground = brush;

                        tbGpu.Foreground = brush;
                        tbGpuWenDuValue.Foreground = brush;
                        tbGpuWenDuUnit.Foreground = brush;

                        tbCpu.Foreground = brush;
                        tbCpuFuZaiValue.Foreground = brush;
                        tbCpuFuZaiUnit.Foreground = brush;
                    });
                }
                else
                {
                    // An empty string resets all nine text blocks to opaque white and makes img1
                    // visible, whatever DisplayBackground holds.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));

                        tbCpuType.Foreground = brush;
                        tbGpuWenDuUnit.Foreground = brush;
                        tbGpu.Foreground = brush;

                        brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                        tbGpuWenDuValue.Foreground = brush;

                        brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF"));
                        tbCpu.Foreground = brush;
                        tbCpuWenDuValue.Foreground = brush;
                        tbCpuWenDuUnit.Foreground = brush;
                        tbCpuFuZaiValue.Foreground = brush;
                        tbCpuFuZaiUnit.Foreground = brush;

                        img1.Visibility = System.Windows.Visibility.Visible;
                    });
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //定时器开始工作
            timer.Tick += new EventHandler(DispatcherTimer_Tick);
            // The interval is App.ThemeRefreshTimeSpan read as seconds. For example, 2 gives one
            // tick every two seconds.
            timer.Interval = TimeSpan.FromSeconds(App.ThemeRefreshTimeSpan);
            timer.Start();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            //结束定时器
            timer.Stop();
            // The handler is removed here so that a later Loaded does not subscribe it a second
            // time and run every tick twice.
            timer.Tick -= new EventHandler(DispatcherTimer_Tick);
        }

        List<DisplayDataItem> hardware_list = new List<DisplayDataItem>();
        public List<DisplayDataItem> DisplayDataItems
        {
            get
            {
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU型号);
                SimulationUIHelper.SetDisplayData(DisplayData2, SimulationUIHelper.ShowType.GPU温度);
                SimulationUIHelper.SetDisplayData(DisplayData3, SimulationUIHelper.ShowType.CPU温度);
                SimulationUIHelper.SetDisplayData(DisplayData4, SimulationUIHelper.ShowType.CPU使用率);

                // A null Unit skips this step, because the lifted comparison is false. A
                // 30-character model becomes its first 22 characters plus "...", which is 25
                // characters. A value of exactly 25 characters is kept as it is.
                if (DisplayData1.Unit?.Length > 25)
                {
                    DisplayData1.Unit = DisplayData1.Unit.Substring(0, 22) + "...";
                }

                hardware_list = new List<DisplayDataItem>() { DisplayData1, DisplayData2, DisplayData3, DisplayData4 };
                return hardware_list;
            }
            // The getter rebuilds hardware_list on every read, so a list assigned here is replaced
            // at the next get.
            set { hardware_list = value; }
        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // uc.Tag holds this theme's index as text, and int.Parse throws if it is not numeric.
            // The tick runs when either index matches. For example, with Tag "6", ThemeIndex 2 and
            // CurCustomeThemeIndexForTheme 6, it proceeds.
            if (App.mainModelData.ThemeIndex != int.Parse(uc.Tag.ToString()))
            {
                if (App.CurCustomeThemeIndexForTheme != int.Parse(uc.Tag.ToString())) return;
            }

            SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU型号);
            SimulationUIHelper.SetDisplayData(DisplayData2, SimulationUIHelper.ShowType.GPU温度);
            SimulationUIHelper.SetDisplayData(DisplayData3, SimulationUIHelper.ShowType.CPU温度);
            SimulationUIHelper.SetDisplayData(DisplayData4, SimulationUIHelper.ShowType.CPU使用率);


            if (DisplayData1.Unit?.Length > 25)
            {
                DisplayData1.Unit = DisplayData1.Unit.Substring(0, 22) + "...";
            }


            // A fresh list is built on each tick, but it wraps the same four objects that are
            // updated above.
            App.Set_DisplayDataItems(new List<DisplayDataItem>() { DisplayData1, DisplayData2, DisplayData3, DisplayData4 });
        }

    }
}
