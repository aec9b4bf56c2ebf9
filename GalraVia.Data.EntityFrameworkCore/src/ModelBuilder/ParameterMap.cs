/*
 * Configures Parameter with a generated Id and two required one-to-many links, so each
 * ParameterStatement and ParameterValidValue must belong to a Parameter.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ParameterMap : IEntityTypeConfiguration<Parameter>
    {
        public void Configure(EntityTypeBuilder<Parameter> builder)
        {
            builder.ToTable("Parameter");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id)
                   .ValueGeneratedOnAdd();
            // IsRequired makes the foreign key non-null, so a statement cannot be saved without
            // its Parameter.
            builder.HasMany(x => x.ParameterStatements)
                   .WithOne(x => x.Parameter)
                   .IsRequired();
            builder.HasMany(x => x.ParameterValidValues)
                   .WithOne(x => x.Parameter)
                   .IsRequired();
        }
    }
}
