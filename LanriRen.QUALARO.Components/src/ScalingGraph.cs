/*
 * A templated WPF control derived from Graph that offers its template and bindings a y-axis label,
 * a value with min, max and label maximum, an enabled flag, three brushes, a circle size, a
 * double-click command and a parameter name, all as dependency properties. The class holds no
 * drawing or input logic of its own. The static constructor points WPF at a default style keyed by
 * this type, and the instance constructor gives the brushes and circle size their starting values.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
    public class ScalingGraph : Graph
    {
        /// <summary>
        /// These properties are registered without metadata, so each starts at its type's default
        /// unless the constructor assigns it: null for strings, brushes and the command, 0.0 for
        /// doubles and false for the flag.
        /// </summary>
        public static DependencyProperty ParameterNameProperty =
            DependencyProperty.Register("ParameterName", typeof(string), typeof(ScalingGraph));

        public static DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(ScalingGraph));

        public static DependencyProperty LabelYProperty =
           DependencyProperty.Register("LabelY", typeof(string), typeof(ScalingGraph));

        public static DependencyProperty ValidAreaBrushProperty =
            DependencyProperty.Register("ValidAreaBrush", typeof(Brush), typeof(ScalingGraph));

        public static DependencyProperty ValidAreaBrushHighlightedProperty =
            DependencyProperty.Register("ValidAreaBrushHighlighted", typeof(Brush), typeof(ScalingGraph));

        public static DependencyProperty DiagonalLineBrushProperty	=
             DependencyProperty.Register("DiagonalLineBrush", typeof(Brush), typeof(ScalingGraph ));

        public static DependencyProperty CircleDiameterProperty      =
             DependencyProperty.Register("CircleDiameter", typeof(double), typeof(ScalingGraph));

        public static DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(ScalingGraph));
                                                                   
        /// <summary>
        /// Min and Max have no coercion or validation callbacks, so nothing in this class keeps Min
        /// below Max or Value between them.
        /// </summary>
        public static DependencyProperty MinProperty      =
            DependencyProperty.Register("Min", typeof(double), typeof(ScalingGraph));
                                                                   
        public static DependencyProperty MaxProperty      =
            DependencyProperty.Register("Max", typeof(double), typeof(ScalingGraph));
                                                                   
        public static DependencyProperty MaxLabelProperty      =
            DependencyProperty.Register("MaxLabel", typeof(double), typeof(ScalingGraph));

        public static DependencyProperty IsValueEnabledProperty =
            DependencyProperty.Register("IsValueEnabled", typeof(bool), typeof(ScalingGraph));

        static ScalingGraph()
        {
            // Replaces the inherited style key so WPF looks up the default style and template
            // keyed by ScalingGraph; without it the key inherited from the base type would be
            // used.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ScalingGraph), new FrameworkPropertyMetadata(typeof(ScalingGraph)));
        }

        public ScalingGraph()
        {

            // These are local values, and in WPF precedence local values outrank style setters and
            // triggers. A style therefore cannot change these three brushes or the diameter; only
            // an explicit assignment or binding on the instance can. Each control gets its own
            // SolidColorBrush here.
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

        /// <summary>
        /// LabelXProperty is not declared in this class, so it resolves to the static field
        /// inherited through the Graph base type, and all controls derived from Graph share that
        /// registration.
        /// </summary>
        public string LabelX
        {
            get { return (string)GetValue(LabelXProperty); }
            set { SetValue(LabelXProperty, value); }
        }
        
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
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

        public double MaxLabel
        {
            get { return (double)GetValue(MaxLabelProperty); }
            set { SetValue(MaxLabelProperty, value); }
        }

        public bool IsValueEnabled
        {
            get { return (bool)GetValue(IsValueEnabledProperty); }
            set { SetValue(IsValueEnabledProperty, value); }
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
        /// No default command is registered, so this is null until it is assigned or bound.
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
    }
}
