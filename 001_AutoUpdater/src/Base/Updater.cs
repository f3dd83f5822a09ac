/*
 * Keeps local copies of update files under the update folder in step with a storage bucket reached
 * through the COSXML client, and hands the upgrade off to a separate updater process. A file is
 * downloaded again when its MD5 is not found in the listed eTag. CheckUpdate fetches Version.xml
 * and compares it with the device and OTA versions passed in. It sets the ApkHasNewVersion and
 * OtaHasNewVersion flags, which CheckUpdateStatus later reads to decide which extra files to fetch
 * before parsing Version.xml and calling StartUpdate. StartUpdate waits for the installer on a
 * worker task, then LaunchUpdater stages files in a temp folder and starts a copy of
 * AutoUpdater.exe with Base64 arguments; ApplyUpdatePackage and CopyDirectory unpack a staged
 * package over the application folder.
 */
using COSXML;
using COSXML.Auth;
using COSXML.CosException;
using COSXML.Model.Object;
using COSXML.Model.Tag;
using COSXML.Transfer;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;

namespace AutoUpdater.Base
{
    /// <summary>
    /// Most members are static and share the client, the storage helper, the flags and the
    /// language. Instance members are reached through the lazily created Instance.
    /// </summary>
    public class Updater
    {
        public static LanguageType CurLanguage;
        /// <summary>
        /// Shared by every method. Before each download its DownloadResult or
        /// DownloadXiaWeiJiResult string is set to empty, and then it is polled until it becomes
        /// non-empty, so each field tracks one download at a time.
        /// </summary>
        public static StorageHelper Storage = new StorageHelper();
        /// <summary>
        /// Set by the constructor, and again by any static entry point that finds it null, so the
        /// static methods also work before Instance has been read.
        /// </summary>
        public static CosXml cosXml;

        /// <summary>
        /// Cached file name of the entry assembly, without its folder and with ".exe" removed; for
        /// C:\App\Foo.exe this gives Foo. UpdaterArguments passes it as the first value.
        /// </summary>
        public string CallExeName { get { if (string.IsNullOrEmpty(_CallExeName)) _CallExeName = System.Reflection.Assembly.GetEntryAssembly().Location.Substring(System.Reflection.Assembly.GetEntryAssembly().Location.LastIndexOf(Path.DirectorySeparatorChar) + 1).Replace(".exe", ""); return _CallExeName; } }

        #region 发现新更新档
        /// <summary>
        /// 发现新更新档
        /// </summary>
        public static bool ApkHasNewVersion = false;
        // 发现新更新档
        public static bool OtaHasNewVersion = false;
        #endregion
        /// <summary>
        /// 启动升级之前，回写PC端数据
        /// </summary>
        public static System.Action BackPCData = null;

        /// <summary>
        /// 当前版本
        /// </summary>
        public virtual Version CurrentVersion { get { return new Version(FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetEntryAssembly().Location).ProductVersion); } }

