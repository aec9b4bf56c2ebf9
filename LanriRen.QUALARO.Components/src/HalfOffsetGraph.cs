/*
 * Declares a WPF control deriving from Graph that carries a single value with Minimum, Maximum and
 * Angle as dependency properties, plus labels, brushes, an enable flag and a double-click command.
 * Unlike the two-value control, none of its properties has a change callback. Each property is
 * therefore stored independently, and nothing keeps Value, Minimum and Maximum in relation to one
 * another.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
    public class HalfOffsetGraph : Graph
    {
        public static DependencyProperty ParameterNameProperty = DependencyProperty.Register("ParameterName"
        , typeof(string)
        , typeof(HalfOffsetGraph));

        public static DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register("DoubleClickCommand"
        , typeof(ICommand)
        , typeof(HalfOffsetGraph));

        public static DependencyProperty LabelYProperty = DependencyProperty.Register("LabelY"
        , typeof(string)
        , typeof(HalfOffsetGraph));

        public static DependencyProperty ValidAreaBrushProperty = DependencyProperty.Register("ValidAreaBrush"
        , typeof(Brush)
        , typeof(HalfOffsetGraph));

        public static DependencyProperty ValidAreaBrushHighlightedProperty = DependencyProperty.Register("ValidAreaBrushHighlighted"
        , typeof(Brush)
        , typeof(HalfOffsetGraph));

        public static DependencyProperty DiagonalLineBrushProperty = DependencyProperty.Register("DiagonalLineBrush"
        , typeof(Brush)
        , typeof(HalfOffsetGraph));

        public static DependencyProperty CircleDiameterProperty = DependencyProperty.Register("CircleDiameter"
        , typeof(double)
        , typeof(HalfOffsetGraph));

        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value"
        , typeof(double)
        , typeof(HalfOffsetGraph));

        /// <summary>
        /// Maximum and Minimum both default to 0.0 with no callback, so a control created without
        /// setting them has a zero-width range.
        /// </summary>
        public static DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum"
        , typeof(double)
        , typeof(HalfOffsetGraph));

        public static DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum"
        , typeof(double)
        , typeof(HalfOffsetGraph));

        public static DependencyProperty AngleProperty = DependencyProperty.Register("Angle"
        , typeof(double)
        , typeof(HalfOffsetGraph));

        /// <summary>
        /// Registered as bool, although the CLR wrapper below exposes a double. XAML bindings and
        /// styles go straight to the dependency property and see a bool, while code using the
        /// wrapper sees 1.0 or 0.0.
        /// </summary>
        public static DependencyProperty IsValueEnabledProperty = DependencyProperty.Register("IsValueEnabled"
        , typeof(bool)
        , typeof(HalfOffsetGraph));

        CoordinateSystemConverter coordConverter = new CoordinateSystemConverter();
        /// <summary>
        /// Sets the same local-value defaults as the two-value control, which a default style
        /// cannot override. Angle is seeded to 45 here rather than through metadata, so its
        /// metadata default remains 0.
        /// </summary>
        public HalfOffsetGraph()
        {
            ValidAreaBrush = new SolidColorBrush(Color.FromRgb(255, 185, 29));
            ValidAreaBrushHighlighted = Brushes.Orange;
            DiagonalLineBrush = Brushes.Red;
            CircleDiameter = 12;

            Angle = 45;
        }

        public string LabelY
        {
            get { return (string)GetValue(LabelYProperty); }
            set { SetValue(LabelYProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        
        /// <summary>
        /// Translates between a double and the stored bool. The getter returns 1.0 for true and 0.0
        /// for false, and the setter stores true for any value not equal to 0.0. Example: setting
        /// 0.5 stores true and reads back as 1.0; NaN also stores true, because NaN != 0.0 holds.
        /// </summary>
        public double IsValueEnabled
        {
            get { return (bool)GetValue(IsValueEnabledProperty) ? 1.0 : 0.0; }
            set { SetValue(IsValueEnabledProperty, value != 0.0); }
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public Brush ValidAreaBrush
        {
            get { return (Brush)GetValue(ValidAreaBrushProperty); }
            set { SetValue(ValidAreaBrushProperty, value); }
        }

        public Brush ValidAreaBrushHighlighted
        {
            get { return (Brush)GetValue(ValidAreaBrushHighlightedProperty); }
            set { SetValue(ValidAreaBrushHighlightedProperty, value); }
        }

        public Brush DiagonalLineBrush
        {
            get { return (Brush)GetValue(DiagonalLineBrushProperty); }
            set { SetValue(DiagonalLineBrushProperty, value); }
        }

        public double CircleDiameter
        {
            get { return (double)GetValue(CircleDiameterProperty); }
            set { SetValue(CircleDiameterProperty, value); }
        }

        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        public string ParameterName
        {
            get { return (string)GetValue(ParameterNameProperty); }
            set { SetValue(ParameterNameProperty, value); }
        }

        /// <summary>
        /// Points WPF at the default style keyed by HalfOffsetGraph instead of the base class's
        /// key.
        /// </summary>
        static HalfOffsetGraph()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HalfOffsetGraph), new FrameworkPropertyMetadata(typeof(HalfOffsetGraph)));
        }
    }
}
