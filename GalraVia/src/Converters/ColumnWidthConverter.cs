/*
 * Turns two signed numbers into a star-sized grid column width, choosing the negative or the
 * positive side by a mode string in the third value; any other input collapses the column to zero
 * stars.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace GalraVia.Wpf.Converters
{
	public class ColumnWidthConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values.Length != 3)
			{
				return new GridLength(0, GridUnitType.Star);
			}

			// The negative side reads values[0] and the positive side values[1]. For example,
			// values[0] = -3 with "Negative" gives 3*, while values[0] = 2 gives 0*.
			if ((string)values[2] == "Negative")
			{
				if ((double)values[0] >= 0)
				{
                    return new GridLength(0, GridUnitType.Star);
				}

                return new GridLength(Math.Abs((double)values[0]), GridUnitType.Star);
			}

            if ((string)values[2] == "Positive")
            {
                if ((double)values[1] <= 0)
                {
                    return new GridLength(0, GridUnitType.Star);
                }

                return new GridLength(Math.Abs((double)values[1]), GridUnitType.Star);
            }

            return new GridLength(0, GridUnitType.Star);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
