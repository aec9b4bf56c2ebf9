/*
 * Read-only view of the settings in force; System is imported for Version.
 */
using System;

namespace GalraVia.Shared.Settings
{
    /// <summary>
    /// The application settings of the configuration in force.
    /// </summary>
    public interface ISettings
    {
        bool Seed { get; }

        SeederEnum Seeder { get; }

        /// <summary>
        /// DefaultSetting sets this true together with a SQLite Data Source path under
        /// CommonAppPath.
        /// </summary>
        bool Sqlite { get; }

        string ConnectionString { get; }

        string OperatingInstructionsAddress { get; }

        string AppManualPath { get; }

        string QuickStartPath { get; }

        string AppDataPath { get; }

        string CommonAppPath { get; }

        string AppSettingsFileName { get; }

        string AppRecentParameterFileName { get; }

        string WebserviceURL { get; }

        /// <summary>
        /// The only member with no same-named property on SettingConfigurations; DefaultSetting
        /// writes it through BaseSettingConfigurations.Version.
        /// </summary>
        Version Version { get; }
    }
}
