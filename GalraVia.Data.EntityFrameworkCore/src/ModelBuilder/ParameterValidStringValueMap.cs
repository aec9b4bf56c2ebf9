/*
 * Configures ParameterValidStringValue with a required link to its owning Parameter.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ParameterValidStringValueMap : IEntityTypeConfiguration<ParameterValidStringValue>
    {
        public void Configure(EntityTypeBuilder<ParameterValidStringValue> builder)
        {
            builder.ToTable("ParameterValidStringValue");
            builder.HasKey(x => x.Id);
            // IsRequired makes the foreign key non-null, so every string value must belong to a
            // Parameter, and ParameterDefault rows refer to these values.
            builder.HasOne(x => x.Parameter)
                   .WithMany(x => x.ParameterValidStringValues)
                   .IsRequired();
        }
    }
}
