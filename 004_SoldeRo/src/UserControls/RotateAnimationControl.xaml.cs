/*
 * Draws a pie-shaped wedge that grows clockwise from the bottom of the control as Progress rises
 * from 0 to 100. Changing Progress or ProgressText runs OnProgressChanged, which rewrites
 * ProgressText as the number plus a percent sign and then calls UpdateProgress. UpdateProgress
 * turns the percentage into an angle and builds one path figure from the center, along an arc, and
 * back. CalcCirclePoint gives the arc's end point, and the figure replaces whatever pathGeometry
 * held before. OnApplyTemplate draws the wedge once so the initial value is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SoldeRo.UserControls {
    public partial class RotateAnimationControl : UserControl {
        public static readonly DependencyProperty BottomSourceProperty =
            DependencyProperty.Register("BottomSource", typeof(ImageSource), typeof(RotateAnimationControl), new PropertyMetadata(null));

        public static readonly DependencyProperty TopSourceProperty =
            DependencyProperty.Register("TopSource", typeof(ImageSource), typeof(RotateAnimationControl), new PropertyMetadata(null));

        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register("Progress", typeof(double), typeof(RotateAnimationControl), new PropertyMetadata(0d, OnProgressChanged));

        /// <summary>
        /// ProgressText uses the same callback as Progress, so any value assigned to it from
        /// outside is replaced by the formatted Progress.
        /// </summary>
        public static readonly DependencyProperty ProgressTextProperty =
            DependencyProperty.Register("ProgressText", typeof(string), typeof(RotateAnimationControl), new PropertyMetadata("", OnProgressChanged));

        public RotateAnimationControl() {
            InitializeComponent();
        }

        public ImageSource BottomSource {
            get { return (ImageSource)GetValue(BottomSourceProperty); }
            set { SetValue(BottomSourceProperty, value); }
        }

        public ImageSource TopSource {
            get { return (ImageSource)GetValue(TopSourceProperty); }
            set { SetValue(TopSourceProperty, value); }
        }

        public double Progress {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        public string ProgressText {
            get { return (string)GetValue(ProgressTextProperty); }
            set { SetValue(ProgressTextProperty, value); }
        }

        private static void OnProgressChanged(object sender, DependencyPropertyChangedEventArgs e) {
            RotateAnimationControl owner = (RotateAnimationControl)sender;

            // Setting ProgressText runs this callback again, but the second pass assigns the same
            // string, so no further change notification fires.
            owner.ProgressText = Convert.ToDouble(owner.Progress).ToString() + "%";

            owner.UpdateProgress();
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            UpdateProgress();
        }

        private void UpdateProgress() {
            // An explicit Width wins when it is larger than the laid-out size; before layout
            // ActualWidth can be zero.
            double w = double.IsNaN(Width) ? ActualWidth : Math.Max(ActualWidth, Width);
            double h = double.IsNaN(Height) ? ActualHeight : Math.Max(ActualHeight, Height);
            double angle, radius;
            Point center;

            // The ends stop at -179 and 179.9 rather than ±180 so the arc's end never lands on its
            // start, where an arc would draw nothing.
            if (Progress <= 0) {
                angle = -179;
            }
            else if (Progress >= 100) {
                angle = 179.90;
            }
            else if (Progress > 50) {
                // Upper half example: Progress 75 gives 25 * 3.6 = 90, which is the right side.
                angle = (Progress - 50) * 3.6;
            }
            else {
                // Lower half example: Progress 25 gives -180 + 90 = -90, which is the left side; 0
                // would be -180, the bottom.
                angle = -180 + Progress * 3.6;
            }

            center = new Point(w / 2, h / 2);
            // The radius is the full diagonal, so the wedge reaches past every corner at any
            // angle.
            radius = Math.Sqrt(w * w + h * h);

            var pf = new PathFigure();
            pf.StartPoint = center;

            // The first edge runs straight down from the center, which is where progress 0 starts.
            pf.Segments.Add(new LineSegment(new Point(center.X, (center.X + radius)), false));

            // The large-arc flag is set past 50 because the wedge then covers more than half the
            // circle.
            pf.Segments.Add(new ArcSegment(
                CalcCirclePoint(center, radius, angle), 
                new Size(radius, radius), 0,
                Progress > 50, SweepDirection.Clockwise, false)); // 180도를 기준으로 가까운 쪽 호로만 그려서 3.6을 곱했음!

            pf.Segments.Add(new LineSegment(center, false)); // 중심좌표. 라인을 이 중심으로 연결시키면 됨

            // The old figure is cleared so each update shows a single wedge.
            pathGeometry.Clear();
            pathGeometry.Figures.Add(pf);
        }

        /// <summary>
        /// 좌표계산. 중심을 기준으로 각을 넘겨서 좌표 취득
        /// </summary>
        /// <returns>Math.Cos, Math.Sin으로 계산해보세요.</returns>
        public Point CalcCirclePoint(Point center, double radius, double angle) {
            double x = center.X, y = center.Y;
            // The 90 degree shift puts angle 0 at the top in screen coordinates, where y grows
            // downward: 0 is up, 90 is right, and ±180 is down.
            double radian = (angle - 90) * (Math.PI / 180.0);
            return new Point(
                x + radius * Math.Cos(radian),
                y + radius * Math.Sin(radian));
        }
    }
}
