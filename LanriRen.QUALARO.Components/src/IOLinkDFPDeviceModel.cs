/*
 * Makes WPF look up a default style keyed by this subclass rather than by DeviceModel.
 */
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    public class IOLinkDFPDeviceModel : DeviceModel
    {
        static IOLinkDFPDeviceModel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(IOLinkDFPDeviceModel), new FrameworkPropertyMetadata(typeof(IOLinkDFPDeviceModel)));
        }
    }
}
