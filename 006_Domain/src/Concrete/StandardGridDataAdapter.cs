/*
 * Reads and writes a standard grid's state as JSON in a server registry entry, and builds, sorts
 * and pages server result sets for the grid. ExecuteDataRequest starts a new set through
 * GenerateResultSet only when the request has no ResultsId. That set comes from a stored query
 * built by ApplyFilters and GetSearchGroup, or from the parent's item list. It may then be sorted
 * and the state saved, and one page of objects is fetched and mapped with ToStandardGridRowList.
 * The columns held in ColumnSettings supply the field ids used both for page fetches and for field
 * metadata.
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
    public class StandardGridDataAdapter : IStandardGridDataAdapter
    {
        /// <summary>
        /// All server work in this class, including registry values, object lists, filtering,
        /// merging, sorting and stored queries, is done through this manager.
        /// </summary>
        private readonly ICBRequestManager _requestManager;

        /// <summary>
        /// Assigned only through the ColumnSettings setter, so every stored column has
        /// GridFieldName filled in.
        /// </summary>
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
        /// Sets GridFieldName from GetFieldName on each column and returns the columns as a new
        /// list. The constructor turns a null argument into an empty list before this runs.
        /// </summary>
        public static List<GridColumn> UpdateColumnSettingsGridFieldName(List<GridColumn> columnSettings)
        {
            return columnSettings.Select((GridColumn col) =>
            {
                col.GridFieldName = col.GetFieldName();
                return col;
            }).ToList();
        }
        
        public StandardGridDataAdapter(ICBRequestManager requestManager, List<GridColumn> columnSettings = null)
        {
            _requestManager = requestManager;
            ColumnSettings = columnSettings ?? new List<GridColumn>();
        }

        /// <summary>
        /// Only an objectType above zero triggers the field metadata request. Otherwise
        /// GridFieldInfo is an empty list next to the loaded state.
        /// </summary>
        public StandardGridSettings GetGridSettings(string registryKey, int objectType = -1)
        {
            StandardGridState gridState = GetGridState(registryKey);
            List<StandardGridFieldInformation> fieldInfo = new List<StandardGridFieldInformation>();

            if (objectType > 0)
            {
                fieldInfo = GetGridFieldInformation(objectType);
            }

            return new StandardGridSettings
            {
                GridState = gridState,
                GridFieldInfo = fieldInfo
            };
        }

        /// <summary>
        /// Three cases give the fresh default state: no registry entries, no entry under the grid
        /// state key, or an empty value, as left by ClearGridState. Otherwise the deserialized JSON
        /// is returned in place of the default, with none of the argument's values kept.
        /// </summary>
        public StandardGridState GetGridState(string registryKey)
        {
            StandardGridState gridState = new StandardGridState(registryKey);

            // retrieve registry saved grid settings
            CBKeyValuePair[] registrySettings = _requestManager.GetServerRegistryValues(registryKey);

            if (registrySettings == null)
            {
                return gridState;
            }

            CBKeyValuePair savedRegistrySetting = registrySettings.FirstOrDefault((CBKeyValuePair setting) => setting.Key == StandardGridRegistrySettings.StandardGridState.ToString());

            if (savedRegistrySetting == null || string.IsNullOrEmpty(savedRegistrySetting.Value))
            {
                return gridState;
            }

            gridState = JsonConvert.DeserializeObject<StandardGridState>(savedRegistrySetting.Value);

            return gridState;
        }

        /// <summary>
        /// Includes only filters whose first value is a valid GUID, but all values of such a filter
        /// are passed to ParseGuid. Only object names are requested. FilterObjects is set only when
        /// at least one object comes back.
        /// </summary>
        public StandardGridDataResponse GetFilterObjects(StandardGridDataRequest request)
        {
            StandardGridDataResponse response = new StandardGridDataResponse();

            if (request.GridState.Filters.Count <= 0)
                return response;

            List<Guid> filterObjectGuids = request.GridState.Filters
                .Where((StandardGridFilter f) => f.Values[0].IsGuidValid())
                .SelectMany((StandardGridFilter f) => f.Values)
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

        public bool ClearGridState(StandardGridState gridState)
        {
            return ClearGridState(gridState.RegistryKey);
        }

        /// <summary>
        /// Clearing stores an empty string under the grid state key, and GetGridState treats that
        /// as no saved state. The result is false only for a null or empty registryKey, in which
        /// case no server call is made.
        /// </summary>
        public bool ClearGridState(string registryKey)
        {
            bool successful = false;

            if (string.IsNullOrEmpty(registryKey))
            {
                return successful;
            }

            _requestManager.SetServerRegistryValue(registryKey, StandardGridRegistrySettings.StandardGridState.ToString(), "");
            successful = true;
            return successful;
        }

        /// <summary>
        /// The whole state is serialized, and it is written under its own RegistryKey and the key
        /// name that GetGridState looks up. Without a RegistryKey nothing is written.
        /// </summary>
        public void SaveGridState(StandardGridState gridState)
        {
            if (string.IsNullOrEmpty(gridState.RegistryKey))
            {
                return;
            }

            string gridStateJson = JsonConvert.SerializeObject(gridState); // serialize

            _requestManager.SetServerRegistryValue(gridState.RegistryKey, StandardGridRegistrySettings.StandardGridState.ToString(), gridStateJson);

            return;
        }

        /// <summary>
        /// Field ids are taken from columns with a non-empty FieldId, and the request asks for
        /// field information and dropdown values for them. The result's FieldInformation is then
        /// matched to the columns.
        /// </summary>
        public List<StandardGridFieldInformation> GetGridFieldInformation(int objectType)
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
        /// Each id in fieldIds gives at most one entry, in the same order: the first column and the
        /// first metadata entry with that id. Ids missing either are removed, so ids ["X","Y","X"]
        /// with metadata for "X" only give two "X" entries.
        /// </summary>
        public List<StandardGridFieldInformation> GetGridFieldInformation(List<string> fieldIds,List<FieldInformation> fieldInformation)
        {
            return fieldIds.Select((string fieldId) =>
                                    new StandardGridFieldInformation()
                                    {
                                        GridColumn = ColumnSettings.FirstOrDefault((GridColumn c) => c.FieldId == fieldId),
                                        FieldInformation = fieldInformation.FirstOrDefault((FieldInformation f) => f.FieldId == fieldId)
                                    })
                .Where((StandardGridFieldInformation field) => field.GridColumn != null && field.FieldInformation != null)
                .ToList();
        }

        public StandardGridDataResponse GenerateResultSet(StandardGridDataRequest request)
        {
            Guid resultsId;
            int rowCount;
            StandardGridState gridState = request.GridState;

            // Filters lead to a stored query, followed by an AND merge with the parent's list when
            // ParentId is set. With no filters, FilterItemList with ParentId supplies the set and
            // its row count directly.
            if (gridState.Filters.Any())
            {
                ApplyFilters(request.ObjectType, gridState.Filters, out resultsId, out rowCount);
                // A grid under a parent keeps only the filtered items that are the parent's.
                if (request.ParentId != Guid.Empty)
                {
                    ListFilterResults parentResults = _requestManager.GetObjectsByMergingResults(request.ObjectType,
                        new List<Guid> { resultsId, _requestManager.FilterItemList(request.ObjectType, request.ParentId).ResultsId }, MergeType.AND);
                    // ParseGuid converts the merged ResultsId, and the merged RowCount replaces
                    // the stored query count.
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

            // The request gets the new ResultsId because SortGridResult ignores an empty one. The
            // else branch exists because SortGridResult saves the state when SaveGridState is set.
            // With an empty SortByDirection, neither a sort nor a save happens here.
            if (!string.IsNullOrEmpty(request.GridState.SortByColumn))
            {
                request.ResultsId = resultsId;
                SortGridResult(request);
            }
            else if (request.SaveGridState)
            {
                SaveGridState(request.GridState);
            }

            return new StandardGridDataResponse
            {
                ResultsId = resultsId,
                Total = rowCount
            };
        }

        public void SortGridResult(StandardGridDataRequest request)
        {
            if (request.GridState == null)
            {
                return;
            }

            // Sorting needs a result set, a sort column and a direction. If any is missing, the
            // method returns without sorting or saving.
            if (request.ResultsId == Guid.Empty || string.IsNullOrEmpty(request.GridState.SortByColumn) || string.IsNullOrEmpty(request.GridState.SortByDirection))
            {
                return;
            }

            // Directions other than the exact string "asc" all sort descending, including "Asc".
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
        /// A non-empty request ResultsId means an existing set is paged with the caller's Total.
        /// Only an empty ResultsId starts a new set through GenerateResultSet, which supplies
        /// ResultsId and Total.
        /// </summary>
        public StandardGridDataResponse ExecuteDataRequest(StandardGridDataRequest request)
        {
            // results id == empty -> generate result set
            StandardGridDataResponse response = new StandardGridDataResponse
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

            // A non-negative StartIndex overrides the page arithmetic; e.g. PageSize 50, PageIndex
            // 3 gives 151 (rows count from 1) unless StartIndex is 0 or more.
            if (request.StartIndex >= 0)
            {
                startIndex = request.StartIndex;
            }

            // Uses the same column filter as GetGridFieldInformation, so the page and the field
            // metadata cover the same field ids.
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

            // BasicData returns the raw server objects; otherwise each object is mapped to a
            // StandardGridRow.
            if (request.BasicData)
            {
                response.BasicData = result.Objects;
            }
            else
            {
                response.Data = result.Objects.ToStandardGridRowList();
            }

            return response;
        }

        /// <summary>
        /// Every filter gives one child group of the stored query, and LogicalOperator.All means an
        /// object must satisfy all of them. The query's result set id and count are passed back
        /// through the out parameters.
        /// </summary>
        private void ApplyFilters(int objectType, IEnumerable<StandardGridFilter> filters, out Guid resultsId, out int rowCount)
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
        /// ToFieldDictionary turns FieldId into int pairs, and the last pair gives the target
        /// object type and item type. LookupType falls back to that object type unless the filter
        /// has a positive one: a filter LookupType of 7 stays 7, while 0 with a last pair of (20,
        /// 4) becomes 20. Last throws InvalidOperationException on an empty map.
        /// </summary>
        private static SearchGroup GetSearchGroup(StandardGridFilter filter)
        {
            SearchGroup searchGroup = new SearchGroup();
            Dictionary<int, int> fieldMap = filter.FieldId.ToFieldDictionary();
            KeyValuePair<int, int> searchField = fieldMap.Last();
            int LookupType = filter.LookupType > 0 ? filter.LookupType : searchField.Key;

            // Each value becomes a condition. A null or empty value uses EQUALS_ANY_OR_NOTHING,
            // and anything else uses ExactMatch.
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
                // The chain holds every pair of the map in reverse order, the target pair first.
                // For example, (2,9),(20,4) gives (20,4) and then (2,9).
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

            // Within a filter, conditions are joined with Any, so an object matches when it meets
            // one of the filter's values.
            searchGroup.LogicalOperator = LogicalOperator.Any;

            return searchGroup;
        }
    }
}
