using AutoUpdaterDotNET;
using Microsoft.Win32;
using Panuon.UI.Silver;
using SoldeRo.Base;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Serialization;
using SoldeRo.Model;
using SoldeRo.View;
using FileMode = System.IO.FileMode;

namespace SoldeRo
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 自定义主题创建写入
        /// <param name="item">主题</param>
        /// </summary>
        public static void PushCustomeTheme(ThemeComboxItem item)
        {
            // Converts a saved layout into the device's element list and pushes it. The busy
            // overlay is always cleared by the finally block, including on the early return for an
            // invalid theme.
            ThemeElement tem;
            DataType dataType;
            try
            {
                DisplayLoadingImg("切换自定义模式中", "请耐心等待......", true);

                XmlSerializer load = new XmlSerializer(typeof(ThemeModel));
                ThemeModel themodel = null;
                // FileMode.Open throws if the file is missing. The catch below logs it, and the
                // overlay is still cleared.
                using (var stream = new FileStream(item.FilePath, FileMode.Open))
                {
                    themodel = (ThemeModel)load.Deserialize(stream);
                }
                if (themodel == null)
                {
                    Common.SendLog("无效主题");
                    return;
                }
                Fenritor160xInfo tkxinfo = XmlHelper.GetFenritor160xConfig(item.FilePath);
                string bgName = tkxinfo.BgName;
                tkxinfo.BgName = bgName;
                List<ThemeElement> ls = new List<ThemeElement>();
                // Elements with SubType 0 are dropped. The rest are pushed in ascending Location.Z
                // order, so later entries are drawn over earlier ones.
                foreach (var ele in themodel.ThemeElements.Where(r => r.SubType != 0).OrderBy(r => r.Location.Z))
                {
                    tem = new ThemeElement();
                    // SubType 2 becomes 1, and every other non-zero SubType becomes 2.
                    tem.SubType = (ele.SubType == 2 ? 1 : 2);
                    // Editor coordinates are scaled by 1.6 into device pixels, for example X = 100
                    // becomes 160 and Width = 50 becomes 80. Z is copied unscaled.
                    tem.X = ele.X * 1.6;
                    tem.Y = ele.Y * 1.6;
                    tem.Width = ele.Width * 1.6;
                    tem.Height = ele.Height * 1.6;
                    tem.Z = ele.Z;
                    // Data types not listed in the switch keep device type 0.
                    tem.Type = 0;
                    dataType = (DataType)ele.Type;
                    switch (dataType)
                    {
                        case DataType.RAM容量:
                            tem.Type = 12;
                            break;
                        case DataType.HDD已用:
                            tem.Type = 32;
                            break;
                        case DataType.HDD可用:
                            tem.Type = 33;
                            break;
                        case DataType.RAM已用:
                            tem.Type = 28;
                            break;
                        case DataType.CPU使用率:
                            tem.Type = 5;
                            break;
                        case DataType.CPU电压:
                            tem.Type = 3;
                            break;
                        case DataType.时间:
                            tem.Type = 19;
                            break;
                        case DataType.RAM使用率:
                            tem.Type = 6;
                            break;
                        case DataType.HDD使用率:
                            tem.Type = 34;
                            break;
                        case DataType.GPU使用率:
                            tem.Type = 14;
                            break;
                        case DataType.GPU频率:
                            tem.Type = 15;
                            break;
                        case DataType.GPU温度:
                            tem.Type = 13;
                            break;
                        case DataType.HDD容量:
                            tem.Type = 31;
                            break;
                        case DataType.CPU温度:
                            tem.Type = 2;
                            break;
                        case DataType.CPU风扇转速:
                            tem.Type = 17;
                            break;
                        case DataType.HDD温度:
                            tem.Type = 30;
                            break;
                        case DataType.CPU频率:
                            tem.Type = 7;
                            break;
                        case DataType.RAM可用:
                            tem.Type = 37;
                            break;
                        case DataType.日期:
                            tem.Type = 20;
                            break;
                        case DataType.星期:
                            tem.Type = 21;
                            break;
                        case DataType.LAN下载速度:
                            tem.Type = 36;
                            break;
                        case DataType.LAN上传速度:
                            tem.Type = 35;
                            break;
                        case DataType.CPU功耗:
                            tem.Type = 4;
                            break;
                        default:
                            break;
                    }
                    ls.Add(tem);
                }
                // The first argument 2 and the background name are passed through unchanged.
                ADBFileHelper.Set_CustomThemeData(2, ls, bgName);

                // The overlay is hidden here so the preview starts with the window enabled. The
                // second hide in finally then finds no handler and only re-enables the view.
                DisplayLoadingImg("", "", false);

                modeview.btn_PreviewTheme_Click(JieMianPeiZhi.AutoPendingWindow.Text, null);

            }
            catch (Exception ex)
            {
                Common.SendLog("推送自定义主题时发生异常：" + ex.Message, ex);

                return;
            }
            finally
            {
                DisplayLoadingImg("", "", false);
            }

        }

        /// <summary>
        /// 是否显示遮罩
        /// </summary>
        /// <param name="sTitle">标题</param>
        /// <param name="sContent">内容</param>
        /// <param name="display">是否显示</param>
        public static void DisplayLoadingImg(string sTitle, string sContent, bool display)
        {
            // Only one waiting bar exists at a time. Repeated show calls while one is open keep
            // the first title and content.
            if (display)
            {
                Window owner = Application.Current.MainWindow;
                // _handler is not null while a waiting bar is open.
                if (_handler == null)
                {
                    _handler = (IPendingHandler)owner.ShowWaitingBar(sContent, sTitle);
                }

                // When modeview is not set yet, the waiting bar is still shown or closed, and only
                // the enable toggle is skipped.
                if (modeview == null)
                    return;

                modeview.IsEnabled = false;
            }
            else
            {
                if (_handler != null)
                {
                    _handler.Close();
                    // Clearing the handler lets the next show call open a new bar.
                    _handler = null;
                }

                if (modeview == null)
                    return;

                modeview.IsEnabled = true;
            }
        }

        /// <summary>
        /// 开启检查更新
        /// </summary>
        public async void CheckUpdateClick()
        {
            // Versions are only refreshed while connected. Otherwise the values from the last read
            // are used.
            if (IsConnection)
            {
                // GetVersion loops with Thread.Sleep until it returns, so it runs off the UI
                // thread.
                await Task.Run(() => { GetVersion(); });
                await Task.Delay(1000);
            }
            GetUSBFanFireware();
            if (FanVersion != null)
            {
                // The two versions are compared as strings, so the result depends on FormatVersion
                // giving text that sorts in version order. The firmware upgrade runs only when
                // OtaVersion sorts after FanVersion.
                if (string.Compare(FormatVersion(OtaVersion), FormatVersion(FanVersion)) > 0)
                {
                    ADBFileHelper.UpGradeFanFireware(Path.Combine(PathHelper.OtaPath, OtaVersion), Path.Combine(PathHelper.FanPath, OtaVersion));
                }
            }
            // The application update runs independently of the firmware check.
            if (Global.AutoSoftMode)
            {
                Common.AppUpdateHelper();
            }
        }
        /// <summary>
        /// 获取13位时间戳
        /// </summary>
        /// <returns></returns>
        public static long GetDateTimeForMilliseconds()
        {
            // DateTime.Now is converted using the local offset, so the result is UTC epoch
            // milliseconds, a 13-digit value for current dates.
            DateTimeOffset dto = new DateTimeOffset(DateTime.Now);
            return dto.ToUnixTimeMilliseconds();
        }
        /// <summary>
        /// 检查最新版本
        /// </summary>
        public static void GetVersion()
        {
            // Queries the device for FanVersion and OtaVersion, retrying until a version parses as
            // a number. While disconnected it keeps looping every 2 seconds and never returns.
            string appversion = string.Empty;
            string devversion = string.Empty;
            double appnum = 0;
            double devnum = 0;

            while (true)
            {
                if (IsConnection)
                {
                    // The millisecond timestamp makes each request URL distinct.
                    appversion = ADBFileHelper.GetUSBDeviceHWID(string.Format("/api/file/ver_app.cgi?t={0}", GetDateTimeForMilliseconds()));
                    FanVersion = appversion;
                    devversion = ADBFileHelper.GetUSBDeviceHWID(string.Format("/api/file/ver.cgi?t={0}", GetDateTimeForMilliseconds()));
                    OtaVersion = devversion;

                    System.Threading.Thread.Sleep(1000);
                }

                // A numeric OtaVersion ends the loop, whatever the app version is.
                if (double.TryParse(devversion, out devnum))
                {
                    return;
                }

                if (double.TryParse(appversion, out appnum))
                {
                    if (devnum > 0)
                    {
                        return;
                    }
                    if (appnum > 0)
                    {
                        return;
                    }
                }

                // Each retry while connected waits about 3 seconds in total, 1 second above plus 2
                // seconds here.
                System.Threading.Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// 恢复电脑数据
        /// </summary>
        public static void RestorePCData()
        {
            try
            {
                // Wait blocks the caller until LoadFanInfo finishes. Its exception arrives wrapped
                // in an AggregateException, which is caught below.
                Task.Factory.StartNew(() =>
                {
                    modeview.LoadFanInfo();
                }).Wait();
            }
            catch (Exception ex)
            {
                Common.SendLog($"善后工作发生异常{ex.Message}", ex);
            }
        }
        /// <summary>
        /// 拷贝文件夹
        /// </summary>
        /// <param name="sourceDirPath"></param>
        /// <param name="saveDirPath"></param>
        public static void CopyDirectory(string sourceDirPath, string saveDirPath)
        {
            // Recursively merges the source tree into the destination. Files that already exist at
            // the destination are never overwritten, even though File.Copy is given overwrite
            // true.
            try
            {
                if (!Directory.Exists(sourceDirPath))
                {
                    Common.SendLog("拷贝文件夹时源目录不存在");
                    // A missing source only logs and copies nothing.
                    return;
                }
                if (!Directory.Exists(saveDirPath))
                {
                    Directory.CreateDirectory(saveDirPath);
                }
                string[] files = Directory.GetFiles(sourceDirPath);
                for (int i = 0; i < files.Length; i++)
                {
                    string fileName = files[i];
                    // Files are placed directly in saveDirPath, so the source folder name itself
                    // is not recreated.
                    string str = $"{saveDirPath}\\{Path.GetFileName(fileName)}";
                    if (!File.Exists(str))
                    {
                        File.Copy(fileName, str, true);
                    }
                }
                string[] directories = Directory.GetDirectories(sourceDirPath);
                if (directories.Length != 0)
                {
                    foreach (var path in directories)
                    {
                        var fileName = $"{saveDirPath}\\{Path.GetFileName(path)}";
                        CopyDirectory(path, fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                // The first failure aborts the rest of this level, and files copied before it stay
                // in place.
                Common.SendLog($"拷贝文件夹时发生异常{ex.Message}", ex);
                return;
            }
        }
        /// <summary>
        /// 获取删除目录文件的期限
        /// </summary>
        private int GetDate()
        {
            // testMode is fixed at 0, so the result is always 30 × 1.5 = 45.
            var second = 150;
            double timenum = 1.5;
            int testMode = 0;
            switch (testMode)
            {
                case 0:
                    second = Convert.ToInt32(30 * timenum);
                    break;
                case 1:
                    second = Convert.ToInt32(50 * timenum);
                    break;
                case 2:
                    second = Convert.ToInt32(80 * timenum);
                    break;
                case 3:
                    second = Convert.ToInt32(100 * timenum);
                    break;
                default:
                    second = 150;
                    break;
            }
            return second;
        }
        /// <summary>
        /// Removes the entries listed in DeleteList.xml, relative to the DeleteList folder beside
        /// the executable.
        /// </summary>
        private void DeleteObsoleteFiles()
        {
            string strFilePath = "";
            var isSuccess = true;
            try
            {
                var strFileAssembly = AppDomain.CurrentDomain.BaseDirectory;
                var deletePath = Path.Combine(strFileAssembly, "DeleteList.xml");
                var deleteList = XmlHelper.GetDeleteFileList(deletePath);
                var deleteListPath = Path.Combine(strFileAssembly, "DeleteList");
                foreach (string v in deleteList)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(v))
                        {
                            // No separator is inserted, so each entry must begin with a path
                            // separator, for example "\old.dll" gives "...\DeleteList\old.dll".
                            strFilePath = deleteListPath + v;
                            DeleteFileAndFolder(strFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        Common.SendLog($"删除目录文件失败，目录:{strFilePath}", ex);
                        // One failed entry does not stop the others. It only keeps the list file.
                        isSuccess = false;
                    }
                }
                if (isSuccess)
                {
                    // The list file is deleted only when every entry succeeded, so any failed
                    // entries are retried on the next run.
                    File.Delete(deletePath);
                }
            }
            catch (Exception ex)
            {
                Common.SendLog($"删除目录文件失败，目录:{strFilePath}", ex);
            }
        }

        /// <summary>
        /// 开机自启动
        /// </summary>
        /// <param name="isAutoRun"></param>
        public static void SetAutoRun(bool isAutoRun)
        {
            string appPath = "";
            RegistryKey rk = null;
            string operateStr = "";
            try
            {
                //找到启动注册表位置，添加应用
                string appName = _autostart;
                // The Run value is the executable path followed by a space and _autostart as a
                // command-line argument. _autostart is also used as the value name.
                appPath = string.Concat(Process.GetCurrentProcess().MainModule.FileName, " ", _autostart);
                // Writing under HKLM needs administrator rights. Without them, the exception is
                // logged and nothing changes.
                rk = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                operateStr = appPath;
                if (isAutoRun)
                {
                    rk.SetValue(appName, operateStr);
                }
                else
                {
                    // DeleteValue throws when the value does not exist, so disabling autorun that
                    // was never enabled ends in the logged exception.
                    rk.DeleteValue(appName);
                }
                rk.Close();
            }
            catch (Exception ex)
            {
                Common.SendLog("设置开启自启动发生异常", ex);
            }
        }
    }
}
