/*
 * Plain data carriers for the billing screens: check printing details, quick-bill selections,
 * billing dialog settings, posted invoice and consolidated bill references, and the move-entries
 * dialog with its request. None of the types call one another; callers fill them and pass them
 * around whole. Only the two move-entries types set defaults in their constructors, so every other
 * property starts at its type's default, which is null for strings and lists.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;

namespace Models
{

    /// <summary>
    /// Nothing here keeps AmountText in step with AmountNumber, so whoever fills a check must set
    /// both from the same amount.
    /// </summary>
    public class CheckModel
    {
        public DateTime Date { get; set; }
        public string PayTo { get; set; }
        public decimal AmountNumber { get; set; }
        public string AmountText { get; set; }
        public string Address { get; set; }
        public string Memo { get; set; }
    }

    /// <summary>
    /// Pairs one client reference with the billable objects chosen for it; each reference is a
    /// numeric object type plus its id.
    /// </summary>
    public class QuickBillClientModel
    {
        public QuickBillClientModelObject client { get; set; }
        public List<QuickBillClientModelObject> billableObjects { get; set; }
    }

    public class QuickBillClientModelObject{
        public int objectType { get; set; }
        public Guid objectId { get; set; }
    }

    public class BillingHomeViewModel
    {
        public string GroupByClientCheckbox { get; set; }
        public bool TimeEntryApproval { get; set; }
        public BillingSettings BillingSettings { get; set; }
    }

    public class GenerateBillDialogFormViewModel
    {
        public string GroupByClientCheckbox { get; set; }
        public BillingSettings BillingSettings { get; set; }        
    }

    public class StripeViewModel
    {        
    }

    public class InvoiceGeneratedAttachment
    {
        public Guid InvoiceId { get; set; }
        public Guid InvoiceName { get; set; }
        public Guid GeneratedAttachmentId { get; set; }
    }

    public class ClientAndBillableForPayment
    {
        public Guid ClientId { get; set; }
        public string ClientName { get; set; }
        public Guid BillableId { get; set; }
        public string BillableName { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
    }

    public class VendorForPayment
    {
        public string VendorName { get; set; }
        public Guid VendorId { get; set; }
    }

    public class InvoiceCheckPosted
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }
    }

    public class ConsolidatedBillCheckPosted
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string Number { get; set; }
    }


    public class MoveEntriesDialog
    {

        public bool Success { get; set; }
        public string HeaderMessage { get; set; }
        public int BillableObjectType { get; set; }
        public string BillableObjectLabel { get; set; }
        public bool ShowDeleteOption { get; set; }
        /// <summary>
        /// A new dialog starts with no delete option and not successful, and with
        /// BillableObjectType at -1 until a caller assigns a type.
        /// </summary>
        public MoveEntriesDialog()
        {
            ShowDeleteOption = false;
            Success = false;
            BillableObjectType = -1;
        }
    }

    public class MoveEntriesData
    {

        public string BillableObjectLabel { get; set; }
        public int TotalRowsCount { get; set; }
        public int SelectedRowsCount { get; set; }
        public int RemainingHiddenEntriesCount { get; set; }
        public Guid BillableObjectId { get; set; }
        public Guid OldInvoiceId { get; set; }
        public Guid InvoiceId { get; set; }
        public List<Guid> Entries { get; set; }
        public bool DeleteInvoice { get; set; }
        public bool ToStatement { get; set; }
        public bool hasOldInvoice { get; set; }
        public bool PreserveRates { get; set; }
        /// <summary>
        /// Entries starts as an empty list rather than null, so callers can add ids at once, and
        /// every Guid id starts as Guid.Empty. hasOldInvoice starts true while OldInvoiceId starts
        /// empty, so a caller moving from an old invoice must set its id, and one without an old
        /// invoice must clear the flag; PreserveRates keeps the bool default of false.
        /// </summary>
        public MoveEntriesData()
        {
            TotalRowsCount = 0;
            SelectedRowsCount = 0;
            RemainingHiddenEntriesCount = 0;
            BillableObjectId = Guid.Empty;
            OldInvoiceId = Guid.Empty;
            InvoiceId = Guid.Empty;
            Entries = new List<Guid>();
            DeleteInvoice = false;
            ToStatement = false;
            hasOldInvoice = true;
        }
    }
}
