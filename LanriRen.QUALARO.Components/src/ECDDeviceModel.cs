/*
 * Makes WPF look up a default style keyed by this subclass, not by DeviceModel.
 */
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    public class ECDDeviceModel : DeviceModel
    {
        static ECDDeviceModel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ECDDeviceModel), new FrameworkPropertyMetadata(typeof(ECDDeviceModel)));
        }
    }
}
