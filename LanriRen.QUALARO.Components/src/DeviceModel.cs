/*
 * Draws the background, two side panels and up to three upper-cased titles for an abstract device
 * diagram control. Setting Title, TitleLeft or TitleRight runs a change callback that builds and
 * caches a FormattedText, and OnRedraw lays out whichever of these exist. When a side title is
 * present, each side panel is as wide as the widest QuadrantTextBlock on that side plus a margin.
 * Otherwise both panels use SidesWidth. The other properties hold line, brush and
 * measurement-point settings that templates and subclasses read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LanriRen.QUALARO.Components
{
    public abstract class DeviceModel : CustomDrawingControl
    {
        public static readonly DependencyProperty ShowMeasurementPointsProperty = DependencyProperty.Register("ShowMeasurementPoints", typeof(bool), typeof(DeviceModel), new PropertyMetadata(true));
        public static readonly DependencyProperty LineThicknessProperty = DependencyProperty.Register("LineThickness", typeof(double), typeof(DeviceModel), new PropertyMetadata(3.0));
        public static readonly DependencyProperty LinesBrushProperty = DependencyProperty.Register("LinesBrush", typeof(Brush), typeof(DeviceModel), new PropertyMetadata(Brushes.Black));
        public static readonly DependencyProperty TitleFontSizeProperty = DependencyProperty.Register("TitleFontSize", typeof(int), typeof(DeviceModel), new PropertyMetadata(20));
        /// <summary>
        /// Only the branch of OnRedraw without side titles reads this width; with side titles the
        /// panels are sized from child text blocks.
        /// </summary>
        public static readonly DependencyProperty SidesWidthProperty = DependencyProperty.Register("SidesWidth", typeof(double), typeof(DeviceModel), new PropertyMetadata(205.0));
        public static readonly DependencyProperty SidesBackgroundProperty = DependencyProperty.Register("SidesBackground", typeof(Brush), typeof(DeviceModel), new PropertyMetadata(new SolidColorBrush(Color.FromRgb(223, 223, 223))));
        /// <summary>
        /// The three cached titles stay null until their property is first changed, because a
        /// default value does not run the change callback. OnRedraw uses null to mean "not set".
        /// </summary>
        private FormattedText _titleLeft;
        private FormattedText _titleCenter;
        private FormattedText _titleRight;

        /// <summary>
        /// Builds a centred title at TitleFontSize from the base CreateText. TitleFontSize is read
        /// only here and its property has no callback, so changing it later shows only once a title
        /// is set again. When no width is given, the centre title's MaxTextWidth is set later, on
        /// each OnRedraw.
        /// </summary>
        private FormattedText CreateTitleText(string text, double? maxTextWidth = null)
        {
            var titleText = CreateText(text, true, false);

            titleText.SetFontSize(TitleFontSize);
            titleText.TextAlignment = TextAlignment.Center;

            if (maxTextWidth != null)
            {
                titleText.MaxTextWidth = maxTextWidth.Value;
            }

            return titleText;
        }

        /// <summary>
        /// These three properties are registered here rather than with field initializers so that
        /// each can carry a callback that refreshes its cached text. AffectsArrange and
        /// AffectsRender make any change start a new arrange and render pass, which draws the new
        /// text.
        /// </summary>
        static DeviceModel()
        {
            // The change callbacks upper-case the new value, so setting a side title to null throws.
            // The side titles wrap at a fixed 205 units.
            TitleProperty =
                DependencyProperty
                            .Register(
                                        nameof(Title), typeof(string), typeof(DeviceModel),
                                        new FrameworkPropertyMetadata(
                                                                        "",
                                                                        FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender,
                                                                        (d, e) => ((DeviceModel)d)._titleCenter = ((DeviceModel)d).CreateTitleText(((string)e.NewValue ?? "").ToUpper())
                                                                     )
                                     );
            // The side titles wrap at 205, and OnRedraw also uses this width to centre them and as
            // the lower limit for the centre title's width.
            TitleLeftProperty =
                DependencyProperty
                            .Register(
                                        nameof(TitleLeft), typeof(string), typeof(DeviceModel),
                                        new FrameworkPropertyMetadata(
                                                                        "",
                                                                        FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender,
                                                                        (d, e) => ((DeviceModel)d)._titleLeft = ((DeviceModel)d).CreateTitleText(((string)e.NewValue).ToUpper(), 205)
                                                                     )
                                     );
            TitleRightProperty =
                DependencyProperty
                            .Register(
                                        nameof(TitleRight), typeof(string), typeof(DeviceModel),
                                        new FrameworkPropertyMetadata(
                                                                        "",
                                                                        FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender,
                                                                        (d, e) => ((DeviceModel)d)._titleRight = ((DeviceModel)d).CreateTitleText(((string)e.NewValue).ToUpper(), 205)
                                                                     )
                                     );

            // Gives DeviceModel its own default style key, so a template keyed on this type
            // applies to it.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DeviceModel), new FrameworkPropertyMetadata(typeof(DeviceModel)));
        }

        /// <summary>
        /// These are local values, so under WPF precedence they win over any setters for the same
        /// properties in the default style.
        /// </summary>
        public DeviceModel() : base()
        {
            Padding = new Thickness(0);
            FontFamily = new FontFamily("Arial");
            FontSize = 13;
            VerticalContentAlignment = VerticalAlignment.Stretch;
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
        }


        /// <summary>
        /// The base drawing runs first, so everything drawn here paints on top of it. Within each
        /// branch, the full background is filled before the side panels and the text is drawn last,
        /// so the panels cover the background and the titles stay visible.
        /// </summary>
        protected override void OnRedraw(Size finalSize, DrawingContext drawingContext)
        {
            base.OnRedraw(finalSize, drawingContext);

            // If Title has never been changed, no background, panels or titles are drawn here at
            // all, even when side titles are set.
            if (_titleCenter != null)
            {
                double titleTop = 25;

                // This branch runs when either side title is set. A side title that is not set
                // is not drawn.
                if ((_titleRight != null || _titleLeft != null))
                {
                    double paddingLeft = 0;
                    double paddingRight = 0;

                    // This requires the first visual child to be a LinkLayout; any other type
                    // makes the cast throw. Only QuadrantTextBlock children count, and their
                    // DesiredSize comes from the last measure pass.
                    foreach (var child in ((LinkLayout)GetVisualChild(0)).Children)
                    {
                        if (child is QuadrantTextBlock)
                        {
                            QuadrantTextBlock textBlock = child as QuadrantTextBlock;
                            // A text block with a non-null ConnectedToLeft value widens the right
                            // panel. Any other text block widens the left one.
                            if (textBlock.GetValue(LinkLayout.ConnectedToLeftProperty) != null)
                            {
                                if (textBlock.DesiredSize.Width > paddingRight)
                                {
                                    paddingRight = textBlock.DesiredSize.Width;
                                }
                            }
                            else
                            {
                                if (textBlock.DesiredSize.Width > paddingLeft)
                                {
                                    paddingLeft = textBlock.DesiredSize.Width;
                                }
                            }
                        }
                    }

                    // A 20-unit margin is added to each side, so a panel is 20 wide even with no
                    // qualifying text blocks.
                    paddingLeft += 20;
                    paddingRight += 20;

                    // The centre title fills the gap between the panels but is never narrower than
                    // a side title. For example, with width 1000 and panels of 170 and 120 it is
                    // 710. With width 400 the gap is 110, so 205 is used and the text runs past
                    // the right panel's edge.
                    _titleCenter.MaxTextWidth = Math.Max(finalSize.Width - paddingLeft - paddingRight, (_titleLeft ?? _titleRight).MaxTextWidth);
                    drawingContext.DrawGeometry(Background, null, new RectangleGeometry(new Rect(new Point(0, 0), finalSize)));
                    drawingContext.DrawGeometry(SidesBackground, null, new RectangleGeometry(new Rect(0, 0, paddingLeft, finalSize.Height)));
                    drawingContext.DrawGeometry(SidesBackground, null, new RectangleGeometry(new Rect(finalSize.Width - paddingRight, 0, paddingRight, finalSize.Height)));
                    if (_titleLeft != null)
                        drawingContext.DrawText(_titleLeft, new Point((paddingLeft / 2) - (_titleLeft.MaxTextWidth / 2), titleTop));
                    if (_titleRight != null)
                        drawingContext.DrawText(_titleRight, new Point(finalSize.Width - ((_titleRight.MaxTextWidth / 2) + (paddingRight / 2)), titleTop));
                    // The centre title starts at the left panel's edge.
                    drawingContext.DrawText(_titleCenter, new Point(paddingLeft, titleTop));
                }
                else
                {
                    // Without side titles, the centre title spans and centres across the whole
                    // control, drawn over the fixed-width panels.
                    _titleCenter.MaxTextWidth = finalSize.Width;

                    drawingContext.DrawGeometry(Background, null, new RectangleGeometry(new Rect(new Point(0, 0), finalSize)));
                    drawingContext.DrawGeometry(SidesBackground, null, new RectangleGeometry(new Rect(0, 0, SidesWidth, finalSize.Height)));
                    drawingContext.DrawGeometry(SidesBackground, null, new RectangleGeometry(new Rect(finalSize.Width - SidesWidth, 0, SidesWidth, finalSize.Height)));
                    drawingContext.DrawText(_titleCenter, new Point(0, titleTop));
                }

            }

        }
        #region Getters and Setters
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public string TitleLeft
        {
            get { return (string)GetValue(TitleLeftProperty); }
            set { SetValue(TitleLeftProperty, value); }
        }
        public string TitleRight
        {
            get { return (string)GetValue(TitleRightProperty); }
            set { SetValue(TitleRightProperty, value); }
        }
        public Brush SidesBackground
        {
            get { return (Brush)GetValue(SidesBackgroundProperty); }
            set { SetValue(SidesBackgroundProperty, value); }
        }
        public double SidesWidth
        {
            get { return (double)GetValue(SidesWidthProperty); }
            set { SetValue(SidesWidthProperty, value); }
        }
        public int TitleFontSize
        {
            get { return (int)GetValue(TitleFontSizeProperty); }
            set { SetValue(TitleFontSizeProperty, value); }
        }
        public Brush LinesBrush
        {
            get { return (Brush)GetValue(LinesBrushProperty); }
            set { SetValue(LinesBrushProperty, value); }
        }
        public double LineThickness
        {
            get { return (double)GetValue(LineThicknessProperty); }
            set { SetValue(LineThicknessProperty, value); }
        }
        public bool ShowMeasurementPoints
        {
            get { return (bool)GetValue(ShowMeasurementPointsProperty); }
            set { SetValue(ShowMeasurementPointsProperty, value); }
        }

        /// <summary>
        /// This walks the visual tree depth first and recurses into every child, including
        /// MeasurementPoint children themselves. Hidden keeps each point's layout space, unlike
        /// Collapsed.
        /// </summary>
        private static void SwitchMeasurementPointVisibility(Visual visual, bool visible)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                var child = VisualTreeHelper.GetChild(visual, i);

                if (child is MeasurementPoint point)
                    point.Visibility = visible ? Visibility.Visible : Visibility.Hidden;
                SwitchMeasurementPointVisibility((Visual)child, visible);
            }
        }
        #endregion
        #region Dependency Properties
        /// <summary>
        /// These are assigned in the static constructor, together with their change callbacks.
        /// </summary>
        public static readonly DependencyProperty TitleProperty;
        public static readonly DependencyProperty TitleLeftProperty;
        public static readonly DependencyProperty TitleRightProperty;
        #endregion

        /// <summary>
        /// The default is null and there is no change callback, so a new list only takes effect
        /// where a template or subclass reads the property.
        /// </summary>
        public static readonly DependencyProperty MeasurementPointListProperty = DependencyProperty.Register(nameof(MeasurementPointList), typeof(IList<string>), typeof(DeviceModel), new PropertyMetadata(null));

        public IList<string> MeasurementPointList
        {
            get => (IList<string>)GetValue(MeasurementPointListProperty);
            set => SetValue(MeasurementPointListProperty, value);
        }
    }
}
