/*
 * Holds the view models that the D1FP screen binds to: fourteen measurement point slots spread
 * over a top, middle and bottom row, eighteen function buttons and the input type. Each property
 * pairs a private field with a setter that stores the value and then raises OnPropertyChanged for
 * that one property, so a bound view re-reads only what changed. Nothing here creates, checks or
 * links the view models to each other. Whoever builds the screen assigns them, and until then
 * every slot and button is null.
 */
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
    /// <summary>
    /// Display model of the D1FP controller with two control loops: measurement points on the top,
    /// middle and bottom rows and one button per screen function.
    /// </summary>
    public class D1FPDeviceModel : DeviceModel
    {
        #region Members
        /// <summary>
        /// Backing fields of the seven top row slots. This class only holds the references it is
        /// given and never creates or disposes a view model.
        /// </summary>
        private MeasurementPointViewModel _topMP1;
        private MeasurementPointViewModel _topMP2;
        private MeasurementPointViewModel _topMP3;
        private MeasurementPointViewModel _topMP4;
        private MeasurementPointViewModel _topMP5;
        private MeasurementPointViewModel _topMP6;
        private MeasurementPointViewModel _topMP7;
        /// <summary>
        /// Middle row: three slots, the backing fields of MiddleMP1 to MiddleMP3.
        /// </summary>
        private MeasurementPointViewModel _middleMP1;
        private MeasurementPointViewModel _middleMP2;
        private MeasurementPointViewModel _middleMP3;
        /// <summary>
        /// Bottom row: four slots, the backing fields of BottomMP1 to BottomMP4. The three rows
        /// together give fourteen slots.
        /// </summary>
        private MeasurementPointViewModel _bottomMP1;
        private MeasurementPointViewModel _bottomMP2;
        private MeasurementPointViewModel _bottomMP3;
        private MeasurementPointViewModel _bottomMP4;
        /// <summary>
        /// Backing fields of the eighteen function buttons. The loop one and two buttons, the two
        /// control inputs and the two outputs are separate instances, so each half of a pair is
        /// assigned and notified on its own.
        /// </summary>
        private DeviceButtonViewModel _deviceButtonControlLoopOne;
        private DeviceButtonViewModel _deviceButtonControlLoopTwo;
        private DeviceButtonViewModel _deviceButtonDemandValueGenerator;
        private DeviceButtonViewModel _deviceButtonDiagnosticsExit;
        private DeviceButtonViewModel _deviceButtonDigitalSetPoint;
        private DeviceButtonViewModel _deviceButtonFeedbackControlLoopOne;
        private DeviceButtonViewModel _deviceButtonFeedbackControlLoopTwo;
        private DeviceButtonViewModel _deviceButtonFeedbackScaling;
        private DeviceButtonViewModel _deviceButtonFirstControlInput;
        private DeviceButtonViewModel _deviceButtonSecondControlInput;
        private DeviceButtonViewModel _deviceButtonFirstOutput;
        private DeviceButtonViewModel _deviceButtonSecondOutput;
        private DeviceButtonViewModel _deviceButtonHardwareMonitoring;
        private DeviceButtonViewModel _deviceButtonMinMax;
        private DeviceButtonViewModel _deviceButtonRamps;
        private DeviceButtonViewModel _deviceButtonSetPoint;
        private DeviceButtonViewModel _deviceButtonValveHardware;
        private DeviceButtonViewModel _deviceButtonVoltageSlider;
        private DeviceInputType _inputType;
        #endregion

        #region Properties

        /// <summary>
        /// The setter writes the field before it notifies. A handler that reads TopMP1 during the
        /// change event therefore already gets the new value. Swapping the two steps would hand
        /// listeners the old slot.
        /// </summary>
        public MeasurementPointViewModel TopMP1
        {
            get { return _topMP1; }
            // There is no equality check. Assigning the same instance again still raises the
            // notification.
            set
            {
                _topMP1 = value;
                OnPropertyChanged(() => TopMP1);
            }
        }

        /// <summary>
        /// This follows the same store-then-notify pattern as TopMP1. Each slot notifies under its
        /// own name only, so replacing one slot leaves bindings on the other thirteen untouched.
        /// </summary>
        public MeasurementPointViewModel TopMP2
        {
            get { return _topMP2; }
            set
            {
                _topMP2 = value;
                OnPropertyChanged(() => TopMP2);
            }
        }

        public MeasurementPointViewModel TopMP3
        {
            get { return _topMP3; }
            set
            {
                _topMP3 = value;
                OnPropertyChanged(() => TopMP3);
            }
        }

        public MeasurementPointViewModel TopMP4
        {
            get { return _topMP4; }
            set
            {
                _topMP4 = value;
                OnPropertyChanged(() => TopMP4);
            }
        }

        /// <summary>
        /// TopMP5 to TopMP7 are independent properties. Filling them in any order or leaving some
        /// null is accepted, because no setter looks at another slot.
        /// </summary>
        public MeasurementPointViewModel TopMP5
        {
            get { return _topMP5; }
            set
            {
                _topMP5 = value;
                OnPropertyChanged(() => TopMP5);
            }
        }

        public MeasurementPointViewModel TopMP6
        {
            get { return _topMP6; }
            set
            {
                _topMP6 = value;
                OnPropertyChanged(() => TopMP6);
            }
        }

        public MeasurementPointViewModel TopMP7
        {
            get { return _topMP7; }
            set
            {
                _topMP7 = value;
                OnPropertyChanged(() => TopMP7);
            }
        }

        /// <summary>
        /// The middle row starts its own numbering at 1. MiddleMP1 is a separate slot from TopMP1,
        /// and both notify separately even if they are given the same instance.
        /// </summary>
        public MeasurementPointViewModel MiddleMP1
        {
            get { return _middleMP1; }
            set
            {
                _middleMP1 = value;
                OnPropertyChanged(() => MiddleMP1);
            }
        }

        public MeasurementPointViewModel MiddleMP2
        {
            get { return _middleMP2; }
            set
            {
                _middleMP2 = value;
                OnPropertyChanged(() => MiddleMP2);
            }
        }

        public MeasurementPointViewModel MiddleMP3
        {
            get { return _middleMP3; }
            set
            {
                _middleMP3 = value;
                OnPropertyChanged(() => MiddleMP3);
            }
        }

        /// <summary>
        /// A null assignment is stored and notified like any other value, which leaves that slot
        /// empty for the view.
        /// </summary>
        public MeasurementPointViewModel BottomMP1
        {
            get { return _bottomMP1; }
            set
            {
                _bottomMP1 = value;
                OnPropertyChanged(() => BottomMP1);
            }
        }

        public MeasurementPointViewModel BottomMP2
        {
            get { return _bottomMP2; }
            set
            {
                _bottomMP2 = value;
                OnPropertyChanged(() => BottomMP2);
            }
        }

        public MeasurementPointViewModel BottomMP3
        {
            get { return _bottomMP3; }
            set
            {
                _bottomMP3 = value;
                OnPropertyChanged(() => BottomMP3);
            }
        }

        /// <summary>
        /// This is the last of the fourteen slots. Nothing here checks that every row is filled, so
        /// any slot may stay null and a view must allow for that.
        /// </summary>
        public MeasurementPointViewModel BottomMP4
        {
            get { return _bottomMP4; }
            set
            {
                _bottomMP4 = value;
                OnPropertyChanged(() => BottomMP4);
            }
        }

        /// <summary>
        /// The buttons are exposed as one property per function, not as a list. Adding a screen
        /// function therefore means adding a field and a property with its own notification lambda.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonControlLoopOne
        {
            get { return _deviceButtonControlLoopOne; }
            set
            {
                _deviceButtonControlLoopOne = value;
                OnPropertyChanged(() => DeviceButtonControlLoopOne);
            }
        }

        /// <summary>
        /// Setting the loop two button never raises a notification for the loop one button, or the
        /// reverse.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonControlLoopTwo
        {
            get { return _deviceButtonControlLoopTwo; }
            set
            {
                _deviceButtonControlLoopTwo = value;
                OnPropertyChanged(() => DeviceButtonControlLoopTwo);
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

        /// <summary>
        /// This has the same setter shape as the other buttons. It holds a reference only, so
        /// changes made inside the button view model are announced by that object, not by this
        /// property.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonDiagnosticsExit
        {
            get { return _deviceButtonDiagnosticsExit; }
            set
            {
                _deviceButtonDiagnosticsExit = value;
                OnPropertyChanged(() => DeviceButtonDiagnosticsExit);
            }
        }

        public DeviceButtonViewModel DeviceButtonDigitalSetPoint
        {
            get { return _deviceButtonDigitalSetPoint; }
            set
            {
                _deviceButtonDigitalSetPoint = value;
                OnPropertyChanged(() => DeviceButtonDigitalSetPoint);
            }
        }

        public DeviceButtonViewModel DeviceButtonFeedbackControlLoopOne
        {
            get { return _deviceButtonFeedbackControlLoopOne; }
            set
            {
                _deviceButtonFeedbackControlLoopOne = value;
                OnPropertyChanged(() => DeviceButtonFeedbackControlLoopOne);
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

        public DeviceButtonViewModel DeviceButtonFeedbackScaling
        {
            get { return _deviceButtonFeedbackScaling; }
            set
            {
                _deviceButtonFeedbackScaling = value;
                OnPropertyChanged(() => DeviceButtonFeedbackScaling);
            }
        }

        /// <summary>
        /// The first and second control input buttons are separate properties. Replacing one does
        /// not refresh bindings on the other.
        /// </summary>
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
        /// The output buttons follow the same rule as the inputs, with one property and one
        /// notification per output.
        /// </summary>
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
            set
            {
                _deviceButtonSecondOutput = value;
                OnPropertyChanged(() => DeviceButtonSecondOutput);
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

        public DeviceButtonViewModel DeviceButtonMinMax
        {
            get { return _deviceButtonMinMax; }
            set
            {
                _deviceButtonMinMax = value;
                OnPropertyChanged(() => DeviceButtonMinMax);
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

        public DeviceButtonViewModel DeviceButtonSetPoint
        {
            get { return _deviceButtonSetPoint; }
            set
            {
                _deviceButtonSetPoint = value;
                OnPropertyChanged(() => DeviceButtonSetPoint);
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
        /// This is the last of the eighteen buttons. No button setter touches the measurement
        /// points or InputType.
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

        /// <summary>
        /// This is the only property that is not a view model. Its setter stores the value and
        /// raises the notification without checking it against the buttons or measurement points.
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

        #endregion
    }
}
