/*
 * Holds only a DisplayText string, and setting it raises no change notification.
 */
using LanriRen.QUALARO.Wpf;

namespace GalraVia.Models.Wpf.Shared
{
    public class SelectionListModel : WpfModel
    {

        public string DisplayText { get; set; }
    }
}
