/*
 * Connects the app to the screen device and drives the exchanges made over that link: a
 * once-per-second connection check, sensor data frames, theme pushes and APK/OTA upgrades.
 * ConnectTick sets StaticConfig.IsConnection, and SensorPass then updates it from each frame
 * reply. The caller's ref flag pushed makes the wake, time, language, brightness and version setup
 * run once per connection, and it is cleared again when the link drops. Each theme push sends the
 * background file before the frames that name it. UpdateAPKAndOTA compares the versions read
 * through GetFanVersion and GetOtaVersion with the packaged files, checks the APK before the OTA
 * and builds its messages through the caller's lookup function.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;
using SoldeRo.Model;
using SoldeRo.View;

namespace SoldeRo.Base
{
    /// <summary>
    /// App 与屏幕之间的工作（连接检查、硬件数据帧、推送主题、升级 APK 和 OTA），不依赖 WPF；App 的定时器和命令调用它们
    /// </summary>
    public partial class ADBFileHelper
    {
        /// <summary>
        /// 连接检查，每秒一次。adb devices 和端口转发在未连接时每次都运行，IsConnection 随结果而定；
        /// 之后由硬件数据帧的回复维持。连接后首次（pushed 为 false）唤醒屏幕，设置时间、语言、亮度，
        /// 读取屏幕的 APK 和 OTA 版本；返回 true 时调用者再推送上次的主题
        /// </summary>
        public static bool ConnectTick(ref bool pushed, int language, int brightness)
        {
            if (!StaticConfig.IsConnection)
            {
                // ConnectDevice is only called while disconnected. Once connected, this tick no
                // longer sets IsConnection; SensorPass clears it when a reply starts with 0xDE.
                StaticConfig.IsConnection = ADBHelper.ConnectDevice();
            }
            if (!StaticConfig.IsConnection)
            {
                // A reconnect pushes configuration and data again.
                pushed = false;
                return false;
            }
            // After the setup has run for this connection, later ticks return false, so the caller
            // does not push the theme again every second.
            if (pushed)
            {
                return false;
            }
            // The two version strings read below are stored in StaticConfig, where UpdateAPKAndOTA
            // later refreshes them.
            ADBHelper.SetScreenEnabled();
            Set_Time();
            Set_Language(language);
            Set_Brightness2(brightness);
            StaticConfig.FanVersion = GetFanVersion();
            StaticConfig.OtaVersion = GetOtaVersion();
            // The flag is set only after every setup call has returned. If one of them throws,
            // pushed stays false and the next tick repeats the whole setup.
            pushed = true;
            return true;
        }

        /// <summary>
        /// 读取一次传感器数据；send 为 true 时写入屏端（0x15）：温度以 0.1 度、电压以 mV 为单位，
        /// 其余取整。回复的首字节为 0xDE 表示屏幕没有回复
        /// </summary>
        public static void SensorPass(ShareData d, int temperature, bool send)
        {
            GetCPUTemp.Temperature = temperature;
            GetCPUTemp.GetShareData(d);
            // With send false, d is filled for the caller only. No frame goes out, and
            // IsConnection is left as it was.
            if (!send)
            {
                return;
            }
            // Each slot's position is fixed by Set_FanData's parameter order. With the 0.1-degree
            // and mV scaling, 45.3 °C is sent as 453 and 1.25 V as 1250. CpuWenDu fills both the
            // first and third slots, and GpuFuZai appears twice. The RAM total slot is the sum of
            // used and available, for example 6 + 10 = 16.
            byte[] reply = Set_FanData(
                d.CpuWenDu.FrameValue(10), d.CpuHxWenDu.FrameValue(10), d.CpuWenDu.FrameValue(10),
                d.CpuVoltage.FrameValue(1000), d.CpuPower.FrameValue(), d.CpuFuZai.FrameValue(),
                d.CpuSpeed.FrameValue(), d.RamUsed.FrameValue() + d.RamAvailable.FrameValue(), d.RamUsageRate.FrameValue(),
                d.GpuWenDu.FrameValue(10), d.GpuFuZai.FrameValue(), d.GpuSpeed.FrameValue(), d.CpuFszs.FrameValue(),
                d.GpuCapacityUsed.FrameValue(), d.GpuCapacityTotal.FrameValue(), d.GpuFuZai.FrameValue(),
                d.GpuVoltage.FrameValue(1000), d.GpuPower.FrameValue(), d.GpuFszs.FrameValue(),
                d.RamUsed.FrameValue(), d.CpuSbzs.FrameValue(), d.HddWenDu.FrameValue(10),
                d.HddCapacity.FrameValue(), 0, 0,
                d.HddUsedRate.FrameValue(), d.LanUploadSpeed.FrameValue(), d.LanDownloadSpeed.FrameValue(),
                d.RamAvailable.FrameValue());
            // A null reply leaves IsConnection unchanged. Any other reply sets it from its first
            // byte, so a 0xDE reply makes the next ConnectTick run adb again and reset pushed.
            if (reply != null)
            {
                StaticConfig.IsConnection = reply[0] != 0xDE;
            }
        }

        /// <summary>
        /// 屏幕端 APK 版本（0x2E 的回复）；未连接时为空
        /// </summary>
        public static string GetFanVersion()
        {
            byte[] data = ADBFileHelper.Get_TerminalVersion();
            // Trailing zero bytes are stripped from the decoded reply. A null reply gives "",
            // which UpdateAPKAndOTA treats as version 0.0.
            return data == null ? "" : Encoding.Default.GetString(data).TrimEnd('\0');
        }
        /// <summary>
        /// 屏幕端 OTA 版本（0x33 的回复）；未连接时为空
        /// </summary>
        public static string GetOtaVersion()
        {
            byte[] data = ADBFileHelper.Get_OTAVersion();
            return data == null ? "" : Encoding.Default.GetString(data).TrimEnd('\0');
        }

        /// <summary>
        /// 推送预设主题：先推送背景图片（纯色背景没有文件），再发送显示设置（0x35），颜色为 6 位 RRGGBB
        /// </summary>
        public static bool PushDefaultTheme(DefaultThemeModel theme, List<(int AgreementNumber, int DeviceData, string Unit)> DisplayDataList, string background, string foreground)
        {
            // The name stays empty for a solid-colour background or a missing image file, so the
            // settings frame then carries an empty picture name.
            string BackgroundPicture = string.Empty;

            // 背景設定：純色背景沒有檔案
            if (theme.Type != DefaultThemeDisplayType.Color)
            {
                string img = StaticConfig.APP_Path + theme.ImageFilePath;
                if (File.Exists(img))
                {
                    // Only the file name is used on the device side. The settings frame refers to
                    // the picture by this same name.
                    BackgroundPicture = Path.GetFileName(img);
                    // 傳送檔案至機櫃主機 (背景圖片設定)
                    ADBHelper.PushFile(img, BackgroundPicture);
                }
                else
                {
                    LogHelper.Error("PushTheme: " + img + " not found");
                }
            } 
            // The 500 ms pause sits between the file push and the settings frame, and it is also
            // taken when nothing was pushed.
            Thread.Sleep(500);
            // 機櫃-顯示資訊設定
            return Set_DisplayDataByProject(theme.ThemeIndexForDevice, DisplayDataList, BackgroundPicture, background, foreground, theme.Angle);
        }

        /// <summary>
        /// 推送自定义主题（.short 文件）：先推送背景图片，再把元素转换为设备的元素帧（0x39），发送完毕才返回
        /// </summary>
        public static void PushCustomTheme(string file)
        {
            ThemeElement tem;
            DataType dataType;
            // XML deserialization of the .short file; a malformed file throws out of this method
            // to the caller.
            XmlSerializer load = new XmlSerializer(typeof(ThemeModel));
            ThemeModel themodel = null;
            // FileMode.Open throws if the file is missing; the caller logs it.
            using (var stream = new FileStream(file, FileMode.Open))
            {
                themodel = (ThemeModel)load.Deserialize(stream);
            }
            if (themodel == null)
            {
                LogHelper.Error("无效主题");
                return;
            }
            // 背景图片：第一个图片元素，先推送到屏幕
            ThemeElement background = themodel.ThemeElements.FirstOrDefault(r => r.ElementType == 3 && File.Exists(r.ImageFilePath));
            string bgName = background == null ? "" : Path.GetFileName(background.ImageFilePath);
            if (background != null)
            {
                ADBHelper.PushFile(background.ImageFilePath, bgName);
            }
            // Converted copies are collected here, and the loaded elements themselves are not
            // modified.
            List<ThemeElement> ls = new List<ThemeElement>();
            // Text and image elements are not sent as elements. The rest are pushed in
            // ascending ZIndex order, so later entries are drawn over earlier ones.
            foreach (var ele in GetVisibleElements(themodel.ThemeElements))
            {
                // Content, ImageFilePath and RotateAngle are not copied, so they keep their
                // defaults in the frame element.
                tem = new ThemeElement();
                // ElementType 2 (data) becomes 1, and every other type becomes 2.
                tem.ElementType = (ele.ElementType == 2 ? 1 : 2);
                // Editor coordinates are scaled by 1.6 into device pixels, for example X = 100
                // becomes 160; the device size is 14 × ScaleX. ZIndex is copied unscaled.
                tem.X = ele.X * 1.6;
                tem.Y = ele.Y * 1.6;
                tem.ScaleX = ele.ScaleX * 1.6;
                tem.ScaleY = ele.ScaleY * 1.6;
                tem.ZIndex = ele.ZIndex;
                tem.DataUnit = ele.DataUnit ?? "";
                tem.ColorString = ele.ColorString ?? "";
                // Any data type without a case below is sent as 0.
                tem.DataType = 0;
                // The switch maps each app data type to the device's numeric code; for example
                // CPU温度 is sent as 2 and LAN上传速度 as 35.
                dataType = (DataType)ele.DataType;
                switch (dataType)
                {
                    case DataType.RAM容量:
                        tem.DataType = 12;
                        break;
                    case DataType.HDD已用:
                        tem.DataType = 32;
                        break;
                    case DataType.HDD可用:
                        tem.DataType = 33;
                        break;
                    case DataType.RAM已用:
                        tem.DataType = 28;
                        break;
                    case DataType.CPU使用率:
                        tem.DataType = 5;
                        break;
                    case DataType.CPU电压:
                        tem.DataType = 3;
                        break;
                    case DataType.时间:
                        tem.DataType = 19;
                        break;
                    case DataType.RAM使用率:
                        tem.DataType = 6;
                        break;
                    case DataType.HDD使用率:
                        tem.DataType = 34;
                        break;
                    case DataType.GPU使用率:
                        tem.DataType = 14;
                        break;
                    case DataType.GPU频率:
                        tem.DataType = 15;
                        break;
                    case DataType.GPU温度:
                        tem.DataType = 13;
                        break;
                    case DataType.HDD容量:
                        tem.DataType = 31;
                        break;
                    case DataType.CPU温度:
                        tem.DataType = 2;
                        break;
                    case DataType.CPU风扇转速:
                        tem.DataType = 17;
                        break;
                    case DataType.HDD温度:
                        tem.DataType = 30;
                        break;
                    case DataType.CPU频率:
                        tem.DataType = 7;
                        break;
                    case DataType.RAM可用:
                        tem.DataType = 37;
                        break;
                    case DataType.日期:
                        tem.DataType = 20;
                        break;
                    case DataType.星期:
                        tem.DataType = 21;
                        break;
                    case DataType.LAN下载速度:
                        tem.DataType = 36;
                        break;
                    case DataType.LAN上传速度:
                        tem.DataType = 35;
                        break;
                    case DataType.CPU功耗:
                        tem.DataType = 4;
                        break;
                    default:
                        break;
                }
                ls.Add(tem);
            }
            // The first argument 2 and the background name are passed through unchanged. The
            // frames are sent off the UI thread and waited for, so the overlay closes after them.
            Task.Run(() => ADBFileHelper.Set_CustomThemeData(2, ls, bgName)).Wait();

        }

        /// <summary>
        /// Drops text (1) and image (3) elements. OrderBy is a stable sort, so elements with equal
        /// ZIndex keep their file order; ZIndex values 3, 1, 1 come out as the two 1s in file
        /// order, then 3.
        /// </summary>
        private static List<ThemeElement> GetVisibleElements(IEnumerable<ThemeElement> elements)
        {
            return elements
                .Where(element => element.ElementType != 1 && element.ElementType != 3)
                .OrderBy(element => element.ZIndex)
                .ToList();
        }

        /// <summary>
        /// Compares device versions with packaged APK and OTA files and installs whichever is
        /// newer, APK first. Any version string that is not numeric still makes new Version throw.
        /// Returns the result messages, each found by its key through text.
        /// </summary>
        public static string UpdateAPKAndOTA(Func<string, string> text)
        {
            // Collects the result messages. OTA messages are appended with a leading "\r\n" even
            // when s is empty, so an OTA-only result starts with a line break.
            string s = string.Empty;
            string _fanVersion = GetFanVersion();
            StaticConfig.FanVersion = _fanVersion;
            // The update subfolder is tried first, then the program folder, and the version
            // compared is that of the file found: update\Fan.apk has the fanVersion of the
            // update\Version.xml downloaded with it, the shipped Fan.apk has RMON.
            string apkPath = StaticConfig.APP_Path.Replace("\\", "/") + "update/Fan.apk";
            string _apkVersion;
            if (File.Exists(apkPath))
            {
                _apkVersion = GetDownloadedApkVersion();
            }
            else
            {
                apkPath = StaticConfig.APP_Path.Replace("\\", "/") + "Fan.apk";
                _apkVersion = GetApkFileVersion();
            }

            // An empty version becomes "0.0", and a version with no dot gets ".0" appended, so
            // "12" becomes "12.0". new Version needs at least two parts.
            if (string.IsNullOrEmpty(_fanVersion))
            {
                _fanVersion = "0.0";
            }
            if (!_fanVersion.Contains("."))
            {
                _fanVersion = _fanVersion + ".0";
            }
            if (string.IsNullOrEmpty(_apkVersion))
            {
                _apkVersion = "0.0";
            }
            if (!_apkVersion.Contains("."))
            {
                _apkVersion = _apkVersion + ".0";
            }

            // For example, device "3" becomes 3.0 and file "3.1" stays 3.1. Since 3.1 > 3.0, the
            // APK is installed. Equal versions install nothing.
            var _v = new Version(_fanVersion);
            if (new Version(_apkVersion) > _v)
            {
                LogHelper.Info("检测到新的APK版本,开始更新");
                // If neither folder holds the file, this step is skipped without a message.
                if (File.Exists(apkPath))
                {
                    LogHelper.Info("找到APK文件:" + apkPath + ",开始安装");
                    if (InstallApk(apkPath))
                    {
                        LogHelper.Info("APK安装完成");
                        Thread.Sleep(500);
                        RestartFan();
                        // After the restart the stored version is taken from the packaged file
                        // rather than read back from the device.
                        StaticConfig.FanVersion = _apkVersion;
                        LogHelper.Info("APK版本已更新为:" + _apkVersion + "");
                        s = text("APK_Update_Success");
                    }
                    else
                    {
                        s = text("APK_Update_Fail");
                    }
                }
            }

            string _otaVersion = GetOtaVersion();
            StaticConfig.OtaVersion = _otaVersion;
            // Dots are stripped from both before padding, so the file version "1.2.3" and the
            // device version "123" or "1.2.3" compare as the same "123.0".
            _otaVersion = _otaVersion.Replace(".", "");
            string version = GetOtaFileVersion().Replace(".", "");

            if (string.IsNullOrEmpty(_otaVersion))
            {
                _otaVersion = "0.0";
            }
            if (!_otaVersion.Contains("."))
            {
                _otaVersion = _otaVersion + ".0";
            }
            if (string.IsNullOrEmpty(version))
            {
                version = "0.0";
            }
            if (!version.Contains("."))
            {
                version = version + ".0";
            }

            // For example, file "1.0.5" becomes "105.0" and device "1.0.4" becomes "104.0". Since
            // 105 > 104, the OTA is sent.
            var _a = new Version(_otaVersion);
            if (new Version(version) > _a)
            {
                string otaPath = StaticConfig.APP_Path.Replace("\\", "/") + "update/update.zip";
                if (!File.Exists(otaPath))
                {
                    otaPath = StaticConfig.APP_Path.Replace("\\", "/") + "update.zip";
                }
                // If the OTA is newer but neither folder has update.zip, nothing is added to s.
                if (File.Exists(otaPath))
                {
                    LogHelper.Info("OTA文件:" + otaPath + " 开始发送");
                    if (SendOtaFile(otaPath))
                    {
                        LogHelper.Info("OTA文件:" + otaPath + " 发送完成");
                        byte[] result = ReadOtaResult();
                        LogHelper.Info("OTA文件:" + otaPath + " 读取结果");
                        // ReadOtaResult returns an empty array when there is no reply. That
                        // decodes to "", which is not "OK" and gives the fail message.
                        string ret = Encoding.UTF8.GetString(result).TrimEnd('\0');
                        LogHelper.Info("OTA文件:" + otaPath + " 结果:" + ret);
                        if (ret.Equals("OK"))
                        {
                            // The success message and version update happen only when the APK step
                            // added no message. After an APK attempt, OtaVersion keeps the value
                            // read from the device above.
                            if (s == string.Empty)
                            {
                                // The stored value is the dotless, padded form, for example
                                // "123.0", not the device's own format.
                                StaticConfig.OtaVersion = version;
                                s = s + "\r\n" + text("OTA_Update_Success");
                            }
                        }
                        else
                        {
                            s = s + "\r\n" + text("OTA_Update_Fail");
                        }
                    }
                    else
                    {
                        s = s + "\r\n" + text("OTA_Send_Fail");
                    }
                }
            }
            return s;
        }

        /// <summary>
        /// 随程序发布的 APK 版本（SysInfo 的 RMON）
        /// </summary>
        public static string GetApkFileVersion()
        {
            return XmlHelper.ReadFanVersion();
        }
        /// <summary>
        /// 更新检查下载的 APK 版本（update\Version.xml 的 fanVersion）
        /// </summary>
        public static string GetDownloadedApkVersion()
        {
            string file = StaticConfig.APP_Path.Replace("\\", "/") + "update/Version.xml";
            // The root must be package. A missing fanVersion child casts to null, which
            // UpdateAPKAndOTA treats as 0.0.
            return File.Exists(file) ? (string)XDocument.Load(file).Element("package").Element("fanVersion") : "";
        }
        public static bool InstallApk(string apkPath)
        {
            return ADBHelper.PushUpdate(apkPath);
        }
        public static void RestartFan()
        {
            ADBHelper.ReBootDevice();
        }
        /// <summary>
        /// 随程序发布的 OTA 版本（SysInfo 的 OTA）
        /// </summary>
        public static string GetOtaFileVersion()
        {
            return XmlHelper.ReadOTAVersion();
        }
        public static bool SendOtaFile(string otaPath)
        {
            return ADBHelper.PushOTA(otaPath);
        }
        /// <summary>
        /// 通知屏幕升级 OTA（0x32）并读回结果；未连接时为空
        /// </summary>
        public static byte[] ReadOtaResult()
        {
            // A null reply is turned into an empty array so the caller can decode it without a
            // null check.
            return ADBFileHelper.Set_OTA() ?? new byte[0];
        }
    }
}
