/*
 * Saves a settings model, and fills a given settings model in place, since FillModel returns
 * nothing.
 */
using GalraVia.Models.Wpf.Settings;

namespace GalraVia.Business.Wpf.Interfaces
{
    public interface ISettingsFacade
    {
        void Save(SettingsModel settingModel);

        void FillModel(SettingsModel settingsModel);
    }
}
