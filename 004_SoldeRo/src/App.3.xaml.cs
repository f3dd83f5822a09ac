using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows;
using SoldeRo.Base;
using SoldeRo.Model;
using SoldeRo.ViewModel;

namespace SoldeRo
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Compares device versions with packaged APK and OTA files and installs whichever is
        /// newer, APK first. Any version string that is not numeric still makes new Version throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateAPKAndOTA()
        {
            string s = string.Empty;
            string _fanVersion = ADBFileHelper.GetFanVersion();
            FanVersion = _fanVersion;
            string _apkVersion = GetApkFileVersion();

            // A missing device version counts as "0.0", so any packaged APK with a version is
            // treated as newer.
            if (string.IsNullOrEmpty(_fanVersion))
            {
                _fanVersion = "0.0";
            }
            // Version's constructor needs at least a major and minor part, so a bare "3" is padded
            // to "3.0"; without the padding new Version would throw.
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

            var _v = new Version(_fanVersion);
            if (new Version(_apkVersion) > _v)
            {
                LogHelper.Info("检测到新的APK版本,开始更新");
                // The Update subfolder is tried first, then the program folder; if neither holds
                // the file, this step is skipped without a message.
                string apkPath = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/") + "Update/WellaDex.apk";
                if (!File.Exists(apkPath))
                {
                    apkPath = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/") + "WellaDex.apk";
                }
                if (File.Exists(apkPath))
                {
                    LogHelper.Info("找到APK文件:" + apkPath + ",开始安装");
                    if (InstallApk(apkPath))
                    {
                        LogHelper.Info("APK安装完成");
                        Thread.Sleep(500);
                        RestartFan();
                        // FanVersion is set to the file version only after install and restart, so
                        // a failed install leaves the device value read at the start.
                        FanVersion = _apkVersion;
                        LogHelper.Info("APK版本已更新为:" + _apkVersion + "");
                        s = (string)Application.Current.MainWindow.FindResource("APK_Update_Success");
                    }
                    else
                    {
                        s = (string)Application.Current.MainWindow.FindResource("APK_Update_Fail");
                    }
                }
            }

            string _otaVersion = ADBFileHelper.GetOtaVersion();
            OtaVersion = _otaVersion;
            // Dots are stripped before padding, so a file version "1.2.3" becomes "123.0" while
            // the device value keeps its dots; the OTA comparison is between these two forms.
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

            var _a = new Version(_otaVersion);
            if (new Version(version) > _a)
            {
                string otaPath = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/") + "Update/update.zip";
                if (!File.Exists(otaPath))
                {
                    otaPath = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/") + "update.zip";
                }
                if (File.Exists(otaPath))
                {
                    LogHelper.Info("OTA文件:" + otaPath + " 开始发送");
                    if (SendOtaFile(otaPath))
                    {
                        LogHelper.Info("OTA文件:" + otaPath + " 发送完成");
                        byte[] result = ReadOtaResult();
                        LogHelper.Info("OTA文件:" + otaPath + " 读取结果");
                        // The device reply may carry trailing NUL padding, which is trimmed before
                        // the exact, case-sensitive match against "OK".
                        string ret = Encoding.UTF8.GetString(result).TrimEnd('\0');
                        LogHelper.Info("OTA文件:" + otaPath + " 结果:" + ret);
                        if (ret.Equals("OK"))
                        {
                            // OTA success is only reported, and OtaVersion only advanced, when the
                            // APK step produced no message; an APK outcome in s suppresses both.
                            if (s == string.Empty)
                            {
                                OtaVersion = version;
                                s = s + "\r\n" + (string)Application.Current.MainWindow.FindResource("OTA_Update_Success");
                            }
                        }
                        else
                        {
                            s = s + "\r\n" + (string)Application.Current.MainWindow.FindResource("OTA_Update_Fail");
                        }
                    }
                    else
                    {
                        s = s + "\r\n" + (string)Application.Current.MainWindow.FindResource("OTA_Send_Fail");
                    }
                }
            }
        }


        /// <summary>
        /// 随程序发布的 APK 版本（SysInfo 的 RMON）
        /// </summary>
        private static string GetApkFileVersion()
        {
            return XmlHelper.ReadFanVersion();
        }

        private static bool InstallApk(string apkPath)
        {
            return ADBHelper.PushUpdate(apkPath);
        }

        private static void RestartFan()
        {
            ADBHelper.ReBootDevice();
        }


        /// <summary>
        /// 随程序发布的 OTA 版本（SysInfo 的 OTA）
        /// </summary>
        private static string GetOtaFileVersion()
        {
            return XmlHelper.ReadOTAVersion();
        }

        private static bool SendOtaFile(string otaPath)
        {
            return ADBHelper.PushOTA(otaPath);
        }

        /// <summary>
        /// 通知屏幕升级 OTA（0x32）并读回结果；未连接时为空
        /// </summary>
        private static byte[] ReadOtaResult()
        {
            return ADBFileHelper.Set_OTA() ?? new byte[0];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckSheBei()
        {
            bool IsJiaZAi = false;

            // While StopSend21 is set the device is reported as absent without touching any state.
            if (StopSend21)
            {
                return false;
            }

            try
            {
                if (runFlag && isSleep)
                {
                    runFlag = false;
                }

                if (IsConnection)
                {
                    LogHelper.Info("安卓主机已经加载成功........");
                    IsConnection = true;
                    IsJiaZAi = true;
                }
                else
                {
                    // Set on each failed check and cleared on the next check once isSleep is also
                    // set.
                    runFlag = true;
                    LogHelper.Info("安卓主机加载中。。。。。");
                    IsConnection = false;
                    IsJiaZAi = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("安卓主机加载中数据异常:" + ex.ToString());
                LogHelper.Info("安卓主机加载中。。。。。");
                IsConnection = false;
                IsJiaZAi = false;
            }
            return IsJiaZAi;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void timer_AppPlay_Tick(object sender, EventArgs e)
        {
            try
            {
                // _index is the theme count minus one, so the last list entry (the custom tile) is
                // never chosen and rotation only runs with four or more themes.
                int _index = mainModelData.defaultTheme_List.Count - 1;

                if (_index > 1)
                {
                    int index = mainModelData.ThemeIndex;
                    if (mainModelData.PlayType == PlayTypeWay.随机播放)
                    {
                        int random = this.random.Next(_index);
                        // Next(n) already returns 0..n-1; the range check falls back to the first
                        // theme.
                        if (random < 0 || random >= _index)
                        {
                            random = 0;
                        }
                        index = random;
                    }
                    else
                    {
                        // Order mode wraps to 0 on reaching _index, e.g. with 5 themes it cycles
                        // 0,1,2,3,0.
                        index = index + 1;
                        if (index >= _index)
                        {
                            index = 0;
                        }
                    }

                    mainModelData.ThemeIndex = index;

                    if (CurrentPage == "PageXS")
                    {
                        CheckImageVideoType(PageXSViewModel.XSIV, true);
                    }
                    else
                    {
                        CheckImageVideoType(PageYJViewModel.YJIV, true);
                    }

                    int selected = mainModelData.ThemeIndex;
                    // The selection is read again and bounds-checked after the page refresh, and
                    // only pushed while connected.
                    if (IsConnection && selected >= 0 && mainModelData.defaultTheme_List.Count > selected)
                    {
                        PushTheme(mainModelData.defaultTheme_List[selected], false);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("主题轮播切换异常:" + ex.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void OnRecieveTimer(object obj, object e)
        {
            // Starts the play timer only if it is stopped, so repeated receipts do not restart its
            // interval.
            if (!Timer_Play.IsEnabled)
            {
                Timer_Play.Start();
            }
        }
    }
}
