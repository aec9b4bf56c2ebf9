/*
 * Holds the settings shared by graph controls: title text, x-axis label, axis and helper-line
 * brushes, and vertical and horizontal gaps. None of them has a callback, so they change no layout
 * or rendering of their own. The properties are registered without metadata, so their registered
 * defaults are null or 0. The instance constructor gives each new graph its working defaults
 * instead. A default style key lets a theme supply the template that reads these values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
    public abstract class Graph : Control
    {
        #region Dependency Properties
        public static DependencyProperty TitleProperty;
        public static DependencyProperty TitleItalicProperty;
        public static DependencyProperty LabelXProperty;
        public static DependencyProperty AxisBrushProperty;
        public static DependencyProperty HelperLinesBrushProperty;
        public static DependencyProperty VerticalGapProperty;
        public static DependencyProperty HorizontalGapProperty;
        #endregion
        #region Constructors
        static Graph()
        {
            // Registering without PropertyMetadata leaves the strings and brushes null and the
            // gaps 0 until the constructor or a setter assigns them.
            TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Graph));
            TitleItalicProperty = DependencyProperty.Register("TitleItalic", typeof(string), typeof(Graph));
            LabelXProperty = DependencyProperty.Register("LabelX", typeof(string), typeof(Graph));
            AxisBrushProperty = DependencyProperty.Register("AxisBrush", typeof(Brush), typeof(Graph));
            HelperLinesBrushProperty = DependencyProperty.Register("HelperLinesBrush", typeof(Brush), typeof(Graph));
            VerticalGapProperty = DependencyProperty.Register("VerticalGap", typeof(int), typeof(Graph));
            HorizontalGapProperty = DependencyProperty.Register("HorizontalGap", typeof(int), typeof(Graph));

            // This uses the inherited DefaultStyleKeyProperty, so a style keyed on Graph becomes
            // the default for this type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Graph), new FrameworkPropertyMetadata(typeof(Graph)));
        }

        /// <summary>
        /// These values are set as local values per instance, so each graph gets its own
        /// helper-line brush. Under WPF precedence they also win over setters for the same
        /// properties in the default style.
        /// </summary>
        public Graph() : base()
        {
            AxisBrush = Brushes.Black;
            HelperLinesBrush = new SolidColorBrush(Color.FromRgb(102, 102, 102));

            Padding = new Thickness(0);
            VerticalGap = 20;
            HorizontalGap = 10;

            FontFamily = new FontFamily("Arial");
            FontSize = 13;
        }
        #endregion
        #region Getters and Setters
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public string TitleItalic
        {
            get { return (string)GetValue(TitleItalicProperty); }
            set { SetValue(TitleItalicProperty, value); }
        }
        public string LabelX
        {
            get { return (string)GetValue(LabelXProperty); }
            set { SetValue(LabelXProperty, value); }
        }
        public Brush AxisBrush
        {
            get { return (Brush)GetValue(AxisBrushProperty); }
            set { SetValue(AxisBrushProperty, value); }
        }
        public Brush HelperLinesBrush
        {
            get { return (Brush)GetValue(HelperLinesBrushProperty); }
            set { SetValue(HelperLinesBrushProperty, value); }
        }
        public int VerticalGap
        {
            get { return (int)GetValue(VerticalGapProperty); }
            set { SetValue(VerticalGapProperty, value); }
        }
        public int HorizontalGap
        {
            get { return (int)GetValue(HorizontalGapProperty); }
            set { SetValue(HorizontalGapProperty, value); }
        }
        #endregion
    }
}
