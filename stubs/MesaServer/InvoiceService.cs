// Stand-in for the product's server (stubs/MesaServer): the invoice and billing-code requests of the web
// app's library (006 Domain's BillingHelper, OnlinePaymentProcessor and REST client), on the items
// RecordService keeps and the invoices WebAppService builds from their entries: an invoice's model and
// its line items, a matter's unbilled entries (filtered by dates, user and matter, paged), the invoices of
// a matter (statement of account) and of a consolidated bill (69: the invoices related to it), billing
// history entries, the matter's payments that would pay off a prebill, the AR report's rows and a billable
// item's AR balance, entities added several at once, a time entry's rate and client and its rate source,
// the billing codes (31) and whether an entry uses one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Domain;
using Domain.DTOs;
using MesaUtilities;
using MesaUtilities.EntityFramework;
using MesaUtilities.InvoiceModels;
using Newtonsoft.Json.Linq;

namespace MesaServer
{
    public class InvoiceService
    {
        private static readonly ConditionalWeakTable<ServerData, InvoiceService> _services = new ConditionalWeakTable<ServerData, InvoiceService>();
        private readonly ServerData _data;
        private readonly object _sync = new object();
        /// <summary>Each time entry's rate source (Set_UpdateTimeEntryRateSource): its rate type and source rate table.</summary>
        private readonly Dictionary<Guid, KeyValuePair<BillingRateTypes, Guid>> _rateSources = new Dictionary<Guid, KeyValuePair<BillingRateTypes, Guid>>();

        public static InvoiceService For(ServerData data)
        {
            return _services.GetValue(data, d => new InvoiceService(d));
        }

        private InvoiceService(ServerData data)
        {
            _data = data;
        }

        private RecordService Records { get { return RecordService.For(_data); } }

        private WebAppService Billing { get { return WebAppService.For(_data); } }

        private static DateTime Date(ServerRecord record, int itemType)
        {
            return MesaUtilsBase.ParseDate(WebAppService.Value(record, itemType));
        }

        /// <summary>A date sent as text (empty: none, the date given).</summary>
        private static DateTime Date(object date, DateTime none)
        {
            return string.IsNullOrEmpty(date.ParseString()) ? none : MesaUtilsBase.ParseDate(date);
        }

        private ServerRecord Invoice(Guid invoiceId)
        {
            ServerRecord invoice = Records.Record(invoiceId);
            if (invoice.ObjectType != InvoiceFields.ObjectType)
                throw new InvalidOperationException("The item is not an invoice.");
            return invoice;
        }

        #region Entries

        /// <summary>The item to bill an entry is related to (an item of a billable type), or null.</summary>
        private ServerRecord Billable(ServerRecord entry)
        {
            return entry.Related.Select(id => Billing.Find(id)).FirstOrDefault(r => r != null && _data.BillableTypes.Contains(r.ObjectType));
        }

        /// <summary>The entries dated in the dates (empty: open), of the user and on the matter given (none: any), by date.</summary>
        private static List<ServerRecord> Filter(IEnumerable<ServerRecord> entries, object startDate, object endDate, object user, object matter)
        {
            DateTime from = Date(startDate, DateTime.MinValue), to = Date(endDate, DateTime.MaxValue);
            Guid userId = user.ParseGuid(), matterId = matter.ParseGuid();
            return entries.Where(e => Date(e, ProductLineItemFields.EntryDate) >= from && Date(e, ProductLineItemFields.EntryDate) <= to)
                .Where(e => userId == Guid.Empty || WebAppService.Id(e, ProductLineItemFields.User) == userId)
                .Where(e => matterId == Guid.Empty || e.Related.Contains(matterId))
                .OrderBy(e => Date(e, ProductLineItemFields.EntryDate)).ThenBy(e => e.Created).ToList();
        }

