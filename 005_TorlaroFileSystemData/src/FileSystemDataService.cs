/*
 * Stores a virtual file tree as database rows looked up by a path-derived Guid, and reports each
 * operation as a FileSystemActionResult that carries a status code and, when disk work is needed,
 * a PhysicalFileAction for the caller to perform. Reads pass through the permission service, which
 * returns null for items the user may not view. Writes either edit tracked entities and call
 * SaveChanges, or call procedures on the context. Most creates, moves and updates then push the
 * item to its linked object through SaveItemToTorlaroObject. Deletes recurse from the leaves up
 * and hand object ids to a process-wide queue that one background task drains.
 */
using Torlaro.FileSystem.Data.Models;
using MesaUtilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// Each instance is tied to one user id and one context for its whole life. The only state
    /// shared between instances is the set of static delete-queue fields in the Word Add-in region.
    /// </summary>
    public class FileSystemDataService : IFileSystemDataService
    {
        #region --- Variables ---
        /// <summary>
        /// This one context serves every read and write in the instance. Entities loaded with
        /// tracking are persisted by a later SaveChanges on it, so every method that edits and
        /// saves loads its item through a tracked overload.
        /// </summary>
        private readonly IFileSystemDbContext _dbContext;
        /// <summary>
        /// Only the first constructor sets this. The second leaves it null, and RemoveItemLock then
        /// treats the caller as a non-admin.
        /// </summary>
        private readonly IFileSystemUserService _userService;

        /// <summary>
        /// Built from the same user id and context as this service, so its view, edit and
        /// relationship checks see the same data.
        /// </summary>
        private readonly IFileSystemPermissionService _permissionService;

        /// <summary>
        /// Stamped on locks, error rows, traces and SaveItemToObject calls. IsLocked compares it
        /// against LockedById to recognise the caller's own lock.
        /// </summary>
        private readonly Guid? _currentUserId;

        /// <summary>
        /// CopySingleItem sets this when a copy throws. CopyCollectionItemsRecursive checks it
        /// after each copy and stops copying further items once it is true.
        /// </summary>
        private bool _dependencyFailed;
        /// <summary>
        /// Kept after construction so that ValidateDeleteContext can build a second connection
        /// string from it for the delete context.
        /// </summary>
        public string ConnectionString { get; private set; }

        #endregion

        #region --- Constructors ---

        /// <summary>
        /// The order matters here: the connection string must be read before the context is built,
        /// and the user id comes from the current session before the permission service is created
        /// with it.
        /// </summary>
        public FileSystemDataService(IFileSystemUserService userService)
        {
            this._userService = userService;
            ConnectionString = this._userService.GetUserConnectionString();
            _dbContext = new FileSystemDbContext(ConnectionString);
            _currentUserId = _userService.CurrentSession.UserId;
            _permissionService = new FileSystemPermissionService(_currentUserId, _dbContext);
        }

        /// <summary>
        /// Used when no user service is available. Because _userService stays null, admin status
        /// can never be established, so RemoveItemLock treats the caller as a non-admin.
        /// </summary>
        public FileSystemDataService(Guid userId, string connectionString)
        {
            ConnectionString = connectionString;
            _dbContext = new FileSystemDbContext(ConnectionString);
            _currentUserId = userId;
            _permissionService = new FileSystemPermissionService(_currentUserId, _dbContext);
        }

        #endregion

        #region --- GetItem Methods ---

        /// <summary>
        /// The default empty path returns null from the private overload without querying the
        /// database, so GetItem() with no argument finds nothing.
        /// </summary>
        public FileSystemItem GetItem(string path = "")
        {
            return GetItem(path, true);
        }

        /// <summary>
        /// Loads without tracking and gives null in two cases: no row matches, or CanViewItem
        /// refuses the row. Callers cannot tell these two cases apart.
        /// </summary>
        public FileSystemItem GetItemById(long itemId)
        {
            var targetItem =
                _dbContext.FileSystemItems.AsNoTracking().FirstOrDefault(item => item.ItemId == itemId);
            if (!_permissionService.CanViewItem(targetItem))
            {
                return null;
            }
            return targetItem;
        }

        /// <summary>
        /// The path is hashed as given, without trimming, so "a/b" and "/a/b" reach
        /// fn_GetFileSystemGuid as different strings. Pass noTracking false when the caller will
        /// edit the result and call SaveChanges.
        /// </summary>
        private FileSystemItem GetItem(string path, bool noTracking)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            var pathGuid = GetFileSystemGuid(path);

            FileSystemItem targetItem = noTracking
                ? _dbContext.FileSystemItems.AsNoTracking().FirstOrDefault(item => item.PathGuid == pathGuid)
                : _dbContext.FileSystemItems.FirstOrDefault(item => item.PathGuid == pathGuid);

            if (!_permissionService.CanViewItem(targetItem))
            {
                return null;
            }
            return targetItem;
        }

        public FileSystemItem GetItem(Guid objectId)
        {
            return GetItem(objectId, true);
        }

        /// <summary>
        /// Same shape as the path overload, but matches on ObjectId, which links a row to its
        /// Torlaro object. The first matching row is returned.
        /// </summary>
        private FileSystemItem GetItem(Guid objectId, bool noTracking)
        {
            FileSystemItem targetItem = noTracking
                ? _dbContext.FileSystemItems.AsNoTracking().FirstOrDefault(item => item.ObjectId == objectId)
                : _dbContext.FileSystemItems.FirstOrDefault(item => item.ObjectId == objectId);

            if (!_permissionService.CanViewItem(targetItem))
            {
                return null;
            }

            return targetItem;
        }

        public FileSystemItem GetItem(long itemId)
        {
            return GetItem(itemId, true);
        }

        /// <summary>
        /// The parameter is nullable so that ItemExists can pass its value through. A null id
        /// compares as no match in the query.
        /// </summary>
        private FileSystemItem GetItem(long? itemId, bool noTracking)
        {
            FileSystemItem targetItem = noTracking
                ? _dbContext.FileSystemItems.AsNoTracking().FirstOrDefault(item => item.ItemId == itemId)
                : _dbContext.FileSystemItems.FirstOrDefault(item => item.ItemId == itemId);

            if (!_permissionService.CanViewItem(targetItem))
            {
                return null;
            }
            return targetItem;
        }

        public FileSystemItem GetItemByRelatedItemId(long relatedItemId)
        {
            return GetItemByRelatedItemId(relatedItemId, true);
        }

        /// <summary>
        /// Returns the first row whose RelatedItemId matches, subject to the same view check as the
        /// other lookups.
        /// </summary>
        private FileSystemItem GetItemByRelatedItemId(long? relatedItemId, bool noTracking)
        {
            FileSystemItem targetItem = noTracking
                ? _dbContext.FileSystemItems.AsNoTracking().FirstOrDefault(item => item.RelatedItemId == relatedItemId)
                : _dbContext.FileSystemItems.FirstOrDefault(item => item.RelatedItemId == relatedItemId);

            if (!_permissionService.CanViewItem(targetItem))
            {
                return null;
            }
            return targetItem;
        }

        #endregion

        #region --- Exists Methods ---


        /// <summary>
        /// Every ItemExists overload goes through the permission-filtered GetItem. An item the user
        /// cannot view therefore reports as not existing.
        /// </summary>
        public bool ItemExists(string path = "")
        {
            return GetItem(path) != null;
        }

        /// <summary>
        /// A null id becomes 0 and is looked up as item 0.
        /// </summary>
        public bool ItemExists(long? itemId)
        {
            return GetItem(itemId.GetValueOrDefault()) != null;
        }

        public bool ItemExists(Guid objectId)
        {
            return GetItem(objectId) != null;
        }



        #endregion

        #region --- Retrieval Methods ---

        /// <summary>
        /// Id 0 short-circuits to false, which is the value the string overload passes when the
        /// path is unknown. A null or empty childTypes array counts children of any type; otherwise
        /// only children whose ItemType is in the array count.
        /// </summary>
        public bool ItemHasChildren(long itemId, params int[] childTypes)
        {
            if (itemId == 0)
            {
                return false;
            }

            if (childTypes == null || childTypes.Length == 0)
            {
                return
                    _dbContext.FileSystemItems.Any(
                        item => item.ParentItemId == itemId);
            }

            return
                _dbContext.FileSystemItems.Any(
                    item => item.ParentItemId == itemId && childTypes.Contains(item.ItemType));
        }

        /// <summary>
        /// Resolves the path straight from the item set, without the view check, and falls back to
        /// id 0 when nothing matches. For example, an unknown path gives itemId null, which becomes
        /// 0, and the method returns false.
        /// </summary>
        public bool ItemHasChildren(string virtualPath, params int[] childTypes)
        {
            var pathGuid = GetFileSystemGuid(virtualPath);

            long? itemId = _dbContext.FileSystemItems.FirstOrDefault(item => item.PathGuid == pathGuid)?.ItemId;
            return ItemHasChildren(itemId.GetValueOrDefault(), childTypes);
        }

        /// <summary>
        /// Returns -1 as a sentinel for items that are not collections, so a caller must check for
        /// it before treating the result as a count. Child types filter the same way as in
        /// ItemHasChildren.
        /// </summary>
        public int GetChildCount(FileSystemItem collectionItem, params int[] childTypes)
        {
            if (!collectionItem.IsCollection())
            {
                //Can't determine child count for non-collections
                return -1;
            }

            if (childTypes == null || childTypes.Length == 0)
            {
                return
                    _dbContext.FileSystemItems.Count(
                        item => item.ParentItemId == collectionItem.ItemId);
            }

            return
                _dbContext.FileSystemItems.Count(
                    item => item.ParentItemId == collectionItem.ItemId && childTypes.Contains(item.ItemType));
        }


        /// <summary>
        /// An empty path gives the root listing. Otherwise slashes are trimmed from both ends
        /// before hashing. An unknown path gives a null parent id, which makes the same context
        /// call as GetRootCollectionItems.
        /// </summary>
        public IEnumerable<FileSystemItem> GetCollectionItems(string path = "", bool includeParentCollection = true)
        {
            if (string.IsNullOrEmpty(path))
            {
                return GetRootCollectionItems();
            }
            path = path.Trim('/');

            var pathGuid = GetFileSystemGuid(path);

            long? parentItemId = _dbContext.FileSystemItems.FirstOrDefault(i => i.PathGuid == pathGuid)?.ItemId;

            return GetCollectionItems(parentItemId, includeParentCollection);
        }

        /// <summary>
        /// The context result can include the parent row itself. Setting includeParentCollection to
        /// false drops any row whose ItemId equals parentItemId. The filter runs lazily, when the
        /// caller enumerates.
        /// </summary>
        public IEnumerable<FileSystemItem> GetCollectionItems(long? parentItemId, bool includeParentCollection = true)
        {
            return _dbContext.GetCollectionItems(parentItemId, (int)FileSystemItemTypes.Collection).Where(item =>
            {
                if (!includeParentCollection)
                {
                    return item.ItemId != parentItemId;
                }
                return true;
            });
        }


        /// <summary>
        /// The parent row is always excluded here. The specified path loses only its trailing
        /// slashes. start and take pass straight to the context, with defaults of 1 and -1.
        /// </summary>
        public IEnumerable<FileSystemItemWithChildren> GetCollectionItemsWithChildren(string path = "", string specified = "",
            int start = 1, int take = -1)
        {
            long? parentItemId = null;
            if (!string.IsNullOrEmpty(path))
            {
                path = path.Trim('/');
                var pathGuid = GetFileSystemGuid(path);

                parentItemId = _dbContext.FileSystemItems.FirstOrDefault(i => i.PathGuid == pathGuid)?.ItemId;
            }

            if (!string.IsNullOrEmpty(specified))
            {
                specified = specified.TrimEnd('/');
            }

            return _dbContext.GetCollectionItemsWithChildren(parentItemId, (int)FileSystemItemTypes.Collection, specified, start, take).Where(item =>
            {
                return item.ItemId != parentItemId;
            });
        }

        /// <summary>
        /// A positive objectType restricts the result to collections mapped to that object type.
        /// Zero or a negative value returns every collection item.
        /// </summary>
        public IEnumerable<FileSystemItem> GetMappedCollectionItems(int objectType)
        {
            if (objectType > 0)
            {
                return
                    _dbContext.FileSystemItems.Where(
                        item => item.ItemType == (int)FileSystemItemTypes.Collection && item.ObjectType == objectType);
            }

            return
                _dbContext.FileSystemItems.Where(
                    item => item.ItemType == (int)FileSystemItemTypes.Collection);
        }

        /// <summary>
        /// Passing null as the parent id asks the context for top-level collections.
        /// </summary>
        public IEnumerable<FileSystemItem> GetRootCollectionItems()
        {
            return _dbContext.GetCollectionItems(null, (int)FileSystemItemTypes.Collection);
        }

        /// <summary>
        /// Builds a single query for root items of any type in
        /// FileSystemUtilities.CollectionItemTypes. An item is included only if it has at least one
        /// direct child whose type is also in that list.
        /// </summary>
        private IEnumerable<FileSystemItem> GetRootItemsWithChildren()
        {
            int[] collectionTypes = FileSystemUtilities.CollectionItemTypes;
            return
                _dbContext.FileSystemItems.Where(
                    i => i.ParentItemId == null && collectionTypes.Contains(i.ItemType) && _dbContext.FileSystemItems.Any(ci => ci.ParentItemId == i.ItemId && collectionTypes.Contains(ci.ItemType)));
        }

        /// <summary>
        /// Performs a prefix match on VirtualPath, sorts the paths ordinally through the query, and
        /// returns at most returnCount of them. With collectionsOnly set, only item types 0, 1 and
        /// 3 are considered.
        /// </summary>
        public List<string> AutoCompleteVirtualPath(string pathPart, bool collectionsOnly = true, int returnCount = 10)
        {
            if (collectionsOnly)
            {
                return
                    _dbContext.FileSystemItems.Where(
                        item => item.VirtualPath.StartsWith(pathPart) && (item.ItemType == 0 || item.ItemType == 1 || item.ItemType == 3)).OrderBy(item => item.VirtualPath).Select(item => item.VirtualPath).Take(returnCount).ToList();
            }

            return
                _dbContext.FileSystemItems.Where(item => item.VirtualPath.StartsWith(pathPart)).OrderBy(item => item.VirtualPath).Select(item => item.VirtualPath).Take(returnCount).ToList();
        }

        /// <summary>
        /// There are four cases. With no parent path, the search covers either the root level or
        /// everything. With a parent path, a deep search matches any item whose VirtualPath starts
        /// with that path, and a shallow search matches only direct children of the parent that
        /// GetItem resolves. In every case the name must contain the search string.
        /// </summary>
        public List<FileSystemItem> QuickSearch(string searchString, string parentCollectionPath = "", bool deepSearch = true)
        {
            if (string.IsNullOrEmpty(parentCollectionPath))
            {
                if (!deepSearch)
                {
                    return _dbContext.FileSystemItems.Where(item => item.ParentItemId == null && item.Name.Contains(searchString)).ToList();
                }

                return _dbContext.FileSystemItems.Where(item => item.Name.Contains(searchString)).ToList();
            }

            if (deepSearch)
            {
                return _dbContext.FileSystemItems.Where(item =>item.VirtualPath.StartsWith(parentCollectionPath)  && item.Name.Contains(searchString)).ToList();
            }

            FileSystemItem parentCollection = GetItem(parentCollectionPath);
            return _dbContext.FileSystemItems.Where(item => item.ParentItemId == parentCollection.ItemId && item.Name.Contains(searchString)).ToList();
        }
        /// <summary>
        /// The predicate is a compiled delegate, so Enumerable.Where is chosen rather than a query
        /// translation. Rows are read from the table and filtered in memory as the caller
        /// enumerates.
        /// </summary>
        public IEnumerable<FileSystemItem> FilterItems(Func<FileSystemItem, bool> whereClause)
        {
            return _dbContext.FileSystemItems.Where(whereClause);
        }
        #endregion

        #region --- Data Manipulation Methods ---

        #region --- --- Activation ---

        /// <summary>
        /// A missing or non-positive parent id sends itemName on as a root-level path. Otherwise
        /// the name is joined to the parent's VirtualPath. For example, parent "Clients/Acme" and
        /// name "a.txt" give "Clients/Acme/a.txt".
        /// </summary>
        public FileSystemActionResult CreateItem(string itemName, long? parentItemId, bool isCollection, long contentLength = 0, int itemType = -1, bool isClientPortalCopy = false)
        {
            if (parentItemId.GetValueOrDefault() <= 0)
            {
                return CreateItem(itemName, isCollection, contentLength, itemType);
            }
            var parentCollection = GetItem(parentItemId.GetValueOrDefault());
            var targetPath = FileSystemUtilities.CombineVirtualPath(parentCollection.VirtualPath, itemName);
            return CreateItem(targetPath, isCollection, contentLength, itemType, isClientPortalCopy);
        }

        /// <summary>
        /// Slashes and backslashes are trimmed from both ends. An explicit non-negative itemType
        /// wins; otherwise collections become Folder and everything else Link. For example,
        /// "Docs/a.txt" with isCollection false yields Name "a.txt", FileExtension ".txt" and
        /// ItemType Link, before CreateItem(FileSystemItem) applies its own type rules.
        /// </summary>
        public FileSystemActionResult CreateItem(string path, bool isCollection, long contentLength = 0, int itemType = -1, bool isClientPortalCopy = false)
        {
            if (string.IsNullOrEmpty(path))
            {
                return FileSystemActionResult.Forbidden();
            }
            path = path.Trim('/', '\\');
            var _itemType = itemType >= 0 ? itemType : isCollection
                ? (int)FileSystemItemTypes.Folder
                : (int)FileSystemItemTypes.Link;
            var fileSystemItem = new FileSystemItem
            {
                Name = System.IO.Path.GetFileName(path),
                ContentLength = contentLength,
                VirtualPath = path,
                ItemType = _itemType,
                FileExtension = isCollection ? null : System.IO.Path.GetExtension(path),
                IsClientPortalCopy = isClientPortalCopy,
            };
            return CreateItem(fileSystemItem);
        }

        /// <summary>
        /// Fills ParentItemId, VirtualPath and ParentObjectId on the item. The parent is located,
        /// in order, from the path's parent collection, from ParentItemId, or from ParentObjectId.
        /// Parents are found through the permission-filtered GetItem, so a parent the user cannot
        /// view counts as missing.
        /// </summary>
        private FileSystemActionResult PopulateParentReferences(ref FileSystemItem fileSystemItem, bool forceGenerate = false, bool forceFolder = false)
        {
            FileSystemItem parentCollection = null;
            if (!string.IsNullOrEmpty(fileSystemItem.VirtualPath))
            {
                var parentCollectionPath = FileSystemUtilities.GetParentCollectionPath(fileSystemItem.VirtualPath);
                parentCollection = GetItem(parentCollectionPath);
            }
            else if (fileSystemItem.ParentItemId != null)
            {
                parentCollection = GetItem(fileSystemItem.ParentItemId.Value);
            }
            else if (fileSystemItem.ParentObjectId != null)
            {
                parentCollection = GetItem((Guid)fileSystemItem.ParentObjectId);
            }

            // Without forceGenerate, a missing parent is a Conflict. With forceGenerate, the item
            // is created at the top level, because ParentItemId becomes null.
            if (!forceGenerate && parentCollection == null)
            {
                return FileSystemActionResult.Conflict();
            }

            var targetVirtualPath = fileSystemItem.VirtualPath;
            if (string.IsNullOrEmpty(targetVirtualPath))
            {
                targetVirtualPath = FileSystemUtilities.CombineVirtualPath(parentCollection.VirtualPath,
                                                                           fileSystemItem.GetFileName());
            }

            fileSystemItem.ParentItemId = parentCollection?.ItemId;
            fileSystemItem.VirtualPath = targetVirtualPath;
            var pathGuid = GetFileSystemGuid(targetVirtualPath);

            // An existing row with the same path Guid is a Conflict unless forceFolder is set.
            // AssociateExistingFolder sets forceFolder because the item it passes in already
            // occupies that path.
            if (_dbContext.FileSystemItems.Any(item => item.PathGuid == pathGuid) && !forceFolder)
            {
                return FileSystemActionResult.Conflict();
            }

            //If this is a valid parent object, assume it.  Otherwise get the closest parent in the tree
            if (parentCollection == null)
            {
                fileSystemItem.ParentObjectId = null;
            }
            else if (parentCollection.ValidAsParentObject())
            {
                fileSystemItem.ParentObjectId = parentCollection.ObjectId;
            }
            else
            {
                fileSystemItem.ParentObjectId = GetClosestParentObjectId(parentCollection) ?? parentCollection.ObjectId;
            }

            return FileSystemActionResult.Ok();
        }

        /// <summary>
        /// Parent references are resolved first, and that step can reject the item with Conflict.
        /// Next the item's type and identity are adjusted. The item is then inserted through the
        /// context procedure, synced to its object, and finally given a file-create action.
        /// </summary>
        public FileSystemActionResult CreateItem(FileSystemItem fileSystemItem)
        {
            FileSystemActionResult result = PopulateParentReferences(ref fileSystemItem);
            if (!result.ActionSuccess())
            {
                return result;
            }

            // Names that match the metadata templates, such as ".DS_Store" or "~$x.docx", are
            // stored with the Hidden attribute. Such items skip the object sync further down.
            bool forceHidden = MatchesMetaDataFileTemplate(fileSystemItem.VirtualPath);
            bool isClientPortalCopy = fileSystemItem.IsClientPortalCopy.ParseBoolean(false);

            if (forceHidden)
            {
                fileSystemItem.FileAttributes = (int)FileSystemFileAttributes.Hidden;
            }
            else if (isClientPortalCopy)
            {
                // A client-portal copy keeps its ObjectId and is only forced to the File type.
                fileSystemItem.ItemType = (int)FileSystemItemTypes.File;
            }
            else
            {
                //Attempting to create a new Torlaro item that does not have an existing file.
                if (!fileSystemItem.IsCollection())
                {
                    // Any other item that is not a collection always gets a fresh ObjectId, the
                    // Material object type and the File type. An ObjectId supplied by the caller
                    // is discarded; CreateFileSystemItemRecord keeps it.
                    fileSystemItem.ObjectId = Guid.NewGuid();
                    fileSystemItem.ObjectType = (int)CbObjectTypes.Material;
                    fileSystemItem.ItemType = (int)FileSystemItemTypes.File;
                }
            }

            fileSystemItem.ItemId = _dbContext.CreateItem(fileSystemItem.ObjectId, fileSystemItem.ObjectType,
                                                          fileSystemItem.ParentObjectId, fileSystemItem.ItemType,
                                                          fileSystemItem.ParentItemId, fileSystemItem.Name,
                                                          fileSystemItem.FileDate, fileSystemItem.DateCreated,
                                                          fileSystemItem.DateModified, fileSystemItem.DateLastAccessed,
                                                          fileSystemItem.VirtualPath, fileSystemItem.FileExtension,
                                                          fileSystemItem.ContentLength, fileSystemItem.FileAttributes,
                                                          isClientPortalCopy);

            // The procedure returns the new ItemId. A value of zero or below means the insert did
            // not happen, and the method reports Forbidden.
            FileSystemActionResult returnValue = FileSystemActionResult.Forbidden();
            if (fileSystemItem.ItemId <= 0)
            {
                return returnValue;
            }

            returnValue = FileSystemActionResult.Created(fileSystemItem.ItemId, fileSystemItem.ObjectId,
                                                         fileSystemItem.VirtualPath);
            //Make sure this item can be saved to Torlaro.
            if (!forceHidden && !isClientPortalCopy)
            {
                // A non-retryable SQL error in the sync replaces returnValue with an
                // InternalServerError result. ActionSuccess below then fails, so no file action is
                // attached.
                SaveItemToTorlaroObject(fileSystemItem, ref returnValue);
            }
            // Only items that are not collections get a PhysicalFileAction. Its CreateFilePath is
            // the disk path, which the caller is expected to create.
            if (returnValue.ActionSuccess() && !fileSystemItem.IsCollection())
            {
                returnValue.ResultFileAction = new PhysicalFileAction { CreateFilePath = fileSystemItem.GetDiskPath() };
            }

            return returnValue;
        }

        /// <summary>
        /// The ObjectId and ParentItemId must both be set, because they are cast and unwrapped
        /// directly. Only a procedure result of exactly 1 counts as success; anything else is
        /// reported as NotFound.
        /// </summary>
        public FileSystemActionResult AssociateFile(FileSystemItem fileSystemItem)
        {
            int success = _dbContext.AssociateItem((Guid)fileSystemItem.ObjectId, fileSystemItem.ParentItemId.Value,
                                                   fileSystemItem.VirtualPath);
            return success == 1
                       ? FileSystemActionResult.Ok(fileSystemItem.ObjectId, fileSystemItem.VirtualPath)
                       : FileSystemActionResult.NotFound();
        }

        /// <summary>
        /// Works like CreateItem(FileSystemItem) but keeps the caller's ObjectId, ObjectType and
        /// ItemType unchanged. It always passes false as the client-portal flag.
        /// </summary>
        public FileSystemActionResult CreateFileSystemItemRecord(FileSystemItem fileSystemItem)
        {
            FileSystemActionResult result = PopulateParentReferences(ref fileSystemItem);
            if (!result.ActionSuccess())
            {
                return result;
            }

            bool forceHidden = MatchesMetaDataFileTemplate(fileSystemItem.VirtualPath);

            if (forceHidden)
            {
                fileSystemItem.FileAttributes = (int)FileSystemFileAttributes.Hidden;
            }

            fileSystemItem.ItemId = _dbContext.CreateItem(fileSystemItem.ObjectId, fileSystemItem.ObjectType,
                                                          fileSystemItem.ParentObjectId, fileSystemItem.ItemType,
                                                          fileSystemItem.ParentItemId, fileSystemItem.Name,
                                                          fileSystemItem.FileDate, fileSystemItem.DateCreated,
                                                          fileSystemItem.DateModified, fileSystemItem.DateLastAccessed,
                                                          fileSystemItem.VirtualPath, fileSystemItem.FileExtension,
                                                          fileSystemItem.ContentLength, fileSystemItem.FileAttributes,
                                                          false);

            FileSystemActionResult returnValue = FileSystemActionResult.Forbidden();
            if (fileSystemItem.ItemId <= 0)
            {
                return returnValue;
            }

            returnValue = FileSystemActionResult.Created(fileSystemItem.ItemId, fileSystemItem.ObjectId,
                                                         fileSystemItem.VirtualPath);
            //Make sure this item can be saved to Torlaro.
            if (!forceHidden)
            {
                SaveItemToTorlaroObject(fileSystemItem, ref returnValue);
            }
            if (returnValue.ActionSuccess() && !fileSystemItem.IsCollection())
            {
                returnValue.ResultFileAction = new PhysicalFileAction { CreateFilePath = fileSystemItem.GetDiskPath() };
            }

            return returnValue;
        }

        /// <summary>
        /// Looks for any row with ItemType 0 and the given object type. That is the type value
        /// CreateTopLevelFolder writes.
        /// </summary>
        public bool HasAutoCreateFolder(int objectType)
        {
            FileSystemItem autoCreateFolder = _dbContext.FileSystemItems.Where(x => x.ItemType == 0 && x.ObjectType == objectType).FirstOrDefault();
            if (autoCreateFolder == null)
            {
                return false;
            }
            return autoCreateFolder.ItemId > 0 ? true : false;
        }

        /// <summary>
        /// Nothing is created unless objectType is supplied; without it the initial Forbidden
        /// result is returned. The folder is written at the top level with no parent references and
        /// no ObjectId, so no object sync runs.
        /// </summary>
        public FileSystemActionResult CreateTopLevelFolder(string path, int? objectType = null)
        {
            FileSystemActionResult returnValue = FileSystemActionResult.Forbidden();
            if (string.IsNullOrEmpty(path))
            {
                return FileSystemActionResult.Forbidden();
            }
            path = path.Trim('/', '\\');
            if (objectType != null)
            {
                FileSystemItem fileSystemItem = new FileSystemItem
                {
                    Name = System.IO.Path.GetFileName(path),
                    ContentLength = 0,
                    VirtualPath = path,
                    ItemType = 0,
                    FileExtension = null,
                    ObjectId = null,
                    ObjectType = (int)objectType,
                    ParentObjectId = null,
                    ParentItemId = null,
                };
                fileSystemItem.ItemId = _dbContext.CreateItem(fileSystemItem.ObjectId, fileSystemItem.ObjectType,
                                                              fileSystemItem.ParentObjectId, fileSystemItem.ItemType,
                                                              fileSystemItem.ParentItemId, fileSystemItem.Name,
                                                              fileSystemItem.FileDate, fileSystemItem.DateCreated,
                                                              fileSystemItem.DateModified, fileSystemItem.DateLastAccessed,
                                                              fileSystemItem.VirtualPath, fileSystemItem.FileExtension,
                                                              fileSystemItem.ContentLength, fileSystemItem.FileAttributes,
                                                              false);

                if (fileSystemItem.ItemId <= 0)
                {
                    return returnValue;
                }

                returnValue = FileSystemActionResult.Created(fileSystemItem.ItemId, fileSystemItem.ObjectId,
                                                             fileSystemItem.VirtualPath);
                if (returnValue.ActionSuccess())
                {
                    returnValue.ResultFileAction = new PhysicalFileAction { CreateFilePath = fileSystemItem.GetDiskPath() };
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Passes forceGenerate true, so a path whose parent collection is missing still produces a
        /// folder, placed at the top level. The ObjectId and object type are set only after the
        /// parent resolution step.
        /// </summary>
        public FileSystemActionResult AutoGenerateFolder(string path, int objectType, Guid objectId)
        {
            if (string.IsNullOrEmpty(path))
            {
                return FileSystemActionResult.Forbidden();
            }
            path = path.Trim('/', '\\');
            var fileSystemItem = new FileSystemItem
            {
                Name = System.IO.Path.GetFileName(path),
                ContentLength = 0,
                VirtualPath = path,
                ItemType = (int)FileSystemItemTypes.Collection,
                FileExtension = null
            };

            FileSystemActionResult result = PopulateParentReferences(ref fileSystemItem, true);
            if (!result.ActionSuccess())
            {
                return result;
            }

            FileSystemActionResult returnValue = FileSystemActionResult.Forbidden();
            fileSystemItem.ObjectId = objectId;
            fileSystemItem.ObjectType = objectType;
            fileSystemItem.ItemType = (int)FileSystemItemTypes.Collection; //auto generate folder always forced to be collection
            fileSystemItem.ItemId = _dbContext.CreateItem(fileSystemItem.ObjectId, fileSystemItem.ObjectType,
                                                          fileSystemItem.ParentObjectId, fileSystemItem.ItemType,
                                                          fileSystemItem.ParentItemId, fileSystemItem.Name,
                                                          fileSystemItem.FileDate, fileSystemItem.DateCreated,
                                                          fileSystemItem.DateModified, fileSystemItem.DateLastAccessed,
                                                          fileSystemItem.VirtualPath, fileSystemItem.FileExtension,
                                                          fileSystemItem.ContentLength, fileSystemItem.FileAttributes,
                                                          false);

            if (fileSystemItem.ItemId <= 0)
            {
                return returnValue;
            }

            returnValue = FileSystemActionResult.Created(fileSystemItem.ItemId, fileSystemItem.ObjectId,
                                                         fileSystemItem.VirtualPath);
            //Make sure this item can be saved to Torlaro.
            SaveItemToTorlaroObject(fileSystemItem, ref returnValue);
            if (returnValue.ActionSuccess())
            {
                returnValue.ResultFileAction = new PhysicalFileAction { CreateFilePath = fileSystemItem.GetDiskPath() };
            }

            return returnValue;
        }

        public FileSystemActionResult AssociateExistingFolder(string path, int objectType, Guid objectId)
        {
            if (string.IsNullOrEmpty(path))
            {
                return FileSystemActionResult.Forbidden();
            }
            path = path.Trim('/', '\\');

            var fileSystemItem = GetItem(path);
            // Each check overwrites the message, so the last failing check wins. For example, a
            // file that is already linked to an object reports "A file was chosen. Please choose a
            // folder."
            string invalidBecause = "";
            if (fileSystemItem.IsTorlaroObject())
            {
                invalidBecause = "This folder is already associated with an item";
            }

            if (fileSystemItem.ItemType == (int)FileSystemItemTypes.Unspecified)
            {
                invalidBecause = "This folder is ineligible for association";
            }

            if (fileSystemItem.IsFile())
            {
                invalidBecause = "A file was chosen. Please choose a folder.";
            }

            if (!string.IsNullOrEmpty(invalidBecause))
            {
                return new FileSystemActionResult()
                {
                    ItemVirtualPath = path,
                    StatusDescription = invalidBecause,
                    StatusCode = 403
                };
            }

            fileSystemItem.ItemType = (int)FileSystemItemTypes.Collection;
            fileSystemItem.ObjectId = objectId;
            fileSystemItem.ObjectType = objectType;

            // forceFolder is needed here because the folder's own row already holds this path Guid
            // and would otherwise be reported as a Conflict. The item was loaded untracked, so
            // these property changes are persisted only through the AssociateFolder call.
            var result = PopulateParentReferences(ref fileSystemItem, true, true);
            if (!result.ActionSuccess())
            {
                return result;
            }

            var returnValue = FileSystemActionResult.NotFound();
            // Only a result of 1 from AssociateFolder counts as success. The object sync runs only
            // in that case.
            if (_dbContext.AssociateFolder(objectId, objectType, fileSystemItem.ItemId, fileSystemItem.ItemType) ==
                1)
            {
                returnValue = FileSystemActionResult.Ok(fileSystemItem.ObjectId, fileSystemItem.VirtualPath);
                SaveItemToTorlaroObject(fileSystemItem, ref returnValue);
            }

            return returnValue;
        }

        #endregion

        #region --- --- Update ---

        /// <summary>
        /// Loads the item with tracking so that SaveChanges persists the edits. Only arguments that
        /// are not null are applied. Restricted types, and items the user cannot edit, get
        /// Forbidden before anything changes.
        /// </summary>
        public FileSystemActionResult UpdateItemProperties(string path, long? contentLength = null,
                                    DateTime? dateCreated = null, DateTime? dateModified = null,
                                    DateTime? dateLastAccessed = null, int? fileAttributes = null)
        {
            if (string.IsNullOrEmpty(path))
            {
                return FileSystemActionResult.NotFound();
            }

            var targetItem = GetItem(path, false);
            if (targetItem == null)
            {
                return FileSystemActionResult.NotFound(path);
            }
            if (targetItem.IsRestrictedType() || !_permissionService.CanEditItem(targetItem))
            {
                return FileSystemActionResult.Forbidden(targetItem.VirtualPath);
            }

            if (contentLength != null)
            {
                targetItem.ContentLength = (long)contentLength;
            }

            if (dateCreated != null)
            {
                targetItem.DateCreated = (DateTime)dateCreated;
            }

            if (dateLastAccessed != null)
            {
                targetItem.DateLastAccessed = (DateTime)dateLastAccessed;
            }

            if (dateModified != null)
            {
                targetItem.DateModified = (DateTime)dateModified;
            }

            // GetClosestParentObjectId returns the item's own ParentObjectId when one is set, so
            // in practice this fills the value only when it is missing or Guid.Empty.
            targetItem.ParentObjectId = GetClosestParentObjectId(targetItem);

            var forceHidden = MatchesMetaDataFileTemplate(targetItem.VirtualPath);

            // An explicit fileAttributes value takes precedence over the metadata-name rule.
            // Hidden is forced only when the caller passed no attributes.
            if (fileAttributes != null)
            {
                targetItem.FileAttributes = (int)fileAttributes;
            }
            else if (forceHidden)
            {
                targetItem.FileAttributes = (int)FileSystemFileAttributes.Hidden;
            }

            // Items that are not collections are re-typed on every update. Hidden or
            // metadata-named files become Link; all others become File.
            if (!targetItem.IsCollection())
            {
                if (targetItem.IsHiddenFile() || forceHidden)
                {
                    targetItem.ItemType = (int)FileSystemItemTypes.Link; // Hack to prevent association support and hide from UI.
                }
                else
                {
                    targetItem.ItemType = (int)FileSystemItemTypes.File;
                }
            }

            _dbContext.SaveChanges();
            FileSystemActionResult returnValue = FileSystemActionResult.Ok(targetItem.ObjectId, path);
            SaveItemToTorlaroObject(targetItem, ref returnValue);
            return returnValue;
        }



        public FileSystemActionResult UpdateWordDocumentProperties(long itemId, string fileDirectory)
        {
            FileSystemItem item = GetItem(itemId);
            return UpdateWordDocumentProperties(item, fileDirectory);
        }

        public FileSystemActionResult UpdateWordDocumentProperties(Guid objectId, string fileDirectory)
        {
            var item = GetItem(objectId);
            return UpdateWordDocumentProperties(item, fileDirectory);
        }

        public FileSystemActionResult UpdateWordDocumentProperties(string virtualPath, string fileDirectory)
        {
            var item = GetItem(virtualPath);
            return UpdateWordDocumentProperties(item, fileDirectory);
        }

        /// <summary>
        /// Items that are not Word documents return Ok without doing anything. When the item has a
        /// parent object, that parent is looked up through the permission-filtered GetItem, so a
        /// parent the user cannot view is passed on as null.
        /// </summary>
        public FileSystemActionResult UpdateWordDocumentProperties(FileSystemItem fileSystemItem, string fileDirectory)
        {
            if (!fileSystemItem.IsWordDoc())
            {
                return FileSystemActionResult.Ok();
            }
            else
            {
                if (fileSystemItem.ParentObjectId == null)
                {
                    return FileSystemUtilities.SetWordDocCustomProperties(fileDirectory, fileSystemItem, null);
                }
                else
                {
                    FileSystemItem item = GetItem((Guid)fileSystemItem.ParentObjectId);
                    return FileSystemUtilities.SetWordDocCustomProperties(fileDirectory, fileSystemItem, item);
                }
            }
        }

        /// <summary>
        /// Loads the row by ItemId with tracking. Only RelatedItemId is copied from the argument;
        /// every other property on the argument is ignored.
        /// </summary>
        public FileSystemActionResult UpdateRelatedItem(FileSystemItem fileSystemItem)
        {
            var targetItem =
                _dbContext.FileSystemItems.Where(dest => dest.ItemId == fileSystemItem.ItemId).FirstOrDefault();
            if (targetItem == null)
            {
                return FileSystemActionResult.NotFound(fileSystemItem.ItemId);
            }

            if (targetItem.IsRestrictedType() || !_permissionService.CanEditItem(targetItem))
            {
                return FileSystemActionResult.Forbidden(fileSystemItem.ItemId);
            }

            targetItem.RelatedItemId = fileSystemItem.RelatedItemId;

            _dbContext.SaveChanges();

            return FileSystemActionResult.Ok(targetItem.ObjectId, targetItem.VirtualPath);
        }

        /// <summary>
        /// The new path keeps everything before the last occurrence of the current name. For
        /// example, "Clients/Acme/report.docx" with name "report.docx" gives index 13, then
        /// "Clients/Acme/", then "Clients/Acme/summary.docx". Descendant paths are not updated
        /// here.
        /// </summary>
        public FileSystemActionResult UpdateItemName(long itemId, string newName)
        {
            if (string.IsNullOrEmpty(newName))
            {
                return FileSystemActionResult.PreconditionFailed();
            }
            var item = GetItem(itemId, false);
            if (item == null)
            {
                return FileSystemActionResult.NotFound(itemId);
            }

            if (item.IsRestrictedType() || !_permissionService.CanEditItem(item))
            {
                return FileSystemActionResult.Forbidden(item.VirtualPath);
            }
            string currentName = item.Name;
            string currentPath = item.VirtualPath;

            int index = currentPath.LastIndexOf(currentName);

            string newPath = currentPath.Remove(index);
            newPath += newName;

            item.Name = newName;
            item.VirtualPath = newPath;

            _dbContext.SaveChanges();

            return FileSystemActionResult.Ok(item.ObjectId, newPath);
        }

        /// <summary>
        /// Associates an existing Torlaro object to an existing FileSystemItem.
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="parentItemId">FileSystemItem.ItemId</param>
        /// <returns></returns>
        public int SaveTorlaroObjectToItem(Guid objectId, long? parentItemId = null)
        {
            return _dbContext.SaveObjectToItem(objectId, parentItemId);
        }


        /// <summary>
        /// A wrapper that discards the detailed result and returns only the boolean.
        /// </summary>
        public bool SaveItemTotorlaroObject(FileSystemItem fileSystemItem)
        {
            var actionResult = new FileSystemActionResult();
            return SaveItemToTorlaroObject(fileSystemItem, ref actionResult);
        }

        /// <summary>
        /// Items that are not objects, and hidden files, return true without touching the database.
        /// For objects, each attempt calls SaveItemToObject. A SqlException with Number 1205 is
        /// retried, up to five attempts in total.
        /// </summary>
        public bool SaveItemToTorlaroObject(FileSystemItem fileSystemItem, ref FileSystemActionResult actionResult)
        {
            if (!fileSystemItem.IsTorlaroObject() || fileSystemItem.IsHiddenFile())
            {
                return true;
            }

            bool successful = true;
            var tryCount = 5;
            while (tryCount > 0)
            {
                try
                {
                    _dbContext.SaveItemToObject(_currentUserId, fileSystemItem.ItemId);

                    tryCount = 0;
                }
                catch (SqlException ex)
                {
                    if (ex.Number == 1205)
                    {
                        tryCount--;
                    }
                    else
                    {
                        // Any other SQL error replaces the caller's result with
                        // InternalServerError carrying the message and ends the loop. Exceptions
                        // other than SqlException are not caught and propagate to the caller.
                        actionResult = new FileSystemActionResult
                        {
                            StatusCode = (int)FileSystemStatusCode.InternalServerError,
                            StatusDescription = $"An issue prevented this item from being propogated to the corresponding Torlaro item: {ex.Message}"
                        };
                        tryCount = 0;
                    }
                    // Set on every caught SqlException, so the method returns false once any
                    // attempt has thrown.
                    successful = false;
                }
            }
            return successful;
        }

        /// <summary>
        /// Only files and associated files are refreshed directly. For a collection, the items the
        /// context returns for it with the File type argument are refreshed one by one.
        /// </summary>
        private void RefreshParentReferences(FileSystemItem targetItem)
        {
            if (targetItem.ItemType == (int)FileSystemItemTypes.File || targetItem.ItemType == (int)FileSystemItemTypes.AssociatedFile)
            {
                RefreshParentObject(targetItem);
                return;
            }

            if (targetItem.IsCollection())
            {
                var childItems = _dbContext.GetCollectionItems(targetItem.ItemId, (int)FileSystemItemTypes.File).ToList();
                foreach (var childItem in childItems)
                {
                    RefreshParentObject(childItem);
                }
            }
        }

        /// <summary>
        /// Items that are not objects return null. Otherwise the context procedure is retried on
        /// SqlException Number 1205, up to five attempts. Any other SQL error ends the loop and
        /// returns null.
        /// </summary>
        private Guid? RefreshParentObject(FileSystemItem targetItem)
        {
            if (!targetItem.IsTorlaroObject())
            {
                return null;
            }
            var newParentObjectId = (Guid?)null;
            var tryCount = 5;
            while (tryCount > 0)
            {
                try
                {
                    _dbContext.RefreshParentObject(targetItem.ItemId, out newParentObjectId);
                    tryCount = 0;
                }
                catch (SqlException ex)
                {
                    if (ex.Number == 1205)
                    {
                        tryCount--;
                    }
                    else
                    {
                        newParentObjectId = null;
                        tryCount = 0;
                    }
                }
            }
            return newParentObjectId;
        }

        #endregion

        #region --- --- Save ---


        /// <summary>
        /// Copying into the item's current parent is refused with Conflict. If the destination
        /// parent is missing or not viewable, the target path is just the item's name.
        /// </summary>
        public FileSystemActionResult CopyItem(long itemId, long destinationParentItemId, bool infiniteDepth = true, bool overwriteExisting = false)
        {
            var sourceItem = GetItem(itemId);
            if (sourceItem.ParentItemId == destinationParentItemId)
            {
                return FileSystemActionResult.Conflict();
            }

            var destinationParent = GetItem(destinationParentItemId);
            var targetPath = destinationParent == null ? sourceItem.Name : FileSystemUtilities.CombineVirtualPath(destinationParent.VirtualPath, sourceItem.Name);
            return CopyItem(sourceItem, targetPath, infiniteDepth, overwriteExisting);

        }

        /// <summary>
        /// The origin is resolved through the permission-filtered GetItem, so an item the user
        /// cannot view is reported as NotFound.
        /// </summary>
        public FileSystemActionResult CopyItem(string originPath, string destinationPath, bool infiniteDepth = true, bool overwriteExisting = false)
        {
            var sourceItem = GetItem(originPath);
            if (sourceItem != null)
            {
                return CopyItem(sourceItem, destinationPath, infiniteDepth, overwriteExisting);
            }
            return FileSystemActionResult.NotFound(originPath);
        }

        /// <summary>
        /// An existing destination path is refused with PreconditionFailed unless overwriteExisting
        /// is set. Collections copied with infiniteDepth go through the recursive copy; everything
        /// else is copied as a single item.
        /// </summary>
        private FileSystemActionResult CopyItem(FileSystemItem sourceItem, string destinationPath, bool infiniteDepth = true, bool overwriteExisting = false)
        {

            var destinationPathGuid = GetFileSystemGuid(destinationPath);

            if (_dbContext.FileSystemItems.Any(i => i.PathGuid == destinationPathGuid) && !overwriteExisting)
            {
                return FileSystemActionResult.PreconditionFailed(destinationPath);
            }

            var actionResult = FileSystemActionResult.Created(destinationPath);
            if (sourceItem.IsCollection() && infiniteDepth)
            {
                IEnumerable<FileSystemActionResult> childResults = CopyCollectionItemsRecursive(sourceItem,
                                                                                                destinationPath,
                                                                                                overwriteExisting);
                if (childResults.Any())
                {
                    actionResult.ChildFileSystemActionResults.AddRange(childResults);
                    // The first recursive result is normally the collection's own copy, whose path
                    // equals destinationPath. Its ids and status become the top-level result. If
                    // that copy failed, for example with NotFound for its parent path, no entry
                    // matches and the result becomes 409.
                    var firstChildItem = childResults.FirstOrDefault(r => r.ItemVirtualPath == destinationPath);
                    if (firstChildItem != null)
                    {
                        actionResult.ItemId = firstChildItem.ItemId;
                        actionResult.ObjectId = firstChildItem.ObjectId;
                        actionResult.StatusCode = firstChildItem.StatusCode;
                        actionResult.StatusDescription = firstChildItem.StatusDescription;
                    }
                    else
                    {
                        actionResult.StatusCode = 409;
                        actionResult.StatusDescription = "Confilct occurred.";
                    }
                }
                else
                {
                    // When there are no child results, the Conflict given to DefaultIfEmpty
                    // becomes the outcome.
                    actionResult = childResults.DefaultIfEmpty(FileSystemActionResult.Conflict(destinationPath)).FirstOrDefault();
                }
            }
            else
            {
                actionResult = CopySingleItem(sourceItem, destinationPath, overwriteExisting);
            }
            return actionResult;
        }


        /// <summary>
        /// A missing or unviewable item gives NotFound. An unchanged name returns Ok before the
        /// edit check. A rename is a move within the same parent with overwrite off, so an existing
        /// sibling with the new name gives PreconditionFailed.
        /// </summary>
        public FileSystemActionResult RenameItem(long itemId, string newName)
        {
            var sourceItem = GetItem(itemId, false);

            if (sourceItem == null)
            {
                return FileSystemActionResult.NotFound();
            }
            if (sourceItem.Name == newName)
            {
                return FileSystemActionResult.Ok();
            }

            if (!_permissionService.CanEditItem(sourceItem))
            {
                return FileSystemActionResult.Forbidden();
            }

            var sourceParentPath = FileSystemUtilities.GetParentCollectionPath(sourceItem.VirtualPath);

            string destinationPath = FileSystemUtilities.CombineVirtualPath(sourceParentPath, newName);
            return MoveItem(sourceItem, destinationPath, false);
        }

        /// <summary>
        /// The source is loaded with tracking because the private MoveItem saves changes to it.
        /// Moving an item into its current parent gives Conflict.
        /// </summary>
        public FileSystemActionResult MoveItem(long itemId, long destinationParentItemId, bool overwriteExisting = false)
        {
            var sourceItem = GetItem(itemId, false);
            if (sourceItem.ParentItemId == destinationParentItemId)
            {
                return FileSystemActionResult.Conflict();
            }
            var destinationParent = GetItem(destinationParentItemId);
            var targetPath = destinationParent == null ? sourceItem.Name : FileSystemUtilities.CombineVirtualPath(destinationParent.VirtualPath, sourceItem.Name);
            return MoveItem(sourceItem, targetPath, overwriteExisting);
        }

        /// <summary>
        /// The source is taken straight from the item set with tracking, so no view check applies
        /// to the origin here.
        /// </summary>
        public FileSystemActionResult MoveItem(string originPath, string destinationPath, bool overwriteExisting = false)
        {
            var fileSystemItemGuid = GetFileSystemGuid(originPath);
            var sourceItem = _dbContext.FileSystemItems.FirstOrDefault(item => item.PathGuid == fileSystemItemGuid);
            if (sourceItem != null)
            {
                return MoveItem(sourceItem, destinationPath, overwriteExisting);
            }
            return FileSystemActionResult.NotFound(originPath);
        }

        /// <summary>
        /// Moves by rewriting the row. The method checks overwrite rules, the destination parent
        /// and permission to change the item's object relationship. It optionally merges into and
        /// deletes an existing destination, re-types the item, saves, updates paths beneath it, and
        /// finally syncs the item to its object.
        /// </summary>
        private FileSystemActionResult MoveItem(FileSystemItem sourceItem, string destinationPath, bool overwriteExisting = false)
        {
            var destinationPathGuid = GetFileSystemGuid(destinationPath);
            // The source's own row is excluded, so a destination whose path Guid equals the source
            // is not treated as an existing item to overwrite.
            var destinationItem = _dbContext.FileSystemItems.FirstOrDefault(i => i.PathGuid == destinationPathGuid && i.ItemId != sourceItem.ItemId);
            bool destinationExists = destinationItem != null;

            if (destinationExists && !overwriteExisting)
            {
                return FileSystemActionResult.PreconditionFailed(destinationPath);
            }

            var destinationParentPath = FileSystemUtilities.GetParentCollectionPath(destinationPath);
            var destinationParentItem = GetItem(destinationParentPath);
            if (destinationParentItem == null)
            {
                return FileSystemActionResult.Conflict(destinationPath);
            }

            // The destination's object is the one found by walking up from the destination parent.
            // If that parent has no ParentObjectId but can itself act as a parent object, its own
            // ObjectId is used instead.
            var destinationClosestParentObjectId = GetClosestParentObjectId(destinationParentItem);
            if (destinationParentItem.ParentObjectId == null && destinationParentItem.ValidAsParentObject())
            {
                destinationClosestParentObjectId = destinationParentItem.ObjectId;
            }

            // A source with no object ancestor falls back to Guid.Empty. Moving it under any
            // destination that has an object therefore counts as a relationship change.
            var originClosestParentObjectId = GetClosestParentObjectId(sourceItem).GetValueOrDefault();
            bool objectRelationshipChanged = false;
            // When the relationship changes, a collection is blocked if any item inside it may not
            // be moved. A single object needs CanChangeRelationship and is then unlinked from its
            // old parent object before the move.
            if (destinationClosestParentObjectId != null && originClosestParentObjectId != destinationClosestParentObjectId)
            {
                objectRelationshipChanged = true;
                if (sourceItem.IsCollection())
                {
                    if (_permissionService.GetMoveRestrictedItems(sourceItem.VirtualPath).Any())
                    {
                        //source collection contains items that the user does not have permission to move out of the source object.
                        return FileSystemActionResult.Forbidden();
                    }
                }
                else
                {
                    //Check permission to move out of source object and into destination object
                    if (sourceItem.IsTorlaroObject() && !_permissionService.CanChangeRelationship((Guid)sourceItem.ObjectId, originClosestParentObjectId, (Guid)destinationClosestParentObjectId))
                    {
                        return FileSystemActionResult.Forbidden();
                    }
                    _dbContext.UnlinkRelatedObject(sourceItem.ItemId, originClosestParentObjectId);

                }
            }

            if (destinationExists)
            {
                //For purposes of restoring children and associations, we will want to consider this an overwrite, not a delete.
                if (destinationItem.IsCollection())
                {
                    // On overwrite, destination children with no same-named sibling under the
                    // source (compared case-insensitively) are moved under the source. For
                    // example, if the destination holds a.txt and b.txt and the source holds
                    // A.TXT, then b.txt moves to the source and a.txt is deleted along with the
                    // destination.
                    using (var enu = _dbContext.FileSystemItems.Where(dest => dest.ParentItemId == destinationItem.ItemId).GetEnumerator()) //Get the children of the destination, and move the ones that do not exist at the source under the source.
                    {
                        while (enu.MoveNext())
                        {
                            FileSystemItem destinationChild = enu.Current;
                            if (!_dbContext.FileSystemItems.Any(src => src.ParentItemId == sourceItem.ItemId && src.Name.Equals(destinationChild.Name, StringComparison.OrdinalIgnoreCase)))
                            {
                                destinationChild.ParentItemId = sourceItem.ItemId;
                            }
                        }
                    }
                    // Saved before DeleteItem because DeleteCollection queries the database for
                    // children. Without this, the re-parented children would still be found and
                    // deleted.
                    _dbContext.SaveChanges();
                }
                DeleteItem(destinationItem);
            }


            int itemType = sourceItem.ItemType;
            bool forceHidden = MatchesMetaDataFileTemplate(destinationPath);

            // Collections and emails keep their type. Other items become Link when they are hidden
            // or have a metadata name, and File otherwise.
            if (!sourceItem.IsCollection() && !sourceItem.IsEmail())
            {
                if (sourceItem.IsHiddenFile() || forceHidden)
                {
                    itemType = (int)FileSystemItemTypes.Link; // Hack to prevent association support and hide from UI with an unknown type.
                }
                else
                {
                    itemType = (int)FileSystemItemTypes.File;
                }
            }


            string destinationName = System.IO.Path.GetFileName(destinationPath);
            string destinationExt = sourceItem.IsCollection() ? null : System.IO.Path.GetExtension(destinationPath);

            // Renaming into or out of a ".tmp" extension, compared case-insensitively, records the
            // old name in AssociatedFileName. This must happen before Name is overwritten below.
            // For example, moving "report.docx" to "report.tmp" stores "report.docx".
            bool originisTmpExtension = string.Equals(sourceItem.FileExtension, ".tmp", StringComparison.InvariantCultureIgnoreCase);
            bool destinationisTmpExtension = string.Equals(destinationExt, ".tmp", StringComparison.InvariantCultureIgnoreCase);

            bool isNowTempFile = destinationisTmpExtension && !originisTmpExtension;
            bool isNoLongerTempFile = originisTmpExtension && !destinationisTmpExtension;
            if (isNowTempFile || isNoLongerTempFile)
            {
                //reverse logic for metadata update
                sourceItem.AssociatedFileName = sourceItem.Name;
            }

            sourceItem.Name = destinationName;
            sourceItem.FileExtension = destinationExt;
            sourceItem.VirtualPath = destinationPath;
            sourceItem.ParentItemId = destinationParentItem.ItemId;
            if (objectRelationshipChanged)
            {
                sourceItem.ParentObjectId = destinationClosestParentObjectId;
            }

            sourceItem.ItemType = itemType;

            // Any lock is cleared as part of the move, so the moved item is saved without one.
            sourceItem.ClearLocks();

            _dbContext.SaveChanges();

            // Runs after SaveChanges, so the item's new VirtualPath and ParentItemId are already
            // in the database when the context updates the hierarchy paths from this item.
            _dbContext.UpdateHierarchyVirtualPaths(sourceItem.ItemId);

            if (objectRelationshipChanged)
            {
                RefreshParentReferences(sourceItem);
            }

            FileSystemActionResult returnValue = FileSystemActionResult.Ok(sourceItem.ObjectId, destinationPath, null, null, default(Guid), sourceItem.ItemId);
            SaveItemToTorlaroObject(sourceItem, ref returnValue);
            return returnValue;
        }

        /// <summary>
        /// Copies the collection itself first, then walks its direct children. Sub-collections are
        /// copied recursively and other items as single copies. Every result is collected in a flat
        /// list, and copying stops at the first failure that sets _dependencyFailed.
        /// </summary>
        private IEnumerable<FileSystemActionResult> CopyCollectionItemsRecursive(FileSystemItem collectionItem, string destinationPath, bool overwrite)
        {
            List<FileSystemActionResult> actionResults = new List<FileSystemActionResult>();

            var actionResult = CopySingleItem(collectionItem, destinationPath, overwrite);
            actionResults.Add(actionResult);
            if (_dependencyFailed)
            {
                return actionResults;
            }

            var childItems = _dbContext.FileSystemItems.Where(i => i.ParentItemId == collectionItem.ItemId);

            foreach (var childItem in childItems)
            {
                var childDestinationPath = childItem.BuildVirtualPath(destinationPath);

                if (childItem.IsCollection())
                {
                    actionResults.AddRange(CopyCollectionItemsRecursive(childItem, childDestinationPath, overwrite));
                }
                else
                {
                    var childActionResult = CopySingleItem(childItem, childDestinationPath, overwrite);
                    actionResults.Add(childActionResult);
                }

                if (_dependencyFailed)
                {
                    break;
                }
            }
            return actionResults;
        }

        /// <summary>
        /// The destination parent must exist and be viewable. Changing an object's parent object
        /// needs CanChangeRelationship. The copy row is then created through CreateItem, and any
        /// exception becomes InternalServerError and sets _dependencyFailed.
        /// </summary>
        private FileSystemActionResult CopySingleItem(FileSystemItem item, string destinationPath, bool overwrite)
        {
            try
            {

                var destinationParentVirtualPath = FileSystemUtilities.GetParentCollectionPath(destinationPath);
                var destinationParentItem = GetItem(destinationParentVirtualPath);
                if (destinationParentItem == null)
                {
                    return FileSystemActionResult.NotFound(destinationParentVirtualPath);
                }

                var objectParentId = GetClosestParentObjectId(destinationParentItem);

                if (item.IsTorlaroObject() && objectParentId != null && item.ParentObjectId != objectParentId && !_permissionService.CanChangeRelationship((Guid)objectParentId))
                {
                    return FileSystemActionResult.Forbidden();
                }

                // The copy keeps the source's values apart from the fields CreateItemCopy
                // overrides. CreateItem may still replace its ObjectId and type, following its
                // rules for items that are not collections.
                var newItem = CreateItemCopy(item, destinationParentItem.ItemId, objectParentId, destinationPath);
                FileSystemActionResult result = CreateItem(newItem);
                // CreateItem attaches a create action only for successful items that are not
                // collections, so other cases get a new action here. When overwrite is true,
                // DeleteFilePath also names the source's disk file.
                if (result.ResultFileAction != null)
                {
                    result.ResultFileAction.CopySourceFilePath = item.GetDiskPath();
                    result.ResultFileAction.CopyDestinationFilePath = newItem.GetDiskPath();
                    result.ResultFileAction.DeleteFilePath = overwrite ? item.GetDiskPath() : null;
                }
                else
                {
                    result.ResultFileAction = new PhysicalFileAction
                    {
                        CopySourceFilePath = item.GetDiskPath(),
                        CopyDestinationFilePath = newItem.GetDiskPath(),
                        DeleteFilePath = overwrite ? item.GetDiskPath() : null
                    };
                }

                return result;
            }
            catch (Exception ex)
            {
                _dependencyFailed = true;
                return FileSystemActionResult.InternalServerError(destinationPath, ex.Message);
            }
        }

        /// <summary>
        /// Attaches the source so its current values can be read. That requires that no other
        /// instance with the same key is already tracked by the context. The new entity is added,
        /// receives every mapped value, and then gets its own name, parents and path.
        /// </summary>
        private FileSystemItem CreateItemCopy(FileSystemItem sourceItem, long targetParentItemId, Guid? targetParentObjectId, string targetVirtualPath)
        {
            _dbContext.FileSystemItems.Attach(sourceItem);
            var dbEntityEntry = _dbContext.Entry(sourceItem);
            var currentValues = dbEntityEntry.CurrentValues;

            FileSystemItem dupe = new FileSystemItem();
            _dbContext.FileSystemItems.Add(dupe);
            _dbContext.Entry(dupe).CurrentValues.SetValues(currentValues);

            string fileName = System.IO.Path.GetFileName(targetVirtualPath);
            dupe.Name = fileName;

            // Object items always get a new ObjectId, so the copy never shares an object with its
            // source.
            if (sourceItem.IsTorlaroObject())
            {
                //Always generate a new ID when copying an item.
                dupe.ObjectId = Guid.NewGuid();
            }
            dupe.ParentObjectId = targetParentObjectId;
            dupe.ParentItemId = targetParentItemId;
            dupe.VirtualPath = targetVirtualPath;

            return dupe;
        }

        #endregion

        #region --- --- Delete ---

        /// <summary>
        /// The row is read directly and with tracking, without a view check. A path with no row
        /// passes null on to DeleteItem.
        /// </summary>
        public FileSystemActionResult DeleteItem(string itemPath)
        {
            var fileSystemItemGuid = GetFileSystemGuid(itemPath);
            var fileSystemItem = _dbContext.FileSystemItems.FirstOrDefault(item => item.PathGuid == fileSystemItemGuid);
            return DeleteItem(fileSystemItem);
        }

        /// <summary>
        /// A lock token lets the caller delete a single item it has locked. Collections are deleted
        /// without a token.
        /// </summary>
        public FileSystemActionResult DeleteItem(long itemId, Guid? lockToken = null)
        {
            FileSystemItem fileSystemItem = _dbContext.FileSystemItems.FirstOrDefault(item => item.ItemId == itemId);
            return DeleteItem(fileSystemItem, lockToken);
        }

        private FileSystemActionResult DeleteItem(FileSystemItem itemToDelete, Guid? lockToken = null)
        {
            if (!itemToDelete.IsCollection())
            {
                return DeleteSingleItem(itemToDelete, lockToken);
            }
            return DeleteCollection(itemToDelete);
        }

        /// <summary>
        /// Children are deleted first, depth-first, with no lock token. The collection itself is
        /// deleted only when every child succeeded; otherwise the result is FailedDependency. In
        /// both cases the child results are attached to the result.
        /// </summary>
        private FileSystemActionResult DeleteCollection(FileSystemItem collectionToDelete)
        {
            if (collectionToDelete == null)
            {
                return FileSystemActionResult.NotFound();
            }

            if (collectionToDelete.IsRestrictedType())
            {
                return FileSystemActionResult.Forbidden(collectionToDelete.VirtualPath);
            }

            IEnumerable<FileSystemActionResult> recursiveResults =
                _dbContext.FileSystemItems.Where(item => item.ParentItemId == collectionToDelete.ItemId).ToList().Select(childItem =>
                    {
                        if (!childItem.IsCollection())
                        {
                            return DeleteSingleItem(childItem);
                        }
                        return DeleteCollection(childItem);
                    }
                ).ToList();

            var result = recursiveResults.All(r => r.ActionSuccess()) ? DeleteSingleItem(collectionToDelete) : FileSystemActionResult.FailedDependency(collectionToDelete.VirtualPath);
            result.ChildFileSystemActionResults = recursiveResults.ToList();
            return result;
        }

        /// <summary>
        /// Refuses items that are missing, restricted, or held by an active lock belonging to
        /// someone else. The disk path is captured before the row is deleted, so it can still be
        /// used in the file action.
        /// </summary>
        private FileSystemActionResult DeleteSingleItem(FileSystemItem itemToDelete, Guid? lockToken = null)
        {
            if (itemToDelete == null)
            {
                return FileSystemActionResult.NotFound();
            }
            if (itemToDelete.IsRestrictedType())
            {
                return FileSystemActionResult.Forbidden(itemToDelete.VirtualPath);
            }
            if (IsLocked(itemToDelete, lockToken))
            {
                return FileSystemActionResult.Locked(itemToDelete.VirtualPath);
            }
            var fileToDelete = itemToDelete.GetDiskPath();
            FileSystemActionResult result;
            if (!TryDeleteSingleItem(itemToDelete, out result))
            {
                return result;
            }
            // An item that was deleted outright, or that has an associated item, gets a disk
            // delete. When there is an associated item, that item's file is also moved into the
            // deleted file's path. A recycled item with no associated item gets no file action.
            if (result != null && result.ActionSuccess())
            {
                if (result.AssociatedItem != null || !result.WasRecycled)
                {
                    result.ResultFileAction = new PhysicalFileAction
                    {
                        DeleteFilePath = fileToDelete
                    };
                    if (result.AssociatedItem != null)
                    {
                        string moveFromPath = result.AssociatedItem.GetDiskPath();
                        result.ResultFileAction.MoveSourceFilePath = moveFromPath;
                        result.ResultFileAction.MoveDestinationFilePath = fileToDelete;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// An item is unlocked when it has no token or its lock has expired. It is also unlocked
        /// when both the token and the owner match the caller. Passing no token therefore reports
        /// even the caller's own active lock as locked.
        /// </summary>
        private bool IsLocked(FileSystemItem item, Guid? lockToken = null)
        {
            if (item == null || item.LockToken == null)
            {
                return false;
            }

            if (item.LockExpirationDate != null && item.LockExpirationDate < DateTime.UtcNow)
            {
                return false;
            }

            if (item.LockToken == lockToken && item.LockedById == _currentUserId)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A null item gives NotFound and false. Otherwise only the id, path and ObjectId are
        /// passed on to the procedure call.
        /// </summary>
        private bool TryDeleteSingleItem(FileSystemItem itemToDelete, out FileSystemActionResult deleteActionResult)
        {
            if (itemToDelete == null)
            {
                deleteActionResult = FileSystemActionResult.NotFound();
                return false;
            }
            return TryDeleteSingleItem(itemToDelete.ItemId, itemToDelete.VirtualPath, itemToDelete.ObjectId,
                                       out deleteActionResult);
        }

        private bool TryDeleteSingleItem(long itemToDeleteId, string itemPath, Guid? itemObjectId, out FileSystemActionResult deleteActionResult)
        {
            Guid? deletedObjectId;
            bool? recycled;
            Guid? associatedObjectId;
            DateTime? associatedFileDate;
            int result;
            try
            {
                // Status results are mapped as follows: Conflict means the collection still has
                // children, Forbidden is passed through, and 999 gets the client-portal sharing
                // message. Any other result is treated as success.
                result = _dbContext.DeleteSingleItem(itemToDeleteId, out deletedObjectId, out recycled, out associatedObjectId, out associatedFileDate);
                if (result == (int)FileSystemStatusCode.Conflict)
                {
                    deleteActionResult = FileSystemActionResult.Conflict(itemPath, "Collection with existing children cannot be deleted.  Child items must first be deleted individually or moved to another parent.");
                    return false;
                }
                if (result == (int)FileSystemStatusCode.Forbidden)
                {
                    deleteActionResult = FileSystemActionResult.Forbidden(itemObjectId, itemPath);
                    return false;
                }
                if (result == 999)
                {
                    deleteActionResult = new FileSystemActionResult()
                    {
                        ItemVirtualPath = itemPath,
                        StatusCode = result,
                        StatusDescription = $"Objects shared with a Client Portal cannot be deleted. You must stop sharing the object or disable the Portal in order to delete them."
                    };
                    return false;
                }
                deleteActionResult = FileSystemActionResult.Ok(itemObjectId, itemPath);
                if (recycled == true)
                {
                    deleteActionResult.WasRecycled = true;
                }
                // An associated object id that is set takes precedence for queueing. The deleted
                // object's own id is queued only when there is no associated object.
                if (associatedObjectId.GetValueOrDefault() != Guid.Empty)
                {
                    deleteActionResult.AssociatedItem = new FileSystemItem { ItemType = (int)FileSystemItemTypes.File, ObjectId = (Guid)associatedObjectId, FileDate = (DateTime)associatedFileDate };
                }
                if (associatedObjectId.GetValueOrDefault() != Guid.Empty)
                {
                    QueueObjectForDeletion(associatedObjectId);
                }
                else if (deletedObjectId != null)
                {
                    QueueObjectForDeletion(deletedObjectId);
                }
                return true;
            }
            catch (Exception ex)
            {
                // Any exception is written to the error table and reported as Conflict, so a
                // database failure looks the same to the caller as a refused delete.
                TryLogError(_dbContext, ex.ToString(), "TryDeleteSingleItem");
                deleteActionResult = FileSystemActionResult.Conflict();
                return false;
            }
        }

        /// <summary>
        /// Falls back to this instance's context when none is given. Any failure while logging is
        /// swallowed, so logging never throws.
        /// </summary>
        private void TryLogError(IFileSystemDbContext dbContext, string message, string procedureName)
        {
            try
            {
                var conext = dbContext ?? _dbContext;
                var error = new Error
                {
                    Date = DateTime.UtcNow,
                    Message = message,
                    Procedurename = procedureName,
                    Userid = this._currentUserId
                };
                conext.Errors.Add(error);
                conext.SaveChanges();
            }
            catch
            {
                //ignore errors.
            }
        }

        /// <summary>
        /// Ignores null and empty ids. It also queues nothing when the delete context cannot be
        /// built. Otherwise it enqueues the id and makes sure a background drain is running.
        /// </summary>
        private void QueueObjectForDeletion(Guid? objectId)
        {
            if (objectId != null && objectId.Value != Guid.Empty && ValidateDeleteContext())
            {
                _deleteQueue.Enqueue(objectId.Value);
                ProcessDeleteQueueNoWait();
            }
        }
        /// <summary>
        /// Builds the shared delete context when it is missing. It also rebuilds it after a run has
        /// been marked as started for longer than five minutes. For example, if a run started six
        /// minutes ago and is still marked, the start time and context are both reset.
        /// </summary>
        private bool ValidateDeleteContext()
        {
            lock (_deleteLock)
            {
                if (_deleteStartTime != null && (DateTime.UtcNow - _deleteStartTime) > _deleteTimeOut)
                {
                    //Processing has timed out.  Start a new process.
                    _deleteStartTime = null;
                    _deleteContext = null;
                }

                if (_deleteContext == null)
                {

                    // The delete context connects with the SQL user and password on the login
                    // record returned for MesaTypesBase.SysAdminId, placed into a copy of this
                    // instance's ConnectionString. Without that record, the failure is logged and
                    // false is returned.
                    var SysAcct = _dbContext.GetLoggedInUser(null, MesaTypesBase.SysAdminId).FirstOrDefault();
                    if (SysAcct == null)
                    {
                        TryLogError(_dbContext, "Unable to get Sys Admin login for delete context.", "FileSystemDataService.GetDeleteContext");
                        return false;
                    }
                    var builder = new SqlConnectionStringBuilder(ConnectionString)
                    {
                        UserID = SysAcct.SqlUser,
                        Password = SysAcct.SqlPassword,
                    };
                    _deleteContext = new FileSystemDbContext(builder.ToString());
                }
            }
            return true;
        }

        /// <summary>
        /// Only one drain runs at a time: a non-null start time means one is already in progress.
        /// The continuation logs any fault and then clears the marker.
        /// </summary>
        private void ProcessDeleteQueueNoWait()
        {
            lock (_deleteLock)
            {
                if (_deleteStartTime == null) //Skip initial call if already processing.
                {
                    var startTime = DateTime.UtcNow;
                    _deleteStartTime = startTime;
                    Task.Run(() => ProcessDeleteQueue()).ContinueWith((task) =>
                                                     {
                                                         if (task.Exception != null)
                                                         {
                                                             TryLogError(_deleteContext, task.Exception.Message, "FileSystemDataService.ProcessDeleteQueueNoWait");
                                                         }
                                                         lock (_deleteLock)
                                                         {
                                                             // The marker is cleared only if it still holds this
                                                             // run's start time. A run that timed out and
                                                             // finished late must not clear the marker of a newer
                                                             // run.
                                                             if (_deleteStartTime == startTime)
                                                             {
                                                                 _deleteStartTime = null;
                                                             }
                                                         }
                                                     }, TaskContinuationOptions.None);
                }
            }
        }

        /// <summary>
        /// Takes the shared context under the lock, then keeps sending pages until the queue is
        /// empty. Ids enqueued while the drain runs are therefore picked up by the same drain.
        /// </summary>
        private void ProcessDeleteQueue()
        {
            IFileSystemDbContext deleteContext;
            lock (_deleteLock)
            {
                deleteContext = _deleteContext;
            }
            while (_deleteQueue.Count > 0)
            {
                string objectIdList = GetPageOfObjectsToDelete();
                if (!string.IsNullOrEmpty(objectIdList))
                {
                    deleteContext.RemoveMultiple(objectIdList);
                }
            }
        }

        /// <summary>
        /// Dequeues ids into a comma-separated string and stops once it reaches 7900 characters.
        /// Each Guid adds 36 characters plus a comma, so a page holds 214 ids, for 7917 characters.
        /// </summary>
        private string GetPageOfObjectsToDelete()
        {
            var builder = new StringBuilder();
            Guid queueItem;
            while (_deleteQueue.TryDequeue(out queueItem))
            {
                if (builder.Length > 0)
                {
                    builder.Append(",");
                }

                builder.Append(queueItem);

                if (builder.Length >= 7900)
                {
                    break;
                }

            }
            return builder.ToString();
        }

        #endregion

        #region --- --- Locks ---

        /// <summary>
        /// The expiry defaults to five days from now. A path with no row first creates a File item
        /// there. Locks on collections are refused.
        /// </summary>
        public FileSystemActionResult SetItemLock(string path, Guid? token, string owner, DateTime? expirationDate = null)
        {
            expirationDate = expirationDate ?? DateTime.UtcNow.AddDays(5);
            bool isNewItem = false;
            var item = GetItem(path, false);
            if (item == null)
            {
                var createResult = CreateItem(path, false, 0, (int)FileSystemItemTypes.File);
                if (!createResult.ActionSuccess())
                {
                    return createResult;
                }

                item = GetItem(path, false);
                if (item == null)
                {
                    return FileSystemActionResult.Conflict(path);
                }
                isNewItem = true;
            }
            if (item.IsCollection())
            {
                return FileSystemActionResult.Forbidden(path, "Locks are not permitted on folders.");
            }

            // An active lock can be renewed only with its own token by its own owner. A different
            // token gives PreconditionFailed, and no token gives Locked. A free item gets a new
            // token owned by the caller.
            if (IsLocked(item))
            {
                if (token != null)
                {
                    if (item.LockToken == token && item.LockedById == _currentUserId)
                    {
                        item.LockExpirationDate = expirationDate;
                    }
                    else
                    {
                        return FileSystemActionResult.PreconditionFailed(item.VirtualPath);
                    }
                }
                else
                {
                    return FileSystemActionResult.Locked(item.VirtualPath);
                }
            }
            else
            {
                item.LockedById = _currentUserId;
                item.LockExpirationDate = expirationDate;
                item.LockedByName = owner;
                item.LockToken = Guid.NewGuid();
            }
            _dbContext.SaveChanges();

            if (isNewItem)
            {
                return FileSystemActionResult.Created(item.ItemId, item.ObjectId, item.VirtualPath, null, item.LockToken);
            }
            return FileSystemActionResult.Ok(item.ObjectId, item.VirtualPath, null, item.LockToken);
        }


        /// <summary>
        /// The token must match the stored one. An expired lock can then be cleared by anyone. A
        /// lock that is still active, or that has no expiry, can be cleared only by its owner or by
        /// an admin session.
        /// </summary>
        public FileSystemActionResult RemoveItemLock(string path, Guid? token)
        {
            if (token == null)
            {
                return new FileSystemActionResult(0, null, path, 400, "No lock token was provided.");
            }
            var item = GetItem(path, false);
            if (item == null || item.LockToken == null || item.LockToken != token)
            {
                return FileSystemActionResult.Conflict(path);
            }

            if (item.LockExpirationDate == null || item.LockExpirationDate > DateTime.UtcNow)
            {
                if (_userService == null || !_userService.CurrentSession.IsAdmin.HasValue || !_userService.CurrentSession.IsAdmin.Value)
                {
                    if (item.LockedById != _currentUserId)
                    {
                        return FileSystemActionResult.Forbidden(path, "The currently authenticated principal does not have permission to remove the lock.");
                    }
                }
            }

            item.ClearLocks();
            _dbContext.SaveChanges();
            return FileSystemActionResult.NoContent();
        }

        #endregion


        #endregion



        /// <summary>
        /// A ParentObjectId set on the item itself is returned at once. Otherwise the method walks
        /// up while each parent is an object, keeping that parent's ParentObjectId or else its
        /// ObjectId. For example, from parent P1 (ObjectId A) under P2 (ParentObjectId B), it
        /// returns B.
        /// </summary>
        private Guid? GetClosestParentObjectId(FileSystemItem targetItem)
        {
            if (targetItem.ParentObjectId != null && targetItem.ParentObjectId != Guid.Empty)
            {
                return targetItem.ParentObjectId;
            }

            var parentItemId = targetItem.ParentItemId;
            Guid? parentObjectId = null;
            FileSystemItem parentItem = _dbContext.FileSystemItems.FirstOrDefault(i => i.ItemId == parentItemId);

            while (parentItemId != null && parentItem != null && parentItem.IsTorlaroObject())
            {
                var newParentId = parentItem.ParentObjectId;
                parentObjectId = newParentId != null ? newParentId : parentItem.ObjectId;
                parentItemId = parentItem.ParentItemId;
                parentItem = _dbContext.FileSystemItems.FirstOrDefault(i => i.ItemId == parentItemId);
            }

            return parentObjectId;
        }

        /// <summary>
        /// Matches ".DS_Store" and names that start with "~$" or "._". For example, "~$report.docx"
        /// returns true. Names shorter than two characters return false.
        /// </summary>
        private bool MatchesMetaDataFileTemplate(string itemPath)
        {
            string itemName = System.IO.Path.GetFileName(itemPath);
            if (itemName == ".DS_Store")
            {
                return true;
            }

            string beginningChars = itemName != null && itemName.Length >= 2 ? itemName.Substring(0, 2) : null;

            // Windows temp  file
            if (beginningChars == "~$")
                return true;

            // Mac resource file 
            if (beginningChars == "._")
                return true;

            return false;
        }

        /// <summary>
        /// All path lookups compare the Guid this SQL function returns, so the function alone
        /// decides which paths count as equal. A null path is sent as an empty string. Single
        /// throws unless exactly one row comes back.
        /// </summary>
        public Guid GetFileSystemGuid(string path)
        {
            return _dbContext.Database.SqlQuery<Guid>("SELECT dbo.fn_GetFileSystemGuid(@path);",
                                                      new SqlParameter("@path", path ?? "")).Single();
        }


        #region --- Tracing Support ---

        /// <summary>
        /// The setting is read from the system settings table, with false as the fallback.
        /// </summary>
        public bool IsTraceEnabled()
        {
            string strBool = GetSetting("FileSystemTraceEnabled");
            return strBool.ParseBoolean(false);
        }

        private string GetSetting(string settingsKey)
        {
            return _dbContext.MesaSysSettings.AsNoTracking()
                            .FirstOrDefault(item => item.Desc == settingsKey)
                            ?.Val;
        }

        /// <summary>
        /// Stamps the trace with the configured trace key and the current user. It returns the Id,
        /// which is read after SaveChanges has stored the row.
        /// </summary>
        public long AddRequestTrace(FileSystemTrace trace)
        {
            if (trace == null)
            {
                throw new System.ArgumentNullException("trace", "Invalid trace provided");
            }

            trace.TraceKey = GetSetting("FileSystemTraceKey");
            trace.UserId = this._currentUserId;

            var newTrace = this._dbContext.FileSystemTraces.Add(trace);
            this._dbContext.SaveChanges();
            return newTrace.Id;
        }

        /// <summary>
        /// Copies the response fields onto the stored trace. A missing ResultCodeName is filled
        /// with the enum member name when ResultCode matches a defined FileSystemStatusCode value.
        /// </summary>
        public void UpdateResponseTrace(FileSystemTrace trace)
        {
            if (trace == null)
            {
                throw new System.ArgumentNullException("trace", "Invalid trace provided");
            }
            FileSystemTrace backingTrace = this._dbContext.FileSystemTraces.FirstOrDefault(item => item.Id == trace.Id);
            backingTrace.ResponseBody = trace.ResponseBody;
            backingTrace.ResponseHeaders = trace.ResponseHeaders;
            backingTrace.ResponseTime = trace.ResponseTime;
            backingTrace.ResultCode = trace.ResultCode;
            backingTrace.ResponseContentLength = trace.ResponseContentLength;
            if (!string.IsNullOrEmpty(trace.ResultCodeName))
            {
                backingTrace.ResultCodeName = trace.ResultCodeName;
            }
            else if (System.Enum.IsDefined(typeof(FileSystemStatusCode), trace.ResultCode))
            {
                var codeName = System.Enum.ToObject(typeof(FileSystemStatusCode), trace.ResultCode);
                backingTrace.ResultCodeName = codeName.ToString();
            }

            this._dbContext.SaveChanges();
        }

        #endregion

        #region Word Add-in Support

        /// <summary>
        /// Static, so one delete context serves every instance and user in the process until
        /// ValidateDeleteContext resets it.
        /// </summary>
        private static IFileSystemDbContext _deleteContext = null;
        /// <summary>
        /// A thread-safe queue shared by every instance. Foreground calls enqueue ids, and the
        /// background drain dequeues them.
        /// </summary>
        private static ConcurrentQueue<Guid> _deleteQueue = new ConcurrentQueue<Guid>();
        /// <summary>
        /// Null when no drain is running. Otherwise it holds the UTC start time of the current
        /// drain and is compared against the timeout.
        /// </summary>
        private static DateTime? _deleteStartTime = null;
        /// <summary>
        /// Five minutes. A drain marked for longer than this is treated as abandoned.
        /// </summary>
        private static readonly TimeSpan _deleteTimeOut = new TimeSpan(0, 5, 0);
        /// <summary>
        /// Guards the context and start-time fields across threads.
        /// </summary>
        private static object _deleteLock = new object();

        public FileSystemWordSession GetWordSession(Guid sessionId)
        {
            return this._dbContext.FileSystemWordSessions.FirstOrDefault(item => item.Sessionid == sessionId);
        }

        /// <summary>
        /// Follows the session to its item, then to the parent object in CbObjects. A missing
        /// session or item returns null. A parent object that cannot be found leaves ParentId set
        /// but ParentType and ParentName empty.
        /// </summary>
        public MesaUtilities.WordAddinSession GetWordSessionInfo(Guid sessionId)
        {
            var session = this.GetWordSession(sessionId);
            if (session == null)
            {
                return null;
            }

            var item = this._dbContext.FileSystemItems.FirstOrDefault(item2 => item2.ItemId == session.Itemid);
            if (item == null)
            {
                return null;
            }

            var sessionInfo = new WordAddinSession
            {
                WordSessionId = session.Sessionid,
                ItemId = item.ItemId,
                ObjectId = item.ObjectId,
                VirtualPath = item.VirtualPath,
                ParentId = item.ParentObjectId
            };

            if (sessionInfo.ParentId.GetValueOrDefault() != Guid.Empty)
            {
                var parentId = sessionInfo.ParentId.Value;
                var parent = this._dbContext.CbObjects.FirstOrDefault(obj => obj.Objectid == parentId);
                if (parent != null)
                {
                    sessionInfo.ParentId = parent.Objectid;
                    sessionInfo.ParentType = parent.Type;
                    sessionInfo.ParentName = parent.Name;
                }
            }

            return sessionInfo;
        }

        /// <summary>
        /// Creates the session row on first use, then points it at the item and stamps the time.
        /// Any failure is reported as InternalServerError with an empty path.
        /// </summary>
        public FileSystemActionResult SetWordSessionObjectId(Guid sessionId, long itemId)
        {
            try
            {
                var session = this.GetWordSession(sessionId);
                if (session == null)
                {
                    session = new FileSystemWordSession
                    {
                        Sessionid = sessionId
                    };
                    session = this._dbContext.FileSystemWordSessions.Add(session);
                }

                session.Itemid = itemId;
                session.Modifieddate = DateTime.UtcNow;
                this._dbContext.SaveChanges();

                RemoveOldSessionsAsync();
            }
            catch (Exception ex)
            {
                return FileSystemActionResult.InternalServerError("", ex.Message);
            }

            return FileSystemActionResult.Ok();
        }

        /// <summary>
        /// Marks every session not modified within the last 168 hours (seven days) for removal.
        /// Changes are saved only when at least one such session exists. The return value is the
        /// save count, or 0 when nothing was removed.
        /// </summary>
        private async Task<int> RemoveOldSessionsAsync()
        {
            var oldestDate = DateTime.UtcNow.AddHours(-168);
            var oldSessions = this._dbContext.FileSystemWordSessions.Where(item => item.Modifieddate <= oldestDate);
            foreach (var session in oldSessions)
            {
                this._dbContext.FileSystemWordSessions.Remove(session);
            }
            if (oldSessions.Any())
            {
                return await this._dbContext.SaveChangesAsync();
            }
            return 0;
        }
        #endregion
    }
}
