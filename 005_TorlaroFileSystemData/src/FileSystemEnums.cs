namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// The HTTP (WebDAV) status codes of a <see cref="FileSystemActionResult"/>; the delete procedure
    /// returns the same numbers.
    /// </summary>
    public enum FileSystemStatusCode
    {
        Ok = 200,
        Created = 201,
        NoContent = 204,
        Forbidden = 403,
        NotFound = 404,
        Conflict = 409,
        PreconditionFailed = 412,
        Locked = 423,
        FailedDependency = 424,
        InternalServerError = 500
    }

    /// <summary>
    /// FileSystemItem.FileAttributes bits; the numbers are those of <see cref="System.IO.FileAttributes"/>.
    /// </summary>
    [System.Flags]
    public enum FileSystemFileAttributes
    {
        Hidden = System.IO.FileAttributes.Hidden
    }

    /// <summary>
    /// How the file system lays out items; read by name from ServerConfigOptions.FileSystemScheme.
    /// </summary>
    public enum FileSystemScheme
    {
        ObjectFirst
    }

    /// <summary>
    /// FileSystemItem.ItemType values. 0, 1 and 3 are the collections (<see cref="FileSystemUtilities.CollectionItemTypes"/>);
    /// 4 (Link) items carry no object and are stored on disk under their ItemId.
    /// </summary>
    public enum FileSystemItemTypes
    {
        /// <summary>A top-level system folder mapped to an object type.</summary>
        SpecialFolder = 0,
        /// <summary>The folder of a Torlaro object.</summary>
        Folder = 1,
        Collection = Folder,
        /// <summary>A file that is a Torlaro object (material).</summary>
        File = 2,
        BlankDocument = File,
        /// <summary>A grouping folder that can't be associated with an object.</summary>
        AttachmentGroup = 3,
        Unspecified = AttachmentGroup,
        /// <summary>A file without an object (hidden and temporary files).</summary>
        Link = 4,
        Document = 5,
        CBEmail = 6,
        AssociatedFile = 7
    }

    /// <summary>
    /// The <see cref="FileSystemItemTypes"/> values as numbers, for comparing with FileSystemItem.ItemType.
    /// </summary>
    public static class FileSystemItemType
    {
        public const int SystemFolder = (int)FileSystemItemTypes.SpecialFolder;
        public const int Folder = (int)FileSystemItemTypes.Folder;
        public const int File = (int)FileSystemItemTypes.File;
        public const int Undefined = (int)FileSystemItemTypes.Unspecified;
    }

    /// <summary>
    /// Object types the file system gives to the items it creates.
    /// </summary>
    public enum CbObjectTypes
    {
        Material = MesaUtilities.AttachmentFields.ObjectType
    }
}
