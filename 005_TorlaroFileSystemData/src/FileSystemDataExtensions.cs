/*
 * Extension methods for FileSystemItem, FileSystemActionResult and MesaFile. Item checks rest on
 * IsAny, which matches ItemType against FileSystemItemTypes values, and IsCollection in turn
 * decides how GetDiskPath and GetFileName build names. The result helpers walk the tree of child
 * results recursively, treating status 200, 201 or 204 as success and 403 as denial. The two
 * converters copy ids, names, sizes, attributes and dates between FileSystemItem and MesaFile, and
 * ToMesaFile can also read the file's bytes from disk.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Torlaro.FileSystem.Data
{
    public static class FileSystemDataExtensions
    {
        public static string GetDiskPath(this FileSystemItem item)
        {
            // Collections have no file on disk, so they get an empty path.
            if (item.IsCollection())
            {
                return string.Empty;
            }

            var itemDiskName = string.Empty;
            var isClientPortalCopy = MesaUtilsBase.ParseBoolean(item.IsClientPortalCopy, false);

            // For item type 4 or a client portal copy, the disk name comes from ItemId; otherwise
            // it needs a non-empty ObjectId, or no path is returned.
            if (item.ItemType == 4 || isClientPortalCopy)
            {
                itemDiskName = string.Format("{0}.m17", item.ItemId);
            }
            else if (item.ObjectId.HasValue && item.ObjectId.Value != Guid.Empty)
            {
                itemDiskName = string.Format("{0}.m17", item.ObjectId.Value);
            }
            else
            {
                return string.Empty;
            }

            // Files sit in year and month folders taken from FileDate, so a March FileDate gives
            // yyyy\03\<id>.m17.
            return Path.Combine(item.FileDate.ToString("yyyy_MM").Replace("_", "\\"), itemDiskName);
        }

        public static string BuildVirtualPath(this FileSystemItem item, string parentPath)
        {
            // The combined path is normalised, so "a\b" with "c.docx" becomes "a/b/c.docx".
            return Path.Combine(parentPath, GetFileName(item)).FormatVirtualPath();
        }

        public static string FormatVirtualPath(this string path)
        {
            // Null or empty input is returned unchanged; otherwise backslashes become forward
            // slashes and leading and trailing slashes are dropped.
            return string.IsNullOrEmpty(path) ? path : path.Replace('\\', '/').Trim('/');
        }

        public static bool ActionSuccess(this FileSystemActionResult actionResult, bool checkChildren = true)
        {
            var success = actionResult.StatusCode == 201 || actionResult.StatusCode == 204 || actionResult.StatusCode == 200;

            // The recursive call keeps checkChildren true, so every descendant must succeed. With
            // no children, the result's own status decides.
            if (checkChildren && success && actionResult.ChildFileSystemActionResults.Count > 0)
            {
                success = actionResult.ChildFileSystemActionResults.All(r => r.ActionSuccess());
            }

            return success;
        }

        public static bool AccessDenied(this FileSystemActionResult actionResult, bool checkChildren = true)
        {
            var forbidden = actionResult.StatusCode == 403;

            // A 403 anywhere in the subtree counts as denied.
            if (checkChildren && forbidden == false && actionResult.ChildFileSystemActionResults.Count > 0)
            {
                forbidden = actionResult.ChildFileSystemActionResults.Any(r => r.AccessDenied());
            }

            return forbidden;
        }

        public static List<FileSystemActionResult> GetAllFailedResults(this FileSystemActionResult actionResult)
        {
            var failResults = new List<FileSystemActionResult>();

            // The result's own status is checked without its children, so a parent is listed only
            // if it failed itself.
            if (!actionResult.ActionSuccess(checkChildren: false))
            {
                failResults.Add(actionResult);
            }

            foreach (var childResult in actionResult.ChildFileSystemActionResults)
            {
                // The walk descends only into children whose subtrees contain a failure. A child
                // that succeeded but has failing descendants is not added itself, but those
                // descendants are, parent before child.
                if (!childResult.ActionSuccess())
                {
                    failResults.AddRange(childResult.GetAllFailedResults());
                }
            }

            return failResults;
        }

        public static List<FileSystemActionResult> GetAllAccessDeniedResults(this FileSystemActionResult actionResult)
        {
            // Keeps only failures whose own status is 403. A 403 never counts as success, so every
            // denied node in the tree is reached.
            return GetAllFailedResults(actionResult).Where(failedResult => failedResult.AccessDenied(false)).ToList();
        }

        public static string GetFileName(this FileSystemItem item)
        {
            if (item.IsCollection())
            {
                return item.Name;
            }

            // The extension on Name is replaced by FileExtension, which includes its dot:
            // "report.txt" with ".docx" gives "report.docx", and a null FileExtension gives
            // "report".
            return string.Format("{0}{1}", Path.GetFileNameWithoutExtension(item.Name), item.FileExtension ?? "");
        }

        public static bool IsAny(this FileSystemItem item, params int[] types)
        {
            // A null item matches no type.
            return item != null && types.ToList().Contains(item.ItemType);
        }

        public static bool IsCollection(this FileSystemItem item)
        {
            // SpecialFolder counts as a collection here but is not a restricted type.
            return item.IsAny((int)FileSystemItemTypes.AttachmentGroup, (int)FileSystemItemTypes.Folder, (int)FileSystemItemTypes.SpecialFolder);
        }

        public static bool IsEmail(this FileSystemItem item)
        {
            return item.IsAny((int)FileSystemItemTypes.CBEmail);
        }

        public static void ClearLocks(this FileSystemItem item)
        {
            // All four lock fields are cleared together, so no partial lock state is left.
            item.LockedById = null;
            item.LockedByName = null;
            item.LockExpirationDate = null;
            item.LockToken = null;
        }

        public static bool IsWordDoc(this FileSystemItem item)
        {
            // The extension match ignores case, so ".DOCX" also passes.
            return item.IsAny((int)FileSystemItemTypes.BlankDocument, (int)FileSystemItemTypes.Document)
                && (string.Equals(item.FileExtension, ".doc", StringComparison.OrdinalIgnoreCase)
                || string.Equals(item.FileExtension, ".docx", StringComparison.OrdinalIgnoreCase));
        }

        public static bool IsRestrictedType(this FileSystemItem item)
        {
            return item.IsAny((int)FileSystemItemTypes.AttachmentGroup, (int)FileSystemItemTypes.Folder);
        }

        public static bool IsTorlaroObject(this FileSystemItem item)
        {
            return item.ObjectId.HasValue && item.ObjectId.Value != Guid.Empty
                && item.IsAny((int)FileSystemItemTypes.Folder, (int)FileSystemItemTypes.BlankDocument, (int)FileSystemItemTypes.CBEmail);
        }

        public static bool IsFile(this FileSystemItem item)
        {
            return item.IsAny((int)FileSystemItemTypes.BlankDocument, (int)FileSystemItemTypes.Document, (int)FileSystemItemTypes.CBEmail);
        }

        public static bool ValidAsParentObject(this FileSystemItem item)
        {
            // Folder is the only type accepted by both IsTorlaroObject and IsCollection, so this
            // means a Folder with a non-empty ObjectId.
            return item.IsTorlaroObject() && item.IsCollection() && item.ObjectId.HasValue && item.ObjectId != Guid.Empty;
        }

        public static bool IsHiddenFile(this FileSystemItem item)
        {
            // FileAttributes is an int bit mask tested against the System.IO.FileAttributes flags.
            return (item.FileAttributes & (int)FileAttributes.Hidden) == (int)FileAttributes.Hidden;
        }

        public static bool IsArchiveFile(this FileSystemItem item)
        {
            return (item.FileAttributes & (int)FileAttributes.Archive) == (int)FileAttributes.Archive;
        }

        public static MesaFile ToMesaFile(this FileSystemItem item, string diskPath = null)
        {
            // Null ids and object type become their default values, such as Guid.Empty.
            var mesaFile = new MesaFile
            {
                MesaObjId = item.ObjectId.GetValueOrDefault(),
                MesaObjType = item.ObjectType.GetValueOrDefault(),
                MesaParentObjId = item.ParentObjectId.GetValueOrDefault(),
                FileName = item.GetFileName(),
                FileSize = item.ContentLength,
                FileAttributes = item.FileAttributes,
                Created = item.DateCreated,
                Modified = item.DateModified,
                Accessed = item.DateLastAccessed,
                Uploaded = item.FileDate
            };

            // Contents are loaded only when a path is given and the file exists; otherwise
            // FileContents_Bytes is left unset.
            if (!string.IsNullOrEmpty(diskPath) && File.Exists(diskPath))
            {
                mesaFile.FileContents_Bytes = File.ReadAllBytes(diskPath);
            }

            return mesaFile;
        }

        public static FileSystemItem ToFileSystemItem(this MesaFile mesaFile)
        {
            // If FileName has no extension but FilePathAndName has one, that extension is
            // appended: "notes" with "x\notes.pdf" gives "notes.pdf". TrimStart prevents a doubled
            // dot.
            var fileNameWithExtension = !Path.HasExtension(mesaFile.FileName)
                && !string.IsNullOrEmpty(mesaFile.FilePathAndName)
                && Path.HasExtension(mesaFile.FilePathAndName)
                ? string.Format("{0}.{1}", mesaFile.FileName, Path.GetExtension(mesaFile.FilePathAndName).TrimStart('.'))
                : mesaFile.FileName;

            // ItemType and FileExtension are not set here.
            return new FileSystemItem
            {
                ObjectId = mesaFile.MesaObjId,
                ObjectType = mesaFile.MesaObjType,
                ParentObjectId = mesaFile.MesaParentObjId,
                Name = fileNameWithExtension,
                ContentLength = mesaFile.FileSize,
                FileAttributes = mesaFile.FileAttributes,
                DateCreated = mesaFile.Created,
                DateModified = mesaFile.Modified,
                DateLastAccessed = mesaFile.Accessed,
                FileDate = mesaFile.Uploaded
            };
        }
    }
}
