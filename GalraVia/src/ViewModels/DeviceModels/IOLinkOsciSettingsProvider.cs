/*
 * Creates an IOLinkOscilloscopeSettings instance through Application.Create, runs Initialize and
 * then InitializeComplete on it, and returns the prepared object.
 */
namespace GalraVia.Wpf.ViewModels.DeviceModels
{
    public static class IOLinkOsciSettingsProvider
    {
        public static IOLinkOscilloscopeSettings GetOsciSettings()
        {
            IOLinkOscilloscopeSettings settings = (IOLinkOscilloscopeSettings) Application.Create(
                typeof(IOLinkOscilloscopeSettings));
            settings.Initialize();
            settings.InitializeComplete();
            return settings;
        }
    }
}
