/*
 * Numbers every service operation and names the slot positions of their parameters.
 * RequestMethodId splits its range into blocks of a thousand, one block per operation prefix. Each
 * block is bracketed by a _Minimum and a _Maximum member, and its operations count up from the
 * minimum. Each RequestParams_ enum maps parameter names to array indexes starting at 0, and its
 * Count member equals the number of slots declared before it. These index enums are int-based, so
 * they can be passed as the IConvertible position that CBRequestBase unboxes to int.
 */
namespace Torlaro.RequestResponseParameters  
{
  #region RequestResponse Enumerations
  /// <summary>
  /// Every operation is written as its block minimum plus an offset, so its number depends only on
  /// that offset and not on where its line sits; appending the next offset to a block leaves every
  /// existing value unchanged.
  /// </summary>
  public enum RequestMethodId
  {
    /// <summary>
    /// Zero, the default of an unset enum field, is InvalidMin, so a defaulted RequestMethodId
    /// names no operation.
    /// </summary>
    InvalidMin = 0,

    /// <summary>
    /// Login operations lie strictly between 1000 and 1999; the Minimum and Maximum members are
    /// bounds, not operations.
    /// </summary>
    Login_Minimum = 1000,
    /// <summary>
    /// Login_Minimum + 1 evaluates to 1001, which CBRequest.ToString prints as Login_Login.
    /// </summary>
    Login_Login = Login_Minimum + 1,
    Login_GetServerVersion = Login_Minimum + 2,
    /// <summary>
    /// Only 1001 and 1002 are used; the values between 1003 and 1998 are unassigned.
    /// </summary>
    Login_Maximum = 1999,

    /// <summary>
    /// Logout block: only Logout_Logout, at 2001, sits inside 2000 to 2999.
    /// </summary>
    Logout_Minimum = 2000,
    Logout_Logout = Logout_Minimum + 1,
    Logout_Maximum = 2999,

    /// <summary>
    /// The Run block uses 3001 through 3016, leaving 3017 to 3998 free below Run_Maximum.
    /// </summary>
    Run_Minimum = 3000,
    Run_AddMaintenanceAction = Run_Minimum + 1,
    Run_BatchStart = Run_Minimum + 2,
    Run_MesaMaintenanceClearCompletedMaintenance = Run_Minimum + 3,
    Run_SendEmailMessage = Run_Minimum + 4,
    Run_SetBatchState = Run_Minimum + 5,
    Run_PauseBatch = Run_Minimum + 6,
    Run_PauseAllBatches = Run_Minimum + 7,
    Run_PauseBatchService = Run_Minimum + 8,
    Run_TerminateBatch = Run_Minimum + 9,
    Run_TerminateAllBatches = Run_Minimum + 10,
    Run_AuditLogFilterLog = Run_Minimum + 11,
    Run_AuditLogFilterDeleteLog = Run_Minimum + 12,
    Run_ProcessFormula = Run_Minimum + 13,
    Run_RecalculateImportFormulasNoWait = Run_Minimum + 14,
    Run_RecalculateMergeFormulasNoWait = Run_Minimum + 15,
    Run_ValidateImport = Run_Minimum + 16,
    Run_Maximum = 3999,

