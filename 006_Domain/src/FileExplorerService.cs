/*
 * Turns file-explorer requests (browse, search, create, copy, move, rename, delete, upload,
 * download, associate) into calls on a file-system data service that keeps item records keyed by
 * virtual path. It then mirrors the effect on physical files under a root disk directory. The
 * constructors choose that root and build the data service, and every public method then goes
 * through it. Item-list results from paste and rename are gathered in the shared
 * _currentFileExplorerResponse field: GetCollectionItems replaces it, while paste and rename
 * append to it or swap in an error. One instance can therefore carry items over from an earlier
 * call. New paths are made unique by probing ItemExists and incrementing an ordinal suffix until a
 * free path is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using Models;
using MesaUtilities;
using Torlaro.FileSystem.Data;
using Domain.GalreTec;

namespace Domain
{
    /// <summary>
    /// Most failures are reported as FileExplorerResponse objects with a status code and message;
    /// disk reads and writes here have no exception handling of their own.
    /// </summary>
    public class FileExplorerService : IFileExplorerService
    {
        /// <summary>
        /// Every item lookup and record change goes through this service; both constructors set it.
        /// </summary>
        private readonly IFileSystemDataService _dataService;
        /// <summary>
        /// Only the configuration-based constructor sets this, so it stays null when the service is
        /// built from a user id and connection string.
        /// </summary>
        private readonly IFileSystemUserService _userService;
        /// <summary>
        /// Shared between calls: GetCollectionItems replaces it, AppendItemToResponse creates it if
        /// null and adds items, and PasteItemList replaces it with an error response on failure.
        /// </summary>
        private FileExplorerResponse _currentFileExplorerResponse;
        /// <summary>
        /// Root directory for physical files; relative disk paths from the data service are
        /// combined onto it. Each constructor may replace this default.
        /// </summary>
        private readonly string _fileDirectory = @"C:\CB Files\Attachments";

        /// <summary>
        /// A null or empty fileDirectory keeps the default root; the data service is bound directly
        /// to the user id and connection string.
        /// </summary>
        public FileExplorerService(Guid userId, string connectionString, string fileDirectory = "")
        {
            if (!string.IsNullOrEmpty(fileDirectory))
                _fileDirectory = fileDirectory;

            _dataService = new FileSystemDataService(userId, connectionString);
        }

        /// <summary>
        /// The order matters: the config directory is normalized and written back into the caller's
        /// options object, the user session is loaded, and only then is the data service built from
        /// that user service. The disk root comes from the loaded server configuration.
        /// </summary>
        public FileExplorerService(UserData userData, ServerConfigOptions serverConfigOptions)
        {
            serverConfigOptions.ServerConfigDirectory = FileSystemUtilities.GetServerConfigDirectory(serverConfigOptions.ServerConfigDirectory);

            var serverConfigService = new ServerConfigService(ServerConfig.Load(serverConfigOptions.ServerConfigDirectory), serverConfigOptions);
            _userService = new FileSystemUserService(serverConfigService);
            _userService.GetUserSession(userData.SessionId, userData.UserId);
            _dataService = new FileSystemDataService(_userService);

            _fileDirectory = serverConfigService.GetFileDirectory();
        }

        /// <summary>
        /// The data service takes the search string first and the collection path second, the
        /// reverse of this method's parameters.
        /// </summary>
        public List<FileExplorerItem> QuickSearch(string currentCollectionPath, string searchString)
        {
            return _dataService.QuickSearch(searchString, currentCollectionPath).Select(item => item.ToFileExplorerItem()).ToList();
        }

        /// <summary>
        /// Takes the first system folder whose ObjectType equals objectType, and returns null when
        /// none matches.
        /// </summary>
        public FileExplorerItem FindMappedTypeFolder(int objectType)
        {
            FileExplorerItem fileExplorerItem = null;
            var mappedTypeItem = _dataService.FilterItems(item => item.ItemType == FileSystemItemType.SystemFolder && item.ObjectType == objectType).FirstOrDefault();
            if (mappedTypeItem != null)
                fileExplorerItem = mappedTypeItem.ToFileExplorerItem();

            return fileExplorerItem;
        }

        /// <summary>
        /// Starts a fresh shared response for targetPath, so items appended by earlier paste or
        /// rename calls are dropped here.
        /// </summary>
        public FileExplorerResponse GetCollectionItems(string targetPath = null, string specified = null)
        {
            _currentFileExplorerResponse = new FileExplorerResponse { CurrentFolderPath = targetPath };

            var children = _dataService.GetCollectionItemsWithChildren(targetPath, specified);

            //exclude hidden from interface/responses
            _currentFileExplorerResponse.Items = children.Where(item => !item.IsHiddenFile()).Select(item => item.ToFileExplorerItem()).ToList();
            return _currentFileExplorerResponse;
        }

        /// <summary>
        /// For example, if "/origin/folder" already exists, the folder is created at
        /// "/origin/folder(1)". The response's FileName is still the folderName as passed, and only
        /// VirtualPath shows the suffixed path.
        /// </summary>
        public FileExplorerResponse CreateFolder(string collectionPath, string folderName)
        {
            var createPath = CombineUniqueVirtualPath(collectionPath, folderName);
            var actionResult = _dataService.CreateItem(createPath);

            return FinalizeCreateFolderResponse(folderName, actionResult);
        }

        /// <summary>
        /// Resolves a path to an object id and returns Guid.Empty when nothing is found.
        /// </summary>
        public Guid GetObjectIdFromPath(string path, bool getClientPortalCopy = false)
        {
            var objId = Guid.Empty;
            var item = _dataService.GetItem(path);
            if (item != null)
            {
                // Get Client Portal Copy Flag
                if (item.IsClientPortalCopy.ParseBoolean() && getClientPortalCopy)
                {
                    // If Client Portal Copy, get Original
                    if (item.RelatedItemId.HasValue)
                    {
                        // When the item is a client portal copy with a related item, only the
                        // related item's ObjectId is returned; the copy's own ObjectId is never
                        // used as a fallback in this branch. A client portal copy with no
                        // RelatedItemId falls through to its own ObjectId below.
                        var relatedItem = _dataService.GetItem(item.RelatedItemId.Value);
                        if (relatedItem != null && relatedItem.ObjectId.HasValue)
                            return relatedItem.ObjectId.Value;

                        return objId;
                    }
                }

                if (item.ObjectId.HasValue)
                    return item.ObjectId.Value;
            }

            return objId;
        }

        /// <summary>
        /// Returns Guid.Empty both when the path has no item and when the item has no parent object
        /// id.
        /// </summary>
        public Guid GetObjectParentId(string path)
        {
            var item = _dataService.GetItem(path);
            if(item != null)
            {
                if (item.ParentObjectId.HasValue)
                    return item.ParentObjectId.Value;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Retrieves the primary key of the Files tab object associated with the specified ObjectId
        /// </summary>
        /// <param name="objectId"></param>
        /// <returns></returns>
        public long GetItemIdFromObjectId(Guid objectId)
        {
            var item = _dataService.GetItem(objectId);
            // -1 stands for "no item" because item ids are otherwise positive.
            return item?.ItemId ?? -1;
        }

        /// <summary>
        /// The precedence is the reverse of GetObjectIdFromPath: the item's own non-empty ObjectId
        /// always wins, and the related original's id is used only when the item has none and the
        /// caller asks for it.
        /// </summary>
        public Guid GetObjectIdFromItemId(long itemId, bool getOriginalIdForClientPortalCopy = false)
        {
            var item = _dataService.GetItem(itemId);
            if (item != null)
            {
                var isClientPortalCopy = item.IsClientPortalCopy.ParseBoolean();
                if (item.ObjectId.HasValue)
                {
                    if (item.ObjectId.Value != Guid.Empty)
                        return item.ObjectId.Value;
                }
                // Reached only when the item's own ObjectId is null or empty.
                if (isClientPortalCopy && getOriginalIdForClientPortalCopy)
                {
                    if (item.RelatedItemId.HasValue)
                    {
                        var relatedItem = _dataService.GetItem(item.RelatedItemId.Value);
                        if (relatedItem != null)
                        {
                            if (relatedItem.ObjectId.HasValue)
                            {
                                if (relatedItem.ObjectId.Value != Guid.Empty)
                                    return relatedItem.ObjectId.Value;
                            }
                        }
                    }
                }
            }
            // Covers a missing item, a missing or empty related id, and a false flag.
            return Guid.Empty;
        }
        
        /// <summary>
        ///     Creates a new folder in the specified collection
        /// </summary>
        public FileExplorerResponse CreateFolder(long collectionItemId, string folderName)
        {
            // When collectionItemId is zero or negative, folderName is used as the whole path with
            // no uniqueness check; only the collection branch below makes the path unique.
            var createPath = folderName;

            if (collectionItemId > 0)
            {
                var relatedItem = _dataService.GetItem(collectionItemId);
 
                createPath = CombineUniqueVirtualPath(relatedItem.VirtualPath, createPath);
            }

            var actionResult = _dataService.CreateItem(createPath);

            return FinalizeCreateFolderResponse(folderName, actionResult);
        }

        /// <summary>
        /// The data service builds the top-level path; objType, when given, is passed on for the
        /// new folder.
        /// </summary>
        public FileExplorerResponse CreateTopLevelFolder(string folderName, int? objType = null)
        {
            var action = _dataService.CreateTopLevelFolder(folderName, objType);
            return FinalizeCreateFolderResponse(folderName, action);
        }

        /// <summary>
        /// The data service builds the record from the object and returns its id. The item is then
        /// re-read so that the response reports the stored name and virtual path.
        /// </summary>
        public FileExplorerResponse AutoGenerateFolder(Guid objectId)
        {
            var newItemId = _dataService.SaveTorlaroObjectToItem(objectId);

            var item = _dataService.GetItem(newItemId);
            if (item != null)
            {
                var actionResult = FileSystemActionResult.Created(item.ItemId, item.ObjectId, item.VirtualPath);
                return FinalizeCreateFolderResponse(item.Name, actionResult);
            }

            return FileExplorerErrorResponse("There was an error creating a folder for this record");
        }

        /// <summary>
        ///     Associates an existing collection on disk with a Torlaro object
        /// </summary>
        /// <param name="folderPath">folder to create on file explorer. do not include parent folder obj. example(123) for case</param>
        /// <param name="objType">Case object type</param>
        /// <param name="objId">Case object id</param>
        /// <returns></returns>
        public FileExplorerResponse AssociateExistingFolder(string folderPath, int objType, Guid objId)
        {
            // The response's FileName is the folderPath argument as given, not just its last
            // segment.
            var action = _dataService.AssociateExistingFolder(folderPath, objType, objId);
            return FinalizeCreateFolderResponse(folderPath, action);
        }

        /// <summary>
        /// An empty origin returns an error without touching the shared response. Otherwise the
        /// shared response is returned, so it may also hold items from earlier calls on this
        /// instance.
        /// </summary>
        public FileExplorerResponse CopyItem(string originPath, string destinationCollectionPath)
        {
            if (string.IsNullOrEmpty(originPath))
                return FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.InvalidSourcePath);

            PasteItemList(destinationCollectionPath, new List<string> { originPath }, FileSystemHelper.FileExplorerAction.Copy);

            return _currentFileExplorerResponse;
        }

        /// <summary>
        /// Processing stops at the first empty path or failed paste, and items pasted before that
        /// stay pasted. With an empty list and no earlier shared response, this returns null.
        /// </summary>
        public FileExplorerResponse CopyItemList(string destinationCollectionPath, List<string> itemPaths)
        {
            PasteItemList(destinationCollectionPath, itemPaths, FileSystemHelper.FileExplorerAction.Copy);

            return _currentFileExplorerResponse;
        }

        public FileExplorerResponse MoveItem(string originPath, string destinationCollectionPath)
        {
            if (string.IsNullOrEmpty(originPath))
                return FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.InvalidSourcePath);

            PasteItemList(destinationCollectionPath, new List<string> { originPath }, FileSystemHelper.FileExplorerAction.Move);

            return _currentFileExplorerResponse;
        }

        public FileExplorerResponse MoveItemList(string destinationCollectionPath, List<string> itemPaths)
        {
            PasteItemList(destinationCollectionPath, itemPaths, FileSystemHelper.FileExplorerAction.Move);

            return _currentFileExplorerResponse;
        }

        /// <summary>
        /// Ids of zero or below get the default error. A successful rename adds the renamed item to
        /// the shared response rather than to a new one.
        /// </summary>
        public FileExplorerResponse RenameItem(long itemId, string newName)
        {
            if (itemId <= 0)
                return FileExplorerErrorResponse();

            var actionResult = _dataService.RenameItem(itemId, newName);
            if (!actionResult.ActionSuccess())
                return FileExplorerErrorResponse(actionResult.StatusDescription);

            AppendItemToResponse(itemId);

            return _currentFileExplorerResponse;
        }

        /// <summary>
        /// Looks the path up first and then renames by item id.
        /// </summary>
        public FileExplorerResponse RenameItem(string itemPath, string newName)
        {
            var item = _dataService.GetItem(itemPath);
            return RenameItem(item.ItemId, newName);
        }

        /// <summary>
        /// The record is deleted first, and then the physical file actions it reports are applied
        /// under the disk root.
        /// </summary>
        public FileExplorerResponse DeleteItem(string itemPath)
        {
            var deleteResult = DeleteSingleItem(itemPath);
            return ProcessDeleteResult(deleteResult);
        }

        public FileExplorerResponse DeleteItem(long itemId)
        {
            var deleteResult = DeleteSingleItem(itemId);
            return ProcessDeleteResult(deleteResult);
        }

        /// <summary>
        /// Every id is deleted in turn, and a failure does not stop the ones after it. The results
        /// are then folded into one response.
        /// </summary>
        public FileExplorerResponse DeleteItemList(long[] itemIds)
        {
            var fileActionResults = itemIds.Select(DeleteSingleItem).ToList();
            return ProcessDeleteResult(fileActionResults);
        }

        public FileExplorerResponse DeleteItemList(string[] itemPaths)
        {
            var fileActionResults = itemPaths.Select(DeleteSingleItem).ToList();
            return ProcessDeleteResult(fileActionResults);
        }

        /// <summary>
        /// Success returns a new, empty response rather than the shared one. A 403 maps to
        /// Unauthorized, and any other failure maps to InvalidTargetPath.
        /// </summary>
        private static FileExplorerResponse ProcessDeleteResult(FileSystemActionResult deleteResult)
        {
            if (deleteResult.ActionSuccess())
                return new FileExplorerResponse();

            return FileExplorerErrorResponse(deleteResult.StatusCode == 403 ? FileSystemHelper.FileExplorerServiceError.Unauthorized : FileSystemHelper.FileExplorerServiceError.InvalidTargetPath);
        }

        /// <summary>
        /// For example, results [ok, 403, 404] give Unauthorized, and [ok, 404] gives
        /// InvalidTargetPath. An empty list counts as success because All is true for no elements.
        /// </summary>
        private static FileExplorerResponse ProcessDeleteResult(List<FileSystemActionResult> deleteResults)
        {
            if (deleteResults.All(r => r.ActionSuccess()))
                return new FileExplorerResponse();

            var accessDenied = deleteResults.Any(r => r.StatusCode == 403);
            return FileExplorerErrorResponse(accessDenied ? FileSystemHelper.FileExplorerServiceError.Unauthorized : FileSystemHelper.FileExplorerServiceError.InvalidTargetPath);
        }

        /// <summary>
        /// Starts from a 404 response, which is returned unchanged for an empty id, an unknown
        /// original, or an original with no copy. The copy is the item whose RelatedItemId equals
        /// the original's ItemId.
        /// </summary>
        public FileExplorerResponse GetClientPortalCopyByOriginalObjectId(Guid objectId)
        {
            FileExplorerResponse response = new FileExplorerResponse() { StatusCode = 404, ErrorMessage = "Get Client Portal copy request invalid." };

            if (objectId == Guid.Empty)
                return response;

            var originalItem = _dataService.GetItem(objectId);
            if (originalItem == null) 
                return response; 

            var clientPortalCopy = _dataService.GetItemByRelatedItemId(originalItem.ItemId);
            if (clientPortalCopy != null)
            {
                response = new FileExplorerResponse
                {
                    Items =
                    {
                        new FileExplorerItem
                        {
                            FileName = Path.GetFileName(clientPortalCopy.VirtualPath),
                            VirtualPath = clientPortalCopy.VirtualPath,
                            ItemId = clientPortalCopy.ItemId
                        }
                    }
                };
            }

            return response;
        }

        /// <summary>
        /// If no record exists at collectionPath/FileName, a record is created and the bytes are
        /// written to the disk path it returns. If a record exists, the file is overwritten only
        /// when overwriteExisting is set; otherwise the PasteWouldOverride error is returned.
        /// </summary>
        public FileExplorerResponse Upload(string collectionPath, MesaFile uploadedFile, bool overwriteExisting = false, 
            bool isClientPortalCopy = false)
        {
            if (string.IsNullOrEmpty(collectionPath) || uploadedFile == null)
            {
                return new FileExplorerResponse { StatusCode = 404, ErrorMessage = "Upload request invalid." };
            }

            FileExplorerResponse response = null;
            //create full file path for /cb tab
            string incomingFileFullPath = string.Format("{0}/{1}", collectionPath, uploadedFile.FileName);
            //get existing file info(if it exists)
            FileSystemItem existingFileItem = _dataService.GetItem(incomingFileFullPath);
            //if there is no file info. we need to create the record and upload the file
            if (existingFileItem == null)
            {
                //get first available path that doesnt already exist on the server in case it already has some autonumbers attached
                string availableFilePath = EnsureUniqueVirtualPath(incomingFileFullPath);

                // The record is created before any bytes are written, so a failed create leaves
                // the disk untouched.
                var actionResult = _dataService.CreateItem(availableFilePath, false, uploadedFile.FileSize, FileSystemItemType.File, isClientPortalCopy);

                if (!actionResult.ActionSuccess())
                    return new FileExplorerResponse { StatusCode = actionResult.StatusCode, ErrorMessage = actionResult.StatusDescription };
                
                // CreateFilePath is the disk location relative to the root; without it the bytes
                // would have nowhere to go.
                if (string.IsNullOrEmpty(actionResult.ResultFileAction?.CreateFilePath))
                    return new FileExplorerResponse { StatusCode = actionResult.StatusCode, ErrorMessage = "A problem occurred while saving file metadata." };

                var fileDiskPath = Path.Combine(_fileDirectory, actionResult.ResultFileAction.CreateFilePath);
                // Missing parent directories are created before the write.
                FileSystemUtilities.VerifyPathDirectories(fileDiskPath);
                File.WriteAllBytes(fileDiskPath, uploadedFile.FileContents_Bytes);

                //if we can convert this to a virtual path without errors, update the properties table
                _dataService.UpdateWordDocumentProperties(availableFilePath, _fileDirectory).ActionSuccess();

                //build the success response
                response = new FileExplorerResponse();
                response.Items.Add(new FileExplorerItem
                {
                    FileName = Path.GetFileName(actionResult.ItemVirtualPath),
                    VirtualPath = actionResult.ItemVirtualPath, 
                    ItemId = actionResult.ItemId
                });
            }
            //if the file already exists, only overwrite if flag is set to true
            else if (overwriteExisting)
            {
                // Overwrites the existing disk file in place and keeps the record's ItemId. Size
                // and a UTC last-modified time are then updated on the record.
                var fileDiskPath = Path.Combine(_fileDirectory, existingFileItem.GetDiskPath());
                FileSystemUtilities.VerifyPathDirectories(fileDiskPath);
                File.WriteAllBytes(fileDiskPath, uploadedFile.FileContents_Bytes);
                _dataService.UpdateItemProperties(incomingFileFullPath, uploadedFile.FileSize, lastModified: DateTime.UtcNow);

                response = new FileExplorerResponse();
                response.Items.Add(new FileExplorerItem
                {
                    FileName = Path.GetFileName(incomingFileFullPath),
                    VirtualPath = incomingFileFullPath,
                    ItemId = existingFileItem.ItemId
                });
            }
            else
                response = FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.PasteWouldOverride);

            return response;
        }

        public FileExplorerResponse UnlockFile(string path, Guid? token)
        {
            // The token is passed to the data service along with the path when removing the lock.
            var result = _dataService.RemoveItemLock(path, token);
            //success if the response code is between 200 and 299
            bool success = ((result.StatusCode >= 200) && (result.StatusCode < 300));
            string errorMessage = "";
            if (!success)
                errorMessage = result.StatusDescription;

            // The status code is returned whether or not the unlock succeeded; the message is
            // empty on success.
            return new FileExplorerResponse {  StatusCode = result.StatusCode, ErrorMessage = errorMessage };
        }

        /// <summary>
        /// Each document with a non-empty Id is linked into the collection. An existing record is
        /// associated, and on a 404 a new record is created. Any other failure returns that error
        /// at once, discarding the success list, while documents handled before it stay associated.
        /// </summary>
        public FileExplorerResponse AssociateDocuments(string collectionPath, List<DocumentsFile> documentFiles)
        {
            var successResponse = new FileExplorerResponse();
            // This 404 response is returned only when the collection path, the list, or the parent
            // collection is missing.
            FileExplorerResponse response = new FileExplorerResponse() { StatusCode = 404, ErrorMessage = "Associate request invalid." };

            if (string.IsNullOrEmpty(collectionPath) || documentFiles == null)
                return response;

            FileSystemItem parentCollection = _dataService.GetItem(collectionPath);
            if (parentCollection == null)
                return response;


            // A document with an empty Id is skipped without any entry in the response.
            foreach (var file in documentFiles)
            {
                if (file.Id == Guid.Empty)
                    continue;

                //create full file path for /cb tab
                string incomingFileFullPath = string.Format("{0}/{1}", collectionPath, file.Name);


                //get first available path that doesnt already exist on the server in case it already has some autonumbers attached
                string availableFilePath = EnsureUniqueVirtualPath(incomingFileFullPath);

                // The parsed date is assigned below only when it is not DateTime.MinValue, so
                // MinValue counts as "no date".
                DateTime fileDate = file.FileDate.ParseDate();
                //construct the filesystem item record info to create
                FileSystemItem newItemToCreate = new FileSystemItem
                {
                    ObjectId = file.Id,

                    ObjectType = file.ObjectType,
                    ParentObjectId = file.LinkedToId,
                    ParentItemId = parentCollection.ItemId,
                    ItemType = FileSystemItemType.File,

                    VirtualPath = availableFilePath,
                    Name = file.Name,

                    ContentLength = file.FileSize,
                    FileExtension = Path.GetExtension(file.Name).Trim() // NOTE THIS WAS BEFORE SENDING FULLPATH. trim material needs to be removed forward if it is desired
                };

                //don't want to default dates to nulls if they're not being sent
                if (fileDate != DateTime.MinValue)
                    newItemToCreate.FileDate = fileDate;

                //dotx can have extra info after it. we dont want to save it as part of the file extension.
                if (newItemToCreate.FileExtension.Contains(" "))
                {
                    // For example, the name "form.dotx v2" gives the extension ".dotx v2", which
                    // contains a space, so the record is saved with no extension.
                    newItemToCreate.FileExtension = null;
                }

                //Attempt to associate the item
                var actionResult = _dataService.AssociateFile(newItemToCreate);

                //update successful response if action is successful
                if (actionResult.ActionSuccess())
                {
                    // The items added here have no ItemId, unlike the items in Upload's response.
                    successResponse.Items.Add(new FileExplorerItem { FileName = Path.GetFileName(actionResult.ItemVirtualPath), VirtualPath = actionResult.ItemVirtualPath });
                }
                //if it failed due to a 404, then we need to create the item instead
                else if (actionResult.StatusCode == 404)
                {
                    // On a 404 the same prepared record is created instead, with the same unique
                    // path and fields.
                    actionResult = _dataService.CreateFileSystemItemRecord(newItemToCreate);

                    if (actionResult.ActionSuccess())
                        successResponse.Items.Add(new FileExplorerItem { FileName = Path.GetFileName(actionResult.ItemVirtualPath), VirtualPath = actionResult.ItemVirtualPath });
                    else
                        return new FileExplorerResponse { StatusCode = actionResult.StatusCode, ErrorMessage = actionResult.StatusDescription };
                }
                else
                    return new FileExplorerResponse { StatusCode = actionResult.StatusCode, ErrorMessage = actionResult.StatusDescription };

            }

            return successResponse;
        }

        /// <summary>
        /// Returns null when either the record or the physical file is missing.
        /// </summary>
        public FileExplorerDownload Download(string targetItemPath)
        {
            var targetItem = _dataService.GetItem(targetItemPath);

            if (targetItem == null)
                return null;

            // The disk path is the root plus the item's relative disk path.
            var diskPathToFile = FileSystemUtilities.CombineVirtualPath(_fileDirectory, targetItem.GetDiskPath());

            if (!File.Exists(diskPathToFile))
                return null;

            //if we can convert this to a virtual path without errors, update the properties table
            _dataService.UpdateWordDocumentProperties(targetItem, _fileDirectory).ActionSuccess();

            var friendlyFileName = targetItem.GetFileName();

            var fileDownload = new FileExplorerDownload
            {
                DiskPath = diskPathToFile,
                FriendlyFileName = friendlyFileName,
                OutputStream = new FileStream(diskPathToFile, FileMode.Open, FileAccess.Read, FileShare.None)
            };

            return fileDownload;
        }

        public FileExplorerDownload DownloadArchive(List<string> filePathList)
        {
            // Collections are dropped, so only file entries go into the archive.
            var targetItems = filePathList.Select(targetItemPath => _dataService.GetItem(targetItemPath)).Where(targetItem => !targetItem.IsCollection()).ToList();

            //name the zip file for easier end user download
            var zipName = Regex.Replace(FileSystemUtilities.GetParentCollectionPath(filePathList[0]).Replace("/", "_"), @"[^0-9a-zA-Z_]+", "");

            //Let's generate a friendly filename here so we don't have to update the way we get filenames from FileExplorerDownload
            var friendlyFileName = $"TorlaroFilePackage-{zipName}-{DateTime.Now:s}.zip";

            var fileDownload = new FileExplorerDownload
            {
                FriendlyFileName = friendlyFileName,
                OutputStream = new MemoryStream()
            };

            // leaveOpen is true so the MemoryStream survives the archive's disposal, which writes
            // the zip's closing directory into the stream.
            using (var archive = new ZipArchive(fileDownload.OutputStream, ZipArchiveMode.Create, true))
            {
                foreach (var targetItem in targetItems)
                {
                    var diskPathToFile = FileSystemUtilities.CombineVirtualPath(_fileDirectory, targetItem.GetDiskPath());
                    var fileName = targetItem.GetFileName();

                    archive.CreateEntryFromFile(diskPathToFile, fileName);
                }
            }

            // The stream is rewound after the archive is closed so the caller reads the whole zip
            // from the start.
            fileDownload.OutputStream.Seek(0, SeekOrigin.Begin);

            return fileDownload;
        }

        /// <summary>
        /// On success, DateModified is the local current time rather than a value from the record,
        /// and FileName is the name the caller passed.
        /// </summary>
        private static FileExplorerResponse FinalizeCreateFolderResponse(string folderName, FileSystemActionResult actionResult)
        {
            if (actionResult.ActionSuccess())
                return new FileExplorerResponse
                {
                    Items = new List<FileExplorerItem>
                    {
                        new FileExplorerItem
                        {
                            FileName = folderName,
                            FileType = "Folder",
                            DateModified = DateTime.Now,
                            VirtualPath = actionResult.ItemVirtualPath
                        }
                    }
                };

            return FileExplorerErrorResponse(actionResult.StatusDescription);
        }

        /// <summary>
        /// Both items must exist; the copy's RelatedItemId is then set to the original and saved.
        /// Either lookup failing returns the 404 response.
        /// </summary>
        public FileExplorerResponse UpdateRelatedItemId(long portalCopyItemId, long originalItemId)
        {
            FileExplorerResponse response = new FileExplorerResponse() { StatusCode = 404, ErrorMessage = "Update related item request invalid." };
            var portalCopyItem = _dataService.GetItem(portalCopyItemId);
            if (portalCopyItem == null)
                return response;

            var originalItem = _dataService.GetItem(originalItemId);
            if (originalItem == null)
                return response;

            portalCopyItem.RelatedItemId = originalItemId;

            var action = _dataService.UpdateRelatedItem(portalCopyItem);
            if (!action.ActionSuccess())
                return FileExplorerErrorResponse(action.StatusDescription);
            return new FileExplorerResponse();
        }


        /// <summary>
        /// Success returns an empty response; failure returns an error carrying the data service's
        /// status description.
        /// </summary>
        public FileExplorerResponse UpdateItemName(long itemId, string newName)
        {
            FileExplorerResponse response = new FileExplorerResponse() { StatusCode = 404, ErrorMessage = "Update item name request invalid." };
            var action = _dataService.UpdateItemName(itemId, newName);
            if (!action.ActionSuccess())
                return FileExplorerErrorResponse(action.StatusDescription);
            return new FileExplorerResponse();
        }

        /// <summary>
        /// Pastes each path into destinationCollectionPath under its own file name. Results go into
        /// the shared response, and the loop stops at the first empty path or failed action,
        /// leaving earlier pastes in place.
        /// </summary>
        private void PasteItemList(string destinationCollectionPath, IEnumerable<string> itemPaths, FileSystemHelper.FileExplorerAction fileExplorerAction)
        {
            foreach (var itemPath in itemPaths)
            {
                if (string.IsNullOrEmpty(itemPath))
                {
                    _currentFileExplorerResponse = FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.InvalidSourcePath);
                    return;
                }

                var itemName = Path.GetFileName(itemPath);
                var pastePath = FileSystemUtilities.CombineVirtualPath(destinationCollectionPath, itemName);
                // Pasting an item onto its own location changes nothing; the item is only
                // reported.
                if (itemPath == pastePath)
                {
                    AppendItemToResponse(pastePath);
                    continue;
                }

                var pasteWouldOverride = false;
                // Check if this path has been taken or not, if it has we need to check what to do if overwrite flag tells us no

                if (!IsUniqueVirtualPath(pastePath))
                {
                    pasteWouldOverride = true;
                }
                else
                {
                    // Ensure the paste path is unique , i.e. in cases where the overwrite flag from user trying to paste as duplicate as name.
                    pastePath = EnsureUniqueVirtualPath(pastePath);
                }

                var actionResult = new FileSystemActionResult();

                if (fileExplorerAction == FileSystemHelper.FileExplorerAction.Move)
                {
                    // Overwrite handling for moves is left to the data service through the
                    // override flag.
                    actionResult = _dataService.MoveItem(itemPath, pastePath, pasteWouldOverride);
                }
                else if (fileExplorerAction == FileSystemHelper.FileExplorerAction.Copy)
                {
                    if (pasteWouldOverride)
                    {
                        // Here is where we change the copy to an overwrite
                        var originalItem = _dataService.GetItem(itemPath);
                        var destinationItem = _dataService.GetItem(pastePath);

                        // Both items exist at this point: the source is being pasted, and the
                        // destination was found by ItemExists.
                        var sourcePhysicalPath = Path.Combine(_fileDirectory, originalItem.GetDiskPath());
                        var destinationPhysicalPath = Path.Combine(_fileDirectory, destinationItem.GetDiskPath());

                        using (FileStream fs = new FileStream(sourcePhysicalPath, FileMode.Open))
                        {
                            int bytes = (int)fs.Length;
                            byte[] stuff = new byte[bytes];
                            fs.Read(stuff, 0, bytes);
                            // The destination's bytes are replaced, and its record keeps its
                            // ItemId; only size and modified time are updated.
                            File.WriteAllBytes(destinationPhysicalPath, stuff);
                            _dataService.UpdateItemProperties(pastePath, bytes, lastModified: DateTime.UtcNow);
                            actionResult = FileSystemActionResult.Overwritten(destinationItem.ItemId, destinationItem.ObjectId, destinationItem.VirtualPath);
                        }
                    }
                    else
                    {
                        // The data service creates the record and reports both the new disk path
                        // and the source disk path for the physical copy.
                        actionResult = _dataService.CopyItem(itemPath, pastePath);
                        if (actionResult.ActionSuccess())
                        {
                            //T-41376 #3 Make sure directories are created, even if the file doesn't exist yet
                            var destinationFilePath = Path.Combine(_fileDirectory, actionResult.ResultFileAction.CreateFilePath);
                            FileSystemUtilities.VerifyPathDirectories(destinationFilePath);
                            //copy the physical file as well as the virtual path
                            using (FileStream fs = new FileStream(Path.Combine(_fileDirectory, actionResult.ResultFileAction.CopySourceFilePath), FileMode.Open))
                            {
                                int bytes = (int)fs.Length;
                                byte[] stuff = new byte[bytes];
                                fs.Read(stuff, 0, bytes);
                                File.WriteAllBytes(destinationFilePath, stuff);
                            }
                            //if we can convert this to a virtual path without errors, update the properties table
                            _dataService.UpdateWordDocumentProperties(actionResult.ItemVirtualPath, _fileDirectory);
                        }
                    }
                }

                // On failure, the shared response is replaced with the error, so items appended
                // earlier in this call are no longer returned.
                if (!actionResult.ActionSuccess())
                {
                    _currentFileExplorerResponse = FileExplorerErrorResponse(actionResult.StatusDescription);
                    return;
                }

                AppendItemToResponse(pastePath);
            }
        }

        /// <summary>
        /// Unknown ids add nothing.
        /// </summary>
        private void AppendItemToResponse(long itemId)
        {
            var responseItem = _dataService.GetItem(itemId);
            if (responseItem == null)
                return;

            AppendItemToResponse(responseItem);
        }

        /// <summary>
        /// Unknown paths add nothing.
        /// </summary>
        private void AppendItemToResponse(string itemPath)
        {
            var responseItem = _dataService.GetItem(itemPath);
            if (responseItem == null)
                return;

            AppendItemToResponse(responseItem);
        }

        /// <summary>
        /// Creates the shared response if needed, using the item's parent path as the current
        /// folder. Then it adds the item.
        /// </summary>
        private void AppendItemToResponse(FileSystemItem responseItem)
        {
            if (responseItem == null)
                return;

            if (_currentFileExplorerResponse == null)
            {
                _currentFileExplorerResponse = new FileExplorerResponse
                {
                    CurrentFolderPath = FileSystemUtilities.GetFixedDirectoryName(responseItem.VirtualPath)
                };
            }

            var hasLinkedTab = false;
            // Only collections are checked for child folders of the listed types; files always
            // report false.
            if (responseItem.IsCollection())
            {
                hasLinkedTab = _dataService.ItemHasChildren(responseItem.ItemId, FileSystemItemType.SystemFolder, FileSystemItemType.Folder, FileSystemItemType.Undefined);
            }

            _currentFileExplorerResponse.Items.Add(responseItem.ToFileExplorerItem(hasLinkedTab));
        }

        private FileSystemActionResult DeleteSingleItem(string itemPath)
        {
            // The data service's result carries the physical file actions, which are applied to
            // disk after the record change.
            var action = _dataService.DeleteItem(itemPath);
            FileSystemUtilities.ProcessPhysicalFileActions(action, _fileDirectory);

            return action;
        }

        private FileSystemActionResult DeleteSingleItem(long itemId)
        {
            var action = _dataService.DeleteItem(itemId);
            FileSystemUtilities.ProcessPhysicalFileActions(action, _fileDirectory);

            return action;
        }

        private static FileExplorerResponse FileExplorerErrorResponse(string errorMessage)
        {
            // Delegates to the shared helper so the error shape matches other file-system
            // services.
            return FileSystemHelper.FileExplorerErrorResponse(errorMessage);
        }

        private static FileExplorerResponse FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError errorType = FileSystemHelper.FileExplorerServiceError.Default)
        {
            return FileSystemHelper.FileExplorerErrorResponse(errorType);
        }

        /// <summary>
        ///     Gets the next directory path
        ///     ex. existingPath = "/origin/folder", output = "/origin/folder(1)"
        /// </summary>
        /// <param name="virtualPath"></param>
        /// <returns></returns>
        private string EnsureUniqueVirtualPath(string virtualPath)
        {
            //while the new potential virtual path already exists, keep trying to create a different path
            string newPath = virtualPath;
            while (_dataService.ItemExists(newPath))
            {
                virtualPath = FileSystemUtilities.IncrementOrdinalFilePath(newPath);
                newPath = virtualPath;
            }

            return newPath;
        }

        private bool IsUniqueVirtualPath(string virtualPath)
        {
            // A path is unique when no item exists at it.
            return !_dataService.ItemExists(virtualPath);
        }

        /// <summary>
        /// Public form that joins folder and filename first, using the same combining rule as
        /// pastes.
        /// </summary>
        public bool IsUniqueVirtualPath(string folder, string filename)
        {
            var virtualPath = FileSystemUtilities.CombineVirtualPath(folder, filename);
            return !_dataService.ItemExists(virtualPath);
        }

        private string CombineUniqueVirtualPath(params string[] pathParts)
        {
            // Joins the parts and then applies the same ordinal increment as
            // EnsureUniqueVirtualPath.
            var combinedVirtualPath = FileSystemUtilities.CombineVirtualPath(pathParts);
            return EnsureUniqueVirtualPath(combinedVirtualPath);
        }
    }
}
