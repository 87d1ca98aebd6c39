/*
 * Loads, saves and clears a grid's state as JSON in a server registry entry, and turns grid
 * requests into server result sets that it filters, sorts and pages. ExecuteDataRequest is the
 * main path. With no ResultsId it calls GenerateResultSet, which builds a set through ApplyFilters
 * and GetSearchGroup or from the parent's item list, then sorts it and may save the state. A page
 * of objects is then fetched for the configured columns. ColumnSettings is the shared state: its
 * field ids decide which fields are fetched and are matched against the field metadata from
 * GetGridFieldInformation.
 */
using Domain.Abstract;
using Models;
using MesaUtilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Concrete
{
    public class CBGridDataAdapter : ICBGridDataAdapter
    {
        /// <summary>
        /// Every registry, object list, filter, merge, sort and stored query call in this class
        /// goes through this manager.
        /// </summary>
        private readonly ICBRequestManager _requestManager;

        private List<GridColumn> _ColumnSettings;
        public List<GridColumn> ColumnSettings
        {
            get
            {
                return _ColumnSettings;
            }

            set
            {
                _ColumnSettings = UpdateColumnSettingsGridFieldName(value);
            }
        }

        /// <summary>
        /// Builds a new list in which each column has GridFieldName set from its GetFieldName. A
        /// null list would make Select throw ArgumentNullException, and the constructor passes an
        /// empty list in place of null.
        /// </summary>
        public static List<GridColumn> UpdateColumnSettingsGridFieldName(List<GridColumn> columnSettings)
        {
            return columnSettings.Select((GridColumn col) =>
            {
                col.GridFieldName = col.GetFieldName();
                return col;
            }).ToList();
        }

        public CBGridDataAdapter(ICBRequestManager requestManager, List<GridColumn> columnSettings = null)
        {
            _requestManager = requestManager;
            ColumnSettings = columnSettings ?? new List<GridColumn>();
        }

        /// <summary>
        /// Field metadata is fetched only for a positive objectType. The default -1, or 0, leaves
        /// GridFieldInfo an empty list, but the saved state is still loaded.
        /// </summary>
        public CBGridSettings GetGridSettings(string registryKey, int objectType = -1)
        {
            CBGridState gridState = GetGridState(registryKey);
            List<CBGridFieldInformation> fieldInfo = new List<CBGridFieldInformation>();

            if (objectType > 0)
            {
                fieldInfo = GetGridFieldInformation(objectType);
            }

            return new CBGridSettings
            {
                GridState = gridState,
                GridFieldInfo = fieldInfo
            };
        }

        /// <summary>
        /// Returns a fresh state carrying registryKey when the server gives no entries, none under
        /// the grid state key, or an empty value, which is what ClearGridState writes. A stored
        /// value replaces the fresh state entirely, so all of its values come from the saved JSON.
        /// </summary>
        public CBGridState GetGridState(string registryKey)
        {
            CBGridState gridState = new CBGridState(registryKey);

            // retrieve registry saved grid settings
            CBKeyValuePair[] registrySettings = _requestManager.GetServerRegistryValues(registryKey);

            if (registrySettings == null)
            {
                return gridState;
            }

            CBKeyValuePair savedRegistrySetting = registrySettings.FirstOrDefault((CBKeyValuePair setting) => setting.Key == CBGridRegistrySettings.CBGridState.ToString());

            if (savedRegistrySetting == null || string.IsNullOrEmpty(savedRegistrySetting.Value))
            {
                return gridState;
            }

            gridState = JsonConvert.DeserializeObject<CBGridState>(savedRegistrySetting.Value);

            return gridState;
        }

        /// <summary>
        /// A filter is included when its first value is a valid GUID, and then all of its values go
        /// through ParseGuid. FilterObjects keeps its default when there are no filters or the
        /// server finds no objects.
        /// </summary>
        public CBGridDataResponse GetFilterObjects(CBGridDataRequest request)
        {
            CBGridDataResponse response = new CBGridDataResponse();

            if (request.GridState.Filters.Count <= 0)
                return response;

            List<Guid> filterObjectGuids = request.GridState.Filters
                .Where((CBGridFilter f) => f.Values[0].IsGuidValid())
                .SelectMany((CBGridFilter f) => f.Values)
                .Select(MesaUtilsBase.ParseGuid)
                .ToList();

            ObjectListRequest objectListRequest = new ObjectListRequest
            {
                ObjectIds = filterObjectGuids,
                PropertyFields = new List<ObjectField>
                {
                    ObjectField.Name
                }
            };

            ObjectListResult result = _requestManager.ObjectListRequest(objectListRequest);

            if (result.Objects != null && result.Objects.Count > 0)
            {
                response.FilterObjects = result.Objects;
            }

            return response;
        }

        public bool ClearGridState(CBGridState gridState)
        {
            return ClearGridState(gridState.RegistryKey);
        }

        /// <summary>
        /// Writes an empty string rather than removing the entry, and GetGridState reads an empty
        /// value as no saved state. Returns false without any server call for a null or empty key;
        /// otherwise returns true once the write returns.
        /// </summary>
        public bool ClearGridState(string registryKey)
        {
            bool successful = false;

            if (string.IsNullOrEmpty(registryKey))
            {
                return successful;
            }

            _requestManager.SetServerRegistryValue(registryKey, CBGridRegistrySettings.CBGridState.ToString(), "");
            successful = true;
            return successful;
        }

        /// <summary>
        /// Saves under the state's own RegistryKey and the same key name that GetGridState reads. A
        /// null or empty RegistryKey saves nothing.
        /// </summary>
        public void SaveGridState(CBGridState gridState)
        {
            if (string.IsNullOrEmpty(gridState.RegistryKey))
            {
                return;
            }

            string gridStateJson = JsonConvert.SerializeObject(gridState); // serialize

            _requestManager.SetServerRegistryValue(gridState.RegistryKey, CBGridRegistrySettings.CBGridState.ToString(), gridStateJson);

            return;
        }

        /// <summary>
        /// Only columns with a non-empty FieldId are asked for. Field information and dropdown
        /// values are requested for those ids, and the overload below pairs them with their
        /// columns.
        /// </summary>
        public List<CBGridFieldInformation> GetGridFieldInformation(int objectType)
        {
            List<string> fieldIds = ColumnSettings
                .Where((GridColumn c) => !string.IsNullOrEmpty(c.FieldId))
                .Select((GridColumn c) => c.FieldId)
                .ToList();

            ObjectListRequest standardListReq = new ObjectListRequest
            {
                ObjectType = objectType,
                PageSize = 0,
                FieldIds = fieldIds,
                IncludeFieldInformation = true,
                IncludeDropDownValues = true
            };

            ObjectListResult result = _requestManager.ObjectListRequest(standardListReq);

            return GetGridFieldInformation(fieldIds, result.FieldInformation);
        }

        /// <summary>
        /// Keeps the order of fieldIds and pairs each id with the first column and the first
        /// metadata entry that have that id. An id that lacks either is dropped, so ids ["A","B"]
        /// with metadata only for "A" give one entry, and a repeated id gives a repeated entry.
        /// </summary>
        public List<CBGridFieldInformation> GetGridFieldInformation(List<string> fieldIds, List<FieldInformation> fieldInformation)
        {
            return fieldIds.Select((string fieldId) =>
                                    new CBGridFieldInformation()
                                    {
                                        GridColumn = ColumnSettings.FirstOrDefault((GridColumn c) => c.FieldId == fieldId),
                                        FieldInformation = fieldInformation.FirstOrDefault((FieldInformation f) => f.FieldId == fieldId)
                                    })
                .Where((CBGridFieldInformation field) => field.GridColumn != null && field.FieldInformation != null)
                .ToList();
        }

        public CBGridDataResponse GenerateResultSet(CBGridDataRequest request)
        {
            Guid resultsId;
            int rowCount;
            CBGridState gridState = request.GridState;

            // Without filters, the parent's item list is the whole set, and it is requested with
            // ParentId even when that is Guid.Empty.
            if (gridState.Filters.Any())
            {
                ApplyFilters(request.ObjectType, gridState.Filters, out resultsId, out rowCount);
                // A grid under a parent keeps only the filtered items that are the parent's.
                if (request.ParentId != Guid.Empty)
                {
                    ListFilterResults parentResults = _requestManager.GetObjectsByMergingResults(request.ObjectType,
                        new List<Guid> { resultsId, _requestManager.FilterItemList(request.ObjectType, request.ParentId).ResultsId }, MergeType.AND);
                    resultsId = parentResults.ResultsId.ParseGuid();
                    rowCount = parentResults.RowCount;
                }
            }
            else
            {
                FilterResult filterResult = _requestManager.FilterItemList(request.ObjectType, request.ParentId);
                resultsId = filterResult.ResultsId;
                rowCount = filterResult.RowCount;
            }

            // SortGridResult returns early on an empty ResultsId, so the new id is written to the
            // request first. Because SortGridResult saves the state itself, the else avoids a
            // second save. If SortByDirection is empty, though, nothing is sorted or saved on this
            // path.
            if (!string.IsNullOrEmpty(request.GridState.SortByColumn))
            {
                request.ResultsId = resultsId;
                SortGridResult(request);
            }
            else if (request.SaveGridState)
            {
                SaveGridState(request.GridState);
            }

            return new CBGridDataResponse
            {
                ResultsId = resultsId,
                Total = rowCount
            };
        }

        public void SortGridResult(CBGridDataRequest request)
        {
            if (request.GridState == null)
            {
                return;
            }

            if (request.ResultsId == Guid.Empty || string.IsNullOrEmpty(request.GridState.SortByColumn) || string.IsNullOrEmpty(request.GridState.SortByDirection))
            {
                return;
            }

            // Only the exact string "asc" sorts ascending. Any other non-empty direction, such as
            // "desc" or "ASC", sorts descending.
            _requestManager.SortItemList(request.ResultsId,
                                         request.ObjectType,
                                         request.GridState.SortByColumn,
                                         request.GridState.SortByDirection == "asc" ? SortDirection.Ascending : SortDirection.Descending);

            if (request.SaveGridState)
            {
                SaveGridState(request.GridState);
            }

            return;
        }

        /// <summary>
        /// A request that carries a ResultsId reuses that set and its Total, so later pages need
        /// only the one list call. An empty ResultsId triggers filtering, sorting and saving.
        /// </summary>
        public CBGridDataResponse ExecuteDataRequest(CBGridDataRequest request)
        {
            // results id == empty -> generate result set
            CBGridDataResponse response = new CBGridDataResponse
            {
                ResultsId = request.ResultsId,
                Total = request.Total
            };

            if (response.ResultsId == Guid.Empty)
            {
                // execute new data request
                response = GenerateResultSet(request);
            }

            response.PageSize = request.PageSize;
            response.PageIndex = request.PageIndex;

            int startIndex = request.PageSize * request.PageIndex + 1;

            // A non-negative StartIndex overrides PageSize times PageIndex; e.g. 50 and 3 give
            // 151 (the server counts rows from 1).
            if (request.StartIndex >= 0)
            {
                startIndex = request.StartIndex;
            }

            List<string> fieldIds = ColumnSettings
                .Where((GridColumn c) => !string.IsNullOrEmpty(c.FieldId))
                .Select((GridColumn c) => c.FieldId)
                .ToList();

            ObjectListRequest standardListReq = new ObjectListRequest
            {
                ResultsId = response.ResultsId,
                ObjectType = request.ObjectType,
                StartIndex = startIndex,
                PageSize = request.PageSize,
                FieldIds = fieldIds,
                IncludeDropDownValues = true
            };

            ObjectListResult result = _requestManager.ObjectListRequest(standardListReq);

            // With BasicData, the server objects are returned as they came; otherwise
            // ToCBGridRowList turns them into grid rows.
            if (request.BasicData)
            {
                response.BasicData = result.Objects;
            }
            else
            {
                response.Data = result.Objects.ToCBGridRowList();
            }

            return response;
        }

        /// <summary>
        /// Each filter becomes one child group, and LogicalOperator.All joins the groups, so an
        /// object has to match every filter.
        /// </summary>
        private void ApplyFilters(int objectType, IEnumerable<CBGridFilter> filters, out Guid resultsId, out int rowCount)
        {
            StoredQuery storedQuery = new StoredQuery
            {
                ObjectType = objectType,
                LogicalOperator = LogicalOperator.All,
                ActiveStatusFilter = ActiveObjects.Both,
                Conditions = new List<SearchCondition>(),
                ChildGroups = filters.Select(GetSearchGroup).ToList()
            };

            CBChartFindResultsResponse result = _requestManager.RunStoredQueryByQuery(storedQuery);
            resultsId = result.resultSetId;
            rowCount = result.resultsCount;
        }

        /// <summary>
        /// The last pair of the FieldId map gives the searched object type (Key) and item type
        /// (Value). A positive filter LookupType wins; otherwise that key is used, so LookupType 0
        /// with a last pair of (12, 5) searches with 12. An empty map makes Last throw
        /// InvalidOperationException.
        /// </summary>
        private static SearchGroup GetSearchGroup(CBGridFilter filter)
        {
            SearchGroup searchGroup = new SearchGroup();
            Dictionary<int, int> fieldMap = filter.FieldId.ToFieldDictionary();
            KeyValuePair<int, int> searchField = fieldMap.Last();
            int LookupType = filter.LookupType > 0 ? filter.LookupType : searchField.Key;

            // Each filter value gives one condition, and a null or empty value matches with
            // EQUALS_ANY_OR_NOTHING instead of ExactMatch.
            foreach (SearchCondition searchCondition in filter.Values.Select((string value) => new SearchCondition
            {
                Operator = string.IsNullOrEmpty(value) ? SearchOperatorType.EQUALS_ANY_OR_NOTHING : SearchOperatorType.ExactMatch,
                SearchValue = value,
                Field = new SearchField
                {
                    ObjectType = searchField.Key,
                    ItemType = searchField.Value,
                    LookupType = LookupType
                }
            }))
            {
                // Every pair, the last one included, enters the chain in reverse enumeration
                // order. A map of (3,1),(12,5) yields (12,5) and then (3,1).
                foreach (KeyValuePair<int, int> pair in fieldMap.Reverse())
                {
                    searchCondition.Field.Chain.Add(new SearchChainItem
                    {
                        ObjectType = pair.Key,
                        LookupFieldType = pair.Value
                    });
                }

                searchGroup.Conditions.Add(searchCondition);
            }

            // Any joins the values within one filter, so matching a single value is enough.
            searchGroup.LogicalOperator = LogicalOperator.Any;

            return searchGroup;
        }
    }
}
