/*
 * Recordset whose only own logic is to page through delete-log results with a
 * DeleteLogPageRetriever.
 */
using System;
using Mesa;

namespace SolvoTro
{
    class DeleteLogRecordset : VirtualGridRecordset
    {
        public DeleteLogRecordset(IVirtualGridView view, Mesa.MesaApi mesaApi, Guid resultsID, int count)
        {
            _dataPageRetriever = new DeleteLogPageRetriever(view, mesaApi, resultsID, count);
        }
    }
}
