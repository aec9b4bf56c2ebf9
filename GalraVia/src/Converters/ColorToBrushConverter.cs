using System;
using System.Windows.Data;
using System.Windows.Media;

namespace GalraVia.Wpf.Converters
{
	/// <summary>
	/// Paints a System.Drawing.Color, as the oscilloscope model keeps its channel colours, as a
	/// WPF brush. One way only.
	/// </summary>
	public class ColorToBrushConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			var color = (System.Drawing.Color)value;
			return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
