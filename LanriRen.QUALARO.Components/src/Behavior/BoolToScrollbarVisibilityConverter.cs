using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace LanriRen.QUALARO.Components.Behavior
{
    /// <summary>
    /// True shows a scroll bar when the content needs one (Auto); false disables scrolling.
    /// </summary>
    public class BoolToScrollbarVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is ScrollBarVisibility visibility && visibility != ScrollBarVisibility.Disabled;
        }
    }
}
