/*
 * Holds the view-model objects that a DFPD device screen binds to: measurement points, device
 * buttons, two boolean flags and an input type. Each value lives in a private field and is exposed
 * through a read/write property whose setter stores the value and then calls the base
 * DeviceModel's OnPropertyChanged with a lambda naming that same property. The class has no
 * constructor and no other logic, so every field keeps its initial value until outside code
 * assigns it. Properties can be set in any order, because no setter reads or changes another
 * field.
 */
using LanriRen.QUALARO.Components;
using LanriRen.QUALARO.Components.ViewModels;
using LanriRen.QUALARO.Components.Enums;

namespace GalraVia.Models.Wpf.DeviceModels
{
    /// <summary>
    /// Represents the model view for the DFPD device
    /// </summary>
    public class DFPDDeviceModel : DeviceModel
    {
        #region Fields
        /// <summary>
        /// The measurement-point fields are named by position (middle, top, bottom). None is
        /// created in this class, so each stays null until its property is assigned.
        /// </summary>
        private MeasurementPointViewModel _middleMp1;
        /// <summary>
        /// The DeviceButtonViewModel fields hold the buttons shown on the device view. Like the
        /// measurement points, they start null and are only changed through their matching
        /// properties.
        /// </summary>
        private DeviceButtonViewModel _deviceButtonDigitalSetPoint;
        private DeviceButtonViewModel _deviceButtonSetPoint;
        private DeviceButtonViewModel _deviceButtonRamps;
        private DeviceButtonViewModel _deviceButtonMinMax;
        private DeviceButtonViewModel _deviceButtonDemandValueGenerator;
        private MeasurementPointViewModel _middleMp2;
        private DeviceButtonViewModel _deviceButtonFeedbackControlLoopTwo;
        private DeviceButtonViewModel _deviceButtonOffsetOne;
        private MeasurementPointViewModel _bottomMp1;
        private DeviceButtonViewModel _deviceButtonScaling;
        /// <summary>
        /// These seven top measurement points ending in One mirror the seven ending in Two further
        /// down. The two sets are separate fields with no link between them, so filling one set
        /// leaves the other untouched.
        /// </summary>
        private MeasurementPointViewModel _topMp1One;
        private MeasurementPointViewModel _topMp2One;
        private MeasurementPointViewModel _topMp3One;
        private MeasurementPointViewModel _topMp4One;
        private MeasurementPointViewModel _topMp5One;
        private MeasurementPointViewModel _topMp6One;
        private MeasurementPointViewModel _topMp7One;
        private DeviceButtonViewModel _deviceButtonHardwareMonitoringOne;
        private DeviceButtonViewModel _deviceButtonControlLoopTwo;
        private MeasurementPointViewModel _topMp1Two;
        private MeasurementPointViewModel _topMp2Two;
        private MeasurementPointViewModel _topMp3Two;
        private MeasurementPointViewModel _topMp4Two;
        private MeasurementPointViewModel _topMp5Two;
        private MeasurementPointViewModel _topMp6Two;
        private MeasurementPointViewModel _topMp7Two;
        private DeviceButtonViewModel _deviceButtonHardwareMonitoringTwo;
        private DeviceButtonViewModel _deviceButtonControlLoopOne;
        private MeasurementPointViewModel _middleMp3;
        private DeviceButtonViewModel _deviceButtonVoltageSlider;
        private DeviceButtonViewModel _deviceButtonValveHardware;
        private MeasurementPointViewModel _bottomMp2;
        private MeasurementPointViewModel _bottomMp3;
        private MeasurementPointViewModel _bottomMp4;
        private DeviceButtonViewModel _deviceButtonOffsetTwo;
        private DeviceButtonViewModel _deviceButtonFeedbackControlLoopOne;
        private DeviceButtonViewModel _deviceButtonDiagnosticsExit;
        /// <summary>
        /// These two flags are the only fields with an initializer. Both start true, so a view
        /// bound to them sees true until a setter is called with false.
        /// </summary>
        private bool _conditionH21IsZero = true;
        private bool _conditionH24IsZero = true;
        private DeviceButtonViewModel _deviceButtonFirstControlInput;
        private DeviceButtonViewModel _deviceButtonSecondControlInput;
        /// <summary>
        /// This field has no initializer, so it holds default(DeviceInputType), the enum value
        /// zero, until InputType is set. That holds whether or not the enum names a member for
        /// zero.
        /// </summary>
        private DeviceInputType _inputType;
        private DeviceButtonViewModel _deviceButtonFirstOutput;
        private DeviceButtonViewModel _deviceButtonSecondOutput;
        #endregion

