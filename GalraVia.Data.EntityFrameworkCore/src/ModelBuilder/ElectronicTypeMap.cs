/*
 * Maps ElectronicType with a database-generated Id as the parent of its parameters, parameter sets
 * and parameter-group links, and with a required ProductPicture stored in ProductPicture_Id.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ElectronicTypeMap : IEntityTypeConfiguration<ElectronicType>
    {
        public void Configure(EntityTypeBuilder<ElectronicType> builder)
        {
            builder.ToTable("ElectronicType");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).ValueGeneratedOnAdd();

            builder.HasMany(x => x.Parameters).WithOne(p => p.ElectronicType).HasForeignKey("ElectronicType_Id");
            builder.HasMany(x => x.ParameterSets).WithOne(x=>x.ElectronicType);
            // ProductPicture has no back collection, and a type cannot be saved without a picture.
            builder.HasOne(x => x.ProductPicture).WithMany().IsRequired().HasForeignKey("ProductPicture_Id");
            builder.HasMany(x => x.ParameterGroups).WithOne(x=>x.ElectronicType);
        }
    }
}
