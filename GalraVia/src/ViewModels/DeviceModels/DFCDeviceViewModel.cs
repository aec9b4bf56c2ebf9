/*
 * Builds the DFC device diagram each time Initialize runs. It creates a new DFCDeviceModel with
 * translated titles and one device button per ControlType, each with an icon path. A button's
 * caption is replaced by the state machine's parameter group name whenever that name is non-null.
 * Named parameters from StateMachine.ParameterFile then fill four quadrant text blocks: two inputs
 * and two outputs. Each block reuses its button's caption, and most blocks are added only when
 * their parameters exist with a displayed value. Last, the numeric value of parameter A2 decides
 * whether the linearization button is enabled and whether that parameter group is overridden.
 */
using GalraVia.Shared.Enums;
using LanriRen.QUALARO.Shared.Translation;
using GalraVia.Models.Wpf.DeviceModels;
using System.Linq;
using GalraVia.Business.Wpf;
using GalraVia.Models.Wpf.Parameters;
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
  /// <summary>
  /// Device view whose buttons and navigation are keyed by ControlType, with DFCDeviceModel as the
  /// model the view binds to.
  /// </summary>
  public class DFCDeviceViewModel : DeviceViewModel<DFCDeviceModel, ControlType>
  {
    /// <summary>
    /// Only hands the view-change callback and the measurement-point flag to the base; the model is
    /// built later in Initialize.
    /// </summary>
    public DFCDeviceViewModel(System.Action<ControlType> changeViewFunc, bool showMeasurementPoints)
      : base(changeViewFunc, showMeasurementPoints)
    {
    }

    public override void Initialize()
    {
      // The base runs before Model is assigned, so every call ends with a freshly built model.
      base.Initialize();

      var engine = Translation.Engine;

      // Replacing Model on each call means Inputs and Outputs start empty, so re-initializing
      // rebuilds the blocks from the current parameter file instead of appending to old ones.
      Model = new DFCDeviceModel();
      Model.Title = engine.TranslateString("ParameterGroups");

      Model.TitleLeft = engine.TranslateString("Input");
      Model.TitleRight = engine.TranslateString("Output");

      // Each button follows the same two steps: GetDeviceButton creates it from the ControlType
      // and icon, then a non-null group name overrides the text it got there. Several buttons
      // share one icon path.
      Model.DeviceButtonAnalogSetPoints = GetDeviceButton(ControlType.AnalogSetPoints, "/Resources/Images/DeviceModelImages/Sollwert.svg");
      Model.DeviceButtonAnalogSetPoints.Text = StateMachine.GetParameterGroupName(ControlType.AnalogSetPoints) ?? Model.DeviceButtonAnalogSetPoints.Text;

      Model.DeviceButtonDemandValueGenerator = GetDeviceButton(ControlType.DemandValueGenerator, "/Resources/Images/DeviceModelImages/DemandValueGenerator.svg");
      Model.DeviceButtonDemandValueGenerator.Text = StateMachine.GetParameterGroupName(ControlType.DemandValueGenerator) ?? Model.DeviceButtonDemandValueGenerator.Text;

      Model.DeviceButtonLinearization = GetDeviceButton(ControlType.Linearization, "/Resources/Images/DeviceModelImages/Linearisierung.svg");
      Model.DeviceButtonLinearization.Text = StateMachine.GetParameterGroupName(ControlType.Linearization) ?? Model.DeviceButtonLinearization.Text;

      Model.DeviceButtonPID = GetDeviceButton(ControlType.PId, "/Resources/Images/DeviceModelImages/PID Regler.svg");
      Model.DeviceButtonPID.Text = StateMachine.GetParameterGroupName(ControlType.PId) ?? Model.DeviceButtonPID.Text;

      Model.DeviceButtonDeviceMonitor = GetDeviceButton(ControlType.DeviceMonitor, "/Resources/Images/DeviceModelImages/Hardware_Monitoring.svg");
      Model.DeviceButtonDeviceMonitor.Text = StateMachine.GetParameterGroupName(ControlType.DeviceMonitor) ?? Model.DeviceButtonDeviceMonitor.Text;

      Model.DeviceButtonDither = GetDeviceButton(ControlType.Dither, "/Resources/Images/DeviceModelImages/Dither.svg");
      Model.DeviceButtonDither.Text = StateMachine.GetParameterGroupName(ControlType.Dither) ?? Model.DeviceButtonDither.Text;

      Model.DeviceButtonVoltageSlider = GetDeviceButton(ControlType.VoltageSlider, "/Resources/Images/DeviceModelImages/Stromregler.svg");
      Model.DeviceButtonVoltageSlider.Text = StateMachine.GetParameterGroupName(ControlType.VoltageSlider) ?? Model.DeviceButtonVoltageSlider.Text;

      Model.DeviceButtonFeedbackOffset = GetDeviceButton(ControlType.FeedbackOffset, "/Resources/Images/DeviceModelImages/Offset.svg");
      Model.DeviceButtonFeedbackOffset.Text = StateMachine.GetParameterGroupName(ControlType.FeedbackOffset) ?? Model.DeviceButtonFeedbackOffset.Text;

      Model.DeviceButtonFeedbackScaling = GetDeviceButton(ControlType.FeedbackScaling, "/Resources/Images/DeviceModelImages/Skalierung.svg");
      Model.DeviceButtonFeedbackScaling.Text = StateMachine.GetParameterGroupName(ControlType.FeedbackScaling) ?? Model.DeviceButtonFeedbackScaling.Text;

      Model.DeviceButtonFeedback = GetDeviceButton(ControlType.Feedback, "/Resources/Images/DeviceModelImages/Sollwert.svg");
      Model.DeviceButtonFeedback.Text = StateMachine.GetParameterGroupName(ControlType.Feedback) ?? Model.DeviceButtonFeedback.Text;

      Model.DeviceButtonValveHardware = GetDeviceButton(ControlType.ValveHardware, "/Resources/Images/DeviceModelImages/Ventil_Hardware.svg");
      Model.DeviceButtonValveHardware.Text = StateMachine.GetParameterGroupName(ControlType.ValveHardware) ?? Model.DeviceButtonValveHardware.Text;

      Model.DeviceButtonDiagnosticsOutput = GetDeviceButton(ControlType.DiagnosticsOutput, "/Resources/Images/DeviceModelImages/Sollwert.svg");
      Model.DeviceButtonDiagnosticsOutput.Text = StateMachine.GetParameterGroupName(ControlType.DiagnosticsOutput) ?? Model.DeviceButtonDiagnosticsOutput.Text;

      Model.DeviceButtonStatusOut = GetDeviceButton(ControlType.StatusOut, "/Resources/Images/DeviceModelImages/Control_IN.svg");
      Model.DeviceButtonStatusOut.Text = StateMachine.GetParameterGroupName(ControlType.StatusOut) ?? Model.DeviceButtonStatusOut.Text;


      // FirstOrDefault takes the first parameter with this exact name and yields null when none
      // matches.
      var analogSetPointSelection = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E17");
      // Quadrant 0 takes its heading from the analog set point button, so it shows the same group
      // name.
      var inputSelection = new QuadrantTextBlockViewModel(0, Model.DeviceButtonAnalogSetPoints.Text);
      // The block is added to Inputs only when the parameter and its displayed value are both
      // present; otherwise it is dropped and its IsEnabled is never set.
      if (analogSetPointSelection != null && analogSetPointSelection.DisplayedValue != null)
      {
        inputSelection.Items.Add(new QuadrantItemViewModel(0, analogSetPointSelection.Description, (analogSetPointSelection.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue()));
        inputSelection.IsEnabled = Model.DeviceButtonAnalogSetPoints.IsEnabled;
        Model.Inputs.Add(inputSelection);
      }

      var demandValueSelection = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "O17");
      // Quadrant 1 is headed and enabled by the Feedback button, even though its value comes from
      // O17.
      var inputSelection1 = new QuadrantTextBlockViewModel(1, Model.DeviceButtonFeedback.Text);
      if (demandValueSelection != null && demandValueSelection.DisplayedValue != null)
      {
        inputSelection1.Items.Add(new QuadrantItemViewModel(0, demandValueSelection.Description, (demandValueSelection.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue()));
        inputSelection1.IsEnabled = Model.DeviceButtonFeedback.IsEnabled;
        Model.Inputs.Add(inputSelection1);
      }


      var valveDrivePositiveSelection = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "J15");
      var valveDriveNegativeSelection = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "J13");
      var valveNoPowerPositionSelection = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "J14");
      // Quadrant 2 gets its enabled state before the presence check, so the state is set even when
      // the block is later dropped.
      var outputSelection = new QuadrantTextBlockViewModel(2, Model.DeviceButtonDiagnosticsOutput.Text);
      outputSelection.IsEnabled = Model.DeviceButtonDiagnosticsOutput.IsEnabled;
      // The block is added when at least one of the three parameters is usable, and only the
      // usable ones become items. Item ids stay fixed per parameter: if only J13 and J14 are
      // present, the block holds ids 1 and 2 and no id 0.
      if ((valveDrivePositiveSelection != null && valveDrivePositiveSelection.DisplayedValue != null) ||
        (valveDriveNegativeSelection != null && valveDriveNegativeSelection.DisplayedValue != null) ||
        (valveNoPowerPositionSelection != null && valveNoPowerPositionSelection.DisplayedValue != null))
      {
        if (valveDrivePositiveSelection != null && valveDrivePositiveSelection.DisplayedValue != null)
        {
          outputSelection.Items.Add(new QuadrantItemViewModel(0, valveDrivePositiveSelection.Description, (valveDrivePositiveSelection.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue()));
        }
        if (valveDriveNegativeSelection != null && valveDriveNegativeSelection.DisplayedValue != null)
        {
          outputSelection.Items.Add(new QuadrantItemViewModel(1, valveDriveNegativeSelection.Description, (valveDriveNegativeSelection.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue()));
        }
        if (valveNoPowerPositionSelection != null && valveNoPowerPositionSelection.DisplayedValue != null)
        {
          outputSelection.Items.Add(new QuadrantItemViewModel(2, valveNoPowerPositionSelection.Description, (valveNoPowerPositionSelection.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue()));
        }
        Model.Outputs.Add(outputSelection);
      }

      var activationStateStatusOut = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "J30");
      // Quadrant 3 holds a single item from J30 and is added to Outputs only when that parameter
      // has a displayed value.
      var outputSelection1 = new QuadrantTextBlockViewModel(3, Model.DeviceButtonStatusOut.Text);
      if (activationStateStatusOut != null && activationStateStatusOut.DisplayedValue != null)
      {
        outputSelection1.Items.Add(new QuadrantItemViewModel(0, activationStateStatusOut.Description, (activationStateStatusOut.DisplayedValue as NamedValue<double>).GetReducedDisplayedValue()));
        Model.Outputs.Add(outputSelection1);
      }
      // This runs after the presence check, so the enabled state is copied from the StatusOut
      // button whether or not the block was added.
      outputSelection1.IsEnabled = Model.DeviceButtonStatusOut.IsEnabled;

      //disable setpointLinearization if A2 is not enabled
      if (StateMachine?.ParameterFile?.Parameters != null)
      {
        // If A2 is absent, the linearization button keeps whatever enabled state GetDeviceButton
        // gave it, and no override is applied.
        if (StateMachine.ParameterFile.Parameters.Any(x => x.Name == "A2"))
        {
          // Any nonzero value counts as enabled: a value of 1.0 gives true and 0.0 gives false.
          var SetpointLinearizationIsEnabled = (StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A2").Value as NamedValue<double>).Value != 0;

          // Both conditions are needed: a button with no visible parameters stays disabled even
          // when A2 is nonzero.
          Model.DeviceButtonLinearization.IsEnabled = SetpointLinearizationIsEnabled && Model.DeviceButtonLinearization.HasVisibleParameters;
          // The negated flag is passed, so the group is overridden exactly when A2 is zero.
          OverrideParameterGroup(ControlType.Linearization, !SetpointLinearizationIsEnabled);
        }
      }
    }
  }
}
