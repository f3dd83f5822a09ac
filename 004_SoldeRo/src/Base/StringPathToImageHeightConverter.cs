/*
 * Binds an image path to the height from ImageHelper.GetMinImageSize, for one-way use only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SoldeRo.Base
{
    public class StringPathToImageHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null path is allowed here; it falls into the helper's catch and gives the default
            // of 200. The image is loaded again for each conversion.
            var imagesize = ImageHelper.GetMinImageSize((string)value);
            return imagesize.Height;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
