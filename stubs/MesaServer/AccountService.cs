// Stand-in for the product's server (stubs/MesaServer): the web app library's requests on accounts,
// checks, vendor entries and the outside services, on the items RecordService keeps and the accounts
// WebAppService keeps: a vendor bill's lines and the expense entries on no vendor bill yet (in dates, of a
// vendor and a matter, a page at a time), an account's name and its details with its balance in the entries,
// whether accounting is on (the server keeps a chart of accounts), a check with its payee, linked item
// and lines, the item a lookup field names, an object's setting else the system's, the trust
// transaction fields the server fills from those saved, bank-feed matches (kept as accepted) and the
// QuickBooks push (the stand-in has no QuickBooks connection).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Domain;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using Newtonsoft.Json;
using Accounting = Torlaro.FileSystem.Data.CBConstants;
using static MesaServer.WebAppService;

namespace MesaServer
{
    public class AccountService
    {
        /// <summary>The vendor bill type and its vendor, as WebAppService keeps them.</summary>
        private const int VendorBillType = 55, BillVendor = 5655;
        private static readonly ConditionalWeakTable<ServerData, AccountService> _services = new ConditionalWeakTable<ServerData, AccountService>();

        private readonly ServerData _data;
        private readonly object _sync = new object();
        /// <summary>Accepted bank-feed matches by bank transaction id.</summary>
        private readonly Dictionary<string, PlaidMatchModel> _matches = new Dictionary<string, PlaidMatchModel>();

        public static AccountService For(ServerData data)
        {
            return _services.GetValue(data, d => new AccountService(d));
        }

        private AccountService(ServerData data)
        {
            _data = data;
        }

        private RecordService Records { get { return RecordService.For(_data); } }

        private WebAppService Billing { get { return WebAppService.For(_data); } }

        /// <summary>An item of any type, or null.</summary>
        private ServerRecord Find(Guid id)
        {
            return Billing.Find(id);
        }

        #region Trust transactions

        /// <summary>
        /// The trust transaction fields the server fills from those SaveTransaction writes: its matter (3531) from
        /// 3520, its check (3543) from 3509 and its related transaction (3542) from 3540.
        /// </summary>
        public static void AddTrustTransactionFields(Dictionary<int, string> values)
        {
            foreach (KeyValuePair<int, int> field in new Dictionary<int, int> { { TransactionFields.Matter, TransactionFields.Account },
                { TransactionFields.TrustCheckGUID, TransactionFields.Check }, { TransactionFields.RelatedTransactionID, TransactionFields.RelatedTransaction } })
            {
                string value;
                if (values.TryGetValue(field.Value, out value))
                    values[field.Key] = value;
            }
        }

        #endregion

        #region Vendor entries

        /// <summary>The entry's vendor, else its vendor bill's.</summary>
        private Guid Vendor(ServerRecord entry)
        {
            ServerRecord bill = Id(entry, ProductLineItemFields.Vendor) == Guid.Empty ? Find(Id(entry, ProductLineItemFields.VendorBill)) : null;
            return bill != null && bill.ObjectType == VendorBillType ? Id(bill, BillVendor) : Id(entry, ProductLineItemFields.Vendor);
        }

        /// <summary>
        /// The entries chosen, dated within the dates ("": open), of the vendor given or of none and linked to the matter given (empty: any), by
        /// date: the page from start (take 0: all) with the entry fields, and how many there are.
        /// </summary>
        public VendorBillModel VendorLines(Func<ServerRecord, bool> which, string startDate, string endDate, Guid vendor, Guid matter, IEnumerable<GridColumn> entryFields, int start, int take)
        {
            DateTime from = startDate == string.Empty ? DateTime.MinValue : MesaUtilsBase.ParseDate(startDate), to = endDate == string.Empty ? DateTime.MaxValue : MesaUtilsBase.ParseDate(endDate);
            List<ServerRecord> entries = Records.Records(ProductLineItemFields.ObjectType).Where(which)
                .Where(e => MesaUtilsBase.ParseDate(Value(e, ProductLineItemFields.EntryDate)) >= from && MesaUtilsBase.ParseDate(Value(e, ProductLineItemFields.EntryDate)) <= to)
                .Where(e => (vendor == Guid.Empty || Vendor(e) == vendor || Vendor(e) == Guid.Empty) && (matter == Guid.Empty || e.Related.Contains(matter)))
                .OrderBy(e => MesaUtilsBase.ParseDate(Value(e, ProductLineItemFields.EntryDate))).ThenBy(e => e.Created).ToList();
            return new VendorBillModel
            {
                TotalLineItemCount = entries.Count,
                LineItems = entries.Skip(Math.Max(0, start)).Take(take > 0 ? take : int.MaxValue).Select(e => Billing.LineItem(e, Guid.Empty, entryFields)).ToList()
            };
        }

        #endregion

        #region Accounts, checks and settings

