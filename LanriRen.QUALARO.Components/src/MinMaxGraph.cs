/*
 * Declares a WPF control that holds four numeric values, each with a minimum, a maximum, an
 * enabled flag, a parameter name and text labels, plus brushes, a circle size, a double-click
 * command and two overall limits, Min and Max. All state lives in dependency properties. The
 * control's look comes from the default style WPF finds through the type key set in the static
 * constructor, and that style's template reads these properties. The only logic is in the change
 * callbacks of the eight per-value limits: raising any ValueNMax above Max pushes Max up, and
 * lowering any ValueNMin below Min pulls Min down, so Min and Max track the widest limits seen.
 * The constructor seeds the brushes and circle size as local values on each instance.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;

namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// Derives from Graph and adds only dependency properties and two static change callbacks. It
    /// has no rendering or input-handling code of its own.
    /// </summary>
    public class MinMaxGraph : Graph
    {
        #region Registration

        /// <summary>
        /// Each field below registers a property owned by MinMaxGraph. Where no metadata is passed,
        /// the default is the type's default (null for strings, brushes and the command, 0 for
        /// doubles, false for bools), and no change callback runs.
        /// </summary>
        public static DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register(nameof(DoubleClickCommand), typeof(ICommand), typeof(MinMaxGraph));

        public static DependencyProperty LabelYProperty = DependencyProperty.Register(nameof(LabelY), typeof(string), typeof(MinMaxGraph));

        public static DependencyProperty LabelUpperProperty = DependencyProperty.Register(nameof(LabelUpper), typeof(string), typeof(MinMaxGraph));

        public static DependencyProperty LabelLowerProperty = DependencyProperty.Register(nameof(LabelLower), typeof(string), typeof(MinMaxGraph));

        /// <summary>
        /// The three brush properties register with a null default. The constructor replaces that
        /// null on every new instance, so a fresh control never shows the registered null.
        /// </summary>
        public static DependencyProperty ValidAreaBrushProperty = DependencyProperty.Register(nameof(ValidAreaBrush), typeof(Brush), typeof(MinMaxGraph));

        public static DependencyProperty ValidAreaBrushHighlightedProperty = DependencyProperty.Register(nameof(ValidAreaBrushHighlighted), typeof(Brush), typeof(MinMaxGraph));

        public static DependencyProperty DiagonalLineBrushProperty = DependencyProperty.Register(nameof(DiagonalLineBrush), typeof(Brush), typeof(MinMaxGraph));

        /// <summary>
        /// There is no metadata default here either, so the registered value is 0. The constructor
        /// sets 12 before any caller can read it.
        /// </summary>
        public static DependencyProperty CircleDiameterProperty = DependencyProperty.Register(nameof(CircleDiameter), typeof(double), typeof(MinMaxGraph));

        /// <summary>
        /// Value1 to Value4 have no callback. Changing a value therefore leaves Min, Max and the
        /// per-value limits untouched, and nothing checks the value against its own min or max.
        /// </summary>
        public static DependencyProperty Value1Property = DependencyProperty.Register(nameof(Value1), typeof(double), typeof(MinMaxGraph));
        public static DependencyProperty Value2Property = DependencyProperty.Register(nameof(Value2), typeof(double), typeof(MinMaxGraph));
        public static DependencyProperty Value3Property = DependencyProperty.Register(nameof(Value3), typeof(double), typeof(MinMaxGraph));
        public static DependencyProperty Value4Property = DependencyProperty.Register(nameof(Value4), typeof(double), typeof(MinMaxGraph));

        /// <summary>
        /// These four names are plain strings with no callback, and nothing in this class reads
        /// them.
        /// </summary>
        public static DependencyProperty Value1ParameterNameProperty = DependencyProperty.Register(nameof(Value1ParameterName), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Value2ParameterNameProperty = DependencyProperty.Register(nameof(Value2ParameterName), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Value3ParameterNameProperty = DependencyProperty.Register(nameof(Value3ParameterName), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Value4ParameterNameProperty = DependencyProperty.Register(nameof(Value4ParameterName), typeof(string), typeof(MinMaxGraph));

        /// <summary>
        /// The four maxima share OnValueMaxChanged and default to 0.0. WPF calls the callback only
        /// when the effective value really changes, so assigning 0.0 to a fresh control does not
        /// run it.
        /// </summary>
        public static DependencyProperty Value1MaxProperty = DependencyProperty.Register(nameof(Value1Max), typeof(double), typeof(MinMaxGraph), new PropertyMetadata(0.0, OnValueMaxChanged));
        public static DependencyProperty Value2MaxProperty = DependencyProperty.Register(nameof(Value2Max), typeof(double), typeof(MinMaxGraph), new PropertyMetadata(0.0, OnValueMaxChanged));
        public static DependencyProperty Value3MaxProperty = DependencyProperty.Register(nameof(Value3Max), typeof(double), typeof(MinMaxGraph), new PropertyMetadata(0.0, OnValueMaxChanged));
        public static DependencyProperty Value4MaxProperty = DependencyProperty.Register(nameof(Value4Max), typeof(double), typeof(MinMaxGraph), new PropertyMetadata(0.0, OnValueMaxChanged));
        /// <summary>
        /// The four minima share OnValueMinChanged the same way. Because Min also starts at 0, only
        /// a negative minimum can lower Min unless Min has first been set to something else.
        /// </summary>
        public static DependencyProperty Value1MinProperty = DependencyProperty.Register(nameof(Value1Min), typeof(double), typeof(MinMaxGraph), new PropertyMetadata(0.0, OnValueMinChanged));
        public static DependencyProperty Value2MinProperty = DependencyProperty.Register(nameof(Value2Min), typeof(double), typeof(MinMaxGraph), new PropertyMetadata(0.0, OnValueMinChanged));
        public static DependencyProperty Value3MinProperty = DependencyProperty.Register(nameof(Value3Min), typeof(double), typeof(MinMaxGraph), new PropertyMetadata(0.0, OnValueMinChanged));
        public static DependencyProperty Value4MinProperty = DependencyProperty.Register(nameof(Value4Min), typeof(double), typeof(MinMaxGraph), new PropertyMetadata(0.0, OnValueMinChanged));

        /// <summary>
        /// Label1 to Label4 are plain text with no link to the numeric properties of the same
        /// index.
        /// </summary>
        public static DependencyProperty Label1Property = DependencyProperty.Register(nameof(Label1), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Label2Property = DependencyProperty.Register(nameof(Label2), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Label3Property = DependencyProperty.Register(nameof(Label3), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Label4Property = DependencyProperty.Register(nameof(Label4), typeof(string), typeof(MinMaxGraph));

        /// <summary>
        /// These MaxVal strings, like the MinVal strings below, are separate from the numeric
        /// Value1Max and Value1Min. This class never fills them from those numbers, so callers must
        /// keep the text and the numbers in step themselves.
        /// </summary>
        public static DependencyProperty Label1MaxValProperty = DependencyProperty.Register(nameof(Label1MaxVal), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Label2MaxValProperty = DependencyProperty.Register(nameof(Label2MaxVal), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Label3MaxValProperty = DependencyProperty.Register(nameof(Label3MaxVal), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Label4MaxValProperty = DependencyProperty.Register(nameof(Label4MaxVal), typeof(string), typeof(MinMaxGraph));

        public static DependencyProperty Label1MinValProperty = DependencyProperty.Register(nameof(Label1MinVal), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Label2MinValProperty = DependencyProperty.Register(nameof(Label2MinVal), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Label3MinValProperty = DependencyProperty.Register(nameof(Label3MinVal), typeof(string), typeof(MinMaxGraph));
        public static DependencyProperty Label4MinValProperty = DependencyProperty.Register(nameof(Label4MinVal), typeof(string), typeof(MinMaxGraph));

        /// <summary>
        /// The enabled flags default to false and nothing in this class reads them.
        /// </summary>
        public static DependencyProperty IsValue1EnabledProperty = DependencyProperty.Register(nameof(IsValue1Enabled), typeof(bool), typeof(MinMaxGraph));
        public static DependencyProperty IsValue2EnabledProperty = DependencyProperty.Register(nameof(IsValue2Enabled), typeof(bool), typeof(MinMaxGraph));
        public static DependencyProperty IsValue3EnabledProperty = DependencyProperty.Register(nameof(IsValue3Enabled), typeof(bool), typeof(MinMaxGraph));
        public static DependencyProperty IsValue4EnabledProperty = DependencyProperty.Register(nameof(IsValue4Enabled), typeof(bool), typeof(MinMaxGraph));

        /// <summary>
        /// Defaults to false, has no callback, and the class's own logic does not use it.
        /// </summary>
        public static DependencyProperty SymmetryModeProperty = DependencyProperty.Register(nameof(SymmetryMode), typeof(bool), typeof(MinMaxGraph));

        /// <summary>
        /// Min and Max are the shared limits the per-value callbacks widen. Both start at 0 and may
        /// also be set directly; later callbacks then compare against whatever value was set.
        /// </summary>
        public static DependencyProperty MinProperty = DependencyProperty.Register(nameof(Min), typeof(double), typeof(MinMaxGraph));

        public static DependencyProperty MaxProperty = DependencyProperty.Register(nameof(Max), typeof(double), typeof(MinMaxGraph));
        #endregion

        /// <summary>
        /// Overriding DefaultStyleKey makes WPF look for a style keyed by typeof(MinMaxGraph).
        /// Otherwise the key inherited from the base class would pick the style.
        /// </summary>
        static MinMaxGraph()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MinMaxGraph), new FrameworkPropertyMetadata(typeof(MinMaxGraph)));
        }

        /// <summary>
        /// Sets four appearance defaults as local values on each new instance. In WPF's precedence
        /// order, local values outrank style setters, so a style cannot replace these four; only an
        /// assignment or binding on the element itself can.
        /// </summary>
        public MinMaxGraph()
        {
            // Creates a new SolidColorBrush for each instance, unlike the shared Brushes members
            // used for the other two brushes.
            ValidAreaBrush = new SolidColorBrush(Color.FromRgb(255, 185, 29));
            ValidAreaBrushHighlighted = Brushes.Orange;
            DiagonalLineBrush = Brushes.Red;
            CircleDiameter = 12;
        }


        #region Properties

        /// <summary>
        /// Every wrapper below only forwards to GetValue or SetValue. XAML and bindings call those
        /// methods directly and skip the wrapper, so logic added here would not run for them.
        /// Change handling belongs in property metadata, as with the Min and Max callbacks.
        /// </summary>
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

        public bool SymmetryMode
        {
            get { return (bool)GetValue(SymmetryModeProperty); }
            set { SetValue(SymmetryModeProperty, value); }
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
        public double Value3
        {
            get { return (double)GetValue(Value3Property); }
            set { SetValue(Value3Property, value); }
        }
        public double Value4
        {
            get { return (double)GetValue(Value4Property); }
            set { SetValue(Value4Property, value); }
        }

        /// <summary>
        /// Setting any of the four minima runs OnValueMinChanged, which may lower Min but never
        /// raise it.
        /// </summary>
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

        public double Value3Min
        {
            get { return (double)GetValue(Value3MinProperty); }
            set { SetValue(Value3MinProperty, value); }
        }

        public double Value4Min
        {
            get { return (double)GetValue(Value4MinProperty); }
            set { SetValue(Value4MinProperty, value); }
        }

        /// <summary>
        /// Setting any of the four maxima runs OnValueMaxChanged, which may raise Max but never
        /// lower it.
        /// </summary>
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

        public double Value3Max
        {
            get { return (double)GetValue(Value3MaxProperty); }
            set { SetValue(Value3MaxProperty, value); }
        }

        public double Value4Max
        {
            get { return (double)GetValue(Value4MaxProperty); }
            set { SetValue(Value4MaxProperty, value); }
        }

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

        public bool IsValue3Enabled
        {
            get { return (bool)GetValue(IsValue3EnabledProperty); }
            set { SetValue(IsValue3EnabledProperty, value); }
        }

        public bool IsValue4Enabled
        {
            get { return (bool)GetValue(IsValue4EnabledProperty); }
            set { SetValue(IsValue4EnabledProperty, value); }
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

        /// <summary>
        /// No validate callback is registered, so any double is stored as given, including
        /// negatives and NaN.
        /// </summary>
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
        public string Label3
        {
            get { return (string)GetValue(Label3Property); }
            set { SetValue(Label3Property, value); }
        }
        public string Label4
        {
            get { return (string)GetValue(Label4Property); }
            set { SetValue(Label4Property, value); }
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

        public string Label3MaxVal
        {
            get { return (string)GetValue(Label3MaxValProperty); }
            set { SetValue(Label3MaxValProperty, value); }
        }

        public string Label4MaxVal
        {
            get { return (string)GetValue(Label4MaxValProperty); }
            set { SetValue(Label4MaxValProperty, value); }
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

        public string Label3MinVal
        {
            get { return (string)GetValue(Label3MinValProperty); }
            set { SetValue(Label3MinValProperty, value); }
        }

        public string Label4MinVal
        {
            get { return (string)GetValue(Label4MinValProperty); }
            set { SetValue(Label4MinValProperty, value); }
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

        public string Value3ParameterName
        {
            get { return (string)GetValue(Value3ParameterNameProperty); }
            set { SetValue(Value3ParameterNameProperty, value); }
        }

        public string Value4ParameterName
        {
            get { return (string)GetValue(Value4ParameterNameProperty); }
            set { SetValue(Value4ParameterNameProperty, value); }
        }

        /// <summary>
        /// Besides direct assignment, OnValueMinChanged writes this property whenever a per-value
        /// minimum drops below it.
        /// </summary>
        public double Min
        {
            get { return (double)GetValue(MinProperty); }
            set { SetValue(MinProperty, value); }
        }
        /// <summary>
        /// Besides direct assignment, OnValueMaxChanged writes this property whenever a per-value
        /// maximum rises above it.
        /// </summary>
        public double Max
        {
            get { return (double)GetValue(MaxProperty); }
            set { SetValue(MaxProperty, value); }
        }

        /// <summary>
        /// Only stored here; this class never calls Execute or CanExecute on it.
        /// </summary>
        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        /// <summary>
        /// Función para actualizar el campo MAX
        /// </summary>
        private static void OnValueMaxChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Compares the new maximum with the current Max, not with all four maxima, so Max only
            // grows here. With Max at 0, setting Value1Max to 10 makes Max 10; setting Value2Max
            // to 7 leaves it at 10; later lowering Value1Max to 5 still leaves Max at 10. An equal
            // value writes nothing. A NaN maximum fails the comparison, so it never reaches Max.
            // The casts hold because every property wired to this callback is registered as
            // double.
            if ((double)e.NewValue > (double)d.GetValue(MaxProperty))
                d.SetValue(MaxProperty, e.NewValue);
        }

        /// <summary>
        /// Función para actualizar el campo MIN
        /// </summary>
        private static void OnValueMinChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Mirrors the max case, so Min only falls. With Min at 0, setting Value1Min to -4
            // makes Min -4, and setting Value2Min to -2 leaves it at -4. A positive minimum such
            // as 3 never changes Min while Min is 0 or below, and a NaN minimum fails the
            // comparison and is ignored.
            if ((double)e.NewValue < (double)d.GetValue(MinProperty))
                d.SetValue(MinProperty, e.NewValue);
        }
        #endregion
    }
}