    /// <summary>
    /// Get is the largest block: offsets 1 to 162 give 4001 through 4162, well under Get_Maximum at
    /// 4999.
    /// </summary>
    Get_Minimum = 4000,
    Get_ActivitiesCallList = Get_Minimum + 1,
    Get_ActvitiesRefreshReminders = Get_Minimum + 2,
    Get_AppendBulkObjectItems = Get_Minimum + 3,
    Get_GetAllRelatedObjects = Get_Minimum + 4,
    Get_GetMesaStatistics = Get_Minimum + 5,
    Get_GetObjectFindBulk = Get_Minimum + 6,
    Get_GetObjectFindItems = Get_Minimum + 7,
    Get_GetPreviewFields = Get_Minimum + 8,
    Get_GetRelatedObjectsCount = Get_Minimum + 9,
    Get_GetServerSetting = Get_Minimum + 10,
    /// <summary>
    /// Example: Get_GetServerDateTime is 4000 + 11 = 4011.
    /// </summary>
    Get_GetServerDateTime = Get_Minimum + 11,
    Get_GetUserRights = Get_Minimum + 12,
    Get_GetUserSettings = Get_Minimum + 13,
    Get_RetrieveCustomPlugIn = Get_Minimum + 14,
    Get_GetCustomPlugInList = Get_Minimum + 15,
    Get_GetIsCustomPlugInLocked = Get_Minimum + 16,
    Get_GetCustomPlugInFileInfo = Get_Minimum + 17,
    Get_UsersGetUser = Get_Minimum + 18,
    Get_LookupGetObjects = Get_Minimum + 19,
    Get_IsUserAdmin = Get_Minimum + 20,
    Get_GetAllObjectsForType = Get_Minimum + 21,
    Get_MesaObjectFirstRelatedObjectFieldVal = Get_Minimum + 22,
    Get_MesaObjectGetByName = Get_Minimum + 23,
    Get_MesaObjectsGetByName = Get_Minimum + 24,
    Get_MesaObjectGetCompleteObject = Get_Minimum + 25,
    Get_MesaObjectGetFirstRelatedId = Get_Minimum + 26,
    Get_MesaObjectGetIdByOtherKey = Get_Minimum + 27,
    Get_MesaObjectGetNameType = Get_Minimum + 28,
    Get_MesaObjectGetNameTypesMultiple = Get_Minimum + 29,
    Get_MesaObjectGetObjectByItemValue = Get_Minimum + 30,
    Get_MesaObjectGetObjectListByItemValue = Get_Minimum + 31,
    Get_MesaObjectGetObjectListOfRelatedObjectsWithDelimTypes = Get_Minimum + 32,
    Get_MesaObjectGetObjectType = Get_Minimum + 33,
    Get_MesaObjectGetOtherKey = Get_Minimum + 34,
    Get_MesaObjectGetRelatedList = Get_Minimum + 35,
    Get_MesaObjectGetRelatedObjectByRelationships = Get_Minimum + 36,
    Get_MesaObjectGetRelatedObjects = Get_Minimum + 37,
    Get_MesaObjectGetRelatedObjectsByValue = Get_Minimum + 38,
    Get_MesaObjectGetRelatedObjectsComplete = Get_Minimum + 39,
    Get_MesaObjectGetRelatedObjectsRelatedObjects = Get_Minimum + 40,
    Get_MesaObjectGetRelatedObjectsWithSubType = Get_Minimum + 41,
    Get_MesaObjectGetRelatedObjectsWithSubTypeArray = Get_Minimum + 42,
    Get_MesaObjectsAreRelated = Get_Minimum + 43,
    Get_RefreshReportData = Get_Minimum + 44,
    Get_RemindersForUser = Get_Minimum + 45,
    Get_ReportObjectsByUser = Get_Minimum + 46,
    Get_EmailDownload = Get_Minimum + 47,
    Get_EmailAttachmentDownload = Get_Minimum + 48,
    Get_FindWithDateRange = Get_Minimum + 49,
    Get_FindWithDateWildcard = Get_Minimum + 50,
    Get_GetUserSetting = Get_Minimum + 51,
    Get_PerformSearch = Get_Minimum + 52,
    Get_GetUserPermissions = Get_Minimum + 53,
    Get_VerifyUserPermission = Get_Minimum + 54,
    Get_GetFullObjectWithSecurity = Get_Minimum + 55,
    Get_UsersGetGroups = Get_Minimum + 56,
    Get_GroupsGetUsers = Get_Minimum + 57,
    Get_UsersGetRoles = Get_Minimum + 58,
    Get_GetDefaultSecurity = Get_Minimum + 59,
    Get_GetDefaultSecurityByType = Get_Minimum + 60,
    Get_DataView = Get_Minimum + 61,
    Get_Find = Get_Minimum + 62,
    Get_FindOperation = Get_Minimum + 63,
    Get_FindGetPage = Get_Minimum + 64,
    Get_FindGetCommonFields = Get_Minimum + 65,
    Get_DataViewGetObjectFields = Get_Minimum + 66,
    Get_DataViewQueryRead = Get_Minimum + 67,
    Get_DataViewQueryList = Get_Minimum + 68,
    Get_NotifyGetConctactsWithNoEmail = Get_Minimum + 69,
    Get_VerifyObjectOwnership = Get_Minimum + 70,
    Get_GetUserMembership = Get_Minimum + 71,
    Get_GetDefaultValues = Get_Minimum + 72,
    Get_GetAppRegistry = Get_Minimum + 73,
    Get_GetCustomActionInformation = Get_Minimum + 74,
    Get_ActivitiesGet = Get_Minimum + 75,
    Get_GetMultipleObjects = Get_Minimum + 76,
    Get_VerifySecurityRights = Get_Minimum + 77,
    Get_GetChartData = Get_Minimum + 78,
    Get_GetChartDataById = Get_Minimum + 79,
    Get_ActivitiesMoreInfo = Get_Minimum + 80,
    Get_ActivitiesMultiMonthInfo = Get_Minimum + 81,
    Get_GetItemValues = Get_Minimum + 82,
    Get_ActivitiesGetRelated = Get_Minimum + 83,
    Get_Recordset = Get_Minimum + 84,
    Get_SlimLinkedRecordset = Get_Minimum + 85,
    Get_ReportDefinition = Get_Minimum + 86,
    Get_ReportInfo = Get_Minimum + 87,
    Get_SubReportInfo = Get_Minimum + 88,
    Get_ReportCriteria = Get_Minimum + 89,
    Get_ReportDesignerConfig = Get_Minimum + 90,
    Get_ReportUniqueName = Get_Minimum + 91,
    Get_ReportRelatedRecordset = Get_Minimum + 92,
    Get_TabularViews = Get_Minimum + 93,
    Get_TabularViewColWidthDefaults = Get_Minimum + 94,
    Get_TabularViewDetail = Get_Minimum + 95,
    Get_GetFieldInformation = Get_Minimum + 96,
    Get_ImportFileExists = Get_Minimum + 97,
    Get_GetProcessStatus = Get_Minimum + 98,
    Get_Import_ServerDataFiles = Get_Minimum + 99,
    Get_Import_ServerSettingsFiles = Get_Minimum + 100,
    Get_Import_SchemaFromCsvServerFile = Get_Minimum + 101,
    Get_Import_SchemaFromDbfServerFile = Get_Minimum + 102,
    Get_ImportLoadSettings = Get_Minimum + 103,
    Get_Import_GetDataPage = Get_Minimum + 104,
    Get_Import_GetSortedDataPage = Get_Minimum + 105,
    Get_Import_GetDataTableSchema = Get_Minimum + 106,
    Get_ImportGetGroupByFieldValues = Get_Minimum + 107,
    Get_ImportServerCanRestoreActData = Get_Minimum + 108,
    Get_GetSqlServerName = Get_Minimum + 109,
    Get_DuplicatesFind_Go = Get_Minimum + 110,
    Get_MesaObjectGetImportId = Get_Minimum + 111,
    Get_DuplicatesSplitExistingItems = Get_Minimum + 112,
    Get_FileRead = Get_Minimum + 113,
    Get_GetObjectData = Get_Minimum + 114,
    Get_ReadObjectData = Get_Minimum + 115,
    Get_QuickViewOperation = Get_Minimum + 116,
    Get_DataViewOperation = Get_Minimum + 117,
    Get_MergeWizardGetFields = Get_Minimum + 118,
    Get_GetNameGuidType = Get_Minimum + 119,
    Get_EmailAddress_GetLinkedItems = Get_Minimum + 120,
    Get_GetEmailAddresses = Get_Minimum + 121,
    Get_GetMailMergeStatus = Get_Minimum + 122,
    Get_MailMergeDownloadFile = Get_Minimum + 123,
    Get_MailMergeBasic = Get_Minimum + 124,
    Get_MailMergeTemplateList = Get_Minimum + 125,
    Get_MailMergeGetTemplate = Get_Minimum + 126,
    Get_MailMergeImageInfo = Get_Minimum + 127,
    Get_MailMergeDownloadImage = Get_Minimum + 128,
    Get_MailMergeGetTemplateSections = Get_Minimum + 129,
    Get_MailMergeGetObjectTypes = Get_Minimum + 130,
    Get_AutoNamingGetText = Get_Minimum + 131,
    Get_RelatedTabsRead = Get_Minimum + 132,
    Get_GetEmailSizeLimit = Get_Minimum + 133,
    Get_LookupGetHierarchyRootPath = Get_Minimum + 134,
    Get_LookupGetHierarchyChildren = Get_Minimum + 135,
    Get_CopyMapOperation = Get_Minimum + 136,
    Get_ForecastGetOpportunities = Get_Minimum + 137,
    Get_GetLookupValue = Get_Minimum + 138,
    Get_IsAuthorized = Get_Minimum + 139,
    Get_EmailAddress_EmailAddressExists = Get_Minimum + 140,
    Get_GetICalList = Get_Minimum + 141,
    Get_AuditLogGetLogPage = Get_Minimum + 142,
    Get_AuditLogGetDeleteLogPage = Get_Minimum + 143,
    Get_AuditLogGetDeletedObject = Get_Minimum + 144,
    Get_DataViewQueryGet = Get_Minimum + 145,
    Get_GetObjectsWithFormulas = Get_Minimum + 146,
    Get_GetLatestMessages = Get_Minimum + 147,
    Get_ReadFormulas = Get_Minimum + 148,
    Get_GetFormulaId = Get_Minimum + 149,
    Get_GetChartFindResults = Get_Minimum + 150,
    Get_GetChartPageContents = Get_Minimum + 151,
    Get_GetFieldsWithDropDownValues = Get_Minimum + 152,
    Get_GetDropDownValues = Get_Minimum + 153,
    Get_GetAllDropDownValues = Get_Minimum + 154,
    Get_GetFormulasForQuery = Get_Minimum + 155,
    Get_ObjectListRequest = Get_Minimum + 156,
    Get_EmailAddress_GetAllLinkedItems = Get_Minimum + 157,
    Get_ServerRegistryKeyValue = Get_Minimum + 158,
    Get_GetBillableObject = Get_Minimum + 159,
    Get_FieldValue = Get_Minimum + 160,
    Get_GetObjectSetting = Get_Minimum + 161,
    /// <summary>
    /// This is the highest Get offset; the next Get operation would be Get_Minimum + 163, which is
    /// 4163.
    /// </summary>
    Get_ValidateUserCredentials = Get_Minimum + 162,
    Get_Maximum = 4999,

