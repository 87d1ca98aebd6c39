/*
 * Declares RequestType, which numbers request categories, and a long run of ResponseParms_ enums,
 * one per operation, each named after its category and action. Apart from RequestType, each enum
 * names integer positions from 0 in declaration order and ends in a Count member. Where Count
 * takes its default value, it is one past the last named member, so it equals the number of named
 * positions. Where Count is set explicitly with nothing before it, the enum gives only a total and
 * leaves every position unnamed. The enums carry no behaviour or state; they only fix names to
 * integer values.
 */
using System;

namespace Torlaro.RequestResponseParameters
{
    /// <summary>
    /// Members take defaults in order: InvalidMin 0, Login 1, Get 2, Set 3, Run 4, Admin 5, Logout
    /// 6. InvalidMax is pinned at 99, so 7 through 98 have no name. Inserting a member before
    /// Logout renumbers every member after it up to Logout, while InvalidMax stays 99.
    /// </summary>
    public enum RequestType
    {
        /// <summary>
        /// As the 0 member, InvalidMin is what an unset or zero-initialised RequestType holds, so a
        /// default value reads as InvalidMin and not as Login.
        /// </summary>
        InvalidMin,
        Login,
        Get,
        Set,
        Run,
        Admin,
        Logout,
        /// <summary>
        /// The explicit 99 keeps this value fixed when members are added above it, as long as they
        /// stay below 99; a member added after it would take 100.
        /// </summary>
        InvalidMax = 99
    }

    /// <summary>
    /// BatchInfoRow is 0, BatchStatus 1, and Count 2.
    /// </summary>
    public enum ResponseParms_Admin_GetBatchJobInfo
    {
        BatchInfoRow,
        BatchStatus,
        Count
    }


    /// <summary>
    /// Five named positions run from CompleteCount at 0 to WaitingCount at 4, so Count is 5.
    /// Reordering the members changes which value each name maps to.
    /// </summary>
    public enum ResponseParms_Admin_GetBatchStatusCount
    {
        CompleteCount,
        FailedCount,
        RunningCount,
        StoppedCount,
        WaitingCount,
        Count
    }


    public enum ResponseParms_Admin_GetBatchStatusList
    {
        BatchStatusDataSet,
        Count
    }


    public enum ResponseParms_Admin_GetBatchStatusReport
    {
        CompletedDescription,
        ErrorDescription,
        FailedDescription,
        StoppedDescription,
        Count
    }


    /// <summary>
    /// Count is set to 1 with no member before it, so the enum states one position without naming
    /// it. The same pattern with totals of 2, 3 and 4 appears further down.
    /// </summary>
    public enum ResponseParms_Admin_GetLoggedInUserInfoBySessionId
    {
        Count = 1
    }


    public enum ResponseParms_Admin_GetLoggedInUserInfos
    {
        Count = 1
    }


    /// <summary>
    /// Count is the only member and takes the default 0, so no positions are named or counted.
    /// </summary>
    public enum ResponseParms_Admin_LogoutAllUsers
    {
        Count
    }


    public enum ResponseParms_Admin_LogoutUser
    {
        Count
    }


    public enum ResponseParms_Admin_SetServerState
    {
        Count
    }


    /// <summary>
    /// Result is 0 and Count 1. ResponseParams_Crm2_AutoComplete, with a member named Results, is a
    /// separate type in the same namespace, and C# will not convert between the two without a cast.
    /// </summary>
    public enum ResponseParms_Crm2_AutoComplete
    {
        Result,
        Count
    }


    public enum ResponseParms_Crm_GetTimeExpenseAddlInfo
    {
        Result,
        Count
    }


    public enum ResponseParms_Get_ActivitiesCallList
    {
        Count = 1
    }


    public enum ResponseParms_Get_ActivitiesGet
    {
        ActivitiesDataSet,
        Count
    }


    public enum ResponseParms_Get_ActivitiesGetMoreInfo
    {
        MoreInfoDataSet,
        Count
    }


    public enum ResponseParms_Get_ActivitiesGetMultiMonthInfo
    {
        MultiMonthInfoDataSet,
        Count
    }


    public enum ResponseParms_Get_ActivitiesGetRelated
    {
        ActivityDataSet,
        Count
    }


    public enum ResponseParms_Get_ActvitiesRefreshReminders
    {
        ReminderDataSet,
        Count
    }


    public enum ResponseParms_Get_AppendBulkObjectItems
    {
        Count = 1
    }


    public enum ResponseParms_Get_AuditLogGetDeletedObject
    {
        DeletedObjectData,
        Count
    }


    public enum ResponseParms_Get_AuditLogGetLogPage
    {
        DataPage,
        Count
    }


