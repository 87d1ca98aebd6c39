// Stand-in for the product's server (stubs/MesaServer): the records (items of every object type)
// kept in memory, with the requests the desktop client sends to list, find, open, create and save
// them, on either transport. Seed records come from the <Records> section of the data file.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Domain;
using MesaUtilities;
using Torlaro;
using Torlaro.RequestResponseParameters;

namespace MesaServer
{
    public static partial class Program
    {
        /// <summary>The data file the server was started with.</summary>
        internal static string DataFile
        {
            get
            {
                string file = GetSetting(Environment.GetCommandLineArgs(), "data", "DataFile") ?? "Data/schema.xml";
                return System.IO.Path.IsPathRooted(file) ? file : System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
            }
        }
    }

    /// <summary>One item: its properties, its field values by item type and the items it is related to.</summary>
    public class ServerRecord
    {
        public Guid Id;
        public int ObjectType;
        public string Name = string.Empty;
        public int SubType;
        public bool Inactive;
        public Guid OwnerId;
        public DateTime Created = DateTime.UtcNow;
        public DateTime Modified = DateTime.UtcNow;
        public Dictionary<int, string> Values = new Dictionary<int, string>();
        public HashSet<Guid> Related = new HashSet<Guid>();
    }

    public class RecordService
    {
        private const int NameItem = 1026;
        /// <summary>The user's setting of the show-inactive switch (Set_ShowInactiveObjects), as the client reads it at login.</summary>
        private const string ShowInactiveSetting = "ShowInactiveObjects";
        private static readonly object NoValue = new object();
        private static readonly ConditionalWeakTable<ServerData, RecordService> _services = new ConditionalWeakTable<ServerData, RecordService>();

        private readonly ServerData _data;
        private readonly object _sync = new object();
        private readonly Dictionary<Guid, ServerRecord> _records = new Dictionary<Guid, ServerRecord>();
        private readonly Dictionary<Guid, List<Guid>> _resultSets = new Dictionary<Guid, List<Guid>>();
        /// <summary>The group of each item of a duplicates result set (WorkbenchService), by result set.</summary>
        private readonly Dictionary<Guid, Dictionary<Guid, int>> _groups = new Dictionary<Guid, Dictionary<Guid, int>>();
        /// <summary>The classes (subtypes) of the data file's object types, each with its parent class (0 for none).</summary>
        private readonly List<SchemaSubType> _classes = new List<SchemaSubType>();

        /// <summary>The one record store of a ServerData, shared by both transports.</summary>
        public static RecordService For(ServerData data)
        {
            return _services.GetValue(data, d => new RecordService(d, Program.DataFile));
        }

        private RecordService(ServerData data, string fileName)
        {
            _data = data;
            if (!System.IO.File.Exists(fileName))
                return;
            XElement root = XDocument.Load(fileName).Root;
            foreach (XElement c in root.Elements("ObjectTypes").Elements("ObjectType").Descendants("Class"))
                _classes.Add(new SchemaSubType(MesaUtilsBase.ParseInteger((string)c.Attribute("id"), -1), MesaUtilsBase.ParseInteger((string)c.Ancestors("ObjectType").First().Attribute("id"), -1),
                    (string)c.Attribute("name"), c.Parent.Name == "Class" ? MesaUtilsBase.ParseInteger((string)c.Parent.Attribute("id"), -1) : 0));
            foreach (XElement r in root.Elements("Records").Elements("Record"))
            {
                ServerRecord record = new ServerRecord
                {
                    Id = MesaUtilsBase.ParseGuid((string)r.Attribute("id")),
                    ObjectType = MesaUtilsBase.ParseInteger((string)r.Attribute("type"), -1),
                    Name = (string)r.Attribute("name") ?? string.Empty,
                    SubType = MesaUtilsBase.ParseInteger((string)r.Attribute("subtype"), 0),
                    Inactive = MesaUtilsBase.ParseBoolean((string)r.Attribute("inactive"), false)
                };
                foreach (XElement v in r.Elements("Value"))
                    record.Values[MesaUtilsBase.ParseInteger((string)v.Attribute("item"), -1)] = (string)v.Attribute("value") ?? string.Empty;
                _records[record.Id] = record;
            }
            // A lookup value relates the two items both ways.
            foreach (ServerRecord record in _records.Values.ToList())
                foreach (ServerField lookup in LookupFields(record.ObjectType))
                    Relate(record.Id, MesaUtilsBase.ParseGuid(GetValue(record, lookup.ItemType)), true);
        }

        private IEnumerable<ServerField> LookupFields(int objectType)
        {
            return _data.Fields.Where(f => f.ObjectType == objectType && f.CtrlType == (int)ItemCtrlType.Lookup);
        }

        private ServerField Field(int objectType, int itemType)
        {
            return _data.Fields.FirstOrDefault(f => f.ObjectType == objectType && f.ItemType == itemType);
        }

        private ServerRecord Find(Guid id)
        {
            lock (_sync)
            {
                ServerRecord record;
                return _records.TryGetValue(id, out record) ? record : null;
            }
        }

        private ServerRecord Get(Guid id)
        {
            ServerRecord record = Find(id);
            if (record == null)
                throw new InvalidOperationException("The item does not exist.");
            return record;
        }

        /// <summary>The activity list's own columns by item type, as the client's fixed activity view names them.</summary>
        private static readonly Dictionary<int, string> ActivityColumns = new Dictionary<int, string>
        {
            { NameItem, "subject" }, { (int)ObjectField.Class, "subtypecode" }, { ActivityFields.StartDate, "startdate" }, { ActivityFields.EndDate, "enddate" },
            { ActivityFields.CompletionDate, "completiondate" }, { (int)ObjectField.Priority, "priority" }
        };

        /// <summary>What an activity list's own column shows: the class's name, the priority the activity form saved (ActivityService), else the value.</summary>
        private string ActivityShown(ServerRecord record, int itemType, string value)
        {
            if (itemType == (int)ObjectField.Priority)
                return ActivityService.For(_data).Priority(record.Id).ToString();
            if (itemType != (int)ObjectField.Class)
                return value;
            SchemaSubType subType = _classes.FirstOrDefault(c => c.ObjectType == record.ObjectType && c.Id == record.SubType);
            return subType == null ? string.Empty : subType.Name;
        }

