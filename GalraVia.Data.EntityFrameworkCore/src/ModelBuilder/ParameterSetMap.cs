/*
 * Configures ParameterSet with a generated Id, its two join collections and its required
 * statements.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
	public class ParameterSetMap : IEntityTypeConfiguration<ParameterSet>
	{
		public void Configure(EntityTypeBuilder<ParameterSet> builder)
		{
			builder.ToTable("ParameterSet");
			builder.HasKey(x => x.Id);
			builder.Property(x => x.Id)
				   .ValueGeneratedOnAdd();
			// The inverse sides of these two collections are set in ElectronicTypeParameterSetMap
			// and ParameterSetArticleMap.
			builder.HasMany(x => x.ElectronicTypes);
			builder.HasMany(x => x.Articles);
			builder.HasMany(x => x.Statements)
				   .WithOne(x => x.ParameterSet)
				   .IsRequired();
		}
	}
}
