using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Mesa;
using MesaUtilities;

namespace SolvoTro
{
  /// <summary>
  /// Represents presenter layer of MVP (model-view-presenter) design pattern.
  /// Represents an MVP (model-view-presenter) gui pattern that obtains data from soap
  /// and presents gui infrastructure and also general publish-subscribe. 
  /// </summary>
  internal class VirtualGridPresenter : IVirtualGridPresenter
  {
    #region Constructors

    /// <summary>
    /// Constructs an instance of the class represented.
    /// </summary>
    /// <param name="view">view layer.</param>
    /// <example> 
    /// <code lang="CS">
    /// VirtualGridPresenter VirtualGridPresenter = new VirtualGridPresenter(view);
    /// VirtualGridPresenter.Initialize(null, "Virtual Grid");
    /// </code>
    /// </example>
    public VirtualGridPresenter(IVirtualGridView view)
    {
        _view = view;
    }

    #endregion //Constructors
    #region Public methods

    /// <summary>
    /// Read-only. Returns the columns.
    /// </summary>
    public List<VirtualGridColumn> Columns
    {
        get {return _columnList;}
    }

    /// <summary>
    /// Read-only. Returns the sort criterias.
    /// </summary>
    public List<TorlaroSortCriteria> SortCriteria
    {
        get {return _sortCriteria;}
    }

    /// <summary>
    /// Clones and returns T sort criterias.
    /// </summary>
    public List<T> GetSortCriteria<T>() where T : TorlaroSortCriteria, new()
    {        
        List<T> result = null;
        if (_sortCriteria != null && _sortCriteria.Count > 0)
        {
            result = new List<T>(_sortCriteria.Count);
            TorlaroSortCriteria src = null;
            T dst = default(T);
            for (int i = 0; i < _sortCriteria.Count; i++)
            {
                src = _sortCriteria[i];
                dst = new T();
                dst.SortColumn = src.SortColumn;
                dst.SortDirection = src.SortDirection;
                result.Add(dst);
            }
        }
        return result;
    }

    /// <summary>
    /// Initializes this object with its parent's services.
    /// </summary>
    /// <param name="mesaApi">The object provides an interface to Gui Infrastructure Services.</param>
    /// <param name="gridID">The unique identifier for grid.</param>
    /// <example>
    /// <code lang="CS">
    /// VirtualGridPresenter VirtualGridPresenter = new VirtualGridPresenter(view);
    /// VirtualGridPresenter.Initialize(null, "Virtual Grid");
    /// </code>
    /// </example>
    public virtual void Initialize(object mesaApi, string gridID)
    {
      _mesaApi = mesaApi as Mesa.MesaApi;
      _gridID = gridID;

      Reload();
    }

    /// <summary>
    /// Closes the resultset. Called before grid is closed.
    /// </summary>
    public void CloseResults()
    {
        if (_recordset != null)
        {
            _recordset.Close();
        }
    }

    /// <summary>
    /// Implemented. Sort column and reoload data.
    /// </summary>
    /// <param name="shiftKeyPressed">Bool value to determine if shift key is pressed.</param>
    /// <param name="columnName">The column name.</param>
    /// <param name="descending">Determines if the sort is descending.</param>
    public void SortColumnChanged(bool shiftKeyPressed, string columnName, bool descending)
    {
        // Calls that arrive while ReadSortOrder is applying the saved criteria are ignored. They
        // then neither rewrite the saved order nor start a load.
        if (_readingSortOrder)
        {
            return;
        }

        // A plain click replaces the sort with one column. Shift adds the column, or changes the
        // direction of a column already in the list, keeping its place.
        if (!shiftKeyPressed)
        {
            _sortCriteria.Clear();
        }

        AddToSortCriteria( new TorlaroSortCriteria( columnName, descending ? SortDirection.Descending : SortDirection.Ascending ));
        StringBuilder sortBy = new StringBuilder();
        for (int index = 0; index < _sortCriteria.Count; index++)
        {
            // The saved format is "column,direction;" per criterion, with 0 meaning ascending and
            // 1 descending. For example: "user,0;date,1;".
            sortBy.AppendFormat("{0},{1};", _sortCriteria[index].SortColumn, _sortCriteria[index].SortDirection == SortDirection.Ascending ? "0" : "1");
        }
        _mesaApi.RegistrySetKeyValue(_formName, "SortBy", sortBy.ToString());

        LoadDataInBackgnd();
    }

