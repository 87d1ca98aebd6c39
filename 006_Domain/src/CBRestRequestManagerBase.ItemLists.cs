/*
 * Wraps a set of named server RPCs behind typed methods. Each method builds a CBAPIRequest with
 * GetRequest, naming the RPC and, for most, a request type. It then adds arguments by position,
 * sends the request with Request, and passes the response to HandleResponse, which throws when the
 * server reports error text. Results are read back by index from the response, usually parsing a
 * Guid, integer, string or typed array from fixed slots. Filter and search calls return a
 * results-set Guid. Other methods here, such as SortItemList, GetItemPage,
 * GetActivityCountWithRange, FilterResultsByPartition and ClearResultSet, take that Guid, so a
 * filter call has to come before them.
 */
namespace Domain
{
    using MesaUtilities;
    using MesaUtilities.InvoiceModels;
    using Models;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Data.Common;
    using System.Collections.Concurrent;
    using MesaUtilitiesBase = MesaUtilities.MesaUtilsBase;

    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        /// <summary>
        /// Runs an exact-match search on one lookup field by building a one-condition StoredQuery
        /// and handing it to RunStoredQueryByQuery rather than calling an RPC directly. The
        /// StoredQuery result is copied into a FilterResult.
        /// </summary>
        public FilterResult FilterItemList(int objectType, int fieldToSearch, string searchValue)
        {
            StoredQuery query = new StoredQuery
                {
                    ObjectType = objectType,
                    Conditions = new List<SearchCondition>
                    {
                        new SearchCondition
                        {
                            // Equals means the field must match searchValue exactly; no wildcard
                            // or partial matching is asked for here.
                            Operator = SearchOperatorType.Equals, 
                            SearchValue = searchValue,
                            Field = new SearchField
                            {
                                FieldType = FieldType.Lookup,
                                ObjectType = objectType,
                                ItemType = fieldToSearch,
                                Chain = new List<SearchChainItem>
                                {
                                    new SearchChainItem
                                    {
                                        ObjectType = objectType,
                                        LookupFieldType = fieldToSearch
                                    }
                                }
                            }
                        }
                    }
                };
            CBChartFindResultsResponse response = RunStoredQueryByQuery(query);

            FilterResult result = new FilterResult();
            // Only a non-null response with a positive count fills the result. A zero-count
            // response returns the same untouched FilterResult as a null one, so callers cannot
            // tell the two apart.
            if (response != null && response.resultsCount > 0)
            {
                result.ResultsId = response.resultSetId;
                result.RowCount = response.resultsCount;
            }
            return result;
        }

        /// <summary>
        /// These short overloads forward to the full FilterItemList, passing -1 for each unused
        /// integer argument and Guid.Empty for no parent.
        /// </summary>
        public FilterResult FilterItemList(int objectType)
        {
            return FilterItemList(objectType, -1, -1, Guid.Empty);
        }

        public FilterResult FilterItemList(int objectType, int customViewId)
        {
            return FilterItemList(objectType, customViewId, -1, Guid.Empty);
        }

        /// <summary>
        /// subType is passed by position into the full overload's fifth parameter, after parentId,
        /// even though it comes before parentId in this overload's own signature.
        /// </summary>
        public FilterResult FilterItemList(int objectType, int subType, Guid parentId)
        {
            return FilterItemList(objectType, -1, -1, parentId, subType);
        }

        public FilterResult FilterItemList(int objectType, Guid parentId)
        {
            return FilterItemList(objectType, -1, -1, parentId);
        }

        /// <summary>
        /// Arguments are added in the exact positional order the Crm2_FilterItemList RPC expects.
        /// This order differs from the parameter order here: parentId goes third and gridId fourth,
        /// so reordering these Add calls would shift every value into the wrong server parameter.
        /// </summary>
        public FilterResult FilterItemList(int objectType, int customViewId, int gridId, Guid parentId, int subType = -1, int activeStatus = -1, bool? fromLinked = null, int queryId = -1, string searchQuery = "", bool limitResults = false)
        {
            //maps to Crm2_FilterItemList RPC
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm2_FilterItemList" });
            request.Add(objectType);
            request.Add(customViewId);
            request.Add(parentId);
            request.Add(gridId);
            // A fixed true occupies the fifth slot; no caller parameter controls it.
            request.Add(true);
            request.Add(activeStatus);
            // fromLinked is nullable and is sent as is, so a null reaches the request when the
            // caller does not choose linked or unlinked.
            request.Add(fromLinked);
            request.Add(subType);
            request.Add(queryId);
            request.Add(searchQuery);
            request.Add(limitResults);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // Slot 0 holds the new results-set id and slot 1 the row count. A row count that
            // cannot be parsed becomes -1 rather than 0, so -1 signals an unknown count.
            FilterResult result = new FilterResult { ResultsId = response[0].ParseGuid(), RowCount = response[1].ParseInteger(-1) };
            // The third slot is optional. WasLimited is only set when the server returns more than
            // two values and otherwise keeps its default.
            if (response.Count > 2)
            {
                result.WasLimited = MesaUtilitiesBase.ParseBoolean(response[2]);
            }

            return result;
        }

