/*
 * Declares a WPF control for a single value with a minimum, a maximum, an angle, an enabled flag,
 * a parameter name and appearance settings, all held in dependency properties. Like the other
 * graph controls here, it draws nothing itself; its look comes from the default style found
 * through the type key set in the static constructor. There are no change callbacks. The
 * constructor seeds the brushes, circle size and an Angle of 45 as local values.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace LanriRen.QUALARO.Components
{
    public class OffsetGraph : Graph
    {
        #region Registration

        public static DependencyProperty ParameterNameProperty = DependencyProperty.Register(nameof(ParameterName), typeof(string), typeof(OffsetGraph));

        public static DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register(nameof(DoubleClickCommand), typeof(ICommand), typeof(OffsetGraph));

        public static DependencyProperty LabelYProperty = DependencyProperty.Register(nameof(LabelY), typeof(string), typeof(OffsetGraph));

        public static DependencyProperty ValidAreaBrushProperty = DependencyProperty.Register(nameof(ValidAreaBrush), typeof(Brush), typeof(OffsetGraph));

        public static DependencyProperty ValidAreaBrushHighlightedProperty = DependencyProperty.Register(nameof(ValidAreaBrushHighlighted), typeof(Brush), typeof(OffsetGraph));

        public static DependencyProperty DiagonalLineBrushProperty = DependencyProperty.Register(nameof(DiagonalLineBrush), typeof(Brush), typeof(OffsetGraph));

        public static DependencyProperty CircleDiameterProperty = DependencyProperty.Register(nameof(CircleDiameter), typeof(double), typeof(OffsetGraph));

        /// <summary>
        /// Value, Maximum and Minimum are independent: no callback or coercion relates them, so a
        /// Value outside Minimum to Maximum is stored as given.
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register(nameof(Value), typeof(double), typeof(OffsetGraph));

        public static DependencyProperty MaximumProperty = DependencyProperty.Register(nameof(Maximum), typeof(double), typeof(OffsetGraph));

        public static DependencyProperty MinimumProperty = DependencyProperty.Register(nameof(Minimum), typeof(double), typeof(OffsetGraph));

        public static DependencyProperty AngleProperty = DependencyProperty.Register(nameof(Angle), typeof(double), typeof(OffsetGraph));

        /// <summary>
        /// Registered as bool even though its CLR wrapper is typed double. Bindings and XAML work
        /// with this bool property directly.
        /// </summary>
        public static DependencyProperty IsValueEnabledProperty = DependencyProperty.Register(nameof(IsValueEnabled), typeof(bool), typeof(OffsetGraph));
        #endregion


        private CoordinateSystemConverter coordConverter = new CoordinateSystemConverter();
        static OffsetGraph()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(OffsetGraph), new FrameworkPropertyMetadata(typeof(OffsetGraph)));
        }

        public OffsetGraph()
        {
            ValidAreaBrush = new SolidColorBrush(Color.FromRgb(255, 185, 29));
            ValidAreaBrushHighlighted = Brushes.Orange;
            DiagonalLineBrush = Brushes.Red;
            CircleDiameter = 12;
            // Like the lines above, this is a local value, so a style setter for Angle will not
            // take effect; only an assignment or binding on the element can change it.
            Angle = 45;            
        }


        #region Properties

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
        /// Exposes the bool property as a number. The getter turns true into 1.0 and false into
        /// 0.0, and the setter stores true for any value other than 0. Writing 0.25 and reading it
        /// back gives 1. NaN also stores true, because NaN != 0.
        /// </summary>
        public double IsValueEnabled
        {
            get { return Convert.ToDouble(GetValue(IsValueEnabledProperty)); }
            set { SetValue(IsValueEnabledProperty, value != 0); }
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

        /// <summary>
        /// Only stored; nothing in this class invokes it.
        /// </summary>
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
        #endregion
    }
}
