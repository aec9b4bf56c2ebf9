/*
 * Builds and refreshes the parameter-group view of one device family from the state machine's
 * loaded parameter file. Initialize subscribes to the state machine's status changes, creates a
 * fresh model and runs InternalInitialize once in build mode. Build mode picks device buttons and
 * images by device code, sets their captions and enablement, and adds input panels for the analog
 * and internal setpoints. Every later status change reruns InternalInitialize in refresh mode.
 * Refresh mode finds the objects created at build time again by panel and item Ids and rewrites
 * only the internal setpoint values, the analog setpoint button's enablement and the linearization
 * button's enablement.
 */
using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;
using System.Collections.Generic;
using System.Linq;
using LanriRen.QUALARO.Shared.Translation;
using LanriRen.QUALARO.Components.ViewModels;
using System;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    /// <summary>
    /// ControlType is the key used both for parameter-group lookups and for the view-change
    /// callback handed to the base constructor.
    /// </summary>
    public class ECDDeviceViewModel : DeviceViewModel<Models.Wpf.DeviceModels.ECDDeviceModel, ControlType>
    {
        public ECDDeviceViewModel(Action<ControlType> changeViewFunc, bool showMeasurementPoints) : base(changeViewFunc, showMeasurementPoints)
        {

        }

        public override void Initialize()
        {
            // Removing the handler before adding it keeps a single subscription when Initialize
            // runs more than once, so each status change triggers one refresh rather than one per
            // call.
            StateMachine.StatusValueChanged -= OnStatusValueChanged;
            StateMachine.StatusValueChanged += OnStatusValueChanged;
            base.Initialize();
            // A new model replaces any earlier one, so buttons and panels are added to this
            // model's Inputs rather than to the previous model's. InternalInitialize below and
            // every later refresh write to this model, so it must be in place before they run.
            base.Model = new Models.Wpf.DeviceModels.ECDDeviceModel();
            InternalInitialize(isInit: true);
        }

        private void OnStatusValueChanged(object sender, EventArgs e)
        {
            // Status changes only refresh values; they never rebuild buttons or add panels.
            InternalInitialize(isInit: false);
        }

        /// <summary>
        /// Build mode (isInit true) creates buttons and panels. Refresh mode (false) updates only
        /// what build mode created, and it skips the internal setpoint values if that panel was
        /// never added.
        /// </summary>
        public void InternalInitialize(bool isInit)
        {
            ITranslationEngine engine = Translation.Engine;
            if (isInit)
            {
                Model.Title = engine.TranslateString("ParameterGroups");
                Model.TitleLeft = engine.TranslateString("Input");
                Model.TitleRight = engine.TranslateString("Output");
                // The device code is compared case-insensitively, and this is true only for C00
                // and G00. isGA00 below uses the same test, so internal setpoints are shown on
                // exactly the devices that get the RampsGa00 group.
                bool showInternalSetPoints = StateMachine.ParameterFile.DeviceCode.ToLower() == "C00".ToLower() || StateMachine.ParameterFile.DeviceCode.ToLower() == "G00".ToLower();
                bool isGA00 = StateMachine.ParameterFile.DeviceCode.ToLower() == "C00".ToLower() || StateMachine.ParameterFile.DeviceCode.ToLower() == "G00".ToLower();
                // G00, K00, M00 and H00 use the Uni control types and images; any other code,
                // including C00, takes the else branch. For example, G00 gets OffsettingUni with
                // RampsGa00, K00 gets OffsettingUni with RampUni, and C00 gets Offsetting with
                // RampsGa00.
                if (new List<string> { "G00".ToLower(), "K00".ToLower(), "M00".ToLower(), "H00".ToLower() }.Contains(StateMachine.ParameterFile.DeviceCode?.ToLower()))
                {
                    Model.DeviceButtonOffset = GetDeviceButton(ControlType.OffsettingUni, "/Resources/Images/DeviceModelImages/Offset_uni.svg");
                    // The group name from the parameter file wins; when it is null, the text
                    // GetDeviceButton already set is kept. Every button caption below uses the
                    // same fallback.
                    Model.DeviceButtonOffset.Text = StateMachine.GetParameterGroupName(ControlType.OffsettingUni) ?? Model.DeviceButtonOffset.Text;
                    if (!isGA00)
                    {
                        Model.DeviceButtonRamps = GetDeviceButton(ControlType.RampUni, "/Resources/Images/DeviceModelImages/PCD Rampe.svg");
                        Model.DeviceButtonRamps.Text = StateMachine.GetParameterGroupName(ControlType.RampUni) ?? Model.DeviceButtonRamps.Text;
                    }
                    else
                    {
                        Model.DeviceButtonRamps = GetDeviceButton(ControlType.RampsGa00, "/Resources/Images/DeviceModelImages/PCD Rampe.svg");
                        Model.DeviceButtonRamps.Text = StateMachine.GetParameterGroupName(ControlType.RampsGa00) ?? Model.DeviceButtonRamps.Text;
                    }
                    Model.DeviceButtonMinMax = GetDeviceButton(ControlType.MinMaxUni, "/Resources/Images/DeviceModelImages/PCD MIN_MAX.svg");
                    Model.DeviceButtonMinMax.Text = StateMachine.GetParameterGroupName(ControlType.MinMaxUni) ?? Model.DeviceButtonMinMax.Text;
                    Model.DeviceButtonLinearization = GetDeviceButton(ControlType.Linearization, "/Resources/Images/DeviceModelImages/PCD LIN.svg");
                    Model.DeviceButtonLinearization.Text = StateMachine.GetParameterGroupName(ControlType.Linearization) ?? Model.DeviceButtonLinearization.Text;
                    // A2 is read as a double, and zero gives false. If A2 is missing or its value
                    // is not a NamedValue<double>, the comparison becomes null != 0, which is
                    // true, so linearization stays enabled. For example, A2 = 0 disables the
                    // button and passes true to OverrideParameterGroup, while A2 = 2 enables it if
                    // the group has visible parameters.
                    var truthValue = ((StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A2")?.Value as Models.Wpf.Parameters.NamedValue<double>)?.Value != 0);
                    Model.DeviceButtonLinearization.IsEnabled = truthValue && Model.DeviceButtonLinearization.HasVisibleParameters;
                    OverrideParameterGroup(ControlType.Linearization, truthValue == false);
                    Model.DeviceButtonDither = GetDeviceButton(ControlType.DitherUni, "/Resources/Images/DeviceModelImages/PCD Dither.svg");
                    Model.DeviceButtonDither.Text = StateMachine.GetParameterGroupName(ControlType.DitherUni) ?? Model.DeviceButtonDither.Text;
                }
                else
                {
                    Model.DeviceButtonOffset = GetDeviceButton(ControlType.Offsetting, "/Resources/Images/DeviceModelImages/Offset.svg");
                    Model.DeviceButtonOffset.Text = StateMachine.GetParameterGroupName(ControlType.Offsetting) ?? Model.DeviceButtonOffset.Text;
                    if (!isGA00)
                    {
                        Model.DeviceButtonRamps = GetDeviceButton(ControlType.Ramps, "/Resources/Images/DeviceModelImages/Rampen.svg");
                        Model.DeviceButtonRamps.Text = StateMachine.GetParameterGroupName(ControlType.Ramps) ?? Model.DeviceButtonRamps.Text;
                    }
                    else
                    {
                        Model.DeviceButtonRamps = GetDeviceButton(ControlType.RampsGa00, "/Resources/Images/DeviceModelImages/Rampen.svg");
                        Model.DeviceButtonRamps.Text = StateMachine.GetParameterGroupName(ControlType.RampsGa00) ?? Model.DeviceButtonRamps.Text;
                    }
                    Model.DeviceButtonMinMax = GetDeviceButton(ControlType.MinMax, "/Resources/Images/DeviceModelImages/MinMax.svg");
                    Model.DeviceButtonMinMax.Text = StateMachine.GetParameterGroupName(ControlType.MinMax) ?? Model.DeviceButtonMinMax.Text;
                    Model.DeviceButtonLinearization = GetDeviceButton(ControlType.Linearization, "/Resources/Images/DeviceModelImages/Linearisierung.svg");
                    Model.DeviceButtonLinearization.Text = StateMachine.GetParameterGroupName(ControlType.Linearization) ?? Model.DeviceButtonLinearization.Text;
                    // Same A2 rule as in the Uni branch, including the missing-A2 case counting as
                    // enabled.
                    var truthValue = ((StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A2")?.Value as Models.Wpf.Parameters.NamedValue<double>)?.Value != 0);
                    Model.DeviceButtonLinearization.IsEnabled = truthValue && Model.DeviceButtonLinearization.HasVisibleParameters;
                    OverrideParameterGroup(ControlType.Linearization, truthValue == false);
                    Model.DeviceButtonDither = GetDeviceButton(ControlType.Dither, "/Resources/Images/DeviceModelImages/Dither.svg");
                    Model.DeviceButtonDither.Text = StateMachine.GetParameterGroupName(ControlType.Dither) ?? Model.DeviceButtonDither.Text;
                }
                Model.DeviceButtonAnalogSetPoints = GetDeviceButton(ControlType.SetpointSelection, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                Model.DeviceButtonAnalogSetPoints.Text = StateMachine.GetParameterGroupName(ControlType.SetpointSelection) ?? Model.DeviceButtonAnalogSetPoints.Text;
                Model.DeviceButtonValveHardware = GetDeviceButton(ControlType.ValveHardware, "/Resources/Images/DeviceModelImages/Ventil_Hardware.svg");
                Model.DeviceButtonValveHardware.Text = StateMachine.GetParameterGroupName(ControlType.ValveHardware) ?? Model.DeviceButtonValveHardware.Text;
                Model.DeviceButtonInternalSetPoints = GetDeviceButton(ControlType.InternalSetpoints, "/Resources/Images/DeviceModelImages/Interner_Sollwert.svg");
                Model.DeviceButtonInternalSetPoints.Text = StateMachine.GetParameterGroupName(ControlType.InternalSetpoints) ?? Model.DeviceButtonInternalSetPoints.Text;
                // The button is visible only for C00 and G00, matching the condition for the
                // internal setpoint panel added further down.
                Model.DeviceButtonInternalSetPoints.IsVisible = showInternalSetPoints;
                var e17 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E17");
                // Panel Id 0 keeps this panel apart from the internal setpoint panel (Id 1), which
                // refresh mode looks up by Id.
                var analogSetPointPanel = new QuadrantTextBlockViewModel(00, Model.DeviceButtonAnalogSetPoints.Text);
                // The panel is added to Inputs only when E17 exists and has a displayed value. Its
                // enablement is copied from the analog button as it stands at this point.
                if (e17 != null && e17.DisplayedValue != null)
                {
                    analogSetPointPanel.Items.Add(new QuadrantItemViewModel(00, e17.Description, (e17.DisplayedValue as Models.Wpf.Parameters.NamedValue<double>).GetReducedDisplayedValue()));
                    Model.Inputs.Add(analogSetPointPanel);
                    analogSetPointPanel.IsEnabled = Model.DeviceButtonAnalogSetPoints.IsEnabled;
                }
                if (showInternalSetPoints)
                {
                    var parameter = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "U15");
                    // When U15 is missing, the extractions below work on an empty string.
                    string parameterValue = parameter != null ? parameter.DisplayedValue as string : string.Empty;
                    // The extractions at positions 5 to 8 of the U15 display text give the four
                    // internal setpoint states, and any null result becomes NA.
                    var internalSetpoint1 = parameterValue.ExtractAndParseToEnum<OffOnNA>(5) ?? OffOnNA.NA;
                    var internalSetpoint2 = parameterValue.ExtractAndParseToEnum<OffOnNA>(6) ?? OffOnNA.NA;
                    var internalSetpoint3 = parameterValue.ExtractAndParseToEnum<OffOnNA>(7) ?? OffOnNA.NA;
                    var internalSetpoint4 = parameterValue.ExtractAndParseToEnum<OffOnNA>(8) ?? OffOnNA.NA;
                    // Refresh mode searches for panel Id 1 and item Ids 1 to 4; changing these Ids
                    // here stops the refresh from finding them.
                    var internalSetPointPanel = new QuadrantTextBlockViewModel(1, Model.DeviceButtonInternalSetPoints.Text);
                    internalSetPointPanel.Items.Add(new QuadrantItemViewModel(1, engine.TranslateString("InternalSetpoint1"), engine.TranslateEnum(internalSetpoint1)));
                    internalSetPointPanel.Items.Add(new QuadrantItemViewModel(2, engine.TranslateString("InternalSetpoint2"), engine.TranslateEnum(internalSetpoint2)));
                    internalSetPointPanel.Items.Add(new QuadrantItemViewModel(3, engine.TranslateString("InternalSetpoint3"), engine.TranslateEnum(internalSetpoint3)));
                    internalSetPointPanel.Items.Add(new QuadrantItemViewModel(4, engine.TranslateString("InternalSetpoint4"), engine.TranslateEnum(internalSetpoint4)));
                    Model.Inputs.Add(internalSetPointPanel);
                    internalSetPointPanel.IsEnabled = Model.DeviceButtonInternalSetPoints.IsEnabled;
                    // The analog setpoint button is enabled only when it has visible parameters
                    // and no internal setpoint is Off; NA does not block it. For example, states
                    // On, On, Off, NA disable it.
                    Model.DeviceButtonAnalogSetPoints.IsEnabled = Model.DeviceButtonAnalogSetPoints.HasVisibleParameters && internalSetpoint4 != OffOnNA.Off && internalSetpoint3 != OffOnNA.Off && internalSetpoint2 != OffOnNA.Off && internalSetpoint1 != OffOnNA.Off;
                }
            }
            else
            {
                // This panel exists only when build mode ran for C00 or G00, so other devices skip
                // the setpoint refresh.
                if (Model.Inputs.Any(x => x.Id == 1))
                {
                    var parameter = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "U15");
                    string parameterValue = parameter != null ? parameter.DisplayedValue as string : string.Empty;
                    var internalSetpoint1 = parameterValue.ExtractAndParseToEnum<OffOnNA>(5) ?? OffOnNA.NA;
                    var internalSetpoint2 = parameterValue.ExtractAndParseToEnum<OffOnNA>(6) ?? OffOnNA.NA;
                    var internalSetpoint3 = parameterValue.ExtractAndParseToEnum<OffOnNA>(7) ?? OffOnNA.NA;
                    var internalSetpoint4 = parameterValue.ExtractAndParseToEnum<OffOnNA>(8) ?? OffOnNA.NA;
                    // The values are re-read from U15 as in build mode and written into the
                    // existing items. Each write is guarded, so a missing item is skipped instead
                    // of throwing from First.
                    var internalSetPointPanel = Model.Inputs.FirstOrDefault(x => x.Id == 1);
                    if (internalSetPointPanel.Items.Any(x => x.Id == 1))
                    {
                        internalSetPointPanel.Items.First(x => x.Id == 1).Value = engine.TranslateEnum(internalSetpoint1);
                    }
                    if (internalSetPointPanel.Items.Any(x => x.Id == 2))
                    {
                        internalSetPointPanel.Items.First(x => x.Id == 2).Value = engine.TranslateEnum(internalSetpoint2);
                    }
                    if (internalSetPointPanel.Items.Any(x => x.Id == 3))
                    {
                        internalSetPointPanel.Items.First(x => x.Id == 3).Value = engine.TranslateEnum(internalSetpoint3);
                    }
                    if (internalSetPointPanel.Items.Any(x => x.Id == 4))
                    {
                        internalSetPointPanel.Items.First(x => x.Id == 4).Value = engine.TranslateEnum(internalSetpoint4);
                    }
                    // The panel re-copies the internal setpoint button's current enablement, and
                    // the analog button is re-evaluated with the same all-not-Off rule as in build
                    // mode.
                    internalSetPointPanel.IsEnabled = Model.DeviceButtonInternalSetPoints.IsEnabled;
                    Model.DeviceButtonAnalogSetPoints.IsEnabled = Model.DeviceButtonAnalogSetPoints.HasVisibleParameters && internalSetpoint4 != OffOnNA.Off && internalSetpoint3 != OffOnNA.Off && internalSetpoint2 != OffOnNA.Off && internalSetpoint1 != OffOnNA.Off;
                }
                if (StateMachine?.ParameterFile?.Parameters != null)
                {
                    // Linearization is recomputed only when A2 exists. A missing A2 leaves the
                    // button as it was, instead of enabling it as build mode does.
                    if (StateMachine.ParameterFile.Parameters.Any(x => x.Name == "A2"))
                    {
                        var truthValue = ((StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A2")?.Value as Models.Wpf.Parameters.NamedValue<double>)?.Value != 0);
                        Model.DeviceButtonLinearization.IsEnabled = truthValue && Model.DeviceButtonLinearization.HasVisibleParameters;
                        OverrideParameterGroup(ControlType.Linearization, truthValue == false);
                    }
                }
            }
        }
    }
}
