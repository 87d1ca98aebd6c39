/*
 * Plain data holders for a consolidated bill, its line items and an editing view of it, with no
 * logic of their own. Every property is an auto-property, so values are whatever callers assign
 * and reference members start as null.
 */
using System;

namespace MesaUtilities.ConsolidatedBillModels
{
    public class ConsolidatedBillModel
    {
        public int BillNumber { get; set; }
        public bool IsPosted { get; set; }
        public string Status { get; set; }
        public DateTime IssueDate { get; set; }
        public Guid ClientId { get; set; }
        public Guid ConsolidatedBillId { get; set; }
        public decimal Amount { get; set; }
        public decimal Balance { get; set; }
        public decimal Payments { get; set; }
        public decimal Credits { get; set; }
        /// <summary>
        /// Added and removed line items are identified by Guid, while InvoiceLineItems holds
        /// strings. None of the three arrays is initialized, so each is null until set.
        /// </summary>
        public Guid[] DeletedInvoiceLineItems { get; set; }
        public Guid[] NewInvoiceLineItems { get; set; }
        public string[] InvoiceLineItems { get; set; }
    }

    public class BillLineItemsModel
    {
        public int InvoiceNumber { get; set; }
        public decimal Balance { get; set; }
        public decimal Payments { get; set; }
        public decimal Amount { get; set; }
        public string Status { get; set; }
        public DateTime IssueDate { get; set; }
        public string MatterName { get; set; }
    }

    public class ConsolidatedBillViewModel
    {
        public bool Editable { get; set; }
        public Guid ParentId { get; set; }
        public int ParentType { get; set; }
        public int LineItemType { get; set; }
    }
}
