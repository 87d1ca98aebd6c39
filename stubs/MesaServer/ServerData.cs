// Stand-in for the product's server (stubs/MesaServer): the in-memory data both transports share:
// users, groups, sessions, server registry and schema, loaded from Data/schema.xml at start, and
// the e-mails the Outlook add-in files.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using MesaUtilities;

namespace MesaServer
{
    public class ServerUser
    {
        public Guid Id;
        public string Name;
        public string DisplayName;
        public string Email;
        public bool IsAdmin;
        public int RoleId;
        /// <summary>The contact that stands for the user; empty until Set_UsersCreateContacts.</summary>
        public Guid ContactId;
        /// <summary>SHA1(SHA1(password)), the form the remoting login sends.</summary>
        public string PasswordHash;
        public Dictionary<string, string> Settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }

    public class ServerGroup
    {
        public Guid Id;
        public int RoleId;
        public string Name;
        public string Description;
        public List<string> Members = new List<string>();
    }

    public class ServerField
    {
        public int ObjectType;
        public int ItemType;
        public string Name;
        public string CtsDataType;
        public int CtrlType;
        public int LookupType;
        public bool Required;
        /// <summary>The names of the form controls bound to the field by name (ItemTypeByCtrlName).</summary>
        public string[] ControlNames = new string[0];
        /// <summary>The field's column in the table of its type, for the types kept in tables of their own (ItemGetTableInformation).</summary>
        public string Column;
    }

    /// <summary>A filed e-mail: the client's Email, its CRC id, the files uploaded to it and the items it is linked to.</summary>
    public class ServerEmail
    {
        public Guid Id;
        public int CrcId;
        public Email Message;
        public DateTime Created;
        public Dictionary<UploadFileType, System.IO.MemoryStream> Files = new Dictionary<UploadFileType, System.IO.MemoryStream>();
        public List<Guid> Links = new List<Guid>();
    }

    public class ServerSession
    {
        public Guid SessionId;
        public ServerUser User;
        public string Application;
        public DateTime Started;
    }

    public class ServerData
    {
        /// <summary>The value kept under key, read under sync; a missing one is an error with the message given.</summary>
        internal static TValue Existing<TKey, TValue>(object sync, Dictionary<TKey, TValue> items, TKey key, string missing)
        {
            lock (sync)
            {
                TValue value;
                if (!items.TryGetValue(key, out value))
                    throw new InvalidOperationException(missing);
                return value;
            }
        }

        private readonly object _sync = new object();
        private readonly Dictionary<Guid, ServerSession> _sessions = new Dictionary<Guid, ServerSession>();

        public string Version = "1.0.0.0";
        public Edition Edition = Edition.Enterprise;
        public bool MailConfigured;
        public DateTime ExpirationDate = DateTime.MinValue;
        public List<ServerUser> Users = new List<ServerUser>();
        public List<ServerGroup> Groups = new List<ServerGroup>();
        public List<SchemaObject> ObjectTypes = new List<SchemaObject>();
        public List<ServerField> Fields = new List<ServerField>();
        public List<ServerEmail> Emails = new List<ServerEmail>();
        /// <summary>The object types marked billable="true" (time and expense entries are made on them).</summary>
        public List<int> BillableTypes = new List<int>();
        /// <summary>Largest mail the add-in may file, in bytes; 0 sets no limit.</summary>
        public long EmailSizeLimit;
        /// <summary>Server registry: key (prefixed "userid|" for a user's own values) -> subkey -> value.</summary>
        public Dictionary<string, Dictionary<string, string>> Registry =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        public static string HashPassword(string password)
        {
            return MesaUtilsBase.EncryptSHA1(MesaUtilsBase.EncryptSHA1(password ?? string.Empty));
        }

