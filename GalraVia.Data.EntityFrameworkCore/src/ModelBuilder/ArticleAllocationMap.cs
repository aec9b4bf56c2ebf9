/*
 * Maps ArticleAllocation to the ArticleAllocation table, keyed on Id, with Id generated by the
 * database when a new row is inserted.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ArticleAllocationMap : IEntityTypeConfiguration<ArticleAllocation>
    {
        public void Configure(EntityTypeBuilder<ArticleAllocation> builder)
        {
            builder.ToTable("ArticleAllocation");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).ValueGeneratedOnAdd();
        }
    }
}
