// Stand-in for the product's server (stubs/MesaServer): the payment and refund requests of the web app's library
// (006 Domain's BillingHelper, OnlinePaymentProcessor and REST client), on the payments (48), credits (47), their
// distributions (33, 50), refunds (51) and refund distributions (52) that RecordService keeps: a new payment with the
// invoices it can pay, a payment or credit read back with its distributions (allocated to fees, expenses and tax, as
// WebAppService splits them) and its unapplied parts, the unapplied parts of payments kept here (each lowered by the
// distributions made from it and the refund distributions that refund it), the default prepaid account
// (UnallocatedFeesReceivedAccountId), a journal entry line's deposit, and a refund (new or saved) with the
// unapplied parts it can refund.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Domain;
using MesaUtilities;
using Newtonsoft.Json;
using static MesaServer.WebAppService;

namespace MesaServer
{
    public class PaymentService
    {
        private const int RefundDistributionType = RefundDistributionFields.ObjectType;
        private static readonly ConditionalWeakTable<ServerData, PaymentService> _services = new ConditionalWeakTable<ServerData, PaymentService>();

        private readonly ServerData _data;
        private readonly object _sync = new object();
        /// <summary>The unapplied parts of payments and credits as saved, by their number.</summary>
        private readonly Dictionary<int, PaymentUnallocated> _unallocated = new Dictionary<int, PaymentUnallocated>();
        /// <summary>The unapplied part each payment or credit distribution was made from, by distribution id.</summary>
        private readonly Dictionary<Guid, int> _distributedFrom = new Dictionary<Guid, int>();
        /// <summary>The deposit of each journal entry line a deposit names (the stand-in keeps no journal entries of its own), by line id.</summary>
        private readonly Dictionary<Guid, Guid> _journalLineDeposits = new Dictionary<Guid, Guid>();

        /// <summary>The one payment store of a ServerData.</summary>
        public static PaymentService For(ServerData data)
        {
            return _services.GetValue(data, d => new PaymentService(d));
        }

        private PaymentService(ServerData data)
        {
            _data = data;
        }

        private RecordService Records { get { return RecordService.For(_data); } }

        private WebAppService Billing { get { return WebAppService.For(_data); } }

        private PaymentSettings Settings { get { return (PaymentSettings)Billing.GetSettings(typeof(PaymentSettings).AssemblyQualifiedName); } }

        private string Name(Guid id)
        {
            ServerRecord record = Billing.Find(id);
            return record == null ? string.Empty : record.Name;
        }

        #region Payments and credits

        /// <summary>A payment's or a credit's matter: the billable field given, else the one PaymentSettings names.</summary>
        private Guid Billable(ServerRecord payment, int billableField = 0)
        {
            bool credit = payment.ObjectType == CreditFields.ObjectType;
            return Id(payment, billableField > 0 ? billableField : credit ? Settings.CreditBillableObjectFieldId : Settings.BillableObjectFieldId);
        }

        /// <summary>A payment's or a credit's client: its company, else its contact.</summary>
        private static Guid Client(ServerRecord payment)
        {
            Guid company = Id(payment, PaymentFields.Company);
            return company != Guid.Empty ? company : Id(payment, PaymentFields.Contact);
        }

        private static string PaymentType(ServerRecord payment)
        {
            return Value(payment, payment.ObjectType == CreditFields.ObjectType ? CreditFields.CreditType : PaymentFields.PaymentType);
        }

        /// <summary>The open invoices (balance above zero) of a matter, or of a client's matters, oldest first.</summary>
        private List<PaymentInvoice> OpenInvoices(Guid ownerId)
        {
            return Records.Records(InvoiceFields.ObjectType).Where(i =>
                {
                    ServerRecord matter = Billing.Find(Id(i, InvoiceFields.Case), MatterFields.ObjectType);
                    return ownerId != Guid.Empty && matter != null && (matter.Id == ownerId || Id(matter, MatterFields.Client) == ownerId);
                })
                .Select(i => new PaymentInvoice { Id = i.Id, IsPosted = MesaUtilsBase.ParseBoolean(Value(i, InvoiceFields.IsPosted), false),
                    IssueDate = MesaUtilsBase.ParseDate(Value(i, InvoiceFields.IssueDate)), AmountBalance = Billing.GetInvoiceModel(i.Id, new GridColumn[0], new GridColumn[0]).Balance })
                .Where(i => i.AmountBalance > 0).OrderBy(i => i.IssueDate).ToList();
        }

