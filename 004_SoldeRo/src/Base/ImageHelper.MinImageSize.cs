/*
 * Computes a display size for an image whose shorter side is 200 and whose longer side keeps the
 * image's aspect ratio. The width and height converters bind to this value. If the image cannot be
 * opened or read, the 200 by 200 default is returned instead of an error.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace SoldeRo.Base
{
    public static partial class ImageHelper
    {
        public static Size GetMinImageSize(string imagePath)
        {
            // Default result, returned unchanged when any step in the try block throws, such as a
            // null, malformed or missing path.
            Size imageSize = new Size(200, 200);
            try
            {
                BitmapImage bitmapImage = new BitmapImage(new Uri(imagePath, UriKind.RelativeOrAbsolute));
                // Landscape images get height 200 and a proportional width; for example, 400x300
                // gives width 400*200/300 ≈ 266.67. Square and portrait images take the else
                // branch, so 300x300 stays 200x200.
                if (bitmapImage.PixelWidth > bitmapImage.PixelHeight)
                {
                    imageSize.Width = bitmapImage.PixelWidth * 200.0 / bitmapImage.PixelHeight;
                    imageSize.Height = 200;
                }
                else
                {
                    imageSize.Width = 200;
                    // Portrait case: width is fixed at 200 and height is scaled, so 300x600 gives
                    // height 600*200/300 = 400.
                    imageSize.Height = bitmapImage.PixelHeight * 200.0 / bitmapImage.PixelWidth; ;
                }
            }
            catch (Exception) { }
            return imageSize;
        }
    }
}