    /// <summary>
    /// Reloads data in grid.
    /// </summary>
    public void Reload()
    {
        // The view's columns are created before positions are saved, because SaveColumnsPosition
        // reads the visible columns from the view.
        GetColumnList();
        _view.CreateColumns(_columnList);

        // This is set only by SetDefaultColumns, so default positions are written out once, on the
        // first reload after they were applied.
        if (_saveColsPosOnReload)
        {
            SaveColumnsPosition();
            _saveColsPosOnReload = false;
        }

        ReadSortOrder();
        ReadFilter();
        LoadDataInBackgnd();
    }

    /// <summary>
    /// Called when a column has moved. Saves the columns position.
    /// </summary>
    public virtual void ColumnDidMove()
    {
        SaveColumnsPosition();
    }

    /// <summary>
    /// Sets column list. Called by derived classes.
    /// </summary>
    /// <param name="columns">The columns.</param>
    public void GetColumnList( VirtualGridColumn[] columns )
    {
        _columnList.Clear();
        bool setDefaultCols = true;
        string position = String.Empty;
        foreach (VirtualGridColumn col in columns)
        {
            // One saved position for any column is enough to skip the defaults. Columns with no
            // saved value keep whatever Position they already have.
            if (_mesaApi.RegistryGetKeyValue(_gridID, col.Name, ref position))
            {
                // An unparseable saved position becomes -1.
                col.Position = MesaUtilsBase.ParseInteger(position, -1);
                setDefaultCols = false;
            }
                
            _columnList.Add(col);
        }

        if (setDefaultCols)
        {
            SetDefaultColumns();
        }

        _columnList.Sort();
    }

    #endregion //Public methods
    #region Private methods
    /// <summary>
    /// Sets requested columns as default.
    /// </summary>
    private void SetDefaultColumns()
    {
        foreach (VirtualGridColumn col in _columnList)
        {
            col.Position = col.DefaultPos;
        }
        _saveColsPosOnReload = true;
    }

    /// <summary>
    /// Saves pos of grid itself.
    /// </summary>
    public void SaveColumnsPosition()
    {
        VirtualGridColumn col;
        var visCols = _view.GetVisibleColumns();

        //fist turn off all the columns
        for (int i = 0; i < _columnList.Count; i++)
        {
            col = _columnList[i];
            // Every column is first written as -1 so that columns now hidden are stored as hidden.
            // Visible columns are then stored with their display index.
            _mesaApi.RegistrySetKeyValue(_gridID, col.Name, "-1");
        }

        //turn on visible ones
        for (int i = 0; i < visCols.Count; i++)
        {
            col = visCols[i];
            _mesaApi.RegistrySetKeyValue(_gridID, col.Name, i.ToString());
        }
    }

    /// <summary>
    /// Get column list. Implemented in derived classes specific to an instance of a grid.
    /// </summary>
    protected virtual void GetColumnList() {}

    /// <summary>
    /// Loads data in background.
    /// </summary>
    /// <returns>Returns whether or not the load was started.</returns>
    protected bool LoadDataInBackgnd()
    {
        // A request made while a load is running is dropped, not queued, and the caller gets
        // false.
        if (IsBackgndThreadBusy)
        {
            return false;
        }

        _view.Loading();
        // The view is detached from the current recordset before the worker starts building a new
        // one.
        _view.SetDataSource(null);
        _threadLoad = new BackgroundWorker();
        _threadLoad.DoWork += new DoWorkEventHandler(PerformLoad);
        _threadLoad.RunWorkerCompleted += new RunWorkerCompletedEventHandler(LoadWorkerCompleted);
        _threadLoad.RunWorkerAsync();
        return true;
    }

    /// <summary>
    /// Loads the current page of data.
    /// </summary>
    private void PerformLoad(object sender, DoWorkEventArgs e)
    {
        // This runs on the worker thread. A pending stop with open results clears them and creates
        // no recordset. A stop requested with no results ID stays set, and a recordset is still
        // created.
        if (_stopLoading && _resultsID != Guid.Empty)
        {
            _mesaApi.FindClearResults(_resultsID);
            _stopLoading = false;
        }
        else
        {
            CreateRecordset();
        }
    }

