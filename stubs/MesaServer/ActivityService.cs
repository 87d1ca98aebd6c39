// Stand-in for the product's server (stubs/MesaServer): the requests of the task and appointment
// forms. Activities are records kept by RecordService; here they are read as the client's
// MesaObject (properties, items), saved from its changes, deleted, related to the
// people they are scheduled for and by, and found by the activity filter's criteria.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Domain;
using MesaUtilities;
using Torlaro;
using Torlaro.RequestResponseParameters;

namespace MesaServer
{
    public class ActivityService
    {
        private const int ActivityType = ActivityFields.ObjectType;
        private const int UserType = 1;
        private static readonly ConditionalWeakTable<ServerData, ActivityService> _services = new ConditionalWeakTable<ServerData, ActivityService>();

        private readonly ServerData _data;
        private readonly object _sync = new object();
        /// <summary>Each activity's scheduled relations: relationship type and the person.</summary>
        private readonly Dictionary<Guid, List<KeyValuePair<int, Guid>>> _schedule = new Dictionary<Guid, List<KeyValuePair<int, Guid>>>();
        /// <summary>What RecordService does not keep of an activity: access, owner and priority.</summary>
        private readonly Dictionary<Guid, MesaObjectUpdateResults> _properties = new Dictionary<Guid, MesaObjectUpdateResults>();

        public static ActivityService For(ServerData data)
        {
            return _services.GetValue(data, d => new ActivityService(d));
        }

        private ActivityService(ServerData data)
        {
            _data = data;
        }

        private RecordService Records
        {
            get { return RecordService.For(_data); }
        }

        /// <summary>The JSON requests of the activity forms; false for any other method or item.</summary>
        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            switch (request.RequestMethod)
            {
                case "Get_MesaObjectGetCompleteObject":
                    // id: an activity as the MesaObject DataSet; other items are RecordService's.
                    DataSet objectData = Records.GetObjectData(request[0].ParseGuid());
                    if (objectData.Tables["Properties"].Rows[0]["type"].ParseInteger(-1) != ActivityType)
                        return false;
                    response.Add(MesaUtilsBase.DataSetToXmlWithSchema(ToMesaObject(objectData)));
                    return true;
                case "Set_MesaObjectSetMultipleRelationships":
                    // parent id, "operation,id,relationship;..."
                    SetRelations(request[0].ParseGuid(), request[1].ParseString());
                    return true;
                case "Get_UserPersonalColor":
                    // user id: the color of the user's activities, from the user's settings (0 when none).
                    ServerUser colorUser = _data.Users.Find(u => u.Id == request[0].ParseGuid());
                    string color;
                    response.Add(colorUser != null && colorUser.Settings.TryGetValue("PersonalColor", out color) ? color.ParseInteger(0) : 0);
                    return true;
                case "Get_MesaObjectGetRelatedObjectByRelationships":
                    // object ids, relationship types (comma separated): one table of objects a type.
                    response.Add(MesaUtilsBase.DataSetToXmlWithSchema(GetRelated(request[0].ParseString(), request[1].ParseString())));
                    return true;
            }
            response = null;
            return false;
        }

