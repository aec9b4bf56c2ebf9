/*
 * Configures the join table that links each ParameterSet to many ElectronicTypes and back, with
 * one row per pair.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
	public class ElectronicTypeParameterSetMap : IEntityTypeConfiguration<ElectronicTypeParameterSet>
	{
		public void Configure(EntityTypeBuilder<ElectronicTypeParameterSet> builder)
		{
			builder.ToTable("ElectronicTypeParameterSet");
			// Composite key: a given ParameterSet and ElectronicType can be linked at most once,
			// and the two named foreign keys form it.
			builder.HasKey(x => new
			{
				x.ParameterSet_Id,
				x.ElectronicType_Id
			});
			builder.HasOne(x => x.ParameterSet)
					   .WithMany(x => x.ElectronicTypes)
					   .HasForeignKey("ParameterSet_Id");
			builder.HasOne(x => x.ElectronicType)
					   .WithMany(x => x.ParameterSets)
					   .HasForeignKey("ElectronicType_Id");
		}
	}
}
