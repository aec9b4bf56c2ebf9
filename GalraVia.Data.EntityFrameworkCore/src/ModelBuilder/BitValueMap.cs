/*
 * Maps BitValue to its own table keyed on a database-generated Id; its link to BitEncoding is
 * configured from the BitEncoding side in BitEncodingMap.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class BitValueMap : IEntityTypeConfiguration<BitValue>
    {
        public void Configure(EntityTypeBuilder<BitValue> builder)
        {
            builder.ToTable("BitValue");
            builder.HasKey(x => x.Id);

            builder.Property(x => x.Id).ValueGeneratedOnAdd();
        }
    }
}