        #region Properties

        /// <summary>
        /// Every property here has the same shape: the getter returns the field, and the setter
        /// stores the value first and then raises the notification. A handler that reads the
        /// property during the notification therefore already sees the new value.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonDigitalSetPoint
        {
            get => _deviceButtonDigitalSetPoint;
            set
            {
                _deviceButtonDigitalSetPoint = value;
                // Passing a lambda rather than a string ties the notification to the property
                // symbol, so renaming the property with a refactoring tool keeps the two in step.
                // When copying this pattern, the lambda must name the property being set, or the
                // wrong binding is told to refresh.
                base.OnPropertyChanged(() => DeviceButtonDigitalSetPoint);
            }
        }

        /// <summary>
        /// The setter has no equality check, so it raises the notification on every assignment.
        /// Assigning the same instance again still makes bound views re-read the value.
        /// </summary>
        public MeasurementPointViewModel MiddleMP1
        {
            get => _middleMp1;
            set
            {
                // A null value is stored as given. Views bound to this property then see null for
                // this measurement point.
                _middleMp1 = value;
                base.OnPropertyChanged(() => MiddleMP1);
            }
        }
        public DeviceButtonViewModel DeviceButtonSetPoint
        {
            get => _deviceButtonSetPoint;
            set
            {
                _deviceButtonSetPoint = value;
                base.OnPropertyChanged(() => DeviceButtonSetPoint);
            }
        }

        public DeviceButtonViewModel DeviceButtonRamps
        {
            get => _deviceButtonRamps;
            set
            {
                _deviceButtonRamps = value;
                base.OnPropertyChanged(() => DeviceButtonRamps);
            }
        }

        public DeviceButtonViewModel DeviceButtonMinMax
        {
            get => _deviceButtonMinMax;
            set
            {
                _deviceButtonMinMax = value;
                base.OnPropertyChanged(() => DeviceButtonMinMax);
            }
        }

        /// <summary>
        /// The demand value generator button is an independent value with its own notification.
        /// Nothing in this class enables, disables or replaces it in response to other properties.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonDemandValueGenerator
        {
            get => _deviceButtonDemandValueGenerator;
            set
            {
                _deviceButtonDemandValueGenerator = value;
                base.OnPropertyChanged(() => DeviceButtonDemandValueGenerator);
            }
        }

        public MeasurementPointViewModel MiddleMP2
        {
            get => _middleMp2;
            set
            {
                _middleMp2 = value;
                base.OnPropertyChanged(() => MiddleMP2);
            }
        }

        public DeviceButtonViewModel DeviceButtonFeedbackControlLoopTwo
        {
            get => _deviceButtonFeedbackControlLoopTwo;
            set
            {
                _deviceButtonFeedbackControlLoopTwo = value;
                base.OnPropertyChanged(() => DeviceButtonFeedbackControlLoopTwo);
            }
        }

        public DeviceButtonViewModel DeviceButtonOffsetOne
        {
            get => _deviceButtonOffsetOne;
            set
            {
                _deviceButtonOffsetOne = value;
                base.OnPropertyChanged(() => DeviceButtonOffsetOne);
            }
        }

        /// <summary>
        /// BottomMP1 through BottomMP4 are four unrelated slots. Setting one raises only its own
        /// notification and leaves the other three unchanged.
        /// </summary>
        public MeasurementPointViewModel BottomMP1
        {
            get => _bottomMp1;
            set
            {
                _bottomMp1 = value;
                base.OnPropertyChanged(() => BottomMP1);
            }
        }

        public DeviceButtonViewModel DeviceButtonScaling
        {
            get => _deviceButtonScaling;
            set
            {
                _deviceButtonScaling = value;
                base.OnPropertyChanged(() => DeviceButtonScaling);
            }
        }

        /// <summary>
        /// TopMP1One through TopMP7One form the first group of seven top measurement points. Each
        /// slot is assigned and notified on its own, so a caller filling the group causes seven
        /// separate notifications.
        /// </summary>
        public MeasurementPointViewModel TopMP1One
        {
            get => _topMp1One;
            set
            {
                _topMp1One = value;
                base.OnPropertyChanged(() => TopMP1One);
            }
        }

        public MeasurementPointViewModel TopMP2One
        {
            get => _topMp2One;
            set
            {
                _topMp2One = value;
                base.OnPropertyChanged(() => TopMP2One);
            }
        }

        public MeasurementPointViewModel TopMP3One
        {
            get => _topMp3One;
            set
            {
                _topMp3One = value;
                base.OnPropertyChanged(() => TopMP3One);
            }
        }

