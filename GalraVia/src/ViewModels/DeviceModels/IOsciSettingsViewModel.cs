/*
 * Declares a view-model contract with a single ClearOsciSettings operation.
 */
namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public interface IOsciSettingsViewModel
    {
        void ClearOsciSettings();
    }
}
