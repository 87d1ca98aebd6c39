/*
 * Presenter for a grid of deleted items. It runs the delete-log query with the current filter and
 * sort order, then passes the results ID and row count to a DeleteLogRecordset for paged loading.
 */
using System;
using System.Collections.Generic;

namespace SolvoTro
{
    class DeleteLogPresenter : VirtualGridPresenter
    {
        AuditLogFilter _filter = new AuditLogFilter();

        public DeleteLogPresenter(IVirtualGridView view) : base(view)
        {}

        public AuditLogFilter Filter
        {
            set
            {
                _filter = value;
                // Setting a filter starts a background reload straight away.
                LoadDataInBackgnd();
            }
        }

        protected override void CreateRecordset()
        {
            base.CreateRecordset();
            // Sort criteria come from the base class for this query.
            List<Mesa.AuditLogSortCriteria> sortCriteria = GetSortCriteria<Mesa.AuditLogSortCriteria>();
            // _count is an out value filled by the query. It and _resultsID are then given to
            // the recordset for paging.
            _resultsID = _mesaApi.AuditLogFilterDeleteLog(_filter.User, -1, _filter.StartDate, _filter.EndDate, sortCriteria, out _count);

            _recordset = new DeleteLogRecordset(_view, _mesaApi, _resultsID, _count);
            _recordset.Initialize();
        }

        protected override void ReadFilter()
        {
            string data = string.Empty;

            // Reads a stored filter under this grid's ID. When none is found, the freshly
            // constructed AuditLogFilter stays in use.
            bool ok = _mesaApi.RegistryGetKeyValue(_gridID, "filter", ref data);

            if (ok)
            {
                _filter.FromArgs(data);
            }
        }

         protected override void  GetColumnList()
         {
             // Four columns: user, name, deletion date and type.
             VirtualGridColumn[] columns = new VirtualGridColumn[]
                { new VirtualGridColumn("UserName", "User", 0),
                    new VirtualGridColumn("name", "Name", 1),
                    new VirtualGridColumn("modificationdate", "Deletion Date", 2),
                    new VirtualGridColumn("typename", "Type")
                };

             GetColumnList(columns);
        }
    }
}
