/*
 * Builds the device-diagram model for this view from the loaded parameter file. Initialize creates
 * a fresh DFPDeviceModel, reads parameters by name from StateMachine.ParameterFile, and turns them
 * into input and output quadrant text blocks, measurement points and device buttons. Parameter A11
 * selects the input layout, J13/J14 and J21/J25 decide which output blocks appear, and the range
 * parameter U2 supplies the measurement points, filtered by the current ProgramMode. Several steps
 * depend on order: quadrants copy button text and enabled state, so each button must exist before
 * the block that reads it, and the measurement-point slots are filled only after the point list
 * exists.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class DFPDeviceViewModel : DeviceViewModel<DFPDeviceModel, ControlType>
    {
        /// <summary>
        /// The constructor only forwards the view-change callback and the measurement-point flag to
        /// the base class; the whole diagram is built in Initialize.
        /// </summary>
        public DFPDeviceViewModel(Action<ControlType> changeViewFunc, bool showMeasurementPoints) : base(
            changeViewFunc, showMeasurementPoints)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            ITranslationEngine t = LanriRen.QUALARO.Shared.Translation.Translation.Engine;

            // Replaces any earlier model, so each Initialize call rebuilds every block, button and
            // measurement slot from the current parameter file.
            Model = new DFPDeviceModel {Title = t.TranslateString("ParameterGroups"), TitleLeft = t.TranslateString("Input"), TitleRight = t.TranslateString("Output")};

            // FirstOrDefault yields null when the file has no E17, and the check below relies on
            // that. The set-point block is built either way but is only added when A11 selects
            // neither input layout.
            ParameterModel entryTypeParameter = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "E17").FirstOrDefault();
            QuadrantTextBlockViewModel setPointQTvm = new QuadrantTextBlockViewModel(0,
                    t.TranslateString("AnalogSetPoint"));

            // Only the input-type row needs E17; without it the set-point block keeps just its
            // title.
            if (entryTypeParameter != null && entryTypeParameter.DisplayedValue != null)
            {
                setPointQTvm.Items.Add(new QuadrantItemViewModel(0,
                    t.TranslateString("InputType"),(entryTypeParameter.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue()));
            }

            // A10 is read here but used only at the end, where its value can disable the set-point
            // button.
            ParameterModel logicSignalParameter1 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A10");
            ParameterModel logicSignalParameter2 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J13").FirstOrDefault();
            ParameterModel logicSignalParameter3 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J14").FirstOrDefault();
            QuadrantTextBlockViewModel diagSignalQTvm = new QuadrantTextBlockViewModel(0,
                    t.TranslateString("DiagnosticsSignal"));

            // The diagnostics block goes to Outputs only when J13 or J14 exists. Each parameter
            // that is found adds one row with id 0 or 1, so with only J14 present the block holds
            // a single row with id 1. Its enabled state is set later from the diagnostics-exit
            // button.
            if (logicSignalParameter3 != null || logicSignalParameter2 != null)
            {
                if (logicSignalParameter2 != null)
                {
                    // The ?. operator gives a null value text when the displayed value isn't a
                    // NamedValue<double>.
                    diagSignalQTvm.Items.Add(new QuadrantItemViewModel(0, logicSignalParameter2.Description, (logicSignalParameter2.DisplayedValue as NamedValue<double>)?.Name));
                }
                if (logicSignalParameter3 != null)
                {
                    diagSignalQTvm.Items.Add(new QuadrantItemViewModel(1, logicSignalParameter3.Description, (logicSignalParameter3.DisplayedValue as NamedValue<double>)?.Name));
                }

                Model.Outputs.Add(diagSignalQTvm);
            }

            // J25 drives the second output and J21 drives the first; each is checked only after
            // its button has been created.
            ParameterModel outputStatusParameter1 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J25").FirstOrDefault();
            ParameterModel outputStatusParameter2 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J21").FirstOrDefault();
            ParameterModel outputTypeParameter = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "A11").FirstOrDefault();
            // Both input buttons must exist before the A11 branch, which uses their Text as block
            // titles and may disable them.
            Model.DeviceButtonFirstControlInput =
                            GetDeviceButton(ControlType.AnalogInput,
                                "/Resources/Images/DeviceModelImages/Control_IN.svg");

            Model.DeviceButtonSecondControlInput =
                            GetDeviceButton(
                                ControlType.LogicInput,
                                "/Resources/Images/DeviceModelImages/Control_IN.svg");
            // The DataValue of A11 picks the layout. "1" gives Analog with one enabled block, and
            // "2" gives Logic with an enabled block plus a disabled second one. Any other value,
            // or a missing A11, gives NA with the set-point block; for example, a DataValue of "3"
            // falls through to NA.
            if (outputTypeParameter != null && outputTypeParameter.DataValue.Equals("1"))
            {
                Model.InputType = DeviceInputType.Analog;
                QuadrantTextBlockViewModel analogQTvm = new QuadrantTextBlockViewModel(0,
                                Model.DeviceButtonFirstControlInput.Text);
                analogQTvm.Items.Add(new QuadrantItemViewModel(0,
                                    t.TranslateString("SignalType"), "ON > 10V / OFF < 4V"));
                analogQTvm.IsEnabled = true;
                Model.Inputs.Add(analogQTvm);
                // Both wired layouts pass true for the Setpoint group and the NA branch passes
                // false; the first input button is then locked as Disabled.
                OverrideParameterGroup(ControlType.Setpoint, true);
                // disable control buttons
                Model.DeviceButtonFirstControlInput.IsEnabled = false;
                Model.DeviceButtonFirstControlInput.Mode = DeviceButtonMode.Disabled;
            }
            else if (outputTypeParameter != null && outputTypeParameter.DataValue.Equals("2"))
            {
                Model.InputType = DeviceInputType.Logic;
                QuadrantTextBlockViewModel logicQTvm = new QuadrantTextBlockViewModel(0,
                                 Model.DeviceButtonFirstControlInput.Text);
                logicQTvm.Items.Add(new QuadrantItemViewModel(0,
                                 t.TranslateString("SignalType"), "ON > 10V / OFF < 4V"));
                logicQTvm.IsEnabled = true;
                Model.Inputs.Add(logicQTvm);

                // The second block is titled from the second input button but is added with
                // IsEnabled false, and both input buttons are disabled below.
                QuadrantTextBlockViewModel analogQTvm = new QuadrantTextBlockViewModel(0,
                                Model.DeviceButtonSecondControlInput.Text);
                analogQTvm.Items.Add(new QuadrantItemViewModel(0,
                                    t.TranslateString("SignalType"), "ON > 10V / OFF < 4V"));
                analogQTvm.IsEnabled = false;
                Model.Inputs.Add(analogQTvm);

                OverrideParameterGroup(ControlType.Setpoint, true);
                
                // disable control buttons
                Model.DeviceButtonFirstControlInput.IsEnabled = false;
                Model.DeviceButtonFirstControlInput.Mode = DeviceButtonMode.Disabled;
                Model.DeviceButtonSecondControlInput.IsEnabled = false;
                Model.DeviceButtonSecondControlInput.Mode = DeviceButtonMode.Disabled;
            }
            else
            {
                Model.InputType = DeviceInputType.NA;
                Model.Inputs.Add(setPointQTvm);
                // In this branch the input buttons keep whatever state GetDeviceButton gave them.
                OverrideParameterGroup(ControlType.Setpoint, false);
            }

            // The collection is filled only when U2 is a RangeParameterModel; otherwise it stays
            // empty and every slot lookup below yields null.
            Model.MeasurementPoints = new ObservableCollection<MeasurementPointViewModel>();
            string channelLabel = t.TranslateString("Channel");
            ParameterModel rangeParameter =
                StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "U2");
            if (rangeParameter is RangeParameterModel)
            {
                foreach (NamedValue<double> namedValue in (rangeParameter as RangeParameterModel).Range)
                {
                    // A value is skipped only when its rights entry for the current mode is
                    // NotVisible. Each clause is true for the other modes, so any mode outside
                    // these four shows every value. For example, in Expert mode a value whose
                    // GalraViaExpert is NotVisible is dropped even if GalraViaUser allows it.
                    if ((StateMachine.ProgramMode != ProgramMode.Guest || namedValue.GalraViaUser != GalraViaRightsEnum.NotVisible) &&
                            (StateMachine.ProgramMode != ProgramMode.Expert || namedValue.GalraViaExpert != GalraViaRightsEnum.NotVisible) &&
                            (StateMachine.ProgramMode != ProgramMode.Service || namedValue.GalraViaService != GalraViaRightsEnum.NotVisible) &&
                            (StateMachine.ProgramMode != ProgramMode.Developer || namedValue.GalraViaDeveloper != GalraViaRightsEnum.NotVisible))
                    {
                        // Each visible value yields one point, labelled with its name, a
                        // description looked up by that name and the translated channel label.
                        Model.MeasurementPoints.Add(new MeasurementPointViewModel(namedValue.Value,
                                    namedValue.Name,
                                    DeviceModelFacade.GetDescriptionForName(namedValue.Name), channelLabel));
                    }
                }
            }

            // MiddleMP1 also serves as SetPoint and is bound to the first channel; SetPoint is
            // assigned even when the lookup returned null.
            Model.MiddleMP1 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == (int)MeasurementCodes.SetpointValuePercent);
            if (Model.MiddleMP1 != null)
            {
                Model.MiddleMP1.IsRotated = true;
                Model.MiddleMP1.SetActiveChannels(Channel.First);
            }
            Model.SetPoint = Model.MiddleMP1;

            Model.MiddleMP2 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == (int)MeasurementCodes.ActualValueX1Percent);
            if (Model.MiddleMP2 != null)
            {
                Model.MiddleMP2.IsRotated = true;
            }

            // Only firmware strictly above 6.3.0 counts as current, so 6.3.0 itself is legacy and
            // 6.3.1 is not. A two-part Version(6,3) also compares lower than 6.3.0, so it is
            // legacy too.
            if (StateMachine.ParameterFile.Firmware.Version > new Version(6, 3, 0))
            {
                Model.LegacyFirmware = false;
            }
            else
            {
                Model.LegacyFirmware = true;
            }

            // On legacy firmware TopMP1 to TopMP3 are never assigned and keep the fresh model's
            // initial values, while TopMP4 onward are looked up for every version.
            if (!Model.LegacyFirmware)
            {
                Model.TopMP1 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == (double)MeasurementCodes.InternalSetpointPercent);
            }

            if (!Model.LegacyFirmware)
            {
                Model.TopMP2 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == (double)MeasurementCodes.AppliedSetpointPercent);
            }
            if (!Model.LegacyFirmware)
            { 
                Model.TopMP3 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == (double)MeasurementCodes.AppliedSetpointAfterSlewRateLimitationPercent);
            }

            Model.TopMP4 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == (double)MeasurementCodes.AppliedSetpointAfterSlewRateLimitationPercent1);
            Model.TopMP5 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == (double)MeasurementCodes.SlewRateLimitedXCActualValueAfterAlignmentLevel);
            Model.TopMP6 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == (double)MeasurementCodes.NominalValue);
            Model.TopMP7 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == (double)MeasurementCodes.NominalValuePercent);
            Model.BottomMP1 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == (double)MeasurementCodes.ControlDeviationPercent);
            // BottomMP2 also serves as ActualValue and, when present, is bound to the second
            // channel, matching the set-point on the first.
            Model.BottomMP2 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == (double)MeasurementCodes.SlaveValue);
            if(Model.BottomMP2 != null)
            {
                Model.BottomMP2.SetActiveChannels(Channel.Second);
            }
            Model.ActualValue = Model.BottomMP2;

            Model.DeviceButtonSetPoint =
                            GetDeviceButton(ControlType.Setpoint,
                                "/Resources/Images/DeviceModelImages/Sollwert.svg");
            // This copies the set-point button's state at this moment; the A10 override at the end
            // changes only the button.
            setPointQTvm.IsEnabled = Model.DeviceButtonSetPoint.IsEnabled;

            Model.DeviceButtonDigitalSetPoint =
                            GetDeviceButton(
                                ControlType.DigitalSetPoint,
                                "/Resources/Images/DeviceModelImages/Digitaler_Sollwert.svg");

            Model.DeviceButtonRamps =
                            GetDeviceButton(
                                ControlType.Ramps,
                                "/Resources/Images/DeviceModelImages/Rampen.svg");

            Model.DeviceButtonMinMax =
                            GetDeviceButton(
                                ControlType.Limits,
                                "/Resources/Images/DeviceModelImages/MinMax.svg");

            Model.DeviceButtonDemandValueGenerator =
                            GetDeviceButton(
                                ControlType.Generator,
                                "/Resources/Images/DeviceModelImages/DemandValueGenerator.svg");
            Model.DeviceButtonHardwareMonitoring =
                            GetDeviceButton(
                                ControlType.HardwareMonitoring,
                                "/Resources/Images/DeviceModelImages/Hardware_Monitoring.svg");
            Model.DeviceButtonOffset =
                            GetDeviceButton(
                                ControlType.Offset,
                                "/Resources/Images/DeviceModelImages/Offset.svg");
            Model.DeviceButtonFirstRuleCircleFeedback =
                            GetDeviceButton(
                                ControlType.FirstRuleFeedback,
                                @"/Resources/Images/DeviceModelImages/Feedback_Regelkreis_1.svg");
            Model.DeviceButtonValveHardware =
                            GetDeviceButton(
                                ControlType.ValveHardware,
                                @"/Resources/Images/DeviceModelImages/Ventil_Hardware.svg");
            Model.DeviceButtonFirstRuleCircle =
                            GetDeviceButton(
                                ControlType.FirstRule,
                                @"/Resources/Images/DeviceModelImages/Regelkreis_1.svg");
            Model.DeviceButtonVoltageSlider =
                            GetDeviceButton(
                                ControlType.VoltageSlider,
                                @"/Resources/Images/DeviceModelImages/Stromregler.svg");
            Model.DeviceButtonDiagnosticsExit =
                            GetDeviceButton(
                                ControlType.DiagnosticsExit,
                                @"/Resources/Images/DeviceModelImages/Diagnose_Ausgang.svg");
            // This must run after the diagnostics-exit button exists, and the block receives the
            // state even when it was never added to Outputs.
            diagSignalQTvm.IsEnabled =  Model.DeviceButtonDiagnosticsExit.IsEnabled; 
            Model.DeviceButtonFirstOutput =
                            GetDeviceButton(
                                ControlType.FirstOutput,
                                @"/Resources/Images/DeviceModelImages/STATUS_OUT.svg");
            // The first output is shown only when J21 exists with DataValue "0" or "1"; any other
            // value hides the button and adds no block.
            if ((outputStatusParameter2 != null && (outputStatusParameter2.DataValue.Equals("0") || outputStatusParameter2.DataValue.Equals("1"))))
            {
                QuadrantTextBlockViewModel logicSignalQTvm = new QuadrantTextBlockViewModel(0, Model.DeviceButtonFirstOutput.Text);
                logicSignalQTvm.Items.Add(new QuadrantItemViewModel(0,
                                    outputStatusParameter2.Description, (outputStatusParameter2.DisplayedValue as NamedValue<double>).Name));
                logicSignalQTvm.IsEnabled =  Model.DeviceButtonFirstOutput.IsEnabled;
                Model.Outputs.Add(logicSignalQTvm);
                Model.DeviceButtonFirstOutput.IsVisible = true;
            }
            else
            {
                Model.DeviceButtonFirstOutput.IsVisible = false;
            }
            
            // Passes true when the output button is hidden, so the group call follows the
            // visibility just decided. The second output repeats this pattern with J25.
            OverrideParameterGroup(ControlType.FirstOutput, !Model.DeviceButtonFirstOutput.IsVisible);

            Model.DeviceButtonSecondOutput =
                            GetDeviceButton(
                                ControlType.SecondOutput,
                                @"/Resources/Images/DeviceModelImages/STATUS_OUT.svg");
            if (outputStatusParameter1 != null && (outputStatusParameter1.DataValue.Equals("0") || outputStatusParameter1.DataValue.Equals("1")))
            {

                QuadrantTextBlockViewModel logicSignalQTvm = new QuadrantTextBlockViewModel(0,
                                 Model.DeviceButtonSecondOutput.Text);

                logicSignalQTvm.Items.Add(new QuadrantItemViewModel(0, outputStatusParameter1.Description,
                                    (outputStatusParameter1.DisplayedValue as NamedValue<double>).Name));
                logicSignalQTvm.IsEnabled = Model.DeviceButtonSecondOutput.IsEnabled;
                Model.Outputs.Add(logicSignalQTvm);
                Model.DeviceButtonSecondOutput.IsVisible = true;
            }
            else
            {
                Model.DeviceButtonSecondOutput.IsVisible = false;
            }
            OverrideParameterGroup(ControlType.SecondOutput, !Model.DeviceButtonSecondOutput.IsVisible);
            Model.ShowMeasurementPoints = _showMeasurementPoints;
            // This is the text list for U2 in the current mode, fetched from the parameter file
            // separately from the points filtered above.
            Model.MeasurementPointList = StateMachine.ParameterFile.GetMeasurementPointsText(StateMachine.ProgramMode, "U2");
            if (logicSignalParameter1 != null)
            {
                // Convert.ToBoolean of a double is true for any nonzero value, so an A10 value of
                // 1 disables the set-point button and 0 enables it. This overrides the state set
                // by GetDeviceButton.
                Model.DeviceButtonSetPoint.IsEnabled = !Convert.ToBoolean((logicSignalParameter1.DisplayedValue as NamedValue<double>).Value);
            }
        }

    }
}
