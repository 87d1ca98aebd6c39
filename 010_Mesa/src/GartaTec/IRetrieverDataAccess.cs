/*
 * Declares the calls used to find objects, read query definitions, sort and page result sets, and
 * resolve object names. Most members return a string, and their real results come back through ref
 * and out parameters. Examples are the search id and page count from Find, and the DataSet and row
 * count from ReportingGetRecordset.
 */
using System;
using System.Data;
using System.Collections.Generic;

using MesaUtilities;
using FindObject;

namespace GartaTec
{
	/// <summary>
	/// Implements an object that uses the mesa soap proxy for data retrieval used by the 
	/// searcher or retriever class. This allows querying the substitute soap proxy to run
	/// tests on the data handling without the backend soap server running.
	/// </summary>
	public interface IRetrieverDataAccess
	{
		string Find(string args,string filter, int pageSize, ref Guid searchid, ref int totalPages);
		string DataViewQueryRead(int queryid, List<FindObject.Field> findFieldList,out List<FindObject.Condition> conditions,out ActiveObjects status,
                                 out string classes);

        string ReportingSortResults(Guid recordsetID, int objectType, string sortByArgs, string sortOrderArgs);
		string ReportingGetRecordset(ref Guid recordsetID,Guid objectID,int objectType,string itemList,int startRow,int pageSize,ref DataSet dsObjects,ref int rowCount,
			Guid relatedTo,string parentChain,string fromLinked, Guid filterID, Guid filterID2, System.DateTime startDate, DateTime endDate, ActiveObjects status, string sortByArgs, string sortOrderArgs);
        
		string FindClearResults(Guid searchid);
        Guid GetMyContactID();
        NameGuidType MesaObjectGetNameType(Guid mesaObjId);
    }
}
