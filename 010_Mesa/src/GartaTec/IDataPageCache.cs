/*
 * Declares a row cache. Rows come out by index with a success flag, and cached values can be
 * changed by object id and column name.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace GartaTec
{
    /// <summary>
    /// Implements caching of data pages
    /// </summary>
	public interface IDataPageCache
	{
		int  Count { get;    }

		bool RetrieveElement(int rowIndex, out DataRow dataRow);
		void Reload(List<ReportField> requestedFields);
		void UpdateCachedDataPages(Guid objectid, string columname, object value);
	}
}
