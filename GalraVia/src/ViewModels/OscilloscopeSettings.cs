/*
 * Drives an oscilloscope screen. It keeps the trigger-source list, channel offsets, trigger level
 * and trigger position consistent as the bound model changes, and it starts or stops acquisitions
 * in Auto, MeasureOverTime, Single or Normal mode. A start clears the display collections and
 * hands either those collections or fresh raw trigger buffers to the injected StateMachine, along
 * with callbacks where the mode uses them. It then sends the measurement-point commands, and only
 * after that tells the device to start. In the triggered modes, CheckTrigger scans the selected
 * channel's raw buffer for an edge crossing and records where the window starts; TriggerReached
 * then copies that window into the display lists and either re-arms or stops. _lastCheckPosition,
 * StateMachine's trigger flag and index, and Model.BlindOscilloscopeState are the state these
 * steps share, and the UI is locked on start or on stopping an active run until the mode-changed
 * event unlocks it.
 */
using Ninject;
using GalraVia.Business.Hardware.BusinessServices.ServiceEvents;
using GalraVia.Business.Wpf;
using GalraVia.Business.Wpf.Implementation;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Models.DataModels;
using GalraVia.Models.Wpf.Oscilloscope;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Models.Wpf.StandardOverlays;
using GalraVia.Shared;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Event;
using GalraVia.Shared.ValueConverterSets;
using GalraVia.Wpf.Internal;
using GalraVia.Wpf.ViewModels.DeviceModels;
using GalraVia.Wpf.ViewModels.StandardOverlays;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Windows.Input;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Wpf;
using LanriRen.QUALARO.Wpf.Translation;
using LanriRen.QUALARO.Shared.Extensions;

namespace GalraVia.Wpf.ViewModels
{
    public class OscilloscopeSettings : ScreenViewModel<OscilloscopeSettingsModel>
    {
        /// <summary>
        /// Filled by Ninject property injection after construction, so it cannot be used in the
        /// empty constructor. Initialize and nearly every handler read it for program mode, the
        /// parameter file, the trigger flag and index, the events, and the start methods.
        /// </summary>
        [Inject]
        public StateMachine StateMachine
        {
            get;
            set;
        }

        /// <summary>
        /// CommunicationFacade is read from the switcher on every use (start, stop, IsRunning,
        /// SendCommand) rather than cached, so each call goes to whichever facade the switcher
        /// currently holds.
        /// </summary>
        [Inject]
        public CommunicationFacadeSwitcher CommunicationFacadeSwitcher
        {
            get;
            set;
        }

        /// <summary>
        /// Used only by Save, which takes the default save path from it and passes it the whole
        /// Model together with the chosen file name to write the CSV.
        /// </summary>
        [Inject]
        public IOscilloscopeSettingsFacade OscilloscopeSettingsFacade
        {
            get;
            set;
        }

        /// <summary>
        /// Trigger position bounds in horizontal divisions. The TriggerPosition block of
        /// OnModelPropertyChanged clamps into them, and CheckTrigger maps this -5 to 5 range onto a
        /// pre-trigger sample count.
        /// </summary>
        private const double _maxTriggerPosition = 5.0;

        private const double _minTriggerPosition = -5.0;

        /// <summary>
        /// Trigger level bounds. Through MinimumOffsetValue and MaximumOffsetValue they are also
        /// the channel offset bounds, so the offsets and the trigger level share one -4 to 4 range.
        /// </summary>
        private const double _maxTriggerLevel = 4.0;

        private const double _minTriggerLevel = -4.0;

        /// <summary>
        /// Index in the selected channel's raw trigger buffer where the next CheckTrigger scan
        /// resumes. A triggered start resets it to 0, a Normal-mode rearm in TriggerReached resets
        /// it to 0, and CheckTrigger moves it past a completed window.
        /// </summary>
        private int _lastCheckPosition;

        /// <summary>
        /// Read-only views of the constants for binding. The offset range reuses the trigger level
        /// constants, so changing _minTriggerLevel or _maxTriggerLevel moves both ranges together.
        /// </summary>
        public double MinimumOffsetValue { get => _minTriggerLevel; }

        public double MaximumOffsetValue { get => _maxTriggerLevel; }

        /// <summary>
        /// Trigger position limits exposed for binding, such as slider ranges. They equal the clamp
        /// bounds used in OnModelPropertyChanged.
        /// </summary>
        public double MinimumTriggerPosition { get => _minTriggerPosition; }

        public double MaximumTriggerPosition { get => _maxTriggerPosition; }

        /// <summary>
        /// Display zoom factor. It starts at 1, StartSingleSequence and StartRepeatingOscilloscope
        /// set it back to 1, and OnZoom keeps it at 1 or above.
        /// </summary>
        private double _zoom = 1;

        /// <summary>
        /// The getter always reads StateMachine.ProgramMode. The private setter ignores its value
        /// and only raises the change notification, which is how OnProgramModeChanged refreshes
        /// bindings.
        /// </summary>
        public ProgramMode ProgramMode
        {
            get => StateMachine.ProgramMode;
            private set => OnPropertyChanged(() => ProgramMode);
        }

        /// <summary>
        /// The setter stores any value without clamping. The lower bound of 1 is enforced only by
        /// OnZoom after it assigns.
        /// </summary>
        public double Zoom
        {
            get => _zoom;
            set
            {
                _zoom = value;
                OnPropertyChanged(() => Zoom);
            }
        }

        /// <summary>
        /// Left empty because the injected properties are not yet set at construction. All setup
        /// happens in Initialize.
        /// </summary>
        public OscilloscopeSettings()
        {

        }

        /// <summary>
        /// Routes the expert-mode event to the ProgramMode setter. The setter only raises change
        /// notification, and the getter reads StateMachine.
        /// </summary>
        private void OnProgramModeChanged(object sender, EventArgs e)
        {
            ProgramMode = StateMachine.ProgramMode;
        }

        /// <summary>
        /// The order matters. Commands are registered and the model is taken from StateMachine
        /// before any StateMachine event is subscribed, so a handler never runs against a missing
        /// Model. Dispose removes the same three subscriptions.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            RegisterCommands();
            // Takes the model instance StateMachine holds for this screen instead of creating a
            // new one. Every Model access in this class works on that instance.
            ResetModel(StateMachine.GetScreenModel<OscilloscopeSettingsModel>());
            StateMachine.DeviceDisconnected += OnDeviceDisconnected;
            StateMachine.OscilloscopeModeChanged += OnOscilloscopeModeChanged;
            StateMachine.ProgramModeChanged += OnProgramModeChanged;
            // Starts unlocked. Locking happens on start and stop, and unlocking happens when the
            // mode-change event arrives.
            Model.IsUiLocked = false;
        }

