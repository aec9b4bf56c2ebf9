/*
 * Hands a binding a new PathGeometry built from the source geometry's figures, in both directions;
 * null passes through and any other type throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace GalraVia.Wpf.Converters
{
	public class PathGeometrySelfConverter : IValueConverter
	{
		#region IValueConverter members
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null)
			{
				return null;
			}

			if (value is PathGeometry)
			{
				return new PathGeometry(((PathGeometry)value).Figures);
			}

			Type type = value.GetType();
			throw new InvalidOperationException("Unsupported type [" + type.Name + "]");
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// Back-conversion uses the same rule, so both directions behave alike.
			return Convert(value, targetType, parameter, culture);
		}
		#endregion
	}
}
