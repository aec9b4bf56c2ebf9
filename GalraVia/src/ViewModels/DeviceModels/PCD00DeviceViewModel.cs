/*
 * Builds and refreshes the PCD00 device diagram. It creates device buttons, each tied to a
 * ControlType and an image, and fills input and output quadrant text blocks with values read from
 * the state machine's parameter file. Initialize subscribes to the state machine's status change,
 * creates a fresh model and calls InternalInitialize(true) to build everything. Each later status
 * change calls InternalInitialize(false), which only writes new values into quadrants it finds by
 * their numeric Ids. Both paths end by recomputing button enable states from parameters A2 and
 * U15.
 */
using GalraVia.Business.Wpf;
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Tools;
using System;
using System.Linq;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    /// <summary>
    /// Device view model whose generic arguments bind it to PCD00DeviceModel and to ControlType,
    /// the key used for buttons, parameter group names and the view-change callback.
    /// </summary>
    public class PCD00DeviceViewModel : DeviceViewModel<PCD00DeviceModel, ControlType>
    {
        /// <summary>
        /// Passes the view-change callback and the measurement-point flag straight to the base; all
        /// setup happens in Initialize.
        /// </summary>
        public PCD00DeviceViewModel(Action<ControlType> changeViewFunc, bool showMeasurementPoints) : base(changeViewFunc, showMeasurementPoints)
        {
        }

        /// <summary>
        /// Handler: Event of the status StateMachine changed
        /// </summary>
        private void OnStatusValueChanged(object sender, EventArgs e)
        {
            // A status change re-reads the parameters but only updates existing quadrant items and
            // enable states, so Initialize must have built the model before the first status
            // change arrives.
            InternalInitialize(false);
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            // Subscribing events
            StateMachine.StatusValueChanged -= OnStatusValueChanged;
            // Removing before adding keeps a single subscription even if Initialize runs more than
            // once, so one status change never triggers several refreshes.
            StateMachine.StatusValueChanged += OnStatusValueChanged;

            // Call the base
            base.Initialize();

            // A new model replaces any earlier one, so repeated Initialize calls rebuild buttons
            // and quadrants from empty lists instead of appending to old ones.
            Model = new PCD00DeviceModel();

            InternalInitialize(true);
        }

        /// <summary>
        /// isInit true creates the buttons and quadrants, and false only overwrites values of items
        /// that already exist; both paths then apply the linearization override and the setpoint
        /// enables.
        /// </summary>
        public void InternalInitialize(bool isInit)
        {
            #region Defines/Initializes

            // Translator
            var translator = Translation.Engine;

            // Parameters
            var setPointInternalAnalogInput1Value = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E17");

            var u15Parameter = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "U15");
            // If U15 is missing the text is empty, and if its displayed value is not a string the
            // text is null; either way the four extractions below fall back to NA.
            var u15Text = u15Parameter == null ? string.Empty : u15Parameter.DisplayedValue as string;

            // Positions 5 to 8 of the U15 text are read as four OffOnNA flags; a null extraction
            // result becomes NA, which never disables a button in the enable checks at the end.
            var internalSetpoint1 = EnumTools.ExtractAndParseToEnum<OffOnNA>(u15Text, 5) ?? OffOnNA.NA;

            var internalSetpoint2 = EnumTools.ExtractAndParseToEnum<OffOnNA>(u15Text, 6) ?? OffOnNA.NA;

            var internalSetpoint3 = EnumTools.ExtractAndParseToEnum<OffOnNA>(u15Text, 7) ?? OffOnNA.NA;

            var internalSetpoint4 = EnumTools.ExtractAndParseToEnum<OffOnNA>(u15Text, 8) ?? OffOnNA.NA;

            // Interner Sollwert
            var internalSetPointParameter = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "N");
            // A missing parameter or displayed value gives an empty string, so the quadrant item
            // shows blank text rather than failing.
            var internalSetPoint = internalSetPointParameter?.DisplayedValue?.ToString() ?? string.Empty;

            // Abtastzeit
            var sampleTimeParameter = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "IA");
            var sampleTime = sampleTimeParameter?.DisplayedValue?.ToString() ?? string.Empty;

            // Send Status
            var reduceSendStatusParameter = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "IB");
            // This value is shown under the Magnet B output, while the sample time above is shown
            // under Magnet A.
            var reduceSendStatus = reduceSendStatusParameter?.DisplayedValue?.ToString() ?? string.Empty;

            #endregion

            #region Initialize

            // The Ids set here are the keys the update branch searches for: input 1 is the
            // internal setpoint, input 3 setpoint A, input 2 setpoint B, output 0 Magnet A and
            // output 1 Magnet B, so an Id changed here must be changed there too.
            if (isInit)
            {
                // Model
                Model.Title = translator.TranslateString("ParameterGroups");
                Model.TitleLeft = translator.TranslateString("Input");
                Model.TitleRight = translator.TranslateString("Output");

                // Interner_Sollwert
                Model.DeviceButtonInternalSetPoint = GetDeviceButton(ControlType.Interner_Sollwert, @"/Resources/Images/DeviceModelImages/Interner_Sollwert.svg");
                // GetParameterGroupName may return null, in which case the button keeps the text
                // GetDeviceButton gave it; every button below uses the same fallback.
                Model.DeviceButtonInternalSetPoint.Text = StateMachine.GetParameterGroupName(ControlType.Interner_Sollwert) ?? Model.DeviceButtonInternalSetPoint.Text;

                // The quadrant heading reuses the button text, so it must be created after the
                // group name fallback has been applied.
                var input1 = new QuadrantTextBlockViewModel(1, Model.DeviceButtonInternalSetPoint.Text);
                input1.Items.Add(new QuadrantItemViewModel(0, internalSetPointParameter.Description, internalSetPoint));
                input1.Items.Add(new QuadrantItemViewModel(1, translator.TranslateString("InternalSetpoint1"), translator.TranslateEnum(internalSetpoint1)));
                input1.Items.Add(new QuadrantItemViewModel(2, translator.TranslateString("InternalSetpoint2"), translator.TranslateEnum(internalSetpoint2)));
                input1.Items.Add(new QuadrantItemViewModel(3, translator.TranslateString("InternalSetpoint3"), translator.TranslateEnum(internalSetpoint3)));
                input1.Items.Add(new QuadrantItemViewModel(4, translator.TranslateString("InternalSetpoint4"), translator.TranslateEnum(internalSetpoint4)));
                Model.Inputs.Add(input1);
                // The quadrant copies the button's enabled state once at build time; the update
                // branch does not copy it again.
                input1.IsEnabled = Model.DeviceButtonInternalSetPoint.IsEnabled;

                // Sollwert
                Model.DeviceButtonAnalogSetPointA = GetDeviceButton(ControlType.Sollwert, @"/Resources/Images/DeviceModelImages/Sollwert.svg");
                Model.DeviceButtonAnalogSetPointA.Text = StateMachine.GetParameterGroupName(ControlType.Sollwert) ?? Model.DeviceButtonAnalogSetPointA.Text;

                var inputS1 = new QuadrantTextBlockViewModel(3, Model.DeviceButtonAnalogSetPointA.Text);
                // The setpoint quadrants are added only when E17 and its displayed value exist;
                // otherwise they are absent and the update branch skips them by Id.
                if (setPointInternalAnalogInput1Value != null && setPointInternalAnalogInput1Value.DisplayedValue != null)
                {
                    // The displayed value is treated as NamedValue<double> and shown in its
                    // reduced form.
                    inputS1.Items.Add(new QuadrantItemViewModel(0, setPointInternalAnalogInput1Value.Description, (setPointInternalAnalogInput1Value.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue()));
                    Model.Inputs.Add(inputS1);
                }

                // Setpoint B uses the same image as setpoint A but its own ControlType and group
                // name.
                Model.DeviceButtonAnalogSetPointB = GetDeviceButton(ControlType.Sollwert_B, @"/Resources/Images/DeviceModelImages/Sollwert.svg");
                Model.DeviceButtonAnalogSetPointB.Text = StateMachine.GetParameterGroupName(ControlType.Sollwert_B) ?? Model.DeviceButtonAnalogSetPointB.Text;

                // Setpoint B shows the same E17 value as setpoint A, under its own heading and
                // with Id 2.
                var inputS2 = new QuadrantTextBlockViewModel(2, Model.DeviceButtonAnalogSetPointB.Text);
                if (setPointInternalAnalogInput1Value != null && setPointInternalAnalogInput1Value.DisplayedValue != null)
                {
                    inputS2.Items.Add(new QuadrantItemViewModel(0, setPointInternalAnalogInput1Value.Description, (setPointInternalAnalogInput1Value.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue()));
                    Model.Inputs.Add(inputS2);
                }

                // Offset
                Model.DeviceButtonOffset = GetDeviceButton(ControlType.Offset, @"/Resources/Images/DeviceModelImages/Offset.svg");
                Model.DeviceButtonOffset.Text = StateMachine.GetParameterGroupName(ControlType.Offset) ?? Model.DeviceButtonOffset.Text;

                // PCD Rampe A/B
                Model.DeviceButtonRampsA = GetDeviceButton(ControlType.Rampe_A, @"/Resources/Images/DeviceModelImages/PCD Rampe.svg");
                Model.DeviceButtonRampsA.Text = StateMachine.GetParameterGroupName(ControlType.Rampe_A) ?? Model.DeviceButtonRampsA.Text;
                // Ramp, limit, dither and magnet buttons come in A/B pairs that share one image
                // per pair and differ only in ControlType.
                Model.DeviceButtonRampsB = GetDeviceButton(ControlType.Rampe_B, @"/Resources/Images/DeviceModelImages/PCD Rampe.svg");
                Model.DeviceButtonRampsB.Text = StateMachine.GetParameterGroupName(ControlType.Rampe_B) ?? Model.DeviceButtonRampsB.Text;

                // PCD MIN_MAX A/B
                Model.DeviceButtonMinMaxA = GetDeviceButton(ControlType.StellgroesschenbegrenzungA, @"/Resources/Images/DeviceModelImages/PCD MIN_MAX.svg");
                Model.DeviceButtonMinMaxA.Text = StateMachine.GetParameterGroupName(ControlType.StellgroesschenbegrenzungA) ?? Model.DeviceButtonMinMaxA.Text;
                Model.DeviceButtonMinMaxB = GetDeviceButton(ControlType.StellgroesschenbegrenzungB, @"/Resources/Images/DeviceModelImages/PCD MIN_MAX.svg");
                Model.DeviceButtonMinMaxB.Text = StateMachine.GetParameterGroupName(ControlType.StellgroesschenbegrenzungB) ?? Model.DeviceButtonMinMaxB.Text;

                // PCD Dither A/B
                Model.DeviceButtonDitherA = GetDeviceButton(ControlType.DitherA, @"/Resources/Images/DeviceModelImages/PCD Dither.svg");
                Model.DeviceButtonDitherA.Text = StateMachine.GetParameterGroupName(ControlType.DitherA) ?? Model.DeviceButtonDitherA.Text;
                Model.DeviceButtonDitherB = GetDeviceButton(ControlType.DitherB, @"/Resources/Images/DeviceModelImages/PCD Dither.svg");
                Model.DeviceButtonDitherB.Text = StateMachine.GetParameterGroupName(ControlType.DitherB) ?? Model.DeviceButtonDitherB.Text;

                // PCD Linearization
                Model.DeviceButtonLinearization = GetDeviceButton(ControlType.Linearization, @"/Resources/Images/DeviceModelImages/PCD LIN.svg");
                Model.DeviceButtonLinearization.Text = StateMachine.GetParameterGroupName(ControlType.Linearization) ?? Model.DeviceButtonLinearization.Text;

                // PCD Strom A/B
                Model.DeviceButtonMagnetA = GetDeviceButton(ControlType.MagnetA, @"/Resources/Images/DeviceModelImages/PCD Strom.svg");
                Model.DeviceButtonMagnetA.Text = StateMachine.GetParameterGroupName(ControlType.MagnetA) ?? Model.DeviceButtonMagnetA.Text;
                Model.DeviceButtonMagnetB = GetDeviceButton(ControlType.MagnetB, @"/Resources/Images/DeviceModelImages/PCD Strom.svg");
                Model.DeviceButtonMagnetB.Text = StateMachine.GetParameterGroupName(ControlType.MagnetB) ?? Model.DeviceButtonMagnetB.Text;

                // Output
                var output1 = new QuadrantTextBlockViewModel(0, Model.DeviceButtonMagnetA.Text);
                // Output 0 sits under the Magnet A heading and shows the IA value.
                output1.Items.Add(new QuadrantItemViewModel(0, sampleTimeParameter.Description, sampleTime));
                output1.IsEnabled = Model.DeviceButtonMagnetA.IsEnabled;
                Model.Outputs.Add(output1);

                var output2 = new QuadrantTextBlockViewModel(1, Model.DeviceButtonMagnetB.Text);
                output2.Items.Add(new QuadrantItemViewModel(0, reduceSendStatusParameter.Description, reduceSendStatus));
                // Like output 0, this quadrant takes the magnet button's enabled state only at
                // build time.
                output2.IsEnabled = Model.DeviceButtonMagnetB.IsEnabled;
                Model.Outputs.Add(output2);
            }
            #endregion

            #region Update

            else
            {
                // Interner_Sollwert
                if (Model.Inputs.Any(x => x.Id == 1))
                {
                    // Each item is located by Id before it is written, so a quadrant missing some
                    // items still gets the remaining ones updated.
                    if (Model.Inputs.First(x => x.Id == 1).Items.Any(x => x.Id == 0))
                        Model.Inputs.First(x => x.Id == 1).Items.First(x => x.Id == 0).Value = internalSetPoint;

                    if (Model.Inputs.First(x => x.Id == 1).Items.Any(x => x.Id == 1))
                        Model.Inputs.First(x => x.Id == 1).Items.First(x => x.Id == 1).Value = translator.TranslateEnum(internalSetpoint1);

                    if (Model.Inputs.First(x => x.Id == 1).Items.Any(x => x.Id == 2))
                        Model.Inputs.First(x => x.Id == 1).Items.First(x => x.Id == 2).Value = translator.TranslateEnum(internalSetpoint2);

                    if (Model.Inputs.First(x => x.Id == 1).Items.Any(x => x.Id == 3))
                        Model.Inputs.First(x => x.Id == 1).Items.First(x => x.Id == 3).Value = translator.TranslateEnum(internalSetpoint3);

                    if (Model.Inputs.First(x => x.Id == 1).Items.Any(x => x.Id == 4))
                        Model.Inputs.First(x => x.Id == 1).Items.First(x => x.Id == 4).Value = translator.TranslateEnum(internalSetpoint4);
                }

                // Sollwert
                if (Model.Inputs.Any(x => x.Id == 3))
                {
                    if (setPointInternalAnalogInput1Value != null && setPointInternalAnalogInput1Value.DisplayedValue != null)
                    {
                        if (Model.Inputs.First(x => x.Id == 3).Items.Any(x => x.Id == 0))
                        {
                            // This is the same reduced E17 value as at build time; if E17 has
                            // become unavailable since, the previous value stays on screen.
                            Model.Inputs.First(x => x.Id == 3).Items.First(x => x.Id == 0).Value = (setPointInternalAnalogInput1Value.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue();
                        }
                    }
                }
                if (Model.Inputs.Any(x => x.Id == 2))
                {
                    if (setPointInternalAnalogInput1Value != null && setPointInternalAnalogInput1Value.DisplayedValue != null)
                    {
                        if (Model.Inputs.First(x => x.Id == 2).Items.Any(x => x.Id == 0))
                        {
                            Model.Inputs.First(x => x.Id == 2).Items.First(x => x.Id == 0).Value = (setPointInternalAnalogInput1Value.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue();
                        }
                    }
                }

                // Output
                if (Model.Outputs.Any(x => x.Id == 0))
                {
                    // Output values are refreshed from the IA and IB strings read at the top of
                    // this call.
                    if (Model.Outputs.First(x => x.Id == 0).Items.Any(x => x.Id == 0))
                        Model.Outputs.First(x => x.Id == 0).Items.First(x => x.Id == 0).Value = sampleTime;
                }
                if (Model.Outputs.Any(x => x.Id == 1))
                {
                    if (Model.Outputs.First(x => x.Id == 1).Items.Any(x => x.Id == 0))
                        Model.Outputs.First(x => x.Id == 1).Items.First(x => x.Id == 0).Value = reduceSendStatus;
                }

            }

            #endregion

            #region Override Parameter Group

            // Skips the linearization override entirely when no parameter list is loaded.
            if (StateMachine?.ParameterFile?.Parameters != null)
            {
                // Get Linearization Value
                if (StateMachine.ParameterFile.Parameters.Any(x => x.Name == "A2"))
                {
                    // The Any check above guarantees that A2 is found. A value of exactly 0 means
                    // linearization is off: A2 = 0 makes isDisable true and disables the button
                    // whatever its parameters, while A2 = 1 enables it only if it has visible
                    // parameters.
                    var isDisable = (StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A2").Value as NamedValue<double>).Value == 0;
                    Model.DeviceButtonLinearization.IsEnabled = !isDisable && Model.DeviceButtonLinearization.HasVisibleParameters;
                    // The same disable flag is passed to OverrideParameterGroup for the
                    // Linearization group, so the group follows A2 on every refresh.
                    OverrideParameterGroup(ControlType.Linearization, isDisable);
                }
            }

            // Enables
            Model.DeviceButtonAnalogSetPointA.IsEnabled = Model.DeviceButtonAnalogSetPointA.HasVisibleParameters
                && internalSetpoint2 != OffOnNA.On
                && internalSetpoint3 != OffOnNA.On
                && internalSetpoint4 != OffOnNA.On
                && internalSetpoint1 != OffOnNA.On;
            // Setpoint B follows the same rule as setpoint A above: it is enabled only with
            // visible parameters and no internal setpoint flag On. For example, On at U15 position
            // 6 makes internalSetpoint2 On and disables both buttons, while Off or NA at all four
            // positions leaves the result to HasVisibleParameters.
            Model.DeviceButtonAnalogSetPointB.IsEnabled = Model.DeviceButtonAnalogSetPointB.HasVisibleParameters
                && internalSetpoint2 != OffOnNA.On
                && internalSetpoint3 != OffOnNA.On
                && internalSetpoint4 != OffOnNA.On
                && internalSetpoint1 != OffOnNA.On;
            #endregion
        }
    }
}
