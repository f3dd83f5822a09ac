/*
 * Packs a WPF MultiBinding's source values into a new two-slot object array for the binding
 * target.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace SoldeRo.Base
{
    public class multiValueConverter3 : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            object[] returnThis = new object[2];
            // With one source, slot 1 stays null; with three or more, CopyTo throws
            // ArgumentException.
            values.CopyTo(returnThis, 0);
            return returnThis;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
