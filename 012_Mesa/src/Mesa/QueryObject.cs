using System;
using Models;

namespace Mesa
{
    /// <summary>
    /// A stored query of one object type: Run asks the server to run it and keeps the number of
    /// items found.
    /// </summary>
    public class QueryObject
    {
        private MesaApiUi _mesaApiUi;
        private int _objectType;
        private int _storedQueryID = -1;
        private int _totalPages = 0;

        public QueryObject(MesaApiUi mesaApiUi, int objectType)
        {
            _mesaApiUi = mesaApiUi;
            _objectType = objectType;
        }

        public int ObjectType
        {
            get { return _objectType; }
        }

        public int StoredQueryID
        {
            get { return _storedQueryID; }
            set { _storedQueryID = value; }
        }

        public string Description { get; set; }

        /// <summary>
        /// The item count of the last run, as the server reports it.
        /// </summary>
        public int TotalPages
        {
            get { return _totalPages; }
        }

        /// <summary>
        /// Runs the stored query and returns the id of its result set.
        /// </summary>
        public Guid Run()
        {
            CBChartFindResultsResponse result = global::MesaApi.OutlookRequestManager.Instance.RunStoredQueryById(_storedQueryID);
            _totalPages = result.resultsCount;
            return result.resultSetId;
        }
    }
}