        /// <summary>An entry's line with its rate source.</summary>
        private LineItemModel LineItem(ServerRecord entry, Guid invoiceId, IEnumerable<GridColumn> fields)
        {
            LineItemModel line = Billing.LineItem(entry, invoiceId, fields);
            KeyValuePair<BillingRateTypes, Guid> source;
            lock (_sync)
                if (_rateSources.TryGetValue(entry.Id, out source))
                {
                    line.RateType = source.Key;
                    line.SourceRateTableId = source.Value;
                }
            return line;
        }

        /// <summary>The model with a page of the entries as its lines on the invoice given (start rows skipped, take rows; 0: the rest) and how many there are.</summary>
        private InvoiceModel Page(InvoiceModel model, List<ServerRecord> entries, Guid invoiceId, IEnumerable<GridColumn> fields, int start, int take)
        {
            model.TotalLineItemCount = entries.Count;
            model.LineItems = entries.Skip(Math.Max(0, start)).Take(take > 0 ? take : int.MaxValue).Select(e => LineItem(e, invoiceId, fields)).ToList();
            for (int i = 0; i < model.LineItems.Count; i++)
                model.LineItems[i].InvoicePos = Math.Max(0, start) + i + 1;
            return model;
        }

        /// <summary>Entries on no invoice, on the matter given, else on the invoice's matter, else on any item to bill.</summary>
        private List<ServerRecord> Unbilled(Guid invoiceId, Guid matterId)
        {
            if (matterId == Guid.Empty && invoiceId != Guid.Empty)
                matterId = WebAppService.Id(Invoice(invoiceId), InvoiceFields.Case);
            return Records.Records(ProductLineItemFields.ObjectType).Where(e => WebAppService.Value(e, ProductLineItemFields.Invoice) == string.Empty)
                .Where(e => matterId != Guid.Empty ? e.Related.Contains(matterId) : Billable(e) != null).ToList();
        }

        /// <summary>Billing history: the billable item's entries (none given: every billed item's) in the filter's dates, billed (on an invoice), unbilled or all.</summary>
        private List<ServerRecord> HistoryEntries(BillHistoryEntryFilter filter)
        {
            Guid billableId = filter.BillableId ?? Guid.Empty;
            return Filter(Records.Records(ProductLineItemFields.ObjectType).Where(e => billableId == Guid.Empty ? Billable(e) != null : e.Related.Contains(billableId))
                .Where(e => filter.BillEntrySettings == BillEntrySettings.All || (WebAppService.Value(e, ProductLineItemFields.Invoice) != string.Empty) == (filter.BillEntrySettings == BillEntrySettings.Billed)),
                filter.StartEntryDate, filter.EndEntryDate, null, null);
        }

        /// <summary>The rate of a user's time on an item with a billing code: the code's price; the item's client (a matter's client, a company also as the company).</summary>
        public TimeExpenseAdditionalInfo TimeExpenseInfo(Guid userId, Guid objectId, Guid productId)
        {
            ServerRecord product = Billing.Find(productId, ProductFields.ObjectType), item = Billing.Find(objectId);
            ServerRecord client = item == null ? null : item.ObjectType == MatterFields.ObjectType ? Billing.Find(WebAppService.Id(item, MatterFields.Client)) : item;
            bool priced = product != null && WebAppService.Value(product, ProductFields.Price) != string.Empty;
            return new TimeExpenseAdditionalInfo
            {
                BillingRate = priced ? WebAppService.Decimal(product, ProductFields.Price) : 0, RateType = priced ? BillingRateTypes.BillingCode : BillingRateTypes.None,
                StaffCategory = string.Empty, Client = client == null ? Guid.Empty : client.Id,
                Company = client != null && client.ObjectType == CompanyFields.ObjectType ? client.Id : Guid.Empty
            };
        }

        public void UpdateRateSource(Guid entryId, BillingRateTypes rateType, Guid sourceRateTableId)
        {
            if (Records.Record(entryId).ObjectType != ProductLineItemFields.ObjectType)
                throw new InvalidOperationException("The item is not a time or expense entry.");
            lock (_sync)
                _rateSources[entryId] = new KeyValuePair<BillingRateTypes, Guid>(rateType, sourceRateTableId);
        }

