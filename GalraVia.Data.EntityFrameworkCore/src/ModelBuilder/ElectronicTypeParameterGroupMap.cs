/*
 * Maps the join rows that pair parameter groups with electronic types, giving a many-to-many
 * between them.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ElectronicTypeParameterGroupMap : IEntityTypeConfiguration<ElectronicTypeParameterGroup>
    {
        public void Configure(EntityTypeBuilder<ElectronicTypeParameterGroup> builder)
        {
            builder.ToTable("ElectronicTypeParameterGroup");
            // The key is the pair of foreign keys, so a given group can be linked to a given type
            // only once; the anonymous member names do not matter, only the properties chosen.
            builder.HasKey(x => new {ParameterGroup_Id = x.ParameterGroup_Id, ElectronicType_Id = x.ElectronicType_Id});

            builder.HasOne(x => x.ParameterGroup)
                   .WithMany(x => x.ElectronicTypes)
                   .HasForeignKey("ParameterGroup_Id");

            builder.HasOne(x => x.ElectronicType)
                   .WithMany(x => x.ParameterGroups)
                   .HasForeignKey("ElectronicType_Id");
        }
    }
}
