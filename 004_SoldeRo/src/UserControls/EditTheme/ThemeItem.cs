/*
 * Defines the elements of a custom theme preview that sit on a Canvas: a base class whose
 * dependency properties act through change callbacks, and image and text subclasses that build
 * their content in the constructor and push property values into it. X and Y are copied into
 * Canvas.Left and Canvas.Top, the scale and angle properties rebuild one shared RenderTransform,
 * and Selected switches a border on or off. Callbacks fire only when a value changes, so a
 * property left at its default never reaches the Canvas, the transform or the content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SoldeRo.UserControls.EditTheme
{
    /// <summary>
    /// 自定义主题预览里的一个元素：位置 X/Y（跟随 Canvas.Left/Top）、缩放、旋转、选中框
    /// </summary>
    public class ThemeItem : UserControl
    {
        /// <summary>
        /// Setting X to 120 calls Canvas.SetLeft(item, 120), and the parent Canvas then places the
        /// item's left edge at 120; Y does the same for the top edge.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register(nameof(X), typeof(double), typeof(ThemeItem),
            new PropertyMetadata(0.0, (d, e) => Canvas.SetLeft(d as UIElement, (double)e.NewValue)));
        public static readonly DependencyProperty YProperty = DependencyProperty.Register(nameof(Y), typeof(double), typeof(ThemeItem),
            new PropertyMetadata(0.0, (d, e) => Canvas.SetTop(d as UIElement, (double)e.NewValue)));
        /// <summary>
        /// All three transform properties call Transform, which reads the current values of all
        /// three, so changing one keeps the other two.
        /// </summary>
        public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register(nameof(ScaleX), typeof(double), typeof(ThemeItem),
            new PropertyMetadata(1.0, (d, e) => ((ThemeItem)d).Transform()));
        public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register(nameof(ScaleY), typeof(double), typeof(ThemeItem),
            new PropertyMetadata(1.0, (d, e) => ((ThemeItem)d).Transform()));
        public static readonly DependencyProperty RotateAngleProperty = DependencyProperty.Register(nameof(RotateAngle), typeof(double), typeof(ThemeItem),
            new PropertyMetadata(0.0, (d, e) => ((ThemeItem)d).Transform()));
        /// <summary>
        /// True gives a thickness of 1 on every side and false gives 0; only the thickness changes,
        /// never the brush.
        /// </summary>
        public static readonly DependencyProperty SelectedProperty = DependencyProperty.Register(nameof(Selected), typeof(bool), typeof(ThemeItem),
            new PropertyMetadata(false, (d, e) => ((ThemeItem)d).BorderThickness = new Thickness((bool)e.NewValue ? 1 : 0)));

        public double X { get => (double)GetValue(XProperty); set => SetValue(XProperty, value); }
        public double Y { get => (double)GetValue(YProperty); set => SetValue(YProperty, value); }
        public double ScaleX { get => (double)GetValue(ScaleXProperty); set => SetValue(ScaleXProperty, value); }
        public double ScaleY { get => (double)GetValue(ScaleYProperty); set => SetValue(ScaleYProperty, value); }
        public double RotateAngle { get => (double)GetValue(RotateAngleProperty); set => SetValue(RotateAngleProperty, value); }
        public bool Selected { get => (bool)GetValue(SelectedProperty); set => SetValue(SelectedProperty, value); }

        public ThemeItem()
        {
            // The brush is set once here, so Selected only has to change the thickness to show or
            // hide the frame.
            BorderBrush = Brushes.DodgerBlue;
        }

        /// <summary>
        /// A new group is built on every call. Scale is applied before rotation, around the
        /// top-left corner unless RenderTransformOrigin is set elsewhere. For example, with ScaleX
        /// 2 and RotateAngle 90, the point (10,0) first scales to (20,0) and then rotates to
        /// (0,20).
        /// </summary>
        private void Transform()
        {
            var transform = new TransformGroup();
            transform.Children.Add(new ScaleTransform(ScaleX, ScaleY));
            transform.Children.Add(new RotateTransform(RotateAngle));
            RenderTransform = transform;
        }
    }

    /// <summary>
    /// 图片元素
    /// </summary>
    public class ImageItem : ThemeItem
    {
        /// <summary>
        /// The callback casts Content to the Image made in the constructor, so Content must stay
        /// that Image for Source changes to work.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register(nameof(Source), typeof(ImageSource), typeof(ImageItem),
            new PropertyMetadata(null, (d, e) => ((Image)((ImageItem)d).Content).Source = (ImageSource)e.NewValue));

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

        public ImageItem()
        {
            // Stretch.None shows the picture at its natural size, so its size on the canvas
            // changes only through ScaleX and ScaleY.
            Content = new Image { Stretch = Stretch.None };
        }
    }

    /// <summary>
    /// 文字元素（文字、实时数据、单位）
    /// </summary>
    public class TextItem : ThemeItem
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(TextItem),
            new PropertyMetadata(null, (d, e) => ((TextBlock)((TextItem)d).Content).Text = (string)e.NewValue));
        /// <summary>
        /// A change builds a new SolidColorBrush on the control's Foreground, which the TextBlock
        /// inherits. White is only the metadata default, so an item whose Color is never set keeps
        /// the Foreground it inherits.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(nameof(Color), typeof(Color), typeof(TextItem),
            new PropertyMetadata(Colors.White, (d, e) => ((TextItem)d).Foreground = new SolidColorBrush((Color)e.NewValue)));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }

        public TextItem()
        {
            Content = new TextBlock();
        }
    }
}
