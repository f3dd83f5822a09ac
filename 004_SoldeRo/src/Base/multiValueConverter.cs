/*
 * Hands a WPF MultiBinding's source values straight on to the binding target as one object array.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SoldeRo.Base
{
    public class multiValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The incoming array itself is returned, not a copy.
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
