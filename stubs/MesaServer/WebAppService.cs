// Stand-in for the product's server (stubs/MesaServer): the billing requests of the web app's library
// (006 Domain) and the Outlook add-in's billing form, kept in memory: server settings by type, time and
// expense entries (items of object type 32, linked to their billable item), invoices (object type 30)
// built from their entries with their e-bill template, and saved entities (e-bill templates, payment
// logs). Seed settings and entities come from the <WebApp> section of the data file, as JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Domain;
using MesaUtilities;
using MesaUtilities.EntityFramework;
using MesaUtilities.InvoiceModels;
using Newtonsoft.Json;

namespace MesaServer
{
    public class WebAppService
    {
        private static readonly ConditionalWeakTable<ServerData, WebAppService> _services = new ConditionalWeakTable<ServerData, WebAppService>();

        private readonly ServerData _data;
        private readonly object _sync = new object();
        /// <summary>Server settings as JSON, by the settings class's full name.</summary>
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();
        /// <summary>Saved entities by their class's full name, then id.</summary>
        private readonly Dictionary<string, Dictionary<int, IEntityObject>> _entities = new Dictionary<string, Dictionary<int, IEntityObject>>();
        /// <summary>The time and expense entries saved, by id.</summary>
        private readonly Dictionary<Guid, ServerRecord> _entries = new Dictionary<Guid, ServerRecord>();

        /// <summary>The one billing store of a ServerData, shared by both transports.</summary>
        public static WebAppService For(ServerData data)
        {
            return _services.GetValue(data, d => new WebAppService(d, Program.DataFile));
        }

        private WebAppService(ServerData data, string fileName)
        {
            _data = data;
            if (!System.IO.File.Exists(fileName))
                return;
            XElement webApp = XDocument.Load(fileName).Root.Element("WebApp");
            if (webApp == null)
                return;
            foreach (XElement s in webApp.Elements("Settings"))
                _settings[(string)s.Attribute("type")] = s.Value;
            foreach (XElement e in webApp.Elements("Entity"))
                SaveEntity((IEntityObject)JsonConvert.DeserializeObject(e.Value, Type.GetType((string)e.Attribute("type"), true)));
        }

        private static string TypeName(string assemblyQualifiedName)
        {
            return assemblyQualifiedName.Split(',')[0].Trim();
        }

        /// <summary>The stored settings of a class, or its defaults when none are stored.</summary>
        public object GetSettings(string assemblyQualifiedName)
        {
            Type type = Type.GetType(assemblyQualifiedName, true);
            string json;
            lock (_sync)
                _settings.TryGetValue(type.FullName, out json);
            return json == null ? Activator.CreateInstance(type) : JsonConvert.DeserializeObject(json, type);
        }

        public IEntityObject GetEntity(string assemblyQualifiedName, int id)
        {
            lock (_sync)
            {
                Dictionary<int, IEntityObject> byId;
                IEntityObject entity;
                return _entities.TryGetValue(TypeName(assemblyQualifiedName), out byId) && byId.TryGetValue(id, out entity) ? entity : null;
            }
        }

        /// <summary>Adds or replaces an entity; a new one (id 0) gets the next id of its class.</summary>
        public IEntityObject SaveEntity(IEntityObject entity)
        {
            lock (_sync)
            {
                Dictionary<int, IEntityObject> byId;
                if (!_entities.TryGetValue(entity.GetType().FullName, out byId))
                    _entities[entity.GetType().FullName] = byId = new Dictionary<int, IEntityObject>();
                if (entity.id == 0)
                    entity.id = byId.Count == 0 ? 1 : byId.Keys.Max() + 1;
                byId[entity.id] = entity;
                return entity;
            }
        }

        public IEnumerable<T> Entities<T>() where T : IEntityObject
        {
            lock (_sync)
            {
                Dictionary<int, IEntityObject> byId;
                return _entities.TryGetValue(typeof(T).FullName, out byId) ? byId.Values.OfType<T>().ToList() : new List<T>();
            }
        }

        #region Time and expense entries