        public MeasurementPointViewModel TopMP4One
        {
            get => _topMp4One;
            set
            {
                _topMp4One = value;
                base.OnPropertyChanged(() => TopMP4One);
            }
        }

        public MeasurementPointViewModel TopMP5One
        {
            get => _topMp5One;
            set
            {
                _topMp5One = value;
                base.OnPropertyChanged(() => TopMP5One);
            }
        }

        public MeasurementPointViewModel TopMP6One
        {
            get => _topMp6One;
            set
            {
                _topMp6One = value;
                base.OnPropertyChanged(() => TopMP6One);
            }
        }

        public MeasurementPointViewModel TopMP7One
        {
            get => _topMp7One;
            set
            {
                _topMp7One = value;
                base.OnPropertyChanged(() => TopMP7One);
            }
        }

        /// <summary>
        /// This button is separate from DeviceButtonHardwareMonitoringTwo. Assigning one raises no
        /// notification for the other.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonHardwareMonitoringOne
        {
            get => _deviceButtonHardwareMonitoringOne;
            set
            {
                _deviceButtonHardwareMonitoringOne = value;
                base.OnPropertyChanged(() => DeviceButtonHardwareMonitoringOne);
            }
        }

        public DeviceButtonViewModel DeviceButtonControlLoopTwo
        {
            get => _deviceButtonControlLoopTwo;
            set
            {
                _deviceButtonControlLoopTwo = value;
                base.OnPropertyChanged(() => DeviceButtonControlLoopTwo);
            }
        }

        /// <summary>
        /// TopMP1Two through TopMP7Two form the second group of seven. They follow the same rules
        /// as the One group and are stored in fields of their own.
        /// </summary>
        public MeasurementPointViewModel TopMP1Two
        {
            get => _topMp1Two;
            set
            {
                _topMp1Two = value;
                base.OnPropertyChanged(() => TopMP1Two);
            }
        }

        public MeasurementPointViewModel TopMP2Two
        {
            get => _topMp2Two;
            set
            {
                _topMp2Two = value;
                base.OnPropertyChanged(() => TopMP2Two);
            }
        }

        public MeasurementPointViewModel TopMP3Two
        {
            get => _topMp3Two;
            set
            {
                _topMp3Two = value;
                base.OnPropertyChanged(() => TopMP3Two);
            }
        }

        public MeasurementPointViewModel TopMP4Two
        {
            get => _topMp4Two;
            set
            {
                _topMp4Two = value;
                base.OnPropertyChanged(() => TopMP4Two);
            }
        }

        public MeasurementPointViewModel TopMP5Two
        {
            get => _topMp5Two;
            set
            {
                _topMp5Two = value;
                base.OnPropertyChanged(() => TopMP5Two);
            }
        }

        public MeasurementPointViewModel TopMP6Two
        {
            get => _topMp6Two;
            set
            {
                _topMp6Two = value;
                base.OnPropertyChanged(() => TopMP6Two);
            }
        }

        public MeasurementPointViewModel TopMP7Two
        {
            get => _topMp7Two;
            set
            {
                _topMp7Two = value;
                base.OnPropertyChanged(() => TopMP7Two);
            }
        }

        public DeviceButtonViewModel DeviceButtonHardwareMonitoringTwo
        {
            get => _deviceButtonHardwareMonitoringTwo;
            set
            {
                _deviceButtonHardwareMonitoringTwo = value;
                base.OnPropertyChanged(() => DeviceButtonHardwareMonitoringTwo);
            }
        }

        /// <summary>
        /// DeviceButtonControlLoopOne is declared after DeviceButtonControlLoopTwo. Declaration
        /// order has no effect here, since neither property refers to the other.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonControlLoopOne
        {
            get => _deviceButtonControlLoopOne;
            set
            {
                _deviceButtonControlLoopOne = value;
                base.OnPropertyChanged(() => DeviceButtonControlLoopOne);
            }
        }

        public MeasurementPointViewModel MiddleMP3
        {
            get => _middleMp3;
            set
            {
                _middleMp3 = value;
                base.OnPropertyChanged(() => MiddleMP3);
            }
        }

        /// <summary>
        /// The voltage slider button is only stored and announced here. No range or value check
        /// runs in this class.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonVoltageSlider
        {
            get => _deviceButtonVoltageSlider;
            set
            {
                _deviceButtonVoltageSlider = value;
                base.OnPropertyChanged(() => DeviceButtonVoltageSlider);
            }
        }

