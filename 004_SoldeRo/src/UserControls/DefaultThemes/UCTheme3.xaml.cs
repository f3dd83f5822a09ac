/*
 * A WPF user control that shows two DisplayDataItem values, filled by
 * SimulationUIHelper.SetDisplayData with the CPU温度 and GPU温度 show types. On load it starts a
 * DispatcherTimer. On each tick, if the control's Tag matches the current theme index or the
 * custom theme index, it refills both items and passes them to App.Set_DisplayDataItems. Unload
 * stops the timer. Property setters toggle the background image and recolour the text blocks.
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
    /// Interaktionslogik für UCTheme3.xaml
    /// </summary>
    public partial class UCTheme3 : UserControl
    {
        /// <summary>
        /// Both items are refilled in place by SetDisplayData, so anyone holding them sees the new
        /// values unless a setter replaces them.
        /// </summary>
        DisplayDataItem displayData1;
        DisplayDataItem displayData2;

        /// <summary>
        /// The timer is subscribed and started in Uc_Loaded and stopped and unsubscribed in
        /// Uc_Unloaded, so each load and unload cycle leaves at most one handler attached.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();
        public UCTheme3()
        {
            InitializeComponent();
            this.displayData1 = new DisplayDataItem();
            this.displayData2 = new DisplayDataItem();
        }

        public DisplayDataItem DisplayData1
        {
            get => displayData1; set => displayData1 = value;
        }
        public DisplayDataItem DisplayData2
        {
            get => displayData2; set => displayData2 = value;
        }

        bool displayBackground = true;
        public bool DisplayBackground
        {
            get => displayBackground; set
            {
                displayBackground = value;
                // True shows img1 and false collapses it.
                if (displayBackground)
                {
                    img1.Visibility = Visibility.Visible;
                    return;
                }
                img1.Visibility = Visibility.Collapsed;
            }
        }

        string foreground;
        public string ForegroundUC
        {
            get => foreground; set
            {
                foreground = value;
                // A non-empty value must be a colour string that ColorConverter accepts, such as
                // "#FF00FF00", or the cast throws. An empty string resets all seven text blocks to
                // #FFDADADA and shows img1. Invoke runs synchronously on the application
                // dispatcher.
                if (foreground != "")
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        var color = new SolidColorBrush((Color)ColorConverter.ConvertFromString(foreground));
                        tbCpuWenDuValue.Foreground = color; tbCpuWenDuUnit.Foreground = color;
                        tbGpuWenDuValue.Foreground = color; tbGpuWenDuUnit.Foreground = color;
                        tbCpu.Foreground = color; tbGpu.Foreground = color;
                        tbTitle.Foreground = color;
                    }));
                    return;
                }
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    var color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFDADADA"));
                    tbTitle.Foreground = color;
                    tbCpu.Foreground = color;
                    tbCpuWenDuValue.Foreground = color;
                    tbCpuWenDuUnit.Foreground = color;
                    color = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFDADADA"));
                    tbGpu.Foreground = color;
                    tbGpuWenDuUnit.Foreground = color;
                    tbGpuWenDuValue.Foreground = color;
                    img1.Visibility = Visibility.Visible;
                }));
            }
        }

        private void Uc_Loaded(object sender, RoutedEventArgs e)
        {

            // The delegate removed in Uc_Unloaded wraps the same method and target, so it compares
            // equal and the removal succeeds.
            timer.Tick += new EventHandler(timer_Refresh);
            // App.ThemeRefreshTimeSpan is read as seconds, for example 2 gives a two-second tick.
            timer.Interval = TimeSpan.FromSeconds(App.ThemeRefreshTimeSpan);
            timer.Start();

        }

        private void Uc_Unloaded(object sender, RoutedEventArgs e)
        {
            timer.Stop();
            timer.Tick -= new EventHandler(timer_Refresh);
        }

        List<DisplayDataItem> displayDataItems = new List<DisplayDataItem>();
        public List<DisplayDataItem> DisplayDataItems
        {
            get
            {
                // Each read refreshes both items and builds a new list, so a list assigned through
                // the setter is replaced on the next get.
                SimulationUIHelper.SetDisplayData(this.DisplayData1, SimulationUIHelper.ShowType.CPU温度);
                SimulationUIHelper.SetDisplayData(this.DisplayData2, SimulationUIHelper.ShowType.GPU温度);

                displayDataItems = new List<DisplayDataItem>() { DisplayData1, DisplayData2 };
                return displayDataItems;
            }
            set => displayDataItems = value;
        }
        private void timer_Refresh(object sender, EventArgs e)
        {
            // Tag must hold an integer string or int.Parse throws. With Tag "3" and ThemeIndex 3,
            // the items refresh. When neither index matches, the tick does nothing.
            if (App.mainModelData.ThemeIndex == int.Parse(this.Tag.ToString()) || App.CurCustomeThemeIndexForTheme == int.Parse(this.Tag.ToString()))
            {
                SimulationUIHelper.SetDisplayData(this.DisplayData1, SimulationUIHelper.ShowType.CPU温度);
                SimulationUIHelper.SetDisplayData(this.DisplayData2, SimulationUIHelper.ShowType.GPU温度);
                App.Set_DisplayDataItems(new List<DisplayDataItem>() { DisplayData1, DisplayData2 });
            }
        }

    }
}
