/*
 * Builds and then keeps current the DW00 device diagram: a set of device buttons plus input and
 * output quadrant panels that show values read from the state machine's parameter file. Initialize
 * subscribes to StatusValueChanged, runs the base setup, creates a new model and calls
 * InternalInitialize(true) to build the buttons and panels. Each later status change calls
 * InternalInitialize(false), which only rewrites the values of items it finds by Id. Panels are
 * matched by numeric Id: 0 signal generator, 1 internal setpoint, 2 analog setpoint, and 3 for
 * both magnet outputs. Both paths end by recomputing the enabled state of the linearization and
 * analog setpoint buttons from parameters A2 and U15.
 */
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;
using System.Linq;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;
using UIRes = GalraVia.Shared.Resources.Translation;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class DW00DeviceViewModel : DeviceViewModel<DW00DeviceModel, ControlType>
    {
        /// <summary>
        /// Forwards both arguments to the base unchanged; the buttons and panels are built in
        /// Initialize, not here.
        /// </summary>
        public DW00DeviceViewModel(System.Action<ControlType> changeViewFunc, bool showMeasurementPoints)
            : base(changeViewFunc, showMeasurementPoints)
        {
        }

        /// <summary>
        /// Runs only the refresh path, so a status change updates existing panel items and button
        /// states but never adds panels or buttons.
        /// </summary>
        private void OnStatusValueChanged(object sender, System.EventArgs e)
        {
            InternalInitialize(false);
        }

        public override void Initialize()
        {
            // Removing before adding keeps a single subscription when Initialize runs more than
            // once, so one status change triggers one refresh; removing a handler that is not
            // attached does nothing.
            StateMachine.StatusValueChanged -= OnStatusValueChanged;
            StateMachine.StatusValueChanged += OnStatusValueChanged;
            base.Initialize();
            // The new model is created after base.Initialize and before the build pass, which
            // fills this model's buttons, Inputs and Outputs.
            Model = new DW00DeviceModel();
            InternalInitialize(true);
        }

        /// <summary>
        /// isInit true creates buttons and panels; false updates the values of panels built
        /// earlier. Both paths read the parameters again on each call and end with the same enable
        /// logic.
        /// </summary>
        public void InternalInitialize(bool isInit)
        {
            ITranslationEngine translationEngine = Translation.Engine;
            // FirstOrDefault gives null when a parameter is absent; E17 and A10 are null-checked
            // wherever they are used below.
            var E17 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E17");
            var A10 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A10");
            var U15 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "U15");
            // A missing U15 parameter gives an empty text, so all four setpoints below fall back
            // to NA.
            string u15Text = U15 == null ? string.Empty : U15.DisplayedValue as string;
            // Setpoints 1 to 4 come from the single characters at positions 5, 6, 7 and 8 of the
            // U15 text; whenever the helper returns null, the setpoint becomes NA.
            OffOnNA internalSetpoint1 = EnumTools.ExtractAndParseToEnum<OffOnNA>(u15Text, 5, 1) ?? OffOnNA.NA;
            OffOnNA internalSetpoint2 = EnumTools.ExtractAndParseToEnum<OffOnNA>(u15Text, 6, 1) ?? OffOnNA.NA;
            OffOnNA internalSetpoint3 = EnumTools.ExtractAndParseToEnum<OffOnNA>(u15Text, 7, 1) ?? OffOnNA.NA;
            OffOnNA internalSetpoint4 = EnumTools.ExtractAndParseToEnum<OffOnNA>(u15Text, 8, 1) ?? OffOnNA.NA;
            // The IA and IB texts become empty when the parameter or its displayed value is
            // missing, so the magnet panels then show an empty value.
            string ia = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "IA")?.DisplayedValue?.ToString() ?? string.Empty;
            string ib = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "IB")?.DisplayedValue?.ToString() ?? string.Empty;
            if (isInit)
            {
                Model.Title = translationEngine.TranslateString(nameof(UIRes.ParameterGroups));
                Model.TitleLeft = translationEngine.TranslateString(nameof(UIRes.Input));
                Model.TitleRight = translationEngine.TranslateString(nameof(UIRes.Output));
                Model.DeviceButtonInternalSetPoint = GetDeviceButton(ControlType.InternalSetPoint, "/Resources/Images/DeviceModelImages/Interner_Sollwert.svg");
                // A group name from the state machine replaces the button's default text only when
                // it is not null; the same pattern is used for every button below.
                Model.DeviceButtonInternalSetPoint.Text = StateMachine.GetParameterGroupName(ControlType.InternalSetPoint) ?? Model.DeviceButtonInternalSetPoint.Text;
                Model.DeviceButtonAnalogSetPoint = GetDeviceButton(ControlType.AnalogSetPoint, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                Model.DeviceButtonAnalogSetPoint.Text = StateMachine.GetParameterGroupName(ControlType.AnalogSetPoint) ?? Model.DeviceButtonAnalogSetPoint.Text;

                // The analog panel (Id 2) is added to Inputs only when E17 has a displayed value;
                // otherwise it never exists and the refresh for Id 2 is skipped.
                QuadrantTextBlockViewModel analogSetPointPanel = new QuadrantTextBlockViewModel(2, Model.DeviceButtonAnalogSetPoint.Text);
                if (E17 != null && E17.DisplayedValue != null)
                {
                    analogSetPointPanel.Items.Add(new QuadrantItemViewModel(0, translationEngine.TranslateString(nameof(UIRes.InputType)), (E17.DisplayedValue as GalraVia.Models.Wpf.Parameters.NamedValue<double>).GetReducedDisplayedValue(), null));
                    Model.Inputs.Add(analogSetPointPanel);
                }
                // The internal setpoint panel (Id 1) is always added, with four items whose Ids 0
                // to 3 map to setpoints 1 to 4, matching the refresh branch.
                QuadrantTextBlockViewModel internalSetPointPanel = new QuadrantTextBlockViewModel(1, Model.DeviceButtonInternalSetPoint.Text);
                internalSetPointPanel.Items.Add(new QuadrantItemViewModel(0, translationEngine.TranslateString("InternalSetpoint1"), translationEngine.TranslateEnum(internalSetpoint1), null));
                internalSetPointPanel.Items.Add(new QuadrantItemViewModel(1, translationEngine.TranslateString("InternalSetpoint2"), translationEngine.TranslateEnum(internalSetpoint2), null));
                internalSetPointPanel.Items.Add(new QuadrantItemViewModel(2, translationEngine.TranslateString("InternalSetpoint3"), translationEngine.TranslateEnum(internalSetpoint3), null));
                internalSetPointPanel.Items.Add(new QuadrantItemViewModel(3, translationEngine.TranslateString("InternalSetpoint4"), translationEngine.TranslateEnum(internalSetpoint4), null));
                Model.Inputs.Add(internalSetPointPanel);
                // This panel is built, its enabled state set, and it is added to Inputs so the
                // refresh for Id 0 finds it.
                QuadrantTextBlockViewModel signalGeneratorPanel = new QuadrantTextBlockViewModel(0, translationEngine.TranslateString(nameof(UIRes.SignalGenerator)));
                // The panel is added even when A10 has no value; it then has no item Id 0, and the
                // refresh leaves it empty.
                if (A10 != null && A10.DisplayedValue != null)
                {
                    // The label here is A10's own Description rather than a translated resource
                    // string.
                    signalGeneratorPanel.Items.Add(new QuadrantItemViewModel(0, A10.Description, (A10.DisplayedValue as GalraVia.Models.Wpf.Parameters.NamedValue<double>).GetReducedDisplayedValue(), null));
                }
                Model.Inputs.Add(signalGeneratorPanel);

                // Panel enabled states are copied from their buttons once during the build; the
                // refresh path never changes a panel's IsEnabled.
                internalSetPointPanel.IsEnabled = Model.DeviceButtonInternalSetPoint.IsEnabled;
                analogSetPointPanel.IsEnabled = Model.DeviceButtonAnalogSetPoint.IsEnabled;
                // The digital setpoint button must exist before the next line, which takes the
                // signal generator panel's enabled state from it.
                Model.DeviceButtonDigitalSetPoint = GetDeviceButton(ControlType.DigitalSetPoint, "/Resources/Images/DeviceModelImages/Digitaler_Sollwert.svg");
                Model.DeviceButtonDigitalSetPoint.Text = StateMachine.GetParameterGroupName(ControlType.DigitalSetPoint) ?? Model.DeviceButtonDigitalSetPoint.Text;
                signalGeneratorPanel.IsEnabled = Model.DeviceButtonDigitalSetPoint.IsEnabled;
                Model.DeviceButtonOffset = GetDeviceButton(ControlType.Offset, "/Resources/Images/DeviceModelImages/Offset.svg");
                Model.DeviceButtonOffset.Text = StateMachine.GetParameterGroupName(ControlType.Offset) ?? Model.DeviceButtonOffset.Text;
                Model.DeviceButtonRamps = GetDeviceButton(ControlType.Ramps, "/Resources/Images/DeviceModelImages/Rampen.svg");
                Model.DeviceButtonRamps.Text = StateMachine.GetParameterGroupName(ControlType.Ramps) ?? Model.DeviceButtonRamps.Text;
                Model.DeviceButtonMinMax = GetDeviceButton(ControlType.MinMax, "/Resources/Images/DeviceModelImages/MinMax.svg");
                Model.DeviceButtonMinMax.Text = StateMachine.GetParameterGroupName(ControlType.MinMax) ?? Model.DeviceButtonMinMax.Text;
                Model.DeviceButtonDemandValueGenerator = GetDeviceButton(ControlType.DemandValueGenerator, "/Resources/Images/DeviceModelImages/DemandValueGenerator.svg");
                Model.DeviceButtonDemandValueGenerator.Text = StateMachine.GetParameterGroupName(ControlType.DemandValueGenerator) ?? Model.DeviceButtonDemandValueGenerator.Text;
                Model.DeviceButtonDither = GetDeviceButton(ControlType.Dither, "/Resources/Images/DeviceModelImages/Dither.svg");
                Model.DeviceButtonDither.Text = StateMachine.GetParameterGroupName(ControlType.Dither) ?? Model.DeviceButtonDither.Text;
                Model.DeviceButtonLinearization = GetDeviceButton(ControlType.Linearization, "/Resources/Images/DeviceModelImages/Linearisierung.svg");
                Model.DeviceButtonLinearization.Text = StateMachine.GetParameterGroupName(ControlType.Linearization) ?? Model.DeviceButtonLinearization.Text;
                Model.DeviceButtonMagnetA = GetDeviceButton(ControlType.MagnetA, "/Resources/Images/DeviceModelImages/Magnet_A.svg");
                Model.DeviceButtonMagnetA.Text = StateMachine.GetParameterGroupName(ControlType.MagnetA) ?? Model.DeviceButtonMagnetA.Text;
                Model.DeviceButtonMagnetB = GetDeviceButton(ControlType.MagnetB, "/Resources/Images/DeviceModelImages/Magnet_B.svg");
                Model.DeviceButtonMagnetB.Text = StateMachine.GetParameterGroupName(ControlType.MagnetB) ?? Model.DeviceButtonMagnetB.Text;

                // Both magnet panels share Id 3 and are told apart by item Id: magnet A holds IA
                // in item 0, magnet B holds IB in item 2.
                var magnetAPanel = new QuadrantTextBlockViewModel(3, Model.DeviceButtonMagnetA.Text);
                magnetAPanel.Items.Add(new QuadrantItemViewModel(0, translationEngine.TranslateString("CurrentRange_Max"), ia, null));

                magnetAPanel.IsEnabled = Model.DeviceButtonMagnetA.IsEnabled;
                Model.Outputs.Add(magnetAPanel);
                var magnetBPanel = new QuadrantTextBlockViewModel(3, Model.DeviceButtonMagnetB.Text);
                magnetBPanel.Items.Add(new QuadrantItemViewModel(2, translationEngine.TranslateString("CurrentRange_Max"), ib, null));
                magnetBPanel.IsEnabled = Model.DeviceButtonMagnetB.IsEnabled;
                Model.Outputs.Add(magnetBPanel);

            }
            else
            {
                // Each panel is looked up by Id and each item by its own Id; anything missing is
                // skipped silently, so this branch never creates panels or items.
                if (Model.Inputs.Any(x => x.Id == 0))
                {
                    var signalGeneratorPanel = Model.Inputs.First(x => x.Id == 0);
                    if (A10 != null && A10.DisplayedValue != null)
                    {
                        if (signalGeneratorPanel.Items.Any(x => x.Id == 0))
                        {
                            signalGeneratorPanel.Items.First(x => x.Id == 0).Value = (A10.DisplayedValue as GalraVia.Models.Wpf.Parameters.NamedValue<double>).GetReducedDisplayedValue();
                        }
                    }
                }
                // Only the displayed values are rewritten here; the translated labels set during
                // the build stay as they were.
                if (Model.Inputs.Any(x => x.Id == 1))
                {
                    var internalSetPointPanel = Model.Inputs.First(x => x.Id == 1);
                    if (internalSetPointPanel.Items.Any(x => x.Id == 0))
                    {
                        internalSetPointPanel.Items.First(x => x.Id == 0).Value = translationEngine.TranslateEnum(internalSetpoint1);
                    }
                    if (internalSetPointPanel.Items.Any(x => x.Id == 1))
                    {
                        internalSetPointPanel.Items.First(x => x.Id == 1).Value = translationEngine.TranslateEnum(internalSetpoint2);
                    }
                    if (internalSetPointPanel.Items.Any(x => x.Id == 2))
                    {
                        internalSetPointPanel.Items.First(x => x.Id == 2).Value = translationEngine.TranslateEnum(internalSetpoint3);
                    }
                    if (internalSetPointPanel.Items.Any(x => x.Id == 3))
                    {
                        internalSetPointPanel.Items.First(x => x.Id == 3).Value = translationEngine.TranslateEnum(internalSetpoint4);
                    }
                }
                if (Model.Inputs.Any(x => x.Id == 2))
                {
                    var analogSetPointPanel = Model.Inputs.First(x => x.Id == 2);
                    if (E17 != null && E17.DisplayedValue != null)
                    {
                        if (analogSetPointPanel.Items.Any(x => x.Id == 0))
                        {
                            analogSetPointPanel.Items.First(x => x.Id == 0).Value = (E17.DisplayedValue as GalraVia.Models.Wpf.Parameters.NamedValue<double>).GetReducedDisplayedValue();
                        }
                    }
                }
                // Looping over every Id 3 panel updates whichever item each one has, so magnet A
                // gets IA through item 0 and magnet B gets IB through item 2.
                foreach (var magnetPanel in Model.Outputs.Where(x => x.Id == 3))
                {
                    if (magnetPanel.Items.Any(x => x.Id == 0))
                    {
                        magnetPanel.Items.First(x => x.Id == 0).Value = ia;
                    }
                    if (magnetPanel.Items.Any(x => x.Id == 2))
                    {
                        magnetPanel.Items.First(x => x.Id == 2).Value = ib;
                    }
                }
            }
            if (StateMachine?.ParameterFile?.Parameters != null)
            {
                // The linearization button state is recomputed only when A2 exists; otherwise it
                // keeps whatever state it already had.
                if (StateMachine.ParameterFile.Parameters.Any(x => x.Name == "A2"))
                {
                    // Uses A2's Value, not its DisplayedValue. For example, if A2 is 0, isEnabledU
                    // is false, the button is disabled and OverrideParameterGroup receives true;
                    // any nonzero value enables the button when it also has visible parameters,
                    // and passes false.
                    bool isEnabledU = (StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A2").Value as GalraVia.Models.Wpf.Parameters.NamedValue<double>).Value != 0;
                    Model.DeviceButtonLinearization.IsEnabled = isEnabledU && Model.DeviceButtonLinearization.HasVisibleParameters;
                    OverrideParameterGroup(ControlType.Linearization, !isEnabledU);
                }
            }
            // The analog setpoint button is enabled only if it has visible parameters and none of
            // the four internal setpoints is On; Off and NA both allow it. For example, if
            // setpoint 3 is On, the button is disabled. Because this runs on both paths, every
            // status change updates it.
            Model.DeviceButtonAnalogSetPoint.IsEnabled = Model.DeviceButtonAnalogSetPoint.HasVisibleParameters && internalSetpoint2 != OffOnNA.On && internalSetpoint3 != OffOnNA.On && internalSetpoint4 != OffOnNA.On && internalSetpoint1 != OffOnNA.On;
        }
    }
}
