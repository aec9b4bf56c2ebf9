/*
 * Makes WPF look up a default style keyed by this subclass rather than by DeviceModel.
 */
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    public class IOLinkD1FPDeviceModel : DeviceModel
    {
        static IOLinkD1FPDeviceModel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IOLinkD1FPDeviceModel), new FrameworkPropertyMetadata(typeof(IOLinkD1FPDeviceModel)));
        }
    }
}
