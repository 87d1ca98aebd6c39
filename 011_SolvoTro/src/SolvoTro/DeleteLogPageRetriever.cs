/*
 * Fetches one page of delete-log query results, identified by the results ID, for the virtual
 * grid's paging.
 */
using System;
using Mesa;

namespace SolvoTro
{
    class DeleteLogPageRetriever : VirtualGridPageRetriever
    {
        public DeleteLogPageRetriever(IVirtualGridView view, Mesa.MesaApi mesaApi, Guid resultsID, int count) : base(view, mesaApi, resultsID, count)
        {}
        protected override void GetDataPage()
        {
            // Starts one past the lower page boundary; for example, a boundary of 0 requests from
            // position 1.
            _dataTable = _mesaApi.AuditLogGetDeleteLogPage(_resultsID, _lowerPageBoundary + 1, _rowsPerPage);
        }
    }
}