        public DeviceButtonViewModel DeviceButtonValveHardware
        {
            get => _deviceButtonValveHardware;
            set
            {
                _deviceButtonValveHardware = value;
                base.OnPropertyChanged(() => DeviceButtonValveHardware);
            }
        }

        public MeasurementPointViewModel BottomMP2
        {
            get => _bottomMp2;
            set
            {
                _bottomMp2 = value;
                base.OnPropertyChanged(() => BottomMP2);
            }
        }

        public MeasurementPointViewModel BottomMP3
        {
            get => _bottomMp3;
            set
            {
                _bottomMp3 = value;
                base.OnPropertyChanged(() => BottomMP3);
            }
        }

        public MeasurementPointViewModel BottomMP4
        {
            get => _bottomMp4;
            set
            {
                _bottomMp4 = value;
                base.OnPropertyChanged(() => BottomMP4);
            }
        }

        public DeviceButtonViewModel DeviceButtonOffsetTwo
        {
            get => _deviceButtonOffsetTwo;
            set
            {
                _deviceButtonOffsetTwo = value;
                base.OnPropertyChanged(() => DeviceButtonOffsetTwo);
            }
        }

        /// <summary>
        /// This button and DeviceButtonFeedbackControlLoopTwo are independent fields. Each one's
        /// setter notifies only its own property name.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonFeedbackControlLoopOne
        {
            get => _deviceButtonFeedbackControlLoopOne;
            set
            {
                _deviceButtonFeedbackControlLoopOne = value;
                base.OnPropertyChanged(() => DeviceButtonFeedbackControlLoopOne);
            }
        }

        /// <summary>
        /// The diagnostics exit button is stored like the others. Assigning it does not reset or
        /// change any other property of the model.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonDiagnosticsExit
        {
            get => _deviceButtonDiagnosticsExit;
            set
            {
                _deviceButtonDiagnosticsExit = value;
                base.OnPropertyChanged(() => DeviceButtonDiagnosticsExit);
            }
        }
        /// <summary>
        /// This flag is not computed from any measurement point in this class; only an assignment
        /// changes it. It reads true until some caller sets it to false.
        /// </summary>
        public bool ConditionH21IsZero
        {
            get => _conditionH21IsZero;
            set
            {
                _conditionH21IsZero = value;
                base.OnPropertyChanged(() => ConditionH21IsZero);
            }
        }

        /// <summary>
        /// This flag is independent of ConditionH21IsZero. Setting one raises a notification only
        /// for itself, so views relying on both must watch both property names.
        /// </summary>
        public bool ConditionH24IsZero
        {
            get => _conditionH24IsZero;
            set
            {
                _conditionH24IsZero = value;
                base.OnPropertyChanged(() => ConditionH24IsZero);
            }
        }

        /// <summary>
        /// The first and second control input buttons are not tied to InputType here. Changing
        /// InputType leaves both button properties and their bindings unchanged.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonFirstControlInput
        {
            get => _deviceButtonFirstControlInput;
            set
            {
                _deviceButtonFirstControlInput = value;
                base.OnPropertyChanged(() => DeviceButtonFirstControlInput);
            }
        }

        public DeviceButtonViewModel DeviceButtonSecondControlInput
        {
            get => _deviceButtonSecondControlInput;
            set
            {
                _deviceButtonSecondControlInput = value;
                base.OnPropertyChanged(() => DeviceButtonSecondControlInput);
            }
        }

        /// <summary>
        /// C# does not validate enum assignments, so this setter stores any DeviceInputType value,
        /// including numbers that match no named member. The notification is still raised for it.
        /// </summary>
        public DeviceInputType InputType
        {
            get => _inputType;
            set
            {
                _inputType = value;
                base.OnPropertyChanged(() => InputType);
            }
        }

        /// <summary>
        /// DeviceButtonFirstOutput and DeviceButtonSecondOutput are separate slots. Each starts
        /// null and is announced only when its own setter runs.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonFirstOutput
        {
            get => _deviceButtonFirstOutput;
            set
            {
                _deviceButtonFirstOutput = value;
                base.OnPropertyChanged(() => DeviceButtonFirstOutput);
            }
        }

        /// <summary>
        /// The setter follows the same store-then-notify order as every other property in the
        /// class. Bindings on this button refresh only after the new value is in the field.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonSecondOutput
        {
            get => _deviceButtonSecondOutput;
            set
            {
                _deviceButtonSecondOutput = value;
                base.OnPropertyChanged(() => DeviceButtonSecondOutput);
            }
        }
        #endregion
    }
}
