/*
 * Builds the result that a file system operation returns. Static factories pair a
 * FileSystemStatusCode with the path, item id and object id, fill in a default description, and
 * set extra fields such as the lock token or session where the status needs them. Results nest
 * through ChildFileSystemActionResults, so one action over a folder can report each child.
 */
using System;
using System.Collections.Generic;

namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// The outcome of one file system action: an HTTP (WebDAV) status code, the item it touched, the
    /// disk work still to do (<see cref="ResultFileAction"/>) and the outcomes of the child items.
    /// </summary>
    public class FileSystemActionResult
    {
        public FileSystemActionResult()
        {
            // The child list is always created here, and both constructors pass through this one,
            // so callers can add children without a null check.
            ChildFileSystemActionResults = new List<FileSystemActionResult>();
        }

        public FileSystemActionResult(long itemId, Guid? objectId, string itemVirtualPath, int statusCode, string statusDescription)
            : this()
        {
            ItemId = itemId;
            ObjectId = objectId;
            ItemVirtualPath = itemVirtualPath;
            StatusCode = statusCode;
            StatusDescription = statusDescription;
        }

        public long ItemId { get; set; }
        public Guid? ObjectId { get; set; }
        public string ItemVirtualPath { get; set; }
        public int StatusCode { get; set; }
        public string StatusDescription { get; set; }
        public Guid? LockToken { get; set; }
        public Guid SessionId { get; set; }
        public bool WasRecycled { get; set; }
        public FileSystemItem AssociatedItem { get; set; }
        public PhysicalFileAction ResultFileAction { get; set; }
        public string DocumentPropertiesCriticalErrorMessage { get; set; }
        public List<FileSystemActionResult> ChildFileSystemActionResults { get; set; }

        /// <summary>
        /// Every factory funnels through here. The enum is stored as its int value, and a null
        /// description falls back to the enum name, so NotFound("a") gets the StatusDescription
        /// "NotFound". An item id that is left out is 0, and an object id that is left out is null.
        /// </summary>
        private static FileSystemActionResult Result(FileSystemStatusCode statusCode, string path, string description, long itemId = 0, Guid? objectId = null)
        {
            return new FileSystemActionResult(itemId, objectId, path, (int)statusCode, description ?? statusCode.ToString());
        }

        /// <summary>
        /// This is the only factory that sets SessionId; when it is left out it stays Guid.Empty.
        /// The lockToken is copied as given, null included.
        /// </summary>
        public static FileSystemActionResult Ok(Guid? objectId = null, string path = null, string description = null, Guid? lockToken = null, Guid sessionId = default(Guid), long itemId = 0)
        {
            var result = Result(FileSystemStatusCode.Ok, path, description, itemId, objectId);
            result.LockToken = lockToken;
            result.SessionId = sessionId;
            return result;
        }

        /// <summary>
        /// With the path alone, ItemId is 0 and ObjectId is null, unlike the overload below.
        /// </summary>
        public static FileSystemActionResult Created(string path)
        {
            return Result(FileSystemStatusCode.Created, path, null);
        }

        public static FileSystemActionResult Created(long itemId, Guid? objectId, string path, string description = null, Guid? lockToken = null)
        {
            var result = Result(FileSystemStatusCode.Created, path, description, itemId, objectId);
            result.LockToken = lockToken;
            return result;
        }

        /// <summary>
        /// An existing item was replaced; WebDAV answers an overwrite with 204 No Content.
        /// </summary>
        public static FileSystemActionResult Overwritten(long itemId, Guid? objectId, string path)
        {
            // This shares the 204 code with NoContent(), so callers who need to tell the two apart
            // must look at StatusDescription.
            return Result(FileSystemStatusCode.NoContent, path, "Overwritten", itemId, objectId);
        }

        public static FileSystemActionResult NoContent()
        {
            return Result(FileSystemStatusCode.NoContent, null, null);
        }

        public static FileSystemActionResult Forbidden(string path = null, string description = null)
        {
            return Result(FileSystemStatusCode.Forbidden, path, description);
        }

        /// <summary>
        /// Each Forbidden overload fills only one identifier, and the others stay 0 or null.
        /// </summary>
        public static FileSystemActionResult Forbidden(long itemId)
        {
            return Result(FileSystemStatusCode.Forbidden, null, null, itemId);
        }

        public static FileSystemActionResult Forbidden(Guid? objectId, string path)
        {
            return Result(FileSystemStatusCode.Forbidden, path, null, 0, objectId);
        }

        public static FileSystemActionResult NotFound(string path = null)
        {
            return Result(FileSystemStatusCode.NotFound, path, null);
        }

        public static FileSystemActionResult NotFound(long itemId)
        {
            return Result(FileSystemStatusCode.NotFound, null, null, itemId);
        }

        public static FileSystemActionResult Conflict(string path = null, string description = null)
        {
            return Result(FileSystemStatusCode.Conflict, path, description);
        }

        /// <summary>
        /// PreconditionFailed, Locked and FailedDependency carry only the path and the default
        /// description.
        /// </summary>
        public static FileSystemActionResult PreconditionFailed(string path = null)
        {
            return Result(FileSystemStatusCode.PreconditionFailed, path, null);
        }

        public static FileSystemActionResult Locked(string path)
        {
            return Result(FileSystemStatusCode.Locked, path, null);
        }

        public static FileSystemActionResult FailedDependency(string path)
        {
            return Result(FileSystemStatusCode.FailedDependency, path, null);
        }

        public static FileSystemActionResult InternalServerError(string path, string description)
        {
            // A null description still yields the enum name as the text.
            return Result(FileSystemStatusCode.InternalServerError, path, description);
        }
    }
}