        /// <summary>
        /// Sorts an existing result set identified by resultsId as a Set request. Nothing is read
        /// back; the only effect visible here is an exception from HandleResponse on error.
        /// </summary>
        public void SortItemList(Guid resultsId, int objectType, string sortFieldId, SortDirection sortDirection, bool skipActivityFormat = false)
        {
            //maps to Crm_ReportingSortResults RPC
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_ReportingSortResults", RequestType = RequestType.Set });
            request.Add(resultsId);
            request.Add(objectType);
            request.Add(sortFieldId);
            // sortDirection is added as the enum value itself, not cast to int, unlike rateType
            // and viewType elsewhere in this class.
            request.Add(sortDirection);
            request.Add(skipActivityFormat);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Fetches one page of a recordset. recordsetID is sent in and then overwritten with the id
        /// the server returns, and rowCount is overwritten too, so both ref arguments carry state
        /// into the next page request.
        /// </summary>
        public DataSet Get_Recordset(ref Guid recordsetID, Guid objectID, int objectType, string itemList, int startRow, int pageSize, ref int rowCount, Guid relatedTo, string parentChain, string fromLinked, Guid filterID, Guid filterID2, DateTime startDate, DateTime endDate, int activeStatus, string sortByArgs, string sortOrderArgs)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_Recordset" });

            // Argument order follows the Get_Recordset RPC, not this method's signature: objectID
            // is first and recordsetID only fourth.
            request.Add(objectID);
            request.Add(objectType);
            request.Add(itemList);
            request.Add(recordsetID);
            request.Add(startRow);
            request.Add(pageSize);
            request.Add(relatedTo);
            request.Add(parentChain);
            request.Add(fromLinked);
            request.Add(filterID);
            request.Add(filterID2);
            request.Add(startDate);
            request.Add(endDate);
            request.Add(activeStatus);
            request.Add(sortByArgs);
            request.Add(sortOrderArgs);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            recordsetID = response[0].ParseGuid();
            DataSet outDs = new DataSet();

            // The second response slot is converted to text and parsed as XML into the DataSet by
            // XmlToDataSet.
            string recordsetXml = response.Get(1).ToString();

            outDs = recordsetXml.XmlToDataSet();

            // Here an unparsable row count becomes 0, whereas most other methods in this class
            // fall back to -1.
            rowCount = response[2].ParseInteger(0);
            return outDs;
        }

