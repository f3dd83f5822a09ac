/*
 * A WPF value converter that turns a file path into a decoded bitmap for one-way binding.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace SoldeRo.Base
{
    public class PathToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value throws InvalidCastException here. Null or empty paths yield no
            // image.
            string path = (string)value;
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            // The whole file is copied into memory, and OnLoad decodes it immediately. A missing
            // or unreadable file throws from ReadAllBytes.
            return BitmapFrame.Create(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(path)), BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
