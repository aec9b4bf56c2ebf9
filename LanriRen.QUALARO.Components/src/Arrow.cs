/*
 * Draws an arrow whose head is a triangle, rebuilding the triangle's point string on every redraw
 * from its size and direction before the base class draws. TriangleSize and TriangleDirection are
 * the inputs, and TrianglePoints is overwritten as the output, so setting TrianglePoints by hand
 * lasts only until the next redraw for the five handled directions. The string is a
 * space-separated list of "x,y" pairs inside a TriangleSize-by-TriangleSize square.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LanriRen.QUALARO.Components.Enums;

namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// Represents an arrow composed from a top triangle and a line
    /// </summary>
    public class Arrow : CustomDrawingControl
    {
        #region Constructor & Static Default Values
        /// <summary>
        /// Instantiates a new instance of <see cref="Arrow"/>
        /// </summary>
        static Arrow()
        {
            // Sets Arrow's default style key to its own type, so WPF looks up the Arrow style in
            // theme resources instead of the base class style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Arrow), new FrameworkPropertyMetadata(typeof(Arrow)));
            OverrideDefault(BackgroundProperty, typeof(Arrow), Brushes.Black);
            OverrideDefault(FontSizeProperty, typeof(Arrow), 22d);
        }
        #endregion

        #region Dependency Properties
        /// <summary>
        /// Specifies the points to draw the triangle
        /// </summary>
        public static readonly DependencyProperty TrianglePointsProperty = DependencyProperty.Register("TrianglePoints", typeof(string), typeof(Arrow), new PropertyMetadata("5,0 10,10, 0,10"));

        /// <summary>
        /// Specifies the height and the width of the triangle
        /// </summary>
        public static readonly DependencyProperty TriangleSizeProperty = DependencyProperty.Register("TriangleSize", typeof(double), typeof(Arrow), new PropertyMetadata(16d));

        /// <summary>
        /// Specifies the direction of the triangle on <see cref="Direction"/> basis
        /// </summary>
        public static readonly DependencyProperty TriangleDirectionProperty = DependencyProperty.Register("TriangleDirection", typeof(Direction), typeof(Arrow), new PropertyMetadata(Direction.Up));
        #endregion

        /// <inheritdoc/>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <inheritdoc/>
        protected override void OnRedraw(Size finalSize, DrawingContext drawingContext)
        {
            // Each branch writes three corners in the square from 0 to TriangleSize. For example,
            // Up with size 16 gives "8,0 0,16 16,16", with the tip at the top middle. A direction
            // not listed here leaves TrianglePoints as it was, which is either the registered
            // default or the last computed value.
            if (TriangleDirection == Direction.Up)
            {
                string upMiddle = (TriangleSize / 2d).ToString() + "," + 0.ToString();
                string upLeft = 0.ToString() + "," + TriangleSize.ToString();
                string upRight = TriangleSize.ToString() + "," + TriangleSize.ToString();
                TrianglePoints = String.Join(" ", upMiddle, upLeft, upRight);
            }
            else if (TriangleDirection == Direction.Down)
            {
                string downMiddle = (TriangleSize / 2d).ToString() + "," + TriangleSize.ToString();
                string downRight = TriangleSize.ToString() + "," + 0.ToString();
                string downLeft = 0.ToString() + "," + 0.ToString();
                TrianglePoints = String.Join(" ", downMiddle, downRight, downLeft);
            }
            else if (TriangleDirection == Direction.Left)
            {
                string leftMiddle = 0.ToString() + "," + (TriangleSize / 2d).ToString();
                string leftRight = TriangleSize.ToString() + "," + TriangleSize.ToString();
                string leftUp = TriangleSize.ToString() + "," + 0.ToString();
                TrianglePoints = String.Join(" ", leftMiddle, leftRight, leftUp);
            }
            else if (TriangleDirection == Direction.Right)
            {
                string rightMiddle = TriangleSize.ToString() + "," + (TriangleSize/2d).ToString();
                string rightUp = 0.ToString() + "," + 0.ToString();
                string rightDown = 0.ToString() + "," + TriangleSize.ToString();
                TrianglePoints = String.Join(" ", rightMiddle, rightUp, rightDown);
            }
            else if(TriangleDirection == Direction.UpRight)
            {
                // The offset is floor(sqrt(size²/8)), which is floor(size/(2·√2)). For size 16,
                // 256/8 is 32, the square root is about 5.657, and the floor is 5. The points are
                // then "0,5 16,0 11,16".
                double offsetTopSegment = Math.Floor(Math.Sqrt(Math.Pow(TriangleSize, 2d) / 8d));

                string topLeftRightAngle = 0.ToString() + "," + offsetTopSegment.ToString();
                string topRight = TriangleSize.ToString() + "," + 0.ToString();
                string bottomRight = (TriangleSize - offsetTopSegment).ToString() + "," + TriangleSize.ToString();
                TrianglePoints = String.Join(" ", topLeftRightAngle, topRight, bottomRight);
            }
            // Runs only after TrianglePoints has been set, so the base redraw reads the points for
            // the current direction and size.
            base.OnRedraw(finalSize, drawingContext);
        }

        #region Properties
        /// <inheritdoc cref="TrianglePointsProperty"/>
        public string TrianglePoints
        {
            get => (string)GetValue(TrianglePointsProperty);
            set => SetValue(TrianglePointsProperty, value);
        }

        /// <inheritdoc cref="TriangleSizeProperty"/>
        public double TriangleSize
        {
            get => (double)GetValue(TriangleSizeProperty);
            set => SetValue(TriangleSizeProperty, value);
        }

        /// <inheritdoc cref="TriangleDirectionProperty"/>
        public Direction TriangleDirection
        {
            get => (Direction)GetValue(TriangleDirectionProperty);
            set => SetValue(TriangleDirectionProperty, value);
        }
        #endregion
    }
}