        /// <summary>A new payment or credit of a matter or a client, dated today, with the invoices it can pay and the PaymentAccountId account (none: Undeposited Funds, -1).</summary>
        public PaymentCredit NewPayment(Guid ownerId, bool isCredit)
        {
            ServerRecord owner = Records.Record(ownerId);
            int account = Billing.StoredAccountSetting(DefaultAccountSettings.PaymentAccountId);
            return new PaymentCredit
            {
                IsCredit = isCredit, DateReceived = DateTime.Today, AccountId = account != 0 ? account : -1, TrustBankTransferId = Guid.Empty,
                BillableObjectId = owner.ObjectType == MatterFields.ObjectType ? owner.Id : Guid.Empty, ClientId = owner.ObjectType == MatterFields.ObjectType ? Id(owner, MatterFields.Client) : owner.Id,
                Invoices = OpenInvoices(ownerId)
            };
        }

        /// <summary>A payment's or a credit's distribution with its parts (fees, expenses, tax) as allocations, and the unapplied part it was made from.</summary>
        private PaymentCreditDistribution Distribution(ServerRecord d)
        {
            int made;
            Guid invoiceId = Id(d, Item(d, PaymentDistributionFields.Invoice));
            return new PaymentCreditDistribution
            {
                Id = d.Id, IsCredit = d.ObjectType == CreditDistributionFields.ObjectType, PaymentCreditId = Id(d, Item(d, PaymentDistributionFields.Payment)), InvoiceId = invoiceId,
                BillableId = Id(d, Item(d, (int)CBBillingPaymentDistributionField.BillingPaymentDistribution_LinkedClient)), Amount = Decimal(d, Item(d, PaymentDistributionFields.Amount)),
                DistributionDate = MesaUtilsBase.ParseDate(Value(d, Item(d, PaymentDistributionFields.DistributionDate))),
                PaymentUnallocatedId = _distributedFrom.TryGetValue(d.Id, out made) ? made : (int?)null, TaxAllocation = Decimal(d, Item(d, PaymentDistributionFields.TaxTotal)),
                Allocations = new[] { new { Category = AllocationCategory.Fee, Item = PaymentDistributionFields.FeeTotal }, new { Category = AllocationCategory.Expense, Item = PaymentDistributionFields.ExpenseTotal },
                    new { Category = AllocationCategory.Tax, Item = PaymentDistributionFields.TaxTotal } }.Where(p => Decimal(d, Item(d, p.Item)) != 0)
                    .Select(p => new PaymentDistributionAllocation { PaymentDistributionId = d.Id, AllocationCategory = p.Category, AllocationType = (int)p.Category, SourceId = invoiceId,
                        Amount = Decimal(d, Item(d, p.Item)) }).ToList()
            };
        }

