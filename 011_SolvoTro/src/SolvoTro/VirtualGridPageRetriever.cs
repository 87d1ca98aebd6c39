using System;
using System.Data;
using System.ComponentModel;

namespace SolvoTro
{
	// this must always be a class in order for it to use references!!
	internal class VirtualGridPageRetriever : IVirtualGridPageRetriever
	{
		/// <summary>
		/// Set when Close is called during a retrieval; the results are then cleared once that
		/// retrieval finishes.
		/// </summary>
		private bool _closePending = false;
		protected Guid _resultsID;
		protected Mesa.MesaApi _mesaApi;
		protected DataTable _dataTable = null;
		protected int _lowerPageBoundary;
		protected int _rowsPerPage;
		// cached values
		protected int _count;
		private bool _loadOnBackgnd;
		private IVirtualGridView _view;
		private volatile bool _retrievalDone;

		private BackgroundWorker _backgroundWorker;
		private bool _loading;

		public VirtualGridPageRetriever(IVirtualGridView view, Mesa.MesaApi mesaApi, Guid resultsID, int count)
		{
			_view = view;
			_mesaApi = mesaApi;
			_resultsID = resultsID;
			_count = count;
			InitializeBackgroundWorker();				
		}

		public int Count
		{
			get{ return _count;}
		}
		public Guid ResultsID
		{
			get{return _resultsID;}
		}

		public bool LoadOnBackgnd
		{
			get{return _loadOnBackgnd;}
			set{_loadOnBackgnd = value;}
		}
		
		/// <summary>
		/// The page comes from GetDataPage via _dataTable, which is reset first so that a fetch
		/// that fills nothing returns null.
		/// </summary>
		public DataTable SupplyPageOfData( int lowerPageBoundary, int rowsPerPage)
		{
			_dataTable = null;
			_lowerPageBoundary = lowerPageBoundary;
			_rowsPerPage = rowsPerPage;
			if (_view != null)
				_view.Loading();			
			if (!_loadOnBackgnd)
			{
				PerformPageRetrieval();
			}
			else
			{
				_retrievalDone = false;
				// The last worker stays busy until its completion reaches this thread, so a page
				// asked for before then goes to a fresh worker.
				if (_backgroundWorker.IsBusy)
					InitializeBackgroundWorker();
				_backgroundWorker.RunWorkerAsync();
				// The page is returned only after the worker sets _retrievalDone. A completion
				// handler would run on this waiting thread, and a late one would end a later wait.
				while (!_retrievalDone)
				{
					if (_view != null)
						_view.Loading();			
				}
			}
			if (_view != null)
				_view.LoadingDidFinish();			
			return _dataTable;
		}

		/// <summary>
		/// Clearing is put off while a retrieval runs. A Guid.Empty ID means the results are
		/// already cleared, so repeated calls do nothing.
		/// </summary>
		public void Close()
		{
			if (_resultsID == Guid.Empty)
				return;			
			if (_loading)
			{
				_closePending = true;
				return;
			}
			_closePending = false;
			_mesaApi.FindClearResults(_resultsID);
			_resultsID = Guid.Empty;
		}

		public bool IsClosePending
		{
			get{return _closePending;}
		}

		private void InitializeBackgroundWorker()
		{
			_backgroundWorker = new BackgroundWorker();
			_backgroundWorker.DoWork += new DoWorkEventHandler(BackgroundWorkerDoWork);
		}
		// executes on a separate thread
		private void BackgroundWorkerDoWork( object sender, DoWorkEventArgs e)
		{
			try
			{
				PerformPageRetrieval() ;
			}
			finally
			{
				_retrievalDone = true;
			}
		}
		// private methods.
		private bool PerformPageRetrieval()
		{
			_loading = true;
			if (_resultsID == Guid.Empty)
				return false;			
			try
			{
				GetDataPage();			
			}
			finally
			{
				_loading = false;
			}
			// A Close that arrived during GetDataPage runs here, after _loading is cleared, so it
			// does not defer itself again.
			if (_closePending)
				Close();
			return true;
		}
		/// <summary>
		/// Subclasses fill _dataTable for _lowerPageBoundary and _rowsPerPage; the base fetches
		/// nothing.
		/// </summary>
		protected virtual void GetDataPage(){}
	}
}
