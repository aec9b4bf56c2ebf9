/*
 * Configures ParameterGroup with a database-generated Id, an optional link to its Parameters and a
 * ControlType that must be set.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;
using GalraVia.Shared.Enums;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ParameterGroupMap : IEntityTypeConfiguration<ParameterGroup>
    {
        public void Configure(EntityTypeBuilder<ParameterGroup> builder)
        {
            builder.ToTable("ParameterGroup");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id)
                   .ValueGeneratedOnAdd();
            // IsRequired(false) lets a Parameter exist without a group, leaving its
            // ParameterGroup_Id column null.
            builder.HasMany(x => x.Parameters)
                   .WithOne(x => x.ParameterGroup)
                   .IsRequired(false)
                   .HasForeignKey("ParameterGroup_Id");
            // The column is non-null, and the database supplies ControlType.None when an insert
            // leaves it out.
            builder.Property(x => x.ControlType)
                   .IsRequired()
                   .HasDefaultValue(ControlType.None);
            builder.HasMany(x => x.ElectronicTypes)
                .WithOne(x => x.ParameterGroup);
        }
    }
}
