using System.CodeDom.Compiler;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable InconsistentNaming
// ReSharper disable UnusedMember.Global

namespace Torlaro.FileSystem.Data;

[GeneratedCode("EF.Reverse.POCO.Generator", "2.32.0.0")]
public class MesaSysSettingConfiguration : EntityTypeConfiguration<MesaSysSetting>
{
    public MesaSysSettingConfiguration()
        : this("dbo")
    {
    }
    
    public MesaSysSettingConfiguration(string schema)
    {
        ToTable("MesaSysSettings", schema);
        HasKey(x => x.Id);

        Property(x => x.Desc)
            .HasColumnName(@"desc")
            .HasColumnType("varchar")
            .IsOptional()
            .IsUnicode(false)
            .HasMaxLength(512);
        Property(x => x.Val)
            .HasColumnName(@"val")
            .HasColumnType("nvarchar(max)")
            .IsOptional();
        Property(x => x.Parm1)
            .HasColumnName(@"parm1")
            .HasColumnType("varchar")
            .IsOptional()
            .IsUnicode(false)
            .HasMaxLength(255);
        Property(x => x.Parm2)
            .HasColumnName(@"parm2")
            .HasColumnType("varchar")
            .IsOptional()
            .IsUnicode(false)
            .HasMaxLength(255);
        Property(x => x.Uigroup)
            .HasColumnName(@"uigroup")
            .HasColumnType("nvarchar")
            .IsOptional()
            .HasMaxLength(255);
        Property(x => x.Uisubgroup)
            .HasColumnName(@"uisubgroup")
            .HasColumnType("nvarchar")
            .IsOptional()
            .HasMaxLength(255);
        Property(x => x.Datatype)
            .HasColumnName(@"datatype")
            .HasColumnType("varchar")
            .IsOptional()
            .IsUnicode(false)
            .HasMaxLength(50);
        Property(x => x.Parentmodifier)
            .HasColumnName(@"parentmodifier")
            .HasColumnType("varchar")
            .IsOptional()
            .IsUnicode(false)
            .HasMaxLength(500);
        Property(x => x.Objidentifier)
            .HasColumnName(@"objidentifier")
            .HasColumnType("int")
            .IsOptional();
        Property(x => x.Label)
            .HasColumnName(@"label")
            .HasColumnType("nvarchar")
            .IsOptional()
            .HasMaxLength(255);
        Property(x => x.Tooltip)
            .HasColumnName(@"tooltip")
            .HasColumnType("nvarchar(max)")
            .IsOptional();
        Property(x => x.Id)
            .HasColumnName(@"id")
            .HasColumnType("int")
            .IsRequired()
            .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
        Property(x => x.Orderingroup)
            .HasColumnName(@"orderingroup")
            .HasColumnType("int")
            .IsOptional();
        Property(x => x.Torlaroonly)
            .HasColumnName(@"torlaroonly")
            .HasColumnType("bit")
            .IsOptional();
    }
}
