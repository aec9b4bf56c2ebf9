/*
 * Declares the fourteen private backing fields behind the DeviceButtonViewModel properties of
 * PWDXXDeviceModel, a DeviceModel subclass.
 */
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
    /// <summary>
    /// Device Model for the PWD Devices
    /// </summary>
    public partial class PWDXXDeviceModel : DeviceModel
    {
        /// <summary>
        /// Assigning one of these fields directly instead of through its property stores the value
        /// without raising the change notification, so bound views would keep showing the old
        /// button.
        /// </summary>
        private DeviceButtonViewModel _deviceButtonAnalogSetpoints;
        private DeviceButtonViewModel _deviceButtonFeedback;
        private DeviceButtonViewModel _deviceButtonOffset;
        private DeviceButtonViewModel _deviceButtonScaling;
        private DeviceButtonViewModel _deviceButtonRamps;
        private DeviceButtonViewModel _deviceButtonMinMax;
        private DeviceButtonViewModel _deviceButtonDither;
        private DeviceButtonViewModel _deviceButtonLinearization;
        private DeviceButtonViewModel _deviceButtonPID;
        private DeviceButtonViewModel _deviceButtonStandbyCurrent;
        private DeviceButtonViewModel _deviceButtonSensorSupply;
        private DeviceButtonViewModel _deviceButtonMagnetA;
        private DeviceButtonViewModel _deviceButtonMagnetB;
        private DeviceButtonViewModel _deviceButtonMonitor;
    }
}
