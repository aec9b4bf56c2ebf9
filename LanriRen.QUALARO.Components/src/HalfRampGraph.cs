/*
 * Declares a WPF control deriving from Graph with a ramp type, two values with labels, Y1Label and
 * Y2Label, a ramp height, a ramp brush and a second-half flag. All of these are dependency
 * properties without change callbacks. Unlike the other two controls it has no instance
 * constructor. Its defaults come from property metadata, which ranks below style setters, so a
 * default style can replace them.
 */
using GalraVia.Shared.Enums;
using System.Windows;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
    public class HalfRampGraph : Graph
    {
        /// <summary>
        /// With no metadata default, RampType starts at default(RampTypeEnum), the enum's zero
        /// value.
        /// </summary>
        public static DependencyProperty RampTypeProperty = DependencyProperty.Register("RampType"
        , typeof(RampTypeEnum)
        , typeof(HalfRampGraph));

        public static DependencyProperty Y1LabelProperty = DependencyProperty.Register("Y1Label"
        , typeof(string)
        , typeof(HalfRampGraph));

        public static DependencyProperty Y2LabelProperty = DependencyProperty.Register("Y2Label"
        , typeof(string)
        , typeof(HalfRampGraph));

        public static DependencyProperty Value1Property = DependencyProperty.Register("Value1"
        , typeof(double)
        , typeof(HalfRampGraph));

        public static DependencyProperty Value1LabelProperty = DependencyProperty.Register("Value1Label"
        , typeof(string)
        , typeof(HalfRampGraph));

        public static DependencyProperty Value2Property = DependencyProperty.Register("Value2"
        , typeof(double)
        , typeof(HalfRampGraph));

        public static DependencyProperty Value2LabelProperty = DependencyProperty.Register("Value2Label"
        , typeof(string)
        , typeof(HalfRampGraph));

        /// <summary>
        /// The 0.5 default lives in metadata and is shared by every instance. Nothing here clamps
        /// or checks values assigned later.
        /// </summary>
        public static DependencyProperty RampHeightPercentProperty = DependencyProperty.Register("RampHeightPercent"
        , typeof(double)
        , typeof(HalfRampGraph)
        , new PropertyMetadata(0.5));

        /// <summary>
        /// The metadata default is one brush object shared by all instances. Brushes.Red is frozen,
        /// so no instance can alter it through this default.
        /// </summary>
        public static DependencyProperty RampsBrushProperty = DependencyProperty.Register("RampsBrush"
        , typeof(Brush)
        , typeof(HalfRampGraph)
        , new PropertyMetadata(Brushes.Red));

        /// <summary>
        /// Defaults to true, unlike the bool flags of the other two graphs, which default to false.
        /// </summary>
        public static DependencyProperty EnableSecondHalfProperty = DependencyProperty.Register("EnableSecondHalf"
        , typeof(bool)
        , typeof(HalfRampGraph)
        , new PropertyMetadata(true));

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

        /// <summary>
        /// Points WPF at the default style keyed by HalfRampGraph, so its style is chosen by this
        /// type rather than by Graph.
        /// </summary>
        static HalfRampGraph()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HalfRampGraph), new FrameworkPropertyMetadata(typeof(HalfRampGraph)));
        }
    }
}
