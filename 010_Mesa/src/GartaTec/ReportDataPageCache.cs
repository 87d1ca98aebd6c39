using System;
using System.Collections.Generic;

namespace GartaTec
{
	/// <summary>
	/// Two-page row cache for a virtual-mode grid: each page covers a block of rowsPerPage rows
	/// aligned to a multiple of rowsPerPage, and a miss replaces whichever page is judged less
	/// useful.
	/// </summary>
	[Serializable]
	public class ReportDataPageCache : IDataPageCache
	{
		/// <summary>
		///     We need at least 2 maped ranges to optimize our algorithm
		/// </summary>
		private DataPage[]				_cachedPages = null;

		/// <summary>
		///		This is the data supplier object coming from 
		///		DataModel
		/// </summary>
		private IDataPageRetriever		_dataSupply = null;

		/// <summary>
		///		This is the data size for every request.
		/// </summary>
		private int						_rowsPerPage = 500;

		public int Count
		{
			get
			{
				return _dataSupply.TotalRowCount;
			}
		}

		/// <summary>
		/// Fetches pages 0 and 1 at once, so with 500 rows per page the cache starts covering rows
		/// 0 to 999 and _cachedPages is never null afterwards.
		/// </summary>
		public ReportDataPageCache(IDataPageRetriever dataSupplier, int rowsPerPage)
		{
			_dataSupply = dataSupplier;
			_rowsPerPage = rowsPerPage;

			LoadFirstTwoPages();
		}

		public void UpdateCachedDataPages(Guid objectID, string columName, object value)
		{

		}
		/// <summary>
		/// Ifs the page cached then set element.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <param name="dataRow">The data row.</param>
		/// <returns></returns>
		private bool IfPageCachedThenSetElement(int rowIndex, out System.Data.DataRow dataRow)
		{
			dataRow = null;
			if (IsRowCachedInPage(0, rowIndex))
			{
				// A row inside page 0's range but past the rows actually returned reports true
				// with a null row, so the caller takes it as a hit and does not fetch again.
				if (rowIndex % _rowsPerPage >= _cachedPages[0].table.Rows.Count)
				{
					return true;
				}
				else
				{
					dataRow = _cachedPages[0].table.Rows[rowIndex % _rowsPerPage];
					return true;
				}
			}
			else if (IsRowCachedInPage(1, rowIndex))
			{
				// For page 1 the same case also reports true with a null row, so the page is not
				// fetched again.
				if (rowIndex % _rowsPerPage >= _cachedPages[1].table.Rows.Count)
				{
					return true;
				}
				else
				{
					dataRow = _cachedPages[1].table.Rows[rowIndex % _rowsPerPage];
					return true;
				}
			}
			else
				return false;
		}

		/// <summary>
		/// Returns true with a row on a hit; on a miss it loads the page and looks again; any
		/// exception is handed to the handler and gives false with a null row.
		/// </summary>
		public bool RetrieveElement(int rowIndex, out System.Data.DataRow dataRow)
		{
			dataRow = null;

			try
			{
				if (IfPageCachedThenSetElement(rowIndex, out dataRow) == true)
				{
					return true;
				}

				return RetrieveDataCacheItThenReturnElement(rowIndex, ref dataRow);
			}
			catch (Exception err)
			{
				Mesa.CustomExceptionHandler.HandleException(err);

				return false;
			}
		}

		public void Reload(List<ReportField> requestedFields)
		{
			
		}

		/// <summary>
		///	Loads the first two pages.
		/// </summary>
		/// <returns></returns>
		private void LoadFirstTwoPages()
		{
			_cachedPages = new DataPage[] { 
                new DataPage(_dataSupply.SupplyPageOfData(DataPage.MapToLowerBoundary(0, _rowsPerPage), _rowsPerPage), 0, _rowsPerPage),
				new DataPage(_dataSupply.SupplyPageOfData(DataPage.MapToLowerBoundary(_rowsPerPage, _rowsPerPage), _rowsPerPage), _rowsPerPage, _rowsPerPage) };
		}

