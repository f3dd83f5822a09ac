/*
 * Static internal one-line forwarders on the application class, grouped by region, each wrapping
 * exactly one framework call or one property read or write. The regions cover file and directory
 * access with XML serialization, theme and image-video model fields, the message bus and service
 * locator, brightness, WPF and System.Timers timers, device calls routed to ADBHelper,
 * ADBFileHelper and XmlHelper, string and number conversion, and hardware readings held in a
 * ShareData object. None of them keeps state of its own. GetShareDataStore returns the class's
 * static shareData field, so every caller gets that same instance. Failures and nulls come
 * straight from the wrapped call, since no method checks its arguments.
 */
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using Base;
using SoldeRo.Base;
using SoldeRo.Model;
using SoldeRo.UserControls;
using SoldeRo.ViewModel;

namespace SoldeRo
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : System.Windows.Application
    {
        #region 文件与目录
        internal static bool DirectoryExists(string path)
        {
            // Returns false rather than throwing when the path is null, empty, malformed or not
            // reachable with the caller's permissions, so a false result does not prove the
            // directory is absent.
            return Directory.Exists(path);
        }

        internal static FileInfo[] GetDirectoryFiles(DirectoryInfo directory)
        {
            // Lists only the files directly inside the directory, not those in subdirectories. The
            // order of the returned array is not guaranteed, so sort it if the order matters.
            return directory.GetFiles();
        }

        internal static string GetExtension(FileSystemInfo file)
        {
            // The extension includes its leading dot, as in ".png", and is an empty string when
            // the name has none. Case is kept, so compare it after ToLower or with a
            // case-insensitive comparison.
            return file.Extension;
        }

        internal static string GetFileName(FileSystemInfo file)
        {
            return file.Name;
        }

        internal static string GetFullName(FileSystemInfo file)
        {
            return file.FullName;
        }

        internal static DirectoryInfo CreateDirectory(string path)
        {
            // Creates every missing parent directory along the path. If the directory already
            // exists it returns that directory and raises no error, so calling it again for the
            // same path is harmless.
            return Directory.CreateDirectory(path);
        }

        internal static void SerializeXml(XmlSerializer serializer, Stream stream, object value)
        {
            // Writes the XML to the stream without closing or flushing it, so the caller still
            // owns the stream and must dispose it. Serialization errors surface as
            // InvalidOperationException.
            serializer.Serialize(stream, value);
        }
        #endregion

        #region 主题
        internal static void SetThemeItemName(ThemeComboxItem item, string name)
        {
            item.Name = name;
        }

        internal static void SetThemeItemFilePath(ThemeComboxItem item, string filePath)
        {
            item.FilePath = filePath;
        }

        internal static string GetThemeItemFilePath(ThemeComboxItem item)
        {
            return item.FilePath;
        }

        internal static string GetThemeItemName(ThemeComboxItem item)
        {
            return item.Name;
        }

        internal static string GetThemeTitle(DefaultThemeModel theme)
        {
            return theme.ThemeTitle;
        }

        internal static PageXSModel GetPageXSModel(PageXSViewModel viewModel)
        {
            // Reads the view model's pageXSModel field directly rather than through a property.
            return viewModel.pageXSModel;
        }

        internal static void SetIsDefaultTheme(PageXSModel model, bool value)
        {
            model.IsDefaultTheme = value;
        }

        internal static ThemeType GetLastThemeType(MainModel model)
        {
            return model.LastThemeType;
        }

        internal static int GetLastThemeIndex(MainModel model)
        {
            return model.LastThemeIndex;
        }

        internal static void SetThemeIndex(MainModel model, int value)
        {
            model.ThemeIndex = value;
        }

        internal static int GetThemeIndex(MainModel model)
        {
            return model.ThemeIndex;
        }

        internal static void SetCustomThemeIndex(MainModel model, int value)
        {
            model.CustomThemeIndex = value;
        }

        internal static int GetCustomThemeIndex(MainModel model)
        {
            return model.CustomThemeIndex;
        }

        internal static int GetThemeModelIndex(DefaultThemeModel theme)
        {
            return theme.Index;
        }

        internal static void SetThemeModelIndex(DefaultThemeModel theme, int value)
        {
            theme.Index = value;
        }

        internal static void CallReloadDefaultTheme(int themeIndex)
        {
            // Forwards to the class's own ReloadDefaultTheme, passing the index through unchanged.
            ReloadDefaultTheme(themeIndex);
        }

        internal static string GetThemeModelName(DefaultThemeModel theme)
        {
            return theme.ThemeName;
        }

        internal static void SetThemeModelName(DefaultThemeModel theme, string value)
        {
            theme.ThemeName = value;
        }

        internal static string GetThemeFontColors(DefaultThemeModel theme)
        {
            return theme.FontColors;
        }

        internal static void SetThemeFontColors(DefaultThemeModel theme, string value)
        {
            theme.FontColors = value;
        }

        internal static string GetThemeBackgroundColors(DefaultThemeModel theme)
        {
            return theme.BackgroundColors;
        }

        internal static void SetThemeBackgroundColors(DefaultThemeModel theme, string value)
        {
            theme.BackgroundColors = value;
        }

        internal static DefaultThemeDisplayType GetThemeDisplayType(DefaultThemeModel theme)
        {
            return theme.Type;
        }

        internal static void SetThemeDisplayType(DefaultThemeModel theme, DefaultThemeDisplayType value)
        {
            theme.Type = value;
        }

        internal static string GetThemeImageFilePath(DefaultThemeModel theme)
        {
            return theme.ImageFilePath;
        }

        internal static void SetThemeImageFilePath(DefaultThemeModel theme, string value)
        {
            theme.ImageFilePath = value;
        }

        internal static string GetThemeThumbImageFilePath(DefaultThemeModel theme)
        {
            return theme.ThumbImageFilePath;
        }

        internal static void SetThemeThumbImageFilePath(DefaultThemeModel theme, string value)
        {
            theme.ThumbImageFilePath = value;
        }

        internal static int GetThemeIndexForDevice(DefaultThemeModel theme)
        {
            return theme.ThemeIndexForDevice;
        }

        internal static void SetThemeIndexForDevice(DefaultThemeModel theme, int value)
        {
            theme.ThemeIndexForDevice = value;
        }

        internal static int GetThemeAngle(DefaultThemeModel theme)
        {
            return theme.Angle;
        }

        internal static void SetThemeAngle(DefaultThemeModel theme, int value)
        {
            theme.Angle = value;
        }

        internal static void RemoveThemeAt(List<DefaultThemeModel> themes, int index)
        {
            // Shifts every later item down by one, so indexes held elsewhere for items after this
            // position become stale. An index below zero or at or past Count throws
            // ArgumentOutOfRangeException.
            themes.RemoveAt(index);
        }
        #endregion

        #region 图片视频控件
        internal static int GetImageVideoThemeIndex(ImageVideo imageVideo)
        {
            return imageVideo.ThemeIndex;
        }

        internal static void SetImageVideoThemeIndex(ImageVideo imageVideo, int value)
        {
            imageVideo.ThemeIndex = value;
        }

        internal static void SetImageVideoThemeName(ImageVideo imageVideo, string value)
        {
            imageVideo.ThemeName = value;
        }

        internal static void SetImageVideoFontColors(ImageVideo imageVideo, string value)
        {
            imageVideo.FontColors = value;
        }

        internal static void SetImageVideoBackgroundColors(ImageVideo imageVideo, string value)
        {
            imageVideo.BackgroundColors = value;
        }

        internal static void SetImageVideoSourceUrl(ImageVideo imageVideo, string value)
        {
            imageVideo.SourceUrl = value;
        }

        internal static string GetImageVideoSourceUrl(ImageVideo imageVideo)
        {
            return imageVideo.SourceUrl;
        }

        internal static void SetImageVideoImgType(ImageVideo imageVideo, ImageVideo.ImageType value)
        {
            imageVideo.ImgType = value;
        }

        internal static void SetImageVideoStretch(ImageVideo imageVideo, ImageVideo.StretchType value)
        {
            imageVideo.Stretch = value;
        }

        internal static void SetVisibility(UIElement element, Visibility value)
        {
            // Hidden keeps the element's layout space while Collapsed releases it, so the value
            // chosen here can change how neighbouring elements are arranged.
            element.Visibility = value;
        }
        #endregion

        #region 服务与消息
        internal static MessageBus GetMessageBus()
        {
            // Returns the bus's shared static instance, so any subscriber in the process sees
            // messages published through PublishMessage.
            return MessageBus.Instance;
        }

        internal static IServiceLocator GetServiceLocator()
        {
            // ServiceLocator.Current works only after a provider has been registered with
            // ServiceLocator.SetLocatorProvider, so call this after that registration.
            return ServiceLocator.Current;
        }

        internal static void PublishMessage(MessageBus bus, string token, object message)
        {
            bus.Publish(token, message);
        }

        internal static string GetPropertyName(PropertyChangedEventArgs e)
        {
            // PropertyName may be null or empty, which by the INotifyPropertyChanged convention
            // means all properties changed. Allow for that when comparing the result with a
            // specific name.
            return e.PropertyName;
        }

        internal static bool GetIsOpenStart(MainModel model)
        {
            return model.IsOpenStart;
        }

        internal static void CallSetAutoRun(bool isAutoRun)
        {
            SetAutoRun(isAutoRun);
        }

        internal static ShareData GetShareDataStore()
        {
            // Returns the same static instance on every call rather than a copy, so values written
            // through SetSheBei or FillShareData are visible to every caller.
            return shareData;
        }

        internal static void SetSheBei(ShareData data, string value)
        {
            data.SheBei = value;
        }

        internal static void ShowMessage(string message)
        {
            Message.Show(message);
        }

        internal static object FindAppResource(System.Windows.Application application, object key)
        {
            // Throws ResourceReferenceKeyNotFoundException when the key is not found, unlike
            // TryFindResource, which returns null.
            return application.FindResource(key);
        }

        internal static void LogError(string message, Exception ex)
        {
            LogHelper.Error(message, ex);
        }
        #endregion

        #region 亮度
        internal static int GetBrightnessIndex(MainModel model)
        {
            return model.BrightnessIndex;
        }

        internal static int ToInt32(double value)
        {
            // Rounds to the nearest integer and breaks ties toward the even number, so 2.5 becomes
            // 2 and 3.5 becomes 4. NaN or a value outside the Int32 range throws
            // OverflowException.
            return Convert.ToInt32(value);
        }

        internal static bool SetBrightness(int brightness)
        {
            return ADBFileHelper.Set_Brightness2(brightness);
        }
        #endregion

        #region 定时器
        internal static void StopTimer(DispatcherTimer timer)
        {
            // Stopping a DispatcherTimer has the same effect as setting IsEnabled to false.
            // Starting it again restarts the full interval.
            timer.Stop();
        }

        internal static void SetTimerEnabled(DispatcherTimer timer, bool value)
        {
            timer.IsEnabled = value;
        }

        internal static bool GetTimerEnabled(DispatcherTimer timer)
        {
            return timer.IsEnabled;
        }

        internal static void AddElapsedHandler(System.Timers.Timer timer, System.Timers.ElapsedEventHandler handler)
        {
            // Elapsed is raised on a thread-pool thread unless the timer has a
            // SynchronizingObject, so a handler that touches WPF elements must go through the
            // Dispatcher. Each call adds one more subscription, so adding the same handler twice
            // runs it twice per tick.
            timer.Elapsed += handler;
        }

        internal static void SetTimerInterval(System.Timers.Timer timer, double interval)
        {
            // The interval is in milliseconds and must be greater than zero, or an
            // ArgumentException is thrown. Setting it while the timer is enabled restarts the
            // countdown.
            timer.Interval = interval;
        }

        internal static void SetTimerEnabled(System.Timers.Timer timer, bool value)
        {
            timer.Enabled = value;
        }

        internal static void Sleep(int milliseconds)
        {
            // Blocks the calling thread for the whole period. On the UI thread that freezes input
            // and rendering until it returns.
            System.Threading.Thread.Sleep(milliseconds);
        }

        internal static int NextRandom(Random random, int maxValue)
        {
            // Returns a value from 0 up to maxValue - 1, so a maxValue of 5 yields 0 through 4. A
            // maxValue of 0 returns 0 and a negative value throws ArgumentOutOfRangeException.
            return random.Next(maxValue);
        }
        #endregion

        #region 设备
        internal static bool CallCheckSheBei()
        {
            return CheckSheBei();
        }

        internal static bool GetScreenState()
        {
            return ADBFileHelper.GetScreenState();
        }

        internal static void SetScreenState()
        {
            ADBFileHelper.SetScreenState();
        }

        internal static void SetDeviceTime()
        {
            ADBFileHelper.Set_Time();
        }

        internal static void CallUpdateAPKAndOTA()
        {
            UpdateAPKAndOTA();
        }

        internal static object GetDeviceTerminalVersion()
        {
            return ADBFileHelper.Get_TerminalVersion();
        }

        internal static object GetDeviceOTAVersion()
        {
            return ADBFileHelper.Get_OTAVersion();
        }

        internal static object ReadFanVersion()
        {
            return XmlHelper.ReadFanVersion();
        }

        internal static object ReadOTAVersion()
        {
            return XmlHelper.ReadOTAVersion();
        }

        internal static object SetOTA()
        {
            return ADBFileHelper.Set_OTA();
        }

        internal static bool PushUpdate(string filePath)
        {
            return ADBHelper.PushUpdate(filePath);
        }

        internal static bool PushOTA(string filePath)
        {
            return ADBHelper.PushOTA(filePath);
        }

        internal static bool ReBootDevice()
        {
            return ADBHelper.ReBootDevice();
        }

        internal static bool ConnectDevice()
        {
            return ADBHelper.ConnectDevice();
        }

        internal static void CheckHaveFile(string filePath)
        {
            ADBHelper.CheckHaveFile(filePath);
        }

        internal static void SetImageVideoOrDelete(string filePath)
        {
            ADBFileHelper.Set_ImageVideoOrDelete(filePath);
        }

        internal static int GetDisplayDataCount(List<DisplayDataItem> items)
        {
            return items.Count;
        }
        #endregion

        #region 字符串
        internal static Encoding GetDefaultEncoding()
        {
            // What Encoding.Default means depends on the runtime. On .NET Framework it is the
            // system ANSI code page, and on .NET Core and later it is UTF-8, so the same bytes can
            // decode differently.
            return Encoding.Default;
        }

        internal static string GetEncodedString(Encoding encoding, byte[] bytes)
        {
            return encoding.GetString(bytes);
        }

        internal static string TrimEnd(string value, char[] trimChars)
        {
            // An empty or null trimChars array trims whitespace instead of nothing.
            return value.TrimEnd(trimChars);
        }

        internal static string Concat(string first, string second, string third, string fourth)
        {
            // Null arguments are treated as empty strings, so Concat("a", null, "b", null) yields
            // "ab".
            return string.Concat(first, second, third, fourth);
        }

        internal static string GetStartupPath()
        {
            // Reads the Windows Forms application's startup directory, which is returned without a
            // trailing separator.
            return System.Windows.Forms.Application.StartupPath;
        }

        internal static bool IsNullOrWhiteSpace(string value)
        {
            // True for null, for "" and for strings of only whitespace such as "  ".
            return string.IsNullOrWhiteSpace(value);
        }

        internal static bool Contains(string value, string part)
        {
            // Compares ordinally and case-sensitively. A null value throws NullReferenceException,
            // and a null part throws ArgumentNullException.
            return value.Contains(part);
        }

        internal static bool IsNewerVersion(Version left, Version right)
        {
            // Version compares major, then minor, build and revision as numbers, so 1.2.10 is
            // newer than 1.2.9. An unspecified component counts as lower than zero, so 1.2 is not
            // newer than 1.2.0.
            return left > right;
        }

        internal static bool NotEquals(string left, string right)
        {
            // Uses ordinal value equality, so "A" and "a" count as different. Two nulls are equal.
            return left != right;
        }

        internal static string ToLower(string value)
        {
            // Lowercases with the current culture's rules, so the result can vary between machine
            // locales.
            return value.ToLower();
        }

        internal static bool EndsWith(string value, string suffix)
        {
            // With a string argument, EndsWith uses the current culture's comparison, which is
            // case-sensitive, so ".MP4" does not match ".mp4" unless the value was lowercased
            // first.
            return value.EndsWith(suffix);
        }

        internal static double ParseDouble(string value)
        {
            // Parses with the current culture's separators, so "1.5" and "1,5" read differently
            // across locales. A null value throws ArgumentNullException and bad text throws
            // FormatException.
            return double.Parse(value);
        }

        internal static double ToDouble(string value)
        {
            // Unlike ParseDouble, a null string returns 0 here instead of throwing. Non-null text
            // is still parsed with the current culture.
            return Convert.ToDouble(value);
        }
        #endregion

        #region 硬件信息
        internal static void FillShareData(ShareData data)
        {
            // Passes the shared data object to GetCPUTemp.GetShareData. The getters below read
            // that same object afterward.
            GetCPUTemp.GetShareData(data);
        }

        internal static object GetRamUsed(ShareData data)
        {
            return data.RamUsed;
        }

        internal static object GetCpuDataValue(CpuDate data)
        {
            return data.DataValue;
        }

        internal static object GetRamAvailable(ShareData data)
        {
            return data.RamAvailable;
        }

        internal static object GetCpuWenDu(ShareData data)
        {
            return data.CpuWenDu;
        }

        internal static object GetCpuHxWenDu(ShareData data)
        {
            return data.CpuHxWenDu;
        }

        internal static object GetCpuVoltage(ShareData data)
        {
            return data.CpuVoltage;
        }

        internal static object GetCpuPower(ShareData data)
        {
            return data.CpuPower;
        }

        internal static object GetCpuFuZai(ShareData data)
        {
            return data.CpuFuZai;
        }
        #endregion
    }
}
