using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Validation;
using System.Linq;
using System.Threading.Tasks;
using Torlaro.FileSystem.Data.Models;

namespace Torlaro.FileSystem.Data
{
    using System.Data.Entity;
    using System.Data.SqlClient;

    [System.CodeDom.Compiler.GeneratedCode("EF.Reverse.POCO.Generator", "2.32.0.0")]
    public class FileSystemDbContext : DbContext, IFileSystemDbContext
    {
        public DbSet<BitDeleteSecurity> BitDeleteSecurities { get; set; } // BitDeleteSecurity
        public DbSet<BitEditSecurity> BitEditSecurities { get; set; } // BitEditSecurity
        public DbSet<BitOwnerSecurity> BitOwnerSecurities { get; set; } // BitOwnerSecurity
        public DbSet<BitRelateSecurity> BitRelateSecurities { get; set; } // BitRelateSecurity
        public DbSet<BitViewSecurity> BitViewSecurities { get; set; } // BitViewSecurity
        public DbSet<CbObject> CbObjects { get; set; } // CbObject
        public DbSet<Error> Errors { get; set; } // Error
        public DbSet<FileSystemItem> FileSystemItems { get; set; } // FileSystemItem
        public DbSet<FileSystemTrace> FileSystemTraces { get; set; } // FileSystemTrace
        public DbSet<FileSystemWordSession> FileSystemWordSessions { get; set; } // FileSystemWordSession
        public DbSet<MesaSysSetting> MesaSysSettings { get; set; } // MesaSysSetting

        static FileSystemDbContext()
        {
            Database.SetInitializer<FileSystemDbContext>(null);
        }

        public FileSystemDbContext()
            : base("Name=FileSystemDbContext")
        {
        }

        public FileSystemDbContext(string connectionString)
            : base(connectionString)
        {
        }

        public FileSystemDbContext(string connectionString, System.Data.Entity.Infrastructure.DbCompiledModel model)
            : base(connectionString, model)
        {
        }

        public FileSystemDbContext(System.Data.Common.DbConnection existingConnection, bool contextOwnsConnection)
            : base(existingConnection, contextOwnsConnection)
        {
        }

        public FileSystemDbContext(System.Data.Common.DbConnection existingConnection, System.Data.Entity.Infrastructure.DbCompiledModel model, bool contextOwnsConnection)
            : base(existingConnection, model, contextOwnsConnection)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        public bool IsSqlParameterNull(System.Data.SqlClient.SqlParameter param)
        {
            var sqlValue = param.SqlValue;
            var nullableValue = sqlValue as System.Data.SqlTypes.INullable;
            return nullableValue != null
                ? nullableValue.IsNull
                : (sqlValue == null || sqlValue == System.DBNull.Value);
        }

        protected override void OnModelCreating(System.Data.Entity.DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            modelBuilder.Configurations.Add(new BitDeleteSecurityConfiguration());
            modelBuilder.Configurations.Add(new BitEditSecurityConfiguration());
            modelBuilder.Configurations.Add(new BitOwnerSecurityConfiguration());
            modelBuilder.Configurations.Add(new BitRelateSecurityConfiguration());
            modelBuilder.Configurations.Add(new BitViewSecurityConfiguration());
            modelBuilder.Configurations.Add(new CbObjectConfiguration());
            modelBuilder.Configurations.Add(new ErrorConfiguration());
            modelBuilder.Configurations.Add(new FileSystemItemConfiguration());
            modelBuilder.Configurations.Add(new FileSystemTraceConfiguration());
            modelBuilder.Configurations.Add(new FileSystemWordSessionConfiguration());
            modelBuilder.Configurations.Add(new MesaSysSettingConfiguration());
        }

        public static DbModelBuilder CreateModel(DbModelBuilder modelBuilder, string schema)
        {
            modelBuilder.Configurations.Add(new BitDeleteSecurityConfiguration(schema));
            modelBuilder.Configurations.Add(new BitEditSecurityConfiguration(schema));
            modelBuilder.Configurations.Add(new BitOwnerSecurityConfiguration(schema));
            modelBuilder.Configurations.Add(new BitRelateSecurityConfiguration(schema));
            modelBuilder.Configurations.Add(new BitViewSecurityConfiguration(schema));
            modelBuilder.Configurations.Add(new CbObjectConfiguration(schema));
            modelBuilder.Configurations.Add(new ErrorConfiguration(schema));
            modelBuilder.Configurations.Add(new FileSystemItemConfiguration(schema));
            modelBuilder.Configurations.Add(new FileSystemTraceConfiguration(schema));
            modelBuilder.Configurations.Add(new FileSystemWordSessionConfiguration(schema));
            modelBuilder.Configurations.Add(new MesaSysSettingConfiguration(schema));
            
            return modelBuilder;
        }