        /// <summary>The remoting requests of the activity forms; false for any other method.</summary>
        public bool TryHandle(ServerSession session, CBRequest request, out CBResponse response)
        {
            response = new CBResponse();
            switch ((int)request.RequestMethodId)
            {
                case 6022:
                    // MesaObjectUpdateResults of the client's MesaObjectSave: answered with its new modified time.
                    MesaObjectUpdateResults saved = Save(session, (MesaObjectUpdateResults)request.GetRequestParam(0));
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, saved);
                    return true;
                case (int)RequestMethodId.Get_GetDropDownValues:
                    // object type, item type: the field's values from the data file (<Value> elements of its <Field>).
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, DropDownValues(request.GetRequestParamInt(0, -1), request.GetRequestParamInt(1, -1)));
                    return true;
                case (int)RequestMethodId.Get_GetDefaultValues:
                    // user, object type: the type's default security for the user as the access and
                    // owner row and the (empty) access list; the stand-in keeps no per-type defaults.
                    DataSet security = new DataSet("DefaultSecurity");
                    DataTable defaults = security.Tables.Add("defaults");
                    defaults.Columns.Add("access", typeof(int));
                    defaults.Columns.Add("owner", typeof(Guid));
                    defaults.Rows.Add((int)AccessLevel.Public, request.GetRequestParamGuid(0));
                    DataTable access = security.Tables.Add("access");
                    access.Columns.Add("id", typeof(Guid));
                    access.Columns.Add("rights", typeof(int));
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, security);
                    return true;
                case (int)RequestMethodId.Set_ReportRunActivityCriteria:
                    // The activity filter's criteria: a new result set of the activities that pass them.
                    Guid resultSet = Guid.NewGuid();
                    Records.SetResultSet(resultSet, Criteria(request));
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, resultSet);
                    return true;
                case (int)RequestMethodId.Set_ReportPostGetActivitiesFilter:
                    // result set, start and end as local text, the same in UTC: keeps the activities
                    // whose period overlaps start..end (the stand-in keeps local dates).
                    Guid filtered = request.GetRequestParamGuid(0);
                    DateTime from = request.GetRequestParamDate(1), to = request.GetRequestParamDate(2);
                    Dictionary<Guid, ServerRecord> activities = Records.Records(ActivityType).ToDictionary(r => r.Id);
                    Records.SetResultSet(filtered, Records.ResultSet(filtered).Where(i => activities.ContainsKey(i) && InPeriod(activities[i], from, to)));
                    return true;
                case (int)RequestMethodId.Set_MesaObjectDelete:
                    Delete(request.GetRequestParamGuid(0), session.User);
                    return true;
                case (int)RequestMethodId.Set_MesaObjectDeleteMultiple:
                    // ids (comma separated): each deleted as Set_MesaObjectDelete deletes one.
                    foreach (Guid id in request.GetRequestParam(0).ParseString().Split(',').Select(i => i.ParseGuid()))
                        Delete(id, session.User);
                    return true;
            }
            response = null;
            return false;
        }

        /// <summary>Deletes the item, keeps it in Deleted Items and drops an activity's schedule and properties.</summary>
        private void Delete(Guid id, ServerUser user)
        {
            ServerRecord deleted = Records.Record(id);
            Records.Remove(id);
            ViewService.For(_data).LogDeletion(deleted, user);
            lock (_sync)
            {
                _schedule.Remove(id);
                _properties.Remove(id);
            }
        }

        private static List<SchemaItemValue> DropDownValues(int objectType, int itemType)
        {
            if (!System.IO.File.Exists(Program.DataFile))
                return new List<SchemaItemValue>();
            return XDocument.Load(Program.DataFile).Root.Elements("ObjectTypes").Elements("ObjectType")
                .Where(t => (string)t.Attribute("id") == objectType.ToString()).Elements("Field")
                .Where(f => (string)f.Attribute("itemtype") == itemType.ToString()).Elements("Value")
                .Select(v => new SchemaItemValue { Label = v.Value }).ToList();
        }

        #region The activity filter

        /// <summary>
        /// Request parameters findInactive, findCompleted, user ids (scheduled for), subtypes,
        /// priorities (comma separated, empty is all), start, end (MinValue / MaxValue no bound),
        /// parent id (Guid.Empty none; else only activities related to it, or from linked also to
        /// an item related to it): the activities that pass, in name order.
        /// </summary>
        private List<Guid> Criteria(CBRequest request)
        {
            bool inactive = request.GetRequestParamBool(0, false), completed = request.GetRequestParamBool(1, false);
            Guid[] users = List(request.GetRequestParamString(2)).Select(u => u.ParseGuid()).ToArray();
            string[] subTypes = List(request.GetRequestParamString(3)), priorities = List(request.GetRequestParamString(4));
            DateTime start = request.GetRequestParamDate(5), end = request.GetRequestParamDate(6);
            Guid parent = request.GetRequestParamGuid(7);
            bool fromLinked = request.GetRequestParamBool(8, false);
            List<Guid> found = new List<Guid>();
            foreach (ServerRecord activity in Records.Records(ActivityType).OrderBy(r => r.Name, StringComparer.CurrentCultureIgnoreCase))
            {
                List<KeyValuePair<int, Guid>> schedule;
                lock (_sync)
                    _schedule.TryGetValue(activity.Id, out schedule);
                int priority = (int)Priority(activity.Id);
                if ((inactive || !activity.Inactive) && (completed || !(Date(activity, ActivityFields.CompletionDate) is DateTime))
                    && (users.Length == 0 || schedule != null && schedule.Any(s => s.Key == (int)MesaObjectRelationships.ScheduledFor && users.Contains(s.Value)))
                    && (subTypes.Length == 0 || subTypes.Contains(activity.SubType.ToString()))
                    && (priorities.Length == 0 || priorities.Contains(priority.ToString()))
                    && (start == DateTime.MinValue && end == DateTime.MaxValue || InPeriod(activity, start, end))
                    && (parent == Guid.Empty || activity.Related.Any(r => r == parent || fromLinked && Records.Record(r).Related.Contains(parent))))
                    found.Add(activity.Id);
            }
            return found;
        }

        /// <summary>The activity's priority as its form saved it (Medium until then).</summary>
        internal MesaObjectPriority Priority(Guid id)
        {
            MesaObjectUpdateResults kept;
            lock (_sync)
                _properties.TryGetValue(id, out kept);
            return kept == null ? MesaObjectPriority.Medium : (MesaObjectPriority)kept.MesaObjPriority;
        }

        private static string[] List(string values)
        {
            return values.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(v => v.Trim()).ToArray();
        }

        private static DateTime? Date(ServerRecord activity, int itemType)
        {
            string value;
            return activity.Values.TryGetValue(itemType, out value) ? FromText(value) as DateTime? : null;
        }

        /// <summary>Whether the activity's period (start to end date; a task may have only one) overlaps from..to.</summary>
        private static bool InPeriod(ServerRecord activity, DateTime from, DateTime to)
        {
            DateTime? start = Date(activity, ActivityFields.StartDate) ?? Date(activity, ActivityFields.EndDate);
            DateTime? end = Date(activity, ActivityFields.EndDate) ?? start;
            return start.HasValue && start.Value <= to && end.Value >= from;
        }

        #endregion

        #region The activity as a MesaObject

        /// <summary>
        /// RecordService's object data as the client's MesaObject tables: the properties row and the
        /// values in items (dates as dates), memo values too, where MesaActivity reads them.
        /// </summary>
        private DataSet ToMesaObject(DataSet objectData)
        {
            DataRow record = objectData.Tables["Properties"].Rows[0];
            Guid id = record["objectid"].ParseGuid();
            MesaObject mesaObject = new MesaObject(id, record["name"].ParseString(), ActivityType, record["subtype"].ParseInteger(0), record["inactive"].ParseBoolean(false), true);
            DataTable props = mesaObject.DSMesaObject.Tables["properties"];
            props.Rows[0]["objectid"] = id;
            props.Rows[0]["type"] = ActivityType;
            props.Rows[0]["created"] = record["created"];
            props.Rows[0]["modified"] = record["modified"];
            props.Rows[0]["ownerid"] = record["ownerid"];
            MesaObjectUpdateResults kept;
            lock (_sync)
                _properties.TryGetValue(id, out kept);
            props.Rows[0]["access"] = kept == null ? (int)AccessLevel.Public : (int)kept.MesaObjAccess;
            props.Rows[0]["priority"] = (int)Priority(id);
            if (kept != null && kept.MesaObjOwnerId != Guid.Empty)
                props.Rows[0]["ownerid"] = kept.MesaObjOwnerId;
            foreach (DataRow row in objectData.Tables["Fields"].Rows)
                mesaObject.DSMesaObject.Tables["items"].Rows.Add(row["type"], FromText(row["val"].ParseString()));
            foreach (DataRow row in objectData.Tables["BulkFields"].Rows)
                mesaObject.DSMesaObject.Tables["items"].Rows.Add(row["type"], row["valtext"]);
            mesaObject.DSMesaObject.AcceptChanges();
            return mesaObject.DSMesaObject;
        }

        /// <summary>A date is kept as its sortable text, as RecordService keeps dates, and read back as a date.</summary>
        private static object FromText(string value)
        {
            DateTime date;
            return DateTime.TryParseExact(value, "s", CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? (object)date : value;
        }

        private static string ToText(object value)
        {
            return value is DateTime ? ((DateTime)value).ToString("s", CultureInfo.InvariantCulture) : value.ParseString();
        }

        /// <summary>
        /// Writes the changed rows of a MesaObject into its record (made when it does not exist
        /// yet) through RecordService's own object data tables.
        /// </summary>
        private MesaObjectUpdateResults Save(ServerSession session, MesaObjectUpdateResults update)
        {
            DataSet changes = string.IsNullOrEmpty(update.ChangesToApplyTransferXml) ? new DataSet() : update.ChangesToApplyTransferXml.XmlToDataSet();
            Guid id = update.MesaObjId == Guid.Empty ? Guid.NewGuid() : update.MesaObjId;
            DataSet objectData = Records.GetObjectData(Guid.Empty);
            foreach (DataTable table in objectData.Tables)
                table.Rows.Clear();
            DataTable props = changes.Tables["properties"];
            DataRow changed = props == null ? null : props.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted);
            string name = update.NameChanged ? update.MesaObjName : changed == null ? null : changed["name"].ParseString();
            if (changed != null || update.NameChanged)
                objectData.Tables["Properties"].Rows.Add(id, update.MesaObjType, changed == null ? update.MesaObjSubType : changed["subtype"].ParseInteger(update.MesaObjSubType),
                    name, null, null, null, null, changed == null ? update.MesaObjInactive : changed["inactive"].ParseBoolean(false));
            foreach (string tableName in new[] { "items", "itemsbulk" })
            {
                if (changes.Tables[tableName] == null)
                    continue;
                foreach (DataRow row in changes.Tables[tableName].Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted))
                {
                    if (tableName == "items")
                        objectData.Tables["Fields"].Rows.Add(id, row["type"], ToText(row["val"]));
                    else
                        objectData.Tables["BulkFields"].Rows.Add(id, row["type"], row["valtext"].ParseString());
                }
            }
            try
            {
                Records.GetObjectData(id);
            }
            catch (InvalidOperationException)
            {
                Records.InsertUpdate(update.MesaObjType, name ?? "New Activity", session.User.Id, id, update.MesaObjSubType);
            }
            Records.SaveObject(id, MesaUtilsBase.DataSetToXmlWithSchema(objectData));
            lock (_sync)
            {
                MesaObjectUpdateResults kept;
                if (!_properties.TryGetValue(id, out kept))
                    _properties[id] = kept = new MesaObjectUpdateResults { MesaObjAccess = AccessLevel.Public, MesaObjOwnerId = session.User.Id, MesaObjPriority = (int)MesaObjectPriority.Medium };
                if (update.SecurityChanged && update.MesaObjAccess != AccessLevel.Invalid)
                    kept.MesaObjAccess = update.MesaObjAccess;
                if (update.SecurityChanged && update.MesaObjOwnerId != Guid.Empty)
                    kept.MesaObjOwnerId = update.MesaObjOwnerId;
                if (update.PriorityChanged)
                    kept.MesaObjPriority = update.MesaObjPriority;
            }
            update.MesaObjId = id;
            update.NewModifiedTime = DateTime.UtcNow;
            return update;
        }

        #endregion

        #region Scheduled for and by

        /// <summary>Entries "operation,id,relationship": operation 1 adds the relation, 2 removes it.</summary>
        private void SetRelations(Guid parent, string relations)
        {
            foreach (string entry in relations.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split(',');
                if (parts.Length < 3)
                    throw new InvalidOperationException("Invalid relationship entry: " + entry);
                KeyValuePair<int, Guid> relation = new KeyValuePair<int, Guid>(parts[2].ParseInteger(-1), parts[1].ParseGuid());
                bool add = parts[0].ParseInteger(0) == 1;
                lock (_sync)
                {
                    List<KeyValuePair<int, Guid>> list;
                    if (!_schedule.TryGetValue(parent, out list))
                        _schedule[parent] = list = new List<KeyValuePair<int, Guid>>();
                    list.Remove(relation);
                    if (add)
                        list.Add(relation);
                }
                Records.Relate(parent, relation.Value, add);
            }
        }

        /// <summary>
        /// One "objects" table a relationship type, in the order asked: the people an activity is
        /// scheduled by or for; for the two reverse types (11 by, 12 for) the activities that have
        /// the object as their scheduled-by or scheduled-for person.
        /// </summary>
        private DataSet GetRelated(string objectIds, string relationshipTypes)
        {
            Guid[] ids = objectIds.Split(',').Select(i => i.ParseGuid()).ToArray();
            DataSet ds = new DataSet("objects");
            foreach (int type in relationshipTypes.Split(',').Select(t => t.ParseInteger(-1)))
            {
                DataTable table = ds.Tables.Add("objects" + ds.Tables.Count);
                foreach (string column in new[] { "objectid", "type", "name", "subtype", "inactive" })
                    table.Columns.Add(column, column == "objectid" ? typeof(Guid) : column == "name" ? typeof(string) : column == "inactive" ? typeof(bool) : typeof(int));
                List<Guid> related;
                lock (_sync)
                {
                    if (type == 11 || type == 12)
                    {
                        int forward = type == 11 ? (int)MesaObjectRelationships.ScheduleBy : (int)MesaObjectRelationships.ScheduledFor;
                        related = _schedule.Where(a => a.Value.Any(r => r.Key == forward && ids.Contains(r.Value))).Select(a => a.Key).ToList();
                    }
                    else
                        related = ids.Where(_schedule.ContainsKey).SelectMany(i => _schedule[i]).Where(r => r.Key == type).Select(r => r.Value).ToList();
                }
                foreach (Guid other in related.Distinct())
                {
                    ServerUser user = _data.Users.Find(u => u.Id == other);
                    if (user != null)
                    {
                        table.Rows.Add(user.Id, UserType, user.DisplayName, 0, false);
                        continue;
                    }
                    DataRow record = Records.GetObjectData(other).Tables["Properties"].Rows[0];
                    table.Rows.Add(other, record["type"], record["name"], record["subtype"], record["inactive"]);
                }
            }
            return ds;
        }

        #endregion
    }
}