        /// <summary>
        /// Saves an entry's field changes ("32:itemtype" keys) as an item of object type 32 named by its
        /// description, linked to its billable item; its total is quantity times rate.
        /// </summary>
        public CBObjectData SaveTimeExpense(ServerSession session, Guid entryId, IEnumerable<CBKeyValuePair> changes, Guid linkedObjectId)
        {
            RecordService records = RecordService.For(_data);
            if (linkedObjectId != Guid.Empty)
                records.GetObjectData(linkedObjectId); // the item to bill must exist
            lock (_sync)
            {
                ServerRecord existing;
                _entries.TryGetValue(entryId, out existing);
                Dictionary<int, string> values = existing == null ? new Dictionary<int, string>() : new Dictionary<int, string>(existing.Values);
                foreach (CBKeyValuePair change in changes)
                    values[MesaUtilsBase.ParseInteger(change.Key.Substring(change.Key.IndexOf(':') + 1), -1)] = change.Value ?? string.Empty;
                values[ProductLineItemFields.Total] = (MesaUtilsBase.ParseDecimal(Value(values, ProductLineItemFields.Quantity)) *
                    MesaUtilsBase.ParseDecimal(Value(values, ProductLineItemFields.Price))).ToString(System.Globalization.CultureInfo.InvariantCulture);

                string name = Value(values, ProductLineItemFields.Description);
                ServerRecord entry = records.InsertUpdate(ProductLineItemFields.ObjectType, string.IsNullOrEmpty(name) ? Value(values, ProductLineItemFields.ProductName) : name,
                    existing == null ? session.User.Id : existing.OwnerId, entryId == Guid.Empty ? Guid.NewGuid() : entryId, 0);
                entry.Values = values;
                if (linkedObjectId != Guid.Empty)
                    records.Relate(entry.Id, linkedObjectId, true);
                _entries[entry.Id] = entry;
                return new CBObjectData { ID = entry.Id.ToString(), Name = entry.Name, ObjectType = entry.ObjectType };
            }
        }

        private static string Value(Dictionary<int, string> values, int itemType)
        {
            string value;
            return values.TryGetValue(itemType, out value) ? value : string.Empty;
        }

        /// <summary>The item type a column names, by itself or in its field id ("objecttype:itemtype").</summary>
        private static int ItemType(GridColumn column)
        {
            string fieldId = column.FieldId ?? string.Empty;
            return column.ItemType > 0 ? column.ItemType : MesaUtilsBase.ParseInteger(fieldId.Substring(fieldId.IndexOf(':') + 1), -1);
        }

        /// <summary>An entry as an invoice line, with the additional fields asked for ("32:itemtype" or item type).</summary>
        private LineItemModel LineItem(ServerRecord entry, Guid invoiceId, IEnumerable<GridColumn> additionalFields)
        {
            Dictionary<int, string> v = entry.Values;
            LineItemModel line = new LineItemModel
            {
                ID = entry.Id.ToString(), InvoiceId = invoiceId,
                Class = MesaUtilsBase.ParseInteger(Value(v, 2), 1),
                Date = MesaUtilsBase.ParseDate(Value(v, ProductLineItemFields.EntryDate)),
                User = MesaUtilsBase.ParseGuid(Value(v, ProductLineItemFields.User)),
                ProductId = MesaUtilsBase.ParseGuid(Value(v, ProductLineItemFields.Product)),
                ProductName = Value(v, ProductLineItemFields.ProductName),
                Description = Value(v, ProductLineItemFields.Description),
                Quantity = MesaUtilsBase.ParseDecimal(Value(v, ProductLineItemFields.Quantity)),
                Price = MesaUtilsBase.ParseDecimal(Value(v, ProductLineItemFields.Price)),
                ActualQuantity = MesaUtilsBase.ParseDecimal(Value(v, ProductLineItemFields.ActualQuantity)),
                ActualPrice = MesaUtilsBase.ParseDecimal(Value(v, ProductLineItemFields.ActualPrice)),
                IsTaxable = MesaUtilsBase.ParseBoolean(Value(v, ProductLineItemFields.IsTaxable), false),
                IsNonBillable = MesaUtilsBase.ParseBoolean(Value(v, ProductLineItemFields.NonBillable), false),
                HideFromInvoice = MesaUtilsBase.ParseBoolean(Value(v, ProductLineItemFields.HideFromInvoice), false),
                IsFlatRate = MesaUtilsBase.ParseBoolean(Value(v, ProductLineItemFields.IsFlatRate), false),
                AdditionalFields = new List<BasicField>()
            };
            ServerUser user = _data.Users.FirstOrDefault(u => u.Id == line.User);
            line.Username = user == null ? string.Empty : user.DisplayName;
            foreach (GridColumn column in additionalFields.Where(c => c != null))
            {
                int itemType = ItemType(column);
                string value = Value(v, itemType);
                ServerUser named = _data.Users.FirstOrDefault(u => u.Id.ToString() == value);
                line.AdditionalFields.Add(new BasicField { FieldId = column.FieldId, ItemType = itemType, DataValue = value, DisplayValue = named == null ? value : named.Name });
            }
            return line;
        }

        #endregion

        #region Invoices

