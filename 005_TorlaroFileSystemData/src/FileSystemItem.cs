namespace Torlaro.FileSystem.Data
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public partial class FileSystemItem
    {
        public long ItemId { get; set; } // ItemId (Primary key)
        public System.Nullable<System.Guid> ObjectId { get; set; } // ObjectId
        public System.Nullable<int> ObjectType { get; set; } // ObjectType
        public System.Nullable<System.Guid> ParentObjectId { get; set; } // ParentObjectId
        public int ItemType { get; set; } // ItemType
        public System.Nullable<long> ParentItemId { get; set; } // ParentItemId
        public string Name { get; set; } // Name (length: 255)
        public string FileExtension { get; set; } // FileExtension (length: 15)
        public long ContentLength { get; set; } // ContentLength
        public System.DateTime FileDate { get; set; } // FileDate
        public System.DateTime DateCreated { get; set; } // DateCreated
        public System.DateTime DateModified { get; set; } // DateModified
        public System.DateTime DateLastAccessed { get; set; } // DateLastAccessed
        public string VirtualPath { get; set; } // VirtualPath (length: 1024)
        public int FileAttributes { get; set; } // FileAttributes
        public bool InheritPermissions { get; set; } // InheritPermissions
        public System.Nullable<System.Guid> LockToken { get; set; } // LockToken
        public System.Nullable<System.Guid> LockedById { get; set; } // LockedById
        public string LockedByName { get; set; } // LockedByName (length: 255)
        public System.Nullable<System.DateTime> LockExpirationDate { get; set; } // LockExpirationDate
        public string AssociatedFileName { get; set; } // AssociatedFileName (length: 255)
        public System.Nullable<System.Guid> PathGuid { get; set; } // PathGuid
        public System.Nullable<bool> IsClientPortalCopy { get; set; } // IsClientPortalCopy
        public System.Nullable<long> RelatedItemId { get; set; } // RelatedItemId

        public FileSystemItem()
        {
            ContentLength = 0;
            FileDate = System.DateTime.UtcNow;
            DateCreated = System.DateTime.UtcNow;
            DateModified = System.DateTime.UtcNow;
            DateLastAccessed = System.DateTime.UtcNow;
            FileAttributes = 0;
            InheritPermissions = false;
            IsClientPortalCopy = false;
        }
    }
}
