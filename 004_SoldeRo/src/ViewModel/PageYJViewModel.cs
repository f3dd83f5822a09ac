/*
 * Backs a WPF page that shows live CPU, GPU, network, RAM and disk readings and holds the update
 * and reset settings. The constructor subscribes to App.shareData's PropertyChanged, so each
 * change of shared data reruns MyPropertyChanged, which turns every reading into display strings
 * and integer percentages on pageYJModel; GetData fills the model once from the same shared data.
 * The view's load commands keep its media control and custom-theme control in the static fields
 * YJIV and YJCTC, which RestoreSettings later uses to reset the preview. Update checking runs the
 * updater on a background task and then drives message boxes, and RestoreSettings clears device,
 * folder and theme configuration before saving it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using AduSkin.Controls.Metro;
using SoldeRo.Base;
using SoldeRo.Model;
using SoldeRo.View;
using SoldeRo.UserControls;

namespace SoldeRo.ViewModel
{
    public class PageYJViewModel
    {
        public PageYJModel pageYJModel { get; set; }

        public ICommand GridMainVideoLoadCommand { get; set; }
        public ICommand MainLoadCommand { get; set; }
        public ICommand MainUnLoadCommand { get; set; }
        public ICommand SoftwareVersionCheckCommand { get; set; }
        public ICommand UpdateWaySelectCommand { get; set; }
        public ICommand RestoreSettingsCommand { get; set; }

        private string AllRefreshData;
        /// <summary>
        /// Static, so every instance shares them; GridMainVideoLoad and MainLoad set them, and
        /// RestoreSettings reads them.
        /// </summary>
        public static ImageVideo YJIV;
        public static CustomThemeControl YJCTC;

        /// <summary>
        /// If any step throws, the error is logged and the commands not yet assigned stay null, so
        /// controls bound to them do nothing; the event subscription comes first and stays in place
        /// even then.
        /// </summary>
        public PageYJViewModel()
        {
            AllRefreshData = AppDomain.CurrentDomain.BaseDirectory + (string)App.Current.FindResource("Str_ConfigPath_pageYJModel");

            try
            {
                // The handler ignores which property changed and refreshes every reading, so one
                // changed value costs a full pass over the shared data.
                App.shareData.PropertyChanged += new PropertyChangedEventHandler(MyPropertyChanged);

                pageYJModel = new PageYJModel();
                // Must run after pageYJModel is created, since it assigns straight into it.
                GetData();
                GridMainVideoLoadCommand = new RelayCommand<ImageVideo>(GridMainVideoLoad, false);
                MainLoadCommand = new RelayCommand<object>(MainLoad, false);
                MainUnLoadCommand = new RelayCommand(MainUnLoad, false);
                SoftwareVersionCheckCommand = new RelayCommand(SoftwareVersionCheck, false);
                UpdateWaySelectCommand = new RelayCommand<Panuon.UI.PUComboBox>(UpdateWaySelect, false);
                RestoreSettingsCommand = new RelayCommand(RestoreSettings, false);
            }
            catch (Exception e)
            {
                LogHelper.Error((string)Application.Current.FindResource("Str_pageYJViewModelLog_6") + e.Message, e);
            }
        }
        public void MainUnLoad()
        {
          
        }
        /// <summary>
        /// Runs inside one try block, so the first parse that throws leaves every assignment below
        /// it unchanged until the next change event.
        /// </summary>
        private void MyPropertyChanged(object b, PropertyChangedEventArgs e)
        {
            try
            {
                pageYJModel.TemperatureUnit = App.shareData.CpuWenDu.DataUnit;

                pageYJModel.CpuPower_Show = App.shareData.CpuPower.DataValue + App.shareData.CpuPower.DataUnit;
                pageYJModel.CpuSpeed_Show = App.shareData.CpuSpeed.DataValue + App.shareData.CpuSpeed.DataUnit;
                // A blank reading falls back to the string held in resource
                // Str_pageYJViewModel_2050; integer division scales against 7000, e.g. 3500 gives
                // 3500*100/7000 = 50, and 3499 truncates to 49.
                pageYJModel.CpuSpeed_Percentage = int.Parse(string.IsNullOrWhiteSpace(App.shareData.CpuSpeed.DataValue) ? (string)Application.Current.FindResource("Str_pageYJViewModel_2050") : App.shareData.CpuSpeed.DataValue) * 100 / 7000;
                pageYJModel.CpuFszs_Show = App.shareData.CpuFszs.DataValue + App.shareData.CpuFszs.DataUnit;
                pageYJModel.CpuFuZai_Show = App.shareData.CpuFuZai.DataValue + App.shareData.CpuFuZai.DataUnit;
                // A blank or non-numeric load counts as 0 and a fraction is rounded, so the
                // readings assigned after this line are still refreshed.
                pageYJModel.CpuFuZai_Percentage = App.shareData.CpuFuZai.FrameValue();
                pageYJModel.CpuWenDu_Show = App.shareData.CpuWenDu.DataValue + App.shareData.CpuWenDu.DataUnit;
                pageYJModel.CpuVoltage_Show = App.shareData.CpuVoltage.DataValue + App.shareData.CpuVoltage.DataUnit;
                pageYJModel.CpuSbzs_Show = App.shareData.CpuSbzs.DataValue + App.shareData.CpuSbzs.DataUnit;

                pageYJModel.GpuFuZai_Show = App.shareData.GpuFuZai.DataValue + App.shareData.GpuFuZai.DataUnit;
                // The percentage is updated only when a value exists, so a missing reading keeps
                // the last percentage while the text above still changes.
                if (App.shareData.GpuFuZai.DataValue != null)
                    pageYJModel.GpuFuZai_Percentage = App.shareData.GpuFuZai.FrameValue();

                pageYJModel.GpuSpeed_Show = App.shareData.GpuSpeed.DataValue + App.shareData.GpuSpeed.DataUnit;
                if (App.shareData.GpuSpeed.DataValue != null)
                    pageYJModel.GpuSpeed_Percentage = int.Parse(string.IsNullOrWhiteSpace(App.shareData.GpuSpeed.DataValue) ? (string)Application.Current.FindResource("Str_pageYJViewModel_2050") : App.shareData.GpuSpeed.DataValue) * 100 / 1000;

                pageYJModel.GpuWenDu_Show = App.shareData.GpuWenDu.DataValue + App.shareData.GpuWenDu.DataUnit;
                pageYJModel.GpuVoltage_Show = App.shareData.GpuVoltage.DataValue + App.shareData.GpuVoltage.DataUnit;
                pageYJModel.GpuPower_Show = App.shareData.GpuPower.DataValue + App.shareData.GpuPower.DataUnit;
                pageYJModel.GpuFszs_Show = App.shareData.GpuFszs.DataValue + App.shareData.GpuFszs.DataUnit;

                pageYJModel.LanDownloadSpeed_Show = App.shareData.LanDownloadSpeed.DataValue + App.shareData.LanDownloadSpeed.DataUnit;
                pageYJModel.LanUploadSpeed_Show = App.shareData.LanUploadSpeed.DataValue + App.shareData.LanUploadSpeed.DataUnit;

                pageYJModel.RamAvailable_Show = App.shareData.RamAvailable.DataValue + App.shareData.RamAvailable.DataUnit;
                pageYJModel.RamUsed_Show = App.shareData.RamUsed.DataValue + App.shareData.RamUsed.DataUnit;
                // Capacity is the sum of used and available memory shown with the used-memory
                // unit, e.g. 6 used and 10 available give "16" plus that unit; a null or
                // non-integer value throws and skips the HDD lines below.
                pageYJModel.RamCapacity_Show = (int.Parse(App.shareData.RamUsed.DataValue) + int.Parse(App.shareData.RamAvailable.DataValue)).ToString() + App.shareData.RamUsed.DataUnit;
                pageYJModel.RamUsageRate_Show = App.shareData.RamUsageRate.DataValue + App.shareData.RamUsageRate.DataUnit;
                pageYJModel.RamUsageRate_Percentage = int.Parse(App.shareData.RamUsageRate.DataValue);

                pageYJModel.HddWenDu_Show = App.shareData.HddWenDu.DataValue + App.shareData.HddWenDu.DataUnit;
                pageYJModel.HddCapacity_Show = App.shareData.HddCapacity.DataValue + App.shareData.HddCapacity.DataUnit;
                // Only null falls back to the resource string here, whereas the CPU speed line
                // also treats blank text that way; an empty string therefore throws and is logged.
                pageYJModel.HddUsedRate_Percentage = int.Parse(App.shareData.HddUsedRate.DataValue == null ? (string)Application.Current.FindResource("Str_pageYJViewModel_2050") : App.shareData.HddUsedRate.DataValue);
            }

            catch (Exception es)
            {
                LogHelper.Error((string)Application.Current.FindResource("Str_pageYJViewModelLog_11") + es.Message);
            }
        }
        /// <summary>
        /// Runs once from the constructor and assigns the shared-data readings to the model's own
        /// properties; later updates come through MyPropertyChanged.
        /// </summary>
        public void GetData()
        {
            pageYJModel.CpuType = App.shareData.CpuType;
            pageYJModel.CpuSpeed = App.shareData.CpuSpeed;
            pageYJModel.CpuVoltage= App.shareData.CpuVoltage;
            pageYJModel.CpuWenDu = App.shareData.CpuWenDu;
            pageYJModel.CpuHxWenDu = App.shareData.CpuHxWenDu;
            pageYJModel.CpuFuZai = App.shareData.CpuFuZai;
            pageYJModel.CpuPower = App.shareData.CpuPower;
            pageYJModel.CpuFszs = App.shareData.CpuFszs;
            pageYJModel.CpuSpe = App.shareData.CpuSpe;
            pageYJModel.CpuSbzs = App.shareData.CpuSbzs;
            pageYJModel.CpuJxfs = App.shareData.CpuJxfs;

            pageYJModel.GpuType = App.shareData.GpuType;
            pageYJModel.GpuSpeed = App.shareData.GpuSpeed;
            pageYJModel.GpuVoltage = App.shareData.GpuVoltage;
            pageYJModel.GpuWenDu = App.shareData.GpuWenDu;
            pageYJModel.GpuFuZai = App.shareData.GpuFuZai;
            pageYJModel.GpuPower = App.shareData.GpuPower;
            pageYJModel.GpuFszs = App.shareData.GpuFszs;

            pageYJModel.RamType = App.shareData.RamType;
            pageYJModel.RamUsageRate = App.shareData.RamUsageRate;
            pageYJModel.RamUsed = App.shareData.RamUsed;
            pageYJModel.RamAvailable = App.shareData.RamAvailable;

            pageYJModel.HddCapacity = App.shareData.HddCapacity;
            pageYJModel.HddWenDu = App.shareData.HddWenDu;
            pageYJModel.HddUsedRate = App.shareData.HddUsedRate;

            // The version shown is the ProductVersion of the file of the entry assembly, i.e. the
            // running executable.
            pageYJModel.SoftwareVersion = FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).ProductVersion.ToString();
        }
        /// <summary>
        /// Called when the page's media control loads; it becomes the static YJIV that
        /// RestoreSettings later resets.
        /// </summary>
        public void GridMainVideoLoad(ImageVideo met)
        {
            try
            {
                YJIV = met;

                // A corner radius of half the 250 side rounds the 250 by 250 control into a
                // circle.
                met.CornerRadius = 125;
                met.MyWidth = 250;
                met.MyHeight = 250;

                // A negative ThemeIndex means no default theme is selected, so the theme list is
                // not indexed.
                if (((MainModel)App.mainModelData).ThemeIndex >= 0)
                {
                    string path = ((MainModel)App.mainModelData).defaultTheme_List[((MainModel)App.mainModelData).ThemeIndex].ImageFilePath;

                    if (path.EndsWith((string)Application.Current.FindResource("Str_pageYJViewModel_3100")) || path.EndsWith((string)Application.Current.FindResource("Str_pageYJViewModel_3110")))
                    {
                        // Resumes the video where App.CurrentTimSpan left it, then zeroes that
                        // position so it is used only once and a later load starts at the start.
                        met.MyVideo.Position = App.CurrentTimSpan;
                        App.CurrentTimSpan = new TimeSpan(0, 0, 0);
                    }
                }

                App.CurrentPage = (string)Application.Current.FindResource("Str_pageYJViewModelLog_43");

                App.CheckImageVideoType(met, false);
            }
            catch (Exception e)
            {
                LogHelper.Error((string)e.Message);
            }
        }
        /// <summary>
        /// A parameter that is not a PageYJ leaves pg null, so the next line throws and the error
        /// is logged; PageInit then does not run.
        /// </summary>
        public void MainLoad(object page)
        {
            try
            {
                PageYJ pg = page as PageYJ;

                YJCTC = pg.customThemeControl;
                YJIV = pg.myImg;

                PageInit();
            }
            catch (Exception es)
            {
                LogHelper.Error((string)Application.Current.FindResource("Str_pageYJViewModelLog_48") + es.Message, es);
            }
        }
        /// <summary>
        /// Async void, so callers cannot await it; any error is logged inside, and the finally
        /// block hides the loading overlay on every path, including the early return.
        /// </summary>
        public async void CheckUpdateClick()
        {
            try
            {
                string downloadUrl = "";
                App.DisplayLoadingImg((string)Application.Current.FindResource("Str_pageYJViewModel_Update"), (string)Application.Current.FindResource("Str_Status_BoxNetLan"), true);
                // The updater's check runs on a thread-pool task and is awaited, so the UI thread
                // stays responsive; the lambda writes its result into downloadUrl through the
                // closure.
                var task = new Task(() =>
                {
                    downloadUrl = AutoUpdater.Base.Updater.CheckUpdate(App.FanVersion, App.OtaVersion);
                });
                task.Start();
                await task;

                // Three outcomes: a real result asks the user to update, the resource string
                // Str_pageYJViewModel_2050 shows one message, and an empty result shows another.
                if (downloadUrl != "" && downloadUrl != (string)Application.Current.FindResource("Str_pageYJViewModel_2050"))
                {
                    if (AduMessageBox.ShowYesNo((string)Application.Current.FindResource("Str_Knowfirst_AefindingaNewversion") + downloadUrl + (string)Application.Current.FindResource("Str_pageYJViewModelLog_144") + "ヾ(°∇°)ﾉ?", (string)Application.Current.FindResource("Str_pageYJViewModel_Update"), (string)Application.Current.FindResource("Str_pageYJViewModel_6780"), (string)Application.Current.FindResource("Str_pageYJViewModel_6794")) == MessageBoxResult.Yes)
                    {
                        // The updater takes the language code of its window.
                        if (((MainModel)App.mainModelData).LanguageIndex == 0)
                            AutoUpdater.Base.Updater.CheckUpdateStatus("zh-cn");
                        else
                            AutoUpdater.Base.Updater.CheckUpdateStatus("en");
                    }
                    else
                    {
                        // Declining returns before the update-file step below, so
                        // App.UpdateAPKAndOTA runs only after a Yes.
                        return;
                    }
                }
                else if (downloadUrl == (string)Application.Current.FindResource("Str_pageYJViewModel_2050"))
                {
                    AduMessageBox.Show((string)Application.Current.FindResource("Str_pageYJViewModelLog_196"), (string)Application.Current.FindResource("Str_pageYJViewModel_Update"), MessageBoxButton.OK);
                }
                else
                {
                    AduMessageBox.Show((string)Application.Current.FindResource("Str_pageYJViewModelLog_198"), (string)Application.Current.FindResource("Str_pageYJViewModel_Update"), MessageBoxButton.OK);
                }

                // Runs only for a non-blank result whose upper-cased text starts with one of the
                // two resource prefixes, which marks it as an update file.
                if (!string.IsNullOrWhiteSpace(downloadUrl))
                {
                    if (downloadUrl.ToUpper().StartsWith((string)Application.Current.FindResource("Str_pageYJViewModel_4878")) || downloadUrl.ToUpper().StartsWith((string)Application.Current.FindResource("Str_pageYJViewModel_4890")))
                    {//是更新文件
                        App.UpdateAPKAndOTA();
                        AduMessageBox.Show((string)Application.Current.FindResource("Str_Knowfirst_UpdateCompleted"), (string)Application.Current.FindResource("Str_pageYJViewModel_Update"), MessageBoxButton.OK);
                    }
                }
            }
            catch (Exception e)
            {
                LogHelper.Error("CheckUpdateClick: " + e.Message);
            }
            finally
            {
                App.DisplayLoadingImg("", "", false);
            }
        }
        /// <summary>
        /// Starts the check and returns at once; the rest of CheckUpdateClick runs after its await
        /// finishes.
        /// </summary>
        public void SoftwareVersionCheck()
        {
            CheckUpdateClick();
        }
        
        /// <summary>
        /// Copies the saved window, startup and update-mode settings from the main model so the
        /// page's controls show them.
        /// </summary>
        private void PageInit()
        {
            try
            {
                //初始化配置

                pageYJModel.IsMinOrClose = ((MainModel)App.mainModelData).IsMinOrClose;
                pageYJModel.IsOpenStart = ((MainModel)App.mainModelData).IsOpenStart;

                pageYJModel.UpdateIndex = ((MainModel)App.mainModelData).UpdateIndex;
            }
            catch (Exception e)
            {
                LogHelper.Error((string)Application.Current.FindResource("Str_pageYJViewModelLog_230") + e.Message);
            }

        }
        /// <summary>
        /// 更新方式选择
        /// </summary>
        public void UpdateWaySelect(Panuon.UI.PUComboBox PUCom)
        {
            try
            {
                // UpdateIndex is 1 for automatic updates; any other value, including an unknown
                // one, selects manual mode (0). A null SelectedValue throws and is logged.
                if (PUCom.SelectedValue.ToString() == (string)Application.Current.FindResource("Str_Status_auto"))
                {
                    pageYJModel.UpdateIndex = 1;
                }
                else
                {
                    pageYJModel.UpdateIndex = 0;
                }
            }
            catch (Exception e)
            {
                LogHelper.Error((string)Application.Current.FindResource("Str_pageYJViewModelLog_251") + e.Message);
            }
        }
        /// <summary>
        /// 恢复为默认设置，按钮事件
        /// </summary>
        public void RestoreSettings()
        {
            string dirPath, deviceConfigfilePath, deviceImgpath;
            //清除所有的配置
            if (AduMessageBox.ShowYesNo((string)Application.Current.FindResource("Str_pageFXViewModelLog_273"), (string)Application.Current.FindResource("Str_Alert"), (string)Application.Current.FindResource("Str_pageYJViewModel_6780"), (string)Application.Current.FindResource("Str_pageYJViewModel_6794")) == MessageBoxResult.Yes)
            {
                deviceConfigfilePath = (string)(App.APP_Path + (string)Application.Current.FindResource("Str_ConfigPath_DeviceProperties"));
                deviceImgpath = string.Empty;
                // When the config file exists, its file name becomes the device-side name and the
                // local path is rewritten by swapping one resource substring for another before
                // the push over ADB.
                if (File.Exists(deviceConfigfilePath))
                {
                    deviceImgpath = System.IO.Path.GetFileName(deviceConfigfilePath);
                    deviceConfigfilePath = deviceConfigfilePath.Replace((string)Application.Current.FindResource("Str_FilePath_RemoveData"), (string)Application.Current.FindResource("Str_FilePath_RemoveDataTo"));
                    ADBHelper.PushFile(deviceConfigfilePath, deviceImgpath);
                }

                // Gets an empty name when the config file is absent.
                ADBFileHelper.Set_ImageVideoOrDelete(deviceImgpath);

                dirPath = (string)(App.APP_Path + (string)Application.Current.FindResource("Str_ConfigPath_Diy"));
                fuck(dirPath);
                dirPath = (string)(App.APP_Path + (string)Application.Current.FindResource("Str_ConfigPath_ExternalComponents"));
                fuck(dirPath);

                ((MainModel)App.mainModelData).CustomThemeItems.Clear();
                App.mainModelData.CustomDefaultThemeItems.Clear();
                App.SaveCustomThemeConfigData();

                App.mainModelData.ThemeIndex = 0;
                // A CustomThemeIndex of -1 means no custom theme is selected, while ThemeIndex 0
                // picks the first default theme.
                App.mainModelData.CustomThemeIndex = -1;
                // YJIV and YJCTC are static and set only when the page loads; the preview is
                // refreshed only once they exist.
                if (YJIV != null && YJCTC != null)
                {
                    YJIV.ThemeIndex = -1;
                    YJIV.SourceUrl = "";
                    App.CheckImageVideoType(YJIV, true);
                    YJIV.Visibility = Visibility.Visible;
                    YJCTC.Visibility = Visibility.Collapsed;
                }
                // Assigned after ThemeIndex is reset, so the last theme recorded is 0 with the
                // default type.
                App.mainModelData.LastThemeIndex = App.mainModelData.ThemeIndex;
                App.mainModelData.LastThemeType = ThemeType.DefaultTheme;
                // Tells the other page's view model, fetched from the service locator, that a
                // default theme is now active.
                CommonServiceLocator.ServiceLocator.Current.GetInstance<PageXSViewModel>().pageXSModel.IsDefaultTheme = true;

                App.SaveConfigData();

                AduMessageBox.Show((string)Application.Current.FindResource("Str_pageYJViewModel_10848"), (string)Application.Current.FindResource("Str_Alert"), MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Deletes the folder and all its contents, then creates it again empty; a folder that does
        /// not exist makes Directory.Delete throw, so the folder is not created and only the error
        /// is logged.
        /// </summary>
        private void fuck(string path)
        {
            try
            {
                Directory.Delete(path, true);

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception e)
            {
                LogHelper.Error((string)Application.Current.FindResource("Str_pageYJViewModelLog_307") + e.Message, e);
            }
        }
       
    }
}