        /// <summary>
        /// A saved payment or credit: its fields, its distributions (those not made from an unapplied part) and its
        /// unapplied parts; trust payments are those carrying a trust transaction, else the category is the type's name.
        /// </summary>
        public PaymentCredit GetPayment(Guid id, int billableField)
        {
            ServerRecord payment = Records.Record(id);
            bool credit = payment.ObjectType == CreditFields.ObjectType;
            if (!credit && payment.ObjectType != PaymentFields.ObjectType)
                throw new InvalidOperationException("The item is not a payment or a credit.");
            PaymentTypeCategories category;
            Guid transaction = Id(payment, PaymentFields.Transaction);
            PaymentCredit model = new PaymentCredit
            {
                Id = id, IsCredit = credit, Amount = Decimal(payment, credit ? CreditFields.Amount : PaymentFields.Amount),
                DateReceived = MesaUtilsBase.ParseDate(Value(payment, credit ? CreditFields.DateIssued : PaymentFields.DateReceived)),
                PaymentCreditType = PaymentType(payment), ReferenceNumber = Value(payment, credit ? CreditFields.ReferenceNumber : PaymentFields.ReferenceNumber),
                PaymentCreditTypeCategory = transaction != Guid.Empty ? PaymentTypeCategories.TrustAccount
                    : Enum.TryParse(PaymentType(payment).Replace(" ", string.Empty), true, out category) ? category : PaymentTypeCategories.Other,
                Notes = Value(payment, PaymentFields.Notes), AccountId = credit ? -999 : MesaUtilsBase.ParseInteger(Value(payment, PaymentFields.Account), -999),
                ClientId = Client(payment), BillableObjectId = Billable(payment, billableField), TransactionId = transaction, IsTrustAccount = transaction != Guid.Empty,
                DepositId = Id(payment, PaymentFields.Deposit), IsDeposited = Id(payment, PaymentFields.Deposit) != Guid.Empty, ReversalId = Id(payment, PaymentFields.Reversal),
                TrustBankTransferId = Guid.Empty
            };
            lock (_sync)
            {
                model.Distributions = Billing.Distributions(d => Id(d, Item(d, PaymentDistributionFields.Payment)) == id && !_distributedFrom.ContainsKey(d.Id)).Select(Distribution).ToList();
                model.PaymentsUnallocated = _unallocated.Values.Where(u => u.PaymentId == id).OrderBy(u => u.Id).Select(u => Unallocated(u, null)).ToList();
            }
            model.TotalPrepaidAmount = model.PaymentsUnallocated.Sum(u => u.Amount);
            model.Invoices = OpenInvoices(model.BillableObjectId != Guid.Empty ? model.BillableObjectId : model.ClientId);
            return model;
        }

        /// <summary>A payment or credit holding an unapplied part.</summary>
        public CBObjectData PaymentOfUnallocated(int unallocatedId)
        {
            PaymentUnallocated part;
            lock (_sync)
                if (!_unallocated.TryGetValue(unallocatedId, out part))
                    throw new InvalidOperationException(string.Format("The unapplied payment {0} does not exist.", unallocatedId));
            return ObjectData(Records.Record(part.PaymentId));
        }

        #endregion

        #region Unapplied parts

        /// <summary>
        /// An unapplied part as it stands: the distributions made from it, and its balance (its amount less those
        /// distributions and what refund distributions refund of it; with an end date, only by refunds dated by then).
        /// </summary>
        private PaymentUnallocated Unallocated(PaymentUnallocated saved, DateTime? end)
        {
            PaymentUnallocated part = JsonConvert.DeserializeObject<PaymentUnallocated>(JsonConvert.SerializeObject(saved));
            List<ServerRecord> refunds = Records.Records(RefundDistributionType).Where(r => MesaUtilsBase.ParseInteger(Value(r, RefundDistributionFields.UnallocatedId), 0) == saved.Id
                && (end == null || !(Billing.Find(Id(r, RefundDistributionFields.Refund), RefundFields.ObjectType) is ServerRecord refund
                    && MesaUtilsBase.ParseDate(Value(refund, RefundFields.RefundDate)) > end))).ToList();
            ServerRecord payment = Records.Records(PaymentFields.ObjectType).Concat(Records.Records(CreditFields.ObjectType)).FirstOrDefault(p => p.Id == saved.PaymentId);
            int made;
            part.Distributions = Billing.Distributions(d => _distributedFrom.TryGetValue(d.Id, out made) && made == saved.Id).Select(Distribution).ToList();
            part.IsCredit = payment != null && payment.ObjectType == CreditFields.ObjectType;
            part.IsRefunded = refunds.Count > 0;
            part.Balance = part.Amount - part.Distributions.Sum(d => d.Amount) - refunds.Sum(r => Decimal(r, RefundDistributionFields.Amount));
            return part;
        }

