/*
 * Builds the device diagram for an IO-Link DFP device. Initialize creates a new
 * IOLinkDFPDeviceModel and fills it from parameters found by name in StateMachine.ParameterFile.
 * Parameter A11 picks the input layout, J13, J14, J21 and J25 decide which output panels and
 * status buttons appear, and range parameter U2 supplies the measurement points, filtered by
 * program mode, from which fixed Ids are bound to the diagram slots. Several panels copy their
 * enabled state from buttons made by GetDeviceButton, so each button must exist before its panel
 * reads it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Wpf.Controls;
using System.ComponentModel;
using LanriRen.QUALARO.Wpf;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Components.Enums;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    /// <summary>
    /// View model for the DFP device diagram; it meets IOsciSettingsViewModel through
    /// ClearOsciSettings, and all model content is built in Initialize.
    /// </summary>
    public class IOLinkDFPDeviceViewModel : DeviceViewModel<IOLinkDFPDeviceModel, ControlType>, IOsciSettingsViewModel
    {

        /// <summary>
        /// Konstruktor
        /// </summary>
        public IOLinkDFPDeviceViewModel(Action<ControlType> changeViewFunc, bool showMeasurementPoints) : base(changeViewFunc, showMeasurementPoints)
        {



        }

        /// <summary>
        /// Adds no cleanup of its own and only hands the disposing flag on to the base class.
        /// </summary>
        protected override void Dispose(bool isDisposing)
        {

            // Finally call base
            base.Dispose(isDisposing);
        }

        /// <summary>
        /// Clearing the oscilloscope settings holds no local state here and only makes every
        /// display element refresh once.
        /// </summary>
        public void ClearOsciSettings()
        {
            // Alle Anzeigeelemente einmal vollständig anzeigen
            Refresh();
        }

        /// <summary>
        /// Dieser Code ist zu verändern um ein Modell entsprechend der verbundenen Hardware anzupassen
        /// </summary>
        public override void Initialize()
        {
            // Call base Initialize for controls with functions and options information
            base.Initialize();

            // Lokale Instanz der Translation
            LanriRen.QUALARO.Shared.Translation.ITranslationEngine translation = LanriRen.QUALARO.Shared.Translation.Translation.Engine;

            // Neues IOLink Component Model erstellen
            Model = new IOLinkDFPDeviceModel();

            // Alterantive Titel setzen
            // Parametergruppen
            Model.Title = translation.TranslateString("ParameterGroups");
            // The left and right headings label the panels that are filled from Model.Inputs and
            // Model.Outputs further down.
            Model.TitleLeft = translation.TranslateString("Input");
            Model.TitleRight = translation.TranslateString("Output");

            //Prozesswert
            ParameterModel analogInput = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "E17").FirstOrDefault();

            // Created even when E17 is missing, so the Basic branch can always add it; it stays an
            // empty panel then.
            QuadrantTextBlockViewModel analogInputItem = new QuadrantTextBlockViewModel(0, translation.TranslateString("AnalogSetPoint"));

            if (analogInput != null)
            {
                // Shows the reduced display text of E17's named value under the translated
                // "InputType" label.
                analogInputItem.Items.Add(new QuadrantItemViewModel(0, translation.TranslateString("InputType"), (analogInput.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue(), null));
            }

            //Generator
            ParameterModel generatorInput = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A10");

            // Placed at position 2, unlike the other panels at 0; like the analog panel, it only
            // reaches the model in the Basic input layout.
            QuadrantTextBlockViewModel generatorInputItem = new QuadrantTextBlockViewModel(2, translation.TranslateString("SignalGenerator"));

            if (generatorInput != null)
            {
                // The row label here comes from the A10 parameter's own Description rather than
                // from a translation key.
                generatorInputItem.Items.Add(new QuadrantItemViewModel(0, generatorInput.Description, (generatorInput.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue(), null));
            }

            //Diagnose
            ParameterModel statusOutput1 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J13").FirstOrDefault();
            // J13 and J14 fill the diagnostics panel; either one alone is enough for the panel to
            // be shown.
            ParameterModel statusOutput2 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J14").FirstOrDefault();

            // The diagnostics panel is built even when both parameters are missing, because its
            // enabled state is still assigned from the diagnostics button later on.
            QuadrantTextBlockViewModel diagnoseInputItem = new QuadrantTextBlockViewModel(0, translation.TranslateString("DiagnosticsSignal"));

            // Only adds the panel to Model.Outputs when at least one of J13 or J14 exists, so an
            // empty diagnostics box never appears.
            if (statusOutput2 != null || statusOutput1 != null)
            {
                if (statusOutput1 != null)
                {
                    // J13 takes row 0 and J14 row 1, showing each value's Name rather than its
                    // reduced display text.
                    diagnoseInputItem.Items.Add(new QuadrantItemViewModel(0, statusOutput1.Description, (statusOutput1.DisplayedValue as NamedValue<double>).Name, null));
                }

                if (statusOutput2 != null)
                {
                    diagnoseInputItem.Items.Add(new QuadrantItemViewModel(1, statusOutput2.Description, (statusOutput2.DisplayedValue as NamedValue<double>).Name, null));
                }

                // Added before the status output panels, so the diagnostics panel comes first in
                // Model.Outputs.
                Model.Outputs.Add(diagnoseInputItem);
            }


            // J25, J21 and A11 are read once here because A11 picks the input layout and J21 and
            // J25 are checked later when the status outputs are built.
            ParameterModel statusOutput3 = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J25").FirstOrDefault();
            ParameterModel controlInputType = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "J21").FirstOrDefault();
            // A11 picks the input layout: "1" gives analog operation, "2" gives double runoff, and
            // any other value or a missing A11 gives the Basic layout.
            ParameterModel msFunction = StateMachine.ParameterFile.Parameters.Where(x => x.Name == "A11").FirstOrDefault();


            // Erste Eingänge
            if (msFunction != null && msFunction.DataValue.Equals("1"))
            {

                // Analoger Nachlauf
                Model.InputType = DeviceInputType.AnalogOperation;
                // With A11 = "1" only a first control input is shown; the analog setpoint and
                // generator panels are left out of Inputs.
                QuadrantTextBlockViewModel firstControlInput = new QuadrantTextBlockViewModel(0, translation.TranslateString("FirstControlInput"));
                // The signal thresholds are a fixed, untranslated text, the same for both control
                // inputs.
                firstControlInput.Items.Add(new QuadrantItemViewModel(0, translation.TranslateString("SignalType"), "ON > 10V / OFF < 4V", null));
                firstControlInput.IsEnabled = true;

                Model.Inputs.Add(firstControlInput);



            }
            else if (msFunction != null && msFunction.DataValue.Equals("2"))
            {
                // Doppelnachlauf
                Model.InputType = DeviceInputType.DoubleRunoff;
                // With A11 = "2" two control input panels are added in order, the first and then
                // the second.
                QuadrantTextBlockViewModel firstControlInput = new QuadrantTextBlockViewModel(0, translation.TranslateString("FirstControlInput"));
                firstControlInput.Items.Add(new QuadrantItemViewModel(0, translation.TranslateString("SignalType"), "ON > 10V / OFF < 4V", null));
                firstControlInput.IsEnabled = true;

                // Zweiter Eingang
                QuadrantTextBlockViewModel secondControlInput = new QuadrantTextBlockViewModel(0, translation.TranslateString("SecondControlInput"));
                secondControlInput.Items.Add(new QuadrantItemViewModel(0, translation.TranslateString("SignalType"), "ON > 10V / OFF < 4V", null));
                secondControlInput.IsEnabled = true;

                Model.Inputs.Add(firstControlInput);
                Model.Inputs.Add(secondControlInput);
            }

            else
            {
                // The fallback also covers a missing A11, so the diagram always gets an input
                // type.
                Model.InputType = DeviceInputType.Basic;
                Model.Inputs.Add(analogInputItem);
                Model.Inputs.Add(generatorInputItem);

            }

            // Messpunkte laden
            Model.MeasurementPoints = new ObservableCollection<MeasurementPointViewModel>();
            // The translated channel label is fetched once and passed to every measurement point.
            string channelName = translation.TranslateString("Channel");

            // U2 must be a RangeParameterModel; if it is missing or of another type,
            // MeasurementPoints stays empty and every slot looked up below ends up null.
            ParameterModel measurementPointFunction = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "U2");

            if (measurementPointFunction is RangeParameterModel rpmMeasurementPoint)
            {
                foreach (var item in rpmMeasurementPoint.Range)
                {
                    // Suche den entsprechenden Parameter in der Ranged
                    // In Standard sichtbar?
                    if (StateMachine.ProgramMode != ProgramMode.Standard || item.GalraViaUser != GalraViaRightsEnum.NotAvailable)
                    {
                        // In Experte sichtbar?
                        if (StateMachine.ProgramMode != ProgramMode.Expert || item.GalraViaExpert != GalraViaRightsEnum.NotAvailable)
                        {
                            // In Service sichtbar
                            if (StateMachine.ProgramMode != ProgramMode.Service || item.GalraViaService != GalraViaRightsEnum.NotAvailable)
                            {
                                // In Entwickler sichtbar
                                if (StateMachine.ProgramMode != ProgramMode.Developer || item.GalraViaDeveloper != GalraViaRightsEnum.NotAvailable)
                                {
                                    // Each point keeps the range entry's value as its Id, which
                                    // the slot lookups below match against.
                                    Model.MeasurementPoints.Add(new MeasurementPointViewModel(
                                        item.Value,
                                        item.Name,
                                        DeviceModelFacade.GetDescriptionForName(item.Name),
                                        channelName
                                        ));
                                }
                            }
                        }
                    }
                }
            }

            // Temperatur
            Model.MiddleMP1 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 1);

            // Id 1 is the temperature point; it is shown rotated and on both channels only when
            // the current mode let it through.
            if (Model.MiddleMP1 != null)
            {
                Model.MiddleMP1.IsRotated = true;
                Model.MiddleMP1.SetActiveChannels(Channel.Both);
            }

            // The setpoint slot is bound to the same entry as the temperature slot, and so is null
            // when Id 1 was filtered out.
            Model.SetPoint = Model.MiddleMP1;
            // Analogreferenzwert
            Model.MiddleMP2 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 5);

            if (Model.MiddleMP2 != null)
            {
                // The analog reference point (Id 5) is rotated like the temperature point but
                // keeps its default channels.
                Model.MiddleMP2.IsRotated = true;
            }

            // SollwertKanal
            Model.BottomMP1 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 29);

            // Prozesswert
            Model.BottomMP2 = Model.MeasurementPoints.FirstOrDefault(x => x.Id == 0);

            if (Model.BottomMP2 != null)
            {
                // The process value (Id 0) is limited to a single channel and then also serves as
                // the actual value.
                Model.BottomMP2.SetActiveChannels(Channel.Single);
            }

            Model.ActualValue = Model.BottomMP2;

            // Steuereingang
            Model.DeviceButtonFirstControlInput = GetDeviceButton(ControlType.Control_IN1, @"/Resources/Images/DeviceModelImages/Control_IN.svg");
            // Both control input buttons are created in every input layout, even though only the
            // A11 layouts show control input panels.
            Model.DeviceButtonSecondControlInput = GetDeviceButton(ControlType.Control_IN2, @"/Resources/Images/DeviceModelImages/Control_IN.svg");
            // Sollwert
            Model.DeviceButtonSetPoint = GetDeviceButton(ControlType.Wertvorgabe, @"/Resources/Images/DeviceModelImages/Sollwert.svg");
            // Copied here, once the setpoint button exists; the analog input panel gets the
            // button's state at this point.
            analogInputItem.IsEnabled = Model.DeviceButtonSetPoint.IsEnabled;

            // Generatorwert
            Model.DeviceButtonDigitalSetPoint = GetDeviceButton(ControlType.Generatorwert, @"/Resources/Images/DeviceModelImages/Digitaler_Sollwert.svg");
            // The generator panel's enabled state follows the digital setpoint button in the same
            // way.
            generatorInputItem.IsEnabled = Model.DeviceButtonDigitalSetPoint.IsEnabled;

            // Rampen
            Model.DeviceButtonRamps = GetDeviceButton(ControlType.Ramps, @"/Resources/Images/DeviceModelImages/Rampen.svg");
            // StarkTurnOver
            Model.DeviceButtonMinMax = GetDeviceButton(ControlType.MinMax, @"/Resources/Images/DeviceModelImages/MinMax.svg");

            // Demand Value Generator
            Model.DeviceButtonDemandValueGenerator = GetDeviceButton(ControlType.Demand_Value_Generator, @"/Resources/Images/DeviceModelImages/DemandValueGenerator.svg");

            // Hardware Monitoring
            Model.DeviceButtonHardwareMonitoring = GetDeviceButton(ControlType.Hardware_Monitoring, @"/Resources/Images/DeviceModelImages/Hardware_Monitoring.svg");
            // Offset
            Model.DeviceButtonOffset = GetDeviceButton(ControlType.Offset, @"/Resources/Images/DeviceModelImages/Offset.svg");
            // Hauptregelkreis
            Model.DeviceButtonFirstRuleCircleFeedback = GetDeviceButton(ControlType.Regelgroesse, @"/Resources/Images/DeviceModelImages/Feedback_Regelkreis_1.svg");
            // Ventilhardware
            Model.DeviceButtonValveHardware = GetDeviceButton(ControlType.Valve_Hardware, @"/Resources/Images/DeviceModelImages/Ventil_Hardware.svg");
            // Hauptregelkreis Struktur
            Model.DeviceButtonFirstRuleCircle = GetDeviceButton(ControlType.PIPD_Parameter, @"/Resources/Images/DeviceModelImages/Regelkreis_1.svg");

            // Stromregler
            Model.DeviceButtonVoltageSlider = GetDeviceButton(ControlType.Voltage_Slider, @"/Resources/Images/DeviceModelImages/Stromregler.svg");

            // Diagnoseausgang
            Model.DeviceButtonDiagnosticsExit = GetDeviceButton(ControlType.Diagnostic_Output, @"/Resources/Images/DeviceModelImages/Diagnose_Ausgang.svg");
            // The diagnostics panel follows the diagnostics output button, even when it was not
            // added to Outputs.
            diagnoseInputItem.IsEnabled = Model.DeviceButtonDiagnosticsExit.IsEnabled;

            Model.DeviceButtonFirstOutput = GetDeviceButton(ControlType.Status_Output1, @"/Resources/Images/DeviceModelImages/STATUS_OUT.svg");

            // The first status output is shown only when J21 is "0" or "1"; a value such as "2",
            // or a missing J21, hides the button and adds no panel.
            if (controlInputType != null && (controlInputType.DataValue.Equals("0") || controlInputType.DataValue.Equals("1")))
            {
                QuadrantTextBlockViewModel controlInputTypeItem = new QuadrantTextBlockViewModel(0, translation.TranslateString("StateOutput"));
                controlInputTypeItem.Items.Add(new QuadrantItemViewModel(0, controlInputType.Description, (controlInputType.DisplayedValue as NamedValue<double>).Name, null));
                // The panel copies the button's enabled state, while the button's visibility is
                // set from J21.
                controlInputTypeItem.IsEnabled = Model.DeviceButtonFirstOutput.IsEnabled;
                Model.DeviceButtonFirstOutput.IsVisible = true;
                Model.Outputs.Add(controlInputTypeItem);
            }
            else
            {
                Model.DeviceButtonFirstOutput.IsVisible = false;
            }
            // True is passed when the first status output is hidden, so its parameter group is
            // overridden when J21 rules it out.
            OverrideParameterGroup(ControlType.Status_Output1, !Model.DeviceButtonFirstOutput.IsVisible);

            Model.DeviceButtonSecondOutput = GetDeviceButton(ControlType.Status_Output2, @"/Resources/Images/DeviceModelImages/STATUS_OUT.svg");

            // The second status output follows J25 in the same way: "0" or "1" show it, anything
            // else hides it.
            if (statusOutput3 != null && (statusOutput3.DataValue.Equals("0") || statusOutput3.DataValue.Equals("1")))
            {
                QuadrantTextBlockViewModel statusOutput3Item = new QuadrantTextBlockViewModel(0, translation.TranslateString("StateOutput"));
                statusOutput3Item.Items.Add(new QuadrantItemViewModel(0, statusOutput3.Description, (statusOutput3.DisplayedValue as NamedValue<double>).Name, null));
                statusOutput3Item.IsEnabled = Model.DeviceButtonSecondOutput.IsEnabled;
                Model.Outputs.Add(statusOutput3Item);
                Model.DeviceButtonSecondOutput.IsVisible = true;
            }
            else
            {
                Model.DeviceButtonSecondOutput.IsVisible = false;
            }

            // Passes true when the second status output is hidden, so the Status_Output2 group is
            // overridden whenever J25 is missing or holds a value other than "0" or "1".
            OverrideParameterGroup(ControlType.Status_Output2, !Model.DeviceButtonSecondOutput.IsVisible);

            Model.ShowMeasurementPoints = _showMeasurementPoints;
            // The measurement point text list also comes from U2 and is filtered by the current
            // program mode.
            Model.MeasurementPointList = StateMachine.ParameterFile.GetMeasurementPointsText(StateMachine.ProgramMode, "U2");
            // A strict greater-than: firmware 6.3.0 counts as legacy, while 6.4.0 does not.
            if (StateMachine.ParameterFile.Firmware.Version > new Version("6.3.0"))
            {
                Model.LegacyFirmware = false;
            }
            else
            {
                Model.LegacyFirmware = true;
            }

            if (generatorInput != null)
                Model.DeviceButtonSetPoint.IsEnabled = !Convert.ToBoolean((generatorInput.DisplayedValue as NamedValue<double>).Value);

            // Any device that is not IO-Link is labelled as serial.
            Model.CommunicationType = (StateMachine.ParameterFile.IsIOLinkDevice) ? "IOLink" : "Serial";
        }
    }
}
