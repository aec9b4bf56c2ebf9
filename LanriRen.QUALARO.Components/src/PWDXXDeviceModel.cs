/*
 * Makes WPF look up a default style keyed by this subclass, not by DeviceModel.
 */
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    public class PWDXXDeviceModel : DeviceModel
    {
        static PWDXXDeviceModel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PWDXXDeviceModel), new FrameworkPropertyMetadata(typeof(PWDXXDeviceModel)));
        }
    }
}
