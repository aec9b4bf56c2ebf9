/*
 * Declares the eight private backing fields for the DeviceButtonViewModel properties of
 * ECDDeviceModel, a DeviceModel subclass; each field stays null until its property setter stores a
 * value and raises the change notification.
 */
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
    /// <summary>
    /// Device Model for the ECD
    /// </summary>
    /// <inheritdoc />
    public partial class ECDDeviceModel : DeviceModel
    {
        private DeviceButtonViewModel _deviceButtonAnalogSetPoints;
        private DeviceButtonViewModel _deviceButtonInternalSetPoints;
        private DeviceButtonViewModel _deviceButtonOffset;
        private DeviceButtonViewModel _deviceButtonRamps;
        private DeviceButtonViewModel _deviceButtonMinMax;
        private DeviceButtonViewModel _deviceButtonLinearization;
        private DeviceButtonViewModel _deviceButtonDither;
        private DeviceButtonViewModel _deviceButtonValveHardware;
    }
}
