namespace Torlaro.FileSystem.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public partial class BitDeleteSecurity
    {
        public System.Guid Objectid { get; set; } // objectid (Primary key)
        public System.Nullable<System.Guid> Ownerid { get; set; } // ownerid
        public string Name { get; set; } // name (length: 255)
        public int Type { get; set; } // type
        public System.DateTime Created { get; set; } // created
        public System.DateTime Modified { get; set; } // modified
        public string Otherkey { get; set; } // otherkey (length: 255)
        public string Encryptedpwd { get; set; } // encryptedpwd (length: 100)
        public System.Nullable<int> Access { get; set; } // access
        public System.Nullable<int> Priority { get; set; } // priority
        public System.Nullable<int> Originaltype { get; set; } // originaltype
        public System.Nullable<int> Subtype { get; set; } // subtype
        public System.Nullable<bool> Inactive { get; set; } // inactive
        public System.Nullable<System.Guid> Creatorid { get; set; } // creatorid
    }
}