    public enum ResponseParms_Get_AutoNamingGetText
    {
        AutoNameText,
        Enabled,
        Count
    }


    public enum ResponseParms_Get_DataViewQueryGet
    {
        QueryInfo,
        Count
    }


    public enum ResponseParms_Get_DuplicatesSplitExistingItems
    {
        NewResultSetId,
        Count
    }


    public enum ResponseParms_Get_EmailAddress_EmailAddressExists
    {
        Exists,
        Count
    }


    public enum ResponseParms_Get_EmailAddress_GetLinkedItems
    {
        ResultsDataSet,
        HasDuplicateResults,
        Count
    }


    public enum ResponseParms_Get_EmailAttachmentDownload
    {
        MesaFile,
        Count
    }


    public enum ResponseParms_Get_EmailDownload
    {
        EmailFile,
        Count
    }


    public enum ResponseParms_Get_FieldValue
    {
        Result,
        Count
    }

    /// <summary>
    /// Buffer is 0, BytesRead 1, MesaFile 2, and Count 3.
    /// </summary>
    public enum ResponseParms_Get_FileRead
    {
        Buffer,
        BytesRead,
        MesaFile,
        Count
    }


    /// <summary>
    /// Has the same layout as ResponseParms_Get_FindWithDateWildcard below, with DSFoundObjects at
    /// 0 and Count 1, but the two remain distinct types.
    /// </summary>
    public enum ResponseParms_Get_FindWithDateRange
    {
        DSFoundObjects,
        Count
    }


    public enum ResponseParms_Get_FindWithDateWildcard
    {
        DSFoundObjects,
        Count
    }


    public enum ResponseParms_Get_ForecastGetOpportunities
    {
        SearchId,
        Count
    }


    public enum ResponseParms_Get_GetAllDropDownValues
    {
        DropDownDictionary,
        Count
    }


    public enum ResponseParms_Get_GetAllObjectsForType
    {
        ResultsDataSet,
        Count
    }


    public enum ResponseParms_Get_GetAllRelatedObjects
    {
        RelatedObjectsDataSet,
        AddedCount,
        Count
    }

    public enum ResponseParms_Get_GetAppRegistry
    {
        RegistryDataTable,
        Count
    }


    public enum ResponseParms_Get_GetChartData
    {
        ChartDataTable,
        Count
    }


    /// <summary>
    /// ChartDataTable 0, ChartName 1, ChartXml 2 and CanEdit 3 give Count 4.
    /// </summary>
    public enum ResponseParms_Get_GetChartDataById
    {
        ChartDataTable,
        ChartName,
        ChartXml,
        CanEdit,
        Count
    }


    public enum ResponseParms_Get_GetChartFindResults
    {
        ResultSetId,
        Count
    }


    public enum ResponseParms_Get_GetChartPageContents
    {
        ChartsList,
        Count
    }


    public enum ResponseParms_Get_GetCustomActionInformation
    {
        CustomActionDataTable,
        Count
    }


    public enum ResponseParms_Get_GetCustomPlugInIds
    {
        Count = 1
    }


    public enum ResponseParms_Get_GetDefaultSecurity
    {
        DefaultAccess,
        DefaultOwner,
        DefaultSecurityTable,
        Count
    }


    public enum ResponseParms_Get_GetDefaultSecurityByType
    {
        ResultsDataSet,
        Count
    }


    public enum ResponseParms_Get_GetDefaultValues
    {
        DefaultValuesDataTable,
        Count
    }


    public enum ResponseParms_Get_GetDropDownValues
    {
        DropDownValues,
        Count
    }


    public enum ResponseParms_Get_GetEmailSizeLimit
    {
        SizeLimit,
        Count
    }


    public enum ResponseParms_Get_GetFieldInformation
    {
        FieldInformation,
        Count
    }


    public enum ResponseParms_Get_GetFieldsWithDropDownValues
    {
        DropDownFields,
        Count
    }


    public enum ResponseParms_Get_GetFormulaId
    {
        FormulaId,
        Count
    }


    public enum ResponseParms_Get_GetFormulasForQuery
    {
        FormulaList,
        Count
    }


    public enum ResponseParms_Get_GetFullObjectWithSecurity
    {
        ObjectDataSet,
        Count
    }


    public enum ResponseParms_Get_GetICalList
    {
        ICalList,
        Count
    }


    public enum ResponseParms_Get_GetItemValues
    {
        ItemValuesDataTable,
        Count
    }


    public enum ResponseParms_Get_GetLatestMessages
    {
        Messages,
        IsComplete,
        Count
    }


    public enum ResponseParms_Get_GetLookupValue
    {
        LookupNameType,
        Count
    }


    public enum ResponseParms_Get_GetMailMergeStatus
    {
        MergeStatusDataSet,
        Count
    }


