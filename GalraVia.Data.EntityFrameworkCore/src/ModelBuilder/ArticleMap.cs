/*
 * Maps Article with a database-generated Id, a unique Name index, a one-way link to its parameter
 * sets and a Construction reference stored in Construction_Id.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class ArticleMap : IEntityTypeConfiguration<Article>
    {
        public void Configure(EntityTypeBuilder<Article> builder)
        {
            builder.ToTable("Article");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).ValueGeneratedOnAdd();

            // Inserting a second article with an existing Name fails at the database.
            builder.HasIndex(x => x.Name).IsUnique();
            builder.HasMany(x => x.ParameterSets).WithOne();
            builder.HasOne(x => x.Construction)
                .WithMany(x => x.Articles)
                .HasForeignKey("Construction_Id");
        }
    }
}
