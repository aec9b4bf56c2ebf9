/*
 * Maps BitEncoding with a database-generated Id and its BitValues as a required one-to-many, so
 * each BitValue row must point to a BitEncoding.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class BitEncodingMap : IEntityTypeConfiguration<BitEncoding>
    {
        public void Configure(EntityTypeBuilder<BitEncoding> builder)
        {
            builder.ToTable("BitEncoding");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).ValueGeneratedOnAdd();
            
            builder.HasMany(x => x.BitValues).WithOne(x => x.BitEncoding).IsRequired();
        }
    }
}
