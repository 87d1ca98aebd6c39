/*
 * Runs a search over one object type through the Mesa API. The constructor loads that type's
 * data-view fields. Callers then add conditions and set the status, class, ownership and date
 * filters, and Go sends them all to Find. Find fills _searchId and _totalPages by ref. Reset
 * clears the conditions and asks the API to drop the held result set, and the finalizer calls
 * Reset as well.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace FindObject
{
    public class FindObject
    {
        /// <summary>
        /// Operation codes of the generic find operation (first argument of FindOperation).
        /// </summary>
        public enum Operation
        {
            GetAutoCompleteSugestions,
            GetScrollHint,
            GetResultsCount,
            CloneResults
        }

        /// <summary>
        /// Operation codes of the generic data view operation (first argument of DataViewOperation).
        /// </summary>
        public enum DataViewOperation
        {
            DataViewClear
        }

        /// <summary>
        /// Filled by ref from DataViewGet in LoadFields, so it is only meaningful after
        /// construction has loaded the fields.
        /// </summary>
        private bool _isDefaultDataView;

        private Mesa.MesaApi _mesaApi;
        private int _objectType;
        private List<Condition> _conditions;
        private List<Field> _fields;
        private Dictionary<string, Field> _mapFields;
        /// <summary>
        /// Guid.Empty means no server-side result set is held; Go sets it through Find and Reset
        /// puts it back to empty.
        /// </summary>
        private Guid _searchId;
        private int _pageSize;     // Number of rows to return in Find response
        private int _totalPages;   // Total pages of results
        private string _classArgs = string.Empty;
        private MesaUtilities.ActiveObjects _status;
        /// <summary>
        /// Passed to BuildFilterList as is; only the three-argument SetFilter changes it from -1.
        /// </summary>
        private int _ownership = -1;
        private DateRangeFilter _filterCreationDate;
        private DateRangeFilter _filterModifiedDate;

        public FindObject(int objectType, Mesa.MesaApi mesaApi)
        {
            _searchId = Guid.Empty;
            _mesaApi = mesaApi;
            _objectType = objectType;
            _conditions = new List<Condition>();
            _fields = new List<Field>();
            _mapFields = new Dictionary<string, Field>();
            _pageSize = 250;
            _totalPages = 0;

            // The result is ignored: when not logged in, or when loading fails, Fields stays empty
            // or holds only the rows read before the error.
            LoadFields();
        }

        public int ObjectType
        {
            get { return _objectType; }
        }

        public Guid SearchID
        {
            get { return _searchId; }
        }

        public List<Condition> Conditions
        {
            get { return _conditions; }
        }

        /// <summary>
        /// When the object is collected, Reset still releases any result set the server holds for
        /// it.
        /// </summary>
        ~FindObject()
        {
            Reset();
        }

        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }

        public bool IsDefaultDataView
        {
            get { return _isDefaultDataView; }
        }

        /// <summary>
        /// Returns false with no API, when not logged in, when DataViewGet yields no table, or when
        /// building a Field from a row throws. Only the first table is read.
        /// </summary>
        private bool LoadFields()
        {
            if (_mesaApi == null || !_mesaApi.LoggedIn)
                return false;

            var dataSet = new DataSet();
            _mesaApi.DataViewGet(_objectType, ref dataSet, ref _isDefaultDataView);
            if (dataSet.Tables.Count < 1)
                return false;

            try
            {
                foreach (DataRow row in dataSet.Tables[0].Rows)
                {
                    var field = new Field(row);
                    _fields.Add(field);
                    // Every row goes into the list, but the map keeps only the first field for
                    // each FullFieldId, so duplicate ids resolve to the earliest row.
                    if (!_mapFields.ContainsKey(field.FullFieldId))
                        _mapFields.Add(field.FullFieldId, field);
                }
            }
            catch (Exception exc)
            {
                Mesa.CustomExceptionHandler.HandleException(exc);
                MesaUtilities.MesaUtils.ShowFormatedErrMsg("Error loading Data View fields.", exc.Message);
                return false;
            }

            // Sorting is reached only when every row loaded; after an exception the list stays in
            // row order.
            _fields.Sort();
            return true;
        }

        public Field SearchByFullFieldID(string fullFieldID)
        {
            // Unknown ids give null rather than throwing.
            if (_mapFields.ContainsKey(fullFieldID))
                return _mapFields[fullFieldID];
            return null;
        }

        public List<Field> Fields
        {
            get { return _fields; }
        }
        
        public void AppendCondition(Condition condition)
        {
            _conditions.Add(condition);
        }

        public void AppendCondition(Field field, Operator op, string value, string value2, string value3, bool bNarrowResults)
        {
            var condition = new Condition(field, op, value, value2, value3, bNarrowResults);
            AppendCondition(condition);
        }

        /// <summary>
        /// Class arguments and ownership keep whatever the three-argument overload last set.
        /// </summary>
        public void SetFilter(MesaUtilities.ActiveObjects status)
        {
            _status = status;
        }

        public void SetFilter(MesaUtilities.ActiveObjects status, string classArgs, int ownership)
        {
            _status = status;
            _classArgs = classArgs;
            _ownership = ownership;
        }

        public void SetModifiedFilter(DateRangeFilter datefilter)
        {
            _filterModifiedDate = datefilter;
        }

        public void SetCreatedFilter(DateRangeFilter datefilter)
        {
            _filterCreationDate = datefilter;
        }

        /// <summary>
        /// Conditions are always cleared, but filters and page size stay. The API is called only
        /// when a search id is held, so calling Reset twice is harmless.
        /// </summary>
        public void Reset() 
        {
            _conditions.Clear();
            if (_searchId != Guid.Empty)
            {
                _mesaApi.FindClearResults(_searchId);
                _searchId = Guid.Empty;
                _totalPages = 0;
            }
        }

        public int Go()
        {
            // Builds the request from the current conditions and filters, so they must be set
            // before this call. PageSize is read here, so changing it affects only the next Go.
            var arguments = FindObjectWorker.BuildArgumentList(_objectType, _conditions);  // Build the argument list
            var strFilter = FindObjectWorker.BuildFilterList(_status, _classArgs,_ownership, _filterCreationDate, _filterModifiedDate);
            _mesaApi.Find(arguments, strFilter, _pageSize, ref _searchId, ref _totalPages);
            return _totalPages;
        }

        /// <summary>
        /// Fills the caller's list and sorts it in place with Field's own ordering.
        /// </summary>
        public void GetQuickFields(ref List<Field> fields)
        {
            _mesaApi.DataViewGetQuickFields(_objectType, ref fields);
            fields.Sort();
        }

        public void SetQuickFields(List<Field> fields)
        {
            _mesaApi.DataViewSetQuickFields(_objectType, fields);
        }

        public void ResetQuickFields()
        {
            // Storing an empty list is how the quick fields are reset.
            var fields = new List<Field>();
            _mesaApi.DataViewSetQuickFields(_objectType, fields);
        }
    }
}
