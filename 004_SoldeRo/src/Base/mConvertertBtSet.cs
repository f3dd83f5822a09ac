/*
 * Multi-binding converter that packs its bound values into a two-slot object array; conversion is
 * one-way.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace SoldeRo.Base
{
    public class mConvertertBtSet : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // More than two values throws on CopyTo; one value yields [value, null].
            object[] objects = new object[2];
            values.CopyTo(objects, 0);
            return objects;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
     
}
