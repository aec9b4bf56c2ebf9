/*
 * Gives each test its own dependency container and its own temporary folder. The constructor
 * creates a uniquely named folder and builds a Ninject kernel over BusinessModule or the module
 * passed in. It then registers a settings configuration that puts the SQLite database,
 * settings.xml and the recent-files list into that folder, and swaps in a service context with no
 * staff. Dispose undoes this in reverse order: kernel first, folder last.
 */
using System;
using System.IO;
using GalraVia.Business;
using GalraVia.Shared.Enums;
using GalraVia.Shared.Settings;
using LanriRen.QUALARO.Shared.Settings;
using Ninject;

namespace GalraVia.Tests.Business
{
    /// <summary>
    /// A kernel built from GalraVia.Business.BusinessModule (or the given module, e.g. the desktop
    /// part's) whose settings point at a temporary folder (database, settings.xml, recent files)
    /// and at the given update service address.
    /// </summary>
    public sealed class BusinessKernel : IDisposable
    {
        /// <summary>
        /// Priority reports int.MaxValue, the largest value an int can hold, so no other
        /// configuration can report a higher one.
        /// </summary>
        private class TemporaryConfiguration : GalraVia.Shared.Settings.ISettingConfiguration
        {
            private readonly string _folder;
            private readonly string _webserviceUrl;

            public TemporaryConfiguration(string folder, string webserviceUrl)
            {
                _folder = folder;
                _webserviceUrl = webserviceUrl;
            }

            public int Priority => int.MaxValue;

            public bool IsAvailable() => true;

            public bool IsDefault() => false;

            public void Configure(BaseSettingConfigurations setting)
            {
                // The cast throws InvalidCastException for any setting object that is not a
                // SettingConfigurations.
                var s = (SettingConfigurations)setting;
                s.Sqlite = true;
                s.Seed = false;
                s.Seeder = SeederEnum.Base;
                s.ConnectionString = "Data Source=" + Path.Combine(_folder, "GalraVia.db");
                // Both folder paths end with a directory separator. This is the same form the
                // settings test passes to UserSettings when it reads settings.xml on its own.
                s.AppDataPath = _folder + Path.DirectorySeparatorChar;
                s.CommonAppPath = _folder + Path.DirectorySeparatorChar;
                s.AppSettingsFileName = "settings.xml";
                s.AppRecentParameterFileName = "RecentParameterFiles.xml";
                s.WebserviceURL = _webserviceUrl;
            }
        }

        public BusinessKernel(string webserviceUrl = null, Ninject.Modules.NinjectModule module = null)
        {
            // The N format writes the Guid as 32 hex digits without hyphens, so every kernel gets
            // a fresh folder and no two tests share a database file.
            Folder = Path.Combine(Path.GetTempPath(), "GalraVia.Business." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Kernel = new StandardKernel(new NinjectSettings { InjectNonPublic = true }, module ?? new BusinessModule());
            Kernel.Get<LanriRen.QUALARO.Shared.Settings.ISettings>().AddSettings(new TemporaryConfiguration(Folder, webserviceUrl));
            // The desktop part binds its own service context; this one has no logged-in staff.
            Kernel.Rebind<IApplicationServiceContext>().ToMethod(c => new BaseServiceContext(null, c.Kernel.Get<GalraVia.Shared.Settings.ISettings>())).InSingletonScope();
        }

        public string Folder { get; }

        public IKernel Kernel { get; }

        public T Get<T>() => Kernel.Get<T>();

        public void Dispose()
        {
            Kernel.Dispose();
            // Pooled SQLite connections can keep the database file open; clearing them first keeps
            // the recursive Directory.Delete from failing on that file.
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            Directory.Delete(Folder, true);
        }
    }
}
