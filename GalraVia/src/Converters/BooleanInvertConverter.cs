/*
 * Negates a bool in both directions, so a two-way binding round-trips; a null or non-bool value
 * throws on the cast.
 */
using System;
using System.Windows.Data;

namespace GalraVia.Wpf.Converters
{
	public class BooleanInvertConverter : IValueConverter
	{

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{         
			return !(bool)value;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return !(bool)value;
		}
	}
}
