using Models;
using MesaUtilities;
using MesaUtilities.RateTableModels;
using MesaUtilities.TimeSheetModels;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Domain
{
    /// <summary>
    /// Helper methods for CBRest calls. Should not have any logic in this class.
    /// </summary>
    public partial class CBRestRequestManagerBase : ICBRequestManager
    {
        #region Time Entries

        /// <summary>
        /// Get the timekeeper's time and expense data for the given month.
        /// </summary>
        /// <param name="filter">Contains the month of interest and the forecasting cutoff date.</param>
        public TimeSheetMonthData GetTimeEntriesMonthData(TimeSheetFilter filter)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetTimeEntriesMonthData"
            });
            request.Add(filter);
            var response = Request(request);
            HandleResponse(response);
            // Returns null when slot 0 is not a TimeSheetMonthData.
            return response.Get(0) as TimeSheetMonthData;
        }

        #endregion

        #region Billing Grouos

        /// <summary>
        /// Gets the list of Billing Group names and ids from the server.
        /// Can be used by clients to show a list of Billing Groups to pick from.
        /// </summary>
        public List<CBKeyValuePair> GetBillingGroupList()
        {
            var request = GetRequest("Get_GetBillingGroupList", RequestType.Get);
            var response = Request(request);
            HandleResponse(response);
            var data = response.GetArray<CBKeyValuePair>(0);

            // A missing array becomes an empty list, so callers never get null from this method.
            if (data == null)
            {
                return new List<CBKeyValuePair>();
            }

            return data.ToList();
        }

        /// <summary>
        /// Get all billing groups.
        /// </summary>
        public List<BillingGroupModel> GetBillingGroups(bool getTimekeepersList = false)
        {
            var request = GetRequest("Get_GetBillingGroups", RequestType.Get);
            // When true, the server is asked to include each group's timekeepers.
            request.Add(getTimekeepersList);
            var response = Request(request);
            HandleResponse(response);
            var data = response.GetArray<BillingGroupModel>(0);

            if (data == null)
            {
                return new List<BillingGroupModel>();
            }

            return data.ToList();
        }

        /// <summary>
        /// Get billing group by id.
        /// </summary>
        public BillingGroupModel GetBillingGroup(Guid groupId, bool getTimekeepersList = false)
        {
            var request = GetRequest("Get_GetBillingGroup", RequestType.Get);
            request.Add(groupId);
            request.Add(getTimekeepersList);
            var response = Request(request);
            HandleResponse(response);
            // Returns null when no group comes back or when slot 0 holds another type.
            return response[0] as BillingGroupModel;
        }

        /// <summary>
        /// Deletes a billing group.
        /// </summary>
        public void DeleteBillingGroup(Guid groupId)
        {
            var request = GetRequest("Set_DeleteBillingGroup", RequestType.Set);
            request.Add(groupId);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// If billing group is deleted will it impact any user rates?
        /// </summary>
        public bool WillDeleteBillingGroupImpactRates(Guid groupId)
        {
            var request = GetRequest("Get_WillDeleteBillingGroupImpactRates");
            request.Add(groupId);
            var response = Request(request);
            HandleResponse(response);
            // Defaults to false when the response holds no parseable boolean.
            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Add or update a Billing Group.
        /// </summary>
        public BillingGroupModel UpdateBillingGroup(BillingGroupModel model)
        {
            var request = GetRequest("Set_UpdateBillingGroup", RequestType.Set);
            request.Add(model);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingGroupModel;
        }

        #endregion

        #region Timekeeper Rates

        /// <summary>
        /// Gets the group rate if <paramref name="groupOrUserId" /> is a Billing Group id else it will
        /// retrieve the current rate for the timekeeper by U_CI.
        /// </summary>
        /// <param name="groupOrUserId">Billing Group id or timekeeper user id.</param>
        public decimal GetBillingGroupOrTimekeeperRate(Guid groupOrUserId)
        {
            var request = GetRequest("Get_GetBillingGroupOrTimekeeperRate");
            request.Add(groupOrUserId);
            var response = Request(request);
            HandleResponse(response);
            // Returns 0 when the response holds no parseable rate, so 0 cannot be told apart from
            // a missing rate.
            return MesaUtilsBase.ParseDecimal(response[0], 0);
        }

        #endregion

        #region Rate Tables

        public List<BillingRateTable> GetBillingRateTables()
        {
            var request = GetRequest("Get_GetBillingRateTables");
            var response = Request(request);
            HandleResponse(response);
            var data = response.GetArray<BillingRateTable>(0);

            if (data == null)
            {
                return new List<BillingRateTable>();
            }

            return data.ToList();
        }

        /// <summary>
        /// Method will retieve record details, load utility values.
        /// </summary>
        public BillingRateTable GetBillingRateTable(Guid tableId)
        {
            var request = GetRequest("Get_GetBillingRateTable");
            request.Add(tableId);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTable;
        }

        /// <summary>
        /// Get a list records that use the specific rate table.
        /// <paramref name="loadAllRows">If false only first 4 rows are returned that use the current table.</paramref>
        /// </summary>
        public List<NameGuidType> GetObjectsUsingRateTable(Guid tableId, bool loadAllRows = false)
        {
            var request = GetRequest("Get_GetObjectsUsingRateTable");
            request.Add(tableId);
            // When false, only a short list is returned, which is enough to show that the table is
            // in use.
            request.Add(loadAllRows);
            var response = Request(request);
            HandleResponse(response);
            var data = response.GetArray<NameGuidType>(0);

            // An empty array and a null array both produce a new empty list.
            if (data != null && data.Any())
            {
                return data.ToList();
            }

            return new List<NameGuidType>();
        }

        /// <summary>
        /// Gets the RateTabeleId for an object based on default settings.
        /// </summary>
        public Guid GetDefaultRateTableIdForObject(Guid objectId)
        {
            var request = GetRequest("Get_GetDefaultRateTableIdForObject");
            request.Add(objectId);
            var response = Request(request);
            HandleResponse(response);
            // Slot 0 goes through ParseGuid rather than the throwing Guid constructor.
            return MesaUtilsBase.ParseGuid(response[0]);
        }

        /// <summary>
        /// Get statistics about rate table changes.
        /// <paramref name="effectiveDate">If this value is null current utc date is used.</paramref>
        /// </summary>
        public DefaultRateTableChangeStatistics[] GetDefaultRateTableChangeStatistics(DateTime? effectiveDate)
        {
            // Unlike the other methods, this one makes the call through the overload that takes a
            // method name and a parameter array, with no explicit HandleResponse. A null
            // effectiveDate is passed as a null parameter.
            var response = Request("Get_GetDefaultRateTableChangeStatistics", new object[] { effectiveDate });
            // Can return null when the server sends no array. Callers must check for null, because
            // this method does not swap in an empty array.
            return response.GetArray<DefaultRateTableChangeStatistics>(0);
        }

        /// <summary>
        /// If there is no rate table at creation time then create the "Standard Rate Table"
        /// and set it to default.
        /// </summary>
        public BillingRateTable GetDefaultBillingRateTable()
        {
            var request = GetRequest("Get_GetDefaultBillingRateTable");
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTable;
        }

        /// <summary>
        /// Deletes a rate table and client cache is cleared because of default based assiged rate tables
        /// could change.
        /// </summary>
        public void DeleteBillingRateTable(Guid tableId)
        {
            var request = GetRequest("Set_DeleteBillingRateTable", RequestType.Set);
            request.Add(tableId);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// If a rate table is deleted will it impact any existing time entries?
        /// </summary>
        public bool WillDeleteRateTableImpactRates(Guid tableId)
        {
            var request = GetRequest("Get_WillDeleteRateTableImpactRates");
            request.Add(tableId);
            var response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Add a new rate table with name only or update it's name.
        /// </summary>
        public BillingRateTable UpdateBillingRateTableNameAndId(BillingRateTable model)
        {
            var request = GetRequest("Set_UpdateBillingRateTableNameAndId", RequestType.Set);
            request.Add(model);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTable;
        }

        #endregion

        #region Rate Table Versions

        /// <summary>
        /// Get versions for a rate table.
        /// </summary>
        public List<BillingRateTableVersion> GetBillingRateTableVersions(Guid tableId, RateTableVersionsFilter filter = RateTableVersionsFilter.None)
        {
            var request = GetRequest("Get_GetBillingRateTableVersions");
            request.Add(tableId);
            request.Add(filter);
            var response = Request(request);
            HandleResponse(response);
            var data = response.GetArray<BillingRateTableVersion>(0);

            if (data == null)
            {
                return new List<BillingRateTableVersion>();
            }

            return data.ToList();
        }

        /// <summary>
        /// Get the effective version for a date.
        /// </summary>
        public BillingRateTableVersion GetBillingRateTableCurrentVersion(Guid tableId, bool getMissingTimekeepers = false)
        {
            var request = GetRequest("Get_GetBillingRateTableCurrentVersion");
            request.Add(tableId);
            request.Add(getMissingTimekeepers);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTableVersion;
        }

        /// <summary>
        /// Rate table version based on <paramref name="versionId" />.
        /// </summary>
        public BillingRateTableVersion GetBillingRateTableVersion(Guid versionId, bool getMissingTimekeepers = false)
        {
            var request = GetRequest("Get_GetBillingRateTableVersion");
            request.Add(versionId);
            // When true, timekeepers without entries are requested as well.
            request.Add(getMissingTimekeepers);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTableVersion;
        }

        /// <summary>
        /// Get count of versions based on <paramref name="rateTableId" />.
        /// </summary>
        public int GetRateTableVersionsCount(Guid rateTableId)
        {
            var request = GetRequest("Get_GetRateTableVersionsCount");
            request.Add(rateTableId);
            var response = Request(request);
            HandleResponse(response);
            // Returns 0 when no count can be parsed.
            return MesaUtilsBase.ParseInteger(response[0], 0);
        }

        /// <summary>
        /// Easy method to let UI know if there are matter exceptions that will get deleted.
        /// </summary>
        /// <param name="clientId">This param is no longer used.</param>
        public bool GetAnyMattersLosingExceptions(Guid? clientId)
        {
            var request = GetRequest("Get_GetAnyMattersLosingExceptions");
            // The value is still sent, even null, so the server sees the same number of
            // parameters.
            request.Add(clientId);
            var response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// If a version is deleted will it impact any existing time entries for
        /// the affected timekeepers?
        /// </summary>
        public bool WillParamUpdateTimeEntryRates(Guid? objectId = null, Guid? userId = null, Guid? groupId = null, Guid? rateTableId = null)
        {
            var request = GetRequest("Get_WillParamUpdateTimeEntryRates");
            // All four ids are always sent in this order. Null ones keep their position.
            request.Add(objectId);
            request.Add(userId);
            request.Add(groupId);
            request.Add(rateTableId);
            var response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Deletes a rate table version.
        /// </summary>
        public void DeleteBillingRateTableVersion(Guid versionId)
        {
            var request = GetRequest("Set_DeleteBillingRateTableVersion", RequestType.Set);
            request.Add(versionId);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// If a version is deleted will it impact any existing time entries for
        /// the affected timekeepers?
        /// </summary>
        public bool WillDeleteRateTableVersionImpactRates(Guid versionId)
        {
            var request = GetRequest("Get_WillDeleteRateTableVersionImpactRates");
            request.Add(versionId);
            var response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Add or update a rate table version.
        /// If this is a new version for a rate table being assigned to time entries,
        /// UpdateTimeEntryRates must be called by the caller.
        /// </summary>
        public BillingRateTableVersion UpdateBillingRateTableVersion(BillingRateTableVersion model)
        {
            var request = GetRequest("Set_UpdateBillingRateTableVersion", RequestType.Set);
            request.Add(model);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTableVersion;
        }

        #endregion

        #region Rate Table Entries

        /// <summary>
        /// Get entries for version. This is used to display a list of entries.
        /// </summary>
        public List<BillingRateTableEntry> GetBillingRateTableEntriesByVersion(Guid versionId)
        {
            var request = GetRequest("Get_GetBillingRateTableEntriesByVersion");
            request.Add(versionId);
            var response = Request(request);
            HandleResponse(response);
            var data = response.GetArray<BillingRateTableEntry>(0);

            if (data == null)
            {
                return new List<BillingRateTableEntry>();
            }

            return data.ToList();
        }

        /// <summary>
        /// Get entries for version. This is used to display a list of entries.
        /// Used when creating a new version, it gets the entries from the previous version,
        /// or from the standard version if no previous versions exist.
        /// </summary>
        public List<BillingRateTableEntry> GetBillingRateTableEntriesForNewVersion(Guid rateTableId)
        {
            var request = GetRequest("Get_GetBillingRateTableEntriesForNewVersion");
            request.Add(rateTableId);
            var response = Request(request);
            HandleResponse(response);
            var data = response.GetArray<BillingRateTableEntry>(0);

            if (data == null)
            {
                return new List<BillingRateTableEntry>();
            }

            return data.ToList();
        }

        /// <summary>
        /// Get rate table entries for an object and effectove version. If callers wants to get entries
        /// for a specific version this method will handle that. If rates does not exist it will return
        /// rows from QF_00038 with a mExists of false.
        /// </summary>
        /// <param name="objectId">The client,contact or user id.</param>
        /// <param name="versionId">Pass in the versionId of the effective version for exceptions.</param>
        /// <param name="usesDefault">Return references to the default dates the object is set to.</param>
        /// <param name="getDefaultTable">Call passed true if the object is the Default Rate Table.</param>
        public List<BillingRateTableEntry> GetBillingRateTableEntriesByObject(Guid objectId, Guid versionId,
            out bool usesDefault, bool getDefaultTable = false)
        {
            var request = GetRequest("Get_GetBillingRateTableEntriesByObject");
            request.Add(objectId);
            request.Add(versionId);
            request.Add(getDefaultTable);
            var response = Request(request);
            HandleResponse(response);

            // Slot 0 holds the entries and slot 1 holds the flag. The flag is read before the null
            // check, so usesDefault is always assigned even when no entries come back.
            var data = response.GetArray<BillingRateTableEntry>(0);
            // Slot 1 holds the usesDefault flag. If the server sends nothing parseable the flag
            // falls back to true, meaning the object is treated as using the default table.
            usesDefault = MesaUtilsBase.ParseBoolean(response.Get(1), true);

            if (data == null)
            {
                return new List<BillingRateTableEntry>();
            }

            return data.ToList();
        }

        /// <summary>
        /// Get the form model used by the rates table edit form.
        /// </summary>
        public BillingRateTableFormModel GetBillingRateTableFormModel(Guid objectId)
        {
            var request = GetRequest("Get_GetBillingRateTableFormModel");
            request.Add(objectId);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTableFormModel;
        }

        /// <summary>
        /// Get entry by id.
        /// </summary>
        public BillingRateTableEntry GetBillingRateTableEntry(Guid entryId)
        {
            var request = GetRequest("Get_GetBillingRateTableEntry");
            request.Add(entryId);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTableEntry;
        }

        /// <summary>
        /// Delete a entry by id.
        /// </summary>
        public void DeleteBillingRateTableEntry(Guid entryId)
        {
            var request = GetRequest("Set_DeleteBillingRateTableEntry", RequestType.Set);
            request.Add(entryId);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Remove matter rate table exceptions based on client id," timekeeper rate above" repopulates
        /// timekeeper rate above based on newly effective rate table.
        /// This method will also recalculate timekeeper rate above values based on any new
        /// matter rate exceptions. If the client is a master client then all child matters are also processed.
        /// This method is not doing checks to confirm that a client has a matter rate plan assigned.
        /// This check is expected to be done by the caller.
        /// </summary>
        /// <param name="clientId">This param is no longer used.</param>
        public void DeleteMatterRateTableExceptions(Guid? clientId = null)
        {
            var request = GetRequest("Set_DeleteMatterRateTableExceptions", RequestType.Set);
            // The value is sent even when null, which keeps the parameter count the same.
            request.Add(clientId);
            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// Add or update a entry in a rate table. If this is a new entry
        /// UpdateTimeEntryRates must be called by the caller.
        /// </summary>
        public BillingRateTableEntry UpdateBillingRateTableEntry(BillingRateTableEntry model)
        {
            var request = GetRequest("Set_UpdateBillingRateTableEntry", RequestType.Set);
            request.Add(model);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as BillingRateTableEntry;
        }

        /// <summary>
        /// Add or update rate table exceptions.
        /// </summary>
        public RateTableExceptionsModel UpdateRateTableExceptions(RateTableExceptionsModel model)
        {
            var request = GetRequest("Set_UpdateRateTableExceptions", RequestType.Set);
            request.Add(model);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as RateTableExceptionsModel;
        }

        /// <summary>
        /// Might take a while to process. Updates time entry rates based on <paramref name="option"/>.
        /// Refreshes cache as well.
        /// </summary>
        /// <param name="option">
        /// 1:  All time entries  
        /// 2:  Time entries from current year
        /// 3:  Time entries associated with parameter Id OR selected Ids for a timekeeper.
        /// 4:  Time entries from a user using Billing Group
        /// 5:  Time entries using a specific rate table (Default is the default table id).
        /// 6:  Time entries by id only.
        /// </param>
        /// <param name="overrideManual">If the entry was manually changed (by user does they
        /// really want it changed. (only applies to option 3)</param>
        /// <param name="objectId">Id for a Client, Matter, or Billing Contact (Option 3).</param>
        /// <param name="userId">Used in Option 3 and 4.</param>
        /// <param name="groupId">Used in Option 3 and 4.</param>
        /// <param name="rateTableId">Used in Option 5.</param>
        /// <param name="timeEntryIds">Used in Option 6.</param>
        public void UpdateTimeEntryRates(RateTableChangeOption option, bool overrideManual = false, Guid? objectId = null,
            Guid? userId = null, Guid? groupId = null, Guid? rateTableId = null, List<Guid> timeEntryIds = null)
        {
            var request = GetRequest("Set_UpdateTimeEntryRates", RequestType.Set);
            // Parameters are sent by position, so this order must match what the server reads:
            // option as an int, then the four ids, then overrideManual, then the id list.
            // Reordering these Add calls would shift every value.
            request.Add((int)option);
            request.Add(objectId);
            request.Add(userId);
            request.Add(groupId);
            request.Add(rateTableId);
            request.Add(overrideManual);

            // Time entry ids travel as one comma-joined string. With no ids an empty string is
            // still added, so the parameter count stays the same for every option.
            if (timeEntryIds != null && timeEntryIds.Count > 0)
            {
                request.Add(String.Join(",", timeEntryIds));
            }
            else
            {
                request.Add(string.Empty);
            }

            var response = Request(request);
            HandleResponse(response);
        }

        /// <summary>
        /// After changing the default rate table to a different one you can simultaneously update
        /// time entries by designating which timekeepers should have their rates updated and how.
        /// Defines the minimum properties passed in DLL 1553 in subroutine SetSysRateTable.
        /// </summary>
        public void ChangeDefaultRateTableAndUpdateTimeEntryRates(ChangeDefaultRateTableModel defaultRateTableModel, UpdateTimeEntryRatesModel timeEntryRatesModel)
        {
            var request = GetRequest("Set_ChangeDefaultRateTableAndUpdateTimeEntryRates", RequestType.Set);
            // The order matters here: the default rate table model goes first and the time entry
            // rates model second.
            request.Add(defaultRateTableModel);
            request.Add(timeEntryRatesModel);
            var response = Request(request);
            HandleResponse(response);
        }

        #endregion
        #region Timers        
        /// <summary>
        /// Stops all running timers.
        /// </summary>        
        public Boolean StopTimeExpenseTimers()
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_StopTimeExpenseTimers",
                RequestType = RequestType.Set
            });
            var response = Request(request);
            HandleResponse(response);
            // Defaults to false when no parseable result comes back.
            return MesaUtilsBase.ParseBoolean(response[0], false);
        }

        /// <summary>
        /// Starts a timer for a specific Time/Expense Item returns startTimeEntry as a string.
        /// </summary>
        /// <param name="timeExpenseId">Row to start the timer for.</param>        
        public string StartTimer(Guid timeExpenseId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_StartTimer",
                RequestType = RequestType.Set
            });

            request.Add(timeExpenseId);
            var response = Request(request);
            HandleResponse(response);
            // Returns the timer start value as text.
            return MesaUtilsBase.ParseString(response[0]);
        }
        #endregion

        #region Stored Queries

        /// <summary>
        /// Searches by the given field and value.
        /// </summary>
        public ListFilterResults GetObjectsByFieldValue(int objectType, string[] searchFields, string searchValue)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetObjectsByFieldValue"
            });
            request.Add(objectType);
            request.Add(searchFields);
            request.Add(searchValue);

            var response = Request(request);
            HandleResponse(response);
            // Slot 0 holds the result set id and slot 1 the match count. Unlike the stored query
            // runs, the id here goes through ParseGuid and is not built with the throwing Guid
            // constructor.
            return new ListFilterResults(MesaUtilsBase.ParseGuid(response[0]), MesaUtilsBase.ParseInteger(response[1], -1));
        }

        /// <summary>
        /// Returns information about Screen and FormView fields.
        /// </summary>
        public Mesa.CBFieldData[] GetFieldInformationByType(CBKeyValuePairCollection fieldTypes)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetFieldInformationByType"
            });
            request.Add(fieldTypes);

            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<Mesa.CBFieldData>(0);
        }

        /// <summary>
        /// Returns information about fields.
        /// </summary>
        public DataTable GetFieldInformation(int objecttype, bool filterOutformulas)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_GetFieldInformation"
            });
            request.Add(objecttype);
            request.Add(filterOutformulas);

            var response = Request(request);
            HandleResponse(response);
            // Slot 0 carries the field information as an XML string that is converted to a DataSet
            // here. If slot 0 is null, ToString throws.
            var ds = MesaUtilsBase.XmlToDataSet(response.Get(0).ToString());

            // Only the first table of the returned DataSet is used. Null is returned when the XML
            // does not parse into a DataSet.
            return ds != null ? ds.Tables[0] : null;
        }

        /// <summary>
        /// Get Stored Query without Filters or Groups by Id
        /// </summary>
        public StoredQuery GetStoredQueryById(int queryId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_StoredQueryById"
            });
            request.Add(queryId);

            var response = Request(request);
            HandleResponse(response);
            return response[0] as StoredQuery;
        }

        /// <summary>
        /// Get Stored Query including Filters and Groups by Id
        /// </summary>
        public StoredQuery GetStoredQueryDetailById(int queryId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_StoredQueryDetailById"
            });
            request.Add(queryId);

            var response = Request(request);
            HandleResponse(response);
            return response[0] as StoredQuery;
        }

        /// <summary>
        /// Run Stored Query by Id and return CBChartFindResultsResponse
        /// </summary>
        public CBChartFindResultsResponse RunStoredQueryById(int queryId)
        {
            var output = new CBChartFindResultsResponse();
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_RunStoredQueryById"
            });
            request.Add(queryId);

            var response = Request(request);
            HandleResponse(response);
            // Slot 0 must hold a Guid string. The Guid constructor throws on null or on text that
            // is not a Guid, unlike the Parse helpers used elsewhere.
            output.resultSetId = new Guid(response.Get(0).ToString());
            // A count of -1 means the server sent no parseable count. It is not the same as zero
            // results.
            output.resultsCount = MesaUtilsBase.ParseInteger(response.Get(1), -1);
            return output;
        }

        /// <summary>
        /// Run a Stored Query and return CBChartFindResultsResponse
        /// </summary>
        public CBChartFindResultsResponse RunStoredQueryByQuery(StoredQuery storedQuery)
        {
            var output = new CBChartFindResultsResponse();
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_RunStoredQueryByQuery"
            });
            request.Add(storedQuery);

            var response = Request(request);
            HandleResponse(response);
            // Same response layout as RunStoredQueryById: the result set id in slot 0 and the
            // count in slot 1, with -1 when the count cannot be parsed.
            output.resultSetId = new Guid(response.Get(0).ToString());
            output.resultsCount = MesaUtilsBase.ParseInteger(response.Get(1), -1);
            return output;
        }

        /// <summary>
        /// Run a Stored Query and put the results in current result set and return CBChartFindResultsResponse
        /// </summary>
        public CBChartFindResultsResponse RunStoredQueryForOutlook(string args, string filter)
        {
            var output = new CBChartFindResultsResponse();
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Get_RunStoredQueryForOutlook"
            });
            request.Add(args);
            request.Add(filter);

            var response = Request(request);
            HandleResponse(response);
            // Same response layout: the result set id in slot 0 and the count in slot 1. The Guid
            // constructor throws on a missing id.
            output.resultSetId = new Guid(response.Get(0).ToString());
            output.resultsCount = MesaUtilsBase.ParseInteger(response.Get(1), -1);
            return output;
        }

        /// <summary>
        /// Returns queryId
        /// </summary>
        public int SaveStoredQuery(StoredQuery storedQuery)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_SaveStoredQuery",
                RequestType = RequestType.Set
            });
            request.Add(storedQuery);

            var response = Request(request);
            HandleResponse(response);
            // -1 means no query id could be parsed from the response.
            return MesaUtilsBase.ParseInteger(response[0], -1);
        }

        public void DeleteStoredQuery(int queryId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_DeleteStoredQuery",
                RequestType = RequestType.Set
            });
            request.Add(queryId);

            var response = Request(request);
            HandleResponse(response);
        }

        #endregion

        #region Search Methods

        public SearchField[] GetSearchFields(int objectType, string itemTypes = "")
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetSearchFields"
            });
            request.Add(objectType);
            request.Add(itemTypes);
            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<SearchField>(0);
        }

        public DropDownInformation GetSearchDropDownValues(int objectType, int itemType)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetSearchDropDownValues"
            });
            request.Add(objectType);
            request.Add(itemType);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as DropDownInformation;
        }

        public DropDownInformation GetFilteredDropDownValues(Guid searchId, int objectType, int itemType)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetFilteredDropDownValues"
            });
            request.Add(searchId);
            request.Add(objectType);
            request.Add(itemType);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as DropDownInformation;
        }
        #endregion

        #region Activity Center Message Grid Methods

        public CBActivityGroup[] GetActivityGroups(bool allObjects)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetActivityGroups"
            });
            request.Add(allObjects);
            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBActivityGroup>(0);
        }

        public CBActivity[] GetActivityPage(Guid resultsId, int startIndex, int pageSize,
            bool includeGroups, ActivityUserFilter userFilter, List<string> moreFields, int customListSettingsObjectType = 0)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetActivityPage"
            });
            request.Add(resultsId);
            request.Add(startIndex);
            request.Add(pageSize);
            request.Add(includeGroups);
            // The filter travels as its int value.
            request.Add((int)userFilter);
            // A null moreFields list is sent as null rather than as an empty array.
            request.Add(moreFields?.ToArray());
            request.Add(customListSettingsObjectType);

            var response = Request(request);
            HandleResponse(response);
            return response.GetArray<CBActivity>(0);
        }

        /// <summary>
        /// Get all activities groups.
        /// </summary>
        /// <param name="includeInactive">Should the response include groups
        /// that are marked as IsHiddenDuringLogon?</param>
        public ListPickerModel GetActivityFilter_Groups(bool includeInactive)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetActivityFilter_Groups"
            });
            request.Add(includeInactive);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as ListPickerModel;
        }

        /// <summary>
        /// Get all activities groups.
        /// </summary>
        /// <param name="objectGroups">Activity objectg groups checked to show (objectType - isChecked).</param>
        public void SaveActivityFilter_Groups(ListPickerModel objectGroups)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_SaveActivityFilter_Groups"
            });
            request.Add(objectGroups);
            var response = Request(request);
            HandleResponse(response);
        }

        #endregion
        #region UploadResultSet Methods

        /// <summary>
        /// Adds the values from the ObjectList to a resultSet that gets returned.
        /// </summary>
        /// <param name="objectList">List of Ids to put in results property.</param>
        public Guid UploadResultSet(List<Guid> objectList)
        {
            // An empty or null list returns Guid.Empty without contacting the server.
            if (objectList.CollectionIsNullOrEmpty())
            {
                return Guid.Empty;
            }

            var resultSetId = Guid.NewGuid();

            // A new id is made for each call, so two uploads never share a result set. Guid.Empty
            // is returned when nothing was uploaded, meaning every id in the list was Guid.Empty.
            if (UploadResultSet(resultSetId, objectList) > 0)
            {
                return resultSetId;
            }

            return Guid.Empty;
        }

        /// <summary>
        /// Adds the values from the ObjectList to a resultSet that gets returned.
        /// This is for larger lists using the second character of the ResultSetId
        /// to determine that this is a new request and to clear out the old results.
        /// </summary>
        /// <param name="objectList">List of Ids to put in results property.</param>
        /// <param name="resultsId">This can be any unique Guid. To make sure there are no overlaps
        /// new GUIDs will be created for the result set to be uploaded.
        /// Guid.NewGuid must be used in the caller context.</param>
        public int UploadResultSet(Guid resultsId, List<Guid> objectList)
        {
            int count = 0;

            // Nothing is sent, and 0 is returned, when the list is null or empty or when resultsId
            // is Guid.Empty.
            if (!objectList.CollectionIsNullOrEmpty() && resultsId != Guid.Empty)
            {
                // Builds a semicolon-separated list of ids and sends it in chunks. Every chunk
                // goes to the same resultsId, so the server side collects all the chunks into one
                // result set.
                var sb = new System.Text.StringBuilder();
                for (int i = 0; i < objectList.Count; i++)
                {
                    // Guid.Empty entries are skipped and are not counted. The returned count can
                    // therefore be lower than objectList.Count, and a list holding only empty ids
                    // returns 0 without sending any request.
                    if (objectList[i] == Guid.Empty)
                        continue;
                    count++;

                    // A separator goes only between ids, so no chunk starts or ends with ";".
                    if (sb.Length > 0)
                    {
                        sb.Append(";");
                    }
                    sb.Append(objectList[i]);
                    // Once the buffer reaches 7900 characters it is sent and cleared. A Guid in
                    // "D" format is 36 characters, or 37 with its separator. That puts a flush at
                    // about 214 ids per chunk, since 214 × 37 − 1 = 7917, which is the first
                    // length at or above 7900. The threshold is checked after an append, so a
                    // chunk can run up to 36 characters past 7900.
                    if (sb.Length >= 7900)
                    {
                        UploadResultSet(resultsId, sb.ToString());
                        sb.Length = 0; // Clear the stringbuilder.
                    }
                }

                // Catch anything that was missed in the loop above.
                if (sb.Length > 0)
                {
                    UploadResultSet(resultsId, sb.ToString());
                }
            }
            // This is the number of non-empty ids sent, not the number of requests made.
            return count;
        }

        /// <summary>
        /// Sends one chunk of the id list. It is private so that callers go through the list
        /// overloads, which handle the splitting and the empty-id rules.
        /// </summary>
        private void UploadResultSet(Guid resultsId, string objectList)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Set_ReportUploadResults",
                RequestType = RequestType.Set
            });
            request.Add(resultsId);
            request.Add(objectList);

            var response = Request(request);
            HandleResponse(response);
        }

        #endregion
        #region Bulk Methods

        /// <summary>
        /// This method handles all ObjectList requests.
        /// </summary>
        /// <param name="request">All params needed for the ObjectList request.</param>
        public ObjectListResult ObjectListRequest(ObjectListRequest request)
        {
            var req = GetRequest(new RequestMethod
            {
                MethodName = "Crm_ObjectListRequest"
            });
            req.Add(request);
            var response = Request(req);
            HandleResponse(response);
            return response[0] as ObjectListResult;
        }

        #endregion
        #region FormView Methods

        /// <summary>
        /// Get a display value of fields containing special mask or lookup properties.
        /// </summary>
        public string GetFieldDisplayValue(object val, string fieldId, string format = "")
        {
            // objectType and itemType are sent as 0, which means the lookup goes by fieldId.
            return GetFieldDisplayValue(val, 0, 0, fieldId, format);
        }

        /// <summary>
        /// Get a display value of fields containing special mask or lookup properties.
        /// </summary>
        public string GetFieldDisplayValue(object val, int objectType, int itemType, string format = "")
        {
            // fieldId is sent as an empty string, which means the lookup goes by object and item
            // type.
            return GetFieldDisplayValue(val, objectType, itemType, string.Empty, format);
        }

        /// <summary>
        /// Get a display value of fields containing special mask or lookup properties.
        /// </summary>
        private string GetFieldDisplayValue(object val, int objectType, int itemType, string fieldId, string format)
        {
            // All five parameters are always sent in this order. The unused identifying values are
            // filled with 0 or the empty string.
            var request = GetRequest("Get_GetFieldDisplayValue");
            request.Add(val);
            request.Add(objectType);
            request.Add(itemType);
            request.Add(fieldId);
            request.Add(format);

            var response = Request(request);
            HandleResponse(response);
            return MesaUtilsBase.ParseString(response[0]);
        }

        #endregion
        #region Result Copy

        /// <summary>
        /// Copies objects from the server into a new result set.  Allows the caller to specify which objects to copy using an IndexRange.
        /// If an IndexRange is not specified the result set specified is copied to a new result set returned by the server.
        /// </summary>
        /// <param name="resultsId">Result set to copy from.</param>
        /// <param name="rangesToCopy">Ranges of objects to copy.</param>
        public FilterResult CopyResultSet(Guid resultsId, params IndexRange[] rangesToCopy)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_CopyResultSet"
            });
            request.Add(resultsId);
            // With no ranges given, an empty params array is sent, and the whole result set is
            // copied.
            request.Add(rangesToCopy);
            var response = Request(request);
            HandleResponse(response);
            return response[0] as FilterResult;
        }
        #endregion
        #region Search Results

        /// <summary>
        /// Gets a result set from the server and returns
        /// a list of guids from that class.
        /// </summary>
        /// <param name="resultsId">Result set to read.</param>
        public Guid[] GetResultSetObjectIds(Guid resultsId)
        {
            var request = GetRequest(new RequestMethod
            {
                MethodName = "Crm_GetResultSetObjectIds"
            });
            request.Add(resultsId);
            var response = Request(request);
            HandleResponse(response);
            // Ids arrive as strings. Guid.Parse throws on any entry that is not a valid Guid, and
            // the whole call then fails. A null array gives an empty result.
            var ids = response.GetArray<string>(0);
            var data = new List<Guid>();

            if (ids != null)
            {
                foreach (var id in ids)
                {
                    data.Add(System.Guid.Parse(id.ToString()));
                }
            }

            return data.ToArray();
        }

        #endregion
    }
}
