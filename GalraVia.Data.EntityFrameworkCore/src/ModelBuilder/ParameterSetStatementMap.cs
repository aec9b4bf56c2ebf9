/*
 * Configures ParameterSetStatement rows as ordered steps of a ParameterSet.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
	public class ParameterSetStatementMap : IEntityTypeConfiguration<ParameterSetStatement>
	{
		public void Configure(EntityTypeBuilder<ParameterSetStatement> builder)
		{
			builder.ToTable("ParameterSetStatement");
			// Each Order position within a set holds one statement.
			builder.HasKey(x => new { x.ParameterSetId, x.Order });
			builder.Property(x => x.ParameterName)
				   .HasColumnName("Parameter");
			// Parameter and Id get no columns, so only the parameter's name is stored.
			builder.Ignore(x => x.Parameter);
			builder.Ignore(x => x.Id);
		}
	}
}
