/*
 * Configures ParameterSetArticle as the join table linking Articles and ParameterSets
 * many-to-many.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
	public class ParameterSetArticleMap : IEntityTypeConfiguration<ParameterSetArticle>
	{
		public void Configure(EntityTypeBuilder<ParameterSetArticle> builder)
		{
			builder.ToTable("ParameterSetArticle");
			// Composite key: each Article and ParameterSet pair is stored at most once, and the
			// named foreign keys form it.
			builder.HasKey(x => new { x.Article_Id, x.ParameterSet_Id });
			builder.HasOne(x => x.Article)
					.WithMany(x => x.ParameterSets)
					.HasForeignKey("Article_Id");
			builder.HasOne(x => x.ParameterSet)
					.WithMany(x => x.Articles)
					.HasForeignKey("ParameterSet_Id");
		}
	}
}
