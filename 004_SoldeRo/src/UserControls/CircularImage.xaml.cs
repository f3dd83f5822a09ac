/*
 * Exposes ImageSource as a dependency property registered without metadata, so it defaults to null
 * and setting it runs no code here; the constructor only loads the control's markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SoldeRo.UserControls
{
    /// <summary>
    /// 圆形缩略图；videoIcon 为视频的播放标记，默认隐藏
    /// </summary>
    public partial class CircularImage : UserControl
    {
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register(nameof(ImageSource), typeof(ImageSource), typeof(CircularImage));

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        public CircularImage()
        {
            InitializeComponent();
        }
    }
}
