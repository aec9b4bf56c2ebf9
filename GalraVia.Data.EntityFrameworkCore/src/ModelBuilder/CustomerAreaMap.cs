/*
 * Maps CustomerArea to its table keyed on a database-generated Id; its ParameterCustomerAreas
 * collection is configured from the link side in ParameterCustomerAreaMap.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class CustomerAreaMap : IEntityTypeConfiguration<CustomerArea>
    {
        public void Configure(EntityTypeBuilder<CustomerArea> builder)
        {
            builder.ToTable("CustomerArea");
            builder.HasKey(x => x.Id);

            builder.Property(x => x.Id).ValueGeneratedOnAdd();
        }
    }
}
