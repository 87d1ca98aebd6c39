using System.CodeDom.Compiler;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable InconsistentNaming
// ReSharper disable UnusedMember.Global

namespace Torlaro.FileSystem.Data;

[GeneratedCode("EF.Reverse.POCO.Generator", "2.32.0.0")]
public class FileSystemTraceConfiguration : EntityTypeConfiguration<FileSystemTrace>
{
    public FileSystemTraceConfiguration()
        : this("dbo")
    {
    }
    
    public FileSystemTraceConfiguration(string schema)
    {
        ToTable("FileSystemTrace", schema);
        HasKey(x => x.Id);

        Property(x => x.Id)
            .HasColumnName(@"id")
            .HasColumnType("bigint")
            .IsRequired()
            .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
        Property(x => x.TraceKey)
            .HasColumnName(@"TraceKey")
            .HasColumnType("nvarchar")
            .IsOptional()
            .HasMaxLength(50);
        Property(x => x.RequestTime)
            .HasColumnName(@"RequestTime")
            .HasColumnType("datetime")
            .IsRequired();
        Property(x => x.Url)
            .HasColumnName(@"Url")
            .HasColumnType("nvarchar(max)")
            .IsRequired();
        Property(x => x.RequestMethod)
            .HasColumnName(@"RequestMethod")
            .HasColumnType("varchar")
            .IsRequired()
            .IsUnicode(false)
            .HasMaxLength(50);
        Property(x => x.UserAgent)
            .HasColumnName(@"UserAgent")
            .HasColumnType("nvarchar")
            .IsOptional()
            .HasMaxLength(1000);
        Property(x => x.RequestContentLength)
            .HasColumnName(@"RequestContentLength")
            .HasColumnType("bigint")
            .IsOptional();
        Property(x => x.RequestDepth)
            .HasColumnName(@"RequestDepth")
            .HasColumnType("varchar")
            .IsOptional()
            .IsUnicode(false)
            .HasMaxLength(50);
        Property(x => x.RequestDestination)
            .HasColumnName(@"RequestDestination")
            .HasColumnType("nvarchar(max)")
            .IsOptional();
        Property(x => x.RequestHeaders)
            .HasColumnName(@"RequestHeaders")
            .HasColumnType("xml")
            .IsOptional();
        Property(x => x.RequestBody)
            .HasColumnName(@"RequestBody")
            .HasColumnType("xml")
            .IsOptional();
        Property(x => x.ResultCode)
            .HasColumnName(@"ResultCode")
            .HasColumnType("int")
            .IsOptional();
        Property(x => x.ResultCodeName)
            .HasColumnName(@"ResultCodeName")
            .HasColumnType("varchar")
            .IsOptional()
            .IsUnicode(false)
            .HasMaxLength(50);
        Property(x => x.ResponseContentLength)
            .HasColumnName(@"ResponseContentLength")
            .HasColumnType("bigint")
            .IsOptional();
        Property(x => x.ResponseHeaders)
            .HasColumnName(@"ResponseHeaders")
            .HasColumnType("xml")
            .IsOptional();
        Property(x => x.ResponseBody)
            .HasColumnName(@"ResponseBody")
            .HasColumnType("xml")
            .IsOptional();
        Property(x => x.ResponseTime)
            .HasColumnName(@"ResponseTime")
            .HasColumnType("datetime")
            .IsOptional();
        Property(x => x.UserId)
            .HasColumnName(@"UserId")
            .HasColumnType("uniqueidentifier")
            .IsOptional();
    }
}