        /// <summary>Whether an unapplied part is held for the item: its payment's matter or client, or the item it is held on.</summary>
        private bool HeldFor(PaymentUnallocated part, Guid itemId)
        {
            ServerRecord payment = Records.Records(PaymentFields.ObjectType).Concat(Records.Records(CreditFields.ObjectType)).FirstOrDefault(p => p.Id == part.PaymentId);
            return part.ObjectId == itemId || part.TrustMatterId == itemId || (payment != null && (Billable(payment) == itemId || Client(payment) == itemId));
        }

        /// <summary>
        /// The unapplied parts of a payment or credit (or of those distributed to an invoice, when the id is an
        /// invoice's), of a client and of a matter; a filter left empty holds for every part. With an end date, each as it stood then.
        /// </summary>
        public PaymentUnallocated[] GetUnallocated(Guid paymentId, Guid clientId, Guid matterId, DateTime? end = null)
        {
            ServerRecord invoice = paymentId == Guid.Empty ? null : Billing.Find(paymentId, InvoiceFields.ObjectType);
            HashSet<Guid> payments = invoice == null ? new HashSet<Guid> { paymentId }
                : new HashSet<Guid>(Billing.Distributions(d => Id(d, Item(d, PaymentDistributionFields.Invoice)) == invoice.Id).Select(d => Id(d, Item(d, PaymentDistributionFields.Payment))));
            lock (_sync)
                return _unallocated.Values.Where(u => (paymentId == Guid.Empty || payments.Contains(u.PaymentId)) && (clientId == Guid.Empty || HeldFor(u, clientId))
                    && (matterId == Guid.Empty || HeldFor(u, matterId))).OrderBy(u => u.Id).Select(u => Unallocated(u, end)).ToArray();
        }

        /// <summary>
        /// Adds each unapplied part without a number (the next one) or replaces it; one sent only to update its
        /// prepaid account (UpdatePrepaidAccountId) changes that alone. Recalculating sets the payments' balances.
        /// </summary>
        public void SaveUnallocated(IEnumerable<PaymentUnallocated> parts, bool recalcPayments)
        {
            List<Guid> payments = new List<Guid>();
            lock (_sync)
            {
                foreach (PaymentUnallocated part in parts)
                {
                    PaymentUnallocated saved;
                    if (part.Id != null && part.UpdatePrepaidAccountId && _unallocated.TryGetValue(part.Id.Value, out saved))
                    {
                        saved.AccountId = part.AccountId;
                        payments.Add(saved.PaymentId);
                        continue;
                    }
                    if (part.Id == null)
                        part.Id = _unallocated.Count == 0 ? 1 : _unallocated.Keys.Max() + 1;
                    part.Distributions = new List<PaymentCreditDistribution>();
                    _unallocated[part.Id.Value] = part;
                    payments.Add(part.PaymentId);
                }
            }
            if (recalcPayments)
                Billing.EnsurePaymentsInBalance(payments.Distinct());
        }

        /// <summary>Removes an unapplied part; the distributions made from it are no longer counted against it.</summary>
        public void DeleteUnallocated(int unallocatedId)
        {
            lock (_sync)
            {
                _unallocated.Remove(unallocatedId);
                foreach (Guid distribution in _distributedFrom.Where(d => d.Value == unallocatedId).Select(d => d.Key).ToList())
                    _distributedFrom.Remove(distribution);
            }
        }

        /// <summary>A saved distribution is made from an unapplied part, which it then lowers.</summary>
        public void SetDistributedFrom(Guid distributionId, int unallocatedId)
        {
            Records.Record(distributionId); // the distribution must exist
            lock (_sync)
            {
                if (!_unallocated.ContainsKey(unallocatedId))
                    throw new InvalidOperationException(string.Format("The unapplied payment {0} does not exist.", unallocatedId));
                _distributedFrom[distributionId] = unallocatedId;
            }
        }

        /// <summary>The prepaid account of a matter or client: the UnallocatedFeesReceivedAccountId account (the stand-in keeps none per item), -1 for none.</summary>
        public int DefaultPrepaidAccount(Guid itemId)
        {
            Records.Record(itemId); // the item must exist
            int account = Billing.StoredAccountSetting(DefaultAccountSettings.UnallocatedFeesReceivedAccountId);
            return account != 0 ? account : -1;
        }

