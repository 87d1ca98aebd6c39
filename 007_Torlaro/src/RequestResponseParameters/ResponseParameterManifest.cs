/*
 * Declares further response enums for Crm, Get and Set operations. They are spelled
 * ResponseParams_, not the ResponseParms_ used alongside RequestType, so the two families are
 * separate types even where the operation names match. Each names integer positions from 0 and
 * ends in a Count member. A few set Count explicitly with nothing before it, which gives only a
 * total. The enums hold no state or behaviour; the only rule they keep is the value each name maps
 * to.
 */
namespace Torlaro.RequestResponseParameters
{
    /// <summary>
    /// Results is 0 and Count 1. This is distinct from ResponseParms_Crm2_AutoComplete, whose
    /// single member is named Result.
    /// </summary>
    public enum ResponseParams_Crm2_AutoComplete
    {
        Results,
        Count
    };

    public enum ResponseParams_Crm_GetMobileSettings
    {
        Value,
        Count
    }


    public enum ResponseParams_Crm_GetRegistryKeyValue
    {
        Value,
        Count
    }


    public enum ResponseParams_Crm_MobileForm
    {
        Results,
        Count
    }


    public enum ResponseParams_Crm_SetRegistryKeyValue
    {
        Count
    }


    public enum ResponseParams_Get_DuplicatesFind_Go
    {
        ResultsetID,
        Count
    }


    /// <summary>
    /// Count is pinned at 2 with no named members. ResponseParams_Get_IsCustomPlugInLocked does the
    /// same, and ResponseParams_Get_RetrieveCustomPlugIn pins 1.
    /// </summary>
    public enum ResponseParams_Get_GetCustomPlugInFileInfo
    {
        Count = 2
    }


    public enum ResponseParams_Get_GetSqlServerName
    {
        ServerName,
        Count
    }


    public enum ResponseParams_Get_ImportGetGroupByFieldValues
    {
        GroupByValues,
        Count
    }


    public enum ResponseParams_Get_ImportLoadSettings
    {
        ImportSettingsFile,
        Count
    }


    public enum ResponseParams_Get_ImportServerCanRestoreActData
    {
        CanRestoreActData,
        Count
    }


    public enum ResponseParams_Get_Import_GetDataPage
    {
        ImportDataPage,
        Count
    }


    /// <summary>
    /// ColumnList is 0, RowCount 1, and Count 2.
    /// </summary>
    public enum ResponseParams_Get_Import_GetDataTableSchema
    {
        ColumnList,
        RowCount,
        Count
    }


    public enum ResponseParams_Get_Import_GetSortedDataPage
    {
        ImportDataPage,
        Count
    }


    public enum ResponseParams_Get_IsCustomPlugInLocked
    {
        Count = 2
    }


    public enum ResponseParams_Get_ReportCriteria
    {
        Conditions,
        Count
    }


    public enum ResponseParams_Get_ReportDefinition
    {
        ReportDefinition,
        Count
    }


    public enum ResponseParams_Get_ReportDesignerConfig
    {
        xmlConfig,
        Count
    }


    public enum ResponseParams_Get_ReportGetUniqueName
    {
        ReportName,
        Count
    }


    public enum ResponseParams_Get_ReportInfo
    {
        ReportInfo,
        Count
    }


    public enum ResponseParams_Get_ReportRelatedRecordset
    {
        RelatedRecordset,
        Count
    }


    public enum ResponseParams_Get_RetrieveCustomPlugIn
    {
        Count = 1
    }


    public enum ResponseParams_Get_SubReportInfo
    {
        ReportInfo,
        Count
    }


    public enum ResponseParams_Get_TabularViewDetail
    {
        DataSet,
        Count
    }


    public enum ResponseParams_Get_TabularViews
    {
        DataSet,
        Count
    }


    public enum ResponseParams_Get_TabularViewsColWidthDefaults
    {
        DataSet,
        Count
    }


    public enum ResponseParams_Set_AddField
    {
        ItemType,
        Count
    }


    public enum ResponseParams_Set_AddObject
    {
        ObjectType,
        Count
    }


    public enum ResponseParams_Set_DeleteCustomPlugIn
    {
        Count
    }


    public enum ResponseParams_Set_DeleteField
    {
        Count
    }


    /// <summary>
    /// outInt is 0, outGuid 1, and Count 2.
    /// </summary>
    public enum ResponseParams_Set_DuplicatesFind_Action
    {
        outInt,
        outGuid,
        Count
    }


    public enum ResponseParams_Set_ImportSaveSettings
    {
        SettingsFileId,
        Count
    }


    public enum ResponseParams_Set_Import_PrepareDatabase
    {
        TableList,
        DatabaseName,
        Count
    }


    public enum ResponseParams_Set_Import_UploadFileToSQL
    {
        UploadResults,
        Count
    }


    public enum ResponseParams_Set_LockCustomPlugIn
    {
        Count
    }


    public enum ResponseParams_Set_ReportCriteria
    {
        Count
    }


    /// <summary>
    /// Result is 0 here, but ResponseParams_Set_ReportSave and
    /// ResponseParams_Set_ReportSaveSubreport put Result at 1, after an id at 0.
    /// </summary>
    public enum ResponseParams_Set_ReportDelete
    {
        Result,
        Count
    }


    public enum ResponseParams_Set_ReportDeleteFromResults
    {
        Found,
        Count
    }


    public enum ResponseParams_Set_ReportDeleteSubreports
    {
        Result,
        Count
    }


    public enum ResponseParams_Set_ReportDesignerConfig
    {
        Count
    }


    public enum ResponseParams_Set_ReportPackResults
    {
        Modified,
        Count
    }


    public enum ResponseParams_Set_ReportPostGetActivitiesFilter
    {
        Count
    }


    public enum ResponseParams_Set_ReportRunActivitiesCriteria
    {
        ResultsID,
        Count
    }


    public enum ResponseParams_Set_ReportRunActivityCriteria
    {
        RecordsetID,
        Count
    }


    /// <summary>
    /// ReportID is 0, Result 1, and Count 2.
    /// </summary>
    public enum ResponseParams_Set_ReportSave
    {
        ReportID,
        Result,
        Count
    }


    public enum ResponseParams_Set_ReportSaveRepInfo
    {
        Count
    }


    public enum ResponseParams_Set_ReportSaveSource
    {
        Count
    }


    public enum ResponseParams_Set_ReportSaveSubreport
    {
        SubreportID,
        Result,
        Count
    }


    public enum ResponseParams_Set_ReportSearchResults
    {
        Found,
        Count
    }


    public enum ResponseParams_Set_ReportSortResults
    {
        Count
    }


    public enum ResponseParams_Set_ReportUploadResults
    {
        ResultsID,
        Count
    }


    public enum ResponseParams_Set_ResetCustomPlugIn
    {
        Count
    }


    public enum ResponseParams_Set_SaveItemChanges
    {
        ChangesTable,
        Count
    }


    /// <summary>
    /// Count alone, with value 0.
    /// </summary>
    public enum ResponseParams_Set_TabularViewDelete
    {
        Count
    }


    public enum ResponseParams_Set_TabularViewUpdate
    {
        ID,
        Count
    }
    
    
}
