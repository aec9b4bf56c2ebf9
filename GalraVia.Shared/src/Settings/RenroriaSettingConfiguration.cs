/*
 * Builds a developer configuration on top of the defaults: a local SQLite database, developer
 * mode, and a seeding choice taken from the running process's command line. It also sets
 * documentation links and per-user and machine-wide data folders. It reports priority 110 but
 * declares itself neither available nor default.
 */
using System;
using System.IO;
using LanriRen.QUALARO.Shared.Settings;

namespace GalraVia.Shared.Settings
{

    public class RenroriaSettingConfiguration : ISettingConfiguration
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
            // Defaults are applied first, so every value not assigned below keeps its default; the
            // cast that follows throws if the object is not a SettingConfigurations.
            new DefaultSetting().Configure(setting);

            var configuration = (SettingConfigurations)setting;

            
            configuration.Sqlite = true;
            

            if (configuration.Sqlite)
            {
                configuration.ConnectionString = "Data Source=GalraVia.db"; 
            }
            else
            {
            
                string dataSource = "devhost1.example\\DEV_DB";
                string initialCatalog = "GalraVia";
                configuration.ConnectionString = "data source=" + dataSource + ";initial catalog=" + initialCatalog + ";integrated security=True;multipleactiveresultsets=True;App=EntityFramework";
            }

            configuration.IsDeveloperMode = true;

            // These are case-sensitive substring tests on the full command line, and the
            // back-office test runs first, so it wins if both names appear. Only GalraVia.exe or
            // its vshost host seed, using TabletSeeder; everything else leaves Seed off.
            if (Environment.CommandLine.Contains("GalraVia.BackOfficeService"))
            {
                configuration.Seed = false;
                configuration.Seeder = SeederEnum.DevelopmentDatabaseSeeder;
            }
            else
                if ((Environment.CommandLine.Contains("GalraVia.vshost.exe")) || (Environment.CommandLine.Contains("GalraVia.exe")))
            {
                configuration.Seed = true;

                configuration.Seeder = SeederEnum.TabletSeeder;
            }
            else
            {
                configuration.Seed = false;
                configuration.Seeder = SeederEnum.DevelopmentDatabaseSeeder;
            }

            configuration.OperatingInstructionsAddress = "http://www.manufacturer.example/literature/operating-instructions";
            configuration.AppManualPath = @"c:\Manual.pdf";

            // Both folders end in a backslash, so a file name can be appended directly.
            configuration.AppDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"GalraVia\");
            configuration.CommonAppPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Seldelio Fennotor\GalraVia\");
            configuration.AppSettingsFileName = "settings.xml";
            configuration.AppRecentParameterFileName = "RecentParameterFiles.xml";
        }
    }
}
