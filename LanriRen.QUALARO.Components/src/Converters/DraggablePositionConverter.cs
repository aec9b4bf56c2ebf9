using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LanriRen.QUALARO.Components.Converters
{
    /// <summary>
    /// Places the shape of a <see cref="DraggableShape"/> in its canvas (Themes/Generic.xaml):
    /// the relative value (0..1) times the control's length, less half the shape's size, so the
    /// shape's centre sits on the value.
    /// </summary>
    public class DraggablePositionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length < 3 || !(values[0] is double relative) || !(values[1] is double length) || !(values[2] is double size))
            {
                return DependencyProperty.UnsetValue;
            }

            var position = relative * length - size / 2;

            // An undefined value (equal bounds) leaves the shape at the start.
            return double.IsNaN(position) || double.IsInfinity(position) ? 0d : position;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
