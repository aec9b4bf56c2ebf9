using System;
using System.IO;
using System.Reflection;
using GalraVia.Data.EntityFrameworkCore;
using GalraVia.Shared.Settings;
using Microsoft.Data.Sqlite;

namespace GalraVia.Tests.Data
{
    /// <summary>
    /// Application settings of a test: a file database under the test's temporary folder.
    /// </summary>
    public class DataSettings : ISettings
    {
        public bool Seed { get; set; }
        public SeederEnum Seeder { get; set; }
        public bool Sqlite => true;
        public string ConnectionString { get; set; }
        public string OperatingInstructionsAddress => null;
        public string AppManualPath => null;
        public string QuickStartPath => null;
        public string AppDataPath { get; set; }
        public string CommonAppPath => null;
        public string AppSettingsFileName => "settings.xml";
        public string AppRecentParameterFileName => null;
        public string WebserviceURL => null;
        public Version Version => new Version(1, 0);
    }

    /// <summary>
    /// A temporary folder per test, the shipped catalogue loaded into a database file there, and
    /// the program's unit of work factory over it.
    /// </summary>
    public abstract class DataTestBase : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "galravia-data-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        protected DataTestBase()
        {
            Directory.CreateDirectory(Folder);
        }

        public void Dispose()
        {
            SqliteConnection.ClearAllPools();
            Directory.Delete(Folder, true);
        }

        protected static string CataloguePath()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "GalraVia.Data", "catalogue", "catalogue.sql")))
            {
                dir = dir.Parent;
            }
            return Path.Combine(dir.FullName, "GalraVia.Data", "catalogue", "catalogue.sql");
        }

        /// <summary>
        /// Runs the catalogue script into a new database file, as `sqlite3 file &lt; catalogue.sql` does.
        /// </summary>
        protected string LoadCatalogue(string fileName = "catalogue.db")
        {
            var file = Folder + fileName;
            using (var connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = File.ReadAllText(CataloguePath());
                    command.ExecuteNonQuery();
                }
            }
            return file;
        }

        /// <summary>
        /// The factory keeps a process-wide "schema checked" flag; clearing it makes the next
        /// context behave as the first one of a fresh program start.
        /// </summary>
        protected static void StartAsNewProcess()
        {
            typeof(UnitOfWorkFactory).GetField("_init", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }

        protected UnitOfWorkFactory Factory(string databaseFile, bool seed = false)
        {
            return new UnitOfWorkFactory(new DataSettings { ConnectionString = "Data Source=" + databaseFile, AppDataPath = Folder, Seed = seed, Seeder = SeederEnum.Base });
        }
    }
}
