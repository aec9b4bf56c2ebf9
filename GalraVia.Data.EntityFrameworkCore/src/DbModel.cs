using Microsoft.EntityFrameworkCore;
using GalraVia.Data.EntityFrameworkCore.ModelBuilder;
using GalraVia.Entities;
using System.Linq;

namespace GalraVia.Data.EntityFrameworkCore
{
    /// <summary>
    /// Entity Framework Core context holding the whole schema; options come from the caller, so one
    /// context type serves both the file database and the server.
    /// </summary>
    public class DbModel : DbContext
    {
        public DbModel(DbContextOptions options) :
            base(options)
        {
        }

        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            // In debug builds, parameter values show up in log messages and exceptions, so logged
            // data includes stored contents.
#if DEBUG
            optionsBuilder.EnableSensitiveDataLogging(true);
#endif
            // Navigation properties load on first access, which the repositories rely on when they
            // read related entities without Include.
            optionsBuilder.UseLazyLoadingProxies();
            base.OnConfiguring(optionsBuilder);
        }

        protected override void OnModelCreating(Microsoft.EntityFrameworkCore.ModelBuilder mb)
        {
            mb.ApplyConfiguration(new DeviceIdMap());
            mb.ApplyConfiguration(new DeviceIdGroupMap());
            mb.ApplyConfiguration(new ElectronicTypeMap());
            mb.ApplyConfiguration(new ArticleAllocationMap());
            mb.ApplyConfiguration(new ArticleMap());
            mb.ApplyConfiguration(new CodeTranslationMap());
            mb.ApplyConfiguration(new CommandMap());
            mb.ApplyConfiguration(new ConstructionMap());
            mb.ApplyConfiguration(new ParameterGroupMap());
            mb.ApplyConfiguration(new ParameterMap());
            mb.ApplyConfiguration(new ParameterSetMap());
            mb.ApplyConfiguration(new ParameterSetStatementMap());
            mb.ApplyConfiguration(new ParameterStatementMap());
            mb.ApplyConfiguration(new ProductPictureMap());
            mb.ApplyConfiguration(new ElectronicTypeParameterGroupMap());
            mb.ApplyConfiguration(new ErrorReactionMap());
            mb.ApplyConfiguration(new ParameterSetArticleMap());
            mb.ApplyConfiguration(new ElectronicTypeParameterSetMap());
            mb.ApplyConfiguration(new CommandStatementMap());
            mb.ApplyConfiguration(new ParameterValidStringValueMap());
            mb.ApplyConfiguration(new ParameterDefaultMap());
            mb.ApplyConfiguration(new BitEncodingMap());
            mb.ApplyConfiguration(new BitValueMap());

            // Runs after every map is applied, so every foreign key, including any a map
            // configured for cascade, ends up Restrict. Deleting a parent with children then fails
            // instead of removing them.
            foreach (var relationship in mb.Model.GetEntityTypes().SelectMany(e => e.GetForeignKeys()))
            {
                relationship.DeleteBehavior = DeleteBehavior.Restrict;
            }
        }
    }
}
