/*
 * Binds an image path to the width from ImageHelper.GetMinImageSize, for one-way use only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SoldeRo.Base
{
    public class StringPathToImageWidthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This converter and the height converter each load the image independently, so
            // binding both reads the file twice.
            var imagesize = ImageHelper.GetMinImageSize((string)value);
            return imagesize.Width;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
