/*
 * Starts and shuts down the WPF application and holds its shared state. OnStartup builds the
 * static ShareData, sets the config paths under the "config" folder of the base directory, ends
 * running ffmpeg processes and starts a one-shot 30-second timer that repeats that and also ends
 * the updater process. OnExit runs SaveConfigData, which needs m_configPath from OnStartup.
 * SetValues2MF fills ShareData's display strings from the monitoring singleton with units
 * appended, and GetADBData overwrites some of the same fields with raw sensor readings chosen by
 * the CPU type string.
 */
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Timers;
using System.Windows;
using SoldeRo.Base;
using SoldeRo.Model;

namespace SoldeRo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 保存配置数据
        /// </summary>
        /// <param name="e"></param>
        protected override void OnExit(ExitEventArgs e)
        {
            // Settings are saved before the exit is logged, so a failure while writing the XML
            // stops the log line from being written.
            SaveConfigData();
            Log4netHelper.Info("用户关闭软件");
        }

        /// <summary>
        /// 保存配置数据
        /// </summary>
        public static void SaveConfigData()
        {
            // Each key is read and written straight back, so Language and Background keep their
            // stored values.
            XmlHelper.SetValue(m_configPath, "ManagerConfig/Language", XmlHelper.GetValue(m_configPath, "ManagerConfig/Language"));
            XmlHelper.SetValue(m_configPath, "ManagerConfig/Background", XmlHelper.GetValue(m_configPath, "ManagerConfig/Background"));
            // An empty or missing LoopPhotoTime is replaced with "5", so later reads always find a
            // value.
            if (String.IsNullOrEmpty(XmlHelper.GetValue(m_configPath, "ManagerConfig/LoopPhotoTime")))
            {
                XmlHelper.SetValue(m_configPath, "ManagerConfig/LoopPhotoTime", "5");
            }
            else
            {
                XmlHelper.SetValue(m_configPath, "ManagerConfig/LoopPhotoTime", XmlHelper.GetValue(m_configPath, "ManagerConfig/LoopPhotoTime"));
            }
        }

        /// <summary>
        /// 设置语言
        /// </summary>
        /// <param name="language"></param>
        public static void SetLanguage(int language)
        {
            // The language index is passed on unchanged, and no range check is made here.
            ADBFileHelper.Set_Language(language);
        }


        /// <summary>
        /// The timer is created in OnStartup and is only used for the delayed process cleanup.
        /// </summary>
        private System.Timers.Timer DeleteApkTimer;

        /// <summary>
        /// The one shared data model read and written by the static methods below; it is null until
        /// OnStartup runs.
        /// </summary>
        public static ShareData ShareData = null;

        /// <summary>
        /// These paths are only set in OnStartup, so calling SaveConfigData before startup uses a
        /// null path.
        /// </summary>
        public static string m_configPath;

        public static string m_utilPath;
        /// <summary>
        /// ADB文件路径
        /// </summary>
        public static string m_adbPath;

        protected override void OnStartup(StartupEventArgs e)
        {
            Log4netHelper.Info("用户开启软件");
            // ShareData is built first, before the paths and timer, so later handlers can already
            // read it.
            ShareData = DataInitModel.Init();
            var fileDirPath = System.AppDomain.CurrentDomain.BaseDirectory;
            m_configPath = fileDirPath + "\\config\\FanConfig.xml";
            m_utilPath = fileDirPath + "\\config\\Util.xml";
            m_adbPath = fileDirPath + "\\config\\adb.zip";

            // ffmpeg is ended once at startup and again when the timer fires, 30 seconds later.
            CloseFFmepg();
            DeleteApkTimer = new System.Timers.Timer();
            DeleteApkTimer.Enabled = false;
            DeleteApkTimer.Interval = 30 * 1000;
            // Elapsed runs on a thread-pool thread, and the handler stops and disposes the timer
            // first, so the cleanup runs exactly once.
            DeleteApkTimer.Elapsed += (object ssss, ElapsedEventArgs ee) =>
            {
                DeleteApkTimer.Stop();
                DeleteApkTimer.Dispose();
                CloseFFmepg();
                CloseAutoUpdater();
            };
            DeleteApkTimer.Start();


            //加载底测范围

            DPSW_Sign.Task_AsyncTask();

            base.OnStartup(e);
        }
        /// <summary>
        /// 显示等待窗
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="picPath"></param>
        /// <param name="display"></param>
        public static void DisplayLoadingImg(string fileName, string picPath, bool display)
        {
            // The wait box is only shown when MyApp reports not running and display is true,
            // otherwise nothing happens, including no push.
            var isMe = MyApp.IsRunning();
            if (!isMe && display)
            {
                Current.MainWindow.IsEnabled = false;
                // This touches MainWindow, so it must be called on the UI thread; the window stays
                // disabled while the box is open.
                var pendingHandler = Panuon.UI.Silver.PendingBox.Show(Current.MainWindow, fileName, picPath);
                // A zero-duration animation to 0.15 sets the fade overlay opacity at once instead
                // of fading it in.
                pendingHandler.LoadingFadeOpacityAniamtion = new System.Windows.Media.Animation.DoubleAnimation(0.15, TimeSpan.Zero);
                // The push runs synchronously, so the box stays up until it returns; the file goes
                // to /data/local/tmp/ under its own name, e.g. C:\p\a.png to
                // /data/local/tmp/a.png.
                ADBHelper.PushFile(picPath, "/data/local/tmp/" + Path.GetFileName(picPath));
                Current.MainWindow.IsEnabled = true;
                pendingHandler.Close();
                loadingDialog = null;
            }
        }

        public static Window loadingDialog = null;
        /// <summary>
        /// 关闭FFmepg进程
        /// </summary>
        private static void CloseFFmepg()
        {
            // Every process named ffmpeg is ended, not only ones this application started.
            Process[] processesByName = Process.GetProcessesByName("ffmpeg");
            foreach (Process item in processesByName)
            {
                // Kill throws if the process has already exited or cannot be ended; that one is
                // skipped.
                try
                {
                    item.Kill();
                }
                catch (Exception ex)
                {
                    LogHelper.Error("CloseFFmepg:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// 关闭AutoUpdater进程
        /// </summary>
        private static void CloseAutoUpdater()
        {
            Process[] processesByName = Process.GetProcessesByName("WellaDex-AutoUpdater");
            foreach (Process item in processesByName)
            {
                try
                {
                    item.Kill();
                }
                catch (Exception ex)
                {
                    LogHelper.Error("CloseAutoUpdater:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// 将16进制#FFFFFFFF转化为color
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static System.Windows.Media.Color ConvertColor(string param)
        {
            // Uses the brush converter, so both "#AARRGGBB" and named colours are accepted; an
            // unparseable string throws instead of returning a default.
            System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(System.Windows.Media.SolidColorBrush));
            var color = (System.Windows.Media.SolidColorBrush)converter.ConvertFromString(param);
            return color.Color;
        }

        public static void SetValues2MF()
        {
            // CpuType gets a fixed text here, while the other fields come from live readings.
            ShareData.CpuType.DataValue = "Intel(R) Core(TM) i7-3970X CPU @ 3.50GHz \n (16CPUs)~3.5GHz";
            ShareData.CpuPower.DataValue = Convert.ToString(MonitoringHelper.GetInstance().CpuModel.Power) + "W";
            ShareData.CpuSpe.DataValue = Convert.ToString(MonitoringHelper.GetInstance().CpuModel.CPUusage) + "%";

            ShareData.CpuJxfs.DataValue = MonitoringHelper.GetInstance().CpuModel.UsageSpeed + "%";

            // (char)0x2103 is the Unicode degree Celsius sign appended to the temperature.
            ShareData.CpuWenDu.DataValue = Convert.ToString(MonitoringHelper.GetInstance().CpuModel.SurfaceTemperature) + (char)0x2103;
            ShareData.CpuHxWenDu.DataValue = Convert.ToString(MonitoringHelper.GetInstance().CpuModel.CoreTemperature) + (char)0x2103;
            ShareData.CpuVoltage.DataValue = Convert.ToString(MonitoringHelper.GetInstance().CpuModel.Voltage) + "V";

            ShareData.CpuSpeed.DataValue = Convert.ToString(MonitoringHelper.GetInstance().CpuModel.Speed) + "MHz";

            ShareData.CpuFuZai.DataValue = Convert.ToString(MonitoringHelper.GetInstance().CpuModel.CPUusage) + "%";

            ShareData.CpuSbzs.DataValue = Convert.ToString(MonitoringHelper.GetInstance().CpuModel.Gjx) + "%"; ;

            ShareData.CpuFszs.DataValue = Convert.ToString(MonitoringHelper.GetInstance().CpuModel.CpuFsjRate) + "%"; ;


            ShareData.GpuType.DataValue = Convert.ToString(MonitoringHelper.GetInstance().DisplayCardModel.DisplayCard);
            ShareData.GpuWenDu.DataValue = Convert.ToString(MonitoringHelper.GetInstance().DisplayCardModel.Temperature) + (char)0x2103;
            ShareData.GpuPower.DataValue = Convert.ToString(MonitoringHelper.GetInstance().DisplayCardModel.Watt) + "W";
            ShareData.GpuSpeed.DataValue = Convert.ToString(MonitoringHelper.GetInstance().DisplayCardModel.Frequency) + "MHz";

            ShareData.GpuFuZai.DataValue = Convert.ToString(MonitoringHelper.GetInstance().DisplayCardModel.Loadrate) + "%";

            ShareData.GpuVoltage.DataValue = Convert.ToString(MonitoringHelper.GetInstance().DisplayCardModel.Voltage) + "V";//显存电压

            ShareData.GpuFszs.DataValue = Convert.ToString(MonitoringHelper.GetInstance().DisplayCardModel.FszsRate) + "%";

            // The value is divided by 1024 three times to turn bytes into GB, e.g. 8589934592
            // gives "8.00GB".
            ShareData.GpuCapacityTotal.DataValue = (Convert.ToDouble(MonitoringHelper.GetInstance().DisplayCardModel.GPUXianCunFuZai) / 1024 / 1024 / 1024).ToString("f2") + "GB";

            ShareData.GpuCapacityUsed.DataValue = (Convert.ToDouble(MonitoringHelper.GetInstance().DisplayCardModel.GPUXianCunUsed) / 1024 / 1024 / 1024).ToString("f2") + "GB";

            // Free memory is the total minus the used amount, so it can come out negative if the
            // reading for used memory is larger.
            ShareData.GpuCapacityFree.DataValue = ((Convert.ToDouble(MonitoringHelper.GetInstance().DisplayCardModel.GPUXianCunFuZai) - Convert.ToDouble(MonitoringHelper.GetInstance().DisplayCardModel.GPUXianCunUsed)) / 1024 / 1024 / 1024).ToString("f2") + "GB";

            ShareData.RamType.DataValue = "#1 2668MHz through 18-19-19-0-0 1.35V";

            ShareData.RamUsageRate.DataValue = Convert.ToString(MonitoringHelper.GetInstance().MemoryModel.MemoryUsage) + "%";

            ShareData.RamUsed.DataValue = (MonitoringHelper.GetInstance().MemoryModel.MemoryUsed / 1024.0 / 1024 / 1024).ToString("f2") + "GB";

            ShareData.RamAvailable.DataValue = ((MonitoringHelper.GetInstance().MemoryModel.MemoryTotal - MonitoringHelper.GetInstance().MemoryModel.MemoryUsed) / 1024.0 / 1024 / 1024).ToString("f2") + "GB";

            ShareData.HddWenDu.DataValue = MonitoringHelper.GetInstance().HardDiskModel.STemperature + (char)0x2103;

            // HDDCapacity is divided by 1024 only once, and an empty string counts as 0, giving
            // "0.00GB"; e.g. "512000" gives "500.00GB".
            ShareData.HddCapacity.DataValue = ((MonitoringHelper.GetInstance().HardDiskModel.HDDCapacity == "" ? 0 : Convert.ToDouble(MonitoringHelper.GetInstance().HardDiskModel.HDDCapacity)) / 1024).ToString("f2") + "GB";

            ShareData.HddUsedRate.DataValue = MonitoringHelper.GetInstance().HardDiskModel.HDDRate + "%";

            ShareData.LanUploadSpeed.DataValue = Convert.ToString(MonitoringHelper.GetInstance().NetModel.UploadSpeed) + "KB/S";

            ShareData.LanDownloadSpeed.DataValue = Convert.ToString(MonitoringHelper.GetInstance().NetModel.DownloadSpeed) + "KB/S";
        }

        public static void GetADBData()
        {
            int DateType;
            // The branch depends on whatever text CpuType holds at the time of the call, and it
            // must match exactly.
            if (App.ShareData.CpuType.DataValue == "Intel_PCH")
            {

                DateType = WinRingHelperite8786.GetDate(1);
                ShareData.CpuSbzs.DataValue = DateType.ToString();
                DateType = WinRingHelperite8786.GetDate(5);
                ShareData.CpuHxWenDu.DataValue = DateType.ToString(); ;
                DateType = WinRingHelperite8786.GetDate(4);
                ShareData.CpuWenDu.DataValue = DateType.ToString();
                // The raw integer is divided by 1000.0 so the division is done as floating point,
                // e.g. 1250 gives "1.25".
                ShareData.CpuVoltage.DataValue = Convert.ToDouble(WinRingHelperite8786.GetDate(2) / 1000.0).ToString("0.00");
                ShareData.CpuPower.DataValue = Convert.ToDouble(WinRingHelperite8786.GetDate(3) / 1000.0).ToString("0.00");
                ShareData.CpuSpe.DataValue = WinRingHelper.GetDate(6).ToString();
            }
            else if (App.ShareData.CpuType.DataValue == "AMD")
            {
                AmdHardware m_CPU = AmdHardware.GetInstance;
            }


            // The fan readings are written whatever CPU branch ran, and they overwrite CpuSpeed
            // with a raw number without a unit.
            DateType = WinRingHelperNCT6102D.GetDate(1);
            ShareData.CpuFanssRate.DataValue = DateType.ToString();
            DateType = WinRingHelperNCT6102D.GetDate(0);
            ShareData.CpuSpeed.DataValue = DateType.ToString();
        }

    }
}
