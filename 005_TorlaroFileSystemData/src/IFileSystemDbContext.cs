/*
 * Exposes the Entity Framework (System.Data.Entity) surface that the file system services need. It
 * has table sets for items, security bits, sessions, traces and settings, plus the change tracker
 * and save calls. It also has typed wrappers for stored procedures. Code written against it works
 * with tables through the sets and with hierarchy operations such as association, deletion and
 * path refresh through the procedure methods.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Threading.Tasks;
using Torlaro.FileSystem.Data.Models;

namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// The file system database as the services use it: its tables and its stored procedures.
    /// Implemented by <see cref="FileSystemDbContext"/>.
    /// </summary>
    public interface IFileSystemDbContext
    {
        DbSet<BitDeleteSecurity> BitDeleteSecurities { get; set; }
        DbSet<BitEditSecurity> BitEditSecurities { get; set; }
        DbSet<BitRelateSecurity> BitRelateSecurities { get; set; }
        DbSet<BitViewSecurity> BitViewSecurities { get; set; }
        DbSet<CbObject> CbObjects { get; set; }
        DbSet<Error> Errors { get; set; }
        DbSet<FileSystemItem> FileSystemItems { get; set; }
        DbSet<FileSystemTrace> FileSystemTraces { get; set; }
        DbSet<FileSystemWordSession> FileSystemWordSessions { get; set; }
        DbSet<MesaSysSetting> MesaSysSettings { get; set; }

        /// <summary>
        /// These members have the same shapes as DbContext's, so a DbContext subclass satisfies
        /// them without extra code.
        /// </summary>
        DbChangeTracker ChangeTracker { get; }
        DbContextConfiguration Configuration { get; }
        Database Database { get; }
        DbEntityEntry<TEntity> Entry<TEntity>(TEntity entity) where TEntity : class;
        DbEntityEntry Entry(object entity);
        IEnumerable<DbEntityValidationResult> GetValidationErrors();
        int SaveChanges();
        Task<int> SaveChangesAsync();

        int AssociateFolder(Guid? objectId, int? objectType, long? itemId, int? itemType);
        int AssociateItem(Guid? objectId, long? parentItemId, string virtualPath);
        /// <summary>
        /// Takes the full set of item fields as separate arguments, and isPortalCopy is the only
        /// one with a default.
        /// </summary>
        int CreateItem(Guid? objectId, int? objectType, Guid? parentObjectId, int? itemType, long? parentItemId, string name, DateTime? fileDate, DateTime? dateCreated, DateTime? dateModified, DateTime? dateLastAccessed, string virtualPath, string fileExtension, long? contentLength, int? fileAttributes, bool isPortalCopy = false);
        /// <summary>
        /// Deleting one item reports back through out parameters: its object id, whether it was
        /// recycled, and the associated object and its file date.
        /// </summary>
        int DeleteSingleItem(long? itemId, out Guid? objectId, out bool? recycled, out Guid? associatedObjectId, out DateTime? associatedFileDate);
        IEnumerable<FileSystemItem> GetCollectionItems(long? collectionItemId, int? depth);
        /// <summary>
        /// start and take default to 1 and -1, the same as the data service's method of the same
        /// name.
        /// </summary>
        IEnumerable<FileSystemItemWithChildren> GetCollectionItemsWithChildren(long? collectionItemId, int? depth, string specificPath, int start = 1, int take = -1);
        IEnumerable<UserSession> GetLoggedInUser(Guid? sessionId, Guid? userId);
        IEnumerable<FileSystemItem> GetMoveRestrictedItems(string virtualPath);
        Task<List<UserSession>> GetUserIdAsync(string username, string encryptedpassword);
        /// <summary>
        /// The parent object id comes back through the out parameter.
        /// </summary>
        int RefreshParentObject(long? itemId, out Guid? parentObjectId);
        int SaveItemToObject(Guid? userId, long? itemId);
        int SaveObjectToItem(Guid? objectId, long? parentItemId);
        int UpdateHierarchyVirtualPaths(long? baseItemId);
        int UnlinkRelatedObject(long itemId, Guid objectId);
        /// <summary>
        /// objectids is a single string, not a list, so several ids travel in one argument.
        /// </summary>
        int RemoveMultiple(string objectids);
    }
}
