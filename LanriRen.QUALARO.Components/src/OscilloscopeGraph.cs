using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System;
using LanriRen.QUALARO.Components.Behavior;

namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// The template must supply a Grid named "OscilloscopeGrid", a ScrollViewer named
    /// "OscilloscopeScrollViewer" and a Canvas named "MouseInfo". OnApplyTemplate subscribes to the
    /// scroll viewer straight away, so a template without it fails there.
    /// </summary>
    public class OscilloscopeGraph : Control
    {
        #region Dependency Properties
        /// <summary>
        /// When a Show flag is false, RecalculateWholeGraph stores an empty PathGeometry for that
        /// channel instead of a trace. It does so only while the channel's list is as long as the
        /// longest list. AffectsRender makes a toggle start a new OnRender pass.
        /// </summary>
        public static DependencyProperty ShowSource1Property = DependencyProperty.Register("ShowSource1", typeof(bool),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty ShowSource2Property = DependencyProperty.Register("ShowSource2", typeof(bool),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty ShowSource3Property = DependencyProperty.Register("ShowSource3", typeof(bool),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty ShowSource4Property = DependencyProperty.Register("ShowSource4", typeof(bool),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// An inverted channel has each sample multiplied by -1 in DrawGraph before scale and
        /// offset apply, so the trace mirrors around its own offset line rather than around the
        /// centre line.
        /// </summary>
        public static DependencyProperty InvertSource1Property = DependencyProperty.Register("InvertSource1", typeof(bool),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty InvertSource2Property = DependencyProperty.Register("InvertSource2", typeof(bool),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty InvertSource3Property = DependencyProperty.Register("InvertSource3", typeof(bool),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty InvertSource4Property = DependencyProperty.Register("InvertSource4", typeof(bool),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// This flag does not affect rendering. OnZoomChanged forces it to false while ZoomFactor
        /// is above 1 and puts back the saved value when zoom returns to 1 or below.
        /// </summary>
        public static DependencyProperty IsTriggerAvailableProperty = DependencyProperty.Register("IsTriggerAvailable", typeof(bool),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(true));
        /// <summary>
        /// Each entry is one sample. A null entry breaks the trace, because the next non-null
        /// sample starts an unstroked segment. OnPropertyChanged subscribes to lists that raise
        /// CollectionChanged, so appending samples triggers a redraw.
        /// </summary>
        public static DependencyProperty ValueSource1Property = DependencyProperty.Register("ValueSource1", typeof(IList<double?>),typeof(OscilloscopeGraph));
        public static DependencyProperty ValueSource2Property = DependencyProperty.Register("ValueSource2", typeof(IList<double?>),typeof(OscilloscopeGraph));
        public static DependencyProperty ValueSource3Property = DependencyProperty.Register("ValueSource3", typeof(IList<double?>),typeof(OscilloscopeGraph));
        public static DependencyProperty ValueSource4Property = DependencyProperty.Register("ValueSource4", typeof(IList<double?>),typeof(OscilloscopeGraph));
        /// <summary>
        /// The channels are drawn with the fixed _digitalScale, and their Offset is divided by
        /// _digitalOffsetScale. OnPropertyChanged and OnApplyTemplate subscribe to each channel's
        /// PropertyChanged.
        /// </summary>
        public static DependencyProperty DigitalValuesProperty = DependencyProperty.Register("DigitalValues", typeof(System.Collections.ObjectModel.ObservableCollection<QUALARO.Components.Controls.Elements.DigitalChannel>),typeof(OscilloscopeGraph));
        public static DependencyProperty MinimumOffsetProperty = DependencyProperty.Register("MinimumOffset", typeof(double),typeof(OscilloscopeGraph), new UIPropertyMetadata(-4.0, null));
        public static DependencyProperty MaximumOffsetProperty = DependencyProperty.Register("MaximumOffset", typeof(double),typeof(OscilloscopeGraph), new UIPropertyMetadata(4.0, null));
        public static DependencyProperty MinimumTriggerPositionProperty = DependencyProperty.Register("MinimumTriggerPosition", typeof(double),typeof(OscilloscopeGraph), new UIPropertyMetadata(-5.0));
        public static DependencyProperty MaximumTriggerPositionProperty = DependencyProperty.Register("MaximumTriggerPosition", typeof(double),typeof(OscilloscopeGraph), new UIPropertyMetadata(5.0));
        /// <summary>
        /// Divides the X spacing in CalculatePathSegment, so one sample takes width / (ValueCount *
        /// ValuesPerDiv) pixels. With the default of 10 that equals one tenth of a division per
        /// ValuesPerDiv step. A value of 0 makes every X non-finite.
        /// </summary>
        public static DependencyProperty ValueCountProperty = DependencyProperty.Register("ValueCount", typeof(int),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(10, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// This is the number of samples per grid column, and a visible screen holds ten columns,
        /// that is 10 * ValuesPerDiv samples. RecalculateWholeGraph writes back 1 when it finds 0,
        /// which raises another render pass.
        /// </summary>
        public static DependencyProperty ValuesPerDivProperty = DependencyProperty.Register("ValuesPerDiv", typeof(int),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(5, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// RecalculateWholeGraph passes ValueScale * 100 to DrawGraph, where each sample is divided
        /// by it. With the default 1.0, a sample of 100 rises exactly one of the eight divisions.
        /// </summary>
        public static DependencyProperty ValueScale1Property = DependencyProperty.Register("ValueScale1", typeof(double),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty ValueScale2Property = DependencyProperty.Register("ValueScale2", typeof(double),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty ValueScale3Property = DependencyProperty.Register("ValueScale3", typeof(double),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty ValueScale4Property = DependencyProperty.Register("ValueScale4", typeof(double),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// The offset is counted in divisions and added after scaling. An offset of 1 lifts both
        /// the trace and the channel's OffsetLine one eighth of the height above centre.
        /// </summary>
        public static DependencyProperty ValueOffset1Property = DependencyProperty.Register("ValueOffset1", typeof(double),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty ValueOffset2Property = DependencyProperty.Register("ValueOffset2", typeof(double),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty ValueOffset3Property = DependencyProperty.Register("ValueOffset3", typeof(double),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty ValueOffset4Property = DependencyProperty.Register("ValueOffset4", typeof(double),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// DrawTriggerPositionLine maps this from the range -5..5 onto the grid width: x = width *
        /// (position + 5) / 10. At width 800, a position of 0 lands at 400 and -5 lands at the left
        /// edge.
        /// </summary>
        public static DependencyProperty TriggerPositionProperty = DependencyProperty.Register("TriggerPosition", typeof(double),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// This level is in divisions, like ValueOffset. AddHorizontalLines draws TriggerLevelLine
        /// at CalculateYFromValue(0, 1, TriggerLevel), so a level of 2 sits two divisions above
        /// centre.
        /// </summary>
        public static DependencyProperty TriggerLevelProperty = DependencyProperty.Register("TriggerLevel", typeof(double),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// This flag is not marked AffectsRender. While it is true, OnRender keeps the view
        /// scrolled to its end (at zoom 1), and mouse moves update MousePosition but no cursor line
        /// or values.
        /// </summary>
        public static DependencyProperty IsRunningProperty = DependencyProperty.Register("IsRunning", typeof(bool),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(false));
        public static DependencyProperty GraphBrush1Property = DependencyProperty.Register("GraphBrush1", typeof(Brush),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty GraphBrush2Property = DependencyProperty.Register("GraphBrush2", typeof(Brush),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty GraphBrush3Property = DependencyProperty.Register("GraphBrush3", typeof(Brush),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty GraphBrush4Property = DependencyProperty.Register("GraphBrush4", typeof(Brush),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty CurrentTriggerChannelBrushProperty = DependencyProperty.Register("CurrentTriggerChannelBrush", typeof(Brush),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty HighlightBrushProperty = DependencyProperty.Register("HighlightBrush", typeof(Brush),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        public static DependencyProperty LineBrushProperty = DependencyProperty.Register("LineBrush", typeof(Brush),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// The metadata default is one PathGeometry instance shared by every control. Geometry1..4
        /// are always replaced by RecalculateWholeGraph and never edited in place.
        /// </summary>
        static DependencyPropertyKey Geometry1PropertyKey = DependencyProperty.RegisterReadOnly("Geometry1", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        static DependencyPropertyKey Geometry2PropertyKey = DependencyProperty.RegisterReadOnly("Geometry2", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        static DependencyPropertyKey Geometry3PropertyKey = DependencyProperty.RegisterReadOnly("Geometry3", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        static DependencyPropertyKey Geometry4PropertyKey = DependencyProperty.RegisterReadOnly("Geometry4", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        public static DependencyProperty Geometry1Property = Geometry1PropertyKey.DependencyProperty;
        public static DependencyProperty Geometry2Property = Geometry2PropertyKey.DependencyProperty;
        public static DependencyProperty Geometry3Property = Geometry3PropertyKey.DependencyProperty;
        public static DependencyProperty Geometry4Property = Geometry4PropertyKey.DependencyProperty;
        /// <summary>
        /// OffsetLine1..4 are rebuilt as new instances in AddHorizontalLines. Each is a horizontal
        /// line at the height of its channel's zero after offset.
        /// </summary>
        static DependencyPropertyKey OffsetLine1PropertyKey = DependencyProperty.RegisterReadOnly("OffsetLine1", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        static DependencyPropertyKey OffsetLine2PropertyKey = DependencyProperty.RegisterReadOnly("OffsetLine2", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        static DependencyPropertyKey OffsetLine3PropertyKey = DependencyProperty.RegisterReadOnly("OffsetLine3", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        static DependencyPropertyKey OffsetLine4PropertyKey = DependencyProperty.RegisterReadOnly("OffsetLine4", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        public static DependencyProperty OffsetLine1Property = OffsetLine1PropertyKey.DependencyProperty;
        public static DependencyProperty OffsetLine2Property = OffsetLine2PropertyKey.DependencyProperty;
        public static DependencyProperty OffsetLine3Property = OffsetLine3PropertyKey.DependencyProperty;
        public static DependencyProperty OffsetLine4Property = OffsetLine4PropertyKey.DependencyProperty;
        /// <summary>
        /// This holds the vertical grid lines and the horizontal lines other than the centre one,
        /// rebuilt on every RecalculateWholeGraph.
        /// </summary>
        static DependencyPropertyKey LinesPropertyKey = DependencyProperty.RegisterReadOnly("Lines", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        public static DependencyProperty LinesProperty = LinesPropertyKey.DependencyProperty;
        /// <summary>
        /// This holds only the centre horizontal line (row 4 of 0..8), kept apart from Lines so the
        /// template can style it separately.
        /// </summary>
        static DependencyPropertyKey BaselinePropertyKey = DependencyProperty.RegisterReadOnly("Baseline", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        public static DependencyProperty BaselineProperty = BaselinePropertyKey.DependencyProperty;
        /// <summary>
        /// Mouseline is edited in place by the mouse handlers, which swap in a fresh instance first
        /// when the current one is frozen.
        /// </summary>
        static DependencyPropertyKey MouselinePropertyKey = DependencyProperty.RegisterReadOnly("Mouseline", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        public static DependencyProperty MouselineProperty = MouselinePropertyKey.DependencyProperty;
        /// <summary>
        /// TriggerPositionLine and TriggerLevelLine are edited in place, and a frozen instance is
        /// replaced before clearing and adding figures.
        /// </summary>
        static DependencyPropertyKey TriggerPositionLinePropertyKey = DependencyProperty.RegisterReadOnly("TriggerPositionLine", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        public static DependencyProperty TriggerPositionLineProperty = TriggerPositionLinePropertyKey.DependencyProperty;
        static DependencyPropertyKey TriggerLevelLinePropertyKey = DependencyProperty.RegisterReadOnly("TriggerLevelLine", typeof(PathGeometry),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(new PathGeometry()));
        public static DependencyProperty TriggerLevelLineProperty = TriggerLevelLinePropertyKey.DependencyProperty;
        /// <summary>
        /// These values are set by FillMouseInfoValues to the samples under the cursor. They are
        /// null where a list is missing, too short, or holds null at that index.
        /// </summary>
        public static DependencyProperty MouseInfoValueChannel1Property = DependencyProperty.Register("MouseInfoValueChannel1", typeof(double?),typeof(OscilloscopeGraph), null);
        public static DependencyProperty MouseInfoValueChannel2Property = DependencyProperty.Register("MouseInfoValueChannel2", typeof(double?),typeof(OscilloscopeGraph), null);
        public static DependencyProperty MouseInfoValueChannel3Property = DependencyProperty.Register("MouseInfoValueChannel3", typeof(double?),typeof(OscilloscopeGraph), null);
        public static DependencyProperty MouseInfoValueChannel4Property = DependencyProperty.Register("MouseInfoValueChannel4", typeof(double?),typeof(OscilloscopeGraph), null);
        /// <summary>
        /// The position is relative to the scroll viewer's viewport, not to the scrolled content.
        /// Handlers add HorizontalOffset wherever content coordinates are needed.
        /// </summary>
        public static DependencyProperty MousePositionProperty = DependencyProperty.Register("MousePosition", typeof(Point),typeof(OscilloscopeGraph));
        /// <summary>
        /// With ZoomFactor at 1, false selects page mode: StartOfDisplayedValues snaps to the last
        /// full page and the trigger position line is drawn. True scrolls through the samples using
        /// _startPosition. OnZoomChanged also binds horizontal scroll bar visibility to this value.
        /// </summary>
        public static DependencyProperty IsOverTimeProperty = DependencyProperty.Register("IsOverTime", typeof(bool),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Multiplies both grid width and grid height, so the content grows beyond the viewport and
        /// scrolls. OnZoomChanged switches scroll bar modes when the value crosses 1.
        /// </summary>
        public static DependencyProperty ZoomFactorProperty = DependencyProperty.Register("ZoomFactor", typeof(double),typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender, OnZoomChanged));
        #endregion
        #region Constructors
        static OscilloscopeGraph()
        {
            // The default style in Themes/Generic.xaml holds the template parts OnApplyTemplate
            // looks up.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(OscilloscopeGraph), new FrameworkPropertyMetadata(typeof(OscilloscopeGraph)));
        }

public OscilloscopeGraph()
	{
	}
#endregion
        #region Properties
public double MinimumOffset
	{
		get
		{
			return (double)GetValue(MinimumOffsetProperty);
		}
		set
		{
			SetValue(MinimumOffsetProperty, value);
		}
	}

	public double MaximumOffset
	{
		get
		{
			return (double)GetValue(MaximumOffsetProperty);
		}
		set
		{
			SetValue(MaximumOffsetProperty, value);
		}
	}

	public double MinimumTriggerPosition
	{
		get
		{
			return (double)GetValue(MinimumTriggerPositionProperty);
		}
		set
		{
			SetValue(MinimumTriggerPositionProperty, value);
		}
	}

	public double MaximumTriggerPosition
	{
		get
		{
			return (double)GetValue(MaximumTriggerPositionProperty);
		}
		set
		{
			SetValue(MaximumTriggerPositionProperty, value);
		}
	}

	/// <summary>
	/// Setting 0 is tolerated only because RecalculateWholeGraph rewrites it to 1; reads that
	/// happen before that pass divide by it.
	/// </summary>
	public int ValuesPerDiv
	{
		get
		{
			return (int)GetValue(ValuesPerDivProperty);
		}
		set
		{
			SetValue(ValuesPerDivProperty, value);
		}
	}

	public bool ShowSource1
	{
		get
		{
			return (bool)GetValue(ShowSource1Property);
		}
		set
		{
			SetValue(ShowSource1Property, value);
		}
	}

	public bool ShowSource2
	{
		get
		{
			return (bool)GetValue(ShowSource2Property);
		}
		set
		{
			SetValue(ShowSource2Property, value);
		}
	}

	public bool ShowSource3
	{
		get
		{
			return (bool)GetValue(ShowSource3Property);
		}
		set
		{
			SetValue(ShowSource3Property, value);
		}
	}

	public bool ShowSource4
	{
		get
		{
			return (bool)GetValue(ShowSource4Property);
		}
		set
		{
			SetValue(ShowSource4Property, value);
		}
	}

	public bool InvertSource1
	{
		get
		{
			return (bool)GetValue(InvertSource1Property);
		}
		set
		{
			SetValue(InvertSource1Property, value);
		}
	}

	public bool InvertSource2
	{
		get
		{
			return (bool)GetValue(InvertSource2Property);
		}
		set
		{
			SetValue(InvertSource2Property, value);
		}
	}

	public bool InvertSource3
	{
		get
		{
			return (bool)GetValue(InvertSource3Property);
		}
		set
		{
			SetValue(InvertSource3Property, value);
		}
	}

	public bool InvertSource4
	{
		get
		{
			return (bool)GetValue(InvertSource4Property);
		}
		set
		{
			SetValue(InvertSource4Property, value);
		}
	}

	public bool IsTriggerAvailable
	{
		get
		{
			return (bool)GetValue(IsTriggerAvailableProperty);
		}
		set
		{
			SetValue(IsTriggerAvailableProperty, value);
		}
	}

	public IList<double?> ValueSource1
	{
		get
		{
			return (IList<double?>)GetValue(ValueSource1Property);
		}
		set
		{
			SetValue(ValueSource1Property, value);
		}
	}

	public IList<double?> ValueSource2
	{
		get
		{
			return (IList<double?>)GetValue(ValueSource2Property);
		}
		set
		{
			SetValue(ValueSource2Property, value);
		}
	}

	public IList<double?> ValueSource3
	{
		get
		{
			return (IList<double?>)GetValue(ValueSource3Property);
		}
		set
		{
			SetValue(ValueSource3Property, value);
		}
	}

	public IList<double?> ValueSource4
	{
		get
		{
			return (IList<double?>)GetValue(ValueSource4Property);
		}
		set
		{
			SetValue(ValueSource4Property, value);
		}
	}

	public int ValueCount
	{
		get
		{
			return (int)GetValue(ValueCountProperty);
		}
		set
		{
			SetValue(ValueCountProperty, value);
		}
	}

	public double ValueScale1
	{
		get
		{
			return (double)GetValue(ValueScale1Property);
		}
		set
		{
			SetValue(ValueScale1Property, value);
		}
	}

	public double ValueScale2
	{
		get
		{
			return (double)GetValue(ValueScale2Property);
		}
		set
		{
			SetValue(ValueScale2Property, value);
		}
	}

	public double ValueScale3
	{
		get
		{
			return (double)GetValue(ValueScale3Property);
		}
		set
		{
			SetValue(ValueScale3Property, value);
		}
	}

	public double ValueScale4
	{
		get
		{
			return (double)GetValue(ValueScale4Property);
		}
		set
		{
			SetValue(ValueScale4Property, value);
		}
	}

	public double ValueOffset1
	{
		get
		{
			return (double)GetValue(ValueOffset1Property);
		}
		set
		{
			SetValue(ValueOffset1Property, value);
		}
	}

	public double ValueOffset2
	{
		get
		{
			return (double)GetValue(ValueOffset2Property);
		}
		set
		{
			SetValue(ValueOffset2Property, value);
		}
	}

	public double ValueOffset3
	{
		get
		{
			return (double)GetValue(ValueOffset3Property);
		}
		set
		{
			SetValue(ValueOffset3Property, value);
		}
	}

	public double ValueOffset4
	{
		get
		{
			return (double)GetValue(ValueOffset4Property);
		}
		set
		{
			SetValue(ValueOffset4Property, value);
		}
	}

	public double TriggerPosition
	{
		get
		{
			return (double)GetValue(TriggerPositionProperty);
		}
		set
		{
			SetValue(TriggerPositionProperty, value);
		}
	}

	public double TriggerLevel
	{
		get
		{
			return (double)GetValue(TriggerLevelProperty);
		}
		set
		{
			SetValue(TriggerLevelProperty, value);
		}
	}

	public bool IsRunning
	{
		get
		{
			return (bool)GetValue(IsRunningProperty);
		}
		set
		{
			SetValue(IsRunningProperty, value);
		}
	}

	public Brush GraphBrush1
	{
		get
		{
			return (Brush)GetValue(GraphBrush1Property);
		}
		set
		{
			SetValue(GraphBrush1Property, value);
		}
	}

	public Brush GraphBrush2
	{
		get
		{
			return (Brush)GetValue(GraphBrush2Property);
		}
		set
		{
			SetValue(GraphBrush2Property, value);
		}
	}

	public Brush GraphBrush3
	{
		get
		{
			return (Brush)GetValue(GraphBrush3Property);
		}
		set
		{
			SetValue(GraphBrush3Property, value);
		}
	}

	public Brush GraphBrush4
	{
		get
		{
			return (Brush)GetValue(GraphBrush4Property);
		}
		set
		{
			SetValue(GraphBrush4Property, value);
		}
	}

	public Brush HighlightBrush
	{
		get
		{
			return (Brush)GetValue(HighlightBrushProperty);
		}
		set
		{
			SetValue(HighlightBrushProperty, value);
		}
	}

	public Brush CurrentTriggerChannelBrush
	{
		get
		{
			return (Brush)GetValue(CurrentTriggerChannelBrushProperty);
		}
		set
		{
			SetValue(CurrentTriggerChannelBrushProperty, value);
		}
	}

	public Brush LineBrush
	{
		get
		{
			return (Brush)GetValue(LineBrushProperty);
		}
		set
		{
			SetValue(LineBrushProperty, value);
		}
	}

	/// <summary>
	/// The private setter is used by RecalculateWholeGraph. A channel whose list is shorter than
	/// the longest keeps its previous geometry.
	/// </summary>
	public PathGeometry Geometry1
	{
		get
		{
			return (PathGeometry)GetValue(Geometry1Property);
		}
		private set
		{
			SetValue(Geometry1PropertyKey, value);
		}
	}

	public PathGeometry Geometry2
	{
		get
		{
			return (PathGeometry)GetValue(Geometry2Property);
		}
		private set
		{
			SetValue(Geometry2PropertyKey, value);
		}
	}

	public PathGeometry Geometry3
	{
		get
		{
			return (PathGeometry)GetValue(Geometry3Property);
		}
		private set
		{
			SetValue(Geometry3PropertyKey, value);
		}
	}

	public PathGeometry Geometry4
	{
		get
		{
			return (PathGeometry)GetValue(Geometry4Property);
		}
		private set
		{
			SetValue(Geometry4PropertyKey, value);
		}
	}

	public PathGeometry OffsetLine1
	{
		get
		{
			return (PathGeometry)GetValue(OffsetLine1Property);
		}
		private set
		{
			SetValue(OffsetLine1PropertyKey, value);
		}
	}

	public PathGeometry OffsetLine2
	{
		get
		{
			return (PathGeometry)GetValue(OffsetLine2Property);
		}
		private set
		{
			SetValue(OffsetLine2PropertyKey, value);
		}
	}

	public PathGeometry OffsetLine3
	{
		get
		{
			return (PathGeometry)GetValue(OffsetLine3Property);
		}
		private set
		{
			SetValue(OffsetLine3PropertyKey, value);
		}
	}

	public PathGeometry OffsetLine4
	{
		get
		{
			return (PathGeometry)GetValue(OffsetLine4Property);
		}
		private set
		{
			SetValue(OffsetLine4PropertyKey, value);
		}
	}

	public PathGeometry Lines
	{
		get
		{
			return (PathGeometry)GetValue(LinesProperty);
		}
		private set
		{
			SetValue(LinesPropertyKey, value);
		}
	}

	public PathGeometry Baseline
	{
		get
		{
			return (PathGeometry)GetValue(BaselineProperty);
		}
		private set
		{
			SetValue(BaselinePropertyKey, value);
		}
	}

	public PathGeometry Mouseline
	{
		get
		{
			return (PathGeometry)GetValue(MouselineProperty);
		}
		private set
		{
			SetValue(MouselinePropertyKey, value);
		}
	}

	public PathGeometry TriggerPositionLine
	{
		get
		{
			return (PathGeometry)GetValue(TriggerPositionLineProperty);
		}
		private set
		{
			SetValue(TriggerPositionLinePropertyKey, value);
		}
	}

	public PathGeometry TriggerLevelLine
	{
		get
		{
			return (PathGeometry)GetValue(TriggerLevelLineProperty);
		}
		private set
		{
			SetValue(TriggerLevelLinePropertyKey, value);
		}
	}

	/// <summary>
	/// Set only through FillMouseInfoValues. SetVisibilityOfMouseInfo reads these values to decide
	/// whether the info canvas shows.
	/// </summary>
	public double? MouseInfoValueChannel1
	{
		get
		{
			return (double?)GetValue(MouseInfoValueChannel1Property);
		}
		private set
		{
			SetValue(MouseInfoValueChannel1Property, value);
		}
	}

	public double? MouseInfoValueChannel2
	{
		get
		{
			return (double?)GetValue(MouseInfoValueChannel2Property);
		}
		private set
		{
			SetValue(MouseInfoValueChannel2Property, value);
		}
	}

	public double? MouseInfoValueChannel3
	{
		get
		{
			return (double?)GetValue(MouseInfoValueChannel3Property);
		}
		private set
		{
			SetValue(MouseInfoValueChannel3Property, value);
		}
	}

	public double? MouseInfoValueChannel4
	{
		get
		{
			return (double?)GetValue(MouseInfoValueChannel4Property);
		}
		private set
		{
			SetValue(MouseInfoValueChannel4Property, value);
		}
	}

	public Point MousePosition
	{
		get
		{
			return (Point)GetValue(MousePositionProperty);
		}
		private set
		{
			SetValue(MousePositionProperty, value);
		}
	}

	public bool IsOverTime
	{
		get
		{
			return (bool)GetValue(IsOverTimeProperty);
		}
		set
		{
			SetValue(IsOverTimeProperty, value);
		}
	}

	public double ZoomFactor
	{
		get
		{
			return (double)GetValue(ZoomFactorProperty);
		}
		set
		{
			SetValue(ZoomFactorProperty, value);
		}
	}

	/// <summary>
	/// Assigning a new collection moves the CollectionChanged and per-channel PropertyChanged
	/// subscriptions from the old collection to the new one in OnPropertyChanged.
	/// </summary>
	public System.Collections.ObjectModel.ObservableCollection<QUALARO.Components.Controls.Elements.DigitalChannel> DigitalValues
	{
		get
		{
			return (System.Collections.ObjectModel.ObservableCollection<QUALARO.Components.Controls.Elements.DigitalChannel>)GetValue(DigitalValuesProperty);
		}
		set
		{
			SetValue(DigitalValuesProperty, value);
		}
	}
#endregion

#region ################## Private

	/// <summary>
	/// This template part is resized by CalculateGridWidth on every render to the full scrollable
	/// extent, so the scroll viewer knows how far it can scroll.
	/// </summary>
	private Grid _oscilloscopeGrid;
	/// <summary>
	/// Passed as valueScale for every digital channel, so a sample of 1 sits half a division above
	/// the channel's offset line.
	/// </summary>
	private double _digitalScale = 2;
	/// <summary>
	/// Divides each digital channel's Offset to get divisions: an Offset of 100 places that channel
	/// two divisions above centre.
	/// </summary>
	private double _digitalOffsetScale = 50;
	private ScrollViewer _scrollViewer;
	private Canvas _mouseInfo;
	private ScrollDragger _scrollDragger;
	/// <summary>
	/// This is the horizontal scroll offset in pixels, taken from ScrollChanged. It is the left X
	/// of all grid lines, and StartOfDisplayedValues turns it into the first drawn sample index.
	/// </summary>
	private double _startPosition;
	/// <summary>
	/// This is non-null only after a zoom above 1. It holds the IsTriggerAvailable value from
	/// before zooming so that a return to zoom 1 or below can restore it.
	/// </summary>
	private bool? _isTriggerAvailable_Oldvalue;

	/// <summary>
	/// Runs on every ZoomFactor change and uses _scrollViewer directly, so the template must
	/// already be applied.
	/// </summary>
	private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		OscilloscopeGraph s = (OscilloscopeGraph)d;
		// Zoom at 1 or below restores the saved trigger flag, scrolls back to the origin and
		// rebinds horizontal scroll bar visibility to IsOverTime.
		if (s.ZoomFactor <= 1)
		{
			if (s._isTriggerAvailable_Oldvalue.HasValue) {
				s.IsTriggerAvailable = s._isTriggerAvailable_Oldvalue.Value;
				s._isTriggerAvailable_Oldvalue = null;
			}
			s._scrollViewer.ScrollToHorizontalOffset(0);
			s._scrollViewer.ScrollToVerticalOffset(0);
			var b = new System.Windows.Data.Binding("IsOverTime");
			// TemplatedParent resolves to this control because the binding is set on the scroll
			// viewer, which is a template part.
			b.RelativeSource = new RelativeSource(RelativeSourceMode.TemplatedParent);
			b.Converter = new BoolToScrollbarVisibilityConverter();
			s._scrollViewer.SetBinding(ScrollViewer.HorizontalScrollBarVisibilityProperty, b);
			// No vertical scrolling is offered unzoomed, since GetGridHeight then fits the grid to
			// the viewport.
			s._scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
		}
		else
		{
			// The guard saves the flag only on the first step above 1. Later zoom steps would
			// otherwise save the already-forced false and lose the real value.
			if (!s._isTriggerAvailable_Oldvalue.HasValue) {
				s._isTriggerAvailable_Oldvalue = s.IsTriggerAvailable;
				s.IsTriggerAvailable = false;
				// Setting a local value here replaces the IsOverTime binding made in the other
				// branch, so both scroll bars appear as the zoomed content needs them.
				s._scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
				s._scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
			}
		}
	}

	/// <summary>
	/// Reserves 64 pixels of the control width, then scales by zoom. ActualWidth 864 at zoom 2
	/// gives 1600. A control 64 pixels wide or narrower uses its full width, and 0 before layout.
	/// </summary>
	private double GetGridWidth()
	{
		var width = ActualWidth - 64;
		if (width <= 0)
			width = ActualWidth;

		if (ZoomFactor != 1)
			return width*ZoomFactor;
		else
			return width;
	}
	
	/// <summary>
	/// Starts from the viewport height, falling back to the control height when there is no scroll
	/// viewer.
	/// </summary>
	private double GetGridHeight()
	{
		var height = (_scrollViewer?.ViewportHeight ?? this.ActualHeight);
		// In page mode no horizontal scroll bar shows, so 17 pixels for its space are added back
		// when that still fits inside the control.
		if (!IsOverTime && ZoomFactor == 1)
		{
			if (height != 0 && height + 17 < this.ActualHeight)
				height += 17; // Wenn keine HorizontalScrollbar vorhanden, müssen wir diese einrechnen, sonst ist der Scroller immer da.
		}

		// Before layout the viewport reports 0. The fallback is the scroll viewer's or control's
		// actual height, minus 17 when a horizontal scroll bar may be shown.
		if (height == 0)
		{
			height = _scrollViewer?.ActualHeight ?? this.ActualHeight;
			if (IsOverTime || ZoomFactor != 1)
				height += -17;
		}

		// A viewport of 400 in page mode with ActualHeight 420 becomes 417 and returns 416. At
		// zoom 2, a height of 400 returns 800 with no pixel removed.
		if (ZoomFactor != 1)
			return height*ZoomFactor;
		else
			return height-1;
	}

	/// <summary>
	/// X counts samples from the first displayed index, so the visible window always begins at
	/// _startPosition. With width 800, ValueCount 10, ValuesPerDiv 5 and index 7 of a window
	/// starting at 0, X = 0 + 80 * 7 / 5 = 112. isStroked is !restart, so a restarted segment moves
	/// the pen without drawing.
	/// </summary>
	private PathSegment CalculatePathSegment(int index, double value, bool restart, double valueScale, double valueOffset, double width, double height, double startPositon)
	{
		return new LineSegment(new Point { X = startPositon + width / ValueCount * (index - StartOfDisplayedValues()) / ValuesPerDiv, Y = CalculateYFromValue(value, valueScale, valueOffset, height) }, !restart);
	}

	/// <summary>
	/// Splits the height into eight divisions, with value 0 at 0 offset on the centre line at four
	/// divisions and positive values going up. With height 400, value 150, scale 100 and offset
	/// 0.5, Y = 200 - 50 * 2 = 100. Results beyond four divisions either way fall outside
	/// 0..height.
	/// </summary>
	private double CalculateYFromValue(double value, double valueScale, double valueOffset, double height)
	{
		var offsetForOnePoint = height / 8;
		return (offsetForOnePoint * 4) - (offsetForOnePoint * (value / valueScale + valueOffset));
	}

	/// <summary>
	/// Builds a single PathFigure for one channel over the sample window, from start up to but not
	/// including end.
	/// </summary>
	private PathGeometry DrawGraph(IList<double?> valueSource, double valueScale, double valueOffset, bool isInverted, double width, double height)
	{
		var segments = new PathSegmentCollection();
		var restart = true;
		var start = StartOfDisplayedValues();
		var end = EndOfDisplayedValues();
		IEnumerable<int> range;
		// End falls below start when the scroll offset maps exactly to the sample count. The
		// window then becomes samples 0..end-1.
		if (end < start) {
			start = 0;
			range = Enumerable.Range(0, end);
		} else 
			range = Enumerable.Range(start, end - start);
		foreach (var i in range)
		{
			if (valueSource[i] != null)
			{
				// Index 0 always starts a new run, so a trace never joins back to the figure's
				// start point.
				var segment = CalculatePathSegment(index: i, value: valueSource[i].Value * (isInverted ? -1 : 1), restart: i != 0 ? restart : true, valueScale: valueScale, valueOffset: valueOffset, width: width, height: height, startPositon: _startPosition);
				restart = false;
				segments.Add(segment);
			}
			else
			{
				// A null sample leaves no segment, and the next non-null sample moves without a
				// stroke, which leaves a visible gap.
				restart = true;
			}
		}
		// Because restart starts true, the first segment is never stroked. This start point only
		// anchors the figure and is never connected to the trace.
		double? firstValue = !IsOverTime && ZoomFactor == 1 || start <= 0 ? 0 : valueSource[start];
		var figure = new PathFigure(start: new Point(0, firstValue.GetValueOrDefault()), segments: segments, closed: false);

		return new PathGeometry { Figures = {figure} };
	}

	/// <summary>
	/// Rebuilds every trace and the grid for the given size. It is called from OnRender and from
	/// OnScrollChanged.
	/// </summary>
	private void RecalculateWholeGraph(double width, double height)
	{
		// A list shorter than the longest one is skipped and keeps its last geometry. This holds
		// back redrawing while sources are filled at different rates.
		if (ValueSource1 != null && ValueSource1?.Count == MaxValueCount())
		{
			Geometry1 = ShowSource1 ? DrawGraph(ValueSource1, ValueScale1 * 100, ValueOffset1, InvertSource1, width, height) : new PathGeometry();
		}
		if (ValueSource2 != null && ValueSource2?.Count == MaxValueCount())
		{
			Geometry2 = ShowSource2 ? DrawGraph(ValueSource2, ValueScale2 * 100, ValueOffset2, InvertSource2, width, height) : new PathGeometry();
		}
		if (ValueSource3 != null && ValueSource3?.Count == MaxValueCount())
		{
			Geometry3 = ShowSource3 ? DrawGraph(ValueSource3, ValueScale3 * 100, ValueOffset3, InvertSource3, width, height) : new PathGeometry();
		}
		if (ValueSource4 != null && ValueSource4?.Count == MaxValueCount())
		{
			Geometry4 = ShowSource4 ? DrawGraph(ValueSource4, ValueScale4 * 100, ValueOffset4, InvertSource4, width, height) : new PathGeometry();
		}

		if (DigitalValues != null)
		{
			foreach (var valueSource in DigitalValues)
			{
				// A digital channel is also compared with the longest analog list, so it is
				// redrawn only when its length matches. A hidden channel gets a null Geometry
				// rather than an empty one.
				if (valueSource.DigitalMeasurementData.Count == MaxValueCount())
				{
					if (valueSource.Show)
					{
						valueSource.Geometry = DrawGraph(valueSource.DigitalMeasurementData, _digitalScale, valueSource.Offset / _digitalOffsetScale, false, width, height);
					}
					else
					{
						valueSource.Geometry = null;
					}
				}
			}
		}

		var lines = new PathGeometry();

		if (ValuesPerDiv == 0)
			ValuesPerDiv = 1;

		// This counts visible columns minus one. In page mode with 51 samples and ValuesPerDiv 5,
		// the window is 0..50, which gives 50 / 5 - 1 = 9. When scrolling, the window spans 10 *
		// ValuesPerDiv + 1 samples, and integer division gives 9 again.
		var numberOfLines = ((EndOfDisplayedValues() - StartOfDisplayedValues()) / ValuesPerDiv) - 1;
		if (numberOfLines < 9)
			numberOfLines = 9; // Wenn man reinzoomt sollen immer minime 9 Linien(10 Spalten) zu sehen sein.

		AddVerticalLines(lines, numberOfLines, width, height);

		var baseline = new PathGeometry();
		AddHorizontalLines(lines, baseline, numberOfLines, width, height);

		Lines = lines;
		Baseline = baseline;
	}

	/// <summary>
	/// Sizes the template grid to hold every sample, so that the scroll viewer can reach all of
	/// them.
	/// </summary>
	private void CalculateGridWidth()
	{
		// The factor is the number of screens of 10 * ValuesPerDiv samples, never below 1. With
		// 200 samples and ValuesPerDiv 5 it is 4, giving a grid 4 * GetGridWidth() + 10 wide.
		var width = (double)1;
		if (MaxValueCount() > 0 && ValuesPerDiv != 0)
			width = (double)MaxValueCount() / ValuesPerDiv / 10;
		if (width < 1)
			width = 1;

		var boundaries = new List<double>();
		boundaries.Add(Geometry1.Figures.Min(x => x.Segments.Min(y => (y as LineSegment)?.Point.Y)).GetValueOrDefault());
		boundaries.Add(Geometry2.Figures.Min(x => x.Segments.Min(y => (y as LineSegment)?.Point.Y)).GetValueOrDefault());
		boundaries.Add(Geometry3.Figures.Min(x => x.Segments.Min(y => (y as LineSegment)?.Point.Y)).GetValueOrDefault());
		boundaries.Add(Geometry4.Figures.Min(x => x.Segments.Min(y => (y as LineSegment)?.Point.Y)).GetValueOrDefault());
		if (DigitalValues != null)
		{
			foreach (var valueSource in DigitalValues)
			{
				if (valueSource.Geometry?.Figures != null)
					boundaries.Add(valueSource.Geometry.Figures.Min(x => x.Segments?.Min(y => (y as LineSegment)?.Point.Y)).GetValueOrDefault());
			}
		}

		_oscilloscopeGrid.Width = width * GetGridWidth() + 10;
		_oscilloscopeGrid.Margin = new Thickness(0, 0, 0, 0);
		// Zoomed content gets one extra pixel of height, matching the pixel GetGridHeight removes
		// only when unzoomed.
		if (ZoomFactor == 1)
			_oscilloscopeGrid.Height = GetGridHeight();
		else 
			_oscilloscopeGrid.Height = GetGridHeight() + 1;
	}

	/// <summary>
	/// Draws numberOfLines + 2 vertical lines a tenth of the width apart, starting at the scroll
	/// offset. Nine lines therefore give 11 edges and 10 columns across the visible area.
	/// </summary>
	private void AddVerticalLines(PathGeometry lines, int numberOfLines, double width, double height)
	{
		for (int i = 0; i < numberOfLines + 2; i++)
		{
			var startPoint = new Point(i * width / 10 + _startPosition, 0);

			var lineSegments = new PathSegmentCollection();
			lineSegments.Add(new LineSegment(new Point { X = startPoint.X, Y = height }, true));

			var pathFigure = new PathFigure(startPoint, lineSegments, true);
			lines.Figures.Add(pathFigure);
		}
	}

	/// <summary>
	/// Draws nine horizontal lines at height / 8 steps. Row 4 goes into baseline and the rest into
	/// lines, and each ends at the last vertical line's X.
	/// </summary>
	private void AddHorizontalLines(PathGeometry lines, PathGeometry baseline, int numberOfLines, double width, double height)
	{
		for (int i = 0; i <= 8; i++)
		{
			var offset = i * height / 8;

			var startPoint = new Point(_startPosition, offset);

			var lineSegments = new PathSegmentCollection();
			var x = _startPosition + (numberOfLines + 1) * width / 10;
			lineSegments.Add(new LineSegment(new Point { X = x, Y = offset }, true));
			if (i == 4)
			{
				var pathFigure = new PathFigure(startPoint, lineSegments, true);
				baseline.Figures.Add(pathFigure);
			}
			else
			{
				var pathFigure = new PathFigure(startPoint, lineSegments, true);
				lines.Figures.Add(pathFigure);
			}

			// The offset, digital offset and trigger-level lines are rebuilt on each of the nine
			// passes. Their inputs do not depend on i, so every pass yields the same lines.
			OffsetLine1 = new PathGeometry();
			var segments1 = new PathSegmentCollection();
			// Value 0 with scale 1 lands exactly at the channel's offset, so this is where the
			// channel's zero sits on screen.
			System.Windows.Media.PathSegment p1 = new LineSegment(new Point { X = x, Y = CalculateYFromValue(0, 1, ValueOffset1, height) }, true);
			segments1.Add(p1);
			var pf1 = new PathFigure(new Point(_startPosition, CalculateYFromValue(0, 1, ValueOffset1, height)), segments1, true);
			OffsetLine1.Figures.Add(pf1);

			OffsetLine2 = new PathGeometry();
			var segments = new PathSegmentCollection();
			System.Windows.Media.PathSegment p2 = new LineSegment(new Point { X = x, Y = CalculateYFromValue(0, 1, ValueOffset2, height) }, true);
			segments.Add(p2);
			var pf = new PathFigure(new Point(_startPosition, CalculateYFromValue(0, 1, ValueOffset2, height)), segments, false);
			OffsetLine2.Figures.Add(pf);

			OffsetLine3 = new PathGeometry();
			var segments3 = new PathSegmentCollection();
			System.Windows.Media.PathSegment p3 = new LineSegment(new Point { X = x, Y = CalculateYFromValue(0, 1, ValueOffset3, height) }, true);
			segments3.Add(p3);
			var pf3 = new PathFigure(new Point(_startPosition, CalculateYFromValue(0, 1, ValueOffset3, height)), segments3, false);
			OffsetLine3.Figures.Add(pf3);

			OffsetLine4 = new PathGeometry();
			var segments4 = new PathSegmentCollection();
			System.Windows.Media.PathSegment p4 = new LineSegment(new Point { X = x, Y = CalculateYFromValue(0, 1, ValueOffset4, height) }, true);
			segments4.Add(p4);
			var pf4 = new PathFigure(new Point(_startPosition, CalculateYFromValue(0, 1, ValueOffset4, height)), segments4, false);
			OffsetLine4.Figures.Add(pf4);
			if (DigitalValues != null){
				foreach(var x2 in DigitalValues){
					var newLine = new PathGeometry();
					var newSegments = new PathSegmentCollection();
					System.Windows.Media.PathSegment newPathSegment = new LineSegment(new Point { X = x, Y = CalculateYFromValue(0, 1, x2.Offset / _digitalOffsetScale, height) }, true);
					newSegments.Add(newPathSegment);
					var newFigure = new PathFigure(new Point(_startPosition, CalculateYFromValue(0, 1, x2.Offset / _digitalOffsetScale, height)), newSegments, false);
					newLine.Figures.Add(newFigure);
					// The line is stored on the channel object itself. A channel with no matching
					// data still gets its offset line.
					x2.OffsetGeometry = newLine;
				}
			}
			

			if (TriggerLevelLine.IsFrozen)
			{
				TriggerLevelLine = new PathGeometry();
			}
			var segments2 = new PathSegmentCollection();
			System.Windows.Media.PathSegment p = new LineSegment(new Point { X = x, Y = CalculateYFromValue(0, 1, TriggerLevel, height) }, true);
			segments2.Add(p);

			var pf2 = new PathFigure(new Point(_startPosition, CalculateYFromValue(0, 1, TriggerLevel, height)), segments2, true);
			// The same instance is cleared and refilled instead of replaced, so bindings keep the
			// same object and see the change through the Freezable's change notification.
			TriggerLevelLine.Clear();
			TriggerLevelLine.Figures.Add(pf2);
		}
	}

	/// <summary>
	/// Returns the index of the first sample drawn.
	/// </summary>
	private int StartOfDisplayedValues()
	{
		int index;
		if (!IsOverTime && ZoomFactor == 1)
		{
			// Page mode snaps to the last block of 10 * ValuesPerDiv samples. With ValuesPerDiv 5,
			// 120 samples give floor(118 / 50) * 50 = 100. With 101 samples the block still starts
			// at 50, because using count - 2 means a new page begins only from 102 samples.
			index = 10 * ValuesPerDiv * (int)Math.Floor((double)(MaxValueCount() - 2) / (10 * ValuesPerDiv));
			if (index < 0)
				index = 0;

			return index;
		}
		// Despite its name, this value is pixels per sample. With grid width 800 and ValuesPerDiv
		// 5 it is 16, so a scroll offset of 320 maps to index 20.
		var valuesPerPixel = GetGridWidth() / 10 / ValuesPerDiv;
		index = (int)(_startPosition / valuesPerPixel);
		// Clamped to the last sample, or to 0 when there are no samples. An index equal to the
		// count passes through unchanged.
		if (index > MaxValueCount())
		{
			if (MaxValueCount() == 0)
				return 0;
			else
				return MaxValueCount() - 1;
		}
		if (index < 0)
		{
			return 0;
		}

		return index;
	}

	/// <summary>
	/// Returns the exclusive end of the window DrawGraph iterates. It is also used to count grid
	/// columns.
	/// </summary>
	private int EndOfDisplayedValues()
	{
		if (!IsOverTime && ZoomFactor == 1)
		{
			if (MaxValueCount() > 0)
				return MaxValueCount() - 1;
			else 
				return 0;
		}
		// Scroll mode shows one screen plus one sample: a start of 20 with ValuesPerDiv 5 ends at
		// 71. The result is clamped to the last index.
		var index = StartOfDisplayedValues() + 10 * ValuesPerDiv + 1;
		if (index < MaxValueCount())
		{
			if (index < 0)
				return 0;
			return index;
		}
		if (MaxValueCount() == 0)
			return 0;
		return MaxValueCount()-1;
	}

	/// <summary>
	/// Takes the template parts and subscribes to scroll and mouse events. It must run before
	/// OnRender or a zoom change touches the parts.
	/// </summary>
	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();

		_oscilloscopeGrid = (Grid)GetTemplateChild("OscilloscopeGrid");
		_scrollViewer = (ScrollViewer)GetTemplateChild("OscilloscopeScrollViewer");
		_mouseInfo = (Canvas)GetTemplateChild("MouseInfo");

		_scrollViewer.PreviewMouseWheel += OnScrollViewMouseWheel;
		_scrollViewer.MouseLeave += OnScrollViewMouseLeave;
		_scrollViewer.MouseMove += OnScrollViewMouseMove;
		_scrollViewer.ScrollChanged += OnScrollChanged;

		// The dragger receives both parts. Its behaviour lives in the Behavior namespace.
		_scrollDragger = new ScrollDragger(_oscilloscopeGrid, _scrollViewer);

		if (DigitalValues != null)
		{
			foreach (var valueSource in DigitalValues)
			{
				// Unsubscribing first keeps a channel from getting a second handler when
				// OnPropertyChanged already subscribed it.
				valueSource.PropertyChanged -= OnDigitalValuesPropertyChanged;
				valueSource.PropertyChanged += OnDigitalValuesPropertyChanged;
			}
		}
	}

	/// <summary>
	/// Only Show, Color and Offset changes redraw. Any other property change still re-evaluates
	/// DigitalValues.
	/// </summary>
	private void OnDigitalValuesPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
	{
		var s = sender as QUALARO.Components.Controls.Elements.DigitalChannel;

		if (e.PropertyName == nameof(s.Show) || e.PropertyName == nameof(s.Color) || e.PropertyName == nameof(s.Offset))
			this.InvalidateVisual();

		InvalidateProperty(DigitalValuesProperty); // Damit auch Binding angestossen wird!
	}

	/// <summary>
	/// A scroll moves the sample window, so the traces are rebuilt at once from the new offset
	/// before the full render pass is requested.
	/// </summary>
	private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
	{
		_startPosition = e.HorizontalOffset;
		var newSize = new Size(GetGridWidth(), GetGridHeight());
		RecalculateWholeGraph(newSize.Width, newSize.Height);

		this.InvalidateVisual();
	}

	/// <summary>
	/// Adding or removing samples only requests a render. OnRender then rebuilds everything from
	/// the current lists.
	/// </summary>
	private void OnValueSourceCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
	{
		this.InvalidateVisual();
	}

	/// <summary>
	/// Removed channels lose the handler. Added ones are unsubscribed first, so a channel moved
	/// within the collection is not subscribed twice.
	/// </summary>
	private void OnDigitalValuesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
	{
		if (e.OldItems != null)
			foreach (QUALARO.Components.Controls.Elements.DigitalChannel c in e.OldItems)
				c.PropertyChanged -= OnDigitalValuesPropertyChanged;
		if (e.NewItems != null)
			foreach (QUALARO.Components.Controls.Elements.DigitalChannel c in e.NewItems)
			{
				c.PropertyChanged -= OnDigitalValuesPropertyChanged;
				c.PropertyChanged += OnDigitalValuesPropertyChanged;
			}
		this.InvalidateVisual();
	}

	/// <summary>
	/// The longest of the four analog lists, with missing lists counting as 0, is the reference
	/// length. Traces and digital channels are redrawn only when they match it, and window indices
	/// are clamped to it. Digital lists do not count.
	/// </summary>
	private int MaxValueCount()
	{
		int count1 = ValueSource1?.Count ?? 0;
		int count2 = ValueSource2?.Count ?? 0;
		int count3 = ValueSource3?.Count ?? 0;
		int count4 = ValueSource4?.Count ?? 0;

		return Math.Max( Math.Max(count1, count2), Math.Max(count3, count4));
	}

	protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
	{
		// Moves the CollectionChanged handler from the old list to the new one. A list that does
		// not raise CollectionChanged causes a redraw only when it is replaced.
		if (e.Property == ValueSource1Property || e.Property == ValueSource2Property || e.Property == ValueSource3Property || e.Property == ValueSource4Property)
		{
			if (e.OldValue is System.Collections.Specialized.INotifyCollectionChanged)
			{
				((System.Collections.Specialized.INotifyCollectionChanged)e.OldValue).CollectionChanged -= OnValueSourceCollectionChanged;
			}

			if (e.NewValue is System.Collections.Specialized.INotifyCollectionChanged)
			{
				((System.Collections.Specialized.INotifyCollectionChanged)e.NewValue).CollectionChanged += OnValueSourceCollectionChanged;
			}

			this.InvalidateVisual();
		}

		if (e.Property == ValueCountProperty)
		{
			this.InvalidateVisual();
		}

		if (e.Property == DigitalValuesProperty)
		{
			// The old collection and each of its channels are unsubscribed. The new ones are
			// subscribed after a removal, so assigning the same channels again leaves one handler
			// each.
			var oldChannels = e.OldValue as System.Collections.ObjectModel.ObservableCollection<QUALARO.Components.Controls.Elements.DigitalChannel>;
			if (oldChannels != null)
			{
				oldChannels.CollectionChanged -= OnDigitalValuesCollectionChanged;
				foreach (var c in oldChannels)
					c.PropertyChanged -= OnDigitalValuesPropertyChanged;
			}
			var newChannels = e.NewValue as System.Collections.ObjectModel.ObservableCollection<QUALARO.Components.Controls.Elements.DigitalChannel>;
			if (newChannels != null)
			{
				newChannels.CollectionChanged -= OnDigitalValuesCollectionChanged;
				newChannels.CollectionChanged += OnDigitalValuesCollectionChanged;
				foreach (var c in newChannels)
				{
					c.PropertyChanged -= OnDigitalValuesPropertyChanged;
					c.PropertyChanged += OnDigitalValuesPropertyChanged;
				}
			}
			this.InvalidateVisual();
		}

		base.OnPropertyChanged(e);
	}

    /// <summary>
    /// The drawing context is not used here. All output goes through the geometry properties the
    /// template binds to, so this is where they are refreshed.
    /// </summary>
    protected override void OnRender(System.Windows.Media.DrawingContext drawingContext)
    {
        base.OnRender(drawingContext);

		// The grid is sized before the geometry is built, because GetGridHeight depends on the
		// scroll viewer's viewport.
		CalculateGridWidth();
		var width = GetGridWidth();
		var height = GetGridHeight();
        RecalculateWholeGraph(width, height);
        DrawTriggerPositionLine(width, height);
		
		// This comes last so that a running capture moves to the newest samples after they have
		// been laid out.
		SetScrollSliderToMax();
    }

	/// <summary>
	/// Only while running at zoom 1: the scroll viewer limits the requested offset to its
	/// scrollable width. The resulting ScrollChanged then rebuilds the traces through
	/// OnScrollChanged.
	/// </summary>
	private void SetScrollSliderToMax()
	{
		if (_scrollViewer != null && IsRunning && ZoomFactor == 1)
		{
			_scrollViewer.ScrollToHorizontalOffset(Double.MaxValue);
		}
	}

	/// <summary>
	/// The trigger marker is drawn only in page mode at zoom 1. Otherwise any existing marker is
	/// cleared.
	/// </summary>
	private void DrawTriggerPositionLine(double width, double height)
	{
		if (!IsOverTime && ZoomFactor == 1)
		{	
			if (TriggerPositionLine.IsFrozen)
			{
				TriggerPositionLine = new PathGeometry();
			}

			// With width 800 and a TriggerPosition of -2.5, the line sits 200 pixels from the left
			// of the current viewport.
			var triggerPixel = width * (TriggerPosition + 5) / 10.0;
			var startPoint = new Point(_scrollViewer.HorizontalOffset + triggerPixel, 0);

			var lineSegments = new PathSegmentCollection();
			lineSegments.Add(new LineSegment(new Point { X = _scrollViewer.HorizontalOffset + triggerPixel, Y = height }, true));
			TriggerPositionLine.Figures.Clear();
			TriggerPositionLine.Figures.Add(new PathFigure(startPoint, lineSegments, true));
		}
		else
		{
			if (!TriggerPositionLine.IsFrozen)
			TriggerPositionLine.Figures.Clear();
		}
	}

	/// <summary>
	/// The event is left unhandled, so the wheel still scrolls the viewer as usual.
	/// </summary>
	private void OnScrollViewMouseWheel(object sender, MouseWheelEventArgs e)
	{
	}

	/// <summary>
	/// Hides the value panel and drops the cursor line, unless the geometry is frozen.
	/// </summary>
	private void OnScrollViewMouseLeave(object sender, MouseEventArgs e)
	{
		_mouseInfo.Visibility = Visibility.Hidden;
		if (!Mouseline.IsFrozen)
		{
			Mouseline.Figures.Clear();
			Mouseline = new PathGeometry();
		}
	}

	/// <summary>
	/// Always updates MousePosition. The cursor line and values are updated only when no
	/// measurement is running.
	/// </summary>
	private void OnScrollViewMouseMove(object sender, MouseEventArgs e)
	{
		MousePosition = e.GetPosition(_scrollViewer);

		if (!IsRunning)//Nicht während laufenden messung
		{
			if (Mouseline.IsFrozen)
			{
				Mouseline = new PathGeometry();
			}

			// The viewport X plus the scroll offset gives the content X, so the line stays under
			// the pointer in the scrolled grid.
			var startPoint = new Point(MousePosition.X + _scrollViewer.HorizontalOffset, 0);

			var lineSegments = new PathSegmentCollection();
			double height = GetGridHeight();
			lineSegments.Add(new LineSegment(new Point { X = MousePosition.X + _scrollViewer.HorizontalOffset, Y = height }, true));
			Mouseline.Figures.Clear();
			Mouseline.Figures.Add(new PathFigure(startPoint, lineSegments, true));

			FillMouseInfoValues(width: GetGridWidth());

			SetVisibilityOfMouseInfo();
		}
	}

	/// <summary>
	/// Shows the value panel only if at least one visible channel has a value at the cursor index.
	/// </summary>
	private void SetVisibilityOfMouseInfo()
	{
		if (IsRunning)
		{
			// A collapsed panel stays collapsed, while a visible one becomes hidden.
			if (_mouseInfo.Visibility != Visibility.Collapsed)
				_mouseInfo.Visibility = Visibility.Hidden;
		}
		else
		{
			if (ShowSource1 && MouseInfoValueChannel1.HasValue ||
				ShowSource2 && MouseInfoValueChannel2.HasValue ||
				ShowSource3 && MouseInfoValueChannel3.HasValue ||
				ShowSource4 && MouseInfoValueChannel4.HasValue)
			{
				_mouseInfo.Visibility = Visibility.Visible;
			}
			else
			{
				_mouseInfo.Visibility = Visibility.Hidden;
			}
		}
	}

	/// <summary>
	/// Maps the cursor X to a sample index and copies each channel's sample there into
	/// MouseInfoValueChannel1..4.
	/// </summary>
	private void FillMouseInfoValues(double width)
	{
		int valuesInDisplay = ValuesPerDiv * 10;
		// This is pixels per sample again. With width 800 and ValuesPerDiv 5 it is 16, so a mouse
		// X of 100 rounds to 6, and a window starting at 20 gives index 26.
		var valuesPerPixel = width / valuesInDisplay;
		int index = (int)Math.Round(MousePosition.X / valuesPerPixel);
		index += StartOfDisplayedValues();
		// A negative index returns early and keeps the previous values shown.
		if (index < 0)
		{
			return;
		}

		if (ValueSource1 != null && ValueSource1.Count > index)
		{
			// An unset channel gives null as well.
			MouseInfoValueChannel1 = ValueSource1[index];
		}
		else
		{
			MouseInfoValueChannel1 = null;
		}
		if (ValueSource2 != null && ValueSource2.Count > index)
		{
			MouseInfoValueChannel2 = ValueSource2[index];
		}
		else
		{
			MouseInfoValueChannel2 = null;
		}
		if (ValueSource3 != null && ValueSource3.Count > index)
		{
			MouseInfoValueChannel3 = ValueSource3[index];
		}
		else
		{
			MouseInfoValueChannel3 = null;
		}
		if (ValueSource4 != null && ValueSource4.Count > index)
		{
			MouseInfoValueChannel4 = ValueSource4[index];
		}
		else
		{
			MouseInfoValueChannel4 = null;
		}
	}

	/// <summary>
	/// Overridden with an empty body that does not call the base method. Size changes reach the
	/// graph through the render pass.
	/// </summary>
	protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
	{
	}
	#endregion
}
}
