/*
 * Plots a list of points as line segments over a dashed grid and a corner-to-corner diagonal,
 * drawing onto canvases supplied by the control template. OnApplyTemplate captures the template
 * parts and hooks load and resize events. Those events, every render pass and the relevant
 * property changes all lead to LoadGraph and LoadHelperLines, which clear their canvas and rebuild
 * it from scratch. LoadGraph filters the points and picks one of three layouts from ShowFullGraph
 * and FullGraphIsUsable, then DrawGraph maps data values to canvas pixels through
 * ConvertPointsToCoordinates and emits each segment through DrawGraphLine. Segments where X
 * advances by at least 1 and Y does not fall are drawn solid; all others, and the lead-in and
 * lead-out lines, are dashed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// Three layouts exist. With ShowFullGraph off, data 0..100 fills the canvas with the origin at
    /// bottom-left. With ShowFullGraph and FullGraphIsUsable, data is shifted by 100 so that
    /// -100..100 fills the canvas. With ShowFullGraph on but FullGraphIsUsable off, the origin sits
    /// at the centre, the data fills the top-right quadrant and a point-mirrored copy fills the
    /// bottom-left quadrant.
    /// </summary>
    public class LinearizationGraph : Graph
    {
        /// <summary>
        /// Canvas named HelperLines in the template; it gets the grid and diagonal and is fully
        /// cleared on each LoadHelperLines call.
        /// </summary>
        Canvas _helperLineCanvas;
        /// <summary>
        /// Canvas named ValidLines; it gets both solid and dashed curve segments, and its actual
        /// size sets the data-to-pixel scale.
        /// </summary>
        Canvas _validLineCanvas;
        /// <summary>
        /// Grid named MainGrid; it is only tested for null, as the sign that the template has been
        /// applied.
        /// </summary>
        Grid _mainGrid;

        /// <summary>
        /// Selects the larger layouts: it doubles the grid line count and, together with
        /// FullGraphIsUsable, chooses the shifted or centred mapping.
        /// </summary>
        public static DependencyProperty ShowFullGraphProperty = DependencyProperty.Register("ShowFullGraph", typeof(bool), typeof(LinearizationGraph), new PropertyMetadata(true));
        public bool ShowFullGraph
        {
            get { return (bool)GetValue(ShowFullGraphProperty); }
            set { SetValue(ShowFullGraphProperty, value); }
        }

        /// <summary>
        /// Only matters when ShowFullGraph is true: false centres the origin and mirrors the curve,
        /// true shifts the data by 100 over the whole canvas.
        /// </summary>
        public static DependencyProperty FullGraphIsUsableProperty = DependencyProperty.Register("FullGraphIsUsable", typeof(bool), typeof(LinearizationGraph), new PropertyMetadata(true));
        public bool FullGraphIsUsable
        {
            get { return (bool)GetValue(FullGraphIsUsableProperty); }
            set { SetValue(FullGraphIsUsableProperty, value); }
        }

        /// <summary>
        /// This property and the six after it, up to MainAxesOffset, are overwritten with fixed
        /// per-layout values by every LoadGraph call that gets past its template check. Values set
        /// from outside therefore last only until the next redraw, and nothing in this class reads
        /// them.
        /// </summary>
        public static DependencyProperty YAxisMultiplicatorProperty = DependencyProperty.Register("YAxisMultiplicator", typeof(double), typeof(LinearizationGraph), new PropertyMetadata(0.5));
        public double YAxisMultiplicator
        {
            get { return (double)GetValue(YAxisMultiplicatorProperty); }
            set { SetValue(YAxisMultiplicatorProperty, value); }
        }

        public static DependencyProperty XAxisMultiplicatorProperty = DependencyProperty.Register("XAxisMultiplicator", typeof(double), typeof(LinearizationGraph), new PropertyMetadata(0.5));
        public double XAxisMultiplicator
        {
            get { return (double)GetValue(XAxisMultiplicatorProperty); }
            set { SetValue(XAxisMultiplicatorProperty, value); }
        }

        public static DependencyProperty WhiteBackgroundYOffsetMultiplicatorProperty = DependencyProperty.Register("WhiteBackgroundYOffsetMultiplicator", typeof(double), typeof(LinearizationGraph), new PropertyMetadata(0.5));
        public double WhiteBackgroundYOffsetMultiplicator
        {
            get { return (double)GetValue(WhiteBackgroundYOffsetMultiplicatorProperty); }
            set { SetValue(WhiteBackgroundYOffsetMultiplicatorProperty, value); }
        }

        public static DependencyProperty WhiteBackgroundSizeMultiplicatorProperty = DependencyProperty.Register("WhiteBackgroundSizeMultiplicator", typeof(double), typeof(LinearizationGraph), new PropertyMetadata(0.5));
        public double WhiteBackgroundSizeMultiplicator
        {
            get { return (double)GetValue(WhiteBackgroundSizeMultiplicatorProperty); }
            set { SetValue(WhiteBackgroundSizeMultiplicatorProperty, value); }
        }

        public static DependencyProperty WhiteBackgroundSizeOffsetProperty = DependencyProperty.Register("WhiteBackgroundSizeOffset", typeof(double), typeof(LinearizationGraph), new PropertyMetadata(-20.0));
        public double WhiteBackgroundSizeOffset
        {
            get { return (double)GetValue(WhiteBackgroundSizeOffsetProperty); }
            set { SetValue(WhiteBackgroundSizeOffsetProperty, value); }
        }

        public static DependencyProperty WhiteBackgroundXOffsetProperty = DependencyProperty.Register("WhiteBackgroundXOffset", typeof(double), typeof(LinearizationGraph), new PropertyMetadata(0.0));
        public double WhiteBackgroundXOffset
        {
            get { return (double)GetValue(WhiteBackgroundXOffsetProperty); }
            set { SetValue(WhiteBackgroundXOffsetProperty, value); }
        }

        public static DependencyProperty MainAxesOffsetProperty = DependencyProperty.Register("MainAxesOffset", typeof(double), typeof(LinearizationGraph), new PropertyMetadata(0.0));
        public double MainAxesOffset
        {
            get { return (double)GetValue(MainAxesOffsetProperty); }
            set { SetValue(MainAxesOffsetProperty, value); }
        }

        public static DependencyProperty Geometry1Property = DependencyProperty.Register("Geometry1", typeof(PathGeometry), typeof(LinearizationGraph), new PropertyMetadata(new PathGeometry()));
        public PathGeometry Geometry1
        {
            get { return (PathGeometry)GetValue(Geometry1Property); }
            set { SetValue(Geometry1Property, value); }
        }

        /// <summary>
        /// Values from 0 to 100 span the canvas, or -100 to 100 in the shifted layout. Leading and
        /// trailing (0,0) entries are trimmed. A redraw follows only when a new list is assigned;
        /// editing the existing list in place raises no property change.
        /// </summary>
        public static DependencyProperty GraphPointsProperty = DependencyProperty.Register("GraphPoints", typeof(List<Point>), typeof(LinearizationGraph), new PropertyMetadata(new List<Point>()));
        public List<Point> GraphPoints
        {
            get { return (List<Point>)GetValue(GraphPointsProperty); }
            set { SetValue(GraphPointsProperty, value); }
        }

        /// <summary>
        /// Grid divisions per axis. The count doubles in full layouts, and the loop draws one more
        /// line than there are divisions, so both edges get a line.
        /// </summary>
        public static DependencyProperty HelperLineCountProperty = DependencyProperty.Register("HelperLineCount", typeof(int), typeof(LinearizationGraph), new PropertyMetadata(10));
        public int HelperLineCount
        {
            get { return (int)GetValue(HelperLineCountProperty); }
            set { SetValue(HelperLineCountProperty, value); }
        }

        public static DependencyProperty GraphBrushProperty = DependencyProperty.Register("GraphBrush", typeof(Brush), typeof(LinearizationGraph)
            , new PropertyMetadata(Brushes.Black));
        public Brush GraphBrush
        {
            get { return (Brush)GetValue(GraphBrushProperty); }
            set { SetValue(GraphBrushProperty, value); }
        }
        
        /// <summary>
        /// Used for both solid and dashed segments while IsEnabled is false.
        /// </summary>
        public static DependencyProperty DisabledGraphBrushProperty = DependencyProperty.Register("DisabledGraphBrush", typeof(Brush), typeof(LinearizationGraph)
            , new PropertyMetadata(Brushes.Black));
        public Brush DisabledGraphBrush
        {
            get { return (Brush)GetValue(DisabledGraphBrushProperty); }
            set { SetValue(DisabledGraphBrushProperty, value); }
        }

        public static DependencyProperty InvalidGraphBrushProperty = DependencyProperty.Register("InvalidGraphBrush", typeof(Brush), typeof(LinearizationGraph)
            , new PropertyMetadata(Brushes.Black));
        public Brush InvalidGraphBrush
        {
            get { return (Brush)GetValue(InvalidGraphBrushProperty); }
            set { SetValue(InvalidGraphBrushProperty, value); }
        }

        /// <summary>
        /// Brush for solid segments. A disabled control draws everything in DisabledGraphBrush, so
        /// valid and invalid segments then differ only by dash pattern.
        /// </summary>
        public Brush CurrentGraphBrush
        {
            get
            {
                if(!IsEnabled)
                {
                    return DisabledGraphBrush;
                }
                return GraphBrush;
            }
        }

        /// <summary>
        /// Brush for dashed segments, with the same disabled override as CurrentGraphBrush.
        /// </summary>
        public Brush CurrentInvalidGraphBrush
        {
            get
            {
                if (!IsEnabled)
                {
                    return DisabledGraphBrush;
                }
                return InvalidGraphBrush;
            }
        }

        public static DependencyProperty LabelYProperty = DependencyProperty.Register("LabelY", typeof(string), typeof(LinearizationGraph), new PropertyMetadata(""));
        public string LabelY
        {
            get { return (string)GetValue(LabelYProperty); }
            set { SetValue(LabelYProperty, value); }
        }

        static LinearizationGraph()
        {
            // Points the default style lookup at this type, so the template that holds the named
            // parts comes from the style keyed by LinearizationGraph.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LinearizationGraph), new FrameworkPropertyMetadata(typeof(LinearizationGraph)));
        }

        /// <summary>
        /// The template must contain Canvas parts named HelperLines and ValidLines and a Grid named
        /// MainGrid; the SizeChanged hooks below dereference both canvases directly.
        /// </summary>
        public override void OnApplyTemplate()
        {
            _helperLineCanvas = (Canvas)(GetTemplateChild("HelperLines"));
            _validLineCanvas = (Canvas)(GetTemplateChild("ValidLines"));
            _mainGrid = (Grid)(GetTemplateChild("MainGrid"));

            // Redraws run on Loaded and on each canvas resize because ActualWidth and ActualHeight
            // are zero until layout has run.
            this.Loaded += (s, e) =>
            {
                RenderAllData();
            };
            _helperLineCanvas.SizeChanged += (s, e) =>
            {
                RenderAllData();
            };
            _validLineCanvas.SizeChanged += (s, e) =>
            {
                RenderAllData();
            };
        }

        /// <summary>
        /// Rebuilds both canvases on every render pass of the control itself, on top of the
        /// event-driven redraws.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            RenderAllData();
        }

        /// <summary>
        /// Curve first, then grid; the two methods write to separate canvases, so their order does
        /// not change the result.
        /// </summary>
        public void RenderAllData()
        {
            LoadGraph();
            LoadHelperLines();
        }

        /// <summary>
        /// Rebuilds the grid: dashed lines at whole-pixel positions plus one solid diagonal from
        /// the top-right corner to the bottom-left corner.
        /// </summary>
        private void LoadHelperLines()
        {
            // Before the template is applied there is nothing to draw into.
            if (_mainGrid == null)
            {
                return;
            }

            double height = _helperLineCanvas.ActualHeight;
            double width = _helperLineCanvas.ActualWidth;

            // Clearing first keeps repeated redraws from stacking duplicate lines.
            _helperLineCanvas.Children.Clear();

            int helperLineCount;
            // Full layouts cover twice the data span, so the division count doubles to keep the
            // same spacing per 100 units.
            if (ShowFullGraph)
            {
                helperLineCount = HelperLineCount * 2;
            }
            else
            {
                helperLineCount = HelperLineCount;
            }

            // The bound is inclusive. With HelperLineCount 10 and ShowFullGraph on,
            // helperLineCount is 20 and i runs from 0 to 20, giving 21 horizontal and 21 vertical
            // lines spaced height/20 and width/20 apart.
            for (int i = 0; i <= helperLineCount; i++)
            {
                double halfCanHeight = 0;
                double halfCanWidth = 0;
                double subtractOffsetHeight = 0;
                double subtractOffsetWidth = 0;
                // In the centred layout the grid covers only the two quadrants the curve uses. For
                // i below half, horizontal lines in the top half run from mid-width rightwards,
                // and vertical lines in the left half run from mid-height down. From half on,
                // horizontal lines in the bottom half stop at mid-width, and vertical lines in the
                // right half stop at mid-height.
                if (ShowFullGraph && !FullGraphIsUsable && i < helperLineCount / 2)
                {
                    halfCanHeight = height / 2;
                    halfCanWidth = width / 2;
                }
                else if (ShowFullGraph && !FullGraphIsUsable)
                {
                    subtractOffsetHeight = height / 2;
                    subtractOffsetWidth = width / 2;
                }

                LineGeometry horGeometry = new LineGeometry();

                // Math.Floor snaps each line to a whole pixel; for example, i = 3 with height 250
                // and 20 divisions gives 37.5, floored to 37.
                horGeometry.StartPoint = new Point(halfCanWidth, Math.Floor(i * (height / helperLineCount)));
                horGeometry.EndPoint = new Point(width - subtractOffsetWidth, Math.Floor(i * (height / helperLineCount)));

                // Dashes of {4,3} at the default thickness of 1 give 4-pixel dashes and 3-pixel
                // gaps.
                _helperLineCanvas.Children.Add(new Path
                {
                    Data = horGeometry
                    ,
                    Stroke = HelperLinesBrush
                    ,
                    Tag = "HelperLine"
                    ,
                    StrokeDashArray = new DoubleCollection(new List<double> { 4, 3 })
                });

                LineGeometry verGeometry = new LineGeometry();

                verGeometry.StartPoint = new Point(Math.Floor(i * (width / helperLineCount)), halfCanHeight);
                verGeometry.EndPoint = new Point(Math.Floor(i * (width / helperLineCount)), height - subtractOffsetHeight);

                _helperLineCanvas.Children.Add(new Path
                {
                    Data = verGeometry
                    ,
                    Stroke = HelperLinesBrush
                    ,
                    Tag = "HelperLine"
                    ,
                    StrokeDashArray = new DoubleCollection(new List<double> { 4, 3 })
                });
            }

            // The diagonal marks y = x in every layout: corner to corner in the plain and shifted
            // layouts, and through the centre origin in the centred one.
            LineGeometry mainGeometry = new LineGeometry();

            mainGeometry.StartPoint = new Point(width, 0);
            mainGeometry.EndPoint = new Point(0, height);

            _helperLineCanvas.Children.Add(new Path
            {
                Data = mainGeometry
                ,
                Stroke = HelperLinesBrush
                ,
                StrokeThickness = 1
                ,
                Tag = "HelperLine"
            });
        }

        /// <summary>
        /// Public entry point that redraws only the curve. It rewrites the layout properties,
        /// filters GraphPoints and passes the result to DrawGraph.
        /// </summary>
        public void LoadGraph()
        {
            if (_mainGrid == null)
            {
                return;
            }

            double height = _validLineCanvas.ActualHeight;
            double width = _validLineCanvas.ActualWidth;

            // Canvas pixel of the data origin: the bottom-left corner by default, the canvas
            // centre in the centred layout.
            Point sourcePoint = new Point(0, height);

            if (ShowFullGraph && !FullGraphIsUsable)
            {
                sourcePoint = new Point(width / 2, height / 2);
            }

            // None of these properties is among those OnPropertyChanged reacts to, so writing them
            // here does not re-enter LoadGraph.
            if (!ShowFullGraph)
            {
                YAxisMultiplicator = 0;
                XAxisMultiplicator = 1;
                WhiteBackgroundYOffsetMultiplicator = 0;
                WhiteBackgroundSizeMultiplicator = 1;
                WhiteBackgroundSizeOffset = -20;
                WhiteBackgroundXOffset = 0;
                MainAxesOffset = 10;
            }
            else
            {
                XAxisMultiplicator = 0.5;
                YAxisMultiplicator = 0.5;
                MainAxesOffset = 0;

                if (!FullGraphIsUsable)
                {
                    WhiteBackgroundYOffsetMultiplicator = 0.5;
                    WhiteBackgroundSizeMultiplicator = 0.5;
                    WhiteBackgroundSizeOffset = -10;
                    WhiteBackgroundXOffset = -10;
                }
                else
                {
                    WhiteBackgroundYOffsetMultiplicator = 0;
                    WhiteBackgroundSizeMultiplicator = 1;
                    WhiteBackgroundSizeOffset = -20;
                    WhiteBackgroundXOffset = 0;
                }
            }

            // fullRange is the data span that maps to the whole canvas. DrawGraph uses it both for
            // scaling and to choose how the ends are extended.
            int fullRange = 100;
            List<Point> valuePoints = new List<Point>();
            // Runs only if some point differs from (0,0); otherwise valuePoints stays empty and
            // DrawGraph only clears the curve.
            if (GraphPoints.FindIndex(x => x.X != 0 || x.Y != 0) > -1)
            {
                int firstValidIndex = GraphPoints.FindIndex(x => x.X != 0 || x.Y != 0);
                int lastValidIndex = GraphPoints.FindLastIndex(x => x.X != 0 || x.Y != 0);
                int xAndYOffset = 0;

                // In the shifted layout every point moves by +100 on both axes, so -100..100
                // becomes 0..200; for example, (-40,20) becomes (60,120).
                if (ShowFullGraph && FullGraphIsUsable)
                {
                    xAndYOffset = 100;
                    fullRange = 200;
                }

                // A run of leading (0,0) entries collapses to one origin point, so the curve still
                // starts at the origin; for example, [(0,0),(0,0),(30,40)] becomes
                // [(0,0),(30,40)].
                if (firstValidIndex > 0)
                {
                    valuePoints.Add(new Point(xAndYOffset, xAndYOffset));
                }

                if (firstValidIndex != -1)
                {
                    // With two or more non-origin points, trailing (0,0) entries are dropped.
                    if (firstValidIndex != lastValidIndex)
                    {
                        for (int i = firstValidIndex; i <= lastValidIndex; i++)
                        {
                            valuePoints.Add(new Point(GraphPoints[i].X + xAndYOffset, GraphPoints[i].Y + xAndYOffset));
                        }
                    }
                    else
                    {
                        // With exactly one non-origin point, everything after it is kept, trailing
                        // (0,0) entries included: [(0,0),(50,40),(0,0)] stays as it is. A list
                        // holding only (50,40) yields a single point and draws nothing.
                        for (int i = firstValidIndex; i < GraphPoints.Count; i++)
                        {
                            valuePoints.Add(new Point(GraphPoints[i].X + xAndYOffset, GraphPoints[i].Y + xAndYOffset));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < GraphPoints.Count; i++)
                    {
                        valuePoints.Add(new Point(GraphPoints[i].X + xAndYOffset, GraphPoints[i].Y + xAndYOffset));
                    }
                }
            }

            // addFlippedPoints is true only in the centred layout and fullRange is 200 only in the
            // shifted layout, so the two never occur together.
            DrawGraph(sourcePoint, valuePoints, height, width, fullRange, ShowFullGraph && !FullGraphIsUsable);
        }

        /// <summary>
        /// Clears the curve canvas and redraws it: dashed extensions beyond the first and last
        /// points, then one segment per consecutive pair, each judged valid or not.
        /// </summary>
        private void DrawGraph(Point sourcePoint, List<Point> valueList, double height, double width, int fullRange, bool addFlippedPoints)
        {
            _validLineCanvas.Children.Clear();

            // Clearing happens before this check, so an empty or single-point list leaves the
            // canvas blank instead of keeping the old curve.
            if (valueList == null || valueList.Count < 2)
            {
                return;
            }

            // In the plain and centred layouts the curve is extended along the diagonal to the
            // corners. For first point (20,30) and last point (80,70), the dashed path runs (0,0)
            // to (19,19) to (20,30), and (80,70) to (81,81) to (100,100).
            if (fullRange == 100)
            {
                Point point1 = valueList.First();
                Point pointLast = valueList.Last();
                // Both coordinates come from X, which puts these helper points on the diagonal one
                // unit outside the data. When the list starts with the restored origin,
                // point1Middle is (-1,-1), so the lead-in runs from (0,0) to (-1,-1) and back.
                Point point1Middle = new Point { X = point1.X - 1, Y = point1.X - 1 };
                Point pointLastMiddle = new Point { X = pointLast.X + 1, Y = pointLast.X + 1 };
                Point graphPointA = new Point { Y = 100, X = 100 };
                Point graphPointB = new Point { Y = 0, X = 0 };

                Point graphPointALineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, point1.X, point1.Y, width, height, fullRange, addFlippedPoints, false);
                Point graphPointALineTop = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, point1Middle.X, point1Middle.Y, width, height, fullRange, addFlippedPoints, false);
                Point graphPointBLineTop = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, graphPointB.X, graphPointB.Y, width, height, fullRange, addFlippedPoints, false);
                Point graphPointBLineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, pointLast.X, pointLast.Y, width, height, fullRange, addFlippedPoints, false);
                Point graphPointBLineBottom = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, pointLastMiddle.X, pointLastMiddle.Y, width, height, fullRange, addFlippedPoints, false);
                Point graphPointALineBottom = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, graphPointA.X, graphPointA.Y, width, height, fullRange, addFlippedPoints, false);

                // All four extension pieces use the dashed style.
                DrawGraphLine(graphPointBLineTop, graphPointALineTop, false);
                DrawGraphLine(graphPointALineTop, graphPointALineMiddle, false);
                DrawGraphLine(graphPointBLineMiddle, graphPointBLineBottom, false);
                DrawGraphLine(graphPointBLineBottom, graphPointALineBottom, false);
                // The centred layout repeats the same four pieces mirrored through the centre, so
                // the dashed lead lines also appear in the bottom-left quadrant.
                if (addFlippedPoints)
                {
                    Point graphFlippedPointALineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, point1.X, point1.Y, width, height, fullRange, addFlippedPoints, true);
                    Point graphFlippedPointALineTop = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, point1Middle.X, point1Middle.Y, width, height, fullRange, addFlippedPoints, true);
                    Point graphFlippedPointBLineTop = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, graphPointB.X, graphPointB.Y, width, height, fullRange, addFlippedPoints, true);
                    Point graphFlippedPointBLineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, pointLast.X, pointLast.Y, width, height, fullRange, addFlippedPoints, true);
                    Point graphFlippedPointBLineBottom = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, pointLastMiddle.X, pointLastMiddle.Y, width, height, fullRange, addFlippedPoints, true);
                    Point graphFlippedPointALineBottom = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, graphPointA.X, graphPointA.Y, width, height, fullRange, addFlippedPoints, true);

                    DrawGraphLine(graphFlippedPointBLineTop, graphFlippedPointALineTop, false);
                    DrawGraphLine(graphFlippedPointALineTop, graphFlippedPointALineMiddle, false);
                    DrawGraphLine(graphFlippedPointBLineMiddle, graphFlippedPointBLineBottom, false);
                    DrawGraphLine(graphFlippedPointBLineBottom, graphFlippedPointALineBottom, false);
                    
                }
            }
            else if(fullRange == 200)
            {
                // In the shifted layout each end is extended along the slope of its end segment to
                // the canvas edge: x = 0 before the start, x = 200 after the end. With at least
                // two points, firstPoints and lastPoints each hold exactly two, and they may share
                // points.
                List<Point> firstPoints = valueList.Take(2).ToList();
                List<Point> lastPoints = valueList.Skip(valueList.Count - 2).Take(2).ToList();

                // Each vector points backwards, from the second point of its pair to the first,
                // which decides the signs used in the vertical cases below.
                Vector firstVector = firstPoints[0] - firstPoints[1];
                Vector lastVector = lastPoints[0] - lastPoints[1];

                //Draw first part

                if (Double.IsInfinity(firstVector.X / firstVector.Y))
                {
                    // A zero Y difference with a non-zero X difference gives an infinite ratio.
                    // This is a horizontal end segment, extended at the same height to x = 0. Two
                    // identical points give 0/0, which is NaN rather than infinity, and fall to
                    // the next case.
                    Point firstPointALineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, 0, firstPoints[0].Y, width, height, fullRange, addFlippedPoints, false);
                    Point firstPointALineBottom = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, firstPoints[0].X, firstPoints[0].Y, width, height, fullRange, addFlippedPoints, false);

                    DrawGraphLine(firstPointALineMiddle, firstPointALineBottom, false);
                }
                else if (firstVector.X == 0)
                {
                    // This is a vertical end segment. firstVector.Y > 0 means the first point lies
                    // above the second, so the extension continues up to y = 200; otherwise,
                    // identical points included, it goes down to y = 0.
                    int xMoveValue = 0;
                    if (firstVector.Y > 0)
                    {
                        xMoveValue = 200;
                    }

                    Point firstPointALineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, firstPoints[0].X, xMoveValue, width, height, fullRange, addFlippedPoints, false);
                    Point firstPointALineBottom = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, firstPoints[0].X, firstPoints[0].Y, width, height, fullRange, addFlippedPoints, false);

                    DrawGraphLine(firstPointALineMiddle, firstPointALineBottom, false);
                }
                else
                {

                    // In the general case, y at x = 0 is p0.Y - p0.X * slope. For p0 (50,60) and
                    // p1 (150,110) the vector is (-100,-50) and the slope is 0.5, so the line runs
                    // from (0,35) to (50,60).
                    double multiplicatorFirst = firstPoints[0].X * (firstVector.Y / firstVector.X);
                    Point firstPointALineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, 0, firstPoints[0].Y - multiplicatorFirst, width, height, fullRange, addFlippedPoints, false);
                    Point firstPointALineBottom = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, firstPoints[0].X, firstPoints[0].Y, width, height, fullRange, addFlippedPoints, false);

                    DrawGraphLine(firstPointALineMiddle, firstPointALineBottom, false);
                }

                //Draw last part

                if (Double.IsInfinity(lastVector.X / lastVector.Y))
                {
                    // A horizontal last segment is extended at the same height to x = 200.
                    Point lastPointALineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, 200, lastPoints[1].Y, width, height, fullRange, addFlippedPoints, false);
                    Point lastPointALineBottom = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, lastPoints[1].X, lastPoints[1].Y, width, height, fullRange, addFlippedPoints, false);

                    DrawGraphLine(lastPointALineMiddle, lastPointALineBottom, false);
                }
                else if (lastVector.X == 0)
                {
                    // lastVector.Y < 0 means the last point lies above the one before it, so the
                    // extension goes up to y = 200; otherwise it goes down to 0.
                    int xMoveValue = 0;
                    if (lastVector.Y < 0)
                    {
                        xMoveValue = 200;
                    }

                    Point lastPointALineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, lastPoints[1].X, xMoveValue, width, height, fullRange, addFlippedPoints, false);
                    Point lastPointALineBottom = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, lastPoints[1].X, lastPoints[1].Y, width, height, fullRange, addFlippedPoints, false);

                    DrawGraphLine(lastPointALineMiddle, lastPointALineBottom, false);
                }
                else
                {
                    // In the general case, y at x = 200 is last.Y + (200 - last.X) * slope. For
                    // (150,110) followed by (180,125) the slope is 0.5, so the line runs from
                    // (200,135) back to (180,125).
                    double multiplicatorlast = (200 - lastPoints[1].X) * (lastVector.Y / lastVector.X);
                    Point lastPointALineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, 200, lastPoints[1].Y + multiplicatorlast, width, height, fullRange, addFlippedPoints, false);
                    Point lastPointALineBottom = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, lastPoints[1].X, lastPoints[1].Y, width, height, fullRange, addFlippedPoints, false);

                    DrawGraphLine(lastPointALineMiddle, lastPointALineBottom, false);
                }
            }

            // Each consecutive pair becomes one segment, so n points give n - 1 segments.
            for (int i = 0; i < valueList.Count - 1; i++)
            {
                Point graphPointALineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, valueList[i].X, valueList[i].Y, width, height, fullRange, addFlippedPoints, false);
                Point graphPointBLineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, valueList[i + 1].X, valueList[i + 1].Y, width, height, fullRange, addFlippedPoints, false);
                bool addLineToPoints = true;
                // A segment is valid only if Y does not drop and X grows by at least 1. From
                // (10,20) to (30,15) Y drops by 5, and from (10,10) to (10.5,20) X grows by only
                // 0.5, so both segments are dashed.
                if (valueList[i+1].Y - valueList[i].Y < 0 || valueList[i + 1].X - valueList[i].X < 1)
                {
                    addLineToPoints = false;
                }

                DrawGraphLine(graphPointALineMiddle, graphPointBLineMiddle, addLineToPoints);

                // The mirrored copy reuses the validity of the original segment.
                if (addFlippedPoints)
                {
                    Point graphFlippedPointALineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, valueList[i].X, valueList[i].Y, width, height, fullRange, addFlippedPoints, true);
                    Point graphFlippedPointBLineMiddle = ConvertPointsToCoordinates(sourcePoint.X, sourcePoint.Y, valueList[i + 1].X, valueList[i + 1].Y, width, height, fullRange, addFlippedPoints, true);

                    DrawGraphLine(graphFlippedPointALineMiddle, graphFlippedPointBLineMiddle, addLineToPoints);
                }
            }
        }

        /// <summary>
        /// Maps a data point to canvas pixels relative to the origin pixel (sourceX, sourceY).
        /// Canvas Y grows downward, so data Y is subtracted. A flipped point reverses both signs,
        /// which mirrors it through the origin.
        /// </summary>
        private Point ConvertPointsToCoordinates(double sourceX, double sourceY, double x, double y, double width, double height, int fullRange, bool addFlippedPoints, bool isFlippedPoint)
        {
            // The centred layout fits the data range into half the canvas, hence the division by
            // 2. With width 400, height 300, fullRange 100 and origin (0,300), the point (50,40)
            // maps to (200,180). In the centred layout with origin (200,150) it maps to (300,90),
            // and its flipped twin maps to (100,210).
            double returnX = (x * width / fullRange / (addFlippedPoints ? 2 : 1));
            double returnY = (y * height / fullRange / (addFlippedPoints ? 2 : 1));

            if (isFlippedPoint)
            {
                returnX = sourceX - returnX;
                returnY = sourceY + returnY;
            }
            else
            {
                returnX = sourceX + returnX;
                returnY = sourceY - returnY;
            }

            return new Point(returnX, returnY);
        }

        /// <summary>
        /// Adds one segment to the curve canvas at thickness 4, solid when valid and dashed
        /// otherwise.
        /// </summary>
        private void DrawGraphLine(Point pointA, Point pointB, bool isValid)
        {
            LineGeometry lineGeo = new LineGeometry();
            lineGeo.StartPoint = pointA;
            lineGeo.EndPoint = pointB;

            if (isValid)
            {
                _validLineCanvas.Children.Add(new Path
                {
                    Data = lineGeo
                    ,
                    Stroke = CurrentGraphBrush
                    ,
                    StrokeThickness = 4
                });
            }
            else
            {
                // Dash values scale with stroke thickness, so {3,1} at thickness 4 gives a
                // 12-pixel dash and a 4-pixel gap.
                _validLineCanvas.Children.Add(new Path
                {
                    Data = lineGeo
                    ,
                    Stroke = CurrentInvalidGraphBrush
                    ,
                    StrokeThickness = 4
                    ,
                    StrokeDashArray = new DoubleCollection(new List<double> { 3, 1 })
                });
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // Data, brush and enabled changes redraw only the curve. The helper line count redraws
            // only the grid, and the layout flags redraw both.
            if(e.Property == GraphPointsProperty || e.Property == GraphBrushProperty || e.Property == IsEnabledProperty || e.Property == InvalidGraphBrushProperty)
            {
                // LoadGraph returns early until the template is applied, so changes made before
                // then draw nothing here.
                LoadGraph();
            }
            else if (e.Property == HelperLineCountProperty || e.Property == FullGraphIsUsableProperty || e.Property == ShowFullGraphProperty)
            {
                // LoadHelperLines checks only _mainGrid, so the canvas itself is tested here
                // before the call.
                if (_helperLineCanvas != null)
                {
                    LoadHelperLines();
                }
                if (e.Property != HelperLineCountProperty)
                {
                    LoadGraph();
                }
            }
        }
    }
}