    /// <summary>
    /// The Crm block holds 5001 to 5004.
    /// </summary>
    Crm_Minimum = 5000,
    Crm_MobileForm = Crm_Minimum + 1,
    Crm_GetMobileSettings = Crm_Minimum + 2,
    /// <summary>
    /// Despite the Crm2 prefix this is Crm_Minimum + 3 = 5003, so it falls inside the Crm block.
    /// </summary>
    Crm2_AutoComplete = Crm_Minimum + 3,
    Crm_GetTimeExpenseAddlInfo = Crm_Minimum + 4,
    Crm_Maximum = 5999,

    /// <summary>
    /// The Set block runs from 6001 through 6127 below Set_Maximum at 6999.
    /// </summary>
    Set_Minimum = 6000,
    Set_ActivityRemindersSetInactive = Set_Minimum + 1,
    Set_ActvitiesRemindersInsertUpdate = Set_Minimum + 2,
    Set_ChangePassword = Set_Minimum + 3,
    Set_ClearAllUserObjectRights = Set_Minimum + 4,
    Set_ItemAddUpdate = Set_Minimum + 5,
    Set_Import_Prepare = Set_Minimum + 6,
    Set_Import_Commit = Set_Minimum + 7,
    Set_ImportSaveSettings = Set_Minimum + 8,
    Set_Import_DeleteSettingsFile = Set_Minimum + 9,
    Set_CreateAttachmentRecord = Set_Minimum + 10,
    Set_MesaImportUpload = Set_Minimum + 11,
    Set_MesaObjectClearPrimaryViews = Set_Minimum + 12,
    Set_MesaObjectCreateAndRelate = Set_Minimum + 13,
    Set_MesaObjectDelete = Set_Minimum + 14,
    Set_MesaObjectDeleteMultiple = Set_Minimum + 15,
    Set_MesaObjectInsertUpdate = Set_Minimum + 16,
    Set_EntityCreatePlaceholder = Set_Minimum + 17,
    Set_MesaObjectInsertUpdateThenRelate = Set_Minimum + 18,
    Set_MesaObjectInsertUpdateWithDates = Set_Minimum + 19,
    Set_MesaObjectRelate = Set_Minimum + 20,
    Set_MesaObjectRelateManyToMany = Set_Minimum + 21,
    Set_MesaObjectSave = Set_Minimum + 22,
    Set_MesaObjectSetCreatedTime = Set_Minimum + 23,
    Set_MesaObjectSetInactive = Set_Minimum + 24,
    Set_MesaObjectSetModifiedTime = Set_Minimum + 25,
    Set_MesaObjectSetMultipleInactive = Set_Minimum + 26,
    Set_MesaObjectSetMultipleRelationships = Set_Minimum + 27,
    Set_MesaObjectSetName = Set_Minimum + 28,
    Set_MesaObjectSetSubType = Set_Minimum + 29,
    Set_MesaObjectSetSubTypeMultiple = Set_Minimum + 30,
    Set_MesaObjectUnrelateFromType = Set_Minimum + 31,
    Set_SaveUserSettings = Set_Minimum + 32,
    Set_SaveAppRegistry = Set_Minimum + 33,
    Set_SaveCustomPlugIn = Set_Minimum + 34,
    Set_DeleteCustomPlugIn = Set_Minimum + 35,
    Set_ResetCustomPlugIn = Set_Minimum + 36,
    Set_LockCustomPlugIn = Set_Minimum + 37,
    Set_UsersUpdateDescription = Set_Minimum + 38,
    Set_UsersCreateNew = Set_Minimum + 39,
    Set_UsersDelete = Set_Minimum + 40,
    Set_UsersCreateContacts = Set_Minimum + 41,
    Set_SetAccess = Set_Minimum + 42,
    Set_SetUserAsAdmin = Set_Minimum + 43,
    Set_ShowInactiveObjects = Set_Minimum + 44,
    Set_UpdateUserObjectRights = Set_Minimum + 45,
    Set_DeleteIfUnrelated = Set_Minimum + 46,
    Set_EntityDeleteRows = Set_Minimum + 47,
    Set_ReplaceItem = Set_Minimum + 48,
    Set_MesaSchemaSaveSchemaChanges = Set_Minimum + 49,
    Set_SetUserPermissions = Set_Minimum + 50,
    Set_SetSecurityOnObject = Set_Minimum + 51,
    Set_UsersSetContact = Set_Minimum + 52,
    Set_UsersSetMultipleGroups = Set_Minimum + 53,
    Set_UsersCreateNewGroup = Set_Minimum + 54,
    Set_UserRenameGroup = Set_Minimum + 55,
    Set_SetSecurityForUser = Set_Minimum + 56,
    Set_SetSecurityForUserByType = Set_Minimum + 57,
    Set_FindClearResults = Set_Minimum + 58,
    Set_DropUserResults = Set_Minimum + 59,
    Set_DataViewCommonFields = Set_Minimum + 60,
    Set_DataViewSelectedFields = Set_Minimum + 61,
    Set_DataViewQuerySave = Set_Minimum + 62,
    Set_SetDefaultValues = Set_Minimum + 63,
    Set_ExecuteCustomAction = Set_Minimum + 64,
    Set_SetCustomActionInformation = Set_Minimum + 65,
    Set_ClearLookup = Set_Minimum + 66,
    Set_MergeObjects = Set_Minimum + 67,
    Set_FloatActivities = Set_Minimum + 68,
    Set_ActitivityComplete = Set_Minimum + 69,
    Set_ReportSaveCriteria = Set_Minimum + 70,
    Set_ReportSave = Set_Minimum + 71,
    Set_ReportSaveSource = Set_Minimum + 72,
    Set_ReportSaveSubreport = Set_Minimum + 73,
    Set_ReportDeleteSubreports = Set_Minimum + 74,
    Set_ReportDelete = Set_Minimum + 75,
    Set_ReportUploadResults = Set_Minimum + 76,
    Set_ReportRunActivityCriteria = Set_Minimum + 77,
    Set_ReportPostGetActivitiesFilter = Set_Minimum + 78,
    Set_ReportDesignerConfig = Set_Minimum + 79,
    Set_ReportUpdateRepInfo = Set_Minimum + 80,
    Set_ReportSortResults = Set_Minimum + 81,
    Set_ReportDeleteFromResults = Set_Minimum + 82,
    Set_ReportPackResults = Set_Minimum + 83,
    Set_ReportSearchResults = Set_Minimum + 84,
    Set_TabularViewUpdate = Set_Minimum + 85,
    Set_TabularViewDelete = Set_Minimum + 86,
    Set_AddField = Set_Minimum + 87,
    Set_DeleteField = Set_Minimum + 88,
    Set_AddObject = Set_Minimum + 89,
    Set_DeleteObject = Set_Minimum + 90,
    Set_SaveItemChanges = Set_Minimum + 91,
    Set_ClearProcessStatus = Set_Minimum + 92,
    Set_Import_DeleteTable = Set_Minimum + 93,
    Set_Import_UploadFileToSQL = Set_Minimum + 94,
    Set_Import_PrepareDatabase = Set_Minimum + 95,
    Set_CancelProcess = Set_Minimum + 96,
    Set_DuplicatesFind_Action = Set_Minimum + 97,
    Set_MergeDuplicates = Set_Minimum + 98,
    Set_MergeDuplicatesImport = Set_Minimum + 99,
    Set_ImportDeleteData = Set_Minimum + 100,
    Set_DuplicatesClearResults = Set_Minimum + 101,
    Set_FindRemoveLinkedItems = Set_Minimum + 102,
    Set_FindRemoveItems = Set_Minimum + 103,
    Set_BatchDelete = Set_Minimum + 104,
    Set_SaveObject = Set_Minimum + 105,
    Set_UpdateEntity = Set_Minimum + 106,
    Set_ChartPageCRUD = Set_Minimum + 107,
    Set_AddEmailMessage = Set_Minimum + 108,
    Set_LinkToEmail = Set_Minimum + 109,
    Set_MailMergeSaveTemplate = Set_Minimum + 110,
    Set_MailMergeDeleteImage = Set_Minimum + 111,
    Set_MailMergeDeleteTemplate = Set_Minimum + 112,
    Set_MailMergeSaveImageInfo = Set_Minimum + 113,
    Set_MailMergeUploadImage = Set_Minimum + 114,
    Set_RelatedTabsSave = Set_Minimum + 115,
    Set_FieldAutoPopulate = Set_Minimum + 116,
    Set_ObjectSetAs = Set_Minimum + 117,
    Set_PrepareForAttachmentUpload = Set_Minimum + 118,
    Set_AuditLogClearLog = Set_Minimum + 119,
    Set_SetServerSetting = Set_Minimum + 120,
    Set_SetFieldValues = Set_Minimum + 121,
    Set_MailMergeCopyImage = Set_Minimum + 122,
    Set_FixDuplicateLinkedFields = Set_Minimum + 123,
    Set_FormulaSave = Set_Minimum + 124,
    Set_SaveChartPageSettings = Set_Minimum + 125,
    Set_SaveDropDownValues = Set_Minimum + 126,
    /// <summary>
    /// Set_Minimum + 127 = 6127, the last Set value.
    /// </summary>
    Set_ChangeUserName = Set_Minimum + 127,
    Set_Maximum = 6999,