        /// <summary>
        /// Marks typed text as handled, which blocks direct text entry in child text boxes.
        /// </summary>
        public void OnTextInputInChildTextBox(object sender, TextCompositionEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// The blocks are independent if statements, not else-ifs, and each one reacts to a single
        /// model property. Several blocks assign other model properties, such as SelectedChannel,
        /// TriggerLevel or the clamped value itself, so one change can trigger further passes
        /// through this method.
        /// </summary>
        protected override void OnModelPropertyChanged(PropertyName property)
        {
            // ShowChannel1 through ShowChannel4 keep ChannelOptions, the list of trigger sources,
            // in line with the channels that are shown. Each channel appears at most once and
            // always in channel order.
            if (property.Equals(() => Model.ShowChannel1))
            {
                if (Model.ShowChannel1)
                {
                    // The Any check keeps a repeated "show" from adding a second Channel1 entry.
                    if (!Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel1))
                    {
                        // Channel options are kept in channel order. Channel1 always goes at index
                        // 0, and later channels are inserted after any lower channels that are
                        // present.
                        Model.ChannelOptions.Insert(0, new KeyValuePair<OscilloscopeChannels, string>(OscilloscopeChannels.Channel1, new TranslatedString("Channel1").Text));
                    }
                    // If this is the only option, it becomes the trigger channel, so a trigger
                    // source is always selected.
                    if (Model.ChannelOptions.Count == 1)
                    {
                        Model.SelectedChannel = Model.ChannelOptions.First().Key;
                    }
                }
                else
                {
                    // The entry is removed only if present, so hiding an already hidden channel
                    // leaves the list as it is.
                    if (Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel1))
                    {
                        Model.ChannelOptions.Remove(Model.ChannelOptions.FirstOrDefault(x => x.Key == OscilloscopeChannels.Channel1));
                    }
                    // Picks a replacement only when nothing is selected. A selection pointing at a
                    // removed channel is kept as it is.
                    if (!Model.SelectedChannel.HasValue && Model.ChannelOptions.Any())
                    {
                        Model.SelectedChannel = Model.ChannelOptions.FirstOrDefault().Key;
                    }
                }
            }
            // Same rules as Channel1. Channel2 is inserted after Channel1 when Channel1 is
            // present, otherwise at the front.
            if (property.Equals(() => Model.ShowChannel2))
            {
                if (Model.ShowChannel2)
                {
                    if (!Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel2))
                    {
                        // The insert index counts the lower channels present. For options
                        // [Channel1, Channel3], index becomes 1 and the list becomes [Channel1,
                        // Channel2, Channel3]. For [Channel3, Channel4] it stays 0.
                        int index = 0;
                        if (Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel1))
                        {
                            ++index;
                        }
                        Model.ChannelOptions.Insert(index, new KeyValuePair<OscilloscopeChannels, string>(OscilloscopeChannels.Channel2, new TranslatedString("Channel2").Text));
                    }
                    if (Model.ChannelOptions.Count == 1)
                    {
                        Model.SelectedChannel = Model.ChannelOptions.First().Key;
                    }
                }
                else
                {
                    if (Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel2))
                    {
                        Model.ChannelOptions.Remove(Model.ChannelOptions.FirstOrDefault(x => x.Key == OscilloscopeChannels.Channel2));
                    }
                    if (!Model.SelectedChannel.HasValue && Model.ChannelOptions.Any())
                    {
                        Model.SelectedChannel = Model.ChannelOptions.FirstOrDefault().Key;
                    }
                }
            }
            // Same rules for Channel3, which goes after whichever of Channel1 and Channel2 are
            // present.
            if (property.Equals(() => Model.ShowChannel3))
            {
                if (Model.ShowChannel3)
                {
                    if (!Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel3))
                    {
                        // For options [Channel1, Channel4], only Channel1 counts, so index is 1
                        // and the result is [Channel1, Channel3, Channel4].
                        int index = 0;
                        if (Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel1))
                        {
                            ++index;
                        }
                        if (Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel2))
                        {
                            ++index;
                        }
                        Model.ChannelOptions.Insert(index, new KeyValuePair<OscilloscopeChannels, string>(OscilloscopeChannels.Channel3, new TranslatedString("Channel3").Text));
                    }
                    if (Model.ChannelOptions.Count == 1)
                    {
                        Model.SelectedChannel = Model.ChannelOptions.First().Key;
                    }
                }
                else
                {
                    if (Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel3))
                    {
                        Model.ChannelOptions.Remove(Model.ChannelOptions.FirstOrDefault(x => x.Key == OscilloscopeChannels.Channel3));
                    }
                    if (!Model.SelectedChannel.HasValue && Model.ChannelOptions.Any())
                    {
                        Model.SelectedChannel = Model.ChannelOptions.FirstOrDefault().Key;
                    }
                }
            }
            // Same rules for Channel4, with the auto-selection difference noted below.
            if (property.Equals(() => Model.ShowChannel4))
            {
                if (Model.ShowChannel4)
                {
                    if (!Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel4))
                    {
                        // Every entry present when Channel4 is missing is a lower channel, so the
                        // index equals the list count and Channel4 is appended. For [Channel2,
                        // Channel3], index becomes 2.
                        int index = 0;
                        if (Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel1))
                        {
                            ++index;
                        }
                        if (Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel2))
                        {
                            ++index;
                        }
                        if (Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel3))
                        {
                            ++index;
                        }
                        Model.ChannelOptions.Insert(index, new KeyValuePair<OscilloscopeChannels, string>(OscilloscopeChannels.Channel4, new TranslatedString("Channel4").Text));
                        // Unlike the other channels, this auto-selection only runs when Channel4
                        // was just inserted.
                        if (Model.ChannelOptions.Count == 1)
                        {
                            Model.SelectedChannel = Model.ChannelOptions.First().Key;
                        }
                    }
                }
                else
                {
                    if (Model.ChannelOptions.Any(x => x.Key == OscilloscopeChannels.Channel4))
                    {
                        Model.ChannelOptions.Remove(Model.ChannelOptions.FirstOrDefault(x => x.Key == OscilloscopeChannels.Channel4));
                    }
                    if (!Model.SelectedChannel.HasValue && Model.ChannelOptions.Any())
                    {
                        Model.SelectedChannel = Model.ChannelOptions.FirstOrDefault().Key;
                    }
                }
            }
            // The offset is checked only when it changes. The bounds are picked from the current
            // inversion flag on that pass, so toggling InvertChannel1 alone does not re-check a
            // stored offset.
            if (property.Equals(() => Model.OffsetChannel1))
            {
                double maxVal, minVal;
                if (Model.InvertChannel1)
                {
                    // When a channel is inverted, its allowed offset range is mirrored. With the
                    // constants shown here the range stays -4 to 4.
                    maxVal = MinimumOffsetValue * -1;
                    minVal = MaximumOffsetValue * -1;
                }
                else
                {
                    maxVal = MaximumOffsetValue;
                    minVal = MinimumOffsetValue;
                }
                // Clamps the offset into range. Setting Model.OffsetChannel1 raises this handler
                // again, but on that pass it is within range and nothing changes.
                if (Model.OffsetChannel1 > maxVal)
                {
                    Model.OffsetChannel1 = maxVal;
                }
                else if (Model.OffsetChannel1 < minVal)
                {
                    Model.OffsetChannel1 = minVal;
                }
            }
            // Same clamp as Channel1, using InvertChannel2 to pick the bounds.
            if (property.Equals(() => Model.OffsetChannel2))
            {
                double maxVal, minVal;
                if (Model.InvertChannel2)
                {
                    maxVal = MinimumOffsetValue * -1;
                    minVal = MaximumOffsetValue * -1;
                }
                else
                {
                    maxVal = MaximumOffsetValue;
                    minVal = MinimumOffsetValue;
                }
                if (Model.OffsetChannel2 > maxVal)
                {
                    Model.OffsetChannel2 = maxVal;
                }
                else if (Model.OffsetChannel2 < minVal)
                {
                    Model.OffsetChannel2 = minVal;
                }
            }
            // Same clamp as Channel1, using InvertChannel3 to pick the bounds.
            if (property.Equals(() => Model.OffsetChannel3))
            {
                double maxVal, minVal;
                if (Model.InvertChannel3)
                {
                    maxVal = MinimumOffsetValue * -1;
                    minVal = MaximumOffsetValue * -1;
                }
                else
                {
                    maxVal = MaximumOffsetValue;
                    minVal = MinimumOffsetValue;
                }
                if (Model.OffsetChannel3 > maxVal)
                {
                    Model.OffsetChannel3 = maxVal;
                }
                else if (Model.OffsetChannel3 < minVal)
                {
                    Model.OffsetChannel3 = minVal;
                }
            }
            // Same clamp as Channel1, using InvertChannel4 to pick the bounds.
            if (property.Equals(() => Model.OffsetChannel4))
            {
                double maxVal, minVal;
                if (Model.InvertChannel4)
                {
                    maxVal = MinimumOffsetValue * -1;
                    minVal = MaximumOffsetValue * -1;
                }
                else
                {
                    maxVal = MaximumOffsetValue;
                    minVal = MinimumOffsetValue;
                }
                if (Model.OffsetChannel4 > maxVal)
                {
                    Model.OffsetChannel4 = maxVal;
                }
                else if (Model.OffsetChannel4 < minVal)
                {
                    Model.OffsetChannel4 = minVal;
                }
            }
            // A value beyond the limits is replaced by the limit. For example, 7 becomes 5 and -6
            // becomes -5, and the re-set value passes through this block again unchanged.
            if (property.Equals(() => Model.TriggerPosition))
            {
                if (Model.TriggerPosition > _maxTriggerPosition)
                {
                    Model.TriggerPosition = _maxTriggerPosition;
                }
                else if (Model.TriggerPosition < _minTriggerPosition)
                {
                    Model.TriggerPosition = _minTriggerPosition;
                }
                // The x-scaled trigger position depends on TriggerPosition, so bindings to it are
                // refreshed here.
                OnPropertyChanged(() => TriggerPositionToXScale);
            }
            // Clamps the level to -4 to 4. The SelectedChannel block below sets the level to a
            // channel offset, which its own clamp has already kept within this same range.
            if (property.Equals(() => Model.TriggerLevel))
            {
                if (Model.TriggerLevel > _maxTriggerLevel)
                {
                    Model.TriggerLevel = _maxTriggerLevel;
                }
                else if (Model.TriggerLevel < _minTriggerLevel)
                {
                    Model.TriggerLevel = _minTriggerLevel;
                }
            }
            // Runs whenever the trigger source changes, including the automatic selections made by
            // the ShowChannel blocks above.
            if (property.Equals(() => Model.SelectedChannel))
            {
                if (Model.SelectedChannel.HasValue)
                {
                    switch (Model.SelectedChannel.Value)
                    {
                        case OscilloscopeChannels.Channel1:
                            {
                                // Selecting a trigger channel moves the trigger level to that
                                // channel's offset, which is its zero line. No channel, or an
                                // unknown one, gives 0.
                                Model.TriggerLevel = Model.OffsetChannel1;
                                break;
                            }
                        case OscilloscopeChannels.Channel2:
                            {
                                Model.TriggerLevel = Model.OffsetChannel2;
                                break;
                            }
                        case OscilloscopeChannels.Channel3:
                            {
                                Model.TriggerLevel = Model.OffsetChannel3;
                                break;
                            }
                        case OscilloscopeChannels.Channel4:
                            {
                                Model.TriggerLevel = Model.OffsetChannel4;
                                break;
                            }
                        default:
                            {
                                Model.TriggerLevel = 0;
                                break;
                            }
                    }
                }
                else
                {
                    Model.TriggerLevel = 0;
                }
            }

            // Only refreshes a derived display property. The state value itself is set in
            // StopOscilloscope, TriggerReached, StartOscilloscope and CheckTrigger.
            if (property.Equals(() => Model.BlindOscilloscopeState))
            {
                // The displayed state text depends on BlindOscilloscopeState, so its bindings are
                // refreshed here.
                OnPropertyChanged(() => DisplayOscilloscopeState);
            }
        }

        /// <summary>
        /// Bound two-way. Writes go through Model.TriggerPosition, so the clamp in
        /// OnModelPropertyChanged applies, and that block then raises the change notification for
        /// this property. For example, writing 30 at scale 2 gives 1.5.
        /// </summary>
        public int TriggerPositionToXScale
        {
            // Trigger position in x-grid units. TriggerPosition is in divisions from -5 to 5, so
            // position 1.5 at scale 2 rounds 3 and multiplies by 10 to give 30. The setter inverts
            // this without rounding.
            get => (int)Math.Round(Model.TriggerPosition * Model.SelectedXAxisScale) * 10;
            // SelectedXAxisScale is zero-checked nowhere here. The division by 10 mirrors the
            // getter's multiply.
            set => Model.TriggerPosition = (double)value / Model.SelectedXAxisScale / 10;
        }

        /// <summary>
        /// Both SaveCommand and SaveAsCsvCommand run Save. ZoomCommand is the only one with a
        /// string parameter and a can-execute check; the rest run unconditionally.
        /// </summary>
        protected void RegisterCommands()
        {
            CommandHandler.Register(CloseDeviceCommand, Close);
            CommandHandler.Register(SaveCommand, Save);
            CommandHandler.Register(SaveAsCsvCommand, Save);
            CommandHandler.Register(StartSingleSequenceCommand, StartSingleSequence);
            CommandHandler.Register(StartOscilloscopeCommand, StartRepeatingOscilloscope);
            CommandHandler.Register(StopCommand, StopOscilloscope);
            CommandHandler.Register(StartOverTimeMeasurementCommand, StartOverTimeMeasurement);
            CommandHandler.Register(InfoChannel3Command, InfoChannel3Execute);
            CommandHandler.Register(InfoChannel4Command, InfoChannel4Execute);
            CommandHandler.Register<string>(ZoomCommand, OnZoom, IsZoomPossible);
        }

        /// <summary>
        /// Zoom is disabled while acquiring.
        /// </summary>
        private bool IsZoomPossible(string obj) => !IsRunning;

        private void OnZoom(string zoom)
        {
            if (zoom == "+")
            {
                Zoom += 0.1;
            }
            else if (zoom == "-")
            {
                Zoom -= 0.1;
            }
            else
            {
                Zoom = Convert.ToDouble(zoom);
            }
            // Zoom never goes below 1, the unzoomed view.
            if (Zoom < 1)
            {
                Zoom = 1;
            }
        }

        /// <summary>
        /// Opens a measurement-point overlay aimed at channel 4. It passes the current Channel3 and
        /// Channel4 points (null if none is selected), all four channel colors, and
        /// MeasurementPointFunc as the callback that writes the choice back into the model.
        /// </summary>
        private void InfoChannel4Execute()
        {
            MeasurementPointsEnum? measurementPoint3 = null;
            if (Model.SelectedMeasurementPointChannel3 != null)
            {
                // The item Id is cast to MeasurementPointsEnum through int. This assumes the Id
                // values line up with the enum.
                measurementPoint3 = (MeasurementPointsEnum)(int)Model.SelectedMeasurementPointChannel3.Id;
            }
            MeasurementPointsEnum? measurementPoint4 = null;
            if (Model.SelectedMeasurementPointChannel4 != null)
            {
                measurementPoint4 = (MeasurementPointsEnum)(int)Model.SelectedMeasurementPointChannel4.Id;
            }
            // The overlay type depends on the module type and whether the device is IO-Link. For
            // any other module type, nothing opens.
            if (StateMachine.ParameterFile.IsIOLinkDevice)
            {
                switch (StateMachine.ParameterFile.Module.ModuleType)
                {
                    case ModuleType.D1:
                        Request<IOLinkD1FPDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel4, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                    case ModuleType.DFP:
                        Request<IOLinkDFPDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel4, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                    case ModuleType.DFPD:
                        // DFPD modules open DFPDDeviceViewModelOverlay in both branches. Only D1
                        // and DFP have separate IO-Link overlay types.
                        Request<DFPDDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel4, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                }
            }
            else
            {
                switch (StateMachine.ParameterFile.Module.ModuleType)
                {
                    case ModuleType.D1:
                        Request<D1FPDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel4, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                    case ModuleType.DFP:
                        Request<DFPDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel4, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                    case ModuleType.DFPD:
                        Request<DFPDDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel4, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                }
            }
        }

        /// <summary>
        /// Callback from the overlay. Channel3 looks up the point in MeasurementPointsU2 and
        /// Channel4 in MeasurementPointsU3. An unknown id sets the selection to null.
        /// </summary>
        private void MeasurementPointFunc(Channel channel, MeasurementPointsEnum measurementPointsEnum)
        {
            if (channel == Channel.Channel3)
            {
                Model.SelectedMeasurementPointChannel3 = Model.MeasurementPointsU2.FirstOrDefault(x => x.Id == (int)measurementPointsEnum);
            }
            else if (channel == Channel.Channel4)
            {
                Model.SelectedMeasurementPointChannel4 = Model.MeasurementPointsU3.FirstOrDefault(x => x.Id == (int)measurementPointsEnum);
            }
        }

        /// <summary>
        /// Matches InfoChannel4Execute except that it passes Channel.Channel3, so
        /// MeasurementPointFunc writes the returned point into SelectedMeasurementPointChannel3.
        /// </summary>
        private void InfoChannel3Execute()
        {
            MeasurementPointsEnum? measurementPoint3 = null;
            if (Model.SelectedMeasurementPointChannel3 != null)
            {
                measurementPoint3 = (MeasurementPointsEnum)(int)Model.SelectedMeasurementPointChannel3.Id;
            }
            MeasurementPointsEnum? measurementPoint4 = null;
            if (Model.SelectedMeasurementPointChannel4 != null)
            {
                measurementPoint4 = (MeasurementPointsEnum)(int)Model.SelectedMeasurementPointChannel4.Id;
            }
            if (StateMachine.ParameterFile.IsIOLinkDevice)
            {
                switch (StateMachine.ParameterFile.Module.ModuleType)
                {
                    case ModuleType.D1:
                        Request<IOLinkD1FPDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel3, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                    case ModuleType.DFP:
                        Request<IOLinkDFPDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel3, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                    case ModuleType.DFPD:
                        Request<DFPDDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel3, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                }
            }
            else
            {
                switch (StateMachine.ParameterFile.Module.ModuleType)
                {
                    case ModuleType.D1:
                        Request<D1FPDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel3, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                    case ModuleType.DFP:
                        Request<DFPDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel3, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                    case ModuleType.DFPD:
                        Request<DFPDDeviceViewModelOverlay>(new Action<Channel, MeasurementPointsEnum>(MeasurementPointFunc), Channel.Channel3, Model.ColorChannel1, Model.ColorChannel2, measurementPoint3, Model.ColorChannel3, measurementPoint4, Model.ColorChannel4);
                        break;
                }
            }
        }

        /// <summary>
        /// Also reached from the disconnect overlay, which is why it ends with a connection check.
        /// Cancelling the dialog writes nothing but still runs that check.
        /// </summary>
        private void Save()
        {
            ITranslationEngine translationEngine = Translation.Engine;
            // The default target is OscilloscopeData.csv inside the facade's save path, joined
            // with a backslash. FileInfo only splits the path into the dialog's initial directory
            // and file name, so the file does not need to exist yet.
            FileInfo appImagesPathFileInfo = new FileInfo(OscilloscopeSettingsFacade.GetSavePath() + "\\OscilloscopeData.csv");
            SaveFileDialog appImageSaveFileDialog = new SaveFileDialog
            {
                Filter = "CSV-Datei|*.csv",
                Title = translationEngine.TranslateString("SaveOscilloscopePathDialogTitle"),
                InitialDirectory = appImagesPathFileInfo.Directory.ToString(),
                FileName = appImagesPathFileInfo.Name
            };
            // The CSV is written only when the dialog is confirmed with a file name.
            if (appImageSaveFileDialog.ShowDialog() == DialogResult.OK && appImageSaveFileDialog.FileName != string.Empty )
            {
                OscilloscopeSettingsFacade.SaveOscilloscopeData(Model, appImageSaveFileDialog.FileName);
            }
            // If saving was reached after a disconnect, it goes on to the main screen, since the
            // screen can no longer acquire.
            if (!StateMachine.IsDeviceConnected)
            {
                OpenMainScreen();
            }
        }

        /// <summary>
        /// IsOverTime is set here and again in the MeasureOverTime case of StartOscilloscope, so it
        /// ends up true either way.
        /// </summary>
        private void StartOverTimeMeasurement()
        {
            Model.IsOverTime = true;
            StartOscilloscope(OscilloscopeModes.MeasureOverTime);
        }

        /// <summary>
        /// The device is told to stop only if it reports an active oscilloscope. The state reset at
        /// the end runs in every case, so Stop also clears a stale state when nothing is running.
        /// </summary>
        private void StopOscilloscope()
        {
            if (CommunicationFacadeSwitcher.CommunicationFacade.IsOscilloscopeActive())
            {
                // The UI stays locked until OnOscilloscopeModeChanged unlocks it after the device
                // reports the mode change.
                Model.IsUiLocked = true;
                CommunicationFacadeSwitcher.CommunicationFacade.StopOscilloscope();
                // Drops the model's references to the raw trigger buffers. The next Single or
                // Normal start allocates new lists and hands them to StateMachine.
                if (Model.TriggerDataTimestampData != null)
                {
                    Model.TriggerDataTimestampData = null;
                }

                if (Model.TriggerDataChannel1 != null)
                {
                    Model.TriggerDataChannel1 = null;
                }

                if (Model.TriggerDataChannel2 != null)
                {
                    Model.TriggerDataChannel2 = null;
                }

                if (Model.TriggerDataChannel3 != null)
                {
                    Model.TriggerDataChannel3 = null;
                }

                if (Model.TriggerDataChannel4 != null)
                {
                    Model.TriggerDataChannel4 = null;
                }

                // With mode None, the guards at the top of CheckTrigger and TriggerReached make
                // any later call to either one do nothing.
                Model.OscilloscopeMode = OscilloscopeModes.None;
            }

            // WasTriggered2 is kept, so a completed capture still shows as triggered after it
            // stops.
            if (Model.BlindOscilloscopeState != BlindOscilloscopeState.WasTriggered2)
            {
                Model.BlindOscilloscopeState = BlindOscilloscopeState.Idle;
            }
        }

        /// <summary>
        /// Callback passed only to StartTriggeredOscilloscope, so it runs in Single or Normal mode.
        /// It copies the completed window from the raw buffers into the display lists, then re-arms
        /// in Normal mode or stops in Single mode.
        /// </summary>
        private void TriggerReached()
        {
            // TriggerDataTimestampData is dereferenced here without a null check. StopOscilloscope
            // sets it to null, so this is only valid while a triggered capture is running.
            if ((Model.OscilloscopeMode != OscilloscopeModes.None) && Model.TriggerDataTimestampData.Count > 0)
            {
                // One more sample than there are divisions, so both edges of the grid get a point.
                // For example, scale 2 gives 21 samples.
                int unitCount = (10 * Model.SelectedXAxisScale) + 1;
                // The display lists are emptied before copying. ReduceListValuesTo copies only
                // from a raw buffer holding more than unitCount values, so a shorter buffer leaves
                // its display list empty.
                Model.TimestampData.Clear();
                Model.MeasurementDataChannel1.Clear();
                Model.MeasurementDataChannel2.Clear();
                Model.MeasurementDataChannel3.Clear();
                Model.MeasurementDataChannel4.Clear();
                ListValuesForTrigger(unitCount);
                if (Model.OscilloscopeMode == OscilloscopeModes.Normal)
                {
                    // Clearing the flag lets the next crossing found by CheckTrigger record a new
                    // window start in StateMachine.OscilloscopeTriggerReachedAt.
                    StateMachine.OscilloscopeTriggerReached = false;
                    Model.BlindOscilloscopeState = BlindOscilloscopeState.Observed;

                    // In Normal mode the raw buffers and the scan position are reset, so the
                    // acquisition keeps going and looks for the next trigger. The other modes stop
                    // after the first window.
                    Model.TriggerDataTimestampData.Clear();
                    Model.TriggerDataChannel1.Clear();
                    Model.TriggerDataChannel2.Clear();
                    Model.TriggerDataChannel3.Clear();
                    Model.TriggerDataChannel4.Clear();
                    _lastCheckPosition = 0;
                }
                else
                {
                    StopOscilloscope();
                }
                // Runs after both the Normal rearm and the Single stop, so a triggered capture
                // always ends with IsOverTime false.
                Model.IsOverTime = false;
            }
        }

        /// <summary>
        /// Windows only the timestamps and the four analog channels. Digital channel data goes
        /// straight into its ObservableCollections at start and is not touched here.
        /// </summary>
        private void ListValuesForTrigger(int minNumberofUnits)
        {
            ReduceListValuesTo(Model.TriggerDataTimestampData, minNumberofUnits, Model.TimestampData);
            ReduceListValuesTo(Model.TriggerDataChannel1, minNumberofUnits, Model.MeasurementDataChannel1);
            ReduceListValuesTo(Model.TriggerDataChannel2, minNumberofUnits, Model.MeasurementDataChannel2);
            ReduceListValuesTo(Model.TriggerDataChannel3, minNumberofUnits, Model.MeasurementDataChannel3);
            ReduceListValuesTo(Model.TriggerDataChannel4, minNumberofUnits, Model.MeasurementDataChannel4);
        }

        /// <summary>
        /// Copies at most numberOfValues items, starting at
        /// StateMachine.OscilloscopeTriggerReachedAt, into targetList. For example, with start 5,
        /// numberOfValues 21 and 40 source items, items 5 to 25 are copied. With 22 source items
        /// and start 5, only the 17 that remain are copied. A null source is skipped.
        /// </summary>
        private void ReduceListValuesTo<T>(IList<T> sourceList, int numberOfValues, IList<T> targetList)
        {
            if (sourceList != null && sourceList.Count > numberOfValues)
            {
                // Copies the window that starts at the stored trigger index. Nothing is copied
                // unless the source holds more values than the window needs, so the display keeps
                // its previous contents until then.
                List<T> removeRange = sourceList.Skip(StateMachine.OscilloscopeTriggerReachedAt).Take(numberOfValues).ToList();
                targetList.Clear();
                foreach (T value in removeRange)
                {
                    targetList.Add(value);
                }
            }
        }

        /// <summary>
        /// In-place version of ReduceListValuesTo, used by TimeIsUp. It uses the same start index
        /// and the same rule that the list must hold more than numberOfValues items.
        /// </summary>
        private void ReduceListValues<T>(IList<T> list, int numberOfValues)
        {
            if (list != null && list.Count > numberOfValues)
            {
                // The list is copied before it is cleared, because the deferred Skip/Take would
                // otherwise enumerate the emptied list.
                IEnumerable<T> removeRange = list.ToList().Skip(StateMachine.OscilloscopeTriggerReachedAt).Take(numberOfValues);
                list.Clear();
                foreach (T value in removeRange)
                {
                    list.Add(value);
                }
            }
        }

        /// <summary>
        /// Callback passed to StartTimedOscilloscope. It stops an active acquisition first, then
        /// trims each display list in place to the measurement-time window.
        /// </summary>
        private void TimeIsUp()
        {
            if (IsRunning)
            {
                StopOscilloscope();
            }
            // Keeps 100 samples per unit of measurement time, plus one. For example, a time of 3
            // keeps 301 values, starting at OscilloscopeTriggerReachedAt.
            int unitCount = 100 * Model.GetMeasurementTime() + 1;
            ReduceListValues(Model.TimestampData, unitCount);
            ReduceListValues(Model.MeasurementDataChannel1, unitCount);
            ReduceListValues(Model.MeasurementDataChannel2, unitCount);
            ReduceListValues(Model.MeasurementDataChannel3, unitCount);
            ReduceListValues(Model.MeasurementDataChannel4, unitCount);
        }

        /// <summary>
        /// Subscribed in StartOscilloscope and removed only in Dispose. Choosing Save here runs
        /// Save, which then moves to the main screen because the device is no longer connected.
        /// </summary>
        private void OnDeviceDisconnectedInOscilloscopeMode(object sender, EventArgs e)
        {
            // Offered when the device drops during acquisition: save the captured data, or go back
            // to the main screen. The second and third actions both return to the main screen.
            Request<ConfirmationYesNoOverlay>(() => { Save(); }, () => { OpenMainScreen(); }, () => { OpenMainScreen(); }, Translation.Engine.TranslateString("Save"), Translation.Engine.TranslateString("ReturnToMainPage"), string.Empty, Translation.Engine.TranslateString("DeviceDisconnectedTitle"), Translation.Engine.TranslateString("DeviceDisconnectedSave"), true, false, new ConfirmationYesNoOverlayModel());
        }

        /// <summary>
        /// Subscribed in Initialize. This fires for any disconnect, separately from the
        /// oscilloscope-mode disconnect event above.
        /// </summary>
        private void OnDeviceDisconnected(object sender, EventArgs e)
        {
            // Every choice resets the program mode to Normal. Only the first and third also leave
            // this screen.
            Request<ConfirmationYesNoOverlay>(() => { StateMachine.ProgramMode = ProgramMode.Normal; OpenMainScreen(); }, () => { StateMachine.ProgramMode = ProgramMode.Normal; }, () => { StateMachine.ProgramMode = ProgramMode.Normal; OpenMainScreen(); }, Translation.Engine.TranslateString("ReturnToMainPage"), string.Empty, string.Empty, Translation.Engine.TranslateString("DeviceDisconnectedTitle"), Translation.Engine.TranslateString("DeviceDisconnected"), false, false, new ConfirmationYesNoOverlayModel());
        }

        /// <summary>
        /// Navigates with RequestLast to MainScreenViewModel. GoToMainScreen, despite its name,
        /// requests Oscilloscope.
        /// </summary>
        private void OpenMainScreen()
        {
            RequestLast<MainScreenViewModel>();
        }

        /// <summary>
        /// Shared start path for all four modes. It locks the UI, clears the display data, sets the
        /// mode, rewires the disconnect handler, hands the collections to the StateMachine start
        /// method for the mode, and sends the measurement-point commands. The device start comes
        /// last.
        /// </summary>
        private void StartOscilloscope(OscilloscopeModes mode)
        {
            // Unlocked by OnOscilloscopeModeChanged once the device reports the mode change.
            Model.IsUiLocked = true;
            Model.MeasurementDataChannel1.Clear();
            Model.MeasurementDataChannel2.Clear();
            Model.MeasurementDataChannel3.Clear();
            Model.MeasurementDataChannel4.Clear();
            // Clears every digital channel the model has. The throwaway collections created below
            // for missing channels 9 to 12 are new and already empty.
            foreach (ObservableCollection<double?> observableCollection in Model.DigitalChannels.Select(x => x.DigitalMeasurementData))
            {
                observableCollection.Clear();
            }
            Model.TimestampData.Clear();
            // Set before the StateMachine start so the mode guards in CheckTrigger and
            // TriggerReached already pass when the first callback arrives.
            Model.OscilloscopeMode = mode;
            // Removing the handler before adding it keeps exactly one subscription across repeated
            // starts.
            StateMachine.DeviceDisconnectedInOscilloscopeMode -= OnDeviceDisconnectedInOscilloscopeMode;
            StateMachine.DeviceDisconnectedInOscilloscopeMode += OnDeviceDisconnectedInOscilloscopeMode;
            switch (mode)
            {
                // Auto mode writes straight into the display lists and passes no trigger or timer
                // callback, so it runs until stopped.
                case OscilloscopeModes.Auto:
                    Model.IsOverTime = false;
                    if (Model.BlindOscilloscopeState != BlindOscilloscopeState.Automatic)
                    {
                        Model.BlindOscilloscopeState = BlindOscilloscopeState.Automatic;
                    }
                    // Digital channels 0 to 8 must exist, or the index access throws. Channels 9
                    // to 12 are optional, and a throwaway collection is passed in place of each
                    // one that is missing.
                    StateMachine.StartAutoOscilloscope(
                        mode,
                        Model.MeasurementDataChannel1,
                        Model.MeasurementDataChannel2,
                        Model.MeasurementDataChannel3,
                        Model.MeasurementDataChannel4,
                        Model.DigitalChannels[0].DigitalMeasurementData,
                        Model.DigitalChannels[1].DigitalMeasurementData,
                        Model.DigitalChannels[2].DigitalMeasurementData,
                        Model.DigitalChannels[3].DigitalMeasurementData,
                        Model.DigitalChannels[4].DigitalMeasurementData,
                        Model.DigitalChannels[5].DigitalMeasurementData,
                        Model.DigitalChannels[6].DigitalMeasurementData,
                        Model.DigitalChannels[7].DigitalMeasurementData,
                        Model.DigitalChannels[8].DigitalMeasurementData,
                        Model.DigitalChannels.Count >= 10 ? Model.DigitalChannels[9].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.DigitalChannels.Count >= 11 ? Model.DigitalChannels[10].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.DigitalChannels.Count >= 12 ? Model.DigitalChannels[11].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.DigitalChannels.Count >= 13 ? Model.DigitalChannels[12].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.TimestampData);
                    break;
                // Timed mode also writes straight into the display lists. StateMachine receives
                // TimeIsUp and Model.GetMeasurementTime(), and TimeIsUp trims the lists when it
                // runs.
                case OscilloscopeModes.MeasureOverTime:
                    Model.IsOverTime = true;
                    if (Model.BlindOscilloscopeState != BlindOscilloscopeState.Idle)
                    {
                        Model.BlindOscilloscopeState = BlindOscilloscopeState.Idle;
                    }
                    StateMachine.StartTimedOscilloscope(
                        mode,
                        Model.MeasurementDataChannel1,
                        Model.MeasurementDataChannel2,
                        Model.MeasurementDataChannel3,
                        Model.MeasurementDataChannel4,
                        Model.DigitalChannels[0].DigitalMeasurementData,
                        Model.DigitalChannels[1].DigitalMeasurementData,
                        Model.DigitalChannels[2].DigitalMeasurementData,
                        Model.DigitalChannels[3].DigitalMeasurementData,
                        Model.DigitalChannels[4].DigitalMeasurementData,
                        Model.DigitalChannels[5].DigitalMeasurementData,
                        Model.DigitalChannels[6].DigitalMeasurementData,
                        Model.DigitalChannels[7].DigitalMeasurementData,
                        Model.DigitalChannels[8].DigitalMeasurementData,
                        Model.DigitalChannels.Count >= 10 ? Model.DigitalChannels[9].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.DigitalChannels.Count >= 11 ? Model.DigitalChannels[10].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.DigitalChannels.Count >= 12 ? Model.DigitalChannels[11].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.DigitalChannels.Count >= 13 ? Model.DigitalChannels[12].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.TimestampData, () => TimeIsUp(), Model.GetMeasurementTime());
                    break;
                // Single and Normal share this setup. The mode value passed on and the checks in
                // CheckTrigger and TriggerReached decide whether the run re-arms or stops after a
                // window.
                case OscilloscopeModes.Single:
                case OscilloscopeModes.Normal:
                    Model.IsOverTime = false;
                    // Triggered modes collect into fresh raw buffers and not into the display
                    // lists. The display lists are filled from these buffers only when a trigger
                    // window completes.
                    Model.TriggerDataChannel1 = new List<double?>();
                    Model.TriggerDataChannel2 = new List<double?>();
                    Model.TriggerDataChannel3 = new List<double?>();
                    Model.TriggerDataChannel4 = new List<double?>();
                    Model.TriggerDataTimestampData = new List<DateTime>();
                    // Every triggered run starts in Observed. CheckTrigger moves it to Observed2,
                    // WasTriggered and WasTriggered2 as samples arrive.
                    Model.BlindOscilloscopeState = BlindOscilloscopeState.Observed;
                    // Scanning restarts from the beginning of the new buffers. CheckTrigger raises
                    // this to the pre-trigger count before its first scan.
                    _lastCheckPosition = 0;
                    // CheckTrigger is passed so the incoming samples can be tested against the
                    // trigger level, and TriggerReached is passed to copy out a completed window.
                    StateMachine.StartTriggeredOscilloscope(
                        mode,
                        Model.TriggerDataChannel1,
                        Model.TriggerDataChannel2,
                        Model.TriggerDataChannel3,
                        Model.TriggerDataChannel4,
                        Model.DigitalChannels[0].DigitalMeasurementData,
                        Model.DigitalChannels[1].DigitalMeasurementData,
                        Model.DigitalChannels[2].DigitalMeasurementData,
                        Model.DigitalChannels[3].DigitalMeasurementData,
                        Model.DigitalChannels[4].DigitalMeasurementData,
                        Model.DigitalChannels[5].DigitalMeasurementData,
                        Model.DigitalChannels[6].DigitalMeasurementData,
                        Model.DigitalChannels[7].DigitalMeasurementData,
                        Model.DigitalChannels[8].DigitalMeasurementData,
                        Model.DigitalChannels.Count >= 10 ? Model.DigitalChannels[9].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.DigitalChannels.Count >= 11 ? Model.DigitalChannels[10].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.DigitalChannels.Count >= 12 ? Model.DigitalChannels[11].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.DigitalChannels.Count >= 13 ? Model.DigitalChannels[12].DigitalMeasurementData : new ObservableCollection<double?>(),
                        Model.TriggerDataTimestampData,
                        () => TriggerReached(),
                        () => CheckTrigger());
                    break;
            }
            if (Model != null)
            {
                // These measurement-point commands are sent before StartOscilloscope below, so the
                // device already has the selected points when acquisition begins.
                if (StateMachine.ParameterFile.IsIOLinkDevice)
                {
                    IOLinkParameterValueConverterSet ioLinkParameterValueConverterSet = new IOLinkParameterValueConverterSet();
                    if (Model.SelectedMeasurementPointChannel3 != null)
                    {
                        // On IO-Link devices the measurement-point selection is written through
                        // parameters "3516" and "3517", converted to the parameter's IO-Link data
                        // type. If either parameter is missing or is not a RangeParameterModel,
                        // the call throws.
                        RangeParameterModel measurementPointsU2 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "3516") as RangeParameterModel;
                        string measurementPointsU2Value = ioLinkParameterValueConverterSet.ReverseConvertRangeValue(Model.SelectedMeasurementPointChannel3.Id, measurementPointsU2.IOLinkDataType);
                        StateMachine.SelectedMeasurementPoint3Name = Model.SelectedMeasurementPointChannel3.Text;
                        // The command is the parameter name, "=", and the converted value. The
                        // display name is stored on StateMachine before sending.
                        CommunicationFacadeSwitcher.CommunicationFacade.SendCommand(measurementPointsU2.Name + "=" + measurementPointsU2Value);
                    }
                    if (Model.SelectedMeasurementPointChannel4 != null)
                    {
                        RangeParameterModel measurementPointsU3 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "3517") as RangeParameterModel;
                        string measurementPointsU3Value = ioLinkParameterValueConverterSet.ReverseConvertRangeValue(Model.SelectedMeasurementPointChannel4.Id, measurementPointsU3.IOLinkDataType);
                        StateMachine.SelectedMeasurementPoint4Name = Model.SelectedMeasurementPointChannel4.Text;
                        CommunicationFacadeSwitcher.CommunicationFacade.SendCommand(measurementPointsU3.Name + "=" + measurementPointsU3Value);
                    }
                }
                else
                {
                    if (Model.SelectedMeasurementPointChannel3 != null)
                    {
                        // On other devices the measurement point is sent as a plain "U2=<id>" or
                        // "U3=<id>" command.
                        CommunicationFacadeSwitcher.CommunicationFacade.SendCommand(string.Format("U2={0}", Model.SelectedMeasurementPointChannel3.Id));
                        StateMachine.SelectedMeasurementPoint3Name = Model.SelectedMeasurementPointChannel3.Text;
                    }
                    if (Model.SelectedMeasurementPointChannel4 != null)
                    {
                        CommunicationFacadeSwitcher.CommunicationFacade.SendCommand(string.Format("U3={0}", Model.SelectedMeasurementPointChannel4.Id));
                        StateMachine.SelectedMeasurementPoint4Name = Model.SelectedMeasurementPointChannel4.Text;
                    }
                }
            }
            // The device is started only after the buffers, handlers and measurement points are in
            // place, so that the first samples land in the new buffers.
            CommunicationFacadeSwitcher.CommunicationFacade.StartOscilloscope();
            // IsRunning reads the device's state directly, so its bindings are refreshed by hand.
            OnPropertyChanged(() => IsRunning);
        }

        /// <summary>
        /// Always restarts at zoom 1. The Single case in StartOscilloscope also sets IsOverTime to
        /// false again.
        /// </summary>
        private void StartSingleSequence()
        {
            Zoom = 1;
            Model.IsOverTime = false;
            StartOscilloscope(OscilloscopeModes.Single);
        }

        /// <summary>
        /// Callback passed to StartTriggeredOscilloscope. Each call picks up the selected channel's
        /// raw buffer from where the last call stopped: first it looks for an edge crossing, then,
        /// once one is found, it waits until a full window lies past it. The result goes to
        /// StateMachine.OscilloscopeTriggerReached and OscilloscopeTriggerReachedAt, which
        /// TriggerReached reads.
        /// </summary>
        private void CheckTrigger()
        {
            if ((Model != null) && Model.OscilloscopeMode != OscilloscopeModes.None )
            {
                IList<double?> channelTriggerData;
                // These defaults (offset 0, scale 1, no inversion) apply only when no known
                // channel is selected. In that case the buffer is empty and no comparison is made.
                double offset = 0;
                double percentPerDivValue = 1;
                double invert = 1;
                if (Model.SelectedChannel.HasValue)
                {
                    switch (Model.SelectedChannel.Value)
                    {
                        case OscilloscopeChannels.Channel1:
                            {
                                channelTriggerData = Model.TriggerDataChannel1;
                                offset = Model.OffsetChannel1;
                                percentPerDivValue = Model.SelectedPercentPerDivChannel1;
                                invert = Model.InvertChannel1 ? -1 : 1;
                                break;
                            }
                        case OscilloscopeChannels.Channel2:
                            {
                                channelTriggerData = Model.TriggerDataChannel2;
                                offset = Model.OffsetChannel2;
                                percentPerDivValue = Model.SelectedPercentPerDivChannel2;
                                invert = Model.InvertChannel2 ? -1 : 1;
                                break;
                            }
                        case OscilloscopeChannels.Channel3:
                            {
                                channelTriggerData = Model.TriggerDataChannel3;
                                offset = Model.OffsetChannel3;
                                percentPerDivValue = Model.SelectedPercentPerDivChannel3;
                                invert = Model.InvertChannel3 ? -1 : 1;
                                break;
                            }
                        case OscilloscopeChannels.Channel4:
                            {
                                channelTriggerData = Model.TriggerDataChannel4;
                                offset = Model.OffsetChannel4;
                                percentPerDivValue = Model.SelectedPercentPerDivChannel4;
                                invert = Model.InvertChannel4 ? -1 : 1;
                                break;
                            }
                        default:
                            {
                                channelTriggerData = new ObservableCollection<double?>();
                                break;
                            }
                    }
                }
                else
                {
                    channelTriggerData = new ObservableCollection<double?>();
                }

                double yAxisPercent = percentPerDivValue * 100;
                // The window length in samples, without the extra edge sample. For scale 2 this is
                // 20, while TriggerReached copies up to 21 values.
                int xAxisDivsMinus1 = 10 * Model.SelectedXAxisScale;
                // Pre-trigger sample count: the full window minus the samples that lie right of
                // the trigger marker. With scale 2 and TriggerPosition 0, this is 20 - round(2*5)
                // = 10, so the trigger may only fire from sample 10 on. TriggerPosition -5 gives
                // 0, and +5 gives 20.
                int triggerXAxisScale = xAxisDivsMinus1 - (int)Math.Round(Model.SelectedXAxisScale * (((-1) * Model.TriggerPosition) + 5));
                // Second phase. A crossing has already been recorded on an earlier call, and only
                // the buffer length is checked against the window length now.
                if (Model.BlindOscilloscopeState == BlindOscilloscopeState.WasTriggered)
                {
                    // After a trigger, waits until a full window of samples exists past the
                    // recorded start. Only then is the capture marked complete, and TriggerReached
                    // copies the window out.
                    if ((channelTriggerData.ToList().Count - StateMachine.OscilloscopeTriggerReachedAt) >= xAxisDivsMinus1)
                    {
                        StateMachine.OscilloscopeTriggerReached = true;
                        if (Model.OscilloscopeMode == OscilloscopeModes.Single || Model.OscilloscopeMode == OscilloscopeModes.Normal)
                        {
                            Model.BlindOscilloscopeState = BlindOscilloscopeState.WasTriggered2;
                            // Moves the scan position past the captured window, so the next
                            // trigger search in Normal mode starts after it.
                            _lastCheckPosition = StateMachine.OscilloscopeTriggerReachedAt + xAxisDivsMinus1;
                        }
                    }
                }
                else
                {
                    // Converts the trigger level from display units into raw sample units. The
                    // channel offset is removed, the result is scaled by percent per div times
                    // 100, and the sign flips for inverted channels. For example, level 1.5 with
                    // offset 0.5, 0.2 per div and no inversion gives 1.0 * 20 = 20.
                    double triggerValue = (Model.TriggerLevel - offset) * yAxisPercent * invert;
                    // The state checks rely on the declared order of BlindOscilloscopeState
                    // values, so the state only moves forward. With a pre-trigger count of 10, a
                    // buffer of 4 samples gives Observed and 12 samples give Observed2.
                    if (channelTriggerData.ToList().Count < triggerXAxisScale && Model.BlindOscilloscopeState < BlindOscilloscopeState.Observed)
                    {
                        Model.BlindOscilloscopeState = BlindOscilloscopeState.Observed;
                    }

                    if (channelTriggerData.ToList().Count >= triggerXAxisScale && Model.BlindOscilloscopeState < BlindOscilloscopeState.Observed2)
                    {
                        Model.BlindOscilloscopeState = BlindOscilloscopeState.Observed2;
                    }

                    // No search happens until the buffer holds at least the pre-trigger samples,
                    // so a window can always reach back that far before the crossing.
                    if (channelTriggerData.ToList().Count >= triggerXAxisScale)
                    {
                        // Never scans before the pre-trigger count. A crossing found earlier would
                        // make the window start index negative.
                        if (_lastCheckPosition <= triggerXAxisScale)
                        {
                            _lastCheckPosition = triggerXAxisScale;
                        }
                        // Resumes scanning at _lastCheckPosition, so samples already tested on
                        // earlier calls are not tested again. The position moves forward even when
                        // a sample pair is skipped.
                        for (int i = _lastCheckPosition; i < channelTriggerData.ToList().Count; i++)
                        {
                            _lastCheckPosition += 1;
                            // The pre-trigger count can be 0 when TriggerPosition is -5, in which
                            // case the scan starts at index 0. Sample 0 has no predecessor and is
                            // skipped.
                            if (i > 0)
                            {
                                // A null sample on either side of a pair means that pair cannot
                                // trigger. The scan position still moves past it.
                                if (channelTriggerData[i - 1].HasValue && channelTriggerData[i].HasValue)
                                {
                                    // A crossing needs two consecutive non-null samples that
                                    // straddle the trigger value in the selected edge direction.
                                    // On a rising edge the previous sample is below the value and
                                    // the current one is at or above it. A sample that exactly
                                    // equals the value only counts as the second of the pair.
                                    if (!((Model.SelectedFlankIsPositive && channelTriggerData[i].Value >= triggerValue && triggerValue > channelTriggerData[i - 1].Value) || (!Model.SelectedFlankIsPositive && channelTriggerData[i].Value <= triggerValue && triggerValue < channelTriggerData[i - 1].Value)))
                                    {
                                        continue;
                                    }
                                    // For example, a crossing at i = 25 with a pre-trigger count
                                    // of 10 stores 15 as the window start.
                                    if (!StateMachine.OscilloscopeTriggerReached)
                                    {
                                        Model.BlindOscilloscopeState = BlindOscilloscopeState.WasTriggered;
                                        // Stores the index where the capture window starts, which
                                        // is the crossing index minus the pre-trigger count.
                                        // ReduceListValuesTo later skips to this index. Only the
                                        // first crossing is recorded, because later crossings are
                                        // ignored while OscilloscopeTriggerReached is set.
                                        StateMachine.OscilloscopeTriggerReachedAt = i - triggerXAxisScale;
                                    }
                                    // If the buffer already extends a full window past the start,
                                    // the capture completes in this same call. With start 15 at
                                    // scale 2, that needs a count of at least 35; otherwise the
                                    // WasTriggered branch checks again on later calls.
                                    if ((channelTriggerData.ToList().Count - StateMachine.OscilloscopeTriggerReachedAt) >= xAxisDivsMinus1)
                                    {
                                        StateMachine.OscilloscopeTriggerReached = true;
                                        if (Model.OscilloscopeMode == OscilloscopeModes.Single || Model.OscilloscopeMode == OscilloscopeModes.Normal)
                                        {
                                            Model.BlindOscilloscopeState = BlindOscilloscopeState.WasTriggered2;
                                            break;
                                        }
                                    }
                                    // Scanning stops at the first crossing. _lastCheckPosition was
                                    // already advanced past i, so the next call resumes after it,
                                    // and WasTriggered now sends that call to the length check
                                    // instead.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The model flags are checked in the order Automatic, FreeRun, Normal, and free run maps
        /// to MeasureOverTime. If none is set, nothing starts, although Zoom and IsOverTime have
        /// already been reset.
        /// </summary>
        private void StartRepeatingOscilloscope()
        {
            Zoom = 1;
            Model.IsOverTime = false;
            if (Model.IsAutomatic)
            {
                StartOscilloscope(OscilloscopeModes.Auto);
            }
            else if (Model.IsFreeRun)
            {
                StartOscilloscope(OscilloscopeModes.MeasureOverTime);
            }
            else if (Model.IsNormal)
            {
                StartOscilloscope(OscilloscopeModes.Normal);
            }
        }

        public bool OsciStartStopCanBeClicked
        {
            // Start/Stop stays clickable while running, so a capture can always be stopped.
            // Otherwise at least one channel must be shown.
            get => IsRunning || Model.ShowAnyDigitalChannels || Model.ShowChannel1 || Model.ShowChannel2 || Model.ShowChannel3 || Model.ShowChannel4;
        }

        /// <summary>
        /// Asks the device on every read, so the value is not cached. StartOscilloscope and
        /// OnOscilloscopeModeChanged raise its change notification by hand.
        /// </summary>
        public bool IsRunning
        {
            get => CommunicationFacadeSwitcher.CommunicationFacade.IsOscilloscopeActive();
        }

        /// <summary>
        /// Subscribed in Initialize. OsciSpeed is copied only when event args are supplied, but the
        /// UI is unlocked in every case.
        /// </summary>
        private void OnOscilloscopeModeChanged(object sender, OsciModeChangedTypeEventArgs e)
        {
            OnPropertyChanged(() => IsRunning);
            if (e != null)
            {
                Model.OsciSpeed = e.OsciSpeed;
            }
            // Unlocks the UI once the device confirms that the start or stop took effect.
            Model.IsUiLocked = false;
        }

        public void ChangeViewFunc(ControlType controlType)
        {
            
        }

        /// <summary>
        /// Navigates with RequestLast to Oscilloscope.
        /// </summary>
        public void GoToMainScreen()
        {
            RequestLast<Oscilloscope>();
        }

        /// <summary>
        /// Stops an active acquisition before navigating, so leaving this screen does not leave the
        /// device acquiring.
        /// </summary>
        public void Close()
        {
            if (IsRunning)
            {
                StopOscilloscope();
            }
            GoToMainScreen();
        }


        /// <summary>
        /// Translated text for the current BlindOscilloscopeState. The BlindOscilloscopeState block
        /// in OnModelPropertyChanged refreshes it.
        /// </summary>
        public string DisplayOscilloscopeState
        {
            get => Translation.Engine.TranslateEnum(Model.BlindOscilloscopeState);
        }

        /// <summary>
        /// Every event subscribed in Initialize and StartOscilloscope is removed here, so
        /// StateMachine does not keep this instance alive.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {
            base.Dispose(isDisposing);
            StateMachine.DeviceDisconnected -= OnDeviceDisconnected;
            StateMachine.DeviceDisconnectedInOscilloscopeMode -= OnDeviceDisconnectedInOscilloscopeMode;
            StateMachine.OscilloscopeModeChanged -= OnOscilloscopeModeChanged;
            StateMachine.ProgramModeChanged -= OnProgramModeChanged;
        }

        #region Resourcen

        /// <summary>
        /// Static commands resolved through GetResource. RegisterCommands links each one to its
        /// handler in Initialize, and Zoom is the only one with a can-execute check.
        /// </summary>
        public static ICommand ZoomCommand { get => GetResource<ICommand>(); }
        public static ICommand CloseDeviceCommand { get => GetResource<ICommand>(); }
        public static ICommand SaveCommand { get => GetResource<ICommand>(); }
        public static ICommand SaveAsCsvCommand { get => GetResource<ICommand>(); }
        public static ICommand StartOscilloscopeCommand { get => GetResource<ICommand>(); }
        public static ICommand StartSingleSequenceCommand { get => GetResource<ICommand>(); }
        public static ICommand StopCommand { get => GetResource<ICommand>(); }
        public static ICommand StartOverTimeMeasurementCommand { get => GetResource<ICommand>(); }
        public static ICommand InfoChannel3Command { get => GetResource<ICommand>(); }
        public static ICommand InfoChannel4Command { get => GetResource<ICommand>(); }

        #endregion
   }
}
