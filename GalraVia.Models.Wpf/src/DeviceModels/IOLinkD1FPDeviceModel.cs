/*
 * Holds the view model state for the IOLinkD1FPDeviceModel screen on top of the shared DeviceModel
 * data: four measurement point slots, eighteen button slots, an input type and a communication
 * type string. Each slot is a private field behind a property whose setter stores the value and
 * then calls OnPropertyChanged with a lambda naming that property. No setter touches any other
 * slot, so the slots can be filled in any order. Nothing in this class creates the view models.
 * Every slot stays null, and InputType stays at the enum's zero value, until a caller assigns it.
 */
using System.Linq.Expressions;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.DeviceModels
{
    /// <summary>
    /// Uses DeviceModel's constructor, so only Inputs and Outputs exist at creation. The slots
    /// declared here are separate from the inherited MeasurementPoints, ActualValue and SetPoint.
    /// </summary>
    public class IOLinkD1FPDeviceModel : DeviceModel
    {
        #region Members
        /// <summary>
        /// Two pairs of measurement point slots, middle and bottom. They are independent of the
        /// base class's MeasurementPoints collection.
        /// </summary>
        private MeasurementPointViewModel _middleMp1;
        private MeasurementPointViewModel _middleMp2;
        private MeasurementPointViewModel _bottomMp1;
        private MeasurementPointViewModel _bottomMp2;
        /// <summary>
        /// Button backing fields. Write them only through their properties, because a direct field
        /// write skips OnPropertyChanged.
        /// </summary>
        private DeviceButtonViewModel _deviceButtonDigitalSetPoint;
        private DeviceButtonViewModel _deviceButtonSetPoint;
        private DeviceButtonViewModel _deviceButtonRamps;
        private DeviceButtonViewModel _deviceButtonMinMax;
        private DeviceButtonViewModel _deviceButtonDemandValueGenerator;
        private DeviceButtonViewModel _deviceButtonHardwareMonitoring;
        private DeviceButtonViewModel _deviceButtonOffset;
        private DeviceButtonViewModel _deviceButtonFirstControlInput;
        private DeviceButtonViewModel _deviceButtonSecondControlInput;
        private DeviceButtonViewModel _deviceButtonFirstOutput;
        private DeviceButtonViewModel _deviceButtonSecondOutput;
        private DeviceButtonViewModel _deviceButtonFirstRuleCircle;
        private DeviceButtonViewModel _deviceButtonFirstRuleCircleFeedback;
        private DeviceButtonViewModel _deviceButtonVoltageSlider;
        private DeviceButtonViewModel _deviceButtonValveHardware;
        private DeviceButtonViewModel _deviceButtonDiagnosticsExit;
        private DeviceButtonViewModel _deviceButtonControlLoopTwo;
        private DeviceButtonViewModel _deviceButtonFeedbackControlLoopTwo;
        /// <summary>
        /// Holds the enum's zero value until InputType is set.
        /// </summary>
        private DeviceInputType _inputType;
        /// <summary>
        /// Free text rather than an enum; this class never checks its content, so null or empty is
        /// stored as given.
        /// </summary>
        private string _communicationType;
        #endregion

        #region Properties

        /// <summary>
        /// As in every setter here, there is no equality check, so assigning the same value again
        /// still calls OnPropertyChanged.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonDigitalSetPoint
        {
            get { return _deviceButtonDigitalSetPoint; }
            set
            {
                _deviceButtonDigitalSetPoint = value;
                OnPropertyChanged(() => DeviceButtonDigitalSetPoint);
            }
        }

        public MeasurementPointViewModel MiddleMP1
        {
            get { return _middleMp1; }
            set
            {
                _middleMp1 = value;
                OnPropertyChanged(() => MiddleMP1);
            }
        }

        /// <summary>
        /// This button slot is distinct from the inherited SetPoint, which is a
        /// MeasurementPointViewModel auto-property that sends no notification.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonSetPoint
        {
            get { return _deviceButtonSetPoint; }
            set
            {
                _deviceButtonSetPoint = value;
                OnPropertyChanged(() => DeviceButtonSetPoint);
            }
        }

        public DeviceButtonViewModel DeviceButtonRamps
        {
            get { return _deviceButtonRamps; }
            set
            {
                _deviceButtonRamps = value;
                OnPropertyChanged(() => DeviceButtonRamps);
            }
        }

        public DeviceButtonViewModel DeviceButtonMinMax
        {
            get { return _deviceButtonMinMax; }
            set
            {
                _deviceButtonMinMax = value;
                OnPropertyChanged(() => DeviceButtonMinMax);
            }
        }

        public DeviceButtonViewModel DeviceButtonDemandValueGenerator
        {
            get { return _deviceButtonDemandValueGenerator; }
            set
            {
                _deviceButtonDemandValueGenerator = value;
                OnPropertyChanged(() => DeviceButtonDemandValueGenerator);
            }
        }

        public DeviceButtonViewModel DeviceButtonHardwareMonitoring
        {
            get { return _deviceButtonHardwareMonitoring; }
            set
            {
                _deviceButtonHardwareMonitoring = value;
                OnPropertyChanged(() => DeviceButtonHardwareMonitoring);
            }
        }

        public MeasurementPointViewModel BottomMP1
        {
            get { return _bottomMp1; }
            // Compact form of the same setter. The field is written before OnPropertyChanged runs,
            // so anything reading BottomMP1 during that call gets the new value.
            set { _bottomMp1 = value; OnPropertyChanged(() => BottomMP1);
            }
        }

        public MeasurementPointViewModel BottomMP2
        {
            get { return _bottomMp2; }
            set { _bottomMp2 = value; OnPropertyChanged(() => BottomMP2); }
        }

        public DeviceButtonViewModel DeviceButtonOffset
        {
            get { return _deviceButtonOffset; }
            set
            {
                _deviceButtonOffset = value;
                OnPropertyChanged(() => DeviceButtonOffset);
            }
        }

        public DeviceButtonViewModel DeviceButtonFirstRuleCircleFeedback
        {
            get { return _deviceButtonFirstRuleCircleFeedback; }
            set
            {
                _deviceButtonFirstRuleCircleFeedback = value;
                OnPropertyChanged(() => DeviceButtonFirstRuleCircleFeedback);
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

        public MeasurementPointViewModel MiddleMP2
        {
            get { return _middleMp2; }
            // MiddleMP2 is declared apart from MiddleMP1, but the two are independent; setting one
            // never touches the other.
            set { _middleMp2 = value; OnPropertyChanged(() => MiddleMP2); }
        }

        public DeviceButtonViewModel DeviceButtonFirstRuleCircle
        {
            get { return _deviceButtonFirstRuleCircle; }
            set
            {
                _deviceButtonFirstRuleCircle = value;
                OnPropertyChanged(() => DeviceButtonFirstRuleCircle);
            }
        }

        public DeviceButtonViewModel DeviceButtonVoltageSlider
        {
            get { return _deviceButtonVoltageSlider; }
            set
            {
                _deviceButtonVoltageSlider = value;
                OnPropertyChanged(() => DeviceButtonVoltageSlider);
            }
        }

        public DeviceButtonViewModel DeviceButtonDiagnosticsExit
        {
            get { return _deviceButtonDiagnosticsExit; }
            set
            {
                _deviceButtonDiagnosticsExit = value;
                OnPropertyChanged(() => DeviceButtonDiagnosticsExit);
            }
        }

        public DeviceButtonViewModel DeviceButtonFeedbackControlLoopTwo
        {
            get { return _deviceButtonFeedbackControlLoopTwo; }
            set
            {
                _deviceButtonFeedbackControlLoopTwo = value;
                OnPropertyChanged(() => DeviceButtonFeedbackControlLoopTwo);
            }
        }

        public DeviceButtonViewModel DeviceButtonControlLoopTwo
        {
            get { return _deviceButtonControlLoopTwo; }
            set
            {
                _deviceButtonControlLoopTwo = value;
                OnPropertyChanged(() => DeviceButtonControlLoopTwo);
            }
        }

        public DeviceButtonViewModel DeviceButtonFirstControlInput
        {
            get { return _deviceButtonFirstControlInput; }
            set
            {
                _deviceButtonFirstControlInput = value;
                OnPropertyChanged(() => DeviceButtonFirstControlInput);
            }
        }

        public DeviceButtonViewModel DeviceButtonSecondControlInput
        {
            get { return _deviceButtonSecondControlInput; }
            set
            {
                _deviceButtonSecondControlInput = value;
                OnPropertyChanged(() => DeviceButtonSecondControlInput);
            }
        }

        /// <summary>
        /// The setter does no range check, so any value cast to DeviceInputType is stored,
        /// including one that matches no declared member.
        /// </summary>
        public DeviceInputType InputType
        {
            get { return _inputType; }
            set
            {
                _inputType = value;
                OnPropertyChanged(() => InputType);
            }
        }

        /// <summary>
        /// Notification is raised even when the new string equals the old one.
        /// </summary>
        public string CommunicationType
        {
            get { return _communicationType; }
            set
            {
                _communicationType = value;
                OnPropertyChanged(() => CommunicationType);
            }
        }

        public DeviceButtonViewModel DeviceButtonFirstOutput
        {
            get { return _deviceButtonFirstOutput; }
            set
            {
                _deviceButtonFirstOutput = value;
                OnPropertyChanged(() => DeviceButtonFirstOutput);
            }
        }

        public DeviceButtonViewModel DeviceButtonSecondOutput
        {
            get { return _deviceButtonSecondOutput; }
            // The last button slot. Like the others, it accepts null and stays null until
            // assigned.
            set { _deviceButtonSecondOutput = value; OnPropertyChanged(() => DeviceButtonSecondOutput); }
        }

        #endregion
    }
}
