/*
 * Exposes fourteen DeviceButtonViewModel properties on PWDXXDeviceModel, each backed by a private
 * field declared in the class's other partial file. Every setter follows the same two steps: it
 * stores the new value, then calls OnPropertyChanged with a lambda naming the property, so bound
 * views can pick up the change. No setter compares old and new values or checks for null, so any
 * assignment, even of the same instance or of null, raises the notification.
 */
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
    /// <summary>
    /// Device Model for the PWD Devices
    /// </summary>
    public partial class PWDXXDeviceModel
    {
        public DeviceButtonViewModel DeviceButtonAnalogSetpoints
        {
            // The getter only returns the field, so a read before the first assignment yields
            // null.
            get => _deviceButtonAnalogSetpoints;
            set
            {
                // The field is written before the notification so that any handler reading
                // DeviceButtonAnalogSetpoints back sees the new value, not the old one.
                _deviceButtonAnalogSetpoints = value;
                // The lambda refers to the property itself rather than a string, so renaming the
                // property keeps the notification in step.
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

        public DeviceButtonViewModel DeviceButtonMinMax
        {
            get => _deviceButtonMinMax;
            set
            {
                _deviceButtonMinMax = value;
                OnPropertyChanged(() => DeviceButtonMinMax);
            }
        }

        public DeviceButtonViewModel DeviceButtonDither
        {
            get => _deviceButtonDither;
            set
            {
                _deviceButtonDither = value;
                OnPropertyChanged(() => DeviceButtonDither);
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

        public DeviceButtonViewModel DeviceButtonPID
        {
            get => _deviceButtonPID;
            set
            {
                _deviceButtonPID = value;
                OnPropertyChanged(() => DeviceButtonPID);
            }
        }

        public DeviceButtonViewModel DeviceButtonStandbyCurrent
        {
            get => _deviceButtonStandbyCurrent;
            set
            {
                _deviceButtonStandbyCurrent = value;
                OnPropertyChanged(() => DeviceButtonStandbyCurrent);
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

        /// <summary>
        /// MagnetA and MagnetB have separate fields and separate notifications, so replacing one
        /// button never signals a change on the other.
        /// </summary>
        public DeviceButtonViewModel DeviceButtonMagnetA
        {
            get => _deviceButtonMagnetA;
            set
            {
                _deviceButtonMagnetA = value;
                OnPropertyChanged(() => DeviceButtonMagnetA);
            }
        }

        public DeviceButtonViewModel DeviceButtonMagnetB
        {
            get => _deviceButtonMagnetB;
            set
            {
                _deviceButtonMagnetB = value;
                OnPropertyChanged(() => DeviceButtonMagnetB);
            }
        }

        /// <summary>
        /// Last of the fourteen buttons; adding another needs both a field in the field list and a
        /// property here that follows the same store-then-notify pattern.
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
