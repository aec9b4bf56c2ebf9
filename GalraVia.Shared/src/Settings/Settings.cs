/*
 * Exposes the application's settings as read-only properties. Each property reads one field of
 * SettingConfigurations through the base class's GetSetting, using a selector expression. The
 * override below supplies that configuration type, the same type that the setting configurations
 * in this namespace cast to and fill.
 */
using System.Linq.Expressions;
using LanriRen.QUALARO.Shared.Settings;

namespace GalraVia.Shared.Settings
{
    public class Settings : LanriRen.QUALARO.Shared.Settings.Settings, ISettings
    {
        /// <summary>
        /// Returns a new SettingConfigurations on each call. The getters below read their values
        /// from this type, so a field added there needs a matching property here.
        /// </summary>
        protected override BaseSettingConfigurations GetSettingConfigurations()
        {
            return new SettingConfigurations();
        }

        public bool Seed
        {
            // The second type argument names the configuration class the selector reads from; the
            // first is the type of the value returned.
            get { return GetSetting<bool, SettingConfigurations>(x => x.Seed); }
        }

        public SeederEnum Seeder
        {
            get { return GetSetting<SeederEnum, SettingConfigurations>(x => x.Seeder); }
        }

        public bool Sqlite
        {
            get { return GetSetting<bool, SettingConfigurations>(x => x.Sqlite); }
        }

        public string ConnectionString
        {
            get { return GetSetting<string, SettingConfigurations>(x => x.ConnectionString); }
        }

        public string OperatingInstructionsAddress
        {
            get { return GetSetting<string, SettingConfigurations>(x => x.OperatingInstructionsAddress); }
        }

        public string AppManualPath
        {
            get { return GetSetting<string, SettingConfigurations>(x => x.AppManualPath); }
        }

        public string QuickStartPath
        {
            get { return GetSetting<string, SettingConfigurations>(x => x.QuickStartPath); }
        }

        public string AppDataPath
        {
            get { return GetSetting<string, SettingConfigurations>(x => x.AppDataPath); }
        }

        public string CommonAppPath
        {
            get { return GetSetting<string, SettingConfigurations>(x => x.CommonAppPath); }
        }

        public string AppSettingsFileName
        {
            get { return GetSetting<string, SettingConfigurations>(x => x.AppSettingsFileName); }
        }

        public string AppRecentParameterFileName
        {
            get { return GetSetting<string, SettingConfigurations>(x => x.AppRecentParameterFileName); }
        }

        public string WebserviceURL
        {
            get { return GetSetting<string, SettingConfigurations>(x => x.WebserviceURL); }
        }
    }
}
