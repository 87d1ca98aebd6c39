/*
 * Declares the operations callers use on file system items. Lookups return items or sequences of
 * items. Every change returns a FileSystemActionResult, whose status code and child results tell
 * the caller how it went. An item can be named by virtual path, by item id or by object id, and
 * the overloads choose among these.
 */
using System;
using System.Collections.Generic;

namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// Reads and changes the items of the document file system. Implemented by <see cref="FileSystemDataService"/>.
    /// </summary>
    public interface IFileSystemDataService
    {
        /// <summary>
        /// The three lookups work by path, object id or item id, and the path overload defaults to
        /// an empty path.
        /// </summary>
        FileSystemItem GetItem(string path = "");

        FileSystemItem GetItem(Guid objectId);

        FileSystemItem GetItem(long itemId);

        FileSystemItem GetItemByRelatedItemId(long relatedItemId);

        bool ItemExists(string path = "");

        /// <summary>
        /// childTypes is a params array, so callers may pass none, one or several item types.
        /// </summary>
        bool ItemHasChildren(long itemId, params int[] childTypes);

        /// <summary>
        /// The paging arguments start and take default to 1 and -1, the same defaults as the
        /// database context's method of the same name.
        /// </summary>
        IEnumerable<FileSystemItemWithChildren> GetCollectionItemsWithChildren(string path = "", string specified = "", int start = 1, int take = -1);

        List<FileSystemItem> QuickSearch(string searchString, string parentCollectionPath = "", bool deepSearch = true);

        /// <summary>
        /// Takes a plain delegate rather than an expression, so the filter runs as ordinary code
        /// over FileSystemItem objects.
        /// </summary>
        IEnumerable<FileSystemItem> FilterItems(Func<FileSystemItem, bool> whereClause);

        /// <summary>
        /// Creates the item at <paramref name="path"/>; called with the path alone it creates a folder.
        /// </summary>
        FileSystemActionResult CreateItem(string path, bool isCollection = true, long contentLength = 0, int itemType = -1, bool isClientPortalCopy = false);

        FileSystemActionResult AssociateFile(FileSystemItem fileSystemItem);

        FileSystemActionResult CreateFileSystemItemRecord(FileSystemItem fileSystemItem);

        FileSystemActionResult CreateTopLevelFolder(string path, int? objectType = null);

        FileSystemActionResult AssociateExistingFolder(string path, int objectType, Guid objectId);

        FileSystemActionResult UpdateItemProperties(string path, long? contentLength = null, DateTime? dateCreated = null, DateTime? lastModified = null, DateTime? dateLastAccessed = null, int? fileAttributes = null);

        FileSystemActionResult UpdateWordDocumentProperties(string virtualPath, string fileDirectory);

        FileSystemActionResult UpdateWordDocumentProperties(FileSystemItem fileSystemItem, string fileDirectory);

        FileSystemActionResult UpdateRelatedItem(FileSystemItem fileSystemItem);

        FileSystemActionResult UpdateItemName(long itemId, string newName);

        int SaveTorlaroObjectToItem(Guid objectId, long? parentItemId = null);

        FileSystemActionResult CopyItem(string originPath, string destinationPath, bool infiniteDepth = true, bool overwriteExisting = false);

        FileSystemActionResult RenameItem(long itemId, string newName);

        FileSystemActionResult MoveItem(string originPath, string destinationPath, bool overwriteExisting = false);

        FileSystemActionResult DeleteItem(string itemPath);

        /// <summary>
        /// The id overload can carry a lock token, which the path overload cannot.
        /// </summary>
        FileSystemActionResult DeleteItem(long itemId, Guid? lockToken = null);

        /// <summary>
        /// The lock is named by path together with the token, which may be null.
        /// </summary>
        FileSystemActionResult RemoveItemLock(string path, Guid? token);
    }
}
