/*
 * Maps CodeTranslation with a database-generated Id and ties each one to an ElectronicType, whose
 * CodeTranslations collection holds the reverse side, through the ElectronicType_Id foreign key.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using GalraVia.Entities;

namespace GalraVia.Data.EntityFrameworkCore.ModelBuilder
{
    public class CodeTranslationMap : IEntityTypeConfiguration<CodeTranslation>
    {
        public void Configure(EntityTypeBuilder<CodeTranslation> builder)
        {
            builder.ToTable("CodeTranslation");
            builder.HasKey(x => x.Id);
            builder.Property(x => x.Id).ValueGeneratedOnAdd();

            builder.HasOne(x=>x.ElectronicType)
            .WithMany(x=>x.CodeTranslations)
            .HasForeignKey("ElectronicType_Id");
        }
    }
}