    /// <summary>
    /// A separate block, 7000 to 7999, holding a single operation at 7001.
    /// </summary>
    Crm_Set_Minimum = 7000,
    Crm_SetMobileSettings = Crm_Set_Minimum + 1,
    Crm_Set_Maximum = 7999,

    /// <summary>
    /// The Admin block uses 8001 through 8009.
    /// </summary>
    Admin_Minimum = 8000,
    Admin_GetLoggedInUserInfoBySessionId = Admin_Minimum + 1,
    Admin_GetLoggedInUserInfos = Admin_Minimum + 2,
    Admin_LogoutUser = Admin_Minimum + 3,
    Admin_LogoutAllUsers = Admin_Minimum + 4,
    Admin_SetServerState = Admin_Minimum + 5,
    Admin_GetBatchStatusCount = Admin_Minimum + 6,
    Admin_GetBatchJobInfo = Admin_Minimum + 7,
    Admin_GetBatchStatusList = Admin_Minimum + 8,
    Admin_GetBatchStatusReport = Admin_Minimum + 9,
    /// <summary>
    /// Admin_Maximum closes 8000 to 8999; values from 8010 up in this block are unassigned.
    /// </summary>
    Admin_Maximum = 8999,

    /// <summary>
    /// Upper sentinel, one past Admin_Maximum, so every declared block lies between InvalidMin and
    /// InvalidMax.
    /// </summary>
    InvalidMax = 9000,
  }

