/*
 * A WPF control derived from Graph that keeps two descriptions of the same pair of levels in step:
 * Value1 and Value2, and Offset and Amplitude, related by Value1 = Offset - Amplitude/2 and Value2
 * = Offset + Amplitude/2. A change to either member of one pair runs a property-changed callback
 * that recomputes the other pair and writes it back. Two static flags make the callbacks raised by
 * that write-back skip, so each edit makes one pass instead of bouncing between the pairs. Only
 * the Offset/Amplitude direction clamps both levels into [-1, 1]. Double-clicking the template's
 * draggable circle sets Amplitude to zero.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
    public class SignalGeneratorRectangle : Graph
    {
		/// <summary>
		/// Assigned in OnApplyTemplate and null until a template has been applied.
		/// </summary>
		DraggableCircle _draggableCircle;

		public static DependencyProperty LabelYProperty =
           DependencyProperty.Register("LabelY", typeof(string), typeof(SignalGeneratorRectangle));

		/// <summary>
		/// Defaults here live in property metadata, which has the lowest precedence, so a style
		/// setter can override them. This one default brush instance is shared by every control
		/// that has not set its own brush.
		/// </summary>
		public static DependencyProperty ValidAreaBrushProperty =
		 DependencyProperty.Register("ValidAreaBrush", typeof(Brush), typeof(SignalGeneratorRectangle),
		 new PropertyMetadata(new SolidColorBrush(Color.FromRgb(255, 185, 29))));

		public static DependencyProperty ValidAreaBrushHighlightedProperty =
			DependencyProperty.Register("ValidAreaBrushHighlighted", typeof(Brush), typeof(SignalGeneratorRectangle),
			new PropertyMetadata(Brushes.Orange));

		public static DependencyProperty DiagonalLineBrushProperty =
			 DependencyProperty.Register("DiagonalLineBrush", typeof(Brush), typeof(SignalGeneratorRectangle),
			 new PropertyMetadata(Brushes.Red));

		public static DependencyProperty CircleDiameterProperty =
			 DependencyProperty.Register("CircleDiameter", typeof(double), typeof(SignalGeneratorRectangle),
			 new PropertyMetadata(12.0));

		/// <summary>
		/// Changed callbacks run only when the effective value changes, so the 0.0 default itself
		/// never triggers a recalculation.
		/// </summary>
		public static DependencyProperty Value1Property =
			DependencyProperty.Register("Value1", typeof(double), typeof(SignalGeneratorRectangle),
				new PropertyMetadata(0.0, OnValue1Changed));

		/// <summary>
		/// Value3 has no changed callback, so it takes no part in the Offset/Amplitude coupling.
		/// </summary>
		public static DependencyProperty Value3Property =
			DependencyProperty.Register("Value3", typeof(double), typeof(SignalGeneratorRectangle));

		public static DependencyProperty InvertProperty =
			DependencyProperty.Register("Invert", typeof(bool), typeof(SignalGeneratorRectangle),
				new PropertyMetadata(false));

		public static DependencyProperty OffsetProperty =  
			DependencyProperty.Register("Offset", typeof(double), typeof(SignalGeneratorRectangle),
				new PropertyMetadata(0.0, OnOffsetChanged));

		public static DependencyProperty AmplitudeProperty =
			DependencyProperty.Register("Amplitude", typeof(double), typeof(SignalGeneratorRectangle),
				new PropertyMetadata(1.0, OnAmplitudeChanged));

		/// <summary>
		/// Both flags are static, so they are shared by all instances rather than held per control.
		/// Each one is raised while its calculation writes the opposite pair, so the callbacks
		/// those writes raise return without recomputing.
		/// </summary>
		private static bool IsCalculationOffsetAmplitudeRunning = false;

		private static bool IsCalculationValueRunning = false;

		public static DependencyProperty Value2Property =
			DependencyProperty.Register("Value2", typeof(double), typeof(SignalGeneratorRectangle),
				new PropertyMetadata(0.0, OnValue2Changed));

		public static DependencyProperty Label1Property =
		   DependencyProperty.Register("Label1", typeof(string), typeof(SignalGeneratorRectangle));

		public static DependencyProperty Label2Property =
		   DependencyProperty.Register("Label2", typeof(string), typeof(SignalGeneratorRectangle));

		public static DependencyProperty Label3Property =
		   DependencyProperty.Register("Label3", typeof(string), typeof(SignalGeneratorRectangle));

		public static DependencyProperty IsValue1EnabledProperty =
			DependencyProperty.Register("IsValue1Enabled", typeof(bool), typeof(SignalGeneratorRectangle));

		public static DependencyProperty IsValue2EnabledProperty =
			DependencyProperty.Register("IsValue2Enabled", typeof(bool), typeof(SignalGeneratorRectangle));

		public static DependencyProperty IsValue3EnabledProperty =
			DependencyProperty.Register("IsValue3Enabled", typeof(bool), typeof(SignalGeneratorRectangle));

		static SignalGeneratorRectangle()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SignalGeneratorRectangle), new FrameworkPropertyMetadata(typeof(SignalGeneratorRectangle)));
        }

        public SignalGeneratorRectangle()
        {

        }

		/// <summary>
		/// When the user applies a template, we'll get a reference to the visual
		/// objects and hook up any events that are neccessary.
		/// </summary>
		public override void OnApplyTemplate()
		{
			/* Call the parent's OnApplyTemplate and get a reference to the draggable
				 circle in the template. */
			base.OnApplyTemplate();

			// The template must contain an element of type DraggableCircle named DraggableCircle3,
			// because the cast and the handler subscription below rely on it.
			_draggableCircle = (DraggableCircle)this.GetTemplateChild("DraggableCircle3");
			_draggableCircle.MouseDoubleClick += OnMouseDoubleClick1;
		}

		/// <summary>
		/// Raised when the mouse is double clicked over the draggable circle.
		/// Resets the amplitude to zero.
		/// </summary>
		/// <param name="sender">Event Sender</param>
		/// <param name="e">Event Args</param>
		private void OnMouseDoubleClick1(object sender, MouseButtonEventArgs e)
		{
			// Through OnAmplitudeChanged this collapses both levels onto the offset. For example,
			// Offset 0.3 gives internal values of -0.3 and 0.3, with no clamping, and stores
			// Value1 = 0.3 and Value2 = 0.3.
			this.Amplitude = 0;
		}

		public string LabelY
		{
			get { return (string)GetValue(LabelYProperty); }
			set { SetValue(LabelYProperty, value); }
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

		public double Offset
		{
			get { return (double)GetValue(OffsetProperty); }
			set { SetValue(OffsetProperty, value); }
		}

		public double Amplitude
		{
			get { return (double)GetValue(AmplitudeProperty); }
			set { SetValue(AmplitudeProperty, value); }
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

		public bool Invert
		{
			get { return (bool)GetValue(InvertProperty); }
			set { SetValue(InvertProperty, value); }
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

		public string Label3
		{
			get { return (string)GetValue(Label3Property); }
			set { SetValue(Label3Property, value); }
		}
		
		private static void OnOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Pairs the new Offset with the current Amplitude and recomputes the levels.
			double amplitude = (double)d.GetValue(AmplitudeProperty);
			double offset = (double)e.NewValue;

			CalculationValue(d, amplitude, offset);
		}
		
		private static void OnAmplitudeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Pairs the new Amplitude with the current Offset and recomputes the levels.
			double amplitude = (double)e.NewValue;
			double offset = (double)d.GetValue(OffsetProperty);

			CalculationValue(d, amplitude, offset);
		}

		private static void CalculationOffsetAmplitude(DependencyObject d, double value1, double value2)
		{
			try
			{
				// Skipped while CalculationValue is writing Value1 and Value2, so the levels it
				// has just produced are not converted back.
				if (!IsCalculationValueRunning)
				{
					// Raised before the two writes below so that OnAmplitudeChanged and
					// OnOffsetChanged, which those writes trigger, return without touching the
					// levels.
					IsCalculationOffsetAmplitudeRunning = true;

					// Amplitude is Value2 - Value1 and Offset is their midpoint. For example,
					// Value1 -0.5 and Value2 0.5 give Amplitude 1 and Offset 0. This direction
					// does no clamping.
					double amplitude = value2 + (value1 * -1);
					double offset = (amplitude / 2) + value1;
				
					d.SetValue(AmplitudeProperty, amplitude);
					d.SetValue(OffsetProperty, offset);
				}
			}
			finally
			{
				// Cleared in finally so the flag drops even if a SetValue throws.
				IsCalculationOffsetAmplitudeRunning = false;
			}
		}
	
		private static void CalculationValue(DependencyObject d, double amplitude, double offset)
		{
			try
			{
				// Skipped while CalculationOffsetAmplitude is writing Amplitude and Offset, so the
				// values it has just produced are not converted back into levels.
				if (!IsCalculationOffsetAmplitudeRunning)
				{	
					IsCalculationValueRunning = true;

					// This holds the negated first level, Amplitude/2 - Offset; it is negated
					// again when stored into Value1.
					double value1 = (amplitude / 2) - offset;
					// Records whether either level was clamped into [-1, 1]. If one was, Amplitude
					// and Offset are rewritten to match the clamped levels.
					bool isLoop = false;

					if (value1 < -1)
					{
						value1 = -1;
						isLoop = true;
					}

					if (value1 > 1)
					{
						value1 = 1;
						isLoop = true;
					}

					double value2 = (amplitude / 2) + offset;
					if (value2 < -1)
					{
						value2 = -1;
						isLoop = true;
					}

					if (value2 > 1)
					{
						value2 = 1;
						isLoop = true;
					}
					if (isLoop)
					{
						// These formulas rebuild the pair from the clamped levels. For example,
						// Amplitude 2 and Offset 0.5 give 0.5 and 1.5; 1.5 clamps to 1, so
						// Amplitude becomes 1.5 and Offset 0.25, and the stored levels are -0.5
						// and 1.
						double newAmplitude = value2 + value1;
						double newOffset = (newAmplitude / 2) - value1;
						// Raising this flag makes the Amplitude and Offset callbacks from these
						// two writes skip, so the clamped result is not recalculated. It is
						// cleared again before the level writes.
						IsCalculationOffsetAmplitudeRunning = true;
						d.SetValue(AmplitudeProperty, newAmplitude);
						d.SetValue(OffsetProperty, newOffset);
						IsCalculationOffsetAmplitudeRunning = false;
					}

					// IsCalculationValueRunning is still set at this point, so OnValue1Changed and
					// OnValue2Changed skip their reverse conversion.
					d.SetValue(Value1Property, value1 * -1);
					d.SetValue(Value2Property, value2);
				}
			}
			finally
			{
				// Cleared in finally so that later Value1 and Value2 edits are not blocked if a
				// write throws.
				IsCalculationValueRunning = false;
			}					
		}
		
		private static void OnValue1Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			double value1 = (double)e.NewValue;
			// Pairs the new Value1 with the current Value2 before converting.
			double value2 = (double)d.GetValue(Value2Property);

			CalculationOffsetAmplitude(d, value1, value2);
		}

		private static void OnValue2Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			// Pairs the current Value1 with the new Value2 before converting.
			double value1 = (double)d.GetValue(Value1Property);
			double value2 = (double)e.NewValue;

			CalculationOffsetAmplitude(d, value1, value2);
		}
    }
}