        private static string GetValue(ServerRecord record, int itemType)
        {
            if (itemType == NameItem) return record.Name;
            if (itemType == (int)ObjectField.Status) return record.Inactive.ToString();
            if (itemType == (int)ObjectField.Class) return record.SubType.ToString();
            if (itemType == (int)ObjectField.ObjectID) return record.Id.ToString();
            if (itemType == (int)ObjectField.Modified) return record.Modified.ToString("s");
            string value;
            return record.Values.TryGetValue(itemType, out value) ? value : string.Empty;
        }

        internal void Relate(Guid id1, Guid id2, bool relate)
        {
            ServerRecord one = Find(id1), two = Find(id2);
            if (one == null || two == null || one == two)
                return;
            lock (_sync)
            {
                if (relate) { one.Related.Add(id2); two.Related.Add(id1); }
                else { one.Related.Remove(id2); two.Related.Remove(id1); }
            }
        }

        public ServerRecord InsertUpdate(int objectType, string name, Guid ownerId, Guid id, int subType)
        {
            if (!_data.ObjectTypes.Any(t => t.Id == objectType))
                throw new InvalidOperationException(string.Format("The object type {0} does not exist.", objectType));
            lock (_sync)
            {
                ServerRecord record = Find(id);
                if (record == null)
                    _records[id] = record = new ServerRecord { Id = id, ObjectType = objectType, OwnerId = ownerId };
                record.Name = name ?? string.Empty;
                record.SubType = subType;
                record.Modified = DateTime.UtcNow;
                return record;
            }
        }

        #region Object data (the DataSet ItemsModel reads and sends back)

        /// <summary>
        /// Properties (one row), Fields, BulkFields, Lookups, PhoneNumbers and EmailAddresses, each
        /// field row keyed by its item type; an empty id gives the blank structure with one row.
        /// </summary>
        public DataSet GetObjectData(Guid id)
        {
            DataSet ds = new DataSet("ObjectData");
            DataTable props = AddTable(ds, "Properties", "objectid", typeof(Guid), "type", typeof(int), "subtype", typeof(int), "name", typeof(string),
                "created", typeof(DateTime), "modified", typeof(DateTime), "ownerid", typeof(Guid), "creatorid", typeof(Guid), "inactive", typeof(bool),
                "importid", typeof(string), "access", typeof(int), "otherkey", typeof(string));
            AddTable(ds, "Fields", "objectid", typeof(Guid), "type", typeof(int), "val", typeof(string));
            AddTable(ds, "BulkFields", "objectid", typeof(Guid), "type", typeof(int), "valtext", typeof(string));
            AddTable(ds, "Lookups", "itemtype", typeof(int), "objectid", typeof(Guid), "objecttype", typeof(int), "name", typeof(string));
            // The item's phone rows (type 58) as ItemsModel adds and reads them: keyed by the phone
            // field, with the number as typed and clean.
            AddTable(ds, "PhoneNumbers", "itemtype", typeof(int), "phonevalue", typeof(string), "phonenumber", typeof(string),
                "phoneid", typeof(Guid), "name", typeof(string), "relatedid", typeof(Guid), "extension", typeof(string), "maskid", typeof(int));
            // The item's e-mail address rows (type 7), likewise keyed by the e-mail field.
            AddTable(ds, "EmailAddresses", "itemtype", typeof(int), "address", typeof(string),
                "emailaddressid", typeof(Guid), "name", typeof(string), "relatedid", typeof(Guid));

            ServerRecord record = id == Guid.Empty ? new ServerRecord() : UserRecord(id) ?? Get(id);
            // A type kept in a table of its own (phones, e-mail addresses, addresses): the item's row
            // of that table, as TableModel reads it.
            List<ServerField> columns = _data.Fields.Where(f => f.ObjectType == record.ObjectType && f.Column != null).ToList();
            if (columns.Count > 0)
            {
                DataTable entity = ds.Tables.Add("Entity");
                columns.ForEach(f => entity.Columns.Add(f.Column, typeof(string)));
                lock (_sync)
                    entity.Rows.Add(columns.Select(f => (object)(record.Values.ContainsKey(f.ItemType) ? record.Values[f.ItemType] : null)).ToArray());
            }
            props.Rows.Add(record.Id, record.ObjectType, record.SubType, record.Name, record.Created, record.Modified,
                record.OwnerId, record.OwnerId, record.Inactive, string.Empty, (int)SecurityRights.Edit, string.Empty);
            lock (_sync)
            {
                foreach (KeyValuePair<int, string> value in record.Values)
                {
                    ServerField field = Field(record.ObjectType, value.Key);
                    switch (field == null ? (int)ItemCtrlType.Generic : field.CtrlType)
                    {
                        case (int)ItemCtrlType.Memo:
                            ds.Tables["BulkFields"].Rows.Add(record.Id, value.Key, value.Value);
                            break;
                        case (int)ItemCtrlType.Lookup:
                            ServerRecord target = Find(MesaUtilsBase.ParseGuid(value.Value));
                            if (target != null)
                                ds.Tables["Lookups"].Rows.Add(value.Key, target.Id, target.ObjectType, target.Name);
                            break;
                        case (int)ItemCtrlType.Phone:
                            ds.Tables["PhoneNumbers"].Rows.Add(value.Key, value.Value, MesaUtilsBase.CleanPhoneNumber(value.Value));
                            break;
                        case (int)ItemCtrlType.Email:
                            ds.Tables["EmailAddresses"].Rows.Add(value.Key, value.Value);
                            break;
                        default:
                            ds.Tables["Fields"].Rows.Add(record.Id, value.Key, value.Value);
                            break;
                    }
                }
            }
            return ds;
        }

