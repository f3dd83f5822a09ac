// Stand-in for XamlAnimatedGif, which no registry serves: SetSourceUri shows an animated GIF in
// an Image by stepping through its frames with WPF's own GIF decoder.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace XamlAnimatedGif
{
    public static class AnimationBehavior
    {
        private static readonly DependencyProperty TimerProperty =
            DependencyProperty.RegisterAttached("Timer", typeof(DispatcherTimer), typeof(AnimationBehavior));

        public static void SetSourceUri(DependencyObject obj, Uri uri)
        {
            var image = (Image)obj;
            (image.GetValue(TimerProperty) as DispatcherTimer)?.Stop();
            var decoder = new GifBitmapDecoder(uri, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            int frame = 0;
            image.Source = decoder.Frames[0];
            if (decoder.Frames.Count < 2)
                return;
            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
            timer.Tick += (s, e) => image.Source = decoder.Frames[frame = (frame + 1) % decoder.Frames.Count];
            image.SetValue(TimerProperty, timer);
            timer.Start();
        }
    }
}
