using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class CBObjectData
    {
        public string ID { get; set; }
        public string Name { get; set; }
        public int ObjectType { get; set; }
    }

    public class FilterResult
    {
        public Guid ResultsId { get; set; }
        public int RowCount { get; set; }
        public bool WasLimited { get; set; }
    }

    public class FileSystemNodeCollection
    {
    }

    public class ConsolidatedBillFilter
    {
    }

    /// <summary>
    /// The time sheet settings of the billing settings.
    /// </summary>
    public class TimeSheetSettings
    {
        public int BillingEntryBillableObjectItemType { get; set; }
    }

    /// <summary>
    /// The vendor bill settings of the billing settings: the extra field numbers, comma
    /// separated, and the extra field ids, semicolon separated.
    /// </summary>
    public class VendorSettings
    {
        public string AdditionalFields { get; set; }
        public string AdditionalFieldIds { get; set; }
    }

    /// <summary>
    /// The LawPay keys: the public key of the payment page and the secret keys of each mode.
    /// </summary>
    public class LawPayKeys
    {
        public string PublicKey { get; set; }
        public string SecretKeyLive { get; set; }
        public string SecretKeyTest { get; set; }
    }

    /// <summary>
    /// A stored query (data view query) of an object type, as listed in the query pickers; it
    /// shows as its name.
    /// </summary>
    public class StoredQueryInfo
    {
        public int QueryID { get; set; } = -1;
        public string Name { get; set; } = string.Empty;

        public StoredQueryInfo() { }

        public StoredQueryInfo(int queryId, string name)
        {
            QueryID = queryId;
            Name = name;
        }

        /// <summary>
        /// Reads a row of the data view query list (columns id and name).
        /// </summary>
        public StoredQueryInfo(System.Data.DataRow row)
            : this(MesaUtilsBase.ParseInteger(row["id"], -1), MesaUtilsBase.ParseString(row["name"])) { }

        public override string ToString()
        {
            return Name;
        }
    }

    public class PluginInfo
    {
        /// <summary>The object type's colour (the org chart draws its boxes in it).</summary>
        public System.Drawing.Color Color1 { get; set; }
    }

    public class AllBillingSettings
    {
        public bool IncludeAccounting { get; set; }
        public bool AccountingTurnedOn { get; set; }
        public bool AllowUnappliedVendorPayment { get; set; }
        public string ClosingDate { get; set; }
        public string PaymentVendorLabel { get; set; }
        public int PaymentClientType { get; set; }
        public int BillableObjectClientField { get; set; }
        public int EntryBillableLookup { get; set; }
        public bool HideRates { get; set; }
        public InvoiceModels.InvoiceSettings InvoiceSettings { get; set; }
        public InvoiceModels.LineItemFields LineItemFields { get; set; }
        public TimeSheetSettings TimeSheetSettings { get; set; }
        public VendorSettings VendorSettings { get; set; }
    }

    /// <summary>
    /// Object type numbers of the billing objects. Where GenericFields holds the same object, its
    /// number is used.
    /// </summary>
    public enum CBObjectType
    {
        AddressBook = ContactFields.ObjectType,
        ContactBilling = ContactFields.ObjectType,
        BillingPayment = PaymentFields.ObjectType,
        BillingPaymentDistribution = PaymentDistributionFields.ObjectType,
        BillingCreditMemo = CreditFields.ObjectType,
        BillingCreditMemoDistribution = CreditDistributionFields.ObjectType,
        TrustTransaction = TransactionFields.ObjectType
    }
}

namespace MesaUtilities.VendorModels
{
    public class APCenterAtAGlanceModel
    {
    }

    public class APCenterFilter
    {
    }

    public class VendorViewModel
    {
    }

    public class VendorBillModel
    {
        public Guid VendorId { get; set; }
        public string VendorName { get; set; }
        public string BillNumber { get; set; }
        public string IssueDate { get; set; }
        public List<BasicField> AdditionalFields { get; set; }
        public List<InvoiceModels.LineItemModel> LineItems { get; set; }
        public InvoiceModels.LineItemConfig LineItemConfig { get; set; }
        public int TotalLineItemCount { get; set; }
        public CbGridSettings VendorBillGridSettings { get; set; }
    }

    public class VendorBillPayment
    {
        public Guid Id { get; set; }
        public Guid VendorId { get; set; }
        public int AccountId { get; set; }
        public decimal Amount { get; set; }
        public DateTime DateReceived { get; set; }
        public string ReferenceNumber { get; set; }
        public string Notes { get; set; }
        public string VendorBillPaymentType { get; set; }
        public string PlaidTransactionId { get; set; }
        public bool HasBankAccount { get; set; }
        public bool ToBePrinted { get; set; }
        public Guid CheckId { get; set; }
        public List<VendorBillPaymentDistribution> Distributions { get; set; }
        public List<Guid> ToBeDeleted { get; set; }
    }

    public class PaymentVendorBill
    {
    }

    public class PaymentHistoryByVendorBill
    {
    }
}

namespace MesaUtilities.TimeSheetModels
{
    public class TimeSheetMonthData
    {
    }

    public class TimeSheetEntryLine
    {
    }
}

namespace MesaUtilities.TrustTransactions
{
    public class TrustTransactionFilter
    {
    }
}
