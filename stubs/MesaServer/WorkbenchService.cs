// Stand-in for the product's server (stubs/MesaServer): the requests of the record workbenches,
// done on RecordService's in-memory records through its own read and save paths: global replace of
// a field's value on selected items; duplicates found by fields, grouped, ungrouped and merged;
// the fields each object type's quick view and quick-new form show; new object types added to the schema.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using Domain;
using MesaUtilities;
using MesaUtilities.PracticePacksModels;
using Torlaro;
using Torlaro.RequestResponseParameters;

namespace MesaServer
{
    public class WorkbenchService
    {
        private const int NameItem = 1026;
        private static readonly ConditionalWeakTable<ServerData, WorkbenchService> _services = new ConditionalWeakTable<ServerData, WorkbenchService>();

        /// <summary>The group of the items that belong to none (DuplicatesWorkbench.UNGROUPED).</summary>
        private const int Ungrouped = 9999;

        private readonly ServerData _data;
        private readonly RecordService _records;
        private readonly object _sync = new object();
        /// <summary>Each duplicates result set: its items in order and the group of each.</summary>
        private readonly Dictionary<Guid, List<KeyValuePair<Guid, int>>> _duplicates = new Dictionary<Guid, List<KeyValuePair<Guid, int>>>();
        /// <summary>The field ids of each object type's quick form, by "objecttype,formtype".</summary>
        private readonly Dictionary<string, List<string>> _quickFields = new Dictionary<string, List<string>>();

        /// <summary>The one workbench service of a ServerData, shared by both transports.</summary>
        public static WorkbenchService For(ServerData data)
        {
            return _services.GetValue(data, d => new WorkbenchService(d));
        }