        #endregion

        #region Invoices of a matter, a consolidated bill and the AR report

        /// <summary>An invoice as statements list it: its totals, payments and balance as they stand, its matter and the matter's client.</summary>
        private MesaUtilities.Invoice Summary(ServerRecord invoice)
        {
            InvoiceModel model = Billing.GetInvoiceModel(invoice.Id, new GridColumn[0], new GridColumn[0]);
            ServerRecord matter = Billing.Find(model.Case, MatterFields.ObjectType);
            ServerRecord client = matter == null ? null : Billing.Find(WebAppService.Id(matter, MatterFields.Client));
            DateTime issued = Date(invoice, InvoiceFields.IssueDate);
            return new MesaUtilities.Invoice
            {
                InvoiceId = invoice.Id, InvoiceName = invoice.Name, InvoiceNumber = model.InvoiceNumber, IssueDate = issued == DateTime.MinValue ? (DateTime?)null : issued,
                Status = WebAppService.Value(invoice, InvoiceFields.Status), TotalAmount = model.InvoiceTotal, PaymentsAmount = model.InvoiceTotal - model.Balance, Balance = model.Balance,
                MatterId = matter == null ? (Guid?)null : matter.Id, MatterName = matter == null ? null : matter.Name,
                ClientCompanyId = client == null ? (Guid?)null : client.Id, ClientCompanyName = client == null ? null : client.Name,
                Age = issued == DateTime.MinValue ? 0 : Math.Max(0, (DateTime.Today - issued).Days), IsPosted = MesaUtilsBase.ParseBoolean(WebAppService.Value(invoice, InvoiceFields.IsPosted), false),
                FeeTotal = model.TimeTotalAmount, ExpenseTotal = model.ExpenseTotalAmount
            };
        }

        /// <summary>A matter's invoices by issue date: with a balance or without (null: both), only posted ones when prebills are left out.</summary>
        public List<MesaUtilities.Invoice> InvoicesByMatter(Guid matterId, bool? hasBalance, bool noPrebills)
        {
            return Records.Records(InvoiceFields.ObjectType).Where(i => WebAppService.Id(i, InvoiceFields.Case) == matterId).Select(Summary)
                .Where(i => hasBalance == null || (i.Balance != 0) == hasBalance.Value).Where(i => !noPrebills || i.IsPosted)
                .OrderBy(i => i.IssueDate).ToList();
        }

        /// <summary>The invoices related to the consolidated bills (ids separated by commas).</summary>
        public List<MesaUtilities.Invoice> InvoicesByConsolidatedBill(string consolidatedBillIds)
        {
            List<Guid> bills = (consolidatedBillIds ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => id.Trim().ParseGuid()).ToList();
            return Records.Records(InvoiceFields.ObjectType).Where(i => bills.Any(i.Related.Contains)).Select(Summary).OrderBy(i => i.IssueDate).ToList();
        }

        /// <summary>A consolidated bill's stored values with its payments, credits and balance: those of its invoices as they stand, added up.</summary>
        internal Dictionary<int, string> ConsolidatedBillValues(ServerRecord bill)
        {
            List<Dictionary<int, string>> invoices = Records.Records(InvoiceFields.ObjectType).Where(i => i.Related.Contains(bill.Id)).Select(Billing.InvoiceValues).ToList();
            Func<int, string> sum = item => invoices.Sum(v => MesaUtilsBase.ParseDecimal(v[item])).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return new Dictionary<int, string>(bill.Values) { [ConsolidatedBillFields.Payments] = sum(InvoiceFields.Payments),
                [ConsolidatedBillFields.Credits] = sum(InvoiceFields.Credits), [ConsolidatedBillFields.Balance] = sum(InvoiceFields.Balance) };
        }

