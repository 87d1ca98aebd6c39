/*
 * Declares a source of data pages. It reports the total row count, object type and result-set id,
 * and returns one DataTable for each requested page.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace GartaTec
{
    /// <summary>
    /// Implements a component the retrieves pages of data elements
    /// </summary>
	public interface IDataPageRetriever
	{
		int TotalRowCount{get;}
		int ObjectType { get; }
		Guid ResultsetID { get; }

		DataTable SupplyPageOfData(int lowerPageBoundary, int rowsPerPage);
		void SetRequestedFields(System.Collections.Generic.List<ReportField> requestedFields);
	}
}
