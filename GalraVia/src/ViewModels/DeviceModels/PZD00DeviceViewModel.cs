/*
 * Builds and refreshes the device diagram model, with input panels, an output panel and group
 * buttons, from the parameters held in StateMachine.ParameterFile. Initialize subscribes to
 * StateMachine.StatusValueChanged, runs the base setup, creates a new PZD00DeviceModel and calls
 * InternalInitialize(true) to build the buttons and panels. Each later status change calls
 * InternalInitialize(false), which only rewrites item values in panels that already exist; it
 * finds them by Id. Both paths then recompute whether the linearization and analog setpoint
 * buttons are enabled. That recomputation reads the six states decoded from U15 and the A2 value.
 */
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;
using System.Linq;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;


namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class PZD00DeviceViewModel : DeviceViewModel<PZD00DeviceModel, ControlType>
    {
        #region Constructor
        
        /// <summary>
        /// Passes both arguments straight to the base class. No model exists until Initialize is
        /// called.
        /// </summary>
        public PZD00DeviceViewModel(System.Action<ControlType> changeViewFunc, bool showMeasurementPoints) : base(changeViewFunc, showMeasurementPoints)
        {
            
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Refreshes values only. Titles, the set of panels and button texts stay as they were at
        /// the first build.
        /// </summary>
        private void OnStatusValueChanged(object sender, System.EventArgs e)
        {
            InternalInitialize(false);
        }

        #endregion

        #region Methods

        public override void Initialize()
        {
            // Removing the handler before adding it means calling Initialize more than once still
            // leaves one subscription. Without the removal, every status change would run the
            // refresh once for each earlier Initialize call.
            StateMachine.StatusValueChanged -= OnStatusValueChanged;
            StateMachine.StatusValueChanged += OnStatusValueChanged;

            base.Initialize();

            // A new model is created on every Initialize, after the base setup.
            // InternalInitialize(true) fills it right away, so the refresh path always finds the
            // buttons and panels it expects.
            Model = new PZD00DeviceModel();

            InternalInitialize(true);
        }

        /// <summary>
        /// Must not run with isInit false before Initialize has run at least once. The refresh
        /// branch and the trailing enable logic read Model and its buttons, and only the isInit
        /// branch creates them. Each call looks up parameters anew, so values always come from the
        /// current ParameterFile.
        /// </summary>
        public void InternalInitialize(bool isInit)
        {
            ITranslationEngine translationEngine = Translation.Engine;

            // FirstOrDefault yields null when a parameter name is absent. Every use below either
            // checks for null or uses null-conditional access, except the casts to
            // NamedValue<double>.
            ParameterModel parameterFileViewModelForAnalogSetPoints = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E17");
            ParameterModel parameterFileViewModelForInternalSetpoints = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A10");
            ParameterModel parameterModelForInternalSetpointStates = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "U15");
            // Falls back to an empty string when U15 is missing. The `as` cast also gives null
            // when DisplayedValue is not a string.
            string currentRange = parameterModelForInternalSetpointStates == null ? string.Empty : parameterModelForInternalSetpointStates.DisplayedValue as string;

            // Each setpoint state is extracted from its own offset of the U15 string, 5 through
            // 10, with a length argument of 1. A null result becomes NotAvailable. For example, a
            // missing U15 parameter leads every setpoint to NotAvailable unless the parse returns
            // a value for an empty string.
            OffOnNA internalSetpoint1 = EnumTools.ExtractAndParseToEnum<OffOnNA>(currentRange, 5, 1) ?? OffOnNA.NotAvailable;
            OffOnNA internalSetpoint2 = EnumTools.ExtractAndParseToEnum<OffOnNA>(currentRange, 6, 1) ?? OffOnNA.NotAvailable;
            OffOnNA internalSetpoint3 = EnumTools.ExtractAndParseToEnum<OffOnNA>(currentRange, 7, 1) ?? OffOnNA.NotAvailable;
            OffOnNA internalSetpoint4 = EnumTools.ExtractAndParseToEnum<OffOnNA>(currentRange, 8, 1) ?? OffOnNA.NotAvailable;
            OffOnNA internalSetpoint5 = EnumTools.ExtractAndParseToEnum<OffOnNA>(currentRange, 9, 1) ?? OffOnNA.NotAvailable;
            OffOnNA internalSetpoint6 = EnumTools.ExtractAndParseToEnum<OffOnNA>(currentRange, 10, 1) ?? OffOnNA.NotAvailable;

            ParameterModel parameterFileViewModelForCurrentRange = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E20");

            #region DeviceModel Initialization

            // The true branch creates buttons and panels and adds them to Model.Inputs and
            // Model.Outputs. The false branch never adds or removes panels, so the panel set is
            // fixed by the first build.
            if (isInit)
            {
                // Title and Description
                Model.Title = translationEngine.TranslateString("ParameterGroups");
                Model.TitleLeft = translationEngine.TranslateString("Input");
                Model.TitleRight = translationEngine.TranslateString("Output");

                // DigitalRollerCoaster
                Model.DeviceButtonDigitalSetPoint = GetDeviceButton(ControlType.GroupDigitalSetpointDifferentialRollerCoaster, @"/Resources/Images/DeviceModelImages/Digitaler_Sollwert.svg");
                // A group name from the state machine replaces the button text only when it is
                // non-null. Otherwise the text GetDeviceButton produced is kept. Each button below
                // follows the same rule.
                Model.DeviceButtonDigitalSetPoint.Text = StateMachine.GetParameterGroupName(ControlType.GroupDigitalSetpointDifferentialRollerCoaster) ?? Model.DeviceButtonDigitalSetPoint.Text;
                // Panel Ids 0, 1 and 2 in Inputs are what the refresh branch matches on. Changing
                // them here requires the same change there.
                QuadrantTextBlockViewModel quadrantTextBlockViewModelForDigitalRollerCoaster = new QuadrantTextBlockViewModel(0, Model.DeviceButtonDigitalSetPoint.Text);
                // Without an A10 value the panel is still added but has no items, so the refresh
                // branch finds no item with Id 0 to update.
                if (parameterFileViewModelForInternalSetpoints != null && parameterFileViewModelForInternalSetpoints.DisplayedValue != null) 
                    quadrantTextBlockViewModelForDigitalRollerCoaster.Items.Add(new QuadrantItemViewModel(0, parameterFileViewModelForInternalSetpoints.Description, (parameterFileViewModelForInternalSetpoints.DisplayedValue as Models.Wpf.Parameters.NamedValue<double>).GetReducedDisplayedValue()));
                // The panel's enabled state is copied once at build time. A later change to the
                // button's IsEnabled does not reach the panel.
                quadrantTextBlockViewModelForDigitalRollerCoaster.IsEnabled = Model.DeviceButtonDigitalSetPoint.IsEnabled;
                Model.Inputs.Add(quadrantTextBlockViewModelForDigitalRollerCoaster);

                // AnalogRollerCoaster
                Model.DeviceButtonInternalSetPoint = GetDeviceButton(ControlType.GroupInternalSetpointDifferential, @"/Resources/Images/DeviceModelImages/Interner_Sollwert.svg");
                Model.DeviceButtonInternalSetPoint.Text = StateMachine.GetParameterGroupName(ControlType.GroupInternalSetpointDifferential) ?? Model.DeviceButtonInternalSetPoint.Text;
                QuadrantTextBlockViewModel quadrantTextBlockViewModelForInternalSetpoint = new QuadrantTextBlockViewModel(1, Model.DeviceButtonInternalSetPoint.Text);
                // Item Ids 0 to 5 map to setpoints 1 to 6. The refresh branch updates them by
                // these same Ids.
                quadrantTextBlockViewModelForInternalSetpoint.Items.Add(new QuadrantItemViewModel(0, translationEngine.TranslateString("InternalSetpoint1"), translationEngine.TranslateEnum(internalSetpoint1)));
                quadrantTextBlockViewModelForInternalSetpoint.Items.Add(new QuadrantItemViewModel(1, translationEngine.TranslateString("InternalSetpoint2"), translationEngine.TranslateEnum(internalSetpoint2)));
                quadrantTextBlockViewModelForInternalSetpoint.Items.Add(new QuadrantItemViewModel(2, translationEngine.TranslateString("InternalSetpoint3"), translationEngine.TranslateEnum(internalSetpoint3)));
                quadrantTextBlockViewModelForInternalSetpoint.Items.Add(new QuadrantItemViewModel(3, translationEngine.TranslateString("InternalSetpoint4"), translationEngine.TranslateEnum(internalSetpoint4)));
                quadrantTextBlockViewModelForInternalSetpoint.Items.Add(new QuadrantItemViewModel(4, translationEngine.TranslateString("InternalSetpoint5"), translationEngine.TranslateEnum(internalSetpoint5)));
                quadrantTextBlockViewModelForInternalSetpoint.Items.Add(new QuadrantItemViewModel(5, translationEngine.TranslateString("InternalSetpoint6"), translationEngine.TranslateEnum(internalSetpoint6)));
                Model.Inputs.Add(quadrantTextBlockViewModelForInternalSetpoint);
                quadrantTextBlockViewModelForInternalSetpoint.IsEnabled = Model.DeviceButtonInternalSetPoint.IsEnabled;


                // AnalogArtsSensor
                Model.DeviceButtonAnalogSetPoint = GetDeviceButton(ControlType.GroupAnalogSetpointDifferential, @"/Resources/Images/DeviceModelImages/Sollwert.svg");
                Model.DeviceButtonAnalogSetPoint.Text = StateMachine.GetParameterGroupName(ControlType.GroupAnalogSetpointDifferential) ?? Model.DeviceButtonAnalogSetPoint.Text;
                QuadrantTextBlockViewModel quadrantTextBlockViewModelForAnalogSetpoint = new QuadrantTextBlockViewModel(2, Model.DeviceButtonAnalogSetPoint.Text);
                if (parameterFileViewModelForAnalogSetPoints != null && parameterFileViewModelForAnalogSetPoints.DisplayedValue != null)
                {
                    quadrantTextBlockViewModelForAnalogSetpoint.Items.Add(new QuadrantItemViewModel(0, parameterFileViewModelForAnalogSetPoints.Description, (parameterFileViewModelForAnalogSetPoints.DisplayedValue as Models.Wpf.Parameters.NamedValue<double>).GetReducedDisplayedValue()));
                    // The panel is added to Inputs only inside this check. IsEnabled below is
                    // still set on the panel even when it was not added.
                    Model.Inputs.Add(quadrantTextBlockViewModelForAnalogSetpoint);
                }
                quadrantTextBlockViewModelForAnalogSetpoint.IsEnabled = Model.DeviceButtonAnalogSetPoint.IsEnabled;

                // Offset
                Model.DeviceButtonOffset = GetDeviceButton(ControlType.GroupOffset, @"/Resources/Images/DeviceModelImages/Offset.svg");
                Model.DeviceButtonOffset.Text = StateMachine.GetParameterGroupName(ControlType.GroupOffset) ?? Model.DeviceButtonOffset.Text;

                // Ramps
                Model.DeviceButtonRamps = GetDeviceButton(ControlType.GroupRamps, @"/Resources/Images/DeviceModelImages/Rampen.svg");
                Model.DeviceButtonRamps.Text = StateMachine.GetParameterGroupName(ControlType.GroupRamps) ?? Model.DeviceButtonRamps.Text;

                // Start - Stop Ramps(MinMax)
                Model.DeviceButtonMinMax = GetDeviceButton(ControlType.GroupMinMax, @"/Resources/Images/DeviceModelImages/MinMax.svg");
                Model.DeviceButtonMinMax.Text = StateMachine.GetParameterGroupName(ControlType.GroupMinMax) ?? Model.DeviceButtonMinMax.Text;

                // Linearization
                Model.DeviceButtonLinearization = GetDeviceButton(ControlType.GroupLinearization, @"/Resources/Images/DeviceModelImages/Linearisierung.svg");
                Model.DeviceButtonLinearization.Text = StateMachine.GetParameterGroupName(ControlType.GroupLinearization) ?? Model.DeviceButtonLinearization.Text;

                // MainSignal
                Model.DeviceButtonSollwertAusgang = GetDeviceButton(ControlType.GroupSignalSource, @"/Resources/Images/DeviceModelImages/Sollwert.svg");
                Model.DeviceButtonSollwertAusgang.Text = StateMachine.GetParameterGroupName(ControlType.GroupSignalSource) ?? Model.DeviceButtonSollwertAusgang.Text;
                // This Id 0 lives in Outputs, a separate collection from the Id 0 panel in Inputs,
                // so the two do not clash.
                QuadrantTextBlockViewModel quadrantTextBlockViewModelForMailSignal = new QuadrantTextBlockViewModel(0, Model.DeviceButtonSollwertAusgang.Text);
                // If E20 is missing, the item gets a null description and an empty value.
                quadrantTextBlockViewModelForMailSignal.Items.Add(new QuadrantItemViewModel(0, parameterFileViewModelForCurrentRange?.Description, parameterFileViewModelForCurrentRange?.DisplayedValue?.ToString() ?? string.Empty));
                Model.Outputs.Add(quadrantTextBlockViewModelForMailSignal);
            }
            else
            {

                #region DigitalRollerCoaster

                // On refresh, panels are found by Id instead of by position in Inputs, because the
                // analog panel (Id 2) is added only when E17 had a value at first build.
                if (Model.Inputs.Any(x => x.Id == 0))
                {
                    QuadrantTextBlockViewModel quadrantTextBlockViewModelForAnalog = Model.Inputs.First(x => x.Id == 0);
                    if (parameterFileViewModelForInternalSetpoints != null && parameterFileViewModelForInternalSetpoints.DisplayedValue != null)
                    {
                        if (quadrantTextBlockViewModelForAnalog.Items.Any(x => x.Id == 0))
                        {
                            // Only the existing item's Value changes. When A10 has no value on
                            // refresh, the old value stays on screen rather than being cleared.
                            quadrantTextBlockViewModelForAnalog.Items.First(x => x.Id == 0).Value = (parameterFileViewModelForInternalSetpoints.DisplayedValue as Models.Wpf.Parameters.NamedValue<double>).GetReducedDisplayedValue();
                        }
                    }
                }

                #endregion

                #region AnalogRollerCoaster

                // All six items are built together, yet each is checked separately. This means a
                // missing item skips only its own update.
                if (Model.Inputs.Any(x => x.Id == 1))
                {
                    QuadrantTextBlockViewModel quadrantTextBlockViewModelForDigital = Model.Inputs.First(x => x.Id == 1);
                    if (quadrantTextBlockViewModelForDigital.Items.Any(x => x.Id == 0))
                    {
                        quadrantTextBlockViewModelForDigital.Items.First(x => x.Id == 0).Value = translationEngine.TranslateEnum(internalSetpoint1);
                    }
                    if (quadrantTextBlockViewModelForDigital.Items.Any(x => x.Id == 1))
                    {
                        quadrantTextBlockViewModelForDigital.Items.First(x => x.Id == 1).Value = translationEngine.TranslateEnum(internalSetpoint2);
                    }
                    if (quadrantTextBlockViewModelForDigital.Items.Any(x => x.Id == 2))
                    {
                        quadrantTextBlockViewModelForDigital.Items.First(x => x.Id == 2).Value = translationEngine.TranslateEnum(internalSetpoint3);
                    }
                    if (quadrantTextBlockViewModelForDigital.Items.Any(x => x.Id == 3))
                    {
                        quadrantTextBlockViewModelForDigital.Items.First(x => x.Id == 3).Value = translationEngine.TranslateEnum(internalSetpoint4);
                    }
                    if (quadrantTextBlockViewModelForDigital.Items.Any(x => x.Id == 4))
                    {
                        quadrantTextBlockViewModelForDigital.Items.First(x => x.Id == 4).Value = translationEngine.TranslateEnum(internalSetpoint5);
                    }
                    if (quadrantTextBlockViewModelForDigital.Items.Any(x => x.Id == 5))
                    {
                        quadrantTextBlockViewModelForDigital.Items.First(x => x.Id == 5).Value = translationEngine.TranslateEnum(internalSetpoint6);
                    }
                }

                #endregion

                #region AnalogArtsSensor
                if (Model.Inputs.Any(x => x.Id == 2))
                {
                    // E17 is checked only after finding panel Id 2. That panel exists only if E17
                    // had a value at the first build.
                    if (parameterFileViewModelForAnalogSetPoints != null && parameterFileViewModelForAnalogSetPoints.DisplayedValue != null)
                    {
                        QuadrantTextBlockViewModel quadrantTextBlockViewModelForAnalog = Model.Inputs.First(x => x.Id == 2);
                        if (quadrantTextBlockViewModelForAnalog.Items.Any(x => x.Id == 0))
                        {
                            quadrantTextBlockViewModelForAnalog.Items.First(x => x.Id == 0).Value = (parameterFileViewModelForAnalogSetPoints.DisplayedValue as Models.Wpf.Parameters.NamedValue<double>).GetReducedDisplayedValue();
                        }
                    }
                }
                #endregion

                #region MainSignal
                if (Model.Outputs.Any(x => x.Id == 0))
                {
                    QuadrantTextBlockViewModel quadrantTextBlockViewModelForMailSignal = Model.Outputs.First(x => x.Id == 0);
                    if (quadrantTextBlockViewModelForMailSignal.Items.Any(x => x.Id == 0))
                    {
                        // Unlike the input panels, this value is overwritten even when E20 has no
                        // value; it becomes an empty string.
                        quadrantTextBlockViewModelForMailSignal.Items.First(x => x.Id == 0).Value = parameterFileViewModelForCurrentRange?.DisplayedValue?.ToString() ?? string.Empty;
                    }
                }
                #endregion

            }

            #endregion

            #region Linearization

            // Runs on both the build and refresh paths, so the linearization state follows A2 on
            // every status change. If A2 is absent, the button keeps whatever IsEnabled it already
            // had.
            if ((StateMachine?.ParameterFile?.Parameters) != null && StateMachine.ParameterFile.Parameters.Any(x => x.Name == "A2"))
            {
                // Any nonzero A2 value counts as inverted. For example, A2 = 0 gives inverted
                // false, which disables the button and calls OverrideParameterGroup with true. A2
                // = 1 enables the button only if it has visible parameters, and passes false.
                bool inverted = (StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A2").Value as Models.Wpf.Parameters.NamedValue<double>).Value != 0;
                Model.DeviceButtonLinearization.IsEnabled = (inverted && Model.DeviceButtonLinearization.HasVisibleParameters);
                OverrideParameterGroup(ControlType.GroupLinearization, !inverted);
            }
            #endregion

            #region Digital

            // The analog setpoint button needs visible parameters, and none of the six internal
            // setpoints may be On. Off and NotAvailable both allow it. For example, setpoint 3 On
            // and the rest Off disables the button. If all six are NotAvailable, only
            // HasVisibleParameters decides. The analog panel's IsEnabled was copied before this
            // ran on the first build, so it does not follow this result.
            Model.DeviceButtonAnalogSetPoint.IsEnabled = Model.DeviceButtonAnalogSetPoint.HasVisibleParameters && (internalSetpoint6 != OffOnNA.On && internalSetpoint5 != OffOnNA.On && internalSetpoint4 != OffOnNA.On && internalSetpoint3 != OffOnNA.On && internalSetpoint2 != OffOnNA.On && internalSetpoint1 != OffOnNA.On);

            #endregion

        }

        #endregion
    }
}
