/*
 * Multi-value binding converter that yields true only when every bound value is a boolean true;
 * conversion back is not supported.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace GalraVia.Wpf.Converters
{
    public class BooleanAndConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-bool entry counts as false, and an empty array yields true because nothing
            // fails the test.
            return !(values.ToList().Any(x => !(x is bool) || (bool)x == false));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
