using System.Linq.Expressions;
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
    /// <summary>
    /// Device Model for the ECD
    /// </summary>
    /// <inheritdoc />
    public partial class ECDDeviceModel
    {
        /// <summary>
        /// Gets or sets the device button offset.
        /// </summary>
        /// <value>
        /// The device button offset.
        /// </value>
        public DeviceButtonViewModel DeviceButtonOffset
        {
            get => _deviceButtonOffset;
            set
            {
                _deviceButtonOffset = value;
                OnPropertyChanged(() => DeviceButtonOffset);
            }
        }

        /// <summary>
        /// Gets or sets the device button ramps.
        /// </summary>
        /// <value>
        /// The device button ramps.
        /// </value>
        public DeviceButtonViewModel DeviceButtonRamps
        {
            get => _deviceButtonRamps;
            set
            {
                _deviceButtonRamps = value;
                OnPropertyChanged(() => DeviceButtonRamps);
            }
        }

        /// <summary>
        /// Gets or sets the device button minimum maximum.
        /// </summary>
        /// <value>
        /// The device button minimum maximum.
        /// </value>
        public DeviceButtonViewModel DeviceButtonMinMax
        {
            get => _deviceButtonMinMax;
            set
            {
                _deviceButtonMinMax = value;
                OnPropertyChanged(() => DeviceButtonMinMax);
            }
        }

        /// <summary>
        /// Gets or sets the device button linearization.
        /// </summary>
        /// <value>
        /// The device button linearization.
        /// </value>
        public DeviceButtonViewModel DeviceButtonLinearization
        {
            get => _deviceButtonLinearization;
            set
            {
                _deviceButtonLinearization = value;
                OnPropertyChanged(() => DeviceButtonLinearization);
            }
        }

        /// <summary>
        /// Gets or sets the device button dither.
        /// </summary>
        /// <value>
        /// The device button dither.
        /// </value>
        public DeviceButtonViewModel DeviceButtonDither
        {
            get => _deviceButtonDither;
            set
            {
                _deviceButtonDither = value;
                OnPropertyChanged(() => DeviceButtonDither);
            }
        }

        /// <summary>
        /// Gets or sets the device button analog set points.
        /// </summary>
        /// <value>
        /// The device button analog set points.
        /// </value>
        public DeviceButtonViewModel DeviceButtonAnalogSetPoints
        {
            get => _deviceButtonAnalogSetPoints;
            set
            {
                _deviceButtonAnalogSetPoints = value;
                OnPropertyChanged(() => DeviceButtonAnalogSetPoints);
            }
        }

        /// <summary>
        /// Gets or sets the device button internal set points.
        /// </summary>
        /// <value>
        /// The device button internal set points.
        /// </value>
        public DeviceButtonViewModel DeviceButtonInternalSetPoints
        {
            get => _deviceButtonInternalSetPoints;
            set
            {
                _deviceButtonInternalSetPoints = value;
                OnPropertyChanged(() => DeviceButtonInternalSetPoints);
            }
        }

        /// <summary>
        /// Gets or sets the device button valve hardware.
        /// </summary>
        /// <value>
        /// The device button valve hardware.
        /// </value>
        public DeviceButtonViewModel DeviceButtonValveHardware
        {
            get => _deviceButtonValveHardware;
            set
            {
                _deviceButtonValveHardware = value;
                OnPropertyChanged(() => DeviceButtonValveHardware);
            }
        }
    }
}
