using System.CodeDom.Compiler;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable InconsistentNaming
// ReSharper disable UnusedMember.Global

namespace Torlaro.FileSystem.Data;

[GeneratedCode("EF.Reverse.POCO.Generator", "2.32.0.0")]
public class FileSystemItemConfiguration : EntityTypeConfiguration<FileSystemItem>
{
    public FileSystemItemConfiguration()
        : this("dbo")
    {
    }
    
    public FileSystemItemConfiguration(string schema)
    {
        ToTable("FileSystemItems", schema);
        HasKey(x => x.ItemId);

        Property(x => x.ItemId)
            .HasColumnName(@"ItemId")
            .HasColumnType("bigint")
            .IsRequired()
            .HasDatabaseGeneratedOption(DatabaseGeneratedOption.Identity);
        Property(x => x.ObjectId)
            .HasColumnName(@"ObjectId")
            .HasColumnType("uniqueidentifier")
            .IsOptional();
        Property(x => x.ObjectType)
            .HasColumnName(@"ObjectType")
            .HasColumnType("int")
            .IsOptional();
        Property(x => x.ParentObjectId)
            .HasColumnName(@"ParentObjectId")
            .HasColumnType("uniqueidentifier")
            .IsOptional();
        Property(x => x.ItemType)
            .HasColumnName(@"ItemType")
            .HasColumnType("int")
            .IsRequired();
        Property(x => x.ParentItemId)
            .HasColumnName(@"ParentItemId")
            .HasColumnType("bigint")
            .IsOptional();
        Property(x => x.Name)
            .HasColumnName(@"Name")
            .HasColumnType("nvarchar")
            .IsRequired()
            .HasMaxLength(255);
        Property(x => x.FileExtension)
            .HasColumnName(@"FileExtension")
            .HasColumnType("varchar")
            .IsOptional()
            .IsUnicode(false)
            .HasMaxLength(20);
        Property(x => x.ContentLength)
            .HasColumnName(@"ContentLength")
            .HasColumnType("bigint")
            .IsRequired();
        Property(x => x.FileDate)
            .HasColumnName(@"FileDate")
            .HasColumnType("datetime")
            .IsRequired();
        Property(x => x.DateCreated)
            .HasColumnName(@"DateCreated")
            .HasColumnType("datetime")
            .IsRequired();
        Property(x => x.DateModified)
            .HasColumnName(@"DateModified")
            .HasColumnType("datetime")
            .IsRequired();
        Property(x => x.DateLastAccessed)
            .HasColumnName(@"DateLastAccessed")
            .HasColumnType("datetime")
            .IsRequired();
        Property(x => x.VirtualPath)
            .HasColumnName(@"VirtualPath")
            .HasColumnType("nvarchar(max)")
            .IsOptional();
        Property(x => x.FileAttributes)
            .HasColumnName(@"FileAttributes")
            .HasColumnType("int")
            .IsRequired();
        Property(x => x.InheritPermissions)
            .HasColumnName(@"InheritPermissions")
            .HasColumnType("bit")
            .IsRequired();
        Property(x => x.LockToken)
            .HasColumnName(@"LockToken")
            .HasColumnType("uniqueidentifier")
            .IsOptional();
        Property(x => x.LockedById)
            .HasColumnName(@"LockedById")
            .HasColumnType("uniqueidentifier")
            .IsOptional();
        Property(x => x.LockedByName)
            .HasColumnName(@"LockedByName")
            .HasColumnType("nvarchar")
            .IsOptional()
            .HasMaxLength(255);
        Property(x => x.LockExpirationDate)
            .HasColumnName(@"LockExpirationDate")
            .HasColumnType("datetime")
            .IsOptional();
        Property(x => x.AssociatedFileName)
            .HasColumnName(@"AssociatedFileName")
            .HasColumnType("nvarchar")
            .IsOptional()
            .HasMaxLength(255);
        Property(x => x.PathGuid)
            .HasColumnName(@"PathGuid")
            .HasColumnType("uniqueidentifier")
            .IsOptional();
    }
}
