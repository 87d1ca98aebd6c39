// Stand-in for the product's server (stubs/MesaServer): the requests the desktop client's screens
// send when they open, kept in memory: chart pages (read/create/update/delete and their charts),
// the list views of an object type and their columns (saved and deleted), user permissions, data views, server settings
// the audit log (filtered, sorted, paged and purged) and the log of deleted items. Seed chart pages and audit log entries come from the data file.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Domain;
using Mesa;
using MesaUtilities;
using Torlaro;
using Torlaro.RequestResponseParameters;

namespace MesaServer
{
    /// <summary>A list view of an object type; its columns are kept by view size as the client's detail string.</summary>
    public class ServerTabularView
    {
        public int Id;
        public Guid OwnerId;
        public int ViewType;
        public int ObjectType;
        public string Name = string.Empty;
        public string Description = string.Empty;
        public int QueryId = -1;
        public bool ShowFromLinked, Public, Protected, Default, ReadOnly;
        public string SortBy = string.Empty, SortOrder = string.Empty, FilterOptions = string.Empty;
        public Dictionary<int, string> Details = new Dictionary<int, string>();
    }

    public class ViewService
    {
        private static readonly ConditionalWeakTable<ServerData, ViewService> _services = new ConditionalWeakTable<ServerData, ViewService>();

        private readonly ServerData _data;
        private readonly object _sync = new object();
        private readonly List<ChartPage> _chartPages = new List<ChartPage>();
        private readonly Dictionary<int, List<Guid>> _chartPageCharts = new Dictionary<int, List<Guid>>();
        private readonly List<ServerTabularView> _views = new List<ServerTabularView>();
        private readonly DataTable _auditLog = NewAuditLogTable();
        private readonly Dictionary<Guid, DataTable> _auditResults = new Dictionary<Guid, DataTable>();
        /// <summary>The deleted items: who deleted which item when (the audit log's columns, no field).</summary>
        private readonly DataTable _deleteLog = NewAuditLogTable();
        /// <summary>The saved data views by object type; a type without one has the default view.</summary>
        private readonly Dictionary<int, DataTable> _dataViews = new Dictionary<int, DataTable>();
        private int _nextId = 1;

        /// <summary>The one view store of a ServerData, shared by both transports.</summary>
        public static ViewService For(ServerData data)
        {
            return _services.GetValue(data, d => new ViewService(d, Program.DataFile));
        }

        private ViewService(ServerData data, string fileName)
        {
            _data = data;
            if (!System.IO.File.Exists(fileName))
                return;
            XElement root = XDocument.Load(fileName).Root;
            foreach (XElement p in root.Elements("ChartPages").Elements("ChartPage"))
            {
                ChartPage page = new ChartPage
                {
                    ID = _nextId++,
                    PageType = MesaUtilsBase.ParseEnumerator((string)p.Attribute("type"), ChartPageType.Homepage),
                    Name = (string)p.Attribute("name") ?? string.Empty,
                    IsSystemPage = MesaUtilsBase.ParseBoolean((string)p.Attribute("system"), false)
                };
                ServerUser owner = _data.FindUser((string)p.Attribute("owner"));
                page.OwnerId = owner == null ? Guid.Empty : owner.Id;
                _chartPages.Add(page);
                _chartPageCharts[page.ID] = p.Elements("Chart").Select(c => MesaUtilsBase.ParseGuid((string)c.Attribute("id"))).ToList();
            }
            foreach (XElement c in root.Elements("AuditLog").Elements("Change"))
            {
                ServerUser user = _data.FindUser((string)c.Attribute("user"));
                int objectType = MesaUtilsBase.ParseInteger((string)c.Attribute("type"), -1);
                SchemaObject type = _data.ObjectTypes.FirstOrDefault(t => t.Id == objectType);
                _auditLog.Rows.Add(MesaUtilsBase.ParseGuid((string)c.Attribute("item")), objectType, user == null ? Guid.Empty : user.Id,
                    user == null ? string.Empty : user.DisplayName, (string)c.Attribute("name") ?? string.Empty, (string)c.Attribute("field") ?? string.Empty,
                    (string)c.Attribute("old") ?? string.Empty, (string)c.Attribute("new") ?? string.Empty,
                    MesaUtilsBase.ParseDate((string)c.Attribute("date")), type == null ? string.Empty : type.SingularName);
            }
        }

