/*
 * Builds the diagram data for a DFPD device: Initialize runs the shared setup, then creates a new
 * DFPDDeviceModel and fills its input and output quadrants, measurement points and device buttons
 * from named entries in StateMachine.ParameterFile. The A11 data value picks the input layout, J21
 * and J25 decide whether the status outputs appear, and J13/J14 feed a diagnostics-exit quadrant.
 * Several quadrants take their IsEnabled from a button, so each button must be created by
 * GetDeviceButton before that value is copied. The A10 parameter is read last, so it can override
 * the set-point button's enabled state.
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
    /// Specialises DeviceViewModel for DFPDDeviceModel with ControlType as the key for buttons and
    /// view changes; the constructor only forwards to the base, so all device-specific work is in
    /// Initialize.
    /// </summary>
    public class DFPDDeviceViewModel : DeviceViewModel<DFPDDeviceModel, ControlType>
    {
        /// <summary>
        ///     This hold the constructor for the DFPDDeviceModel.
        /// </summary>
        /// <param name="changeViewFunc">This is a default parameter for the device view models.</param>
        /// <param name="showMeasurementPoints">This is a default parameter for the device view models.</param>
        public DFPDDeviceViewModel(Action<ControlType> changeViewFunc, bool showMeasurementPoints) : base(changeViewFunc, showMeasurementPoints)
        {
        }

        /// <summary>
        ///     This gets the information and initializes the DFDP device.
        /// </summary>
        public override void Initialize()
        {
            // Shared setup runs first; everything after reads StateMachine.ParameterFile and
            // writes to a new Model.
            base.Initialize();

            ITranslationEngine engine = Translation.Engine;

            // A new model object is assigned on each call, so calling Initialize again starts with
            // fresh input, output and button data rather than appending to the old ones.
            Model = new DFPDDeviceModel
            {
                Title = engine.TranslateString("ParameterGroups"),
                TitleLeft = engine.TranslateString("Input"),
                TitleRight = engine.TranslateString("Output")
            };

            // FirstOrDefault yields null when no parameter is named E17; the quadrant is still
            // created, but it stays without items.
            ParameterModel parameterE17 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "E17").FirstOrDefault();

            // This quadrant is added to Model.Inputs only in the Normal input branch below, and
            // its IsEnabled is set later from the set-point button.
            QuadrantTextBlockViewModel quadrantE17 = new QuadrantTextBlockViewModel(0, engine.TranslateString("AnalogSetPoint"));
            if (parameterE17 != null)
            {
                // The as-cast gives null when DisplayedValue is not a NamedValue<double>, and ?.
                // then passes null as the item text instead of throwing.
                quadrantE17.Items.Add(new QuadrantItemViewModel(0, engine.TranslateString("InputType"), (parameterE17.DisplayedValue as NamedValue<double>)?.GetReducedDisplayedValue(), null));
            }

            ParameterModel parameterH21 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "H21").FirstOrDefault();

            // Same pattern as E17; this quadrant later takes its enabled state from the second
            // feedback control loop button.
            QuadrantTextBlockViewModel quadrantH21 = new QuadrantTextBlockViewModel(1, engine.TranslateString("ActualValueSecondControlLoop"));
            if (parameterH21 != null)
            {
                quadrantH21.Items.Add(new QuadrantItemViewModel(0, engine.TranslateString("InputType"), (parameterH21.DisplayedValue as NamedValue<double>)?.GetReducedDisplayedValue(), null));
            }

            // A10 is only used at the end of Initialize to override the set-point button; J13 and
            // J14 fill the diagnostics-exit quadrant.
            ParameterModel parameterA10 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A10");
            ParameterModel parameterJ13 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J13").FirstOrDefault();
            ParameterModel parameterJ14 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J14").FirstOrDefault();

            // The button is created first because the quadrant's title is taken from its Text.
            Model.DeviceButtonDiagnosticsExit = GetDeviceButton(ControlType.DiagnoseExit, "/Resources/Images/DeviceModelImages/Diagnose_Ausgang.svg");
            QuadrantTextBlockViewModel dualModeParameters = new QuadrantTextBlockViewModel(0, Model.DeviceButtonDiagnosticsExit.Text);
            // The quadrant is added to Outputs only when at least one of J13 or J14 exists. Item
            // indices are fixed, so a lone J14 still gets index 1.
            if (parameterJ14 != null || parameterJ13 != null)
            {
                if (parameterJ13 != null)
                {
                    dualModeParameters.Items.Add(new QuadrantItemViewModel(0, parameterJ13.Description, (parameterJ13.DisplayedValue as NamedValue<double>)?.Name));
                }
                if (parameterJ14 != null)
                {
                    dualModeParameters.Items.Add(new QuadrantItemViewModel(1, parameterJ14.Description, (parameterJ14.DisplayedValue as NamedValue<double>)?.Name));
                }
                Model.Outputs.Add(dualModeParameters);
            }

            // The comparison is strict: firmware 6.3.0 counts as legacy, while 6.3.1 does not.
            if (StateMachine.ParameterFile.Firmware.Version > new Version(6, 3, 0))
            {
                Model.LegacyFirmware = false;
            }
            else
            {
                Model.LegacyFirmware = true;
            }

            ParameterModel parameterJ25 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J25").FirstOrDefault();
            ParameterModel parameterJ21 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J21").FirstOrDefault();
            ParameterModel parameterA11 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "A11").FirstOrDefault();

            // A11 is matched as the strings "1" and "2". For example, "2" gives DualMode with two
            // control-input quadrants. Any other value, or a missing A11, falls through to Normal
            // with the E17 and H21 quadrants.
            if (parameterA11 != null && parameterA11.DataValue.Equals("1"))
            {
                Model.InputType = DeviceInputType.SingleMode;

                QuadrantTextBlockViewModel control = new QuadrantTextBlockViewModel(0, engine.TranslateString("FirstControlInput"));
                // The signal-type text is a fixed literal and is not passed through the
                // translation engine.
                control.Items.Add(new QuadrantItemViewModel(0, engine.TranslateString("SignalType"), "ON > 10V / OFF < 4V"));
                control.IsEnabled = true;
                Model.Inputs.Add(control);
            }
            else if (parameterA11 != null && parameterA11.DataValue.Equals("2"))
            {
                Model.InputType = DeviceInputType.DualMode;
                QuadrantTextBlockViewModel control = new QuadrantTextBlockViewModel(0, engine.TranslateString("FirstControlInput"));
                control.Items.Add(new QuadrantItemViewModel(0, engine.TranslateString("SignalType"), "ON > 10V / OFF < 4V"));
                control.IsEnabled = true;
                Model.Inputs.Add(control);

                QuadrantTextBlockViewModel feedback = new QuadrantTextBlockViewModel(0, engine.TranslateString("SecondControlInput"));
                feedback.Items.Add(new QuadrantItemViewModel(0, engine.TranslateString("SignalType"), "ON > 10V / OFF < 4V"));
                feedback.IsEnabled = true;
                Model.Inputs.Add(feedback);
            }
            else
            {
                // Only this branch shows the analog set-point and second-loop actual-value
                // quadrants. In single and dual mode they are still built, but they are not
                // displayed.
                Model.InputType = DeviceInputType.Normal;
                Model.Inputs.Add(quadrantE17);
                Model.Inputs.Add(quadrantH21);
            }

            // The collection is replaced rather than cleared, and it stays empty unless U2 is a
            // range parameter.
            Model.MeasurementPoints = new ObservableCollection<MeasurementPointViewModel>();
            string groupText = engine.TranslateString("Channel");
            ParameterModel parameterU2 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "U2");

            // The is-check also covers a missing U2, because null is never a RangeParameterModel.
            if (parameterU2 is RangeParameterModel)
            {
                foreach (var range in (parameterU2 as RangeParameterModel).Range)
                {
                    // Each range is skipped when its rights entry for the current program mode is
                    // Disabled. A mode other than these four skips no range.
                    if (StateMachine.ProgramMode == ProgramMode.User && range.GalraViaUser == GalraViaRightsEnum.Disabled)
                    {
                        continue;
                    }

                    if (StateMachine.ProgramMode == ProgramMode.Expert && range.GalraViaExpert == GalraViaRightsEnum.Disabled)
                    {
                        continue;
                    }

                    if (StateMachine.ProgramMode == ProgramMode.Service && range.GalraViaService == GalraViaRightsEnum.Disabled)
                    {
                        continue;
                    }

                    if (StateMachine.ProgramMode == ProgramMode.Developer && range.GalraViaDeveloper == GalraViaRightsEnum.Disabled)
                    {
                        continue;
                    }

                    // Each kept range becomes a point with its value, its name, the description
                    // DeviceModelFacade gives for that name, and the translated "Channel" group
                    // text.
                    Model.MeasurementPoints.Add(new MeasurementPointViewModel(range.Value, range.Name, DeviceModelFacade.GetDescriptionForName(range.Name), groupText));
                }
            }

            Model.DeviceButtonFirstControlInput = GetDeviceButton(ControlType.FirstControlInput, "/Resources/Images/DeviceModelImages/Control_IN.svg");
            Model.DeviceButtonSecondControlInput = GetDeviceButton(ControlType.SecondControlInput, "/Resources/Images/DeviceModelImages/Control_IN.svg");
            Model.DeviceButtonSetPoint = GetDeviceButton(ControlType.Setpoint, "/Resources/Images/DeviceModelImages/Sollwert.svg");
            // The button's current enabled state is copied once as a bool, so the A10 override at
            // the end changes only the button, not this quadrant.
            quadrantE17.IsEnabled = Model.DeviceButtonSetPoint.IsEnabled;

            Model.DeviceButtonRamps = GetDeviceButton(ControlType.Ramps, "/Resources/Images/DeviceModelImages/Rampen.svg");
            Model.DeviceButtonDemandValueGenerator = GetDeviceButton(ControlType.DemandValueGenerator, "/Resources/Images/DeviceModelImages/DemandValueGenerator.svg");

            Model.DeviceButtonFeedbackControlLoopTwo = GetDeviceButton(ControlType.FeedbackControlLoop2, "/Resources/Images/DeviceModelImages/Feedback_Regelkreis_2.svg");
            // The H21 quadrant follows the second feedback control loop button in the same
            // one-time way.
            quadrantH21.IsEnabled = Model.DeviceButtonFeedbackControlLoopTwo.IsEnabled;
            Model.DeviceButtonOffsetOne = GetDeviceButton(ControlType.Offset1, "/Resources/Images/DeviceModelImages/Skalierung.svg");

            Model.DeviceButtonScaling = GetDeviceButton(ControlType.Scaling, "/Resources/Images/DeviceModelImages/Skalierung.svg");
            Model.DeviceButtonHardwareMonitoringOne = GetDeviceButton(ControlType.HardwareMonitoring, "/Resources/Images/DeviceModelImages/Hardware_Monitoring.svg");
            Model.DeviceButtonControlLoopTwo = GetDeviceButton(ControlType.ControlLoop2, "/Resources/Images/DeviceModelImages/Regelkreis_2.svg");

            // Built from the same ControlType and image as DeviceButtonHardwareMonitoringOne.
            Model.DeviceButtonHardwareMonitoringTwo = GetDeviceButton(ControlType.HardwareMonitoring, "/Resources/Images/DeviceModelImages/Hardware_Monitoring.svg");
            Model.DeviceButtonControlLoopOne = GetDeviceButton(ControlType.ControlLoop1, "/Resources/Images/DeviceModelImages/Regelkreis_1.svg");
            Model.DeviceButtonVoltageSlider = GetDeviceButton(ControlType.CurrentSlider, "/Resources/Images/DeviceModelImages/Stromregler.svg");

            Model.DeviceButtonValveHardware = GetDeviceButton(ControlType.ValveHardware, "/Resources/Images/DeviceModelImages/Ventil_Hardware.svg");
            Model.DeviceButtonFeedbackControlLoopOne = GetDeviceButton(ControlType.FeedbackControlLoop1, "/Resources/Images/DeviceModelImages/Feedback_Regelkreis_1.svg");

            Model.DeviceButtonFirstOutput = GetDeviceButton(ControlType.FirstOutput, "/Resources/Images/DeviceModelImages/STATUS_OUT.svg");
            // The first status output is shown only when J21's data value is "0" or "1". Any other
            // value, or a missing J21, hides the button and adds no status quadrant.
            if (parameterJ21 != null && (parameterJ21.DataValue.Equals("0") || parameterJ21.DataValue.Equals("1")))
            {
                QuadrantTextBlockViewModel status = new QuadrantTextBlockViewModel(0, Model.DeviceButtonFirstOutput.Text);
                status.Items.Add(new QuadrantItemViewModel(0, parameterJ21.Description, (parameterJ21.DisplayedValue as NamedValue<double>).Name));
                status.IsEnabled = Model.DeviceButtonFirstOutput.IsEnabled;
                Model.Outputs.Add(status);
                Model.DeviceButtonFirstOutput.IsVisible = true;
            }
            else
            {
                Model.DeviceButtonFirstOutput.IsVisible = false;
            }
            // Passes true exactly when the first output button was hidden above.
            OverrideParameterGroup(ControlType.FirstOutput, !Model.DeviceButtonFirstOutput.IsVisible);

            Model.DeviceButtonSecondOutput = GetDeviceButton(ControlType.SecondOutput, "/Resources/Images/DeviceModelImages/STATUS_OUT.svg");
            // Same rule for the second status output, using J25.
            if (parameterJ25 != null && (parameterJ25.DataValue.Equals("0") || parameterJ25.DataValue.Equals("1")))
            {
                QuadrantTextBlockViewModel status = new QuadrantTextBlockViewModel(0, Model.DeviceButtonSecondOutput.Text);
                status.Items.Add(new QuadrantItemViewModel(0, parameterJ25.Description, (parameterJ25.DisplayedValue as NamedValue<double>).Name));
                status.IsEnabled = Model.DeviceButtonSecondOutput.IsEnabled;
                Model.Outputs.Add(status);
                Model.DeviceButtonSecondOutput.IsVisible = true;
            }
            else
            {
                Model.DeviceButtonSecondOutput.IsVisible = false;
            }
            // Passes true exactly when the second output button was hidden.
            OverrideParameterGroup(ControlType.SecondOutput, !Model.DeviceButtonSecondOutput.IsVisible);
            // Set here, after all buttons exist, from the diagnostics-exit button. The quadrant
            // has already been added to Outputs if J13 or J14 exist.
            dualModeParameters.IsEnabled = Model.DeviceButtonDiagnosticsExit.IsEnabled;
            // The flag comes from the constructor argument that the base stores.
            Model.ShowMeasurementPoints = _showMeasurementPoints;

            // Each condition is false when the parameter is missing; the && makes the conversion
            // run only on the matching entry.
            Model.ConditionH21IsZero = StateMachine.ParameterFile.Parameters.Any(x => x.Name == "H21" && Convert.ToInt32(x.DataValue) == 0);
            Model.ConditionH24IsZero = StateMachine.ParameterFile.Parameters.Any(x => x.Name == "H24" && Convert.ToInt32(x.DataValue) == 0);

            // BottomMP1 is rotated whenever the H21 condition is false, which includes a missing
            // H21. The null check skips the rotation if the model has no BottomMP1.
            if (!Model.ConditionH21IsZero && Model.BottomMP1 != null)
            {
                Model.BottomMP1.IsRotated = true;
            }

            // The list text is built from U2 for the current program mode.
            Model.MeasurementPointList = StateMachine.ParameterFile.GetMeasurementPointsText(StateMachine.ProgramMode, "U2");

            // This comes last so that it overrides the enabled state GetDeviceButton gave the
            // set-point button. A non-zero value disables the button: for example, Value 1.0 gives
            // Convert.ToBoolean true, so IsEnabled becomes false. A null DisplayedValue also
            // disables it, and a missing A10 leaves it unchanged.
            if (parameterA10 != null)
            {
                if (parameterA10.DisplayedValue != null)
                {
                    Model.DeviceButtonSetPoint.IsEnabled = !Convert.ToBoolean((parameterA10.DisplayedValue as NamedValue<double>).Value);
                }
                else
                {
                    Model.DeviceButtonSetPoint.IsEnabled = false;
                }
            }
        }
    }
}