        /// <summary>
        /// An invoice (object type 30) with its number, issue date, tax rate and billable item (Case
        /// lookup); its lines are the entries put on it and the billable item's entries on no invoice yet.
        /// </summary>
        public InvoiceModel GetInvoiceModel(Guid invoiceId, IEnumerable<GridColumn> additionalFields, IEnumerable<GridColumn> invoiceFields)
        {
            System.Data.DataSet invoice = RecordService.For(_data).GetObjectData(invoiceId);
            System.Data.DataRow props = invoice.Tables["Properties"].Rows[0];
            if ((int)props["type"] != InvoiceFields.ObjectType)
                throw new InvalidOperationException("The item is not an invoice.");
            Dictionary<int, string> values = invoice.Tables["Fields"].Rows.Cast<System.Data.DataRow>()
                .Concat(invoice.Tables["BulkFields"].Rows.Cast<System.Data.DataRow>())
                .ToDictionary(r => (int)r["type"], r => Convert.ToString(r[2]));
            System.Data.DataRow billable = invoice.Tables["Lookups"].Rows.Cast<System.Data.DataRow>()
                .FirstOrDefault(r => (int)r["itemtype"] == InvoiceFields.Case);
            Guid billableId = billable == null ? Guid.Empty : (Guid)billable["objectid"];

            InvoiceModel model = new InvoiceModel
            {
                InvoiceId = invoiceId,
                InvoiceNumber = Value(values, InvoiceFields.InvoiceNumber),
                IssueDate = Value(values, InvoiceFields.IssueDate),
                TaxRate = MesaUtilsBase.ParseDecimal(Value(values, InvoiceFields.TaxRate)),
                Case = billableId,
                Casename = billable == null ? string.Empty : (string)billable["name"]
            };
            model.AdditionalFields = invoiceFields.Where(c => c != null).Select(c => new { c.FieldId, ItemType = ItemType(c) })
                .Select(c => new BasicField { FieldId = c.FieldId, ItemType = c.ItemType, DataValue = Value(values, c.ItemType), DisplayValue = Value(values, c.ItemType) }).ToList();
            lock (_sync)
            {
                model.LineItems = _entries.Values
                    .Where(e => MesaUtilsBase.ParseGuid(Value(e.Values, ProductLineItemFields.Invoice)) == invoiceId ||
                        (Value(e.Values, ProductLineItemFields.Invoice) == string.Empty && billableId != Guid.Empty && e.Related.Contains(billableId)))
                    .Where(e => !MesaUtilsBase.ParseBoolean(Value(e.Values, ProductLineItemFields.NonBillable), false))
                    .OrderBy(e => MesaUtilsBase.ParseDate(Value(e.Values, ProductLineItemFields.EntryDate))).ThenBy(e => e.Created)
                    .Select(e => LineItem(e, invoiceId, additionalFields)).ToList();
            }
            for (int i = 0; i < model.LineItems.Count; i++)
                model.LineItems[i].InvoicePos = i + 1;
            return model;
        }

        #endregion

        private static IEnumerable<T> Items<T>(object list)
        {
            return ((object[])list ?? new object[0]).OfType<T>();
        }

        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            switch (request.RequestMethod)
            {
                case "Get_GetServerSettings":
                    // the settings class's assembly-qualified name.
                    response.Add(GetSettings(request[0].ParseString()));
                    return true;
                case "Get_GetPerUserPermission":
                    // permission key and subkey: administrators hold every per-user permission.
                    response.Add(session.User.IsAdmin);
                    return true;
                case "Get_GetBillableObject":
                    // plural: the billable object types as type number and name.
                    bool plural = request[0].ParseBoolean(false);
                    response.Add((object)_data.ObjectTypes.Where(t => _data.BillableTypes.Contains(t.Id))
                        .Select(t => new CBKeyValuePair(t.Id.ToString(), plural ? t.Name : t.SingularName)).ToArray());
                    return true;
                case "Crm_SaveTimeExpense":
                    // entry id, field changes, billable item, start timer, rate type, rate table, bank transaction, is time, timekeeper changed.
                    response.Add(SaveTimeExpense(session, request[0].ParseGuid(), Items<CBKeyValuePair>(request[1]), request[2].ParseGuid()));
                    return true;
                case "Get_GetEntityById":
                    // entity class's assembly-qualified name, id, navigation properties to include.
                    response.Add(GetEntity(request[0].ParseString(), request[1].ParseInteger(0)));
                    return true;
                case "Set_SaveEntity":
                    response.Add(SaveEntity((IEntityObject)request[0]));
                    return true;
                case "Get_GetInvoiceModelDetails":
                    // invoice id, entry fields, more entry fields, group payments, invoice fields.
                    response.Add(GetInvoiceModel(request[0].ParseGuid(), Items<GridColumn>(request[1]).Concat(Items<GridColumn>(request[2])), Items<GridColumn>(request[4])));
                    return true;
            }
            response = null;
            return false;
        }
    }
}
