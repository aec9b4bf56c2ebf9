/*
 * Defines a WPF control deriving from Graph that holds two values as dependency properties, each
 * with its own lower and upper limit, plus label texts, enable flags, brushes and a double-click
 * command. It has no drawing code of its own. The static constructor points WPF at a default style
 * keyed by this type, and the instance constructor seeds the visual defaults. The only logic is
 * two shared change callbacks. Whenever any of the four per-value limits changes, the overall Min
 * and Max are widened to include it, so they form one common range covering both values' limits.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
    public class HalfMinMaxGraph : Graph
    {
        /// <summary>
        /// Each registered name must match its CLR wrapper below, because XAML sets and binds
        /// through the registered name. Properties registered without metadata have no change
        /// callback, so setting them only stores the value.
        /// </summary>
        public static DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register("DoubleClickCommand"
        , typeof(ICommand)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty LabelYProperty = DependencyProperty.Register("LabelY"
        , typeof(string)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty LabelUpperProperty = DependencyProperty.Register("LabelUpper"
        , typeof(string)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty LabelLowerProperty = DependencyProperty.Register("LabelLower"
        , typeof(string)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty ValidAreaBrushProperty = DependencyProperty.Register("ValidAreaBrush"
        , typeof(Brush)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty ValidAreaBrushHighlightedProperty = DependencyProperty.Register("ValidAreaBrushHighlighted"
        , typeof(Brush)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty DiagonalLineBrushProperty = DependencyProperty.Register("DiagonalLineBrush"
        , typeof(Brush)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty CircleDiameterProperty = DependencyProperty.Register("CircleDiameter"
        , typeof(double)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty Value1Property = DependencyProperty.Register("Value1"
        , typeof(double)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty Value2Property = DependencyProperty.Register("Value2"
        , typeof(double)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty Value1ParameterNameProperty = DependencyProperty.Register("Value1ParameterName"
        , typeof(string)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty Value2ParameterNameProperty = DependencyProperty.Register("Value2ParameterName"
        , typeof(string)
        , typeof(HalfMinMaxGraph));

        /// <summary>
        /// Both upper-limit properties share OnValueMaxChanged. The 0.0 metadata default does not
        /// invoke the callback, so Max is touched only once a different value is actually set.
        /// </summary>
        public static DependencyProperty Value1MaxProperty = DependencyProperty.Register("Value1Max"
        , typeof(double)
        , typeof(HalfMinMaxGraph),
          new PropertyMetadata(0.0, OnValueMaxChanged));

        public static DependencyProperty Value2MaxProperty = DependencyProperty.Register("Value2Max"
        , typeof(double)
        , typeof(HalfMinMaxGraph),
          new PropertyMetadata(0.0, OnValueMaxChanged));

        /// <summary>
        /// Both lower-limit properties share OnValueMinChanged. Because Min starts at 0.0 and the
        /// callback only lowers it, positive lower limits never move Min, so it stays at or below
        /// zero unless assigned directly.
        /// </summary>
        public static DependencyProperty Value1MinProperty = DependencyProperty.Register("Value1Min"
        , typeof(double)
        , typeof(HalfMinMaxGraph),
          new PropertyMetadata(0.0, OnValueMinChanged));

        public static DependencyProperty Value2MinProperty = DependencyProperty.Register("Value2Min"
        , typeof(double)
        , typeof(HalfMinMaxGraph),
          new PropertyMetadata(0.0, OnValueMinChanged));

        public static DependencyProperty Label1Property = DependencyProperty.Register("Label1"
        , typeof(string)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty Label2Property = DependencyProperty.Register("Label2"
        , typeof(string)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty Label1MaxValProperty = DependencyProperty.Register("Label1MaxVal"
        , typeof(string)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty Label2MaxValProperty = DependencyProperty.Register("Label2MaxVal"
        , typeof(string)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty Label1MinValProperty = DependencyProperty.Register("Label1MinVal"
        , typeof(string)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty Label2MinValProperty = DependencyProperty.Register("Label2MinVal"
        , typeof(string)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty IsValue1EnabledProperty = DependencyProperty.Register("IsValue1Enabled"
        , typeof(bool)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty IsValue2EnabledProperty = DependencyProperty.Register("IsValue2Enabled"
        , typeof(bool)
        , typeof(HalfMinMaxGraph));

        /// <summary>
        /// Min and Max are the combined range and carry no callbacks of their own. Assigning them
        /// directly is allowed, and the limit callbacks can later widen them again but never narrow
        /// them.
        /// </summary>
        public static DependencyProperty MinProperty = DependencyProperty.Register("Min"
        , typeof(double)
        , typeof(HalfMinMaxGraph));

        public static DependencyProperty MaxProperty = DependencyProperty.Register("Max"
        , typeof(double)
        , typeof(HalfMinMaxGraph));

        /// <summary>
        /// Makes WPF look up the default style keyed by HalfMinMaxGraph instead of inheriting the
        /// base class's style key.
        /// </summary>
        static HalfMinMaxGraph()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HalfMinMaxGraph), new FrameworkPropertyMetadata(typeof(HalfMinMaxGraph)));
        }

        /// <summary>
        /// These are local values, which outrank style setters, so a default style cannot replace
        /// these brushes or the diameter. Only an assignment or binding on the instance itself can.
        /// </summary>
        public HalfMinMaxGraph()
        {
            // Each instance gets its own new brush here, while the other two brushes are the
            // shared predefined ones.
            ValidAreaBrush = new SolidColorBrush(Color.FromRgb(255, 185, 29));
            ValidAreaBrushHighlighted = Brushes.Orange;
            DiagonalLineBrush = Brushes.Red;
            CircleDiameter = 12;
        }

        public string LabelY
        {
            get { return (string)GetValue(LabelYProperty); }
            set { SetValue(LabelYProperty, value); }
        }

        public string LabelUpper
        {
            get { return (string)GetValue(LabelUpperProperty); }
            set { SetValue(LabelUpperProperty, value); }
        }

        public string LabelLower
        {
            get { return (string)GetValue(LabelLowerProperty); }
            set { SetValue(LabelLowerProperty, value); }
        }

        public double Value1
        {
            get { return (double)GetValue(Value1Property); }
            set { SetValue(Value1Property, value); }
        }

        public double Value2
        {
            get { return (double)GetValue(Value2Property); }
            set { SetValue(Value2Property, value); }
        }

        public double Value1Min
        {
            get { return (double)GetValue(Value1MinProperty); }
            set { SetValue(Value1MinProperty, value); }
        }

        public double Value2Min
        {
            get { return (double)GetValue(Value2MinProperty); }
            set { SetValue(Value2MinProperty, value); }
        }

        public double Value1Max
        {
            get { return (double)GetValue(Value1MaxProperty); }
            set { SetValue(Value1MaxProperty, value); }
        }

        public double Value2Max
        {
            get { return (double)GetValue(Value2MaxProperty); }
            set { SetValue(Value2MaxProperty, value); }
        }

        /// <summary>
        /// Both enable flags default to false, since no metadata default is given.
        /// </summary>
        public bool IsValue1Enabled
        {
            get { return (bool)GetValue(IsValue1EnabledProperty); }
            set { SetValue(IsValue1EnabledProperty, value); }
        }

        public bool IsValue2Enabled
        {
            get { return (bool)GetValue(IsValue2EnabledProperty); }
            set { SetValue(IsValue2EnabledProperty, value); }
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

        public string Label1
        {
            get { return (string)GetValue(Label1Property); }
            set { SetValue(Label1Property, value); }
        }

        public string Label2
        {
            get { return (string)GetValue(Label2Property); }
            set { SetValue(Label2Property, value); }
        }

        public string Label1MaxVal
        {
            get { return (string)GetValue(Label1MaxValProperty); }
            set { SetValue(Label1MaxValProperty, value); }
        }

        public string Label2MaxVal
        {
            get { return (string)GetValue(Label2MaxValProperty); }
            set { SetValue(Label2MaxValProperty, value); }
        }

        public string Label1MinVal
        {
            get { return (string)GetValue(Label1MinValProperty); }
            set { SetValue(Label1MinValProperty, value); }
        }

        public string Label2MinVal
        {
            get { return (string)GetValue(Label2MinValProperty); }
            set { SetValue(Label2MinValProperty, value); }
        }

        public string Value1ParameterName
        {
            get { return (string)GetValue(Value1ParameterNameProperty); }
            set { SetValue(Value1ParameterNameProperty, value); }
        }

        public string Value2ParameterName
        {
            get { return (string)GetValue(Value2ParameterNameProperty); }
            set { SetValue(Value2ParameterNameProperty, value); }
        }

        public double Min
        {
            get { return (double)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }
        
        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        /// <summary>
        /// Keeps Max at least as large as every upper limit set so far. It compares the new limit
        /// against the current Max, not against the other value's limit, and only ever raises it.
        /// Example: Max is 0; setting Value1Max to 50 gives Max 50, setting Value2Max to 80 gives
        /// 80, and lowering Value1Max to 10 afterwards leaves Max at 80.
        /// </summary>
        private static void OnValueMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A NaN limit compares false, so it leaves Max unchanged; an equal limit does too.
            if ((double)e.NewValue > (double)d.GetValue(MaxProperty))
            {
                // Writes a local value on the same instance. Max has no callback, so this does not
                // re-enter either handler.
                d.SetValue(MaxProperty, e.NewValue);
            }
        }

        /// <summary>
        /// Mirror of OnValueMaxChanged for the lower bound: Min only ever moves down. Example: Min
        /// is 0; setting Value1Min to -5 gives Min -5, setting Value2Min to 3 leaves it at -5, and
        /// raising Value1Min back to 0 does not restore Min.
        /// </summary>
        private static void OnValueMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The test is strictly less than, so an equal or NaN limit leaves Min alone.
            if ((double)e.NewValue < (double)d.GetValue(MinProperty))
            {
                d.SetValue(MinProperty, e.NewValue);
            }
        }
    }
}