    public enum ResponseParms_Get_GetMesaStatistics
    {
        Count = 1
    }


    public enum ResponseParms_Get_GetMultipleObjects
    {
        ObjectDetails,
        Count
    }


    public enum ResponseParms_Get_GetNameGuidType
    {
        NameGuidType,
        Count
    }


    public enum ResponseParms_Get_GetObjectData
    {
        ObjectData,
        AuthorizedToEdit,
        Count
    }


    public enum ResponseParms_Get_GetObjectFindBulk
    {
        Count = 1
    }


    public enum ResponseParms_Get_GetObjectFindItems
    {
        Count = 1
    }


    public enum ResponseParms_Get_GetObjectsWithFormulas
    {
        ObjectList,
        Count
    }


    public enum ResponseParms_Get_GetPreviewFields
    {
        Count = 1
    }


    public enum ResponseParms_Get_GetRelatedObjectsCount
    {
        Count = 1
    }


    /// <summary>
    /// With Count pinned at 2 and no members, this enum states two positions and names neither.
    /// ResponseParms_Get_GetUserSettings below does the same.
    /// </summary>
    public enum ResponseParms_Get_GetServerDateTime
    {
        Count = 2
    }


    /// <summary>
    /// Value is 0, Parm1 1, Parm2 2, and Count 3. RequestParms_Set_SetServerSetting puts
    /// SettingsKey first, so these same names sit one higher there: Value 1, Parm1 2, Parm2 3.
    /// </summary>
    public enum ResponseParms_Get_GetServerSetting
    {
        Value,
        Parm1,
        Parm2,
        Count
    }


    public enum ResponseParms_Get_GetUserMembership
    {
        IsOwner,
        UserMembershipDataTable,
        Count
    }


    public enum ResponseParms_Get_GetUserPermissions
    {
        PermissionsXml,
        Count
    }


    public enum ResponseParms_Get_GetUserRights
    {
        Count = 1
    }


    public enum ResponseParms_Get_GetUserSetting
    {
        UserSetting,
        Count
    }


    public enum ResponseParms_Get_GetUserSettings
    {
        Count = 2
    }


    public enum ResponseParms_Get_GroupsGetUsers
    {
        UserList,
        Count
    }


    public enum ResponseParms_Get_ImportFileExists
    {
        NextByte,
        Id,
        Count
    }


    public enum ResponseParms_Get_IsAuthorized
    {
        IsAuthorized,
        Count
    }


    public enum ResponseParms_Get_IsUserAdmin
    {
        Count = 1
    }


    /// <summary>
    /// Count is pinned at 3 with no named members.
    /// </summary>
    public enum ResponseParms_Get_LookupGetObjects
    {
        Count = 3
    }


    public enum ResponseParms_Get_LookupHierarchyChildren
    {
        ChildrenDataSet,
        Count
    }


    public enum ResponseParms_Get_LookupHierarchyRootPath
    {
        PathDataSet,
        Count
    }


    public enum ResponseParms_Get_MailMergeBasic
    {
        MergedTemplate,
        Count
    }


    public enum ResponseParms_Get_MailMergeDownloadFile
    {
        MesaFile,
        Count
    }


    public enum ResponseParms_Get_MailMergeDownloadImage
    {
        MesaFile,
        Count
    }


    public enum ResponseParms_Get_MailMergeGetObjectTypes
    {
        ObjectTypeList,
        Count
    }


    public enum ResponseParms_Get_MailMergeGetTemplate
    {
        MergeTemplateInfo,
        Count
    }


    public enum ResponseParms_Get_MailMergeGetTemplateList
    {
        TemplatesDataSet,
        Count
    }


    public enum ResponseParms_Get_MailMergeGetTemplateSections
    {
        SectionsList,
        Count
    }


    /// <summary>
    /// ImagePtr is 0, ImangeName 1, ImageSize 2, and Count 3.
    /// </summary>
    public enum ResponseParms_Get_MailMergeImageInfo
    {
        ImagePtr,
        ImangeName,
        ImageSize,
        Count
    }


    public enum ResponseParms_Get_MergeWizardGetFields
    {
        ObjectFields,
        Count
    }


    public enum ResponseParms_Get_MesaObjectFirstRelatedObjectFieldVal
    {
        Count = 2
    }


    public enum ResponseParms_Get_MesaObjectGetByName
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectGetCompleteObject
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectGetIdByOtherKey
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectGetImportId
    {
        ImportId,
        Count
    }


    /// <summary>
    /// Count is pinned at 4 with no named members, the largest such unnamed total in this set.
    /// </summary>
    public enum ResponseParms_Get_MesaObjectGetNameType
    {
        Count = 4
    }


