// Stand-in for the product's server (stubs/MesaServer): the requests of the Outlook add-in's ribbons
// and billing form, done on the shared ServerData and RecordService's records: the session check,
// the address picker's contact look-up, record suggestions for typed names, the items linked to
// mail addresses (the users' contacts and the records whose e-mail fields hold the address), filing
// and linking mail, removing filed mail, and over remoting the billable object types and the user's
// saved settings (the exclude list). A filed e-mail is also a record of the e-mail object type, so it
// can be related, opened and saved like any item.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Domain;
using MesaUtilities;

namespace MesaServer
{
    public class AddinService
    {
        private const int ContactType = 4;
        private const int EmailType = 16;
        private const string NameItem = "1026";
        private static readonly ConditionalWeakTable<ServerData, AddinService> _services = new ConditionalWeakTable<ServerData, AddinService>();

        private readonly ServerData _data;
        private readonly RecordService _records;

        /// <summary>The one add-in service of a ServerData.</summary>
        public static AddinService For(ServerData data)
        {
            return _services.GetValue(data, d => new AddinService(d));
        }

        private AddinService(ServerData data)
        {
            _data = data;
            _records = RecordService.For(data);
        }

        /// <summary>
        /// The items an address belongs to: the contact of the user with that address, and each
        /// record with an e-mail field holding it.
        /// </summary>
        public List<LinkedObject> Owners(string address)
        {
            _data.CreateUserContacts();
            List<LinkedObject> owners = _data.Users.Where(u => string.Equals(u.Email, address, StringComparison.OrdinalIgnoreCase))
                .Select(u => new LinkedObject { ObjectId = u.ContactId, ObjectType = ContactType, Name = u.DisplayName, LinkedLevel = 1 }).ToList();
            foreach (ServerField field in _data.Fields.Where(f => f.CtrlType == (int)ItemCtrlType.Email))
                owners.AddRange(_records.Records(field.ObjectType)
                    .Where(r => !string.IsNullOrEmpty(address) && r.Values.ContainsKey(field.ItemType) && string.Equals(r.Values[field.ItemType], address, StringComparison.OrdinalIgnoreCase))
                    .Select(r => new LinkedObject { ObjectId = r.Id, ObjectType = r.ObjectType, Name = r.Name, LinkedLevel = 1 }));
            return owners;
        }

        /// <summary>
        /// The owners of the addresses (level 1) and the records related to them (level 2), of the
        /// given types (all when none), each once, inactive ones only when asked.
        /// </summary>
        public List<LinkedObject> LinkedItems(IEnumerable<string> addresses, ICollection<int> types, bool includeInactive)
        {
            List<LinkedObject> found = addresses.SelectMany(Owners).ToList();
            foreach (LinkedObject owner in found.ToList())
            {
                ServerRecord record = _records.Records(owner.ObjectType).FirstOrDefault(r => r.Id == owner.ObjectId);
                if (record != null)
                    found.AddRange(record.Related.Select(FindRecord).Where(r => r != null && (includeInactive || !r.Inactive))
                        .Select(r => new LinkedObject { ObjectId = r.Id, ObjectType = r.ObjectType, Name = r.Name, LinkedLevel = 2 }));
            }
            return found.Where(o => types == null || types.Count == 0 || types.Contains(o.ObjectType))
                .GroupBy(o => o.ObjectId).Select(g => g.OrderBy(o => o.LinkedLevel).First())
                .Select(o => { o.LinkedCount = 1; return o; }).ToList();
        }

