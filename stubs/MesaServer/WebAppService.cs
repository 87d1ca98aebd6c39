// Stand-in for the product's server (stubs/MesaServer): the requests of the web app's library (006
// Domain) and the Outlook add-in's billing form, on the items RecordService keeps: server and object
// settings by class (a class's JSON from the data file, then its [SettingData] properties from the
// "ServerSettings" registry values), items saved field by field, time and expense entries (object type
// 32, linked to their billable item), invoices (30) with their totals built from their entries,
// payments (48) and credits (47) and their distributions (33, 50) with fee/expense/tax allocations, fee receipts, item
// lists (invoices with their totals and balance), stored queries and merged result sets, saved
// entities (e-bill templates, payment logs, accounts), vendor bills (55) with their entries and the
// vendor bill payments' distributions (57) allocated over their accounts, the accounting reports and
// trust balances computed from the trust transactions (35), deposits (49), trust bank transfers (70),
// payments (48), refunds (51), checks (61) and vendor bill payments (56) kept, the accounts and trust accounts, a field's value, a user's registry values, searches by field values, an item's
// object type by its id, and a field set on each item of a result set (a deposit's payments, a transfer's transactions).
// Seed settings, entities and account settings come from the <WebApp> section of the data file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using Domain;
using Mesa;
using MesaUtilities;
using MesaUtilities.EntityFramework;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using Models;
using Newtonsoft.Json;
using Accounting = Torlaro.FileSystem.Data.CBConstants;

namespace MesaServer
{
    public class WebAppService
    {
        private const int NameItem = 1026;
        private static readonly ConditionalWeakTable<ServerData, WebAppService> _services = new ConditionalWeakTable<ServerData, WebAppService>();

        private readonly ServerData _data;
        private readonly object _sync = new object();
        /// <summary>Settings as JSON, by the settings class's full name.</summary>
        private readonly Dictionary<string, string> _settings = new Dictionary<string, string>();
        /// <summary>Saved entities by their class's full name, then id.</summary>
        private readonly Dictionary<string, Dictionary<int, IEntityObject>> _entities = new Dictionary<string, Dictionary<int, IEntityObject>>();
        /// <summary>The account each of the server's account settings names.</summary>
        private readonly Dictionary<DefaultAccountSettings, int> _accountSettings = new Dictionary<DefaultAccountSettings, int>();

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
            foreach (XElement a in webApp.Elements("AccountSetting"))
                _accountSettings[MesaUtilsBase.ParseEnumerator((string)a.Attribute("name"), (DefaultAccountSettings)0)] = MesaUtilsBase.ParseInteger((string)a.Attribute("account"), 0);
        }

        private RecordService Records { get { return RecordService.For(_data); } }

        #region Settings and entities

        /// <summary>A settings class: its stored JSON (or its defaults), each [SettingData] property then set from its server setting.</summary>
        public object GetSettings(string assemblyQualifiedName)
        {
            Type type = Type.GetType(assemblyQualifiedName, true);
            string json;
            lock (_sync)
                _settings.TryGetValue(type.FullName, out json);
            return FillSettings(json == null ? Activator.CreateInstance(type) : JsonConvert.DeserializeObject(json, type));
        }

        /// <summary>
        /// Sets each [SettingData] property from its server setting, and so those of each property whose class is a settings
        /// class ([SettingsDataObject]; made when unset): a nested class's settings are saved under their own names.
        /// </summary>
        private object FillSettings(object settings)
        {
            foreach (PropertyInfo property in settings.GetType().GetProperties().Where(p => p.CanWrite))
            {
                if (property.PropertyType.GetCustomAttribute<SettingsDataObjectAttribute>() != null)
                    property.SetValue(settings, FillSettings(property.GetValue(settings) ?? Activator.CreateInstance(property.PropertyType)));
                SettingDataAttribute setting = property.GetCustomAttribute<SettingDataAttribute>();
                string value = setting == null ? null : _data.GetRegistryValue(string.Empty, "ServerSettings", setting.SettingName);
                Type target = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (!string.IsNullOrEmpty(value))
                    property.SetValue(settings, target.IsEnum ? Enum.Parse(target, value, true) : Convert.ChangeType(value, target, CultureInfo.InvariantCulture));
            }
            return settings;
        }

        public IEntityObject GetEntity(string assemblyQualifiedName, int id)
        {
            lock (_sync)
            {
                Dictionary<int, IEntityObject> byId;
                IEntityObject entity;
                return _entities.TryGetValue(assemblyQualifiedName.Split(',')[0].Trim(), out byId) && byId.TryGetValue(id, out entity) ? entity : null;
            }
        }

