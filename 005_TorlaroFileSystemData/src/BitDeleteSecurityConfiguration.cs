namespace Torlaro.FileSystem.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public partial class BitDeleteSecurityConfiguration : System.Data.Entity.ModelConfiguration.EntityTypeConfiguration<BitDeleteSecurity>
    {
        public BitDeleteSecurityConfiguration() : this("dbo")
        {
        }

        public BitDeleteSecurityConfiguration(string schema)
        {
            ToTable("BitDeleteSecurity", schema);
            HasKey(x => new { x.Objectid, x.Type, x.Created, x.Modified });

            Property(x => x.Objectid).HasColumnName(@"objectid").HasColumnType("uniqueidentifier").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Ownerid).HasColumnName(@"ownerid").HasColumnType("uniqueidentifier").IsOptional();
            Property(x => x.Name).HasColumnName(@"name").HasColumnType("nvarchar").IsOptional().HasMaxLength(255);
            Property(x => x.Type).HasColumnName(@"type").HasColumnType("int").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Created).HasColumnName(@"created").HasColumnType("datetime").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Modified).HasColumnName(@"modified").HasColumnType("datetime").IsRequired().HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);
            Property(x => x.Otherkey).HasColumnName(@"otherkey").HasColumnType("varchar").IsOptional().IsUnicode(false).HasMaxLength(255);
            Property(x => x.Encryptedpwd).HasColumnName(@"encryptedpwd").HasColumnType("varchar").IsOptional().IsUnicode(false).HasMaxLength(100);
            Property(x => x.Access).HasColumnName(@"access").HasColumnType("int").IsOptional();
            Property(x => x.Priority).HasColumnName(@"priority").HasColumnType("int").IsOptional();
            Property(x => x.Originaltype).HasColumnName(@"originaltype").HasColumnType("int").IsOptional();
            Property(x => x.Subtype).HasColumnName(@"subtype").HasColumnType("int").IsOptional();
            Property(x => x.Inactive).HasColumnName(@"inactive").HasColumnType("bit").IsOptional();
            Property(x => x.Creatorid).HasColumnName(@"creatorid").HasColumnType("uniqueidentifier").IsOptional();
        }
    }
}
