/*
 * Clips content to a rectangle whose width follows Progress as a percentage of the control's
 * width. Changing Progress or applying the template rebuilds the figure in MaskGeometry, while
 * CalcCirclePoint separately turns a degree angle into a point on a circle.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace SoldeRo.UserControls
{
    public partial class SliderAnimationControl
    {
        public static readonly DependencyProperty TopSourceProperty =
            DependencyProperty.Register("Source", typeof(ImageSource), typeof(SliderAnimationControl));
        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof(double), typeof(SliderAnimationControl), new PropertyMetadata(0.0, OnPropertyChanged));

        public ImageSource Source
        {
            get => (ImageSource)GetValue(TopSourceProperty);
            set => SetValue(TopSourceProperty, value);
        }

        public double Progress
        {
            get => (double)GetValue(ProgressProperty);
            set => SetValue(ProgressProperty, value);
        }

        /// <summary>
        /// Registered only for Progress, so setting Source does not rebuild the mask.
        /// </summary>
        private static void OnPropertyChanged(object o, DependencyPropertyChangedEventArgs e)
        {
            var slider = (SliderAnimationControl)o;
            slider.UpdateMask();
        }

        public SliderAnimationControl()
        {
            InitializeComponent();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateMask();
        }

        private void UpdateMask()
        {
            // A set Width wins when it is larger, so the mask has a size even before layout fills
            // ActualWidth.
            double width = double.IsNaN(Width) ? ActualWidth : Math.Max(ActualWidth, Width);
            double height = double.IsNaN(Height) ? ActualHeight : Math.Max(ActualHeight, Height);

            var figure = new PathFigure();
            figure.StartPoint = new Point(0, 0);

            // Progress 25 on a 200-wide control puts the right edge at x = 50.
            figure.Segments.Add(new LineSegment(new Point(width * Progress / 100, 0), false));

            figure.Segments.Add(new LineSegment(new Point(width * Progress / 100, height), false));

            figure.Segments.Add(new LineSegment(new Point(0, height), false));

            // Clearing first leaves exactly one figure in the geometry.
            MaskGeometry.Clear();
            MaskGeometry.Figures.Add(figure);
        }

        public Point CalcCirclePoint(Point center, double radius, double angle)
        {
            double x = center.X;
            double y = center.Y;
            // Subtracting 90 makes angle 0 point up; screen y grows downward, so angles run
            // clockwise, e.g. 90 gives (x + radius, y).
            double rad = (angle - 90) * (Math.PI / 180.0);

            return new Point(
                x + radius * Math.Cos(rad),
                y + radius * Math.Sin(rad)
            );
        }
    }
}
