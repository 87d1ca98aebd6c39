/*
 * Client-side operations for charts, chart pages, drop-down value lists, formulas, copy maps,
 * duplicate finding, merging and lookup hierarchies; each one becomes a request to the server
 * followed by a typed read of the reply. Nearly every method runs the same sequence: BuildRequest
 * creates a CBRequest for a request type and method id, SetRequestParam fills numbered slots
 * (usually by casting a parameter enum to int), Request sends it, and results are read from the
 * CBResponse by slot index. A few reads go through _requestManager instead of building a request
 * here. Methods handle failure in different ways: some let exceptions escape, while others catch
 * them, pass them to CustomExceptionHandler, and return null, defaults or the exception message.
 * Chart page splitter positions never go to the server; they are stored in a per-user registry
 * store named ChartPage as comma-separated text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Torlaro;
using RequestResponseParameters = Torlaro.RequestResponseParameters;
using Domain;
using Mesa.Config;
using MesaUtilities;
using Models;

namespace Mesa
{
    public partial class MesaApi : IDataDictionaryModel, IChartModel, IChartPagesModel, IFormulaProcessorModel
    {
        #region Variable Declarations
        /// <summary>
        /// Canned error message when the databridge is the dispatcher for the remoting calls.
        /// </summary>
        public const string ErrMsgUnableToTransmitRequest  = "The connection to the torlaro server is not possible at this time.  The "
                                                           + "operation that you have attempted could not complete properly.  If the "
                                                           + "problem persist contact your technical support staff for assistance. ";
        /// <summary>
        /// Instance state for the API object. isUserAdmin and notificationServiceInitialized start
        /// false, serverEdition starts at Edition.None and missingIconIndex at -1; every other
        /// field keeps its type default until something assigns it.
        /// </summary>
        private int                            _objectType;
        private IMainForm                      _mainForm;
        private IAuxAppMain                    _auxAppMain;
        private UsersObject                    _users;
        protected CBTransport                  cbTransport;
        private DataSet                        dsUserCfg;
        private bool                           isUserAdmin               = false;
        private Edition                        serverEdition             = Edition.None;
        private bool                           mailConfigured;
        private bool                           notificationServiceInitialized = false;
        private int                            maxToList;
        private bool                           readOnlyUser;
        private DayOfWeek                      firstDayOfWeek;
        private int                            missingIconIndex = -1;
        private bool                           showInactiveObjects;
        private bool                           showInactiveObjectsOverride;
        private CbServerInfo                   connectedServer;
        #endregion

        #region Chart Api Functions

        #region IDataDictionaryModel
        /// <summary>
        /// Gets a list of all schema items that have attached dropdown value lists
        /// </summary>
        /// <returns></returns>
        public List<SchemaItem> GetFieldsWithDropDownValues()
        {
            // The slot count passed to BuildRequest is 0 because no parameters are set. Throughout
            // this class the count equals the number of SetRequestParam calls that follow, so
            // adding a parameter means raising this number as well.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_GetFieldsWithDropDownValues, 0);
            CBResponse response;
            // The 1 passed to Request equals the number of response values read afterwards. The
            // bool result is ignored, so a failed call shows up only through the read below.
            Request(request, 1, out response);

            // The whole list of schema items comes back in the single DropDownFields slot, read as
            // a typed generic list.
            return response.GetRequestParam<List<SchemaItem>>((int)RequestResponseParameters.ResponseParms_Get_GetFieldsWithDropDownValues.DropDownFields);
        }

        /// <summary>
        /// Gets a list of a specific field's possible dropdown values
        /// </summary>
        /// <param name="objectType">Mesa Object Type to look under</param>
        /// <param name="itemType">Mesa Item Type for the field</param>
        /// <returns></returns>
        public List<SchemaItemValue> GetDropDownValues(int objectType, int itemType)
        {
            // Two slots are declared, one each for ObjectType and ItemType. Their positions come
            // from the RequestParams_Get_GetDropDownValues enum, so the order of the two calls
            // below does not matter.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_GetDropDownValues, 2);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Get_GetDropDownValues.ObjectType, objectType);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Get_GetDropDownValues.ItemType, itemType);

            CBResponse response;
            Request(request, 1, out response);

            return response.GetRequestParam<List<SchemaItemValue>>((int) RequestResponseParameters.ResponseParms_Get_GetDropDownValues.DropDownValues);
        }

        /// <summary>
        /// Retrieve a list of all items that have dropdowns values
        /// with in specified Object Type and the list of values.
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns>A dictionary with the key being the field and the list being the values for the field</returns>
        public Dictionary<string, List<SchemaItemValue>> GetAllDropDownValues(int objectType)
        {
            // The result starts as an empty dictionary. Callers therefore get an empty map, not
            // null, when the request manager reports no drop-down fields for the object type.
            Dictionary<string, List<SchemaItemValue>> result = new Dictionary<string, List<SchemaItemValue>>();

            // This is fetched through _requestManager rather than a request built here; the reply
            // wraps a dictionary keyed by field.
            SchemaItemDropDownValues dropdowns = _requestManager.GetAllDropDownValues(objectType);
            if (dropdowns.dropdownvalues != null && dropdowns.dropdownvalues.Count > 0)
            {
                // The manager's own dictionary reference is returned as-is when it has entries.
                // For example, two fields with value lists give a two-entry map, while a null or
                // zero-count dictionary leaves the empty one from above.
                result = dropdowns.dropdownvalues;
            }

            return result;
        }

        /// <summary>
        /// Save a list of drop down values for an item type. Replaces
        /// the current list if one is present.
        /// </summary>
        /// <param name="objectType">Mesa object Type to save values under</param>
        /// <param name="itemType">Mesa itemType related to the drop down values</param>
        /// <param name="values">A list of drop down values to save.</param>
        /// <remarks>Must have administrator permissions to access this method.</remarks>
        public void SaveDropDownValues(int objectType, int itemType, List<SchemaItemValue> values)
        {
            // The administrator check runs before any request is built, so a user without rights
            // triggers no server call and gets an exception instead.
            if (!HasSecurityRights(UserPermissions.Administrator))
            {
                throw new SecurityException("You are not authorized to edit drop down values.");
            }

            // Three slots hold the object type, the item type and the full replacement list of
            // values.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_SaveDropDownValues, 3);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_SaveDropDownValues.ObjectType, objectType);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_SaveDropDownValues.ItemType, itemType);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_SaveDropDownValues.Values, values);

            // This overload takes no response, so nothing is read back; success is judged only by
            // the absence of an exception.
            Request(request);
        }
        #endregion

        #region Formula Processor Model Functions

        /// <summary>
        /// Get a list of formulas for a query. Utilizes the current permissions
        /// of the user to determine which fields should be included on each formula
        /// </summary>
        /// <param name="queryId">Query formula are currently in</param>
        /// <returns></returns>
        public List<FormulaModel> GetFormulasForQuery(int queryId)
        {
            // One slot carries the query id. The server decides from the caller's permissions
            // which fields each formula exposes.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_GetFormulasForQuery, 1);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Get_GetFormulasForQuery.QueryId, queryId);

            CBResponse response;
            // Request's result is not checked, and any exception propagates to the caller.
            Request(request, 1, out response);

            return response.GetRequestParam<List<FormulaModel>>((int)RequestResponseParameters.ResponseParms_Get_GetFormulasForQuery.FormulaList);
        }

        #endregion

        #region Chart Model Functions

        /// <summary>
        /// Gets the data of a chart
        /// </summary>
        /// <param name="chartId">Id of the chart</param>
        /// <param name="chartName">Name of the retrieved Chart</param>
        /// <param name="chartXml">XML related to the chart (this needs to be merged with the results from the server</param>
        /// <param name="canEdit">Specifies whether the current user can edit the chart</param>
        /// <returns>The chart data for the given chart ID.  Returns NULL if the request fails.</returns>
        public DataTable GetChartDataById(Guid chartId, out string chartName, out string chartXml, out bool canEdit)
        {
            // All outputs are set before the call. If anything fails the method still returns
            // defined values: a null table, null name and XML, and canEdit false.
            DataTable dt = null;
            chartXml = null;
            chartName = null;
            canEdit = false;
            
            CBResponse response = null;

            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_GetChartDataById, 1);
            request.SetRequestParam((int)RequestResponseParameters.RequestParms_Get_GetChartDataById.ChartId, chartId);

            try
            {
                // The 4 matches the four response values read below: the data table, the name, the
                // XML and the edit flag.
                Request(request, 4, out response);

                dt = response.GetRequestParam<DataTable>((int)RequestResponseParameters.ResponseParms_Get_GetChartDataById.ChartDataTable);
            }
            catch (System.Exception ex)
            {
                // The exception is handled and swallowed, so the caller sees failure only as a
                // null return value.
                CustomExceptionHandler.HandleException(ex, true);
            }
            finally
            {
                // The finally block runs whether or not the table read succeeded. If a response
                // exists and has entries, the name, XML and edit flag are filled even when the
                // table read threw; if Request never assigned response, the defaults from above
                // remain.
                if (response != null && response.Count > 0)
                {
                    chartName = response.GetRequestParamString((int)RequestResponseParameters.ResponseParms_Get_GetChartDataById.ChartName);
                    chartXml = response.GetRequestParamString((int)RequestResponseParameters.ResponseParms_Get_GetChartDataById.ChartXml);
                    // When the CanEdit slot is missing, false is used, which keeps editing denied
                    // by default.
                    canEdit = response.GetRequestParamBool((int)RequestResponseParameters.ResponseParms_Get_GetChartDataById.CanEdit, false);
                }
            }

            return dt;
        }

        public DataTable GetChartData(MesaChartSettings chartSettings)
        {
            // Unlike GetChartDataById, this method has no try/catch, so transport and read errors
            // reach the caller directly. The chart settings object is sent whole in one slot.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_GetChartData, 1);
            request.SetRequestParam((int)RequestResponseParameters.RequestParms_Get_GetChartData.ChartSettings, chartSettings);

            CBResponse response;
            Request(request, 1, out response);

            return response.GetRequestParam<DataTable>((int)RequestResponseParameters.ResponseParms_Get_GetChartData.ChartDataTable);
        }

        /// <summary>
        /// Adds a new named chart to the system
        /// </summary>
        /// <param name="chartName">THe name of the chart to add to the system.</param>
        /// <returns>Returns the chart id of the newly added chart.</returns>
        public Guid AddChart(string chartName)
        {
            // The id is created on the client and passed by ref. Whatever value
            // MesaObjectInsertUpdate leaves in newChartId is the value returned.
            Guid newChartId = Guid.NewGuid();

            MesaObjectInsertUpdate((int)ObjectTypes.Chart, chartName, ref newChartId, 0);

            return newChartId;
        }

        /// <summary>
        /// Saves a chart with a given chart id.
        /// </summary>
        /// <param name="chartId">THe chart id of the chart to save</param>
        /// <param name="chartName">The name of the chart to save</param>
        /// <param name="chartXml">The xml definition of the chart</param>
        public void SaveChart(Guid chartId, string chartName, string chartXml)
        {
            // The name and the XML definition are saved by two separate calls, the name first; the
            // XML is stored as the ExtendedData item of the chart object. If the second call
            // fails, the first has already been issued.
            MesaObjectSetName(chartId, (int)ObjectTypes.Chart, chartName);
            ItemAddUpdate((int)MesaItemType.Reserved.ExtendedData, chartXml, chartId, (int)ObjectTypes.Chart);
        }

        public Guid GetChartFindResults(MesaChartSettings settings, object categoryValue, object seriesValue)
        {
            // The category and series values are typed as object and passed through unchanged
            // alongside the full chart settings. The reply is the id of a result set built from
            // the matching records.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_GetChartFindResults, 3);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Get_GetChartFindResults.ChartSettings, settings);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Get_GetChartFindResults.CategoryValue, categoryValue);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Get_GetChartFindResults.SeriesValue, seriesValue);

            CBResponse response;
            Request(request, 1, out response);

            return response.GetRequestParamGuid((int)RequestResponseParameters.ResponseParms_Get_GetChartFindResults.ResultSetId);
        }

        public string GetRoleName(Guid roleId)
        {
            // This is a straight delegation to UserObjects; no request is built here.
            return UserObjects.GetRoleName(roleId);
        }

        #endregion

        #region Chart Pages Model Functions

        /// <summary>
        /// Adds a new chart page with a given page type.  The user id is set by the server.
        /// </summary>
        /// <param name="pageType">The page type to set for the new page.</param>
        /// <returns>Returns the id of the new page</returns>
        public int AddChartPage(ChartPageType pageType)
        {
            // Create, read, update and delete of chart pages all share the Set_ChartPageCRUD
            // method id. The CrudOperation slot selects which one runs.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ChartPageCRUD, 2);

            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_ChartPages.CrudOperation, MesaUtilities.CRUD_Operation.Create);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_ChartPages.ChartPageType, pageType);

            CBResponse response;
            Request(request, 1, out response);

            // If the PageId slot is absent, 0 is returned, so callers should treat 0 as "no page
            // created".
            return response.GetRequestParamInt((int)RequestResponseParameters.ResponseParms_Set_ChartPages.PageId, 0);
        }

        /// <summary>
        /// Gets all chart pages of a given type.
        /// </summary>
        /// <param name="pageType">The type of chart page to retrieve</param>
        /// <returns>A list of chart pages.</returns>
        public List<ChartPage> GetChartPages(ChartPageType pageType)
        {
            // ChartPageType.All is rejected before any request is made, so a read must always name
            // one specific page type.
            if (pageType == ChartPageType.All)
            {
                throw new ArgumentException("No chart page type provided", "pageType");
            }

            // A read is still sent as RequestType.Set because it goes through the shared CRUD
            // method id; only the CrudOperation value of Read marks it as a read.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ChartPageCRUD, 2);

            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_ChartPages.CrudOperation, MesaUtilities.CRUD_Operation.Read);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_ChartPages.ChartPageType, pageType);

            CBResponse response;
            Request(request, 1, out response);

            return response.GetRequestParam<List<ChartPage>>((int)RequestResponseParameters.ResponseParms_Set_ChartPages.ChartPageList);
        }

        public void SaveChartPage(ChartPageChange changes, ChartPage page, List<Guid> chartIds)
        {
            // CanEditChartPage lets the save through only for the page owner or an administrator,
            // and for a null page. Everyone else gets an exception and no request is sent.
            if (!CanEditChartPage(page))
            {
                throw new SecurityException("You do not have rights to save the specified chart page");
            }

            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ChartPageCRUD, 4);

            // Four slots are set: the operation, the page, the list of chart ids on the page, and
            // the change description.
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_ChartPages.CrudOperation, MesaUtilities.CRUD_Operation.Update);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_ChartPages.ChartPage, page);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_ChartPages.ChartPageChartIdList, chartIds);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_ChartPages.ChartPageChanges, changes);

            Request(request);
        }

        public void DeleteChartPage(ChartPage page)
        {
            // The same owner-or-administrator rule as SaveChartPage applies here.
            if (!CanEditChartPage(page))
            {
                throw new SecurityException("You do not have rights to delete the specified chart page");
            }

            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_ChartPageCRUD, 2);

            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_ChartPages.CrudOperation, MesaUtilities.CRUD_Operation.Delete);
            // Only the page id is sent, read from page.ID, so page must not be null at this point
            // even though CanEditChartPage accepts null.
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_ChartPages.ChartPageId, page.ID);

            Request(request);
        }

        public Queue<Guid> GetChartPageContents(int pageid)
        {
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_GetChartPageContents, 1);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Get_GetChartPageContents.PageId, pageid);
            
            CBResponse response;
            Request(request, 1, out response);
            // The reply is a list of chart ids in the order the server returns them.
            List<Guid> chartIdList = response.GetRequestParam<List<Guid>>((int) RequestResponseParameters.ResponseParms_Get_GetChartPageContents.ChartsList);

            //
            // Convert the result to a queue so the chart ids can be taken off one at a time; a
            // page without charts gives an empty queue.
            //
            return new Queue<Guid>(chartIdList ?? new List<Guid>());
        }

        public void SaveChartPageSettings(List<ChartPage> pages)
        {
            // All pages are sent together in one slot as a single request; no per-page permission
            // check is made in this method.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_SaveChartPageSettings, 1);
            request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_SaveChartPageSettings.PageSettings, pages);

            Request(request);
        }

        /// <summary>
        /// Returns false only when a page is given, the current user is not its owner, and the user
        /// lacks administrator rights. Because of short-circuit evaluation, HasSecurityRights is
        /// called only for pages the user does not own. Example: OwnerId differs from
        /// MyInformation.UserId and the user is not an administrator, so the result is false; a
        /// null page gives true.
        /// </summary>
        private bool CanEditChartPage(ChartPage pageInfo)
        {
            if (pageInfo != null && MyInformation.UserId != pageInfo.OwnerId && !HasSecurityRights(UserPermissions.Administrator))
            {
                return false;
            }

            return true;
        }

        public void SaveChartPageSplitters(int pageid, List<int> splitterPositions)
        {
            // Splitter positions are kept per user in the ChartPage registry store under the page
            // id as text, never on the server.
            TorlaroUserRegistry registry = new TorlaroUserRegistry("ChartPage");

            StringBuilder splitterString = new StringBuilder();
            if (splitterPositions != null)
            {
                // Positions are joined with commas and no trailing separator. Example: [120, 340]
                // becomes "120,340". A null or empty list produces "", and the key is still
                // written.
                for (int index = 0; index < splitterPositions.Count; ++index)
                {
                    if (splitterString.Length > 0)
                    {
                        splitterString.Append(",");
                    }
                    splitterString.Append(splitterPositions[index]);
                }
            }

            // The key is the page id's ToString, and GetPageSplitters reads back with the same
            // key.
            registry.SetRegistryKeyValue(pageid.ToString(), splitterString.ToString());
        }

        public Queue<int> GetPageSplitters(int pageid)
        {
            // The queue starts empty and is returned as-is when nothing usable is stored.
            Queue<int> splitters = new Queue<int>();

            TorlaroUserRegistry registry = new TorlaroUserRegistry("ChartPage");
            string value;
            registry.GetRegistryKeyValue(pageid.ToString(), out value);

            // A registry read that leaves value null returns an empty queue here. A key saved
            // from an empty or null list stores an empty string and comes back as an empty queue.
            if (value == null || string.IsNullOrEmpty(value.Trim()))
            {
                return splitters;
            }

            // The text is split on commas and each piece is parsed in stored order. Example:
            // "120,340" yields a queue that dequeues 120 and then 340, matching the order
            // SaveChartPageSplitters wrote.
            string[] posList = value.Split(',');
            for (int index = 0; index < posList.Length; ++index)
            {
                splitters.Enqueue(posList[index].ParseInteger());
            }

            return splitters;
        }

        #endregion

        /// <summary>
        /// Each CopyMap wrapper casts a CopyMapOp value to int and forwards to CopyMapOperation.
        /// Create passes a local dataset that nobody reads, so only the returned error string
        /// matters.
        /// </summary>
        public string CopyMapCreate(int targetObjectType, int sourceObjectType, bool autoLink, string target, string source)
        {
            DataSet ds = null;

            return this.CopyMapOperation((int)CopyMapOp.Create, targetObjectType, sourceObjectType,
                                         autoLink, target, source, ref ds);
        }

        public string CopyMapRead(int targetObjectType, ref DataSet dataSet)
        {
            // This overload passes -1 as the source object type, whereas the three-argument
            // overload forwards the caller's value. The caller's dataset is passed by ref so it
            // can be replaced with the result.
            return this.CopyMapOperation((int)CopyMapOp.Read, targetObjectType, -1,
                                         false, string.Empty, string.Empty, ref dataSet);
        }

        public string CopyMapRead(int targetObjectType, int sourceObjectType, ref DataSet dataSet)
        {
            return this.CopyMapOperation((int)CopyMapOp.Read, targetObjectType, sourceObjectType,
                                         false, string.Empty, string.Empty, ref dataSet);
        }

        /// <summary>
        /// Update carries the same auto-link, target and source arguments as Create; only the
        /// operation code differs.
        /// </summary>
        public string CopyMapUpdate(int targetobjecttype, int sourceobjecttype, bool autoLink, string target, string source)
        {
            DataSet ds = null;

            return this.CopyMapOperation((int)CopyMapOp.Update, targetobjecttype, sourceobjecttype,
                                         autoLink, target, source, ref ds);
        }

        public string CopyMapDelete(int targetObjectType, int sourceObjectType)
        {
            // Delete sends only the two object types. Auto-link is false and target and source are
            // empty strings.
            DataSet ds = null;

            return this.CopyMapOperation((int)CopyMapOp.Delete, targetObjectType, sourceObjectType,
                                         false, string.Empty, string.Empty, ref ds);
        }

        /// <summary>
        /// Returns string.Empty on success and the exception message on failure, so callers test
        /// for an empty string instead of catching exceptions.
        /// </summary>
        private string CopyMapOperation(int operation, int targetobjecttype, int sourceobjecttype, bool autoLink,
                                        string target, string source, ref DataSet dsResults)
        {
            string response = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse cbr = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_CopyMapOperation, 6);
                // These six slots are filled by position (0 to 5) rather than by enum, so their
                // order must match what the server expects for Get_CopyMapOperation.
                request.SetRequestParam(0, operation);
                request.SetRequestParam(1, targetobjecttype);
                request.SetRequestParam(2, sourceobjecttype);
                request.SetRequestParam(3, autoLink);
                request.SetRequestParam(4, target);
                request.SetRequestParam(5, source);
                // dsResults is replaced only when Request returns true. Otherwise the caller's
                // dataset stays as it was passed.
                if (this.Request(request, 1, out cbr))
                {
                    // The "as" cast gives null, not an exception, if slot 0 holds something other
                    // than a DataSet.
                    dsResults = cbr.GetRequestParam(0) as DataSet;
                }
            }
            catch (System.Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                response = ex.Message;
            }

            return response;
        }

        #region Methods for Duplicates
        /// <summary>
        /// Find duplicates as part of the Import work flow.
        /// </summary>
        /// <param name="importID"></param>
        /// <param name="args">A string with all the options for finding duplicates.</param>
        /// <param name="resultsetID"></param>
        /// <returns>Empty string if success.  Else the error message.</returns>
        public string DuplicatesFind(Guid importID, string args, out Guid resultsetID)
        {
            // resultsetID is set to Guid.Empty first, so a failed call returns Empty together with
            // the error message.
            resultsetID = Guid.Empty;
            string response = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response_cb = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_DuplicatesFind_Go, 2);
                // Slot 0 holds the import id and slot 1 the option string, both set positionally.
                request.SetRequestParam(0, importID);
                request.SetRequestParam(1, args);
                if (this.Request(request, 1, out response_cb))
                {
                    // The raw slot value is converted with ParseGuid rather than read through a
                    // typed accessor.
                    resultsetID = response_cb.GetRequestParam(0).ParseGuid();
                }
            }
            catch (System.Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                response = ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Use the Duplicates_GroupCount method to get the number of groups within the resultset.
        /// </summary>
        /// <param name="resultsetID">GUID of the resultset that you want data about.</param>
        /// <returns>Number of groups within the resultset.</returns>
        public int DuplicatesGroupCount(Guid resultsetID)
        {
            // Any error inside DuplicatesAction is caught there and leaves the count at 0. The
            // error string it returns is discarded here, so a failure looks the same as an empty
            // result set.
            int giGroupCount;
            Guid ggChildResultsetID;

            // The object list is null and the input guid is Empty because the GroupCount action
            // uses only the result set id.
            this.DuplicatesAction(resultsetID, DuplicatesActionID.GroupCount, null, Guid.Empty, out giGroupCount, out ggChildResultsetID);

            return giGroupCount;
        }

        /// <summary>
        /// Used by the web server to access the duplicates resultset rows.
        /// </summary>
        /// <param name="resultsetID"></param>
        /// <param name="action"></param>
        /// <param name="objectList"></param>
        /// <param name="inGuid"></param>
        /// <param name="outInt"></param>
        /// <param name="outGuid"></param>
        /// <returns></returns>
        public string DuplicatesAction(Guid resultsetID, DuplicatesActionID action, List<Guid> objectList, Guid inGuid, out int outInt, out Guid outGuid)
        {
            // Both outputs default to 0 and Guid.Empty, and those values remain when the call
            // throws or Request returns false.
            outInt = 0;
            outGuid = Guid.Empty;
            string response = string.Empty;

            try
            {
                CBRequest request = null;
                CBResponse response_cb = null;

                BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_DuplicatesFind_Action, 4);
                request.SetRequestParam(0, resultsetID);
                // The action enum is sent as its int value, and the same four slots are used for
                // every action.
                request.SetRequestParam(1, (int)action);
                request.SetRequestParam(2, objectList);
                request.SetRequestParam(3, inGuid);
                // Two response values are expected: slot 0 is parsed as an integer and slot 1 as a
                // guid. Which of these an action actually fills depends on the action.
                if (this.Request(request, 2, out response_cb))
                {
                    outInt = response_cb.GetRequestParam(0).ParseInteger();
                    outGuid = response_cb.GetRequestParam(1).ParseGuid();
                }
            }
            catch (System.Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                response = ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Clears the results of any previous Duplicates_Find call.
        /// </summary>
        /// <param name="resultsetID"></param>
        public void DuplicatesClearResults(Guid resultsetID)
        {
            // Any error is handled and swallowed, so clearing a result set never throws to the
            // caller. The response is assigned but never read.
            CBRequest request = null;
            CBResponse response = null;

            try
            {
                this.BuildRequest(ref request, RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_DuplicatesClearResults, 1);
                // Unlike the other duplicates methods, this slot index comes from a parameter enum
                // rather than a literal number.
                request.SetRequestParam((int)RequestResponseParameters.RequestParams_Set_DuplicatesClearResults.ResultSetId, resultsetID);

                Request(request, out response);
            }
            catch (System.Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
        }
        #endregion

        /// <summary>
        /// Get a table of fields that can be merged.
        /// </summary>
        /// <param name="objectList"></param>
        /// <returns></returns>
        public DataSet MergeWizardGetFields(List<Guid> objectList)
        {
            // Returns null when the call throws, when Request returns false, or when slot 0 is not
            // a DataSet.
            DataSet ds = null;

            try
            {
                CBRequest request = this.BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_MergeWizardGetFields, 1);
                request.SetRequestParam(0, objectList);

                CBResponse response_cb = null;
                if (this.Request(request, 1, out response_cb))
                {
                    ds = response_cb.GetRequestParam(0) as DataSet;
                }
            }
            catch (System.Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }

            return ds;
        }

        public List<SchemaObject> GetObjectsWithFormulas()
        {
            // There is no try/catch: exceptions propagate, while a false result from Request gives
            // null.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_GetObjectsWithFormulas, 0);

            CBResponse response;
            if (Request(request, 1, out response))
            {
                return response.GetRequestParam<List<SchemaObject>>((int)RequestResponseParameters.ResponseParms_Get_GetObjectsWithFormulas.ObjectList);
            }

            return null;
        }

        public List<StatusMessage> GetLatestMessages(Guid conversationHandle, out bool isComplete)
        {
            // isComplete is false unless a successful reply sets it. The handle passed in is the
            // kind of conversation handle that ProcessFormula and the Recalculate…NoWait methods
            // return.
            isComplete = false;
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_GetLatestMessages, 1);
            request.SetRequestParam((int) RequestResponseParameters.RequestParms_Get_GetLatestMessages.ConversationHandle, conversationHandle);

            CBResponse response;
            // Two values are read, the completion flag and the message list. A false result from
            // Request returns null, not an empty list.
            if (Request(request, 2, out response))
            {
                isComplete = response.GetRequestParamBool((int) RequestResponseParameters.ResponseParms_Get_GetLatestMessages.IsComplete, false);
                return response.GetRequestParam<List<StatusMessage>>((int) RequestResponseParameters.ResponseParms_Get_GetLatestMessages.Messages);
            }

            return null;
        }

        public Guid ProcessFormula(int objectType, int itemType, bool reportProgress)
        {
            // This uses RequestType.Run. The returned conversation handle is Guid.Empty when
            // Request returns false.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Run, RequestResponseParameters.RequestMethodId.Run_ProcessFormula, 3);
            request.SetRequestParam((int) RequestResponseParameters.RequestParams_Run_ProcessFormula.ObjectType, objectType);
            request.SetRequestParam((int) RequestResponseParameters.RequestParams_Run_ProcessFormula.ItemType, itemType);
            request.SetRequestParam((int) RequestResponseParameters.RequestParams_Run_ProcessFormula.ReportProgress, reportProgress);

            CBResponse response;
            if (Request(request, 1, out response))
            {
                return response.GetRequestParamGuid((int)RequestResponseParameters.ResponseParms_Run_ProcessFormula.ConversationHandle);
            }

            return Guid.Empty;
        }

        public bool FieldHasFormula(int objectType, int itemType)
        {
            // make sure we have a formula id
            return GetFormulaId(objectType, itemType) > 0;
        }

        public int GetFormulaId(int objectType, int itemType)
        {
            // The item comes from _requestManager, and a null result falls through to -1.
            SchemaItem item = _requestManager.ItemGet(objectType, itemType);
            if (item != null)
            {
                return item.FormulaId;
            }

            return -1;
        }

        public int FormulaSave(FormulaModel formula, out Guid processingHandle)
        {
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Set, RequestResponseParameters.RequestMethodId.Set_FormulaSave, 1);
            request.SetRequestParam((int) RequestResponseParameters.RequestParams_Set_FormulaSave.FormulaModel, formula);

            CBResponse response;
            // Request's result is ignored, and both outputs are read straight from the response.
            Request(request, 2, out response);

            processingHandle = response.GetRequestParamGuid((int) RequestResponseParameters.ResponseParms_Set_FormulaSave.ProcessingHandle);
            // -1 is returned when the FormulaId slot is missing, and the processing handle above
            // is read regardless.
            return response.GetRequestParamInt((int) RequestResponseParameters.ResponseParms_Set_FormulaSave.FormulaId, -1);
        }

        /// <summary>
        /// Read a formula that is attached directly to an item
        /// </summary>
        /// <param name="objectType">Formula Object type to read</param>
        /// <param name="itemType">Formula field to read</param>
        /// <returns></returns>
        public FormulaModel ReadFormula(int objectType, int itemType)
        {
            // Both types must be positive. Values of zero or below would reach the all-formulas
            // path of ReadFormulas, and this method returns exactly one formula.
            if (objectType <= 0)
            {
                throw new ArgumentOutOfRangeException("objectType", objectType, "Invalid formula object type specified.");
            }

            if (itemType <= 0)
            {
                throw new ArgumentOutOfRangeException("itemType", itemType, "Invalid formula field type specified.");
            }

            List<FormulaModel> formulas = ReadFormulas(objectType, itemType);
            if (formulas != null && formulas.Count > 0)
            {
                // Only the first formula in the list is returned; any others are ignored.
                return formulas[0];
            }

            return null;
        }

        /// <summary>
        /// Read all formulas for a given formula object type
        /// </summary>
        /// <param name="objectType">Object Type to read formulas for</param>
        /// <returns></returns>
        public List<FormulaModel> ReadFormulas(int objectType)
        {
            // Passing -1 as the item type selects the two-argument overload's all-items case.
            return ReadFormulas(objectType, -1);
        }

        /// <summary>
        /// Read formulas for a Mesa type (query, grid, import, merge) and optionally
        /// a given item type.  If item type is less than or equal to zero, all formulas
        /// for the formula object type are read.
        /// </summary>
        /// <param name="objectType">Formula Object type to read</param>
        /// <param name="itemType">Item type to read (optional)</param>
        /// <returns></returns>
        public List<FormulaModel> ReadFormulas(int objectType, int itemType)
        {
            // All formula reads go through _requestManager, and no request is built here.
            return _requestManager.ReadFormulas(objectType, itemType);
        }

        public Guid RecalculateImportFormulasNoWait(Guid importId, bool reportProgress)
        {
            // This returns as soon as the server accepts the job. The returned conversation handle
            // is what progress messages are fetched with, and it is read even if Request reports
            // failure.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Run, RequestResponseParameters.RequestMethodId.Run_RecalculateImportFormulasNoWait, 2);
            request.SetRequestParam((int) RequestResponseParameters.RequestParams_Run_RecalculateImportFormulasNoWait.ImportId, importId);
            request.SetRequestParam((int) RequestResponseParameters.RequestParams_Run_RecalculateImportFormulasNoWait.ReportProgress, reportProgress);

            CBResponse response;
            Request(request, 1, out response);

            return response.GetRequestParamGuid((int) RequestResponseParameters.ResponseParms_Run_RecalculateImportFormulasNoWait.ConversationHandle);
        }

        public Guid RecalculateMergeFormulasNoWait(Guid resultSetId, bool reportProgress)
        {
            // This mirrors the import variant but sends the merge result set id in the
            // MergeResultsId slot.
            CBRequest request = BuildRequest(RequestResponseParameters.RequestType.Run, RequestResponseParameters.RequestMethodId.Run_RecalculateMergeFormulasNoWait, 2);
            request.SetRequestParam((int) RequestResponseParameters.RequestParams_Run_RecalculateMergeFormulasNoWait.MergeResultsId, resultSetId);
            request.SetRequestParam((int) RequestResponseParameters.RequestParams_Run_RecalculateMergeFormulasNoWait.ReportProgress, reportProgress);

            CBResponse response;
            Request(request, 1, out response);

            return response.GetRequestParamGuid((int) RequestResponseParameters.ResponseParms_Run_RecalculateMergeFormulasNoWait.ConversationHandle);
        }

        public DataSet LookupGetHierarchyRootPath(Guid objectID, int itemType)
        {
            DataSet ds = null;

            try
            {
                // The two slots are set positionally as 0 and 1, while the reply is read through a
                // response enum. Null is returned on an exception or when Request returns false.
                CBRequest request = this.BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_LookupGetHierarchyRootPath, 2);
                request.SetRequestParam(0, objectID);
                request.SetRequestParam(1, itemType);

                CBResponse response_cb = null;
                if (this.Request(request, 1, out response_cb))
                {
                    ds = response_cb.GetRequestParam<DataSet>((int) RequestResponseParameters.ResponseParms_Get_LookupHierarchyRootPath.PathDataSet);
                }
            }
            catch (System.Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }

            return ds;
        }

        public DataSet LookupGetHierarchyChildren(Guid parentID, int itemType)
        {
            DataSet ds = null;

            try
            {
                // Same pattern as LookupGetHierarchyRootPath, but this returns the direct children
                // of parentID for the item type, or null on failure.
                CBRequest request = this.BuildRequest(RequestResponseParameters.RequestType.Get, RequestResponseParameters.RequestMethodId.Get_LookupGetHierarchyChildren, 2);

                request.SetRequestParam(0, parentID);
                request.SetRequestParam(1, itemType);

                CBResponse response_cb = null;
                if (this.Request(request, 1, out response_cb))
                {
                    ds = response_cb.GetRequestParam<DataSet>((int) RequestResponseParameters.ResponseParms_Get_LookupHierarchyChildren.ChildrenDataSet);
                }
            }
            catch (System.Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }

            return ds;
        }

        #endregion
    }
}