        private static DataTable NewAuditLogTable()
        {
            DataTable table = new DataTable("auditlog");
            table.Columns.Add("objectid", typeof(Guid));
            table.Columns.Add("objecttype", typeof(int));
            table.Columns.Add("userid", typeof(Guid));
            table.Columns.Add("UserName", typeof(string));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("fieldlabel", typeof(string));
            table.Columns.Add("oldvaluetext", typeof(string));
            table.Columns.Add("newvaluetext", typeof(string));
            table.Columns.Add("modificationdate", typeof(DateTime));
            table.Columns.Add("typename", typeof(string));
            return table;
        }

        #region Remoting requests

        /// <summary>The remoting requests of the screens; false for any other method.</summary>
        public bool TryHandle(ServerSession session, CBRequest request, out CBResponse response)
        {
            response = new CBResponse();
            lock (_sync)
            {
                switch (request.RequestMethodId)
                {
                    case RequestMethodId.Set_ChartPageCRUD:
                        response = ChartPageCrud(session, request);
                        return true;
                    case RequestMethodId.Get_GetChartPageContents:
                        // page id: the ids of the page's charts, in order.
                        List<Guid> charts;
                        SetReply(response, _chartPageCharts.TryGetValue(request.GetRequestParamInt(0, -1), out charts) ? new List<Guid>(charts) : new List<Guid>());
                        return true;
                    case RequestMethodId.Set_TabularViewUpdate:
                        SetReply(response, UpdateTabularView(session, request));
                        return true;
                    case RequestMethodId.Set_TabularViewDelete:
                        // view id: only its owner or an administrator may delete it.
                        ServerTabularView deletedView = _views.FirstOrDefault(v => v.Id == request.GetRequestParamInt(0, -1));
                        if (deletedView == null || (deletedView.OwnerId != session.User.Id && !session.User.IsAdmin))
                            response = new CBResponse((int)ErrorCodes.GENERIC_CONTROL_ERROR, "You do not have rights to delete the specified view");
                        else
                            _views.Remove(deletedView);
                        return true;
                    case RequestMethodId.Get_VerifyUserPermission:
                        // The stand-in keeps no permission sets: an administrator holds every permission, other users none.
                        SetReply(response, session.User.IsAdmin);
                        return true;
                    case RequestMethodId.Get_DataViewGetObjectFields:
                        // root object type, the tree node's object type, the node's chain: the node type's fields.
                        SetReply(response, DataViewFields(request.GetRequestParamInt(0, -1), request.GetRequestParamInt(1, -1), request.GetRequestParamString(2)));
                        return true;
                    case RequestMethodId.Set_DataViewSelectedFields:
                        SaveDataView(request.GetRequestParamInt(0, -1), request.GetRequestParamString(1));
                        return true;
                    case RequestMethodId.Get_DataViewOperation:
                        // operation (0 clear), object type, ...: clear drops the type's saved view, so it has its
                        // default fields again; answers those fields and no out values.
                        if (request.GetRequestParamInt(0, -1) != 0)
                            throw new InvalidOperationException("Invalid data view operation.");
                        int clearType = request.GetRequestParamInt(1, -1);
                        _dataViews.Remove(clearType);
                        SetReply(response, DataViewFields(clearType, clearType, string.Empty), null, null, null, null);
                        return true;
                    case RequestMethodId.Get_GetServerSetting:
                        // setting key: its value and two parameters (the audit log's retention: amount, units).
                        string key = request.GetRequestParamString(0);
                        SetReply(response, _data.GetRegistryValue(string.Empty, "ServerSettings", key) ?? string.Empty,
                            _data.GetRegistryValue(string.Empty, "ServerSettings", key + ".Parm1") ?? string.Empty,
                            _data.GetRegistryValue(string.Empty, "ServerSettings", key + ".Parm2") ?? string.Empty);
                        return true;
                    case RequestMethodId.Set_SetServerSetting:
                        // setting key, value, parameter 1, parameter 2 (administrators only, as the client checks).
                        if (!session.User.IsAdmin)
                            throw new InvalidOperationException("Only administrators are allowed to edit server level settings.");
                        string setKey = request.GetRequestParamString(0);
                        _data.SetRegistryValue(string.Empty, "ServerSettings", setKey, request.GetRequestParamString(1));
                        _data.SetRegistryValue(string.Empty, "ServerSettings", setKey + ".Parm1", request.GetRequestParamString(2));
                        _data.SetRegistryValue(string.Empty, "ServerSettings", setKey + ".Parm2", request.GetRequestParamString(3));
                        return true;
                    case RequestMethodId.Run_AuditLogFilterLog:
                    case RequestMethodId.Run_AuditLogFilterDeleteLog:
                        DataTable result = FilterAuditLog(request.RequestMethodId == RequestMethodId.Run_AuditLogFilterLog ? _auditLog : _deleteLog, request);
                        Guid resultSetId = Guid.NewGuid();
                        _auditResults[resultSetId] = result;
                        SetReply(response, resultSetId, result.Rows.Count);
                        return true;
                    case RequestMethodId.Get_AuditLogGetLogPage:
                    case RequestMethodId.Get_AuditLogGetDeleteLogPage:
                        // result set id, first row (from 1), page size.
                        DataTable all;
                        if (!_auditResults.TryGetValue(request.GetRequestParamGuid(0), out all))
                            throw new InvalidOperationException("The audit log result set does not exist.");
                        DataTable page = all.Clone();
                        foreach (DataRow row in all.Rows.Cast<DataRow>().Skip(Math.Max(0, request.GetRequestParamInt(1, 1) - 1)).Take(request.GetRequestParamInt(2, 0)))
                            page.ImportRow(row);
                        SetReply(response, page);
                        return true;
                    default:
                        response = null;
                        return false;
                }
            }
        }