        public static ServerData Load(string fileName)
        {
            ServerData data = new ServerData();
            XElement root = XDocument.Load(fileName).Root;
            data.Version = (string)root.Attribute("version") ?? data.Version;
            data.Edition = MesaUtilsBase.ParseEnumerator((string)root.Attribute("edition"), Edition.Enterprise);
            data.MailConfigured = MesaUtilsBase.ParseBoolean((string)root.Attribute("mailConfigured"), false);
            data.ExpirationDate = MesaUtilsBase.ParseDate((string)root.Attribute("expirationDate"));
            data.EmailSizeLimit = MesaUtilsBase.ParseLong((string)root.Attribute("emailSizeLimit"), 0);

            int roleId = 1;
            foreach (XElement u in root.Elements("Users").Elements("User"))
            {
                ServerUser user = new ServerUser
                {
                    Id = MesaUtilsBase.ParseGuid((string)u.Attribute("id")),
                    Name = (string)u.Attribute("name"),
                    DisplayName = (string)u.Attribute("displayName") ?? (string)u.Attribute("name"),
                    Email = (string)u.Attribute("email") ?? string.Empty,
                    IsAdmin = MesaUtilsBase.ParseBoolean((string)u.Attribute("admin"), false),
                    PasswordHash = HashPassword((string)u.Attribute("password")),
                    RoleId = roleId++
                };
                if (user.Id == Guid.Empty)
                    user.Id = Guid.NewGuid();
                foreach (XElement s in u.Elements("Setting"))
                    user.Settings[(string)s.Attribute("key")] = (string)s.Attribute("value") ?? string.Empty;
                data.Users.Add(user);
            }

            foreach (XElement g in root.Elements("Groups").Elements("Group"))
            {
                ServerGroup group = new ServerGroup
                {
                    Id = MesaUtilsBase.ParseGuid((string)g.Attribute("id")),
                    Name = (string)g.Attribute("name"),
                    Description = (string)g.Attribute("description") ?? string.Empty,
                    RoleId = roleId++
                };
                group.Members.AddRange(((string)g.Attribute("members") ?? string.Empty)
                    .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(m => m.Trim()));
                data.Groups.Add(group);
            }

            foreach (XElement e in root.Elements("Registry").Elements("Entry"))
                data.SetRegistryValue((string)e.Attribute("user"), (string)e.Attribute("key"), (string)e.Attribute("subkey"), (string)e.Attribute("value"));

            foreach (XElement o in root.Elements("ObjectTypes").Elements("ObjectType"))
            {
                SchemaObject type = new SchemaObject
                {
                    Id = MesaUtilsBase.ParseInteger((string)o.Attribute("id"), -1),
                    Name = (string)o.Attribute("name"),
                    SingularName = (string)o.Attribute("singularName"),
                    TableName = (string)o.Attribute("tableName"),
                    PrimaryColumn = (string)o.Attribute("primaryColumn"),
                    IconKey = (string)o.Attribute("icon"),
                    HideMode = MesaUtilsBase.ParseInteger((string)o.Attribute("hideMode"), 0),
                    ShowMode = MesaUtilsBase.ParseInteger((string)o.Attribute("showMode"), 0),
                    TrackDeletion = MesaUtilsBase.ParseBoolean((string)o.Attribute("trackDeletion"), false),
                    DefaultEmailField = MesaUtilsBase.ParseInteger((string)o.Attribute("defaultEmailField"), 0)
                };
                data.ObjectTypes.Add(type);
                if (MesaUtilsBase.ParseBoolean((string)o.Attribute("billable"), false))
                    data.BillableTypes.Add(type.Id);
                foreach (XElement f in o.Elements("Field"))
                {
                    data.Fields.Add(new ServerField
                    {
                        ObjectType = type.Id,
                        ItemType = MesaUtilsBase.ParseInteger((string)f.Attribute("itemtype"), -1),
                        Name = (string)f.Attribute("name"),
                        CtsDataType = (string)f.Attribute("ctsdatatype") ?? "System.String",
                        CtrlType = MesaUtilsBase.ParseInteger((string)f.Attribute("ctrltype"), 0),
                        LookupType = MesaUtilsBase.ParseInteger((string)f.Attribute("lookuptype"), 0),
                        Required = MesaUtilsBase.ParseBoolean((string)f.Attribute("required"), false),
                        ControlNames = ((string)f.Attribute("controls") ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries),
                        Column = (string)f.Attribute("column")
                    });
                }
            }

            return data;
        }

