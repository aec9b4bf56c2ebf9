/*
 * Draws a measurement point with its Text label above the top edge, and forwards clicks from an
 * inner Button in its template as its own bubbling Click routed event. The static constructor
 * passes a yellow Background default to OverrideDefault and gives six of its properties, including
 * Channels, Description and Command, to FallbackToDataContext. Clicks can only be forwarded after
 * OnApplyTemplate has run, since that is the only place the inner button is looked up and
 * subscribed to.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LanriRen.QUALARO.Components.ViewModels;

namespace LanriRen.QUALARO.Components
{
    public class MeasurementPoint : CustomDrawingControl
    {
        public static Brush MeasurementPointGreen { get; } = new SolidColorBrush(Color.FromRgb(0, 255, 0));
        /// <summary>
        /// Built from the hex string "#424242" through BrushConverter, so the brush color comes
        /// from that string rather than from the property name.
        /// </summary>
        public static Brush MeasurementPointYellow { get; } = 
            (SolidColorBrush)new BrushConverter().ConvertFrom("#424242");

        private FormattedText _formattedText;

        public static readonly DependencyProperty DescriptionProperty =
                DependencyProperty.Register(nameof(Description), typeof(string), typeof(MeasurementPoint), new PropertyMetadata(null));
        public static readonly DependencyProperty ChannelsProperty =
                DependencyProperty.Register(nameof(Channels), typeof(IList<ChannelViewModel>), typeof(MeasurementPoint), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to false.
        /// </summary>
        public static readonly DependencyProperty IsRotatedProperty =
                DependencyProperty.Register(nameof(IsRotated), typeof(bool), typeof(MeasurementPoint), new PropertyMetadata(false));
        public static readonly DependencyProperty TextProperty =
                DependencyProperty.Register(nameof(Text), typeof(string), typeof(MeasurementPoint), 
                    new PropertyMetadata(""));

        private Button _button;

        /// <summary>
        /// Bubble routing lets any ancestor element attach a handler for this event.
        /// </summary>
        public static readonly RoutedEvent ClickEvent =
                EventManager.RegisterRoutedEvent(name: nameof(Click),
                                                 routingStrategy: RoutingStrategy.Bubble,
                                                 handlerType: typeof(RoutedEventHandler),
                                                 ownerType: typeof(MeasurementPoint));

        public static readonly DependencyProperty CommandProperty =
                DependencyProperty.Register(name: nameof(Command),
                                            propertyType: typeof(ICommand),
                                            ownerType: typeof(MeasurementPoint));

        static MeasurementPoint()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MeasurementPoint),
                new FrameworkPropertyMetadata(typeof(MeasurementPoint)));

            OverrideDefault(BackgroundProperty, typeof(MeasurementPoint), Brushes.Yellow);

            FallbackToDataContext(typeof(MeasurementPoint), new List<DependencyProperty>()
            {
                TextProperty, BackgroundProperty, ChannelsProperty, DescriptionProperty, CommandProperty, IsRotatedProperty
            });
        }

        protected override void OnRedraw(Size finalSize, DrawingContext drawingContext)
        {
            base.OnRedraw(finalSize, drawingContext);
            // Rebuilt on every redraw from the current Text, with null treated as an empty string,
            // so text changes show up on the next redraw. The field is only used within this
            // method.
            _formattedText = new FormattedText(Text ?? string.Empty, CultureInfo.CurrentUICulture, FlowDirection,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Foreground);
            // The text's left edge starts at the horizontal center and its top sits 15 units above
            // the control, outside its bounds.
            drawingContext.DrawText(_formattedText, new Point(finalSize.Width / 2, -15));
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public bool IsRotated
        {
            get { return (bool)GetValue(IsRotatedProperty); }
            set { SetValue(IsRotatedProperty, value); }
        }

        public string Description
        {
            get { return (string)GetValue(DescriptionProperty); }
            set { SetValue(DescriptionProperty, value); }
        }

        public IList<ChannelViewModel> Channels
        {
            get { return (IList<ChannelViewModel>)GetValue(ChannelsProperty); }
            set { SetValue(ChannelsProperty, value); }
        }

        /// <summary>
        /// Expects a ToolTip as the sender; any other sender makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public void OnLayoutUpdated(object sender, ToolTipEventArgs eventArgs)
        {
            ((ToolTip)sender).InvalidateVisual();
        }

        public override void OnApplyTemplate()
        {
            // The template must contain a Button named "Button"; if that part is missing or has
            // another type, the cast or the handler subscription below throws.
            _button = (Button)GetTemplateChild("Button");

            _button.Click += _button_Click;
        }

        private void _button_Click(object sender, RoutedEventArgs e)
        {
            // Raises a new event with this control as its source, so Click handlers see the
            // MeasurementPoint rather than the inner Button.
            RaiseEvent(new RoutedEventArgs(ClickEvent, this));
        }

        public event RoutedEventHandler Click
        {
            add { AddHandler(ClickEvent, value); }
            remove { RemoveHandler(ClickEvent, value); }
        }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }
}
