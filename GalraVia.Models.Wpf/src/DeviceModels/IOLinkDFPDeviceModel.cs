/*
 * Keeps the view models for one device model: four measurement points in middle and bottom slots,
 * a set of device buttons, an input type and a communication type. Each property writes its
 * private backing field and then calls the inherited OnPropertyChanged with a lambda naming
 * itself. That call happens on every assignment, so listeners for that property name are told of
 * the new value. The class computes nothing and links no property to another, so other code must
 * create and assign each view model, and can do so in any order.
 */
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
    public class IOLinkDFPDeviceModel : DeviceModel
    {
        /// <summary>
        /// Backing fields start at their default value, so a property read before its first
        /// assignment returns that default. Only the matching setters write these fields, which
        /// keeps every change passing through a notification.
        /// </summary>
        private MeasurementPointViewModel _middleMp1;
        private DeviceButtonViewModel _deviceButtonSetPoint;
        private DeviceButtonViewModel _deviceButtonRamps;
        private DeviceButtonViewModel _deviceButtonMinMax;
        private DeviceButtonViewModel _deviceButtonDemandValueGenerator;
        private DeviceButtonViewModel _deviceButtonHardwareMonitoring;
        private MeasurementPointViewModel _bottomMp1;
        private MeasurementPointViewModel _bottomMp2;
        private DeviceButtonViewModel _deviceButtonOffset;
        private DeviceButtonViewModel _deviceButtonFirstRuleCircleFeedback;
        private DeviceButtonViewModel _deviceButtonValveHardware;
        private MeasurementPointViewModel _middleMp2;
        private DeviceButtonViewModel _deviceButtonFirstRuleCircle;
        private DeviceButtonViewModel _deviceButtonVoltageSlider;
        private DeviceButtonViewModel _deviceButtonDiagnosticsExit;
        private DeviceButtonViewModel _deviceButtonDigitalSetPoint;
        private DeviceButtonViewModel _deviceButtonFirstControlInput;
        private DeviceButtonViewModel _deviceButtonSecondControlInput;
        /// <summary>
        /// Unlike the button and measurement point fields, these two hold a type from the Enums
        /// namespace and a string. Both are stored exactly as given, with no check on the value.
        /// </summary>
        private DeviceInputType _inputType;
        private string _communicationType;
        private DeviceButtonViewModel _deviceButtonFirstOutput;
        private DeviceButtonViewModel _deviceButtonSecondOutput;

        public DeviceButtonViewModel DeviceButtonDigitalSetPoint
        {
            get => _deviceButtonDigitalSetPoint;
            // The setter does not compare the new value with the old one, so assigning the same
            // object again still raises a notification. Setting ten properties in a row raises ten
            // notifications.
            set
            {
                _deviceButtonDigitalSetPoint = value;
                // The lambda must name this same property. OnPropertyChanged gets an expression
                // instead of a string, so a rename carries through. A copied setter left naming a
                // different property would announce the wrong name and leave this property's
                // bindings stale.
                OnPropertyChanged(() => DeviceButtonDigitalSetPoint);
            }
        }
        /// <summary>
        /// Measurement points come in two pairs, MiddleMP1 with MiddleMP2 and BottomMP1 with
        /// BottomMP2. Each has its own field, so replacing one member of a pair does not notify for
        /// the other.
        /// </summary>
        public MeasurementPointViewModel MiddleMP1
        {
            get => _middleMp1;
            set
            {
                _middleMp1 = value;
                OnPropertyChanged(() => MiddleMP1);
            }
        }
        public DeviceButtonViewModel DeviceButtonSetPoint
        {
            get => _deviceButtonSetPoint;
            set
            {
                _deviceButtonSetPoint = value;
                OnPropertyChanged(() => DeviceButtonSetPoint);
            }
        }
        public DeviceButtonViewModel DeviceButtonRamps
        {
            get => _deviceButtonRamps;
            set
            {
                _deviceButtonRamps = value;
                OnPropertyChanged(() => DeviceButtonRamps);
            }
        }
        public DeviceButtonViewModel DeviceButtonMinMax
        {
            get => _deviceButtonMinMax;
            set
            {
                _deviceButtonMinMax = value;
                OnPropertyChanged(() => DeviceButtonMinMax);
            }
        }
        public DeviceButtonViewModel DeviceButtonDemandValueGenerator
        {
            get => _deviceButtonDemandValueGenerator;
            set
            {
                _deviceButtonDemandValueGenerator = value;
                OnPropertyChanged(() => DeviceButtonDemandValueGenerator);
            }
        }
        public DeviceButtonViewModel DeviceButtonHardwareMonitoring
        {
            get => _deviceButtonHardwareMonitoring;
            set
            {
                _deviceButtonHardwareMonitoring = value;
                OnPropertyChanged(() => DeviceButtonHardwareMonitoring);
            }
        }
        public MeasurementPointViewModel BottomMP1
        {
            get => _bottomMp1;
            set
            {
                _bottomMp1 = value;
                OnPropertyChanged(() => BottomMP1);
            }
        }
        public MeasurementPointViewModel BottomMP2
        {
            get => _bottomMp2;
            set
            {
                _bottomMp2 = value;
                OnPropertyChanged(() => BottomMP2);
            }
        }
        /// <summary>
        /// There is no null guard, so null is stored and announced like any other value, and
        /// anything bound to the property then reads null.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonOffset
        {
            get => _deviceButtonOffset;
            set
            {
                _deviceButtonOffset = value;
                OnPropertyChanged(() => DeviceButtonOffset);
            }
        }
        public DeviceButtonViewModel DeviceButtonFirstRuleCircleFeedback
        {
            get => _deviceButtonFirstRuleCircleFeedback;
            set
            {
                _deviceButtonFirstRuleCircleFeedback = value;
                OnPropertyChanged(() => DeviceButtonFirstRuleCircleFeedback);
            }
        }
        public DeviceButtonViewModel DeviceButtonValveHardware
        {
            get => _deviceButtonValveHardware;
            set
            {
                _deviceButtonValveHardware = value;
                OnPropertyChanged(() => DeviceButtonValveHardware);
            }
        }
        public MeasurementPointViewModel MiddleMP2
        {
            get => _middleMp2;
            set
            {
                _middleMp2 = value;
                OnPropertyChanged(() => MiddleMP2);
            }
        }
        public DeviceButtonViewModel DeviceButtonFirstRuleCircle
        {
            get => _deviceButtonFirstRuleCircle;
            set
            {
                _deviceButtonFirstRuleCircle = value;
                OnPropertyChanged(() => DeviceButtonFirstRuleCircle);
            }
        }
        public DeviceButtonViewModel DeviceButtonVoltageSlider
        {
            get => _deviceButtonVoltageSlider;
            set
            {
                _deviceButtonVoltageSlider = value;
                OnPropertyChanged(() => DeviceButtonVoltageSlider);
            }
        }
        public DeviceButtonViewModel DeviceButtonDiagnosticsExit
        {
            get => _deviceButtonDiagnosticsExit;
            set
            {
                _deviceButtonDiagnosticsExit = value;
                OnPropertyChanged(() => DeviceButtonDiagnosticsExit);
            }
        }
        /// <summary>
        /// The first and second control inputs are separate properties. Assigning one raises a
        /// notification only for its own name.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonFirstControlInput
        {
            get => _deviceButtonFirstControlInput;
            set
            {
                _deviceButtonFirstControlInput = value;
                OnPropertyChanged(() => DeviceButtonFirstControlInput);
            }
        }
        public DeviceButtonViewModel DeviceButtonSecondControlInput
        {
            get => _deviceButtonSecondControlInput;
            set
            {
                _deviceButtonSecondControlInput = value;
                OnPropertyChanged(() => DeviceButtonSecondControlInput);
            }
        }
        /// <summary>
        /// The setter stores whatever value it receives and does not check it against the members
        /// the type declares. It notifies even when the value is unchanged.
        /// </summary>
        public DeviceInputType InputType
        {
            get => _inputType;
            set
            {
                _inputType = value;
                OnPropertyChanged(() => InputType);
            }
        }
        /// <summary>
        /// A null or empty string is accepted and announced the same way as any other text. Nothing
        /// in this class reads or interprets the value.
        /// </summary>
        public string CommunicationType
        {
            get => _communicationType;
            set
            {
                _communicationType = value;
                OnPropertyChanged(() => CommunicationType);
            }
        }
        /// <summary>
        /// DeviceButtonFirstOutput and DeviceButtonSecondOutput mirror the control input pair.
        /// Setting one leaves the other, and its listeners, untouched.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonFirstOutput
        {
            get => _deviceButtonFirstOutput;
            set
            {
                _deviceButtonFirstOutput = value;
                OnPropertyChanged(() => DeviceButtonFirstOutput);
            }
        }
        public DeviceButtonViewModel DeviceButtonSecondOutput
        {
            get => _deviceButtonSecondOutput;
            set
            {
                _deviceButtonSecondOutput = value;
                OnPropertyChanged(() => DeviceButtonSecondOutput);
            }
        }
    }
}
