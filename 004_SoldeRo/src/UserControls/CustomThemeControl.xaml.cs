/*
 * Displays a user-built theme on a canvas. LoadTheme reads a ThemeModel from an XML file, and
 * LoadThemeModel takes one already in memory. Both turn each ThemeElement, in ascending ZIndex
 * order, into an image or text control whose properties are bound to that element. The loaded
 * model is kept in themeModel. A one-second DispatcherTimer, started on Loaded and stopped on
 * Unloaded, reads that model on each tick and rewrites the Content of type-2 elements with clock
 * values or readings from App.shareData. The bindings made in AddTheme carry those new Content
 * values to the on-screen text.
 */
using Panuon.UI.Silver;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Serialization;
using SoldeRo.Base;
using SoldeRo.Model;

namespace SoldeRo.UserControls
{
    /// <summary>
    /// CustomThemeControl.xaml 的交互逻辑
    /// </summary>
    public partial class CustomThemeControl : UserControl
    {
        /// <summary>
        /// Set by either load method, even when a later step of that load fails. It is null until
        /// the first load, and the tick handler does nothing while it is null.
        /// </summary>
        private ThemeModel themeModel;
        DispatcherTimer timer;
        public CustomThemeControl()
        {
            InitializeComponent();
            // Only created here; the interval, start and Tick handler are set up in
            // UserControl_Loaded.
            timer = new DispatcherTimer();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Start();
            // Loaded can fire more than once for the same control, so removing the handler before
            // adding it keeps exactly one subscription and one update per tick.
            timer.Tick -= new EventHandler(this.HandleTimerTick);
            timer.Tick += new EventHandler(this.HandleTimerTick);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Stopping leaves the Tick handler attached, so the next Loaded only restarts the
            // timer.
            timer.Stop();
        }