        public int AssociateFolder(System.Nullable<System.Guid> objectId, System.Nullable<int> objectType, System.Nullable<long> itemId, System.Nullable<int> itemType)
        {
            var objectIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@objectId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = (object)objectId ?? System.DBNull.Value };
            var objectTypeParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@objectType", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input, Value = (object)objectType ?? System.DBNull.Value, Precision = 10, Scale = 0 };
            var itemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@itemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)itemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var itemTypeParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@itemType", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input, Value = (object)itemType ?? System.DBNull.Value, Precision = 10, Scale = 0 };
            var procResult = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };

            Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC @procResult = [dbo].[cb_FileSystem_AssociateFolder] @objectId, @objectType, @itemId, @itemType", objectIdParam, objectTypeParam, itemIdParam, itemTypeParam, procResult);
            return (int)procResult.Value;
        }

        public int AssociateItem(System.Nullable<System.Guid> objectId, System.Nullable<long> parentItemId, string virtualPath)
        {
            var objectIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@objectId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = (object)objectId ?? System.DBNull.Value };
            var parentItemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@parentItemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)parentItemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var virtualPathParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@virtualPath", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)virtualPath ?? System.DBNull.Value, Size = -1 };
            var procResult = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };

            Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC @procResult = [dbo].[cb_FileSystem_AssociateItem] @objectId, @parentItemId, @virtualPath", objectIdParam, parentItemIdParam, virtualPathParam, procResult);
            return (int)procResult.Value;
        }

        public int CreateItem(System.Nullable<System.Guid> objectId, System.Nullable<int> objectType, System.Nullable<System.Guid> parentObjectId, System.Nullable<int> itemType, System.Nullable<long> parentItemId, string name, System.Nullable<System.DateTime> fileDate, System.Nullable<System.DateTime> dateCreated, System.Nullable<System.DateTime> dateModified, System.Nullable<System.DateTime> dateLastAccessed, string virtualPath, string fileExtension, System.Nullable<long> contentLength, System.Nullable<int> fileAttributes, bool isPortalCopy = false)
        {
            var objectIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@objectId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = (object)objectId ?? System.DBNull.Value };
            var objectTypeParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@objectType", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input, Value = (object)objectType ?? System.DBNull.Value, Precision = 10, Scale = 0 };
            var parentObjectIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@parentObjectId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = (object)parentObjectId ?? System.DBNull.Value };
            var itemTypeParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@itemType", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input, Value = (object)itemType ?? System.DBNull.Value, Precision = 10, Scale = 0 };
            var parentItemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@parentItemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)parentItemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var nameParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@name", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)name ?? System.DBNull.Value, Size = 255 };
            var fileDateParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@fileDate", SqlDbType = System.Data.SqlDbType.DateTime, Direction = System.Data.ParameterDirection.Input, Value = (object)fileDate ?? System.DBNull.Value };
            var dateCreatedParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@dateCreated", SqlDbType = System.Data.SqlDbType.DateTime, Direction = System.Data.ParameterDirection.Input, Value = (object)dateCreated ?? System.DBNull.Value };
            var dateModifiedParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@dateModified", SqlDbType = System.Data.SqlDbType.DateTime, Direction = System.Data.ParameterDirection.Input, Value = (object)dateModified ?? System.DBNull.Value };
            var dateLastAccessedParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@dateLastAccessed", SqlDbType = System.Data.SqlDbType.DateTime, Direction = System.Data.ParameterDirection.Input, Value = (object)dateLastAccessed ?? System.DBNull.Value };
            var virtualPathParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@virtualPath", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)virtualPath ?? System.DBNull.Value, Size = -1 };
            var fileExtensionParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@fileExtension", SqlDbType = System.Data.SqlDbType.VarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)fileExtension ?? System.DBNull.Value, Size = 20 };
            var contentLengthParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@contentLength", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)contentLength ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var fileAttributesParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@fileAttributes", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input, Value = (object)fileAttributes ?? System.DBNull.Value, Precision = 10, Scale = 0 };
            var isPortalCopyParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@isPortalCopy", SqlDbType = System.Data.SqlDbType.Bit, Direction = System.Data.ParameterDirection.Input, Value = isPortalCopy };
            var procResult = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };

            Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC @procResult = [dbo].[cb_FileSystem_CreateItem] @objectId, @objectType, @parentObjectId, @itemType, @parentItemId, @name, @fileDate, @dateCreated, @dateModified, @dateLastAccessed, @virtualPath, @fileExtension, @contentLength, @fileAttributes, @isPortalCopy", objectIdParam, objectTypeParam, parentObjectIdParam, itemTypeParam, parentItemIdParam, nameParam, fileDateParam, dateCreatedParam, dateModifiedParam, dateLastAccessedParam, virtualPathParam, fileExtensionParam, contentLengthParam, fileAttributesParam, procResult, isPortalCopyParam);
            return (int)procResult.Value;
        }

        public int DeleteSingleItem(System.Nullable<long> itemId, out System.Nullable<System.Guid> objectId, out System.Nullable<bool> recycled, out System.Nullable<System.Guid> associatedObjectId, out System.Nullable<System.DateTime> associatedFileDate)
        {
            var itemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@itemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)itemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var objectIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@objectId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Output };
            var recycledParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@recycled", SqlDbType = System.Data.SqlDbType.Bit, Direction = System.Data.ParameterDirection.Output };
            var associatedObjectIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@associatedObjectId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Output };
            var associatedFileDateParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@associatedFileDate", SqlDbType = System.Data.SqlDbType.DateTime, Direction = System.Data.ParameterDirection.Output };
            var procResult = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };

            Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC @procResult = [dbo].[cb_FileSystem_DeleteSingleItem] @itemId, @objectId OUTPUT, @recycled OUTPUT, @associatedObjectId OUTPUT, @associatedFileDate OUTPUT", itemIdParam, objectIdParam, recycledParam, associatedObjectIdParam, associatedFileDateParam, procResult);
            objectId = IsSqlParameterNull(objectIdParam) ? default(System.Nullable<System.Guid>) : (System.Guid)objectIdParam.Value;
            recycled = IsSqlParameterNull(recycledParam) ? default(System.Nullable<bool>) : (bool)recycledParam.Value;
            associatedObjectId = IsSqlParameterNull(associatedObjectIdParam) ? default(System.Nullable<System.Guid>) : (System.Guid)associatedObjectIdParam.Value;
            associatedFileDate = IsSqlParameterNull(associatedFileDateParam) ? default(System.Nullable<System.DateTime>) : (System.DateTime)associatedFileDateParam.Value;
            return (int)procResult.Value;
        }

        public System.Collections.Generic.IEnumerable<FileSystemItem> GetCollectionItems(System.Nullable<long> collectionItemId, System.Nullable<int> depth)
        {
            var collectionItemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@collectionItemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)collectionItemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var depthParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@depth", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input, Value = (object)depth ?? System.DBNull.Value, Precision = 10, Scale = 0 };

            return Database.SqlQuery<FileSystemItem>("EXEC [dbo].[cb_FileSystem_GetCollectionItems] @collectionItemId, @depth", collectionItemIdParam, depthParam);
        }

        public async System.Threading.Tasks.Task<System.Collections.Generic.List<FileSystemItem>> GetCollectionItemsAsync(System.Nullable<long> collectionItemId, System.Nullable<int> depth)
        {
            var collectionItemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@collectionItemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)collectionItemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var depthParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@depth", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input, Value = (object)depth ?? System.DBNull.Value, Precision = 10, Scale = 0 };

            return await Database.SqlQuery<FileSystemItem>("EXEC [dbo].[cb_FileSystem_GetCollectionItems] @collectionItemId, @depth", collectionItemIdParam, depthParam).ToListAsync();
        }

        public IEnumerable<FileSystemItemWithChildren> GetCollectionItemsWithChildren(System.Nullable<long> collectionItemId, System.Nullable<int> depth, string specificPath, int start = 1, int take = -1)
        {
            var collectionItemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@collectionItemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)collectionItemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var depthParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@depth", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input, Value = (object)depth ?? System.DBNull.Value, Precision = 10, Scale = 0 };
            var specificPathParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@specificPath", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)specificPath ?? System.DBNull.Value, Size = -1 };
            var startParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@start", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input, Value = (object)start ?? 1, Size = -1 };
            var takeParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@take", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input, Value = (object)take ?? 1, Size = -1 };

            return Database.SqlQuery<FileSystemItemWithChildren>("EXEC [dbo].[cb_FileSystem_GetCollectionItemsWithChildren] @collectionItemId, @depth, @specificPath, @start, @take", collectionItemIdParam, depthParam, specificPathParam, startParam, takeParam);
        }

        public async Task<List<FileSystemItemWithChildren>> GetCollectionItemsWithChildrenAsync(long? collectionItemId, int? depth, string specificPath)
        {
            var collectionItemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@collectionItemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)collectionItemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var depthParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@depth", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Input, Value = (object)depth ?? System.DBNull.Value, Precision = 10, Scale = 0 };
            var specificPathParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@specificPath", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)specificPath ?? System.DBNull.Value, Size = -1 };

            return await Database.SqlQuery<FileSystemItemWithChildren>("EXEC [dbo].[cb_FileSystem_GetCollectionItemsWithChildren] @collectionItemId, @depth, @specificPath", collectionItemIdParam, depthParam, specificPathParam).ToListAsync();
        }

        public IEnumerable<UserSession> GetLoggedInUser(Guid? sessionId, Guid? userId)
        {
            var sessionIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@sessionId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = (object)sessionId ?? System.DBNull.Value };
            var userIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@userId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = (object)userId ?? System.DBNull.Value };

            return Database.SqlQuery<UserSession>("EXEC [dbo].[cb_FileSystem_GetLoggedInUser] @sessionId, @userId", sessionIdParam, userIdParam);
        }

        public async Task<List<UserSession>> GetLoggedInUserAsync(Guid? sessionId, Guid? userId)
        {
            var sessionIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@sessionId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = (object)sessionId ?? System.DBNull.Value };
            var userIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@userId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = (object)userId ?? System.DBNull.Value };

            return await Database.SqlQuery<UserSession>("EXEC [dbo].[cb_FileSystem_GetLoggedInUser] @sessionId, @userId", sessionIdParam, userIdParam).ToListAsync();
        }

        public System.Collections.Generic.IEnumerable<FileSystemItem> GetMoveRestrictedItems(string virtualPath)
        {
            var virtualPathParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@virtualPath", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)virtualPath ?? System.DBNull.Value, Size = -1 };

            return Database.SqlQuery<FileSystemItem>("EXEC [dbo].[cb_FileSystem_GetMoveRestrictedItems] @virtualPath", virtualPathParam);
        }

        public async Task<List<FileSystemItem>> GetMoveRestrictedItemsAsync(string virtualPath)
        {
            var virtualPathParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@virtualPath", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)virtualPath ?? System.DBNull.Value, Size = -1 };

            return await Database.SqlQuery<FileSystemItem>("EXEC [dbo].[cb_FileSystem_GetMoveRestrictedItems] @virtualPath", virtualPathParam).ToListAsync();
        }

        public List<UserSession> GetUserId(string username, string encryptedpassword)
        {
            int procResult;
            return GetUserId(username, encryptedpassword, out procResult);
        }

        public List<UserSession> GetUserId(string username, string encryptedpassword, out int procResult)
        {
            var usernameParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@username", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)username ?? System.DBNull.Value, Size = 255 };
            var encryptedpasswordParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@encryptedpassword", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)encryptedpassword ?? System.DBNull.Value, Size = 255 };
            var procResultParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };
    
                    var __result = Database.SqlQuery<UserSession>("EXEC @procResult = [dbo].[cb_FileSystem_GetUserId] @username, @encryptedpassword", usernameParam, encryptedpasswordParam, procResultParam).ToList();
            procResult = (int)procResultParam.Value;
            return __result;
        }

        public async Task<List<UserSession>> GetUserIdAsync(string username, string encryptedpassword)
        {
            var usernameParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@username", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)username ?? System.DBNull.Value, Size = 255 };
            var encryptedpasswordParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@encryptedpassword", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)encryptedpassword ?? System.DBNull.Value, Size = 255 };
    
            return await Database.SqlQuery<UserSession>("EXEC [dbo].[cb_FileSystem_GetUserId] @username, @encryptedpassword", usernameParam, encryptedpasswordParam).ToListAsync();
        }

        public int RefreshParentObject(System.Nullable<long> itemId, out System.Nullable<System.Guid> parentObjectId)
        {
            var itemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@itemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)itemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var parentObjectIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@parentObjectId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Output };
            var procResult = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };

            Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC @procResult = [dbo].[cb_FileSystem_RefreshParentObject] @itemId, @parentObjectId OUTPUT", itemIdParam, parentObjectIdParam, procResult);
            parentObjectId = IsSqlParameterNull(parentObjectIdParam) ? default(System.Nullable<System.Guid>) : (System.Guid)parentObjectIdParam.Value;
            return (int)procResult.Value;
        }

        public int SaveItemToObject(System.Nullable<System.Guid> userId, System.Nullable<long> itemId)
        {
            var userIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@userId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = (object)userId ?? System.DBNull.Value };
            var itemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@itemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)itemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var procResult = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };

            Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC @procResult = [dbo].[cb_FileSystem_SaveItemToObject] @userId, @itemId", userIdParam, itemIdParam, procResult);
            return (int)procResult.Value;
        }

        public int SaveObjectToItem(System.Nullable<System.Guid> objectId, System.Nullable<long> parentItemId)
        {
            var objectIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@objectId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = (object)objectId ?? System.DBNull.Value };
            var parentItemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@parentItemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)parentItemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var procResult = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };

            Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC @procResult = [dbo].[cb_FileSystem_SaveObjectToItem] @objectId, @parentItemId", objectIdParam, parentItemIdParam, procResult);
            return (int)procResult.Value;
        }

        public int UpdateHierarchyVirtualPaths(System.Nullable<long> baseItemId)
        {
            var baseItemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@baseItemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = (object)baseItemId ?? System.DBNull.Value, Precision = 19, Scale = 0 };
            var procResult = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };

            Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC @procResult = [dbo].[cb_FileSystem_UpdateHierarchyVirtualPaths] @baseItemId", baseItemIdParam, procResult);
            return (int)procResult.Value;
        }

        public int UnlinkRelatedObject(long itemId, System.Guid objectId)
        {
            var itemIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@itemId", SqlDbType = System.Data.SqlDbType.BigInt, Direction = System.Data.ParameterDirection.Input, Value = itemId };
            var objectIdParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@objectId", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = objectId };
            var procResult = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };

            Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC @procResult = [dbo].[cb_FileSystem_UnlinkRelatedObject] @itemId, @objectId", itemIdParam, objectIdParam, procResult);
            return (int)procResult.Value;
        }

        public int ChangeCBObjectName(System.Nullable<System.Guid> objectid, string name, System.Nullable<bool> autoname)
        {
            var objectidParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@objectid", SqlDbType = System.Data.SqlDbType.UniqueIdentifier, Direction = System.Data.ParameterDirection.Input, Value = (object)objectid ?? System.DBNull.Value };
            var nameParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@name", SqlDbType = System.Data.SqlDbType.NVarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)name ?? System.DBNull.Value, Size = 255 };
            var autonameParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@autoname", SqlDbType = System.Data.SqlDbType.Bit, Direction = System.Data.ParameterDirection.Input, Value = (object)autoname ?? System.DBNull.Value };
            var procResult = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };

            Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC @procResult = [dbo].[cb_Objects_ChangeName] @objectid, @name, @autoname", objectidParam, nameParam, autonameParam, procResult);
            return (int)procResult.Value;
        }

        public int RemoveMultiple(string objectids)
        {
            var objectidsParam = new System.Data.SqlClient.SqlParameter { ParameterName = "@objectids", SqlDbType = System.Data.SqlDbType.VarChar, Direction = System.Data.ParameterDirection.Input, Value = (object)objectids ?? System.DBNull.Value, Size = 8000 };
            var procResult = new System.Data.SqlClient.SqlParameter { ParameterName = "@procResult", SqlDbType = System.Data.SqlDbType.Int, Direction = System.Data.ParameterDirection.Output };

            Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, "EXEC @procResult = [dbo].[cb_Objects_RemoveMultiple] @objectids", objectidsParam, procResult);
            return (int)procResult.Value;
        }

        DbChangeTracker IFileSystemDbContext.ChangeTracker => ChangeTracker;

        DbContextConfiguration IFileSystemDbContext.Configuration => Configuration;

        Database IFileSystemDbContext.Database => Database;

        DbEntityEntry<TEntity> IFileSystemDbContext.Entry<TEntity>(TEntity entity) => Entry(entity);

        DbEntityEntry IFileSystemDbContext.Entry(object entity) => Entry(entity);

        IEnumerable<DbEntityValidationResult> IFileSystemDbContext.GetValidationErrors() => GetValidationErrors();
    }
}
