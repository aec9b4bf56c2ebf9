/*
 * Configures ParameterSubGroup with a database-generated Id and a one-to-many link to the
 * Parameters it contains.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;
namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ParameterSubGroupMap : IEntityTypeConfiguration<ParameterSubGroup>
    {
        public void Configure(EntityTypeBuilder<ParameterSubGroup> builder)
        {
            builder.ToTable("ParameterSubGroup");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id)
                   .ValueGeneratedOnAdd();
            // Unlike ParameterGroupMap, no optionality or foreign key name is set here, so EF Core
            // conventions decide both.
            builder.HasMany(x => x.Parameters)
                   .WithOne(x => x.ParameterSubGroup);
        }
    }
}
