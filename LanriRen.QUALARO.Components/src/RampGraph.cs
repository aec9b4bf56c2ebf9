/*
 * Declares a WPF control describing a ramp: a ramp type from the shared enum, four values each
 * with a text label, two axis labels, a height fraction, a brush and a flag for the second half.
 * It holds no logic, only dependency properties whose defaults come from registration metadata.
 * Its look comes from the default style keyed by its own type in the static constructor.
 */
using GalraVia.Shared.Enums;
using System.Windows;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// Unlike the other two graph controls, it has no instance constructor. Every default comes
    /// from metadata, which ranks below style setters, so a style can override each one.
    /// </summary>
    public class RampGraph : Graph
    {
        #region Registration

        /// <summary>
        /// No metadata is given, so RampType starts at the enum's zero value.
        /// </summary>
        public static DependencyProperty RampTypeProperty = DependencyProperty.Register(nameof(RampType), typeof(RampTypeEnum), typeof(RampGraph));

        public static DependencyProperty Y1LabelProperty = DependencyProperty.Register(nameof(Y1Label), typeof(string), typeof(RampGraph));

        public static DependencyProperty Y2LabelProperty = DependencyProperty.Register(nameof(Y2Label), typeof(string), typeof(RampGraph));

        /// <summary>
        /// Value1 to Value4 carry no callbacks or ordering checks. Each is stored as given,
        /// independent of the others and of its label.
        /// </summary>
        public static DependencyProperty Value1Property = DependencyProperty.Register(nameof(Value1), typeof(double), typeof(RampGraph));

        public static DependencyProperty Value1LabelProperty = DependencyProperty.Register(nameof(Value1Label), typeof(string), typeof(RampGraph));

        public static DependencyProperty Value2Property = DependencyProperty.Register(nameof(Value2), typeof(double), typeof(RampGraph));

        public static DependencyProperty Value2LabelProperty = DependencyProperty.Register(nameof(Value2Label), typeof(string), typeof(RampGraph));

        public static DependencyProperty Value3Property = DependencyProperty.Register(nameof(Value3), typeof(double), typeof(RampGraph));

        public static DependencyProperty Value3LabelProperty = DependencyProperty.Register(nameof(Value3Label), typeof(string), typeof(RampGraph));

        public static DependencyProperty Value4Property = DependencyProperty.Register(nameof(Value4), typeof(double), typeof(RampGraph));

        public static DependencyProperty Value4LabelProperty = DependencyProperty.Register(nameof(Value4Label), typeof(string), typeof(RampGraph));

        /// <summary>
        /// Defaults to 0.5 with no validation, so values outside 0 to 1 are stored as given.
        /// </summary>
        public static DependencyProperty RampHeightPercentProperty = DependencyProperty.Register(nameof(RampHeightPercent), typeof(double), typeof(RampGraph), new PropertyMetadata(0.5));

        /// <summary>
        /// Brushes.Red is a frozen shared instance, so every RampGraph starts with the same brush
        /// object, which cannot be changed in place.
        /// </summary>
        public static DependencyProperty RampsBrushProperty = DependencyProperty.Register(nameof(RampsBrush), typeof(Brush), typeof(RampGraph), new PropertyMetadata(Brushes.Red));

        /// <summary>
        /// Defaults to true; this metadata is the only place it is set, and nothing in the class
        /// reads it.
        /// </summary>
        public static DependencyProperty EnableSecondHalfProperty = DependencyProperty.Register(nameof(EnableSecondHalf), typeof(bool), typeof(RampGraph), new PropertyMetadata(true));
        #endregion

        static RampGraph()
        {
            // Without this override, WPF would use the style key inherited from the base class
            // instead of a style keyed by typeof(RampGraph).
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(RampGraph), new FrameworkPropertyMetadata(typeof(RampGraph)));
        }
        #region Properties
        public string Y1Label
        {
            get { return (string)GetValue(Y1LabelProperty); }
            set { SetValue(Y1LabelProperty, value); }
        }
        public string Y2Label
        {
            get { return (string)GetValue(Y2LabelProperty); }
            set { SetValue(Y2LabelProperty, value); }
        }
        public double Value1
        {
            get { return (double)GetValue(Value1Property); }
            set { SetValue(Value1Property, value); }
        }
        public string Value1Label
        {
            get { return (string)GetValue(Value1LabelProperty); }
            set { SetValue(Value1LabelProperty, value); }
        }

        public double Value2
        {
            get { return (double)GetValue(Value2Property); }
            set { SetValue(Value2Property, value); }
        }
        public string Value2Label
        {
            get { return (string)GetValue(Value2LabelProperty); }
            set { SetValue(Value2LabelProperty, value); }
        }
        public double Value3
        {
            get { return (double)GetValue(Value3Property); }
            set { SetValue(Value3Property, value); }
        }
        public string Value3Label
        {
            get { return (string)GetValue(Value3LabelProperty); }
            set { SetValue(Value3LabelProperty, value); }
        }

        public double Value4
        {
            get { return (double)GetValue(Value4Property); }
            set { SetValue(Value4Property, value); }
        }
        public string Value4Label
        {
            get { return (string)GetValue(Value4LabelProperty); }
            set { SetValue(Value4LabelProperty, value); }
        }

        public double RampHeightPercent
        {
            get { return (double)GetValue(RampHeightPercentProperty); }
            set { SetValue(RampHeightPercentProperty, value); }
        }

        public Brush RampsBrush
        {
            get { return (Brush)GetValue(RampsBrushProperty); }
            set { SetValue(RampsBrushProperty, value); }
        }

        public bool EnableSecondHalf
        {
            get { return (bool)GetValue(EnableSecondHalfProperty); }
            set { SetValue(EnableSecondHalfProperty, value); }
        }

        public RampTypeEnum RampType
        {
            get { return (RampTypeEnum)GetValue(RampTypeProperty); }
            set { SetValue(RampTypeProperty, value); }
        }
        #endregion
    }
}
