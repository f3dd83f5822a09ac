/*
 * Drives a theme panel that shows the CPU model and CPU temperature. While the control is loaded,
 * a dispatcher timer refills two reusable display items through SimulationUIHelper. On each tick
 * it publishes them to the application, but only if this control's Tag matches the active or
 * custom theme index. Setting ForegroundUC recolours the four text blocks, and DisplayBackground
 * toggles the img1 background image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SoldeRo.Model;

namespace SoldeRo.UserControls.DefaultThemes
{
    public partial class UCTheme7 : UserControl
    {
        #region 变量

        /// <summary>
        /// DisplayData1 carries the CPU model and DisplayData2 the CPU temperature; the same
        /// instances are refilled in place rather than replaced.
        /// </summary>
        private DisplayDataItem displayData1 = new DisplayDataItem();
        private DisplayDataItem displayData2 = new DisplayDataItem();
        private System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        private bool displayBackground = true;

        #endregion 变量

        #region 属性

        public DisplayDataItem DisplayData1
        {
            get => displayData1;
            set => displayData1 = value;
        }

        public DisplayDataItem DisplayData2
        {
            get => displayData2;
            set => displayData2 = value;
        }

        public bool DisplayBackground
        {
            get => displayBackground;
            set
            {
                displayBackground = value;
                // Collapsed rather than Hidden, so the image also gives up its layout space.
                img1.Visibility = displayBackground ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private string foregroundUC;

        public string ForegroundUC
        {
            get => foregroundUC;
            set
            {
                foregroundUC = value;
                if (foregroundUC != "")
                {
                    // The string must parse as a colour, for example "#FF00FF00". Freezing the
                    // brush makes it usable inside the delegate that Invoke runs on the
                    // application dispatcher, and Invoke waits until all four blocks are updated.
                    SolidColorBrush brush = new SolidColorBrush((System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString(foregroundUC)));
                    brush.Freeze();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        tbCpu.Foreground = brush;
                        tbCpuType.Foreground = brush;
                        tbCpuWenDuValue.Foreground = brush;
                        tbCpuWenDuUnit.Foreground = brush;
                    });
                }
                else
                {
                    // An empty string restores white text on all four blocks and also shows img1,
                    // whatever DisplayBackground currently holds.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        tbCpuType.Foreground = new SolidColorBrush((System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF")));
                        SolidColorBrush defaultBrush = new SolidColorBrush((System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFFFF")));
                        tbCpu.Foreground = defaultBrush;
                        tbCpuWenDuValue.Foreground = defaultBrush;
                        tbCpuWenDuUnit.Foreground = defaultBrush;
                        img1.Visibility = Visibility.Visible;
                    });
                }
            }
        }

        #endregion 属性

        #region 函数

        public UCTheme7()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // App.ThemeRefreshTimeSpan is read in seconds, and only when the control loads.
            timer.Interval = TimeSpan.FromSeconds(App.ThemeRefreshTimeSpan);
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Start();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            timer.Stop();
            // Loaded attaches the handler each time, so detaching it here keeps one handler across
            // unload and reload. A fresh delegate still matches, because delegate equality
            // compares the target and the method.
            timer.Tick -= new EventHandler(Timer_Tick);
        }

        private System.Collections.Generic.List<DisplayDataItem> displayDataItems = new System.Collections.Generic.List<DisplayDataItem>();

        public System.Collections.Generic.List<DisplayDataItem> DisplayDataItems
        {
            get
            {
                // Each read refills both items, so the getter has side effects, and any list set
                // earlier is discarded.
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU型号);
                SimulationUIHelper.SetDisplayData(DisplayData2, SimulationUIHelper.ShowType.CPU温度);

                // Long model names are cut to 25 characters: a 30-character name keeps its first
                // 22 characters plus "...".
                if (DisplayData1.Unit?.Length > 25)
                {
                    DisplayData1.Unit = DisplayData1.Unit.Substring(0, 22) + "...";
                }

                // Temperature comes before the model, the same order that Timer_Tick publishes.
                displayDataItems = new System.Collections.Generic.List<DisplayDataItem>() { DisplayData2, DisplayData1 };
                return displayDataItems;
            }
            set => displayDataItems = value;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Tag must hold integer text such as "7". Ticks while another theme is active do
            // nothing.
            if (App.mainModelData.ThemeIndex == Convert.ToInt32(this.Tag.ToString())
                || App.CurCustomeThemeIndexForTheme == Convert.ToInt32(this.Tag.ToString()))
            {
                // 处理设置模拟数据逻辑
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU型号);
                SimulationUIHelper.SetDisplayData(DisplayData2, SimulationUIHelper.ShowType.CPU温度);

                if (DisplayData1.Unit?.Length > 25)
                {
                    DisplayData1.Unit = DisplayData1.Unit.Substring(0, 22) + "...";
                }

                // Hands the application a new list holding the same two refilled items.
                App.Set_DisplayDataItems(new System.Collections.Generic.List<DisplayDataItem>() { DisplayData2, DisplayData1 });
            }
        }

        #endregion 函数
    }
}