        /// <summary>
        /// 当前应用程序路径
        /// </summary>
        public virtual string CurrentApplicationDirectory { get { return Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location); } }

        /// <summary>
        /// APP所在文件夹路径
        /// </summary>
        public static string APP_Path = System.Windows.Forms.Application.StartupPath;

        System.Timers.Timer downloadStateTime;
        private int cmax;
        public bool UpdateFinished = false;
        #region 单例
        /// <summary>
        /// Created on the first read of Instance; StartUpdate, LaunchUpdater and CurrentVersion are
        /// reached through it.
        /// </summary>
        private static Updater instance;
        // 单例
        public static Updater Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Updater();
                }
                return instance;
            }
        }
        /// <summary>
        /// Each construction initialises the shared client again and points the static BackPCData
        /// at this instance's BackPCDataFun, which LaunchUpdater later runs and waits for.
        /// </summary>
        public Updater()
        {
            cosXml = Storage.InitStorge();
            downloadStateTime = new System.Timers.Timer();
            this.cmax = 6 * 60;
            BackPCData = new System.Action(BackPCDataFun);
        }
        #endregion
        private string _CallExeName;
        /// <summary>
        /// 升级状态
        /// </summary>
        /// <param name="Language">当前语言</param>
        public static void CheckUpdateStatus(string Language)
        {
            try
            {
                // Only the exact lower-case "zh-cn" selects simplified Chinese; any other value,
                // including "zh-CN" or null, selects English, which UpdaterArguments sends as
                // "en".
                if (Language == "zh-cn")
                {
                    CurLanguage = LanguageType.简体中文;
                }
                else
                {
                    CurLanguage = LanguageType.英文;
                }
                string updateFileDir = APP_Path + "\\update\\";
                string localMd5 = null;
                if (cosXml == null)
                    cosXml = Storage.InitStorge();
                // When the listing is null, all downloads are skipped, but a Version.xml already
                // on disk is still parsed below.
                COSXML.Model.Tag.ListBucket result = Storage.SearchFileList(cosXml);
                if (result != null)
                {
                    foreach (var item in result.contentsList)
                    {
                        #region 版本文件
                        if (item.key == "20210621")
                        {
                            localMd5 = GetMD5HashFromFile(updateFileDir + "Version.xml");
                            // A missing or unreadable local file gives a null hash and forces a
                            // download. Contains is used instead of equality so that an eTag with
                            // quotes around the hex digest still matches the bare hex from
                            // GetMD5HashFromFile.
                            if (localMd5 == null || !item.eTag.Contains(localMd5))
                            {
                                // Clearing the field first lets WaitDownloadResult tell when this
                                // download reports back, rather than an earlier one; clearing it
                                // again afterwards leaves it empty for the next file.
                                Storage.DownloadResult = "";
                                Storage.DownLoadFile(cosXml, "20210621", updateFileDir, "Version.xml");
                                // Blocks for at most about 21 seconds and goes on whether or not
                                // the download succeeded.
                                WaitDownloadResult();
                                Storage.DownloadResult = "";
                            }
                        }
                        #endregion
                        #region apk版本
                        // Fetched only after CheckUpdate has flagged a newer fan version. The old
                        // copy is deleted first, so a failed download leaves no file, and
                        // LaunchUpdater, which copies Fan.apk whenever it exists, does not stage
                        // the stale one.
                        if (item.key == "20210621/update/Fan.apk" && ApkHasNewVersion)
                        {
                            localMd5 = GetMD5HashFromFile(updateFileDir + "Fan.apk");
                            if (localMd5 == null || !item.eTag.Contains(localMd5))
                            {
                                DeleteFile(updateFileDir + "Fan.apk");
                                Storage.DownloadResult = "";
                                Storage.DownLoadFile(cosXml, "20210621/update/Fan.apk", updateFileDir, "Fan.apk");
                                WaitDownloadResult();
                                Storage.DownloadResult = "";
                            }
                        }
                        #endregion
                        #region ota版本
                        // Same delete, download and wait steps as Fan.apk, gated by
                        // OtaHasNewVersion.
                        if (item.key == "20210617/update/OtaVersion.xml" && OtaHasNewVersion)
                        {
                            localMd5 = GetMD5HashFromFile(updateFileDir + "OtaVersion.xml");
                            if (localMd5 == null || !item.eTag.Contains(localMd5))
                            {
                                DeleteFile(updateFileDir + "OtaVersion.xml");
                                Storage.DownloadResult = "";
                                Storage.DownLoadFile(cosXml, "20210617/update/OtaVersion.xml", updateFileDir, "OtaVersion.xml");
                                WaitDownloadResult();
                                Storage.DownloadResult = "";
                            }
                        }
                        #endregion
                    }
                }
                string tempPath;
                try
                {
                    tempPath = APP_Path + "\\update\\Version.xml";

                    // The local copy is parsed even when the listing failed, so a Version.xml left
                    // from an earlier run can still lead to StartUpdate.
                    if (File.Exists(tempPath))
                    {
                        UpdateInfo updateInfo = new UpdateInfo();
                        XElement xnode = XDocument.Load(tempPath).Element("package");
                        // name and desc are read without null checks, so a missing element throws
                        // and the inner catch shows the message. A missing or empty versionName or
                        // RequiredMinVersion gives null instead.
                        updateInfo.AppName = xnode.Element("name").Value;

                        updateInfo.AppVersion = xnode.Element("versionName") == null || string.IsNullOrEmpty(xnode.Element("versionName").Value) == true ?
                                            null : new Version(xnode.Element("versionName").Value);


                        updateInfo.RequiredMinVersion = xnode.Element("RequiredMinVersion") == null || string.IsNullOrEmpty(xnode.Element("RequiredMinVersion").Value) == true ?
                                            null : new Version(xnode.Element("RequiredMinVersion").Value);

                        updateInfo.Desc = xnode.Element("desc").Value;
                        // A new Guid on each call gives StartUpdate a new temp folder name under
                        // updatetemp.
                        updateInfo.Id = System.Guid.NewGuid();
                        Instance.StartUpdate(updateInfo);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.StackTrace); }
        }

        /// <summary>
        /// 检查软件升级
        /// </summary>
        /// <param name="fanVersion">设备当前版本</param>
        /// <param name="otaVersion">OTA当前版本</param>
        /// <returns>有新版本时返回版本信息，否则返回空字符串</returns>
        public static string CheckUpdate(string fanVersion, string otaVersion)
        {
            if (string.IsNullOrWhiteSpace(fanVersion))
            {
                fanVersion = "99.0.0.0";
            }
            // Version needs at least two parts, so a bare number such as "3" becomes "3.0";
            // without this, new Version would throw.
            if (!fanVersion.Contains("."))
            {
                fanVersion = fanVersion + ".0";
            }
            if (string.IsNullOrWhiteSpace(otaVersion))
            {
                otaVersion = "99.0.0.0";
            }
            if (!otaVersion.Contains("."))
            {
                otaVersion = otaVersion + ".0";
            }
            string newVersionInfo = "";
            string updateFileDir = APP_Path + "\\update\\";
            if (cosXml == null)
                cosXml = Storage.InitStorge();
            COSXML.Model.Tag.ListBucket result = Storage.SearchFileList(cosXml);
            if (result == null)
            {
                return newVersionInfo;
            }
            string tempPath = APP_Path + "\\update\\Version.xml";
            // The old Version.xml is deleted first so the File.Exists check below only passes for
            // a file written by this download.
            DeleteFile(tempPath);
            foreach (var item in result.contentsList)
            {
                #region 版本文件
                if (item.key != "20210621")
                {
                    continue;
                }
                Storage.DownloadResult = "";
                Storage.DownLoadFile(cosXml, "20210621", updateFileDir, "Version.xml");
                int retry = 0;
                // Polls every 100 ms for up to 300 tries, about 30 seconds. When a result arrives
                // but the file is missing, the try is counted without sleeping.
                while (retry < 300)
                {
                    if (Storage.DownloadResult == "")
                    {
                        Thread.Sleep(100);
                        retry++;
                        continue;
                    }
                    Storage.DownloadResult = "";
                    if (!File.Exists(tempPath))
                    {
                        retry++;
                        continue;
                    }

                    XElement xnode = XDocument.Load(tempPath).Element("package");
                    UpdateInfo updateInfo = new UpdateInfo();
                    updateInfo.AppVersion = xnode.Element("versionName") == null || string.IsNullOrEmpty(xnode.Element("versionName").Value) == true ?
                                        null : new Version(xnode.Element("versionName").Value);
                    // appVersion holds the newer PC version, or empty when the running version is
                    // equal or higher. A null AppVersion makes the comparison false, so it stays
                    // empty.
                    string appVersion = Instance.CurrentVersion < updateInfo.AppVersion ? updateInfo.AppVersion.ToString() : "";

                    string fanValue = xnode.Element("fanVersion") == null || string.IsNullOrEmpty(xnode.Element("fanVersion").Value) == true ?
                                        "0.0.0.0" : xnode.Element("fanVersion").Value;
                    if (!fanValue.Contains("."))
                    {
                        fanValue = fanValue + ".0";
                    }
                    updateInfo.FanVersion = new Version(fanValue);
                    // Example: device "1.2" and listed "1.3" give "1.3", which sets
                    // ApkHasNewVersion. If the PC version is current, the result becomes
                    // "Fan:1.3".
                    string newVersion = new Version(fanVersion) >= updateInfo.FanVersion ? "" : updateInfo.FanVersion.ToString();
                    if (newVersion != "")
                    {
                        ApkHasNewVersion = true;
                        // The returned text names one update in this order of priority: the PC
                        // version number, then "Fan:" plus a version, then "Ota:" plus a version.
                        // Both flags are still set independently of which one is named.
                        if (appVersion == "")
                        {
                            appVersion = "Fan:" + newVersion;
                        }
                    }

                    string otaValue = xnode.Element("otaVersion") == null || string.IsNullOrEmpty(xnode.Element("otaVersion").Value) == true ?
                                        "0.0.0.0" : xnode.Element("otaVersion").Value;
                    if (!otaValue.Contains("."))
                    {
                        otaValue = otaValue + ".0";
                    }
                    updateInfo.OtaVersion = new Version(otaValue);
                    newVersion = new Version(otaVersion) >= updateInfo.OtaVersion ? "" : updateInfo.OtaVersion.ToString();
                    if (newVersion != "")
                    {
                        OtaHasNewVersion = true;
                        if (appVersion == "")
                        {
                            appVersion = "Ota:" + newVersion;
                        }
                    }
                    newVersionInfo = appVersion;
                    // Only the first successful parse is used; if all 300 tries pass without a
                    // file, the method returns an empty string.
                    break;
                }
                #endregion
            }
            return newVersionInfo;
        }

        /// <summary>
        /// 检查下载状态
        /// </summary>
        /// <returns>下载完成，返回True</returns>
        public static bool CheckDownLoad()
        {
            #region 安装包
            try
            {
                // A failure shows the stack trace and reports false instead of propagating;
                // StartUpdate runs this on a worker task.
                return DownLoadPackage();
            }
            catch (Exception ex) { MessageBox.Show(ex.StackTrace); return false; }
            #endregion
        }
        /// <summary>
        /// 下载安装包，等到下载完成才返回
        /// </summary>
        public static bool DownLoadPackage()
        {
            string updateFileDir = APP_Path + "\\update\\";
            string localMd5 = null;
            if (cosXml == null)
                cosXml = Storage.InitStorge();
            foreach (var item in Storage.SearchFileList(cosXml).contentsList)
            {
                if (item.key != "20910506")
                {
                    continue;
                }
                // Returns true at once when the local installer's MD5 already appears in the
                // listed eTag, so nothing is downloaded again.
                localMd5 = GetMD5HashFromFile(updateFileDir + "Sylara Install.exe");
                if (localMd5 != null && item.eTag.Contains(localMd5))
                {
                    return true;
                }
                // This download uses the second result field, so it does not disturb
                // DownloadResult, which tracks the other files.
                Storage.DownloadXiaWeiJiResult = "";
                Storage.DownLoadFileXiaWeiJi(cosXml, "20910506", updateFileDir, "Sylara Install.exe");
                CheckDownLoadStatus();
                // Returns true after waiting whether or not the download reported success, and
                // also when the key is absent from the listing.
                return true;
            }
            return true;
        }
        /// <summary>
        /// Polls once a second for up to 20000 tries, about 5.5 hours, without pumping window
        /// messages, so it has to run off the UI thread, as it does under StartUpdate's task.
        /// </summary>
        public static void CheckDownLoadStatus()
        {
            int cmax = 0;
            while (cmax < 20000 && Storage.DownloadXiaWeiJiResult == "")
            {
                Thread.Sleep(1000);
                cmax++;
            }
        }
        #region 开始升级
        /// <summary>
        /// 开始升级
        /// </summary>
        public void StartUpdate(UpdateInfo updateInfo)
        {
            try
            {
                // Stops when the running version is below RequiredMinVersion or already at or
                // above AppVersion. Example: current 1.2, min null, app 1.3 goes on; current 1.0
                // with min 1.1 returns, and so does current 1.3 with app 1.3. A null AppVersion
                // also returns.
                if ((updateInfo.RequiredMinVersion != null && Instance.CurrentVersion < updateInfo.RequiredMinVersion) || (Instance.CurrentVersion >= updateInfo.AppVersion))
                {
                    return;
                }
                string entryLocation = System.Reflection.Assembly.GetEntryAssembly().Location;
                string appDir = entryLocation.Substring(0, entryLocation.LastIndexOf(Path.DirectorySeparatorChar));
                string updateFileDir = Path.Combine(appDir, "updatetemp", updateInfo.Id.ToString());
                if (!Directory.Exists(updateFileDir))
                {
                    Directory.CreateDirectory(updateFileDir);
                }
                else
                {
                    DirectoryInfo dirInfo = new DirectoryInfo(updateFileDir);

                    if (dirInfo.Exists)
                    {
                        foreach (var d in dirInfo.GetDirectories())
                        {
                            d.Delete(true);
                        }
                        dirInfo.Delete(true);
                    }
                    Directory.CreateDirectory(updateFileDir);
                }
                if (cosXml == null)
                    cosXml = Storage.InitStorge();
                foreach (var item in Storage.SearchFileList(cosXml).contentsList)
                {
                    #region 安装包
                    if (item.key == "20910506")
                    {
                        Storage.DownloadResult = "";
                        // CheckDownLoad runs on a thread-pool task, and LaunchUpdater runs as its
                        // continuation even when it returns false. StartUpdate therefore returns
                        // before the download or the launch has finished.
                        Task.Run<bool>(CheckDownLoad).GetAwaiter().OnCompleted(() =>
                        {
                            this.LaunchUpdater(updateFileDir, appDir, updateInfo);
                        });
                    }
                    #endregion
                }
            }
            catch (Exception ex) { MessageBox.Show(ex.StackTrace); }
        }

        /// <summary>
        /// 启动升级程序
        /// </summary>
        /// <param name="updateFileDir">升级临时目录</param>
        /// <param name="appDir">应用程序目录</param>
        /// <param name="updateInfo">升级信息</param>
        public void LaunchUpdater(string updateFileDir, string appDir, UpdateInfo updateInfo)
        {
            try
            {
                string downloadDir = APP_Path + "\\update\\";
                if (!Directory.Exists(updateFileDir))
                {
                    Directory.CreateDirectory(updateFileDir);
                }
                if (BackPCData != null)
                {
                    // Blocks until the backup finishes; with the default BackPCDataFun, config,
                    // record and setting.json are copied under wwwnew before anything is staged. A
                    // copy failure surfaces here and is caught below.
                    Task.Run(() => BackPCData()).Wait();
                }
                int waitCount = 0;
                // Waits at most about 21 seconds for the installer to appear, pumping window
                // messages between checks; the check further down decides whether to go on.
                while (!File.Exists(downloadDir + "Sylara Install.exe"))
                {
                    Thread.Sleep(1000);
                    waitCount++;
                    System.Windows.Forms.Application.DoEvents();
                    if (waitCount > 20)
                    {
                        break;
                    }
                }
                // Version.xml, Fan.apk and OtaVersion.xml are copied into an xml subfolder only
                // when present, replacing older copies there.
                string xmlDir = updateFileDir + "\\xml";
                if (!Directory.Exists(xmlDir))
                {
                    Directory.CreateDirectory(xmlDir);
                }
                if (File.Exists(downloadDir + "Version.xml"))
                {
                    File.Copy(downloadDir + "Version.xml", xmlDir + "\\Version.xml", true);
                }
                Thread.Sleep(1000);
                if (File.Exists(downloadDir + "Fan.apk"))
                {
                    File.Copy(downloadDir + "Fan.apk", xmlDir + "\\Fan.apk", true);
                }
                Thread.Sleep(1000);
                if (File.Exists(downloadDir + "OtaVersion.xml"))
                {
                    File.Copy(downloadDir + "OtaVersion.xml", xmlDir + "\\OtaVersion.xml", true);
                }
                Thread.Sleep(1000);
                // Without the installer, nothing more is staged and no updater process starts.
                if (!File.Exists(downloadDir + "Sylara Install.exe"))
                {
                    return;
                }
                Directory.CreateDirectory(updateFileDir + "\\cache");
                // The installer is copied as cache\cache_tmp.zip, the path ApplyUpdatePackage
                // opens with FastZip, so its content has to be a zip archive. These copies do not
                // overwrite, so an existing target would throw.
                File.Copy(downloadDir + "Sylara Install.exe", updateFileDir + "\\cache\\cache_tmp.zip");
                // The libraries are placed beside the copied AutoUpdater.exe so the process
                // started from this folder can load them.
                File.Copy(APP_Path + "\\COSXML.dll", updateFileDir + "\\COSXML.dll");
                File.Copy(APP_Path + "\\ICSharpCode.SharpZipLib.dll", updateFileDir + "\\ICSharpCode.SharpZipLib.dll");
                File.Copy(APP_Path + "\\Xceed.Wpf.Toolkit.dll", updateFileDir + "\\Xceed.Wpf.Toolkit.dll");
                Thread.Sleep(3000);
                string updaterExe = Path.Combine(updateFileDir, "AutoUpdater.exe");
                // The updater is started from the temp folder copy, so the running executable is
                // not the one in appDir.
                File.Copy(Path.Combine(appDir, "AutoUpdater.exe"), updaterExe, true);
                Thread.Sleep(3000);
                ProcessStartInfo startInfo = new ProcessStartInfo(updaterExe);
                startInfo.UseShellExecute = true;
                startInfo.WorkingDirectory = updaterExe.Substring(0, updaterExe.LastIndexOf(Path.DirectorySeparatorChar));
                updateInfo.Desc = updateInfo.Desc;
                startInfo.Arguments = UpdaterArguments(updateFileDir, appDir, updateInfo);
                Process.Start(startInfo);
            }
            catch (Exception ex) { MessageBox.Show("LaunchUpdater执行异常" + ex.StackTrace); }
        }
        /// <summary>
        /// 升级程序的命令行：-AutoUpdater 开关，然后七个值，每个都加引号，空值也占住位置
        /// </summary>
        public string UpdaterArguments(string updateFileDir, string appDir, UpdateInfo updateInfo)
        {
            string language = "";
            if (CurLanguage != LanguageType.简体中文)
            {
                language = "en";
            }
            // Each value except language is encoded as UTF-8 and then Base64, so spaces and
            // backslashes in paths cannot split arguments, and Base64 output never contains a
            // quote. Example: CallExeName "Foo" becomes "Rm9v". A null AppName or AppVersion
            // throws here.
            return string.Concat(new string[]
            {
                "-AutoUpdater \"",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(CallExeName)),
                "\" \"",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(updateFileDir)),
                "\" \"",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(appDir)),
                "\" \"",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(updateInfo.AppName)),
                "\" \"",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(updateInfo.AppVersion.ToString())),
                "\" \"",
                string.IsNullOrEmpty(updateInfo.Desc) ? "" : Convert.ToBase64String(Encoding.UTF8.GetBytes(updateInfo.Desc)),
                "\" \"",
                language,
                "\""
            });
        }
        #endregion
        #region 获取MD5
        // 获取MD5
        public static string GetMD5HashFromFile(string file)
        {
            try
            {
                // The hash is returned as lower-case hex, 32 characters for MD5. Any failure, such
                // as a missing or locked file, returns null, which callers treat as needing a
                // download.
                FileStream fileStream = new FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                byte[] retValue = new MD5CryptoServiceProvider().ComputeHash(fileStream);
                fileStream.Close();
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retValue.Length; i++)
                {
                    sb.Append(retValue[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch
            {
                return null;
            }
        }

        #endregion
        #region 异步下载
        /// <summary>
        /// Polls once a second while pumping window messages and gives up after 21 checks. It does
        /// not report whether the download succeeded, so callers carry on either way.
        /// </summary>
        private static void WaitDownloadResult()
        {
            int cmax = 0;
            while (Storage.DownloadResult == "")
            {
                Thread.Sleep(1000);
                cmax++;
                System.Windows.Forms.Application.DoEvents();
                if (cmax > 20)
                {
                    break;
                }
            }
        }
        #endregion
        #region 删除文件
        // 删除文件
        public static void DeleteFile(string sFile)
        {
            // Any error is swallowed, so the file may still exist afterwards and callers are not
            // told.
            try
            {
                if (File.Exists(sFile))
                {
                    File.Delete(sFile);
                }
            }
            catch (Exception objException)
            {
                objException.Message.ToString();

            }
        }
        #endregion
        #region 异步拷贝
        /// <summary>
        /// The copy runs on another task, but Wait blocks until it ends, so the copies are done
        /// when this returns. CopyDirectory skips a missing config or record folder, and
        /// setting.json is copied only if present, overwriting any earlier copy.
        /// </summary>
        public void BackPCDataFun()
        {
            Task.Factory.StartNew(() =>
            {
                string pcdataPath = APP_Path;
                string pcdataPathNew = APP_Path + "\\wwwnew\\data\\pcdata";//PC端临时保存待升级数据的目录
                if (!Directory.Exists(pcdataPathNew))
                {
                    Directory.CreateDirectory(pcdataPathNew);
                }
                CopyDirectory(pcdataPath + "\\config", pcdataPathNew + "\\config");
                CopyDirectory(pcdataPath + "\\record", pcdataPathNew + "\\record");
                pcdataPath = pcdataPath + "\\setting.json";
                pcdataPathNew = pcdataPathNew + "\\setting.json";
                if (File.Exists(pcdataPath))
                {
                    File.Copy(pcdataPath, pcdataPathNew, true);
                }
            }).Wait();
        }
        #endregion
        #region 解压升级包
        /// <summary>
        /// 把升级包解压到升级目录下的 folderName，再复制到应用程序目录
        /// </summary>
        public static void ApplyUpdatePackage(string compressPath, string folderName, string appDir)
        {
            // Path.Combine keeps the forward slash, which Windows accepts as a separator; this is
            // the file LaunchUpdater staged as cache_tmp.zip.
            string zipPath = Path.Combine(compressPath, "cache/cache_tmp.zip");
            string path = Path.Combine(compressPath, folderName);
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            // Everything is extracted into compressPath\folderName and then copied over appDir.
            // Same-named files are overwritten, and files not in the package are left untouched.
            ExtractZip(zipPath, path);

            if (Directory.Exists(path))
            {
                CopyDirectory(path, appDir);
            }
        }

        /// <summary>
        /// The empty filter extracts every entry in the archive.
        /// </summary>
        private static void ExtractZip(string zipFilePath, string targetDir)
        {
            FastZip zip = new FastZip(new FastZipEvents());
            zip.ExtractZip(zipFilePath, targetDir, "");
        }

        /// <summary>
        /// 删除升级目录旁边的旧升级目录
        /// </summary>
        public static void CleanUpDirectories(string compressPath)
        {
            // Deletes every sibling of compressPath in its parent folder, comparing
            // case-insensitively so compressPath itself is kept. Example: for updatetemp\A and
            // updatetemp\B with compressPath updatetemp\B, only A is deleted. If compressPath
            // ended with a separator, its own subfolders would be deleted instead.
            foreach (string current in Directory.EnumerateDirectories(compressPath.Substring(0, compressPath.LastIndexOf(Path.DirectorySeparatorChar))))
            {
                if (current.ToLower().Equals(compressPath.ToLower()))
                {
                    continue;
                }
                Directory.Delete(current, true);
            }
        }
        #endregion
        #region 复制整个文件夹及其子文件内容
        /// <summary>
        /// 复制整个文件夹及其子文件内容
        /// </summary>
        /// <param name="sourceDirName">原文件夹</param>
        /// <param name="destDirName">目标文件夹</param>
        public static void CopyDirectory(string sourceDirName, string destDirName)
        {
            try
            {
                //如果原文件夹不存在
                if (!Directory.Exists(sourceDirName))
                {
                    Console.WriteLine("原文件夹不存在");
                    return;
                }
                //如果目的文件夹不存在
                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                    // A newly created destination takes the source folder's attributes; an
                    // existing one keeps its own.
                    File.SetAttributes(destDirName, File.GetAttributes(sourceDirName));
                }
                if (destDirName[destDirName.Length - 1] != Path.DirectorySeparatorChar)
                    destDirName = destDirName + Path.DirectorySeparatorChar;    //确保目的路径以分隔符结尾
                string[] fileList = Directory.GetFiles(sourceDirName);
                foreach (string file in fileList)
                {
                    // Each file is overwritten and then set to Normal attributes, which clears
                    // read-only, so a later copy over it can succeed.
                    File.Copy(file, destDirName + Path.GetFileName(file), true);    //复制文件
                    File.SetAttributes(destDirName + Path.GetFileName(file), FileAttributes.Normal);
                }
                string[] directionList = Directory.GetDirectories(sourceDirName);   //复制子目录
                foreach (string directionName in directionList)
                {
                    // Recurses depth-first, building each subfolder path from the destination,
                    // which was just made to end with a separator.
                    CopyDirectory(directionName, destDirName + Path.GetFileName(directionName));
                }
            }
            catch
            {
                // A failure at any depth is replaced by this generic exception, and files copied
                // before it stay in place.
                throw new Exception("拷贝文件时出错");
            }
        }
        #endregion
    }

}
