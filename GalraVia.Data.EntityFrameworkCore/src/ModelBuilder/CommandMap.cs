/*
 * Maps Command with a database-generated Id, a required ElectronicType reference stored in
 * ElectronicType_Id, and its Statements as required children that each point back to their
 * Command.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class CommandMap : IEntityTypeConfiguration<Command>
    {
        public void Configure(EntityTypeBuilder<Command> builder)
        {
            builder.ToTable("Command");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).ValueGeneratedOnAdd();
            builder.Property(x => x.CommandType);
            
            // WithMany() names no navigation, so ElectronicType gets no collection of commands.
            builder.HasOne(x=>x.ElectronicType).WithMany().IsRequired().HasForeignKey("ElectronicType_Id");

            builder.HasMany(x => x.Statements).WithOne(x=>x.Command).IsRequired();
        }
    }
}