        public AccountModel Account(int accountId)
        {
            return Billing.Entities<AccountModel>().FirstOrDefault(a => a.AccountId == accountId);
        }

        /// <summary>A copy of the account with its balance in the entries (debits less credits; the reverse for a liability, equity or income account).</summary>
        public AccountModel AccountDetails(int accountId)
        {
            AccountModel account = Account(accountId);
            if (account == null)
                return null;
            account = JsonConvert.DeserializeObject<AccountModel>(JsonConvert.SerializeObject(account));
            decimal net = Billing.TrialBalance(string.Empty, true, accountId.ToString()).LineItems.Sum(l => l.Amount);
            account.Balance = account.AccountTypeCategory == "Asset" || account.AccountTypeCategory == "Expense" ? net : -net;
            return account;
        }

        /// <summary>
        /// A check (object type 61) as the check screen reads it: date, number, amount, account, memo, address,
        /// payee (vendor or client, by the payable-to name), the item it pays (vendor bill payment, refund, trust
        /// bank transfer or trust transaction, whose matter and trust account it carries), its lines and its bank-feed
        /// match; none for a voided check unless asked for.
        /// </summary>
        public CheckObjectModel GetCheck(Guid checkId, bool includeVoided)
        {
            ServerRecord check = Find(checkId);
            bool voided = check != null && MesaUtilsBase.ParseBoolean(Value(check, Accounting.CheckField.Voided), false);
            if (check == null || check.ObjectType != Accounting.ObjectType.Check || (voided && !includeVoided))
                return null;
            ServerRecord payee;
            string payeeName = PayeeName(check, out payee);
            ServerRecord linked = new[] { Accounting.CheckField.VendorBillPaymentId, Accounting.CheckField.RefundId, Accounting.CheckField.TrustBankTransferId,
                Accounting.CheckField.TrustTransactionId }.Select(f => Find(Id(check, f))).FirstOrDefault(r => r != null);
            ServerRecord transaction = linked != null && linked.ObjectType == TransactionFields.ObjectType ? linked : null;
            ServerRecord matter = transaction == null ? null : Find(Id(transaction, TransactionFields.Account));
            List<LineItemModel> lines = Records.Records(ProductLineItemFields.ObjectType).Where(e => Id(e, ProductLineItemFields.Check) == checkId)
                .Select(e => Billing.LineItem(e, Guid.Empty, new GridColumn[0])).ToList();
            return new CheckObjectModel
            {
                CheckGuid = checkId, CheckDate = Value(check, Accounting.CheckField.CheckDate), CheckNumber = Value(check, Accounting.CheckField.CheckNumber),
                Amount = MesaUtilsBase.ParseDecimal(Value(check, Accounting.CheckField.Amount)), AccountId = MesaUtilsBase.ParseInteger(Value(check, Accounting.CheckField.AccountId), 0),
                Memo = Value(check, Accounting.CheckField.ObjectNotes), Address = Value(check, Accounting.CheckField.Address), Voided = voided,
                ToBePrinted = MesaUtilsBase.ParseBoolean(Value(check, Accounting.CheckField.ToBePrinted), false),
                Payee = new CBKeyValuePair(payee == null ? string.Empty : payee.Id.ToString(), payeeName),
                PayeeObjectType = payee == null ? 0 : payee.ObjectType,
                LinkedObjectId = linked == null ? (Guid?)null : linked.Id, LinkedObjectType = linked == null ? (int?)null : linked.ObjectType,
                TrustTransactionId = transaction == null ? (Guid?)null : transaction.Id, TrustId = transaction == null ? null : Value(transaction, TransactionFields.TrustAccount),
                MatterId = matter == null ? Guid.Empty : matter.Id, MatterName = matter == null ? null : matter.Name,
                LineItems = lines, UsesLineItems = lines.Count > 0, PlaidTransactionId = PlaidTransactionId(checkId)
            };
        }

        /// <summary>The name a check is payable to, else its payee's: the vendor, else the client (given back; empty for none).</summary>
        public string PayeeName(ServerRecord check, out ServerRecord payee)
        {
            payee = Find(Id(check, Accounting.CheckField.VendorId)) ?? Find(Id(check, Accounting.CheckField.ClientId));
            return Value(check, Accounting.CheckField.PayableTo) != string.Empty ? Value(check, Accounting.CheckField.PayableTo) : payee == null ? string.Empty : payee.Name;
        }

        /// <summary>The item a lookup field of the object names (empty when it names none).</summary>
        public NameGuidType LookupValue(Guid objectId, int itemType)
        {
            ServerRecord holder = Find(objectId);
            ServerRecord item = holder == null ? null : Find(Id(holder, itemType));
            return item == null ? new NameGuidType() : new NameGuidType { GuidId = item.Id, Name = item.Name, Type = item.ObjectType, SubType = item.SubType, Inactive = item.Inactive };
        }

