using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Xaml;
using LanriRen.QUALARO.Components.Models;

namespace LanriRen.QUALARO.Components
{
    /// <summary>
    /// Layouts elements in a diagram-like fashion where some elements are connected.
    /// </summary>
    public class LinkLayout : Canvas
    {
        private double _minX;
        private double _minY;
        private double _maxX;
        private double _maxY;

        /// <summary>
        /// The padding applied to the edges of the control.
        /// </summary>
        public Thickness Padding
        {
            get { return (Thickness) GetValue(PaddingProperty); }
            set { SetValue(PaddingProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="Padding"/> dependancy property.
        /// </summary>
        public static readonly DependencyProperty PaddingProperty
            = DependencyProperty.Register("Padding", typeof(Thickness), typeof(LinkLayout),
                                          new PropertyMetadata(new Thickness(205, 0, 205, 0)));

        /// <summary>
        /// The default length of lines between connections.
        /// </summary>
        public Length? DefaultLength
        {
            get { return (Length?) GetValue(DefaultLengthProperty); }
            set { SetValue(DefaultLengthProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="DefaultLength"/> dependancy property.
        /// </summary>
        public static readonly DependencyProperty DefaultLengthProperty
            = DependencyProperty.Register("DefaultLength", typeof(Length?), typeof(LinkLayout), 
                                          new PropertyMetadata(null, null, (d, value) =>
            {
                // XAML may supply the value as text, so anything that is not already a Length is
                // parsed from its string form.
                Length? length = value as Length?;
                if (!length.HasValue && value != null)
                {
                    length = Length.Parse(value.ToString());
                }

                // A multiplier would refer back to DefaultLength itself, so it is rejected.
                if (length?.Type == LengthType.Multiplier)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Cannot set type of DefaultLength to a multiplier of DefaultLength (circular reference).");
                }

                return length;
            }));

        /// <summary>
        /// The brush used to paint the control. Can be overriden per-line via <see cref="LayoutLink.Brush"/>.
        /// </summary>
        public Brush LinesBrush
        {
            get { return (Brush) GetValue(LinesBrushProperty); }
            set { SetValue(LinesBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="LinesBrush"/> dependancy property.
        /// </summary>
        public static readonly DependencyProperty LinesBrushProperty
            = DependencyProperty.Register("LinesBrush", typeof(Brush), typeof(LinkLayout), 
                                          new PropertyMetadata(Brushes.Transparent));

        /// <summary>
        /// The thickness of the lines. Can be overriden per-line via <see cref="LayoutLink.Thickness"/>.
        /// </summary>
        public double LineThickness
        {
            get { return (double) GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="LineThickness"/> dependancy property.
        /// </summary>
        public static readonly DependencyProperty LineThicknessProperty
            = DependencyProperty.Register("LineThickness", typeof(double), typeof(LinkLayout),
                                          new PropertyMetadata(3d));

        /// <summary>
        /// Identifies the <see cref="ConnectedToTopProperty"/> attached property.
        /// </summary>
        public static readonly DependencyProperty ConnectedToTopProperty
            = DependencyProperty.RegisterAttached("ConnectedToTop", typeof(LayoutLink), typeof(LinkLayout),
            new PropertyMetadata(null, null, (d, src) => 
            {
                return CoerceLayoutLink(d, src);
            }));

        public static readonly DependencyProperty ConnectedToLeftProperty
            = DependencyProperty.RegisterAttached("ConnectedToLeft", typeof(LayoutLink), typeof(LinkLayout),
            new PropertyMetadata(null, null, (d, src) =>
            {
                return CoerceLayoutLink(d, src);
            }));

        public static readonly DependencyProperty ConnectedToBottomProperty
            = DependencyProperty.RegisterAttached("ConnectedToBottom", typeof(LayoutLink), typeof(LinkLayout),
            new PropertyMetadata(null, null, (d, src) =>
            {
                return CoerceLayoutLink(d, src);
            }));

        public static readonly DependencyProperty ConnectedToRightProperty
            = DependencyProperty.RegisterAttached("ConnectedToRight", typeof(LayoutLink), typeof(LinkLayout),
            new PropertyMetadata(null, null, (d, src) =>
            {
                return CoerceLayoutLink(d, src);
            }));

        public static readonly DependencyProperty ConnectedDirectlyProperty
            = DependencyProperty.RegisterAttached("ConnectedDirectly", typeof(LayoutLink), typeof(LinkLayout),
            new PropertyMetadata(null, null, (d, src) =>
            {
                return CoerceLayoutLink(d, src);
            }));

        public static readonly DependencyProperty XMarginProperty
            = DependencyProperty.RegisterAttached("XMargin", typeof(int), typeof(LinkLayout),
            new PropertyMetadata(0));

        public static readonly DependencyProperty YMarginProperty
            = DependencyProperty.RegisterAttached("YMargin", typeof(int), typeof(LinkLayout),
            new PropertyMetadata(0));

        private static readonly DependencyPropertyKey CentralAnchorAnchorPropertyKey
            = DependencyProperty.RegisterAttachedReadOnly("CentralAnchor", typeof(Point?), typeof(LinkLayout),
                                                          new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="CentralAnchorAnchorProperty"/> attached read-only property.
        /// </summary>
        public static readonly DependencyProperty CentralAnchorAnchorProperty = CentralAnchorAnchorPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey TopAnchorPropertyKey
            = DependencyProperty.RegisterAttachedReadOnly("TopAnchor", typeof(Point?), typeof(LinkLayout),
                                                          new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="TopAnchorProperty"/> attached read-only property.
        /// </summary>
        public static readonly DependencyProperty TopAnchorProperty = TopAnchorPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey BottomAnchorPropertyKey
            = DependencyProperty.RegisterAttachedReadOnly("BottomAnchor", typeof(Point?), typeof(LinkLayout),
                                                          new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="BottomAnchorProperty"/> attached read-only property.
        /// </summary>
        public static readonly DependencyProperty BottomAnchorProperty = BottomAnchorPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey LeftAnchorPropertyKey
            = DependencyProperty.RegisterAttachedReadOnly("LeftAnchor", typeof(Point?), typeof(LinkLayout),
                                                          new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="LeftAnchorProperty"/> attached read-only property.
        /// </summary>
        public static readonly DependencyProperty LeftAnchorProperty = LeftAnchorPropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey RightAnchorPropertyKey
            = DependencyProperty.RegisterAttachedReadOnly("RightAnchor", typeof(Point?), typeof(LinkLayout),
                                                          new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="RightAnchorProperty"/> attached read-only property.
        /// </summary>
        public static readonly DependencyProperty RightAnchorProperty = RightAnchorPropertyKey.DependencyProperty;

        // Static constructor to override the DefaultStyleKeyProperty.
        static LinkLayout()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LinkLayout),
                                                     new FrameworkPropertyMetadata(typeof(LinkLayout)));
        }

        /// <summary>
        /// Called when the size of the element changes.
        /// </summary>
        /// <param name="sizeInfo">Information about the size change.</param>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
        }

        /// <summary>
        /// When overridden in a derived class, positions child elements and determines a size for a <see cref="T:System.Windows.FrameworkElement" /> derived class.
        /// </summary>
        /// <param name="arrangeSize">The final area within the parent that this object should use to arrange itself and its children.</param>
        /// <returns>The actual size that is used after the element is arranged in layout.</returns>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // The set records which children were placed during this pass. ValidateArrangement
            // uses it to decide whether a linked element still needs placing before something can
            // be positioned against it.
            _arrangedChildren.Clear();
            _minX = 0;
            _minY = 0;
            _maxX = 0;
            _maxY = 0;

            foreach (UIElement element in Children)
            {
                if (element.Visibility == Visibility.Visible)
                {
                    ArrangeElement(element);
                }
            }

            // Runs when the laid-out content is at least as tall as the panel's Height, which
            // includes content pushed above zero. Every visible child is then moved down by
            // -_minY, so the topmost child sits at y = 0. For example, _minY = -40 moves each
            // child down 40.
            if (Height <= _maxY - _minY)
            {
                foreach (UIElement element in Children)
                {
                    if (element.Visibility == Visibility.Visible)
                    {
                        // TransformToAncestor gives the child's current position in panel space,
                        // which includes its Margin, so the point is taken at (-Margin.Left,
                        // -Margin.Top - _minY) to get the pre-margin position shifted down. The
                        // anchors are then recomputed from that shifted point so the lines follow
                        // the moved children.
                        Thickness margin = (Thickness) element.GetValue(MarginProperty);
                        Point translated = element.TransformToAncestor(this).Transform(new Point(-margin.Left, -margin.Top - _minY));
                        SetAnchors(element, translated);
                        element.Arrange(new Rect(translated, element.DesiredSize));
                    }
                }

                Width = _maxX;
                // The height is the full vertical extent, so with _maxY = 300 and _minY = -40 it
                // becomes 340.
                Height = _maxY - _minY;
            }
            else
            {
                Width = _maxX;
                Height = _maxY;
            }
            
            // Reopening the DrawingGroup replaces its previous content, so each arrange pass
            // redraws all lines from scratch. OnRender only replays this drawing.
            using (DrawingContext context = _backingStore.Open())
            {
                foreach (UIElement element in Children)
                {
                    if (element.Visibility == Visibility.Visible)
                    {
                        // This runs after every visible child has been arranged and anchored,
                        // because DrawAnchorLines reads the central anchors of both ends of each
                        // link.
                        DrawAnchorLines(element, context);
                    }
                }

                context.Close();
            }

            return(arrangeSize);
        }

        /// <summary>
        /// Draws the <see cref="_backingStore"/> drawing group onto the DrawingContext.
        /// </summary>
        /// <param name="dc"></param>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            dc.DrawDrawing(_backingStore);
        }

        /// <summary>
        /// Gets the connection to the top of this element.
        /// </summary>
        public static LayoutLink GetConnectedToTop(UIElement obj)
        {
            return (LayoutLink)obj.GetValue(ConnectedToTopProperty);
        }

        /// <summary>
        /// Gets the connection to the left of this element.
        /// </summary>
        public static LayoutLink GetConnectedToLeft(UIElement obj)
        {
            return (LayoutLink)obj.GetValue(ConnectedToLeftProperty);
        }

        /// <summary>
        /// Gets the connection to the bottom of this element.
        /// </summary>
        public static LayoutLink GetConnectedToBottom(UIElement obj)
        {
            return (LayoutLink)obj.GetValue(ConnectedToBottomProperty);
        }

        /// <summary>
        /// Gets the connection to the right of this element.
        /// </summary>
        public static LayoutLink GetConnectedToRight(UIElement obj)
        {
            return (LayoutLink)obj.GetValue(ConnectedToRightProperty);
        }

        public static LayoutLink GetConnectedWithDirectLine(UIElement obj)
        {
            return (LayoutLink)obj.GetValue(ConnectedDirectlyProperty);
        }

        public static int GetXMargin(UIElement obj)
        {
            return (int)obj.GetValue(XMarginProperty);
        }

        public static int GetYMargin(UIElement obj)
        {
            return (int)obj.GetValue(YMarginProperty);
        }

        public static void SetXMargin(UIElement obj, int value)
        {
            obj.SetValue(XMarginProperty, value);
        }

        public static void SetYMargin(UIElement obj, int value)
        {
            obj.SetValue(YMarginProperty, value);
        }

        /// <summary>
        /// Sets the connection to the top of this element.
        /// </summary>
        public static void SetConnectedToTop(UIElement obj, LayoutLink value)
        {
            SetConnection(obj, ConnectedToTopProperty, value);
        }

        /// <summary>
        /// Sets the connection to the left of this element.
        /// </summary>
        public static void SetConnectedToLeft(UIElement obj, LayoutLink value)
        {
            SetConnection(obj, ConnectedToLeftProperty, value);
        }

        /// <summary>
        /// Sets the connection to the bottom of this element.
        /// </summary>
        public static void SetConnectedToBottom(UIElement obj, LayoutLink value)
        {
            SetConnection(obj, ConnectedToBottomProperty, value);
        }

        /// <summary>
        /// Sets the connection to the right of this element.
        /// </summary>
        public static void SetConnectedToRight(UIElement obj, LayoutLink value)
        {
            SetConnection(obj, ConnectedToRightProperty, value);
        }

        public static void SetConnectedDirectly(UIElement obj, LayoutLink value)
        {
            SetConnection(obj, ConnectedDirectlyProperty, value);
        }

        /// <summary>
        /// Called when elements that require parse time attributes are loaded from XAML.
        /// </summary>
        /// <param name="src">The <see cref="LayoutLink"/> that should be coerced.</param>
        /// <returns>The new value for the dependancy property.</returns>
        private static LayoutLink CoerceLayoutLink(DependencyObject d, object src)
        {
            // A null link passes through unchanged, which clears the connection.
            LayoutLink work = src as LayoutLink;
            if (work == null)
                return work;

            LinkLayout parent = FindLinkLayoutParent(d);
            // During XAML parsing the parent is not initialized yet, so the named element cannot
            // be found. The lookup is queued, and the link is returned unresolved until
            // OnInitialized runs the queue.
            if (!parent.IsInitialized)
            {
                // The parent is not built yet, so resolve the linked element once it is initialized.
                parent._parserQueue.Enqueue(() => CoerceLayoutLink(d, src));
            }
            else
            {
                work.SetElementFromLinkLayout(parent);
                if (work.Element == null)
                {
                    // A named element that cannot be found is reported as a parse error instead of
                    // leaving a link with no element, which layout would later dereference.
                    throw new XamlParseException("Could not find element " + work.ElementName + " in object tree.");
                }
            }
            
            return work;
        }

        /// <summary>
        /// Gets the central anchor point of the UIElement.
        /// </summary>
        /// <param name="obj">The UIElement to retrieve the central anchor from.</param>
        /// <returns>A <see cref="Point"/> representing the central anchor point of the element.</returns>
        public static Point? GetCentralAnchor(DependencyObject obj)
        {
            return (Point?) obj.GetValue(CentralAnchorAnchorProperty);
        }

        /// <summary>
        /// Sets the central anchor Point for the UIElement. Can only be called internally.
        /// </summary>
        /// <param name="obj">The UIElement to set the central anchor on.</param>
        /// <param name="value">The point that should be used.</param>
        private static void SetCentralAnchor(DependencyObject obj, Point? value)
        {
            obj.SetValue(CentralAnchorAnchorPropertyKey, value);
        }

        /// <summary>
        /// Gets the top anchor point of the UIElement.
        /// </summary>
        /// <param name="obj">The UIElement to retrieve the top anchor from.</param>
        /// <returns>A <see cref="Point"/> representing the top anchor point of the element.</returns>
        public static Point? GetTopAnchor(DependencyObject obj)
        {
            return (Point?)obj.GetValue(TopAnchorProperty);
        }

        /// <summary>
        /// Sets the top anchor point for the UIElement. Can only be called internally.
        /// </summary>
        /// <param name="obj">The UIElement to set the top anchor on.</param>
        /// <param name="value">The point that should be used.</param>
        private static void SetTopAnchor(DependencyObject obj, Point? value)
        {
            obj.SetValue(TopAnchorPropertyKey, value);
        }

        /// <summary>
        /// Gets the bottom anchor point of the UIElement.
        /// </summary>
        /// <param name="obj">The UIElement to retrieve the bottom anchor from.</param>
        /// <returns>A <see cref="Point"/> representing the bottom anchor point of the element.</returns>
        public static Point? GetBottomAnchor(DependencyObject obj)
        {
            return (Point?)obj.GetValue(BottomAnchorProperty);
        }

        /// <summary>
        /// Sets the bottom anchor point for the UIElement. Can only be called internally.
        /// </summary>
        /// <param name="obj">The UIElement to set the bottom anchor on.</param>
        /// <param name="value">The point that should be used.</param>
        private static void SetBottomAnchor(DependencyObject obj, Point? value)
        {
            obj.SetValue(BottomAnchorPropertyKey, value);
        }

        /// <summary>
        /// Gets the left anchor point of the UIElement.
        /// </summary>
        /// <param name="obj">The UIElement to retrieve the left anchor from.</param>
        /// <returns>A <see cref="Point"/> representing the left anchor point of the element.</returns>
        public static Point? GetLeftAnchor(DependencyObject obj)
        {
            return (Point?)obj.GetValue(LeftAnchorProperty);
        }

        /// <summary>
        /// Sets the left anchor point for the UIElement. Can only be called internally.
        /// </summary>
        /// <param name="obj">The UIElement to set the left anchor on.</param>
        /// <param name="value">The point that should be used.</param>
        private static void SetLeftAnchor(DependencyObject obj, Point? value)
        {
            obj.SetValue(LeftAnchorPropertyKey, value);
        }

        /// <summary>
        /// Gets the right anchor point of the UIElement.
        /// </summary>
        /// <param name="obj">The UIElement to retrieve the right anchor from.</param>
        /// <returns>A <see cref="Point"/> representing the right anchor point of the element.</returns>
        public static Point? GetRightAnchor(DependencyObject obj)
        {
            return (Point?)obj.GetValue(RightAnchorProperty);
        }

        /// <summary>
        /// Sets the right anchor point for the UIElement. Can only be called internally.
        /// </summary>
        /// <param name="obj">The UIElement to set the right anchor on.</param>
        /// <param name="value">The point that should be used.</param>
        private static void SetRightAnchor(DependencyObject obj, Point? value)
        {
            obj.SetValue(RightAnchorPropertyKey, value);
        }

        /// <summary>
        /// Manually arranges a UIElement as the element might not have been arranged correctly by WPF.
        /// </summary>
        /// <param name="element">The element that needs to be manually arranged.</param>
        private void ArrangeElement(UIElement element)
        {
            ArrangeElement(element, new List<UIElement>());
        }

        /// <summary>
        /// Places one element from its top, bottom, left and right links, then applies any Canvas
        /// offsets. Each linked element is placed first, recursively. The sources list holds the
        /// chain of elements currently being placed, so a loop back to one of them can be detected.
        /// </summary>
        private void ArrangeElement(UIElement element, IList<UIElement> sources)
        {
            LayoutLink topConnected = GetConnectedToTop(element);
            LayoutLink bottomConnected = GetConnectedToBottom(element);
            LayoutLink leftConnected = GetConnectedToLeft(element);
            LayoutLink rightConnected = GetConnectedToRight(element);

            double x = 0;
            double y = 0;
            sources.Add(element);

            if (topConnected != null)
            {
                ValidateArrangement(topConnected.Element, sources);
                Point topElementTranslated = topConnected.Element.TranslatePoint(new Point(0, 0), this);
                Size topElementSize = topConnected.Element.RenderSize;

                // An inferred vertical length leaves y alone here. It is resolved later, either by
                // centring between two inferred links or by a horizontal link.
                if (topConnected.Length.Type != LengthType.Inferred)
                {
                    y = topElementTranslated.Y + topElementSize.Height + CalculateActualLength(topConnected, Orientation.Vertical, element);
                }

                // The element is centred horizontally under the element above it. For example, a
                // 200-wide top element at x = 50 and a 100-wide child give x = 100.
                x = topElementTranslated.X + ((topElementSize.Width - element.DesiredSize.Width) / 2);    
            }

            if (bottomConnected != null)
            {
                ValidateArrangement(bottomConnected.Element, sources);
                Point bottomElementTranslated = bottomConnected.Element.TranslatePoint(new Point(0, 0), this);
                Size bottomElementSize = bottomConnected.Element.RenderSize;
                
                if (bottomConnected.Length.Type != LengthType.Inferred)
                {
                    double bottomY = bottomElementTranslated.Y
                                        - CalculateActualLength(bottomConnected, Orientation.Vertical, element)
                                        - element.DesiredSize.Height;
                    if (topConnected != null)
                    {
                        // When both top and bottom links have lengths, y is the midpoint of the
                        // two candidate positions. For example, y = 100 from the top and 60 from
                        // the bottom give 80.
                        y = (Math.Max(y, bottomY) - Math.Min(y, bottomY)) / 2 + Math.Min(y, bottomY);
                    }
                    else
                    {
                        y = bottomY;
                    }
                }

                // A top link takes priority for the horizontal centring, and the bottom element is
                // used only when there is no top link.
                if (topConnected == null)
                {
                    x = bottomElementTranslated.X + ((bottomElementSize.Width - element.DesiredSize.Width) / 2);
                }
            }
            
            if (leftConnected != null)
            {
                ValidateArrangement(leftConnected.Element, sources);
                Point leftElementTranslated = leftConnected.Element.TranslatePoint(new Point(0, 0), this);
                Size leftElementSize = leftConnected.Element.RenderSize;

                // Unless both vertical connections are fixed, the height is solved from this connection.
                bool solveY = topConnected == null || topConnected.Length.Type == LengthType.Inferred
                                || bottomConnected == null || bottomConnected.Length.Type == LengthType.Inferred;

                // The left link sets x only when there is no vertical link, because a vertical
                // link has already centred x on its element.
                if (leftConnected.Length.Type != LengthType.Inferred && topConnected == null && bottomConnected == null)
                {
                    x = leftElementTranslated.X + leftElementSize.Width + CalculateActualLength(leftConnected, Orientation.Horizontal, element);
                }

                // When both vertical links have non-inferred lengths, y comes from them, and the
                // left element only centres y otherwise.
                if (solveY)
                {
                    y = leftElementTranslated.Y + ((leftElementSize.Height - element.DesiredSize.Height) / 2);
                }           
            }

            if (rightConnected != null)
            {
                ValidateArrangement(rightConnected.Element, sources);

                Point rightElementTranslated = rightConnected.Element.TranslatePoint(new Point(0, 0), this);
                Size rightElementSize = rightConnected.Element.RenderSize;

                if (rightConnected.Length.Type != LengthType.Inferred)
                {
                    double rightX = rightElementTranslated.X
                                        - CalculateActualLength(rightConnected, Orientation.Horizontal, element)
                                        - element.DesiredSize.Width;
                    if (leftConnected != null)
                    {
                        // Same midpoint rule as the vertical case, applied to the x values from
                        // the left and right links.
                        x = (Math.Max(x, rightX) - Math.Min(x, rightX)) / 2 + Math.Min(x, rightX);
                    }
                    else
                    {
                        x = rightX;
                    }
                }

                // The vertical centring on the right element is used only when there is no left
                // link.
                if (leftConnected == null)
                {
                    y = rightElementTranslated.Y + ((rightElementSize.Height - element.DesiredSize.Height) / 2);
                }    
            }

            // Both horizontal connections inferred, center between them
            if (leftConnected != null && leftConnected.Length.Type == LengthType.Inferred)
            {
                if (rightConnected != null && rightConnected.Length.Type == LengthType.Inferred)
                {
                    Point leftTranslated = leftConnected.Element.TranslatePoint(new Point(0, 0), this);
                    Point rightTranslated = rightConnected.Element.TranslatePoint(new Point(0, 0), this);

                    // The gap is measured from the right edge of the left element to the left edge
                    // of the right element, and the child is centred in it. For example, a left
                    // edge of 0 with width 100 and a right element at 300 give a gap midpoint of
                    // 200, so a 50-wide child lands at x = 175.
                    double right = leftTranslated.X + leftConnected.Element.DesiredSize.Width;
                    x = right + (rightTranslated.X - right) / 2 - element.DesiredSize.Width / 2;
                }
            }

            // Both vertical connections inferred, center between them
            if (topConnected != null && topConnected.Length.Type == LengthType.Inferred)
            {
                if (bottomConnected != null && bottomConnected.Length.Type == LengthType.Inferred)
                {
                    Point topTranslated = topConnected.Element.TranslatePoint(new Point(0, 0), this);
                    Point bottomTranslated = bottomConnected.Element.TranslatePoint(new Point(0, 0), this);

                    double bottom = topTranslated.Y + topConnected.Element.DesiredSize.Height;
                    y = bottom + (bottomTranslated.Y - bottom) / 2 - element.DesiredSize.Height / 2;
                }
            }

            // Canvas.Top or Canvas.Bottom overrides every link-derived y, but only when the result
            // is positive. A result of 0 or below cannot be told apart from "no canvas offset", so
            // the link position is kept.
            double tempYChoice = CalculateCanvasY(element);
            if (tempYChoice > 0)
            {
                y = tempYChoice;
            }

            double tempXChoice = CalculateCanvasX(element);
            if (tempXChoice > 0)
            {
                x = tempXChoice;
            }

            // The bounds grow from every placed element and are later used as Width and Height.
            // They are taken before XMargin and YMargin are added, so those margins do not enlarge
            // the bounds.
            if (y < _minY)
            {
                _minY = y;
            }

            if (x < _minX)
            {
                _minX = x;
            }

            double addedY = y + element.DesiredSize.Height;
            if (addedY > _maxY)
            {
                _maxY = addedY;
            }

            double addedX = x + element.DesiredSize.Width;
            if (addedX > _maxX)
            {
                _maxX = addedX;
            }

            // XMargin and YMargin shift only the final arranged position, not the position other
            // elements are linked against in this call.
            Point startPoint = new Point(x + GetXMargin(element), y + GetYMargin(element));
            SetAnchors(element, startPoint);
            element.Arrange(new Rect(startPoint, element.DesiredSize));
            _arrangedChildren.Add(element);
        }
               
        private void DrawAnchorLines(UIElement element, DrawingContext drawingContext)
        {
            LayoutLink topConnected = GetConnectedToTop(element);
            LayoutLink bottomConnected = GetConnectedToBottom(element);
            LayoutLink leftConnected = GetConnectedToLeft(element);
            LayoutLink rightConnected = GetConnectedToRight(element);
            LayoutLink directConnected = GetConnectedWithDirectLine(element);

            Thickness margin = (Thickness) element.GetValue(MarginProperty);

            // This needs the anchors that SetAnchors set during this arrange pass. A null anchor
            // makes .Value throw InvalidOperationException.
            Point startPoint = GetCentralAnchor(element).Value;
            
            if (topConnected != null)
            {
                DrawLine(startPoint, topConnected, margin, drawingContext);
            }

            if (bottomConnected != null)
            {
                DrawLine(startPoint, bottomConnected, margin, drawingContext);
            }

            if (leftConnected != null)
            {
                DrawLine(startPoint, leftConnected, margin, drawingContext);
            }

            if (rightConnected != null)
            {
                DrawLine(startPoint, rightConnected, margin, drawingContext);
            }

            if (directConnected != null)
            {
                DrawLine(startPoint, directConnected, margin, drawingContext);
            }
        }
        
        private void DrawLine(Point from, LayoutLink to, DrawingContext drawingContext)
        {
            DrawLine(from, to, new Thickness(), drawingContext);
        }

        private void DrawLine(Point from, LayoutLink to, Thickness margin, DrawingContext drawingContext)
        {
            // The target point is shifted by half the horizontal and vertical margin differences
            // of the source element. For example, a margin of Left 10 and Right 0 moves it 5 to
            // the right.
            Point toPoint = GetCentralAnchor(to.Element).Value;
            toPoint.X += (margin.Left - margin.Right) / 2;
            toPoint.Y += (margin.Top - margin.Bottom) / 2;
            
            // A per-link brush or thickness wins over the panel-wide LinesBrush and LineThickness.
            Brush brush = to.Brush ?? LinesBrush;
            double thickness = to.Thickness ?? LineThickness;

            StreamGeometry geometry = new StreamGeometry();

            using (StreamGeometryContext geometryContext = geometry.Open())
            {
                // The figure is open and unfilled, so it draws a single stroke segment.
                geometryContext.BeginFigure(from, false, false);
                geometryContext.LineTo(toPoint, true, false);
                geometryContext.Close();
            }

            Pen drawingPen = new Pen(brush, thickness);
            if (to.IsDashed)
            {
                // The dash array is measured in multiples of the pen thickness: 4 on, 4 off,
                // starting 5 units into the pattern.
                drawingPen.DashStyle = new DashStyle(new List<double> {4, 4}, 5);
            }

            // A null brush means the geometry is only stroked, not filled.
            drawingContext.DrawGeometry(null, drawingPen, geometry);
        }

        /// <summary>
        /// Sets all the anchor points on the element.
        /// </summary>
        /// <param name="element">The element to set the anchors on.</param>
        /// <param name="startPoint">The point to start calculations from.</param>
        private void SetAnchors(UIElement element, Point startPoint)
        {
            Thickness margin = (Thickness) element.GetValue(FrameworkElement.MarginProperty);

            // The centre is offset by half the margin difference, the same shift DrawLine applies,
            // so lines meet at the visual centre. The top and bottom anchors share this x, and the
            // left and right anchors share this y.
            double startX = startPoint.X + (element.DesiredSize.Width / 2) + (margin.Left - margin.Right) / 2;
            double startY = startPoint.Y + (element.DesiredSize.Height / 2) + (margin.Top - margin.Bottom) / 2;
            
            SetTopAnchor(element, new Point(startX, startPoint.Y));
            SetBottomAnchor(element, new Point(startX, startPoint.Y + element.DesiredSize.Height));
            SetLeftAnchor(element, new Point(startPoint.X, startY));
            SetRightAnchor(element, new Point(startPoint.X + element.DesiredSize.Width, startY));
            SetCentralAnchor(element, new Point(startX, startY));
        }

        /// <summary>
        /// An element is re-placed if WPF has not arranged it or it is not in _arrangedChildren
        /// yet.
        /// </summary>
        private void ValidateArrangement(UIElement element, IList<UIElement> sources)
        {
            // Figure out if we have to manually calculate element (it might be calculated to be outside of
            // the pannel and therefore ignored by WPFs calculations).
            if (!element.IsArrangeValid || !_arrangedChildren.Contains(element))
            {
                // Check for a circular reference
                if (sources.Any(source => source == element))
                {
                    // The element is already in the current chain, so recursing would not
                    // terminate. It is placed from its Canvas offsets alone instead.
                    ArrangeForCanvas(element);
                }
                else
                {
                    ArrangeElement(element, sources);
                }
            }
        }

        private double CalculateActualLength(LayoutLink link, Orientation orientation, UIElement element = null)
        {
            switch (link.Length.Type)
            {
                case LengthType.Absolute:
                    return link.Length.Value;

                case LengthType.Multiplier:
                    if (!DefaultLength.HasValue)
                    {
                        throw new XamlParseException("Link is set to multiplier of default length, but default length is unset.");
                    }

                    // DefaultLength can never be a multiplier, because its coercion throws for
                    // that type, so this recursion is one level deep. For example, 1.5 times an
                    // absolute default of 40 gives 60.
                    return link.Length.Value * CalculateActualLength(DefaultLength.Value, orientation);

                case LengthType.Relative:
                    // A relative length is a percentage of the padded panel size. For example, 25
                    // with ActualWidth 1000 and the default horizontal padding of 205 on each side
                    // gives 25/100 × 590 = 147.5.
                    return link.Length.Value/100*(orientation == Orientation.Horizontal
                                                      ? ActualWidth - Padding.Left - Padding.Right 
                                                      : ActualHeight - Padding.Top - Padding.Bottom);

                case LengthType.Weight:
                    if (link.Element == null)
                    {
                        throw new ArgumentException("Element must not be null.");
                    }

                    // A weighted length shares the free space along the chain of the element that
                    // holds the link in proportion to its weight.
                    return link.Length.Value * GetSpacePerWeightUnit(element, orientation);

                default:
                    throw new NotSupportedException();
            }
        }

        private double CalculateActualLength(Length length, Orientation orientation)
        {
            // The temporary link has no element, so a weighted DefaultLength reaches the null
            // check and throws.
            return CalculateActualLength(new LayoutLink(null, length), orientation);
        }

        private double GetSpacePerWeightUnit(UIElement element, Orientation orientation)
        {
            HashSet<UIElement> elements = new HashSet<UIElement>();

            if (orientation == Orientation.Horizontal)
            {
                double totalWeight = GetTotalChain(element, ExpandDirection.Left, ref elements)
                                     + GetTotalChain(element, ExpandDirection.Right, ref elements);

                // Free space is the padded size minus the sizes of the chain elements collected,
                // clamped at 0 so it never goes negative. For example, (1000 − 410 − 200) / 3
                // weight units gives 130 per unit.
                return Math.Max(ActualWidth - Padding.Left - Padding.Right - elements.Sum(x => x.DesiredSize.Width), 0)/totalWeight;
            }
            else
            {
                double totalWeight = GetTotalChain(element, ExpandDirection.Up, ref elements)
                                     + GetTotalChain(element, ExpandDirection.Down, ref elements);

                return Math.Max(ActualHeight - Padding.Top - Padding.Bottom - elements.Sum(x => x.DesiredSize.Height), 0)/totalWeight;
            }
        }

        /// <summary>
        /// Walks the links in one direction to the end of the chain and sums their weights. An
        /// element is added to the set when its link is weighted or when it ends the chain. Because
        /// it is a set, the starting element counts only once across both directions.
        /// </summary>
        private double GetTotalChain(UIElement element, ExpandDirection direction, 
                                     ref HashSet<UIElement> elements)
        {
            LayoutLink connected = null;
            double totalWeight = 0;

            switch (direction)
            {
                case ExpandDirection.Left:
                    connected = GetConnectedToLeft(element);
                    break;

                case ExpandDirection.Right:
                    connected = GetConnectedToRight(element);
                    break;

                case ExpandDirection.Up:
                    connected = GetConnectedToTop(element);
                    break;

                case ExpandDirection.Down:
                    connected = GetConnectedToBottom(element);
                    break;
                
                default:
                    throw new ArgumentException("Invalid direction");
            }

            if (connected != null)
            {
                totalWeight += GetTotalChain(connected.Element, direction, ref elements);

                if (connected.Length.Type == LengthType.Weight)
                {
                    totalWeight += connected.Length.Value;
                    elements.Add(element);
                }
            }
            else
            {
                elements.Add(element);
            }

            return totalWeight;
        }

        private void ArrangeForCanvas(UIElement element)
        {
            double x = CalculateCanvasX(element);
            double y = CalculateCanvasY(element);

            element.Arrange(new Rect(new Point(x, y), element.DesiredSize));
        }

        private double CalculateCanvasX(UIElement element)
        {
            double canvasLeft = GetLeft(element);
            double canvasRight = GetRight(element);
            if (double.IsNaN(canvasLeft))
            {
                if (double.IsNaN(canvasRight))
                {
                    // With neither Canvas.Left nor Canvas.Right set, this returns 0, which
                    // ArrangeElement treats as "no offset".
                    return 0;
                }
                else
                {
                    // Canvas.Right is measured from the panel's right edge. For example,
                    // ActualWidth 800, Right 50 and width 100 give x = 650.
                    return ActualWidth - canvasRight - element.DesiredSize.Width;
                }
            }
            else
            {
                return canvasLeft;
            }
        }

        private double CalculateCanvasY(UIElement element)
        {
            double canvasTop = GetTop(element);
            double canvasBottom = GetBottom(element);

            if (double.IsNaN(canvasTop))
            {
                if (double.IsNaN(canvasBottom))
                {
                    return 0;
                }
                else
                {
                    // Canvas.Bottom works the same way from the bottom edge: ActualHeight 600,
                    // Bottom 20 and height 80 give y = 500.
                    return ActualHeight - canvasBottom - element.DesiredSize.Height;
                }
            }
            else
            {
                return canvasTop;
            }
        }

        /// <summary>
        /// Sets a connection to an element.
        /// </summary>
        private static void SetConnection(UIElement obj, DependencyProperty property, LayoutLink value)
        {
            obj.SetValue(property, CoerceLayoutLink(obj, value));
        }

        /// <summary>
        /// Locates the <see cref="LinkLayout"/> parent from a DependencyObject by searching the object tree.
        /// </summary>
        private static LinkLayout FindLinkLayoutParent(DependencyObject obj)
        {
            LinkLayout parent = null;

            FrameworkElement currentElement = obj as FrameworkElement;
            do
            {
                // The search stops at the application's main window or when the parent chain ends,
                // and either case throws.
                if (currentElement == Application.Current.MainWindow || currentElement == null)
                {
                    throw new XamlParseException(
                                                 "No LinkLayout parent found. We didn't think it was "
                                                     + "possible to break this layout, but you managed it anyway. Congratulations.");
                }

                parent = currentElement as LinkLayout;
                // Only logical parents that are FrameworkElements are followed.
                currentElement = currentElement.Parent as FrameworkElement;
            } while (parent == null);

            return parent;
        }

        /// <summary>
        /// Used for parser queueing. Dependency properties cannot be set at parse time.
        /// </summary>
        private System.Collections.Generic.Queue<Action> _parserQueue = new System.Collections.Generic.Queue<Action>();
        private ISet<UIElement> _arrangedChildren = new HashSet<UIElement>();
        private DrawingGroup _backingStore = new DrawingGroup();

        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);

            // Queued lookups run in the order they were enqueued, once the children exist, so each
            // element name can resolve.
            while (_parserQueue.Count > 0)
            {
                _parserQueue.Dequeue().Invoke();
            }
        }
    }
}
