/*
 * Shows a panel of clickable built-in theme thumbnails and a combo box of custom themes, and
 * switches the visible background between the image/video element myImg and customThemeControl. On
 * load it rebuilds the thumbnails from App.mainModelData.defaultTheme_List and restores the saved
 * custom selection; a message bus subscription rebuilds the thumbnails again on each broadcast.
 * Picking a thumbnail or a combo entry writes ThemeIndex and CustomThemeIndex in the shared
 * App.mainModelData, setting the other one to -1, and flips IsDefaultTheme on the view model. On
 * unload, a video's playback position is kept in App.CurrentTimSpan.
 */
using CommonServiceLocator;
using Panuon.UI.Silver;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeRo.Base;
using SoldeRo.Model;
using SoldeRo.UserControls;
using SoldeRo.ViewModel;

namespace SoldeRo.View
{
    /// <summary>
    /// PageXS.xaml 的交互逻辑
    /// </summary>
    public partial class PageXS : Page

    {
        public PageXS()
        {
            try
            {
                InitializeComponent();
                // Registers under the key nameof(PageXS) so a broadcast rebuilds the thumbnail
                // panel; any exception during construction is logged instead of thrown.
                MessageBus.Instance.Subscribe(nameof(PageXS), MessageBus_Receive_MediaThemeChange);
            }
            catch (Exception ex)
            {
                LogHelper.Error("页面加载失败" + ex.Message, ex);
            }
        }
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            LoadMediaThemeUI();
            customThemeCombobox.ItemsSource = App.mainModelData.CustomThemeItems;
            // The saved index is used only when it is set and in range; for example, index 2 with
            // 2 items falls to the else branch and shows myImg.
            if (App.mainModelData.CustomThemeIndex != -1 && App.mainModelData.CustomThemeItems.Count > App.mainModelData.CustomThemeIndex)
            {
                ThemeComboxItem customItem = App.mainModelData.CustomThemeItems[App.mainModelData.CustomThemeIndex];
                // An entry with an empty FilePath has no file to load, so myImg is shown; the
                // combo selection is restored only for entries with a path.
                if (customItem.FilePath == "")
                {
                    myImg.Visibility = Visibility.Visible;
                    customThemeControl.Visibility = Visibility.Collapsed;
                }
                else
                {
                    myImg.Visibility = Visibility.Collapsed;
                    customThemeControl.Visibility = Visibility.Visible;
                    customThemeControl.LoadTheme(customItem.FilePath);
                    customThemeCombobox.SelectedIndex = App.mainModelData.CustomThemeIndex;
                }
            }
            else
            {
                myImg.Visibility = Visibility.Visible;
                customThemeControl.Visibility = Visibility.Collapsed;
            }
        }
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Only .mp4 or .wmv sources have a playback position, which is stored in
            // App.CurrentTimSpan when the page unloads.
            if (myImg.SourceUrl.EndsWith(".mp4") || myImg.SourceUrl.EndsWith(".wmv"))
            {
                App.CurrentTimSpan = myImg.MyVideo.Position;
            }
        }
        private void DockPanel_MouseUp(object sender, MouseButtonEventArgs e)
        {
        }
        //主题选择
        private void CustomThemeCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also fires when the selection is cleared to -1 by MediaThemeItem_ApplicationAction;
            // AddedItems is empty then, so nothing changes.
            if (e.AddedItems.Count > 0)
            {
                // A built-in theme is active while ThemeIndex > -1; its Index goes to
                // App.ReloadDefaultTheme before ThemeIndex is reset to -1 below.
                if (App.mainModelData.ThemeIndex > -1)
                {
                    App.ReloadDefaultTheme(App.mainModelData.defaultTheme_List[App.mainModelData.ThemeIndex].Index);
                }
                App.mainModelData.PlayType = PlayTypeWay.关闭;
                ServiceLocator.Current.GetInstance<PageXSViewModel>().pageXSModel.IsDefaultTheme = false;
                ThemeComboxItem themeCbxItem = (ThemeComboxItem)e.AddedItems[0];
                // An entry with a path loads into customThemeControl; an entry without one is
                // looked up by name in CustomDefaultThemeItems and shown through myImg.
                if (themeCbxItem.FilePath != "")
                {
                    customThemeControl.LoadTheme(themeCbxItem.FilePath);
                    App.mainModelData.ThemeIndex = -1;
                    App.mainModelData.CustomThemeIndex = customThemeCombobox.SelectedIndex;
                    customThemeControl.Visibility = Visibility.Visible;
                    myImg.Visibility = Visibility.Collapsed;
                }
                else
                {
                    App.mainModelData.ThemeIndex = -1;
                    App.mainModelData.CustomThemeIndex = customThemeCombobox.SelectedIndex;
                    // Find returns the first DefaultThemeModel whose ThemeTitle equals the combo
                    // entry's Name.
                    DefaultThemeModel customDefaultTheme = App.mainModelData.CustomDefaultThemeItems.Find(p => p.ThemeTitle == themeCbxItem.Name);
                    App.mainModelData.CustomDefaultThemeIndex = customDefaultTheme.Index;
                    App.CurrentPage = "背景";
                    App.CheckImageVideoType(myImg, false);
                    customThemeControl.Visibility = Visibility.Collapsed;
                    myImg.Visibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// A type of 0 treats the file as a video and builds the thumbnail from it with
        /// GetVideoImageByPath; any other value loads it as an image. Paths are relative to the
        /// application base directory, and aniFile carries the title text.
        /// </summary>
        private SoldeRo.UserControls.ThemeMediaItem GetThemeMediaItem(string imagePath, double width, double height, int type, string aniFile)
        {
            if (type == 0)
                return new SoldeRo.UserControls.ThemeMediaItem(width, height, ImageHelper.GetVideoImageByPath(System.AppDomain.CurrentDomain.BaseDirectory + imagePath), imagePath, aniFile);
            var image = ImageHelper.LoadImage(System.AppDomain.CurrentDomain.BaseDirectory + imagePath);

            return new SoldeRo.UserControls.ThemeMediaItem(width, height, image, imagePath, aniFile);
        }
        //视频选择事件 
        private void MediaThemeItem_ApplicationAction(object data)
        {
            DefaultThemeModel themeModel;
            try
            {
                // The sender's FileUrl is the thumbnail path, which is matched back to a
                // defaultTheme_List entry through ThumbImageFilePath.
                var mediaTheme = data as SoldeRo.UserControls.ThemeMediaItem;
                if (mediaTheme.FileUrl == null)
                {
                    return;
                }
                themeModel = App.mainModelData.defaultTheme_List.Find(p => p.ThumbImageFilePath == mediaTheme.FileUrl);
                App.mainModelData.ThemeIndex = themeModel.Index;
                myImg.ThemeChanged = false;
                App.ReloadDefaultTheme(themeModel.Index);
                // The shared XSIV element is given ThemeIndex -1 and an empty SourceUrl before
                // CheckImageVideoType runs on it.
                ViewModel.PageXSViewModel.XSIV.ThemeIndex = -1;
                ViewModel.PageXSViewModel.XSIV.SourceUrl = "";
                App.CheckImageVideoType(ViewModel.PageXSViewModel.XSIV, false);
                myImg.Visibility = Visibility.Visible;
                // 清理自定义主题状态
                customThemeControl.Visibility = Visibility.Collapsed;
                // Clearing the selection raises SelectionChanged with no added items, which that
                // handler ignores, so CustomThemeIndex stays -1.
                customThemeCombobox.SelectedIndex = -1;
                App.mainModelData.CustomThemeIndex = -1;
                ServiceLocator.Current.GetInstance<PageXSViewModel>().pageXSModel.IsDefaultTheme = true;
            }
            catch
            {
            }
        }
        /// <summary>
        /// 背景广播选择切换事件
        /// </summary>
        /// <param name="data"></param>
        private void MessageBus_Receive_MediaThemeChange(object data)
        {
            LoadMediaThemeUI();//加载媒体主题按钮
        }
        /// <summary>
        /// 加载媒体主题界面
        /// </summary>
        private void LoadMediaThemeUI()
        {
            // Clearing first keeps repeated calls, on load and on each broadcast, from adding
            // duplicate thumbnails.
            MediaThemePanel.Children.Clear();
            // i counts only entries that have a thumbnail, including Default; for the list
            // [Default, A, B] the titles are DefaultThemeTitle, ThemeTitle2 and ThemeTitle3.
            int i = 1;
            foreach (var item in App.mainModelData.defaultTheme_List)
            {
                if (item.ThumbImageFilePath != "" && item.ThumbImageFilePath != null)
                {
                    string title = string.Empty;
                    if (item.ThemeName == "Default")
                        title = (string)Application.Current.FindResource("DefaultThemeTitle");
                    else
                        title = (string)Application.Current.FindResource("ThemeTitle") + i.ToString();
                    SoldeRo.UserControls.ThemeMediaItem themeItem = GetThemeMediaItem(item.ThumbImageFilePath, 150, 150, 1, title);
                    themeItem.ApplicationAction += MediaThemeItem_ApplicationAction;
                    themeItem.Margin = new Thickness(0, 0, 30, 20);
                    // Tag keeps the source DefaultThemeModel on the thumbnail control.
                    themeItem.Tag = item;
                    MediaThemePanel.Children.Add(themeItem);
                    i++;
                }
            }
        }
    }
}