        public ServerUser FindUser(string name)
        {
            return Users.FirstOrDefault(u => string.Equals(u.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Opens a session when the user exists and passwordHash is SHA1(SHA1(password)); null otherwise.
        /// </summary>
        public ServerSession Login(string userName, string passwordHash, string application)
        {
            ServerUser user = FindUser(userName);
            if (user == null || user.PasswordHash != (passwordHash ?? string.Empty))
                return null;

            ServerSession session = new ServerSession { SessionId = Guid.NewGuid(), User = user, Application = application, Started = DateTime.Now };
            lock (_sync)
                _sessions[session.SessionId] = session;
            return session;
        }

        public ServerSession GetSession(Guid sessionId)
        {
            lock (_sync)
            {
                ServerSession session;
                return _sessions.TryGetValue(sessionId, out session) ? session : null;
            }
        }

        public void Logout(Guid sessionId)
        {
            lock (_sync)
                _sessions.Remove(sessionId);
        }

        private static string RegistryKey(string userId, string key)
        {
            return string.IsNullOrEmpty(userId) ? key : userId + "|" + key;
        }

        /// <summary>One value; userId empty for the global value.</summary>
        public string GetRegistryValue(string userId, string key, string subkey)
        {
            lock (_sync)
            {
                Dictionary<string, string> values;
                string value;
                if (key != null && Registry.TryGetValue(RegistryKey(userId, key), out values) && subkey != null && values.TryGetValue(subkey, out value))
                    return value;
                return string.Empty;
            }
        }

        /// <summary>Every global subkey/value pair under key.</summary>
        public List<CBKeyValuePair> GetRegistryValues(string key)
        {
            lock (_sync)
            {
                Dictionary<string, string> values;
                if (key == null || !Registry.TryGetValue(key, out values))
                    return new List<CBKeyValuePair>();
                return values.Select(v => new CBKeyValuePair(v.Key, v.Value)).ToList();
            }
        }

        public void SetRegistryValue(string userId, string key, string subkey, string value)
        {
            lock (_sync)
            {
                Dictionary<string, string> values;
                if (!Registry.TryGetValue(RegistryKey(userId, key), out values))
                {
                    values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    Registry[RegistryKey(userId, key)] = values;
                }
                values[subkey] = value ?? string.Empty;
            }
        }

        /// <summary>The global registry as one table (key, subkey, data).</summary>
        public DataSet GetAppRegistry()
        {
            DataTable table = new DataTable("registry");
            table.Columns.Add("key", typeof(string));
            table.Columns.Add("subkey", typeof(string));
            table.Columns.Add("data", typeof(string));
            lock (_sync)
            {
                foreach (var key in Registry.Where(k => k.Key.IndexOf('|') < 0))
                    foreach (var value in key.Value)
                        table.Rows.Add(key.Key, value.Key, value.Value);
            }
            DataSet ds = new DataSet("AppRegistry");
            ds.Tables.Add(table);
            return ds;
        }

        /// <summary>The user's settings as the "usercfgitem" table (key, value) the client loads.</summary>
        public DataSet GetUserConfiguration(ServerUser user)
        {
            DataTable table = new DataTable("usercfgitem");
            table.Columns.Add("key", typeof(string));
            table.Columns.Add("value", typeof(string));
            lock (_sync)
            {
                foreach (var setting in user.Settings)
                    table.Rows.Add(setting.Key, setting.Value);
            }
            DataSet ds = new DataSet("UserConfiguration");
            ds.Tables.Add(table);
            return ds;
        }

        private static DataTable NewRoleTable(string name)
        {
            DataTable table = new DataTable(name);
            table.Columns.Add("objectid", typeof(Guid));
            table.Columns.Add("roleid", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("description", typeof(string));
            table.Columns.Add("type", typeof(int));
            table.Columns.Add("inactive", typeof(bool));
            table.Columns.Add("contactid", typeof(Guid));
            table.Columns.Add("admin", typeof(bool));
            table.Columns.Add("fullname", typeof(string));
            table.Columns.Add("username", typeof(string));
            table.Columns.Add("email", typeof(string));
            return table;
        }

        private static void AddUserRow(DataTable table, ServerUser u)
        {
            table.Rows.Add(u.Id, u.RoleId, u.DisplayName, string.Empty, (int)RoleType.User, false,
                u.ContactId, u.IsAdmin, u.DisplayName, u.Name, u.Email);
        }

        private static void AddGroupRow(DataTable table, ServerGroup g)
        {
            DataRow row = table.NewRow();
            row["objectid"] = g.Id;
            row["roleid"] = g.RoleId;
            row["name"] = g.Name;
            row["description"] = g.Description;
            row["type"] = (int)RoleType.Group;
            row["inactive"] = false;
            table.Rows.Add(row);
        }

        /// <summary>Gives every user without one a contact of its own.</summary>
        public void CreateUserContacts()
        {
            lock (_sync)
            {
                foreach (ServerUser user in Users.Where(u => u.ContactId == Guid.Empty))
                    user.ContactId = Guid.NewGuid();
            }
        }

        /// <summary>
        /// Users, Groups, LicensedUsers (UserCount) and the current user's MyGroups.
        /// type: 0 all roles, 1 users, 2 groups; nameSearch filters by name when given.
        /// </summary>
        public DataSet GetRoles(ServerUser current, int type, string nameSearch)
        {
            Func<string, bool> matches = n => string.IsNullOrEmpty(nameSearch) ||
                (n ?? string.Empty).IndexOf(nameSearch, StringComparison.OrdinalIgnoreCase) >= 0;

            DataTable users = NewRoleTable("Users");
            if (type == 0 || type == (int)RoleType.User)
                foreach (ServerUser u in Users.Where(u => matches(u.DisplayName)))
                    AddUserRow(users, u);

            DataTable groups = NewRoleTable("Groups");
            DataTable myGroups = NewRoleTable("MyGroups");
            foreach (ServerGroup g in Groups)
            {
                if ((type == 0 || type == (int)RoleType.Group) && matches(g.Name))
                    AddGroupRow(groups, g);
                if (current != null && g.Members.Contains(current.Name, StringComparer.OrdinalIgnoreCase))
                    AddGroupRow(myGroups, g);
            }

            DataTable licensed = new DataTable("LicensedUsers");
            licensed.Columns.Add("UserCount", typeof(int));
            licensed.Rows.Add(Users.Count);

            DataSet ds = new DataSet("Roles");
            ds.Tables.Add(users);
            ds.Tables.Add(groups);
            ds.Tables.Add(licensed);
            ds.Tables.Add(myGroups);
            return ds;
        }

        /// <summary>The one user's row, in the Users table layout.</summary>
        public DataSet GetUserObject(ServerUser user)
        {
            DataTable users = NewRoleTable("Users");
            AddUserRow(users, user);
            DataSet ds = new DataSet("UserObject");
            ds.Tables.Add(users);
            return ds;
        }

        /// <summary>
        /// Object types, filtered by visibility (ObjectVisibility flags against the type's hide
        /// mode; -1 or All keeps every type) and by specificTypes when given, sorted by name.
        /// </summary>
        public List<SchemaObject> GetObjectTypes(int visibility, bool sortByPlural, int[] specificTypes)
        {
            IEnumerable<SchemaObject> types = ObjectTypes;
            if (specificTypes != null && specificTypes.Length > 0)
                types = types.Where(t => specificTypes.Contains(t.Id));
            if ((visibility & (int)ObjectVisibility.Search) != 0 && visibility > 0)
                types = types.Where(t => (t.HideMode & (int)HideModes.FindWindow) == 0);
            if ((visibility & (int)ObjectVisibility.LinkedItemList) != 0 && visibility > 0)
                types = types.Where(t => (t.HideMode & (int)HideModes.RelatedList) == 0);
            if ((visibility & ((int)ObjectVisibility.NewMenu | (int)ObjectVisibility.LinkNewMenu)) != 0 && visibility > 0)
                types = types.Where(t => (t.ShowMode & (int)ShowModes.AllowNew) != 0);
            return sortByPlural
                ? types.OrderBy(t => t.Name, StringComparer.CurrentCultureIgnoreCase).ToList()
                : types.OrderBy(t => t.SingularName, StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        /// <summary>The fields of an object type as one table, one row a field.</summary>
        public DataSet GetFieldInformation(int objectType)
        {
            DataTable table = new DataTable("fields");
            table.Columns.Add("objecttype", typeof(int));
            table.Columns.Add("itemtype", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("ctsdatatype", typeof(string));
            table.Columns.Add("ctrltype", typeof(int));
            table.Columns.Add("lookuptype", typeof(int));
            table.Columns.Add("required", typeof(bool));
            // The label under its own name, and the control type again as the bulk type; the data
            // type by its short name ("DateTime"), as the client reads it (MesaUtilsBase.GetType).
            table.Columns.Add("label", typeof(string));
            table.Columns.Add("bulktype", typeof(int));
            table.Columns.Add("validations", typeof(int));
            foreach (ServerField f in Fields.Where(f => f.ObjectType == objectType))
                table.Rows.Add(f.ObjectType, f.ItemType, f.Name, f.CtsDataType.Replace("System.", string.Empty), f.CtrlType, f.LookupType, f.Required, f.Name, f.CtrlType, 0);
            DataSet ds = new DataSet("FieldInformation");
            ds.Tables.Add(table);
            return ds;
        }
        /// <summary>The addresses of the users (or users' contacts) with the given ids, as the "emailaddress" table.</summary>
        public DataSet GetEmailAddresses(IEnumerable<Guid> ids)
        {
            DataTable table = new DataTable("emailaddress");
            table.Columns.Add("emailid", typeof(int));
            table.Columns.Add("emailaddress", typeof(string));
            table.Columns.Add("relatedid", typeof(Guid));
            table.Columns.Add("relatedname", typeof(string));
            table.Columns.Add("relatedtype", typeof(int));
            foreach (ServerUser user in Users.Where(u => ids.Contains(u.Id) || (u.ContactId != Guid.Empty && ids.Contains(u.ContactId))))
                table.Rows.Add(table.Rows.Count + 1, user.Email, user.ContactId, user.DisplayName, 4);
            DataSet ds = new DataSet("EmailAddresses");
            ds.Tables.Add(table);
            return ds;
        }

        public ServerEmail AddEmail(Email message, int crcId, DateTime created)
        {
            ServerEmail email = new ServerEmail { Id = Guid.NewGuid(), CrcId = crcId, Message = message, Created = created };
            lock (_sync)
                Emails.Add(email);
            return email;
        }

        public ServerEmail FindEmail(Func<ServerEmail, bool> match)
        {
            lock (_sync)
                return Emails.FirstOrDefault(match);
        }

        public void RemoveEmail(Guid emailId)
        {
            lock (_sync)
                Emails.RemoveAll(e => e.Id == emailId);
        }

        /// <summary>Appends one uploaded chunk to the e-mail's file of that type; false when no e-mail has that id.</summary>
        public bool AppendFile(Guid emailId, UploadFileType fileType, byte[] data, int count)
        {
            lock (_sync)
            {
                ServerEmail email = Emails.FirstOrDefault(e => e.Id == emailId);
                if (email == null)
                    return false;
                System.IO.MemoryStream file;
                if (!email.Files.TryGetValue(fileType, out file))
                    email.Files[fileType] = file = new System.IO.MemoryStream();
                file.Write(data, 0, Math.Min(count, data.Length));
                return true;
            }
        }
    }
}