        #endregion

        #region Refunds

        /// <summary>An unapplied part as a refund can take it, with what the refund given already refunds of it.</summary>
        private RefundPayment RefundPayment(PaymentUnallocated part, Guid refundId)
        {
            ServerRecord payment = Records.Record(part.PaymentId);
            ServerRecord distribution = Records.Records(RefundDistributionType).FirstOrDefault(r => refundId != Guid.Empty && Id(r, RefundDistributionFields.Refund) == refundId
                && MesaUtilsBase.ParseInteger(Value(r, RefundDistributionFields.UnallocatedId), 0) == part.Id);
            decimal refunded = distribution == null ? 0 : Decimal(distribution, RefundDistributionFields.Amount);
            return new RefundPayment
            {
                PaymentId = part.PaymentId, UnallocatedId = part.Id.Value, PrepaidAccountId = part.AccountId ?? -1, RefundId = refundId, IsCredit = part.IsCredit,
                PaymentClass = part.IsCredit ? CBPaymentClass.CREDIT : CBPaymentClass.PAYMENT, PaymentType = PaymentType(payment), PaymentTypeDescription = PaymentType(payment),
                ObjectType = part.ObjectType, BillableObjectId = Billable(payment), BillableObjectName = Name(Billable(payment)), ClientId = Client(payment), ClientName = Name(Client(payment)),
                PaymentDate = part.EntryDate, PaymentTotalAmount = part.Amount, PaymentApplied = part.Amount - part.Balance, PaymentAppliedToRefund = refunded,
                RefundDistributionId = distribution == null ? (Guid?)null : distribution.Id, PostedInvoice = distribution == null ? Guid.Empty : Id(distribution, RefundDistributionFields.PostedInvoice)
            };
        }

        /// <summary>A new refund of a matter or a client, dated today, with the unapplied parts held for it that are left to refund.</summary>
        public Refund NewRefund(Guid ownerId)
        {
            ServerRecord owner = Records.Record(ownerId);
            Refund refund = new Refund { RefundDate = DateTime.Today, AccountId = -999,
                BillableObjectId = owner.ObjectType == MatterFields.ObjectType ? owner.Id : Guid.Empty, ClientId = owner.ObjectType == MatterFields.ObjectType ? Id(owner, MatterFields.Client) : owner.Id };
            refund.BillableObjectName = Name(refund.BillableObjectId);
            refund.ClientName = Name(refund.ClientId);
            refund.Payments = GetUnallocated(Guid.Empty, Guid.Empty, ownerId).Where(u => u.Balance > 0).Select(u => RefundPayment(u, Guid.Empty)).ToList();
            return refund;
        }

        /// <summary>
        /// A saved refund: its fields, its distributions and the unapplied parts it refunds, with the others of its
        /// matter or client left to refund.
        /// </summary>
        public Refund GetRefund(Guid refundId, int billableField)
        {
            ServerRecord saved = Records.Record(refundId);
            if (saved.ObjectType != RefundFields.ObjectType)
                throw new InvalidOperationException("The item is not a refund.");
            PaymentSettings settings = Settings;
            int billable = billableField > 0 ? billableField : settings.RefundBillableObjectEnabled ? settings.RefundBillableObjectFieldId : 0;
            Refund refund = new Refund
            {
                RefundId = refundId, RefundName = saved.Name, RefundAmount = Decimal(saved, RefundFields.Amount), RefundDate = MesaUtilsBase.ParseDate(Value(saved, RefundFields.RefundDate)),
                ClientId = Id(saved, RefundFields.Company) != Guid.Empty ? Id(saved, RefundFields.Company) : Id(saved, RefundFields.Contact), BillableObjectId = billable > 0 ? Id(saved, billable) : Guid.Empty,
                RefundType = Value(saved, RefundFields.Type), CheckId = Id(saved, RefundFields.Check), AccountId = MesaUtilsBase.ParseInteger(Value(saved, RefundFields.Account), -999),
                ReferenceNumber = Value(saved, RefundFields.ReferenceNumber), Notes = Value(saved, RefundFields.Notes),
                ToBePrinted = MesaUtilsBase.ParseBoolean(Value(saved, RefundFields.ToBePrinted), false),
                Distributions = Records.Records(RefundDistributionType).Where(r => Id(r, RefundDistributionFields.Refund) == refundId).Select(r => new RefundDistribution
                {
                    Id = r.Id, RefundId = refundId, UnallocatedId = MesaUtilsBase.ParseInteger(Value(r, RefundDistributionFields.UnallocatedId), 0),
                    Amount = Decimal(r, RefundDistributionFields.Amount), PostedInvoice = Id(r, RefundDistributionFields.PostedInvoice)
                }).ToList()
            };
            refund.HasBankAccount = refund.AccountId > 0;
            refund.BillableObjectName = Name(refund.BillableObjectId);
            refund.ClientName = Name(refund.ClientId);
            HashSet<int> refunded = new HashSet<int>(refund.Distributions.Select(d => d.UnallocatedId));
            Guid owner = refund.BillableObjectId != Guid.Empty ? refund.BillableObjectId : refund.ClientId;
            refund.Payments = GetUnallocated(Guid.Empty, Guid.Empty, Guid.Empty).Where(u => refunded.Contains(u.Id.Value) || (owner != Guid.Empty && HeldFor(u, owner) && u.Balance > 0))
                .Select(u => RefundPayment(u, refundId)).ToList();
            return refund;
        }

