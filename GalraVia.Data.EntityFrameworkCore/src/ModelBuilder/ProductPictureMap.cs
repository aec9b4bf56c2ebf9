/*
 * Maps ProductPicture to its own table with a database-generated Id and a Bytes column.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
   public class ProductPictureMap : IEntityTypeConfiguration<ProductPicture>
   {
        public void Configure(EntityTypeBuilder<ProductPicture> builder)
        {
             builder.ToTable("ProductPicture");
             builder.HasKey(x => x.Id);
              builder.Property(x => x.Id)
                   .ValueGeneratedOnAdd();
            // Listing Bytes adds no settings, so the property is mapped as EF Core would by
            // convention.
            builder.Property(x => x.Bytes);
        }
   }
}
