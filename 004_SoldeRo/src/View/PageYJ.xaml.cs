/*
 * When the page loads, it shows the custom theme selected in App.mainModelData if its index is in
 * range, and otherwise the myImg view. When it unloads, it may store the video position of myImg
 * in App.CurrentTimSpan.
 */
using System;

namespace SoldeRo.View
{
    /// <summary>
    /// PageYJ
    /// </summary>
    public partial class PageYJ : System.Windows.Controls.Page
    {
        private const string InitializeErrorMessage = "";
        
        private const string VideoSuffixFirst = "";
        
        private const string VideoSuffixSecond = "";
        
        public PageYJ() {
            // An error from InitializeComponent is logged with its message rather than thrown, so
            // building the page does not fail on it.
            try {
                InitializeComponent();
            }
            catch (Exception ex) {
                SoldeRo.Base.LogHelper.Error(InitializeErrorMessage + ex.Message, ex);
            }
        }
        
        private void YJPage_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            SoldeRo.Model.MainModel model = App.mainModelData;
            // An index of -1 means no custom theme. The Count check also rejects an index past the
            // end: index 3 with 3 items falls back to myImg.
            if (model.CustomThemeIndex != -1 && model.CustomThemeItems.Count > model.CustomThemeIndex) {
                myImg.Visibility = System.Windows.Visibility.Collapsed;
                customThemeControl.Visibility = System.Windows.Visibility.Visible;
                SoldeRo.Model.ThemeComboxItem item = model.CustomThemeItems[model.CustomThemeIndex];
                // The selected item's FilePath is the theme file that customThemeControl loads.
                customThemeControl.LoadTheme(item.FilePath);
            }
            else {
                myImg.Visibility = System.Windows.Visibility.Visible;
                customThemeControl.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        
        private void YJPage_Unloaded(object sender, System.Windows.RoutedEventArgs e) {
            if (myImg.SourceUrl.EndsWith(VideoSuffixFirst) || myImg.SourceUrl.EndsWith(VideoSuffixSecond)) {
                App.CurrentTimSpan = myImg.MyVideo.Position;
            }
        }
    }
}
