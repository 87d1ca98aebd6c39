/*
 * Answers permission questions for file system items by checking whether the context's
 * BitEditSecurities, BitViewSecurities, BitDeleteSecurities or BitRelateSecurities sets hold a row
 * for the relevant ObjectId. The three-argument CanChangeRelationship overload builds on the
 * single-id one, and the move check is handed straight to the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// Implementation of <see cref="IFileSystemPermissionService"/> which manages BIT security permissions for various file system operations and database entities
    /// </summary>
    internal class FileSystemPermissionService : IFileSystemPermissionService
    {
        /// <summary>
        /// Initializes the service
        /// </summary>
        /// <param name="userId">The <see cref="User.Userid"/></param>
        /// <param name="dbContext">The instance of <see cref="IFileSystemDbContext"/></param>
        public FileSystemPermissionService(Guid? userId, IFileSystemDbContext dbContext)
        {
            // Every check runs a fresh Any query against this context, and nothing is cached
            // between calls.
            _dbContext = dbContext;
            _currentUserId = userId;
        }

        private readonly IFileSystemDbContext _dbContext;
        private readonly Guid? _currentUserId;

        /// <summary>
        /// Determines whether the <see cref="FileSystemItem"/> can be edited
        /// </summary>
        /// <param name="fileSystemItem"></param>
        /// <returns></returns>
        public bool CanEditItem(FileSystemItem fileSystemItem)
        {
            // Null and restricted-type items are refused before any query runs.
            if (fileSystemItem == null || fileSystemItem.IsRestrictedType())
                return false;

            // Only Torlaro objects need an edit security row for their ObjectId; every other
            // unrestricted item is editable.
            return fileSystemItem.IsTorlaroObject() ? _dbContext.BitEditSecurities.Any(sec => sec.Objectid == fileSystemItem.ObjectId) : true;
        }

        /// <summary>
        /// Determines whether the specified <see cref="FileSystemItem"/> can be viewed
        /// </summary>
        /// <param name="fileSystemItem">The item to view</param>
        /// <returns></returns>
        public bool CanViewItem(FileSystemItem fileSystemItem)
        {
            if (fileSystemItem == null)
                return false;

            // Both conditions must hold: a Torlaro object needs a view row for itself, and any
            // item with a parent needs a view row for that parent. For example, a plain item under
            // parent P is visible only if P has a view row.
            return (!fileSystemItem.IsTorlaroObject() || _dbContext.BitViewSecurities.Any(sec => sec.Objectid == fileSystemItem.ObjectId))
                && (!fileSystemItem.ParentObjectId.HasValue || _dbContext.BitViewSecurities.Any(sec => sec.Objectid == fileSystemItem.ParentObjectId));
        }

        /// <summary>
        /// Determine if a <see cref="FileSystemItem"/> can be deleted
        /// </summary>
        /// <param name="fileSystemItem">The item to delete</param>
        public bool CanDeleteItem(FileSystemItem fileSystemItem)
        {
            // Only an item with an ObjectId is checked against the delete rows; in every other
            // case the result is true.
            return fileSystemItem == null || fileSystemItem.ObjectId == null || _dbContext.BitDeleteSecurities.Any(sec => sec.Objectid == fileSystemItem.ObjectId);
        }

        /// <summary>
        /// Determines whether the parent <see cref="BitObject"/> can be changed for the target item specified by <paramref name="targetItemObjectId"/>
        /// </summary>
        /// <param name="targetItemObjectId">The <see cref="BitObject.ObjectId"/> of the target item</param>
        /// <returns></returns>
        public bool CanChangeRelationship(Guid targetItemObjectId)
        {
            // Guid.Empty is accepted without a query; any other id needs a relate security row.
            return targetItemObjectId == Guid.Empty || _dbContext.BitRelateSecurities.Any(sec => sec.Objectid == targetItemObjectId);
        }

        /// <summary>
        /// Determines whether the paret <see cref="BitObject"/> can be changed between two parents for the target item specified by <paramref name="targetItemObjectId"/>
        /// </summary>
        /// <param name="targetItemObjectId">The <see cref="BitObject.ObjectId"/> of the target item</param>
        /// <param name="currentParentObjectId">The <see cref="BitObject.ObjectId"/> of the target item's current parent item</param>
        /// <param name="destinationParentObjectId">The <see cref="BitObject.ObjectId"/> of the target item's intended parent item</param>
        /// <returns></returns>
        public bool CanChangeRelationship(Guid targetItemObjectId, Guid currentParentObjectId, Guid destinationParentObjectId)
        {
            // Keeping the same parent is always allowed without a query. Otherwise the current
            // parent, the destination and the target each need relate rights, checked in that
            // order and stopping at the first refusal.
            return currentParentObjectId == destinationParentObjectId || (CanChangeRelationship(currentParentObjectId) && CanChangeRelationship(destinationParentObjectId) && CanChangeRelationship(targetItemObjectId));
        }

        /// <summary>
        /// Retreives an <see cref="IEnumerable{T}"/> of <see cref="FileSystemItem"/> containing the items that would be moved as the result of moving the item specified by <paramref name="virtualPath"/>
        /// </summary>
        /// <param name="virtualPath">The path (excluding base url and file directory) of the item to move</param>
        /// <returns></returns>
        public IEnumerable<FileSystemItem> GetMoveRestrictedItems(string virtualPath)
        {
            // The context decides which items are restricted; this service adds no filtering of
            // its own.
            return _dbContext.GetMoveRestrictedItems(virtualPath);
        }
    }
}
