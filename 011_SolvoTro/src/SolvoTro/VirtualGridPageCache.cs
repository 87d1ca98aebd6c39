using System;
using System.Data;
using Mesa;

namespace SolvoTro
{
    /// <summary>
    /// A cache.
    /// </summary>
    public class VirtualGridPageCache : IVirtualGridPageCache
    {        
        #region data page structure
        /// <summary>
        /// A struct to represent data page, ie. a page of grid rows.
        /// </summary>
        public struct DataPage
        {
            public DataTable table;
            private int lowestIndexValue;
            private int highestIndexValue;

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <paramref name="rowIndex">Index to row in grid.</paramref>
            /// <paramref name="table">Data table.</paramref>
            /// <paramref name="rowsPerPage">Max number of rows per page.</paramref>
            public DataPage(DataTable table, int rowIndex, int rowsPerPage)
            {
                this.table = table;
                lowestIndexValue = MapToLowerBoundary(rowIndex, rowsPerPage);
                highestIndexValue = MapToUpperBoundary(rowIndex, rowsPerPage);
            }

            /// <summary>
            /// Returns index to row in grid.
            /// </summary>
            public int LowestIndex
            {
                get	{return lowestIndexValue;}
            }

            /// <summary>
            /// Returns index to row in grid.
            /// </summary>
            public int HighestIndex
            {
                get	{return highestIndexValue;}
            }

            /// <summary>
            /// Maps the data page to lower boundary.
            /// </summary>
            /// <paramref name="rowIndex">The row index.</paramref>
            public static int MapToLowerBoundary(int rowIndex, int rowsPerPage)
            {
                // Integer division rounds down to the start of the page. With 50 rows per page,
                // row 137 maps to 100, and the upper boundary is 100 + 50 - 1 = 149.
                return rowIndex / rowsPerPage * rowsPerPage;
            }

            /// <summary>
            /// Maps the data page to upper boundary.
            /// </summary>
            /// <paramref name="rowIndex">The row index.</paramref>
            private static int MapToUpperBoundary(int rowIndex, int rowsPerPage)
            {
                return MapToLowerBoundary(rowIndex, rowsPerPage) + rowsPerPage - 1;
            } 
        }
        #endregion //data page structure

