/*
 * Declares enums whose members are consecutive integers starting at zero, so each named member
 * stands for a zero-based position and the trailing Count member equals the number of named
 * members before it. Some enums give Count an explicit value and no named members, so they carry
 * only a size. RequestParms_Run_BatchStart has no Count member, and in
 * RequestParms_Run_BatchTester Count follows an explicitly numbered member. Each enum is its own
 * type, so a name such as ObjectType can hold a different number in each enum. Inserting or
 * reordering members shifts the value of every later member and of Count.
 */
using System;
using System.Data;

namespace Torlaro.RequestResponseParameters
{
    /// <summary>
    /// With no initializers, ObjectType is 0, ItemType is 1 and Count is 2. Count stays equal to
    /// the member count only while it is the last member. New positions should go directly before
    /// it.
    /// </summary>
    public enum RequestParams_Get_GetDropDownValues {
        ObjectType, ItemType,
        Count
    }
    /// <summary>
    /// ItemIds is 0 and PrimaryOnly is 1, giving Count 2.
    /// </summary>
    public enum RequestParams_Get_GetEmailAddresses {
        ItemIds, PrimaryOnly,
        Count
    }
    /// <summary>
    /// Same layout as RequestParams_Get_GetDropDownValues, but it is a separate type. Mixing the
    /// two needs an explicit cast through int.
    /// </summary>
    public enum RequestParams_Get_GetFormulaId {
        ObjectType, ItemType,
        Count
    }
    public enum RequestParams_Get_GetFormulasForQuery {
        QueryId,
        Count
    }
    public enum RequestParams_Get_GetICalList {
        ActivityIds,
        Count
    }
    public enum RequestParams_Get_GetLookupValue {
        ObjectId, LookupFieldType,
        Count
    }
    public enum RequestParams_Get_GetMailMergeStatus {
        MailMergeId, LastStatusRow,
        Count
    }
    public enum RequestParams_Get_GetNameGuidType {
        ObjectId,
        Count
    }
    public enum RequestParams_Get_GetObjectData {
        ObjectId,
        Count
    }
    public enum RequestParams_Get_ImportGetGroupByFieldValues {
        DatabaseName, ImportLink,
        Count
    }
    public enum RequestParams_Get_ImportLoadSettings {
        SettingsFileId, DataFileId, DatabaseName,
        Count
    }
    /// <summary>
    /// EncryptedUserName is 0 and EncryptedPassword is 1, so Count is 2.
    /// </summary>
    public enum RequestParams_Get_ImportServerCanRestoreActData {
        EncryptedUserName, EncryptedPassword,
        Count
    }
    /// <summary>
    /// Database 0, DataTable 1, FirstRecord 2, PageSize 3, giving Count 4.
    /// </summary>
    public enum RequestParams_Get_Import_GetDataPage {
        Database, DataTable, FirstRecord, PageSize,
        Count
    }
    public enum RequestParams_Get_Import_GetDataTableSchema {
        DatabaseName, TableList, ImportDataTable,
        Count
    }
    /// <summary>
    /// Without FirstRecord, PageSize here is 2, not 3 as in RequestParams_Get_Import_GetDataPage.
    /// Positions with the same name do not carry across enums.
    /// </summary>
    public enum RequestParams_Get_Import_GetSortedDataPage {
        Database, DataTable, PageSize, SortColumns,
        Count
    }
    public enum RequestParams_Get_IsAuthorized {
        ObjectId, ObjectType, RightsToCheck,
        Count
    }
    /// <summary>
    /// No named members: Count is fixed at 1 by its initializer, so it gives a size with no names
    /// for the positions.
    /// </summary>
    public enum RequestParams_Get_IsCustomPlugInLocked {
        Count = 1
    }
    public enum RequestParams_Get_LookupHierarchyChildren {
        ParentID, ItemType,
        Count
    }
    public enum RequestParams_Get_LookupHierarchyRootPath {
        ObjectID, ItemType,
        Count
    }
    public enum RequestParams_Get_MailMergeBasic {
        ObjectId, TemplateId,
        Count
    }
    public enum RequestParams_Get_MailMergeDownloadFile {
        MailMergeId, NextByteToRead,
        Count
    }
    public enum RequestParams_Get_MailMergeDownloadImage {
        ImagePtr, NextByteToRead, BytesToRead,
        Count
    }
    public enum RequestParams_Get_MailMergeGetTemplate {
        TemplateID,
        Count
    }
    public enum RequestParams_Get_MailMergeGetTemplateList {
        ObjectType, HidePublic,
        Count
    }
    public enum RequestParams_Get_MailMergeGetTemplateSections {
        ObjectType,
        Count
    }
    public enum RequestParams_Get_MailMergeImageInfo {
        TemplateId, ImageId,
        Count
    }
    public enum RequestParams_Get_MergeWizardGetFields {
        ObjectList,
        Count
    }
    public enum RequestParams_Get_ReadFormulas {
        ObjectType, ItemType,
        Count
    }
    public enum RequestParams_Get_ReadObjectData {
        ObjectType, ObjectId,
        Count
    }
    public enum RequestParams_Get_RelatedTabsRead {
        FormObjectType,
        Count
    }
    public enum RequestParams_Get_ReportCriteria {
        ReportID, Subreport, Default,
        Count
    }
    public enum RequestParams_Get_ReportDefinition {
        ReportID,
        Count
    }
    /// <summary>
    /// Count is the only member and has no initializer, so its value is 0.
    /// </summary>
    public enum RequestParams_Get_ReportDesignerConfig {
        Count
    }
    public enum RequestParams_Get_ReportGetUniqueName {
        Prefix, Section,
        Count
    }
    public enum RequestParams_Get_ReportInfo {
        ReportID,
        Count
    }
    public enum RequestParams_Get_ReportRelatedRecordset {
        ParentChain, ObjectID,
        Count
    }
    /// <summary>
    /// Count is set to 2 with no named positions.
    /// </summary>
    public enum RequestParams_Get_RetrieveCustomPlugIn {
        Count = 2
    }
    public enum RequestParams_Get_ServerRegistryKeyValue {
        UserId, Key, Subkey,
        Count
    }
    public enum RequestParams_Get_SubReportInfo {
        ReportID, Master,
        Count
    }
    public enum RequestParams_Get_TabularViewDetail {
        ID, ObjectType, ViewType, ViewSize,
        Count
    }
    public enum RequestParams_Get_TabularViews {
        ObjectType, ViewType, Public, ShowAll,
        Count
    }
    public enum RequestParams_Get_TabularViewsColWidthDefaults {
        Fields, Resolution,
        Count
    }
    /// <summary>
    /// Six named members run from ObjectId 0 to SortCriteria 5, so Count is 6.
    /// </summary>
    public enum RequestParams_Run_AuditLogFilterLog {
        ObjectId, UserId, ObjectType, MinDate, MaxDate, SortCriteria,
        Count
    }
    public enum RequestParams_Run_ProcessFormula {
        ObjectType, ItemType, ReportProgress,
        Count
    }
    public enum RequestParams_Run_RecalculateImportFormulasNoWait {
        ImportId, ReportProgress,
        Count
    }
    public enum RequestParams_Run_RecalculateMergeFormulasNoWait {
        MergeResultsId, ReportProgress,
        Count
    }
    public enum RequestParams_Run_ValidateImport {
        MappingObject, ProgressReportingId,
        Count
    }
    public enum RequestParams_Set_AddEmailMessage {
        EmailInformation, CrcId, CreateDate,
        Count
    }
    /// <summary>
    /// Nine named members, from ObjectType 0 to TrackChanges 8, make Count 9.
    /// </summary>
    public enum RequestParams_Set_AddField {
        ObjectType, Label, LookupType, LookupOptions, BulkType, CtsDataType, Validations, Required, TrackChanges,
        Count
    }
    /// <summary>
    /// SingularName 0 through TrackDeletion 5 make Count 6.
    /// </summary>
    public enum RequestParams_Set_AddObject {
        SingularName, PluralName, ShowMode, HideMode, IconKey, TrackDeletion,
        Count
    }
    public enum RequestParams_Set_AuditLogClearLog {
        MaxDate,
        Count
    }
    /// <summary>
    /// Count is fixed at 2, with no named positions.
    /// </summary>
    public enum RequestParams_Set_DeleteCustomPlugIn {
        Count = 2
    }
    public enum RequestParams_Set_DeleteField {
        ObjectType, ItemType,
        Count
    }
    public enum RequestParams_Set_DeleteObject {
        ObjectType,
        Count
    }
    public enum RequestParams_Set_DuplicatesClearResults {
        ResultSetId,
        Count
    }
    public enum RequestParams_Set_DuplicatesFind_Action {
        ResultsetID, ActionID, ObjectList, InGuid,
        Count
    }
    public enum RequestParams_Set_FieldAutoPopulate {
        ObjectType, FieldType, SubType, ForceFill,
        Count
    }
    public enum RequestParams_Set_FindRemoveItems {
        ResultSetId, ItemList,
        Count
    }
    public enum RequestParams_Set_FindRemoveLinkedItems {
        ResultSetId, ParentItemList,
        Count
    }
    public enum RequestParams_Set_FormulaSave {
        FormulaModel,
        Count
    }
    public enum RequestParams_Set_ImportDeleteData {
        ImportId,
        Count
    }
    public enum RequestParams_Set_ImportSaveSettings {
        ImportSettingsFile,
        Count
    }
    public enum RequestParams_Set_Import_DeleteTable {
        ImportFiles, DeleteFile,
        Count
    }
    public enum RequestParams_Set_Import_PrepareDatabase {
        ImportFileId, TypeOfImport, DatabaseName,
        Count
    }
    /// <summary>
    /// Five members: SaveLogin is 4 and Count is 5.
    /// </summary>
    public enum RequestParams_Set_Import_UploadFileToSQL {
        ImportFileId, TypeOfImport, EncryptedUserName, EncryptedPassword, SaveLogin,
        Count
    }
    public enum RequestParams_Set_LinkToEmail {
        EmailId, EmailList,
        Count
    }
    /// <summary>
    /// Count is fixed at 3 by its initializer.
    /// </summary>
    public enum RequestParams_Set_LockCustomPlugIn {
        Count = 3
    }
    public enum RequestParams_Set_MailMergeCopyImage {
        TemplateId, ImageId,
        Count
    }
    public enum RequestParams_Set_MailMergeDeleteImage {
        TemplateId, ImageId,
        Count
    }
    public enum RequestParams_Set_MailMergeDeleteTemplate {
        TemplateId,
        Count
    }
    public enum RequestParams_Set_MailMergeSaveImageInfo {
        TemplateId, ImageName,
        Count
    }
    public enum RequestParams_Set_MailMergeSaveTemplate {
        MergeTemplateInfo,
        Count
    }
    public enum RequestParams_Set_MailMergeUploadImage {
        ImagePointer, DataBuffer, NextByte,
        Count
    }
    public enum RequestParams_Set_MergeDuplicates {
        ResultSetId, MergeSettings, ObjectType,
        Count
    }
    /// <summary>
    /// Seven named members: ResultSetId 0, ImportId 1, ObjectType 2, FieldList 3, AllowBlankFields
    /// 4, ImportMergeSettings 5, ExistingMergeSettings 6. Count is 7.
    /// </summary>
    public enum RequestParams_Set_MergeDuplicatesImport {
        ResultSetId, ImportId, ObjectType, FieldList, AllowBlankFields, ImportMergeSettings, ExistingMergeSettings,
        Count
    }
    public enum RequestParams_Set_PrepareForAttachmentUpload {
        AttachmentId,
        Count
    }
    public enum RequestParams_Set_RelatedTabsSave {
        FormObjectType, Args,
        Count
    }
    public enum RequestParams_Set_ReportCriteria {
        ReportID, Subreport, Args,
        Count
    }
    public enum RequestParams_Set_ReportDelete {
        UsersCriteriaOnly, ReportID,
        Count
    }
    public enum RequestParams_Set_ReportDeleteFromResults {
        ResultsetID, RemoveList,
        Count
    }
    public enum RequestParams_Set_ReportDeleteSubreports {
        ReportID, TimeStamp,
        Count
    }
    public enum RequestParams_Set_ReportDesignerConfig {
        xmlConfig,
        Count
    }
    public enum RequestParams_Set_ReportPackResults {
        ResultsetID,
        Count
    }
    public enum RequestParams_Set_ReportPostGetActivitiesFilter {
        ResultsID, AllDayStartDate, AllDayEndDate, UTCStartDate, UTCEndDate,
        Count
    }
    /// <summary>
    /// Nine members, from FindInactive 0 to FromLinked 8, so Count is 9.
    /// </summary>
    public enum RequestParams_Set_ReportRunActivitiesCriteria {
        FindInactive, FindCompleted, UserIds, SubTypeFilter, PriorityFilter, StartDate, EndDate, ParentId, FromLinked,
        Count
    }
    /// <summary>
    /// The _v01 enum has its own layout: StartDate is 1 here but 5 in
    /// RequestParams_Set_ReportRunActivitiesCriteria, and Count is 5 rather than 9.
    /// </summary>
    public enum RequestParams_Set_ReportRunActivitiesCriteria_v01 {
        Type, StartDate, EndDate, ScheduledFor, UserList,
        Count
    }
    /// <summary>
    /// Ten members, from ReportID 0 to Xml 9, so Count is 10.
    /// </summary>
    public enum RequestParams_Set_ReportSave {
        ReportID, ObjectType, Name, Section, Description, PreviewID, Canned, Public, Protected, Xml,
        Count
    }
    public enum RequestParams_Set_ReportSaveRepInfo {
        ReportId, Name, Section, Description, Public, Protected,
        Count
    }
    public enum RequestParams_Set_ReportSaveSource {
        /// <summary>
        /// Fifteen members: ReportID 0, DateValue1 to DateValue3 at 5 to 7, ActiveStatus 14, so
        /// Count is 15.
        /// </summary>
        ReportID, Subreport, Source, QueryID, DateRange, DateValue1, DateValue2, DateValue3, Types, ShowCompleted, ShowInactive, Priorities, ScheduledFor, Users, ActiveStatus,
        Count
    }
    public enum RequestParams_Set_ReportSaveSubreport {
        ReportID, SubreportID, ObjectType, Name, TimeStamp,
        Count
    }
    public enum RequestParams_Set_ReportSearchResults {
        ResultsetID, GuidList,
        Count
    }
    public enum RequestParams_Set_ReportSortResults {
        ResultsetID, ObjectType, SortByArgs, SortOrderArgs,
        Count
    }
    public enum RequestParams_Set_ReportUploadResults {
        ResultsID, Guids,
        Count
    }
    public enum RequestParams_Set_ResetCustomPlugIn {
        Count = 2
    }
    public enum RequestParams_Set_SaveChartPageSettings {
        PageSettings,
        Count
    }
    public enum RequestParams_Set_SaveDropDownValues {
        ObjectType, ItemType, Values,
        Count
    }
    public enum RequestParams_Set_SaveItemChanges {
        ChangesTable,
        Count
    }
    public enum RequestParams_Set_SaveObject {
        ObjectId, ObjectType, DataSetChanges,
        Count
    }
    public enum RequestParams_Set_SetFieldValues {
        ObjectIds, ObjectType, ParentFieldType, ItemType, Value, UniversalValue,
        Count
    }
    public enum RequestParams_Set_TabularViewDelete {
        TabularView,
        Count
    }
    public enum RequestParams_Set_TabularViewUpdate {
        /// <summary>
        /// Seventeen members, from ID 0 to Operation 16, so Count is 17. ViewSize is 14 here, while
        /// it is 3 in RequestParams_Get_TabularViewDetail.
        /// </summary>
        ID, ObjectType, ViewType, Name, Description, ShowFromLinked, SortBy, SortOrder, FilterOptions, QueryID, Public, Protected, IsDefault, IsReadOnly, ViewSize, Detail, Operation,
        Count
    }
    public enum RequestParams_Set_UpdateEntity {
        EntityData,
        Count
    }
    /// <summary>
    /// Enums from here use the RequestParms_ prefix rather than RequestParams_. These are distinct
    /// type names, so each must be spelled exactly as declared.
    /// </summary>
    public enum RequestParms_Admin_GetBatchJobInfo {
        Count = 1
    }
    public enum RequestParms_Admin_GetBatchStatusCount {
        Count = 1
    }
    /// <summary>
    /// Count has no initializer and no members before it, so its value is 0.
    /// </summary>
    public enum RequestParms_Admin_GetBatchStatusList {
        Count
    }
    public enum RequestParms_Admin_GetBatchStatusReport {
        /// <summary>
        /// Count is fixed at 2 with no named positions.
        /// </summary>
        Count = 2
    }
    public enum RequestParms_Admin_GetLoggedInUserInfoBySessionId {
        Count = 1
    }
    public enum RequestParms_Admin_GetLoggedInUserInfos {
        Count
    }
    /// <summary>
    /// The only member, Count, is 0.
    /// </summary>
    public enum RequestParms_Admin_LogoutAllUsers {
        Count
    }
    public enum RequestParms_Admin_LogoutUser {
        Count = 1
    }
    public enum RequestParms_Admin_SetServerState {
        Count = 1
    }
    public enum RequestParms_CopyMapOperation {
        /// <summary>
        /// Six members, from Operation 0 to Source 5, so Count is 6.
        /// </summary>
        Operation, TargetObjectType, SourceObjectType, AutoLink, Target, Source,
        Count
    }
    public enum RequestParms_Crm2_AutoComplete {
        ObjectType, Text,
        Count
    }
    public enum RequestParms_Crm_GetTimeExpenseAddlInfo {
        UserId, ObjectId, ProductId, EntryDate,
        Count
    }
    public enum RequestParms_DataViewGetCommonFields {
        Count = 1
    }
    public enum RequestParms_DataViewGetObjectFields {
        ObjectType, NodeObjectType, TreeChain,
        Count
    }
    public enum RequestParms_DataViewOperation {
        /// <summary>
        /// Thirteen members: Operation 0, ArgInt1 to ArgVarChar2 at 1 to 8, and OutInt to
        /// OutVarChar at 9 to 12, giving Count 13.
        /// </summary>
        Operation, ArgInt1, ArgInt2, ArgGuid1, ArgGuid2, ArgDateTime1, ArgDateTime2, ArgVarChar1, ArgVarChar2, OutInt, OutGuid, OutDateTime, OutVarChar,
        Count
    }
    public enum RequestParms_DataViewQueryList {
        Count = 2
    }
    public enum RequestParms_DataViewQueryRead {
        Count = 1
    }
    public enum RequestParms_DataViewQuerySave {
        QueryID, ObjectType, Description, Status, Classes, Public, Arguments, ReportFormulaProgress,
        Count
    }
    public enum RequestParms_DataViewSetCommonFields {
        Count = 2
    }
    public enum RequestParms_DataViewSetSelectedFields {
        ObjectType, Args,
        Count
    }
    public enum RequestParms_DataViewTreeRead {
        Count = 1
    }
    public enum RequestParms_DataViewTreeSave {
        /// <summary>
        /// Count is fixed at 4 by its initializer.
        /// </summary>
        Count = 4
    }
    public enum RequestParms_DropUserResults {
        Count
    }
    public enum RequestParms_Find {
        Count = 3
    }
    public enum RequestParms_FindClearResults {
        Count = 1
    }
    public enum RequestParms_FindGetPage {
        Count = 3
    }
    public enum RequestParms_FindOperation {
        /// <summary>
        /// Same member names and values as RequestParms_DataViewOperation, e.g. OutGuid is 10 in
        /// both, but the enums are separate types.
        /// </summary>
        Operation, ArgInt1, ArgInt2, ArgGuid1, ArgGuid2, ArgDateTime1, ArgDateTime2, ArgVarChar1, ArgVarChar2, OutInt, OutGuid, OutDateTime, OutVarChar,
        Count
    }    
    public enum RequestParms_Get_ActivitiesCallList {
        Count = 4
    }
    public enum RequestParms_Get_ActivitiesGet {
        /// <summary>
        /// Seven members: MinEndDate is 5 and MaxStartDate is 6, giving Count 7.
        /// </summary>
        FindInactive, FindCompleted, UserIds, SubTypeFilter, PriorityFilter, MinEndDate, MaxStartDate,
        Count
    }
    public enum RequestParms_Get_ActivitiesGetBusyDays {
        /// <summary>
        /// Shares positions 0 to 2 with RequestParms_Get_ActivitiesGet, but position 5 is
        /// MinStartDate here rather than MinEndDate.
        /// </summary>
        FindInactive, FindCompleted, UserIds, Subtypes, Priorities, MinStartDate, MaxStartDate,
        Count
    }
    public enum RequestParms_Get_ActivitiesGetMoreInfo {
        MinStartDate, MaxStartDate,
        Count
    }
    public enum RequestParms_Get_ActivitiesGetRelated {
        ParentId, ShowFromLinked, ShowInactive, ShowCompleted,
        Count
    }
    public enum RequestParms_Get_ActvitiesRefreshReminders {
        LastRetrievalTime,
        Count
    }
    public enum RequestParms_Get_AppendBulkObjectItems {
        Count = 3
    }
    public enum RequestParms_Get_DataView {
        Count = 1
    }
    public enum RequestParms_Get_EmailAttachmentDownload {
        AttachmentInfo, NextByte,
        Count
    }
    public enum RequestParms_Get_EmailDownload {
        EmailId,
        Count
    }
    public enum RequestParms_Get_FieldValue {
        ObjectID, ObjectType, ItemType,
        Count
    }
    public enum RequestParms_Get_FileRead {
        MesaFile, BytesToRead,
        Count
    }
    public enum RequestParms_Get_FindWithDateRange {
        /// <summary>
        /// FindInactive is 5 here, giving Count 6.
        /// </summary>
        SearchObjectTypes, ItemType, MaxCount, Date1, Date2, FindInactive,
        Count
    }
    public enum RequestParms_Get_FindWithDateWildcard {
        /// <summary>
        /// Month, Day and Year take the places of Date1 and Date2, so FindInactive moves to 6 and
        /// Count is 7.
        /// </summary>
        SearchObjectTypes, ItemType, MaxCount, Month, Day, Year, FindInactive,
        Count
    }
    public enum RequestParms_Get_GetAllObjectsForType {
        ObjectType, MaxToList, FindInactive, ListOptions,
        Count
    }
    public enum RequestParms_Get_GetAllRelatedObjects {
        ObjectId, ObjectType, ReplaceUsers,
        Count
    }
    public enum RequestParms_Get_GetAppRegistry {
        Count
    }
    public enum RequestParms_Get_GetChartData {
        ChartSettings,
        Count
    }
    public enum RequestParms_Get_GetChartDataById {
        ChartId,
        Count
    }
    public enum RequestParms_Get_GetCustomActionInformation {
        ActionId,
        Count
    }
    public enum RequestParms_Get_GetCustomPlugInIds {
        Count = 1
    }
    public enum RequestParms_Get_GetDefaultSecurity {
        UserId,
        Count
    }
    public enum RequestParms_Get_GetDefaultSecurityByType {
        UserId, ObjectType,
        Count
    }
    public enum RequestParms_Get_GetDefaultValues {
        UserId, ObjectType, AllFields,
        Count
    }
    public enum RequestParms_Get_GetFieldInformation {
        ObjectType, FilterOutFormulas,
        Count
    }
    public enum RequestParms_Get_GetFullObjectWithSecurity {
        ObjectId,
        Count
    }
    public enum RequestParms_Get_GetItemValues {
        ObjectType, ItemType,
        Count
    }
    public enum RequestParms_Get_GetLatestMessages {
        ConversationHandle,
        Count
    }
    public enum RequestParms_Get_GetMesaStatistics {
        Count
    }
    public enum RequestParms_Get_GetMultipleObjects {
        ObjectListDataSet,
        Count
    }
    public enum RequestParms_Get_GetObjectFindBulk {
        Count = 4
    }
    public enum RequestParms_Get_GetObjectFindItems {
        /// <summary>
        /// Count is fixed at 7 with no named positions.
        /// </summary>
        Count = 7
    }
    public enum RequestParms_Get_GetObjectSetting {
        SettingsKey, ObjectKey, ObjectSubkey,
        Count
    }
    public enum RequestParms_Get_GetPreviewFields {
        Count = 3
    }
    public enum RequestParms_Get_GetRelatedObjectsCount {
        Count = 2
    }
    public enum RequestParms_Get_GetServerDateTime {
        Count = 1
    }
    public enum RequestParms_Get_GetServerSetting {
        SettingsKey,
        Count
    }
    public enum RequestParms_Get_GetUserMembership {
        OwnerId, UserList,
        Count
    }
    public enum RequestParms_Get_GetUserPermissions {
        UserId,
        Count
    }
    public enum RequestParms_Get_GetUserRights {
        Count = 1
    }
    public enum RequestParms_Get_GetUserSetting {
        ObjectId, SettingKey,
        Count
    }
    public enum RequestParms_Get_GetUserSettings {
        Count = 1
    }
    public enum RequestParms_Get_GroupsGetUsers {
        GroupId,
        Count
    }
    public enum RequestParms_Get_ImportFileExists {
        FilePath, FileSize, TypeOfImport,
        Count
    }
    public enum RequestParms_Get_IsUserAdmin {
        Count = 1
    }
    public enum RequestParms_Get_LookupGetObjects {
        /// <summary>
        /// Count is fixed at 7 by its initializer.
        /// </summary>
        Count = 7
    }
    public enum RequestParms_Get_MesaObjectFirstRelatedObjectFieldVal {
        Count = 3
    }
    public enum RequestParms_Get_MesaObjectGetByName {
        Count = 2
    }
    public enum RequestParms_Get_MesaObjectGetCompleteObject {
        Count = 1
    }
    public enum RequestParms_Get_MesaObjectGetIdByOtherKey {
        OtherKey, ObjectType,
        Count
    }
    public enum RequestParms_Get_MesaObjectGetImportId {
        ObjectId,
        Count
    }
    public enum RequestParms_Get_MesaObjectGetNameType {
        Count = 1
    }
    public enum RequestParms_Get_MesaObjectGetNameTypesMultiple {
        Count = 1
    }
    public enum RequestParms_Get_MesaObjectGetObjectByItemValue {
        Count = 3
    }
    public enum RequestParms_Get_MesaObjectGetObjectListByItemValue {
        Count = 3
    }
    public enum RequestParms_Get_MesaObjectGetOtherKey {
        Count = 1
    }
    public enum RequestParms_Get_MesaObjectGetRelatedList {
        Count = 2
    }
    public enum RequestParms_Get_MesaObjectGetRelatedObjectByRelationships {
        Count = 2
    }
    public enum RequestParms_Get_MesaObjectGetRelatedObjects {
        /// <summary>
        /// ObjectIds 0 through ReplaceUsers 3 give Count 4.
        /// </summary>
        ObjectIds, ObjectTypesAndSubTypes, FindInactive, ReplaceUsers,
        Count
    }
    public enum RequestParms_Get_MesaObjectGetRelatedObjectsComplete {
        Count = 4
    }
    public enum RequestParms_Get_MesaObjectGetRelatedObjectsRelatedObjects {
        /// <summary>
        /// Count is fixed at 5, the largest explicit Count in this group.
        /// </summary>
        Count = 5
    }
    public enum RequestParms_Get_MesaObjectsAreRelated {
        Count = 2
    }
    public enum RequestParms_Get_MesaObjectsGetByName {
        Count = 2
    }
    public enum RequestParms_Get_PerformSearch {
        ObjectType, ItemType, Classes, FindInactive, SearchText, MaxCount,
        Count
    }
    public enum RequestParms_Get_RefreshReportData {
        /// <summary>
        /// Eleven members, from ObjectType 0 to Value 10, so Count is 11.
        /// </summary>
        ObjectType, SubTypes, MinDate, MaxDate, TimeDifference, ItemType, ItemTypeSubTotal, DateInterval, DateUnit, FindInactive, Value,
        Count
    }
    public enum RequestParms_Get_ReportObjectsByUser {
        Count = 7
    }
    public enum RequestParms_Get_ReportRecordset {
        /// <summary>
        /// Seventeen members, from ObjectID 0 to SubType 16, make Count 17. FilterID and FilterID2
        /// are adjacent, at 9 and 10.
        /// </summary>
        ObjectID, ObjectType, ItemList, RecordsetID, StartRow, PageSize, RelatedTo, ParentChain, FromLinked, FilterID, FilterID2, StartDate, EndDate, ActiveStatus, SortByArgs, SortOrderArgs, SubType,
        Count
    }
    public enum RequestParms_Get_SlimLinkedRecordset {
        RelatedTo, ParentChain, ActiveStatus,
        Count
    }
    public enum RequestParms_Get_UsersGetGroups {
        UserId,
        Count
    }
    public enum RequestParms_Get_UsersGetRoles {
        Type, Name, FindInactive, GetFullRoleDetails,
        Count
    }
    public enum RequestParms_Get_UsersGetUser {
        Count = 2
    }
    public enum RequestParms_Get_VerifyObjectOwnership {
        ObjectId,
        Count
    }
    public enum RequestParms_Get_VerifySecurityRights {
        ObjectList, SecurityRightsToCheck,
        Count
    }
    public enum RequestParms_Get_VerifyUserPermission {
        UserPermission,
        Count
    }
    public enum RequestParms_Login_Login {
        /// <summary>
        /// LoginName 0 through UserTimeZone 4 give Count 5.
        /// </summary>
        LoginName, EncryptedPassword, HostApplicationName, LastRetrievalDate, UserTimeZone,
        Count
    }
    public enum RequestParms_Logout_Logout {
        /// <summary>
        /// Only Count, so its value is 0.
        /// </summary>
        Count
    }
    public enum RequestParms_NotifyGetContactsWithNoEmail {
        ActivityId,
        Count
    }
    public enum RequestParms_QuickViewOperation {
        /// <summary>
        /// Third enum with the Operation/ArgInt1/…/OutVarChar layout: Operation 0, OutInt 9, Count
        /// 13.
        /// </summary>
        Operation, ArgInt1, ArgInt2, ArgGuid1, ArgGuid2, ArgDateTime1, ArgDateTime2, ArgVarChar1, ArgVarChar2, OutInt, OutGuid, OutDateTime, OutVarChar,
        Count
    }
    public enum RequestParms_Run_AddMaintenanceAction {
        Count = 5
    }
    public enum RequestParms_Run_BatchStart {
        /// <summary>
        /// No Count member: BatchJobType is 0 and BatchDescription is 1, so nothing in this enum
        /// gives its size.
        /// </summary>
        BatchJobType, BatchDescription
    }
    public enum RequestParms_Run_BatchTester {
        /// <summary>
        /// TotalCount is set to 2, so Count, which follows it without an initializer, is 3. Count
        /// here does not equal the number of members before it, which is one.
        /// </summary>
        TotalCount = 2,
        Count
    }
    public enum RequestParms_Run_PauseAllBatches {
        /// <summary>
        /// Count is fixed at 1 by its initializer.
        /// </summary>
        Count = 1
    }
    public enum RequestParms_Run_PauseBatch {
        /// <summary>
        /// Count is fixed at 2 by its initializer.
        /// </summary>
        Count = 2
    }
}
