/*
 * Builds the block-diagram model for the PWDXX device page from the state machine's parameter file
 * and keeps part of it up to date. Initialize subscribes to the state machine's status-change
 * event, runs the base setup, creates a fresh PWDXXDeviceModel and calls InternalInitialize(true),
 * which fills the input and output quadrants and creates every device button. Each later status
 * change calls InternalInitialize(false), which leaves those quadrants and buttons in place and
 * re-evaluates the linearization button against parameter A2. The refresh therefore depends on the
 * buttons built on the first pass.
 */
using GalraVia.Models.Wpf.DeviceModels;
using GalraVia.Models.Wpf.Parameters;
using GalraVia.Shared.Enums;
using System;
using System.Linq;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Shared.Translation;

namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    /// <summary>
    /// PWDXX device view model.
    /// </summary>
    public class PWDXXDeviceViewModel : DeviceViewModel<PWDXXDeviceModel, ControlType>
    {
        #region construction

        /// <summary>
        /// Both arguments go unchanged to the base class; the overlay subclass passes null and true
        /// here.
        /// </summary>
        public PWDXXDeviceViewModel(Action<ControlType> changeViewFunc, bool showMeasurementPoints) : base(changeViewFunc, showMeasurementPoints)
        {
        }

        /// <summary>
        /// Runs the refresh path, so it relies on Initialize having already built Model and its
        /// device buttons.
        /// </summary>
        private void OnStatusValueChanged(object sender, EventArgs e)
        {
            InternalInitialize(false);
        }

        #endregion construction

        #region inherited public methods

        /// <inheritdoc />
        public override void Initialize()
        {
            // Subscribed before Model exists, so a status change that fires during base.Initialize
            // would reach InternalInitialize with a null Model. Any earlier subscription is removed
            // first, so repeated Initialize calls keep a single subscription.
            StateMachine.StatusValueChanged -= OnStatusValueChanged;
            StateMachine.StatusValueChanged += OnStatusValueChanged;
            base.Initialize();

            // A new model on every call means repeated Initialize calls start over rather than
            // appending to the previous model's quadrants.
            Model = new PWDXXDeviceModel();

            // true selects the full build; the status-change handler passes false.
            InternalInitialize(true);
        }

        public void InternalInitialize(bool isInit)
        {
            var translation = Translation.Engine;

            // Each lookup takes the first parameter with exactly that name and yields null when
            // there is none; the null-conditional accesses below then leave the item's description
            // and value null instead of throwing.
            var e17 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E17");
            var e11 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E11");
            var e81 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "E81");
            var p21 = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "P21");

            var ia = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "IA");
            var ib = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "IB");

            // Block Schaltbild initialisieren.
            if (isInit == true)
            {
                Model.Title = translation.TranslateString("ParameterGroups");

                Model.TitleLeft = translation.TranslateString("Input");
                Model.TitleRight = translation.TranslateString("Output");

                #region left side

                // Sollwert/Führungsgröße
                Model.DeviceButtonAnalogSetpoints = GetDeviceButton(ControlType.AnalogSetpoints, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                // The quadrant id is the QuadrantType cast to int, and the heading reuses the
                // button's text; the refresh branch finds quadrants by this id. Inputs and Outputs
                // are separate collections, so the right side can reuse the TopLeft and Middle
                // ids.
                var leftTitle1 = new QuadrantTextBlockViewModel((int)QuadrantType.TopLeft, Model.DeviceButtonAnalogSetpoints.Text);
                {
                    var title = new QuadrantItemViewModel(0,
                        e17?.Description,
                        e17?.Value?.ToString(),
                        null);

                    leftTitle1.Items.Add(title);
                }
                Model.Inputs.Add(leftTitle1);

                // Istwert/Regelgröße
                Model.DeviceButtonFeedback = GetDeviceButton(ControlType.AnalogFeedback, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                var leftTitle2 = new QuadrantTextBlockViewModel((int)QuadrantType.Middle, Model.DeviceButtonFeedback.Text);
                {
                    var title = new QuadrantItemViewModel(0,
                        e11?.Description,
                        e11?.Value?.ToString(),
                        null);

                    leftTitle2.Items.Add(title);
                }
                Model.Inputs.Add(leftTitle2);

                #endregion

                #region right side.

                //Magnet A
                Model.DeviceButtonMagnetA = GetDeviceButton(ControlType.MagnetA, "/Resources/Images/DeviceModelImages/Magnet_A.svg");
                var rightTitle1 = new QuadrantTextBlockViewModel((int)QuadrantType.TopLeft, Model.DeviceButtonMagnetA.Text);
                {
                    var title = new QuadrantItemViewModel(0,
                        ia?.Description,
                        ia?.Value?.ToString(),
                        null);

                    rightTitle1.Items.Add(title);
                }
                Model.Outputs.Add(rightTitle1);

                //Magnet B
                Model.DeviceButtonMagnetB = GetDeviceButton(ControlType.MagnetB, "/Resources/Images/DeviceModelImages/Magnet_B.svg");
                var rightTitle2 = new QuadrantTextBlockViewModel((int)QuadrantType.TopRight, Model.DeviceButtonMagnetB.Text);
                {
                    var title = new QuadrantItemViewModel(0,
                        ib?.Description,
                        ib?.Value?.ToString(),
                        null);

                    rightTitle2.Items.Add(title);
                }
                Model.Outputs.Add(rightTitle2);

                //Sensor Speisung
                Model.DeviceButtonSensorSupply = GetDeviceButton(ControlType.SensorSupply, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                var rightTitle3 = new QuadrantTextBlockViewModel((int)QuadrantType.Middle, Model.DeviceButtonSensorSupply.Text);
                {
                    var title = new QuadrantItemViewModel(0,
                        e81?.Description,
                        e81?.Value?.ToString(),
                        null);

                    rightTitle3.Items.Add(title);
                }
                Model.Outputs.Add(rightTitle3);

                //Monitor
                Model.DeviceButtonMonitor = GetDeviceButton(ControlType.Monitor, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                var rightTitle4 = new QuadrantTextBlockViewModel((int)QuadrantType.Bottom, Model.DeviceButtonMonitor.Text);
                {
                    // The monitor item pairs a fixed translated label with a value text chosen
                    // from P21: P21 = 1 gives the KomparatorAusgang text, while 0, a negative
                    // value or a missing P21 gives IstwertAusgang, because comparing null with 0
                    // is false.
                    var title = new QuadrantItemViewModel(0,
                        translation.TranslateString("MonitorOutParameterName"),
                        (double?)p21?.Value > 0 ? translation.TranslateString("KomparatorAusgang") : translation.TranslateString("IstwertAusgang"),
                        null);

                    rightTitle4.Items.Add(title);
                }
                Model.Outputs.Add(rightTitle4);

                #endregion

                // These buttons are created without any quadrant entry.
                Model.DeviceButtonOffset = GetDeviceButton(ControlType.Offset, "/Resources/Images/DeviceModelImages/Offset.svg");
                Model.DeviceButtonScaling = GetDeviceButton(ControlType.Scaling, "/Resources/Images/DeviceModelImages/Skalierung.svg");
                Model.DeviceButtonRamps = GetDeviceButton(ControlType.Ramps, "/Resources/Images/DeviceModelImages/Rampen.svg");
                Model.DeviceButtonMinMax = GetDeviceButton(ControlType.MinMax, "/Resources/Images/DeviceModelImages/MinMax.svg");
                Model.DeviceButtonDither = GetDeviceButton(ControlType.Dither, "/Resources/Images/DeviceModelImages/Dither.svg");
                Model.DeviceButtonLinearization = GetDeviceButton(ControlType.Linearization, "/Resources/Images/DeviceModelImages/Linearisierung.svg");
                // Both branches create the PID button with the same ControlType, and PIDStatus
                // only picks the active or inactive image. This runs on the first build only, so a
                // later change of PIDStatus does not swap the image.
                if (StateMachine.ParameterFile.PIDStatus == true)
                {
                    Model.DeviceButtonPID = GetDeviceButton(ControlType.PID, "/Resources/Images/DeviceModelImages/PID Regler.svg");
                }
                else
                {
                    Model.DeviceButtonPID = GetDeviceButton(ControlType.PID, "/Resources/Images/DeviceModelImages/PID Regler inaktiv.svg");
                }
                
                Model.DeviceButtonStandbyCurrent = GetDeviceButton(ControlType.StandbyCurrent, "/Resources/Images/DeviceModelImages/Sollwert.svg");
                var maxCurrentText = $"{translation.TranslateString("CurrentRange_Max")}: {{0}}";
                var currentValuetext = $"{translation.TranslateString("CurrentValue")}: {{0}}";
            }
            else
            {
                #region left side
                // On a refresh the quadrants from the first build are kept. The Any check stops
                // First from throwing when no top-left input quadrant exists.
                if (Model.Inputs.Any(x => x.Id == (int)QuadrantType.TopLeft))
                {
                    var topLeft = Model.Inputs.First(x => x.Id == (int)QuadrantType.TopLeft);
                }
                #endregion
            }

            // This section runs on the first build and on every refresh.
            if (StateMachine?.ParameterFile?.Parameters != null)
            {
                if (StateMachine.ParameterFile.Parameters.Any(x => x.Name == "A2"))
                {
                    // If A2's value is not a NamedValue<double>, the as-cast yields null and
                    // linearization stays enabled. Only a value of exactly 0 disables it: A2 = 2
                    // gives enableLin true, and A2 = 0 gives false.
                    var linType = StateMachine.ParameterFile.Parameters.FirstOrDefault(x => x.Name == "A2")?.Value as NamedValue<double>;
                    var enableLin = linType == null || linType.Value != 0;

                    // The button is enabled only when linearization is on and the button also has
                    // visible parameters. The group override is passed true exactly when
                    // linearization is off.
                    Model.DeviceButtonLinearization.IsEnabled = enableLin && Model.DeviceButtonLinearization.HasVisibleParameters;
                    OverrideParameterGroup(ControlType.Linearization, !enableLin);
                }
            }
        }
        #endregion
    }
}
