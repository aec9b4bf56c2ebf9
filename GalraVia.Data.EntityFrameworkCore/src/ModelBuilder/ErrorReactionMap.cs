/*
 * Maps ErrorReaction to its table keyed on a database-generated Id, with no relationships or other
 * column settings configured here.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ErrorReactionMap : IEntityTypeConfiguration<ErrorReaction>
    {
        public void Configure(EntityTypeBuilder<ErrorReaction> builder)
        {
            builder.ToTable("ErrorReaction");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).ValueGeneratedOnAdd();
        }
    }
}