        private void HandleTimerTick(object sender, EventArgs e)
        {
            if (themeModel == null)
            {
                return;
            }
            // DispatcherTimer raises Tick through the dispatcher, so these writes to element
            // content run on the UI thread.
            foreach (ThemeElement element in themeModel.ThemeElements)
            {
                // Only type-2 elements hold live values. All other elements keep the Content they
                // were loaded with.
                if (element.ElementType != 2)
                {
                    continue;
                }
                // DataType is stored as a number and cast to the enum. A value with no matching
                // case leaves Content unchanged.
                switch ((View.DataType)(element.DataType))
                {
                    case View.DataType.日期:
                        // In a custom format string, "/" is replaced by the current culture's date
                        // separator, giving a two-digit year, month and day joined by that
                        // separator.
                        element.Content = DateTime.Now.ToString("yy/MM/dd");
                        break;
                    case View.DataType.星期:
                        // DayOfWeek.ToString yields the English enum name, such as "Monday",
                        // whatever the current culture.
                        element.Content = DateTime.Now.DayOfWeek.ToString();
                        break;
                    case View.DataType.时间:
                        // HH gives a 24-hour clock with two-digit hours, minutes and seconds.
                        element.Content = DateTime.Now.ToString("HH:mm:ss");
                        break;
                    case View.DataType.GPU频率:
                        element.Content = App.shareData.GpuSpeed.DataValue;
                        break;
                    case View.DataType.CPU频率:
                        element.Content = App.shareData.CpuSpeed.DataValue;
                        break;
                    case View.DataType.CPU使用率:
                        element.Content = App.shareData.CpuFuZai.DataValue;
                        break;
                    case View.DataType.CPU温度:
                        element.Content = App.shareData.CpuWenDu.DataValue;
                        break;
                    case View.DataType.CPU电压:
                        element.Content = App.shareData.CpuVoltage.DataValue;
                        break;
                    case View.DataType.CPU功耗:
                        element.Content = App.shareData.CpuPower.DataValue;
                        break;
                    case View.DataType.CPU风扇转速:
                        // A blank or whitespace reading is replaced by the literal "2050". The
                        // readings in the cases above pass through as they are, even when empty.
                        element.Content = string.IsNullOrWhiteSpace(App.shareData.CpuFszs.DataValue) ? "2050" : App.shareData.CpuFszs.DataValue;
                        break;
                    case View.DataType.GPU使用率:
                        element.Content = App.shareData.GpuFuZai.DataValue;
                        break;
                    case View.DataType.GPU温度:
                        element.Content = App.shareData.GpuWenDu.DataValue;
                        break;
                    case View.DataType.RAM使用率:
                        element.Content = string.IsNullOrWhiteSpace(App.shareData.RamUsageRate.DataValue) ? "2050" : App.shareData.RamUsageRate.DataValue;
                        break;
                    case View.DataType.RAM可用:
                        element.Content = string.IsNullOrWhiteSpace(App.shareData.RamAvailable.DataValue) ? "2050" : App.shareData.RamAvailable.DataValue;
                        break;
                    case View.DataType.RAM已用:
                        element.Content = string.IsNullOrWhiteSpace(App.shareData.RamUsed.DataValue) ? "2050" : App.shareData.RamUsed.DataValue;
                        break;
                    case View.DataType.RAM容量:
                        {
                            // The total is used plus available, with each blank side replaced by
                            // 2050 before the sum; used 6 and available 10 give "16". double.Parse
                            // uses the current culture and throws on non-numeric text, and nothing
                            // in this handler catches that.
                            var usedNum = double.Parse(string.IsNullOrWhiteSpace(App.shareData.RamUsed.DataValue) ? "2050" : App.shareData.RamUsed.DataValue);
                            var availableNum = double.Parse(string.IsNullOrWhiteSpace(App.shareData.RamAvailable.DataValue) ? "2050" : App.shareData.RamAvailable.DataValue);
                            element.Content = (usedNum + availableNum).ToString();
                            break;
                        }
                    case View.DataType.HDD使用率:
                        element.Content = string.IsNullOrWhiteSpace(App.shareData.HddUsedRate.DataValue) ? "2050" : App.shareData.HddUsedRate.DataValue;
                        break;
                    case View.DataType.HDD温度:
                        element.Content = string.IsNullOrWhiteSpace(App.shareData.HddWenDu.DataValue) ? "2050" : App.shareData.HddWenDu.DataValue;
                        break;
                    case View.DataType.HDD容量:
                        element.Content = string.IsNullOrWhiteSpace(App.shareData.HddCapacity.DataValue) ? "2050" : App.shareData.HddCapacity.DataValue;
                        break;
                    case View.DataType.HDD已用:
                        {
                            // Blank readings show the same placeholder as the other readings.
                            if (string.IsNullOrWhiteSpace(App.shareData.HddCapacity.DataValue) || string.IsNullOrWhiteSpace(App.shareData.HddUsedRate.DataValue))
                            {
                                element.Content = "2050";
                                break;
                            }
                            var totalNum = Convert.ToDouble(App.shareData.HddCapacity.DataValue);
                            // The rate is read as a percentage. For example, capacity 500 and rate
                            // 37.5 give 500 × 0.375 = 187.5, truncated to "187".
                            var usedPercent = Convert.ToDouble(App.shareData.HddUsedRate.DataValue) / 100.0;
                            var usedNum = Math.Truncate(totalNum * usedPercent);
                            element.Content = usedNum.ToString();
                            break;
                        }
                    case View.DataType.HDD可用:
                        {
                            if (string.IsNullOrWhiteSpace(App.shareData.HddCapacity.DataValue) || string.IsNullOrWhiteSpace(App.shareData.HddUsedRate.DataValue))
                            {
                                element.Content = "2050";
                                break;
                            }
                            var totalNum = Convert.ToDouble(App.shareData.HddCapacity.DataValue);
                            // Uses the remaining fraction: with 500 and 37.5, this gives 500 ×
                            // 0.625 = 312.5, truncated to "312". Because both sides are truncated,
                            // used plus available can come out one below capacity, as 187 + 312 =
                            // 499 shows.
                            var usedPercent = 1.0 - Convert.ToDouble(App.shareData.HddUsedRate.DataValue) / 100.0;
                            var usedNum = Math.Truncate(totalNum * usedPercent);
                            element.Content = usedNum.ToString();
                            break;
                        }
                    case View.DataType.LAN上传速度:
                        element.Content = string.IsNullOrWhiteSpace(App.shareData.LanUploadSpeed.DataValue) ? "2050" : App.shareData.LanUploadSpeed.DataValue;
                        break;
                    case View.DataType.LAN下载速度:
                        element.Content = string.IsNullOrWhiteSpace(App.shareData.LanDownloadSpeed.DataValue) ? "2050" : App.shareData.LanDownloadSpeed.DataValue;
                        break;
                }
            }
        }
        /// <summary>
        /// 加载主题
        /// </summary>
        /// <param name="filePath"></param>
        public void LoadTheme(string filePath)
        {
            try
            {
                // Deserialization finishes before anything is changed, so an unreadable file or
                // bad XML leaves both the canvas and themeModel as they were.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ThemeModel));
                using (FileStream filestream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    themeModel = (ThemeModel)xmlSerializer.Deserialize(filestream);
                }
                // The canvas is cleared only after a successful read; the old controls are dropped
                // and rebuilt from the new model.
                canvas.Children.Clear();
                // Sorting by ZIndex fixes the insertion order, which AddTheme then turns into
                // stacking order.
                foreach (ThemeElement item in themeModel.ThemeElements.OrderBy(b => b.ZIndex))
                {
                    if (item.ElementType == 3)
                    {
                        if (!string.IsNullOrWhiteSpace(item.ImageFilePath) && File.Exists(item.ImageFilePath))
                        {
                            item.ImageSource = getBitmapImageByPath(item.ImageFilePath);
                        }
                        else
                        {
                            // A missing or unset image file shows the bundled error picture
                            // instead of stopping the load.
                            item.ImageSource = new BitmapImage(new Uri("../Pic/error.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        // ColorConverter throws on a string it can't parse. The catch below then
                        // ends the loop, leaving the controls added so far on the canvas.
                        item.Color = (Color)ColorConverter.ConvertFromString(item.ColorString);
                    }
                    AddTheme(item);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller can't tell whether
                // loading succeeded.
                LogHelper.Error("加载主题出错" + ex.ToString());
            }
        }
        /// <summary>
        /// 加载自定义主题
        /// </summary>
        public void LoadThemeModel(ThemeModel model)
        {
            try
            {
                // The model is assigned before any element is processed, so the timer starts using
                // it even if the loop below fails.
                themeModel = model;
                canvas.Children.Clear();
                foreach (ThemeElement item in themeModel.ThemeElements.OrderBy(b => b.ZIndex))
                {
                    // Unlike LoadTheme, this skips types 2 and 4, so they get no control. The
                    // timer still rewrites the Content of type-2 elements, but nothing on the
                    // canvas shows it.
                    if (item.ElementType == 2 || item.ElementType == 4)
                    {
                        continue;
                    }
                    if (item.ElementType == 3)
                    {
                        if (!string.IsNullOrWhiteSpace(item.ImageFilePath) && File.Exists(item.ImageFilePath))
                        {
                            item.ImageSource = getBitmapImageByPath(item.ImageFilePath);
                        }
                        else
                        {
                            item.ImageSource = new BitmapImage(new Uri("../Pic/error.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        item.Color = (Color)ColorConverter.ConvertFromString(item.ColorString);
                    }
                    AddTheme(item);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("加载主题出错" + ex.ToString());
            }
        }
        private void AddTheme(ThemeElement themeElement)
        {
            // Any ElementType other than 1 to 4 leaves this null, and the element is skipped
            // without an error.
            UserControl userControl = null;
            if (themeElement.ElementType == 3)
            {
                userControl = new EditTheme.ImageItem();
                userControl.SetBinding(EditTheme.ImageItem.ScaleXProperty, GetBinding(themeElement, "ScaleX"));
                userControl.SetBinding(EditTheme.ImageItem.ScaleYProperty, GetBinding(themeElement, "ScaleY"));
                userControl.SetBinding(EditTheme.ImageItem.SelectedProperty, GetBinding(themeElement, "Selected"));
                userControl.SetBinding(EditTheme.ImageItem.RotateAngleProperty, GetBinding(themeElement, "RotateAngle"));
                userControl.SetBinding(EditTheme.ImageItem.XProperty, GetBinding(themeElement, "X"));
                userControl.SetBinding(EditTheme.ImageItem.YProperty, GetBinding(themeElement, "Y"));
                // Bound to the ImageSource that the load methods set just before calling AddTheme.
                userControl.SetBinding(EditTheme.ImageItem.SourceProperty, GetBinding(themeElement, "ImageSource"));
            }
            else if (themeElement.ElementType == 1 || themeElement.ElementType == 2 || themeElement.ElementType == 4)
            {
                userControl = new EditTheme.TextItem();
                userControl.SetBinding(EditTheme.TextItem.ScaleXProperty, GetBinding(themeElement, "ScaleX"));
                userControl.SetBinding(EditTheme.TextItem.ScaleYProperty, GetBinding(themeElement, "ScaleY"));
                userControl.SetBinding(EditTheme.TextItem.SelectedProperty, GetBinding(themeElement, "Selected"));
                userControl.SetBinding(EditTheme.TextItem.RotateAngleProperty, GetBinding(themeElement, "RotateAngle"));
                // Text is bound to Content; this is the link through which the timer's updates
                // reach the screen.
                userControl.SetBinding(EditTheme.TextItem.TextProperty, GetBinding(themeElement, "Content"));
                userControl.SetBinding(EditTheme.TextItem.XProperty, GetBinding(themeElement, "X"));
                userControl.SetBinding(EditTheme.TextItem.YProperty, GetBinding(themeElement, "Y"));
                userControl.SetBinding(EditTheme.TextItem.ColorProperty, GetBinding(themeElement, "Color"));
            }

            if (userControl != null)
            {
                // Tag keeps the element so code holding only the control can get back to its
                // model.
                userControl.Tag = themeElement;
                userControl.Foreground = new SolidColorBrush(Colors.White);
                userControl.FontSize = 14;
                // The canvas position is copied once from X and Y and is not bound. The X and Y
                // bindings above target the item's own properties.
                userControl.SetValue(Canvas.LeftProperty, themeElement.X);
                userControl.SetValue(Canvas.TopProperty, themeElement.Y);
                canvas.Children.Add(userControl);
                // The Z index is the child count right after adding, so the first control gets 1
                // and the nth gets n. The element's own ZIndex only decides the order; values 5, 9
                // and 40 become 1, 2 and 3.
                Panel.SetZIndex(userControl, canvas.Children.Count);
            }
        }
        private Binding GetBinding(ThemeElement themeElement, string path)
        {
            // Giving an explicit Source ties the binding to this element regardless of the
            // control's DataContext.
            Binding binding = new Binding(path);
            binding.Source = themeElement;
            return binding;
        }
        /// <summary>
        /// 根据图片文件路径返回BitmapImage
        /// </summary>
        /// <param name="path">图片文件路径（绝对路径）</param>
        /// <returns></returns>
        private static BitmapImage getBitmapImageByPath(string path)
        {
            BitmapImage bitmapImage;
            FileStream fileStream = null;
            //创建BitmapImage对象，并提供文件流作为数据源
            bitmapImage = new BitmapImage();
            try
            {
                fileStream = File.OpenRead(path);
                bitmapImage.BeginInit();
                // OnLoad decodes the whole image during EndInit, so the stream can be closed right
                // after without losing the pixels, and the file isn't held open.
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.StreamSource = fileStream;
                bitmapImage.EndInit();
                //将BitmapImage对象冻结，确保线程安全性
                bitmapImage.Freeze();
                fileStream.Close();
            }
            finally
            {
                // Runs whether or not decoding throws. Any exception still goes on to the catch in
                // the load method that called this.
                fileStream?.Dispose();
            }
            return bitmapImage;
        }
    }
}