    public enum ResponseParms_Get_MesaObjectGetNameTypesMultiple
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectGetObjectByItemValue
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectGetObjectListByItemValue
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectGetOtherKey
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectGetRelatedList
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectGetRelatedObjectByRelationships
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectGetRelatedObjects
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectGetRelatedObjectsComplete
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectGetRelatedObjectsRelatedObjects
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectsAreRelated
    {
        Count = 1
    }


    public enum ResponseParms_Get_MesaObjectsGetByName
    {
        Count = 1
    }


    public enum ResponseParms_Get_PerformSearch
    {
        ResultsDataSet,
        Count
    }


    public enum ResponseParms_Get_ReadFormulas
    {
        FormulaList,
        Count
    }


    /// <summary>
    /// Same layout as ResponseParms_Get_GetObjectData: ObjectData 0, AuthorizedToEdit 1, Count 2.
    /// </summary>
    public enum ResponseParms_Get_ReadObjectData
    {
        ObjectData,
        AuthorizedToEdit,
        Count
    }

    public enum ResponseParms_Get_RefreshReportData
    {
        ReportData,
        Count
    }


    public enum ResponseParms_Get_RelatedTabsRead
    {
        RelatedTabsDataSet,
        Count
    }


    public enum ResponseParms_Get_ReportObjectsByUser
    {
        Count = 1
    }


    /// <summary>
    /// RecordsetID is 0, DataSet 1, RowCount 2 and Count 3. ResponseParms_Get_SlimLinkedRecordset
    /// below swaps the first two, with DataSet at 0 and RecordsetID at 1, so a shared member name
    /// does not mean a shared value.
    /// </summary>
    public enum ResponseParms_Get_ReportRecordset
    {
        RecordsetID,
        DataSet,
        RowCount,
        Count
    }


    public enum ResponseParms_Get_SlimLinkedRecordset
    {
        DataSet,
        RecordsetID,
        Count
    }


    public enum ResponseParms_Get_UsersGetGroups
    {
        GroupList,
        Count
    }


    public enum ResponseParms_Get_UsersGetRoles
    {
        RolesDataSet,
        Count
    }


    public enum ResponseParms_Get_UsersGetUser
    {
        Count = 1
    }


    public enum ResponseParms_Get_VerifyObjectOwnership
    {
        OwnsObject,
        Count
    }


    public enum ResponseParms_Get_VerifySecurityRights
    {
        AuthorizedObjectList,
        Count
    }

    public enum ResponseParms_Get_VerifyUserPermission
    {
        PermissionAllowed,
        Count
    }


    public enum ResponseParms_Login_GetServerVersion
    {
        Version,
        Count
    }


    /// <summary>
    /// Eleven positions run from SessionId at 0 to NotificationServiceInitialized at 10, so Count
    /// is 11. Adding a member just before Count raises Count to 12 and leaves earlier values alone.
    /// Inserting one in the middle shifts every later member up by one.
    /// </summary>
    public enum ResponseParms_Login_Login
    {
        SessionId,
        MesaUserId,
        UserConfiguration,
        MesaSystemForClient,
        UserIsAdmin,
        UserObjectDataSet,
        MailConfigured,
        ServerExpirationDate,
        ServerEdition,
        SecuritySettings,
        NotificationServiceInitialized,
        Count
    }


    /// <summary>
    /// Count is the only member, so its value is 0.
    /// </summary>
    public enum ResponseParms_Logout_Logout
    {
        Count
    }


    public enum ResponseParms_Run_AddMaintenanceAction
    {
        Count
    }


    /// <summary>
    /// ResultSetId is 0, TotalRowCount 1, and Count 2.
    /// </summary>
    public enum ResponseParms_Run_AuditLogFilterLog
    {
        ResultSetId,
        TotalRowCount,
        Count
    }


    public enum ResponseParms_Run_BatchStart
    {
        Count = 1
    }


    public enum ResponseParms_Run_PauseAllBatches
    {
        Count
    }


    public enum ResponseParms_Run_PauseBatch
    {
        Count
    }


    public enum ResponseParms_Run_PauseBatchService
    {
        Count
    }


    public enum ResponseParms_Run_ProcessFormula
    {
        ConversationHandle,
        Count
    }


    public enum ResponseParms_Run_RecalculateImportFormulasNoWait
    {
        ConversationHandle,
        Count
    }


    public enum ResponseParms_Run_RecalculateMergeFormulasNoWait
    {
        ConversationHandle,
        Count
    }


    /// <summary>
    /// MailMergeId is 0, BatchJobId 1, and Count 2. The request enum for the same operation starts
    /// its names at 2.
    /// </summary>
    public enum ResponseParms_Run_RunBatchMailMerge
    {
        MailMergeId,
        BatchJobId,
        Count
    }
}
