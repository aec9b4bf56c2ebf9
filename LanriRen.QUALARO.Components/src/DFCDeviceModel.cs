/*
 * Makes WPF look up a default style keyed by this subclass, not by DeviceModel.
 */
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    public class DFCDeviceModel : DeviceModel
    {
        static DFCDeviceModel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DFCDeviceModel), new FrameworkPropertyMetadata(typeof(DFCDeviceModel)));
        }
    }
}
