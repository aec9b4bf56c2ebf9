/*
 * Adds nothing to DeviceModel except its own default style key, so a theme can give it a separate
 * template.
 */
using System.Windows;

namespace LanriRen.QUALARO.Components
{
    public class DFPDeviceModel : DeviceModel
    {
        static DFPDeviceModel()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DFPDeviceModel), new FrameworkPropertyMetadata(typeof(DFPDeviceModel)));
        }
        public DFPDeviceModel() : base()
        {
        }
    }
}
