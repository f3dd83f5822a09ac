/*
 * Handles shutdown and theme pushing for the application. Application_Exit saves config data,
 * stops ADB work, the timers and CPU temperature reading, then asks the adb, ffmpeg and
 * AutoUpdater processes to close. Set_DisplayDataItems stores the display-data items, and
 * Get_DisplayDataList turns them into tuples. PushTheme sends those tuples, with the theme's
 * colours converted by ConvertColor, to ADBFileHelper.PushDefaultTheme. It can also show a loading
 * window while the push runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using SoldeRo.Model;
using SoldeRo.Base;

namespace SoldeRo
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public static void Application_Exit()
        {
            // Config data is saved before anything is stopped or closed, so an exception in a
            // later step cannot prevent the save.
            SaveConfigData();
            ADBFileHelper.StopRunADB();
            Timer_Play.Stop();
            dataTimer.Stop();
            GetCPUTemp.GetCpuClose();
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
                    // Only the first process with this name is asked to close. CloseMainWindow
                    // only sends a close request to the main window and does not kill the process,
                    // so a process without a window keeps running.
                    processes[0].CloseMainWindow();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("CloseADB:" + ex.Message);
            }
        }

        public static void CloseFFmepg()
        {
            try
            {
                var processes = Process.GetProcessesByName("ffmpeg");
                if (processes.Length > 0)
                {
                    // Same approach as CloseADB: only the first ffmpeg process gets a close
                    // request.
                    processes[0].CloseMainWindow();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("CloseFFmepg:" + ex.Message);
            }
        }


        public static void CloseAutoUpdater()
        {
            try
            {
                var processes = Process.GetProcessesByName("AutoUpdater");
                if (processes.Length > 0)
                {
                    // Same approach as CloseADB: only the first AutoUpdater process gets a close
                    // request.
                    processes[0].CloseMainWindow();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("CloseAutoUpdater:" + ex.Message);
            }
        }

        public static void Set_DisplayDataItems(List<DisplayDataItem> displayDataItems)
        {
            try
            {
                // The list reference is stored, not a copy, so later changes the caller makes to
                // its list show up in Get_DisplayDataList.
                DisplayDataItems = displayDataItems;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }

        public static List<(int AgreementNumber, int DeviceData, string Unit)> Get_DisplayDataList()
        {
            try
            {
                var DisplayDataList = new List<(int AgreementNumber, int DeviceData, string Unit)>();
                // If DisplayDataItems is null, this loop throws, the error is logged and null is
                // returned.
                foreach (var item in DisplayDataItems)
                {

                    // Each item keeps its position, and only these three fields are copied into a
                    // named tuple.
                    DisplayDataList.Add((AgreementNumber: item.AgreementNumber, DeviceData: item.DeviceData, Unit: item.Unit));
                }
                return DisplayDataList;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
                return null;
            }
        }

        #region 更改皮膚(黑白灰)

        /// <summary>
        /// 根據選擇的主題顯示UI畫面與修改樣式
        /// </summary>
        public static void PushTheme(DefaultThemeModel theme,bool showMessageBox = true)
        {
            // A null theme returns before the loading window is opened, so the finally block never
            // runs for it.
            if (theme == null)
            {
                return;
            }
            try
            {
                // When showMessageBox is false no popup is opened.
                if (showMessageBox)
                { 
                    //顯示設備連線中視窗
                    DisplayLoadingImg("切换主题中", "请耐心等待......", true);
                }
                // Get_DisplayDataList returns null on failure, so an empty list is passed instead.
                ADBFileHelper.PushDefaultTheme(theme, Get_DisplayDataList() ?? new List<(int AgreementNumber, int DeviceData, string Unit)>(), ConvertColor(theme.BackgroundColors), ConvertColor(theme.FontColors));
            }
            catch (Exception ex)
            {
                LogHelper.Error("PushTheme: " + ex.Message, ex);
            }
            finally
            {
                //關閉連線中視窗
                if (showMessageBox)
                {
                    // Because this is in finally, the loading window closes even when the push
                    // throws, but only if it was opened above.
                    DisplayLoadingImg("", "", false);
                }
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
                // "#AARRGGBB"; anything else throws and the method returns an empty string
                // instead of a hex string.
                var forecolor = (System.Windows.Media.SolidColorBrush)(new System.Windows.Media.BrushConverter().ConvertFrom(orgColor));
                // Color.ToString gives "#AARRGGBB". For example, "Red" becomes "#FFFF0000", which
                // has length 9, so the else branch drops "#FF" and leaves "FF0000". Any alpha byte
                // is discarded the same way.
                color = forecolor.Color.ToString();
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
                LogHelper.Error("ConvertColor: " + ex.Message, ex);
                // On failure an empty string is returned, and PushTheme passes that empty string
                // on as the colour.
                return string.Empty;
            }
        }
    }
}
