/*
 * Builds and maintains the settings model behind an oscilloscope view with four analog channels
 * and a set of digital channels, and writes captured samples to a file through the oscilloscope
 * data service. InitModel resets the option lists, default selections, colours and sample buffers,
 * then calls Refresh. While a device is connected, Refresh refills the measurement-point lists
 * from the parameter file, reapplies enable flags driven by parameters and restores earlier
 * selections by Id. While no device is connected, Refresh falls back to InitModel. Both InitModel
 * and the connected branch of Refresh call SetNamesAndParameterDisplays, which sizes the digital
 * channel list and sets names and visibility from the IO-Link flag and the module type. A static
 * flag, set only around InitModel's call to Refresh, keeps those two methods from calling each
 * other without end.
 */
using AutoMapper;
using GalraVia.Business.Wpf.Interfaces;
using GalraVia.Data;
using GalraVia.Entities.FileSystem;
using GalraVia.Hardware;
using GalraVia.Models.DataModels;
using GalraVia.Models.Wpf.DataModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using LanriRen.QUALARO.Core.Services;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Wpf.Translation;
using GalraVia.Business.Services;
using System.IO;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Components.Controls.Elements;
using GalraVia.Models.Wpf.Oscilloscope;

namespace GalraVia.Business.Wpf.Implementation
{
    /// <summary>
    /// Works on a caller-supplied OscilloscopeSettingsModel and returns that same instance from
    /// InitModel and Refresh, so callers may keep using either the argument or the result.
    /// </summary>
    public class OscilloscopeSettingsFacade : AbstractBusinessFacade, IOscilloscopeSettingsFacade
    {
        private GalraVia.Business.Services.DeviceModelService _deviceModelService;
        private GalraVia.Business.Services.OscilloscopeDataService _oscilloscopeDataService;
        /// <summary>
        /// Read on every GetSavePath call, so a changed save path in the settings takes effect
        /// without rebuilding the facade.
        /// </summary>
        private readonly SettingsService _settingService;
        private readonly ITranslationEngine _translationEngine;
        /// <summary>
        /// Static, so it is shared by every instance of this facade. It is true only while
        /// InitModel's own call to Refresh runs. It tells Refresh not to call InitModel back when
        /// no device is connected, which would otherwise recurse until the stack overflows.
        /// </summary>
        private static bool _refreshFromInit = false;
        public OscilloscopeSettingsFacade(IUnitOfWorkFactory unitOfWorkFactory, IApplicationServiceContext serviceContext, IMapper mappingEngine, GalraVia.Business.Services.DeviceModelService deviceModelService, GalraVia.Business.Services.OscilloscopeDataService oscilloscopeDataService, GalraVia.Business.Services.SettingsService settingsService) : base(unitOfWorkFactory, serviceContext, mappingEngine)
        {
            // The translation engine comes from the shared static Translation.Engine rather than
            // from the constructor arguments, so every facade uses the same engine.
            _translationEngine = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            _deviceModelService = deviceModelService;
            _oscilloscopeDataService = oscilloscopeDataService;
            _settingService = settingsService;
        }

