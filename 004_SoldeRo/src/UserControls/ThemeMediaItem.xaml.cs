/*
 * Displays a theme as an image with a name, keeps the theme's file path, and passes the control
 * itself to ApplicationAction subscribers when its grid is left-clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SoldeRo.UserControls
{
    /// <summary>
    /// ThemeMediaItem.xaml 的交互逻辑
    /// </summary>
    public partial class ThemeMediaItem : UserControl
    {
        public event Action<object> ApplicationAction;
        public string FileUrl { get; set; }

        public ThemeMediaItem()
        {
            InitializeComponent();
        }

        private void Grid_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Subscribers get the whole control, so they can read FileUrl from it; with no
            // subscribers the click does nothing.
            ApplicationAction?.Invoke(this);
        }

        public ThemeMediaItem(double width, double height, ImageSource imageSource, string fileUrl, string themeName)
        {
            InitializeComponent();
            DataContext = this;
            // The outer control is made 20 wider and 30 taller than the image. For example, a
            // 100×100 image gives a 120×130 control, which leaves room for padding and the name
            // text.
            this.Width = width + 20;
            this.Height = height + 30;
            circleImage.Width = width;
            circleImage.Height = height;
            circleImage.ImageSource = imageSource;
            FileUrl = fileUrl;
            ThemeName.Text = themeName;
        }
    }
}