    /// <summary>
    /// Event fired on completion of RunWorkerAsync. Sets virtual grid contents.
    /// </summary>
    /// <param name="e">RunWorkerCompletedEventArgs</param>
    private void LoadWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        try
        {
            if (e.Error != null)
            {
                CustomExceptionHandler.HandleException(e.Error);
                return;
            }
            // RunWorkerCompleted comes back on the thread that started the worker, so the view is
            // updated here, not in PerformLoad.
            if (_recordset != null && _recordset.Count >= 0)
            {
                _view.SetDataSource(_recordset);
            }
            // A close that was requested while the load was running is carried out only now, after
            // the recordset has been handed to the view.
            if(_recordset != null && _recordset.IsClosePending)
            {
                _recordset.Close();
            }
        }
        catch(Exception ex)
        {
            CustomExceptionHandler.HandleException(ex);
        }
        finally
        {
            // The view always leaves its loading state, even if setting the data source threw.
            _view.LoadingDidFinish();
        }
    }

    /// <summary>
    /// Load the records which match the filter and add the rows to the dataset.
    /// </summary>
    protected virtual void CreateRecordset() {
        // Server-side results from the previous load are released before new ones are requested,
        // and the ID is reset so they are not cleared twice.
        if (_resultsID != Guid.Empty)
        {
            _mesaApi.FindClearResults(_resultsID);
            _resultsID = Guid.Empty;
        }
    }

    /// <summary>
    /// Read-only. Property to determine if thread is busy.
    /// </summary>
    private bool IsBackgndThreadBusy
    {
        get
        {
            return _threadLoad != null && _threadLoad.IsBusy ? true : false;
        }
    }

    /// <summary>
    /// Reads the sort order that is stored in the registry.
    /// </summary>
    private void ReadSortOrder()
    {
        _readingSortOrder = true;
        _sortCriteria.Clear();
        string sortBy = string.Empty;
        _mesaApi.RegistryGetKeyValue(_formName, "SortBy", ref sortBy);
        string[] sortBySplit = sortBy.Split(';');
        foreach (string colSort in sortBySplit)
        {
            string[] colSplit = colSort.Split(',');
            // The trailing ';' produces an empty entry that has no comma, so it is skipped here.
            if (colSplit.Length == 2)
            {
                TorlaroSortCriteria colSortCrit = new TorlaroSortCriteria(colSplit[0]);
                // Only 1 means descending. Any other or unparseable value keeps the constructor's
                // direction.
                if (MesaUtilsBase.ParseInteger(colSplit[1], -1) == 1)
                {
                    colSortCrit.SortDirection = SortDirection.Descending;
                }

                AddToSortCriteria(colSortCrit);
                _view.SetSortColumn(_sortCriteria);
            }
        }
        _readingSortOrder = false;
    }

    /// <summary>
    /// Read filter. Must be implemented in derived classes.
    /// </summary>
    protected virtual void ReadFilter() {}

    /// <summary>
    /// Adds sort criteria to current list of sort criterias.
    /// </summary>
    /// <param name="sortby">Sort criteria to be added.</param>
    private void AddToSortCriteria(TorlaroSortCriteria sortby)
    {
        //if the column already exists, update its sort direction
        for (int index = 0; index < _sortCriteria.Count; index ++)
        {
            if (_sortCriteria[index].SortColumn == sortby.SortColumn)
            {
                _sortCriteria[index].SortDirection = sortby.SortDirection;
                return;
            }
        }

        _sortCriteria.Add(sortby);
    }

    /// <summary>
    /// Stops reading data into grid.
    /// </summary>
    public void StopLoading()
    {
        _stopLoading = true;
    }
    #endregion //Private methods

    #region Private Members
    protected Guid _resultsID = Guid.Empty;
    protected string _formName = "VirtualGrid";
    protected List<VirtualGridColumn> _columnList = new List<VirtualGridColumn>();
    protected List<TorlaroSortCriteria> _sortCriteria = new List<TorlaroSortCriteria>();
    protected Mesa.MesaApi _mesaApi;
    protected string _gridID;
    protected IVirtualGridView _view;
    protected VirtualGridRecordset _recordset;
    protected int _count;
    private bool _stopLoading;
    bool _readingSortOrder;
    private BackgroundWorker _threadLoad = null;
    private bool _saveColsPosOnReload;
    #endregion //Private Members
  }
}