        /// <summary>The item a payment is for (the PaymentSettings billable field).</summary>
        private Guid PaymentBillable(ServerRecord payment)
        {
            return WebAppService.Id(payment, ((PaymentSettings)Billing.GetSettings(typeof(PaymentSettings).AssemblyQualifiedName)).BillableObjectFieldId);
        }

        /// <summary>
        /// What a payment's distributions do not hold, less what refunds give back of its unapplied parts (a part's amount less its
        /// distributions and its balance, as PaymentService counts them); with an end date, only the distributions applied and the refunds dated by then.
        /// </summary>
        private decimal Unapplied(ServerRecord payment, DateTime? end = null)
        {
            return WebAppService.Decimal(payment, PaymentFields.Amount) - Billing.Distributions(d => WebAppService.Id(d, PaymentDistributionFields.Payment) == payment.Id
                && (end == null || Date(d, PaymentDistributionFields.DistributionDate) <= end)).Sum(d => WebAppService.Decimal(d, PaymentDistributionFields.Amount))
                - PaymentService.For(_data).GetUnallocated(payment.Id, Guid.Empty, Guid.Empty, end).Sum(u => u.Amount - u.Distributions.Sum(d => d.Amount) - u.Balance);
        }

        /// <summary>The balances of a billable item's invoices less what its payments leave unapplied.</summary>
        public decimal BillableArBalance(Guid billableId)
        {
            return Records.Records(InvoiceFields.ObjectType).Where(i => WebAppService.Id(i, InvoiceFields.Case) == billableId)
                .Sum(i => Billing.GetInvoiceModel(i.Id, new GridColumn[0], new GridColumn[0]).Balance)
                - Records.Records(PaymentFields.ObjectType).Where(p => PaymentBillable(p) == billableId).Sum(p => Unapplied(p));
        }

        /// <summary>
        /// What the matter's payments received by the issue date (none: any) and not yet applied would pay of a
        /// prebill's balance, oldest first.
        /// </summary>
        public InvoiceModel PossiblePrebillPayoff(Guid invoiceId, string issueDate, decimal balance)
        {
            Guid matterId = WebAppService.Id(Invoice(invoiceId), InvoiceFields.Case);
            DateTime issued = Date(issueDate, DateTime.MaxValue);
            InvoiceModel payoff = new InvoiceModel { InvoiceId = invoiceId, Case = matterId };
            foreach (ServerRecord payment in Records.Records(PaymentFields.ObjectType).Where(p => matterId != Guid.Empty && PaymentBillable(p) == matterId && Date(p, PaymentFields.DateReceived) <= issued)
                .OrderBy(p => Date(p, PaymentFields.DateReceived)))
            {
                decimal amount = Math.Min(balance, Unapplied(payment));
                if (amount <= 0)
                    continue;
                payoff.PossiblePaymentRecords.Add(new PaymentCreditModel { PaymentId = payment.Id, InvoiceId = invoiceId, DateReceived = Date(payment, PaymentFields.DateReceived),
                    Amount = amount, Notes = WebAppService.Value(payment, PaymentFields.Notes) });
                balance -= amount;
            }
            return payoff;
        }

