/*
 * Configures ParameterValidValue with a required link to its owning Parameter.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ParameterValidValueMap : IEntityTypeConfiguration<ParameterValidValue>
    {
        public void Configure(EntityTypeBuilder<ParameterValidValue> builder)
        {
            builder.ToTable("ParameterValidValue");
            builder.HasKey(x => x.Id);
            // This side mirrors ParameterMap's HasMany on ParameterValidValues, and both describe
            // the same required relationship.
            builder.HasOne(x => x.Parameter)
                   .WithMany(x => x.ParameterValidValues)
                   .IsRequired();
        }
    }
}