        /// <summary>
        /// The object's own setting (its registry value), else the system's: under AccountingSettings the account the server's
        /// account setting of that name holds (empty for none), otherwise the global registry value.
        /// </summary>
        public string ObjectThenSystemSetting(Guid objectId, string key, string subkey)
        {
            string value = objectId == Guid.Empty ? string.Empty : _data.GetRegistryValue(objectId.ToString(), key, subkey);
            if (value != string.Empty)
                return value;
            DefaultAccountSettings setting;
            if (key == "AccountingSettings" && Enum.TryParse(subkey, out setting))
            {
                int account = Billing.StoredAccountSetting(setting);
                return account == 0 ? string.Empty : account.ToString();
            }
            return _data.GetRegistryValue(string.Empty, key, subkey);
        }

        #endregion

        #region Outside services

        /// <summary>Keeps each match whose items are all kept (a match replaces the one of its bank transaction); false when one names an item not kept.</summary>
        public bool AcceptMatches(IEnumerable<PlaidMatchModel> matches)
        {
            lock (_sync)
            {
                bool accepted = true;
                foreach (PlaidMatchModel match in matches)
                {
                    if (string.IsNullOrEmpty(match.PlaidTransactionId) || match.CBObjects == null || match.CBObjects.Count == 0 || match.CBObjects.Any(o => Find(o.GuidId) == null))
                        accepted = false;
                    else
                        _matches[match.PlaidTransactionId] = match;
                }
                return accepted;
            }
        }

        /// <summary>The bank transaction an item is matched to, else empty.</summary>
        public string PlaidTransactionId(Guid objectId)
        {
            lock (_sync)
                return _matches.Values.Where(m => m.CBObjects.Any(o => o.GuidId == objectId)).Select(m => m.PlaidTransactionId).FirstOrDefault() ?? string.Empty;
        }

        #endregion

        public bool TryHandle(ServerSession session, CBAPIRequest request, out CBAPIResponse response)
        {
            response = new CBAPIResponse { ErrorText = string.Empty };
            switch (request.RequestMethod)
            {
                case "Get_GetVendorBillLineItems":
                    // vendor bill id, start date, end date ("MM/dd/yyyy" or ""), vendor, matter, entry fields, more entry fields, start, take.
                    Guid billId = request[0].ParseGuid();
                    response.Add(VendorLines(e => Id(e, ProductLineItemFields.VendorBill) == billId, request[1].ParseString(), request[2].ParseString(), request[3].ParseGuid(),
                        request[4].ParseGuid(), Items<GridColumn>(request[5]).Concat(Items<GridColumn>(request[6])), request[7].ParseInteger(0), request[8].ParseInteger(0)));
                    return true;
                case "Get_GetUnbilledVendorLineItems":
                    // vendor bill being made (its own lines are Get_GetVendorBillLineItems'), then as above: the expense entries on no vendor bill.
                    response.Add(VendorLines(e => Id(e, ProductLineItemFields.VendorBill) == Guid.Empty && Value(e, 2) == ProductFields.ClassExpense.ToString(), request[1].ParseString(),
                        request[2].ParseString(), request[3].ParseGuid(), request[4].ParseGuid(), Items<GridColumn>(request[5]).Concat(Items<GridColumn>(request[6])),
                        request[7].ParseInteger(0), request[8].ParseInteger(0)));
                    return true;
                case "Get_GetAccountName":
                    // account id: its name, empty when no account has the id.
                    AccountModel named = Account(request[0].ParseInteger(0));
                    response.Add(named == null ? string.Empty : named.AccountName);
                    return true;
                case "Get_AccountFullDetails":
                    // account id, segment values (the stand-in's accounts have none).
                    response.Add(AccountDetails(request[0].ParseInteger(0)));
                    return true;
                case "Get_GetAccountingEnabled":
                    response.Add(Billing.Entities<AccountModel>().Count > 0);
                    return true;
                case "Get_GetCheckObject":
                    // check id, include voided.
                    response.Add(GetCheck(request[0].ParseGuid(), request[1].ParseBoolean(false)));
                    return true;
                case "Get_GetLookupValue":
                    // object id, item type of its lookup field.
                    response.Add(LookupValue(request[0].ParseGuid(), request[1].ParseInteger(-1)));
                    return true;
                case "Get_GetObjectThenSystemSetting":
                    // object id, key, subkey.
                    response.Add(ObjectThenSystemSetting(request[0].ParseGuid(), request[1].ParseString(), request[2].ParseString()));
                    return true;
                case "Plaid_AcceptTransactionMatches":
                    response.Add(AcceptMatches(Items<PlaidMatchModel>(request[0])));
                    return true;
                case "Set_AddToQuickbooks":
                    // object type, object id, QuickBooks id: the stand-in has no QuickBooks connection.
                    response = new CBAPIResponse { ErrorCode = (int)ErrorCodes.Validation, ErrorText = "QuickBooks is not connected." };
                    return true;
            }
            response = null;
            return false;
        }
    }
}
