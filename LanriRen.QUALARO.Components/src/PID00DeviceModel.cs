/*
 * Makes WPF look up a default style keyed by this subclass, not by DeviceModel.
 */
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    public class PID00DeviceModel : DeviceModel
    {
        static PID00DeviceModel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PID00DeviceModel), new FrameworkPropertyMetadata(typeof(PID00DeviceModel)));
        }
    }
}
