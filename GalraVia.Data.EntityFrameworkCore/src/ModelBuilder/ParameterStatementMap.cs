/*
 * Configures ParameterStatement as ordered statements owned by a Parameter, keyed by ParameterId
 * and Order.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
	public class ParameterStatementMap : IEntityTypeConfiguration<ParameterStatement>
	{
		public void Configure(EntityTypeBuilder<ParameterStatement> builder)
		{
			builder.ToTable("ParameterStatement");
			builder.HasKey(x => new { x.ParameterId, x.Order });
			// ParameterName is stored in a column named Parameter, while the Parameter navigation
			// below is still a real relationship.
			builder.Property(x => x.ParameterName)
				   .HasColumnName("Parameter");
			builder.HasOne(x => x.Parameter)
				   .WithMany(x => x.ParameterStatements);
			builder.Ignore(x => x.Id);
		}
	}
}