        /// <summary>
        /// Applies several sort keys in one call. The field/direction pairs travel together in one
        /// collection instead of the single field and direction used by SortItemList.
        /// </summary>
        public void SortItemListMulti(Guid resultsId, int objectType, CBKeyValuePairCollection sortByAndOrderArgs)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_ReportingSortResultsMulti", RequestType = RequestType.Set });
            request.Add(resultsId);
            request.Add(objectType);
            request.Add(sortByAndOrderArgs);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Sends the object's type, name, user, id and subtype, and returns the Guid the server
        /// puts in the first response slot.
        /// </summary>
        public Guid MesaObjectInsertUpdate(int mesaObjType, string mesaObjName, Guid currUserId, Guid mesaObjId, int subType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_MesaObjectInsertUpdate", RequestType = RequestType.Set });
            request.Add(mesaObjType);
            request.Add(mesaObjName);
            request.Add(currUserId);
            request.Add(mesaObjId);
            request.Add(subType);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0].ParseGuid();
        }

        /// <summary>
        /// Sends an object's changes as an XML string and returns the server's first response value
        /// parsed as a string.
        /// </summary>
        public string Set_SaveObjectForOutlook(Guid objectId, int objectType, string dsChangesXML)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SaveObjectForOutlook", RequestType = RequestType.Set });
            request.Add(objectId);
            request.Add(objectType);
            request.Add(dsChangesXML);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return response[0].ParseString();
        }

        /// <summary>
        /// Check to see if session is valid
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public bool CheckIsValidSession(Guid sessionId)
        {
            //maps to Crm_CheckIsValidSession RPC
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_CheckIsValidSession", RequestType = RequestType.Get });
            request.Add(sessionId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);            
            // The first response slot is parsed as a boolean with MesaUtilsBase.ParseBoolean; no
            // other slot is read.
            return MesaUtilitiesBase.ParseBoolean(response[0]); //isvalid
        }

        /// <summary>
        /// Runs the Crm_FilterResultsByPartition RPC, which filters an existing search result set by partition (mainly used for removing Deleted Partition records)
        /// </summary>
        /// <param name="searchId"></param>
        /// <param name="partition"></param>
        /// <param name="rowCount"></param>
        /// <returns></returns>
        public Guid FilterResultsByPartition(Guid searchId, int partition, out int rowCount)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_FilterResultsByPartition" });
            request.Add(searchId);
            request.Add(partition);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Slot 0 is the id of the filtered result set the server produces. The caller should
            // use this id, not searchId, for later reads of the filtered rows.
            object result = response[0];
            Guid resultsId = result.ParseGuid();

            result = response[1];
            // An unparsable count becomes -1.
            rowCount = result.ParseInteger(-1);

            return resultsId;
        }

        /// <summary>
        /// Saves an activity filter under Name. Class ids and linked ids are derived from filter in
        /// the same way as FilterActivityList, but no date range is sent.
        /// </summary>
        public void SaveActivityFilter(CalendarFilterInfo filter, string Name)
        {
            string linkedIds = string.Empty;
            string classIds = string.Empty;
            if (!filter.ClassFilter.CollectionIsNullOrEmpty())
            {
                classIds = string.Join(",", filter.ClassFilter);
            }
            else
            {
                if (filter.TypeFilter == ActivityTypeFilter.Appointments) classIds = ActivityClasses.Event.ToString();
                else if (filter.TypeFilter == ActivityTypeFilter.Tasks) classIds = ActivityClasses.ToDo.ToString();
            }
            bool accountableUserFilter = false;
            StringBuilder sb = new StringBuilder();
            // Non-empty Guids in LinkedFilter are joined with commas and Guid.Empty entries are
            // skipped; for example [A, Empty, B] becomes "A,B". With no LinkedFilter, the
            // UserFilter decides instead.
            if (!filter.LinkedFilter.CollectionIsNullOrEmpty())
            {
                for (int i = 0; i < filter.LinkedFilter.Count; i++)
                {
                    if (filter.LinkedFilter[i] != Guid.Empty)
                    {
                        if (sb.Length > 0) sb.Append(",");
                        sb.Append(filter.LinkedFilter[i]);
                    }
                }
            }
            else
            {
                // CreatedByMe puts the current user's id into the linked ids. AssignedToMe leaves
                // linked ids empty and sets the accountable-user flag, so the two user filters
                // reach the server through different parameters.
                if (filter.UserFilter == ActivityUserFilter.ActivitiesCreatedByMe) sb.Append(UserData.UserId);
                else if (filter.UserFilter == ActivityUserFilter.ActivitiesAssignedToMe) accountableUserFilter = true;
            }
            linkedIds = sb.ToString();
            // The date field is fixed to "startdate"; no filter setting changes it.
            string dateField = "startdate";
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_SaveActivityFilter", RequestType = RequestType.Set });
 
            // The trailing comments name the server parameters in the order they must be added.
            // The response variable declared between these calls has no effect on that order.
            request.Add(filter.FindInactive); // @FindInactive 
            request.Add(filter.FindCompleted); //  @FindCompleted
            CBAPIResponse response;
            request.Add(linkedIds); // @LinkedIds
            request.Add(classIds); //  @ObjectTypeIds
            request.Add(dateField); // @DateFieldId
            // ExcludeAllDay is sent as the string "false" rather than a boolean.
            request.Add("false"); // @ExcludeAllDay 
            request.Add(accountableUserFilter); // @AccountableUserFilter
            request.Add(Name); // @Name

            response = Request(request);
            HandleResponse(response);
            return;
        }

        /// <summary>
        /// This version of FilterActivityList uses the RunFilterActivities RPC, which
        /// supports specifying activity classes and filtering by group membership.
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="rowCount"></param>
        /// <returns></returns>
        public Guid FilterActivityList(CalendarFilterInfo filter, out int rowCount)
        {
            // Runs an activity search and returns its results-set id plus a row count. The four
            // date bounds and the two find flags go first, followed by the same linked-id and
            // class-id values built by SaveActivityFilter.
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Run_FilterActivities", RequestType = RequestType.Run });
            request.Add(filter.MinDate); // @MinDate Datetime
            request.Add(filter.MinDateAllDay); // @MinDateAllDay Datetime
            request.Add(filter.MaxDate); // @MaxDate Datetime
            request.Add(filter.MaxDateAllDay); // @MaxDateAllDay Datetime
            request.Add(filter.FindInactive); // @FindInactive 
            request.Add(filter.FindCompleted); //  @FindCompleted
            string linkedIds = string.Empty;
            string classIds = string.Empty;
            // Same rule as SaveActivityFilter: ClassFilter, if present, overrides TypeFilter.
            if (!filter.ClassFilter.CollectionIsNullOrEmpty())
            {
                classIds = string.Join(",", filter.ClassFilter);
            }
            else
            {
                if (filter.TypeFilter == ActivityTypeFilter.Appointments) classIds = ActivityClasses.Event.ToString();
                else if (filter.TypeFilter == ActivityTypeFilter.Tasks) classIds = ActivityClasses.ToDo.ToString();
            }
            bool accountableUserFilter = false;
            StringBuilder sb = new StringBuilder();
            // Same rule as SaveActivityFilter: LinkedFilter, if present, overrides UserFilter, and
            // empty Guids are dropped.
            if (!filter.LinkedFilter.CollectionIsNullOrEmpty())
            {
                for (int i = 0; i < filter.LinkedFilter.Count; i++)
                {
                    if (filter.LinkedFilter[i] != Guid.Empty)
                    {
                        if (sb.Length > 0) sb.Append(",");
                        sb.Append(filter.LinkedFilter[i]);
                    }
                }
            }
            else
            {
                if (filter.UserFilter == ActivityUserFilter.ActivitiesCreatedByMe) sb.Append(UserData.UserId);
                else if (filter.UserFilter == ActivityUserFilter.ActivitiesAssignedToMe) accountableUserFilter = true;
            }
            linkedIds = sb.ToString();
            string dateField = "startdate";
            request.Add(linkedIds); // @LinkedIds
            request.Add(classIds); //  @ObjectTypeIds
            request.Add(dateField); // @DateFieldId
            request.Add("false"); // @ExcludeAllDay 
            request.Add(accountableUserFilter); // @AccountableUserFilter
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // Slot 0 is the results-set id. An unparsable count in slot 1 becomes -1.
            object result = response[0];
            Guid resultsId = result.ParseGuid();

            result = response[1];
            rowCount = result.ParseInteger(-1);

            return resultsId;
        }

        /// <summary>
        /// Text search over activities using filter.SearchFor. Only the CreatedByMe user filter and
        /// the TypeFilter are honoured here; ClassFilter, LinkedFilter and AssignedToMe are not
        /// read.
        /// </summary>
        public Guid ActivitySearch(CalendarFilterInfo filter, out int rowCount)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_ActivitySearch" });
            request.Add(filter.SearchFor);
            request.Add(filter.FindInactive);
            request.Add(filter.FindCompleted);
            string userIds = string.Empty;
            if (filter.UserFilter == ActivityUserFilter.ActivitiesCreatedByMe)
                userIds = UserData.UserId.ToString();

            string classIds = string.Empty;
            if (filter.TypeFilter == ActivityTypeFilter.Appointments) classIds = ActivityClasses.Event.ToString();
            else if (filter.TypeFilter == ActivityTypeFilter.Tasks) classIds = ActivityClasses.ToDo.ToString();

            request.Add(userIds);
            request.Add(classIds);
            // The date field "startdate" and the all-day flag "false" are fixed strings, matching
            // the values the other activity methods send.
            request.Add("startdate");
            request.Add("false");

            CBAPIResponse response = Request(request);
            HandleResponse(response);
            object result = response[0];
            Guid resultsId = result.ParseGuid();

            result = response[1];
            rowCount = result.ParseInteger(-1);

            return resultsId;
        }


        /// <summary>
        /// Gets the count of the results that have start date inside the ranges provided , plus the count of all the results in the set.
        /// </summary>
        /// <param name="resultsId">The results id.</param>
        /// <param name="args">The args.</param>
        /// <returns></returns>
        public object[] GetActivityCountWithRange(Guid resultsId, string args)
        {
            // Sends a results-set id and a range string and returns the first response slot. The
            // direct cast throws InvalidCastException if that slot is not an object array.
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_GetActivityCountWithRange" });
            request.Add(resultsId);
            request.Add(args);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            return (object[])response[0];
        }

        public Guid performActivitySearch(string searchString, CalendarFilterInfo filter, out int rowCount)
        {
            rowCount = 0;
            return Guid.Empty;
        }

        /// <summary>
        /// Reads one page of rows from a result set produced by a filter call, using a start index
        /// and page size.
        /// </summary>
        public ListItem[] GetItemPage(Guid resultsId, int objectType, int startIndex, int pageSize, Guid parentId, int customViewId, TabularViewType viewType)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm3_GetItemListPage" });
            request.Add(resultsId);
            request.Add(objectType);
            request.Add(startIndex);
            request.Add(pageSize);
            request.Add(parentId);
            request.Add(customViewId);

            //need to return the deserialized viewtype to get a list item custom to that view type
            if (viewType != TabularViewType.Unknown)
            {
                // The view type is added only when it is not Unknown, so the server receives six
                // arguments in that case and seven otherwise. The server uses this optional
                // argument to decide the shape of each ListItem.
                request.Add((int)viewType);
            }


            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // The ListItem array is deserialized from slot 0.
            ListItem[] retVal = response.GetArray<ListItem>(0);

            return retVal;
        }

        public CBObjectForm GetObjectForm(CBObjectInfo objectInfo)
        {
            // Loads a form for an object. The first argument is the fixed literal 1 for the layout
            // source.
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_MobileObject" });
            request.Add(1); //layout source. 
            request.Add(objectInfo.ObjectId);
            request.Add(objectInfo.ObjectType);
            request.Add(objectInfo.ParentId);
            request.Add(objectInfo.ParentType);
            // Preview mode is sent twice, once as a separate boolean and once inside the integer
            // form mode that follows.
            bool isPreview = objectInfo.FormMode == FormMode.Preview;
            request.Add(isPreview);
            request.Add((int)objectInfo.FormMode);
            request.Add(objectInfo.LayoutId);
            request.Add(objectInfo.FormLayoutIsNew);
            // Only for object type 2 are the event type and the occurrence date, as a string from
            // ToString, appended. For every other type the request ends at FormLayoutIsNew.
            if (objectInfo.ObjectType == 2)
            {
                request.Add(objectInfo.EventType);
                request.Add(objectInfo.OccurrenceDate.ToString());
            }
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // The "as" cast yields null instead of throwing if slot 0 is not a CBObjectForm.
            CBObjectForm form = response[0] as CBObjectForm;
            return form;
        }

        /// <summary>
        /// Saves the specified field changes on an existing object.
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="objectType"></param>
        /// <param name="fieldChanges"></param>
        /// <returns></returns>
        public CBObjectData SaveObject(Guid objectId, int objectType, params CBKeyValuePair[] fieldChanges)
        {
            // All three public short overloads funnel into the private SaveObject. Each passes
            // null for whichever paused-calculation identifier it does not use.
            return SaveObject(objectId, objectType, null, null, fieldChanges);
        }

        /// <summary>
        /// Calls the DoContinueCalcOperation Class Operation with the specified CalcSetId
        /// This is so a process can continue through a pause event
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="objectType"></param>
        /// <param name="pausedCalculationId"></param>
        /// <param name="fieldChanges"></param>
        /// <returns></returns>
        public CBObjectData SaveObject(Guid objectId, int objectType, int pausedCalculationId, params CBKeyValuePair[] fieldChanges)
        {
            return SaveObject(objectId, objectType, pausedCalculationId, null, fieldChanges);
        }

        /// <summary>
        /// Calls the DoContinueCalcOperation Class Operation with the specified ResultsId
        /// This is so a process can continue through a pause event
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="objectType"></param>
        /// <param name="pausedCalculationResultsId"></param>
        /// <param name="fieldChanges"></param>
        /// <returns></returns>
        public CBObjectData SaveObject(Guid objectId, int objectType, Guid pausedCalculationResultsId, params CBKeyValuePair[] fieldChanges)
        {
            return SaveObject(objectId, objectType, null, pausedCalculationResultsId, fieldChanges);
        }

        /// <summary>
        /// Rejects a null or empty fieldChanges array with ArgumentNullException before any request
        /// is built. It then copies the pairs into a collection and saves with checkRequiredFields
        /// set to false.
        /// </summary>
        private CBObjectData SaveObject(Guid objectId, int objectType, int? pausedCalculationId, Guid? pausedCalculationResultsId, CBKeyValuePair[] fieldChanges)
        {
            if (fieldChanges.CollectionIsNullOrEmpty()) { throw new ArgumentNullException("fieldChanges", "No fields were specified to save"); }
            CBKeyValuePairCollection cbkeys = new CBKeyValuePairCollection();
            cbkeys.AddRange(fieldChanges);
            // ObjectId is stored as a string on CBObjectInfo, so the Guid is converted with
            // ToString here.
            CBObjectInfo info = new CBObjectInfo
            {
                ObjectId = objectId.ToString(),
                ObjectType = objectType
            };
            return SaveObject(info, cbkeys, false, pausedCalculationId, pausedCalculationResultsId);
        }

        /// <summary>
        /// Saves a new or preexisting Object and redirects to the Crm_SaveObject RPC call
        /// </summary>
        /// <param name="objectInfo"></param>
        /// <param name="fieldChanges"></param>
        /// <param name="checkRequiredFields"></param>
        /// <param name="pausedCalculationId"></param>
        /// <param name="pausedCalculationResultsId"></param>
        /// <returns></returns>
        public CBObjectData SaveObject(CBObjectInfo objectInfo, CBKeyValuePairCollection fieldChanges, bool checkRequiredFields, int? pausedCalculationId = null, Guid? pausedCalculationResultsId = null)
        {
            // ParentId and ParentType are sent even when the caller left them unset, as the
            // private overload does; the positions must stay fixed for Crm_SaveObject.
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_SaveObject", RequestType = RequestType.Set });
            request.Add(objectInfo.ObjectId);
            request.Add(objectInfo.ObjectType);
            request.Add(objectInfo.ParentId);
            request.Add(objectInfo.ParentType);
            request.Add(fieldChanges);
            request.Add(checkRequiredFields);
            // Both paused-calculation values are always added, as null when absent, so the
            // argument count does not change between save paths.
            request.Add(pausedCalculationId);
            request.Add(pausedCalculationResultsId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // The "as" cast returns null if slot 0 is not CBObjectData.
            CBObjectData saveObject = response[0] as CBObjectData;
            return saveObject;
        }

        /// <summary>
        /// Updates the rates on unprocessed time entries associated with any billable object being completed or opportunity being won.
        /// </summary>
        /// <param name="resultsId">Results from a billable object entity search</param>
        /// <param name="billableObjectId">Billable object entity id</param>
        /// <param name="preserveRates">Preserve updated rates that differ from the new rates they should have based on the rate tables for the object's parent folders.</param>
        public void UpdateTimeEntryRatesOnMove(Guid resultsId, Guid billableObjectId, bool preserveRates)
        {
            // Uses the GetRequest overload that takes a method name and request type directly
            // instead of a RequestMethod object.
            CBAPIRequest request = GetRequest("Set_UpdateTimeEntryRatesOnMove", RequestType.Set);
            request.Add(resultsId);
            request.Add(billableObjectId);
            request.Add(preserveRates);

            CBAPIResponse response = Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Updates the billing rate source table for the specified time entry.
        /// </summary>
        public void UpdateTimeEntryRateSource(Guid entryId, BillingRateTypes rateType, Guid sourceRateTableId)
        {
            CBAPIRequest request = GetRequest("Set_UpdateTimeEntryRateSource", RequestType.Set);
            request.Add(entryId);
            // The rate type enum is sent as its integer value.
            request.Add((int)rateType);
            request.Add(sourceRateTableId);
            CBAPIResponse response = Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Sets users' database partition affinity
        /// </summary>
        /// <param name="DatabasePartitionId"></param>
        public void UpdateUsersDatabasePartition(int? DatabasePartitionId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_UserDatabasePartition", RequestType = RequestType.Set });

            // The protobuf implementation doesn't handle Int32?/Nullable types well, so just send null as an object
            // ...our RPC's will automatically convert nulls to DBNull.Value for us
            object partitionId = null;
            // Only a positive partition id is sent; null, zero and negative ids all go as a plain
            // null object. For example, 0 sends null and 3 sends 3.
            if (DatabasePartitionId.HasValue && DatabasePartitionId.Value > 0)
                partitionId = DatabasePartitionId.Value;

            request.Add(partitionId);
            CBAPIResponse response = Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Sets the database partition association for any bill info item
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="databasePartitionId"></param>
        public void UpdateObjectsDatabasePartition(Guid objectId, int? databasePartitionId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_SetObjectsDatabasePartition", RequestType = RequestType.Set });

            // The protobuf implementation doesn't handle Int32?/Nullable types well, so just send null as an object
            // ...our RPC's will automatically convert nulls to DBNull.Value for us
            object partitionId = null;
            if (databasePartitionId.HasValue && databasePartitionId.Value > 0)
                partitionId = databasePartitionId.Value;

            // The partition id is added before objectId; this order must match the RPC.
            request.Add(partitionId);
            request.Add(objectId);

            CBAPIResponse response = Request(request);
            this.HandleResponse(response);
        }

        /// <summary>
        /// Gets a list of all defined database partitions from the key server.
        /// </summary>
        /// <returns></returns>
        public DatabasePartitionItem[] GetDatabasePartitions()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_DatabasePartitions", RequestType = RequestType.Get });
            CBAPIResponse response = Request(request);
            this.HandleResponse(response);

            // Slot 0 holds the partition array.
            return response.GetArray<DatabasePartitionItem>(0);
        }

        /// <summary>
        /// Gets a definition of which database partitions the current user / logged in the partners company are supposed to
        /// be associated with, along with which it is/ which is registered at the key server.
        /// </summary>
        /// <param name="databasePartitionId"></param>
        /// <param name="databasePartitionName"></param>
        public void GetUserDatabasePartition(out int? databasePartitionId, out string databasePartitionName)
        {
            // Crm_GetUserDatabasePartition
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_GetUserDatabasePartition", RequestType = RequestType.Get });
            CBAPIResponse response = Request(request);
            this.HandleResponse(response);

            // The id starts as null and becomes a value only when the parsed id is positive. For
            // example, an unparsable slot parses to -1 and leaves null, and 0 also leaves null.
            databasePartitionId = null;

            int id = response[0].ParseInteger(-1);
            if (id > 0)
                databasePartitionId = id;

            // The name is read from slot 1 regardless of whether an id was found.
            databasePartitionName = response[1].ParseString();
        }

        /// <summary>
        /// Gets the database partition association / designation for any bill info item
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="databasePartitionId"></param>
        /// <param name="databasePartitionName"></param>
        public void GetObjectsDatabasePartition(Guid objectId, out int? databasePartitionId, out string databasePartitionName)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_GetObjectsDatabasePartition", RequestType = RequestType.Get });

            request.Add(objectId);

            CBAPIResponse response = Request(request);
            this.HandleResponse(response);

            databasePartitionId = null;

            // Same rule as GetUserDatabasePartition: only a positive id becomes non-null.
            int id = response[0].ParseInteger(-1);
            if (id > 0)
                databasePartitionId = id;

            databasePartitionName = response[1].ParseString();
        }

        /// <summary>
        /// Gets the maximum value in the database for any given object & field type combination.
        /// </summary>
        /// <param name="objectType">The type of the object.</param>
        /// <param name="itemType">Type of the item.</param>
        /// <returns></returns>
        public int GetCurrentMaxForField(int objectType, int itemType)
        {
            // Uses the single-argument GetRequest overload, so no request type is set here.
            CBAPIRequest request = GetRequest("Get_GetCurrentMaxForField");
            request.Add(objectType);
            request.Add(itemType);
            CBAPIResponse response = Request(request);
            this.HandleResponse(response);

            // Returns -1 when the value cannot be parsed as an integer.
            return response.Get(0).ParseInteger(-1);
        }

        /// <summary>
        /// Saves an activity. Timezone and utcOffset fall back to their default values when the
        /// caller omits them, and recurrence and event info may be null.
        /// </summary>
        public CBObjectData SaveActivity(Guid activityId, int activityClass,
            CBKeyValuePairCollection fieldChanges,
            CBKeyValuePairCollection toSchedule,
            CBKeyValuePairCollection toUnschedule,
            string Timezone = "Central Standard Time", int utcOffset = -5, RecurrenceSettings recurringInfo = null, CBActivity eventInfo = null)
        {

            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_ActivitySave", RequestType = RequestType.Set });
            request.Add(activityId);
            request.Add(activityClass);
            request.Add(fieldChanges);
            // A fixed null fills the fourth slot between fieldChanges and toSchedule; removing it
            // would shift every later argument.
            request.Add(null);
            request.Add(toSchedule);
            request.Add(toUnschedule);
            request.Add(recurringInfo);
            request.Add(eventInfo);
            request.Add(Timezone);
            request.Add(utcOffset);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            CBObjectData saveObject = response[0] as CBObjectData;
            return saveObject;
        }

        public void SetRecurrence(RecurrenceSettings settings)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_SetRecurrence", RequestType = RequestType.Set });

            request.Add(settings);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }
        public RecurrenceSettings GetRecurrenceInfo(Guid Id)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetRecurrenceInfo", RequestType = RequestType.Get });

            request.Add(Id);

            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // The "as" cast yields null if slot 0 is not RecurrenceSettings.
            RecurrenceSettings results = response.Get(0) as RecurrenceSettings;

            return results;
        }

        public List<OccurrenceModel> GetRecurringDates(DateTime startDate, DateTime endDate)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Get_GetRecurrenceDates", RequestType = RequestType.Get });
            // Both dates are sent as short-date strings using the current culture's "d" pattern,
            // so the time of day is dropped.
            request.Add(startDate.ToString("d"));
            request.Add(endDate.ToString("d"));
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            var list = response.GetArray<OccurrenceModel>(0);
            var returnlist = new List<OccurrenceModel>();
            // A null or empty array yields an empty list, so callers get a list object rather than
            // null from this method.
            if (list != null && list.Length > 0)
            {
                returnlist.AddRange(list);
            }

            return returnlist;
        }


        public void InsertUpdateRecurrenceException(CBActivity ActivityExceptionInfo)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_InsertUpdateRecurrenceException", RequestType = RequestType.Set });

            request.Add(ActivityExceptionInfo);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void DeletedRecurrenceException(Guid recurrenceActivityId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_DeletedRecurrenceException", RequestType = RequestType.Set });

            request.Add(recurrenceActivityId);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }


        public void UpdateRecentItemsForActivity(Guid objectId, string occurrenceDate)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_UpdateRecentItemsForActivity", RequestType = RequestType.Set });

            request.Add(objectId);
            request.Add(occurrenceDate);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        public void DeleteBrokenRecurrenceInfo(Guid ObjectId, CBActivity ActivityExceptionInfo)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_DeleteBrokenRecurrenceInfo", RequestType = RequestType.Set });

            request.Add(ObjectId);
            request.Add(ActivityExceptionInfo);

            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Reads the unposted funds for one invoice from slot 0 of the response.
        /// </summary>
        public UnpostedFund[] GetAvailableUnpostedFunds(Guid invoiceId)
        {
            CBAPIRequest request = GetRequest("Get_GetAvailableUnpostedFunds");
            request.Add(invoiceId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            return response.GetArray<UnpostedFund>(0);
        }

        public InterestHistoryData GetInterestHistory(Guid invoiceId)
        {
            CBAPIRequest request = GetRequest("Get_GetInterestHistory");
            request.Add(invoiceId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            // The "as" cast returns null if slot 0 is not InterestHistoryData.
            return response.Get(0) as InterestHistoryData;
        }

        public string PostInvoices(Guid[] invoiceIds, Guid[] consolidatedIds = null, bool autoApplyPayments = true,
            string status = "", DateTime? issueDate = null, Guid[] fundIds = null, Guid? statusId = null, PrepaidBalance[] paymentsToApply = null,
            ApplyTrustModel[] trustsToApply = null)
        {
            //maps to Set_PostInvoices RPC
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_PostInvoices", RequestType = RequestType.Set });
            // The issue date is sent as a "yyyy-MM-dd" string, or an empty string when none is
            // given.
            string postedDate = issueDate != null ? issueDate.Value.ToString("yyyy-MM-dd") : "";

            // invoiceIds is converted with LINQ ToList, which throws ArgumentNullException on a
            // null array, so a non-null array is required.
            request.Add(invoiceIds.ToList());
            // consolidatedIds is converted to a list only when present; a null is added as null so
            // the argument position is kept.
            if (consolidatedIds != null)
                request.Add(consolidatedIds.ToList());
            else
                request.Add(consolidatedIds);
            request.Add(autoApplyPayments);
            request.Add(status);
            request.Add(postedDate);
            // fundIds follows the same null-preserving conversion as consolidatedIds.
            request.Add(fundIds != null ? fundIds.ToList() : null);
            request.Add(statusId);
            request.Add(paymentsToApply);
            request.Add(trustsToApply);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The server's first response value is returned as a string.
            return response[0].ParseString();
        }

        public List<string> UnpostInvoices(Guid[] invoiceIds, Guid? consolidatedBillId = null, bool recalculateInterest = false, bool leavePaymentsOnPreBill = false)
        {
            //maps to Set_UnpostInvoices RPC
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_UnpostInvoices", RequestType = RequestType.Set });

            request.Add(invoiceIds.ToList());
            request.Add(recalculateInterest);
            request.Add(leavePaymentsOnPreBill);
            // consolidatedBillId is appended last, and only when it has a value, so the RPC gets
            // three or four arguments. Its position comes after the two flags even though it
            // precedes them in this method's signature.
            if (consolidatedBillId.HasValue)
            {
                request.Add(consolidatedBillId);
            }
            CBAPIResponse response = Request(request);
            HandleResponse(response);

            List<string> warnings = new List<string>();
            // Warnings come back as a string array in slot 0. A null or empty array leaves the
            // empty list, so the method returns an empty list rather than null.
            string[] warningsArray = response.GetArray<string>(0);
            if (warningsArray != null && warningsArray.Length > 0) warnings = warningsArray.ToList();
            return warnings;
        }

        /// <summary>
        /// Releases a server-side result set by its id; nothing is read back except errors.
        /// </summary>
        public void ClearResultSet(Guid resultSetId)
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Set_FindClearResults", RequestType = RequestType.Set });
            request.Add(resultSetId);
            CBAPIResponse response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Handles the response.
        /// Throws exceptions in case of errors.
        /// </summary>
        /// <param name="response"></param>
        private void HandleResponse(CBAPIResponse response)
        {
            // A response counts as failed only when ErrorText is non-empty; ErrorCode alone does
            // not trigger an exception. A null response raises nothing here.
            if (response != null)
            {
                if (!string.IsNullOrEmpty(response.ErrorText))
                {
                    // A validation failure that carries at least one value becomes a
                    // ValidationException holding the ValidationError list from slot 0. Every
                    // other failure becomes a CBException carrying the text and code.
                    if (response.ErrorCode == (int)CBAPIErrors.ValidationFailure &&
                        response.Count > 0)
                    {
                        List<ValidationError> errors = new List<ValidationError>(response.GetArray<ValidationError>(0));
                        throw new ValidationException(response.ErrorText, errors);
                    }
                    throw new CBException(response.ErrorText, response.ErrorCode);
                }
            }
            else
            {
                response = new CBAPIResponse();
            }
        }

        /// <summary>
        /// Returns the Roll up section from the dashboard portion of the api
        /// </summary>
        public CBNavBar GetNavigationBar()
        {
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_GetNavigationBar" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The "as" cast yields null if slot 0 is not a CBNavBar.
            CBNavBar ret = response[0] as CBNavBar;
            return ret;
        }

        /// <summary>
        /// Returns the Action List sent down from the server.
        /// </summary>
        public NavBarActionList GetActionList()
        {
            //maps to Crm_GetActionList RPC
            CBAPIRequest request = GetRequest(new RequestMethod { MethodName = "Crm_GetActionList" });
            CBAPIResponse response = Request(request);
            HandleResponse(response);
            // The "as" cast yields null if slot 0 is not a NavBarActionList.
            NavBarActionList ret = response[0] as NavBarActionList;
            return ret;

        }
    }
}
