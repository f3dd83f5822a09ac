/*
 * Backs a theme and playback settings page: it loads play settings, edits the currently selected
 * preset theme's colours, image or video, and submits, removes or previews default and custom
 * themes through the shared App.mainModelData. MainLoad and GridMainVideoLoad store the page's
 * preview control, custom-theme control and combo box in static fields, and the editing, submit
 * and delete commands then work on those shared references. A ThemeIndex of zero or more means a
 * preset from defaultTheme_List is active; a negative one means the combo's custom entry is. Edits
 * set the preview's ThemeChanged flag, and SubmitClick reads it to decide whether to store a
 * timestamped copy of the edited preset as a new custom theme.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Panuon.UI.Silver;
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeRo.Base;
using SoldeRo.Model;
using SoldeRo.UserControls;
using SoldeRo.View;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ImageType = SoldeRo.UserControls.ImageVideo.ImageType;
using Application = System.Windows.Application;
using System.Windows.Controls;
using System.ComponentModel;
using System.IO;

namespace SoldeRo.ViewModel
{
    public class PageXSViewModel
    {
        /// <summary>
        /// Shared preview control, set by MainLoad and again by GridMainVideoLoad; its ThemeChanged
        /// flag carries "the preset was edited" from the colour and file handlers to SubmitClick.
        /// </summary>
        public static ImageVideo XSIV;
        /// <summary>
        /// Page control captured in MainLoad; DelCurCustomThemeClick collapses it once the last
        /// custom theme has been deleted.
        /// </summary>
        public static CustomThemeControl XSCTC;
        /// <summary>
        /// Holds ThemeComboxItem entries from CustomThemeItems; an entry with an empty FilePath
        /// stands for a saved preset copy in CustomDefaultThemeItems, looked up by its Name equal
        /// to the copy's ThemeTitle.
        /// </summary>
        public static ComboBox _customThemeCombobox;
        public Model.PageXSModel pageXSModel { get; set; }
        public ICommand GridMainVideoLoadCommand { get; set; }
        public ICommand XunHuanClickCommand { get; set; }
        public ICommand RandomClickCommand { get; set; }
        public ICommand SubmitClickCommand { get; set; }
        public ICommand MainLoadCommand { get; set; }
        public ICommand MainUnLoadCommand { get; set; }
        public ICommand FontColorClickCommand { get; set; }
        public ICommand SolidBackgroundClickCommand { get; set; }
        public ICommand BackgroundImageClickCommand { get; set; }
        public ICommand SelectVideoClickCommand { get; set; }
        public ICommand DelVideoClickCommand { get; set; }
        public ICommand DelCurCustomThemeCommand { get; set; }
        public ICommand HuaShiDuClickCommand { get; set; }
        string ApplicationName;
        string ApplicationExecutable;
       
        public PageXSViewModel()
        {
            // BaseDirectory ends in a path separator, so with a base of C:\App\ and a process name
            // X the result is C:\App\X.exe.
            ApplicationExecutable = System.AppDomain.CurrentDomain.BaseDirectory.Replace(@"\", "\\") + ProcessHelper.ProcessName + ".exe";
            ApplicationName = System.AppDomain.CurrentDomain.BaseDirectory.Replace(@"\", "\\") + ProcessHelper.ConvertToUpper(ProcessHelper.ProcessName);
            try
            {
                // Keeps pageXSModel.PlayType in step with the shared data, so changes made by
                // XunHuanClick, RandomClick, SubmitClick or SelectFile reach the page through this
                // handler.
                App.mainModelData.PropertyChanged += Data_PropertyChanged;
                SubmitClickCommand = new RelayCommand<MediaElement>(SubmitClick);
                HuaShiDuClickCommand = new RelayCommand<Switch>(HuaShiDuClick);
                SelectVideoClickCommand = new RelayCommand(SelectVideoClick);
                BackgroundImageClickCommand = new RelayCommand(BackgroundImageClick);
                FontColorClickCommand = new RelayCommand(FontColorClick);
                SolidBackgroundClickCommand = new RelayCommand(SolidBackgroundClick);
                // The model must exist before ConfigInit, because LoadConfig writes straight into
                // it.
                pageXSModel = new Model.PageXSModel();
                RandomClickCommand = new RelayCommand<Switch>(RandomClick);
                XunHuanClickCommand = new RelayCommand<Switch>(XunHuanClick);
                MainUnLoadCommand = new RelayCommand(MainUnLoad);
                DelVideoClickCommand = new RelayCommand(DelVideoClick);
                GridMainVideoLoadCommand = new RelayCommand<ImageVideo>(GridMainVideoLoad);
                MainLoadCommand = new RelayCommand<object>(MainLoad);
                DelCurCustomThemeCommand = new RelayCommand(DelCurCustomThemeClick);
                // Runs last so that every command and the model are in place if loading the
                // configuration fails and only the error is logged.
                ConfigInit();
            }
            catch (Exception ex)
            {
                LogHelper.Error("PageXSViewModel时发生了错误" + ex.Message, ex);
            }
        }
        private void Data_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Only PlayType is mirrored; other property changes on the shared data are ignored
                // here.
                if (e.PropertyName=="PlayType")
                {
                    pageXSModel.PlayType = App.mainModelData.PlayType;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }

        public void LoadConfig()
        {
            try
            {
                // PlayType and BrightnessIndex come from the shared data, while the play mode and
                // its file are read from the XML configuration.
                pageXSModel.PlayType = App.mainModelData.PlayType;
                string PlayMode;
                string playModeFile;
                PlayMode = XmlHelper.PlayMode();
                pageXSModel.PlayMode = PlayMode;
                playModeFile = XmlHelper.PlayModeFile();
                pageXSModel.PlayModeFile = playModeFile;
                pageXSModel.BrightnessIndex = App.mainModelData.BrightnessIndex;
            }
            catch (Exception ex)
            {
                LogHelper.Error("LoadConfig时发生了错误" + ex.Message, ex);
            }
        }
        /// <summary>
        /// 提交设置界面
        /// </summary>
        public void SubmitClick(MediaElement met)
        {
            try
            {                
                // Both play switches are reset and PlayType set to PlayTypeWay.关闭 before the
                // connection check, so they are switched off even when nothing else is submitted.
                pageXSModel.RandomPlay = false;
                pageXSModel.LoopPlay = false;
                App.mainModelData.PlayType = PlayTypeWay.关闭;
                // Without a connection nothing is saved or pushed.
                if (!App.IsConnection) return;
                if (App.mainModelData.ThemeIndex >= 0)
                {
                    Model.DefaultThemeModel defaultThemeModel = App.mainModelData.defaultTheme_List[App.mainModelData.ThemeIndex];
                    // The custom preset (自定义) with a colour background has no file of its own. Its
                    // current preview is rendered to a timestamped jpg under tempPic so that
                    // ImageFilePath is set before the empty check below.
                    if (defaultThemeModel.ThemeName == "自定义" && defaultThemeModel.Type == DefaultThemeDisplayType.Color && XSIV != null)
                    {
                        FrameworkElement content = XSIV.Content as FrameworkElement;
                        if (content == null) return;
                        // The yyyyMMddHHmmssffff stamp goes down to ten-thousandths of a second,
                        // which keeps names from quick successive submissions apart; the path is
                        // relative to App.APP_Path.
                        string fileName = @"tempPic\" + DateTime.Now.ToString("yyyyMMddHHmmssffff") + ".jpg";
                        // The preview content is rendered at its current on-screen size, so a
                        // content with zero actual size has nothing to capture.
                        CommFuns2.ToBitmap(content, (int)content.ActualWidth, (int)content.ActualHeight, 0, 0).Save(App.APP_Path + fileName);
                        defaultThemeModel.ImageFilePath = fileName;
                    }
                    if (string.IsNullOrEmpty(defaultThemeModel.ImageFilePath))
                    {
                        Message.Show((string)Application.Current.FindResource("NoThemeImage"));
                        return;
                    }
                    // Recorded for the preset first; the ThemeChanged branch below overwrites both
                    // values with the new custom entry.
                    App.mainModelData.LastThemeIndex = App.mainModelData.ThemeIndex;
                    App.mainModelData.LastThemeType = ThemeType.DefaultTheme;
                    if (XSIV.ThemeChanged)
                    {
                        // The copy gets a title of ThemeName, "-" and a timestamp, and that title
                        // is the only link between the combo entry and the copy.
                        Model.DefaultThemeModel customTheme = getCustomDefaultThemeItems(defaultThemeModel);
                        App.mainModelData.CustomDefaultThemeItems.Add(customTheme);
                        App.SaveCustomThemeConfigData();
                        MessageBus.Instance.Publish("VideoUrl", customTheme.ThemeTitle);
                        // The copy is listed in the combo by its title, so LastThemeIndex, taken
                        // from CustomThemeItems.Count, points at it.
                        App.mainModelData.CustomThemeItems.Add(new ThemeComboxItem { Name = customTheme.ThemeTitle, FilePath = "" });
                        RefreshCombox();
                        // The entry was just appended, so with four entries now in the list it is
                        // at index 3, which becomes LastThemeIndex.
                        App.mainModelData.LastThemeIndex = App.mainModelData.CustomThemeItems.Count - 1;
                        App.mainModelData.LastThemeType = ThemeType.CustomTheme;
                    }
                    App.SaveConfigData();
                    // The edited preset itself is pushed, not the copy stored above.
                    App.PushTheme(defaultThemeModel, true);
                }
                else if (_customThemeCombobox != null)
                {
                    // Custom path: CustomThemeIndex is saved as the last theme before the selected
                    // entry is resolved.
                    App.mainModelData.LastThemeIndex = App.mainModelData.CustomThemeIndex;
                    App.mainModelData.LastThemeType = ThemeType.CustomTheme;
                    App.SaveConfigData();
                    ThemeComboxItem themeComboxItem = (ThemeComboxItem)_customThemeCombobox.SelectedItem;
                    // An empty FilePath means a stored preset copy, found by title with the first
                    // match; if no copy has that title, nothing is pushed.
                    if (themeComboxItem.FilePath == "")
                    {
                        var customTheme = App.mainModelData.CustomDefaultThemeItems.FirstOrDefault(theme => theme.ThemeTitle == themeComboxItem.Name);
                        if (customTheme != null)
                        {
                            App.PushTheme(customTheme, true);
                        }
                    }
                    else
                    {
                        // Any other entry is a file-based custom theme and is pushed through
                        // PushCustomeTheme.
                        App.PushCustomeTheme(themeComboxItem);
                    }
                }
                else
                {
                    // Reached when no preset is selected and the combo box has not been captured,
                    // so nothing is submitted.
                    LogHelper.Debug("用户切换了主题");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }
        //获得自定义主题数据
        private DefaultThemeModel getCustomDefaultThemeItems(DefaultThemeModel x)
        {
            // Field-by-field copy with a new unique title; string and reference fields are shared
            // with the source, and null is returned after logging any exception.
            try
            {
                var ThemeModel = new DefaultThemeModel();
                ThemeModel.ThemeTitle = x.ThemeName + "-" + DateTime.Now.ToString("yyyyMMddHHmmssffff");
                ThemeModel.ThemeName = x.ThemeName;
                ThemeModel.Index = x.Index;
                ThemeModel.ThemeIndexForDevice = x.ThemeIndexForDevice;
                ThemeModel.ImageFilePath = x.ImageFilePath;
                ThemeModel.ThumbImageFilePath = x.ThumbImageFilePath;
                ThemeModel.FontColors = x.FontColors;
                ThemeModel.BackgroundColors = x.BackgroundColors;
                ThemeModel.Angle = x.Angle;
                ThemeModel.Type = x.Type;
                return ThemeModel;
            }
            catch (Exception ex)
            {
                LogHelper.Error("getCustomDefaultThemeItems时发生了错误" + ex.Message, ex);
                return null;
            }
        }      
        public void GridMainVideoLoad(ImageVideo met)
        {
            try
            {
                // The control passed in replaces the one MainLoad stored, so later handlers act on
                // this instance.
                XSIV = met;
                // A corner radius of 125 is half the 250 width and height, so the preview is drawn
                // as a circle.
                met.CornerRadius = 125;
                met.MyWidth = 250;
                met.MyHeight = 250;
                if (App.mainModelData.ThemeIndex >= 0)
                {
                    string currentUrl = App.mainModelData.defaultTheme_List[App.mainModelData.ThemeIndex].ImageFilePath;
                    // For .mp4 and .mpg presets (matched case-sensitively), playback resumes at
                    // App.CurrentTimSpan, which is then reset to zero so the saved position is
                    // used once.
                    if (currentUrl.EndsWith(".mp4"))
                    {
                        met.MyVideo.Position = App.CurrentTimSpan;
                        App.CurrentTimSpan = new TimeSpan(0, 0, 0);
                    }
                    else if (currentUrl.EndsWith(".mpg"))
                    {
                        met.MyVideo.Position = App.CurrentTimSpan;
                        App.CurrentTimSpan = new TimeSpan(0, 0, 0);
                    }
                }
                // A positive CustomThemeIndex within the combo's range selects that entry; an
                // index of 0 or below instead marks this page as current and refreshes the preview
                // from the active theme.
                if (App.mainModelData.CustomThemeIndex > 0)
                {
                    if (_customThemeCombobox.Items.Count > App.mainModelData.CustomThemeIndex)
                    {
                        _customThemeCombobox.SelectedIndex = App.mainModelData.CustomThemeIndex;
                    }
                }
                else
                {
                    App.CurrentPage = "PageXS";
                    App.CheckImageVideoType(met, false);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }


        public void XunHuanClick(Switch met)
        {
            try
            {
                // A null IsChecked counts as off.
                bool isValid = met.IsChecked.GetValueOrDefault();
                if (isValid)
                {
                    // XunHuanClick and RandomClick both write the single PlayType, so turning one
                    // on replaces the other, and turning either off sets PlayTypeWay.关闭 whichever
                    // mode was active.
                    App.mainModelData.PlayType = PlayTypeWay.列表顺序循环播放;
                }
                else
                {
                    App.mainModelData.PlayType = PlayTypeWay.关闭;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }
        public void RandomClick(Switch met)
        {
            try
            {
                bool isValid = met.IsChecked.GetValueOrDefault();
                if (isValid)
                {
                    App.mainModelData.PlayType = PlayTypeWay.随机播放;
                }
                else
                {
                    App.mainModelData.PlayType = PlayTypeWay.关闭;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }
        public void HuaShiDuClick(Switch st)
        {
            try
            {
                // The switch maps onto Temperature as on to 0 and off to 1; MainLoad maps it back
                // the same way.
                bool isValid = st.IsChecked.GetValueOrDefault();
                if (isValid)
                {
                    App.mainModelData.Temperature = 0;
                }
                else
                {
                    App.mainModelData.Temperature = 1;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }
        public void MainLoad(object page)
        {
            try
            {
                // A page that is not a PageXS gives null, the next line throws, and the error is
                // only logged, leaving the static fields unchanged.
                PageXS pageXS = page as PageXS;              
                XSIV = pageXS.myImg;
                XSCTC = pageXS.customThemeControl;
                _customThemeCombobox = pageXS.customThemeCombobox;
                int temperature = App.mainModelData.Temperature;
                // A Temperature other than 0 or 1 leaves IsHuaShiDu as it was.
                if (temperature == 0)
                {
                    pageXSModel.IsHuaShiDu= true;
                }
                else if (temperature == 1)
                {
                    pageXSModel.IsHuaShiDu = false;
                }
            }
            catch (Exception ex)
            {                
                LogHelper.Error("MainLoad时发生了错误" + ex.Message, ex);
            }
        }
        public void MainUnLoad()
        {

        }
        private void ConfigInit()
        {
            LoadConfig();
        }
        /// <summary>
        /// 自定义字体颜色
        /// </summary>
        public void FontColorClick()
        {
            try
            {
                // Cancelling the dialog leaves the theme untouched.
                System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog();
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Copies all four channels, alpha included, from the dialog's colour into a
                    // WPF Color.
                    System.Windows.Media.Color NewTitleColor = System.Windows.Media.Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B);
                    SolidColorBrush solidColorBrush = new SolidColorBrush(NewTitleColor);
                    
                    // Edits the preset at ThemeIndex in place, so ThemeIndex must be a valid
                    // index; the brush's string form is a hex ARGB value, for example #FFFF0000
                    // for opaque red.
                    App.mainModelData.defaultTheme_List[App.mainModelData.ThemeIndex].FontColors = solidColorBrush.ToString();
                    App.CheckImageVideoType(XSIV, false);
                    // Marks the preset as edited so the next submit stores a custom copy.
                    XSIV.ThemeChanged = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }
        /// <summary>
        /// 自定义背景颜色
        /// </summary>
        public void SolidBackgroundClick()
        {
            try
            {
                System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog();
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    System.Windows.Media.Color color_ = System.Windows.Media.Color.FromArgb(dialog.Color.A, dialog.Color.R, dialog.Color.G, dialog.Color.B);
                    SolidColorBrush solidColorBrush = new SolidColorBrush(color_);
                    App.mainModelData.defaultTheme_List[App.mainModelData.ThemeIndex].BackgroundColors = solidColorBrush.ToString();
                    // Switching Type to Color makes the preset display its background colour, and
                    // it is this Type that SubmitClick checks before rendering the 自定义 preset to a
                    // file.
                    App.mainModelData.defaultTheme_List[App.mainModelData.ThemeIndex].Type = DefaultThemeDisplayType.Color;
                    App.CheckImageVideoType(XSIV, false);
                    XSIV.ThemeChanged = true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.Message);
            }
        }
        /// <summary>
        /// 选择背景图片
        /// </summary>
        public void SelectFile(ImageType type)
        {
            try
            {
                // Playback mode is switched off as soon as a file is to be chosen, even if the
                // dialog is then cancelled.
                App.mainModelData.PlayType = PlayTypeWay.关闭;
                string pathS;
                //从启动路径中初始化
                System.Windows.Forms.OpenFileDialog FileDialog = new System.Windows.Forms.OpenFileDialog();

                // Only Image and Video set a filter; any other value leaves the dialog unfiltered.
                switch (type)
                {
                    case ImageType.Image:
                        FileDialog.Filter = "图片文件(*.jpg;*.jpeg;*.png)|*.jpg;*.jpeg;*.png";
                        break;
                    case ImageType.Video:
                        FileDialog.Filter = "视频文件(*.mp4;*.mpg;*.mov;*.avi)|*.mp4;*.mpg;*.mov;*.avi";
                        break;
                }
                //指定默认目录
                FileDialog.InitialDirectory = System.Windows.Forms.Application.StartupPath.Replace(@"\", "\\") + StaticConfig.ShareImageType;
                int? w;
                int? h;
                if (FileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Files larger than 1,024,000,000 bytes are refused before any copy or dialog.
                    if (new FileInfo(FileDialog.FileName).Length > 1024000000L)
                    {
                        Message.Show((string)Application.Current.FindResource("FileTooLarge"));
                        return;
                    }
                    PlayFile playFile = new PlayFile();
                    // The lower-cased name is checked, so .MP4 is treated like .mp4; .avi files,
                    // although offered by the video filter, take the image branch through PageTZ.
                    if (FileDialog.FileName.ToLower().EndsWith(".mp4") || FileDialog.FileName.ToLower().EndsWith(".mpg") || FileDialog.FileName.ToLower().EndsWith(".mov"))
                    {
                        VideoHelper.GetMovWidthAndHeight(FileDialog.FileName, out w, out h);
                        // Only a frame larger than 1920x1080 in both dimensions, in either
                        // orientation, is refused: 2560x1440 is rejected, while 1920x1080 and
                        // 2000x1000 are accepted.
                        if ((w > 1920 && h > 1080) || (w > 1080 && h > 1920))
                        {
                            Message.Show((string)Application.Current.FindResource("VideoResolutionTooLarge"));
                            return;
                        }
                        string extension = Path.GetExtension(FileDialog.FileName).ToLower();
                        string pathADD = DateTime.Now.ToString("yyyyMMddHHmmssffff") + extension;
                        // The video is copied into tempPic under a timestamped name with its
                        // original extension, and the relative path is what is stored and listed.
                        string pathD = AppDomain.CurrentDomain.BaseDirectory.Replace(@"\", "\\") + @"tempPic\" + pathADD;
                        File.Copy(FileDialog.FileName, pathD);
                        pathS = @"tempPic\" + pathADD;
                        playFile.FileUrl = pathS;
                        App.mainModelData.VideoList.Add(pathS);
                    }
                    else
                    {                                              
                        // Images go through the PageTZ dialog, which supplies the final path;
                        // cancelling it returns without changing the theme.
                        PageTZ pageTZ = new PageTZ(FileDialog.FileName);
                        if (pageTZ.ShowDialog() == true)
                        {
                            pathS = pageTZ.ImageVideoUrl;
                        }
                        else
                        {
                            return;
                        }
                        playFile.FileUrl = pathS;
                        App.mainModelData.VideoList.Add(pathS);
                    }

                    // Both branches store the path and set Type to Image, video included, which
                    // takes the preset out of Color mode.
                    App.mainModelData.defaultTheme_List[App.mainModelData.ThemeIndex].ImageFilePath = playFile.FileUrl;
                    App.mainModelData.defaultTheme_List[App.mainModelData.ThemeIndex].Type = DefaultThemeDisplayType.Image;
                    // The configuration is saved before the preview is refreshed from the updated
                    // preset.
                    App.SaveConfigData();
                    App.CheckImageVideoType(XSIV, false);
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex.ToString());
            }
            // Outside the try, so it also runs after a logged exception, but not after the early
            // returns above, such as a cancelled dialog or a refused file.
            XSIV.ThemeChanged = true;
        }
        public void BackgroundImageClick()
        {
            SelectFile(ImageType.Image);
        }
        public void SelectVideoClick()
        {
            SelectFile(ImageType.Video);
        }

        public void DelVideoClick()
        {          
            // Only allowed while a preset is active; otherwise the user is told and no window
            // opens.
            if (App.mainModelData.ThemeIndex < 0)
            {
                Message.Show((string)Application.Current.FindResource("NotDefaultTheme"));
                return;
            }
            PageFL p = new PageFL();
            // Owned by App.modeview and shown modally, so this handler waits until the window
            // closes.
            p.Owner = App.modeview;
            p.ShowDialog();
        }

        public void DelCurCustomThemeClick()
        {
            // Presets cannot be deleted; only the combo's custom entries can.
            if (App.mainModelData.ThemeIndex >= 0)
            {
                Message.Show((string)Application.Current.FindResource("CannotDeleteDefaultTheme"));
                return;
            }
            // Only No cancels; the combo must also have been captured for deletion to go on.
            if (Message.Show((string)Application.Current.FindResource("DeleteThemeConfirm"), MessageBoxButton.YesNo) == MessageBoxResult.No) return;
            if (_customThemeCombobox == null) return;

            // The position before removal is kept so a neighbouring entry can be chosen
            // afterwards.
            int currentIndex = _customThemeCombobox.SelectedIndex;
            Model.ThemeComboxItem themeComboxItem = ((ThemeComboxItem)_customThemeCombobox.SelectedItem);
            if (themeComboxItem.FilePath == "")
            {
                Model.DefaultThemeModel f = App.mainModelData.CustomDefaultThemeItems.FirstOrDefault(theme => theme.ThemeTitle == themeComboxItem.Name);
                if (f != null)
                {
                    App.mainModelData.CustomDefaultThemeItems.Remove(f);
                    App.mainModelData.CustomThemeItems.Remove(themeComboxItem);
                    RefreshCombox();
                    App.SaveCustomThemeConfigData();
                    // The copy's file is removed from VideoList; names that are not .jpg or .png
                    // are recorded in DeleteFile.xml rather than deleted here, and image files are
                    // left as they are.
                    App.mainModelData.VideoList.Remove(f.ImageFilePath);
                    string filePath = App.APP_Path + f.ImageFilePath;
                    if (!filePath.ToLower().EndsWith(".jpg") && !filePath.ToLower().EndsWith(".png"))
                    {
                        XmlHelper.WriteDeleteFile(App.APP_Path + @"config\DeleteFile.xml", Path.GetFileName(f.ImageFilePath));
                    }
                }
            }
            else
            {
                try
                {
                    App.mainModelData.CustomThemeItems.Remove(themeComboxItem);
                    RefreshCombox();
                    // File-based entries map to tempPic\Name.jpg and .png, and both are deleted
                    // because either may exist.
                    string filePath = App.APP_Path + @"tempPic\" + themeComboxItem.Name;
                    File.Delete(filePath + ".jpg");
                    File.Delete(filePath + ".png");
                }
                catch (Exception ex)
                {
                    LogHelper.Error("删除自定义主题时发生了错误" + ex.Message, ex);
                    // On failure the method stops before the success message and any change of
                    // selection.
                    return;
                }
            }

            Message.Show((string)Application.Current.FindResource("DeleteThemeSuccess"));
            // The selection is cleared first so the new index below is applied as a change.
            _customThemeCombobox.SelectedIndex = -1;
            // With entries [A, B, C]: deleting A at index 0 selects index 0 (B), deleting C at
            // index 2 (now equal to Count) selects index 1 (B), and deleting B at index 1 selects
            // index 1 (C).
            if (App.mainModelData.CustomThemeItems.Count > 0)
            {
                if (currentIndex == 0)
                {
                    App.mainModelData.ThemeIndex = -1;
                    App.mainModelData.CustomThemeIndex = 0;
                    _customThemeCombobox.SelectedIndex = App.mainModelData.CustomThemeIndex;
                }
                else if (currentIndex == App.mainModelData.CustomThemeItems.Count)
                {
                    App.mainModelData.ThemeIndex = -1;
                    App.mainModelData.CustomThemeIndex = currentIndex - 1;
                    _customThemeCombobox.SelectedIndex = App.mainModelData.CustomThemeIndex;
                }
                else
                {
                    // Here currentIndex is neither 0 nor Count, so the condition holds whenever
                    // the deleted entry was in range, and the entry that moved into its slot is
                    // selected.
                    App.mainModelData.CustomThemeIndex = currentIndex < App.mainModelData.CustomThemeItems.Count ? currentIndex : currentIndex - 1;
                    _customThemeCombobox.SelectedIndex = App.mainModelData.CustomThemeIndex;
                    App.mainModelData.ThemeIndex = -1;
                }
                // The new custom selection becomes the last theme and is saved before being
                // pushed.
                App.CheckImageVideoType(XSIV, false);
                App.mainModelData.LastThemeIndex = App.mainModelData.CustomThemeIndex;
                App.mainModelData.LastThemeType = ThemeType.CustomTheme;
                App.SaveConfigData();

                // The newly selected entry is resolved the same way SubmitClick does: by title
                // lookup for an empty FilePath, otherwise as a file-based theme.
                Model.ThemeComboxItem themeComboxItem2 = ((ThemeComboxItem)_customThemeCombobox.SelectedItem);
                if (themeComboxItem2.FilePath == "")
                {
                    Model.DefaultThemeModel customTheme = App.mainModelData.CustomDefaultThemeItems.FirstOrDefault(theme => theme.ThemeTitle == themeComboxItem2.Name);
                    if (customTheme != null)
                    {
                        App.PushTheme(customTheme, true);
                    }
                }
                else
                {
                    App.PushCustomeTheme(themeComboxItem2);
                }
            }
            else
            {
                // No custom themes are left, so preset 0 becomes active, the preview is cleared
                // and shown, and the custom-theme control is hidden.
                App.mainModelData.ThemeIndex = 0;
                App.mainModelData.CustomThemeIndex = -1;
                XSIV.ThemeIndex = -1;
                XSIV.SourceUrl = "";
                App.CheckImageVideoType(XSIV, true);
                XSIV.Visibility = Visibility.Visible;
                XSCTC.Visibility = Visibility.Collapsed;

                Model.DefaultThemeModel defaultThemeModel = App.mainModelData.defaultTheme_List[App.mainModelData.ThemeIndex];
                App.mainModelData.LastThemeIndex = App.mainModelData.ThemeIndex;
                App.mainModelData.LastThemeType = ThemeType.DefaultTheme;
                App.SaveConfigData();

                // Unlike the other push calls, this one passes false.
                App.PushTheme(defaultThemeModel, false);
            }
        }

        //刷新当前下拉框
        public void RefreshCombox()
        {
            // Does nothing until MainLoad has captured the combo box.
            if (_customThemeCombobox != null)
            {
                // CustomThemeItems is the same instance each time, and assigning the same
                // reference again would not count as a change, so clearing it first makes the
                // combo rebuild its items.
                _customThemeCombobox.ItemsSource = null;
                _customThemeCombobox.ItemsSource = App.mainModelData.CustomThemeItems;
            }
        }
    }
}
