/*
 * Builds the PID00 device diagram model. It creates one button per parameter group, each with an
 * icon and a group name from the state machine. It also adds quadrant text blocks that show
 * selected parameter descriptions and values on the input and output sides. Initialize subscribes
 * to the state machine's status change, lets the base class initialize, creates a fresh
 * PID00DeviceModel and runs InternalInitialize(true) to fill everything. Later status changes call
 * InternalInitialize(false), which only replaces the PID controller button and reapplies the A2
 * rule for the linearization group, so Initialize must have run first.
 */
using System;
using System.Linq;
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public class PID00DeviceViewModel : DeviceViewModel<PID00DeviceModel, ControlType>
    {
        #region Constructor

        /// <summary>
        /// Both arguments go straight to the base class; the only state this class sets up itself
        /// is the Model created in Initialize.
        /// </summary>
        public PID00DeviceViewModel(Action<ControlType> changeViewFunc, bool showMeasurementPoints)
            : base(changeViewFunc, showMeasurementPoints)
        {
        }

        #endregion

        #region Protected Functions

        /// <summary>
        /// Handles the state machine's StatusValueChanged by passing false, so only the
        /// status-dependent parts are refreshed and nothing is appended to the quadrant lists
        /// again.
        /// </summary>
        private void OnStatusValueChanged(object sender, EventArgs e)
        {
            InternalInitialize(false);
        }
        
        //------------------------------------------------------------------------------
        public override void Initialize()
        {
            // Removing before adding keeps exactly one subscription of this instance even when
            // Initialize is called more than once.
            StateMachine.StatusValueChanged -= OnStatusValueChanged;
            StateMachine.StatusValueChanged += OnStatusValueChanged;

            base.Initialize();

            // A new model replaces any earlier one, so the buttons and quadrants built below go
            // onto this instance rather than the previous model.
            Model = new PID00DeviceModel();

            InternalInitialize(true);
        }

        public void InternalInitialize(bool isInit)
        {
            var translationEngine = Translation.Engine;
            // Parameters are found by name; a missing name gives null, and the ?. chains below
            // then pass null description and value into the quadrant item instead of throwing.
            var parameterX1 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E17");
            var parameterX2 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E78");
            var parameterW1 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E11");
            var parameterW2 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E81");
            var parameterXw = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E20");
            var parameterYb = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E75");
            var parameterCmp = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "P21");

            // Only the first pass builds the fixed buttons and quadrants; repeating it on a status
            // change would append duplicate entries to Inputs and Outputs.
            if (isInit)
            {
                Model.Title = translationEngine.TranslateString("ParameterGroups");
                Model.TitleLeft = translationEngine.TranslateString("Input");
                Model.TitleRight = translationEngine.TranslateString("Output");

                {
                    // Every button follows the same pattern: create it with its icon, then take
                    // the group name from the state machine, keeping the button's own text when
                    // that lookup returns null. The quadrant reuses that final text as its
                    // heading, and its first argument is its slot on the input side (0, 1, 2 in
                    // order).
                    Model.DeviceButtonAnalogSetpoints = GetDeviceButton(ControlType.AnalogSetpoints, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                    Model.DeviceButtonAnalogSetpoints.Text = StateMachine.GetParameterGroupName(ControlType.AnalogSetpoints) ?? Model.DeviceButtonAnalogSetpoints.Text;
                    var quadrantTextBlockItem = new QuadrantTextBlockViewModel(0, Model.DeviceButtonAnalogSetpoints.Text);
                    quadrantTextBlockItem.Items.Add(new QuadrantItemViewModel(0, parameterX1?.Description, parameterX1?.Value?.ToString()));
                    Model.Inputs.Add(quadrantTextBlockItem);
                }
                
                {
                    Model.DeviceButtonDigitalSetpoints = GetDeviceButton(ControlType.DigitalSetpoints, "/Resources/Images/DeviceModelImages/Digitaler_Sollwert.svg");
                    Model.DeviceButtonDigitalSetpoints.Text = StateMachine.GetParameterGroupName(ControlType.DigitalSetpoints) ?? Model.DeviceButtonDigitalSetpoints.Text;
                    var quadrantTextBlockItem = new QuadrantTextBlockViewModel(1, Model.DeviceButtonDigitalSetpoints.Text);
                    quadrantTextBlockItem.Items.Add(new QuadrantItemViewModel(0, parameterX2?.Description, parameterX2?.Value?.ToString()));
                    Model.Inputs.Add(quadrantTextBlockItem);
                }
                
                {
                    Model.DeviceButtonFeedback = GetDeviceButton(ControlType.Feedback, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                    Model.DeviceButtonFeedback.Text = StateMachine.GetParameterGroupName(ControlType.Feedback) ?? Model.DeviceButtonFeedback.Text;
                    var quadrantTextBlockItem = new QuadrantTextBlockViewModel(2, Model.DeviceButtonFeedback.Text);
                    quadrantTextBlockItem.Items.Add(new QuadrantItemViewModel(0, parameterW1?.Description, parameterW1?.Value?.ToString()));
                    Model.Inputs.Add(quadrantTextBlockItem);
                }
                
                // These groups get buttons only, with no quadrant text block on either side.
                Model.DeviceButtonOffset = GetDeviceButton(ControlType.Offset, "/Resources/Images/DeviceModelImages/Offset.svg");
                Model.DeviceButtonOffset.Text = StateMachine.GetParameterGroupName(ControlType.Offset) ?? Model.DeviceButtonOffset.Text;
                Model.DeviceButtonScaling = GetDeviceButton(ControlType.Scaling, "/Resources/Images/DeviceModelImages/Skalierung.svg");
                Model.DeviceButtonScaling.Text = StateMachine.GetParameterGroupName(ControlType.Scaling) ?? Model.DeviceButtonScaling.Text;
                Model.DeviceButtonRamps = GetDeviceButton(ControlType.Ramps, "/Resources/Images/DeviceModelImages/Rampen.svg");
                Model.DeviceButtonRamps.Text = StateMachine.GetParameterGroupName(ControlType.Ramps) ?? Model.DeviceButtonRamps.Text;
                Model.DeviceButtonFadeOut = GetDeviceButton(ControlType.FadeOut, "/Resources/Images/DeviceModelImages/Abschaltung.svg");
                Model.DeviceButtonFadeOut.Text = StateMachine.GetParameterGroupName(ControlType.FadeOut) ?? Model.DeviceButtonFadeOut.Text;
                Model.DeviceButtonKomparator = GetDeviceButton(ControlType.Komparator, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                Model.DeviceButtonKomparator.Text = StateMachine.GetParameterGroupName(ControlType.Komparator) ?? Model.DeviceButtonKomparator.Text;
                Model.DeviceButtonMinMax = GetDeviceButton(ControlType.MinMax, "/Resources/Images/DeviceModelImages/MinMax.svg");
                Model.DeviceButtonMinMax.Text = StateMachine.GetParameterGroupName(ControlType.MinMax) ?? Model.DeviceButtonMinMax.Text;
                Model.DeviceButtonLinearization = GetDeviceButton(ControlType.Linearization, "/Resources/Images/DeviceModelImages/Linearisierung.svg");
                Model.DeviceButtonLinearization.Text = StateMachine.GetParameterGroupName(ControlType.Linearization) ?? Model.DeviceButtonLinearization.Text;

                {
                    Model.DeviceButtonSensorSupply = GetDeviceButton(ControlType.Sensor, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                    Model.DeviceButtonSensorSupply.Text = StateMachine.GetParameterGroupName(ControlType.Sensor) ?? Model.DeviceButtonSensorSupply.Text;
                    // Output quadrants are numbered from 0 again, independently of the input side.
                    var quadrantTextBlockItem = new QuadrantTextBlockViewModel(0, Model.DeviceButtonSensorSupply.Text);
                    quadrantTextBlockItem.Items.Add(new QuadrantItemViewModel(0, parameterW2?.Description, parameterW2?.Value?.ToString()));
                    Model.Outputs.Add(quadrantTextBlockItem);
                }
                {
                    Model.DeviceButtonSignalOutput = GetDeviceButton(ControlType.SignalOutput, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                    Model.DeviceButtonSignalOutput.Text = StateMachine.GetParameterGroupName(ControlType.SignalOutput) ?? Model.DeviceButtonSignalOutput.Text;
                    var quadrantTextBlockItem = new QuadrantTextBlockViewModel(1, Model.DeviceButtonSignalOutput.Text);
                    // This is the only quadrant with two rows, indexed 0 and 1.
                    quadrantTextBlockItem.Items.Add(new QuadrantItemViewModel(0, parameterXw?.Description, parameterXw?.Value?.ToString()));
                    quadrantTextBlockItem.Items.Add(new QuadrantItemViewModel(1, parameterYb?.Description, parameterYb?.Value?.ToString()));
                    Model.Outputs.Add(quadrantTextBlockItem);
                }
                {
                    Model.DeviceButtonMonitor = GetDeviceButton(ControlType.Monitor, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                    Model.DeviceButtonMonitor.Text = StateMachine.GetParameterGroupName(ControlType.Monitor) ?? Model.DeviceButtonMonitor.Text;
                    var quadrantTextBlockItem = new QuadrantTextBlockViewModel(2, Model.DeviceButtonMonitor.Text);
                    // The row pairs a fixed translated label with a value chosen from P21. A value
                    // above zero picks the KomparatorAusgang text. A value of 0, a missing
                    // parameter or a null value makes the nullable comparison false and picks
                    // IstwertAusgang.
                    quadrantTextBlockItem.Items.Add(new QuadrantItemViewModel(0, 
                        translationEngine.TranslateString("MonitorOutParameterName"),
                        (double?)parameterCmp?.Value > 0 ? translationEngine.TranslateString("KomparatorAusgang") : translationEngine.TranslateString("IstwertAusgang")));
                    Model.Outputs.Add(quadrantTextBlockItem);
                }
            }

            // Runs on every call, so a status change swaps in a new PID controller button whose
            // icon reflects the current PIDStatus; the text rule is the same in both branches.
            if(StateMachine.ParameterFile.PIDStatus)
            {
                Model.DeviceButtonPIDRegler = GetDeviceButton(ControlType.PIDController, "/Resources/Images/DeviceModelImages/PID Regler.svg");
                Model.DeviceButtonPIDRegler.Text = StateMachine.GetParameterGroupName(ControlType.PIDController) ?? Model.DeviceButtonPIDRegler.Text;
            }
            else
            {
                Model.DeviceButtonPIDRegler = GetDeviceButton(ControlType.PIDController, "/Resources/Images/DeviceModelImages/PID Regler inaktiv.svg");
                Model.DeviceButtonPIDRegler.Text = StateMachine.GetParameterGroupName(ControlType.PIDController) ?? Model.DeviceButtonPIDRegler.Text;
            }

            // The A2 rule applies only when that parameter exists; otherwise the linearization
            // button keeps the state it got in the first pass, which this code relies on having
            // run.
            if (StateMachine?.ParameterFile?.Parameters != null)
                if (StateMachine.ParameterFile.Parameters.Any(x => x.Name == "A2"))
                {
                    // add is false only when A2 holds a NamedValue<double> whose inner value is 0;
                    // a value of any other type makes the chain null, and null != 0 is true.
                    // Example: inner value 0 gives add false, so the button is disabled and
                    // OverrideParameterGroup gets true; inner value 2.5 gives add true, enabling
                    // the button only if it has visible parameters, and OverrideParameterGroup
                    // gets false.
                    var add = (StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A2")?.Value as NamedValue<double>)?.Value != 0;
                    Model.DeviceButtonLinearization.IsEnabled = add && Model.DeviceButtonLinearization.HasVisibleParameters;
                    OverrideParameterGroup(ControlType.Linearization, !add);
                }
        }

        #endregion
    }
}