        /// <summary>Removes the entity of the class (its assembly-qualified name) with the id, if kept.</summary>
        public void DeleteEntity(string assemblyQualifiedName, int id)
        {
            lock (_sync)
            {
                Dictionary<int, IEntityObject> byId;
                if (_entities.TryGetValue(assemblyQualifiedName.Split(',')[0].Trim(), out byId))
                    byId.Remove(id);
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

        public List<T> Entities<T>() where T : IEntityObject
        {
            lock (_sync)
            {
                Dictionary<int, IEntityObject> byId;
                return _entities.TryGetValue(typeof(T).FullName, out byId) ? byId.Values.OfType<T>().ToList() : new List<T>();
            }
        }

        #endregion

        #region Items saved field by field

        private static string Value(Dictionary<int, string> values, int itemType)
        {
            string value;
            return values.TryGetValue(itemType, out value) ? value : string.Empty;
        }

        internal static string Value(ServerRecord record, int itemType)
        {
            return itemType == NameItem ? record.Name : Value(record.Values, itemType);
        }

        /// <summary>The id an item's field holds (a lookup's item), or Guid.Empty.</summary>
        internal static Guid Id(ServerRecord record, int itemType)
        {
            return MesaUtilsBase.ParseGuid(Value(record, itemType));
        }

        internal static decimal Decimal(ServerRecord record, int itemType)
        {
            return MesaUtilsBase.ParseDecimal(Value(record, itemType));
        }

        private static string Text(decimal value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        internal ServerRecord Find(Guid id, int objectType)
        {
            return id == Guid.Empty ? null : Records.Records(objectType).FirstOrDefault(r => r.Id == id);
        }

        /// <summary>An item of any type, or null.</summary>
        internal ServerRecord Find(Guid id)
        {
            return id == Guid.Empty ? null : _data.ObjectTypes.Select(t => Find(id, t.Id)).FirstOrDefault(r => r != null);
        }

        /// <summary>
        /// Creates or updates an item from field changes keyed "objecttype:itemtype" (other keys are
        /// instructions, not fields) and relates it to its parent; an item saved with a Full Name (a contact's) is named by it,
        /// a new item without a name takes the default one. A contact's Full Name without name parts is split into them, as its form does.
        /// </summary>
        public ServerRecord SaveObject(ServerSession session, Guid id, int objectType, IEnumerable<CBKeyValuePair> changes, Guid parentId, string defaultName)
        {
            lock (_sync)
            {
                ServerRecord existing = Find(id, objectType);
                Dictionary<int, string> values = existing == null ? new Dictionary<int, string>() : new Dictionary<int, string>(existing.Values);
                foreach (CBKeyValuePair change in changes.Where(c => c != null && c.Key != null && c.Key.Contains(':')))
                    values[MesaUtilsBase.ParseInteger(change.Key.Substring(change.Key.LastIndexOf(':') + 1), -1)] = change.Value ?? string.Empty;
                string name, first, middle, last;
                if (objectType == ContactFields.ObjectType && values.TryGetValue(ContactFields.FullName, out name)
                    && new[] { ContactFields.FirstName, ContactFields.MiddleName, ContactFields.LastName }.All(i => !values.ContainsKey(i) || values[i].Length == 0))
                {
                    MesaUtilsBase.ParseName(name, out first, out middle, out last);
                    values[ContactFields.FirstName] = first;
                    values[ContactFields.MiddleName] = middle.Trim();
                    values[ContactFields.LastName] = last;
                }
                if (!values.TryGetValue(NameItem, out name) && !(values.TryGetValue(ContactFields.FullName, out name) && name.Length > 0))
                    name = existing != null ? existing.Name : defaultName;
                values.Remove(NameItem);
                ServerRecord record = Records.InsertUpdate(objectType, name, existing == null ? session.User.Id : existing.OwnerId,
                    existing == null ? (id == Guid.Empty ? Guid.NewGuid() : id) : id, existing == null ? 0 : existing.SubType);
                record.Values = values;
                if (parentId != Guid.Empty)
                    Records.Relate(record.Id, parentId, true);
                return record;
            }
        }

        internal static CBObjectData ObjectData(ServerRecord record)
        {
            return new CBObjectData { ID = record.Id.ToString(), Name = record.Name, ObjectType = record.ObjectType };
        }

        /// <summary>A time or expense entry named by its description; its total is quantity times rate.</summary>
        public CBObjectData SaveTimeExpense(ServerSession session, Guid entryId, IEnumerable<CBKeyValuePair> changes, Guid linkedObjectId)
        {
            if (linkedObjectId != Guid.Empty)
                Records.Record(linkedObjectId); // the item to bill must exist
            List<CBKeyValuePair> fields = changes.ToList();
            CBKeyValuePair description = fields.FirstOrDefault(c => c.Key == MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, ProductLineItemFields.Description));
            if (description != null && !string.IsNullOrEmpty(description.Value))
                fields.Add(new CBKeyValuePair(MesaUtilsBase.GetFieldId(ProductLineItemFields.ObjectType, NameItem), description.Value));
            lock (_sync)
            {
                ServerRecord entry = SaveObject(session, entryId, ProductLineItemFields.ObjectType, fields, linkedObjectId, "Entry");
                entry.Values[ProductLineItemFields.Total] = Text(Math.Round(Decimal(entry, ProductLineItemFields.Quantity) * Decimal(entry, ProductLineItemFields.Price), 2));
                return ObjectData(entry);
            }
        }

        #endregion

        #region Invoices and payments

        /// <summary>An invoice's entries: those put on it (billed on it by their Invoice field).</summary>
        internal List<ServerRecord> InvoiceEntries(ServerRecord invoice)
        {
            return Records.Records(ProductLineItemFields.ObjectType)
                .Where(e => MesaUtilsBase.ParseGuid(Value(e, ProductLineItemFields.Invoice)) == invoice.Id)
                .Where(e => !MesaUtilsBase.ParseBoolean(Value(e, ProductLineItemFields.NonBillable), false))
                .OrderBy(e => MesaUtilsBase.ParseDate(Value(e, ProductLineItemFields.EntryDate))).ThenBy(e => e.Created).ToList();
        }

        /// <summary>The distributions of payments (33) and of credits (50): a credit applied to an invoice counts as a payment's distribution does.</summary>
        internal List<ServerRecord> Distributions(Func<ServerRecord, bool> where)
        {
            return Records.Records(PaymentDistributionFields.ObjectType).Concat(Records.Records(CreditDistributionFields.ObjectType)).Where(where).ToList();
        }

        /// <summary>A credit distribution's item for each payment distribution item (PaymentDistributionFields, and the linked client).</summary>
        private static readonly Dictionary<int, int> CreditDistributionItems = new Dictionary<int, int>
        {
            [PaymentDistributionFields.Amount] = CreditDistributionFields.Amount, [PaymentDistributionFields.DistributionDate] = CreditDistributionFields.DistributionDate,
            [PaymentDistributionFields.Invoice] = CreditDistributionFields.Invoice, [PaymentDistributionFields.Payment] = CreditDistributionFields.Credit,
            [PaymentDistributionFields.FeeTotal] = CreditDistributionFields.FeeTotal, [PaymentDistributionFields.ExpenseTotal] = CreditDistributionFields.ExpenseTotal,
            [PaymentDistributionFields.TaxTotal] = CreditDistributionFields.TaxTotal,
            [(int)CBBillingPaymentDistributionField.BillingPaymentDistribution_LinkedClient] = (int)CBBillingCreditMemoDistributionField.BillingCreditMemoDistribution_LinkedClient
        };

        /// <summary>The item of a payment's or a credit's distribution that a payment distribution item names.</summary>
        internal static int Item(ServerRecord distribution, int paymentItem)
        {
            return distribution.ObjectType == CreditDistributionFields.ObjectType ? CreditDistributionItems[paymentItem] : paymentItem;
        }

        /// <summary>The item type a column names, by itself or in its field id ("objecttype:itemtype").</summary>
        private static int ItemType(GridColumn column)
        {
            string fieldId = column.FieldId ?? string.Empty;
            return column.ItemType > 0 ? column.ItemType : MesaUtilsBase.ParseInteger(fieldId.Substring(fieldId.IndexOf(':') + 1), -1);
        }

        /// <summary>A stored value as shown: a user's or an item's name for its id, else the value.</summary>
        private string Display(string value)
        {
            Guid id = MesaUtilsBase.ParseGuid(value);
            if (id == Guid.Empty)
                return value;
            ServerUser user = _data.Users.FirstOrDefault(u => u.Id == id);
            ServerRecord record = user == null ? Find(id) : null;
            return user != null ? user.Name : record != null ? record.Name : value;
        }

        private List<BasicField> Fields(Dictionary<int, string> values, IEnumerable<GridColumn> columns)
        {
            return columns.Where(c => c != null).Select(c => new { c.FieldId, ItemType = ItemType(c) })
                .Select(c => new BasicField { FieldId = c.FieldId, ItemType = c.ItemType, DataValue = Value(values, c.ItemType), DisplayValue = Display(Value(values, c.ItemType)) }).ToList();
        }

        internal LineItemModel LineItem(ServerRecord entry, Guid invoiceId, IEnumerable<GridColumn> additionalFields)
        {
            LineItemModel line = new LineItemModel
            {
                ID = entry.Id.ToString(), InvoiceId = invoiceId,
                Class = MesaUtilsBase.ParseInteger(Value(entry, 2), 1),
                Date = MesaUtilsBase.ParseDate(Value(entry, ProductLineItemFields.EntryDate)),
                User = MesaUtilsBase.ParseGuid(Value(entry, ProductLineItemFields.User)),
                ProductId = MesaUtilsBase.ParseGuid(Value(entry, ProductLineItemFields.Product)),
                ProductName = Value(entry, ProductLineItemFields.ProductName),
                Description = Value(entry, ProductLineItemFields.Description),
                Quantity = Decimal(entry, ProductLineItemFields.Quantity),
                Price = Decimal(entry, ProductLineItemFields.Price),
                ActualQuantity = Decimal(entry, ProductLineItemFields.ActualQuantity),
                ActualPrice = Decimal(entry, ProductLineItemFields.ActualPrice),
                IsTaxable = MesaUtilsBase.ParseBoolean(Value(entry, ProductLineItemFields.IsTaxable), false),
                HideFromInvoice = MesaUtilsBase.ParseBoolean(Value(entry, ProductLineItemFields.HideFromInvoice), false),
                IsFlatRate = MesaUtilsBase.ParseBoolean(Value(entry, ProductLineItemFields.IsFlatRate), false),
                VendorId = MesaUtilsBase.ParseGuid(Value(entry, ProductLineItemFields.Vendor)),
                VendorBillId = MesaUtilsBase.ParseGuid(Value(entry, ProductLineItemFields.VendorBill)),
                AccountId = Value(entry, ProductLineItemFields.Account) == string.Empty ? (int?)null : MesaUtilsBase.ParseInteger(Value(entry, ProductLineItemFields.Account), 0),
                AdditionalFields = Fields(entry.Values, additionalFields)
            };
            ServerUser user = _data.Users.FirstOrDefault(u => u.Id == line.User);
            line.Username = user == null ? string.Empty : user.DisplayName;
            return line;
        }

        /// <summary>An invoice (object type 30): number, issue date, tax rate, its lines and totals, and what its payments leave.</summary>
        public InvoiceModel GetInvoiceModel(Guid invoiceId, IEnumerable<GridColumn> entryFields, IEnumerable<GridColumn> invoiceFields)
        {
            ServerRecord invoice = Records.Record(invoiceId);
            if (invoice.ObjectType != InvoiceFields.ObjectType)
                throw new InvalidOperationException("The item is not an invoice.");
            InvoiceModel model = new InvoiceModel
            {
                InvoiceId = invoiceId,
                InvoiceNumber = Value(invoice, InvoiceFields.InvoiceNumber),
                IssueDate = Value(invoice, InvoiceFields.IssueDate),
                TaxRate = Decimal(invoice, InvoiceFields.TaxRate),
                Case = MesaUtilsBase.ParseGuid(Value(invoice, InvoiceFields.Case)),
                AdditionalFields = Fields(invoice.Values, invoiceFields), InvoiceGridSettings = new InvoiceGridSettings(),
                LineItems = InvoiceEntries(invoice).Select(e => LineItem(e, invoiceId, entryFields)).ToList()
            };
            model.BillToInfo = BillTo(model.Case);
            for (int i = 0; i < model.LineItems.Count; i++)
                model.LineItems[i].InvoicePos = i + 1;
            model._SubTotal = model.LineItems.Sum(l => l.Total);
            model._TaxableTotal = model.LineItems.Where(l => l.IsTaxable).Sum(l => l.Total);
            model._TimeTotalAmount = model.LineItems.Where(l => l.Class == ProductFields.ClassTime).Sum(l => l.Total);
            model._ExpenseTotalAmount = model.LineItems.Where(l => l.Class == ProductFields.ClassExpense).Sum(l => l.Total);
            model.Balance = model.InvoiceTotal - Distributions(d => MesaUtilsBase.ParseGuid(Value(d, Item(d, PaymentDistributionFields.Invoice))) == invoiceId)
                .Sum(d => Decimal(d, Item(d, PaymentDistributionFields.Amount)));
            return model;
        }

        /// <summary>The bill-to of a matter: its client (MatterFields.Client) by name and phone, with the address item the client's address names.</summary>
        private BillToFieldsSettings BillTo(Guid matterId)
        {
            ServerRecord matter = Find(matterId, MatterFields.ObjectType);
            ServerRecord client = matter == null ? null : Find(MesaUtilsBase.ParseGuid(Value(matter, MatterFields.Client)), CompanyFields.ObjectType);
            if (client == null)
                return new BillToFieldsSettings();
            ServerRecord address = Find(MesaUtilsBase.ParseGuid(Value(client, CompanyFields.Address)), AddressFields.ObjectType);
            Func<int, string> line = item => address == null ? string.Empty : Value(address, item);
            return new BillToFieldsSettings
            {
                defaultedToMatterClientName = true, BillToCompanyName = client.Name, BillToPhoneNumber = Value(client, CompanyFields.PhoneNumber),
                Address1 = line(AddressFields.Line1), Address2 = line(AddressFields.Line2), Address3 = line(AddressFields.Line3), City = line(AddressFields.City),
                State = line(AddressFields.State), Zip = line(AddressFields.Zip), Country = line(AddressFields.Country)
            };
        }

        /// <summary>An invoice's stored values with its totals, payments, credits and balance as they stand.</summary>
        internal Dictionary<int, string> InvoiceValues(ServerRecord invoice)
        {
            InvoiceModel model = GetInvoiceModel(invoice.Id, new GridColumn[0], new GridColumn[0]);
            decimal credits = Distributions(d => d.ObjectType == CreditDistributionFields.ObjectType && MesaUtilsBase.ParseGuid(Value(d, CreditDistributionFields.Invoice)) == invoice.Id)
                .Sum(d => Decimal(d, CreditDistributionFields.Amount));
            return new Dictionary<int, string>(invoice.Values)
            {
                [InvoiceFields.Subtotal] = Text(model.SubTotal), [InvoiceFields.Tax] = Text(model.Tax), [InvoiceFields.Credits] = Text(credits),
                [InvoiceFields.InvoiceTotal] = Text(model.InvoiceTotal), [InvoiceFields.Payments] = Text(model.InvoiceTotal - model.Balance - credits),
                [InvoiceFields.Balance] = Text(model.Balance)
            };
        }

        /// <summary>Automatic distributions must fit the balance of their invoice (what they already hold counts as free).</summary>
        public bool ValidateAutoAllocations(IEnumerable<PaymentCreditDistribution> distributions)
        {
            return distributions.Where(d => !d.IsManuallyAllocated).GroupBy(d => d.InvoiceId).All(g =>
            {
                ServerRecord held = null;
                decimal balance = GetInvoiceModel(g.Key, new GridColumn[0], new GridColumn[0]).Balance;
                decimal free = g.Sum(d => (held = Find(d.Id, d.IsCredit ? CreditDistributionFields.ObjectType : PaymentDistributionFields.ObjectType)) == null ? 0 : Decimal(held, Item(held, PaymentDistributionFields.Amount)));
                return g.Sum(d => d.Amount) <= balance + free;
            });
        }

        /// <summary>Splits each saved distribution over its invoice's fees, then expenses, then tax, as far as each is still open.</summary>
        public void SaveAllocations(IEnumerable<PaymentCreditDistribution> distributions)
        {
            lock (_sync)
            {
                foreach (PaymentCreditDistribution distribution in distributions.Where(d => d.Id != Guid.Empty))
                {
                    ServerRecord saved = Records.Record(distribution.Id);
                    InvoiceModel invoice = GetInvoiceModel(MesaUtilsBase.ParseGuid(Value(saved, Item(saved, PaymentDistributionFields.Invoice))), new GridColumn[0], new GridColumn[0]);
                    List<ServerRecord> others = Distributions(d => d.Id != saved.Id && MesaUtilsBase.ParseGuid(Value(d, Item(d, PaymentDistributionFields.Invoice))) == invoice.InvoiceId);
                    decimal left = distribution.Amount;
                    foreach (var part in new[] { new { Item = PaymentDistributionFields.FeeTotal, Total = invoice.TimeTotalAmount },
                        new { Item = PaymentDistributionFields.ExpenseTotal, Total = invoice.SubTotal - invoice.TimeTotalAmount },
                        new { Item = PaymentDistributionFields.TaxTotal, Total = invoice.Tax } })
                    {
                        decimal amount = Math.Max(0, Math.Min(left, part.Total - others.Sum(d => Decimal(d, Item(d, part.Item)))));
                        saved.Values[Item(saved, part.Item)] = Text(amount);
                        left -= amount;
                    }
                }
            }
        }

        /// <summary>Each payment's or credit's applied amount is what its distributions hold; the rest is its balance.</summary>
        public void EnsurePaymentsInBalance(IEnumerable<Guid> paymentIds)
        {
            lock (_sync)
            {
                foreach (ServerRecord payment in paymentIds.Select(id => Find(id, PaymentFields.ObjectType) ?? Find(id, CreditFields.ObjectType)).Where(p => p != null))
                {
                    decimal applied = Distributions(d => MesaUtilsBase.ParseGuid(Value(d, Item(d, PaymentDistributionFields.Payment))) == payment.Id)
                        .Sum(d => Decimal(d, Item(d, PaymentDistributionFields.Amount)));
                    payment.Values[PaymentFields.AppliedAmount] = Text(applied);
                    payment.Values[PaymentFields.Balance] = Text(Decimal(payment, payment.ObjectType == CreditFields.ObjectType ? CreditFields.Amount : PaymentFields.Amount) - applied);
                }
            }
        }

        /// <summary>
        /// The fees paid by payments received in the filter's dates, shared among the timekeepers by their
        /// part of each invoice's fees; the stand-in keeps no originators, so all fall in the group "None".
        /// </summary>
        public FeeReceiptGroupSection[] GetFeeReceipts(RevenueAndCommissionsReportFilter filter)
        {
            DateTime from = filter.paymentReceivedDateStart ?? DateTime.MinValue, to = filter.paymentReceivedDateEnd ?? DateTime.MaxValue;
            List<FeeReceiptPaymentAllocationLine> lines = new List<FeeReceiptPaymentAllocationLine>();
            foreach (ServerRecord payment in Records.Records(PaymentFields.ObjectType))
            {
                DateTime received = MesaUtilsBase.ParseDate(Value(payment, PaymentFields.DateReceived));
                if (received < from || received > to)
                    continue;
                foreach (ServerRecord distribution in Distributions(d => MesaUtilsBase.ParseGuid(Value(d, PaymentDistributionFields.Payment)) == payment.Id))
                {
                    InvoiceModel invoice = GetInvoiceModel(MesaUtilsBase.ParseGuid(Value(distribution, PaymentDistributionFields.Invoice)), new GridColumn[0], new GridColumn[0]);
                    decimal paid = Decimal(distribution, PaymentDistributionFields.FeeTotal);
                    if (paid > 0 && invoice.TimeTotalAmount > 0)
                        lines.AddRange(invoice.LineItems.Where(l => l.Class == ProductFields.ClassTime).GroupBy(l => l.Username)
                            .Select(g => new FeeReceiptPaymentAllocationLine(g.Key, Math.Round(paid * g.Sum(l => l.Total) / invoice.TimeTotalAmount, 2), Guid.Empty)));
                }
            }
            if (lines.Count == 0)
                return new FeeReceiptGroupSection[0];
            FeeReceiptGroupSection section = new FeeReceiptGroupSection
            {
                originatorGroup = new OriginatorGroup(Guid.Empty, new HashSet<string> { "None" }) { originatorsDisplayString = "None" },
                allocationLines = lines, percentOfTotalFees = 1
            };
            section.groupAllocationLines();
            section.allocationLines.ForEach(l => l.groupTotal = section.total);
            return new[] { section };
        }

        #endregion

        #region Vendor bills

        /// <summary>
        /// The vendor bill type (55, as SaveExistingEntries names it) and its items: number, date and vendor as
        /// GetVendorBillModel reads them, and its total, payments and balance (as an invoice's 3054, 3052, 3053).
        /// </summary>
        private const int VendorBillType = 55, BillNumber = 5601, BillDate = 5602, BillVendor = 5655, BillPayments = 5652, BillBalance = 5653, BillTotal = 5654;
        /// <summary>What each vendor bill payment distribution pays of its bill's accounts, by distribution id.</summary>
        private readonly Dictionary<Guid, List<VendorBillPaymentAllocation>> _billAllocations = new Dictionary<Guid, List<VendorBillPaymentAllocation>>();

        /// <summary>A vendor bill's lines: the entries whose vendor bill (3275) names it, by date.</summary>
        private List<LineItemModel> BillLines(Guid billId, IEnumerable<GridColumn> entryFields)
        {
            return Records.Records(ProductLineItemFields.ObjectType).Where(e => MesaUtilsBase.ParseGuid(Value(e, ProductLineItemFields.VendorBill)) == billId)
                .OrderBy(e => MesaUtilsBase.ParseDate(Value(e, ProductLineItemFields.EntryDate))).ThenBy(e => e.Created).Select(e => LineItem(e, Guid.Empty, entryFields)).ToList();
        }

        private List<ServerRecord> BillDistributions(Func<ServerRecord, bool> where)
        {
            return Records.Records(Accounting.ObjectType.VendorBillPaymentDistribution).Where(where).ToList();
        }

        private static Guid DistributedBill(ServerRecord distribution)
        {
            return MesaUtilsBase.ParseGuid(Value(distribution, Accounting.VendorBillPaymentDistributionField.VendorBillId));
        }

        private List<VendorBillPaymentAllocation> Allocations(Guid distributionId)
        {
            List<VendorBillPaymentAllocation> allocations;
            return _billAllocations.TryGetValue(distributionId, out allocations) ? allocations : new List<VendorBillPaymentAllocation>();
        }

        /// <summary>A vendor bill's stored values with its total (its lines), what the distributions to it pay, and the balance.</summary>
        private Dictionary<int, string> BillValues(ServerRecord bill)
        {
            decimal total = BillLines(bill.Id, new GridColumn[0]).Sum(l => l.Total);
            decimal paid = BillDistributions(d => DistributedBill(d) == bill.Id).Sum(d => Decimal(d, Accounting.VendorBillPaymentDistributionField.Amount));
            return new Dictionary<int, string>(bill.Values) { [BillTotal] = Text(total), [BillPayments] = Text(paid), [BillBalance] = Text(total - paid) };
        }

        /// <summary>A vendor bill (object type 55): number, date, vendor and its lines.</summary>
        public VendorBillModel GetVendorBillModel(Guid billId, IEnumerable<GridColumn> entryFields)
        {
            ServerRecord bill = Records.Record(billId);
            if (bill.ObjectType != VendorBillType)
                throw new InvalidOperationException("The item is not a vendor bill.");
            List<LineItemModel> lines = BillLines(billId, entryFields);
            return new VendorBillModel { BillNumber = Value(bill, BillNumber), IssueDate = Value(bill, BillDate), VendorId = MesaUtilsBase.ParseGuid(Value(bill, BillVendor)),
                VendorName = Display(Value(bill, BillVendor)), LineItems = lines, TotalLineItemCount = lines.Count };
        }

        /// <summary>The distributions must fit the balance of their bill (what they already hold counts as free).</summary>
        public bool ValidateBillAllocations(IEnumerable<VendorBillPaymentDistribution> distributions)
        {
            return distributions.GroupBy(d => d.VendorBillId).All(g =>
            {
                ServerRecord held = null;
                decimal free = g.Sum(d => (held = Find(d.Id, Accounting.ObjectType.VendorBillPaymentDistribution)) == null ? 0 : Decimal(held, Accounting.VendorBillPaymentDistributionField.Amount));
                return g.Sum(d => d.Amount) <= MesaUtilsBase.ParseDecimal(BillValues(Records.Record(g.Key))[BillBalance]) + free;
            });
        }

        /// <summary>
        /// Allocates a saved distribution over its bill's lines by account and billing code, as far as the bill's
        /// other distributions leave them open (PaymentUtilities.AutoAllocateAmountForVendorBill), kept in cents as money
        /// is (what rounding leaves goes to the first allocation).
        /// </summary>
        public VendorBillPaymentDistribution SaveBillAllocations(VendorBillPaymentDistribution distribution)
        {
            lock (_sync)
            {
                List<VendorBillPaymentAllocation> others = BillDistributions(d => d.Id != distribution.Id && DistributedBill(d) == distribution.VendorBillId).SelectMany(d => Allocations(d.Id)).ToList();
                List<VendorBillEntryAggregate> open = BillLines(distribution.VendorBillId, new GridColumn[0]).GroupBy(l => new { Account = l.AccountId ?? 0, l.ProductId })
                    .Select(g => new VendorBillEntryAggregate { AccountId = g.Key.Account, BillingCodeId = g.Key.ProductId, SourceId = distribution.VendorBillId,
                        Balance = g.Sum(l => l.Total) - others.Where(a => a.AccountId == g.Key.Account && a.BillingCodeId == g.Key.ProductId).Sum(a => a.Amount) }).ToList();
                List<VendorBillPaymentAllocation> allocations = PaymentUtilities.AutoAllocateAmountForVendorBill(distribution.Amount, open);
                decimal allocated = Math.Round(allocations.Sum(a => a.Amount), 2, MidpointRounding.AwayFromZero);
                allocations.ForEach(a => a.Amount = Math.Round(a.Amount, 2, MidpointRounding.AwayFromZero));
                if (allocations.Count > 0)
                    allocations[0].Amount += allocated - allocations.Sum(a => a.Amount);
                _billAllocations[distribution.Id] = allocations;
                return distribution;
            }
        }

        /// <summary>The item is linked to the one item of the linked type given (to none for an empty id).</summary>
        public void UpdateLinkedObject(Guid id, Guid linkedId, int linkedType)
        {
            foreach (Guid other in Records.Record(id).Related.Where(r => r != linkedId && Find(r, linkedType) != null).ToList())
                Records.Relate(id, other, false);
            Records.Relate(id, linkedId, true);
        }

        #endregion

        #region Accounts, reports and trust balances

        /// <summary>One amount moved from one account (credited) to another (debited) by a kept transaction (0: no account on that side).</summary>
        private class Entry
        {
            public DateTime Date;
            public string Type, RefNumber, Memo, Payee;
            public int Debit, Credit;
            public decimal Amount;
        }

        private static int Account(ServerRecord record, CBObjectFieldNumbers field)
        {
            return Account(record, (int)field);
        }

        private static int Account(ServerRecord record, int field)
        {
            return MesaUtilsBase.ParseInteger(Value(record, field), 0);
        }

        /// <summary>
        /// What a record pays out of its account (none: nothing): an entry to each account a part of it goes to,
        /// the rest to the account given (0: it only leaves the account); dated, numbered and noted from the record, with the payee given.
        /// </summary>
        private static IEnumerable<Entry> PaidOut(ServerRecord record, string type, int date, int refNumber, int account, int amount, IEnumerable<KeyValuePair<int, decimal>> parts, int rest, string payee = null)
        {
            Entry paid = new Entry { Type = type, Date = MesaUtilsBase.ParseDate(Value(record, date)), RefNumber = Value(record, refNumber),
                Memo = Value(record, Accounting.BaseContactField.ObjectNotes), Credit = Account(record, account), Debit = rest, Amount = Decimal(record, amount), Payee = payee };
            List<Entry> entries = parts.Select(p => new Entry { Type = type, Date = paid.Date, RefNumber = paid.RefNumber, Memo = paid.Memo, Credit = paid.Credit, Debit = p.Key, Amount = p.Value, Payee = payee }).ToList();
            paid.Amount -= entries.Sum(e => e.Amount);
            return paid.Credit <= 0 ? new Entry[0] : entries.Concat(new[] { paid }).Where(e => e.Amount != 0);
        }

        /// <summary>
        /// A trust transaction's bank account (else its trust account: the stand-in's trust accounts are the trust bank
        /// accounts; a negative one is undeposited funds, which a deposit moves on) and liability account (else the
        /// TrustLiabilityAccountId setting).
        /// </summary>
        private int[] TrustTransactionAccounts(ServerRecord transaction)
        {
            int bank = Account(transaction, TransactionFields.BankAccount), liability = Account(transaction, TransactionFields.LiabilityAccount);
            return new[] { bank != 0 ? bank : Account(transaction, TransactionFields.TrustAccount), liability != 0 ? liability : StoredAccountSetting(DefaultAccountSettings.TrustLiabilityAccountId) };
        }

        /// <summary>
        /// The entries in date order: a deposit moves its amount from its from-account to its to-account; a trust bank
        /// transfer to its to-account from the operating account it names, else from its trust bank account. A trust
        /// transaction moves its credit amount (into trust) less its debit amount into its bank account (into fees when a
        /// trust bank transfer carries it: the transfer moves that money) from its liability account. A payment comes into its
        /// account (-1 when none was set: Undeposited Funds, which a deposit moves on) from fees (the FeesAccountId setting),
        /// a refund goes back; a check that pays no other transaction (vendor bill payment, refund, trust transfer or
        /// transaction) leaves its account for its lines' accounts (a line's amount, which voiding the check zeroes, else
        /// quantity times price); a vendor bill payment leaves its account for the accounts its distributions are allocated
        /// to, the rest for the VendorPrepaidAccountId setting.
        /// </summary>
        private List<Entry> Entries()
        {
            int fees = StoredAccountSetting(DefaultAccountSettings.FeesAccountId);
            return Records.Records((int)CBObjectTypes.Deposit).Select(d => new Entry
            {
                Type = "Deposit", Date = MesaUtilsBase.ParseDate(Value(d, (int)CBObjectFieldNumbers.DepositDate)), RefNumber = Value(d, (int)CBObjectFieldNumbers.DepositReferenceNumber),
                Memo = d.Name, Debit = Account(d, CBObjectFieldNumbers.DepositToAccountId), Credit = Account(d, CBObjectFieldNumbers.DepositFromAccountId),
                Amount = Decimal(d, (int)CBObjectFieldNumbers.DepositAmount)
            }).Concat(Records.Records((int)CBObjectTypes.CommandTask).Select(t => new Entry
            {
                Type = "Trust Bank Transfer", Date = MesaUtilsBase.ParseDate(Value(t, (int)CBObjectFieldNumbers.TransferDate)), RefNumber = Value(t, (int)CBObjectFieldNumbers.TransferReferenceNumber),
                Memo = Value(t, (int)CBObjectFieldNumbers.TransferCommandStatement), Debit = Account(t, CBObjectFieldNumbers.TransferToAccountId),
                Credit = Account(t, CBObjectFieldNumbers.TransferOperatingSourceAccount) > 0 ? Account(t, CBObjectFieldNumbers.TransferOperatingSourceAccount) : Account(t, CBObjectFieldNumbers.TransferSourceAccountId),
                Amount = Decimal(t, (int)CBObjectFieldNumbers.TransferOnScreenAmount)
            })).Concat(Records.Records(PaymentFields.ObjectType).Where(p => Account(p, PaymentFields.Account) != 0).Select(p => new Entry
            {
                Type = "Payment", Date = MesaUtilsBase.ParseDate(Value(p, PaymentFields.DateReceived)), RefNumber = Value(p, PaymentFields.ReferenceNumber),
                Memo = Value(p, PaymentFields.Notes), Debit = Account(p, PaymentFields.Account), Credit = fees, Amount = Decimal(p, PaymentFields.Amount)
            })).Concat(Records.Records(TransactionFields.ObjectType).Select(t => new Entry
            {
                Type = Value(t, TransactionFields.Type), Date = MesaUtilsBase.ParseDate(Value(t, TransactionFields.TransactionDate)), RefNumber = string.Empty, Memo = Value(t, TransactionFields.Notes),
                Debit = MesaUtilsBase.ParseGuid(Value(t, (int)CBObjectFieldNumbers.ObjectCommandTask)) == Guid.Empty ? TrustTransactionAccounts(t)[0] : fees, Credit = TrustTransactionAccounts(t)[1],
                Amount = Decimal(t, TransactionFields.CreditAmount) - Decimal(t, TransactionFields.DebitAmount)
            })).Concat(Records.Records(RefundFields.ObjectType).SelectMany(r => PaidOut(r, "Refund", RefundFields.RefundDate, RefundFields.ReferenceNumber,
                RefundFields.Account, RefundFields.Amount, new KeyValuePair<int, decimal>[0], fees)))
            .Concat(Records.Records(Accounting.ObjectType.Check).Where(c => new[] { Accounting.CheckField.VendorBillPaymentId, Accounting.CheckField.RefundId,
                Accounting.CheckField.TrustBankTransferId, Accounting.CheckField.TrustTransactionId }.All(f => MesaUtilsBase.ParseGuid(Value(c, f)) == Guid.Empty))
                .SelectMany(c => PaidOut(c, "Check", Accounting.CheckField.CheckDate, Accounting.CheckField.CheckNumber, Accounting.CheckField.AccountId, Accounting.CheckField.Amount,
                    Records.Records(ProductLineItemFields.ObjectType).Where(e => MesaUtilsBase.ParseGuid(Value(e, ProductLineItemFields.Check)) == c.Id)
                        .Select(e => new KeyValuePair<int, decimal>(Account(e, ProductLineItemFields.Account), Value(e, ProductLineItemFields.Total) != string.Empty
                            ? Decimal(e, ProductLineItemFields.Total) : LineItem(e, Guid.Empty, new GridColumn[0]).Total)), 0, AccountService.For(_data).PayeeName(c, out _))))
            .Concat(Records.Records(Accounting.ObjectType.VendorBillPayment).SelectMany(p => PaidOut(p, "Bill Payment", Accounting.VendorBillPaymentField.DateReceived,
                Accounting.VendorBillPaymentField.ReferenceNumber, Accounting.VendorBillPaymentField.AccountId, Accounting.VendorBillPaymentField.Amount,
                BillDistributions(d => MesaUtilsBase.ParseGuid(Value(d, Accounting.VendorBillPaymentDistributionField.VendorBillPaymentId)) == p.Id)
                    .SelectMany(d => Allocations(d.Id)).Select(a => new KeyValuePair<int, decimal>(a.AccountId, a.Amount)), StoredAccountSetting(DefaultAccountSettings.VendorPrepaidAccountId))))
            .OrderBy(e => e.Date).ToList();
        }

        /// <summary>Debits less credits of an account.</summary>
        private static decimal Net(IEnumerable<Entry> entries, int accountId)
        {
            return entries.Sum(e => (e.Debit == accountId ? e.Amount : 0) - (e.Credit == accountId ? e.Amount : 0));
        }

        /// <summary>The kept accounts, or those of a comma-separated id list, by category (AccountCategories order) and number.</summary>
        private List<AccountModel> Accounts(string filteredAccountIds)
        {
            List<int> ids = (filteredAccountIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(i => MesaUtilsBase.ParseInteger(i, 0)).ToList();
            List<AccountModel> accounts = Entities<AccountModel>().Where(a => ids.Count == 0 || ids.Contains(a.AccountId)).ToList();
            accounts.ForEach(a => a.CategorySortOrder = (int)MesaUtilsBase.ParseEnumerator(a.AccountTypeCategory, AccountCategories.All));
            return accounts.OrderBy(a => a.CategorySortOrder).ThenBy(a => a.TorlaroAccountNumber).ToList();
        }

        private static DateTime ReportDate(string date, DateTime none)
        {
            return string.IsNullOrEmpty(date) ? none : MesaUtilsBase.ParseDate(date);
        }

        /// <summary>Each account's debit or credit balance from the entries up to the end date.</summary>
        public TrialBalanceReport TrialBalance(string endDate, bool showZeroBal, string filteredAccountIds)
        {
            DateTime end = ReportDate(endDate, DateTime.MaxValue);
            List<Entry> entries = Entries().Where(e => e.Date <= end).ToList();
            return new TrialBalanceReport
            {
                EndDate = endDate, ShowZeroBal = showZeroBal,
                LineItems = Accounts(filteredAccountIds).Select(a => new { Account = a, Net = Net(entries, a.AccountId) }).Where(a => showZeroBal || a.Net != 0)
                    .Select(a => new TrialBalanceReportLines
                    {
                        AccountId = a.Account.AccountId, TorlaroAccountNumber = a.Account.TorlaroAccountNumber, AccountName = a.Account.AccountName, Category = a.Account.AccountTypeCategory,
                        CategorySortOrder = a.Account.CategorySortOrder, Amount = a.Net, DebitBalance = Math.Max(a.Net, 0), CreditBalance = Math.Max(-a.Net, 0)
                    }).ToList()
            };
        }

        /// <summary>Each account's balance before the start date, and one line an entry on it in the dates (the other account as its split; a check's with its payee).</summary>
        public GeneralLedgerReport GeneralLedger(string startDate, string endDate, bool showZeroBal, string filteredAccountIds)
        {
            DateTime start = ReportDate(startDate, DateTime.MinValue), end = ReportDate(endDate, DateTime.MaxValue);
            List<Entry> entries = Entries();
            List<AccountModel> accounts = Accounts(filteredAccountIds), all = Entities<AccountModel>();
            Func<int, string> name = id => all.Where(a => a.AccountId == id).Select(a => a.AccountName).FirstOrDefault() ?? string.Empty;
            GeneralLedgerReport report = new GeneralLedgerReport { ShowZeroBal = showZeroBal };
            foreach (AccountModel account in accounts)
            {
                decimal opening = Net(entries.Where(e => e.Date < start), account.AccountId);
                List<AccountReportWithSubAccountsLineItem> lines = entries.Where(e => e.Date >= start && e.Date <= end && (e.Debit == account.AccountId || e.Credit == account.AccountId))
                    .Select(e => new { Entry = e, Amount = e.Debit == account.AccountId ? e.Amount : -e.Amount }).Select(e => new AccountReportWithSubAccountsLineItem
                    {
                        AccountId = account.AccountId, AccountName = account.AccountName, ParentAccountName = account.ParentAccountName, Amount = e.Amount, TotalAmount = e.Amount,
                        AmountString = e.Amount.ToString("C"), TransactionType = e.Entry.Type, TransactionDate = e.Entry.Date.ToShortDateString(), Payee = e.Entry.Payee ?? string.Empty,
                        RefNumber = e.Entry.RefNumber, TransactionNotes = e.Entry.Memo, Account = name(e.Entry.Debit == account.AccountId ? e.Entry.Credit : e.Entry.Debit)
                    }).ToList();
                if (lines.Count == 0 && opening == 0 && !showZeroBal)
                    continue;
                report.Items.AddRange(lines);
                report.AccountOpeningBal.Add(new AccountOpeningBal { AccountId = account.AccountId, AccountName = account.AccountName, ParentAccountId = account.ParentAccountId ?? 0,
                    Balance = opening, BalanceString = opening.ToString("C"), ChildItems = new List<AccountOpeningBal>() });
            }
            return report;
        }

        /// <summary>The account a server account setting names (the stand-in keeps none per object), or 0.</summary>
        public int StoredAccountSetting(DefaultAccountSettings setting)
        {
            int account;
            return _accountSettings.TryGetValue(setting, out account) ? account : 0;
        }

        /// <summary>
        /// The trust bank accounts (subtype Bank_TrustAccount), each with what it takes to refill it to the
        /// InvoiceSettings rule from its balance in the entries; the setting TrustAccountId names the default one.
        /// </summary>
        public List<InvoiceTrustModel> TrustAccounts()
        {
            InvoiceProcessor refill = new InvoiceProcessor((MesaUtilities.InvoiceModels.InvoiceSettings)GetSettings(typeof(MesaUtilities.InvoiceModels.InvoiceSettings).AssemblyQualifiedName));
            List<Entry> entries = Entries();
            return Entities<AccountModel>().Where(a => a.AccountSubtypeId == (int)AccountSubtypes.Bank_TrustAccount).Select(a => new InvoiceTrustModel
            {
                TrustAccountId = a.AccountId, IsDefault = a.AccountId == StoredAccountSetting(DefaultAccountSettings.TrustAccountId),
                LiabilityAccountId = StoredAccountSetting(DefaultAccountSettings.TrustLiabilityAccountId),
                TrustReplenishmentRequired = refill.GetTotalBalanceWithTrust(0, Net(entries, a.AccountId)), TransactionLineItems = new List<TrustTransactionLineItem>()
            }).ToList();
        }

        #endregion

        #region Item lists and queries

        /// <summary>The items of a result set (RecordService's), in order.</summary>
        private List<Guid> ResultSet(Guid resultsId, int objectType, int start, int pageSize)
        {
            if (resultsId == Guid.Empty)
                return new List<Guid>();
            int count;
            return Records.GetRecordset(ref resultsId, Guid.Empty, objectType, string.Empty, start, pageSize, Guid.Empty, ActiveObjects.Both, out count)
                .Tables[0].Rows.Cast<System.Data.DataRow>().Select(r => (Guid)r["objectid"]).ToList();
        }

        private Guid NewResultSet(IEnumerable<Guid> ids)
        {
            Guid id = Guid.NewGuid();
            Records.SetResultSet(id, ids);
            return id;
        }

        /// <summary>An item's values as lists show them (an invoice's, a consolidated bill's and a vendor bill's with their totals, payments and balance, a trust transaction's with the fields the server fills), its name among them.</summary>
        private Dictionary<int, string> ShownValues(ServerRecord r)
        {
            Dictionary<int, string> values = r.ObjectType == InvoiceFields.ObjectType ? InvoiceValues(r) : r.ObjectType == ConsolidatedBillFields.ObjectType
                ? InvoiceService.For(_data).ConsolidatedBillValues(r) : r.ObjectType == VendorBillType ? BillValues(r) : new Dictionary<int, string>(r.Values);
            if (r.ObjectType == TransactionFields.ObjectType)
                AccountService.AddTrustTransactionFields(values);
            values[NameItem] = r.Name;
            return values;
        }

        /// <summary>The items asked for (by id, of any type when none is given; a page of a result set, or every item of the type) with the fields asked for.</summary>
        public ObjectListResult ObjectList(ObjectListRequest request)
        {
            List<ServerRecord> all = Records.Records(request.ObjectType);
            IEnumerable<Guid> ids = !MesaUtilsBase.CollectionIsNullOrEmpty(request.ObjectIds) ? request.ObjectIds
                : request.ResultsId != Guid.Empty ? ResultSet(request.ResultsId, request.ObjectType, Math.Max(0, request.StartIndex - 1), request.PageSize)
                : all.Select(r => r.Id).Skip(Math.Max(0, request.StartIndex - 1)).Take(request.PageSize > 0 ? request.PageSize : int.MaxValue);
            List<int> items = request.GetAllDistinctFieldIds().Select(f => MesaUtilsBase.ParseInteger(f.Substring(f.LastIndexOf(':') + 1), -1)).ToList();
            return new ObjectListResult
            {
                FieldInformation = !request.IncludeFieldInformation ? null : _data.Fields.Where(f => f.ObjectType == request.ObjectType && items.Contains(f.ItemType))
                    .Select(f => new FieldInformation { ObjectType = f.ObjectType, ItemType = f.ItemType, Label = f.Name, Required = f.Required, CtsDataType = f.CtsDataType,
                        DataType = f.CtsDataType.Replace("System.", string.Empty), LookupType = f.LookupType }).ToList(),
                Objects = ids.Select(id => request.ObjectType > 0 ? all.FirstOrDefault(r => r.Id == id) : Find(id)).Where(r => r != null).Select(r =>
                {
                    Dictionary<int, string> values = ShownValues(r);
                    return new BasicObject
                    {
                        ObjectId = r.Id, ObjectType = r.ObjectType, Name = r.Name, Inactive = r.Inactive,
                        Fields = items.Where(values.ContainsKey).Select(i => new BasicField { ItemType = i, FieldId = MesaUtilsBase.GetFieldId(r.ObjectType, i),
                            DataValue = values[i], DisplayValue = Display(values[i]) }).ToList()
                    };
                }).ToList()
            };
        }

        /// <summary>A condition on a field of the item, or of the item a lookup chain leads to.</summary>
        private bool Matches(ServerRecord record, SearchCondition condition)
        {
            foreach (SearchChainItem link in (condition.Field.Chain ?? new List<SearchChainItem>()).Take(Math.Max(0, (condition.Field.Chain ?? new List<SearchChainItem>()).Count - 1)))
            {
                record = Find(MesaUtilsBase.ParseGuid(Value(record, link.LookupFieldType)));
                if (record == null)
                    return condition.Operator == SearchOperatorType.IsEmpty;
            }
            string value = Value(record, condition.Field.ItemType), wanted = condition.SearchValue ?? string.Empty;
            decimal a, b;
            int compare = decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out a) && decimal.TryParse(wanted, NumberStyles.Any, CultureInfo.InvariantCulture, out b)
                ? a.CompareTo(b) : string.Compare(value, wanted, StringComparison.CurrentCultureIgnoreCase);
            switch (condition.Operator)
            {
                case SearchOperatorType.Equals: case SearchOperatorType.ExactMatch: return compare == 0;
                case SearchOperatorType.DoesNotEqual: return compare != 0;
                case SearchOperatorType.GreatherThan: return compare > 0;
                case SearchOperatorType.LessThan: return compare < 0;
                case SearchOperatorType.GreatherThanOrEqual: return compare >= 0;
                case SearchOperatorType.LessThanOrEqual: return compare <= 0;
                case SearchOperatorType.IsEmpty: return value.Length == 0;
                case SearchOperatorType.IsNotEmpty: return value.Length > 0;
                case SearchOperatorType.LikeBeginsWith: return value.StartsWith(wanted, StringComparison.CurrentCultureIgnoreCase);
                case SearchOperatorType.EndsWith: return value.EndsWith(wanted, StringComparison.CurrentCultureIgnoreCase);
                case SearchOperatorType.Contains: return value.IndexOf(wanted, StringComparison.CurrentCultureIgnoreCase) >= 0;
                case SearchOperatorType.DoesNotContain: return value.IndexOf(wanted, StringComparison.CurrentCultureIgnoreCase) < 0;
                default: throw new NotSupportedException("The search operator " + condition.Operator + " is not supported.");
            }
        }

        /// <summary>A group holds when any (Any, or None: one field's alternative values) or all (otherwise) of its conditions and child groups hold.</summary>
        private bool Matches(ServerRecord record, SearchGroup group)
        {
            IEnumerable<bool> parts = group.Conditions.Select(c => Matches(record, c)).Concat(group.ChildGroups.Select(g => Matches(record, g)));
            return group.LogicalOperator == LogicalOperator.Any || group.LogicalOperator == LogicalOperator.None ? parts.Any(p => p) : parts.All(p => p);
        }

        public Guid RunStoredQuery(StoredQuery query, out int count)
        {
            List<Guid> ids = Records.Records(query.ObjectType)
                .Where(r => query.ActiveStatusFilter == ActiveObjects.Both || r.Inactive == (query.ActiveStatusFilter == ActiveObjects.Inactive))
                .Where(r => Matches(r, query)).OrderBy(r => r.Name, StringComparer.CurrentCultureIgnoreCase).Select(r => r.Id).ToList();
            count = ids.Count;
            return NewResultSet(ids);
        }

        /// <summary>
        /// Items of a type that hold one of the values (exactly, or at its start) in the field of the item type given, by
        /// themselves or through an item of the searched type they are related to or name; a new result set.
        /// </summary>
        public ListFilterResults ObjectsByFieldsAndValues(int searchedType, List<CBKeyValuePair> fields, SearchType searchType, int objectType)
        {
            Func<ServerRecord, bool> holds = r => r != null && fields.Any(f =>
            {
                string value = Value(r, MesaUtilsBase.ParseInteger(f.Key.Substring(f.Key.LastIndexOf(':') + 1), -1)), wanted = f.Value ?? string.Empty;
                return searchType == SearchType.StartsWith ? value.StartsWith(wanted, StringComparison.CurrentCultureIgnoreCase)
                    : value.Length > 0 && string.Equals(value, wanted, StringComparison.CurrentCultureIgnoreCase);
            });
            // A record's own phone fields (lookup type 58) stand for its phone rows: their clean number is the row's.
            int[] phoneFields = searchedType == PhoneFields.ObjectType ? _data.Fields.Where(f => f.ObjectType == objectType && f.LookupType == searchedType).Select(f => f.ItemType).ToArray() : new int[0];
            List<Guid> ids = Records.Records(objectType).Where(r => holds(r) || phoneFields.Any(p => fields.Any(f => Value(r, p).Length > 0
                    && MesaUtilsBase.CleanPhoneNumber(Value(r, p)) == MesaUtilsBase.CleanPhoneNumber(f.Value ?? string.Empty))) ||
                r.Related.Concat(r.Values.Values.Select(v => MesaUtilsBase.ParseGuid(v))).Any(id => holds(Find(id, searchedType)))).Select(r => r.Id).ToList();
            return new ListFilterResults(NewResultSet(ids), ids.Count);
        }

        /// <summary>Result sets merged into a new one: items in any (OR) or in all (AND) of them.</summary>
        public ListFilterResults MergeResults(int objectType, IEnumerable<Guid> resultSets, MergeType mergeType, bool deleteAfterMerge)
        {
            List<List<Guid>> sets = resultSets.Where(id => id != Guid.Empty).Select(id => ResultSet(id, objectType, 0, 0)).ToList();
            List<Guid> merged = sets.Count == 0 ? new List<Guid>() : mergeType == MergeType.AND
                ? sets.Aggregate((x, y) => x.Intersect(y).ToList()) : sets.SelectMany(s => s).Distinct().ToList();
            if (deleteAfterMerge)
                foreach (Guid id in resultSets)
                    Records.ClearResultSet(id);
            return new ListFilterResults(NewResultSet(merged), merged.Count);
        }

        #endregion

        internal static IEnumerable<T> Items<T>(object list)
        {
            return ((object[])list ?? new object[0]).OfType<T>();
        }

        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            int count;
            switch (request.RequestMethod)
            {
                case "Get_GetServerSettings":
                    // the settings class's assembly-qualified name.
                    response.Add(GetSettings(request[0].ParseString()));
                    return true;
                case "Get_GetObjectSettings":
                    // class name, object id, lookup fields: the stand-in keeps no settings per object, so the server's hold.
                    response.Add(GetSettings(request[0].ParseString()));
                    return true;
                case "Get_GetObjectSetting":
                    // object id, key, subkey: the object's own registry value.
                    response.Add(_data.GetRegistryValue(request[0].ParseString(), request[1].ParseString(), request[2].ParseString()));
                    return true;
                case "Get_GetPaymentSettings":
                    // billable object id.
                    response.Add(GetSettings(typeof(PaymentSettings).AssemblyQualifiedName));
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
                case "Crm_SetRegistryKeyValue":
                    // key, subkey/value pairs: global registry values.
                    foreach (CBKeyValuePair pair in Items<CBKeyValuePair>(request[1]))
                        _data.SetRegistryValue(null, request[0].ParseString(), pair.Key, pair.Value);
                    return true;
                case "Crm_SetRegistryKeyValueByUser":
                    // user id, key, subkey, value: the user's registry value.
                    _data.SetRegistryValue(request[0].ParseString(), request[1].ParseString(), request[2].ParseString(), request[3].ParseString());
                    return true;
                case "Crm_SaveObject":
                    // object id, object type, parent id, parent type, field changes, check required, paused calculation ids.
                    response.Add(ObjectData(SaveObject(session, request[0].ParseGuid(), request[1].ParseInteger(-1), Items<CBKeyValuePair>(request[4]), request[2].ParseGuid(),
                        _data.ObjectTypes.Where(t => t.Id == request[1].ParseInteger(-1)).Select(t => t.SingularName).FirstOrDefault())));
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
                case "Set_DeleteEntityById":
                    // entity class's assembly-qualified name, id.
                    DeleteEntity(request[0].ParseString(), request[1].ParseInteger(0));
                    return true;
                case "Get_GetInvoiceModelDetails":
                    // invoice id, entry fields, more entry fields, group payments, invoice fields.
                    response.Add(GetInvoiceModel(request[0].ParseGuid(), Items<GridColumn>(request[1]).Concat(Items<GridColumn>(request[2])), Items<GridColumn>(request[4])));
                    return true;
                case "Get_GetTrustAccountsWithCalculatedBal":
                    // billable id, invoice id, all accounts, only trust: the stand-in keeps no retainer accounts and no trust ledger per matter, so every trust account.
                    response.Add((object)TrustAccounts().ToArray());
                    return true;
                case "Get_GetAccountsAsCBKeyValuePairs":
                    // account category (-1: by ids), account ids: each account named by its id, else each of the category (All: every one).
                    int[] accountIds = Items<object>(request[1]).Select(i => i.ParseInteger(0)).ToArray();
                    string category = ((AccountCategories)request[0].ParseInteger(0)).ToString();
                    response.Add((object)Entities<AccountModel>().Where(a => accountIds.Length > 0 ? accountIds.Contains(a.AccountId) : category == "All" || a.AccountTypeCategory == category || a.AccountTypeName == category)
                        .Select(a => new CBKeyValuePair(a.AccountId.ToString(), a.AccountName)).ToArray());
                    return true;
                case "Get_GetTrustAccounts":
                    // matter id, trust account id (-1: any), with balance, trust account ids (null: any): the trust bank accounts asked for, with their balance
                    // in the entries (the stand-in keeps no trust ledger per matter).
                    int trustId = request[1].ParseInteger(-1);
                    int[] trustIds = Items<object>(request[3]).Select(i => i.ParseInteger(0)).ToArray();
                    List<Entry> ledger = Entries();
                    response.Add((object)Entities<AccountModel>().Where(a => a.AccountSubtypeId == (int)AccountSubtypes.Bank_TrustAccount && (trustId < 0 || a.AccountId == trustId)
                        && (trustIds.Length == 0 || trustIds.Contains(a.AccountId))).Select(a => new TrustAccount { TrustAccountId = a.AccountId, Name = a.AccountName, BankAccountID = a.AccountId,
                            BankAccountName = a.AccountName, IsDefault = a.AccountId == StoredAccountSetting(DefaultAccountSettings.TrustAccountId), Balance = Net(ledger, a.AccountId) }).ToArray());
                    return true;
                case "Plaid_GetTransactionIdForObject":
                    // item id: the bank transaction an accepted match (AccountService) names for the item, else empty.
                    response.Add(AccountService.For(_data).PlaidTransactionId(request[0].ParseGuid()));
                    return true;
                case "Get_GetTrustTransactionAccounts":
                    // trust transaction id: the bank and liability accounts it moves (its check is drawn on the bank account).
                    int[] trustAccounts = TrustTransactionAccounts(Records.Record(request[0].ParseGuid()));
                    response.Add(trustAccounts[0]);
                    response.Add(trustAccounts[1]);
                    return true;
                case "Get_GetStoredAccountSetting":
                    // object id, DefaultAccountSettings value.
                    response.Add(StoredAccountSetting((DefaultAccountSettings)request[1].ParseInteger(0)));
                    return true;
                case "Get_AccountingTrialBalanceReport":
                    // end date, show zero balances, account ids separated by commas.
                    response.Add(TrialBalance(request[0].ParseString(), request[1].ParseBoolean(true), request[2].ParseString()));
                    return true;
                case "Get_GeneralLedgerReport":
                    // start date, end date (empty: open), show zero balances, account ids separated by commas.
                    response.Add(GeneralLedger(request[0].ParseString(), request[1].ParseString(), request[2].ParseBoolean(false), request[3].ParseString()));
                    return true;
                case "Get_GetObjectsByFieldsAndValues":
                    // searched object type, item type/value pairs, search type, object type.
                    response.Add(ObjectsByFieldsAndValues(request[0].ParseInteger(-1), Items<CBKeyValuePair>(request[1]).ToList(),
                        (SearchType)request[2].ParseInteger((int)SearchType.Exact), request[3].ParseInteger(-1)));
                    return true;
                case "Crm_GetObjectsByFieldValue":
                    // object type, field ids ("objecttype:itemtype"), value: the items holding the value in one of the fields, and how many.
                    ListFilterResults found = ObjectsByFieldsAndValues(request[0].ParseInteger(-1), Items<object>(request[1]).Select(f => new CBKeyValuePair(f.ParseString(), request[2].ParseString())).ToList(),
                        SearchType.Exact, request[0].ParseInteger(-1));
                    response.Add(found.ResultsId);
                    response.Add(found.RowCount);
                    return true;
                case "Get_GetChartDataById":
                    // chart id: its counts as the tables Table1 and RawData, and its settings.
                    ChartService charts = ChartService.For(_data);
                    XElement chart = charts.Chart(request[0].ParseGuid());
                    System.Data.DataTable data = charts.ChartData(chart), raw = data.Copy();
                    data.TableName = "Table1";
                    raw.TableName = "RawData";
                    System.Data.DataSet chartData = new System.Data.DataSet("ChartData");
                    chartData.Tables.Add(data);
                    chartData.Tables.Add(raw);
                    response.Add(MesaUtilsBase.DataSetToXmlWithSchema(chartData));
                    response.Add(new MesaChartSettingsBase { ChartId = request[0].ParseGuid(), ChartName = (string)chart.Attribute("name") ?? string.Empty,
                        ObjectType = MesaUtilsBase.ParseInteger((string)chart.Attribute("type"), -1) });
                    return true;
                case "Get_ValidateAutoAllocations":
                    response.Add(ValidateAutoAllocations(Items<PaymentCreditDistribution>(request[0])));
                    return true;
                case "Set_SavePaymentDistributionAllocationsInBulk":
                    SaveAllocations(Items<PaymentCreditDistribution>(request[0]));
                    return true;
                case "Get_ValidateVendorBillAutoAllocations":
                    response.Add(ValidateBillAllocations(Items<VendorBillPaymentDistribution>(request[0])));
                    return true;
                case "Set_SaveVendorBillPaymentAllocations":
                    response.Add(SaveBillAllocations((VendorBillPaymentDistribution)request[0]));
                    return true;
                case "Get_GetVendorBillModelDetails":
                    // vendor bill id, entry fields, more entry fields, group payments.
                    response.Add(GetVendorBillModel(request[0].ParseGuid(), Items<GridColumn>(request[1]).Concat(Items<GridColumn>(request[2]))));
                    return true;
                case "Get_FieldValue":
                    // item id, object type, item type: the item's value of the field as lists show it (empty when no item of the type has the id).
                    ServerRecord holder = Find(request[0].ParseGuid(), request[1].ParseInteger(-1));
                    response.Add(holder == null ? string.Empty : Value(ShownValues(holder), request[2].ParseInteger(-1)));
                    return true;
                case "Crm_GetObjectTypeById":
                    // item id: its object type, 0 when no item has the id.
                    ServerRecord typed = Find(request[0].ParseGuid());
                    response.Add(typed == null ? 0 : typed.ObjectType);
                    return true;
                case "Set_ReplaceMultipleFields":
                    // result set, row count, object type, parent item, item type, value (empty: cleared), date: the field set on each item of the result set.
                    WorkbenchService.For(_data).SetFieldValues(string.Join(",", Records.ResultSet(request[0].ParseGuid())), request[2].ParseInteger(-1), request[4].ParseInteger(-1), request[5], session.User);
                    return true;
                case "Crm_UpdateLinkedObject":
                    // item, linked item, linked item's type.
                    UpdateLinkedObject(request[0].ParseGuid(), request[1].ParseGuid(), request[2].ParseInteger(-1));
                    return true;
                case "Set_EnsurePaymentCreditsInBalance":
                    // payment ids separated by commas, optionally billable field ids.
                    EnsurePaymentsInBalance(request[0].ParseString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => id.ParseGuid()));
                    return true;
                case "Get_FeeReceiptReportData":
                    response.Add((object)GetFeeReceipts((RevenueAndCommissionsReportFilter)request[0]));
                    return true;
                case "Crm_ObjectListRequest":
                    response.Add(ObjectList((ObjectListRequest)request[0]));
                    return true;
                case "Get_RunStoredQueryByQuery":
                    response.Add(RunStoredQuery((StoredQuery)request[0], out count));
                    response.Add(count);
                    return true;
                case "Get_GetObjectsByMergingResults":
                    // type, result sets, merge type, delete after merge.
                    response.Add(MergeResults(request[0].ParseInteger(-1), Items<object>(request[1]).Select(id => id.ParseGuid()).ToList(),
                        (MergeType)request[2].ParseInteger((int)MergeType.OR), request[3].ParseBoolean(true)));
                    return true;
            }
            response = null;
            return false;
        }
    }
}
