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
using GalaSoft.MvvmLight.Threading;
using SoldeRo.General;
using System.Timers;
using System.Drawing.Imaging;
using System.Data;
using System.Runtime.InteropServices;
using System.Windows.Media.Animation;
using SoldeRo.Helper;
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
        /// Applies the current theme to the preview. A custom theme is used when
        /// CurCustomeThemeIndexForTheme is not -1, otherwise the built-in theme at CurrentIndex.
        /// Any exception is logged and leaves the preview partly updated.
        /// </summary>
        public static void CheckImageVideoType(ImageVideo image,bool Is_PushFile = false)
        {
            // On the home scroll page XSCTC is hidden first. Only the background-image branches
            // and the settings-page branches below show it again.
            if(CurrentPage== "SoldeRo.View.HomeScrollPage")
            {
                PageXSViewModel.XSCTC.Visibility = System.Windows.Visibility.Collapsed;
            }
            try
            {
                DefaultThemeModel defaultthemeModel;

                DefaultThemeModel CurCustomeTheme = null;

                // A negative index means no custom theme is selected, so CurCustomeTheme stays
                // null.
                if (((MainModel)Data.GetInstance()).CurCustomeThemeIndexForTheme >= 0)
                {
                    // The custom theme is found by matching Url with the selected CustomThemeItems
                    // entry. It is null when no entry matches, which triggers the reload below.
                    CurCustomeTheme = ((MainModel)Data.GetInstance()).CustomDefaultThemeItems.FirstOrDefault(x => x.Url == ((MainModel)Data.GetInstance()).CustomThemeItems[((MainModel)Data.GetInstance()).CurCustomeThemeIndexForTheme].Url);
                }

                if (CurCustomeThemeIndexForTheme == -1)
                {
                    image.ThemeChanged = false;
                    defaultthemeModel = ((MainModel)Data.GetInstance()).defaultTheme_List[((MainModel)Data.GetInstance()).CurrentIndex];

                    // 图片视频Size
                    image.Width = 960;
                    // The preview is always sized to 960 by 540, whatever the theme.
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
                        // A path shorter than four characters makes Substring throw. For "a/b.png"
                        // the value is ".png".
                        fileExt = defaultthemeModel.ImagePath.Substring(defaultthemeModel.ImagePath.Length - 4).ToLower();
                        if (!"".Equals(fileExt) && (Is_PushFile || !defaultthemeModel.ImagePath.Equals(image.Folder)))
                        {
                            Array arrayForFileExt = fileExt.Split('_');
                            fileExt = arrayForFileExt.Length == 0 ? "" : (string)(arrayForFileExt.GetValue(0));
                        }
                    }
                    else if (!"".Equals(defaultthemeModel.VideoPath))
                    {
                        // Video is used only when ImagePath is null or empty. An image path always
                        // wins over a video path.
                        image.Type = ImageVideo.ImageType.Video;
                        image.FileUrl = defaultthemeModel.VideoPath;
                    }
                    else
                    {
                        // With neither image nor video, the method stops here. Size, margin and
                        // stretch are already applied, but the background and border keep their
                        // previous values.
                        return;
                    }

                    // 背景图片
                    image.BgImageFileUrl = defaultthemeModel.BgImagePath;

                    // 颜色
                    image.BgImageColor = defaultthemeModel.BgImageColor;

                    //显示或隐藏图片边框
                    if (defaultthemeModel.BgImagePath != "")
                    {
                        // A background image forces the border visible. The early return keeps the
                        // clearing of BgImageFileUrl and BgImageColor below from running.
                        image.ImageBorderVisible = Visibility.Visible;
                        if(PageXSViewModel.XSCTC!=null)
                        {
                            PageXSViewModel.XSCTC.Visibility = Visibility.Visible;
                        }
                        return;
                    }
                    // With no background image, both background values are cleared, so a colour
                    // never shows on its own.
                    image.BgImageFileUrl = null;
                    image.BgImageColor = null;

                    // The settings page always shows the border. Other pages hide it.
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

                    // When no custom theme matches, the built-in list entry at this index is reset
                    // from its original copy. The lookup is then repeated.
                    if (defaultThemeModelForCustome == null)
                    {
                        ReloadDefaultTheme(CurCustomeThemeIndexForTheme);
                        defaultThemeModelForCustome = ((MainModel)Data.GetInstance()).CustomDefaultThemeItems.FirstOrDefault(x => x.Url == ((MainModel)Data.GetInstance()).CustomThemeItems[((MainModel)Data.GetInstance()).CurCustomeThemeIndexForTheme].Url); ;
                    }

                    ((MainModel)Data.GetInstance()).CustomThemeItems[((MainModel)Data.GetInstance()).CurCustomeThemeIndexForTheme].Url.ToLower();


                    // 图片视频Size
                    image.Width = 960;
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
                        // The same four-character rule applies as for built-in themes. Shorter
                        // paths throw and are logged by the catch.
                        fileExt = defaultThemeModelForCustome.ImagePath.Substring(defaultThemeModelForCustome.ImagePath.Length - 4).ToLower();

                        if (!"".Equals(fileExt) && (Is_PushFile || !image.Folder.Equals(defaultThemeModelForCustome.ImagePath)))
                        {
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
                        image.Type = ImageVideo.ImageType.Video;
                        image.FileUrl = defaultThemeModelForCustome.VideoPath;
                    }
                    else
                    {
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
                SoldeRoLib.Core.Common.Log.GetDefaultLogger().Error("DefaultThemeChangeViewModel CheckImageVideoType 出现错误: " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Replaces defaultTheme_List[themeIndex] with a fresh copy of
        /// defaultTheme_List_Org[themeIndex]. An index outside either list is logged and leaves the
        /// list unchanged.
        /// </summary>
        public static void ReloadDefaultTheme(int themeIndex)
        {
            DefaultThemeModel defaultThemeModelTemp;
            try
            {

                var defaultThemeModelForOrg = ((MainModel)Data.GetInstance()).defaultTheme_List_Org[themeIndex];
                // A new object is built field by field. This way later edits to defaultTheme_List
                // do not reach the stored original.
                defaultThemeModelTemp = new DefaultThemeModel();
                defaultThemeModelTemp.Monitor = defaultThemeModelForOrg.Monitor;
                defaultThemeModelTemp.ImagePath = defaultThemeModelForOrg.ImagePath;
                defaultThemeModelTemp.VideoPath = defaultThemeModelForOrg.VideoPath;
                defaultThemeModelTemp.BgImagePath = defaultThemeModelForOrg.BgImagePath;
                defaultThemeModelTemp.BgImageColor = defaultThemeModelForOrg.BgImageColor;
                defaultThemeModelTemp.PanelMarginx = defaultThemeModelForOrg.PanelMarginx;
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



        public void GetShareData()
        {
            // Each call adds MyTimer_Elapsed again, so calling this twice runs the handler twice
            // per tick. Nothing here starts the timer.
            LkJi3SEX9.Elapsed += MyTimer_Elapsed;
            LkJi3SEX9.AutoReset = true;
            // With AutoReset set to true, the timer fires every 3000 ms, i.e. every three seconds,
            // once running.
            LkJi3SEX9.Interval = 3000;
        }
    }
}
