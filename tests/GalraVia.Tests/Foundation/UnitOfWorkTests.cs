/*
 * Checks that a unit of work from UnitOfWorkFactory writes to a SQLite file only when Complete is
 * called. A note added and completed survives. A note added and only flushed, in a unit that is
 * then disposed, is absent when a third unit reads. Each test instance uses its own temporary
 * database file: the factory creates the schema, and Dispose deletes the file.
 */
using System;
using System.IO;
using System.Linq;
using LanriRen.QUALARO.Data;
using LanriRen.QUALARO.Data.EntityFrameworkCore;
using LanriRen.QUALARO.Entities;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace GalraVia.Tests.Foundation
{
    public class UnitOfWorkTests : IDisposable
    {
        public class Note : AbstractEntity<long>
        {
            public string Text { get; set; }
        }

        private class NoteContext : DbContext
        {
            public NoteContext(DbContextOptions options) : base(options)
            {
            }

            protected override void OnModelCreating(ModelBuilder modelBuilder)
            {
                modelBuilder.Entity<Note>();
            }
        }

        private class NoteFactory : UnitOfWorkFactory
        {
            private readonly DbContextOptions _options;

            public NoteFactory(string file)
            {
                // The options are built once and shared by every context that CreateDBContext
                // hands to a unit of work.
                _options = new DbContextOptionsBuilder<NoteContext>().UseSqlite("Data Source=" + file).Options;
                using (var context = new NoteContext(_options))
                {
                    // Builds the Note table from OnModelCreating before any unit of work runs.
                    // Without it, the repository calls would find no table.
                    context.Database.EnsureCreated();
                }
            }

            protected override DbContext CreateDBContext() => new NoteContext(_options);
        }

        private class NoteRepository : EntityRepository<Note, long>
        {
            public NoteRepository(IUnitOfWork unitOfWork) : base(unitOfWork)
            {
            }
        }

        /// <summary>
        /// A Guid file name in the temp folder keeps test instances from sharing one database.
        /// </summary>
        private readonly string _file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        [Fact]
        public void ChangesArePersistedOnlyWhenCompleted()
        {
            var factory = new NoteFactory(_file);
            using (var uow = factory.Create())
            {
                new NoteRepository(uow).Add(new Note { Id = 1, Text = "kept" });
                uow.Complete();
            }
            using (var uow = factory.Create())
            {
                new NoteRepository(uow).Add(new Note { Id = 2, Text = "dropped" });
                // Flush without Complete: the later assert shows that this note is not in the file
                // once the unit is disposed.
                uow.Flush();
            }

            using (var uow = factory.Create())
            {
                var repository = new NoteRepository(uow);
                Assert.Equal("kept", repository.GetById(1).Text);
                // Only id 1 comes back, so note 2 from the uncompleted unit left nothing behind.
                Assert.Equal(new long[] { 1 }, repository.GetAllUnrestricted().Select(x => x.Id));
            }
        }

        public void Dispose()
        {
            // Releases pooled SQLite connections, which can hold the file open, so File.Delete can
            // remove it.
            SqliteConnection.ClearAllPools();
            File.Delete(_file);
        }
    }
}
