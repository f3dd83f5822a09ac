// Methods of App from other versions of the program (another device, an HTTP firmware service,
// another theme app). Nothing in this version calls them and their helpers exist nowhere, so this
// file stays out of the build (see README). The last group are the other versions' forms of
// methods that this version has in its own App pieces, joined to its own members.
namespace SoldeRo
{
    public partial class App
    {
        /// <summary>
        /// 开启检查更新
        /// </summary>
        public async void CheckUpdateClick()
        {
            // When connected, GetVersion runs on a worker thread so its polling loop and sleeps do
            // not block the caller, and a further one-second delay follows before the firmware
            // read.
            if (IsConnection)
            {
                await Task.Run(() => { GetVersion(); });
                await Task.Delay(1000);
            }
            // GetUSBFanFireware runs whether or not the connection check passed; the comparison
            // below goes ahead only when FanVersion is non-null.
            GetUSBFanFireware();
            if (FanVersion != null)
            {
                // The formatted versions are compared as text with string.Compare, so the result
                // follows character order rather than numeric value; a positive result starts the
                // upgrade with files from OtaPath and FanPath in a folder named by OtaVersion.
                if (string.Compare(FormatVersion(OtaVersion), FormatVersion(FanVersion)) > 0)
                {
                    ADBFileHelper.UpGradeFanFireware(Path.Combine(PathHelper.OtaPath, OtaVersion), Path.Combine(PathHelper.FanPath, OtaVersion));
                }
            }
            // The application self-update helper runs only when Global.AutoSoftMode is set, and
            // only after the firmware step has finished.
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
            // Both version strings keep their last fetched values across passes of the loop, so a
            // reading taken while connected is still tested on later passes.
            string appversion = string.Empty;
            string devversion = string.Empty;
            double appnum = 0;
            double devnum = 0;

            // Polls until a version string parses as a number; while IsConnection stays false and
            // nothing has parsed yet, each pass only sleeps two seconds and the loop does not
            // return.
            while (true)
            {
                if (IsConnection)
                {
                    // Each request carries the GetDateTimeForMilliseconds value as the t query
                    // parameter, and the raw replies are stored in the shared FanVersion and
                    // OtaVersion whether or not they parse.
                    appversion = ADBFileHelper.GetUSBDeviceHWID(string.Format("/api/file/ver_app.cgi?t={0}", GetDateTimeForMilliseconds()));
                    FanVersion = appversion;
                    devversion = ADBFileHelper.GetUSBDeviceHWID(string.Format("/api/file/ver.cgi?t={0}", GetDateTimeForMilliseconds()));
                    OtaVersion = devversion;

                    System.Threading.Thread.Sleep(1000);
                }

                // A device version that parses as any double, including zero or a negative number,
                // ends the loop at once.
                if (double.TryParse(devversion, out devnum))
                {
                    return;
                }

                // An app version ends the loop only when it parses to a value above zero; for
                // example "0" or "-1" parse but the poll continues.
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

                // Waits two seconds before the next pass, in addition to the one-second pause
                // after a connected fetch.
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
                // LoadFanInfo runs on a task-pool thread while the caller blocks on Wait; an
                // exception inside it reaches the catch wrapped in an AggregateException and is
                // only logged.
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
            // Copies recursively: the files at this level first, then each subdirectory by calling
            // itself with the matching target path.
            try
            {
                // A missing source is logged and ends the copy without an exception; an absent
                // target is created, and Directory.CreateDirectory also makes any missing parent
                // folders.
                if (!Directory.Exists(sourceDirPath))
                {
                    Common.SendLog("拷贝文件夹时源目录不存在");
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
                    // Target paths are joined with a backslash, so a.txt copied into the folder
                    // out becomes out\a.txt.
                    string str = $"{saveDirPath}\\{Path.GetFileName(fileName)}";
                    // A file that already exists in the target is kept as is; only files absent
                    // from the target are copied.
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
                        // Each recursive call has its own try block, so an exception in one
                        // subtree is logged there and the loop goes on with the next subdirectory.
                        CopyDirectory(path, fileName);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception at this level, such as access denied, stops the remaining files and
                // folders of this level only.
                Common.SendLog($"拷贝文件夹时发生异常{ex.Message}", ex);
                return;
            }
        }
        /// <summary>
        /// Updates fan firmware, then OTA firmware, each only when the file version parsed as an
        /// integer is greater than the device's; the outcome of the fan step does not stop the OTA
        /// step.
        /// </summary>
        public static void UpdateAPKAndOTA_org()
        {
            byte[] fanData = DeviceHelper.ReadFanVersion();
            // The device reply is decoded with the system default encoding and NUL padding is
            // trimmed from both ends before parsing; the result is also stored in App.FanVersion.
            string fanVersion = Encoding.Default.GetString(fanData).Trim('\0');
            App.FanVersion = fanVersion;
            string newFanVersion = DeviceHelper.GetFanFileVersion();
            LogHelper.SaveInfo("FanFileVersion:" + newFanVersion + " FanVersion:" + fanVersion);
            int newFan = 0;
            int currentFan = 0;
            // Both versions must parse as int and the file's must be strictly higher; for example
            // file "12" against device "11" proceeds, while "12" against "12" or a non-numeric
            // reply skips the fan step without a message.
            if (int.TryParse(newFanVersion, out newFan) && int.TryParse(fanVersion, out currentFan) && newFan > currentFan)
            {
                // The path is built from the current working directory with forward slashes; the
                // .bin file is preferred and the .hex file is tried only when the .bin is missing.
                string fanPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/FAN_Update.bin";
                if (!File.Exists(fanPath))
                {
                    fanPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/FAN_Update.hex";
                }
                // If neither fan file exists the fan step ends silently and the OTA step still
                // runs.
                if (File.Exists(fanPath))
                {
                    // A successful load triggers UpdateFan and then the success text; a failed
                    // load shows the failure text and skips UpdateFan.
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
            byte[] otaData = DeviceHelper.ReadOtaVersion();
            string otaVersion = Encoding.Default.GetString(otaData).Trim('\0');
            App.OtaVersion = otaVersion;
            // Every "V" is removed from the OTA file version before parsing, so "V105" compares as
            // 105.
            string newOtaVersion = DeviceHelper.GetOtaFileVersion().Replace("V", "");
            LogHelper.SaveInfo("OtaFileVersion:" + newOtaVersion + " OtaVersion:" + otaVersion);
            int newOta = 0;
            int currentOta = 0;
            // Unlike the fan step, each skip case here ends the whole method.
            if (!int.TryParse(newOtaVersion, out newOta) || !int.TryParse(otaVersion, out currentOta) || newOta <= currentOta)
            {
                return;
            }
            string otaPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/OTA_Update.bin";
            if (!File.Exists(otaPath))
            {
                otaPath = Environment.CurrentDirectory.Replace("\\", "/") + "/APK/OTA_Update.hex";
            }
            // Same .bin-then-.hex lookup as the fan file; with neither present the method ends
            // without a message.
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
            // The update counts as successful only when the decoded, NUL-trimmed reply is exactly
            // "OK", compared case-sensitively.
            if (Encoding.Default.GetString(result).Trim('\0') == "OK")
            {
                MessageBox.Show((string)App.Lan["WF_100077"]);
            }
            else
            {
                MessageBox.Show((string)App.Lan["WF_100078"]);
            }
        }
        public static void ChangeTerminal_CurrentPlayFile(string FileUrl)
        {
            string playFile;
            Trace.WriteLine($"FileUrl = {FileUrl}");
            try
            {
                playFile = FileUrl;
                // Strips a file URI prefix in either backslash or slash form; only one form is
                // handled, checked in this order, and Replace drops every occurrence of it.
                if (playFile.Contains(@"file:\\\"))
                {
                    playFile = playFile.Replace(@"file:\\\", "");
                }
                else if (playFile.Contains(@"file://"))
                {
                    playFile = playFile.Replace(@"file://", "");
                }

                // Only when DisplayDataItems is empty is the file name passed to UsageDataHelper;
                // otherwise the path is only traced.
                if (DisplayDataItems.Count <= 0)
                {
                    Trace.WriteLine("change file");
                    // The name is the text after the last backslash, for example
                    // "C:\Media\clip.mp4" gives "clip.mp4"; a path with only forward slashes is
                    // passed whole.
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
                // A null FileUrl throws at the first Contains and ends up here, where it is only
                // traced.
                Trace.WriteLine("ChangeTerminal_CurrentPlayFile error:" + ex.Message);
            }
        }
        /// <summary>
        /// Starts four independent tasks and returns without waiting for them; they run
        /// concurrently, so no order holds between the screen call, the version poll and the
        /// process query.
        /// </summary>
        private void ShowIndicator()
        {
            Task.Run(() =>
            {
                // StopSend21 is set before the device call; SearchPortTimer_Tick returns at once
                // for as long as it stays true.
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
                // GetVersion may keep polling on this task until a numeric version arrives.
                GetVersion();
            });
            Task.Run(() =>
            {
                // The find filter with /i matches chrome.exe case-insensitively in the tasklist
                // output.
                RunCMD("tasklist|find /i \"chrome.exe\"");
            });
        }

        #region 其他版本的同名方法
        public static void CheckImageVideoType(ImageVideo image,bool Is_PushFile = false)
        {
            // On the home scroll page XSCTC is hidden first; the branches below make it visible
            // again when a background image is set or on the settings page.
            if(CurrentPage== "SoldeRo.View.HomeScrollPage")
            {
                PageXSViewModel.XSCTC.Visibility = System.Windows.Visibility.Collapsed;
            }
            try
            {
                DefaultThemeModel defaultthemeModel;

                DefaultThemeModel CurCustomeTheme = null;

                // CurCustomeTheme is found by matching the Url of the selected custom theme item
                // against CustomDefaultThemeItems; it stays null when that index is negative or no
                // Url matches.
                if (((MainModel)Data.GetInstance()).CurCustomeThemeIndexForTheme >= 0)
                {
                    CurCustomeTheme = ((MainModel)Data.GetInstance()).CustomDefaultThemeItems.FirstOrDefault(x => x.Url == ((MainModel)Data.GetInstance()).CustomThemeItems[((MainModel)Data.GetInstance()).CurCustomeThemeIndexForTheme].Url);
                }

                // A value of -1 selects the built-in theme at CurrentIndex; any other value takes
                // the custom-theme branch.
                if (CurCustomeThemeIndexForTheme == -1)
                {
                    image.ThemeChanged = false;
                    defaultthemeModel = ((MainModel)Data.GetInstance()).defaultTheme_List[((MainModel)Data.GetInstance()).CurrentIndex];

                    // 图片视频Size
                    image.Width = 960;
                    // The size is fixed at 960 by 540 whatever the theme; only the margins below
                    // come from the theme's PanelMarginx and PanelMarginy.
                    image.Height = 540; ;

                    // 图片视频Margin。类似现在 Settings/config/MarginX = % 和 MarginY=%，默认 0% ， 0% 
                    image.Left = Convert.ToInt32(defaultthemeModel.PanelMarginx); ;
                    image.Top = Convert.ToInt32(defaultthemeModel.PanelMarginy); ;

                    // 图片缩放
                    image.PanelStretch = ImageVideo.StretchType.Fill;

                    // 图片视频类型
                    string fileExt = "";
                    if (!string.IsNullOrEmpty(defaultthemeModel.ImagePath))
                    {
                        image.SetImageFolder(defaultthemeModel.ImagePath);
                        // fileExt is the last four characters in lower case, for example "a.PNG"
                        // gives ".png"; a path shorter than four characters throws and is logged
                        // by the outer catch.
                        fileExt = defaultthemeModel.ImagePath.Substring(defaultthemeModel.ImagePath.Length - 4).ToLower();
                        if (!"".Equals(fileExt) && (Is_PushFile || !defaultthemeModel.ImagePath.Equals(image.Folder)))
                        {
                            // String.Split always returns at least one element, so fileExt becomes
                            // the text before its first underscore.
                            Array arrayForFileExt = fileExt.Split('_');
                            fileExt = arrayForFileExt.Length == 0 ? "" : (string)(arrayForFileExt.GetValue(0));
                        }
                    }
                    else if (!string.IsNullOrEmpty(defaultthemeModel.VideoPath))
                    {
                        // With no image path, a non-empty video path makes the item a video; with
                        // neither, the method returns before any background or border is set.
                        image.Type = ImageVideo.ImageType.Video;
                        image.FileUrl = defaultthemeModel.VideoPath;
                    }
                    else
                    {
                        return;
                    }

                    // 背景图片
                    image.BgImageFileUrl = defaultthemeModel.BgImagePath;

                    // 颜色
                    image.BgImageColor = defaultthemeModel.BgImageColor;

                    //显示或隐藏图片边框
                    if (defaultthemeModel.BgImagePath != "")
                    {
                        // A non-empty background path shows the border and XSCTC and returns
                        // early, keeping the theme's background path and color on the image.
                        image.ImageBorderVisible = Visibility.Visible;
                        if(PageXSViewModel.XSCTC!=null)
                        {
                            PageXSViewModel.XSCTC.Visibility = Visibility.Visible;
                        }
                        return;
                    }
                    // Without a background image both background fields are cleared, so the
                    // theme's color is dropped as well.
                    image.BgImageFileUrl = null;
                    image.BgImageColor = null;

                    // The border shows only on the settings page; elsewhere it is collapsed and
                    // XSCTC keeps whatever state the top of the method left.
                    if (CurrentPage == "SoldeRo.View.SettingsPage")
                    {
                        image.ImageBorderVisible = Visibility.Visible;
                        if (PageXSViewModel.XSCTC != null)
                        {
                            PageXSViewModel.XSCTC.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        image.ImageBorderVisible = Visibility.Collapsed;
                    }
                }
                else
                {
                    DefaultThemeModel defaultThemeModelForCustome = CurCustomeTheme;

                    // When no match was found, ReloadDefaultTheme rebuilds the defaultTheme_List
                    // entry at that index and the Url lookup is repeated; a second miss leaves the
                    // value null, and the margin reads below then throw into the outer catch.
                    if (defaultThemeModelForCustome == null)
                    {
                        ReloadDefaultTheme(CurCustomeThemeIndexForTheme);
                        defaultThemeModelForCustome = ((MainModel)Data.GetInstance()).CustomDefaultThemeItems.FirstOrDefault(x => x.Url == ((MainModel)Data.GetInstance()).CustomThemeItems[((MainModel)Data.GetInstance()).CurCustomeThemeIndexForTheme].Url); ;
                    }

                    ((MainModel)Data.GetInstance()).CustomThemeItems[((MainModel)Data.GetInstance()).CurCustomeThemeIndexForTheme].Url.ToLower();


                    // 图片视频Size
                    image.Width = 960;
                    // Same fixed 960 by 540 size as the built-in branch.
                    image.Height = 540;

                    // 图片视频Margin。类似现在 Settings/config/MarginX = % 和 MarginY=%，默认 0% ， 0% 
                    image.Left = Convert.ToInt32(defaultThemeModelForCustome.PanelMarginx);
                    image.Top = Convert.ToInt32(defaultThemeModelForCustome.PanelMarginy);

                    // 图片缩放
                    image.PanelStretch = ImageVideo.StretchType.Fill;

                    // 图片视频类型
                    string fileExt = "";

                    if (!string.IsNullOrEmpty(defaultThemeModelForCustome.ImagePath))
                    {
                        image.SetImageFolder(defaultThemeModelForCustome.ImagePath);
                        fileExt = defaultThemeModelForCustome.ImagePath.Substring(defaultThemeModelForCustome.ImagePath.Length - 4).ToLower();

                        if (!"".Equals(fileExt) && (Is_PushFile || !image.Folder.Equals(defaultThemeModelForCustome.ImagePath)))
                        {
                            // The two branches differ only in the log line written: "ijk2" marks a
                            // forced push or a changed folder, "ijk" an unchanged one.
                            if (SoldeRoLib.Core.Common.Log.GetDefaultLogger() != null)
                            {
                                SoldeRoLib.Core.Common.Log.GetDefaultLogger().Error("===ijk2 defaultthemeModel.ImagePath == image.Folder: " + image.Folder);
                            }

                            Array arrayForFileExt = fileExt.Split('_');
                            fileExt = arrayForFileExt.Length == 0 ? "" : (string)(arrayForFileExt.GetValue(0));
                        }
                        else
                        {
                            if (SoldeRoLib.Core.Common.Log.GetDefaultLogger() != null)
                            {
                                SoldeRoLib.Core.Common.Log.GetDefaultLogger().Error("===ijk defaultthemeModel.ImagePath == image.Folder: " + image.Folder);
                            }
                        }
                    }
                    else if (!"".Equals(defaultThemeModelForCustome.VideoPath))
                    {
                        // A null VideoPath also passes the comparison with "" and selects the
                        // video type.
                        image.Type = ImageVideo.ImageType.Video;
                        image.FileUrl = defaultThemeModelForCustome.VideoPath;
                    }
                    else
                    {
                        // With neither an image nor a video, the ijk3 line is logged and the image
                        // keeps only the size, margins and stretch set above.
                        if (SoldeRoLib.Core.Common.Log.GetDefaultLogger() != null)
                        {
                            SoldeRoLib.Core.Common.Log.GetDefaultLogger().Error("===ijk3 defaultthemeModel.ImagePath == :  ");
                        }
                        return;
                    }


                    // 背景图片
                    image.BgImageFileUrl = defaultThemeModelForCustome.BgImagePath;

                    // 颜色
                    image.BgImageColor = defaultThemeModelForCustome.BgImageColor;

                    //显示或隐藏图片边框
                    if (!"".Equals(defaultThemeModelForCustome.BgImagePath))
                    {
                        // As in the built-in branch, a background image shows the border and XSCTC
                        // and returns before the background fields could be cleared.
                        image.ImageBorderVisible = Visibility.Visible;
                        if (PageXSViewModel.XSCTC != null)
                        {
                            PageXSViewModel.XSCTC.Visibility = Visibility.Visible;
                        }
                        return;
                    }

                    image.BgImageFileUrl = null;
                    image.BgImageColor = null;

                    //图片边框
                    if (CurrentPage == "SoldeRo.View.SettingsPage")
                    {
                        // The border shows only on the settings page; other pages collapse it.
                        image.ImageBorderVisible = Visibility.Visible;
                        if (PageXSViewModel.XSCTC != null)
                        {
                            PageXSViewModel.XSCTC.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        image.ImageBorderVisible = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an index outside defaultTheme_List or CustomThemeItems,
                // is logged with its stack, and the image keeps whatever properties were set
                // before the failure.
                SoldeRoLib.Core.Common.Log.GetDefaultLogger().Error("DefaultThemeChangeViewModel CheckImageVideoType 出现错误: " + ex.Message, ex);
            }
        }
        /// <summary>
        /// Replaces the working theme at themeIndex with a new object that copies seven fields from
        /// the saved entry in defaultTheme_List_Org, so the working list no longer holds the
        /// earlier object.
        /// </summary>
        public static void ReloadDefaultTheme(int themeIndex)
        {
            DefaultThemeModel defaultThemeModelTemp;
            try
            {

                // An index outside defaultTheme_List_Org throws here before the working list
                // changes, and the exception is only logged.
                var defaultThemeModelForOrg = ((MainModel)Data.GetInstance()).defaultTheme_List_Org[themeIndex];
                defaultThemeModelTemp = new DefaultThemeModel();
                defaultThemeModelTemp.Monitor = defaultThemeModelForOrg.Monitor;
                defaultThemeModelTemp.ImagePath = defaultThemeModelForOrg.ImagePath;
                defaultThemeModelTemp.VideoPath = defaultThemeModelForOrg.VideoPath;
                defaultThemeModelTemp.BgImagePath = defaultThemeModelForOrg.BgImagePath;
                defaultThemeModelTemp.BgImageColor = defaultThemeModelForOrg.BgImageColor;
                defaultThemeModelTemp.PanelMarginx = defaultThemeModelForOrg.PanelMarginx;
                // RemoveAt followed by Insert at the same index keeps the list length and the
                // order of the other entries.
                defaultThemeModelTemp.PanelMarginy = defaultThemeModelForOrg.PanelMarginy;
                ((MainModel)Data.GetInstance()).defaultTheme_List.RemoveAt(themeIndex);
                ((MainModel)Data.GetInstance()).defaultTheme_List.Insert(themeIndex, defaultThemeModelTemp);


            }
            catch (Exception ex)
            {
                SoldeRoLib.Core.Common.Log.GetDefaultLogger().Error("DefaultThemeChangeViewModel ReloadDefaultTheme 出现错误: " + ex.Message, ex);
            }
        }
        /// <summary>
        /// 根據選擇的主題顯示UI畫面與修改樣式
        /// </summary>
        public static void PushTheme(DefaultThemeModel theme,bool showMessageBox = true)
        {
            // A null theme returns before the try, so neither the sending popup nor the close
            // message is sent.
            if (theme == null)
            {
                return;
            }
            try
            {
                // With showMessageBox false, as the carousel timer passes it, no sending or
                // completion popup appears, but the close message is still sent.
                if (showMessageBox)
                { 
                    //傳送訊息至主頁面ShowInPopup，顯示設備連線中視窗
                    Message.Show.Send(CommonText.Sending, CommonText.MessageBoxTitleSending,true);
                }
                string BackgroundPicture = string.Empty;
                // The background name and the title both start as DefaultThemeDisplayImageName;
                // CicqLog and CustomerImage may override them below.
                string BackgroundPictureName = Common.DefaultThemeDisplayImageName;
                string title = Common.DefaultThemeDisplayImageName;
                List<(int AgreementNumber, int DeviceData, string Unit)> DisplayDataList = null;

                // 背景設定
                if (theme.Type == DefaultThemeDisplayType.ThemeImage ||
                    theme.Type == DefaultThemeDisplayType.Image)
                {
                    // The path is APP_Path joined by plain concatenation with the theme's
                    // BackgroundPicture, and the name sent with the file is read from that path
                    // before GetReplace changes it.
                    string img = APP_Path + theme.BackgroundPicture;
                    if (BlankHelper.ExistsFile(img))
                    {
                        BackgroundPicture = BlankHelper.GetFileName(img);
                        img = BlankHelper.GetReplace(img, ".png", ".jpg");
                        // 傳送檔案至機櫃主機 (背景圖片設定)
                        ADBFileHelper.Set_DefaultThemeFile(img, BackgroundPicture);
                    }
                    else
                    {
                        // A missing file is only logged, leaving BackgroundPicture empty for the
                        // calls that follow.
                        LogHelper.Error(BlankHelper.GetFormatString(CommonText.DefaultThemeFileNotFound, img, CommonText.NotFoundFile));
                    }
                } 
                else if (theme.Type == DefaultThemeDisplayType.Default)
                {
                    // Among Default themes only the one named DefaultThemeNoneed uploads a
                    // background, while every Default theme takes its title from CustomerImage.
                    if (theme.Name == Common.DefaultThemeNoneed)
                    {
                        // 去除背景圖
                        string img = APP_Path + theme.BackgroundPicture;
                        if (BlankHelper.ExistsFile(img))
                        {
                            BackgroundPicture = BlankHelper.GetFileName(img);
                            img = BlankHelper.GetReplace(img, ".png", ".jpg");
                            //傳送檔案至機櫃主機 (背景圖片設定)
                            ADBFileHelper.Set_DefaultThemeFile(img, BackgroundPicture);
                        }
                    }
                    // 標題的圖片檔名稱
                    title = theme.CustomerImage.ToString();
                }
                // 標題設定
                if (theme.CicqLog != string.Empty)
                {
                    // A non-empty CicqLog replaces the background picture name that is sent later.
                    BackgroundPictureName = theme.CicqLog.ToString();
                }
                // Pauses half a second after any upload before the display data list is built.
                Thread.Sleep(500);
                // 機櫃-顯示資訊設定
                DisplayDataList = Get_DisplayDataList();
                // The DefaultThemeNoneed theme sends only the background picture name; every other
                // theme sends the cache name, display data, background, title and name, with 0 as
                // the final argument.
                if (theme.Name == Common.DefaultThemeNoneed)
                {
                    // 外觀2，除了色號設定，不傳送標題檔案
                    ADBFileHelper.Set_BackgroundPicture(BackgroundPicture);
                }
                else
                {
                    ADBFileHelper.Set_DisplayDataByProject(theme.CacheFilesName, DisplayDataList, BackgroundPicture, title, BackgroundPictureName, 0);
                }

                //關閉連線中視窗
                Message.Show.Send(string.Empty, string.Empty,false);
                if (showMessageBox)
                {
                    //開啟視窗
                    Message.Show.Send(CommonText.OperationCompleted);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; the finally block still sends the close message, so it
                // is sent twice on success and once on failure.
                LogHelper.Error(CommonText.ErrorMessage + ex.Message, ex);
            }
            finally
            {
                //關閉連線中視窗
                Message.Show.Send(string.Empty, string.Empty, false);
            }
        }
        /// <summary>
        /// 自定义主题创建写入
        /// <param name="item">主题</param>
        /// </summary>
        public static void PushCustomeTheme(ThemeComboxItem item)
        {
            ThemeElement tem;
            DataType dataType;
            try
            {
                // The loading image shown here is hidden again by the finally block on every exit,
                // including the early return for an invalid theme.
                DisplayLoadingImg("切换自定义模式中", "请耐心等待......", true);

                XmlSerializer load = new XmlSerializer(typeof(ThemeModel));
                ThemeModel themodel = null;
                // The theme file is deserialized as a ThemeModel and closed by the using block
                // before XmlHelper reads the same path again.
                using (var stream = new FileStream(item.FilePath, FileMode.Open))
                {
                    themodel = (ThemeModel)load.Deserialize(stream);
                }
                // An invalid theme is logged and the method returns without sending anything.
                if (themodel == null)
                {
                    Common.SendLog("无效主题");
                    return;
                }
                Fenritor160xInfo tkxinfo = XmlHelper.GetFenritor160xConfig(item.FilePath);
                string bgName = tkxinfo.BgName;
                tkxinfo.BgName = bgName;
                List<ThemeElement> ls = new List<ThemeElement>();
                // Elements with SubType 0 are skipped and the rest are converted in ascending
                // Location.Z order.
                foreach (var ele in themodel.ThemeElements.Where(r => r.SubType != 0).OrderBy(r => r.Location.Z))
                {
                    tem = new ThemeElement();
                    // SubType 2 becomes 1 and any other non-zero SubType becomes 2, so 1 and 3
                    // both become 2.
                    tem.SubType = (ele.SubType == 2 ? 1 : 2);
                    // Position and size are multiplied by 1.6, for example X 100 becomes 160 and
                    // Width 300 becomes 480.
                    tem.X = ele.X * 1.6;
                    tem.Y = ele.Y * 1.6;
                    tem.Width = ele.Width * 1.6;
                    tem.Height = ele.Height * 1.6;
                    tem.Z = ele.Z;
                    // Type starts at 0 and stays 0 for any DataType without a case below.
                    tem.Type = 0;
                    dataType = (DataType)ele.Type;
                    // Each DataType is mapped to a fixed numeric code written into tem.Type.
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
                // All converted elements go out in one call together with the background name,
                // with 2 as the first argument.
                ADBFileHelper.Set_CustomThemeData(2, ls, bgName);

                // The loading image is hidden before the preview call, and the finally block hides
                // it again.
                DisplayLoadingImg("", "", false);

                // The text of AutoPendingWindow is passed as the sender of the preview handler.
                modeview.btn_PreviewTheme_Click(JieMianPeiZhi.AutoPendingWindow.Text, null);

            }
            catch (Exception ex)
            {
                Common.SendLog("推送自定义主题时发生异常：" + ex.Message, ex);

                // Exceptions, such as a missing theme file when the FileStream opens, are logged
                // and end the method.
                return;
            }
            finally
            {
                DisplayLoadingImg("", "", false);
            }

        }
        /// <summary>
        /// Sets a one-second interval and starts the timer; each call subscribes
        /// SearchPortTimer_Tick again.
        /// </summary>
        public void ConnectSheBei()
        {
            this.SD7up75Qc.Interval = TimeSpan.FromSeconds(1.0);
            this.SD7up75Qc.Tick += this.SearchPortTimer_Tick;
            this.SD7up75Qc.IsEnabled = true;
            this.SD7up75Qc.Start();
        }
        private void SearchPortTimer_Tick(object sender, EventArgs e)
        {
            // Returns while StopSend21 is set, as it is after ShowIndicator, so neither the
            // counter nor the push changes on those ticks.
            if (StopSend21)
            {
                return;
            }
            // While disconnected, FyGABLEEf increases by one on each tick and isPushData is
            // cleared, so the next connected tick pushes again.
            if (!DeviceHelper.IsConnected())
            {
                this.FyGABLEEf++;
                this.isPushData = false;
                return;
            }
            try
            {
                // After one successful push, isPushData blocks further pushes until a disconnected
                // tick resets it.
                if (this.isPushData)
                {
                    return;
                }
                // The device is initialized only when needed, then the interval from
                // GetPushInterval, the config and the data are sent; isPushData is set only after
                // all of them succeed, so an exception leaves it false and the next tick retries.
                if (!DeviceHelper.IsInitialized())
                {
                    DeviceHelper.Initialize();
                }
                PlayerHelper.SetInterval(this.GetPushInterval());
                DeviceHelper.SendConfig();
                App.SendData();
                this.isPushData = true;
            }
            catch (Exception ex)
            {
                LogHelper.SaveError("推送数据异常 " + ex);
            }
        }
        void timer_AppPlay_Tick(object sender, EventArgs e)
        {
            try
            {
                // _index is the theme count minus one, so choices run from 0 to Count-2; for
                // example 5 themes give _index 4 and indexes 0 to 3.
                int _index = ((MainModel)mAin.DataContext).defaultTheme_List.Count - 1;

                // The carousel acts only when the list holds more than two themes.
                if (_index > 1)
                {
                    int index = ((MainModel)mAin.DataContext).selectedDefaultTheme_Index;
                    if (((MainModel)mAin.DataContext).PlayMode != PlayMode.Order)
                    {
                        // Random mode draws a new index from 0 to _index-1 with Random.Next.
                        int random = iqvctGSKU.Next(_index);
                        if (random < 0 || random >= _index)
                        {
                            random = 0;
                        }
                        index = random;
                    }
                    else
                    {
                        // Order mode moves to the next index and wraps to 0 at _index, for example
                        // with _index 4 index 3 goes to 0.
                        index = index + 1;
                        if (index >= _index)
                        {
                            index = 0;
                        }
                    }

                    ((MainModel)mAin.DataContext).selectedDefaultTheme_Index = index;

                    // CurrentPage "SkinXS" refreshes the XS image and any other page refreshes the
                    // YJ image, each with Is_PushFile true.
                    if (CurrentPage.Equals("SkinXS"))
                    {
                        CheckImageVideoType(PageXSViewModel.XSIV, true);
                    }
                    else
                    {
                        CheckImageVideoType(PageYJViewModel.YJIV, true);
                    }

                    int selected = ((MainModel)mAin.DataContext).selectedDefaultTheme_Index;
                    // The theme is pushed only when connected and the index lies inside
                    // defaultTheme_List, with popups turned off.
                    if (IsConnection && selected >= 0 && ((MainModel)mAin.DataContext).defaultTheme_List.Count > selected)
                    {
                        PushTheme(((MainModel)mAin.DataContext).defaultTheme_List[selected], false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the rotation is logged with its full text, and the next tick
                // tries again.
                log.Error("主题轮播切换异常:" + ex.ToString());
            }
        }
        #endregion
    }
}
