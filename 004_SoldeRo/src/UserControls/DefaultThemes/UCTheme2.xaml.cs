/*
 * Shows CPU temperature, GPU temperature and CPU clock readings, each held in a DisplayDataItem
 * and bound through a DataContext that points at the control itself. While the control is loaded,
 * a DispatcherTimer ticks every App.ThemeRefreshTimeSpan seconds. Each tick refreshes the three
 * items through SimulationUIHelper and passes them to App.Set_DisplayDataItems, but only when the
 * control's Tag matches the active theme index. DisplayBackground shows or hides the background
 * image img1. ForegroundUC recolors the eight text blocks from a color string and falls back to
 * white when the string is empty.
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
    /// <summary>
    /// UCTheme2.xaml 的交互逻辑
    /// </summary>
    public partial class UCTheme2 : UserControl
    {
        //主题2的数据-类型1
        public DisplayDataItem DisplayData1 { get; set; }

        //主题2的数据-类型2
        public DisplayDataItem DisplayData2 { get; set; }

        //主题2的数据-类型3
        public DisplayDataItem DisplayData3 { get; set; }

        //定义定时器
        private DispatcherTimer myDispatcherTimer;

        //标记是否显示背景
        private bool m_displayBackground;

        // 记录Xaml定义的Foreground颜色
        private string m_foreground;

        //记录传过来的DisplayDataItem集合
        private List<DisplayDataItem> m_displayDataItems;

        /// <summary>
        /// 构造
        /// </summary>
        public UCTheme2()
        {
            // The items exist before the DataContext is set at the end of the constructor, so XAML
            // bindings resolve against non-null objects.
            DisplayData1 = new DisplayDataItem();
            DisplayData2 = new DisplayDataItem();
            DisplayData3 = new DisplayDataItem();

            // Named elements such as img1 and tbCpu are assigned here, so the DisplayBackground
            // and ForegroundUC setters need this call to have run first.
            InitializeComponent();

            //实例化定时器
            myDispatcherTimer = new DispatcherTimer();
            // This sets the field directly rather than going through DisplayBackground, so img1
            // keeps the visibility defined in XAML.
            m_displayBackground = true;
            m_displayDataItems = new List<DisplayDataItem>();
            //指定DataContext
            this.DataContext = this;
        }

        /// <summary>
        /// 获取\设置 显示背景
        /// </summary>
        public bool DisplayBackground
        {
            get
            {
                return m_displayBackground;
            }
            set
            {
                // Collapsed hides img1 and also removes the space it takes in the layout.
                if (value == true)
                {

                    this.img1.Visibility = Visibility.Visible;
                }
                else
                {

                    this.img1.Visibility = Visibility.Collapsed;
                }
                m_displayBackground = value;
            }
        }

        /// <summary>
        /// 获取\设置 前景色
        /// </summary>
        public string ForegroundUC
        {
            get
            {
                return m_foreground;
            }
            set
            {
                m_foreground = value;
                // An empty string selects the white fallback. Any other value must be a color that
                // ColorConverter accepts, such as "Red" or "#FF00FF00", or the conversion throws
                // before any brush is assigned.
                if (m_foreground != "")
                {
                    SolidColorBrush brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(m_foreground));
                    // The brush is frozen and assigned through the application dispatcher, so the
                    // setter can be called from a thread other than the UI thread.
                    brush.Freeze();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.tbCpu.Foreground = brush;
                        this.tbCpuWenDuValue.Foreground = brush;
                        this.tbCpuWenDuUnit.Foreground = brush;
                        this.tbGpu.Foreground = brush;
                        this.tbGpuWenDuValue.Foreground = brush;
                        this.tbGpuWenDuUnit.Foreground = brush;
                        this.tbCpuClockValue.Foreground = brush;
                        this.tbCpuClockUnit.Foreground = brush;
                    });
                }
                else
                {
                    // Here the brush is created inside the dispatcher call, so it belongs to the
                    // UI thread and is not frozen. This branch also forces img1 visible without
                    // changing m_displayBackground.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SolidColorBrush scb = new SolidColorBrush((Color)ColorConverter.ConvertFromString("WHITE"));
                        this.tbCpu.Foreground = scb;
                        this.tbCpuWenDuValue.Foreground = scb;
                        this.tbCpuWenDuUnit.Foreground = scb;
                        this.tbGpu.Foreground = scb;
                        this.tbGpuWenDuValue.Foreground = scb;
                        this.tbGpuWenDuUnit.Foreground = scb;
                        this.tbCpuClockValue.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("WHITE"));
                        this.tbCpuClockUnit.Foreground = scb;
                        this.img1.Visibility = Visibility.Visible;
                    });
                }
            }
        }

        /// <summary>
        /// 每次使用主题，都需要更新定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UC_Loaded(object sender, RoutedEventArgs e)
        {
            //设置时间间隔
            myDispatcherTimer.Interval = TimeSpan.FromSeconds(App.ThemeRefreshTimeSpan);
            //启动定时器
            myDispatcherTimer.Start();
            // The handler is attached on every load and detached on every unload, so repeated load
            // and unload cycles keep a single subscription.
            myDispatcherTimer.Tick += new EventHandler(myDispatcherTimer_showTime);
        }

        /// <summary>
        /// 不再使用主题时，取消定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UC_Unloaded(object sender, RoutedEventArgs e)
        {
            //关闭定时器
            myDispatcherTimer.Stop();
            // Removing a newly built EventHandler works because delegates for the same instance
            // method on the same object compare equal.
            myDispatcherTimer.Tick -= new EventHandler(myDispatcherTimer_showTime);
        }

        //获取\设置 主题的数据集合
        public List<DisplayDataItem> DisplayDataItems
        {
            get
            {
                // Each read refreshes all three items and builds a new list that replaces
                // m_displayDataItems, so anything stored through the setter is replaced on the
                // next read.
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU温度);
                SimulationUIHelper.SetDisplayData(DisplayData2, SimulationUIHelper.ShowType.GPU温度);
                SimulationUIHelper.SetDisplayData(DisplayData3, SimulationUIHelper.ShowType.CPU频率);
                m_displayDataItems = new List<DisplayDataItem>() { DisplayData1, DisplayData2, DisplayData3 };

                return m_displayDataItems;
            }
            set
            {
                m_displayDataItems = value;
            }
        }

        /// <summary>
        /// 定时器方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void myDispatcherTimer_showTime(object sender, EventArgs e)
        {
            // Tag must hold an integer string. For example, Tag "2" passes when ThemeIndex is 2 or
            // CurCustomeThemeIndexForTheme is 2; otherwise the tick does nothing.
            if (App.mainModelData.ThemeIndex == int.Parse(this.Tag.ToString())
                || App.CurCustomeThemeIndexForTheme == int.Parse(this.Tag.ToString()))
            {
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU温度);
                SimulationUIHelper.SetDisplayData(DisplayData2, SimulationUIHelper.ShowType.GPU温度);
                SimulationUIHelper.SetDisplayData(DisplayData3, SimulationUIHelper.ShowType.CPU频率);

                // The list order matches the DisplayDataItems getter: CPU temperature, then GPU
                // temperature, then CPU clock.
                App.Set_DisplayDataItems(new List<DisplayDataItem>() { DisplayData1, DisplayData2, DisplayData3 });
            }
        }
    }
}