        /// <summary>
        /// A page (1-based) of the AR report over the invoices and payments of a result set, as they stood at the end date (empty:
        /// today): each invoice issued by then with what the payments received by then leave of it, each payment received by
        /// then with what it leaves unapplied; none with nothing left. A row is under its matter, in the Client view under the
        /// matter's client (the payment client type 4: the invoice's bill-to contact, the payment's contact).
        /// </summary>
        public ARReportPartialData ARReport(Guid resultSetId, int startIndex, int pageSize, int paymentClientType, string viewMode, string endDate)
        {
            DateTime end = Date(endDate, DateTime.Today);
            bool byClient = viewMode == "Client", byContact = paymentClientType == ContactFields.ObjectType;
            Func<Guid, Guid> client = matterId =>
            {
                ServerRecord matter = Billing.Find(matterId, MatterFields.ObjectType);
                return matter == null ? Guid.Empty : WebAppService.Id(matter, MatterFields.Client);
            };
            List<ARReportPartialRow> rows = new List<ARReportPartialRow>();
            foreach (ServerRecord item in Records.ResultSet(resultSetId).Select(id => Billing.Find(id)).Where(r => r != null))
            {
                if (item.ObjectType == InvoiceFields.ObjectType && Date(item, InvoiceFields.IssueDate) <= end)
                {
                    Guid matterId = WebAppService.Id(item, InvoiceFields.Case);
                    Func<ServerRecord, DateTime> received = p => p == null ? DateTime.MinValue : Date(p, p.ObjectType == CreditFields.ObjectType ? CreditFields.DateIssued : PaymentFields.DateReceived);
                    decimal paid = Billing.Distributions(d => WebAppService.Id(d, WebAppService.Item(d, PaymentDistributionFields.Invoice)) == item.Id)
                        .Where(d => received(Billing.Find(WebAppService.Id(d, WebAppService.Item(d, PaymentDistributionFields.Payment)))) <= end).Sum(d => WebAppService.Decimal(d, WebAppService.Item(d, PaymentDistributionFields.Amount)));
                    rows.Add(new ARReportPartialRow { InvoicePaymentId = item.Id, InvoicePaymentType = InvoiceFields.ObjectType, Name = item.Name, RelatedDate = Date(item, InvoiceFields.IssueDate),
                        Balance = Billing.GetInvoiceModel(item.Id, new GridColumn[0], new GridColumn[0]).InvoiceTotal - paid,
                        UniqueId = !byClient ? matterId : byContact ? WebAppService.Id(item, InvoiceFields.BillToContact) : client(matterId) });
                }
                else if (item.ObjectType == PaymentFields.ObjectType && Date(item, PaymentFields.DateReceived) <= end)
                {
                    Guid matterId = PaymentBillable(item);
                    Guid payer = WebAppService.Id(item, byContact ? PaymentFields.Contact : PaymentFields.Company);
                    rows.Add(new ARReportPartialRow { InvoicePaymentId = item.Id, InvoicePaymentType = PaymentFields.ObjectType, IsPayment = true, Name = item.Name,
                        RelatedDate = Date(item, PaymentFields.DateReceived), Balance = Unapplied(item, end), UniqueId = !byClient ? matterId : payer != Guid.Empty ? payer : client(matterId) });
                }
            }
            rows = rows.Where(r => r.Balance != 0).ToList();
            rows.ForEach(r => { r.DaysDiff = (end.Date - r.RelatedDate.Date).Days; r.Originators = string.Empty; });
            return new ARReportPartialData { Rows = rows.Skip(Math.Max(0, startIndex - 1)).Take(pageSize > 0 ? pageSize : int.MaxValue).ToList() };
        }

        #endregion

        #region Billing codes and entities

        /// <summary>A kind kept as its number or its description ("Time", "Hard Cost"), -1 for none.</summary>
        private static int Kind<T>(string value) where T : struct
        {
            int number;
            return int.TryParse(value, out number) ? number : Enum.GetValues(typeof(T)).Cast<Enum>().Where(k => MesaUtilsBase.GetEnumDescription(k) == value)
                .Select(k => Convert.ToInt32(k)).DefaultIfEmpty(-1).First();
        }

        private CBKeyValuePair Account(ServerRecord product, int itemType)
        {
            int accountId = MesaUtilsBase.ParseInteger(WebAppService.Value(product, itemType), 0);
            AccountModel account = Billing.Entities<AccountModel>().FirstOrDefault(a => a.AccountId == accountId);
            return account == null ? null : new CBKeyValuePair(account.AccountId.ToString(), account.AccountName);
        }

