/*
 * Builds a developer configuration from the defaults: a SQLite database at a fixed absolute path,
 * developer mode, seeding switched off, documentation and web service addresses, and data folders.
 * After filling the object it writes it as XML to a fixed temporary file. Like the other developer
 * configuration, it reports priority 110 and is neither available nor default.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using LanriRen.QUALARO.Shared.Settings;

namespace GalraVia.Shared.Settings
{
    
    public class TimSettingConfiguration : ISettingConfiguration
    {
        public int Priority
        {
            get { return 110; }
        }
        
        public bool IsAvailable()
        {
            return false;
        }

        public bool IsDefault()
        {
            return false;
        }

        public void Configure(BaseSettingConfigurations setting)
        {
            // Defaults come first; the cast below throws for any object that is not a
            // SettingConfigurations.
            new DefaultSetting().Configure(setting);

            var configuration = (SettingConfigurations)setting;
                        
            configuration.Sqlite = true;
            

            if (configuration.Sqlite)
            {
                configuration.ConnectionString = @"Data Source=C:\Daten\Seldelio\GalraVia.db";
            }
            else
            {
            
                string dataSource = "devhost2.example";
                string initialCatalog = "GalraVia";
                configuration.ConnectionString = "data source=" + dataSource + ";initial catalog=" + initialCatalog + ";integrated security=True;multipleactiveresultsets=True;App=EntityFramework";
            }

            configuration.IsDeveloperMode = true;
            // Unlike the command-line check in the other developer configuration, seeding stays
            // off for every process.
            configuration.Seed = false;
            configuration.Seeder = SeederEnum.DevelopmentDatabaseSeeder;            
            
            configuration.OperatingInstructionsAddress = "http://www.manufacturer.example/literature/operating-instructions";
            configuration.AppManualPath = @"c:\myPDF.pdf";
            configuration.AppDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GalraVia\").ToString();
            configuration.CommonAppPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"GalraVia\");
            configuration.AppSettingsFileName = "settings.xml";
            configuration.AppRecentParameterFileName = "RecentParameterFiles.xml";
            configuration.WebserviceURL = "https://apps.manufacturer.example/productconfigurator/api/propxdng/";
        
            // Serializes Config.xml to temp folder
            XmlSerializer serializer = new XmlSerializer(typeof(SettingConfigurations));
            // FileMode.Create replaces an existing file. A missing folder or denied access throws
            // out of Configure, after all values have already been set.
            using (FileStream fileStream = new FileStream(@"C:\temp\Config.xml", FileMode.Create))
            {
                serializer.Serialize(fileStream, configuration);
            }            
        }
    }
}
