/*
 * Keeps the device button view models for another device model, with one property per button and
 * no A/B pairs or measurement points. Each setter writes its private field and then calls the
 * inherited OnPropertyChanged with a lambda naming itself. The notification is raised on every
 * assignment, whether or not the value changed. Nothing is computed and no property depends on
 * another, so other code creates and assigns the buttons in any order.
 */
using System.Linq.Expressions;
using System.Windows;
using LanriRen.QUALARO.Components.Enums;
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
    public class PID00DeviceModel : DeviceModel
    {
        /// <summary>
        /// Every field starts at its default value, and reading a property before assignment
        /// returns that default. Only the setters below write these fields, so no change skips its
        /// notification.
        /// </summary>
        private DeviceButtonViewModel _deviceButtonDigitalSetpoints;
        private DeviceButtonViewModel _DeviceButtonAnalogSetpoints;
        private DeviceButtonViewModel _deviceButtonFeedback;
        private DeviceButtonViewModel _deviceButtonOffset;
        private DeviceButtonViewModel _deviceButtonScaling;
        private DeviceButtonViewModel _deviceButtonRamps;
        private DeviceButtonViewModel _deviceButtonFadeOut;
        private DeviceButtonViewModel _deviceButtonPIDRegler;
        private DeviceButtonViewModel _deviceButtonKomparator;
        private DeviceButtonViewModel _deviceButtonMinMax;
        private DeviceButtonViewModel _deviceButtonLinearization;
        private DeviceButtonViewModel _deviceButtonSensorSupply;
        private DeviceButtonViewModel _deviceButtonSignalOutput;
        private DeviceButtonViewModel _deviceButtonMonitor;

        public DeviceButtonViewModel DeviceButtonDigitalSetpoints
        {
            get => _deviceButtonDigitalSetpoints;
            set
            {
                _deviceButtonDigitalSetpoints = value;
                // The field is written before the notification, so a listener that reads
                // DeviceButtonDigitalSetpoints while handling the change already sees the new
                // object.
                OnPropertyChanged(() => DeviceButtonDigitalSetpoints);
            }
        }
        /// <summary>
        /// The digital and analog set point buttons are independent. Assigning one raises a
        /// notification only for its own name and leaves the other as it was.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonAnalogSetpoints
        {
            get => _DeviceButtonAnalogSetpoints;
            set
            {
                _DeviceButtonAnalogSetpoints = value;
                // The lambda has to name this property. The expression keeps the name in step with
                // renames, but one that names another property would announce the wrong name and
                // leave these bindings stale.
                OnPropertyChanged(() => DeviceButtonAnalogSetpoints);
            }
        }
        public DeviceButtonViewModel DeviceButtonFeedback
        {
            get => _deviceButtonFeedback;
            set
            {
                _deviceButtonFeedback = value;
                OnPropertyChanged(() => DeviceButtonFeedback);
            }
        }
        public DeviceButtonViewModel DeviceButtonOffset
        {
            get => _deviceButtonOffset;
            set
            {
                _deviceButtonOffset = value;
                OnPropertyChanged(() => DeviceButtonOffset);
            }
        }
        public DeviceButtonViewModel DeviceButtonScaling
        {
            get => _deviceButtonScaling;
            set
            {
                _deviceButtonScaling = value;
                OnPropertyChanged(() => DeviceButtonScaling);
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
        public DeviceButtonViewModel DeviceButtonFadeOut
        {
            get => _deviceButtonFadeOut;
            set
            {
                _deviceButtonFadeOut = value;
                OnPropertyChanged(() => DeviceButtonFadeOut);
            }
        }
        /// <summary>
        /// No setter here validates its input. Null is stored and announced, so anything bound to
        /// this property then reads null.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonPIDRegler
        {
            get => _deviceButtonPIDRegler;
            set
            {
                _deviceButtonPIDRegler = value;
                OnPropertyChanged(() => DeviceButtonPIDRegler);
            }
        }
        public DeviceButtonViewModel DeviceButtonKomparator
        {
            get => _deviceButtonKomparator;
            set
            {
                _deviceButtonKomparator = value;
                OnPropertyChanged(() => DeviceButtonKomparator);
            }
        }
        /// <summary>
        /// There is no equality check, so reassigning the same object still raises a notification.
        /// Callers that refresh every button raise one notification for each property they set.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonMinMax
        {
            get => _deviceButtonMinMax;
            set
            {
                _deviceButtonMinMax = value;
                OnPropertyChanged(() => DeviceButtonMinMax);
            }
        }
        public DeviceButtonViewModel DeviceButtonLinearization
        {
            get => _deviceButtonLinearization;
            set
            {
                _deviceButtonLinearization = value;
                OnPropertyChanged(() => DeviceButtonLinearization);
            }
        }
        public DeviceButtonViewModel DeviceButtonSensorSupply
        {
            get => _deviceButtonSensorSupply;
            set
            {
                _deviceButtonSensorSupply = value;
                OnPropertyChanged(() => DeviceButtonSensorSupply);
            }
        }
        public DeviceButtonViewModel DeviceButtonSignalOutput
        {
            get => _deviceButtonSignalOutput;
            set
            {
                _deviceButtonSignalOutput = value;
                OnPropertyChanged(() => DeviceButtonSignalOutput);
            }
        }
        /// <summary>
        /// Like the others, DeviceButtonMonitor notifies only for its own name. Changing it does
        /// not notify for any other button in this model.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonMonitor
        {
            get => _deviceButtonMonitor;
            set
            {
                _deviceButtonMonitor = value;
                OnPropertyChanged(() => DeviceButtonMonitor);
            }
        }
    }
}
