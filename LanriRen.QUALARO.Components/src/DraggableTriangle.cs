using System.Windows;
using System.Windows.Controls;
using LanriRen.QUALARO.Components.Enums;

namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// A draggable marker that adds a triangle size, a pointing direction and a label to the
    /// drag-to-value behaviour of DraggableShape.
    /// </summary>
    public class DraggableTriangle : DraggableShape
    {
        #region Constructor & Static Default Values
        /// <summary>
        /// Instantiates a new instance of <see cref="DraggableTriangle"/>
        /// </summary>
        static DraggableTriangle()
        {
            // This type has its own style key, so its template must still supply the
            // "CentralShape" part that DraggableShape needs.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DraggableTriangle), new FrameworkPropertyMetadata(typeof(DraggableTriangle)));
        }
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Specifies the height and the width of the triangle
        /// </summary>
        public static DependencyProperty TriangleSizeProperty = DependencyProperty.Register("TriangleSize", typeof(double), typeof(DraggableTriangle), new FrameworkPropertyMetadata(10d));

        /// <summary>
        /// Specifies the direction of the triangle on <see cref="Direction"/> basis
        /// </summary>
        public static DependencyProperty TriangleDirectionProperty = DependencyProperty.Register("TriangleDirection", typeof(Direction), typeof(DraggableTriangle), new FrameworkPropertyMetadata(Direction.Right));

        /// <summary>
        /// Specifies a supporting label for controlling
        /// </summary>
        public static DependencyProperty LabelProperty = DependencyProperty.Register("Label", typeof(string), typeof(DraggableTriangle), new FrameworkPropertyMetadata(string.Empty));
        #endregion

        #region Public Properties
        /// <inheritdoc cref="TriangleSizeProperty"/>
        public double TriangleSize
        {
            // Defaults to 10, which is smaller than the 16 used by Arrow.
            get => (double)GetValue(TriangleSizeProperty);
            set => SetValue(TriangleSizeProperty, value);
        }

        /// <inheritdoc cref="TriangleDirectionProperty"/>
        public Direction TriangleDirection
        {
            // Defaults to Right, while Arrow defaults to Up.
            get => (Direction)GetValue(TriangleDirectionProperty);
            set => SetValue(TriangleDirectionProperty, value);
        }

        /// <inheritdoc cref="LabelProperty"/>
        public string Label
        {
            // Defaults to an empty string.
            get => (string)GetValue(LabelProperty);
            set => SetValue(LabelProperty, value);
        }
        #endregion
    }
}
