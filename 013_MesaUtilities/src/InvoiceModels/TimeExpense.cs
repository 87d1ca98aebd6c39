using System;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// A time or expense entry as exchanged with the client, including its rates, quantities,
    /// vendor and check links, and timer state.
    /// </summary>
    public class TimeExpense
    {
        /// <summary>
        /// Determines whether save should create a new time expense or 
        /// replace an existing time expense
        /// </summary>
        /// <remarks>
        /// Moved here to copy ServiceType.cs in Entries as it is returned from client
        /// </remarks>
        public int SaveActionType { get; set; }

        public System.Guid ID { get; set; }
        public int TimeExpenseType { get; set; }
        /// <summary>
        /// Dates and times here are strings, not DateTime, so they need to be parsed before any
        /// date comparison.
        /// </summary>
        public string EntryDate { get; set; }
        public System.Guid User { get; set; }
        public string UserName { get; set; }
        public System.Guid LinkedObject { get; set; }
        public string LinkedObjectName { get; set; }
        public System.Guid Invoice { get; set; }
        public string Description { get; set; }
        public bool NonBillable { get; set; }
        public bool HideFromInvoice { get; set; }
        public bool Taxable { get; set; }
        public bool HasTimekeeperChanged { get; set; }
        public decimal Rate { get; set; }
        public decimal ActualRate { get; set; }
        public bool IsFlatRate { get; set; }
        public decimal Quantity { get; set; }
        public decimal ActualQuantity { get; set; }
        public decimal CreditQuantity { get; set; }
        public int DurationHours { get; set; }
        public int DurationMinutes { get; set; }
        public string Notes { get; set; }
        public string StaffCategory { get; set; }
        public System.Guid Client { get; set; }
        public System.Guid Company { get; set; }
        public ProductModel[] ProductList { get; set; }
        public ProductModel SelectedProduct { get; set; }
        public ProductModel SelectedSecondaryProduct { get; set; }
        public ProductModel SelectedExpense { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public bool StartTimer { get; set; }
        public bool DefaultsWarning { get; set; }
        public bool HasTimer { get; set; }
        public decimal DefaultRate_T { get; set; }
        public decimal DefaultRate_E { get; set; }
        public TimeExpenseSettings TimeExpenseSettings { get; set; }
        public LineItemFields LineItemFields { get; set; }
        public bool HideRates { get; set; }
        public bool IsVendorExpense { get; set; }
        public System.Guid VendorId { get; set; }
        public string VendorName { get; set; }
        public NameGuidType Document { get; set; }
        public bool ActualQuantityChanged { get; set; }
        public int CreditCardAccountId { get; set; }
        public string Payee { get; set; }
        public System.Guid VendorBillGuid { get; set; }
        public string VendorBillNumber { get; set; }
        public System.Guid CheckGuid { get; set; }
        public string CheckLinkText { get; set; }

        public BillingRateTypes RateType { get; set; }
        public Guid SourceRateTableId { get; set; }

        /// <summary>
        /// The id from plaid transactions from a credit and descriptions
        /// </summary>
        public string PlaidTransactionId { get; set; }

        // Phase 6 – Split Billing
        /// <summary>
        /// When this billing entry is apart of splitting a billing entry across multiple billable objects the id is populated with the
        /// linked billing entry's id (the base billing entry).  This helps the client manage showing the user correct messaging about
        /// edits.
        /// </summary>
        public Guid SplitBillingBaseEntryId { get; set; }

        /// <summary>
        /// TimeExpenseType defaults to 1, and ActualQuantityChanged starts as true, unlike the
        /// other flags, which start as false.
        /// </summary>
        public TimeExpense()
        {
            // PlaidTransactionId starts as an empty string, not null.
            this.PlaidTransactionId = string.Empty;
            this.StartTimer = false;
            this.TimeExpenseSettings = null;
            this.DefaultsWarning = false;
            this.SaveActionType = 0;
            this.TimeExpenseType = 1;
            this.HideRates = false;
            this.IsVendorExpense = false;
            this.ActualQuantityChanged = true;
            this.HasTimekeeperChanged = false;
            this.Document = null;
            // An empty SourceRateTableId together with RateType None means no rate table has been
            // attached yet.
            this.SourceRateTableId = Guid.Empty;
            this.RateType = BillingRateTypes.None;
            this.SplitBillingBaseEntryId = Guid.Empty;
        }

        /// <summary>
        /// True only when a base entry id is set, which marks this entry as one part of a split.
        /// </summary>
        public bool IsSplitBillingEntry => this.SplitBillingBaseEntryId != Guid.Empty;
    }

    /// <summary>
    /// A trimmed version of TimeExpense that's only used for the app to show basic
    /// information about a user's input.
    /// </summary>
    public class TimeExpenseListModel
    {
        /// <summary>
        /// The list view trims quantities and times down to display fields.
        /// </summary>
        public Guid EntryId { get; set; }
        public int TimeExpenseType { get; set; }
        public Guid LinkedObjectId { get; set; }
        public decimal Quantity { get; set; }
        public decimal ActualQuantity { get; set; }
        public string Description { get; set; }
        public decimal Rate { get; set; }
        public string EntryDate { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public decimal RawQuantity { get; set; }
        public string ProductName { get; set; }
        public string EntryName { get; set; }
        public string MatterName { get; set; }
        public Guid InvoiceId { get; set; }

        public TimeExpenseListModel()
        {
            // TimeExpenseType defaults to 1, matching TimeExpense.
            this.TimeExpenseType = 1;
        }
    }
}
