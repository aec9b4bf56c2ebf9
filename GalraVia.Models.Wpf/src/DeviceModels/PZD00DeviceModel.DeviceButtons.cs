using System.Linq.Expressions;
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
    /// <summary>
    /// Device Model for the PZD00
    /// </summary>
    public partial class PZD00DeviceModel
    {
        /// <summary>
        /// Gets or sets the device button digital set point.
        /// </summary>
        /// <value>
        /// The device button digital set point.
        /// </value>
        public DeviceButtonViewModel DeviceButtonDigitalSetPoint
        {
            get => _deviceButtonDigitalSetPoint;
            set
            {
                _deviceButtonDigitalSetPoint = value;
                OnPropertyChanged(() => DeviceButtonDigitalSetPoint);
            }
        }
        /// <summary>
        /// Gets or sets the device button analog set points.
        /// </summary>
        /// <value>
        /// The device button analog set points.
        /// </value>
        public DeviceButtonViewModel DeviceButtonAnalogSetPoint
        {
            get => _deviceButtonAnalogSetPoint;
            set
            {
                _deviceButtonAnalogSetPoint = value;
                OnPropertyChanged(() => DeviceButtonAnalogSetPoint);
            }
        }

        /// <summary>
        /// Gets or sets the device button internal set points.
        /// </summary>
        /// <value>
        /// The device button internal set points.
        /// </value>
        public DeviceButtonViewModel DeviceButtonInternalSetPoint
        {
            get => _deviceButtonInternalSetPoint;
            set
            {
                _deviceButtonInternalSetPoint = value;
                OnPropertyChanged(() => DeviceButtonInternalSetPoint);
            }
        }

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
        /// Gets or sets the device button SollwertAusgang.
        /// </summary>
        /// <value>
        /// The device button SollwertAusgang.
        /// </value>
        public DeviceButtonViewModel DeviceButtonSollwertAusgang
        {
            get => _deviceButtonSollwertAusgang;
            set
            {
                _deviceButtonSollwertAusgang = value;
                OnPropertyChanged(() => DeviceButtonSollwertAusgang);
            }
        }
    }
}
