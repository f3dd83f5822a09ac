/*
 * Handles the connected Android screen from the application class: updating its APK and OTA,
 * reporting whether it is connected, and rotating display themes on a timer. UpdateAPKAndOTA
 * delegates to ADBFileHelper and shows the helper's text. CheckSheBei reads the shared
 * IsConnection, runFlag, isSleep and StopSend21 flags. The theme timer tick changes
 * mainModelData.ThemeIndex, refreshes the current page's image or video, and pushes the chosen
 * theme when connected. OnRecieveTimer restarts Timer_Play if it has stopped.
 */
using System;
using System.IO;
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
        /// 检查并升级屏幕的 APK 和 OTA，显示结果
        /// </summary>
        public static void UpdateAPKAndOTA()
        {
            // The lambda resolves strings by key from the main window's resources, so a main
            // window must exist when this runs.
            string s = ADBFileHelper.UpdateAPKAndOTA(key => (string)Application.Current.MainWindow.FindResource(key));
            // An empty or whitespace-only result shows no message; anything else is shown trimmed.
            if (s.Trim() != string.Empty)
            {
                Message.Show(s.Trim());
            }
        }

        public static bool CheckSheBei()
        {
            bool IsJiaZAi = false;

            // When StopSend21 is set, the check reports not loaded without touching runFlag or
            // IsConnection.
            if (StopSend21)
            {
                return false;
            }

            try
            {
                // While sleeping, a raised runFlag is cleared before the connection is read.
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
                    // When not connected, runFlag is raised and false is returned.
                    runFlag = true;
                    LogHelper.Info("安卓主机加载中。。。。。");
                    IsConnection = false;
                    IsJiaZAi = false;
                }
            }
            catch (Exception ex)
            {
                // Any exception is treated as a lost connection and returns false.
                LogHelper.Error("安卓主机加载中数据异常:" + ex.ToString());
                LogHelper.Info("安卓主机加载中。。。。。");
                IsConnection = false;
                IsJiaZAi = false;
            }
            return IsJiaZAi;
        }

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
                        // Random.Next(_index) yields 0 to _index minus one, so with five themes
                        // (_index 4) the pick is 0 to 3.
                        int random = this.random.Next(_index);
                        if (random < 0 || random >= _index)
                        {
                            random = 0;
                        }
                        index = random;
                    }
                    else
                    {
                        // Sequential mode wraps at _index: with five themes, index 3 steps to 4,
                        // which resets to 0.
                        index = index + 1;
                        if (index >= _index)
                        {
                            index = 0;
                        }
                    }

                    mainModelData.ThemeIndex = index;

                    // Refreshes the image or video of whichever page is showing.
                    if (CurrentPage == "PageXS")
                    {
                        CheckImageVideoType(PageXSViewModel.XSIV, true);
                    }
                    else
                    {
                        CheckImageVideoType(PageYJViewModel.YJIV, true);
                    }

                    int selected = mainModelData.ThemeIndex;
                    // The theme goes to the device only while connected and with an index inside
                    // the list.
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

        static void OnRecieveTimer(object obj, object e)
        {
            // Starts Timer_Play only when it is stopped; a running timer is left alone.
            if (!Timer_Play.IsEnabled)
            {
                Timer_Play.Start();
            }
        }
    }
}
