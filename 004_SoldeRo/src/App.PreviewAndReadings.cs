/*
 * These App members drive the theme preview and the once-a-second sensor push. CheckImageVideoType
 * picks a DefaultThemeModel from mainModelData, either the preset at ThemeIndex or a saved copy
 * found by title, and copies its overlay name, colours, file path, media type and stretch into an
 * ImageVideo. ReloadDefaultTheme swaps a preset in defaultTheme_List for a fresh object built from
 * the matching entry in defaultTheme_List_Org. GetShareData starts the timer whose handler calls
 * ADBFileHelper.SensorPass. Each method catches and logs exceptions instead of passing them on.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using SoldeRo.UserControls;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Threading;
using SoldeRo.View;
using SoldeRo.ViewModel;
using System.Xml.Serialization;
using SoldeRo.Model;
using SoldeRo.Base;
using System.IO;
using GalaSoft.MvvmLight.Threading;
using System.Timers;
using System.Drawing.Imaging;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Media.Animation;
using System.Security.Policy;
using System.CodeDom.Compiler;
using Microsoft.Win32;
using System.Xml.Schema;

namespace SoldeRo
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Applies the current theme to the preview: the preset at ThemeIndex, or, with no preset
        /// selected, the saved copy whose title is the selected custom theme's name. Any exception
        /// is logged and leaves the preview partly updated.
        /// </summary>
        public static void CheckImageVideoType(ImageVideo image,bool Is_PushFile = false)
        {
            try
            {
                DefaultThemeModel defaultthemeModel;
                // A non-negative ThemeIndex means a preset is selected; any negative value falls
                // through to the custom-theme lookup.
                if (mainModelData.ThemeIndex >= 0)
                {
                    defaultthemeModel = mainModelData.defaultTheme_List[mainModelData.ThemeIndex];
                }
                else
                {
                    // An out-of-range CustomThemeIndex throws here, and the catch below logs it.
                    string title = mainModelData.CustomThemeItems[mainModelData.CustomThemeIndex].Name;
                    // Matching is by title only, so if several saved copies share a title the
                    // first one wins.
                    defaultthemeModel = mainModelData.CustomDefaultThemeItems.FirstOrDefault(x => x.ThemeTitle == title);
                    if (defaultthemeModel == null)
                    {
                        // With no saved copy for the title, the method returns before touching the
                        // image at all.
                        return;
                    }
                }

                // 叠加层：预设 Index 0-7 对应 UCTheme1-8，自定义用空白层。ThemeName 要在 ThemeIndex 之前设置；
                // 保存的副本 ThemeIndex 都是 -1，所以先设一个别的值，每次选择都切换叠加层
                image.ThemeName = defaultthemeModel.Index < 8 ? "UCTheme" + (defaultthemeModel.Index + 1) : "UCThemeBlank";
                image.ThemeIndex = int.MinValue;
                image.ThemeIndex = mainModelData.ThemeIndex;

                // 颜色
                image.FontColors = defaultthemeModel.FontColors;

                // 图片视频类型：纯色背景没有文件
                if (defaultthemeModel.Type == DefaultThemeDisplayType.Color)
                {
                    // A colour theme sets only the background colours; SourceUrl and ImgType keep
                    // whatever the previous theme left.
                    image.BackgroundColors = defaultthemeModel.BackgroundColors;
                }
                else if (!string.IsNullOrEmpty(defaultthemeModel.ImageFilePath))
                {
                    image.SourceUrl = "\\" + defaultthemeModel.ImageFilePath;
                    // Lower-casing makes the check case-insensitive, e.g. "clip.MOV" gives ".mov"
                    // and a Video type; every other extension, such as ".gif", is treated as an
                    // Image.
                    string fileExt = Path.GetExtension(defaultthemeModel.ImageFilePath).ToLower();
                    image.ImgType = fileExt == ".mp4" || fileExt == ".mpg" || fileExt == ".mov" ? ImageVideo.ImageType.Video : ImageVideo.ImageType.Image;
                }

                // 图片缩放
                image.Stretch = ImageVideo.StretchType.Fill;
            }
            catch (Exception ex)
            {
                LogHelper.Error("CheckImageVideoType 出现错误: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Restores the preset at themeIndex in defaultTheme_List from the stored originals in
        /// defaultTheme_List_Org.
        /// </summary>
        public static void ReloadDefaultTheme(int themeIndex)
        {
            DefaultThemeModel defaultThemeModelTemp;
            try
            {

                // An out-of-range themeIndex throws before the list is changed, so the catch
                // leaves defaultTheme_List as it was.
                var defaultThemeModelForOrg = mainModelData.defaultTheme_List_Org[themeIndex];
                // A new object is built so the item placed in defaultTheme_List is separate from
                // the entry in defaultTheme_List_Org.
                defaultThemeModelTemp = new DefaultThemeModel();
                defaultThemeModelTemp.ThemeTitle = defaultThemeModelForOrg.ThemeTitle;
                defaultThemeModelTemp.ThemeName = defaultThemeModelForOrg.ThemeName;
                defaultThemeModelTemp.Index = defaultThemeModelForOrg.Index;
                defaultThemeModelTemp.ThemeIndexForDevice = defaultThemeModelForOrg.ThemeIndexForDevice;
                defaultThemeModelTemp.ImageFilePath = defaultThemeModelForOrg.ImageFilePath;
                defaultThemeModelTemp.ThumbImageFilePath = defaultThemeModelForOrg.ThumbImageFilePath;
                defaultThemeModelTemp.FontColors = defaultThemeModelForOrg.FontColors;
                defaultThemeModelTemp.BackgroundColors = defaultThemeModelForOrg.BackgroundColors;
                defaultThemeModelTemp.Angle = defaultThemeModelForOrg.Angle;
                defaultThemeModelTemp.Type = defaultThemeModelForOrg.Type;
                // Removing and then inserting at the same index keeps the preset's position and
                // the list's count.
                mainModelData.defaultTheme_List.RemoveAt(themeIndex);
                mainModelData.defaultTheme_List.Insert(themeIndex, defaultThemeModelTemp);


            }
            catch (Exception ex)
            {
                LogHelper.Error("ReloadDefaultTheme 出现错误: " + ex.Message, ex);
            }
        }

        public void GetShareData()
        {
            // Each call adds MyTimer_Elapsed again, so calling this twice runs the handler twice
            // per tick.
            dataTimer = new System.Timers.Timer();
            dataTimer.Elapsed += MyTimer_Elapsed;
            dataTimer.AutoReset = true;
            // With AutoReset set to true, the timer fires every 1000 ms, i.e. every second, once
            // running.
            dataTimer.Interval = 1000;
            // Elapsed is raised on a thread-pool thread, so the handler runs off the UI thread.
            dataTimer.Start();
        }

        /// <summary>
        /// 每秒读取传感器数据，连接且未停止发送时写入屏端（0x15）；屏端的回复决定是否仍连接
        /// </summary>
        private void MyTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The third argument is true only while connected and StopSend21 is false;
                // otherwise the reading is taken but not written to the screen.
                ADBFileHelper.SensorPass(shareData, mainModelData.Temperature, IsConnection && !StopSend21);
            }
            catch (Exception ex)
            {
                // Catching here keeps a failed send from escaping the timer callback; the next
                // tick tries again.
                LogHelper.Error("发送硬件数据异常:" + ex.Message, ex);
            }
        }
    }
}