        internal static void SetReply(CBResponse response, params object[] values)
        {
            response.InitRequestParams(values.Length);
            for (int i = 0; i < values.Length; i++)
                response.SetRequestParam(i, values[i]);
        }

        /// <summary>
        /// Slot 0 the CRUD operation; Create: page type -> new page id; Read: page type -> the pages
        /// of that type the user owns or that are system pages; Update: page, chart ids, changes;
        /// Delete: page id. Only the owner or an administrator may change or delete a page.
        /// </summary>
        private CBResponse ChartPageCrud(ServerSession session, CBRequest request)
        {
            CBResponse response = new CBResponse();
            CRUD_Operation operation = request.GetRequestParamEnum(0, CRUD_Operation.Invalid);
            switch (operation)
            {
                case CRUD_Operation.Create:
                    ChartPage created = new ChartPage { ID = _nextId++, PageType = request.GetRequestParamEnum(1, ChartPageType.Homepage), OwnerId = session.User.Id, Name = "New Page" };
                    _chartPages.Add(created);
                    _chartPageCharts[created.ID] = new List<Guid>();
                    SetReply(response, created.ID);
                    return response;
                case CRUD_Operation.Read:
                    ChartPageType pageType = request.GetRequestParamEnum(1, ChartPageType.Invalid);
                    SetReply(response, _chartPages.Where(p => p.PageType == pageType && (p.OwnerId == session.User.Id || p.IsSystemPage)).ToList());
                    return response;
                case CRUD_Operation.Update:
                    ChartPage changed = request.GetRequestParam<ChartPage>(1);
                    ChartPage page = changed == null ? null : EditablePage(session, changed.ID);
                    if (page == null)
                        return new CBResponse((int)ErrorCodes.GENERIC_CONTROL_ERROR, "You do not have rights to save the specified chart page");
                    ChartPageChange changes = request.GetRequestParamEnum(3, ChartPageChange.None);
                    if ((changes & ChartPageChange.Name) != 0)
                        page.Name = changed.Name;
                    if ((changes & ChartPageChange.Count) != 0)
                        page.NumberOfCharts = changed.NumberOfCharts;
                    if ((changes & ChartPageChange.Options) != 0)
                        page.Options = changed.Options;
                    if ((changes & ChartPageChange.IsSystemPage) != 0)
                        page.IsSystemPage = changed.IsSystemPage;
                    if ((changes & ChartPageChange.ChartList) != 0)
                        _chartPageCharts[page.ID] = new List<Guid>(request.GetRequestParam<List<Guid>>(2) ?? new List<Guid>());
                    return response;
                case CRUD_Operation.Delete:
                    ChartPage deleted = EditablePage(session, request.GetRequestParamInt(1, -1));
                    if (deleted == null)
                        return new CBResponse((int)ErrorCodes.GENERIC_CONTROL_ERROR, "You do not have rights to delete the specified chart page");
                    _chartPages.Remove(deleted);
                    _chartPageCharts.Remove(deleted.ID);
                    return response;
                default:
                    return new CBResponse((int)ErrorCodes.GENERIC_CONTROL_ERROR, "Invalid chart page operation.");
            }
        }