        #region Public methods
        /// <summary>
        /// Update cache data row.
        /// </summary>
        /// <param name="objectID">Unique ID to data row.</param>
        /// <param name="columnName">The column name in the row.</param>
        /// <param name="value">New value for cell in the grid.</param>
        /// <remarks>Updates in memory the cell column value.</remarks>
        public void UpdateCachedDataPages(Guid objectID, string columnName, object value)
        {
            try
            {
                // DataPage is a struct, so foreach yields copies, but table is a reference.
                // Writing to its rows changes the cached table.
                foreach (DataPage dataPage in _cachedPages)
                {
                    if (dataPage.table == null)
                        continue;

                    for (int i = 0; i < dataPage.table.Rows.Count; i++ )
                    {
                        // Only the first row per page with a matching objectid is updated. A
                        // non-Guid objectid makes the cast throw, and the handler then catches it,
                        // so pages already visited keep their new value.
                        if (dataPage.table.Rows[i] != null && (Guid)dataPage.table.Rows[i]["objectid"] == objectID)
                        {
                            dataPage.table.Rows[i][columnName] = value;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }

        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dataSupplier">A data supplier.</param>
        /// <param name="rowsPerPage">Max number of rows per page.</param>
        public VirtualGridPageCache(IVirtualGridPageRetriever dataSupplier, int rowsPerPage)
        {
            _pageRetriever = dataSupplier;
            // RowsPerPage must be set before the first two pages load, because page boundaries are
            // derived from it.
            RowsPerPage = rowsPerPage;
            LoadFirstTwoPages();
            // The first two pages are fetched before LoadOnBackgnd is switched on.
            _pageRetriever.LoadOnBackgnd = true;
        }

        /// <summary>
        /// Returns the count.
        /// </summary>
        public int Count
        {
            get 
            {
                return _pageRetriever.Count;
            }
        }

        /// <summary>
        /// Retrieves a row.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="dataRow">return value. The row.</param>
        public bool RetrieveElement(int rowIndex, out DataRow dataRow)
        {
            bool functionReturnValue = false;
            dataRow = null;
            try
            {
                // A hit in either cached page avoids a fetch. Otherwise the page containing
                // rowIndex replaces one of the two cached pages.
                if ( IfPageCachedThenSetElement(rowIndex, out dataRow))
                    return true;

                functionReturnValue = RetrieveDataCacheItThenReturnElement(rowIndex, ref dataRow);
            }
            catch(Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                functionReturnValue = false;
            }
            return functionReturnValue;
        }
        #endregion //Public methods

        #region Private methods
        /// <summary>
        /// A load first two data pages.
        /// </summary>
        private void LoadFirstTwoPages()
        {
            _cachedPages = new DataPage[2] { 
                new DataPage(_pageRetriever.SupplyPageOfData( DataPage.MapToLowerBoundary(0, RowsPerPage), RowsPerPage), 0, RowsPerPage),
                new DataPage(_pageRetriever.SupplyPageOfData( DataPage.MapToLowerBoundary(RowsPerPage, RowsPerPage), RowsPerPage), RowsPerPage, RowsPerPage),      
            };
        }

        /// <summary>
        /// Checks if page is cached, if so then sets row element.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="dataRow">Return value. Row from a page in cache.</param>
        private bool IfPageCachedThenSetElement(int rowIndex, out DataRow dataRow)
        {
            dataRow = null;
            if (IsRowCachedInPage(0, rowIndex))
            {
                // rowIndex % RowsPerPage is the offset within the page, because LowestIndex is
                // always a multiple of RowsPerPage. A short page 0 answers true with a null row
                // for an offset past its last row.
                if ((rowIndex % RowsPerPage) >= _cachedPages[0].table.Rows.Count)
                {
                    return true;
                }
                else
                {
                    dataRow = _cachedPages[0].table.Rows[rowIndex % RowsPerPage];
                    return true;
                }
            }
            else if (IsRowCachedInPage(1, rowIndex))
            {
                if ((rowIndex % RowsPerPage) >= _cachedPages[1].table.Rows.Count)
                {
                    // For page 1, an offset past the last row also answers true with a null row.
                    return true;
                }
                else
                {
                    dataRow = _cachedPages[1].table.Rows[rowIndex % RowsPerPage];
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Retrieves a page of data, caches it, then returns the row.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="dataRow">Return value. The row.</param>
        private bool RetrieveDataCacheItThenReturnElement(int rowIndex, ref DataRow dataRow)
        {
            DataTable table = _pageRetriever.SupplyPageOfData(DataPage.MapToLowerBoundary(rowIndex, RowsPerPage), RowsPerPage);
            _cachedPages[GetIndexToUnusedPage(rowIndex)] = new DataPage(table, rowIndex, RowsPerPage);
            // The new page covers rowIndex, so this nested call looks the row up in the refreshed
            // cache.
            bool result = RetrieveElement(rowIndex, out dataRow);
            return result;
        }

        /// <summary>
        /// An algorithm to optimally switch between two cached pages.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        private int GetIndexToUnusedPage(int rowIndex)
        {
            // The page to replace is the one farther from rowIndex. Example with pages 0–49 and
            // 50–99, scrolling down to row 150: 150-49 > 150-99, so slot 0 is replaced and 50–99
            // is kept.
            if (rowIndex > _cachedPages[0].HighestIndex && rowIndex > _cachedPages[1].HighestIndex)
            {
                if (rowIndex - _cachedPages[0].HighestIndex < rowIndex - _cachedPages[1].HighestIndex)
                    return 1;
                else
                    return 0;
            }
            else
            {
                // When scrolling up, the page with the higher LowestIndex is replaced. Example
                // with pages 100–149 and 150–199, row 20: 80 < 130 returns 1, which keeps 100–149.
                if (_cachedPages[0].LowestIndex - rowIndex < _cachedPages[1].LowestIndex - rowIndex)
                    return 1;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Checks if row is cached in a page.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="pageNumber">Page number.</param>
        /// <returns>Bool value representing whether the row is cached or not.</returns>
        private bool IsRowCachedInPage(int pageNumber, int rowIndex)
        {
            // Both bounds are inclusive.
            bool rowFitsInARange = (rowIndex <= _cachedPages[pageNumber].HighestIndex) && (rowIndex >= _cachedPages[pageNumber].LowestIndex);
            bool functionReturnValue = rowFitsInARange;
            return functionReturnValue;
        }
        #endregion //Private methods

        #region Private data members
        int RowsPerPage;
        DataPage[] _cachedPages;
        IVirtualGridPageRetriever _pageRetriever;
        #endregion //Private data members
    }
}
