-- Tables of the document file system (SQL Server), derived from the EF configurations in src/
-- (FileSystemDbContext sets no initializer, so nothing in the code creates them), and the stored
-- procedures FileSystemDbContext calls (parameters and result columns as it passes and maps them).
-- Objects, Errors and MesaSysSettings are tables of the product's main database; they are created
-- here only where they do not exist yet. The Bit*Security views list the objects the current login
-- may view, edit, delete, relate or own; here they list every object.

IF OBJECT_ID(N'dbo.Objects', N'U') IS NULL
CREATE TABLE dbo.Objects (
    indexid int IDENTITY(1,1) NOT NULL CONSTRAINT PK_Objects PRIMARY KEY,
    objectid uniqueidentifier NOT NULL,
    ownerid uniqueidentifier NULL,
    name nvarchar(255) NULL,
    type int NOT NULL,
    created datetime NOT NULL,
    modified datetime NOT NULL,
    otherkey varchar(255) NULL,
    encryptedpwd varchar(100) NULL,
    access int NULL CONSTRAINT DF_Objects_access DEFAULT (0),
    priority int NULL,
    originaltype int NULL,
    subtype int NULL,
    inactive bit NULL,
    ownersqlid int NULL,
    creatorid uniqueidentifier NULL,
    importid uniqueidentifier NULL,
    lastimportid uniqueidentifier NULL,
    workflowid int NULL,
    databasepartitionid int NULL,
    pausedcalculationid int NULL,
    layoutid int NULL
);
GO

IF OBJECT_ID(N'dbo.Errors', N'U') IS NULL
CREATE TABLE dbo.Errors (
    id int IDENTITY(1,1) NOT NULL,
    date datetime2 NOT NULL,
    userid uniqueidentifier NULL,
    procedurename nvarchar(128) NULL,
    linenumber int NULL,
    message nvarchar(4000) NOT NULL,
    CONSTRAINT PK_Errors PRIMARY KEY (id, date)
);
GO

IF OBJECT_ID(N'dbo.MesaSysSettings', N'U') IS NULL
CREATE TABLE dbo.MesaSysSettings (
    id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_MesaSysSettings PRIMARY KEY,
    [desc] varchar(512) NULL,
    val nvarchar(max) NULL,
    parm1 varchar(255) NULL,
    parm2 varchar(255) NULL,
    uigroup nvarchar(255) NULL,
    uisubgroup nvarchar(255) NULL,
    datatype varchar(50) NULL,
    parentmodifier varchar(500) NULL,
    objidentifier int NULL,
    label nvarchar(255) NULL,
    tooltip nvarchar(max) NULL,
    orderingroup int NULL,
    torlaroonly bit NULL
);
GO

CREATE TABLE dbo.FileSystemItems (
    ItemId bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_FileSystemItems PRIMARY KEY,
    ObjectId uniqueidentifier NULL,
    ObjectType int NULL,
    ParentObjectId uniqueidentifier NULL,
    ItemType int NOT NULL,
    ParentItemId bigint NULL CONSTRAINT FK_FileSystemItems_Parent REFERENCES dbo.FileSystemItems (ItemId),
    Name nvarchar(255) NOT NULL,
    FileExtension varchar(20) NULL,
    ContentLength bigint NOT NULL CONSTRAINT DF_FileSystemItems_ContentLength DEFAULT (0),
    FileDate datetime NOT NULL,
    DateCreated datetime NOT NULL,
    DateModified datetime NOT NULL,
    DateLastAccessed datetime NOT NULL,
    VirtualPath nvarchar(max) NULL,
    FileAttributes int NOT NULL CONSTRAINT DF_FileSystemItems_FileAttributes DEFAULT (0),
    InheritPermissions bit NOT NULL CONSTRAINT DF_FileSystemItems_InheritPermissions DEFAULT (0),
    LockToken uniqueidentifier NULL,
    LockedById uniqueidentifier NULL,
    LockedByName nvarchar(255) NULL,
    LockExpirationDate datetime NULL,
    AssociatedFileName nvarchar(255) NULL,
    PathGuid uniqueidentifier NULL,
    IsClientPortalCopy bit NULL CONSTRAINT DF_FileSystemItems_IsClientPortalCopy DEFAULT (0),
    RelatedItemId bigint NULL
);
CREATE INDEX IX_FileSystemItems_PathGuid ON dbo.FileSystemItems (PathGuid);
CREATE INDEX IX_FileSystemItems_ObjectId ON dbo.FileSystemItems (ObjectId);
CREATE INDEX IX_FileSystemItems_ParentItemId ON dbo.FileSystemItems (ParentItemId);
GO

