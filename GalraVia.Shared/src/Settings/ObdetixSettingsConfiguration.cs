/*
 * Supplies one fixed set of application settings. Configure fills a SettingConfigurations object
 * with seeding flags, SQLite storage, document paths under the install and data folders, and a
 * local web service address. SetApplicationVersion stamps the object with the version that
 * GetVersion reads from VersionInfo.xml beside the executable. IsAvailable reports false and
 * Priority is 110.
 */
using System;
using System.IO;
using LanriRen.QUALARO.Shared.Settings;

namespace GalraVia.Shared.Settings
{
    public class ObdetixSettingsConfiguration : DefaultSetting, ISettingConfiguration, LanriRen.QUALARO.Shared.Settings.ISettingConfiguration
    {
        public int Priority => 110;

        public bool IsAvailable()
        {
            return false;
        }

        public override void SetApplicationVersion(BaseSettingConfigurations setting)
        {
            setting.Version = GetVersion();
        }

        public override void Configure(BaseSettingConfigurations setting)
        {
            // Throws InvalidCastException when the passed object is not a SettingConfigurations.
            var settings = (SettingConfigurations) setting;
            settings.Seed = false;
            settings.IsDeveloperMode = false;
            settings.Seeder = SeederEnum.BaseDatabaseSeeder;

            // The three values above are set before the base runs; every assignment below comes
            // after it, so each replaces whatever base.Configure put in the same property.
            base.Configure(setting);

            settings.Sqlite = true;
            // Verbatim string without $, so {CommonAppDataPath} stays literal text in the stored
            // value.
            settings.ConnectionString = @"Data Source={CommonAppDataPath}\GalraVia\Database\GalraVia.db";
            settings.OperatingInstructionsAddress =
                "http://www.hydraulics-vendor.example/portal/literature?lang=DE";
            settings.AppManualPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GalraVia Release Notes.pdf");
            settings.QuickStartPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QuickStartGuide.pdf");
            settings.AppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GalraVia\").ToString();
            settings.CommonAppPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),"GalraVia\\");
            settings.AppSettingsFileName = "settings.xml";
            settings.AppRecentParameterFileName = "RecentParameterFiles.xml";


            settings.WebserviceURL = "http://localhost/GalraVia/api/propxdng/";
        }

        /// <summary>
        /// A missing file gives new Version(), which is 0.0; a present file whose VersionString
        /// does not parse, such as "1.x", throws ApplicationException instead.
        /// </summary>
        public static Version GetVersion()
        {
            VersionInfo versions = null;
            var ser = new System.Xml.Serialization.XmlSerializer(typeof(VersionInfo));
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VersionInfo.xml");
            if (File.Exists(path))
            {
                using (var reader = new StreamReader(path))
                {
                    versions = (VersionInfo) ser.Deserialize(reader);
                }

                if (Version.TryParse(versions.VersionString, out var val))
                {
                    return val;
                }

                throw new ApplicationException("Wrong Version String: " + versions.VersionString);
            }

            return new Version();
        }
    }
}
