/*
 * Supplies pages of report rows from a data-access object. When neither an object nor a resultset
 * is set, it first runs a stored query or a condition search to get a resultset, sorts that
 * resultset on the first page, and then reads one page at a time into a DataSet. SupplyPageOfData
 * is the entry point: it records the requested boundary and runs PerformPageRetrieval, either
 * inline or on a BackgroundWorker while the caller waits on a flag, then returns the first table
 * of a fresh DataSet or null. A process-wide counter tracks how many holders share a resultset, so
 * Close clears the server-side results only when the last reference goes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace GartaTec
{
	/// <summary>
	/// Counts references per resultset ID; the private constructor makes Tracker the only instance.
	/// </summary>
	public class RecordsetReferenceTracker
	{
		public static RecordsetReferenceTracker Tracker = new RecordsetReferenceTracker();

		private Dictionary<Guid, int> _referenceCounter = new Dictionary<Guid, int>();

		private RecordsetReferenceTracker()
		{
		}

		/// <summary>
		/// A new ID starts at 1 and an existing one goes up by one.
		/// </summary>
		public void Increment(Guid recordsetID)
		{
			if (_referenceCounter.ContainsKey(recordsetID))
			{
				lock (this)
				{
					_referenceCounter[recordsetID]++;
				}
			}
			else
			{
				_referenceCounter.Add(recordsetID, 1);
			}
		}
		/// <summary>
		/// Unknown IDs are ignored, the count is never lowered below zero, and an entry is removed
		/// once it reaches zero, so Count then reports 0 for it.
		/// </summary>
		public void Decrement(Guid recordsetID)
		{
			if (_referenceCounter.ContainsKey(recordsetID))
			{
				if (_referenceCounter[recordsetID] > 0)
				{
					lock (this)
					{
						_referenceCounter[recordsetID]--;
					}
				}
				if (_referenceCounter[recordsetID] == 0)
				{
					_referenceCounter.Remove(recordsetID);
				}
			}
		}

		public int Count(Guid recordsetID)
		{
			if (_referenceCounter.ContainsKey(recordsetID))
			{
				return _referenceCounter[recordsetID];
			}

			return 0;
		}
	}

	/// <summary>
	///		The responsibility of this class is to retrieve data 
	///		in memory that will be fed to DataGrid. This is also
	///		accessing the database. This is the data supplier a.k.a.
	///		model.
	/// </summary>
	[Serializable]
	public class ReportDataPageRetriever : IDataPageRetriever
	{
		IRetrieverDataAccess		_dataAccess = null;
		int							_objectType = -1;
		List<ReportField>			_requestedFields = null;
		/// <summary>
		/// -1 means no stored query is used.
		/// </summary>
		int							_queryID = -1;
		List<FindObject.Field>		_findFieldList = null;
		List<FindObject.Condition>	_conditions = new List<FindObject.Condition>();
		string						_itemlist = string.Empty;
		Guid						_objectID = Guid.Empty;
		/// <summary>
		/// Guid.Empty means no resultset yet; Find or ReportingGetRecordset fill it in through ref.
		/// </summary>
		Guid						_resultsetID = Guid.Empty;
		Guid						_relatedTo = Guid.Empty;
		string						_parentChain = string.Empty;
		string						_fromLinked = string.Empty;
		Guid						_criteriaID = Guid.Empty;
		Guid						_criteriaID2 = Guid.Empty;
		DateTime					_startDate = DateTime.MinValue;
		DateTime					_endDate = DateTime.MinValue;
		MesaUtilities.ActiveObjects	_status = MesaUtilities.ActiveObjects.Both;
		string						_classes = string.Empty;
		string						_sortByArgs = string.Empty;
		string						_sortOrderArgs = string.Empty;
		/// <summary>
		/// Stays -1 until the first read sets it; after that it is used to tell when a requested
		/// page lies past the end.
		/// </summary>
		int							_totalRowCount = -1;
		int							_lowerPageBoundary = 0;
		int							_rowsPerPage = 500;
		System.Data.DataSet			_dsObjects = null;
		bool						_firstPage = true;
		IReportLoadingNotifiable	_loadingSubscriber = null;
		bool						_loadOnBackgnd = false;
		/// <summary>
		/// Set in the finally of PerformPageRetrieval; SupplyPageOfData loops until it becomes true
		/// when loading in the background.
		/// </summary>
		bool						_retrievalDone = false;
		bool						_returnRelatedCount = false;
		BackgroundWorker			_backgroundWorker = null;
		/// <summary>
		/// True while a retrieval runs; Close then leaves the resultset reference alone.
		/// </summary>
		bool						_loading = false;
		bool						_closed = false;

		public ReportDataPageRetriever(IRetrieverDataAccess dataAccess, int objecttype, 
			List<ReportField> requestedFields, int queryID, List<FindObject.Field> findFieldList, 
			Guid objectID, Guid resultset, Guid relatedTo, string parentChain, string fromLinked,
			Guid criteriaID, Guid criteriaID2, DateTime startDate, DateTime endDate,
			MesaUtilities.ActiveObjects status, string sortByArgs, string sortOrderArgs,
			bool loadOnBackground, bool returnRelCount)
		{
			_dataAccess = dataAccess;
			_objectType = objecttype;
			_requestedFields = requestedFields;
			_queryID = queryID;
			_findFieldList = findFieldList;
			_objectID = objectID;
			_resultsetID = resultset;
			_relatedTo = relatedTo;
			_fromLinked = fromLinked;
			_parentChain = parentChain;
			_criteriaID = criteriaID;
			_criteriaID2 = criteriaID2;
			_startDate = startDate;
			_endDate = endDate;
			_status = status;
			_sortByArgs = sortByArgs;
			_sortOrderArgs = sortOrderArgs;
			_loadOnBackgnd = loadOnBackground;
			_returnRelatedCount = returnRelCount;

			CreateItemList();
		}

		public IRetrieverDataAccess DataAccess
		{
			get
			{
				return _dataAccess;
			}
			set
			{
				_dataAccess = value;
			}
		}

		public IReportLoadingNotifiable LoadingSubscriber
		{
			get
			{
				return _loadingSubscriber;
			}
			set
			{
				_loadingSubscriber = value;
			}
		}

		public Guid ResultsetID
		{
			get
			{
				return _resultsetID;
			}
		}

		/// <summary>
		/// When a different list object is passed, the previous list is cleared first, so any other
		/// holder of that list sees it emptied; the item list is then rebuilt.
		/// </summary>
		public void SetRequestedFields(List<ReportField> requestedFields)
		{
			if (!ReferenceEquals(_requestedFields, requestedFields))
			{
				_requestedFields.Clear();
			}
			_requestedFields = requestedFields;
			CreateItemList();
		}

		/// <summary>
		/// For object type 2, the item list becomes "*" if any field has one of the four activity
		/// column names, and otherwise stays empty. For other types, each non-virtual field adds
		/// "ObjectType,ParentItem,ItemType[,Chain];". For example, 5, -1 and 3 with no chain give
		/// "5,-1,3;". A related count adds "{objectType},-1,0;".
		/// </summary>
		private void CreateItemList()
		{
			_itemlist = string.Empty;

			if (_objectType == 2)  // Activity?
			{
				foreach (ReportField field in _requestedFields)
				{
					if (field.ActivityColumnName == "contactname" ||
						field.ActivityColumnName == "companyname" ||
						field.ActivityColumnName == "companyphone" ||
						field.ActivityColumnName == "phonenbr")
					{
						_itemlist = "*";
						return;
					}
				}
			}
			else
			{
				System.Text.StringBuilder	text = new StringBuilder();

				foreach (ReportField field in _requestedFields)
				{
					// Virtual fields get their values from a callback, so they are not requested
					// from the data access.
					if (field.IsVirtual)
					{
						continue;
					}

					//	Add the ParentItem, the ItemType and all its children, with each piece separated by a comma.
					text.AppendFormat("{0},{1},{2}", field.ObjectType, field.ParentItem, field.ItemType);
					if (field.Chain.Length > 0)
					{
						text.AppendFormat(",{0}", field.Chain);
					}
					text.Append(";");
				}

				if (_returnRelatedCount)
				{
					text.AppendFormat("{0},-1,0;", _objectType);
				}

				_itemlist = text.ToString();
			}
		}

		public int TotalRowCount
		{
			get
			{
				return _totalRowCount;
			}
		}

		public int ObjectType
		{
			get
			{
				return _objectType;
			}
		}

		/// <summary>
		/// Calls on the same instance run one at a time, since the method locks on the instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public DataTable SupplyPageOfData(int lowerPageBoundary, int rowsPerPage)
		{
			// A new DataSet is made on each call, so the returned table holds only this page.
			_dsObjects = new DataSet();
			_lowerPageBoundary = lowerPageBoundary;
			_rowsPerPage = rowsPerPage;

			if (_loadingSubscriber != null)
			{
				_loadingSubscriber.OnLoadingReportInProgress();
			}

			if (!_loadOnBackgnd)
			{
				PerformPageRetrieval();
			}
			else
			{
				InitializeBackgroundWorker();
				_retrievalDone = false;
				_backgroundWorker.RunWorkerAsync();

				// The calling thread keeps notifying the subscriber until the worker's finally
				// block sets the flag.
				while (!_retrievalDone)
				{
					if (_loadingSubscriber != null)
					{
						_loadingSubscriber.OnLoadingReportInProgress();
					}
				}
			}

			if (_loadingSubscriber != null)
			{
				_loadingSubscriber.OnLoadingReportDone();
			}

			// No table is produced when the retriever is closed, the page lies past the end, or an
			// error was handled.
			if (_dsObjects.Tables.Count > 0)
			{
				return _dsObjects.Tables[0];
			}
			return null;
		}

		private void InitializeBackgroundWorker()
		{
			_backgroundWorker = new BackgroundWorker();
			_backgroundWorker.DoWork +=	new DoWorkEventHandler(BackgroundWorkerDoWork);	
		}

		private void BackgroundWorkerDoWork(object sender, DoWorkEventArgs e)
		{

				PerformPageRetrieval();

		}
		/// <summary>
		/// With no conditions it does nothing and returns false. Otherwise Find stores a new
		/// resultset ID in _resultsetID, and the returned result count is not kept.
		/// </summary>
		private bool RunQueryConditions()
		{
			if (_conditions.Count == 0)
			{
				return false;
			}

			string args = FindObject.FindObjectWorker.BuildArgumentList(_objectType, _conditions);
			string filter = FindObject.FindObjectWorker.BuildFilterList(_status, _classes);
			int	resultCount = 0;
			
			_dataAccess.Find(args, filter, _rowsPerPage, ref _resultsetID, ref resultCount);
			
			return true;
		}

		private bool RunStoredQuery()
		{
			// Returns false only when there is no query ID and a find field list is present;
			// otherwise the stored query's conditions, status and classes overwrite the fields
			// before being run.
			if (_queryID == -1 && _findFieldList != null)
			{
				return false;
			}

			_dataAccess.DataViewQueryRead(_queryID, _findFieldList, out this._conditions, out _status, out _classes);
			return RunQueryConditions();
		}

		/// <summary>
		/// The order matters: get a resultset, sort it once, check for the end, then read the page.
		/// _closed is checked after each remote step so a Close stops further calls. Errors go to
		/// the handler and yield false. The finally block runs on every path, including early
		/// returns, so sorting happens only on the first attempt and a waiting caller is always
		/// released.
		/// </summary>
		private bool PerformPageRetrieval()
		{
			_loading = true;
			try
			{
				if (_objectID == Guid.Empty && _resultsetID == Guid.Empty)
				{
					if (_queryID != -1 && _resultsetID == Guid.Empty)
					{
						RunStoredQuery();
					}
					if (_queryID == -1 && _resultsetID == Guid.Empty && _conditions.Count > 0)
					{
						RunQueryConditions();
					}
				}

				if (_closed)
					return false;

				if (_firstPage && _resultsetID != Guid.Empty)
				{
					//	Arguments should be sent in with the dataView.ActiveQuery
					_dataAccess.ReportingSortResults(_resultsetID, _objectType, _sortByArgs, _sortOrderArgs);
				}

				if (_closed)
					return false;

				//	Determine if the end was reached.
				if (_totalRowCount != -1 && _lowerPageBoundary >= _totalRowCount)
				{
					return false;
				}

				string assistInfo = _dataAccess.ReportingGetRecordset(ref _resultsetID, _objectID, _objectType, _itemlist,
																	_lowerPageBoundary, _rowsPerPage, 
																	ref _dsObjects, ref _totalRowCount, 
																	_relatedTo, _parentChain, _fromLinked,
																	_criteriaID, _criteriaID2,
																	_startDate, _endDate, _status, _sortByArgs, 
																	_sortOrderArgs);

			}
			catch (Exception err)
			{
				Mesa.CustomExceptionHandler.HandleException(err);

				return false;
			}
			finally
			{
				_firstPage = false;
				_retrievalDone = true;
				_loading = false;
			}
			if (_closed)
				return false;

			return true;

		}

		public bool IsClosed
		{
			get
			{
				return _closed;
			}
		}

		/// <summary>
		/// Marks the retriever closed. If a resultset exists and no retrieval is running, it drops
		/// one reference, and when none remain it clears the server results and forgets the ID.
		/// </summary>
		public void Close()
		{
			_closed = true;
			if (_resultsetID != Guid.Empty && !_loading)
			{
				RecordsetReferenceTracker.Tracker.Decrement(_resultsetID);

				if (RecordsetReferenceTracker.Tracker.Count(_resultsetID) == 0)
				{
					_dataAccess.FindClearResults(_resultsetID);
					_resultsetID = System.Guid.Empty;
				}
			}
		}
	}
}
