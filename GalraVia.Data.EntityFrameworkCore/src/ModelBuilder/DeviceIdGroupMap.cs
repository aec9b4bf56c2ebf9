/*
 * Maps DeviceIdGroup and DeviceIdEntry, each with a database-generated Id, and the one-to-many
 * between them carried by DeviceIdEntry.DeviceIdGroupId.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class DeviceIdGroupMap : IEntityTypeConfiguration<DeviceIdGroup>
    {
        public void Configure(EntityTypeBuilder<DeviceIdGroup> builder)
        {
            builder.ToTable("DeviceIdGroup");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).ValueGeneratedOnAdd();

            builder.HasMany(x => x.DeviceIds)
                .WithOne(x => x.DeviceIdGroup)
                .HasForeignKey(x => x.DeviceIdGroupId);
        }
    }

    /// <summary>
    /// Configures the same relationship as DeviceIdGroupMap, seen from the entry side; both name
    /// the same navigations and foreign key, so a change to one must be made in the other as well.
    /// </summary>
    public class DeviceIdMap : IEntityTypeConfiguration<DeviceIdEntry>
    {
        public void Configure(EntityTypeBuilder<DeviceIdEntry> builder)
        {
            // The table name differs from the class name.
            builder.ToTable("DeviceID");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).ValueGeneratedOnAdd();

            builder.HasOne(x => x.DeviceIdGroup)
                .WithMany(x => x.DeviceIds)
                .HasForeignKey(x => x.DeviceIdGroupId);
        }
    }
}