        /// <summary>A user as an item of the user object type: its display name and user id; null for no user.</summary>
        private ServerRecord UserRecord(Guid id)
        {
            ServerUser user = _data.Users.Find(u => u.Id == id);
            return user == null ? null : new ServerRecord { Id = user.Id, ObjectType = UserObjectType, Name = user.DisplayName };
        }

        /// <summary>The user object type, as the client's SchemaObjectType names it.</summary>
        private const int UserObjectType = 1;

        private static DataTable AddTable(DataSet ds, string name, params object[] columns)
        {
            DataTable table = ds.Tables.Add(name);
            for (int i = 0; i < columns.Length; i += 2)
                table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
            return table;
        }

        /// <summary>
        /// Writes the changed rows (a DiffGram of the item's object data, or plain rows) into the
        /// item, a deleted row clearing its value; gives the new name when the name changed.
        /// </summary>
        public string SaveObject(Guid id, string changesXml)
        {
            ServerRecord record = Get(id);
            // The client sends a DiffGram; the stand-in's own callers (WorkbenchService) plain rows.
            DataSet changes = string.IsNullOrEmpty(changesXml) ? new DataSet() : GetObjectData(id).Clone();
            if (changesXml != null && changesXml.Contains("urn:schemas-microsoft-com:xml-diffgram-v1"))
                changes.ReadXml(new System.IO.StringReader(changesXml), XmlReadMode.DiffGram);
            else if (!string.IsNullOrEmpty(changesXml))
                changes = changesXml.XmlToDataSet();
            string newName = string.Empty;
            lock (_sync)
            {
                foreach (DataTable table in changes.Tables)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        DataRowVersion version = row.RowState == DataRowState.Deleted ? DataRowVersion.Original : DataRowVersion.Current;
                        Func<string, string> col = c => table.Columns.Contains(c) ? MesaUtilsBase.ParseString(row[c, version]) : null;
                        if (row.RowState == DataRowState.Deleted)
                        {
                            if (table.TableName != "Properties")
                                record.Values.Remove(MesaUtilsBase.ParseInteger(col(table.TableName == "Fields" || table.TableName == "BulkFields" ? "type" : "itemtype"), -1));
                            continue;
                        }
                        switch (table.TableName)
                        {
                            case "Properties":
                                // An item always has a name: a row without one leaves it as it is.
                                if (!string.IsNullOrEmpty(col("name")) && col("name") != record.Name)
                                    record.Name = newName = col("name");
                                if (col("subtype") != null) record.SubType = MesaUtilsBase.ParseInteger(col("subtype"), record.SubType);
                                if (col("inactive") != null) record.Inactive = MesaUtilsBase.ParseBoolean(col("inactive"), record.Inactive);
                                break;
                            case "Fields":
                                record.Values[MesaUtilsBase.ParseInteger(col("type"), -1)] = col("val") ?? string.Empty;
                                break;
                            case "BulkFields":
                                record.Values[MesaUtilsBase.ParseInteger(col("type"), -1)] = col("valtext") ?? string.Empty;
                                break;
                            case "Lookups":
                                record.Values[MesaUtilsBase.ParseInteger(col("itemtype"), -1)] = col("objectid") ?? string.Empty;
                                Relate(record.Id, MesaUtilsBase.ParseGuid(col("objectid")), true);
                                break;
                            case "PhoneNumbers":
                                record.Values[MesaUtilsBase.ParseInteger(col("itemtype"), -1)] = col("phonevalue") ?? string.Empty;
                                break;
                            case "EmailAddresses":
                                record.Values[MesaUtilsBase.ParseInteger(col("itemtype"), -1)] = col("address") ?? string.Empty;
                                break;
                        }
                    }
                }
                record.Modified = DateTime.UtcNow;
            }
            FormulaService.For(_data).Recompute(record);
            return newName;
        }

        #endregion

        #region Find, result sets and pages (ItemListForm, VirtualRecordset)

        /// <summary>
        /// args: "objecttype;condition;condition;AND|OR..." in postfix order, each condition
        /// "chain,fieldid,operator,value1,value2,value3" (FindObjectWorker.BuildArgumentList).
        /// Inactive items are found only withInactive (a user's search: as the user's show-inactive switch says).
        /// </summary>
        public Guid Find(string args, out int count, bool withInactive = true)
        {
            string[] tokens = (args ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            int objectType = tokens.Length > 0 ? MesaUtilsBase.ParseInteger(tokens[0], -1) : -1;
            List<Guid> found = new List<Guid>();
            lock (_sync)
            {
                foreach (ServerRecord record in _records.Values.Where(r => r.ObjectType == objectType && (withInactive || !r.Inactive)))
                {
                    Stack<bool> stack = new Stack<bool>();
                    foreach (string token in tokens.Skip(1))
                    {
                        // FindObjectWorker writes the operators as AND and OR.
                        string op = token.ToUpperInvariant();
                        if (op == "AND" || op == "OR")
                        {
                            bool b = stack.Count > 0 && stack.Pop(), a = stack.Count > 0 && stack.Pop();
                            stack.Push(op == "AND" ? a && b : a || b);
                        }
                        else if (token != "OpenParenthesis")
                            stack.Push(Matches(record, token));
                    }
                    if (stack.Count == 0 || stack.Pop())
                        found.Add(record.Id);
                }
            }
            count = found.Count;
            return NewResultSet(found.OrderBy(id => Find(id).Name, StringComparer.CurrentCultureIgnoreCase));
        }

        private static bool Matches(ServerRecord record, string condition)
        {
            string[] parts = condition.Split(',').Select(p => Uri.UnescapeDataString(p)).ToArray();
            if (parts.Length < 4)
                return true;
            string[] fieldId = parts[1].Split(',', ':', '[', ']').Where(p => p.Length > 0).ToArray();
            int itemType = fieldId.Length == 0 ? -1 : MesaUtilsBase.ParseInteger(fieldId[fieldId.Length - 1], -1);
            string value = GetValue(record, itemType);
            int op = MesaUtilsBase.ParseInteger(parts[2], 0);
            int compare = string.Compare(value, parts[3], StringComparison.CurrentCultureIgnoreCase);
            switch (op)
            {
                case 0: return compare == 0;
                case 1: return compare != 0;
                case 2: return compare > 0;
                case 3: return compare < 0;
                case 4: return compare >= 0;
                case 5: return compare <= 0;
                case 6: return value.Length == 0;
                case 7: return value.Length > 0;
                case 13: return Like(value, parts[3]);
                case 14: return !Like(value, parts[3]);
                default: return true;
            }
        }

        /// <summary>SQL LIKE: % any text, _ one character, [x] the character x.</summary>
        private static bool Like(string value, string pattern)
        {
            string regex = Regex.Replace(pattern, @"\[(.)\]|%|_|[^\[%_]+",
                m => m.Groups[1].Success ? Regex.Escape(m.Groups[1].Value) : m.Value == "%" ? ".*" : m.Value == "_" ? "." : Regex.Escape(m.Value));
            return Regex.IsMatch(value, "^" + regex + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        /// <summary>The ids of a list separated by ',' or ';'.</summary>
        private static IEnumerable<Guid> Ids(string list)
        {
            return list.Split(',', ';').Select(p => p.ParseGuid()).Where(g => g != Guid.Empty);
        }

        private Guid NewResultSet(IEnumerable<Guid> ids)
        {
            Guid id = Guid.NewGuid();
            lock (_sync)
                _resultSets[id] = ids.ToList();
            return id;
        }

        public void ClearResultSet(Guid id)
        {
            lock (_sync)
            {
                _resultSets.Remove(id);
                _groups.Remove(id);
            }
        }

        /// <summary>What a list shows of a field's value: a lookup field's looked-up item's name (else the value itself).</summary>
        private string Shown(ServerField field, string value)
        {
            ServerRecord looked = field != null && field.CtrlType == (int)ItemCtrlType.Lookup ? Find(MesaUtilsBase.ParseGuid(value)) : null;
            return looked != null ? looked.Name : value;
        }

        /// <summary>sortFieldId "objecttype,parentitem,itemtype[;...]" or a grid's "objecttype:itemtype": the first item sorts; -1 or none sorts by name.</summary>
        public void SortResultSet(Guid id, string sortFieldId, SortDirection direction)
        {
            string sortBy = (sortFieldId ?? string.Empty).Split(';')[0];
            string[] parts = sortBy.Split(',');
            int itemType = MesaUtilsBase.ParseInteger(parts.Length > 2 ? parts[2] : sortBy.Substring(sortBy.LastIndexOf(':') + 1), -1);
            if (itemType <= 0)
                itemType = NameItem;
            lock (_sync)
            {
                List<Guid> ids;
                if (!_resultSets.TryGetValue(id, out ids))
                    throw new InvalidOperationException("The result set does not exist.");
                // An item deleted since (e.g. merged away) leaves the set, as its pages leave it out.
                ids = ids.Where(_records.ContainsKey).ToList();
                // The items sort by what their column shows (a lookup field: the looked-up item's name).
                Func<Guid, string> key = i => Shown(Field(_records[i].ObjectType, itemType), GetValue(_records[i], itemType));
                IEnumerable<Guid> sorted = direction == SortDirection.Descending
                    ? ids.OrderByDescending(key, StringComparer.CurrentCultureIgnoreCase)
                    : ids.OrderBy(key, StringComparer.CurrentCultureIgnoreCase);
                _resultSets[id] = sorted.ToList();
            }
        }

        /// <summary>
        /// One page of a result set (made here from every item of the type, or those related to
        /// relatedTo, when none is given): objectid, objecttype, name, inactive and one column
        /// "f_type_item" (or "f_type_parent_item") a requested item of itemList. A duplicates result set
        /// adds subgroupid and groupid (the item's group, 9999 for none) and groupmarker (0 the first of
        /// a group, 1 the last, -1 between), which DuplicatesWorkbench groups and draws by. With fromLinked
        /// (a related tab's Show From Linked), a set made for relatedTo also holds the items related to its related items.
        /// </summary>
        public DataSet GetRecordset(ref Guid recordsetId, Guid objectId, int objectType, string itemList, int startRow, int pageSize,
            Guid relatedTo, ActiveObjects status, out int rowCount, string sortBy = null, string sortOrder = null, bool fromLinked = false)
        {
            List<Guid> ids;
            Dictionary<Guid, int> groups = null;
            lock (_sync)
            {
                if (recordsetId != Guid.Empty)
                    _groups.TryGetValue(recordsetId, out groups);
                if (objectId != Guid.Empty)
                    ids = _records.ContainsKey(objectId) ? new List<Guid> { objectId } : new List<Guid>();
                else if (recordsetId == Guid.Empty || !_resultSets.TryGetValue(recordsetId, out ids))
                {
                    IEnumerable<ServerRecord> records = _records.Values.Where(r => r.ObjectType == objectType);
                    ServerRecord related = relatedTo == Guid.Empty ? null : Find(relatedTo);
                    if (related != null)
                        records = records.Where(r => related.Related.Contains(r.Id) || fromLinked && r != related && r.Related.Overlaps(related.Related));
                    recordsetId = NewResultSet(records.OrderBy(r => r.Name, StringComparer.CurrentCultureIgnoreCase).Select(r => r.Id));
                    // A result set made here takes the list's sort ("asc" or "desc").
                    if (!string.IsNullOrEmpty(sortBy))
                        SortResultSet(recordsetId, sortBy, string.Equals(sortOrder, "desc", StringComparison.OrdinalIgnoreCase) ? SortDirection.Descending : SortDirection.Ascending);
                    ids = _resultSets[recordsetId];
                }
                ids = ids.Where(i => _records.ContainsKey(i) && (status == ActiveObjects.Both || _records[i].Inactive == (status == ActiveObjects.Inactive))).ToList();
            }

            DataSet ds = new DataSet("Recordset");
            DataTable table = AddTable(ds, "Recordset", "objectid", typeof(Guid), "objecttype", typeof(int), "name", typeof(string), "inactive", typeof(bool));
            List<KeyValuePair<string, int>> columns = new List<KeyValuePair<string, int>>();
            // Each item column's field, for what the column shows (Shown).
            Dictionary<string, ServerField> fields = new Dictionary<string, ServerField>();
            // The activity list asks for no items: its rows carry the activity's own columns.
            if (objectType == ActivityFields.ObjectType)
                foreach (KeyValuePair<int, string> column in ActivityColumns)
                {
                    table.Columns.Add(column.Value, column.Value.EndsWith("date") ? typeof(DateTime) : typeof(string));
                    columns.Add(new KeyValuePair<string, int>(column.Value, column.Key));
                }
            foreach (string item in (itemList ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] p = item.Split(',');
                if (p.Length < 3)
                    continue;
                string name = p[1] == "-1" ? string.Format("f_{0}_{1}", p[0], p[2]) : string.Format("f_{0}_{1}_{2}", p[0], p[1], p[2]);
                if (!table.Columns.Contains(name))
                {
                    ServerField field = Field(MesaUtilsBase.ParseInteger(p[0], -1), MesaUtilsBase.ParseInteger(p[2], -1));
                    table.Columns.Add(name, field != null && field.CtsDataType == typeof(DateTime).FullName ? typeof(DateTime) : typeof(string));
                    columns.Add(new KeyValuePair<string, int>(name, MesaUtilsBase.ParseInteger(p[2], -1)));
                    fields[name] = field;
                }
            }
            Func<int, int> group = i => i < 0 || i >= ids.Count || !groups.ContainsKey(ids[i]) ? 9999 : groups[ids[i]];
            if (groups != null)
            {
                table.Columns.Add("subgroupid", typeof(int));
                table.Columns.Add("groupid", typeof(int));
                table.Columns.Add("groupmarker", typeof(int));
            }
            int index = Math.Max(0, startRow);
            foreach (Guid id in ids.Skip(Math.Max(0, startRow)).Take(pageSize > 0 ? pageSize : int.MaxValue))
            {
                ServerRecord record = Find(id);
                DataRow row = table.Rows.Add(record.Id, record.ObjectType, record.Name, record.Inactive);
                foreach (KeyValuePair<string, int> column in columns)
                {
                    // A date column takes the stored text as a DateTime; an empty value stays DBNull, as a database's null.
                    string value = column.Value == 0 ? record.Related.Count.ToString() : GetValue(record, column.Value);
                    ServerField field;
                    value = fields.TryGetValue(column.Key, out field) ? Shown(field, value) : ActivityShown(record, column.Value, value);
                    if (!string.IsNullOrEmpty(value))
                        row[column.Key] = value;
                }
                if (groups != null)
                {
                    int g = group(index);
                    row["subgroupid"] = g;
                    row["groupid"] = g;
                    row["groupmarker"] = group(index - 1) != g ? 0 : group(index + 1) != g ? 1 : -1;
                }
                index++;
            }
            rowCount = ids.Count;
            return ds;
        }

        #endregion

        #region Store access (WorkbenchService)

        internal List<ServerRecord> Records(int objectType)
        {
            lock (_sync)
                return _records.Values.Where(r => r.ObjectType == objectType).ToList();
        }

        internal ServerRecord Record(Guid id)
        {
            return Get(id);
        }

        /// <summary>The ids of a result set, in its order; empty when it does not exist.</summary>
        internal List<Guid> ResultSet(Guid id)
        {
            lock (_sync)
            {
                List<Guid> ids;
                return _resultSets.TryGetValue(id, out ids) ? ids.ToList() : new List<Guid>();
            }
        }

        internal void SetResultSet(Guid id, IEnumerable<Guid> ids, Dictionary<Guid, int> groups = null)
        {
            lock (_sync)
            {
                _resultSets[id] = ids.ToList();
                if (groups != null)
                    _groups[id] = groups;
                else
                    _groups.Remove(id);
            }
        }

        internal void Remove(Guid id)
        {
            foreach (Guid other in Get(id).Related.ToList())
                Relate(id, other, false);
            lock (_sync)
            {
                _records.Remove(id);
                // A deleted item leaves the result sets that listed it.
                foreach (List<Guid> ids in _resultSets.Values)
                    ids.Remove(id);
            }
        }

        #endregion

        #region Requests

        /// <summary>The JSON requests of the record jobs; false for any other method.</summary>
        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            object result = NoValue;
            int objectType = request.Count > 0 ? request[0].ParseInteger(-1) : -1;
            int itemType = request.Count > 1 ? request[1].ParseInteger(-1) : -1;
            ServerField field = Field(objectType, itemType);
            SchemaObject type = _data.ObjectTypes.FirstOrDefault(t => t.Id == objectType);
            switch (request.RequestMethod)
            {
                case "Get_RunStoredQueryForOutlook":
                    int count;
                    string showInactive;
                    Guid resultSet = Find(request[0].ParseString(), out count,
                        session.User.Settings.TryGetValue(ShowInactiveSetting, out showInactive) && showInactive.ParseBoolean(false));
                    response = JsonReply(resultSet.ToString(), count);
                    return true;
                case "Crm_ReportingSortResults":
                    SortResultSet(request[0].ParseGuid(), request[2].ParseString(), (SortDirection)request[3].ParseInteger(-1));
                    break;
                case "Get_Recordset":
                    Guid recordsetId = request[3].ParseGuid();
                    int rowCount;
                    DataSet page = GetRecordset(ref recordsetId, request[0].ParseGuid(), request[1].ParseInteger(-1), request[2].ParseString(),
                        request[4].ParseInteger(0), request[5].ParseInteger(0), request[6].ParseGuid(), (ActiveObjects)request[13].ParseInteger(2), out rowCount,
                        request[14].ParseString(), request[15].ParseString(), request[8].ParseString() == "1");
                    response = JsonReply(recordsetId, MesaUtilsBase.DataSetToXmlWithSchema(page), rowCount);
                    return true;
                case "Set_FindClearResults":
                    if (!WorkbenchService.For(_data).IsDuplicatesResult(request[0].ParseGuid()))
                        ClearResultSet(request[0].ParseGuid());
                    break;
                case "Get_GetNameGuidType":
                    ServerRecord named = Find(request[0].ParseGuid());
                    response = JsonReply(named == null ? null : new NameGuidType(named.Name, named.Id, named.ObjectType, named.SubType, named.Inactive));
                    return true;
                case "Get_GetObjectData":
                    response = JsonReply(MesaUtilsBase.DataSetToXmlWithSchema(GetObjectData(request[0].ParseGuid())), true);
                    return true;
                case "Get_MesaObjectGetCompleteObject":
                    // id: the whole item (or user) as its object DataSet.
                    result = MesaUtilsBase.DataSetToXmlWithSchema(GetObjectData(request[0].ParseGuid()));
                    break;
                case "Set_SaveObjectForOutlook":
                    result = ViewService.For(_data).LogChanges(session.User, Find(request[0].ParseGuid()), () => SaveObject(request[0].ParseGuid(), request[2].ParseString()));
                    break;
                case "Set_MesaObjectInsertUpdate":
                    // type, name, owner, id, subtype
                    result = InsertUpdate(objectType, request[1].ParseString(), request[2].ParseGuid(), request[3].ParseGuid(), request[4].ParseInteger(0)).Id;
                    break;
                case "Set_MesaObjectRelate":
                    Relate(request[0].ParseGuid(), request[1].ParseGuid(), request[2].ParseBoolean(true));
                    break;
                case "Set_UpdateEntity":
                    // id, type, the changed fields ("type:field id" and value) of an item of a type kept in a table of its own.
                    ServerRecord updated = Get(request[0].ParseGuid());
                    ViewService.For(_data).LogChanges(session.User, updated, () =>
                    {
                        lock (_sync)
                            foreach (CBKeyValuePair pair in ((System.Collections.IEnumerable)request[2]).OfType<CBKeyValuePair>())
                                updated.Values[MesaUtilsBase.ParseInteger(pair.Key.Substring(pair.Key.LastIndexOfAny(new[] { ',', ':' }) + 1), -1)] = pair.Value ?? string.Empty;
                        return updated.Modified = DateTime.UtcNow;
                    });
                    break;
                case "Set_MesaObjectSetInactive":
                    Get(request[0].ParseGuid()).Inactive = request[1].ParseBoolean(false);
                    break;
                case "Set_MesaObjectSetSubType":
                    Get(request[0].ParseGuid()).SubType = request[1].ParseInteger(0);
                    break;
                case "Get_AllowedToCreate":
                    result = type != null && (type.ShowMode & (int)ShowModes.AllowNew) != 0;
                    break;
                case "Get_GetSubTypesForObjectType":
                    // object type, parent class, all children: a parent class and the classes under it
                    // (or, with no parent, the top classes), all levels down when asked.
                    result = SubTypes(objectType, itemType, request[2].ParseBoolean(false)).Select(c => new CBKeyValuePair(c.Id.ToString(), c.Name)).ToArray();
                    break;
                case "Get_IsValidSubType":
                    // object type, subtype: 0 (none) or one of the type's classes.
                    result = type != null && (itemType == 0 || _classes.Any(c => c.ObjectType == objectType && c.Id == itemType));
                    break;
                case "Get_ObjectGetTAbleName":
                    // Only the types kept in tables of their own (the hidden detail types) answer a table.
                    result = type != null && (type.HideMode & (int)HideModes.FindWindow) != 0 ? type.TableName : string.Empty;
                    break;
                case "Get_GetSchemaObject":
                    result = type;
                    break;
                case "Get_ItemGetTableInformation":
                    // Fields of the generic items live in the object's field tables, not in a table of their own;
                    // the fields of the types kept in tables of their own are columns of those tables.
                    bool inTable = field != null && field.Column != null;
                    response = JsonReply(inTable ? type.TableName : string.Empty, inTable ? field.Column : string.Empty);
                    return true;
                case "Get_ItemCtrlTypeGet":
                    result = field == null ? (MesaUtilsBase.IsObjectProperty(itemType) ? (int)ItemCtrlType.Property : (int)ItemCtrlType.Invalid) : field.CtrlType;
                    break;
                case "Get_FieldTypeGet":
                    // object type, item type: the field's kind from its control and CTS type, as the client maps it.
                    result = (int)MesaUtilsBase.FieldTypeGet(itemType, field == null ? ItemCtrlType.Property : (ItemCtrlType)field.CtrlType,
                        field == null ? null : Type.GetType(field.CtsDataType), 0);
                    break;
                case "Get_ItemTypeByCtrlName":
                    // control name, object type: the field the control is bound to by name, -1 for none.
                    int byName = request.Count > 1 ? request[1].ParseInteger(-1) : -1;
                    ServerField bound = _data.Fields.FirstOrDefault(f => f.ObjectType == byName && f.ControlNames.Contains(request[0].ParseString()));
                    result = bound == null ? -1 : bound.ItemType;
                    break;
                case "Get_GetPluginInfoById":
                    // The schema gives the types no colours: every type is drawn in the same one.
                    result = type == null ? null : new PluginInfo { Color1 = System.Drawing.Color.LightSteelBlue };
                    break;
                case "Get_GetDefaultDateFormat":
                    // The schema sets no date formats: none, and the control keeps its own.
                    result = null;
                    break;
                case "Get_ItemLabelGet":
                    result = field == null ? string.Empty : field.Name;
                    break;
                case "Get_ItemGet":
                    result = ToSchemaItem(field);
                    break;
                case "Get_ParseFieldId":
                case "Get_ItemGetFromFieldId":
                    // "[objecttype],itemtype" or "[objecttype],parentitem,itemtype"
                    int[] ids = request[0].ParseString().Split('[', ']', ',').Where(p => p.Length > 0).Select(p => MesaUtilsBase.ParseInteger(p, -1)).ToArray();
                    if (ids.Length < 2 && request.RequestMethod == "Get_ItemGetFromFieldId")
                    {
                        // A control not yet bound to a field asks with an empty id: no such item.
                        response = JsonReply(new object[] { null });
                        return true;
                    }
                    if (ids.Length < 2)
                        throw new InvalidOperationException("Invalid field id.");
                    // A phone field parses to the number of the phone row (type 58) that the field keys,
                    // an e-mail field to the address of its e-mail address row (type 7).
                    ServerField parsed = Field(ids[0], ids[ids.Length - 1]);
                    response = request.RequestMethod == "Get_ItemGetFromFieldId" ? JsonReply(ToSchemaItem(parsed))
                        : parsed != null && parsed.LookupType == PhoneFields.ObjectType ? JsonReply(PhoneFields.ObjectType, PhoneFields.FormattedNumber, parsed.ItemType)
                        : parsed != null && parsed.LookupType == EmailAddressFields.ObjectType ? JsonReply(EmailAddressFields.ObjectType, EmailAddressFields.EmailAddress, parsed.ItemType)
                        : JsonReply(ids[0], ids[ids.Length - 1], ids.Length > 2 ? ids[1] : -1);
                    return true;
                case "Get_IsAuthorized":
                    // id, type, rights: a user holds every right on each item kept (as GetObjectData's access says).
                    result = Find(request[0].ParseGuid()) != null;
                    break;
                case "Get_ParseReportingField":
                    // a recordset column, "f_type_item" or "f_type_parentchain_item" (GetRecordset): parsed, type, item, chain.
                    string[] column = request[0].ParseString().Split('_');
                    bool reporting = column[0] == "f" && (column.Length == 3 || column.Length == 4);
                    response = JsonReply(reporting, reporting ? column[1].ParseInteger(-1) : -1, reporting ? column[column.Length - 1].ParseInteger(-1) : -1,
                        column.Length == 4 ? column[2] : string.Empty);
                    return true;
                case "Get_IsDateWithTime":
                    result = itemType == (int)ObjectField.Created || itemType == (int)ObjectField.Modified;
                    break;
                case "Get_ItemsGetByCtsType":
                    // The date items of the type.
                    result = _data.Fields.Where(f => f.ObjectType == objectType && f.CtsDataType == "System.DateTime").Select(f => f.ItemType).ToArray();
                    break;
                case "Get_ItemValuesGet":
                    result = new SchemaItemDropDownValues { dropdownvalues = new Dictionary<string, List<SchemaItemValue>>() };
                    break;
                case "Get_GetDefaultValues":
                    // user, type, all fields: no defaults are set here.
                    DataSet defaults = new DataSet("DefaultValues");
                    AddTable(defaults, "defaults", "itemtype", typeof(int), "value", typeof(string), "valuetype", typeof(int), "valuename", typeof(string));
                    result = MesaUtilsBase.DataSetToXmlWithSchema(defaults);
                    break;
                default:
                    response = null;
                    return false;
            }
            response = result == NoValue ? JsonReply() : JsonReply(new[] { result });
            return true;
        }

        /// <summary>The parent class itself and the classes under it (no parent: the top classes); all levels down when asked.</summary>
        private List<SchemaSubType> SubTypes(int objectType, int parent, bool allChildren)
        {
            List<SchemaSubType> found = _classes.Where(c => c.ObjectType == objectType && c.Id == parent).ToList();
            foreach (SchemaSubType child in _classes.Where(c => c.ObjectType == objectType && c.ParentId == Math.Max(parent, 0)))
            {
                found.Add(child);
                if (allChildren)
                    found.AddRange(SubTypes(objectType, child.Id, true).Skip(1));
            }
            return found;
        }

        private static SchemaItem ToSchemaItem(ServerField f)
        {
            return f == null ? null : new SchemaItem(f.ItemType, f.ObjectType, f.Name, -1, f.LookupType, f.CtrlType, f.CtsDataType, false,
                string.Empty, string.Empty, string.Empty, -1, -1, f.Required, false, string.Empty, string.Empty);
        }

        private static CBAPIResponse JsonReply(params object[] values)
        {
            CBAPIResponse response = new CBAPIResponse { ErrorText = string.Empty };
            foreach (object value in values)
                response.Add(value is Array && !(value is byte[]) ? (object)((Array)value).Cast<object>().ToArray() : value);
            return response;
        }

        /// <summary>The remoting requests of the record jobs; false for any other method.</summary>
        public bool TryHandle(ServerSession session, CBRequest request, out CBResponse response)
        {
            response = new CBResponse();
            switch (request.RequestMethodId)
            {
                case RequestMethodId.Get_MesaObjectGetNameType:
                    // name, object type, subtype, inactive; type 0 when the item does not exist.
                    ServerRecord record = Find(request.GetRequestParamGuid(0));
                    response.InitRequestParams(4);
                    response.SetRequestParam(0, record == null ? string.Empty : record.Name);
                    response.SetRequestParam(1, record == null ? 0 : record.ObjectType);
                    response.SetRequestParam(2, record == null ? 0 : record.SubType);
                    response.SetRequestParam(3, record != null && record.Inactive);
                    return true;
                case RequestMethodId.Set_ReportUploadResults:
                    // result set (empty: a new one), ids separated by ';': the ids added to the set, answered with its id.
                    Guid uploadId = request.GetRequestParamGuid(0);
                    List<Guid> uploaded = ResultSet(uploadId);
                    uploaded.AddRange(Ids(request.GetRequestParam(1).ParseString()));
                    uploadId = uploadId == Guid.Empty ? Guid.NewGuid() : uploadId;
                    SetResultSet(uploadId, uploaded);
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, uploadId);
                    return true;
                case RequestMethodId.Get_FindOperation:
                    // operation (1 scroll hint, 2 count, 3 clone), row (from 0), object type, result set, ...:
                    // no data set; the count, the clone's id and the name of the item at the row.
                    int findOperation = request.GetRequestParamInt(0, -1);
                    if (findOperation < 1 || findOperation > 3)
                        throw new InvalidOperationException("Invalid find operation.");
                    List<Guid> findResults = ResultSet(request.GetRequestParamGuid(3));
                    ServerRecord hinted = findOperation == 1 ? Find(findResults.ElementAtOrDefault(request.GetRequestParamInt(1, -1))) : null;
                    ViewService.SetReply(response, null, findResults.Count, findOperation == 3 ? NewResultSet(findResults) : Guid.Empty, null,
                        hinted == null ? string.Empty : hinted.Name);
                    return true;
                case RequestMethodId.Set_MesaObjectRelateManyToMany:
                    // source ids, ids to relate to them (comma separated), relate or unrelate: each pair.
                    foreach (Guid source in Ids(request.GetRequestParam(0).ParseString()))
                        foreach (Guid other in Ids(request.GetRequestParam(1).ParseString()))
                            Relate(source, other, request.GetRequestParam(2).ParseBoolean(true));
                    return true;
                case RequestMethodId.Get_GetAllRelatedObjects:
                    // item, type (0 all), replace users: the related items as "objects" (id, type, name) and their count.
                    int relatedType = request.GetRequestParamInt(1, 0);
                    List<ServerRecord> related = Get(request.GetRequestParamGuid(0)).Related.Select(Find)
                        .Where(r => r != null && (relatedType <= 0 || r.ObjectType == relatedType)).ToList();
                    DataSet objects = new DataSet("Related");
                    DataTable objectTable = AddTable(objects, "objects", "objectid", typeof(Guid), "objecttype", typeof(int), "name", typeof(string));
                    related.ForEach(r => objectTable.Rows.Add(r.Id, r.ObjectType, r.Name));
                    response.InitRequestParams(2);
                    response.SetRequestParam(0, objects);
                    response.SetRequestParam(1, related.Count);
                    return true;
                case RequestMethodId.Get_RelatedTabsRead:
                    // form's object type: the types its form shows as tabs, from the data file's registry
                    // (key RelatedTabs, subkey the type, value "objecttype,position;" as RelatedTabsSave writes it).
                    DataSet tabs = new DataSet("RelatedTabs");
                    DataTable tabTable = AddTable(tabs, "tabs", "objecttype", typeof(int), "position", typeof(int));
                    foreach (string tab in _data.GetRegistryValue(null, "RelatedTabs", request.GetRequestParamInt(0, -1).ToString()).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                        tabTable.Rows.Add(tab.Split(',').Select(p => (object)MesaUtilsBase.ParseInteger(p, -1)).ToArray());
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, tabs);
                    return true;
                case RequestMethodId.Get_LookupGetHierarchyRootPath:
                case RequestMethodId.Get_LookupGetHierarchyChildren:
                    // item (parent), lookup item type: the items from the top of the item's chain of that lookup
                    // down to it, or the items whose lookup points at the parent.
                    Guid start = request.GetRequestParamGuid(0);
                    int lookupItem = request.GetRequestParamInt(1, -1);
                    List<ServerRecord> nodes = new List<ServerRecord>();
                    if (request.RequestMethodId == RequestMethodId.Get_LookupGetHierarchyChildren)
                        lock (_sync)
                            nodes = _records.Values.Where(r => MesaUtilsBase.ParseGuid(GetValue(r, lookupItem)) == start)
                                .OrderBy(r => r.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
                    else
                        for (ServerRecord node = Find(start); node != null && !nodes.Contains(node); node = Find(MesaUtilsBase.ParseGuid(GetValue(node, lookupItem))))
                            nodes.Insert(0, node);
                    DataSet tree = new DataSet("Hierarchy");
                    DataTable treeTable = AddTable(tree, "hierarchy", "objectid", typeof(Guid), "parentid", typeof(Guid), "name", typeof(string),
                        "childrencount", typeof(int), "error", typeof(int));
                    lock (_sync)
                        foreach (ServerRecord node in nodes)
                            treeTable.Rows.Add(node.Id, MesaUtilsBase.ParseGuid(GetValue(node, lookupItem)), node.Name,
                                _records.Values.Count(r => MesaUtilsBase.ParseGuid(GetValue(r, lookupItem)) == node.Id), 0);
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, tree);
                    return true;
                case (RequestMethodId)6066:
                    // LookupClear: the lookup's result set is dropped.
                    ClearResultSet(request.GetRequestParamGuid(0));
                    return true;
                case RequestMethodId.Set_ItemAddUpdate:
                    // item type, value, item, object type: one field of the item set (a note's text).
                    ServerRecord target = Get(request.GetRequestParamGuid(2));
                    lock (_sync)
                        target.Values[request.GetRequestParamInt(0, -1)] = MesaUtilsBase.ParseString(request.GetRequestParam(1));
                    return true;
                case RequestMethodId.Set_ShowInactiveObjects:
                    // show inactive: the user's switch, kept as the user's setting, which the user's searches
                    // follow and the login's user configuration hands back.
                    session.User.Settings[ShowInactiveSetting] = request.GetRequestParamBool(0, false).ToString();
                    return true;
                case RequestMethodId.Set_MesaObjectSetName:
                    ServerRecord renamed = Get(request.GetRequestParamGuid(0));
                    ViewService.For(_data).LogChanges(session.User, renamed, () => renamed.Name = request.GetRequestParamString(1) ?? string.Empty);
                    return true;
                case RequestMethodId.Set_MesaObjectSetModifiedTime:
                    DateTime modified = MesaUtilsBase.ParseDate(request.GetRequestParam(1));
                    Get(request.GetRequestParamGuid(0)).Modified = modified == DateTime.MinValue ? DateTime.UtcNow : modified;
                    return true;
                case RequestMethodId.Set_MesaObjectUnrelateFromType:
                    ServerRecord item = Get(request.GetRequestParamGuid(0));
                    int unrelateType = request.GetRequestParamInt(1, -1);
                    foreach (Guid other in item.Related.ToList())
                        if (Find(other) != null && (unrelateType == 0 || Find(other).ObjectType == unrelateType))
                            Relate(item.Id, other, false);
                    return true;
                default:
                    response = null;
                    return false;
            }
        }

        #endregion
    }
}
