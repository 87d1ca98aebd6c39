/*
 * Declares the file explorer contract for browsing, searching and changing folders and files in a
 * collection. Items are addressed either by a virtual path string or by a numeric item id, and
 * many operations come in both forms, with list variants that take several paths or ids at once.
 * Most operations return a FileExplorerResponse, while downloads return a FileExplorerDownload.
 * Other members link items to object ids and object types, including client portal copies of
 * original items.
 */
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;
namespace Domain {
    public interface IFileExplorerService {

        /// <summary>
        /// Search within the user's current collection path
        /// </summary>
        /// <param name="currentCollectionPath">only loop over files withing this path</param>
        /// <param name="searchString">Search Value provided</param>
        List<FileExplorerItem> QuickSearch(string currentCollectionPath, string searchString);

        FileExplorerItem FindMappedTypeFolder(int objectType);
        FileExplorerResponse GetClientPortalCopyByOriginalObjectId(Guid objectId);
        /// <summary>
        /// Both arguments default to null, so callers may omit either one.
        /// </summary>
        FileExplorerResponse GetCollectionItems(string targetPath = null, string specified = null);
        FileExplorerResponse AutoGenerateFolder(Guid objectId);
        FileExplorerResponse AssociateDocuments(string collectionPath, List<DocumentsFile> documentFiles);
        FileExplorerResponse AssociateExistingFolder(string folderPath, int objType, Guid objId);
        FileExplorerResponse UpdateRelatedItemId(long portalCopyItemId, long originalItemId);
        FileExplorerResponse UpdateItemName(long itemId, string newName);
        FileExplorerResponse CreateFolder(string collectionPath, string folderName);
        FileExplorerResponse CreateFolder(long collectionItemId, string folderName);
        /// <summary>
        /// objType defaults to null, so a top-level folder can be created without an object type.
        /// </summary>
        FileExplorerResponse CreateTopLevelFolder(string folderName, int? objType = null);
        FileExplorerResponse CopyItem(string originPath, string destinationCollectionPath);
        FileExplorerResponse CopyItemList(string destinationCollectionPath, List<string> itemPaths);
        FileExplorerResponse MoveItem(string originPath, string destinationCollectionPath);
        FileExplorerResponse MoveItemList(string destinationCollectionPath, List<string> itemPaths);
        FileExplorerResponse RenameItem(long itemId, string newName);
        FileExplorerResponse RenameItem(string itemPath, string newName);
        FileExplorerResponse DeleteItem(string itemPath);
        FileExplorerResponse DeleteItem(long itemId);
        FileExplorerResponse DeleteItemList(long[] itemIds);
        FileExplorerResponse DeleteItemList(string[] itemPaths);
        /// <summary>
        /// Both flags default to false, so callers pass them only when they want overwriting or a
        /// client portal copy.
        /// </summary>
        FileExplorerResponse Upload(string collectionPath, MesaFile uploadedFile, bool overwriteExisting = false, bool isClientPortalCopy = false);
        /// <summary>
        /// The token is nullable, so a caller may unlock without one.
        /// </summary>
        FileExplorerResponse UnlockFile(string path, Guid? token);
        FileExplorerDownload Download(string targetItemPath);
        FileExplorerDownload DownloadArchive(List<string> filePathList);
        /// <summary>
        /// getClientPortalCopy defaults to false, and callers set it to ask for the client portal
        /// copy's object id.
        /// </summary>
        Guid GetObjectIdFromPath(string path, bool getClientPortalCopy = false);
        Guid GetObjectParentId(string path);
        /// <summary>
        /// The flag defaults to false, and callers set it when the item is a client portal copy and
        /// they want the original's object id.
        /// </summary>
        Guid GetObjectIdFromItemId(long itemId, bool getOriginalIdForClientPortalCopy = false);
        long GetItemIdFromObjectId(Guid objectId);
        bool IsUniqueVirtualPath(string folder, string filename);
    }
}
