using System;
using System.Collections.Generic;

namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// BIT security checks for file system operations. Implemented by <see cref="FileSystemPermissionService"/>.
    /// </summary>
    public interface IFileSystemPermissionService
    {
        bool CanEditItem(FileSystemItem fileSystemItem);

        bool CanViewItem(FileSystemItem fileSystemItem);

        bool CanChangeRelationship(Guid targetItemObjectId);

        bool CanChangeRelationship(Guid targetItemObjectId, Guid currentParentObjectId, Guid destinationParentObjectId);

        IEnumerable<FileSystemItem> GetMoveRestrictedItems(string virtualPath);
    }
}
