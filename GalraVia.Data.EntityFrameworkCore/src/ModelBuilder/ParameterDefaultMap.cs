/*
 * Configures ParameterDefault as a join between a Parameter and one of its
 * ParameterValidStringValues, stored in its own table with one row per pair.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ParameterDefaultMap : IEntityTypeConfiguration<ParameterDefault>
    {
        public void Configure(EntityTypeBuilder<ParameterDefault> builder)
        {
            builder.ToTable("ParameterDefault");
            // The key is the pair of both foreign keys, so the same value can be recorded as a
            // default for a parameter only once.
            builder.HasKey
            (
                x => new
                {
                    x.ParameterId,
                    x.ParameterValidStringValueId
                }
            );
            builder.HasOne(x => x.Parameter)
                       .WithMany(x => x.ParameterDefaults)
                       .HasForeignKey(x => x.ParameterId);
            builder.HasOne(x => x.ParameterValidStringValue)
                       .WithMany(x => x.ParameterDefaults)
                       .HasForeignKey(x => x.ParameterValidStringValueId);

        }
    }
}
