// Methods of App from other versions of the program (another device, an HTTP firmware service,
// another theme app). Nothing in this version calls them and their helpers exist nowhere, so this
// file stays out of the build (see README).
namespace SoldeRo
{
    public partial class App
    {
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
        /// Checks the fan firmware and then the wireless (OTA) firmware, installing a bundled file
        /// only when its version is strictly greater than the device's.
        /// </summary>
        public static void UpdateAPKAndOTA_org()
        {
            byte[] fanData = DeviceHelper.ReadFanVersion();
            // The device reply is padded with NUL bytes, which are trimmed so the text can be
            // parsed as an integer.
            string fanVersion = Encoding.Default.GetString(fanData).Trim('\0');
            App.FanVersion = fanVersion;
            string newFanVersion = DeviceHelper.GetFanFileVersion();
            LogHelper.SaveInfo("FanFileVersion:" + newFanVersion + " FanVersion:" + fanVersion);
            int newFan = 0;
            int currentFan = 0;
            // If either version is not a plain integer, the fan update is skipped silently. Equal
            // versions are not reinstalled.
            if (int.TryParse(newFanVersion, out newFan) && int.TryParse(fanVersion, out currentFan) && newFan > currentFan)
            {
                string fanPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/FAN_Update.bin";
                // The .bin file is preferred, and the .hex file is used only when no .bin exists.
                if (!File.Exists(fanPath))
                {
                    fanPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/FAN_Update.hex";
                }
                if (File.Exists(fanPath))
                {
                    if (DeviceHelper.LoadFanFile(fanPath))
                    {
                        DeviceHelper.UpdateFan();
                        MessageBox.Show((string)App.Lan["WF_100048"]);
                    }
                    else
                    {
                        MessageBox.Show((string)App.Lan["WF_100076"]);
                    }
                }
            }
            // The OTA check runs whether or not the fan was updated.
            byte[] otaData = DeviceHelper.ReadOtaVersion();
            string otaVersion = Encoding.Default.GetString(otaData).Trim('\0');
            App.OtaVersion = otaVersion;
            // A leading "V" is stripped so that, for example, "V12" compares as 12.
            string newOtaVersion = DeviceHelper.GetOtaFileVersion().Replace("V", "");
            LogHelper.SaveInfo("OtaFileVersion:" + newOtaVersion + " OtaVersion:" + otaVersion);
            int newOta = 0;
            int currentOta = 0;
            if (!int.TryParse(newOtaVersion, out newOta) || !int.TryParse(otaVersion, out currentOta) || newOta <= currentOta)
            {
                return;
            }
            string otaPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/OTA_Update.bin";
            if (!File.Exists(otaPath))
            {
                otaPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/OTA_Update.hex";
            }
            if (!File.Exists(otaPath))
            {
                return;
            }
            if (!DeviceHelper.LoadOtaFile(otaPath))
            {
                MessageBox.Show((string)App.Lan["WF_100079"]);
                return;
            }
            byte[] result = DeviceHelper.UpdateOta();
            // Success is reported only when the device answers exactly "OK" after NUL padding is
            // trimmed.
            if (Encoding.Default.GetString(result).Trim('\0') == "OK")
            {
                MessageBox.Show((string)App.Lan["WF_100077"]);
            }
            else
            {
                MessageBox.Show((string)App.Lan["WF_100078"]);
            }
        }
        /// <summary>
        /// Reports the name of the file now playing, but only while DisplayDataItems is empty.
        /// Otherwise the path is only traced.
        /// </summary>
        public static void ChangeTerminal_CurrentPlayFile(string FileUrl)
        {
            string playFile;
            Trace.WriteLine($"FileUrl = {FileUrl}");
            try
            {
                playFile = FileUrl;
                if (playFile.Contains(@"file:\\\"))
                {
                    playFile = playFile.Replace(@"file:\\\", "");
                }
                else if (playFile.Contains(@"file://"))
                {
                    playFile = playFile.Replace(@"file://", "");
                }

                if (DisplayDataItems.Count <= 0)
                {
                    Trace.WriteLine("change file");
                    // The name is the text after the last backslash. For "/C:\v\a.mp4" it is
                    // "a.mp4". A path using only forward slashes is passed whole.
                    string FileName = playFile.Split('\\')[playFile.Split('\\').Length - 1];
                    UsageDataHelper.ChangeTerminal_CurrentPlayFile(FileName);
                    return;
                }
                else
                {
                    Trace.WriteLine($"playFile = {playFile}");
                }

            }
            catch (Exception ex)
            {
                // A null FileUrl throws in Contains and ends up here, so nothing is reported.
                Trace.WriteLine("ChangeTerminal_CurrentPlayFile error:" + ex.Message);
            }
        }
        /// <summary>
        /// The four tasks are started without being awaited, so their order is not fixed; the
        /// sleeps delay only the first task, not the others.
        /// </summary>
        private void ShowIndicator()
        {
            Task.Run(() =>
            {
                StopSend21 = true;
                ADBFileHelper.Set_ImageVideoOrDelete(0, CloseScreen);
                Thread.Sleep(500);
                Thread.Sleep(500);
            });
            Task.Run(() =>
            {
                if (IsConnection)
                {
                    ADBHelper.SetScreenEnabled();
                }
            });
            Task.Run(() =>
            {
                GetVersion();
            });
            Task.Run(() =>
            {
                RunCMD("tasklist|find /i \"chrome.exe\"");
            });
        }
    }
}
