using System.CodeDom.Compiler;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable InconsistentNaming
// ReSharper disable UnusedMember.Global

namespace Torlaro.FileSystem.Data;

[GeneratedCode("EF.Reverse.POCO.Generator", "2.32.0.0")]
public class FileSystemWordSessionConfiguration : EntityTypeConfiguration<FileSystemWordSession>
{
    public FileSystemWordSessionConfiguration()
        : this("dbo")
    {
    }
    
    public FileSystemWordSessionConfiguration(string schema)
    {
        ToTable("FileSystemWordSession", schema);
        HasKey(x => x.Sessionid);

        Property(x => x.Sessionid)
            .HasColumnName(@"sessionid")
            .HasColumnType("uniqueidentifier")
            .IsRequired()
            .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        Property(x => x.Modifieddate)
            .HasColumnName(@"modifieddate")
            .HasColumnType("datetime")
            .IsRequired();
        Property(x => x.Itemid)
            .HasColumnName(@"itemid")
            .HasColumnType("bigint")
            .IsRequired();
    }
}
