/*
 * A WPF control that shows a CPU temperature reading and, while loaded, pushes it to the app on a
 * timer. Each tick fills the shared DisplayData1 through SimulationUIHelper and passes it to
 * App.Set_DisplayDataItems, but only when this control's Tag matches the active theme index or the
 * custom theme index. ForegroundUC recolors the three text blocks, and DisplayBackground shows or
 * hides the background image.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SoldeRo.UserControls.DefaultThemes
{
    /// <summary>
    /// UCTheme8.xaml 的交互逻辑
    /// </summary>
    public partial class UCTheme8 : UserControl
    {
        /// <summary>
        /// 默认前景颜色
        /// </summary>
        private const string DefaultForegroundColor = "DEFAULT_FOREGROUND_COLOR";

        /// <summary>
        /// The same instance is refilled in place by every timer tick and every DisplayDataItems
        /// read, so all callers see one shared object.
        /// </summary>
        public Model.DisplayDataItem DisplayData1 { get; set; } = new Model.DisplayDataItem();
        private System.Windows.Threading.DispatcherTimer dispatcherTimer;
        public UCTheme8()
        {            
            InitializeComponent();
          
            // Only the timer object is made here; its interval and Tick handler are attached in
            // UserControl_Loaded.
            dispatcherTimer = new System.Windows.Threading.DispatcherTimer();           
        }
        /// <summary>
        /// 是否显示背景图
        /// </summary>
        private bool _isDisplayBackground = true;
        public bool DisplayBackground
        {
            get => _isDisplayBackground;
            set
            {
                _isDisplayBackground = value;
                if (_isDisplayBackground)
                {
                    img1.Visibility = Visibility.Visible;
                
                }
                else
                {
                    img1.Visibility = Visibility.Collapsed;
                   
                }
            }
        }
        /// <summary>
        /// 前景颜色
        /// </summary>
        private string _foregroundUC = ""; 
        public string ForegroundUC 
        {
            get => _foregroundUC;
            set
            {
                _foregroundUC = value;
                // An empty value falls back to DefaultForegroundColor and also forces img1
                // visible, overriding an earlier DisplayBackground = false.
                if(_foregroundUC !="")
                {
                    SolidColorBrush foregroundBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(_foregroundUC));
                    // A frozen brush can be used on the UI thread even when this setter runs on
                    // another thread; Invoke then applies it through the application dispatcher.
                    foregroundBrush.Freeze();
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        tbCpu.Foreground = foregroundBrush;
                        tbCpuWenDuValue.Foreground = foregroundBrush;
                        tbCpuWenDuUnit.Foreground = foregroundBrush;
                    }
                    );
                    
                }
                else
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SolidColorBrush defaultBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(DefaultForegroundColor));
                        tbCpu.Foreground = defaultBrush;
                        tbCpuWenDuValue.Foreground = defaultBrush;
                        tbCpuWenDuUnit.Foreground = defaultBrush;
                        img1.Visibility = Visibility.Visible;
                    }
                    );
                }
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // ThemeRefreshTimeSpan is read as seconds, so a value of 2 gives one tick every two
            // seconds.
            dispatcherTimer.Interval= TimeSpan.FromSeconds(App.ThemeRefreshTimeSpan);
            dispatcherTimer.Tick += new EventHandler(Timer_ListViewItemCPUProgressChange);
            dispatcherTimer.Start();
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            dispatcherTimer.Stop();
            // Removal matches by target and method, so this detaches the handler added in Loaded,
            // and a later reload does not attach it twice.
            dispatcherTimer.Tick -= new EventHandler(Timer_ListViewItemCPUProgressChange);
        }
        private List<Model.DisplayDataItem> _displayDataItems = new List<Model.DisplayDataItem>();
        public List<Model.DisplayDataItem> DisplayDataItems
        {
            get
            {
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU温度);
                // Each read returns a fresh one-item list, so a list assigned through the setter
                // is replaced on the next get.
                _displayDataItems = new List<Model.DisplayDataItem> { DisplayData1 };
                return _displayDataItems;
            }
           set => _displayDataItems = value;
        }

        private void Timer_ListViewItemCPUProgressChange(object sender, EventArgs e)
        {
            // Tag must hold an integer string, such as "8"; a null or non-numeric Tag makes this
            // line throw on every tick.
            if (App.mainModelData.ThemeIndex == int.Parse(this.Tag.ToString())
                || App.CurCustomeThemeIndexForTheme == int.Parse(this.Tag.ToString()))
            {
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU温度);
                App.Set_DisplayDataItems(new List<Model.DisplayDataItem> { DisplayData1 });
            }
        }
    }
}
