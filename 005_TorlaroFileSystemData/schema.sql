-- Tables of the document file system (SQL Server), derived from the EF configurations in src/
-- (FileSystemDbContext sets no initializer, so nothing in the code creates them).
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
