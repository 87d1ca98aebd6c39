/*
 * Fetches the audit log from the server one page at a time for the virtual grid. The recordset
 * only creates the page retriever, and the retriever asks for each page by result set id, first
 * row and page size.
 */
using System;
using Mesa;

namespace SolvoTro
{
    class AuditLogPageRetriever : VirtualGridPageRetriever
    {
        public AuditLogPageRetriever(IVirtualGridView view, Mesa.MesaApi mesaApi, Guid resultsID, int count) : base(view, mesaApi, resultsID, count)
        {}
        protected override void GetDataPage()
        {
            // Rows are numbered from 1 on the server, so a boundary of 0 asks from row 1.
            _dataTable = _mesaApi.AuditLogGetLogPage(_resultsID, _lowerPageBoundary + 1, _rowsPerPage);
        }
    }

    class AuditLogRecordset : VirtualGridRecordset
    {
        public AuditLogRecordset(IVirtualGridView view, Mesa.MesaApi mesaApi, Guid resultsID, int count)
        {
            // The retriever holds all the paging state; the recordset only passes it the view, the
            // API, the result set and its row count.
            _dataPageRetriever = new AuditLogPageRetriever(view, mesaApi, resultsID, count);
        }
    }
}
