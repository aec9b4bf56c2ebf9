/*
 * Builds the diagram model for this device view from the loaded parameter file. It picks the input
 * and output panels, the measurement points shown in the diagram and the navigation buttons.
 * Initialize runs the base setup, reads named parameters and the program mode from StateMachine,
 * then fills a new IOLinkD1FPDeviceModel in a fixed order. Panels are created before the buttons
 * and copy each button's enabled state only once that button exists. A11 decides the input layout,
 * J21 and J25 decide whether the two status-output buttons show, and a non-zero A10 finally
 * disables the set-point button.
 */
using System.Collections.ObjectModel;
using System.Linq;
using GalraVia.Business.Wpf;
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class IOLinkD1FPDeviceViewModel : DeviceViewModel<IOLinkD1FPDeviceModel, ControlType>, IOsciSettingsViewModel
    {
        /// <summary>
        /// Both arguments are passed unchanged to the base constructor.
        /// </summary>
        public IOLinkD1FPDeviceViewModel(System.Action<ControlType> changeViewFunc, bool showMeasurementPoints) : base(
            changeViewFunc, showMeasurementPoints)
        {
        }

        /// <summary>
        /// Has no state of its own to reset here and delegates entirely to Refresh.
        /// </summary>
        public void ClearOsciSettings()
        {
            Refresh();
        }

        public override void Initialize()
        {
            // The base setup runs first, and the model is then rebuilt from scratch, so any
            // earlier Model instance and its panels are replaced.
            base.Initialize();
            // One translation engine serves every label built below.
            var strings = Translation.Engine;
            Model       = new IOLinkD1FPDeviceModel();
            Model.Title = strings.TranslateString("ParameterGroups");

            Model.TitleLeft  = strings.TranslateString("Input");
            Model.TitleRight = strings.TranslateString("Output");

            // This is the first parameter named E17, or null when the file has none; the analog
            // panel is still created, just without a row.
            var analogInput = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "E17").FirstOrDefault();

            // Position 0 with the AnalogSetPoint title; its single row shows the reduced display
            // value of E17.
            var analogInputQuadViewModel =
                new QuadrantTextBlockViewModel(0, strings.TranslateString("AnalogSetPoint"));

            if (analogInput != null)
                analogInputQuadViewModel.Items.Add(new QuadrantItemViewModel(0, strings.TranslateString("InputType"),
                    (analogInput.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue()));

            // Same lookup pattern for A10, which fills the signal-generator panel and is used
            // again at the end to gate the set-point button.
            var generatorInput = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A10");
            var generatorInputQuadViewModel =
                new QuadrantTextBlockViewModel(2, strings.TranslateString("SignalGenerator"));
            // The row is labelled with the parameter's own description rather than a translated
            // string.
            if (generatorInput != null) generatorInputQuadViewModel.Items.Add(new QuadrantItemViewModel(0, generatorInput.Description,
                (generatorInput.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue()));

            var statusOutput1  = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J13").FirstOrDefault();
            var statusOutput2 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J14").FirstOrDefault();

            var statusOutputQuadViewModel = new QuadrantTextBlockViewModel(0, strings.TranslateString("DiagnosticsSignal"));

            // The diagnostics panel joins Outputs only when at least one of J13 and J14 exists;
            // each present parameter adds one row showing its named value's Name, at index 0 and
            // 1.
            if (statusOutput1 != null || statusOutput2 != null)
            {
                if (statusOutput1 != null)
                    statusOutputQuadViewModel.Items.Add(new QuadrantItemViewModel(0, statusOutput1.Description,
                        (statusOutput1.DisplayedValue as NamedValue<double>).Name));

                if (statusOutput2 != null)
                    statusOutputQuadViewModel.Items.Add(new QuadrantItemViewModel(1, statusOutput2.Description,
                        (statusOutput2.DisplayedValue as NamedValue<double>).Name));

                Model.Outputs.Add(statusOutputQuadViewModel);
            }

            // These are read here but used later: J25 drives the second status output, J21 the
            // first, and A11 the input layout.
            var statusOutput3  = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J25").FirstOrDefault();
            var controlInputType  = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J21").FirstOrDefault();
            var msFunction = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "A11").FirstOrDefault();

            // An A11 data value of "1" gives one control-input panel and "2" gives two. Any other
            // value, or a missing A11, falls to NoInput, which shows the analog set-point and
            // signal-generator panels instead.
            if (msFunction != null && msFunction.DataValue.Equals("1"))
            {
                Model.InputType = DeviceInputType.InputOne;
                var dEQuadViewModel1 = new QuadrantTextBlockViewModel(0, strings.TranslateString("FirstControlInput"));
                dEQuadViewModel1.Items.Add(new QuadrantItemViewModel(0, strings.TranslateString("SignalType"),
                    "ON > 10V / OFF < 4V"));
                // Control-input panels are enabled outright, unlike the other panels, whose state
                // is copied from a button further down.
                dEQuadViewModel1.IsEnabled = true;
                Model.Inputs.Add(dEQuadViewModel1);
            }
            else if (msFunction != null && msFunction.DataValue.Equals("2"))
            {
                // InputTwo repeats the first control-input panel and follows it with a second
                // panel that has the same signal-type row.
                Model.InputType = DeviceInputType.InputTwo;
                var dEQuadViewModelS = new QuadrantTextBlockViewModel(0, strings.TranslateString("FirstControlInput"));

                dEQuadViewModelS.Items.Add(new QuadrantItemViewModel(0, strings.TranslateString("SignalType"),
                    "ON > 10V / OFF < 4V"));
                dEQuadViewModelS.IsEnabled = true;
                Model.Inputs.Add(dEQuadViewModelS);

                // Both control-input panels are built with position 0; only their titles and their
                // order in Inputs differ.
                var dEQuadViewModel1 = new QuadrantTextBlockViewModel(0, strings.TranslateString("SecondControlInput"));

                dEQuadViewModel1.Items.Add(new QuadrantItemViewModel(0, strings.TranslateString("SignalType"),
                    "ON > 10V / OFF < 4V"));
                dEQuadViewModel1.IsEnabled = true;
                Model.Inputs.Add(dEQuadViewModel1);
            }
            else
            {
                // Only this branch adds the analog and generator panels to Inputs, though both
                // still get their enabled state set later.
                Model.InputType = DeviceInputType.NoInput;
                Model.Inputs.Add(analogInputQuadViewModel);
                Model.Inputs.Add(generatorInputQuadViewModel);
            }


            // A new collection is created on each run, so points from an earlier Initialize are
            // not carried over.
            Model.MeasurementPoints = new ObservableCollection<MeasurementPointViewModel>();

            var channelDescription = strings.TranslateString("Channel");
            var u2MeasurementPoints =
                StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "U2") as RangeParameterModel;

            // If U2 is missing or is not a RangeParameterModel, the cast yields null and no points
            // are added. Every diagram slot below then ends up null.
            if (u2MeasurementPoints != null)
                foreach (var u2MeasurementPoint in u2MeasurementPoints.Range)
                {
                    // A point is skipped when the current program mode's right for it is
                    // GalraVia_DeviceDependent. A mode outside these four filters nothing.
                    if (StateMachine.ProgramMode == ProgramMode.User
                        && u2MeasurementPoint.GalraViaUser == GalraViaRightsEnum.GalraVia_DeviceDependent) continue;

                    if (StateMachine.ProgramMode == ProgramMode.Expert &&
                        u2MeasurementPoint.GalraViaExpert == GalraViaRightsEnum.GalraVia_DeviceDependent) continue;

                    if (StateMachine.ProgramMode == ProgramMode.Service &&
                        u2MeasurementPoint.GalraViaService == GalraViaRightsEnum.GalraVia_DeviceDependent) continue;

                    if (StateMachine.ProgramMode == ProgramMode.Developer &&
                        u2MeasurementPoint.GalraViaDeveloper == GalraViaRightsEnum.GalraVia_DeviceDependent) continue;

                    // Each surviving point gets its value, its name, a description looked up by
                    // that name and the translated Channel label fetched once before the loop.
                    Model.MeasurementPoints.Add(new MeasurementPointViewModel(u2MeasurementPoint.Value,
                        u2MeasurementPoint.Name, DeviceModelFacade.GetDescriptionForName(u2MeasurementPoint.Name),
                        channelDescription));
                }

            // Diagram slots are picked by point Id. Id 1 goes to the first middle slot, is
            // rotated, is limited to channel Y and also serves as the set point. A slot stays null
            // when its Id was filtered out or absent, and the null checks skip the styling.
            Model.MiddleMP1 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 1);
            if (Model.MiddleMP1 != null)
            {
                Model.MiddleMP1.IsRotated = true;
                Model.MiddleMP1.SetActiveChannels(Channel.Y);
            }


            Model.SetPoint = Model.MiddleMP1;


            // Id 5 fills the second middle slot; it is rotated, but its channels are left
            // untouched.
            Model.MiddleMP2 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 5);
            if (Model.MiddleMP2 != null)
            {
                Model.MiddleMP2.IsRotated = true;
            }

            // Id 29 fills the first bottom slot unstyled; Id 0 fills the second, is limited to
            // channel X and also becomes the actual value.
            Model.BottomMP1 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 29);
            Model.BottomMP2 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 0);
            if (Model.BottomMP2 != null)
            {
                Model.BottomMP2.SetActiveChannels(Channel.X);
            }

            Model.ActualValue = Model.BottomMP2;

            // Each GetDeviceButton call pairs a ControlType with its icon, and the enabled state
            // of the returned button is what the panels below copy.
            Model.DeviceButtonFirstControlInput =
                GetDeviceButton(ControlType.FieldbusSignalInput1, "/Resources/Images/DeviceModelImages/Control_IN.svg");
            Model.DeviceButtonSecondControlInput =
                GetDeviceButton(ControlType.FieldbusSignalInput2, "/Resources/Images/DeviceModelImages/Control_IN.svg");
            Model.DeviceButtonSetPoint = GetDeviceButton(ControlType.SetPoint,
                "/Resources/Images/DeviceModelImages/Sollwert.svg");
            // This is copied at this moment, so the A10 override of the set-point button at the
            // end does not reach this panel.
            analogInputQuadViewModel.IsEnabled = Model.DeviceButtonSetPoint.IsEnabled;
            Model.DeviceButtonDigitalSetPoint = GetDeviceButton(ControlType.DigitalSetPoint,
                "/Resources/Images/DeviceModelImages/Digitaler_Sollwert.svg");
            generatorInputQuadViewModel.IsEnabled = Model.DeviceButtonDigitalSetPoint.IsEnabled;
            Model.DeviceButtonRamps =
                GetDeviceButton(ControlType.Ramps, "/Resources/Images/DeviceModelImages/Rampen.svg");
            Model.DeviceButtonMinMax =
                GetDeviceButton(ControlType.MinMax, "/Resources/Images/DeviceModelImages/MinMax.svg");
            Model.DeviceButtonDemandValueGenerator = GetDeviceButton(ControlType.DemandValueGenerator,
                "/Resources/Images/DeviceModelImages/DemandValueGenerator.svg");
            Model.DeviceButtonHardwareMonitoring = GetDeviceButton(ControlType.HardwareMonitoring,
                "/Resources/Images/DeviceModelImages/Hardware_Monitoring.svg");
            Model.DeviceButtonOffset =
                GetDeviceButton(ControlType.Offset, "/Resources/Images/DeviceModelImages/Offset.svg");
            Model.DeviceButtonFirstRuleCircleFeedback = GetDeviceButton(ControlType.ControlCircleOne_Feedback,
                "/Resources/Images/DeviceModelImages/Feedback_Regelkreis_1.svg");
            Model.DeviceButtonValveHardware = GetDeviceButton(ControlType.ValveHardware,
                "/Resources/Images/DeviceModelImages/Ventil_Hardware.svg");
            Model.DeviceButtonFirstRuleCircle = GetDeviceButton(ControlType.ControlCircleOne,
                "/Resources/Images/DeviceModelImages/Regelkreis_1.svg");
            Model.DeviceButtonVoltageSlider = GetDeviceButton(ControlType.CurrentController,
                "/Resources/Images/DeviceModelImages/Stromregler.svg");
            Model.DeviceButtonDiagnosticsExit = GetDeviceButton(ControlType.DiagnosticsOutput,
                "/Resources/Images/DeviceModelImages/Diagnose_Ausgang.svg");
            Model.DeviceButtonFeedbackControlLoopTwo = GetDeviceButton(ControlType.ControlCircleTwo_Feedback,
                "/Resources/Images/DeviceModelImages/Feedback_Regelkreis_2.svg");
            Model.DeviceButtonControlLoopTwo = GetDeviceButton(ControlType.ControlCircleTwo,
                "/Resources/Images/DeviceModelImages/Regelkreis_2.svg");
            // The diagnostics panel follows the diagnostics-output button even when the panel was
            // never added to Outputs.
            statusOutputQuadViewModel.IsEnabled = Model.DeviceButtonDiagnosticsExit.IsEnabled;
            Model.DeviceButtonFirstOutput =
                GetDeviceButton(ControlType.FieldbusSignalOutput1, "/Resources/Images/DeviceModelImages/STATUS_OUT.svg");

            // A J21 data value of "0" or "1" adds a state-output panel and shows the first output
            // button; any other value, or a missing J21, hides it. For example, "1" shows the
            // button and "2" hides it.
            if (controlInputType != null && (controlInputType.DataValue.Equals("0") || controlInputType.DataValue.Equals("1")))
            {
                var dOQuadViewModel1 = new QuadrantTextBlockViewModel(0, strings.TranslateString("StateOutput"));

                dOQuadViewModel1.Items.Add(new QuadrantItemViewModel(0, controlInputType.Description,
                    (controlInputType.DisplayedValue as NamedValue<double>).Name));

                dOQuadViewModel1.IsEnabled = Model.DeviceButtonFirstOutput.IsEnabled;
                Model.Outputs.Add(dOQuadViewModel1);
                Model.DeviceButtonFirstOutput.IsVisible = true;
            }
            else
            {
                Model.DeviceButtonFirstOutput.IsVisible = false;
            }

            // The argument is true exactly when the first output button is hidden, so the override
            // follows the visibility decided just above.
            OverrideParameterGroup(ControlType.FieldbusSignalOutput1, !Model.DeviceButtonFirstOutput.IsVisible);

            // This button must exist before the J25 check, because the panel built there copies
            // its IsEnabled.
            Model.DeviceButtonSecondOutput = GetDeviceButton(ControlType.FieldbusSignalOutput2,
                "/Resources/Images/DeviceModelImages/STATUS_OUT.svg");


            // Same rule as for J21, applied to J25 and the second output; this panel also uses the
            // StateOutput title and position 0.
            if (statusOutput3 != null && (statusOutput3.DataValue.Equals("0") || statusOutput3.DataValue.Equals("1")))
            {
                var dOQuadViewModel1 = new QuadrantTextBlockViewModel(0, strings.TranslateString("StateOutput"));

                dOQuadViewModel1.Items.Add(new QuadrantItemViewModel(0, statusOutput3.Description,
                    (statusOutput3.DisplayedValue as NamedValue<double>).Name));

                dOQuadViewModel1.IsEnabled = Model.DeviceButtonSecondOutput.IsEnabled;
                Model.Outputs.Add(dOQuadViewModel1);

                Model.DeviceButtonSecondOutput.IsVisible = true;
            }
            else
            {
                Model.DeviceButtonSecondOutput.IsVisible = false;
            }

            OverrideParameterGroup(ControlType.FieldbusSignalOutput2, !Model.DeviceButtonSecondOutput.IsVisible);

            Model.ShowMeasurementPoints    = _showMeasurementPoints;
            // This is the parameter file's text list of U2 measurement points for the current
            // program mode.
            Model.MeasurementPointList     = StateMachine.ParameterFile.GetMeasurementPointsText(StateMachine.ProgramMode, "U2");

            // Only versions strictly above 6.3.0 count as current: 6.3.1 and 6.4.0 give false.
            // 6.3.0 gives true, and so does a two-part 6.3, because System.Version ranks a missing
            // build number below 0.
            if (StateMachine.ParameterFile.Firmware.Version > new System.Version(6, 3, 0))
            {
                Model.LegacyFirmware = false; 
            }
            else
            {
                Model.LegacyFirmware = true; 
            }
            
            

            // This runs after analogInputQuadViewModel.IsEnabled was copied from the set-point button, so
            // the analog set-point panel keeps the earlier state. Any A10 value that converts to
            // true, i.e. non-zero, disables the set-point button; for example 0 leaves it enabled
            // and 1 disables it.
            if (generatorInput != null)
                Model.DeviceButtonSetPoint.IsEnabled =
                    !System.Convert.ToBoolean((generatorInput.DisplayedValue as NamedValue<double>).Value);

           
            // Any parameter file not flagged as IO-Link is labelled Serial.
            Model.CommunicationType = StateMachine.ParameterFile.IsIOLinkDevice ? "IOLink" : "Serial";
        }
    }
}
