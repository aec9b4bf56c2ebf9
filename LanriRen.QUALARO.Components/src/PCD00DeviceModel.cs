/*
 * Makes WPF look up a default style keyed by this subclass, not by DeviceModel.
 */
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    public class PCD00DeviceModel : DeviceModel
    {
        static PCD00DeviceModel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PCD00DeviceModel), new FrameworkPropertyMetadata(typeof(PCD00DeviceModel)));
        }
    }
}
