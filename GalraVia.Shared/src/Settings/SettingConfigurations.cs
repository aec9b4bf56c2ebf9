/*
 * Mutable values a configuration fills in Configure. DefaultSetting casts its
 * BaseSettingConfigurations argument to this type, so the object it receives must be one.
 */
using LanriRen.QUALARO.Shared.Settings;

namespace GalraVia.Shared.Settings
{
    /// <summary>
    /// The values a configuration fills in.
    /// </summary>
    public class SettingConfigurations : BaseSettingConfigurations
    {
        /// <summary>
        /// DefaultSetting does not set Seed, Seeder or IsDeveloperMode, so they stay false, Base
        /// and false unless a configuration sets them.
        /// </summary>
        public bool Seed { get; set; }

        public SeederEnum Seeder { get; set; }

        public bool Sqlite { get; set; }

        public string ConnectionString { get; set; }

        public string OperatingInstructionsAddress { get; set; }

        public string AppManualPath { get; set; }

        public string QuickStartPath { get; set; }

        public string AppDataPath { get; set; }

        public string CommonAppPath { get; set; }

        public string AppSettingsFileName { get; set; }

        public string AppRecentParameterFileName { get; set; }

        public string WebserviceURL { get; set; }

        /// <summary>
        /// Has no counterpart in ISettings.
        /// </summary>
        public bool IsDeveloperMode { get; set; }
    }
}