  /// <summary>
  /// Slot order for Crm2_AutoComplete runs from ObjectType at index 0 to PageSize at 3.
  /// </summary>
  public enum RequestParams_Crm2_AutoComplete
  {
    ObjectType = 0,
    SearchTerm = 1,
    SubType = 2,
    PageSize = 3,
    /// <summary>
    /// Count is not a slot: passed as a position it gives 4, one past the last index, so
    /// GetRequestParam throws ArgumentOutOfRangeException.
    /// </summary>
    Count = 4
  }

  /// <summary>
  /// Two slots, ObjectType then Key, so Count is 2.
  /// </summary>
  public enum RequestParams_Crm_GetMobileSettings
  {
    ObjectType = 0,
    Key = 1,
    Count = 2
  }

  /// <summary>
  /// Key, SubKey and DefaultValue occupy indexes 0 to 2.
  /// </summary>
  public enum RequestParams_Crm_GetRegistryKeyValue
  {
    Key = 0,
    SubKey = 1,
    DefaultValue = 2,
    Count = 3
  }

  /// <summary>
  /// FieldCollection is the last slot at 3, so an array of Count 4 ends with it.
  /// </summary>
  public enum RequestParams_Crm_MobileForm
  {
    Operation = 0,
    UserID = 1,
    ObjectType = 2,
    FieldCollection = 3,
    Count = 4
  }