        #endregion

        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            switch (request.RequestMethod)
            {
                case "Get_GetNewPayment":
                    // matter or client id, is credit.
                    response.Add(NewPayment(request[0].ParseGuid(), request[1].ParseBoolean(false)));
                    return true;
                case "Get_GetPayment":
                    // payment or credit id, billable field (0: PaymentSettings').
                    response.Add(GetPayment(request[0].ParseGuid(), request[1].ParseInteger(0)));
                    return true;
                case "Get_GetPaymentDistribution":
                    response.Add(Distribution(Records.Record(request[0].ParseGuid())));
                    return true;
                case "Set_SavePaymentDistributionAllocations":
                    Billing.SaveAllocations(new[] { (PaymentCreditDistribution)request[0] });
                    return true;
                case "Set_SetUnallocatedIdForBillingPaymentDistribution":
                    // distribution id, unapplied part's number.
                    SetDistributedFrom(request[0].ParseGuid(), request[1].ParseInteger(0));
                    return true;
                case "Crm_GetPaymentsUnallocated":
                    // payment (or invoice) id, client id, matter id; null: any.
                    response.Add((object)GetUnallocated(request[0].ParseGuid(), request[1].ParseGuid(), request[2].ParseGuid()));
                    return true;
                case "Crm_SavePaymentsUnallocated":
                    // unapplied parts, recalculate payments.
                    SaveUnallocated(((object[])request[0] ?? new object[0]).OfType<PaymentUnallocated>(), request[1].ParseBoolean(true));
                    return true;
                case "Set_DeletePaymentUnallocated":
                    DeleteUnallocated(request[0].ParseInteger(0));
                    return true;
                case "Get_GetPaymentCreditForDistributedUnallocatedPayment":
                    // unapplied part's number, amount distributed from it: the payment or credit it belongs to.
                    response.Add(PaymentOfUnallocated(request[0].ParseInteger(0)));
                    return true;
                case "Get_GetDefaultPrepaidAccountForObject":
                    response.Add(DefaultPrepaidAccount(request[0].ParseGuid()));
                    return true;
                case "Set_SetJournalEntryLineItemDepositId":
                    // journal entry line id, deposit id (empty: none).
                    lock (_sync)
                        _journalLineDeposits[request[0].ParseGuid()] = request[1].ParseGuid();
                    return true;
                case "Get_GetNewRefund":
                    response.Add(NewRefund(request[0].ParseGuid()));
                    return true;
                case "Get_GetRefund":
                    // refund id, billable field (0: PaymentSettings').
                    response.Add(GetRefund(request[0].ParseGuid(), request[1].ParseInteger(0)));
                    return true;
            }
            response = null;
            return false;
        }
    }
}
