/*
 * Maps the link rows between parameters and customer areas, each row having its own
 * database-generated Id and foreign keys to one Parameter and one CustomerArea.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ParameterCustomerAreaMap : IEntityTypeConfiguration<ParameterCustomerArea>
    {
        public void Configure(EntityTypeBuilder<ParameterCustomerArea> builder)
        {
            builder.ToTable("ParameterCustomerArea");
            builder.HasKey(x => x.Id);
            
            // HasPrincipalKey points the foreign key at the principal's Id; for CustomerArea this
            // is the same Id its own map sets as key.
            builder.HasOne(x=>x.CustomerArea)
            .WithMany(x=>x.ParameterCustomerAreas)
            .HasPrincipalKey(x => x.Id)
            .HasForeignKey(x => x.CustomerAreaId);
            
            builder.HasOne(x=>x.Parameter)
            .WithMany(x=>x.ParameterCustomerAreas)
            .HasPrincipalKey(x => x.Id)
            .HasForeignKey(x => x.ParameterId);

            builder.Property(x => x.Id).ValueGeneratedOnAdd();
        }
    }
}
