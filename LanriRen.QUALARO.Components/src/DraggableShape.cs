using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// Represents the interactive sliders displayed from the scrollbars in control panel
    /// </summary>
    public class DraggableShape : Control
    {
        #region Private Members
        /// <summary>
        /// Non-null from a single-click mouse down on the shape until the next mouse up, marking a
        /// drag in progress.
        /// </summary>
        private Nullable<Point> _mouseOriginPoint;
        /// <summary>
        /// True only while OnMouseMove writes Value, so the Value change callback leaves
        /// ActualValue alone.
        /// </summary>
        private bool _valueUpdatingSelf;
        #endregion

        #region Constructor & Static Default Values
        /// <summary>
        /// Instantiates a new instance of <see cref="DraggableShape"/>
        /// </summary>
        static DraggableShape()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DraggableShape), new FrameworkPropertyMetadata(typeof(DraggableShape)));
        }
        #endregion

        #region Dependency Properties
        public static DependencyProperty DoubleClickCommandProperty = DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(DraggableShape));

        public static DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(string), typeof(DraggableShape));
        
        /// <summary>
        /// Specifies the maximum value boundary to be represented
        /// </summary>
        public static DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(DraggableShape), new PropertyMetadata(0.0, (d, e) => ((DraggableShape)d).RefreshActualValue()));

        /// <summary>
        /// Specifies the step the value is rounded to while dragging
        /// </summary>
        public static DependencyProperty DragStepProperty = DependencyProperty.Register("DragStep", typeof(double), typeof(DraggableShape), new PropertyMetadata(double.NaN));

        /// <summary>
        /// Specifies the minimum value boundary to be represented
        /// </summary>
        public static DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(DraggableShape), new PropertyMetadata(0.0, (d, e) => ((DraggableShape)d).RefreshActualValue()));

        /// <summary>
        /// Specifies the triangle color
        /// </summary>
        public static DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Brush), typeof(DraggableShape), new PropertyMetadata(new SolidColorBrush(System.Windows.Media.Color.FromRgb(255, 185, 29))));

        /// <summary>
        /// Indicates if the user mouse hove over a triangle
        /// </summary>
        public static DependencyProperty IsHoveringProperty = DependencyProperty.Register("IsHovering", typeof(bool), typeof(DraggableShape), new PropertyMetadata(false));
        
        /// <summary>
        /// Specifies the triangle color on hover
        /// </summary>
        public static DependencyProperty ColorHighlightedProperty = DependencyProperty.Register("ColorHighlighted", typeof(Brush), typeof(DraggableShape), new PropertyMetadata(Brushes.Orange));
        
        /// <summary>
        /// Specifies the current value represented by the triangle relatively to the boundaries
        /// </summary>
        public static DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(DraggableShape), new PropertyMetadata(0.0, (d, e) => ((DraggableShape)d).RefreshActualValue()));

        /// <summary>
        /// Specifies the mode that is used to display the triangles
        /// </summary>
        public static DependencyProperty OrientationProperty = DependencyProperty.Register("Orientation", typeof(Orientation), typeof(DraggableShape), new PropertyMetadata(Orientation.Vertical, (d, e) => {}));

        /// <summary>
        /// Specifies the thickness of the line connecting the left slider with the right one
        /// </summary>
        public static DependencyProperty StrokeThicknessProperty = DependencyProperty.Register("StrokeThickness", typeof(double), typeof(DraggableShape), new PropertyMetadata(1.0));

        /// <summary>
        /// Specifies the length of the line connecting the left slider with the right one
        /// </summary>
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double), typeof(DraggableShape));

        /// <summary>
        /// Represents a dependency property key to specify the offset of the triangle relatively to the top or the left of the control
        /// </summary>
        private static readonly DependencyPropertyKey ShapeOffsetPropertyKey = DependencyProperty.RegisterReadOnly("ShapeOffset", typeof(double), typeof(DraggableShape), new PropertyMetadata(0d));

        /// <summary>
        /// Specifies the offset of the triangle relatively to the top or the left of the control
        /// </summary>
        public static readonly DependencyProperty ShapeOffsetProperty = ShapeOffsetPropertyKey.DependencyProperty;

        /// <summary>
        /// Represents the current value of the triangle relatively to the boundaries
        /// </summary>
        private static readonly DependencyPropertyKey ActualValuePropertyKey = DependencyProperty.RegisterReadOnly("ActualValue", typeof(double), typeof(DraggableShape), new PropertyMetadata(0d));

        /// <summary>
        /// Represents the current value of the triangle relatively to the boundaries
        /// </summary>
        public static readonly DependencyProperty ActualValueProperty = ActualValuePropertyKey.DependencyProperty;
        #endregion

        /// <inheritdoc />
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template must contain a Shape named "CentralShape". If the part is missing,
            // Shape stays null and the next line throws.
            Shape = (Shape)GetTemplateChild("CentralShape");
            Shape.MouseEnter += OnShapeEnter;
            Shape.MouseLeave += OnShapeLeave;

            Shape.MouseDown += OnShapeMouseDown;
            Shape.MouseUp += OnShapeMouseUp;

            // LayoutUpdated fires after any layout pass on the dispatcher, not only after this
            // shape's, so ShapeOffset is recomputed often.
            Shape.LayoutUpdated += OnShapeMove;
            Shape.MouseMove += OnMouseMove;

            // The Value callback fires only on a change. With Value still at its default 0,
            // ActualValue would stay 0 even when Minimum is not 0. Example: Minimum -10 and
            // Maximum 10 give 0.5.
            RefreshActualValue();
        }

        /// <summary>
        /// Corrects the offset of the triangle
        /// </summary>
        private void OnShapeMove(object sender, EventArgs e)
        {
            // Distance from the top edge (vertical) or the left edge (horizontal) to the centre of
            // the shape. Vertical: ActualHeight 200, Canvas.Bottom 50 and Height 10 give 145.
            // Horizontal reduces to Left + Width / 2, so Left 30 and Width 10 give 35. An unset
            // Bottom or Left yields NaN.
            ShapeOffset = Orientation == Orientation.Vertical ? ActualHeight - System.Windows.Controls.Canvas.GetBottom(Shape) - Shape.Height / 2 : ActualWidth - (ActualWidth - System.Windows.Controls.Canvas.GetLeft(Shape) - Shape.Width / 2);
        }

        #region Properties
        /// <inheritdoc cref="MaximumProperty"/>
        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        /// <inheritdoc cref="MinimumProperty"/>
        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        /// <inheritdoc cref="ColorProperty"/>
        public Brush Color
        {
            get => (Brush)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <inheritdoc cref="ColorHighlightedProperty"/>
        public Brush ColorHighlighted
        {
            get => (Brush)GetValue(ColorHighlightedProperty);
            set => SetValue(ColorHighlightedProperty, value);
        }

        /// <inheritdoc cref="ValueProperty"/>
        public double Value
        {
            get => (double)GetValue(ValueProperty);
            // Only this CLR setter applies DragStep; bindings, styles and SetValue store the value
            // unrounded. Math.Round rounds midpoints to even, so with DragStep 0.5 the value 3.3
            // becomes 3.5 but 3.25 becomes 3.0. NaN turns stepping off, and a zero step turns
            // every value into NaN.
            set => SetValue(ValueProperty, !double.IsNaN(DragStep) ? Math.Round(value / DragStep) * DragStep : value);
        }

        /// <inheritdoc cref="OrientationProperty"/>
        public Orientation Orientation
        {
            get => (Orientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        /// <inheritdoc cref="StrokeThicknessProperty"/>
        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }

        /// <inheritdoc cref="LengthProperty"/>
        public double Length
        {
            get => (double)GetValue(LengthProperty);
            set => SetValue(LengthProperty, value);
        }

        /// <inheritdoc cref="ShapeOffsetProperty"/>
        public double ShapeOffset
        {
            get => (double)GetValue(ShapeOffsetProperty);
            private set => SetValue(ShapeOffsetPropertyKey, value);
        }

        /// <inheritdoc cref="ActualValueProperty"/>
        public double ActualValue
        {
            get => (double)GetValue(ActualValueProperty);
            private set => SetValue(ActualValuePropertyKey, value);
        }

        /// <inheritdoc cref="DragStepProperty"/>
        public double DragStep
        {
            get => (double)GetValue(DragStepProperty);
            set => SetValue(DragStepProperty, value);
        }

        /// <inheritdoc cref="IsHoveringProperty"/>
        public bool IsHovering
        {
            get => (bool)GetValue(IsHoveringProperty);
            set => SetValue(IsHoveringProperty, value);
        }

        /// <summary>
        /// Gets the current triangle shape
        /// </summary>
        private Shape Shape { get; set; }

        /// <inheritdoc cref="DoubleClickCommandProperty"/>
        public ICommand DoubleClickCommand
        {
            get => (ICommand)GetValue(DoubleClickCommandProperty);
            set => SetValue(DoubleClickCommandProperty, value);
        }

        /// <inheritdoc cref="CommandParameterProperty"/>
        public String CommandParameter
        {
            get => (String)GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
        #endregion

        /// <summary>
        /// Forces a property changed event on a specific dependency property
        /// </summary>
        /// <param name="property">Dependency property to notify a property changed event</param>
        /// <param name="newValue">New value to be assigned</param>
        public void NotifyPropertyChanged(DependencyProperty property, Object newValue)
        {
            // Raises the notification with the current value as the old value. newValue is passed
            // on but never stored, so the property keeps its value.
            OnPropertyChanged(new DependencyPropertyChangedEventArgs(property, GetValue(property), newValue));
        }

        /// <summary>
        /// Indicates if the triangle is being moved
        /// </summary>
        private bool IsMovingShape => _mouseOriginPoint != null;
        
        private void OnShapeEnter(object sender, MouseEventArgs e) => IsHovering = true;

        private void OnShapeLeave(object sender, MouseEventArgs e) => IsHovering = false;

        private void OnShapeMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double click runs the command and does not start a drag. A RoutedCommand is
            // run with the clicked element as its target.
            if (e.ClickCount == 2)
            {
                FrameworkElement element = (FrameworkElement)sender;

                if (DoubleClickCommand is RoutedCommand routedCommand && routedCommand.CanExecute(CommandParameter, element))
                {
                    routedCommand.Execute(CommandParameter, element);
                }
                else if (!(DoubleClickCommand is RoutedCommand) && DoubleClickCommand != null && DoubleClickCommand.CanExecute(CommandParameter))
                {
                    DoubleClickCommand.Execute(CommandParameter);
                }
            }
            else if (Shape.IsMouseOver)
            {
                _mouseOriginPoint = e.GetPosition(this);
                // Capture keeps MouseMove and MouseUp arriving at the shape after the pointer
                // leaves it during a drag.
                Shape.CaptureMouse();
            }
        }

        private void OnShapeMouseUp(object sender, MouseButtonEventArgs e)
        {
            _mouseOriginPoint = null;
            Shape.ReleaseMouseCapture();
        }

        #region Protected Methods
        /// <summary>
        /// Constrains the specified value to the specified range.
        /// </summary>
        protected double ConstrainValue(double value, double minimum, double maximum)
        {
            return Math.Min(Math.Max(value, minimum), maximum);
        }

        /// <summary>
        /// Calculates the position of the specified point, expressed as a percentage between
        /// 0.0 (left edge) and 1.0 (right edge).
        /// </summary>
        protected Point GetRelativePositionFromPoint(Point point)
        {
            // ActualWidth and ActualHeight already exclude the margins. Y is inverted so the bottom
            // maps to 0 and the top to 1, and vertical mode inverts X as well. Results are clamped
            // to [0, 1], so dragging past an edge pins at the limit. Example: height 200, no
            // margin and Y 50 give 0.75.
            Point actualSize = new Point(ActualWidth, ActualHeight);
            double relativeX = 0.0;
            double relativeY = 0.0;
            if (Orientation == Orientation.Vertical)
            {
                relativeX = ConstrainValue(1 - point.X / actualSize.X, 0.0, 1.0);
                relativeY = ConstrainValue(1 - point.Y / actualSize.Y, 0.0, 1.0);
            }
            else
            {
                relativeX = ConstrainValue(point.X / actualSize.X, 0.0, 1.0);
                relativeY = ConstrainValue(1 - point.Y / actualSize.Y, 0.0, 1.0);
            }
            return new Point(relativeX, relativeY);
        }

        /// <summary>
        /// Translates the specified value, which is relative to the minimum and maximum values specified for the
        /// shape, to a value relative to the boundaries value of the shape.
        /// </summary>
        protected double TranslateToConstrainedValue(double relativePosition)
        {
            // Linear map from [0, 1] onto [Minimum, Maximum]. Minimum 10, Maximum 50 and 0.75 give
            // 40.
            return (Maximum - Minimum) * relativePosition + Minimum;
        }

        /// <summary>
        /// Translates the specified value, which is relative to the real position value of the shape, to a value relative 
        /// to the minimum and maximum values specified for the shape.
        /// </summary>
        protected double TranslateToRelativeValue(double constrainedValue)
        {
            // Inverse of TranslateToConstrainedValue: 40 with Minimum 10 and Maximum 50 gives
            // 0.75. Values outside the range are not clamped, and equal bounds give NaN or
            // infinity.
            double value = (constrainedValue - Minimum);
            double maximum = Maximum - Minimum;
            return value / maximum;
        }

        /// <summary>
        /// Calculates the real position value of the current triangle value relatively to the boundaries
        /// of the control
        /// </summary>
        protected void RefreshActualValue()
        {
            if (!_valueUpdatingSelf)
            {
                ActualValue = TranslateToRelativeValue(Value);
            }
        }
        #endregion

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Moves are ignored until a drag has begun on the shape, and whenever the left button
            // is up.
            if (e.LeftButton == MouseButtonState.Pressed && IsMovingShape)
            {
                Point p = e.GetPosition(this);
                if (Orientation == Orientation.Vertical)
                {
                    ActualValue = GetRelativePositionFromPoint(p).Y;
                }
                else
                {
                    ActualValue = GetRelativePositionFromPoint(p).X;
                }

                // The flag stops RefreshActualValue from recomputing ActualValue from the stepped
                // Value, so the marker follows the mouse while Value snaps. Example: Minimum 0,
                // Maximum 100, DragStep 5 and the pointer at 0.42 give Value 40 and ActualValue
                // 0.42.
                _valueUpdatingSelf = true;
                Value = TranslateToConstrainedValue(ActualValue);
                _valueUpdatingSelf = false;
            }
        }
    }
}
