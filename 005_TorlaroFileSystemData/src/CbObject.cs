namespace Torlaro.FileSystem.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public partial class CbObject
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
        public System.Nullable<int> Ownersqlid { get; set; } // ownersqlid
        public System.Nullable<System.Guid> Creatorid { get; set; } // creatorid
        public int Indexid { get; set; } // indexid
        public System.Nullable<System.Guid> Importid { get; set; } // importid
        public System.Nullable<System.Guid> Lastimportid { get; set; } // lastimportid
        public System.Nullable<int> Workflowid { get; set; } // workflowid
        public System.Nullable<int> Databasepartitionid { get; set; } // databasepartitionid
        public System.Nullable<int> Pausedcalculationid { get; set; } // pausedcalculationid
        public System.Nullable<int> Layoutid { get; set; } // layoutid

        public CbObject()
        {
            Access = 0;
        }
    }
}