		/// <summary>
		///	Retrieves the data cache it then return element.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <param name="dataRow">The data row.</param>
		/// <returns></returns>
		private bool RetrieveDataCacheItThenReturnElement(int rowIndex, ref System.Data.DataRow dataRow)
		{
			// The retriever is asked from the page's lower boundary, so row 1234 with 500 rows per
			// page fetches rows 1000 to 1499.
			System.Data.DataTable dataTable = _dataSupply.SupplyPageOfData(DataPage.MapToLowerBoundary(rowIndex, _rowsPerPage), _rowsPerPage);
			_cachedPages[GetIndexToUnusedPage(rowIndex)] = new DataPage(dataTable, rowIndex, _rowsPerPage);

			// Calls back into RetrieveElement, which now finds the row in the page just stored
			// unless it lies past the end of the returned rows.
			return RetrieveElement(rowIndex, out dataRow);
		}

		/// <summary>
		///	Gets the index to unused page.
		/// </summary>
		/// <param name="rowIndex">Index of the row.</param>
		/// <returns></returns>
		private int GetIndexToUnusedPage(int rowIndex)
		{
			// When the row is above both pages, the page whose top is nearer the row is kept and
			// the other is replaced; e.g. pages ending at 499 and 999 with row 1200 give distances
			// 701 and 201, so page 0 is replaced.
			if (rowIndex > _cachedPages[0].HighestIndex && 
				rowIndex > _cachedPages[1].HighestIndex)
			{
				int distance0 = rowIndex - _cachedPages[0].HighestIndex;
				int distance1 = rowIndex - _cachedPages[1].HighestIndex;

				// Choose the _cachedPages which has shorter distance
				if (distance0 < distance1)
				{
					return 1;
				}

				return 0;
			}
			else
			{
				// Otherwise the lowest indexes are compared the same way, keeping the page nearer
				// the requested row.
				int distance0 = _cachedPages[0].LowestIndex - rowIndex;
				int distance1 = _cachedPages[1].LowestIndex - rowIndex;

				// Choose the _cachedPages which has shorter distance
				if (distance0 < distance1)
				{
					return 1;
				}

				return 0;
			}
		}
		/// <summary>
		/// Both bounds are inclusive, so a page starting at 500 with 500 rows per page covers 500
		/// to 999.
		/// </summary>
		private bool IsRowCachedInPage(int pageNumber, int rowIndex)
		{
			return (rowIndex <= _cachedPages[pageNumber].HighestIndex && rowIndex >= _cachedPages[pageNumber].LowestIndex);
		}

		[Serializable]
		public struct DataPage
		{
			public System.Data.DataTable table;
			private int lowestIndexValue;
			private int highestIndexValue;

			public DataPage(System.Data.DataTable table, int rowIndex, int rowsPerPage)
			{
				this.table = table;
				// Both bounds come from rowIndex, so any row inside a block gives the same page;
				// row 742 with 500 rows per page gives 500 to 999.
				lowestIndexValue = MapToLowerBoundary(rowIndex, rowsPerPage);
				highestIndexValue = MapToUpperBoundary(rowIndex, rowsPerPage);
				System.Diagnostics.Debug.Assert(lowestIndexValue >= 0);
				System.Diagnostics.Debug.Assert(highestIndexValue >= 0);
			}

			public int LowestIndex
			{
				get { return lowestIndexValue; }
			}

			public int HighestIndex
			{
				get { return highestIndexValue; }
			}

			/// <summary>
			/// Integer division rounds down to the block start: 742 / 500 * 500 = 500. A
			/// rowsPerPage of zero throws DivideByZeroException.
			/// </summary>
			public static int MapToLowerBoundary(int rowIndex, int rowsPerPage)
			{
				return rowIndex / rowsPerPage * rowsPerPage;
			}

			private static int MapToUpperBoundary(int rowIndex, int rowsPerPage)
			{
				return MapToLowerBoundary(rowIndex, rowsPerPage) + rowsPerPage - 1;
			}
		}
	}
}
