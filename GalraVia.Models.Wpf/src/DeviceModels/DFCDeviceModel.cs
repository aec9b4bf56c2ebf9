/*
 * Gives the DFC screen thirteen function buttons to bind to. Each button is held in a field and
 * exposed by a property whose setter stores the new button view model and then raises
 * OnPropertyChanged for that property alone. Unlike the D1FP model, this class holds no
 * measurement point slots and no input type. Every button stays null until something assigns it.
 */
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
    /// <summary>
    /// Display model of the DFC device: one button per screen function besides the base titles and
    /// input and output lists.
    /// </summary>
    public class DFCDeviceModel : DeviceModel
    {
        #region Members
        /// <summary>
        /// Backing fields, one per button. None is initialised, so a view bound before assignment
        /// sees null.
        /// </summary>
        private DeviceButtonViewModel _deviceButtonAnalogSetPoints;
        private DeviceButtonViewModel _deviceButtonDemandValueGenerator;
        private DeviceButtonViewModel _deviceButtonDeviceMonitor;
        private DeviceButtonViewModel _deviceButtonDiagnosticsOutput;
        private DeviceButtonViewModel _deviceButtonDither;
        private DeviceButtonViewModel _deviceButtonFeedback;
        private DeviceButtonViewModel _deviceButtonFeedbackOffset;
        private DeviceButtonViewModel _deviceButtonFeedbackScaling;
        private DeviceButtonViewModel _deviceButtonLinearization;
        private DeviceButtonViewModel _deviceButtonPID;
        private DeviceButtonViewModel _deviceButtonStatusOut;
        private DeviceButtonViewModel _deviceButtonValveHardware;
        private DeviceButtonViewModel _deviceButtonVoltageSlider;
        #endregion

        #region Properties

        /// <summary>
        /// The field is written first and the notification raised second, so listeners read the new
        /// button in their handler. Assigning the same instance twice notifies twice, since there
        /// is no equality check.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonAnalogSetPoints
        {
            get { return _deviceButtonAnalogSetPoints; }
            set
            {
                _deviceButtonAnalogSetPoints = value;
                OnPropertyChanged(() => DeviceButtonAnalogSetPoints);
            }
        }

        /// <summary>
        /// This shares its name with a property on the D1FP model, but the two are separate
        /// properties on separate classes with no link between them.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonDemandValueGenerator
        {
            get { return _deviceButtonDemandValueGenerator; }
            set
            {
                _deviceButtonDemandValueGenerator = value;
                OnPropertyChanged(() => DeviceButtonDemandValueGenerator);
            }
        }

        public DeviceButtonViewModel DeviceButtonDeviceMonitor
        {
            get { return _deviceButtonDeviceMonitor; }
            set
            {
                _deviceButtonDeviceMonitor = value;
                OnPropertyChanged(() => DeviceButtonDeviceMonitor);
            }
        }

        public DeviceButtonViewModel DeviceButtonDiagnosticsOutput
        {
            get { return _deviceButtonDiagnosticsOutput; }
            set
            {
                _deviceButtonDiagnosticsOutput = value;
                OnPropertyChanged(() => DeviceButtonDiagnosticsOutput);
            }
        }

        public DeviceButtonViewModel DeviceButtonDither
        {
            get { return _deviceButtonDither; }
            set
            {
                _deviceButtonDither = value;
                OnPropertyChanged(() => DeviceButtonDither);
            }
        }

        /// <summary>
        /// The feedback, feedback offset and feedback scaling buttons are three separate
        /// properties. Setting one never raises a notification for the others.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonFeedback
        {
            get { return _deviceButtonFeedback; }
            set
            {
                _deviceButtonFeedback = value;
                OnPropertyChanged(() => DeviceButtonFeedback);
            }
        }

        public DeviceButtonViewModel DeviceButtonFeedbackOffset
        {
            get { return _deviceButtonFeedbackOffset; }
            set
            {
                _deviceButtonFeedbackOffset = value;
                OnPropertyChanged(() => DeviceButtonFeedbackOffset);
            }
        }

        public DeviceButtonViewModel DeviceButtonFeedbackScaling
        {
            get { return _deviceButtonFeedbackScaling; }
            set
            {
                _deviceButtonFeedbackScaling = value;
                OnPropertyChanged(() => DeviceButtonFeedbackScaling);
            }
        }

        public DeviceButtonViewModel DeviceButtonLinearization
        {
            get { return _deviceButtonLinearization; }
            set
            {
                _deviceButtonLinearization = value;
                OnPropertyChanged(() => DeviceButtonLinearization);
            }
        }

        /// <summary>
        /// Each button notifies under its own property name only. Replacing the PID button does not
        /// refresh bindings on the other twelve.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonPID
        {
            get { return _deviceButtonPID; }
            set
            {
                _deviceButtonPID = value;
                OnPropertyChanged(() => DeviceButtonPID);
            }
        }

        public DeviceButtonViewModel DeviceButtonStatusOut
        {
            get { return _deviceButtonStatusOut; }
            set
            {
                _deviceButtonStatusOut = value;
                OnPropertyChanged(() => DeviceButtonStatusOut);
            }
        }

        public DeviceButtonViewModel DeviceButtonValveHardware
        {
            get { return _deviceButtonValveHardware; }
            set
            {
                _deviceButtonValveHardware = value;
                OnPropertyChanged(() => DeviceButtonValveHardware);
            }
        }

        /// <summary>
        /// This is the last of the thirteen buttons. Adding another means a new field and property
        /// here with its own notification lambda.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonVoltageSlider
        {
            get { return _deviceButtonVoltageSlider; }
            set
            {
                _deviceButtonVoltageSlider = value;
                OnPropertyChanged(() => DeviceButtonVoltageSlider);
            }
        }

        #endregion
    }
}
