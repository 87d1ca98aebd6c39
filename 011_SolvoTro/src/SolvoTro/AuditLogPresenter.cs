/*
 * Runs the audit log search on the server and shows its result set page by page. CreateRecordset
 * turns the current filter, the single-item id and the grid's sort into a server result set, then
 * wraps that set in an AuditLogRecordset. ReadFilter restores a saved filter from this grid's
 * registry key.
 */
using System;
using System.Collections.Generic;

namespace SolvoTro
{
    /// <summary>
    /// Pages the audit log (the changes made to items), filtered by user and date range, and for
    /// the change tracking of one item by that item alone.
    /// </summary>
    class AuditLogPresenter : VirtualGridPresenter
    {
        AuditLogFilter _filter = new AuditLogFilter();
        Guid _singleObjectId = Guid.Empty;

        public AuditLogPresenter(IVirtualGridView view) : base(view)
        {}

        public AuditLogFilter Filter
        {
            set
            {
                _filter = value;
                // Every new filter reloads at once in the background. SetSingleObjectId does not
                // reload, so it must be called before the load it should affect.
                LoadDataInBackgnd();
            }
        }

        /// <summary>Limits the log to the changes of one item (change tracking).</summary>
        public void SetSingleObjectId(Guid objectId)
        {
            _singleObjectId = objectId;
        }

        protected override void CreateRecordset()
        {
            base.CreateRecordset();
            List<Mesa.AuditLogSortCriteria> sortCriteria = GetSortCriteria<Mesa.AuditLogSortCriteria>();
            // The server returns the result set id and fills _count with its row count; both go to
            // the recordset, which pages through that set.
            _resultsID = _mesaApi.AuditLogFilterLog(_singleObjectId, _filter.User, -1, _filter.StartDate, _filter.EndDate, sortCriteria, out _count);

            _recordset = new AuditLogRecordset(_view, _mesaApi, _resultsID, _count);
            _recordset.Initialize();
        }

        protected override void ReadFilter()
        {
            string data = string.Empty;
            // If the key is missing the filter stays as it was, so the first open uses a new
            // AuditLogFilter with its defaults.
            if (_mesaApi.RegistryGetKeyValue(_gridID, "filter", ref data))
            {
                _filter.FromArgs(data);
            }
        }

        protected override void GetColumnList()
        {
            VirtualGridColumn[] columns = new VirtualGridColumn[]
                { new VirtualGridColumn("UserName", "User", 0),
                    new VirtualGridColumn("name", "Name", 1),
                    new VirtualGridColumn("fieldlabel", "Field", 2),
                    new VirtualGridColumn("oldvaluetext", "Old Value", 3),
                    new VirtualGridColumn("newvaluetext", "New Value", 4),
                    new VirtualGridColumn("modificationdate", "Date", 5),
                    new VirtualGridColumn("typename", "Type")
                };

            GetColumnList(columns);
        }
    }
}
