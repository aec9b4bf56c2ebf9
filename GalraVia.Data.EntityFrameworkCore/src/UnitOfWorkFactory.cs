/*
 * Creates DbModel contexts for the base unit-of-work factory, choosing SQLite or SQL Server from
 * the settings. Options are built on the first call and cached on the instance, so later calls
 * reuse the same provider and connection string. A static flag makes the first context created in
 * the process ensure the schema exists, first deleting the whole database when seeding is on. Init
 * lets callers run that step up front instead of on first use.
 */
using Microsoft.EntityFrameworkCore;
using NLog;
using GalraVia.Shared.Settings;
using System;
using System.Data.Common;
using System.IO;
using Microsoft.Data.Sqlite;
using LanriRen.QUALARO.Data.EntityFrameworkCore;

namespace GalraVia.Data.EntityFrameworkCore
{
    public class UnitOfWorkFactory : 
        LanriRen.QUALARO.Data.EntityFrameworkCore.UnitOfWorkFactory
    {
        #region Fields

        private readonly ISettings _settings;
        private DbContextOptions<DbModel> options;
        /// <summary>
        /// Static, so it is shared by every factory in the process: only the first successful
        /// creation runs the delete and create steps.
        /// </summary>
        private static bool _init = false;
        private ILogger _logger = LogManager.GetCurrentClassLogger();

        #endregion Fields

        #region Constructors

        public UnitOfWorkFactory(ISettings settings)
        {
            this._settings = settings;
        }

        #endregion Constructors

        #region Methods

        public void Init()
        {
            this.CreateDBContext();
        }

        protected override DbContext CreateDBContext()
        {
            // Read on every call, but the override path matters only the first time, since the
            // options are cached afterwards.
            var userSettings = new UserSettings(_settings.AppSettingsFileName, _settings.AppDataPath);
            var overrideDbPath = userSettings.GetOverrideDBFilePath();

            if (this.options == null)
            {
                var builder = new DbContextOptionsBuilder<DbModel>();

                if (_settings.Sqlite)
                {
                    var connectionString = _settings.ConnectionString.Replace("{CommonAppDataPath}", System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData));

                    if (!String.IsNullOrWhiteSpace(overrideDbPath))
                    {
                        // An override replaces the whole configured string, so any other keys in
                        // it are dropped.
                        connectionString = "DataSource=" + (overrideDbPath);
                    }

                    // SQLite creates the file but not its folder, and the configured path is
                    // written with Windows separators; both are settled before the file is opened.
                    var sqliteBuilder = new SqliteConnectionStringBuilder(connectionString);
                    sqliteBuilder.DataSource = sqliteBuilder.DataSource.Replace('\\', Path.DirectorySeparatorChar);
                    // A relative data source is resolved against the current directory before its
                    // folder is created.
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(sqliteBuilder.DataSource)));
                    connectionString = sqliteBuilder.ConnectionString;

                    builder.UseSqlite(connectionString);
                    _logger.Info("ConnectionString: " + HidePassword(connectionString));
                }
                else
                {
                    builder.UseSqlServer(_settings.ConnectionString);
                    _logger.Info("ConnectionString: " + HidePassword(_settings.ConnectionString));
                }

                this.options = builder.Options;
            }

            var dbModel = new DbModel(this.options);

            if (!_init)
            {
                // EnsureDeleted drops the entire database, not just its rows, so seeding starts
                // from an empty store.
                if (_settings.Seed)
                    dbModel.Database.EnsureDeleted();

                // EnsureCreated builds the schema only when the database is absent; an existing
                // database is left as it is even if the model differs.
                dbModel.Database.EnsureCreated();

                // Set only after both steps succeed, so an exception leaves the flag false and the
                // next call tries again.
                _init = true;
            }

            return dbModel;
        }

        private static string HidePassword(string connectionString)
        {
            // Parses the string and masks Password or Pwd values, with keys matched
            // case-insensitively; a string that fails to parse is logged as (hidden), so none of
            // it reaches the log.
            try
            {
                var csb = new DbConnectionStringBuilder { ConnectionString = connectionString };
                foreach (var key in new[] { "Password", "Pwd" })
                {
                    if (csb.ContainsKey(key))
                        csb[key] = "*****";
                }
                return csb.ConnectionString;
            }
            catch (ArgumentException)
            {
                return "(hidden)";
            }
        }

        #endregion Methods
    }
}