        private ServerRecord FindRecord(Guid id)
        {
            try
            {
                return _records.Record(id);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// Links the filed e-mail to the owners of the addresses; the names linked, "; "-separated.
        /// </summary>
        public string LinkEmail(Guid emailId, IEnumerable<string> addresses)
        {
            ServerEmail email = _data.FindEmail(e => e.Id == emailId);
            List<string> names = new List<string>();
            foreach (LinkedObject owner in addresses.SelectMany(Owners).GroupBy(o => o.ObjectId).Select(g => g.First()))
            {
                if (email != null && !email.Links.Contains(owner.ObjectId))
                    email.Links.Add(owner.ObjectId);
                _records.Relate(emailId, owner.ObjectId, true);
                names.Add(owner.Name);
            }
            return string.Join("; ", names);
        }

        /// <summary>
        /// The addresses of the given contacts (users' contacts and records) as the "emailaddress" table.
        /// </summary>
        public DataSet EmailAddresses(ICollection<Guid> ids)
        {
            DataSet ds = _data.GetEmailAddresses(ids);
            DataTable table = ds.Tables[0];
            foreach (ServerField field in _data.Fields.Where(f => f.CtrlType == (int)ItemCtrlType.Email))
                foreach (ServerRecord r in _records.Records(field.ObjectType).Where(r => ids.Contains(r.Id) && r.Values.ContainsKey(field.ItemType)))
                    table.Rows.Add(table.Rows.Count + 1, r.Values[field.ItemType], r.Id, r.Name, r.ObjectType);
            return ds;
        }

        /// <summary>
        /// The items of a type whose name contains the search text (the users' contacts too, for
        /// contacts), sorted by name, one page in the slim object list layout (objectid, type,
        /// name, subtype, inactive) with the e-mail address.
        /// </summary>
        public DataSet Lookup(int objectType, int startRow, int pageSize, string search, bool ascending, out int rowCount)
        {
            List<KeyValuePair<Guid, string>> items = _records.Records(objectType).Select(r => new KeyValuePair<Guid, string>(r.Id, r.Name)).ToList();
            if (objectType == ContactType)
            {
                _data.CreateUserContacts();
                items.AddRange(_data.Users.Select(u => new KeyValuePair<Guid, string>(u.ContactId, u.DisplayName)));
            }
            items = items.Where(i => string.IsNullOrEmpty(search) || i.Value.IndexOf(search, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .OrderBy(i => i.Value, StringComparer.CurrentCultureIgnoreCase).ToList();
            if (!ascending)
                items.Reverse();
            rowCount = items.Count;
            DataTable addresses = EmailAddresses(items.Select(i => i.Key).ToList()).Tables[0];
            DataTable table = new DataTable("lookup");
            table.Columns.Add("objectid", typeof(Guid));
            table.Columns.Add("type", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("subtype", typeof(int));
            table.Columns.Add("inactive", typeof(bool));
            table.Columns.Add("email", typeof(string));
            foreach (KeyValuePair<Guid, string> item in items.Skip(Math.Max(0, startRow)).Take(pageSize > 0 ? pageSize : int.MaxValue))
            {
                DataRow address = addresses.Rows.Cast<DataRow>().FirstOrDefault(a => (Guid)a["relatedid"] == item.Key);
                table.Rows.Add(item.Key, objectType, item.Value, 0, false, address == null ? string.Empty : address["emailaddress"]);
            }
            DataSet ds = new DataSet("Lookup");
            ds.Tables.Add(table);
            return ds;
        }

        /// <summary>Files the e-mail and keeps it as a record of the e-mail type too.</summary>
        public Guid AddEmail(ServerSession session, Email message, int crcId, DateTime created)
        {
            ServerEmail email = _data.AddEmail(message, crcId, created);
            _records.InsertUpdate(EmailType, message.Subject, session.User.Id, email.Id, 0);
            return email.Id;
        }

        /// <summary>Deletes an item (a filed e-mail with its files and links); the message telling it was deleted.</summary>
        public string Delete(Guid id)
        {
            ServerRecord record = FindRecord(id);
            if (record == null)
                throw new InvalidOperationException("The item does not exist.");
            _records.Remove(id);
            _data.RemoveEmail(id);
            return string.Format("{0} was deleted.", record.Name);
        }

        /// <summary>
        /// The items of a type (those related to parentId when given) whose name contains the
        /// search text, as a new result set sorted by name.
        /// </summary>
        public Guid FilterItems(int objectType, Guid parentId, string search, out int count)
        {
            ServerRecord parent = parentId == Guid.Empty ? null : FindRecord(parentId);
            List<Guid> ids = _records.Records(objectType)
                .Where(r => (parent == null || parent.Related.Contains(r.Id)) && (string.IsNullOrEmpty(search) || r.Name.IndexOf(search, StringComparison.CurrentCultureIgnoreCase) >= 0))
                .OrderBy(r => r.Name, StringComparer.CurrentCultureIgnoreCase).Select(r => r.Id).ToList();
            Guid resultsId = Guid.NewGuid();
            _records.SetResultSet(resultsId, ids);
            count = ids.Count;
            return resultsId;
        }

        /// <summary>
        /// The items of a type (of the subtype, unless -1) whose name matches the text, "*" standing
        /// for any text, sorted by name; pageSize 0 gives all.
        /// </summary>
        public List<Models.ListItem> Suggestions(int objectType, string text, int subType, int pageSize)
        {
            Regex pattern = new Regex("^" + Regex.Escape(text ?? string.Empty).Replace(@"\*", ".*"), RegexOptions.IgnoreCase);
            return _records.Records(objectType).Where(r => (subType < 0 || r.SubType == subType) && pattern.IsMatch(r.Name))
                .OrderBy(r => r.Name, StringComparer.CurrentCultureIgnoreCase).Take(pageSize > 0 ? pageSize : int.MaxValue)
                .Select(r => new Models.ListItem { ItemId = r.Id.ToString(), ItemType = r.ObjectType, Description = new CBKeyValuePairCollection { new CBKeyValuePair(NameItem, r.Name) } })
                .ToList();
        }

        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            switch (request.RequestMethod)
            {
                case "Crm_CheckIsValidSession":
                    response.Add(_data.GetSession(request[0].ParseGuid()) != null);
                    return true;
                case "Get_LookupGetObjectsOutlook":
                    // lookup id, object type, start row, page size, search, ascending, last row: the
                    // page, the row count and the lookup id (none is kept open).
                    int rowCount;
                    DataSet page = Lookup(request[1].ParseInteger(-1), request[2].ParseInteger(0), request[3].ParseInteger(0),
                        request[4].ParseString(), request[5].ParseBoolean(true), out rowCount);
                    response.Add(MesaUtilsBase.DataSetToXmlWithSchema(page));
                    response.Add(rowCount);
                    response.Add(Guid.Empty);
                    return true;
                case "Get_GetEmailAddressesOutlook":
                    // user or contact ids, primary only.
                    response.Add(MesaUtilsBase.DataSetToXmlWithSchema(EmailAddresses(Items(request[0]).Select(id => id.ParseGuid()).ToList())));
                    return true;
                case "Get_EmailAddress_EmailAddressExists":
                    response.Add(Strings(request[0]).Any(a => Owners(a).Count > 0));
                    return true;
                case "Set_AddEmailMessage":
                    // Email, CRC id, creation date: the new e-mail's id.
                    response.Add(AddEmail(session, (Email)request[0], request[1].ParseInteger(0), request[2].ParseDate()));
                    return true;
                case "Set_LinkToEmail":
                    // e-mail id, addresses: the names of the items linked.
                    response.Add(LinkEmail(request[0].ParseGuid(), Strings(request[1])));
                    return true;
                case "Get_EmailAddress_GetLinkedItems":
                    // e-mail id, addresses: the names of the items the addresses belong to, no duplicates, no details.
                    response.Add(string.Join("; ", Strings(request[1]).SelectMany(Owners).Select(o => o.Name).Distinct()));
                    response.Add(false);
                    response.Add(null);
                    return true;
                case "Get_EmailAddress_GetAllLinkedItems":
                    // addresses, linked types, include inactive, e-mail ids.
                    response.Add((object)LinkedItems(Strings(request[0]), Items(request[1]).Select(t => t.ParseInteger(-1)).ToList(), request[2].ParseBoolean(false)).ToArray());
                    return true;
                case "Crm2_FilterItemList":
                    // object type, view, parent id, grid, (true), active status, from linked, subtype, query, search, limit.
                    int found;
                    response.Add(FilterItems(request[0].ParseInteger(-1), request[2].ParseGuid(), request[9].ParseString(), out found));
                    response.Add(found);
                    response.Add(false);
                    return true;
                case "Crm2_AutoComplete":
                    // object type, text, subtype, page size.
                    response.Add((object)Suggestions(request[0].ParseInteger(-1), request[1].ParseString(), request[2].ParseInteger(-1), request[3].ParseInteger(0)).ToArray());
                    return true;
                case "Set_MesaObjectDelete":
                    // id, confirmed.
                    response.Add(Delete(request[0].ParseGuid()));
                    return true;
            }
            response = null;
            return false;
        }

        /// <summary>The remoting requests of the add-in's billing form and properties; false for any other.</summary>
        public bool TryHandle(ServerSession session, Torlaro.CBRequest request, out Torlaro.CBResponse response)
        {
            response = new Torlaro.CBResponse();
            switch (request.RequestMethodId)
            {
                case Torlaro.RequestResponseParameters.RequestMethodId.Get_GetBillableObject:
                    // plural: the billable object types as type number and (plural or singular) name.
                    bool plural = request.GetRequestParamBool(0, false);
                    CBKeyValuePairCollection types = new CBKeyValuePairCollection();
                    foreach (SchemaObject type in _data.ObjectTypes.Where(t => _data.BillableTypes.Contains(t.Id)))
                        types.Add(new CBKeyValuePair(type.Id.ToString(), plural ? type.Name : type.SingularName));
                    response.InitRequestParams(1);
                    response.SetRequestParam(0, types);
                    return true;
                case Torlaro.RequestResponseParameters.RequestMethodId.Set_SaveUserSettings:
                    // settings type, text: kept in the user's own registry, where Get_GetUserSettings reads it.
                    _data.SetRegistryValue(session.User.Id.ToString(), "UserSettings", Convert.ToInt32(request.GetRequestParam(0)).ToString(), request.GetRequestParamString(1));
                    return true;
            }
            response = null;
            return false;
        }

        private static object[] Items(object list)
        {
            return (object[])list ?? new object[0];
        }

        private static string[] Strings(object list)
        {
            return Items(list).Select(a => a.ParseString()).ToArray();
        }
    }
}
