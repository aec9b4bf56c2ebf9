/*
 * Extends the generic screen facade for the oscilloscope settings model, adding saving of data to
 * a path and lookup of a save directory.
 */
using System.IO;
using GalraVia.Models.Wpf.Oscilloscope;

namespace GalraVia.Business.Wpf.Interfaces
{
    public interface IOscilloscopeSettingsFacade : IScreenFacade<OscilloscopeSettingsModel>
    {
        void SaveOscilloscopeData(OscilloscopeSettingsModel model, string saveDataPath);
        DirectoryInfo GetSavePath();
    }
}
