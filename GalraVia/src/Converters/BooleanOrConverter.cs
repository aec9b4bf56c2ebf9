/*
 * Multi-value converter that yields true as soon as any bound value is a boolean true; non-bool
 * values are skipped, and an empty array gives false.
 */
using System;
using System.Windows.Data;

namespace GalraVia.Wpf.Converters
{
	public class BooleanOrConverter : IMultiValueConverter
	{

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			foreach (object value in values)
			{
				if (value is bool)
				{
					if ((bool)value == true)
					{
						return true;
					}
				}
			}

			return false;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