        /// <summary>The page when it exists and the user owns it or is an administrator; null otherwise.</summary>
        private ChartPage EditablePage(ServerSession session, int pageId)
        {
            ChartPage page = _chartPages.FirstOrDefault(p => p.ID == pageId);
            return page != null && (page.OwnerId == session.User.Id || session.User.IsAdmin) ? page : null;
        }

        /// <summary>
        /// Slots: 0 id (-1 new), 1 object type, 2 view type, 3 name, 4 description, 5 show from linked,
        /// 6 sort by, 7 sort order, 8 filter options, 9 query id, 10 public, 11 protected, 12 default,
        /// 13 read only, 14 view size, 15 detail, 16 operation (1 all, 2 detail only, 3 show from linked
        /// only). Answers the view's id.
        /// </summary>
        private int UpdateTabularView(ServerSession session, CBRequest request)
        {
            int operation = request.GetRequestParamInt(16, -1);
            ServerTabularView view = _views.FirstOrDefault(v => v.Id == request.GetRequestParamInt(0, -1));
            if (view == null && operation != 1)
                throw new InvalidOperationException("The view does not exist.");
            if (view == null)
            {
                view = new ServerTabularView { Id = _nextId++, OwnerId = session.User.Id };
                _views.Add(view);
            }
            int viewSize = request.GetRequestParamInt(14, -1);
            if (operation == 1)
            {
                view.ObjectType = request.GetRequestParamInt(1, -1);
                view.ViewType = request.GetRequestParamInt(2, -1);
                view.Name = request.GetRequestParamString(3);
                view.Description = request.GetRequestParamString(4);
                view.SortBy = request.GetRequestParamString(6);
                view.SortOrder = request.GetRequestParamString(7);
                view.FilterOptions = request.GetRequestParamString(8);
                view.QueryId = request.GetRequestParamInt(9, -1);
                view.Public = request.GetRequestParamBool(10, false);
                view.Protected = request.GetRequestParamBool(11, false);
                view.Default = request.GetRequestParamBool(12, false);
                view.ReadOnly = request.GetRequestParamBool(13, false);
            }
            if (operation == 1 || operation == 3)
                view.ShowFromLinked = request.GetRequestParamBool(5, false);
            if ((operation == 1 || operation == 2) && viewSize >= 0)
                view.Details[viewSize] = request.GetRequestParamString(15);
            return view.Id;
        }

        /// <summary>
        /// Slots: object id, user id (empty: all), object type (-1: all), first and last date (no
        /// bound when outside SQL's range), sort criteria. Keeps the filtered, sorted rows as a result set.
        /// </summary>
        private DataTable FilterAuditLog(DataTable log, CBRequest request)
        {
            Guid objectId = request.GetRequestParamGuid(0);
            Guid userId = request.GetRequestParamGuid(1);
            int objectType = request.GetRequestParamInt(2, -1);
            DateTime minDate = request.GetRequestParamDate(3), maxDate = request.GetRequestParamDate(4);
            DateTime sqlMinimum = new DateTime(1753, 1, 1);
            DataView view = new DataView(log);
            view.Sort = string.Join(", ", (request.GetRequestParam<List<AuditLogSortCriteria>>(5) ?? new List<AuditLogSortCriteria>())
                .Where(s => s.IsValidColumn(s.SortColumn))
                .Select(s => string.Format("[{0}] {1}", s.SortColumn, s.SortDirection == SortDirection.Descending ? "DESC" : "ASC")).DefaultIfEmpty("modificationdate DESC"));
            DataTable result = log.Clone();
            foreach (DataRowView row in view)
            {
                DateTime date = (DateTime)row["modificationdate"];
                if ((objectId == Guid.Empty || (Guid)row["objectid"] == objectId) && (userId == Guid.Empty || (Guid)row["userid"] == userId)
                    && (objectType <= 0 || (int)row["objecttype"] == objectType)
                    && (minDate <= sqlMinimum || minDate == DateTime.MaxValue || date >= minDate)
                    && (maxDate <= sqlMinimum || maxDate == DateTime.MaxValue || date <= maxDate))
                    result.ImportRow(row.Row);
            }
            return result;
        }