        /// <summary>The active billing codes of the category, product type and expense type given (-1: any), by name.</summary>
        public List<ProductModel> BillingProducts(int category, int productType, int expenseType)
        {
            return Records.Records(ProductFields.ObjectType).Where(p => !p.Inactive).Select(p => new ProductModel
            {
                ObjectId = p.Id, Name = p.Name, Description = WebAppService.Value(p, ProductFields.Description), Price = WebAppService.Decimal(p, ProductFields.Price),
                IsTaxable = MesaUtilsBase.ParseBoolean(WebAppService.Value(p, ProductFields.IsTaxable), false), ProductType = Kind<ProductTypes>(WebAppService.Value(p, ProductFields.ProductType)),
                ExpenseType = WebAppService.Value(p, ProductFields.ExpenseType) == string.Empty ? (int?)null : Kind<ProductExpenseTypes>(WebAppService.Value(p, ProductFields.ExpenseType)),
                Category = WebAppService.Value(p, 2) == string.Empty ? (int?)null : MesaUtilsBase.ParseInteger(WebAppService.Value(p, 2), 0),
                LEDESCode = WebAppService.Value(p, ProductFields.LEDESCode), IncomeAccount = Account(p, ProductFields.IncomeAcctId), ExpenseAccount = Account(p, ProductFields.ExpenseAcctId)
            }).Where(p => (category < 0 || p.Category == category) && (productType < 0 || p.ProductType == productType) && (expenseType < 0 || p.ExpenseType == expenseType))
            .OrderBy(p => p.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
        }

        /// <summary>A billing code is in use once an entry names it.</summary>
        public bool BillingCodeInUse(Guid productId)
        {
            return Records.Records(ProductLineItemFields.ObjectType).Any(e => WebAppService.Id(e, ProductLineItemFields.Product) == productId);
        }

        /// <summary>Each entity added as a new one; checking for existing ones, one equal to a kept one (but for its id) is that one.</summary>
        public IEntityObject[] AddEntities(IEnumerable<IEntityObject> entities, bool checkForExisting)
        {
            Func<IEntityObject, JObject> content = e =>
            {
                JObject json = JObject.FromObject(e);
                json.Remove("id");
                return json;
            };
            return entities.Select(e =>
            {
                IEntityObject kept = !checkForExisting ? null : ((System.Collections.IEnumerable)typeof(WebAppService).GetMethod("Entities").MakeGenericMethod(e.GetType()).Invoke(Billing, null))
                    .Cast<IEntityObject>().FirstOrDefault(k => JToken.DeepEquals(content(k), content(e)));
                return kept ?? Billing.SaveEntity(e);
            }).ToArray();
        }

        #endregion

        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            switch (request.RequestMethod)
            {
                case "Get_GetBasicInvoiceModel":
                    // invoice id.
                    response.Add(Billing.GetInvoiceModel(request[0].ParseGuid(), new GridColumn[0], new GridColumn[0]));
                    return true;
                case "Get_GetInvoiceLineItems":
                    // invoice id, start and end date, user, matter, entry fields, more entry fields, rows to skip, rows to take: the invoice with its totals and a page of its lines.
                    IEnumerable<GridColumn> fields = WebAppService.Items<GridColumn>(request[5]).Concat(WebAppService.Items<GridColumn>(request[6])).ToList();
                    InvoiceModel invoice = Billing.GetInvoiceModel(request[0].ParseGuid(), fields, new GridColumn[0]);
                    response.Add(Page(invoice, Filter(Billing.InvoiceEntries(Records.Record(invoice.InvoiceId)), request[1], request[2], request[3], request[4]), invoice.InvoiceId, fields, request[7].ParseInteger(0), request[8].ParseInteger(0)));
                    return true;
                case "Get_GetUnbilledLineItems":
                    // invoice id (may be null), start and end date, user, matter, entry fields, more entry fields, rows to skip, rows to take.
                    IEnumerable<GridColumn> unbilledFields = WebAppService.Items<GridColumn>(request[5]).Concat(WebAppService.Items<GridColumn>(request[6])).ToList();
                    response.Add(Page(new InvoiceModel { InvoiceId = request[0].ParseGuid(), InvoiceGridSettings = new InvoiceGridSettings() },
                        Filter(Unbilled(request[0].ParseGuid(), request[4].ParseGuid()), request[1], request[2], request[3], request[4]), Guid.Empty, unbilledFields, request[7].ParseInteger(0), request[8].ParseInteger(0)));
                    return true;
                case "GetInvoicesByMatter":
                    // matter id, has balance (null: any), no prebills.
                    response.Add((object)InvoicesByMatter(request[0].ParseGuid(), request[1] == null ? (bool?)null : request[1].ParseBoolean(false), request[2].ParseBoolean(false)).ToArray());
                    return true;
                case "Get_GetInvoicesByConsolidatedBill":
                    // consolidated bill ids separated by commas.
                    response.Add((object)InvoicesByConsolidatedBill(request[0].ParseString()).ToArray());
                    return true;
                case "GetBillingHistoryEntries":
                    // filter, entry fields, more entry fields, first row (1-based), rows: the page's lines, the row count, the next first row and the row count (where paging ends).
                    List<ServerRecord> history = HistoryEntries((BillHistoryEntryFilter)request[0]);
                    int first = Math.Max(1, request[3].ParseInteger(1)), rows = request[4].ParseInteger(0);
                    IEnumerable<GridColumn> historyFields = WebAppService.Items<GridColumn>(request[1]).Concat(WebAppService.Items<GridColumn>(request[2])).ToList();
                    LineItemModel[] lines = history.Skip(first - 1).Take(rows > 0 ? rows : int.MaxValue).Select(e => LineItem(e, WebAppService.Id(e, ProductLineItemFields.Invoice), historyFields)).ToArray();
                    response.Add((object)lines);
                    response.Add(history.Count);
                    response.Add(first + lines.Length);
                    response.Add(history.Count);
                    return true;
                case "Get_GeneratePossiblePrebillPayoff":
                    // invoice id, issue date, balance.
                    response.Add(PossiblePrebillPayoff(request[0].ParseGuid(), request[1].ParseString(), request[2].ParseDecimal()));
                    return true;
                case "Get_GetARReportData":
                    // result set of invoices and payments, first row (1-based), rows, payment client type, view mode, end date.
                    response.Add(ARReport(request[0].ParseGuid(), request[1].ParseInteger(1), request[2].ParseInteger(0), request[3].ParseInteger(-1), request[4].ParseString(), request[5].ParseString()));
                    return true;
                case "Get_GetBillableArBalance":
                    // billable item id.
                    response.Add(BillableArBalance(request[0].ParseGuid()));
                    return true;
                case "Set_AddMultipleEntities":
                    // entities, check for existing ones.
                    response.Add((object)AddEntities(WebAppService.Items<IEntityObject>(request[0]), request[1].ParseBoolean(false)).Cast<object>().ToArray());
                    return true;
                case "Crm_GetTimeExpenseAddlInfo":
                    // user, billed item, billing code, entry date.
                    response.Add(TimeExpenseInfo(request[0].ParseGuid(), request[1].ParseGuid(), request[2].ParseGuid()));
                    return true;
                case "Set_UpdateTimeEntryRateSource":
                    // entry id, rate type, source rate table.
                    UpdateRateSource(request[0].ParseGuid(), (BillingRateTypes)request[1].ParseInteger(0), request[2].ParseGuid());
                    return true;
                case "Get_GetBillingProducts":
                    // category, product type, expense type (-1: any), with whether each is in use (ProductModel carries no such flag).
                    response.Add((object)BillingProducts(request[0].ParseInteger(-1), request[1].ParseInteger(-1), request[2].ParseInteger(-1)).ToArray());
                    return true;
                case "Get_BillingCodeInUse":
                    // billing code id.
                    response.Add(BillingCodeInUse(request[0].ParseGuid()));
                    return true;
            }
            response = null;
            return false;
        }
    }
}
