/*
 * Holds the display state of one digital oscilloscope trace for data binding: names, visibility
 * flags, scale and offset, the geometries to draw, its colour and a collection of samples. Each
 * setter stores its value and raises PropertyChanged for itself, even when the value is unchanged,
 * plus any computed property that depends on it. Changes inside the sample collection are passed
 * on through DataChanged, and colour changes through ColorChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Shared;

namespace LanriRen.QUALARO.Components.Controls.Elements
{
    public class DigitalChannel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts false, so Show is false until set, even though Display and Enabled start true.
        /// </summary>
        private bool _show;
        private string _fullName;
        private string _shortName;
        private bool _display = true;
        private bool _enabled = true;
        private bool _invert;
        private double _selectedPercentPerDiv;
        private double _offset;
        private PathGeometry _geometry;
        private PathGeometry _offsetGeometry;
        private System.Drawing.Color _color;
        private OscilloscopeChannels _currentChannel;

        private ObservableCollection<double?> _digitalMeasurementData;

        public event PropertyChangedEventHandler PropertyChanged;

        public DigitalChannel() { }

        /// <summary>
        /// Takes a lambda such as () =&gt; Show so the name comes from the member itself; a blank
        /// resolved name raises nothing.
        /// </summary>
        protected void OnPropertyChanged<T>(System.Linq.Expressions.Expression<System.Func<T>> property)
        {
            string propertyName = property.ResolveMember().Name;
            if (!string.IsNullOrWhiteSpace(propertyName))
                OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// With no subscribers nothing is raised.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// These are delegate properties rather than events, so assigning one replaces any handler
        /// set before; both are checked for null before calling.
        /// </summary>
        public EventHandler<EventArgs> ColorChanged { get; set; }

        public EventHandler<NotifyCollectionChangedEventArgs> DataChanged { get; set; }

        public bool Show
        {
            // True only when all three flags are true, so Display false hides the trace whatever
            // _show holds.
            get => _show && Display && Enabled;
            set
            {
                _show = value;
                OnPropertyChanged(() => Show);
            }
        }

        public string FullName
        {
            get => _fullName;
            set
            {
                _fullName = value;
                OnPropertyChanged(() => FullName);
            }
        }

        public string ShortName
        {
            get => _shortName;
            set
            {
                _shortName = value;
                OnPropertyChanged(() => ShortName);
            }
        }

        public bool Display
        {
            get => _display;
            set
            {
                _display = value;
                OnPropertyChanged(() => Display);
                // Show is computed from this flag, so its binding is refreshed as well; Enabled
                // does the same.
                OnPropertyChanged(() => Show);
            }
        }

        public bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                OnPropertyChanged(() => Enabled);
                OnPropertyChanged(() => Show);
            }
        }

        public bool Invert
        {
            get => _invert;
            set
            {
                _invert = value;
                OnPropertyChanged(() => Invert);
            }
        }

        public double SelectedPercentPerDiv
        {
            get => _selectedPercentPerDiv;
            set
            {
                _selectedPercentPerDiv = value;
                OnPropertyChanged(() => SelectedPercentPerDiv);
                // ScaledOffset is derived from this scale, so its listeners are told it changed.
                OnPropertyChanged(() => ScaledOffset);
            }
        }

        public double Offset
        {
            get => _offset;
            set
            {
                _offset = value;
                OnPropertyChanged(() => Offset);
                OnPropertyChanged(() => ScaledOffset);
                // This only notifies OffsetGeometry listeners; the stored geometry is not rebuilt
                // here.
                OnPropertyChanged(() => OffsetGeometry);
            }
        }

        public PathGeometry Geometry
        {
            get => _geometry;
            set
            {
                _geometry = value;
                OnPropertyChanged(() => Geometry);
            }
        }

        public PathGeometry OffsetGeometry
        {
            get => _offsetGeometry;
            set
            {
                _offsetGeometry = value;
                OnPropertyChanged(() => OffsetGeometry);
            }
        }

        public double ScaledOffset
        {
            // Offset 0.5 with SelectedPercentPerDiv 0.2 gives 0.5 * 0.2 * 100 = 10.
            get => Offset * SelectedPercentPerDiv * 100;
            // This inverts the getter and writes through Offset, so Offset's notifications fire:
            // 10 / 100 / 0.2 gives back 0.5. With SelectedPercentPerDiv at 0 the double division
            // gives infinity, or NaN for a value of 0.
            set => Offset = value / 100 / SelectedPercentPerDiv;
        }

        public System.Drawing.Color Color
        {
            get => _color;
            set
            {
                _color = value;
                OnPropertyChanged(() => Color);
                // ColorChanged fires after PropertyChanged, with this channel as sender.
                if (ColorChanged != null)
                    ColorChanged(this, new EventArgs());
            }
        }

        public OscilloscopeChannels CurrentChannel
        {
            get => _currentChannel;
            set
            {
                _currentChannel = value;
                OnPropertyChanged(() => CurrentChannel);
            }
        }

        /// <summary>
        /// Null when no collection is set or it is empty, otherwise the last sample, which may
        /// itself be null.
        /// </summary>
        public double? LastMeasurement => DigitalMeasurementData?.LastOrDefault();

        public ObservableCollection<double?> DigitalMeasurementData
        {
            get => _digitalMeasurementData;
            set
            {
                // Detaching from the old collection first stops its later changes from reaching
                // this channel; null is allowed and leaves nothing subscribed.
                if (_digitalMeasurementData != null)
                    _digitalMeasurementData.CollectionChanged -= (DigitalMeasurementDataChannelChanged);
                _digitalMeasurementData = value;
                if (_digitalMeasurementData != null)
                    _digitalMeasurementData.CollectionChanged += (DigitalMeasurementDataChannelChanged);
                OnPropertyChanged(() => DigitalMeasurementData);
                OnPropertyChanged(() => LastMeasurement);
            }
        }

        private void DigitalMeasurementDataChannelChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The collection, not this channel, is passed as sender; every change also refreshes
            // LastMeasurement.
            if (DataChanged != null) DataChanged(sender, e);
            OnPropertyChanged(() => LastMeasurement);
        }
    }
}
