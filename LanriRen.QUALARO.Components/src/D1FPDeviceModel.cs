/*
 * Makes WPF look up a default style keyed by this subclass, not by DeviceModel.
 */
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    public class D1FPDeviceModel : DeviceModel
    {
        static D1FPDeviceModel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(D1FPDeviceModel), new FrameworkPropertyMetadata(typeof(D1FPDeviceModel)));
        }
    }
}
