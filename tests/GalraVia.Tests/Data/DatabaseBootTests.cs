/*
 * Checks the program's database start with the shipped catalogue. A boot on an empty folder
 * creates the database file named by the connection string. A seeded boot over a loaded catalogue
 * leaves no electronic types. The tables, indexes and views the catalogue script builds must
 * match, statement for statement, those that DbModel's EnsureCreated builds. The boot tests clear
 * the factory's static schema flag after building the factory, so each boot runs as a first
 * program start.
 */
using System.Collections.Generic;
using System.IO;
using GalraVia.Data;
using GalraVia.Data.EntityFrameworkCore;
using GalraVia.Data.EntityFrameworkCore.Repositories;
using GalraVia.Shared.Settings;
using LanriRen.QUALARO.Data.Repositories;
using LanriRen.QUALARO.Shared.Cryptography;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace GalraVia.Tests.Data
{
    /// <summary>
    /// Program start: DataBootstrapper, then UnitOfWorkFactory.Init, as BusinessBootstrapper runs them.
    /// </summary>
    [Collection("Database")]
    public class DatabaseBootTests : DataTestBase
    {
        [Fact]
        public void BootOnANewFolderCreatesTheDatabase()
        {
            // Written the way the shipped configuration writes its path: Windows separators.
            var settings = new DataSettings { ConnectionString = "Data Source=" + Folder + @"GalraVia\Database\GalraVia.db", AppDataPath = Folder };
            var factory = new UnitOfWorkFactory(settings);
            // Without this, a schema check done by an earlier test in the same process would be
            // skipped here.
            StartAsNewProcess();

            new DataBootstrapper(factory, new RepositoryFactory(), new MD5CryptoService(), settings).Boot();
            factory.Init();

            // The path was written with backslashes, but the assertion uses Path.Combine, so the
            // file must exist as nested folders on the running platform.
            Assert.True(File.Exists(Path.Combine(Folder, "GalraVia", "Database", "GalraVia.db")));
            using (var uow = factory.Create())
            {
                // A newly created database holds no DFP02 2.1 type, so the lookup gives null
                // instead of throwing.
                Assert.Null(new ElectronicTypeRepository(uow).GetByTypeAndVersion("DFP02", "2.1"));
            }
        }

        [Fact]
        public void SeedModeStartsFromAnEmptyDatabase()
        {
            // The database starts as a full catalogue; Seed with the Base seeder is what must
            // empty it.
            var settings = new DataSettings { ConnectionString = "Data Source=" + LoadCatalogue(), AppDataPath = Folder, Seed = true, Seeder = SeederEnum.Base };
            var factory = new UnitOfWorkFactory(settings);
            StartAsNewProcess();

            new DataBootstrapper(factory, new RepositoryFactory(), new MD5CryptoService(), settings).Boot();

            using (var uow = factory.Create())
            {
                // GetAllUnrestricted is empty, so the boot's seeding starts from an empty database
                // rather than adding to the catalogue rows.
                Assert.Empty(new ElectronicTypeRepository(uow).GetAllUnrestricted());
            }
        }

        [Fact]
        public void CatalogueSchemaIsTheSchemaDbModelCreates()
        {
            var created = Folder + "created.db";
            using (var model = new DbModel(new DbContextOptionsBuilder<DbModel>().UseSqlite("Data Source=" + created).Options))
            {
                // EnsureCreated writes the schema from the EF model into a new file.
                model.Database.EnsureCreated();
            }

            // The two lists are compared as exact statement texts in name order, so a different
            // column order, type or constraint text in either fails the test.
            Assert.Equal(Schema(created), Schema(LoadCatalogue()));
        }

        private static List<string> Schema(string file)
        {
            using (var connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    // sql IS NOT NULL drops SQLite's automatic indexes, the name filter drops
                    // internal tables, and ORDER BY name makes the result independent of the order
                    // of creation.
                    command.CommandText = "SELECT sql FROM sqlite_master WHERE sql IS NOT NULL AND name NOT LIKE 'sqlite_%' ORDER BY name";
                    var statements = new List<string>();
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            statements.Add(reader.GetString(0));
                        }
                    }
                    return statements;
                }
            }
        }
    }
}
