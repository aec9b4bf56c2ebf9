/*
 * Carries the main window's flag for whether an update is available.
 */
namespace GalraVia.Models
{
    public class MainWindowPageModel
    {
        public bool IsUpdateAvailable { get; set; }
    }
}