        /// <summary>Saves an item (save) and logs each of its fields whose value the save changed, as changed by the user.</summary>
        public T LogChanges<T>(ServerUser user, ServerRecord record, Func<T> save)
        {
            Dictionary<int, string> before = record == null ? null : LoggedValues(record);
            string oldName = record == null ? null : record.Name;
            T result = save();
            if (record == null)
                return result;
            Dictionary<int, string> after = LoggedValues(record);
            SchemaObject type = _data.ObjectTypes.FirstOrDefault(t => t.Id == record.ObjectType);
            lock (_sync)
            {
                foreach (int itemType in before.Keys.Union(after.Keys))
                {
                    string old, value;
                    if (!before.TryGetValue(itemType, out old))
                        old = string.Empty;
                    if (!after.TryGetValue(itemType, out value))
                        value = string.Empty;
                    if (old == value)
                        continue;
                    ServerField field = _data.Fields.FirstOrDefault(f => f.ObjectType == record.ObjectType && f.ItemType == itemType);
                    _auditLog.Rows.Add(record.Id, record.ObjectType, user == null ? Guid.Empty : user.Id, user == null ? string.Empty : user.DisplayName,
                        oldName, field == null ? itemType.ToString() : field.Name, old, value, DateTime.Now, type == null ? string.Empty : type.SingularName);
                }
            }
            return result;
        }

        /// <summary>An item's field values with its name (kept apart from them) under the name field, as a save changes them.</summary>
        private static Dictionary<int, string> LoggedValues(ServerRecord record)
        {
            Dictionary<int, string> values = new Dictionary<int, string>(record.Values);
            values[GenericFields.Name] = record.Name;
            return values;
        }

        /// <summary>Logs an item as deleted by the user (none: no user).</summary>
        public void LogDeletion(ServerRecord record, ServerUser user)
        {
            SchemaObject type = _data.ObjectTypes.FirstOrDefault(t => t.Id == record.ObjectType);
            lock (_sync)
                _deleteLog.Rows.Add(record.Id, record.ObjectType, user == null ? Guid.Empty : user.Id, user == null ? string.Empty : user.DisplayName,
                    record.Name, string.Empty, string.Empty, string.Empty, DateTime.Now, type == null ? string.Empty : type.SingularName);
        }

        #endregion

        #region JSON requests

