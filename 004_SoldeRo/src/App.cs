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
            // overlay is always cleared by the finally block, including on an invalid theme.
            try
            {
                DisplayLoadingImg("切换自定义模式中", "请耐心等待......", true);

                ADBFileHelper.PushCustomTheme(item.FilePath);

                DisplayLoadingImg("", "", false);

            }
            catch (Exception ex)
            {
                LogHelper.Error("推送自定义主题时发生异常：" + ex.Message, ex);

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
        /// Removes the files listed in config\DeleteFile.xml from the tempPic folder beside the
        /// executable.
        /// </summary>
        private void DeleteObsoleteFiles()
        {
            string strFilePath = "";
            var isSuccess = true;
            try
            {
                var strFileAssembly = AppDomain.CurrentDomain.BaseDirectory;
                var deletePath = Path.Combine(strFileAssembly, "config", "DeleteFile.xml");
                var deleteList = XmlHelper.GetDeleteFileList(deletePath);
                var deleteListPath = Path.Combine(strFileAssembly, "tempPic");
                foreach (string v in deleteList)
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(v))
                        {
                            // Each entry is a file name in tempPic, as the display page records it.
                            strFilePath = Path.Combine(deleteListPath, v);
                            DeleteFileAndFolder(strFilePath);
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error($"删除目录文件失败，目录:{strFilePath}", ex);
                        // One failed entry does not stop the others. It only keeps the list file.
                        isSuccess = false;
                    }
                }
                if (isSuccess)
                {
                    // The list is emptied only when every entry succeeded, so any failed entries
                    // are retried on the next run; the file stays for the page to write into.
                    XmlHelper.ClearNodes(deletePath, "List");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error($"删除目录文件失败，目录:{strFilePath}", ex);
            }
        }

        /// <summary>
        /// 删除文件或整个文件夹
        /// </summary>
        private static void DeleteFileAndFolder(string path)
        {
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            else if (File.Exists(path))
            {
                File.Delete(path);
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
                    // A value that does not exist is nothing to remove.
                    rk.DeleteValue(appName, false);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("设置开启自启动发生异常", ex);
            }
            finally
            {
                rk?.Close();
            }
        }
    }
}
