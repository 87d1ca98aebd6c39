/*
 * Models the interest history of one invoice: InterestHistoryData holds the invoice's interest
 * figures and two lists of InterestHistoryModel rows, one for past invoices and one for future
 * invoices. Issue dates are kept as strings, and IssueDateAsDate parses them through
 * MesaUtilsBase.ParseDate on every read.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities.InvoiceModels
{
    public class InterestHistoryData
    {
        public Guid InvoiceId { get; set; }
        
        public string InvoiceName { get; set; }

        public bool IsInterestManual { get; set; }

        public string IssueDate { get; set; }

        public DateTime IssueDateAsDate
        {
            get { return MesaUtilsBase.ParseDate(this.IssueDate); }
        }

        public decimal Interest { get; set; }
        
        public decimal InterestBalance { get; set; }

        public List<InterestHistoryModel> PastInvoices { get; set; }

        public List<InterestHistoryModel> FutureInvoices { get; set; }

        /// <summary>
        /// Reads false whenever MesaUtilsBase.CollectionIsNullOrEmpty reports PastInvoices as null
        /// or empty, so callers can test this instead of the list.
        /// </summary>
        public bool HasPastInvoices
        {
            get { return !MesaUtilsBase.CollectionIsNullOrEmpty(this.PastInvoices); }
        }

        public bool HasFutureInvoices
        {
            get { return !MesaUtilsBase.CollectionIsNullOrEmpty(this.FutureInvoices); }
        }

        public InterestHistoryData()
        {
            this.Initialize();
        }

        /// <summary>
        /// Initialize runs before the id is assigned because it resets InvoiceId to Guid.Empty; in
        /// the other order the argument would be lost.
        /// </summary>
        public InterestHistoryData(Guid invoiceId)
        {
            this.Initialize();
            this.InvoiceId = invoiceId;
        }

        /// <summary>
        /// Both lists start empty rather than null, so rows can be added right after construction.
        /// </summary>
        private void Initialize()
        {
            this.InvoiceId = Guid.Empty;
            this.PastInvoices = new List<InterestHistoryModel>();
            this.FutureInvoices = new List<InterestHistoryModel>();
        }
    }

    /// <summary>
    /// One interest charge row: the invoice the charge was put on, the invoice it was charged
    /// against, and the rate, balance and day count stored beside InterestTotal.
    /// </summary>
    public class InterestHistoryModel
    {
        public Guid ChargedOnInvoiceId { get; set; }
        public string ChargedOnName { get; set; }

        public Guid ChargedAgainstInvoiceId { get; set; }
        public string ChargedAgainstName { get; set; }

        public int InvoiceNumber { get; set; }

        public string IssueDate { get; set; }

        public DateTime IssueDateAsDate
        {
            get { return MesaUtilsBase.ParseDate(this.IssueDate); }
        }

        public decimal AnnualRate { get; set; }

        public decimal ApplicableBalance { get; set; }
        public int DaysOfInterest { get; set; }

        public decimal InterestTotal { get; set; }
    }
}