        /// <summary>The JSON requests of the screens; false for any other method.</summary>
        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            lock (_sync)
            {
                switch (request.RequestMethod)
                {
                    case "Get_VerifyUserPermission":
                        response.Add(session.User.IsAdmin);
                        return true;
                    case "Get_DataView":
                        // object type, the caller's data set, is default: the type's saved data view, else
                        // every field of the type, as the XML of a data set, and whether it is the default.
                        int dataViewType = Convert.ToInt32(request[0]);
                        DataTable saved;
                        bool isDefault = !_dataViews.TryGetValue(dataViewType, out saved);
                        DataSet dataView = new DataSet("DataView");
                        dataView.Tables.Add(isDefault ? DataViewFields(dataViewType, dataViewType, string.Empty).Tables[0].Copy() : saved.Copy());
                        response.Add(MesaUtilsBase.DataSetToXmlWithSchema(dataView));
                        response.Add(isDefault);
                        return true;
                    case "Set_AuditLogClearLog":
                        // last date: the entries changed before it; no date (the minimum) purges the whole log.
                        DateTime maxDate = request[0].ParseDate();
                        foreach (DataRow row in _auditLog.Select().Where(r => maxDate.Year <= 1 || (DateTime)r["modificationdate"] < maxDate))
                            _auditLog.Rows.Remove(row);
                        return true;
                    case "Get_TabularViews":
                        // object type, view type: the user's own and the public views, as one table.
                        int objectType = Convert.ToInt32(request[0]), viewType = Convert.ToInt32(request[1]);
                        response.Add(MesaUtilsBase.DataSetToXmlWithSchema(TabularViews(_views.Where(v => v.ObjectType == objectType && v.ViewType == viewType && (v.OwnerId == session.User.Id || v.Public)))));
                        return true;
                    case "Get_TabularViewDetail":
                        // view id, object type, view type, view size: one row a column of the view; a view with none
                        // stored of a type kept in a table of its own (it has no name field to show) has the table's columns.
                        ServerTabularView view = _views.FirstOrDefault(v => v.Id == Convert.ToInt32(request[0]));
                        string detail;
                        response.Add(MesaUtilsBase.DataSetToXmlWithSchema(TabularViewDetail(view != null && view.Details.TryGetValue(Convert.ToInt32(request[3]), out detail) ? detail
                            : string.Concat(_data.Fields.Where(f => f.ObjectType == Convert.ToInt32(request[1]) && f.Column != null)
                                .Select((f, i) => string.Format("{0},{1},{0},-1,{2},,0;", f.ObjectType, i, f.ItemType))))));
                        return true;
                    case "Get_TabularViewColWidthDefaults":
                        // fields, resolution (the list asks with none): a default width for each column of the kept views.
                        response.Add(MesaUtilsBase.DataSetToXmlWithSchema(ColumnWidthDefaults()));
                        return true;
                    default:
                        response = null;
                        return false;
                }
            }
        }

        /// <summary>
        /// The fields of nodeType as data view rows (FindObject.Field) of the root type, reached
        /// through chain; the root type's own fields are selected.
        /// </summary>
        private DataSet DataViewFields(int rootType, int nodeType, string chain)
        {
            DataTable table = new DataTable("dataview");
            foreach (string column in new[] { "objecttype", "fieldobjecttype", "fieldparentitem", "fielditemtype", "nodeobjecttype", "lookuptype", "ctrltype" })
                table.Columns.Add(column, typeof(int));
            table.Columns.Add("treechain", typeof(string));
            table.Columns.Add("selected", typeof(bool));
            table.Columns.Add("displayas", typeof(string));
            table.Columns.Add("datatype", typeof(string));
            // A type's own fields carry the chain "[type]", as FindObject.Field builds it.
            string treeChain = string.IsNullOrEmpty(chain) ? string.Format("[{0}]", nodeType) : chain;
            foreach (ServerField f in _data.Fields.Where(f => f.ObjectType == nodeType))
                table.Rows.Add(rootType, nodeType, -1, f.ItemType, nodeType, f.LookupType, f.CtrlType, treeChain,
                    nodeType == rootType && string.IsNullOrEmpty(chain), f.Name, DataType(f));
            DataSet ds = new DataSet("DataView");
            ds.Tables.Add(table);
            return ds;
        }

        /// <summary>The field's data type as the client's Field names it (the CTS type's name, e.g. "Decimal").</summary>
        private static string DataType(ServerField f)
        {
            return f.CtsDataType.Substring(f.CtsDataType.LastIndexOf('.') + 1);
        }

        /// <summary>
        /// Applies the client's changed fields ("node type,field type,parent item,item type,tree chain,
        /// display as,1 kept or 0 removed;...") to the type's data view and keeps it.
        /// </summary>
        private void SaveDataView(int objectType, string args)
        {
            DataTable table;
            if (!_dataViews.TryGetValue(objectType, out table))
                table = DataViewFields(objectType, objectType, string.Empty).Tables[0].Copy();
            foreach (string[] p in (args ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Split(',')).Where(p => p.Length == 7))
            {
                string chain = p[4].Replace("%2C", ",");
                int fieldType = MesaUtilsBase.ParseInteger(p[1], -1), parent = MesaUtilsBase.ParseInteger(p[2], -1), item = MesaUtilsBase.ParseInteger(p[3], -1);
                foreach (DataRow old in table.Select().Where(r => (int)r["fieldobjecttype"] == fieldType && (int)r["fieldparentitem"] == parent
                    && (int)r["fielditemtype"] == item && (string)r["treechain"] == chain))
                    table.Rows.Remove(old);
                if (p[6] == "0")
                    continue;
                ServerField f = _data.Fields.FirstOrDefault(x => x.ObjectType == fieldType && x.ItemType == item);
                table.Rows.Add(objectType, fieldType, parent, item, MesaUtilsBase.ParseInteger(p[0], fieldType), f == null ? 0 : f.LookupType,
                    f == null ? 0 : f.CtrlType, chain, true, p[5].Replace("%2C", ","), f == null ? null : DataType(f));
            }
            _dataViews[objectType] = table;
        }