  /// <summary>
  /// Same ObjectType and Key at 0 and 1 as the GetMobileSettings layout, with Value appended at 2.
  /// </summary>
  public enum RequestParams_Crm_SetMobileSettings
  {
    ObjectType = 0,
    Key = 1,
    Value = 2,
    Count = 3
  }

  /// <summary>
  /// Matches the GetRegistryKeyValue layout except that index 2 holds Value rather than
  /// DefaultValue.
  /// </summary>
  public enum RequestParams_Crm_SetRegistryKeyValue
  {
    Key = 0,
    SubKey = 1,
    Value = 2,
    Count = 3
  }

  /// <summary>
  /// Single-slot layout: DeletedObjectId at 0 and a Count of 1.
  /// </summary>
  public enum RequestParams_Get_AuditLogGetDeletedObject
  {
    DeletedObjectId = 0,
    Count = 1
  }

  /// <summary>
  /// Paging slots, in order: ResultSetId, MinRow, PageSize.
  /// </summary>
  public enum RequestParams_Get_AuditLogGetLogPage
  {
    ResultSetId = 0,
    MinRow = 1,
    PageSize = 2,
    Count = 3
  }

  /// <summary>
  /// One slot, ObjectType at 0.
  /// </summary>
  public enum RequestParams_Get_AutoNamingGetText
  {
    ObjectType = 0,
    Count = 1
  }

