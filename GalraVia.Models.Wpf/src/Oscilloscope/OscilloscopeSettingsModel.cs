/*
 * Gathers everything the oscilloscope screen binds to. That covers option lists paired with a
 * selected value for x-axis scale, trigger flank, percent per division and channel, along with
 * per-channel flags, colours and offsets for the four analog channels. It also holds the sampled
 * values with their timestamps, the trigger data and the mode state. Each property stores its
 * value and then raises OnPropertyChanged for itself, and no setter checks, clamps or changes
 * another property. Two members compute rather than store: ShowAnyDigitalChannels scans the
 * digital channels, and GetMeasurementTime turns the selected x-axis scale into a recording
 * length.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using GalraVia.Models.DataModels;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Components.Controls.Elements;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.Oscilloscope
{
    /// <summary>
    /// Settings and recorded data of the oscilloscope screen: four analog channels, the digital
    /// channels, x-axis scale, trigger and acquisition mode. Every setter notifies. The digital
    /// channel list exists from the start; automatic acquisition is chosen until another mode is.
    /// </summary>
    public class OscilloscopeSettingsModel : WpfModel
    {
        /// <summary>
        /// The options are key and label pairs. SelectedXAxisScale holds an int of the same type as
        /// these keys, but its setter does not check that the value is one of them.
        /// </summary>
        private ObservableCollection<KeyValuePair<int, string>> _xAxisScaleOptions;
        /// <summary>
        /// This starts at 0 until set, which makes GetMeasurementTime return 0.
        /// </summary>
        private int _selectedXAxisScale;
        /// <summary>
        /// The trigger flank selection is a bool, so only two keys are possible. It starts false
        /// until set.
        /// </summary>
        private ObservableCollection<KeyValuePair<bool, string>> _flankIsPositiveOptions;
        private bool _selectedFlankIsPositive;
        /// <summary>
        /// One option list is shared by all four channels, and each channel keeps its own selected
        /// percentage. The four selections are independent and are not checked against the list.
        /// </summary>
        private ObservableCollection<KeyValuePair<double, string>> _percentagePerDivOptions;
        private double _selectedPercentPerDivChannel1;
        private double _selectedPercentPerDivChannel2;
        private double _selectedPercentPerDivChannel3;
        private double _selectedPercentPerDivChannel4;
        /// <summary>
        /// The selected channel is nullable, so null stands for no channel chosen, which is
        /// distinct from every OscilloscopeChannels member.
        /// </summary>
        private ObservableCollection<KeyValuePair<OscilloscopeChannels, string>> _channelOptions;
        private OscilloscopeChannels? _selectedChannel;
        /// <summary>
        /// These are two separate measurement point lists. The selected points for channels 3 and 4
        /// are held apart from them, and nothing here checks that a selection is contained in
        /// either list.
        /// </summary>
        private ObservableCollection<MeasurementPointDataModel> _measurementPointsU2;
        private ObservableCollection<MeasurementPointDataModel> _measurementPointsU3;
        private MeasurementPointDataModel _selectedMeasurementPointChannel3;
        private MeasurementPointDataModel _selectedMeasurementPointChannel4;
        /// <summary>
        /// This is the only data collection created up front, so ShowAnyDigitalChannels works
        /// before any assignment. If it is later set to null, that property returns false, because
        /// the null-conditional result is compared with true.
        /// </summary>
        private ObservableCollection<DigitalChannel> _digitalChannels = new ObservableCollection<DigitalChannel>();
        /// <summary>
        /// Each analog channel has show, display and invert flags, and only channel 1 has an enable
        /// flag. All of them start false, and none of them affects another inside this class.
        /// </summary>
        private bool _showChannel1;
        private bool _showChannel2;
        private bool _showChannel3;
        private bool _showChannel4;
        private bool _displayChannel1;
        private bool _displayChannel2;
        private bool _displayChannel3;
        private bool _displayChannel4;
        private bool _invertChannel1;
        private bool _invertChannel2;
        private bool _invertChannel3;
        private bool _invertChannel4;
        private bool _enableChannel1;
        private bool _channel3IsOutput;
        private bool _isIOLinkDevice;
        private bool _isOverTime;
        private bool _isUiLocked;
        /// <summary>
        /// Automatic, free run and normal are three separate booleans, and only IsAutomatic starts
        /// true. Setting one does not clear the others, so keeping exactly one true is left to the
        /// code that sets them.
        /// </summary>
        private bool _isAutomatic = true;
        private bool _isFreeRun;
        private bool _isNormal;
        private string _channel1FullName;
        private string _channel2FullName;
        /// <summary>
        /// Channels 3 and 4 each carry their own dropdown source. Until set, each holds the enum
        /// value zero.
        /// </summary>
        private ChannelDropdownSourceEnum _channel3DropdownSource;
        private ChannelDropdownSourceEnum _channel4DropdownSource;
        /// <summary>
        /// These are System.Drawing.Color values, not WPF brushes. A colour that is never assigned
        /// stays Color.Empty, the struct's default.
        /// </summary>
        private Color _colorChannel1;
        private Color _colorChannel2;
        private Color _colorChannel3;
        private Color _colorChannel4;
        /// <summary>
        /// These are the sample buffers per channel. Their elements are nullable, so a position can
        /// hold no value. Adds and removes are announced by the ObservableCollection itself, while
        /// assigning a new collection is announced by the setter. None of the four is created up
        /// front.
        /// </summary>
        private ObservableCollection<double?> _measurementDataChannel1;
        private ObservableCollection<double?> _measurementDataChannel2;
        private ObservableCollection<double?> _measurementDataChannel3;
        private ObservableCollection<double?> _measurementDataChannel4;
        /// <summary>
        /// This is a plain list, so its contents can change without any notification; only
        /// replacing the list raises one. Its length is not tied to the channel buffers in this
        /// class.
        /// </summary>
        private List<DateTime> _timestampData;
        /// <summary>
        /// The per-channel trigger data and its timestamps are plain lists too. Unlike the live
        /// buffers, changes inside them stay invisible to bindings until a new list is assigned.
        /// </summary>
        private List<double?> _triggerDataChannel1;
        private List<double?> _triggerDataChannel2;
        private List<double?> _triggerDataChannel3;
        private List<double?> _triggerDataChannel4;
        private List<DateTime> _triggerDataTimestampData;
        /// <summary>
        /// The trigger position and level, the four offsets and OsciSpeed are plain numbers with no
        /// range check, and all of them start at 0.
        /// </summary>
        private double _triggerPosition;
        private double _triggerLevel;
        private double _offsetChannel1;
        private double _offsetChannel2;
        private double _offsetChannel3;
        private double _offsetChannel4;
        private int _osciSpeed;
        /// <summary>
        /// This is set independently of the IsAutomatic, IsFreeRun and IsNormal flags, and this
        /// class derives neither from the other.
        /// </summary>
        private OscilloscopeModes _oscilloscopeMode;
        private BlindOscilloscopeState _blindOscilloscopeState;

        public ObservableCollection<KeyValuePair<int, string>> XAxisScaleOptions
        {
            get => _xAxisScaleOptions;
            set
            {
                _xAxisScaleOptions = value;
                OnPropertyChanged(() => XAxisScaleOptions);
            }
        }

        /// <summary>
        /// GetMeasurementTime reads this value directly, so a new scale changes the result of its
        /// next call. No notification is raised for that derived length.
        /// </summary>
        public int SelectedXAxisScale
        {
            get => _selectedXAxisScale;
            set
            {
                _selectedXAxisScale = value;
                OnPropertyChanged(() => SelectedXAxisScale);
            }
        }

        public ObservableCollection<KeyValuePair<bool, string>> FlankIsPositiveOptions
        {
            get => _flankIsPositiveOptions;
            set
            {
                _flankIsPositiveOptions = value;
                OnPropertyChanged(() => FlankIsPositiveOptions);
            }
        }

        public bool SelectedFlankIsPositive
        {
            get => _selectedFlankIsPositive;
            set
            {
                _selectedFlankIsPositive = value;
                OnPropertyChanged(() => SelectedFlankIsPositive);
            }
        }

        public ObservableCollection<KeyValuePair<double, string>> PercentagePerDivOptions
        {
            get => _percentagePerDivOptions;
            set
            {
                _percentagePerDivOptions = value;
                OnPropertyChanged(() => PercentagePerDivOptions);
            }
        }

        /// <summary>
        /// Each channel's percent per division is stored on its own. Setting channel 1 never
        /// touches channels 2 to 4.
        /// </summary>
        public double SelectedPercentPerDivChannel1
        {
            get => _selectedPercentPerDivChannel1;
            set
            {
                _selectedPercentPerDivChannel1 = value;
                OnPropertyChanged(() => SelectedPercentPerDivChannel1);
            }
        }

        public double SelectedPercentPerDivChannel2
        {
            get => _selectedPercentPerDivChannel2;
            set
            {
                _selectedPercentPerDivChannel2 = value;
                OnPropertyChanged(() => SelectedPercentPerDivChannel2);
            }
        }

        public double SelectedPercentPerDivChannel3
        {
            get => _selectedPercentPerDivChannel3;
            set
            {
                _selectedPercentPerDivChannel3 = value;
                OnPropertyChanged(() => SelectedPercentPerDivChannel3);
            }
        }

        public double SelectedPercentPerDivChannel4
        {
            get => _selectedPercentPerDivChannel4;
            set
            {
                _selectedPercentPerDivChannel4 = value;
                OnPropertyChanged(() => SelectedPercentPerDivChannel4);
            }
        }

        public ObservableCollection<KeyValuePair<OscilloscopeChannels, string>> ChannelOptions
        {
            get => _channelOptions;
            set
            {
                _channelOptions = value;
                OnPropertyChanged(() => ChannelOptions);
            }
        }

        /// <summary>
        /// A null assignment is stored and notified like any other value.
        /// </summary>
        public OscilloscopeChannels? SelectedChannel
        {
            get => _selectedChannel;
            set
            {
                _selectedChannel = value;
                OnPropertyChanged(() => SelectedChannel);
            }
        }

        public ObservableCollection<MeasurementPointDataModel> MeasurementPointsU2
        {
            get => _measurementPointsU2;
            set
            {
                _measurementPointsU2 = value;
                OnPropertyChanged(() => MeasurementPointsU2);
            }
        }

        public ObservableCollection<MeasurementPointDataModel> MeasurementPointsU3
        {
            get => _measurementPointsU3;
            set
            {
                _measurementPointsU3 = value;
                OnPropertyChanged(() => MeasurementPointsU3);
            }
        }

        /// <summary>
        /// This holds a reference to a measurement point object. The setter does not look it up in
        /// MeasurementPointsU2 or MeasurementPointsU3.
        /// </summary>
        public MeasurementPointDataModel SelectedMeasurementPointChannel3
        {
            get => _selectedMeasurementPointChannel3;
            set
            {
                _selectedMeasurementPointChannel3 = value;
                OnPropertyChanged(() => SelectedMeasurementPointChannel3);
            }
        }

        public MeasurementPointDataModel SelectedMeasurementPointChannel4
        {
            get => _selectedMeasurementPointChannel4;
            set
            {
                _selectedMeasurementPointChannel4 = value;
                OnPropertyChanged(() => SelectedMeasurementPointChannel4);
            }
        }

        /// <summary>
        /// Replacing the collection notifies only DigitalChannels. This class never raises a
        /// notification for ShowAnyDigitalChannels, which is recomputed only when it is read.
        /// </summary>
        public ObservableCollection<DigitalChannel> DigitalChannels
        {
            get => _digitalChannels;
            set
            {
                _digitalChannels = value;
                OnPropertyChanged(() => DigitalChannels);
            }
        }

        public bool ShowChannel1
        {
            get => _showChannel1;
            set
            {
                _showChannel1 = value;
                OnPropertyChanged(() => ShowChannel1);
            }
        }

        public bool ShowChannel2
        {
            get => _showChannel2;
            set
            {
                _showChannel2 = value;
                OnPropertyChanged(() => ShowChannel2);
            }
        }

        public bool ShowChannel3
        {
            get => _showChannel3;
            set
            {
                _showChannel3 = value;
                OnPropertyChanged(() => ShowChannel3);
            }
        }

        public bool ShowChannel4
        {
            get => _showChannel4;
            set
            {
                _showChannel4 = value;
                OnPropertyChanged(() => ShowChannel4);
            }
        }

        public bool DisplayChannel1
        {
            get => _displayChannel1;
            set
            {
                _displayChannel1 = value;
                OnPropertyChanged(() => DisplayChannel1);
            }
        }

        public bool DisplayChannel2
        {
            get => _displayChannel2;
            set
            {
                _displayChannel2 = value;
                OnPropertyChanged(() => DisplayChannel2);
            }
        }

        public bool DisplayChannel3
        {
            get => _displayChannel3;
            set
            {
                _displayChannel3 = value;
                OnPropertyChanged(() => DisplayChannel3);
            }
        }

        public bool DisplayChannel4
        {
            get => _displayChannel4;
            set
            {
                _displayChannel4 = value;
                OnPropertyChanged(() => DisplayChannel4);
            }
        }

        public bool InvertChannel1
        {
            get => _invertChannel1;
            set
            {
                _invertChannel1 = value;
                OnPropertyChanged(() => InvertChannel1);
            }
        }

        public bool InvertChannel2
        {
            get => _invertChannel2;
            set
            {
                _invertChannel2 = value;
                OnPropertyChanged(() => InvertChannel2);
            }
        }

        public bool InvertChannel3
        {
            get => _invertChannel3;
            set
            {
                _invertChannel3 = value;
                OnPropertyChanged(() => InvertChannel3);
            }
        }

        public bool InvertChannel4
        {
            get => _invertChannel4;
            set
            {
                _invertChannel4 = value;
                OnPropertyChanged(() => InvertChannel4);
            }
        }

        /// <summary>
        /// Only channel 1 has an enable flag; this model has none for channels 2 to 4.
        /// </summary>
        public bool EnableChannel1
        {
            get => _enableChannel1;
            set
            {
                _enableChannel1 = value;
                OnPropertyChanged(() => EnableChannel1);
            }
        }

        public bool Channel3IsOutput
        {
            get => _channel3IsOutput;
            set
            {
                _channel3IsOutput = value;
                OnPropertyChanged(() => Channel3IsOutput);
            }
        }

        /// <summary>
        /// This is kept separately from the main screen's IsIOLinkDevice. This class neither reads
        /// nor updates any other model.
        /// </summary>
        public bool IsIOLinkDevice
        {
            get => _isIOLinkDevice;
            set
            {
                _isIOLinkDevice = value;
                OnPropertyChanged(() => IsIOLinkDevice);
            }
        }

        public bool IsOverTime
        {
            get => _isOverTime;
            set
            {
                _isOverTime = value;
                OnPropertyChanged(() => IsOverTime);
            }
        }

        /// <summary>
        /// This is a plain flag that no setter in this class consults. A locked UI therefore does
        /// not stop properties from being changed through code.
        /// </summary>
        public bool IsUiLocked
        {
            get => _isUiLocked;
            set
            {
                _isUiLocked = value;
                OnPropertyChanged(() => IsUiLocked);
            }
        }

        /// <summary>
        /// This defaults to true from the field initialiser, while IsFreeRun and IsNormal default
        /// to false.
        /// </summary>
        public bool IsAutomatic
        {
            get => _isAutomatic;
            set
            {
                _isAutomatic = value;
                OnPropertyChanged(() => IsAutomatic);
            }
        }

        public bool IsFreeRun
        {
            get => _isFreeRun;
            set
            {
                _isFreeRun = value;
                OnPropertyChanged(() => IsFreeRun);
            }
        }

        public bool IsNormal
        {
            get => _isNormal;
            set
            {
                _isNormal = value;
                OnPropertyChanged(() => IsNormal);
            }
        }

        public string Channel1FullName
        {
            get => _channel1FullName;
            set
            {
                _channel1FullName = value;
                OnPropertyChanged(() => Channel1FullName);
            }
        }

        public string Channel2FullName
        {
            get => _channel2FullName;
            set
            {
                _channel2FullName = value;
                OnPropertyChanged(() => Channel2FullName);
            }
        }

        /// <summary>
        /// Channels 3 and 4 carry a dropdown source, while channels 1 and 2 carry a full name
        /// string instead.
        /// </summary>
        public ChannelDropdownSourceEnum Channel3DropdownSource
        {
            get => _channel3DropdownSource;
            set
            {
                _channel3DropdownSource = value;
                OnPropertyChanged(() => Channel3DropdownSource);
            }
        }

        public ChannelDropdownSourceEnum Channel4DropdownSource
        {
            get => _channel4DropdownSource;
            set
            {
                _channel4DropdownSource = value;
                OnPropertyChanged(() => Channel4DropdownSource);
            }
        }

        public Color ColorChannel1
        {
            get => _colorChannel1;
            set
            {
                _colorChannel1 = value;
                OnPropertyChanged(() => ColorChannel1);
            }
        }

        public Color ColorChannel2
        {
            get => _colorChannel2;
            set
            {
                _colorChannel2 = value;
                OnPropertyChanged(() => ColorChannel2);
            }
        }

        public Color ColorChannel3
        {
            get => _colorChannel3;
            set
            {
                _colorChannel3 = value;
                OnPropertyChanged(() => ColorChannel3);
            }
        }

        public Color ColorChannel4
        {
            get => _colorChannel4;
            set
            {
                _colorChannel4 = value;
                OnPropertyChanged(() => ColorChannel4);
            }
        }

        /// <summary>
        /// Null is accepted and notified. Readers must allow for a missing buffer until one is
        /// assigned.
        /// </summary>
        public ObservableCollection<double?> MeasurementDataChannel1
        {
            get => _measurementDataChannel1;
            set
            {
                _measurementDataChannel1 = value;
                OnPropertyChanged(() => MeasurementDataChannel1);
            }
        }

        public ObservableCollection<double?> MeasurementDataChannel2
        {
            get => _measurementDataChannel2;
            set
            {
                _measurementDataChannel2 = value;
                OnPropertyChanged(() => MeasurementDataChannel2);
            }
        }

        public ObservableCollection<double?> MeasurementDataChannel3
        {
            get => _measurementDataChannel3;
            set
            {
                _measurementDataChannel3 = value;
                OnPropertyChanged(() => MeasurementDataChannel3);
            }
        }

        public ObservableCollection<double?> MeasurementDataChannel4
        {
            get => _measurementDataChannel4;
            set
            {
                _measurementDataChannel4 = value;
                OnPropertyChanged(() => MeasurementDataChannel4);
            }
        }

        /// <summary>
        /// Replace the list as a whole to notify, because Add on the returned list notifies nobody.
        /// </summary>
        public List<DateTime> TimestampData
        {
            get => _timestampData;
            set
            {
                _timestampData = value;
                OnPropertyChanged(() => TimestampData);
            }
        }

        public List<double?> TriggerDataChannel1
        {
            get => _triggerDataChannel1;
            set
            {
                _triggerDataChannel1 = value;
                OnPropertyChanged(() => TriggerDataChannel1);
            }
        }

        public List<double?> TriggerDataChannel2
        {
            get => _triggerDataChannel2;
            set
            {
                _triggerDataChannel2 = value;
                OnPropertyChanged(() => TriggerDataChannel2);
            }
        }

        public List<double?> TriggerDataChannel3
        {
            get => _triggerDataChannel3;
            set
            {
                _triggerDataChannel3 = value;
                OnPropertyChanged(() => TriggerDataChannel3);
            }
        }

        public List<double?> TriggerDataChannel4
        {
            get => _triggerDataChannel4;
            set
            {
                _triggerDataChannel4 = value;
                OnPropertyChanged(() => TriggerDataChannel4);
            }
        }

        public List<DateTime> TriggerDataTimestampData
        {
            get => _triggerDataTimestampData;
            set
            {
                _triggerDataTimestampData = value;
                OnPropertyChanged(() => TriggerDataTimestampData);
            }
        }

        /// <summary>
        /// TriggerPosition and TriggerLevel are independent values, so changing the level does not
        /// move the position.
        /// </summary>
        public double TriggerPosition
        {
            get => _triggerPosition;
            set
            {
                _triggerPosition = value;
                OnPropertyChanged(() => TriggerPosition);
            }
        }

        public double TriggerLevel
        {
            get => _triggerLevel;
            set
            {
                _triggerLevel = value;
                OnPropertyChanged(() => TriggerLevel);
            }
        }

        public double OffsetChannel1
        {
            get => _offsetChannel1;
            set
            {
                _offsetChannel1 = value;
                OnPropertyChanged(() => OffsetChannel1);
            }
        }

        public double OffsetChannel2
        {
            get => _offsetChannel2;
            set
            {
                _offsetChannel2 = value;
                OnPropertyChanged(() => OffsetChannel2);
            }
        }

        public double OffsetChannel3
        {
            get => _offsetChannel3;
            set
            {
                _offsetChannel3 = value;
                OnPropertyChanged(() => OffsetChannel3);
            }
        }

        public double OffsetChannel4
        {
            get => _offsetChannel4;
            set
            {
                _offsetChannel4 = value;
                OnPropertyChanged(() => OffsetChannel4);
            }
        }

        /// <summary>
        /// This defaults to 0, and the setter accepts zero or negative values without complaint.
        /// </summary>
        public int OsciSpeed
        {
            get => _osciSpeed;
            set
            {
                _osciSpeed = value;
                OnPropertyChanged(() => OsciSpeed);
            }
        }

        public OscilloscopeModes OscilloscopeMode
        {
            get => _oscilloscopeMode;
            set
            {
                _oscilloscopeMode = value;
                OnPropertyChanged(() => OscilloscopeMode);
            }
        }

        /// <summary>
        /// This is kept alongside OscilloscopeMode, each with its own setter and its own
        /// notification.
        /// </summary>
        public BlindOscilloscopeState BlindOscilloscopeState
        {
            get => _blindOscilloscopeState;
            set
            {
                _blindOscilloscopeState = value;
                OnPropertyChanged(() => BlindOscilloscopeState);
            }
        }

        /// <summary>
        /// True when any digital channel is switched on.
        /// </summary>
        public bool ShowAnyDigitalChannels => DigitalChannels?.Any(x => x.Show) == true;

        /// <summary>
        /// Length of one recording in units of 100 samples: the ten divisions of the x axis at the
        /// selected scale, rounded up, e.g. scale 50 (500 ms per division) gives 5.
        /// </summary>
        public int GetMeasurementTime()
        {
            // The division uses 10.0 rather than 10, so it happens in floating point and Ceiling
            // can round up. Scale 15 gives 1.5 and then 2, where integer division would give 1.
            // Scale 0 gives 0 and scale 10 gives exactly 1.
            return (int)Math.Ceiling(SelectedXAxisScale / 10.0);
        }
    }
}
