/*
 * Makes WPF look up a default style keyed by this subclass, not by DeviceModel.
 */
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    public class DW00DeviceModel : DeviceModel
    {
        static DW00DeviceModel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DW00DeviceModel), new FrameworkPropertyMetadata(typeof(DW00DeviceModel)));
        }
    }
}