  /// <summary>
  /// One slot, QueryId at 0.
  /// </summary>
  public enum RequestParams_Get_DataViewQueryGet
  {
    QueryId = 0,
    Count = 1
  }

  /// <summary>
  /// ImportID at 0 and Args at 1.
  /// </summary>
  public enum RequestParams_Get_DuplicatesFind_Go
  {
    ImportID = 0,
    Args = 1,
    Count = 2
  }

  /// <summary>
  /// Here ResultSetId comes first and ImportId second, whereas DuplicatesFind_Go puts its import id
  /// at 0.
  /// </summary>
  public enum RequestParams_Get_DuplicatesSplitExistingItems
  {
    ResultSetId = 0,
    ImportId = 1,
    Count = 2
  }

  /// <summary>
  /// EmailList is alone at index 0, while in EmailAddress_GetLinkedItems the same name sits at
  /// index 1.
  /// </summary>
  public enum RequestParams_Get_EmailAddress_EmailAddressExists
  {
    EmailList = 0,
    Count = 1
  }

  /// <summary>
  /// Four slots; IncludeInactive is index 2, and a store built with Count 4 accepts only positions
  /// 0 to 3.
  /// </summary>
  public enum RequestParams_Get_EmailAddress_GetAllLinkedItems
  {
    EmailAddresses = 0,
    LinkedTypes = 1,
    IncludeInactive = 2,
    EmailIds = 3,
    Count = 4
  }

