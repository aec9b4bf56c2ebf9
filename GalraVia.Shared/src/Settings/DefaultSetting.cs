using System;
using System.IO;
using System.Reflection;
using LanriRen.QUALARO.Shared.Settings;

namespace GalraVia.Shared.Settings
{
    /// <summary>
    /// The default values every configuration starts from. It is the default configuration
    /// (IsDefault), but is not registered itself: it implements no configuration interface, only
    /// the configurations deriving from it or calling it do.
    /// </summary>
    public class DefaultSetting
    {
        public bool IsDefault()
        {
            return true;
        }

        /// <summary>
        /// Fills the storage, path and address values and the version; Seed, Seeder and
        /// IsDeveloperMode are left to the configuration.
        /// </summary>
        public virtual void Configure(BaseSettingConfigurations setting)
        {
            var settings = (SettingConfigurations) setting;
            string commonAppPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "GalraVia") + Path.DirectorySeparatorChar;

            settings.Sqlite = true;
            settings.ConnectionString = "Data Source=" + Path.Combine(commonAppPath, "Database", "GalraVia.db");
            settings.OperatingInstructionsAddress = "http://www.hydraulics-vendor.example/portal/literature";
            settings.AppManualPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalraVia Release Notes.pdf");
            settings.QuickStartPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuickStartGuide.pdf");
            settings.AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GalraVia") + Path.DirectorySeparatorChar;
            settings.CommonAppPath = commonAppPath;
            settings.AppSettingsFileName = "settings.xml";
            settings.AppRecentParameterFileName = "RecentParameterFiles.xml";
            settings.WebserviceURL = "http://localhost/GalraVia/api/propxdng/";

            SetApplicationVersion(setting);
        }

        public virtual void SetApplicationVersion(BaseSettingConfigurations setting)
        {
            setting.Version = GetVersion();
        }

        /// <summary>
        /// The version of the running program (its entry assembly); 0.0 when there is none.
        /// </summary>
        public static Version GetVersion()
        {
            return Assembly.GetEntryAssembly()?.GetName().Version ?? new Version();
        }
    }
}
