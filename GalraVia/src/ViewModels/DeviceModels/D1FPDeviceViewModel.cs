/*
 * Builds the display model for a device diagram from named parameters in the state machine's
 * parameter file, producing input and output text groups, measurement-point slots and device
 * buttons. Initialize starts a fresh model and decides legacy firmware from the version. It fills
 * the input groups according to parameter A11, then filters the measurement points of parameter U2
 * by the current program mode's rights and places some of them, chosen by Id, into fixed diagram
 * slots. Buttons come from GetDeviceButton, and several text groups built earlier only get their
 * enabled state once the matching button exists. A missing parameter leaves the related group
 * empty or out, or hides the related button.
 */
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    /// <summary>
    /// Device view model whose Model is a D1FPDeviceModel and whose buttons are keyed by
    /// ControlType values.
    /// </summary>
    public class D1FPDeviceViewModel : DeviceViewModel<D1FPDeviceModel, ControlType>
    {
        /// <summary>
        /// Base initialization runs first, then Model is replaced by a new instance, so nothing
        /// from an earlier model survives a second call.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            ITranslationEngine translationEngine = LanriRen.QUALARO.Shared.Translation.Translation.Engine;
            Model = new D1FPDeviceModel();

            if (StateMachine.ParameterFile.Firmware.Version > new Version("6.3.0"))
            {
                Model.LegacyFirmware = false;
            }
            else
            {
                Model.LegacyFirmware = true;
            }

            Model.Title = translationEngine.TranslateString("ParameterGroups");
            Model.TitleLeft = translationEngine.TranslateString("Input");
            Model.TitleRight = translationEngine.TranslateString("Output");

            // FirstOrDefault gives null when no parameter is named E17. The group is still
            // created, with no items, because the no-input branch below may add it either way.
            ParameterModel analogSetPoint = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "E17").FirstOrDefault();
            QuadrantTextBlockViewModel groupAnalogSetPoint = new QuadrantTextBlockViewModel(0, translationEngine.TranslateString("AnalogSetPoint"));
            if (analogSetPoint != null)
            {
                groupAnalogSetPoint.Items.Add(new QuadrantItemViewModel(0, translationEngine.TranslateString("InputType"), (analogSetPoint.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue(), null));
            }

            // Built the same way as the analog set point group, from parameter H21, and likewise
            // added to the inputs only in the no-input branch.
            ParameterModel signalSecondControlLoop = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "H21").FirstOrDefault();
            QuadrantTextBlockViewModel groupActualValueSecondControlLoop = new QuadrantTextBlockViewModel(1, translationEngine.TranslateString("ActualValueSecondControlLoop"));
            if (signalSecondControlLoop != null)
            {
                groupActualValueSecondControlLoop.Items.Add(new QuadrantItemViewModel(0, translationEngine.TranslateString("InputType"), (signalSecondControlLoop.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue(), null));
            }

            // Read here but used only at the very end of Initialize, where it decides whether the
            // set point button is enabled.
            ParameterModel _measuringChannelForControlLoop = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "A10").FirstOrDefault();

            ParameterModel _diagnosticsSignalList = 
                StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J13").FirstOrDefault();
            ParameterModel _diagnosticsSignal =
                StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J14").FirstOrDefault();

            // The enabled state of this group is set near the end of Initialize, because the
            // diagnostics exit button it copies from does not exist yet.
            QuadrantTextBlockViewModel groupDiagnosticsSignal = new QuadrantTextBlockViewModel(0, translationEngine.TranslateString("DiagnosticsSignal"));
            // The group joins the outputs when J13 or J14 exists, even if both have a null
            // DisplayedValue and it stays empty. When present, the J13 item uses index 0 and the
            // J14 item index 1.
            if (_diagnosticsSignal != null || _diagnosticsSignalList != null)
            {
                if (_diagnosticsSignalList != null && _diagnosticsSignalList.DisplayedValue != null)
                    groupDiagnosticsSignal.Items.Add(new QuadrantItemViewModel(0, _diagnosticsSignalList.Description, (_diagnosticsSignalList.DisplayedValue as NamedValue<double>).Name, null));

                if (_diagnosticsSignal != null && _diagnosticsSignal.DisplayedValue != null)
                    groupDiagnosticsSignal.Items.Add(new QuadrantItemViewModel(1, _diagnosticsSignal.Description, (_diagnosticsSignal.DisplayedValue as NamedValue<double>).Name, null));

                Model.Outputs.Add(groupDiagnosticsSignal);
            }

            ParameterModel _valveInputSignalType =
                        StateMachine.ParameterFile.Parameters.Where(x => x.Name == "A11").FirstOrDefault();
            // DataValue is compared as a string. "1" shows one control input, "2" shows two, and
            // any other value or a missing A11 falls to the else branch.
            if (_valveInputSignalType != null &&
                _valveInputSignalType.DataValue.Equals("1"))
            {
                Model.InputType = DeviceInputType.First;
                QuadrantTextBlockViewModel groupFirstControlInput = new QuadrantTextBlockViewModel(0, translationEngine.TranslateString("FirstControlInput"));
                groupFirstControlInput.Items.Add(new QuadrantItemViewModel(0, translationEngine.TranslateString("SignalType"), "ON > 10V / OFF < 4V", null));
                groupFirstControlInput.IsEnabled = true;
                Model.Inputs.Add(groupFirstControlInput);
            }
            else if (_valveInputSignalType != null &&
                _valveInputSignalType.DataValue.Equals("2"))
            {
                // The second control input group repeats the first one's fixed voltage-threshold
                // text under its own title.
                Model.InputType = DeviceInputType.FirstAndSecond;
                QuadrantTextBlockViewModel groupFirstControlInput = new QuadrantTextBlockViewModel(0, translationEngine.TranslateString("FirstControlInput"));
                groupFirstControlInput.Items.Add(new QuadrantItemViewModel(0, translationEngine.TranslateString("SignalType"), "ON > 10V / OFF < 4V", null));
                groupFirstControlInput.IsEnabled = true;
                Model.Inputs.Add(groupFirstControlInput);

                QuadrantTextBlockViewModel groupSecondControlInput = new QuadrantTextBlockViewModel(0, translationEngine.TranslateString("SecondControlInput"));
                groupSecondControlInput.Items.Add(new QuadrantItemViewModel(0, translationEngine.TranslateString("SignalType"), "ON > 10V / OFF < 4V", null));
                groupSecondControlInput.IsEnabled = true;
                Model.Inputs.Add(groupSecondControlInput);
            }
            else
            {
                // With no control input, the analog set point (E17) and second-loop actual value
                // (H21) groups are shown instead, each possibly empty.
                Model.InputType = DeviceInputType.NoInput;
                Model.Inputs.Add(groupAnalogSetPoint);
                Model.Inputs.Add(groupActualValueSecondControlLoop);
            }



            // Measurment Points
            Model.MeasurementPoints = new ObservableCollection<MeasurementPointViewModel>();
            string group = translationEngine.TranslateString("Channel");
            var measurementPointFunction = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "U2");
            // If U2 is missing or is not a RangeParameterModel, the list stays empty and every
            // slot assigned below becomes null.
            if (measurementPointFunction is RangeParameterModel)
            {
                foreach (NamedValue<double> named in (measurementPointFunction as RangeParameterModel).Range)
                {
                    // Each clause only applies when its mode is the current one. In Expert mode,
                    // for example, only GalraViaExpert is checked, and a point is dropped just
                    // when that right is No. A mode outside these four keeps every point.
                    if ((StateMachine.ProgramMode != ProgramMode.User || named.GalraViaUser != GalraViaRightsEnum.No) &&
                          (StateMachine.ProgramMode != ProgramMode.Expert || named.GalraViaExpert != GalraViaRightsEnum.No) &&
                          (StateMachine.ProgramMode != ProgramMode.Service || named.GalraViaService != GalraViaRightsEnum.No) &&
                          (StateMachine.ProgramMode != ProgramMode.Developer || named.GalraViaDeveloper != GalraViaRightsEnum.No))
                        Model.MeasurementPoints.Add(new MeasurementPointViewModel(named.Value, named.Name, DeviceModelFacade.GetDescriptionForName(named.Name), group));
                }
            }

            // Slots are picked from the filtered list by Id, so a point dropped for lack of rights
            // leaves its slot null. MiddleMP1 and SetPoint share one instance.
            Model.MiddleMP1 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 1);
            if (Model.MiddleMP1 != null)
            {
                Model.MiddleMP1.IsRotated = true;
                // Only this point gets Channel.First. BottomMP4 below gets default(Channel), the
                // enum's zero value.
                Model.MiddleMP1.SetActiveChannels(Channel.First);

                Model.SetPoint = Model.MiddleMP1;
            }
			
            Model.MiddleMP2 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 5);
            if (Model.MiddleMP2 != null)
            {
                Model.MiddleMP2.IsRotated = true;
            }

            Model.MiddleMP3 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 14);
            if (Model.MiddleMP3 != null)
            {
                Model.MiddleMP3.IsRotated = true;
            }

            // TopMP1 to TopMP3 are assigned only for non-legacy firmware. On legacy firmware the
            // new model's own values for them stay in place.
            if (!Model.LegacyFirmware)
            {
                Model.TopMP1 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 22);
            }

            if (!Model.LegacyFirmware)
            {
                Model.TopMP2 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 25);
            }

            if (!Model.LegacyFirmware)
            {
                Model.TopMP3 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 26);
            }

            // TopMP4 to TopMP7 and the bottom slots are assigned whatever the firmware version.
            Model.TopMP4 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 27);

            Model.TopMP5 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 28);

            Model.TopMP6 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 42);

            Model.TopMP7 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 43);

            Model.BottomMP1 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 29);

            Model.BottomMP2 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 15);

            Model.BottomMP3 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 13);

            Model.BottomMP4 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 0);
            if(Model.BottomMP4!=null)
            {
                Model.BottomMP4.SetActiveChannels(default(Channel));
            }

            // ActualValue is the same instance as BottomMP4, or null when no point has Id 0.
            Model.ActualValue = Model.BottomMP4;

            
            //Buttons

            Model.DeviceButtonFirstControlInput = GetDeviceButton(ControlType.FirstControlInput, "/Resources/Images/DeviceModelImages/Control_IN.svg");
			
            // Both control input buttons use the same image.
            Model.DeviceButtonSecondControlInput = GetDeviceButton(ControlType.SecondControlInput, "/Resources/Images/DeviceModelImages/Control_IN.svg");

            Model.DeviceButtonDigitalSetPoint = GetDeviceButton(ControlType.DigitalSetPoint, "/Resources/Images/DeviceModelImages/Digitaler_Sollwert.svg");

            Model.DeviceButtonSetPoint = GetDeviceButton(ControlType.SetPoint, "/Resources/Images/DeviceModelImages/Sollwert.svg");
            // The enabled state is copied once, here. The change to the set point button's
            // IsEnabled at the end of Initialize does not reach this group.
            groupAnalogSetPoint.IsEnabled = Model.DeviceButtonSetPoint.IsEnabled;

            Model.DeviceButtonRamps = GetDeviceButton(ControlType.Ramps, "/Resources/Images/DeviceModelImages/Rampen.svg");

            Model.DeviceButtonMinMax = GetDeviceButton(ControlType.MinMax, "/Resources/Images/DeviceModelImages/MinMax.svg");

            Model.DeviceButtonDemandValueGenerator = GetDeviceButton(ControlType.DemandValueGenerator, "/Resources/Images/DeviceModelImages/DemandValueGenerator.svg");

            Model.DeviceButtonHardwareMonitoring = GetDeviceButton(ControlType.HardwareMonitoring, "/Resources/Images/DeviceModelImages/Hardware_Monitoring.svg");

            Model.DeviceButtonControlLoopTwo = GetDeviceButton(ControlType.ControlLoopTwo, "/Resources/Images/DeviceModelImages/Regelkreis_2.svg");

            Model.DeviceButtonControlLoopOne = GetDeviceButton(ControlType.ControlLoopOne, "/Resources/Images/DeviceModelImages/Regelkreis_1.svg");
			
            Model.DeviceButtonVoltageSlider = GetDeviceButton(ControlType.CurrentControl, "/Resources/Images/DeviceModelImages/StromRegler.svg");

            Model.DeviceButtonFeedbackScaling = GetDeviceButton(ControlType.TestSignalScaling, "/Resources/Images/DeviceModelImages/Skalierung.svg");

            Model.DeviceButtonFeedbackControlLoopTwo = GetDeviceButton(ControlType.MeasuringChannelForControlLoopTwo, "/Resources/Images/DeviceModelImages/Feedback_Regelkreis_2.svg");
            // The second-loop group follows the feedback button for control loop two, also as a
            // one-time copy.
            groupActualValueSecondControlLoop.IsEnabled = Model.DeviceButtonFeedbackControlLoopTwo.IsEnabled;

            Model.DeviceButtonFeedbackControlLoopOne = GetDeviceButton(ControlType.MeasuringChannelForControlLoopOne, "/Resources/Images/DeviceModelImages/Feedback_Regelkreis_1.svg");

            Model.DeviceButtonValveHardware = GetDeviceButton(ControlType.HardwareExit, "/Resources/Images/DeviceModelImages/Ventil_Hardware.svg");

            Model.DeviceButtonDiagnosticsExit = GetDeviceButton(ControlType.DiagnosticsExit, "/Resources/Images/DeviceModelImages/Diagnose_Ausgang.svg");

            Model.DeviceButtonFirstOutput = GetDeviceButton(ControlType.FirstOutput, "/Resources/Images/DeviceModelImages/STATUS_OUT.svg");
            // When J21 exists and its DataValue is "0" or "1", a state output group is added and
            // the button is shown. Any other value, or a missing J21, hides the button and adds no
            // group.
            ParameterModel _firstOutput = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J21").FirstOrDefault();
            if (_firstOutput != null)
            {
                if (_firstOutput.DataValue.Equals("0") || _firstOutput.DataValue.Equals("1"))
                {
                    QuadrantTextBlockViewModel groupStateOutput = new QuadrantTextBlockViewModel(0, translationEngine.TranslateString("StateOutput"));

                    groupStateOutput.Items.Add(new QuadrantItemViewModel(0, _firstOutput.Description, (_firstOutput.DisplayedValue as NamedValue<double>).Name, null));

                    groupStateOutput.IsEnabled = Model.DeviceButtonFirstOutput.IsEnabled;
                    Model.Outputs.Add(groupStateOutput);

                    Model.DeviceButtonFirstOutput.IsVisible = true;
                }
                else
                {
                    Model.DeviceButtonFirstOutput.IsVisible = false;
                }
            }
            else
            {
                Model.DeviceButtonFirstOutput.IsVisible = false;
            }

            // Receives true when the first output button is hidden, so the call depends on the
            // visibility decided just above.
            OverrideParameterGroup(ControlType.FirstOutput, !Model.DeviceButtonFirstOutput.IsVisible);

            // Mirrors the first output using J25. Both groups carry the same "StateOutput" title
            // and are appended after the diagnostics group, first output before second.
            Model.DeviceButtonSecondOutput = GetDeviceButton(ControlType.SecondOutput, "/Resources/Images/DeviceModelImages/STATUS_OUT.svg");
            ParameterModel _secondOutput = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J25").FirstOrDefault();
            if (_secondOutput != null)
            {
                if (_secondOutput.DataValue.Equals("0") || _secondOutput.DataValue.Equals("1"))
                {
                    QuadrantTextBlockViewModel groupStateOutput = new QuadrantTextBlockViewModel(0, translationEngine.TranslateString("StateOutput"));

                    groupStateOutput.Items.Add(new QuadrantItemViewModel(0, _secondOutput.Description, (_secondOutput.DisplayedValue as NamedValue<double>).Name, null));

                    groupStateOutput.IsEnabled = Model.DeviceButtonSecondOutput.IsEnabled;
                    Model.Outputs.Add(groupStateOutput);

                    Model.DeviceButtonSecondOutput.IsVisible = true;
                }
                else
                {
                    Model.DeviceButtonSecondOutput.IsVisible = false;
                }
            }
            else
            {
                Model.DeviceButtonSecondOutput.IsVisible = false;
            }

            OverrideParameterGroup(ControlType.SecondOutput, !Model.DeviceButtonSecondOutput.IsVisible);

            // Set only now, because DiagnosticsExit was created after the diagnostics group had
            // already been added to the outputs.
            groupDiagnosticsSignal.IsEnabled = Model.DeviceButtonDiagnosticsExit.IsEnabled;

            Model.ShowMeasurementPoints = _showMeasurementPoints;
            // Builds the measurement point text for parameter U2 for the current program mode.
            Model.MeasurementPointList = StateMachine.ParameterFile.GetMeasurementPointsText(StateMachine.ProgramMode, "U2");

            if (_measuringChannelForControlLoop != null)
            {
                // Runs last, so it overrides the enabled state GetDeviceButton gave the set point
                // button. Convert.ToBoolean turns 0 into false and any nonzero value into true, so
                // a value of 0 enables the button and 1 disables it.
                Model.DeviceButtonSetPoint.IsEnabled =
                    !Convert.ToBoolean((_measuringChannelForControlLoop.DisplayedValue as NamedValue<double>).Value);
            }
        }

        /// <summary>
        /// Only hands both arguments to the base constructor. No model is built here; Model is
        /// filled by Initialize.
        /// </summary>
        public D1FPDeviceViewModel(Action<ControlType> changeViewFunc, bool showMeasurementPoints) : base(changeViewFunc, showMeasurementPoints)
        {
        }
    }
}
