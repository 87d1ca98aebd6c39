/*
 * Enums that name the numbered slots of request and response parameter lists for single
 * operations. Members given no value count up from 0 in the order written, so each member's value
 * is its position.
 */
namespace Torlaro.RequestResponseParameters
{
    /// <summary>
    /// Slot layouts that only MesaApi's callers use and that the shared enums in 007 do not name.
    /// Slots are numbered from 0 in the order the callers fill or read them.
    /// </summary>
    public enum RequestParams_Set_ChartPages
    {
        CrudOperation = 0,
        ChartPageType = 1,
        /// <summary>
        /// ChartPageType, ChartPage and ChartPageId all have the value 1, so they name one slot. A
        /// comparison or switch on the value cannot tell them apart.
        /// </summary>
        ChartPage = 1,
        ChartPageId = 1,
        ChartPageChartIdList = 2,
        /// <summary>
        /// ChartPageChanges is 3, which leaves slot 2 for the chart id list.
        /// </summary>
        ChartPageChanges = 3
    }

    public enum ResponseParms_Set_ChartPages
    {
        PageId = 0,
        /// <summary>
        /// ChartPageList shares slot 0 with PageId.
        /// </summary>
        ChartPageList = 0
    }

    public enum ResponseParms_Set_FormulaSave
    {
        /// <summary>
        /// FormulaId is 0 and ProcessingHandle is 1 because unnumbered members count up from 0.
        /// </summary>
        FormulaId,
        ProcessingHandle
    }

    public enum ResponseParams_MailMerge_SaveTemplate
    {
        mpTemplateID
    }

    public enum ResponseParms_Set_MailMergeCopyImage
    {
        ImageId
    }

    public enum ResponseParms_Set_MailMergeSaveImageInfo
    {
        ImageId
    }

    public enum ResponseParms_Import_Prepare
    {
        mpResultDataTable,
        mpPreImportId,
        /// <summary>
        /// ResponseParamsMax is 2, one past the last real slot, so it equals the number of slots.
        /// </summary>
        ResponseParamsMax
    }

    public enum ResponseParms_Run_Import
    {
        mpResultDataTable
    }

    public enum ResponseParms_Run_ValidateImport
    {
        mpUnknownId
    }

    public enum ResponseParms_Run_DataViewOperation
    {
        /// <summary>
        /// The slots run from DataSet at 0 to OutVarchar at 4.
        /// </summary>
        DataSet,
        OutInt,
        OutGuid,
        OutDate,
        OutVarchar
    }

    public enum ResponseParms_Run_FindGetPage
    {
        PagedResults
    }

    public enum ResponseParms_Run_DataViewGetQuickFields
    {
        DataView
    }

    public enum ResponseParms_Run_DataViewGetObjectFields
    {
        ObjectFields
    }

    public enum ResposeParms_DataViewQueryList
    {
        Queries
    }

    public enum ResposeParms_DataViewQueryRead
    {
        Query,
        Status,
        Classes
    }

    public enum ResposeParms_DataViewQuerySave
    {
        QueryId,
        FormulaCalculationHandle
    }

    public enum ResposeParms_NotifyGetContactsWithNoEmail
    {
        Contacts
    }
}
