/*
 * Declares the eight private backing fields for the DeviceButtonViewModel properties of
 * PZD00DeviceModel, a DeviceModel subclass; each stays null until its property is assigned, and
 * that assignment raises the change notification.
 */
using LanriRen.QUALARO.Components.ViewModels;

namespace GalraVia.Models.Wpf.DeviceModels
{
    /// <summary>
    /// Device Model for the PZD00
    /// </summary>
    public partial class PZD00DeviceModel : DeviceModel
    {
        private DeviceButtonViewModel _deviceButtonDigitalSetPoint;
        private DeviceButtonViewModel _deviceButtonAnalogSetPoint;
        private DeviceButtonViewModel _deviceButtonInternalSetPoint;
        private DeviceButtonViewModel _deviceButtonOffset;
        private DeviceButtonViewModel _deviceButtonRamps;
        private DeviceButtonViewModel _deviceButtonMinMax;
        private DeviceButtonViewModel _deviceButtonLinearization;
        private DeviceButtonViewModel _deviceButtonSollwertAusgang;
    }
}
