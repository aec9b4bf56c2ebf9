/*
 * Maps CommandStatement rows keyed by their command and their position rather than by an Id.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class CommandStatementMap : IEntityTypeConfiguration<CommandStatement>
    {
        public void Configure(EntityTypeBuilder<CommandStatement> builder)
        {
            builder.ToTable("CommandStatement");
            builder.HasKey(x => new {x.CommandId, x.Order});

            builder.Property(x => x.ParameterName).HasColumnName("Parameter");

            // Id and Parameter are left out of the model; only ParameterName is stored, in the
            // Parameter column.
            builder.Ignore(x => x.Id);
            builder.Ignore(x => x.Parameter);
        }
    }
}
