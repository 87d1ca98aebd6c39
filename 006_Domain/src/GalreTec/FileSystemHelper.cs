/*
 * Provides file explorer helpers: a parent-path lookup that delegates to FileSystemUtilities, two
 * factories that turn an error message or an error type into a FileExplorerResponse, and extension
 * methods that copy file system items into FileExplorerItem view objects. The type-based factory
 * picks a fixed message and then calls the string factory, so both build responses the same way.
 */
namespace Domain.GalreTec
{
    using Torlaro.FileSystem.Data;
    using Models;
    using System;

    /// <summary>
    /// Has only static members and holds no state, so it is never instantiated.
    /// </summary>
    public class FileSystemHelper
    {
        /// <summary>
        /// Parses a file path and returns the parent folder, if one exists.
        /// </summary>
        /// <param name="path">The file path, either absolute or virtual</param>
        /// <returns>The parent folder's path, or "/" if it's in the root folder.</returns>
        public static string GetParentCollectionPath(string path) => FileSystemUtilities.GetParentCollectionPath(path);

        /// <summary>
        /// Factory method that creates file explorer error responses.
        /// </summary>
        /// <param name="errorMessage">The error message to report.</param>
        /// <returns>An error response object.</returns>
        public static FileExplorerResponse FileExplorerErrorResponse(string errorMessage)
        {
            // Only ErrorMessage is set; every other response member keeps its default value.
            return new FileExplorerResponse()
            {
                ErrorMessage = errorMessage
            };
        }

        /// <summary>
        /// Factory method that creates file explorer error responses.
        /// </summary>
        /// <param name="errorType">The error type to report.</param>
        /// <returns>An error response object.</returns>
        public static FileExplorerResponse FileExplorerErrorResponse(FileExplorerServiceError errorType = FileExplorerServiceError.Default)
        {
            // Any error type without a branch below, MoveConflict and CopyConflict included, keeps
            // this generic message.
            var errorMessage = "A problem occurred while processing the request.";
            if (errorType == FileExplorerServiceError.Default)
            {
                // Default
            }
            else if (errorType == FileExplorerServiceError.DeleteConflict)
            {
                errorMessage = "A conflict occurred during the deletion process. Some selected files or children of selected folders could not be deleted.";
            }
            else if (errorType == FileExplorerServiceError.InvalidSourcePath)
            {
                errorMessage = "The source path or paths provided are invalid.";
            }
            else if (errorType == FileExplorerServiceError.InvalidTargetPath)
            {
                errorMessage = "The target path or paths provided are invalid.";
            }
            else if (errorType == FileExplorerServiceError.FileNotFound)
            {
                errorMessage = "File not found with the provided path.";
            }
            else if (errorType == FileExplorerServiceError.RestrictedAction)
            {
                errorMessage = "This file system action is prohibited wihtin the current context.";
            }
            else if (errorType == FileExplorerServiceError.UploadSaveFailure)
            {
                errorMessage = "A problem occurred while saving file metadata.";
            }
            else if (errorType == FileExplorerServiceError.Unauthorized)
            {
                errorMessage = "The current user is unauthorized to perform this action on one or more of the requested items.";
            }
            else if (errorType == FileExplorerServiceError.PasteWouldOverride)
            {
                errorMessage = "Pasting would override the existing file.";
            }
            return FileExplorerErrorResponse(errorMessage);
        }
        /// <summary>
        /// Both enums are nested in FileSystemHelper, so outside code must name them as
        /// FileSystemHelper.FileExplorerAction and FileSystemHelper.FileExplorerServiceError.
        /// </summary>
        public enum FileExplorerAction
        {
            ListItems,
            Copy,
            Move,
            Create,
            Delete,
            Upload,
            Download
        }
        /// <summary>
        /// Default is the optional parameter's value in the type-based factory, so calling it with
        /// no argument gives the generic message.
        /// </summary>
        public enum FileExplorerServiceError
        {
            Default,
            MoveConflict,
            CopyConflict,
            DeleteConflict,
            InvalidSourcePath,
            InvalidTargetPath,
            FileNotFound,
            RestrictedAction,
            UploadSaveFailure,
            Unauthorized,
            PasteWouldOverride
        }
    }
    public static class FileSystemExtensions
    {
        /// <summary>
        /// Copies ids, path, dates, size, lock details and client-portal fields straight from the
        /// item. The file name and the collection, email and restricted flags come from methods on
        /// the item. Creator is always set to the fixed text "Admin". HasChildren and Version come
        /// from the arguments, not the item, and default to false and null.
        /// </summary>
        public static FileExplorerItem ToFileExplorerItem(this FileSystemItem dto, bool hasChildren = false, decimal? version = null)
        {
            return new FileExplorerItem()
            {
                ItemId = dto.ItemId,
                ParentItemId = dto.ParentItemId,
                ObjectId = dto.ObjectId,
                ParentObjectId = dto.ParentObjectId,
                FileName = dto.GetFileName(),
                VirtualPath = dto.VirtualPath,
                Creator = "Admin",
                DateCreated = dto.DateCreated,
                DateModified = dto.DateModified,
                Size = dto.ContentLength,
                IsCollection = dto.IsCollection(),
                IsEmail = dto.IsEmail(),
                IsRestricted = dto.IsRestrictedType(),
                HasChildren = hasChildren,
                ObjectType = dto.ObjectType,
                LockToken = dto.LockToken,
                LockedById = dto.LockedById,
                LockedByName = dto.LockedByName,
                LockExpirationDate = dto.LockExpirationDate,
                Version = version,
                IsClientPortalCopy = dto.IsClientPortalCopy,
                RelatedItemId = dto.RelatedItemId
            };
        }

        public static FileExplorerItem ToFileExplorerItem(this FileSystemItemWithChildren dto)
        {
            // Passes the item's own HasChildren and Version to the two-argument form, so callers
            // holding such items do not have to supply them.
            return dto.ToFileExplorerItem(dto.HasChildren, dto.Version);
        }
    }
}
