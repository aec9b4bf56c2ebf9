/*
 * Formats a number with a bound count of decimals and appends a unit text, using the current UI
 * culture rather than the binding culture.
 */
using System;
using System.Windows.Data;

namespace GalraVia.Wpf.Converters
{
	public class DecimalUnitConverter : IMultiValueConverter
	{
		public object Convert(object value, object decimalsValue, object unit, System.Globalization.CultureInfo culture)
		{
			double number = System.Convert.ToDouble(value);
			int decimals = System.Convert.ToInt32(decimalsValue);
			// For example, 1234.5 with 2 decimals and unit " mm" gives "1,234.50 mm" under an
			// English UI culture, because the "N" format adds group separators.
			return number.ToString(string.Format("N{0}", decimals), System.Globalization.CultureInfo.CurrentUICulture) + unit.ToString();
		}

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values.Length != 3)
			{
				throw new ArgumentException("Must provide exactly three values to DecimalUnitConverter.");
			}

			return this.Convert(values[0], values[1], values[2], culture);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Parses with the current culture. Text that still carries the unit suffix fails to
			// parse.
			return double.Parse((string)value);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			// Only one value comes back, however many sources the binding has.
			return new object[] { this.ConvertBack(value, (Type)null, parameter, culture) };
		}
	}
}
