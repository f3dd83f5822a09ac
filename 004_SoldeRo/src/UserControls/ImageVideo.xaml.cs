/*
 * A WPF user control that shows an animated image, a muted looping video, or a theme control
 * discovered by reflection, according to ImgType. The dependency property setters do the visual
 * work: SourceUrl must be set before ImgType, because ImgType builds its URI from the application
 * startup path plus SourceUrl. On construction, every UserControl class in the DefaultThemes
 * namespace is instantiated and the first one found is shown in UCFrame. SetCurTheme then
 * publishes the chosen theme and its DisplayDataItems through App. Colour setters pass foreground
 * colours to the current theme and paint the mask, and any exception in a setter is logged instead
 * of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using SoldeRo.Base;
using SoldeRo.Common;
using SoldeRo.Model;

namespace SoldeRo.UserControls
{
    /// <summary>
    /// ImageVideo.xaml 的交互逻辑
    /// </summary>
    public partial class ImageVideo : UserControl
    {
        #region StretchType 依赖属性
        /// <summary>
        /// The side effects of these properties run only inside the CLR setters below; SetValue or
        /// a data binding stores the value without touching MyImage, MyVideo, MyBorder or the mask.
        /// </summary>
        public static DependencyProperty imgType = DependencyProperty.Register("ImgType", typeof(ImageType), typeof(ImageVideo), new FrameworkPropertyMetadata(ImageType.Image));
        public static DependencyProperty sourceUrl = DependencyProperty.Register("SourceUrl", typeof(string), typeof(ImageVideo), new FrameworkPropertyMetadata(string.Empty));
        public static DependencyProperty stretch = DependencyProperty.Register("Stretch", typeof(StretchType), typeof(ImageVideo), new FrameworkPropertyMetadata(StretchType.None));
        public static DependencyProperty cornerRadius = DependencyProperty.Register("CornerRadius", typeof(int), typeof(ImageVideo), new FrameworkPropertyMetadata(0));
        public static DependencyProperty myWidth = DependencyProperty.Register("MyWidth", typeof(double), typeof(ImageVideo), new FrameworkPropertyMetadata(0.0));
        public static DependencyProperty myHeight = DependencyProperty.Register("MyHeight", typeof(double), typeof(ImageVideo), new FrameworkPropertyMetadata(0.0));
        public static DependencyProperty fontColors = DependencyProperty.Register("FontColors", typeof(string), typeof(ImageVideo), new FrameworkPropertyMetadata("#ffffff"));
        public static DependencyProperty backgroundColors = DependencyProperty.Register("BackgroundColors", typeof(string), typeof(ImageVideo), new FrameworkPropertyMetadata("#55000000"));
        #endregion
        /// <summary>
        /// Filled once per control by UcInitialization, so each ImageVideo owns its own theme
        /// instances, and SetCurTheme chooses only among these.
        /// </summary>
        public List<UserControl> DefaultThemeList = new List<UserControl>();
        /// <summary>
        /// 当前主题
        /// </summary>
        public UserControl CurTheme;
        /// <summary>
        /// Bubbles up from this control each time the video reaches its end and restarts, so a
        /// handler runs once per loop rather than once per file.
        /// </summary>
        public static readonly RoutedEvent PlayCompleteEvent = EventManager.RegisterRoutedEvent("PlayComplete", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventArgs<object>), typeof(ImageVideo));
        public event RoutedEventHandler PlayComplete
        {
            add
            {
                AddHandler(PlayCompleteEvent, value);
            }
            remove
            {
                RemoveHandler(PlayCompleteEvent, value);
            }
        }
        /// <summary>
        /// Changing the index re-applies the theme named by ThemeName, not one chosen by position;
        /// the index ends up only in the theme's Tag. Set ThemeName first, then ThemeIndex.
        /// Assigning the same index again does nothing, even if the name has changed.
        /// </summary>
        public int ThemeIndex
        {
            get
            {
                return _themeIndex;
            }
            set
            {
                if (_themeIndex != value)
                {
                    _themeIndex = value;
                    SetCurTheme(_themeIndex, ThemeName);
                }
            }
        }
        private int _themeIndex;
        /// <summary>
        /// Assigning this only stores the name; no theme switches until ThemeIndex later changes to
        /// a different value.
        /// </summary>
        public string ThemeName
        {
            get
            {
                return _themeName;
            }
            set
            {
                if (_themeName != value)
                {
                    _themeName = value;
                }
            }
        }
        private string _themeName = "";
        public bool ThemeChanged;
        /// <summary>
        /// When true, showing an image hides the theme frame instead of overlaying it.
        /// </summary>
        public bool isPageTZ = false;
        public ImageType ImgType
        {
            get
            {
                return (ImageType)this.GetValue(imgType);
            }
            set
            {
                try
                {
                    // The URI is the startup path with SourceUrl appended unchanged, so SourceUrl
                    // must already hold the relative file path; for example, "\\media\\a.gif"
                    // becomes "<startup folder>\\media\\a.gif".
                    Uri uri = new Uri(System.Windows.Forms.Application.StartupPath + SourceUrl, UriKind.RelativeOrAbsolute);
                    switch (value)
                    {
                        case ImageType.Image:
                            // Assigning BackgroundColors re-enters this setter with
                            // ImageType.Background. That hides both media elements, shows UCFrame
                            // and stores Background. Execution then resumes here, and the rest of
                            // this case and the final SetValue overwrite the result with Image.
                            // Background itself never sets BackgroundColors, so the re-entry stops
                            // after one level.
                            BackgroundColors = "#00000000";
                            MyImage.Visibility = Visibility.Visible;
                            MyVideo.Visibility = Visibility.Collapsed;
                            UCFrame.Visibility = isPageTZ == true ? Visibility.Collapsed : Visibility.Visible;
                            DefaultBackground(false);
                            XamlAnimatedGif.AnimationBehavior.SetSourceUri(MyImage, uri);
                            // An animated GIF is forced to Uniform whatever the Stretch property
                            // holds, so setting Stretch afterwards is what changes it again.
                            if (uri.ToString().ToLower().EndsWith(".gif"))
                            {
                                MyImage.Stretch = System.Windows.Media.Stretch.Uniform;
                            }
                            // Stops and closes the video and detaches the loop handler, so a
                            // hidden video neither keeps playing nor raises PlayComplete.
                            MyVideo.Stop();
                            MyVideo.Close();
                            MyVideo.MediaEnded -= MPlayer_MediaEnded;
                            MyVideo.Source = null;
                            break;
                        case ImageType.Video:
                            // The old media is stopped and MediaEnded is detached before it is
                            // attached again, so switching to Video repeatedly never leaves more
                            // than one loop handler attached.
                            MyVideo.Stop();
                            MyVideo.Close();
                            MyVideo.MediaEnded -= MPlayer_MediaEnded;
                            MyVideo.Source = null;
                            BackgroundColors = "#00000000";
                            MyVideo.Visibility = Visibility.Visible;
                            MyImage.Visibility = Visibility.Collapsed;
                            UCFrame.Visibility = Visibility.Visible;
                            DefaultBackground(false);
                            // The video takes the panel's full size here, while MyWidth and
                            // MyHeight give it 5 units less; whichever ran last decides the size.
                            MyVideo.Width = MyDockPanel.Width;
                            MyVideo.Height = MyDockPanel.Height;
                            MyVideo.MediaEnded += MPlayer_MediaEnded;
                            MyVideo.Source = new Uri(System.Windows.Forms.Application.StartupPath + SourceUrl, UriKind.RelativeOrAbsolute);
                            MyVideo.Stretch = System.Windows.Media.Stretch.Uniform;
                            // Playback is always muted; MPlayer_MediaEnded sets the volume back to
                            // 0 on each loop as well.
                            MyVideo.Volume = 0;
                            MyVideo.Play();
                            XamlAnimatedGif.AnimationBehavior.SetSourceUri(MyImage, uri);
                            MyImage.Source = null;
                            break;
                        // Only visibility changes here: MyVideo is neither stopped nor cleared,
                        // and BackgroundColors is left as it is, which keeps this case from
                        // re-entering the BackgroundColors setter.
                        case ImageType.Background:
                            MyVideo.Visibility = Visibility.Collapsed;
                            MyImage.Visibility = Visibility.Collapsed;
                            UCFrame.Visibility = Visibility.Visible;
                            DefaultBackground(false);
                            break;
                        // Theme2 clears both media sources and shows only the theme frame; the
                        // BackgroundColors assignment first passes through the Background case.
                        case ImageType.Theme2:
                            BackgroundColors = "#00000000";
                            MyVideo.Visibility = Visibility.Collapsed;
                            MyVideo.Stop();
                            MyVideo.MediaEnded -= MPlayer_MediaEnded;
                            MyVideo.Source = null;
                            MyImage.Visibility = Visibility.Collapsed;
                            MyImage.Source = null;
                            UCFrame.Visibility = Visibility.Visible;
                            break;
                        // Runs only for a value outside the four named members, such as
                        // (ImageType)7. It shows the image and never the theme frame.
                        default:
                            BackgroundColors = "#00000000";
                            MyImage.Visibility = Visibility.Visible;
                            MyVideo.Visibility = Visibility.Collapsed;
                            UCFrame.Visibility = Visibility.Collapsed;
                            XamlAnimatedGif.AnimationBehavior.SetSourceUri(MyImage, uri);
                            if (uri.ToString().ToLower().EndsWith(".gif"))
                            {
                                MyImage.Stretch = System.Windows.Media.Stretch.Uniform;
                            }
                            MyVideo.Stop();
                            MyVideo.MediaEnded -= MPlayer_MediaEnded;
                            MyVideo.Source = null;
                            break;
                    }
                    // The new type is stored last, so an exception in any case above is logged and
                    // the previous ImgType value stays stored.
                    this.SetValue(imgType, value);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("ImageVideo.ImgType：" + ex.Message, ex);
                }
            }
        }
        /// <summary>
        /// 设置默认背景布局样式
        /// </summary>
        /// <param name="b"></param>
        private void DefaultBackground(bool b)
        {
            string key = "DisplayBackground";
            // Does nothing before a theme has been chosen, for example when UcInitialization found
            // no theme classes.
            UserControl curPage = CurTheme;
            if (curPage == null || string.IsNullOrEmpty(key))
            {
                return;
            }
            // Themes opt in by exposing a public DisplayBackground property. Themes without one
            // are silently left alone. The property must take a bool, or SetValue throws to the
            // caller.
            PropertyInfo pinfo = curPage.GetType().GetProperty(key);
            if (pinfo != null)
            {
                pinfo.SetValue(curPage, b);
            }
        }
        public string SourceUrl
        {
            get
            {
                return (string)this.GetValue(sourceUrl);
            }
            set
            {
                this.SetValue(sourceUrl, value);
            }
        }
        public enum ImageType
        {
            Image,
            Video,
            Background,
            Theme2
        }
        /// <summary>
        /// Applies the same System.Windows.Media.Stretch to both the video and the image; values
        /// outside the enum fall back to None.
        /// </summary>
        public StretchType Stretch
        {
            get
            {
                return (StretchType)this.GetValue(stretch);
            }
            set
            {
                switch (value)
                {
                    case StretchType.None:
                        MyVideo.Stretch = System.Windows.Media.Stretch.None;
                        MyImage.Stretch = System.Windows.Media.Stretch.None;
                        break;
                    case StretchType.Fill:
                        MyVideo.Stretch = System.Windows.Media.Stretch.Fill;
                        MyImage.Stretch = System.Windows.Media.Stretch.Fill;
                        break;
                    case StretchType.UniformToFill:
                        MyVideo.Stretch = System.Windows.Media.Stretch.UniformToFill;
                        MyImage.Stretch = System.Windows.Media.Stretch.UniformToFill;
                        break;
                    case StretchType.Uniform:
                        MyVideo.Stretch = System.Windows.Media.Stretch.Uniform;
                        MyImage.Stretch = System.Windows.Media.Stretch.Uniform;
                        break;
                    default:
                        MyVideo.Stretch = System.Windows.Media.Stretch.None;
                        MyImage.Stretch = System.Windows.Media.Stretch.None;
                        break;
                }
                this.SetValue(stretch, value);
            }
        }
        public enum StretchType
        {
            Fill,
            None,
            Uniform,
            UniformToFill
        }
        public int CornerRadius
        {
            get
            {
                return (int)this.GetValue(cornerRadius);
            }
            set
            {
                // A single int gives all four corners of MyBorder the same radius.
                MyBorder.CornerRadius = new CornerRadius(value);
                this.SetValue(cornerRadius, value);
            }
        }
        public double MyWidth
        {
            get
            {
                return (double)this.GetValue(myWidth);
            }
            set
            {
                MyDockPanel.Width = value;
                // The panel takes the full value and the media 5 units less; for example, MyWidth
                // = 400 gives the panel 400 and the image and video 395 each.
                MyImage.Width = value - 5;
                MyVideo.Width = value - 5;
                this.SetValue(myWidth, value);
            }
        }
        public double MyHeight
        {
            get
            {
                return (double)this.GetValue(myHeight);
            }
            set
            {
                MyDockPanel.Height = value;
                MyImage.Height = value - 5;
                MyVideo.Height = value - 5;
                this.SetValue(myHeight, value);
            }
        }
        public string FontColors
        {
            get
            {
                return (string)this.GetValue(fontColors);
            }
            set
            {
                try
                {
                    BrushConverter converter = new BrushConverter();
                    // The colour goes to the current theme first. For "", a theme without a
                    // ForegroundUC property fails its brush conversion inside
                    // SetForgroundProperty; that error is logged there, and this setter still
                    // continues.
                    SetForgroundProperty(CurTheme, "ForegroundUC", value);
                    // An empty colour also makes the mask fully transparent.
                    if (value == "")
                    {
                        mask.Background = (Brush)converter.ConvertFromString("#00000000");
                    }
                    this.SetValue(fontColors, value);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("ImageVideo.FontColors：" + ex.Message, ex);
                }
            }
        }
        public string BackgroundColors
        {
            get
            {
                return (string)this.GetValue(backgroundColors);
            }
            set
            {
                try
                {
                    BrushConverter converter = new BrushConverter();
                    // An unparsable colour string throws here, before ImgType changes, so neither
                    // the mask nor the stored value changes.
                    mask.Background = (Brush)converter.ConvertFromString(value);
                    // Every background colour change also switches the control to the Background
                    // display.
                    ImgType = ImageType.Background;
                    this.SetValue(backgroundColors, value);
                }
                catch (Exception ex)
                {
                    LogHelper.Error("ImageVideo.BackgroundColors：" + ex.Message, ex);
                }
            }
        }
        public ImageVideo()
        {
            _themeName = "";
            try
            {
                // InitializeComponent must run before UcInitialization, because SetCurTheme writes
                // into UCFrame, which the XAML creates. Failures in either are logged, not
                // rethrown.
                InitializeComponent();
                UcInitialization();
            }
            catch (Exception ex)
            {
                LogHelper.Error("ImageVideo.ImageVideo：" + ex.Message, ex);
            }
        }
        private void MPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            MediaElement mediaElement = sender as MediaElement;
            mediaElement.Stop();
            // Stop returns the media to its start, so the position becomes 1 ms and playback
            // restarts from the beginning, looping the video endlessly.
            mediaElement.Position = mediaElement.Position.Add(TimeSpan.FromMilliseconds(1));
            mediaElement.Play();
            mediaElement.Volume = 0;
            RaiseEvent(new RoutedEventArgs(PlayCompleteEvent, this));
        }
        private void UcInitialization()
        {
            try
            {
                // Each ImageVideo has its own DefaultThemeList of theme instances, so a theme
                // shown in one control is never handed to another.
                DefaultThemeList.Clear();
                // Every class in this exact namespace is a candidate theme; classes in
                // sub-namespaces don't match, because Namespace is compared for equality.
                var typeNameSpace = @"SoldeRo.UserControls.DefaultThemes";
                // Retrieves all classes that need to be instantiated
                Assembly.GetExecutingAssembly()
                             .GetTypes()
                             .Where(t => t.IsClass && t.Namespace == typeNameSpace).ToList()
                             .ForEach(c =>
                             {

                                 // Each theme needs a public parameterless constructor. One that
                                 // throws ends the ForEach loop, so themes after it are never
                                 // added; the error is logged below. Classes that aren't
                                 // UserControls yield null and are skipped.
                                 UserControl view = Activator.CreateInstance(c) as UserControl;
                                 if (view != null)
                                 {
                                     DefaultThemeList.Add(view);
                                 }
                             });
                if (DefaultThemeList.Count > 0)
                {
                    // The first theme is whichever type GetTypes returned first. It is applied
                    // directly, so _themeIndex stays 0 and ThemeName stays "". Because no class
                    // name is empty, changing ThemeIndex before ThemeName is set finds no theme
                    // and leaves this one shown.
                    SetCurTheme(0, DefaultThemeList[0].GetType().Name);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("ImageVideo.UcInitialization：" + ex.Message, ex);
            }
        }
        private void SetCurTheme(int index, string themeName)
        {
            try
            {
                // Matches on the short class name; an unknown name leaves the current theme, Tag
                // and App state unchanged.
                UserControl theme = DefaultThemeList.FirstOrDefault(r => r.GetType().Name == themeName);
                if (theme != null)
                {
                    theme.Tag = index;
                    UCFrame.Content = theme;
                    CurTheme = theme;
                    // The chosen theme is also published application-wide, so the last ImageVideo
                    // to switch themes decides App.CurUCTheme.
                    App.CurUCTheme = theme;
                    ReadPageThemeInfo();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("ImageVideo.SetCurTheme：" + ex.Message, ex);
            }
        }

        private void ReadPageThemeInfo()
        {
            try
            {
                List<DisplayDataItem> list = new List<DisplayDataItem>();
                var curPage = CurTheme;
                {
                    PropertyInfo pinfo = null;
                    string key = "DisplayDataItems";
                    // A theme exposes its data items through a public DisplayDataItems property;
                    // themes without one leave the App data untouched.
                    pinfo = curPage.GetType().GetProperty(key);
                    if (pinfo != null)
                    {
                        // The property must return a List<DisplayDataItem>; any other type fails
                        // the cast, and that failure is logged below.
                        App.Set_DisplayDataItems((List<DisplayDataItem>)pinfo.GetValue(curPage, null));
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("ImageVideo.ReadPageThemeInfo：" + ex.Message, ex);
            }
        }
        public void SetForgroundProperty(object instance, String propertyName, String value)
        {
            try
            {
                // A null instance, meaning no theme has been chosen yet, ignores the colour
                // entirely.
                if (instance == null || string.IsNullOrEmpty(propertyName))
                {
                    return;
                }
                else
                {
                    // 获取 值的类型
                    PropertyInfo pinfo = instance.GetType().GetProperty(propertyName);
                    // 如果属性存在
                    if (pinfo != null)
                    {
                        // A theme with a public "ForegroundUC" property receives the raw colour string
                        // unchanged. Other themes get it converted to a Foreground brush, which
                        // requires instance to be a UserControl.
                        pinfo.SetValue(instance, value);
                    }
                    else
                    {
                        // An empty or invalid colour string makes the conversion throw; the catch
                        // below logs it, and the Foreground keeps its old brush.
                        BrushConverter converter = new BrushConverter();
                        ((UserControl)instance).Foreground = (Brush)converter.ConvertFromString(value);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("ImageVideo.SetForgroundProperty：" + ex.Message, ex);
            }
        }
    }
}
