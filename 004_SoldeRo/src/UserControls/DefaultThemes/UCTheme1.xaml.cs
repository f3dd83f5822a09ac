/*
 * A WPF control that shows one CPU temperature reading and keeps it current while it is loaded. On
 * Loaded a DispatcherTimer starts with a period of App.ThemeRefreshTimeSpan seconds; on each tick,
 * if this control's Tag matches the active theme index or the current custom theme index,
 * DisplayData1 is refreshed through SimulationUIHelper and handed to App.Set_DisplayDataItems.
 * ForegroundUC recolours the four text blocks, and DisplayBackground shows or hides img1.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using SoldeRo.Model;

namespace SoldeRo.UserControls.DefaultThemes
{
    /// <summary>
    /// UCTheme1.xaml 的交互逻辑
    /// </summary>
    public partial class UCTheme1 : UserControl
    {
        /// <summary>
        /// This single instance is reused: both the timer tick and the DisplayDataItems getter
        /// refresh it in place rather than creating a new item.
        /// </summary>
        public DisplayDataItem DisplayData1 { get; set; } = new DisplayDataItem();

        /// <summary>
        /// One timer per control; Loaded attaches Timer_Tick and Unloaded detaches it, so
        /// alternating load and unload never stacks handlers.
        /// </summary>
        DispatcherTimer timer = new DispatcherTimer();

        bool displayBackground = true;
        public bool DisplayBackground
        {
            get { return displayBackground; }
            set
            {
                displayBackground = value;

                // Collapsed rather than Hidden, so the image also gives up its layout space.
                if (displayBackground == true)
                {
                    img1.Visibility = Visibility.Visible;
                }
                else
                {
                    img1.Visibility = Visibility.Collapsed;
                }

            }
        }

        // 未设置字体颜色时各文字的默认颜色
        private const string LicenseMode_ForeColor_Title = "#FFFFFFFF";
        private const string Normal_ForeColor_TempData = "#FFFFFFFF";
        private const string Normal_ForeColor_Nickname = "#FFFFFFFF";

        string fGround;
        public string ForegroundUC
        {
            get { return fGround; }
            set
            {
                fGround = value;

                // Any non-empty value must be a colour string such as "#FF00FF00", or
                // ConvertFromString throws; null is not treated as the empty case and also takes
                // this branch.
                if(fGround != "")
                {
                    // The brush is built on the calling thread and frozen, so the UI thread may
                    // use it; it is only assigned to the text blocks inside the Dispatcher call.
                    SolidColorBrush icFor = new SolidColorBrush(
                        (Color)ColorConverter.ConvertFromString(fGround)
                    );
                    icFor.Freeze();


                    // Invoke is synchronous, so the setter returns only after the text blocks have
                    // their new brush.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {

                        tbTitle.Foreground = icFor;
                        tbCpuWenDuValue.Foreground = icFor;
                        tbCpuWenDuUnit.Foreground = icFor;
                        tbType.Foreground = icFor;
                    }));

                }
                else
                {
                    // The empty string restores the default white text and also makes img1 and me1
                    // visible, overriding an earlier DisplayBackground = false.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {

                        SolidColorBrush tmpColor;

                        tmpColor = new SolidColorBrush(
                            (Color)ColorConverter.ConvertFromString(LicenseMode_ForeColor_Title)
                        );

                        tbTitle.Foreground = tmpColor;

                        tmpColor = new SolidColorBrush(
                            (Color)ColorConverter.ConvertFromString(Normal_ForeColor_TempData)
                        );

                        tbCpuWenDuValue.Foreground = tmpColor;
                        tbCpuWenDuUnit.Foreground = tmpColor;

                        tmpColor = new SolidColorBrush(
                            (Color)ColorConverter.ConvertFromString(Normal_ForeColor_Nickname)
                        );

                        tbType.Foreground = tmpColor;

                        img1.Visibility = Visibility.Visible;
                        me1.Visibility = Visibility.Visible;
                    }));
                }
            }
        }

        string file;
        public string BackgroundFile
        {
            get { return file; }
            set
            {
                
            }
        }


        public UCTheme1()
        {
            InitializeComponent();
        }

        List<DisplayDataItem> DisplayDataItems_ = new List<DisplayDataItem>();
        public List<DisplayDataItem> DisplayDataItems {
            get {
                // Each get refreshes DisplayData1 and builds a new one-element list, so a list
                // stored through the setter is replaced on the next read.
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU温度);

                DisplayDataItems_ = new List<DisplayDataItem>
                {
                    DisplayData1
                };
                

                return DisplayDataItems_;
            }
            set
            {
                DisplayDataItems_ = value;
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Tag must hold integer text, or int.Parse throws; with Tag "3" and ThemeIndex 3 the
            // data is refreshed, while controls for other themes keep ticking but do nothing.
            if (App.mainModelData.ThemeIndex == int.Parse(this.Tag.ToString()) ||
                App.CurCustomeThemeIndexForTheme == int.Parse(this.Tag.ToString()))
            {
                SimulationUIHelper.SetDisplayData(DisplayData1, SimulationUIHelper.ShowType.CPU温度);

                App.Set_DisplayDataItems(new List<DisplayDataItem> { DisplayData1 });
            }

        }

        private void UCTheme1_Unloaded(object sender, RoutedEventArgs e)
        {
            timer.Stop();
            timer.Tick -= Timer_Tick;
        }

        private void UCTheme1_Loaded(object sender, RoutedEventArgs e)
        {
            timer.Tick += Timer_Tick;
            // The interval is read only here, so a changed ThemeRefreshTimeSpan takes effect the
            // next time the control loads.
            timer.Interval = TimeSpan.FromSeconds(App.ThemeRefreshTimeSpan);
            timer.Start();
        }
    }
}