  /// <summary>
  /// EmailId precedes EmailList, so reading with the EmailAddressExists enum instead would fetch
  /// slot 0 rather than 1.
  /// </summary>
  public enum RequestParams_Get_EmailAddress_GetLinkedItems
  {
    EmailId = 0,
    EmailList = 1,
    Count = 2
  }
  /// <summary>
  /// ObjectId, ObjectType and ItemType sit at 0, 1 and 2.
  /// </summary>
  public enum RequestParams_Get_FieldValue
  {
    ObjectId = 0,
    ObjectType = 1,
    /// <summary>
    /// For example, GetRequestParamGuid(RequestParams_Get_FieldValue.ObjectId) reads slot 0, and
    /// passing ItemType reads slot 2.
    /// </summary>
    ItemType = 2,
    Count = 3
  }

  /// <summary>
  /// ForecastId, MaxSalesDate and FindInactive sit at 0 to 2.
  /// </summary>
  public enum RequestParams_Get_ForecastGetOpportunities
  {
    ForecastId = 0,
    MaxSalesDate = 1,
    FindInactive = 2,
    Count = 3
  }

  /// <summary>
  /// One slot, ObjectType at 0.
  /// </summary>
  public enum RequestParams_Get_GetAllDropDownValues
  {
    ObjectType = 0,
    Count = 1
  }

  /// <summary>
  /// ChartSettings comes first, then the category and series values at 1 and 2.
  /// </summary>
  public enum RequestParams_Get_GetChartFindResults
  {
    ChartSettings = 0,
    CategoryValue = 1,
    SeriesValue = 2,
    Count = 3
  }

  /// <summary>
  /// One slot, PageId at 0.
  /// </summary>
  public enum RequestParams_Get_GetChartPageContents
  {
    PageId = 0,
    Count = 1
  }

  /// <summary>
  /// Only Count is declared, giving a size of 2 with no named index.
  /// </summary>
  public enum RequestParams_Get_GetCustomPlugInFileInfo
  {
    Count = 2
  }

  #endregion RequestResponse Enumerations
}
