/*
 * Picks one of two brushes from a numeric temperature value for WPF binding. The threshold is 90
 * when App.mainModelData.Temperature is 1 and 194 otherwise. For example, 100 gives the first
 * brush in mode 1 and the second brush in any other mode. A null value returns false, not a brush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace SoldeRo.Base
{
    public class ConvertertCpuHxWenDu : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            if (value == null) return false;
            // The value is parsed with the current culture, and text that is not a number throws.
            var dd = double.Parse(value.ToString());
            var converter = new BrushConverter();
            var brush = converter.ConvertFromInvariantString("#FFFD9900") as Brush;
            var brush2 = converter.ConvertFromInvariantString("#FFE3CEAB") as Brush;
            if (App.mainModelData.Temperature == 1)
                return dd >= 90 ? brush : brush2;

            return dd >= 194 ? brush : brush2;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