        private WorkbenchService(ServerData data)
        {
            _data = data;
            _records = RecordService.For(data);
            // The data file's quick forms: registry key QuickForms, subkey "objecttype,formtype", value "fieldid;fieldid;".
            foreach (CBKeyValuePair form in data.GetRegistryValues("QuickForms"))
                _quickFields[form.Key] = form.Value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Sets one field of each item to the value (null or DBNull clears it), as a save of the
        /// item's form would: the changed row goes to the table its field's control type is kept in.
        /// </summary>
        public void SetFieldValues(string objectIds, int objectType, int itemType, object value, ServerUser user = null)
        {
            string text = value == null || value is DBNull ? string.Empty : value is DateTime ? ((DateTime)value).ToString("s") : MesaUtilsBase.ParseString(value);
            ServerField field = _data.Fields.FirstOrDefault(f => f.ObjectType == objectType && f.ItemType == itemType);
            DataSet changes = new DataSet("Changes");
            if (itemType == NameItem || itemType == (int)ObjectField.Status || itemType == (int)ObjectField.Class)
            {
                string column = itemType == NameItem ? "name" : itemType == (int)ObjectField.Status ? "inactive" : "subtype";
                changes.Tables.Add("Properties").Columns.Add(column, typeof(string));
                changes.Tables[0].Rows.Add(text);
            }
            else
            {
                string table = "Fields", typeColumn = "type", valueColumn = "val";
                switch (field == null ? (int)ItemCtrlType.Generic : field.CtrlType)
                {
                    case (int)ItemCtrlType.Memo: table = "BulkFields"; valueColumn = "valtext"; break;
                    case (int)ItemCtrlType.Lookup: table = "Lookups"; typeColumn = "itemtype"; valueColumn = "objectid"; break;
                    case (int)ItemCtrlType.Phone: table = "PhoneNumbers"; typeColumn = "itemtype"; valueColumn = "phonevalue"; break;
                    case (int)ItemCtrlType.Email: table = "EmailAddresses"; typeColumn = "itemtype"; valueColumn = "address"; break;
                }
                DataTable t = changes.Tables.Add(table);
                t.Columns.Add(typeColumn, typeof(int));
                t.Columns.Add(valueColumn, typeof(string));
                t.Rows.Add(itemType, text);
            }
            string xml = MesaUtilsBase.DataSetToXmlWithSchema(changes);
            foreach (string id in (objectIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Guid itemId = MesaUtilsBase.ParseGuid(id.Trim());
                ViewService.For(_data).LogChanges(user, _records.Record(itemId), () => _records.SaveObject(itemId, xml));
            }
        }

        #region Duplicates (DuplicatesWorkbench)

        /// <summary>
        /// args: the field ids to match on, "[objecttype],itemtype;" or "[objecttype],parentitem,itemtype;"
        /// each. Items of the type whose values of all those fields are set and equal (case and
        /// surrounding blanks aside) form a group; the result set holds the groups' items in order.
        /// </summary>
        public Guid FindDuplicates(string args)
        {
            int objectType = -1;
            List<int> items = new List<int>();
            foreach (string fieldId in (args ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int[] ids = fieldId.Split('[', ']', ',').Where(p => p.Trim().Length > 0).Select(p => MesaUtilsBase.ParseInteger(p.Trim(), -1)).ToArray();
                if (ids.Length < 2)
                    throw new InvalidOperationException(string.Format("Invalid field id {0}.", fieldId));
                objectType = ids[0];
                items.Add(ids[ids.Length - 1]);
            }
            if (items.Count == 0)
                throw new InvalidOperationException("No fields to match on.");

            List<KeyValuePair<Guid, int>> found = new List<KeyValuePair<Guid, int>>();
            int group = 0;
            foreach (IGrouping<string, ServerRecord> same in _records.Records(objectType)
                .Select(r => new { Record = r, Values = items.Select(i => Value(r, i).Trim().ToUpperInvariant()).ToList() })
                .Where(x => x.Values.All(v => v.Length > 0))
                .GroupBy(x => string.Join("\u0001", x.Values), x => x.Record)
                .Where(g => g.Count() > 1)
                .OrderBy(g => g.Key, StringComparer.Ordinal))
            {
                group++;
                found.AddRange(same.OrderBy(r => r.Name, StringComparer.CurrentCultureIgnoreCase).Select(r => new KeyValuePair<Guid, int>(r.Id, group)));
            }
            Guid id = Guid.NewGuid();
            Store(id, found);
            return id;
        }

        private static string Value(ServerRecord record, int itemType)
        {
            if (itemType == NameItem) return record.Name;
            string value;
            return record.Values.TryGetValue(itemType, out value) ? value ?? string.Empty : string.Empty;
        }

        private void Store(Guid id, List<KeyValuePair<Guid, int>> items)
        {
            lock (_sync)
                _duplicates[id] = items;
            _records.SetResultSet(id, items.Select(i => i.Key), items.ToDictionary(i => i.Key, i => i.Value));
        }

        /// <summary>A duplicates result set lives until the workbench clears it (DuplicatesClearResults), not when a list lets go of it.</summary>
        public bool IsDuplicatesResult(Guid id)
        {
            lock (_sync)
                return _duplicates.ContainsKey(id);
        }

        private List<KeyValuePair<Guid, int>> Duplicates(Guid id)
        {
            lock (_sync)
                return ServerData.Existing(_sync, _duplicates, id, "The result set does not exist.").ToList();
        }

        /// <summary>Group, Ungroup, ReplaceWithMerged, Renumerate or GroupCount on a result set; gives the rows affected (or the group count).</summary>
        public int DuplicatesAction(Guid id, int action, List<Guid> objects, Guid inGuid)
        {
            List<KeyValuePair<Guid, int>> items = Duplicates(id);
            HashSet<Guid> selected = new HashSet<Guid>(objects ?? new List<Guid>());
            int affected = items.Count(i => selected.Contains(i.Key));
            switch (action)
            {
                case 0: // Renumerate: groups numbered 1.. in the order they stand
                    List<int> order = items.Where(i => i.Value != Ungrouped).Select(i => i.Value).Distinct().ToList();
                    items = items.Select(i => new KeyValuePair<Guid, int>(i.Key, i.Value == Ungrouped ? Ungrouped : order.IndexOf(i.Value) + 1)).ToList();
                    affected = items.Count;
                    break;
                case 1: // Group: the selected items make a new group, placed together where the first stood
                    int newGroup = items.Where(i => i.Value != Ungrouped).Select(i => i.Value).DefaultIfEmpty(0).Max() + 1;
                    int at = items.FindIndex(i => selected.Contains(i.Key));
                    List<KeyValuePair<Guid, int>> moved = items.Where(i => selected.Contains(i.Key)).Select(i => new KeyValuePair<Guid, int>(i.Key, newGroup)).ToList();
                    items.RemoveAll(i => selected.Contains(i.Key));
                    if (at >= 0)
                        items.InsertRange(Math.Min(at, items.Count), moved);
                    break;
                case 2: // Ungroup
                    items = items.Select(i => selected.Contains(i.Key) ? new KeyValuePair<Guid, int>(i.Key, Ungrouped) : i).ToList();
                    break;
                case 3: // ReplaceWithMerged: the merged item stands where the first of the old ones stood
                    int first = items.FindIndex(i => selected.Contains(i.Key));
                    int mergedGroup = first < 0 ? Ungrouped : items[first].Value;
                    items.RemoveAll(i => selected.Contains(i.Key) || i.Key == inGuid);
                    if (first >= 0 && inGuid != Guid.Empty)
                        items.Insert(Math.Min(first, items.Count), new KeyValuePair<Guid, int>(inGuid, mergedGroup));
                    break;
                case 4: // GroupCount
                    return items.Where(i => i.Value != Ungrouped).Select(i => i.Value).Distinct().Count();
                default:
                    throw new InvalidOperationException(string.Format("Unknown duplicates action {0}.", action));
            }
            Store(id, items);
            return affected;
        }

        public void ClearDuplicates(Guid id)
        {
            lock (_sync)
                _duplicates.Remove(id);
            _records.ClearResultSet(id);
        }

        /// <summary>
        /// Merges the items into the first: each of its empty fields takes the first value another
        /// item has, it takes over their relations, and (when merge is set) the others are removed,
        /// each logged as deleted by the user.
        /// </summary>
        public ServerRecord MergeObjects(string objectList, bool merge, ServerUser user = null)
        {
            List<Guid> ids = (objectList ?? string.Empty).Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(i => MesaUtilsBase.ParseGuid(i.Trim())).Where(i => i != Guid.Empty).Distinct().ToList();
            if (ids.Count == 0)
                throw new InvalidOperationException("No items to merge.");
            ServerRecord master = _records.Record(ids[0]);
            foreach (ServerRecord other in ids.Skip(1).Select(_records.Record).ToList())
            {
                if (other.ObjectType != master.ObjectType)
                    throw new InvalidOperationException("Only items of one type can be merged.");
                foreach (KeyValuePair<int, string> value in other.Values)
                    if (!string.IsNullOrEmpty(value.Value) && string.IsNullOrEmpty(Value(master, value.Key)))
                        master.Values[value.Key] = value.Value;
                foreach (Guid related in other.Related.ToList())
                    _records.Relate(master.Id, related, true);
                if (merge)
                {
                    _records.Remove(other.Id);
                    ViewService.For(_data).LogDeletion(other, user);
                }
            }
            master.Modified = DateTime.UtcNow;
            return master;
        }

        #endregion

        #region Quick view and quick-new fields (QuickView, QuickColumns, QuickNew)

        /// <summary>
        /// Read (0) gives the form's fields as one table, rownbr, fieldid and align, in their order;
        /// none set gives an empty table. Write (1) sets them from "fieldid;fieldid;".
        /// </summary>
        public DataSet QuickViewOperation(int operation, int objectType, int formType, string fields)
        {
            string key = string.Format("{0},{1}", objectType, formType);
            DataSet ds = new DataSet("QuickView");
            DataTable table = ds.Tables.Add("quickview");
            table.Columns.Add("rownbr", typeof(int));
            table.Columns.Add("fieldid", typeof(string));
            table.Columns.Add("align", typeof(int));
            lock (_sync)
            {
                if (operation == 1)
                    _quickFields[key] = (fields ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                else if (operation != 0)
                    throw new InvalidOperationException(string.Format("Unknown quick view operation {0}.", operation));
                List<string> list;
                if (_quickFields.TryGetValue(key, out list))
                    for (int i = 0; i < list.Count; i++)
                        table.Rows.Add(i + 1, list[i], 0);
            }
            return ds;
        }

        #endregion

        #region Object types (AddObjectForm)

        /// <summary>
        /// Adds the object type to the schema with its name field, under the id asked for or the next
        /// free one; gives its id. Both names must be set and not yet used by another type.
        /// </summary>
        public int AddObjectType(ImportObjectModel model)
        {
            if (model == null || string.IsNullOrWhiteSpace(model.SingularName) || string.IsNullOrWhiteSpace(model.PluralName))
                throw new InvalidOperationException("The object type needs a singular and a plural name.");
            lock (_data.ObjectTypes)
            {
                if (_data.ObjectTypes.Any(t => string.Equals(t.Name, model.PluralName.Trim(), StringComparison.CurrentCultureIgnoreCase)
                    || string.Equals(t.SingularName, model.SingularName.Trim(), StringComparison.CurrentCultureIgnoreCase)))
                    throw new InvalidOperationException(string.Format("An object type named {0} already exists.", model.SingularName.Trim()));
                int id = model.ObjectType > 0 ? model.ObjectType : _data.ObjectTypes.Select(t => t.Id).DefaultIfEmpty(0).Max() + 1;
                if (_data.ObjectTypes.Any(t => t.Id == id))
                    throw new InvalidOperationException(string.Format("The object type {0} already exists.", id));
                string table = new string(model.SingularName.ToLowerInvariant().Where(char.IsLetterOrDigit).ToArray());
                _data.ObjectTypes.Add(new SchemaObject
                {
                    Id = id,
                    Name = model.PluralName.Trim(),
                    SingularName = model.SingularName.Trim(),
                    TableName = table,
                    PrimaryColumn = table + "id",
                    IconKey = model.IconKey ?? string.Empty,
                    HideMode = model.HideMode ?? 0,
                    ShowMode = model.ShowMode ?? 0,
                    TrackDeletion = model.TrackDeletion
                });
                _data.Fields.Add(new ServerField { ObjectType = id, ItemType = NameItem, Name = "Name", CtsDataType = "System.String", CtrlType = (int)ItemCtrlType.Generic, Required = true });
                return id;
            }
        }

        #endregion

        #region Requests

        /// <summary>The JSON requests of the workbenches; false for any other method.</summary>
        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            switch (request.RequestMethod)
            {
                case "Set_SetFieldValues":
                    // ids (comma-separated), object type, parent item, item type, value
                    SetFieldValues(request[0].ParseString(), request[1].ParseInteger(-1), request[3].ParseInteger(-1), request[4], session.User);
                    return true;
                case "Set_AddObject":
                    response.Add(AddObjectType(request[0] as ImportObjectModel));
                    return true;
                case "Crm_QuickViewOperation":
                    // operation, object type, form type, (guid, guid, date, date), fields, (text): data set xml, int, guid, date, text
                    DataSet quick = QuickViewOperation(request[0].ParseInteger(-1), request[1].ParseInteger(-1), request[2].ParseInteger(-1), request[7].ParseString());
                    response.Add(MesaUtilsBase.DataSetToXmlWithSchema(quick));
                    response.Add(quick.Tables[0].Rows.Count);
                    response.Add(Guid.Empty);
                    response.Add(DateTime.SpecifyKind(DateTime.MinValue, DateTimeKind.Utc));
                    response.Add(string.Empty);
                    return true;
                default:
                    response = null;
                    return false;
            }
        }

        /// <summary>The remoting requests of the workbenches; false for any other method.</summary>
        public bool TryHandle(ServerSession session, CBRequest request, out CBResponse response)
        {
            response = new CBResponse();
            switch (request.RequestMethodId)
            {
                case RequestMethodId.Get_DuplicatesFind_Go:
                    response.InitRequestParams((int)ResponseParams_Get_DuplicatesFind_Go.Count);
                    response.SetRequestParam((int)ResponseParams_Get_DuplicatesFind_Go.ResultsetID,
                        FindDuplicates(request.GetRequestParamString((int)RequestParams_Get_DuplicatesFind_Go.Args)));
                    return true;
                case RequestMethodId.Set_DuplicatesFind_Action:
                    // result set, action, items, guid in: rows affected (or groups), guid out
                    int outInt = DuplicatesAction(request.GetRequestParamGuid(0), request.GetRequestParamInt(1, -1),
                        request.GetRequestParam(2) as List<Guid>, request.GetRequestParamGuid(3));
                    response.InitRequestParams((int)ResponseParams_Set_DuplicatesFind_Action.Count);
                    response.SetRequestParam((int)ResponseParams_Set_DuplicatesFind_Action.outInt, outInt);
                    response.SetRequestParam((int)ResponseParams_Set_DuplicatesFind_Action.outGuid, Guid.Empty);
                    return true;
                case RequestMethodId.Set_DuplicatesClearResults:
                    ClearDuplicates(request.GetRequestParamGuid((int)RequestParams_Set_DuplicatesClearResults.ResultSetId));
                    return true;
                case RequestMethodId.Set_MergeObjects:
                    ServerRecord merged = MergeObjects(request.GetRequestParamString((int)RequestParms_Set_MergeObjects.ObjectList),
                        request.GetRequestParamBool((int)RequestParms_Set_MergeObjects.MergeBoolean, true), session.User);
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, new NameGuidType(merged.Name, merged.Id, merged.ObjectType, merged.SubType, merged.Inactive));
                    return true;
                default:
                    response = null;
                    return false;
            }
        }

        #endregion
    }
}
