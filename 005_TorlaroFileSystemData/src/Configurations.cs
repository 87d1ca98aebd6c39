#pragma warning disable CS1591

namespace Torlaro.FileSystem.Data
{
    // BitOwnerSecurity
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public class BitOwnerSecurityConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<BitOwnerSecurity>
    {
        public BitOwnerSecurityConfiguration()
            : this("dbo")
        {
        }

        public BitOwnerSecurityConfiguration(string schema)
        {
            ToTable("BitOwnerSecurity", schema);
            HasKey(x => new { x.Objectid, x.Type, x.Created, x.Modified });

            Property(x => x.Objectid).HasColumnName("objectid").HasColumnType("uniqueidentifier").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Ownerid).HasColumnName("ownerid").HasColumnType("uniqueidentifier").IsOptional();
            Property(x => x.Name).HasColumnName("name").HasColumnType("nvarchar").IsOptional().HasMaxLength(255);
            Property(x => x.Type).HasColumnName("type").HasColumnType("int").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Created).HasColumnName("created").HasColumnType("datetime").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Modified).HasColumnName("modified").HasColumnType("datetime").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Otherkey).HasColumnName("otherkey").HasColumnType("varchar").IsOptional().IsUnicode(false).HasMaxLength(255);
            Property(x => x.Encryptedpwd).HasColumnName("encryptedpwd").HasColumnType("varchar").IsOptional().IsUnicode(false).HasMaxLength(100);
            Property(x => x.Access).HasColumnName("access").HasColumnType("int").IsOptional();
            Property(x => x.Priority).HasColumnName("priority").HasColumnType("int").IsOptional();
            Property(x => x.Originaltype).HasColumnName("originaltype").HasColumnType("int").IsOptional();
            Property(x => x.Subtype).HasColumnName("subtype").HasColumnType("int").IsOptional();
            Property(x => x.Inactive).HasColumnName("inactive").HasColumnType("bit").IsOptional();
            Property(x => x.Creatorid).HasColumnName("creatorid").HasColumnType("uniqueidentifier").IsOptional();
        }
    }

    // BitRelateSecurity
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public class BitRelateSecurityConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<BitRelateSecurity>
    {
        public BitRelateSecurityConfiguration()
            : this("dbo")
        {
        }

        public BitRelateSecurityConfiguration(string schema)
        {
            ToTable("BitRelateSecurity", schema);
            HasKey(x => new { x.Objectid, x.Type, x.Created, x.Modified });

            Property(x => x.Objectid).HasColumnName("objectid").HasColumnType("uniqueidentifier").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Ownerid).HasColumnName("ownerid").HasColumnType("uniqueidentifier").IsOptional();
            Property(x => x.Name).HasColumnName("name").HasColumnType("nvarchar").IsOptional().HasMaxLength(255);
            Property(x => x.Type).HasColumnName("type").HasColumnType("int").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Created).HasColumnName("created").HasColumnType("datetime").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Modified).HasColumnName("modified").HasColumnType("datetime").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Otherkey).HasColumnName("otherkey").HasColumnType("varchar").IsOptional().IsUnicode(false).HasMaxLength(255);
            Property(x => x.Encryptedpwd).HasColumnName("encryptedpwd").HasColumnType("varchar").IsOptional().IsUnicode(false).HasMaxLength(100);
            Property(x => x.Access).HasColumnName("access").HasColumnType("int").IsOptional();
            Property(x => x.Priority).HasColumnName("priority").HasColumnType("int").IsOptional();
            Property(x => x.Originaltype).HasColumnName("originaltype").HasColumnType("int").IsOptional();
            Property(x => x.Subtype).HasColumnName("subtype").HasColumnType("int").IsOptional();
            Property(x => x.Inactive).HasColumnName("inactive").HasColumnType("bit").IsOptional();
            Property(x => x.Creatorid).HasColumnName("creatorid").HasColumnType("uniqueidentifier").IsOptional();
        }
    }

    // BitViewSecurity
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public class BitViewSecurityConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<BitViewSecurity>
    {
        public BitViewSecurityConfiguration()
            : this("dbo")
        {
        }

        public BitViewSecurityConfiguration(string schema)
        {
            ToTable("BitViewSecurity", schema);
            HasKey(x => new { x.Objectid, x.Type, x.Created, x.Modified });

            Property(x => x.Objectid).HasColumnName("objectid").HasColumnType("uniqueidentifier").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Ownerid).HasColumnName("ownerid").HasColumnType("uniqueidentifier").IsOptional();
            Property(x => x.Name).HasColumnName("name").HasColumnType("nvarchar").IsOptional().HasMaxLength(255);
            Property(x => x.Type).HasColumnName("type").HasColumnType("int").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Created).HasColumnName("created").HasColumnType("datetime").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Modified).HasColumnName("modified").HasColumnType("datetime").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Otherkey).HasColumnName("otherkey").HasColumnType("varchar").IsOptional().IsUnicode(false).HasMaxLength(255);
            Property(x => x.Encryptedpwd).HasColumnName("encryptedpwd").HasColumnType("varchar").IsOptional().IsUnicode(false).HasMaxLength(100);
            Property(x => x.Access).HasColumnName("access").HasColumnType("int").IsOptional();
            Property(x => x.Priority).HasColumnName("priority").HasColumnType("int").IsOptional();
            Property(x => x.Originaltype).HasColumnName("originaltype").HasColumnType("int").IsOptional();
            Property(x => x.Subtype).HasColumnName("subtype").HasColumnType("int").IsOptional();
            Property(x => x.Inactive).HasColumnName("inactive").HasColumnType("bit").IsOptional();
            Property(x => x.Ownersqlid).HasColumnName("ownersqlid").HasColumnType("int").IsOptional();
            Property(x => x.Creatorid).HasColumnName("creatorid").HasColumnType("uniqueidentifier").IsOptional();
        }
    }

    // CbObject
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public class CbObjectConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<CbObject>
    {
        public CbObjectConfiguration()
            : this("dbo")
        {
        }

        public CbObjectConfiguration(string schema)
        {
            ToTable("Objects", schema);
            HasKey(x => x.Indexid);

            Property(x => x.Objectid).HasColumnName("objectid").HasColumnType("uniqueidentifier").IsRequired();
            Property(x => x.Ownerid).HasColumnName("ownerid").HasColumnType("uniqueidentifier").IsOptional();
            Property(x => x.Name).HasColumnName("name").HasColumnType("nvarchar").IsOptional().HasMaxLength(255);
            Property(x => x.Type).HasColumnName("type").HasColumnType("int").IsRequired();
            Property(x => x.Created).HasColumnName("created").HasColumnType("datetime").IsRequired();
            Property(x => x.Modified).HasColumnName("modified").HasColumnType("datetime").IsRequired();
            Property(x => x.Otherkey).HasColumnName("otherkey").HasColumnType("varchar").IsOptional().IsUnicode(false).HasMaxLength(255);
            Property(x => x.Encryptedpwd).HasColumnName("encryptedpwd").HasColumnType("varchar").IsOptional().IsUnicode(false).HasMaxLength(100);
            Property(x => x.Access).HasColumnName("access").HasColumnType("int").IsOptional();
            Property(x => x.Priority).HasColumnName("priority").HasColumnType("int").IsOptional();
            Property(x => x.Originaltype).HasColumnName("originaltype").HasColumnType("int").IsOptional();
            Property(x => x.Subtype).HasColumnName("subtype").HasColumnType("int").IsOptional();
            Property(x => x.Inactive).HasColumnName("inactive").HasColumnType("bit").IsOptional();
            Property(x => x.Ownersqlid).HasColumnName("ownersqlid").HasColumnType("int").IsOptional();
            Property(x => x.Creatorid).HasColumnName("creatorid").HasColumnType("uniqueidentifier").IsOptional();
            Property(x => x.Indexid).HasColumnName("indexid").HasColumnType("int").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);
            Property(x => x.Importid).HasColumnName("importid").HasColumnType("uniqueidentifier").IsOptional();
            Property(x => x.Lastimportid).HasColumnName("lastimportid").HasColumnType("uniqueidentifier").IsOptional();
            Property(x => x.Workflowid).HasColumnName("workflowid").HasColumnType("int").IsOptional();
            Property(x => x.Databasepartitionid).HasColumnName("databasepartitionid").HasColumnType("int").IsOptional();
            Property(x => x.Pausedcalculationid).HasColumnName("pausedcalculationid").HasColumnType("int").IsOptional();
            Property(x => x.Layoutid).HasColumnName("layoutid").HasColumnType("int").IsOptional();
        }
    }

    // Error
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public class ErrorConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<Error>
    {
        public ErrorConfiguration()
            : this("dbo")
        {
        }

        public ErrorConfiguration(string schema)
        {
            ToTable("Errors", schema);
            HasKey(x => new { x.Id, x.Date, x.Message });

            Property(x => x.Id).HasColumnName("id").HasColumnType("int").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.Identity);
            Property(x => x.Date).HasColumnName("date").HasColumnType("datetime2").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Userid).HasColumnName("userid").HasColumnType("uniqueidentifier").IsOptional();
            Property(x => x.Procedurename).HasColumnName("procedurename").HasColumnType("nvarchar").IsOptional().HasMaxLength(128);
            Property(x => x.Linenumber).HasColumnName("linenumber").HasColumnType("int").IsOptional();
            Property(x => x.Message).HasColumnName("message").HasColumnType("nvarchar").IsRequired().HasMaxLength(4000).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
        }
    }
}
#pragma warning restore 1591
