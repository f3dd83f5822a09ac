using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using SoldeRo.Model;
using SoldeRo.Base;
using SoldeRo.Resources.Language;
using Message = SoldeRo.ViewModel.Message;

namespace SoldeRo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static void Application_Exit()
        {
            // Helpers and timers are stopped before the external processes are asked to close.
            ADBFileHelper.StopRunADB();
            Timer_Play.Stop();
            LkJi3SEX9.Stop();
            LkJi3SEX9.Start();
            CloseADB();
            CloseFFmepg();
            CloseAutoUpdater();
        }

        public static void CloseADB()
        {
            try
            {
                var processes = Process.GetProcessesByName("adb");
                if (processes.Length > 0)
                {
                    // Only the first matching process is asked to close, and CloseMainWindow only
                    // posts a close request to a process with a main window; other instances keep
                    // running.
                    processes[0].CloseMainWindow();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("CloseADB:" + ex.Message.ToString());
            }
        }

        public static void CloseFFmepg()
        {
            try
            {
                var processes = Process.GetProcessesByName("ffmpeg");
                if (processes.Length > 0)
                {
                    processes[0].CloseMainWindow();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("CloseFFmepg:" + ex.Message.ToString());
            }
        }


        public static void CloseAutoUpdater()
        {
            try
            {
                var processes = Process.GetProcessesByName("AutoUpdater");
                if (processes.Length > 0)
                {
                    processes[0].CloseMainWindow();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("CloseAutoUpdater:" + ex.Message.ToString());
            }
        }

        public static void Set_DisplayDataItems(List<DisplayDataItem> displayDataItems)
        {
            try
            {
                DisplayDataItems = displayDataItems;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message.ToString());
            }
        }

        public static List<(int AgreementNumber, int DeviceData, string Unit)> Get_DisplayDataList()
        {
            try
            {
                // Copies only number, value and unit, so the returned list does not hold the
                // DisplayDataItem objects.
                var DisplayDataList = new List<(int AgreementNumber, int DeviceData, string Unit)>();
                foreach (var item in DisplayDataItems)
                {

                    DisplayDataList.Add((AgreementNumber: item.AgreementNumber, DeviceData: item.DeviceData, Unit: item.Unit));
                }
                return DisplayDataList;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message.ToString());
                // On any failure, including DisplayDataItems being null, the caller gets null
                // rather than an empty list.
                return null;
            }
        }

        #region 更改皮膚(黑白灰)

        /// <summary>
        /// 根據選擇的主題顯示UI畫面與修改樣式
        /// </summary>
        public static void PushTheme(DefaultThemeModel theme,bool showMessageBox = true)
        {
            if (theme == null)
            {
                return;
            }
            try
            {
                // When showMessageBox is false no popup is opened, but the close message is still
                // sent in finally.
                if (showMessageBox)
                { 
                    //傳送訊息至主頁面ShowInPopup，顯示設備連線中視窗
                    Message.Show.Send(CommonText.Sending, CommonText.MessageBoxTitleSending,true);
                }
                string BackgroundPicture = string.Empty;
                // Title and background name both start as the default image name and are
                // overridden only by the theme branches below.
                string BackgroundPictureName = Common.DefaultThemeDisplayImageName;
                string title = Common.DefaultThemeDisplayImageName;
                List<(int AgreementNumber, int DeviceData, string Unit)> DisplayDataList = null;

                // 背景設定
                if (theme.Type == DefaultThemeDisplayType.ThemeImage ||
                    theme.Type == DefaultThemeDisplayType.Image)
                {
                    // The existence check runs on the path as given; the .jpg built below is not
                    // checked before sending.
                    string img = APP_Path + theme.BackgroundPicture;
                    if (BlankHelper.ExistsFile(img))
                    {
                        // The name is taken before the extension swap, so the device-side name
                        // keeps the original extension while the file sent is the .jpg sibling of
                        // the checked .png.
                        BackgroundPicture = BlankHelper.GetFileName(img);
                        img = BlankHelper.GetReplace(img, ".png", ".jpg");
                        // 傳送檔案至機櫃主機 (背景圖片設定)
                        ADBFileHelper.Set_DefaultThemeFile(img, BackgroundPicture);
                    }
                    else
                    {
                        LogHelper.Error(BlankHelper.GetFormatString(CommonText.DefaultThemeFileNotFound, img, CommonText.NotFoundFile));
                    }
                } 
                else if (theme.Type == DefaultThemeDisplayType.Default)
                {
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
                    BackgroundPictureName = theme.CicqLog.ToString();
                }
                // Half-second pause after a possible background file transfer and before the
                // display settings go out to the cabinet.
                Thread.Sleep(500);
                // 機櫃-顯示資訊設定
                DisplayDataList = Get_DisplayDataList();
                // The DefaultThemeNoneed theme only sends the background picture name; the display
                // readings fetched above are not sent for it.
                if (theme.Name == Common.DefaultThemeNoneed)
                {
                    // 外觀2，除了色號設定，不傳送標題檔案
                    ADBFileHelper.Set_BackgroundPicture(BackgroundPicture);
                }
                else
                {
                    // The last argument is passed as 0; the other values are the ones resolved
                    // above, so their defaults reach the device when the theme supplied nothing.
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
                LogHelper.Error(CommonText.ErrorMessage + ex.Message, ex);
            }
            finally
            {
                //關閉連線中視窗
                Message.Show.Send(string.Empty, string.Empty, false);
            }
        }
        #endregion 

        /// <summary>
        /// 顔色代碼轉換
        /// </summary>
        /// <param name="orgColor"></param>
        /// <returns></returns>
        public static string ConvertColor(string orgColor)
        {
            string color = string.Empty;
            try
            {
                // BrushConverter accepts named colours and "#RGB", "#ARGB", "#RRGGBB" or
                // "#AARRGGBB"; anything else throws and the method returns CommonText.Unkown
                // instead of a hex string.
                var forecolor = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom(orgColor));
                color = forecolor.Color.ToString();
                // Color.ToString() normally yields "#AARRGGBB" (9 chars), so for "Red" it gives
                // "#FFFF0000" and Substring(3) drops '#' and alpha to leave "FF0000". The 7-char
                // branch only strips a leading '#'.
                if (color.Length <= 7)
                {
                    color = color.Substring(1);
                }
                else
                {
                    color = color.Substring(3);
                }
                return color;
            }
            catch (Exception ex)
            {
                LogHelper.Error(CommonText.ErrorMessage + ex.Message, ex);
                return CommonText.Unkown;
            }
        }
    }
}
