/*
 * Makes WPF look up a default style keyed by this subclass, not by DeviceModel.
 */
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    public class PZD00DeviceModel : DeviceModel
    {
        static PZD00DeviceModel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PZD00DeviceModel), new FrameworkPropertyMetadata(typeof(PZD00DeviceModel)));
        }
    }
}