        /// <summary>
        /// Resets the model to its defaults for the connected device and the given parameter file,
        /// then runs Refresh once with the recursion guard set. The X-axis option keys are
        /// multiples of the device cycle time, and the labels are the resulting times.
        /// Measurement-point lists, channel visibility, per-division scales, sample buffers and
        /// colours are all replaced, so any captured data in the model is discarded.
        /// </summary>
        public OscilloscopeSettingsModel InitModel(OscilloscopeSettingsModel model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {
            model.XAxisScaleOptions = new ObservableCollection<KeyValuePair<int, string>>();
            // A cycle time of 0 makes the method return at once with an empty X-axis list. The
            // measurement points, digital channels, buffers and colours are then left exactly as
            // the caller passed them.
            int cycletime = stateMachine.GetDeviceOscilloscopeSpeed();
            if (cycletime == 0)
            {
                return model;
            }
            // Each short time base is offered only when the cycle time divides it. For cycle time
            // 10: 1×10=10ms, 2×10=20ms and 5×10=50ms are all listed. For 20: the 10ms entry is
            // skipped, 20ms stays, and 50ms is skipped because 50 % 20 = 10. For 25: only 50ms is
            // added, since 50 % 25 = 0. From 100ms upward the entries are always added.
            if (cycletime <= 10)
            {
                model.XAxisScaleOptions.Add(new KeyValuePair<int, string>(1, "10ms")); //XAchse Werte sind Faktoren für die Zykluszeit
            }
            if (cycletime <= 20)
            {
                model.XAxisScaleOptions.Add(new KeyValuePair<int, string>(2, "20ms"));
            }
            if (cycletime != 0 && 50 % cycletime == 0)
            {
                model.XAxisScaleOptions.Add(new KeyValuePair<int, string>(5, "50ms"));
            }
            model.XAxisScaleOptions.Add(new KeyValuePair<int, string>(10, "100ms"));
            model.XAxisScaleOptions.Add(new KeyValuePair<int, string>(20, "200ms"));
            model.XAxisScaleOptions.Add(new KeyValuePair<int, string>(50, "500ms"));
            model.XAxisScaleOptions.Add(new KeyValuePair<int, string>(100, "1s"));
            model.XAxisScaleOptions.Add(new KeyValuePair<int, string>(200, "2s"));
            model.XAxisScaleOptions.Add(new KeyValuePair<int, string>(500, "5s"));
            // Factor 50 is the 500ms entry. It is always present because it is added
            // unconditionally above.
            model.SelectedXAxisScale = 50;

            // An existing collection is cleared rather than replaced, so views bound to the same
            // ObservableCollection instance keep seeing updates.
            if (model.MeasurementPointsU2 == null)
            {
                model.MeasurementPointsU2 = new ObservableCollection<MeasurementPointDataModel>();
            }
            else
            {
                model.MeasurementPointsU2.Clear();
            }

            // IO-Link devices fill the first list from the parameter named by
            // IOLinkCommunicationFacade.MeasurementPointAParameter. Other devices fill it from
            // "U2". The list keeps its U2 name in both cases.
            if (parameterFile.IsIOLinkDevice)
            {
                foreach (var measurementPoint in parameterFile.GetMeasurementPoints(programMode, IOLinkCommunicationFacade.MeasurementPointAParameter))
                {
                    model.MeasurementPointsU2.Add(measurementPoint);
                }
            }
            else
            {
                foreach (var measurementPoint in parameterFile.GetMeasurementPoints(programMode, "U2"))
                {
                    model.MeasurementPointsU2.Add(measurementPoint);
                }
            }

            if (model.MeasurementPointsU3 == null)
            {
                model.MeasurementPointsU3 = new ObservableCollection<MeasurementPointDataModel>();
            }
            else
            {
                model.MeasurementPointsU3.Clear();
            }

            if (parameterFile.IsIOLinkDevice)
            {
                foreach (var measurementPoint in parameterFile.GetMeasurementPoints(programMode, IOLinkCommunicationFacade.MeasurementPointBParameter))
                {
                    model.MeasurementPointsU3.Add(measurementPoint);
                }
            }
            else
            {
                foreach (var measurementPoint in parameterFile.GetMeasurementPoints(programMode, "U3"))
                {
                    model.MeasurementPointsU3.Add(measurementPoint);
                }
            }

            if (model.MeasurementPointsU2.Count > 0)
            {
                // Channel 3 defaults to the first entry of the first list. If that list is empty,
                // the selection keeps whatever the model already held.
                model.SelectedMeasurementPointChannel3 = model.MeasurementPointsU2[0];
            }

            // Channel 4 defaults to the second entry (index 1), so the list needs at least two
            // points. With zero or one point, the selection keeps its previous value.
            if (model.MeasurementPointsU3.Count > 1)
            {
                model.SelectedMeasurementPointChannel4 = model.MeasurementPointsU3[1];
            }

            if (model.FlankIsPositiveOptions == null)
            {
                model.FlankIsPositiveOptions = new ObservableCollection<KeyValuePair<bool, string>>();
            }
            else
            {
                model.FlankIsPositiveOptions.Clear();
            }

            // The bool key is the selected flank direction. The text is a fixed label and is not
            // translated.
            model.FlankIsPositiveOptions.Add(new KeyValuePair<bool, string>(true, "positive"));
            model.FlankIsPositiveOptions.Add(new KeyValuePair<bool, string>(false, "negative"));

            model.SelectedFlankIsPositive = true;

            if (model.PercentagePerDivOptions == null)
            {
                model.PercentagePerDivOptions = new ObservableCollection<KeyValuePair<double, string>>();
            }
            else
            {
                model.PercentagePerDivOptions.Clear();
            }
            // Keys are fractions, so 0.5 means 50% per division. The defaults set a few lines
            // below use 0.5, which matches the "50%" entry.
            model.PercentagePerDivOptions.Add(new KeyValuePair<double, string>(0.01, "1%"));
            model.PercentagePerDivOptions.Add(new KeyValuePair<double, string>(0.02, "2%"));
            model.PercentagePerDivOptions.Add(new KeyValuePair<double, string>(0.05, "5%"));
            model.PercentagePerDivOptions.Add(new KeyValuePair<double, string>(0.10, "10%"));
            model.PercentagePerDivOptions.Add(new KeyValuePair<double, string>(0.20, "20%"));
            model.PercentagePerDivOptions.Add(new KeyValuePair<double, string>(0.50, "50%"));
            model.PercentagePerDivOptions.Add(new KeyValuePair<double, string>(1, "100%"));
            model.PercentagePerDivOptions.Add(new KeyValuePair<double, string>(2, "200%"));

            model.TriggerPosition = 0d;
            model.ShowChannel1 = true;
            model.ShowChannel2 = true;
            model.ShowChannel3 = true;
            model.ShowChannel4 = true;
            // Called before Refresh so that DigitalChannels exists with the right count before
            // Refresh writes the Enabled flags of channels 0–3. A null Module is passed on as a
            // null module type, which takes the default branch.
            SetNamesAndParameterDisplays(model, parameterFile.Module?.ModuleType, parameterFile.IsIOLinkDevice);

            model.SelectedPercentPerDivChannel1 = 0.5;
            model.SelectedPercentPerDivChannel2 = 0.5;
            model.SelectedPercentPerDivChannel3 = 0.5;
            model.SelectedPercentPerDivChannel4 = 0.5;

            // Fresh buffers drop any earlier capture. SaveOscilloscopeData walks TimestampData and
            // reads these channel lists by the same index.
            model.MeasurementDataChannel1 = new ObservableCollection<double?>();
            model.MeasurementDataChannel2 = new ObservableCollection<double?>();
            model.MeasurementDataChannel3 = new ObservableCollection<double?>();
            model.MeasurementDataChannel4 = new ObservableCollection<double?>();
            model.TimestampData = new List<DateTime>();

            model.ColorChannel1 = Color.Red;
            model.ColorChannel2 = Color.Green;
            model.ColorChannel3 = Color.Blue;
            model.ColorChannel4 = Color.Orange;

            model.IsOverTime = false;
            model.BlindOscilloscopeState = BlindOscilloscopeState.Open;

            // The guard is cleared only after Refresh returns normally. If Refresh throws, the
            // static flag stays true for later calls.
            _refreshFromInit = true;
            // If a device is connected, Refresh rebuilds the measurement-point lists a second time
            // and reapplies the parameter-driven enable flags, keeping the selections made above
            // by their Id. If not, the guard makes it return the model unchanged.
            model = this.Refresh(model, parameterFile, programMode, stateMachine);
            _refreshFromInit = false;

            // Built after Refresh, so this list is not touched by Refresh's rebuild. Labels come
            // from translation keys.
            if (model.ChannelOptions == null)
            {
                model.ChannelOptions = new ObservableCollection<KeyValuePair<OscilloscopeChannels, string>>();
            }
            else
            {
                model.ChannelOptions.Clear();
            }

            model.ChannelOptions.Add(new KeyValuePair<OscilloscopeChannels, string>(OscilloscopeChannels.Channel1, new TranslatedString("Channel1").Text));
            model.ChannelOptions.Add(new KeyValuePair<OscilloscopeChannels, string>(OscilloscopeChannels.Channel2, new TranslatedString("Channel2").Text));
            model.ChannelOptions.Add(new KeyValuePair<OscilloscopeChannels, string>(OscilloscopeChannels.Channel3, new TranslatedString("Channel3").Text));
            model.ChannelOptions.Add(new KeyValuePair<OscilloscopeChannels, string>(OscilloscopeChannels.Channel4, new TranslatedString("Channel4").Text));
            // Picks the first key, Channel1. FirstOrDefault would yield the enum default only if
            // the list were empty, which cannot happen right after the four adds.
            model.SelectedChannel = model.ChannelOptions.Select(x => x.Key).FirstOrDefault();

            return model;
        }

        /// <summary>
        /// Replaces DigitalChannels with a new list: 13 entries for IO-Link devices, 9 otherwise.
        /// Each entry starts hidden, black and with an empty sample buffer. Any Show choices or
        /// samples in the old list are lost.
        /// </summary>
        private void CreateDigitalChannelsList(GalraVia.Models.Wpf.Oscilloscope.OscilloscopeSettingsModel model, bool isIOLinkDevice)
        {
            model.DigitalChannels = new ObservableCollection<DigitalChannel>();
            var numDigitalC = 9;
            if (isIOLinkDevice)
            {
                numDigitalC = 13;
            }

            for (int i = 0; i < numDigitalC; i++)
            {
                model.DigitalChannels.Add(new DigitalChannel() { Show = false, DigitalMeasurementData = new ObservableCollection<double?>(), Color = Color.Black });
            }
        }

        /// <summary>
        /// Sets the two analog channel names, channel visibility and the source lists for the
        /// channel 3 and 4 dropdowns from the device kind. The digital channels are set up first.
        /// </summary>
        private void SetNamesAndParameterDisplays(OscilloscopeSettingsModel model, ModuleType? moduleType, bool isIOLinkDevice)
        {
            // && binds tighter than ||, so the list is rebuilt when an IO-Link device has other
            // than 13 entries, or a non-IO-Link device has other than 9. For example, switching
            // from an IO-Link file (13 entries) to a CA_Q module finds 13 != 9 and rebuilds. A
            // list already of the right size keeps its Show flags and data.
            if (model.DigitalChannels.Count != 13 && isIOLinkDevice || model.DigitalChannels.Count != 9 && !isIOLinkDevice)
            {
                CreateDigitalChannelsList(model, isIOLinkDevice);
            }

            // SetDigitalChannels indexes up to 12 for IO-Link and up to 8 otherwise, so it relies
            // on the size check just above.
            SetDigitalChannels(model, moduleType, isIOLinkDevice);
            // The IO-Link branch returns here, so the module type is ignored for IO-Link devices.
            // Its dropdown sources U2 and U3 match the IO-Link lists that InitModel and Refresh
            // fill.
            if (isIOLinkDevice)
            {
                model.Channel1FullName = _translationEngine.TranslateString("IOLinkTargetValue");
                model.Channel2FullName = _translationEngine.TranslateString("IOLinkActualValue");
                model.Channel3IsOutput = false;
                model.DisplayChannel1 = true;
                model.DisplayChannel2 = true;
                model.DisplayChannel3 = true;
                model.DisplayChannel4 = true;
                model.Channel3DropdownSource = ChannelDropdownSourceEnum.U2;
                model.Channel4DropdownSource = ChannelDropdownSourceEnum.U3;
                return;
            }
            // Each module type below sets the same group of eight properties. Only the names, the
            // Channel3IsOutput flag, the visibility of channels 2–4 and the dropdown sources
            // differ between them.
            if (moduleType == ModuleType.CA_PQ)
            {
                model.Channel1FullName = _translationEngine.TranslateString("ActualValue");
                model.Channel2FullName = _translationEngine.TranslateString("Setpoint");
                model.Channel3IsOutput = true;
                model.DisplayChannel1 = true;
                model.DisplayChannel2 = true;
                model.DisplayChannel3 = true;
                model.DisplayChannel4 = true;
                model.Channel3DropdownSource = ChannelDropdownSourceEnum.U1;
                model.Channel4DropdownSource = ChannelDropdownSourceEnum.U2;
            }
            else if (moduleType == ModuleType.CA_Q)
            {
                model.Channel1FullName = _translationEngine.TranslateString("ActualValue");
                model.Channel2FullName = _translationEngine.TranslateString("Setpoint");
                model.Channel3IsOutput = true;
                model.DisplayChannel1 = true;
                model.DisplayChannel2 = true;
                model.DisplayChannel3 = true;
                model.DisplayChannel4 = true;
                model.Channel3DropdownSource = ChannelDropdownSourceEnum.U1;
                model.Channel4DropdownSource = ChannelDropdownSourceEnum.U2;
            }
            else if (moduleType == ModuleType.CA_UUM)
            {
                model.Channel1FullName = _translationEngine.TranslateString("ActualValueChannel1");
                model.Channel2FullName = _translationEngine.TranslateString("ActualValueChannel2");
                model.Channel3IsOutput = true;
                model.DisplayChannel1 = true;
                model.DisplayChannel2 = true;
                model.DisplayChannel3 = true;
                model.DisplayChannel4 = true;
                model.Channel3DropdownSource = ChannelDropdownSourceEnum.U1;
                model.Channel4DropdownSource = ChannelDropdownSourceEnum.U2;
            }
            else if (moduleType == ModuleType.CA_T)
            {
                model.Channel1FullName = _translationEngine.TranslateString("ActualValue");
                model.Channel2FullName = _translationEngine.TranslateString("Setpoint");
                model.Channel3IsOutput = true;
                model.DisplayChannel1 = true;
                model.DisplayChannel2 = true;
                model.DisplayChannel3 = true;
                model.DisplayChannel4 = true;
                model.Channel3DropdownSource = ChannelDropdownSourceEnum.U1;
                model.Channel4DropdownSource = ChannelDropdownSourceEnum.U2;
            }
            else if (moduleType == ModuleType.UA)
            {
                model.Channel1FullName = _translationEngine.TranslateString("ActualValue");
                model.Channel2FullName = _translationEngine.TranslateString("Setpoint");
                model.Channel3IsOutput = false;
                model.DisplayChannel1 = true;
                model.DisplayChannel2 = true;
                model.DisplayChannel3 = false;
                model.DisplayChannel4 = true;
                model.Channel3DropdownSource = ChannelDropdownSourceEnum.U1;
                model.Channel4DropdownSource = ChannelDropdownSourceEnum.U2;
            }
            else if (moduleType == ModuleType.UA_UUM)
            {
                model.Channel1FullName = _translationEngine.TranslateString("ActualValue");
                model.Channel2FullName = _translationEngine.TranslateString("Setpoint");
                model.Channel3IsOutput = true;
                model.DisplayChannel1 = true;
                model.DisplayChannel2 = false;
                model.DisplayChannel3 = true;
                model.DisplayChannel4 = false;
                model.Channel3DropdownSource = ChannelDropdownSourceEnum.U1;
                model.Channel4DropdownSource = ChannelDropdownSourceEnum.U1; //Not important, because the 4th Channel is disabled
            }
            else
            {
                model.Channel1FullName = _translationEngine.TranslateString("ActualValue");
                model.Channel2FullName = _translationEngine.TranslateString("Setpoint");
                model.Channel3IsOutput = false;
                model.DisplayChannel1 = true;
                model.DisplayChannel2 = true;
                model.DisplayChannel3 = true;
                model.DisplayChannel4 = true;
                model.Channel3DropdownSource = ChannelDropdownSourceEnum.U2;
                model.Channel4DropdownSource = ChannelDropdownSourceEnum.U3;
            }
        }

        /// <summary>
        /// Stores the IO-Link flag on the model, then sets translated full and short names and the
        /// Display flag of each digital channel. Display controls whether a channel is offered at
        /// all. Show, which is set false at creation, is left as it is.
        /// </summary>
        private void SetDigitalChannels(GalraVia.Models.Wpf.Oscilloscope.OscilloscopeSettingsModel model, ModuleType? moduleType, bool isIOLinkDevice)
        {
            if (isIOLinkDevice)
            {
                // All 13 IO-Link entries are displayed. Entries 0–3 use the CW translation keys
                // and 4–12 use the SW keys. Refresh may later disable entries 0–3 through Enabled,
                // which is separate from Display.
                model.IsIOLinkDevice = true;
                model.DigitalChannels[0].Display = true;
                model.DigitalChannels[1].Display = true;
                model.DigitalChannels[2].Display = true;
                model.DigitalChannels[3].Display = true;
                model.DigitalChannels[4].Display = true;
                model.DigitalChannels[5].Display = true;
                model.DigitalChannels[6].Display = true;
                model.DigitalChannels[7].Display = true;
                model.DigitalChannels[8].Display = true;
                model.DigitalChannels[9].Display = true;
                model.DigitalChannels[10].Display = true;
                model.DigitalChannels[11].Display = true;
                model.DigitalChannels[12].Display = true;

                model.DigitalChannels[0].FullName = new TranslatedString("CWDisabledFullName").Text;
                model.DigitalChannels[0].ShortName = new TranslatedString("CWDisabledShortName").Text;
                model.DigitalChannels[1].FullName = new TranslatedString("CWHoldEnableFullName").Text;
                model.DigitalChannels[1].ShortName = new TranslatedString("CWHoldEnableShortName").Text;
                model.DigitalChannels[2].FullName = new TranslatedString("CWDeviceModeActiveEnableFullName").Text;
                model.DigitalChannels[2].ShortName = new TranslatedString("CWDeviceModeActiveEnableShortName").Text;
                model.DigitalChannels[3].FullName = new TranslatedString("CWResetFaultFullName").Text;
                model.DigitalChannels[3].ShortName = new TranslatedString("CWResetFaultShortName").Text;
                model.DigitalChannels[4].FullName = new TranslatedString("SWDisabledFullName").Text;
                model.DigitalChannels[4].ShortName = new TranslatedString("SWDisabledShortName").Text;
                model.DigitalChannels[5].FullName = new TranslatedString("SWHoldEnableFullName").Text;
                model.DigitalChannels[5].ShortName = new TranslatedString("SWHoldEnableShortName").Text;
                model.DigitalChannels[6].FullName = new TranslatedString("SWDeviceModeActiveEnableFullName").Text;
                model.DigitalChannels[6].ShortName = new TranslatedString("SWDeviceModeActiveEnableShortName").Text;
                model.DigitalChannels[7].FullName = new TranslatedString("SWReadyFullName").Text;
                model.DigitalChannels[7].ShortName = new TranslatedString("SWReadyShortName").Text;
                model.DigitalChannels[8].FullName = new TranslatedString("SWLocalControlFullName").Text;
                model.DigitalChannels[8].ShortName = new TranslatedString("SWLocalControlShortName").Text;
                model.DigitalChannels[9].FullName = new TranslatedString("SWRampingFullName").Text;
                model.DigitalChannels[9].ShortName = new TranslatedString("SWRampingShortName").Text;
                model.DigitalChannels[10].FullName = new TranslatedString("SWHWEnableFullName").Text;
                model.DigitalChannels[10].ShortName = new TranslatedString("SWHWEnableShortName").Text;
                model.DigitalChannels[11].FullName = new TranslatedString("SWUbHbridgeFullName").Text;
                model.DigitalChannels[11].ShortName = new TranslatedString("SWUbHbridgeShortName").Text;
                model.DigitalChannels[12].FullName = new TranslatedString("SWPositionOKFullName").Text;
                model.DigitalChannels[12].ShortName = new TranslatedString("SWPositionOKShortName").Text;
            }
            else
            {
                // For other devices the nine names are the same for every module type. Only the
                // Display flags below depend on the module type.
                model.IsIOLinkDevice = false;
                model.DigitalChannels[0].FullName = new TranslatedString("DigitalChannel1").Text;
                model.DigitalChannels[1].FullName = new TranslatedString("DigitalChannel2").Text;
                model.DigitalChannels[2].FullName = new TranslatedString("DigitalChannel3").Text;
                model.DigitalChannels[3].FullName = new TranslatedString("DigitalChannel4").Text;
                model.DigitalChannels[4].FullName = new TranslatedString("DigitalChannel5").Text;
                model.DigitalChannels[5].FullName = new TranslatedString("DigitalChannel6").Text;
                model.DigitalChannels[6].FullName = new TranslatedString("DigitalChannel7").Text;
                model.DigitalChannels[7].FullName = new TranslatedString("DigitalChannel8").Text;
                model.DigitalChannels[8].FullName = new TranslatedString("DigitalChannel9").Text;

                model.DigitalChannels[0].ShortName = new TranslatedString("S1Channel").Text;
                model.DigitalChannels[1].ShortName = new TranslatedString("S2Channel").Text;
                model.DigitalChannels[2].ShortName = new TranslatedString("S3Channel").Text;
                model.DigitalChannels[3].ShortName = new TranslatedString("S4Channel").Text;
                model.DigitalChannels[4].ShortName = new TranslatedString("S9Channel").Text;
                model.DigitalChannels[5].ShortName = new TranslatedString("S10Channel").Text;
                model.DigitalChannels[6].ShortName = new TranslatedString("LEDChannel").Text;
                model.DigitalChannels[7].ShortName = new TranslatedString("ENChannel").Text;
                model.DigitalChannels[8].ShortName = new TranslatedString("ERRChannel").Text;
                if (moduleType == ModuleType.CA_PQ)
                {
                    model.DigitalChannels[0].Display = true;
                    model.DigitalChannels[1].Display = true;
                    model.DigitalChannels[2].Display = true;
                    model.DigitalChannels[3].Display = true;
                    model.DigitalChannels[4].Display = false;
                    model.DigitalChannels[5].Display = false;
                    model.DigitalChannels[6].Display = true;
                    model.DigitalChannels[7].Display = false;
                    model.DigitalChannels[8].Display = false;
                }
                else if (moduleType == ModuleType.CA_Q)
                {
                    model.DigitalChannels[0].Display = true;
                    model.DigitalChannels[1].Display = true;
                    model.DigitalChannels[2].Display = true;
                    model.DigitalChannels[3].Display = true;
                    model.DigitalChannels[4].Display = false;
                    model.DigitalChannels[5].Display = false;
                    model.DigitalChannels[6].Display = true;
                    model.DigitalChannels[7].Display = true;
                    model.DigitalChannels[8].Display = false;
                }
                else if (moduleType == ModuleType.CA_UUM)
                {
                    model.DigitalChannels[0].Display = true;
                    model.DigitalChannels[1].Display = true;
                    model.DigitalChannels[2].Display = true;
                    model.DigitalChannels[3].Display = true;
                    model.DigitalChannels[4].Display = false;
                    model.DigitalChannels[5].Display = false;
                    model.DigitalChannels[6].Display = true;
                    model.DigitalChannels[7].Display = true;
                    model.DigitalChannels[8].Display = false;
                }
                else if (moduleType == ModuleType.CA_T)
                {
                    model.DigitalChannels[0].Display = false;
                    model.DigitalChannels[1].Display = false;
                    model.DigitalChannels[2].Display = false;
                    model.DigitalChannels[3].Display = false;
                    model.DigitalChannels[4].Display = false;
                    model.DigitalChannels[5].Display = false;
                    model.DigitalChannels[6].Display = true;
                    model.DigitalChannels[7].Display = true;
                    model.DigitalChannels[8].Display = false;
                }
                else if (moduleType == ModuleType.UA)
                {
                    model.DigitalChannels[0].Display = false;
                    model.DigitalChannels[1].Display = false;
                    model.DigitalChannels[2].Display = false;
                    model.DigitalChannels[3].Display = false;
                    model.DigitalChannels[4].Display = false;
                    model.DigitalChannels[5].Display = false;
                    model.DigitalChannels[6].Display = true;
                    model.DigitalChannels[7].Display = true;
                    model.DigitalChannels[8].Display = false;
                }
                else if (moduleType == ModuleType.UA_UUM)
                {
                    model.DigitalChannels[0].Display = true;
                    model.DigitalChannels[1].Display = true;
                    model.DigitalChannels[2].Display = true;
                    model.DigitalChannels[3].Display = true;
                    model.DigitalChannels[4].Display = true;
                    model.DigitalChannels[5].Display = true;
                    model.DigitalChannels[6].Display = true;
                    model.DigitalChannels[7].Display = false;
                    model.DigitalChannels[8].Display = false;
                }
                else
                {
                    model.DigitalChannels[0].Display = false;
                    model.DigitalChannels[1].Display = false;
                    model.DigitalChannels[2].Display = false;
                    model.DigitalChannels[3].Display = false;
                    model.DigitalChannels[4].Display = false;
                    model.DigitalChannels[5].Display = false;
                    model.DigitalChannels[6].Display = true;
                    model.DigitalChannels[7].Display = true;
                    model.DigitalChannels[8].Display = true;
                }
            }
        }

        /// <summary>
        /// Brings the model up to date with the parameter file without resetting the rest of the
        /// view. While a device is connected, it rebuilds the measurement-point lists and keeps the
        /// current selections. While none is connected, it reinitializes the model through
        /// InitModel unless it was itself called from InitModel.
        /// </summary>
        public OscilloscopeSettingsModel Refresh(OscilloscopeSettingsModel model, ParameterFile parameterFile, ProgramMode programMode, StateMachine stateMachine)
        {

            if (stateMachine.IsDeviceConnected)
            {
                // The selected Ids are saved before the lists are cleared. The new list holds new
                // objects, so the old selections must be matched again by Id.
                double? measurementChannel3Id = model.SelectedMeasurementPointChannel3?.Id;
                double? measurementChannel4Id = model.SelectedMeasurementPointChannel4?.Id;
                if (model.MeasurementPointsU2 == null)
                {
                    model.MeasurementPointsU2 = new ObservableCollection<MeasurementPointDataModel>();
                }
                else
                {
                    model.MeasurementPointsU2.Clear();
                }

                if (parameterFile.IsIOLinkDevice)
                {
                    foreach (var measurementPoint in parameterFile.GetMeasurementPoints(programMode, IOLinkCommunicationFacade.MeasurementPointAParameter))
                    {
                        model.MeasurementPointsU2.Add(measurementPoint);
                    }
                }
                else
                {
                    foreach (var measurementPoint in parameterFile.GetMeasurementPoints(programMode, "U2"))
                    {
                        model.MeasurementPointsU2.Add(measurementPoint);
                    }
                }

                if (model.MeasurementPointsU3 == null)
                {
                    model.MeasurementPointsU3 = new ObservableCollection<MeasurementPointDataModel>();
                }
                else
                {
                    model.MeasurementPointsU3.Clear();
                }

                if (parameterFile.IsIOLinkDevice)
                {
                    foreach (var measurementPoint in parameterFile.GetMeasurementPoints(programMode, IOLinkCommunicationFacade.MeasurementPointBParameter))
                    {
                        model.MeasurementPointsU3.Add(measurementPoint);
                    }
                }
                else
                {
                    foreach (var measurementPoint in parameterFile.GetMeasurementPoints(programMode, "U3"))
                    {
                        model.MeasurementPointsU3.Add(measurementPoint);
                    }
                }

                // Applies only to IO-Link files. Each lookup takes the first parameter with that
                // name and acts only when it is a RangeParameterModel; a missing or other-typed
                // parameter leaves the flags as they are.
                if (parameterFile.IsIOLinkDevice)
                {
                    var ul_range_enable_parameter = parameterFile.Parameters.FirstOrDefault(x => x.Name == "96");
                    if (ul_range_enable_parameter is RangeParameterModel)
                    {
                        var ul_range_enable_range_parameter = ul_range_enable_parameter as RangeParameterModel;
                        // Value 0 enables digital entries 0–3 and value 1 disables them. Any other
                        // value leaves their Enabled flags unchanged.
                        if (ul_range_enable_range_parameter.Value.Value == 0)
                        {
                            model.DigitalChannels[0].Enabled = true;
                            model.DigitalChannels[1].Enabled = true;
                            model.DigitalChannels[2].Enabled = true;
                            model.DigitalChannels[3].Enabled = true;
                        }
                        else if (ul_range_enable_range_parameter.Value.Value == 1)
                        {
                            model.DigitalChannels[0].Enabled = false;
                            model.DigitalChannels[1].Enabled = false;
                            model.DigitalChannels[2].Enabled = false;
                            model.DigitalChannels[3].Enabled = false;
                        }
                    }

                    var ix_enable_parameter = parameterFile.Parameters.FirstOrDefault(x => x.Name == "97");
                    if (ix_enable_parameter is RangeParameterModel)
                    {
                        var ix_enable_range_parameter = ix_enable_parameter as RangeParameterModel;
                        // Value 2 disables analog channel 1 and value 1 enables it. Any other
                        // value leaves EnableChannel1 unchanged.
                        if (ix_enable_range_parameter.Value.Value == 2)
                        {
                            model.EnableChannel1 = false;
                        }
                        else if (ix_enable_range_parameter.Value.Value == 1)
                        {
                            model.EnableChannel1 = true;
                        }
                    }
                }

                // If the old Id is no longer in the rebuilt list, FirstOrDefault sets the
                // selection to null. The default below does not apply then, because it runs only
                // when there was no previous selection.
                if (measurementChannel3Id != null)
                {
                    model.SelectedMeasurementPointChannel3 = model.MeasurementPointsU2.Where(x => x.Id == measurementChannel3Id).FirstOrDefault();
                }

                // With no earlier selection, channel 3 falls back to the first entry, as in
                // InitModel.
                if (measurementChannel3Id == null && model.MeasurementPointsU2.Count > 0)
                {
                    model.SelectedMeasurementPointChannel3 = model.MeasurementPointsU2[0];
                }

                if (measurementChannel4Id != null)
                {
                    model.SelectedMeasurementPointChannel4 = model.MeasurementPointsU3.Where(x => x.Id == measurementChannel4Id).FirstOrDefault();
                }

                // As in InitModel, channel 4 falls back to the second entry, and only when at
                // least two exist.
                if (measurementChannel4Id == null && model.MeasurementPointsU3.Count > 1)
                {
                    model.SelectedMeasurementPointChannel4 = model.MeasurementPointsU3[1];
                }
                // Runs after the lists and enable flags are updated, so a file switched between
                // IO-Link and non-IO-Link gets a correctly sized digital list here.
                SetNamesAndParameterDisplays(model, parameterFile.Module?.ModuleType, parameterFile.IsIOLinkDevice);
                return model;
            }

            // When reached from InitModel, the model was just reset there, so it is returned as it
            // is instead of resetting it again.
            if (_refreshFromInit)
            {
                return model;
            }

            // A disconnected device leads to a full reset, which also clears any captured sample
            // buffers.
            return InitModel(model, parameterFile, programMode, stateMachine);
        }

        /// <summary>
        /// Writes one row per timestamp with the four analog channel values, plus a header. The
        /// header uses the full names for channels 1 and 2 and the texts of the selected
        /// measurement points for channels 3 and 4. The rows, the target path and the header are
        /// handed to the oscilloscope data service.
        /// </summary>
        public void SaveOscilloscopeData(OscilloscopeSettingsModel model, string saveDataPath)
        {
            //If TimestampData is null no measurement was taken and the function is exited
            if (model.TimestampData == null)
            {
                return;
            }
            // Row count follows TimestampData. For example, with 3 timestamps and only 2 samples
            // in channel 2, row 3 gets a null for channel 2.
            List<OscilloscopeDataRow> oscilloscopedata = new List<OscilloscopeDataRow>();
            OscilloscopeHeaderRow oscilloscopeheader = new OscilloscopeHeaderRow() { Channel1Name = model.Channel1FullName, Channel2Name = model.Channel2FullName, Channel3Name = model.SelectedMeasurementPointChannel3?.Text, Channel4Name = model.SelectedMeasurementPointChannel4?.Text };
            for (int i = 0; i < model.TimestampData.Count; i++)
            {
                var dataRow = new OscilloscopeDataRow();
                dataRow.timestamp = model.TimestampData[i];

                // A hidden channel, a missing buffer or a buffer shorter than the timestamps all
                // give null in the row, so hidden channels are written as empty values rather than
                // left out of the row.
                if (model.ShowChannel1 && model.MeasurementDataChannel1 != null && model.MeasurementDataChannel1.Count > i)
                {
                    dataRow.Channel1 = model.MeasurementDataChannel1[i];
                }
                else
                {
                    dataRow.Channel1 = null;
                }
                if (model.ShowChannel2 && model.MeasurementDataChannel2 != null && model.MeasurementDataChannel2.Count > i)
                {
                    dataRow.Channel2 = model.MeasurementDataChannel2[i];
                }
                else
                {
                    dataRow.Channel2 = null;
                }
                if (model.ShowChannel3 && model.MeasurementDataChannel3 != null && model.MeasurementDataChannel3.Count > i)
                {
                    dataRow.Channel3 = model.MeasurementDataChannel3[i];
                }
                else
                {
                    dataRow.Channel3 = null;
                }
                if (model.ShowChannel4 && model.MeasurementDataChannel4 != null && model.MeasurementDataChannel4.Count > i)
                {
                    dataRow.Channel4 = model.MeasurementDataChannel4[i];
                }
                else
                {
                    dataRow.Channel4 = null;
                }
                oscilloscopedata.Add(dataRow);
            }
            // Rows are built in full before this single call, so nothing is written when the loop
            // throws.
            _oscilloscopeDataService.SaveData(oscilloscopedata, saveDataPath, oscilloscopeheader);
        }

        /// <summary>
        /// Reads the save path from the current settings and creates the directory if it does not
        /// exist. DirectoryInfo.Create does nothing for a directory that already exists, so
        /// repeated calls return the same directory.
        /// </summary>
        public DirectoryInfo GetSavePath()
        {
            DirectoryInfo savePath = new DirectoryInfo(_settingService.Load().SavePath);
            savePath.Create();
            return savePath;
        }
    }
}