        private static DataSet TabularViews(IEnumerable<ServerTabularView> views)
        {
            DataTable table = new DataTable("tabularviews");
            foreach (string column in new[] { "id", "viewtype", "objecttype", "name", "description", "queryid", "public", "protected", "default",
                "sortby", "sortorder", "filteroptions", "showfromlinked", "readonly" })
                table.Columns.Add(column, typeof(string));
            foreach (ServerTabularView v in views)
                table.Rows.Add(v.Id, v.ViewType, v.ObjectType, v.Name, v.Description, v.QueryId, v.Public, v.Protected, v.Default,
                    v.SortBy, v.SortOrder, v.FilterOptions, v.ShowFromLinked, v.ReadOnly);
            DataSet ds = new DataSet("TabularViews");
            ds.Tables.Add(table);
            return ds;
        }

        /// <summary>
        /// One row a column of the kept views: its name as the list names it ("f_type_item", or
        /// "f_type_parent_item") and a width that fits its field's label (7 pixels a character and
        /// a margin), at least the 100 pixels the list gives a column without one.
        /// </summary>
        private DataSet ColumnWidthDefaults()
        {
            DataTable table = new DataTable("colwidthdefaults");
            table.Columns.Add("field", typeof(string));
            table.Columns.Add("width", typeof(int));
            foreach (DataRow column in _views.SelectMany(v => v.Details.Values).SelectMany(d => TabularViewDetail(d).Tables[0].Rows.Cast<DataRow>()))
            {
                int objectType = (int)column["fieldobjecttype"], parent = (int)column["fieldparentitem"], itemType = (int)column["fielditemtype"];
                string name = parent == -1 ? string.Format("f_{0}_{1}", objectType, itemType) : string.Format("f_{0}_{1}_{2}", objectType, parent, itemType);
                ServerField field = _data.Fields.FirstOrDefault(f => f.ObjectType == objectType && f.ItemType == itemType);
                if (table.Select(string.Format("field = '{0}'", name)).Length == 0)
                    table.Rows.Add(name, Math.Max(100, 7 * (field == null ? name : field.Name).Length + 20));
            }
            DataSet ds = new DataSet("ColWidthDefaults");
            ds.Tables.Add(table);
            return ds;
        }

        /// <summary>The detail string holds one "objecttype,position,fieldobjecttype,fieldparentitem,fielditemtype,chain,format;" a column.</summary>
        private static DataSet TabularViewDetail(string detail)
        {
            DataTable table = new DataTable("tabularviewdetail");
            table.Columns.Add("objecttype", typeof(int));
            table.Columns.Add("position", typeof(int));
            table.Columns.Add("fieldobjecttype", typeof(int));
            table.Columns.Add("fieldparentitem", typeof(int));
            table.Columns.Add("fielditemtype", typeof(int));
            table.Columns.Add("chain", typeof(string));
            table.Columns.Add("format", typeof(int));
            foreach (string[] parts in detail.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Split(',')).Where(p => p.Length == 7))
                table.Rows.Add(MesaUtilsBase.ParseInteger(parts[0], -1), MesaUtilsBase.ParseInteger(parts[1], -1), MesaUtilsBase.ParseInteger(parts[2], -1),
                    MesaUtilsBase.ParseInteger(parts[3], -1), MesaUtilsBase.ParseInteger(parts[4], -1), parts[5].Replace("%2C", ","), MesaUtilsBase.ParseInteger(parts[6], -1));
            DataSet ds = new DataSet("TabularViewDetail");
            ds.Tables.Add(table);
            return ds;
        }

        #endregion
    }
}