CREATE TABLE dbo.FileSystemTrace (
    id bigint IDENTITY(1,1) NOT NULL CONSTRAINT PK_FileSystemTrace PRIMARY KEY,
    TraceKey nvarchar(50) NULL,
    RequestTime datetime NOT NULL,
    Url nvarchar(max) NOT NULL,
    RequestMethod varchar(50) NOT NULL,
    UserAgent nvarchar(1000) NULL,
    RequestContentLength bigint NULL,
    RequestDepth varchar(50) NULL,
    RequestDestination nvarchar(max) NULL,
    RequestHeaders xml NULL,
    RequestBody xml NULL,
    ResultCode int NULL,
    ResultCodeName varchar(50) NULL,
    ResponseContentLength bigint NULL,
    ResponseHeaders xml NULL,
    ResponseBody xml NULL,
    ResponseTime datetime NULL,
    UserId uniqueidentifier NULL
);
GO

CREATE TABLE dbo.FileSystemWordSession (
    sessionid uniqueidentifier NOT NULL CONSTRAINT PK_FileSystemWordSession PRIMARY KEY,
    modifieddate datetime NOT NULL,
    itemid bigint NOT NULL
);
GO

-- The key of a virtual path (FileSystemDataService.GetFileSystemGuid): the path with forward
-- slashes, no leading or trailing slash, compared case-insensitively.
CREATE FUNCTION dbo.fn_GetFileSystemGuid (@path nvarchar(max))
RETURNS uniqueidentifier
WITH SCHEMABINDING
AS
BEGIN
    DECLARE @normalized nvarchar(max) = LOWER(REPLACE(ISNULL(@path, N''), N'\', N'/'));
    WHILE LEFT(@normalized, 1) = N'/' SET @normalized = SUBSTRING(@normalized, 2, LEN(@normalized));
    WHILE RIGHT(@normalized, 1) = N'/' SET @normalized = LEFT(@normalized, LEN(@normalized) - 1);
    RETURN CAST(HASHBYTES('MD5', @normalized) AS uniqueidentifier);
END
GO

-- PathGuid follows VirtualPath whichever way a row is written (procedures or EF updates).
CREATE TRIGGER dbo.TR_FileSystemItems_PathGuid ON dbo.FileSystemItems
AFTER INSERT, UPDATE
AS
BEGIN
    SET NOCOUNT ON;
    IF UPDATE(VirtualPath)
        UPDATE i SET PathGuid = dbo.fn_GetFileSystemGuid(i.VirtualPath)
        FROM dbo.FileSystemItems i JOIN inserted n ON n.ItemId = i.ItemId;
END
GO

CREATE VIEW dbo.BitViewSecurity AS
    SELECT objectid, ownerid, name, type, created, modified, otherkey, encryptedpwd, access, priority,
           originaltype, subtype, inactive, ownersqlid, creatorid
    FROM dbo.Objects;
GO

CREATE VIEW dbo.BitEditSecurity AS
    SELECT objectid, ownerid, name, type, created, modified, otherkey, encryptedpwd, access, priority,
           originaltype, subtype, inactive, creatorid
    FROM dbo.Objects;
GO

CREATE VIEW dbo.BitDeleteSecurity AS
    SELECT objectid, ownerid, name, type, created, modified, otherkey, encryptedpwd, access, priority,
           originaltype, subtype, inactive, creatorid
    FROM dbo.Objects;
GO

CREATE VIEW dbo.BitRelateSecurity AS
    SELECT objectid, ownerid, name, type, created, modified, otherkey, encryptedpwd, access, priority,
           originaltype, subtype, inactive, creatorid
    FROM dbo.Objects;
GO

CREATE VIEW dbo.BitOwnerSecurity AS
    SELECT objectid, ownerid, name, type, created, modified, otherkey, encryptedpwd, access, priority,
           originaltype, subtype, inactive, creatorid
    FROM dbo.Objects;
GO

-- The main database's users and sessions, as the login procedures below read them: a user is the
-- Objects row of its login (name, encryptedpwd); Users holds whether it is an administrator and the
-- SQL login its connections run under; Sessions holds each login's session.
IF OBJECT_ID(N'dbo.Users', N'U') IS NULL
CREATE TABLE dbo.Users (
    userid uniqueidentifier NOT NULL CONSTRAINT PK_Users PRIMARY KEY,
    isadmin bit NOT NULL CONSTRAINT DF_Users_isadmin DEFAULT (0),
    sqluser nvarchar(128) NULL,
    sqlpassword nvarchar(128) NULL
);
GO

IF OBJECT_ID(N'dbo.Sessions', N'U') IS NULL
CREATE TABLE dbo.Sessions (
    sessionid uniqueidentifier NOT NULL CONSTRAINT PK_Sessions PRIMARY KEY,
    userid uniqueidentifier NOT NULL,
    created datetime NOT NULL,
    lastaccess datetime NOT NULL
);
GO

-- The object an item belongs under: the nearest ancestor folder that is an object's folder
-- (ItemType 1 with an object), else that folder's own parent object; NULL when there is none.
CREATE FUNCTION dbo.fn_FileSystemParentObjectId (@parentItemId bigint)
RETURNS uniqueidentifier
AS
BEGIN
    DECLARE @objectId uniqueidentifier, @parentObjectId uniqueidentifier, @itemType int;
    SELECT @objectId = ObjectId, @parentObjectId = ParentObjectId, @itemType = ItemType
    FROM dbo.FileSystemItems WHERE ItemId = @parentItemId;
    RETURN CASE WHEN @itemType = 1 AND @objectId IS NOT NULL THEN @objectId ELSE @parentObjectId END;
END
GO

-- Makes an existing folder the folder of an object; the items under it (down to the next object
-- folder) then belong under that object. 1 when the folder was found and had no object yet, else 0.
CREATE PROCEDURE dbo.cb_FileSystem_AssociateFolder
    @objectId uniqueidentifier, @objectType int, @itemId bigint, @itemType int
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.FileSystemItems SET ObjectId = @objectId, ObjectType = @objectType, ItemType = @itemType, DateModified = GETUTCDATE()
    WHERE ItemId = @itemId AND ObjectId IS NULL;
    IF @@ROWCOUNT = 0 RETURN 0;

    WITH below AS (
        SELECT ItemId FROM dbo.FileSystemItems WHERE ParentItemId = @itemId
        UNION ALL
        SELECT c.ItemId FROM dbo.FileSystemItems c JOIN below b ON c.ParentItemId = b.ItemId
        JOIN dbo.FileSystemItems p ON p.ItemId = b.ItemId
        WHERE NOT (p.ItemType = 1 AND p.ObjectId IS NOT NULL)
    )
    UPDATE i SET ParentObjectId = @objectId FROM dbo.FileSystemItems i JOIN below b ON b.ItemId = i.ItemId;
    RETURN 1;
END
GO

-- Places the item that already holds an object (a file) at a new path under a new parent. 1 when
-- the object had an item, 0 when it has none (the caller then creates one).
CREATE PROCEDURE dbo.cb_FileSystem_AssociateItem
    @objectId uniqueidentifier, @parentItemId bigint, @virtualPath nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @path nvarchar(max) = REPLACE(@virtualPath, N'\', N'/');
    UPDATE dbo.FileSystemItems
    SET ParentItemId = @parentItemId, VirtualPath = @path,
        Name = RIGHT(@path, CHARINDEX(N'/', REVERSE(N'/' + @path)) - 1),
        ParentObjectId = dbo.fn_FileSystemParentObjectId(@parentItemId), DateModified = GETUTCDATE()
    WHERE ObjectId = @objectId AND ItemType NOT IN (0, 1, 3);
    RETURN CASE WHEN @@ROWCOUNT > 0 THEN 1 ELSE 0 END;
END
GO

-- Adds an item; unset dates are now, an unset length and attributes 0. Returns the new ItemId, or 0
-- when an item already has that path.
CREATE PROCEDURE dbo.cb_FileSystem_CreateItem
    @objectId uniqueidentifier, @objectType int, @parentObjectId uniqueidentifier, @itemType int, @parentItemId bigint,
    @name nvarchar(255), @fileDate datetime, @dateCreated datetime, @dateModified datetime, @dateLastAccessed datetime,
    @virtualPath nvarchar(max), @fileExtension varchar(20), @contentLength bigint, @fileAttributes int, @isPortalCopy bit = 0
AS
BEGIN
    SET NOCOUNT ON;
    IF EXISTS (SELECT 1 FROM dbo.FileSystemItems WHERE PathGuid = dbo.fn_GetFileSystemGuid(@virtualPath)) RETURN 0;
    DECLARE @now datetime = GETUTCDATE();
    INSERT INTO dbo.FileSystemItems (ObjectId, ObjectType, ParentObjectId, ItemType, ParentItemId, Name, FileExtension, ContentLength,
        FileDate, DateCreated, DateModified, DateLastAccessed, VirtualPath, FileAttributes, IsClientPortalCopy)
    VALUES (@objectId, @objectType, @parentObjectId, @itemType, @parentItemId, @name, @fileExtension, ISNULL(@contentLength, 0),
        ISNULL(@fileDate, @now), ISNULL(@dateCreated, @now), ISNULL(@dateModified, @now), ISNULL(@dateLastAccessed, @now),
        REPLACE(@virtualPath, N'\', N'/'), ISNULL(@fileAttributes, 0), ISNULL(@isPortalCopy, 0));
    RETURN CAST(SCOPE_IDENTITY() AS int);
END
GO

-- Deletes one item: 404 when it does not exist, 409 when it still has children, 999 when a client
-- portal copy refers to it, else 200. Outputs its object (to delete after), not recycled, and for an
-- associated file (ItemType 7) its object and file date.
CREATE PROCEDURE dbo.cb_FileSystem_DeleteSingleItem
    @itemId bigint, @objectId uniqueidentifier OUTPUT, @recycled bit OUTPUT,
    @associatedObjectId uniqueidentifier OUTPUT, @associatedFileDate datetime OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @itemType int, @fileDate datetime;
    SELECT @objectId = ObjectId, @itemType = ItemType, @fileDate = FileDate FROM dbo.FileSystemItems WHERE ItemId = @itemId;
    SET @recycled = 0;
    IF @itemType IS NULL RETURN 404;
    IF EXISTS (SELECT 1 FROM dbo.FileSystemItems WHERE ParentItemId = @itemId) RETURN 409;
    IF EXISTS (SELECT 1 FROM dbo.FileSystemItems WHERE RelatedItemId = @itemId AND IsClientPortalCopy = 1) RETURN 999;
    IF @itemType = 7
        SELECT @associatedObjectId = @objectId, @associatedFileDate = @fileDate;
    DELETE FROM dbo.FileSystemWordSession WHERE itemid = @itemId;
    DELETE FROM dbo.FileSystemItems WHERE ItemId = @itemId;
    RETURN 200;
END
GO

-- A collection (itself at level 0) and the items below it down to @depth levels; with no collection,
-- the top-level items (level 1) and those below them down to @depth.
CREATE FUNCTION dbo.fn_FileSystemTree (@collectionItemId bigint, @depth int)
RETURNS TABLE
AS
RETURN
    WITH tree AS (
        SELECT ItemId, 0 AS Level FROM dbo.FileSystemItems WHERE ItemId = @collectionItemId
        UNION ALL
        SELECT ItemId, 1 FROM dbo.FileSystemItems WHERE @collectionItemId IS NULL AND ParentItemId IS NULL
        UNION ALL
        SELECT c.ItemId, t.Level + 1 FROM dbo.FileSystemItems c JOIN tree t ON c.ParentItemId = t.ItemId WHERE t.Level < @depth
    )
    SELECT ItemId, Level FROM tree;
GO

-- The items of dbo.fn_FileSystemTree, collections first.
CREATE PROCEDURE dbo.cb_FileSystem_GetCollectionItems
    @collectionItemId bigint, @depth int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT i.ItemId, i.ObjectId, i.ObjectType, i.ParentObjectId, i.ItemType, i.ParentItemId, i.Name, i.FileExtension, i.ContentLength,
        i.FileDate, i.DateCreated, i.DateModified, i.DateLastAccessed, i.VirtualPath, i.FileAttributes, i.InheritPermissions, i.LockToken,
        i.LockedById, i.LockedByName, i.LockExpirationDate, i.AssociatedFileName, i.PathGuid, i.IsClientPortalCopy, i.RelatedItemId
    FROM dbo.fn_FileSystemTree(@collectionItemId, @depth) t JOIN dbo.FileSystemItems i ON i.ItemId = t.ItemId
    ORDER BY t.Level, CASE WHEN i.ItemType IN (0, 1, 3) THEN 0 ELSE 1 END, i.Name;
END
GO

-- The items of dbo.fn_FileSystemTree, each telling whether it has children (Version is set only by
-- version searches), plus the items of each folder on the way to @specificPath (a folder below the
-- collection shown opened); @start (from 1) and @take (-1 for all) page the list.
CREATE PROCEDURE dbo.cb_FileSystem_GetCollectionItemsWithChildren
    @collectionItemId bigint, @depth int, @specificPath nvarchar(max), @start int = 1, @take int = -1
AS
BEGIN
    SET NOCOUNT ON;
    WITH opened AS (
        SELECT ItemId, ParentItemId FROM dbo.FileSystemItems
        WHERE @specificPath IS NOT NULL AND @specificPath <> N'' AND PathGuid = dbo.fn_GetFileSystemGuid(@specificPath)
        UNION ALL
        SELECT p.ItemId, p.ParentItemId FROM dbo.FileSystemItems p JOIN opened o ON p.ItemId = o.ParentItemId
        WHERE o.ItemId <> ISNULL(@collectionItemId, -1)
    ),
    shown AS (
        SELECT ItemId, Level FROM dbo.fn_FileSystemTree(@collectionItemId, @depth)
        UNION
        SELECT c.ItemId, 99 FROM dbo.FileSystemItems c JOIN opened o ON c.ParentItemId = o.ItemId
    ),
    listed AS (
        SELECT i.ItemId, i.ObjectId, i.ObjectType, i.ParentObjectId, i.ItemType, i.ParentItemId, i.Name, i.FileExtension, i.ContentLength,
            i.FileDate, i.DateCreated, i.DateModified, i.DateLastAccessed, i.VirtualPath, i.FileAttributes, i.InheritPermissions, i.LockToken,
            i.LockedById, i.LockedByName, i.LockExpirationDate, i.AssociatedFileName, i.PathGuid, i.IsClientPortalCopy, i.RelatedItemId,
            CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.FileSystemItems c WHERE c.ParentItemId = i.ItemId) THEN 1 ELSE 0 END AS bit) AS HasChildren,
            CAST(NULL AS decimal(18, 2)) AS Version,
            ROW_NUMBER() OVER (ORDER BY s.Level, CASE WHEN i.ItemType IN (0, 1, 3) THEN 0 ELSE 1 END, i.Name) AS RowNumber
        FROM (SELECT ItemId, MIN(Level) AS Level FROM shown GROUP BY ItemId) s JOIN dbo.FileSystemItems i ON i.ItemId = s.ItemId
    )
    SELECT * FROM listed
    WHERE RowNumber >= ISNULL(@start, 1) AND (ISNULL(@take, -1) < 0 OR RowNumber < ISNULL(@start, 1) + @take)
    ORDER BY RowNumber;
END
GO

-- The session of a user (with @sessionId NULL: the user alone, SessionId NULL), with whether the
-- user is an administrator and the SQL login its connections run under.
CREATE PROCEDURE dbo.cb_FileSystem_GetLoggedInUser
    @sessionId uniqueidentifier, @userId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    IF @sessionId IS NULL
        SELECT o.objectid AS UserId, CAST(NULL AS uniqueidentifier) AS SessionId, u.sqluser AS SqlUser, u.sqlpassword AS SqlPassword,
            ISNULL(u.isadmin, 0) AS IsAdmin
        FROM dbo.Objects o LEFT JOIN dbo.Users u ON u.userid = o.objectid
        WHERE o.objectid = @userId AND ISNULL(o.inactive, 0) = 0;
    ELSE
    BEGIN
        UPDATE dbo.Sessions SET lastaccess = GETUTCDATE() WHERE sessionid = @sessionId AND userid = @userId;
        SELECT s.userid AS UserId, s.sessionid AS SessionId, u.sqluser AS SqlUser, u.sqlpassword AS SqlPassword, ISNULL(u.isadmin, 0) AS IsAdmin
        FROM dbo.Sessions s JOIN dbo.Objects o ON o.objectid = s.userid LEFT JOIN dbo.Users u ON u.userid = s.userid
        WHERE s.sessionid = @sessionId AND s.userid = @userId AND ISNULL(o.inactive, 0) = 0;
    END
END
GO

-- The items below a folder (by its path) whose objects the current login may not relate elsewhere,
-- which keeps the folder from moving out of its object.
CREATE PROCEDURE dbo.cb_FileSystem_GetMoveRestrictedItems
    @virtualPath nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    WITH below AS (
        SELECT c.ItemId FROM dbo.FileSystemItems c JOIN dbo.FileSystemItems p ON c.ParentItemId = p.ItemId
        WHERE p.PathGuid = dbo.fn_GetFileSystemGuid(@virtualPath)
        UNION ALL
        SELECT c.ItemId FROM dbo.FileSystemItems c JOIN below b ON c.ParentItemId = b.ItemId
    )
    SELECT i.ItemId, i.ObjectId, i.ObjectType, i.ParentObjectId, i.ItemType, i.ParentItemId, i.Name, i.FileExtension, i.ContentLength,
        i.FileDate, i.DateCreated, i.DateModified, i.DateLastAccessed, i.VirtualPath, i.FileAttributes, i.InheritPermissions, i.LockToken,
        i.LockedById, i.LockedByName, i.LockExpirationDate, i.AssociatedFileName, i.PathGuid, i.IsClientPortalCopy, i.RelatedItemId
    FROM below b JOIN dbo.FileSystemItems i ON i.ItemId = b.ItemId
    WHERE i.ObjectId IS NOT NULL AND NOT EXISTS (SELECT 1 FROM dbo.BitRelateSecurity r WHERE r.objectid = i.ObjectId);
END
GO

-- Logs a user in by name and encrypted password: a new session, returned as cb_FileSystem_GetLoggedInUser
-- returns it. Returns 0, or 1 (and no row) when no active user has that name and password.
CREATE PROCEDURE dbo.cb_FileSystem_GetUserId
    @username nvarchar(255), @encryptedpassword nvarchar(255)
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @userId uniqueidentifier, @sessionId uniqueidentifier = NEWID(), @now datetime = GETUTCDATE();
    SELECT TOP 1 @userId = objectid FROM dbo.Objects
    WHERE name = @username AND encryptedpwd = @encryptedpassword AND ISNULL(inactive, 0) = 0;
    IF @userId IS NULL RETURN 1;
    INSERT INTO dbo.Sessions (sessionid, userid, created, lastaccess) VALUES (@sessionId, @userId, @now, @now);
    SELECT @userId AS UserId, @sessionId AS SessionId, u.sqluser AS SqlUser, u.sqlpassword AS SqlPassword, ISNULL(u.isadmin, 0) AS IsAdmin
    FROM (SELECT 1 AS one) x LEFT JOIN dbo.Users u ON u.userid = @userId;
    RETURN 0;
END
GO

-- Sets an item's parent object from the folders above it and outputs it.
CREATE PROCEDURE dbo.cb_FileSystem_RefreshParentObject
    @itemId bigint, @parentObjectId uniqueidentifier OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    SELECT @parentObjectId = dbo.fn_FileSystemParentObjectId(ParentItemId) FROM dbo.FileSystemItems WHERE ItemId = @itemId;
    UPDATE dbo.FileSystemItems SET ParentObjectId = @parentObjectId WHERE ItemId = @itemId;
    RETURN CASE WHEN @@ROWCOUNT > 0 THEN 0 ELSE 1 END;
END
GO

-- Carries an item over to its object: creates the object (owned and created by the user) when it
-- does not exist yet, else gives it the item's name.
CREATE PROCEDURE dbo.cb_FileSystem_SaveItemToObject
    @userId uniqueidentifier, @itemId bigint
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @objectId uniqueidentifier, @objectType int, @name nvarchar(255), @now datetime = GETUTCDATE();
    SELECT @objectId = ObjectId, @objectType = ObjectType, @name = Name FROM dbo.FileSystemItems WHERE ItemId = @itemId;
    IF @objectId IS NULL RETURN 1;
    IF EXISTS (SELECT 1 FROM dbo.Objects WHERE objectid = @objectId)
        UPDATE dbo.Objects SET name = @name, modified = @now WHERE objectid = @objectId;
    ELSE
        INSERT INTO dbo.Objects (objectid, ownerid, creatorid, name, type, created, modified, inactive)
        VALUES (@objectId, @userId, @userId, @name, @objectType, @now, @now, 0);
    RETURN 0;
END
GO

-- Gives an object its folder: under @parentItemId, or else under the system folder of its object
-- type, named after the object. Returns the folder's ItemId (the existing one when it has a folder),
-- 0 when the object or a parent folder does not exist.
CREATE PROCEDURE dbo.cb_FileSystem_SaveObjectToItem
    @objectId uniqueidentifier, @parentItemId bigint = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @itemId bigint, @name nvarchar(255), @type int, @parentPath nvarchar(max), @now datetime = GETUTCDATE();
    SELECT TOP 1 @itemId = ItemId FROM dbo.FileSystemItems WHERE ObjectId = @objectId AND ItemType = 1;
    IF @itemId IS NOT NULL RETURN CAST(@itemId AS int);
    SELECT @name = name, @type = type FROM dbo.Objects WHERE objectid = @objectId;
    IF @type IS NULL RETURN 0;
    IF @parentItemId IS NULL
        SELECT TOP 1 @parentItemId = ItemId FROM dbo.FileSystemItems WHERE ItemType = 0 AND ObjectType = @type ORDER BY ItemId;
    SELECT @parentPath = VirtualPath FROM dbo.FileSystemItems WHERE ItemId = @parentItemId;
    IF @parentPath IS NULL RETURN 0;
    INSERT INTO dbo.FileSystemItems (ObjectId, ObjectType, ParentObjectId, ItemType, ParentItemId, Name, ContentLength,
        FileDate, DateCreated, DateModified, DateLastAccessed, VirtualPath, FileAttributes)
    VALUES (@objectId, @type, dbo.fn_FileSystemParentObjectId(@parentItemId), 1, @parentItemId, @name, 0,
        @now, @now, @now, @now, @parentPath + N'/' + @name, 0);
    RETURN CAST(SCOPE_IDENTITY() AS int);
END
GO

-- Takes an item out from under an object (before it moves elsewhere). 1 when it was under it, else 0.
CREATE PROCEDURE dbo.cb_FileSystem_UnlinkRelatedObject
    @itemId bigint, @objectId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.FileSystemItems SET ParentObjectId = NULL WHERE ItemId = @itemId AND ParentObjectId = @objectId;
    RETURN CASE WHEN @@ROWCOUNT > 0 THEN 1 ELSE 0 END;
END
GO

-- Rebuilds the paths of every item below an item from its (new) path: parent path / name.
CREATE PROCEDURE dbo.cb_FileSystem_UpdateHierarchyVirtualPaths
    @baseItemId bigint
AS
BEGIN
    SET NOCOUNT ON;
    WITH paths AS (
        SELECT ItemId, CAST(VirtualPath AS nvarchar(max)) AS VirtualPath FROM dbo.FileSystemItems WHERE ItemId = @baseItemId
        UNION ALL
        SELECT c.ItemId, CAST(p.VirtualPath + N'/' + c.Name AS nvarchar(max))
        FROM dbo.FileSystemItems c JOIN paths p ON c.ParentItemId = p.ItemId
    )
    UPDATE i SET VirtualPath = p.VirtualPath FROM dbo.FileSystemItems i JOIN paths p ON p.ItemId = i.ItemId
    WHERE i.ItemId <> @baseItemId;
    RETURN 0;
END
GO

-- Renames an object (@autoname: the name was made by the object's naming rule; it is stored all the same).
CREATE PROCEDURE dbo.cb_Objects_ChangeName
    @objectid uniqueidentifier, @name nvarchar(255), @autoname bit
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.Objects SET name = @name, modified = GETUTCDATE() WHERE objectid = @objectid;
    RETURN CASE WHEN @@ROWCOUNT > 0 THEN 0 ELSE 1 END;
END
GO

-- Removes the objects of a comma-separated list of ids (the file system's deleted items).
CREATE PROCEDURE dbo.cb_Objects_RemoveMultiple
    @objectids varchar(8000)
AS
BEGIN
    SET NOCOUNT ON;
    DELETE FROM dbo.Objects
    WHERE LOWER(N',' + REPLACE(@objectids, ' ', '') + N',') LIKE N'%,' + LOWER(CONVERT(nvarchar(36), objectid)) + N',%';
    RETURN 0;
END
GO
