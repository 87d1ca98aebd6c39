using System;
using System.Collections;
using System.Data;

namespace SolvoTro
{

  /// <summary>
  /// An Recordset implementation that caches the data using an 'IVirtualGridPageCache'
  /// </summary>
  internal class VirtualGridRecordset : IList
  {
    /// <summary>
    /// Caches data pages to allow for virtual rows
    /// </summary>
    protected IVirtualGridPageCache _pageCache;

    /// <summary>
    /// Retrieves row from a data source
    /// </summary>
    protected IVirtualGridPageRetriever _dataPageRetriever;

    /// <summary>
    /// The current row position
    /// </summary>
    protected int _position = 0;

    /// <summary>
    /// The number of rows returned per page
    /// </summary>
    protected int _rowsPerPage = 500;

    // Creates the page cache (assumes _dataPageRetriever is set)
    public void Initialize() {
      // Without a retriever the cache stays null, so Count is 0 and reading any row throws.
      if (_dataPageRetriever != null)
        _pageCache = new VirtualGridPageCache(_dataPageRetriever, _rowsPerPage);
    }

    #region IList Members

    /// <summary>
    /// Rows come only from the page cache; the mutators here change nothing.
    /// </summary>
    public int Add(object value) {
      int position = -1;
      return position;
    }

    public void Clear() {
    }

    public bool Contains(object value) {
      bool contains = false;
      return contains;
    }

    public int IndexOf(object value) {
      int index = -1;
      return index;
    }

    public void Insert(int index, object value) {
    }

    public bool IsFixedSize {
      get { 
        bool fixedSize = true;
        return fixedSize;
      }
    }

    public bool IsReadOnly {
      get {
        bool readOnly = false;
        return readOnly;
      }
    }

    public void Remove(object value) {
      // IndexOf always returns -1, so this passes -1 to RemoveAt.
      RemoveAt(IndexOf(value));
    }

    public void RemoveAt(int index) {
    }

    public object this[int index] {
      get {
        // Each read also moves the current position to the requested index.
        _position = index; // update the current position
        DataRow dataRow;

        // retrieve the row
        _pageCache.RetrieveElement(_position, out dataRow);

        // call virtual method to support row substitution
        OnElementRetrieved(ref dataRow);

        object row = dataRow;

        return row;
      }
      set {
      }
    }

    /// <summary>
    /// Subclasses may replace the fetched row before it is returned.
    /// </summary>
    protected virtual void OnElementRetrieved(ref DataRow dataRow) {
    }

    #endregion

    #region ICollection Members

    /// <summary>
    /// Enumeration and copying throw; read rows by index from 0 to Count - 1.
    /// </summary>
    public void CopyTo(Array array, int index) {
      throw new Exception("The method or operation is not implemented.");
    }

    public int Count {
      get {
        // 0 until Initialize has built the cache.
        int count = _pageCache == null ? 0 : _pageCache.Count;
        return count;
      }
    }

    public bool IsSynchronized {
      get {
        bool synchronized = false;
        return synchronized;
      }
    }

    public object SyncRoot {
      get {
        object root = this;
        return root;
      }
    }

    #endregion

    #region IEnumerable Members

    public IEnumerator GetEnumerator() {
      throw new Exception("The method or operation is not implemented.");
    }

    #endregion


    public void Close() {
      if ( _dataPageRetriever != null ) _dataPageRetriever.Close();
    }

    /// <summary>
    /// Needs a retriever; unlike Close, it is read without a null check.
    /// </summary>
    public bool IsClosePending {
      get { return _dataPageRetriever.IsClosePending; }
    }

  }
}
