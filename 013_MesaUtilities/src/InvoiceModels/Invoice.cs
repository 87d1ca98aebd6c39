/*
 * Data shapes for an invoice and its parts. Invoice carries its billing entries, its current and
 * previous payments, and the money figures that InvoiceProcessor fills in. BillingEntry, Payment
 * and EntryGroup describe line items, payments and grouped entries. LookupValue is the id, name
 * and type reference shared by Invoice, BillingEntry and Payment.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MesaUtilities.InvoiceModels
{
    public class Invoice
    {
        #region Invoice Properties

        public Guid InvoiceId { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The constructor leaves this at DateTime.MinValue; InvoiceProcessor derives DueDate only
        /// when the value differs from MinValue and Terms is above zero.
        /// </summary>
        public DateTime IssueDate { get; set; }
        /// <summary>
        /// A count of days after IssueDate that InvoiceProcessor adds with AddDays, so Terms 30
        /// gives a due date 30 days after IssueDate, shown as Net 30.
        /// </summary>
        public int Terms { get; set; }
        public DateTime? DueDate { get; set; }
        /// <summary>
        /// Text from InvoiceProcessor.GetDueDateDisplay: a short date, a date followed by (Net 30),
        /// Net 30 alone, or Upon Receipt.
        /// </summary>
        public string DueDateDisplay { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal DiscountAmount { get; set; }
        public FeeArrangement FeeArrangement { get; set; }
        public List<BillingEntry> Entries { get; set; }
        public List<Payment> PaymentsAndCredits { get; set; }
        public List<Payment> PreviousPaymentAndCredits { get; set; }

        /// <summary>
        /// InvoiceProcessor puts billable entries marked Taxable here and the other billable
        /// entries into NonTaxableTotal; NonBillable entries go into neither.
        /// </summary>
        public decimal TaxableTotal { get; set; }
        public decimal NonTaxableTotal { get; set; }
        /// <summary>
        /// The sum of the amounts of all the entries.
        /// </summary>
        public decimal Gross { get; set; }
        /// <summary>
        /// Used as a fraction: Tax = TaxableTotal * TaxRate, so a rate of 0.08 on a taxable 1,000
        /// gives 80.
        /// </summary>
        public decimal TaxRate { get; set; }
        public decimal Tax { get; set; }
        public decimal Interest { get; set; }
        public bool IsInterestManual { get; set; }

        /// <summary>
        /// The amount owed after taxes.
        /// </summary>
        public decimal Net { get; set; }

        /// <summary>
        /// If there are any payments associated with the invoice, this is the amount.
        /// </summary>
        public decimal CurrentPayments { get; set; }
        /// <summary>
        /// Net minus CurrentPayments; for example, Net 1,080 with 300 paid gives 780.
        /// </summary>
        public decimal CurrentBalance { get; set; }
        /// <summary>
        /// The amount owed from previous invoices.
        /// </summary>
        public decimal PreviousBalance { get; set; }
        
        // If there are any payments associated with the previous invoices, this is the amount.
        public decimal PreviousPayments { get; set; }
        /// <summary>
        /// PreviousBalance minus PreviousPayments plus CurrentBalance, for example 500 - 200 + 780
        /// = 1,080.
        /// </summary>
        public decimal TotalBalance { get; set; }
        public decimal TrustBalance { get; set; }
        /// <summary>
        /// Set from GetTotalBalanceWithTrust, which offsets TotalBalance against TrustBalance and
        /// may add a trust refill amount.
        /// </summary>
        public decimal TotalBalanceWithTrust { get; set; }
        public LookupValue BillableObject{ get; set; }
        public LookupValue Client { get; set; }
        public bool ClientIsMarkedAsClient { get; set; }
        public BasicObject ObjectData { get; set; }

        public string TemplateName { get; set; }

        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool IsStatement { get; set; }

        /// <summary>
        /// Compares the sixteen money fields with decimal equality, so 1.0 and 1.00 count as equal;
        /// ids, dates, entries, payments and IsInterestManual are not compared. Returns false when
        /// either side is null, including when both are.
        /// </summary>
        public static bool NumbersAreEqual(Invoice a, Invoice b)
        {
            return a != null && b != null
                && a.DiscountAmount == b.DiscountAmount
                && a.DiscountPercent == b.DiscountPercent
                && a.TaxableTotal == b.TaxableTotal
                && a.NonTaxableTotal == b.NonTaxableTotal
                && a.Gross == b.Gross
                && a.TaxRate == b.TaxRate
                && a.Tax == b.Tax
                && a.Interest == b.Interest
                && a.Net == b.Net
                && a.CurrentPayments == b.CurrentPayments
                && a.CurrentBalance == b.CurrentBalance
                && a.PreviousBalance == b.PreviousBalance
                && a.PreviousPayments == b.PreviousPayments
                && a.TotalBalance == b.TotalBalance
                && a.TrustBalance == b.TrustBalance
                && a.TotalBalanceWithTrust == b.TotalBalanceWithTrust;
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Only the three lists and ObjectData are created here; DueDate, BillableObject and Client
        /// stay null until assigned.
        /// </summary>
        public Invoice()
        {
            this.ObjectData = new BasicObject();
            this.Entries = new List<BillingEntry>();
            this.PaymentsAndCredits = new List<Payment>();
            this.PreviousPaymentAndCredits = new List<Payment>();
        }
        #endregion
    }

    /// <summary>
    /// A node in a tree of grouped entries: SubGroups holds nested groups and Entries holds the
    /// entries at this level. Neither list is created, so both start null.
    /// </summary>
    public class EntryGroup
    {
        public string DisplayValue { get; set; }
        public string DataValue { get; set; }
        public int Field { get; set; }
        public List<EntryGroup> SubGroups { get; set; }
        public List<BillingEntry> Entries { get; set; }

        public decimal TotalQty { get; set; }
        public decimal TotalPrice { get; set; }
        public decimal SubTotal { get; set; }
    }
    
    public class BillingEntry
    {
        public Guid EntryId { get; set; }
        public string Name { get; set; }
        public DateTime EntryDate { get; set; }
        public BillingEntryTypes EntryType { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Quantity times Price when InvoiceProcessor computes it, or zero for NonBillable entries,
        /// whose TotalDisplay then reads No Charge instead of a currency string.
        /// </summary>
        public decimal Total { get; set; }
        public string TotalDisplay { get; set; }
        public bool NonBillable { get; set; }
        public bool Hide { get; set; }
        public bool Taxable { get; set; }
        public LookupValue BillingCode { get; set; }
        public LookupValue SecondaryCode { get; set; }
        public LookupValue BillableObject { get; set; }
        public LookupValue Client { get; set; }
        public LookupValue Invoice { get; set; }
        public BasicObject ObjectData { get; set; }

        public BillingEntry()
        {
            this.ObjectData = new BasicObject();
        }
    }

    public class Payment
    {
        public Guid PaymentId { get; set; }
        public string Name { get; set; }
        public DateTime DateReceived { get; set; }
        public DateTime? DateDistributed { get; set; }
        public CBPaymentClass PaymentType { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public LookupValue BillableObject { get; set; }
        public LookupValue Client { get; set; }
        public LookupValue Invoice { get; set; }
        public LookupValue Transaction { get; set; }
    }

    public class LookupValue
    {
        public Guid ObjectId { get; set; }
        public string Name { get; set; }
        public int ObjectType { get; set; }
    }
}
