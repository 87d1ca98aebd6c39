/*
 * Holds one invoice or statement for display and printing: its line items, billing totals,
 * payment, credit, refund, transfer and unapplied records, trust and retainer accounts, and layout
 * settings. Assigning the line item list through LineItems or SetLineItems recomputes the stored
 * subtotal, taxable, time and expense totals, and Tax, DiscountTotal and InvoiceTotal build on
 * those. GroupLineItems, setStaffSummary, setExpenseSummary and setPhaseTableSummary each read
 * LineItems and fill a derived collection, so they should run after the final list is set.
 * MergePossiblePayoff folds another model's proposed payments and credits into this one. The Print
 * and GetPrintVal members turn the stored amounts into the signed figures and currency strings a
 * printed invoice shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities.InvoiceModels
{
	[SettingsDataObject]
	public class InvoiceModel
	{
		/// <summary>
		/// The list and account fields below back properties that create an empty instance on first
		/// read. Reading those properties never yields null, and assigning null only means a fresh
		/// empty instance appears on the next read.
		/// </summary>
		private List<PaymentCreditModel> _transferRecords;
		private List<PaymentCreditModel> _retainerTransferRecords;
		private List<PaymentUnallocated> _paymentUnallocatedRecords; 
		public PaymentUnallocated NegativeBillUnallocated;
		private List<PaymentCreditDistribution> _possiblePaymentUnallocatedDistributions;
		private List<PaymentCreditDistribution> _possibleCreditUnallocatedDistributions;
		private List<PaymentCreditModel> _paymentRecords;
		private List<PaymentCreditModel> _creditRecords;
		private List<PaymentCreditModel> _refundRecords;
		private List<PaymentUnallocatedPayoffModel> _payoffModels; 
		private TrustAccount _trustAccountForAutoPayment;
		private TrustAccount _retainerAccountForAutoPayment;
		private List<TrustTransactionLineItem> _possibleTrustTransactionLineItems;
		private List<TrustTransactionLineItem> _possibleRetainerTransactionLineItems;
		private List<PaymentCreditModel> _possiblePaymentRecords;
		private List<PaymentCreditModel> _possibleCreditRecords;
		/// <summary>
		/// This is only one input to isFlatRate. The property also reports true for Project and
		/// Subscription fee arrangements, whatever this field holds.
		/// </summary>
		private bool _isFlatRate = false;

		/// <summary>
		/// This Property will represent the total line item count from the server, because its possible that not all line items 
		/// </summary>
		public int TotalLineItemCount { get; set; }
		/// <summary>
		/// Counts line items that are neither null nor marked HideFromInvoice, so hidden entries do
		/// not count. An empty list gives 0.
		/// </summary>
		public int VisibleCount
		{
			get
			{
				var count = 0;

				if (!LineItems.CollectionIsNullOrEmpty())
				{
					count = LineItems.Where(entry => entry != null && !entry.HideFromInvoice).Count();
				}

				return count;
			}
		}
		/// <summary>
		/// An invoice with no visible line items, either because the list is empty or because every
		/// item is hidden, is treated as a statement.
		/// </summary>
		public bool IsStatement
		{
			get
			{
				return VisibleCount <= 0;
			}
		}

		public BillHistoryEntryFilter HistoryBillFiterData { get; set; }		

		#region Shared Invoice Fields

		#region LineItems

		private List<LineItemModel> _lineItems = new List<LineItemModel>();

		/// <summary>
		/// The getter replaces a null backing list with an empty one. The setter goes through
		/// SetLineItems, so the stored totals refresh only when a whole list is assigned. Adding to
		/// or removing from the returned list leaves SubTotal, TaxableTotal, TimeTotalAmount and
		/// ExpenseTotalAmount unchanged until the next assignment.
		/// </summary>
		public List<LineItemModel> LineItems
		{
			get
			{
				if (_lineItems == null) { _lineItems = new List<LineItemModel>(); }

				return _lineItems;
			}
			set
			{
				SetLineItems(value);
			}
		}

		#endregion

		#region Payment Options

		public List<BillPaymentOption> BillPaymentOptions { get; set; }

		#endregion

		public LineItemConfig LineItemConfig { get; set; }

		/// <summary>
		/// The invoice number wins unless it is empty or "0"; for example "1042" gives "Invoice
		/// #1042". Otherwise a parsed issue date gives "&lt;short date&gt; Invoice". With neither,
		/// the result is an empty string.
		/// </summary>
		public string Description
		{
			get
			{
				if (!string.IsNullOrEmpty(InvoiceNumber) && InvoiceNumber != "0") { return string.Format("Invoice #{0}", InvoiceNumber); }

				if (IssueDateAsDate != default(DateTime)) { return string.Format("{0} Invoice", IssueDateAsDate.ToShortDateString()); }

				return string.Empty;
			}
		}

		public Guid InvoiceId { get; set; }
		public string InvoiceName { get; set; }
		public Guid Case { get; set; }
		public string Casename { get; set; }
		public string CaseId { get; set; }
		public string CaseClientId { get; set; }
		public string CaseLabel { get; set; }
		public string CaseAlternateDisplay { get; set; }
		public string Status { get; set; }
		public Guid BillToContact { get; set; }
		public Guid Company { get; set; }
		public Guid Attorney { get; set; }
		public decimal TaxRate { get; set; }
		public decimal Interest { get; set; }
		public bool IsInterestManual { get; set; }

		public string InvoiceNumber { get; set; }
		public string IssueDate { get; set; }

		public DateTime IssueDateAsDate
		{
			get
			{
				return MesaUtilsBase.ParseDate(IssueDate);
			}
		}
		/// <summary>
		/// SubTotal reads this value, and SetLineItemDependentFields overwrites it each time the
		/// line item list is assigned. A value written here directly therefore lasts only until the
		/// next assignment. The same holds for _TaxableTotal, _TimeTotalAmount and
		/// _ExpenseTotalAmount.
		/// </summary>
		public decimal _SubTotal { get; set; }
		public decimal SubTotal
		{
			get
			{
				return _SubTotal;
			}
		}
		/// <summary>
		/// The result is rounded to cents with midpoints going away from zero. For example, a
		/// taxable total of 2.50 at a rate of 0.05 gives 0.125, which becomes 0.13 rather than
		/// 0.12.
		/// </summary>
		public decimal Tax
		{
			get
			{
                    return Math.Round(TaxableTotal * TaxRate, 2, MidpointRounding.AwayFromZero);
			}
		}
		public decimal _TaxableTotal { get; set; }
		public decimal TaxableTotal
		{
			get
			{
				return _TaxableTotal;
			}
		}
		public decimal TotalBilledYearToDate { get; set; }
		public decimal TotalFeesYearToDate { get; set; }
		public decimal TotalExpensesYearToDate { get; set; }
		public decimal TotalBilledToDate { get; set; }
		public decimal TotalFeesToDate { get; set; }
		public decimal TotalExpensesToDate { get; set; }
		public decimal _TimeTotalAmount { get; set; }
		public decimal TimeTotalAmount
		{
			get
			{
				return _TimeTotalAmount;
			}
		}
		public decimal _ExpenseTotalAmount { get; set; }
		public decimal ExpenseTotalAmount
		{
			get
			{
				return _ExpenseTotalAmount;
			}
		}
		/// <summary>
		/// For example, a subtotal of 1000, tax of 70, interest of 5 and a discount of 50 give
		/// 1025. Payments and previous balance are not part of this figure.
		/// </summary>
		public decimal InvoiceTotal
		{
			get
			{
				return SubTotal + Tax + Interest - DiscountTotal;
			}
		}
		public decimal Balance { get; set; }
		public decimal DiscountRate { get; set; }
		public decimal DiscountAmount { get; set; }
		public decimal DiscountableTotal { get; set; }
		/// <summary>
		/// A positive DiscountRate takes priority: rate 0.10 on a discountable total of 255.55
		/// gives 25.555, which rounds to 25.56. A rate of zero or below falls back to the fixed
		/// DiscountAmount.
		/// </summary>
		public decimal DiscountTotal
		{
			get
			{
				if (DiscountRate > 0)
				{
                        return Math.Round(DiscountRate * DiscountableTotal, 2, MidpointRounding.AwayFromZero);
				}
				else
				{
					return DiscountAmount;
				}
			}
		}
		
		public decimal Transfers { get; set; }
		
		public List<PaymentCreditModel> TransferRecords
		{
			get
			{
				return _transferRecords ?? (_transferRecords = new List<PaymentCreditModel>());
			}
			set
			{
				_transferRecords = value;
			}
		}
				
		public decimal RetainerTransfers { get; set; }
		
		public List<PaymentCreditModel> RetainerTransferRecords
		{
			get
			{
				return _retainerTransferRecords ?? (_retainerTransferRecords = new List<PaymentCreditModel>());
			}
			set
			{
				_retainerTransferRecords = value;
			}
		}
		
		/// <summary>
		/// This sums the amounts as they currently stand. After MergePossiblePayoff subtracts
		/// proposed distributions from these records, the figure reflects what is left.
		/// </summary>
		public decimal UnallocatedAmount
		{
			get
			{
				return PaymentUnallocatedRecords.Sum(x => x.Amount);
			}
		}
		
		public List<PaymentUnallocated> PaymentUnallocatedRecords
		{
			get
			{
				return _paymentUnallocatedRecords ?? (_paymentUnallocatedRecords = new List<PaymentUnallocated>());
			}
			set
			{
				_paymentUnallocatedRecords = value;
			}
		}
		
		public List<PaymentUnallocated> PaymentUnallocatedRecordsPrint
		{
			get
			{
				return PaymentUnallocatedRecords.Where(x => x.Amount != 0.0M).ToList();
			}
		}
		
		/// <summary>
		/// Zero amounts add nothing to a sum, so this equals UnallocatedAmount. The zero filter
		/// only affects which rows PaymentUnallocatedRecordsPrint lists.
		/// </summary>
		public decimal UnallocatedAmountPrint
		{
			get
			{
				return PaymentUnallocatedRecordsPrint.Sum(x => x.Amount);
			}			
		}

		public List<PaymentCreditDistribution> PossiblePaymentUnallocatedDistributions
		{
			get
			{
				return _possiblePaymentUnallocatedDistributions ?? (_possiblePaymentUnallocatedDistributions = new List<PaymentCreditDistribution>());
			}
			set
			{
				_possiblePaymentUnallocatedDistributions = value;
			}
		}

		public List<PaymentCreditDistribution> PossibleCreditUnallocatedDistributions
		{
			get
			{
				return _possibleCreditUnallocatedDistributions ?? (_possibleCreditUnallocatedDistributions = new List<PaymentCreditDistribution>());
			}
			set
			{
				_possibleCreditUnallocatedDistributions = value;
			}
		}

		public bool AutoApplyPayments { get; set; }
		public bool AutoApplyCredits { get; set; }
		public bool AutoApplyTrust { get; set; }
		public bool AutoApplyRetainer { get; set; }
		public string DueDate { get; set; }
		public string Terms { get; set; }
		/// <summary>
		/// A due date equal to the issue date counts as no due date, because the code then sets it
		/// to DateTime.MinValue. Terms that do not parse become -1. A due date with Terms "30"
		/// gives the stored DueDate text plus "(Net 30)", and a due date with no positive terms
		/// gives the DueDate text alone. Positive terms without a due date give "Net " and the
		/// Terms text. When none of these apply, the result is "Upon Receipt".
		/// </summary>
		public string DueDateDisplay
		{
			get
			{
				DateTime dueDate = MesaUtilsBase.ParseDate(DueDate);

				if (MesaUtilsBase.ParseDate(IssueDate) == dueDate) { dueDate = DateTime.MinValue; }
				
				int termDays = MesaUtilsBase.ParseInteger(Terms, -1);
                                        
				if (dueDate != DateTime.MinValue && termDays > 0) { return string.Format("{0:d} (Net {1:N0})", DueDate, termDays); }

				if (dueDate != DateTime.MinValue && termDays <= 0) { return string.Format("{0:d}", DueDate); }

				if (dueDate == DateTime.MinValue && termDays > 0) { return string.Format("Net {0:N0}", Terms); }

				return "Upon Receipt";
			}
		}

		public bool PrintCoverPage { get; set; }

		public bool PrintTrustTransactions { get; set; }

		public bool PrintRetainerTransactions { get; set; }

		/// <summary>
		/// This sums the replenishment amounts of the non-retainer accounts only.
		/// TotalRetainerReplenishmentRequired below takes the retainer ones, so together the two
		/// cover every account. A null or empty TrustAccounts list gives 0.
		/// </summary>
		public decimal TotalTrustReplenishmentRequired
		{
			get
			{
				if (TrustAccounts != null && TrustAccounts.Count > 0)
				{
					return TrustAccounts.Where(a => !a.IsRetainer).Sum(a => a.TrustReplenishmentRequired);
				}
				else
				{
					return 0;
				}
			}
		}

		public decimal TotalRetainerReplenishmentRequired
		{
			get
			{
				if (TrustAccounts != null && TrustAccounts.Count > 0)
				{
					return TrustAccounts.Where(a => a.IsRetainer).Sum(a => a.TrustReplenishmentRequired);
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// This uses the stored Balance as it is. MergePossiblePayoff lowers Balance by the
		/// payments and credits it adds, so this total falls with it.
		/// </summary>
		public decimal TotalBalanceDue
		{
			get
			{
				return (PreviousBalance + Balance);
			}
		}

		/// <summary>
		/// With previous balance printing on, the amount due is rebuilt from its parts. For
		/// example, a previous balance of 300, an invoice total of 1025, printable payments of 530,
		/// printable credits of 30 and trust replenishment of 200 give 965. Otherwise the stored
		/// Balance plus both replenishment totals is used.
		/// </summary>
		public decimal TotalBalanceDuePrint
		{
			get
			{
				if (PrintPreviousBalance)
				{
					return 
                        PreviousBalance
						+ InvoiceTotal
                        - TotalPaymentsPrint
						- TotalCreditsPrint
                        + TotalTrustReplenishmentRequired
                        + TotalRetainerReplenishmentRequired;                              
				}
				else
				{
					return (Balance + TotalTrustReplenishmentRequired + TotalRetainerReplenishmentRequired);
				}
			}
		}

		/// <summary>
		/// TotalPaymentsPrint already subtracts refunds and both kinds of transfers once, so
		/// doubling them here adds each back and then once more. For example, payments 500,
		/// unapplied 100, refund 50 and transfer 20 give a TotalPaymentsPrint of 530. With credits
		/// of 30, that yields 560 + 100 + 40 = 700.
		/// </summary>
		public decimal TotalDebitsAndCredits
		{
			get
			{
				if (PrintPreviousBalance)
				{
					return (TotalPaymentsPrint + TotalCreditsPrint) + (2 * Refunds) + (2 * Transfers) + (2 * RetainerTransfers);
				}
				else
				{
					return (TotalPayments + Credits);
				}
			}
		}

		public string EmailMessage { get; set; }
		public bool PrintPreviousBalance { get; set; }
		public decimal PreviousBalance { get; set; }
		public string PreviousIssueDate { get; set; }
		public DateTime PreviousIssueDateAsDate
		{
			get
			{
				return MesaUtilsBase.ParseDate(PreviousIssueDate);
			}
		}
		public string CustomerName { get; set; }
		public string CompanyName { get; set; }
		public string CustomerEmail { get; set; }
		public string CustomerAddress1 { get; set; }
		public string CustomerAddress2 { get; set; }
		public string City { get; set; }
		public string State { get; set; }
		public string Zipcode { get; set; }
		public string Phone { get; set; }

		public BillToFieldsSettings BillToInfo { get; set; }

		public string Class { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }

		public bool IsPosted { get; set; }
        public Guid GeneratedAttachmentId { get; set; }
        public bool ShowPaymentButton { get; set; }

		///<summary>
		///PaymentProcessor is returned with Transaction* which is populated only on first creation.  
		///When a new payment method is added, this value will then be populated to PaymentProcessor
		///</summary>
		public PaymentProcessorSettings PaymentProcessor { get; set; }
		public decimal PaymentProcessorAmount { get; set; }

		public string PaymentProcessorError { get; set; }

		public bool isTrustReplenishmentChecked { get; set; }

		[SettingData("InvoiceLeftMargin")]
		public string LeftMargin { get; set; }
		[SettingData("InvoiceRightMargin")]
		public string RightMargin { get; set; }
		[SettingData("InvoiceTopMargin")]
		public string TopMargin { get; set; }
		[SettingData("InvoiceBottomMargin")]
		public string BottomMargin { get; set; }
        [SettingData("Invoice_GeneratedAttachmentBrowserWidth")]
		public string BrowserWidth { get; set; }
		[SettingData("TimeExpenseSettings_ShowBillingCodeDropDown")]
		public bool UsesPrimaryCode { get; set; }
		[SettingData("TimeExpenseSettings_ShowSecondaryCodeDropDown")]
		public bool UsesSecondaryCode { get; set; }

		#endregion

		#region Statement Specific Fields

		public string StartDateFormatted
		{
			get
			{
				if (StartDate == DateTime.MinValue) { return ""; }

				return StartDate.ToShortDateString();
			}
		}

		public string EndDateFormatted
		{
			get
			{
				if (EndDate == DateTime.MinValue) { return ""; }

				return EndDate.ToShortDateString();
			}
		}

		#endregion

		#region Unbilled Specific Fields

		public string[] DeletedLineItems { get; set; }
		public List<BasicField> AdditionalFields { get; set; }

		public InvoiceGridSettings InvoiceGridSettings { get; set; }
		public List<GridColumn> GridColumns { get; set; }
		public List<GridColumn> TimeColumns { get; set; }
		public List<GridColumn> ExpenseColumns { get; set; }
		public List<GridColumn> StaffSummaryColumns { get; set; }
		public string InvoiceViewSetting { get; set; }
		public string CurrentInvoiceViewName { get; set; }

		#endregion

		#region Generated Invoice Specific Fields

		public InvoiceTemplate InvoiceTemplate { get; set; }
		public List<LineItemGroup> LineItemGroups { get; set; }
		
		public LineItemGroup TimeLineItemGroup { get; set; }
		public LineItemGroup ExpenseLineItemGroup { get; set; }
		public List<StaffSummaryLineItem> StaffSummaryLineItems { get; set; }
		public List<PhaseTableSummaryLineItem> PhaseTableSummaryLineItems { get; set; }
		public List<ExpenseLineItem> ExpenseSummaryLineItems { get; set; }
		public List<InvoiceTrustModel> TrustAccounts { get; set; }
		public StatementOfAccount StatementOfAccount { get; set; }
		public RemittanceCopy RemittanceCopy { get; set; }

		public decimal TotalPayments { get; set; }
		
		public List<PaymentCreditModel> PaymentRecords
		{
			get
			{
				return _paymentRecords ?? (_paymentRecords = new List<PaymentCreditModel>());
			}
			set
			{
				_paymentRecords = value;
			}
		}
		
		/// <summary>
		/// Except when no list exists yet, the result is a new list holding only records with
		/// ShouldPrint set, so changes to it do not reach PaymentRecords. In the empty case, the
		/// newly created backing list itself is returned.
		/// </summary>
		public List<PaymentCreditModel> PaymentRecordsPrint
		{
			get
			{
				return _paymentRecords == null
					       ? (_paymentRecords = new List<PaymentCreditModel>())
					       : _paymentRecords.Where(x => x.ShouldPrint)
					                        .ToList();
			}
		}
		
		/// <summary>
		/// Example: printable payments 500, printable unapplied 100, refunds 50, transfers 20 and
		/// retainer transfers 0 give 530.
		/// </summary>
		public decimal TotalPaymentsPrint
		{
			get
			{
				return PaymentRecordsPrint.Sum(a => a.Amount) + UnallocatedAmountPrint - Refunds - Transfers -
				       RetainerTransfers;
			}
		}
		
		/// <summary>
		/// This counts only printable payment records flagged FromRetainer.
		/// GetPrintValPayCreditNoRetainer subtracts this amount to split retainer-funded payments
		/// from the others.
		/// </summary>
		public decimal TotalRetainerPaymentsPrint
		{
			get
			{
				return PaymentRecordsPrint.Where(x => x.FromRetainer)
				                          .Sum(a => a.Amount);
			}
		}
		
		public decimal Credits { get; set; }
		
		public List<PaymentCreditModel> CreditRecords
		{
			get
			{
				return _creditRecords ?? (_creditRecords = new List<PaymentCreditModel>());
			}
			set
			{
				_creditRecords = value;
			}
		}
		
		public List<PaymentCreditModel> CreditRecordsPrint
		{
			get
			{
				return _creditRecords == null
					       ? (_creditRecords = new List<PaymentCreditModel>())
					       : _creditRecords.Where(x => x.ShouldPrint)
					                       .ToList();
			}
		}
		
		public decimal TotalCreditsPrint
		{
			get
			{
				return CreditRecordsPrint.Sum(a => a.Amount);
			}
		}
		
		public decimal Refunds { get; set; }
		
		public List<PaymentCreditModel> RefundRecords
		{
			get
			{
				return _refundRecords ?? (_refundRecords = new List<PaymentCreditModel>());
			}
			set
			{
				_refundRecords = value;
			}
		}
		
		public List<PaymentUnallocatedPayoffModel> PayoffModels
		{
			get
			{
				return _payoffModels ?? (_payoffModels = new List<PaymentUnallocatedPayoffModel>());
			}
			set
			{
				_payoffModels = value;
			}
		}
		
		/// <summary>
		/// The first read with nothing assigned creates a blank TrustAccount and keeps it. Callers
		/// therefore always get an object, even when no auto-payment account was chosen.
		/// </summary>
		public TrustAccount TrustAccountForAutoPayment
		{
			get
			{
				return _trustAccountForAutoPayment ?? (_trustAccountForAutoPayment = new TrustAccount());
			}
			set
			{
				_trustAccountForAutoPayment = value;
			}
		}
		
		public TrustAccount RetainerAccountForAutoPayment
		{
			get
			{
				return _retainerAccountForAutoPayment ?? (_retainerAccountForAutoPayment = new TrustAccount());
			}
			set
			{
				_retainerAccountForAutoPayment = value;
			}
		}
		
		public List<TrustTransactionLineItem> PossibleTrustTransactionLineItems
		{
			get
			{
				return _possibleTrustTransactionLineItems ?? (_possibleTrustTransactionLineItems = new List<TrustTransactionLineItem>());
			}
			set
			{
				_possibleTrustTransactionLineItems = value;
			}
		}
		
		public List<TrustTransactionLineItem> PossibleRetainerTransactionLineItems
		{
			get
			{
				return _possibleRetainerTransactionLineItems ?? (_possibleRetainerTransactionLineItems = new List<TrustTransactionLineItem>());
			}
			set
			{
				_possibleRetainerTransactionLineItems = value;
			}
		}
		
		public List<PaymentCreditModel> PossiblePaymentRecords
		{
			get
			{
				return _possiblePaymentRecords ?? (_possiblePaymentRecords = new List<PaymentCreditModel>());
			}
			set
			{
				_possiblePaymentRecords = value;
			}
		}
		
		public List<PaymentCreditModel> PossibleCreditRecords
		{
			get
			{
				return _possibleCreditRecords ?? (_possibleCreditRecords = new List<PaymentCreditModel>());
			}
			set
			{
				_possibleCreditRecords = value;
			}
		}

		/// <summary>
		/// An invoice counts as a prebill whenever it is not posted. No separate flag is kept for
		/// this.
		/// </summary>
		public bool IsPrebill
		{
			get
			{
				return !IsPosted;
			}
		}

		public bool IsUsingPrebillTemplate { get; set; }

		#endregion

		#region Flat Rate Fields

		public bool UseFlatRateSummary { get; set; }

		public string PostFlatRateSummary { get; set; }

		public decimal PostFlatRateFeeTotal { get; set; }
		
		public decimal ProjectAmountRemaining { get; set; }
		
		public decimal ProjectAmountTotal { get; set; }
		
		public decimal ProjectPaidTotal { get; set; }

		public FeeArrangementCategories FeeArrangement { get; set; }

		public bool IsFlatRateTaxable { get; set; }

		/// <summary>
		/// Setting false does not make this false when FeeArrangement is Project or Subscription,
		/// because the getter ORs the stored flag with those two cases. SetLineItemDependentFields
		/// reads this value to decide whether PostFlatRateFeeTotal is added.
		/// </summary>
		public bool isFlatRate
		{
			get
			{
				return _isFlatRate || FeeArrangement == FeeArrangementCategories.Project || FeeArrangement == FeeArrangementCategories.Subscription;
			}
			set
			{
				_isFlatRate = value;
			}
		}

		#endregion

		public bool PrintDateAndNumberSection { get; set; }

		public bool PrintSubSections { get; set; }

		public bool SeperateExpense { get; set; }

		/// <summary>
		/// Setting isFlatRate here only clears the backing flag, so a fee arrangement assigned
		/// later can still make isFlatRate true.
		/// </summary>
		public InvoiceModel()
		{
			LineItemGroups = new List<LineItemGroup>();
			PrintPreviousBalance = false;
			AutoApplyCredits = false;
			AutoApplyPayments = false;
			AutoApplyTrust = false;
			AutoApplyRetainer = false;
			BillPaymentOptions = new List<BillPaymentOption>();
			GeneratingStatement = false;
			PrintDateAndNumberSection = true;
			PrintCoverPage = true;
			PrintSubSections = true;
			SeperateExpense = false;
			isFlatRate = false;
		}

		/// <summary>
		/// This takes the first non-null field whose FieldId matches. It returns DisplayValue when
		/// getDisplayValue is set and DataValue otherwise. With no fields or no match, it returns
		/// an empty string.
		/// </summary>
		public string GetAdditionalField(string fieldId, bool getDisplayValue = false)
		{
			if (!AdditionalFields.CollectionIsNullOrEmpty())
			{
				BasicField additionalField = AdditionalFields.FirstOrDefault(a => a != null && a.FieldId.StringsAreEqual(fieldId));

				if (additionalField != null)
				{
					if (getDisplayValue)
						return additionalField.DisplayValue;

					return additionalField.DataValue;
				}
			}
			return string.Empty;
		}

        /// <summary>
        /// This rebuilds LineItemGroups from LineItems using the grid columns marked as group
        /// levels "1" and "2", and needs InvoiceGridSettings to be set. If no column has level "1",
        /// LineItemGroups is left empty. TimeLineItemGroup and ExpenseLineItemGroup are only
        /// assigned, never cleared, so without Time or Expense keys they keep whatever they held
        /// before.
        /// </summary>
        public void GroupLineItems(BillHistoryEntryFilter filter = null, bool historyBill = false)
        {
            
            // Only the first column with GroupLevel "1" is used, and any later ones are ignored.
            // The Quantity, Price and Total columns found next only supply the header labels for
            // each group.
            var groupLevel1Column = InvoiceGridSettings.Columns.Where(a => a.GroupLevel == "1")
                .Select(a => a)
                .FirstOrDefault();
            LineItemGroups = new List<LineItemGroup>();
            if (groupLevel1Column != null)
            {               
                GridColumn qtyColumn = InvoiceGridSettings.Columns.Where(a => a.DataField == "Quantity")
                    .Select(a => a)
                    .FirstOrDefault();

                GridColumn priceColumn = InvoiceGridSettings.Columns.Where(a => a.DataField == "Price")
                    .Select(a => a)
                    .FirstOrDefault();

                GridColumn totalColumn = InvoiceGridSettings.Columns.Where(a => a.DataField == "Total")
                    .Select(a => a)
                    .FirstOrDefault();

                // Level-one groups are keyed by each item's field value as a string. Class groups
                // are sorted in descending key order and every other column in ascending order.
                // So, for example, "Time" comes before "Expense".
                foreach (var newGroups in groupLevel1Column.DataField == "Class"
                                              ? LineItems.GroupBy(t => t.GetFieldValue(groupLevel1Column))
                                                         .OrderByDescending(newGroup => newGroup.Key)
                                              : LineItems.GroupBy(t => t.GetFieldValue(groupLevel1Column))
                                                         .OrderBy(newGroup => newGroup.Key))
                {
                    var group = new LineItemGroup
                    {
                        GroupName = newGroups.Key,
                        LineItems = newGroups.ToList()
                    };
                    group.GroupColumnName = groupLevel1Column.Label;
                    // An Expense group under a Class grouping always gets the plain "Qty" and
                    // "Price" headers. Every other group takes the grid's own labels, falling back
                    // to "Qty", "Price" and "Amount" when those columns are absent.
                    group.QtyColumnLabel = groupLevel1Column.DataField == "Class" && newGroups.Key == "Expense"
     ? "Qty"
     : qtyColumn != null
         ? qtyColumn.Label
         : "Qty";
                    group.PriceColumnLabel = groupLevel1Column.DataField == "Class" && newGroups.Key == "Expense"
                        ? "Price"
                        : priceColumn != null
                            ? priceColumn.Label
                            : "Price";
                    group.AmountColumnLabel = totalColumn != null ? totalColumn.Label : "Amount";

                    // The filter changes the shared InvoiceGridSettings columns by marking
                    // ProductName or Date columns as level "2". The change stays after this method
                    // returns, so later calls and later groups in this loop see it too.
                    if (filter != null)
                    {
                        if (filter.HistoryBillGroup == HistoryBillGroup.TimeExpense_Code)
                        {
                            foreach (GridColumn c in InvoiceGridSettings.Columns.Where(c => c.DataField == "ProductName"))
                            {
                                c.GroupLevel = "2";
                            }
                        }
                        else if (filter.HistoryBillGroup == HistoryBillGroup.TimeExpense_Date)
                        {
                            foreach (GridColumn c in InvoiceGridSettings.Columns.Where(c => c.DataField == "Date"))
                            {
                                c.GroupLevel = "2";
                            }
                        }
                    }

                    // This picks the first level "2" column in column order. A column that was
                    // already level "2" and sits before the one the filter marked will win over
                    // it.
                    var groupLevel2Column = InvoiceGridSettings.Columns.Where(a => a.GroupLevel == "2")
                        .Select(a => a)
                        .FirstOrDefault();

                    if (groupLevel2Column != null)
                    {
                        
                        IEnumerable<IGrouping<string, LineItemModel>> group2IGroupings =
                            Enumerable.Empty<IGrouping<string, LineItemModel>>();

                        if (groupLevel2Column.DataField == "Class")
                        {
                            group2IGroupings =
                                from t in newGroups
                                group t by t.GetFieldValue(groupLevel2Column)
                                into newGroup2
                                orderby newGroup2.Key descending
                                select newGroup2;
                        }
                        else
                        {
                            // For history bills not grouped by Class, only Class 1 items are kept
                            // in the sub-groups. Date keys are then ordered by the date parsed
                            // from the key rather than by the text, so a text key of "10/..."
                            // cannot sort ahead of "9/...".
                            if (historyBill)
                            {
                                if (groupLevel2Column.DataField == "Date")
                                {
                                    group2IGroupings =
                                        from t in newGroups
                                        where t.Class == 1
                                        group t by t.GetFieldValue(groupLevel2Column)
                                        into newGroup2
                                        orderby MesaUtilsBase.ParseDateString(newGroup2.Key, "s")
                                        select newGroup2;
                                }
                                else
                                {
                                    group2IGroupings =
                                        from t in newGroups
                                        where t.Class == 1
                                        group t by t.GetFieldValue(groupLevel2Column)
                                        into newGroup2
                                        orderby newGroup2.Key
                                        select newGroup2;
                                }
                            }
                            else
                            {
                                group2IGroupings =
                                    from t in newGroups
                                    group t by t.GetFieldValue(groupLevel2Column)
                                    into newGroup2
                                    orderby newGroup2.Key
                                    select newGroup2;
                            }
                        }
                        foreach (var newGroups2 in group2IGroupings)
                        {
                            
                            var group2 = new LineItemGroup();
                            group2.GroupColumnName = groupLevel2Column.Label;
                            // When grouping history bills by code, the items in each sub-group are
                            // sorted by Date. In every other case they keep the order they had in
                            // LineItems.
                            if (filter != null && filter.HistoryBillGroup == HistoryBillGroup.TimeExpense_Code)
                            {
                                group2.GroupName = newGroups2.Key;
                                group2.LineItems = newGroups2.OrderBy(x => x.Date).ToList();
                            }
                            else
                            {
                                group2.GroupName = newGroups2.Key;
                                group2.LineItems = newGroups2.ToList();
                            }
                            group2.QtyColumnLabel = groupLevel2Column.DataField == "Class" && newGroups2.Key == "Expense"
                                ? "Qty"
                                : qtyColumn != null
                                    ? qtyColumn.Label
                                    : "Qty";
                            group2.PriceColumnLabel = groupLevel2Column.DataField == "Class" &&
                                                      newGroups2.Key == "Expense"
                                                          ? "Price"
                                                          : priceColumn != null
                                                                ? priceColumn.Label
                                                                : "Price";
                            group2.AmountColumnLabel = totalColumn != null ? totalColumn.Label : "Amount";
                            // Sub-groups are attached in the order of group2IGroupings. A Class
                            // sub-group named "Time" or "Expense" becomes the invoice-wide time or
                            // expense group.
                            group.LineItemGroups.Add(group2);

                            // check for time and expense groups in level 2 - TFS 16206
                            if (groupLevel2Column.DataField == "Class")
                            {
                                if (newGroups2.Key == "Expense")
                                {
                                    ExpenseLineItemGroup = group2;
                                }
                                else if (newGroups2.Key == "Time")
                                {
                                    TimeLineItemGroup = group2;
                                }
                            }

                        }


                    }
                    // When level one is itself the Class column, this assignment comes after the
                    // sub-group loop, so the level-one group overrides any time or expense group
                    // set from level two.
                    LineItemGroups.Add(group);

                    // check for time and expense groups in level 1
                    if (groupLevel1Column.DataField == "Class")
                    {
                        if (newGroups.Key == "Expense")
                        {
                            ExpenseLineItemGroup = group;
                        }
                        else if (newGroups.Key == "Time")
                        {
                            TimeLineItemGroup = group;
                        }
                    }
                }
            }
        }

        public string lineItemsTimeName = "Fees";
        public string lineItemsTimeFooter = "Fees Subtotal";
        public string lineItemsExpenseName = "Expenses";
        public string lineItemsExpenseFooter = "Expenses Subtotal";

		/// <summary>
		/// This builds one staff summary row per group of Class 1 items and sets the list to null
		/// when there are none. Grouping by name alone yields an effective rate of fees divided by
		/// hours. Otherwise rows are split by name, price and billable flag, and the price is used
		/// as the rate.
		/// </summary>
		public void setStaffSummary(bool groupStaffSummaryByRate = true)
		{
			StaffSummaryLineItems = new List<StaffSummaryLineItem>();

			if (groupStaffSummaryByRate)
			{
				var staffQuery =
					from a in LineItems
					where a.Class == 1
					group a by a.Username into newGroup
					orderby newGroup.Key
					select newGroup;

				StaffSummaryLineItem summaryLineItem = null;

				foreach (var newGroup in staffQuery)
				{
					summaryLineItem = new StaffSummaryLineItem();
					summaryLineItem.Name = newGroup.Key;
					summaryLineItem.IsNonBillable = false;
					var items = newGroup.ToList();
					summaryLineItem.Hours = items.Where(x => !x.HideFromInvoice).Select(a => a.Quantity).Sum();
					summaryLineItem.Fees = items.Where(x => (!x.IsNonBillable && !x.HideFromInvoice)).Select(a => a.Total).Sum();
					// Hours include non-billable entries but Fees do not, which pulls the rate
					// down. For example, 2 billable hours worth 200 plus 1 non-billable hour give
					// 3 hours, 200 in fees and an unrounded rate of about 66.67. Zero hours give a
					// rate of 0.
					summaryLineItem.Rate = summaryLineItem.Hours > 0 ? summaryLineItem.Fees / summaryLineItem.Hours : 0.00M;
					
					// Extra fields come only from the group's first item, and only those whose
					// FieldId ends with the fixed suffix are kept.
					var lineItem = newGroup.First();

					if (!lineItem.AdditionalFields.CollectionIsNullOrEmpty())
					{
						for (int i = 0; i < lineItem.AdditionalFields.Count; i++)
						{
							var field = lineItem.AdditionalFields[i];

							if (!string.IsNullOrEmpty(field.FieldId) && field.FieldId.EndsWith("32:3253"))
								summaryLineItem.AddField(field.FieldId, field.DisplayValue);
						}
					}
					StaffSummaryLineItems.Add(summaryLineItem);
				}
			}
			else
			{
				// Billable and non-billable time at the same name and price form separate rows,
				// ordered by name, then price, then billable flag.
				var staffQuery =
					from a in LineItems
					where a.Class == 1
					group a by new { a.Username, a.Price, a.IsNonBillable } into newGroup
					orderby newGroup.Key.Username, newGroup.Key.Price, newGroup.Key.IsNonBillable
					select newGroup;

				StaffSummaryLineItem summaryLineItem = null;
				List<StaffSummaryLineItem> StaffRecords = new List<StaffSummaryLineItem>();

				foreach (var staff in staffQuery)
				{
					summaryLineItem = new StaffSummaryLineItem();
					summaryLineItem.Name = staff.Key.Username;
					summaryLineItem.IsNonBillable = staff.Key.IsNonBillable;
					var items = staff.ToList();
					summaryLineItem.Hours = items.Where(x => !x.HideFromInvoice).Select(a => a.Quantity).Sum();
					summaryLineItem.Fees = items.Where(x => (!x.IsNonBillable && !x.HideFromInvoice)).Select(a => a.Total).Sum();
					summaryLineItem.Rate = staff.Key.Price;
					var lineItem = staff.First();

					if (!lineItem.AdditionalFields.CollectionIsNullOrEmpty())
					{
						for (int i = 0; i < lineItem.AdditionalFields.Count; i++)
						{
							var field = lineItem.AdditionalFields[i];

							if (!string.IsNullOrEmpty(field.FieldId) && field.FieldId.EndsWith("32:3253"))
								summaryLineItem.AddField(field.FieldId, field.DisplayValue);
						}
					}
					StaffRecords.Add(summaryLineItem);
				}

				// This regroups the rows by name, rate and billable flag. Hours are summed, while
				// Fees, Rate and AdditionalFields are taken from the first row of each group.
				var staffGroupQuery =
					from d in StaffRecords
					group d by new { d.Name, d.Rate, d.IsNonBillable } into g
					select new { Name = g.Key.Name, IsNonBillable = g.Key.IsNonBillable, Hours = g.Sum(s => s.Hours), Fees = g.First().Fees, Rate = g.First().Rate, AdditionalFields = g.First().AdditionalFields };

				foreach (var staff in staffGroupQuery)
				{
					summaryLineItem = new StaffSummaryLineItem();
					summaryLineItem.Name = staff.Name;
					summaryLineItem.IsNonBillable = staff.IsNonBillable;
					summaryLineItem.Hours = staff.Hours;
					summaryLineItem.Fees = staff.Fees;
					summaryLineItem.Rate = staff.Rate;
					summaryLineItem.AdditionalFields = staff.AdditionalFields;
					StaffSummaryLineItems.Add(summaryLineItem);
				}

			}

			// An empty result is turned into null, so callers test for null rather than for an
			// empty list to skip the section.
			if (StaffSummaryLineItems.Count == 0)
			{
				StaffSummaryLineItems = null;
			}
		}

		/// <summary>
		/// This totals Class 2 items by ProductName, sorted by name. Charges add every item's
		/// Total, including hidden and non-billable ones. With no Class 2 items the list becomes
		/// null.
		/// </summary>
		public void setExpenseSummary()
		{
			ExpenseSummaryLineItems = new List<ExpenseLineItem>();
			var staffQuery =
				from a in LineItems
				where a.Class == 2
				group a by a.ProductName into newGroup
				orderby newGroup.Key
				select newGroup;

			ExpenseLineItem summaryLineItem = null;

			foreach (var newGroup in staffQuery)
			{
				summaryLineItem = new ExpenseLineItem();
				summaryLineItem.Name = newGroup.Key;
				var items = newGroup.ToList();
				summaryLineItem.Charges = items.Select(a => a.Total).Sum();
				ExpenseSummaryLineItems.Add(summaryLineItem);
			}

			if (ExpenseSummaryLineItems.Count == 0)
			{
				ExpenseSummaryLineItems = null;
			}
		}

		/// <summary>
		/// This groups every line item of any class by ProductName and Price. Hours, Fees and the
		/// effective rate are worked out as in the name-only staff summary. With no line items the
		/// list becomes null.
		/// </summary>
		public void setPhaseTableSummary()
		{
			List<PhaseTableSummaryLineItem> PhaseTableLines = new List<PhaseTableSummaryLineItem>();
			PhaseTableSummaryLineItems = new List<PhaseTableSummaryLineItem>();

			var staffQuery =
				from a in LineItems
				group a by new { Name = a.ProductName, a.Price } into newGroup
				orderby newGroup.Key.Name, newGroup.Key.Price
				select newGroup;

			PhaseTableSummaryLineItem summaryLineItem = null;

			foreach (var staff in staffQuery)
			{
				summaryLineItem = new PhaseTableSummaryLineItem();
				summaryLineItem.Name = staff.Key.Name;
				var items = staff.ToList();
				summaryLineItem.Hours = items.Where(x => !x.HideFromInvoice).Select(a => a.Quantity).Sum();
				summaryLineItem.Fees = items.Where(x => (!x.IsNonBillable && !x.HideFromInvoice)).Select(a => a.Total).Sum();
				summaryLineItem.Rate = summaryLineItem.Hours > 0 ? summaryLineItem.Fees / summaryLineItem.Hours : 0.00M;
				var lineItem = staff.First();

				if (!lineItem.AdditionalFields.CollectionIsNullOrEmpty())
				{
					for (int i = 0; i < lineItem.AdditionalFields.Count; i++)
					{
						var field = lineItem.AdditionalFields[i];

						if (!string.IsNullOrEmpty(field.FieldId) && field.FieldId.EndsWith("32:3253"))
							summaryLineItem.AddField(field.FieldId, field.DisplayValue);
					}
				}
				PhaseTableLines.Add(summaryLineItem);
			}

			// Two price groups of the same product whose computed rates match are merged here. For
			// example, 1 hour at 100 and 2 hours at 100 differ only if their prices differ. The
			// merged row sums the hours but keeps the Fees, Rate and fields of the first row.
			var staffGroupQuery =
				from d in PhaseTableLines
				group d by new { d.Name, d.Rate } into g
				select new { Name = g.Key.Name, Hours = g.Sum(s => s.Hours), Fees = g.First().Fees, Rate = g.First().Rate, AdditionalFields = g.First().AdditionalFields };

			foreach (var staff in staffGroupQuery)
			{
				summaryLineItem = new PhaseTableSummaryLineItem();
				summaryLineItem.Name = staff.Name;
				summaryLineItem.Hours = staff.Hours;
				summaryLineItem.Fees = staff.Fees;
				summaryLineItem.Rate = staff.Rate;
				summaryLineItem.AdditionalFields = staff.AdditionalFields;
				PhaseTableSummaryLineItems.Add(summaryLineItem);
			}

			if (PhaseTableSummaryLineItems.Count == 0)
			{
				PhaseTableSummaryLineItems = null;
			}
		}

		/// <summary>
		/// This applies another model's proposed payoff to this invoice. It adds the proposed
		/// trust, retainer, payment and credit entries. It then lowers any matching unassigned
		/// payment or credit records and unapplied balances, and updates the running totals and
		/// Balance. The steps change this model in place and are not undone if a later step fails.
		/// </summary>
		public void MergePossiblePayoff(InvoiceModel payoff)
		{
			if (payoff.PossibleTrustTransactionLineItems != null && payoff.PossibleTrustTransactionLineItems.Count > 0)
			{
				if (TrustAccounts != null && TrustAccounts.Count > 0)
				{
					// Every proposed trust line item is added to the account whose id matches the
					// first proposed item. This works only if all proposed items belong to one
					// account.
					int defaultTrustAcctIdForAutoPaymnt = payoff.PossibleTrustTransactionLineItems.ElementAt(0).TrustAccountId;
					if (TrustAccounts.Where(x => x.TrustAccountId == defaultTrustAcctIdForAutoPaymnt).FirstOrDefault().TransactionLineItems != null)
					{
						TrustAccounts.Where(x => x.TrustAccountId == defaultTrustAcctIdForAutoPaymnt).FirstOrDefault().TransactionLineItems.AddRange(payoff.PossibleTrustTransactionLineItems);
					}
				}				
			}

			if (payoff.PossibleRetainerTransactionLineItems != null && payoff.PossibleRetainerTransactionLineItems.Count > 0)
			{
				if (TrustAccounts != null && TrustAccounts.Count > 0)
				{
					int defaultRetainerAcctIdForAutoPaymnt = payoff.PossibleRetainerTransactionLineItems.ElementAt(0).TrustAccountId;
					if (TrustAccounts.Where(x => x.TrustAccountId == defaultRetainerAcctIdForAutoPaymnt).FirstOrDefault().TransactionLineItems != null)
					{
						TrustAccounts.Where(x => x.TrustAccountId == defaultRetainerAcctIdForAutoPaymnt).FirstOrDefault().TransactionLineItems.AddRange(payoff.PossibleRetainerTransactionLineItems);
					}
				}
			}

			// The proposed records are appended before the matching loops run, so the lookup for a
			// record with an empty InvoiceId and the same PaymentId searches both the existing and
			// the newly added records.
			PaymentRecords.AddRange(payoff.PossiblePaymentRecords);
			CreditRecords.AddRange(payoff.PossibleCreditRecords);

			// A match found here is lowered by the amount being applied. For example, an
			// unassigned payment of 500 with 200 proposed leaves 300.
			for (int x = 0; x < payoff.PossiblePaymentRecords.Count; x++)
			{
				PaymentCreditModel newPayment = payoff.PossiblePaymentRecords[x];
				PaymentCreditModel trustPayment =
					PaymentRecords.FirstOrDefault(p => p.InvoiceId == Guid.Empty && p.PaymentId == newPayment.PaymentId);

				if (trustPayment != null)
				{
					trustPayment.Amount -= newPayment.Amount;
				}
			}
			//then credits
			for (int x = 0; x < payoff.PossibleCreditRecords.Count; x++)
			{
				PaymentCreditModel newPayment = payoff.PossibleCreditRecords[x];
				PaymentCreditModel trustPayment =
					CreditRecords.FirstOrDefault(p => p.InvoiceId == Guid.Empty && p.PaymentId == newPayment.PaymentId);

				if (trustPayment != null)
				{
					trustPayment.Amount -= newPayment.Amount;
				}
			}

			// Each unapplied record is lowered by the sum of the proposed distributions that name
			// its Id. For example, 300 with distributions of 100 and 50 leaves 150. Payment and
			// credit distributions both draw on the same PaymentUnallocatedRecords list.
			if (payoff.PossiblePaymentUnallocatedDistributions.Count > 0)
			{
				for (int x = 0; x < PaymentUnallocatedRecords.Count; x++)
				{
					PaymentUnallocated existingUnallocated = PaymentUnallocatedRecords[x];

					if (existingUnallocated != null)
					{
						decimal use = payoff.PossiblePaymentUnallocatedDistributions.Where(x2 => x2.PaymentUnallocatedId == existingUnallocated.Id).Sum(x2 => x2.Amount);

						existingUnallocated.Amount -= use;
					}
				}
			}

			if (payoff.PossibleCreditUnallocatedDistributions.Count > 0)
			{
				for (int x = 0; x < PaymentUnallocatedRecords.Count; x++)
				{
					PaymentUnallocated existingUnallocated = PaymentUnallocatedRecords[x];

					if (existingUnallocated != null)
					{
						decimal use = payoff.PossibleCreditUnallocatedDistributions.Where(x2 => x2.PaymentUnallocatedId == existingUnallocated.Id).Sum(x2 => x2.Amount);

						existingUnallocated.Amount -= use;
					}
				}
			}

			// Example: proposed payments of 200 and credits of 50 raise TotalPayments by 200 and
			// Credits by 50, and take Balance from 1000 down to 750.
			decimal payTotal = payoff.PossiblePaymentRecords.Select(a => a.Amount).Sum();
			decimal credTotal = payoff.PossibleCreditRecords.Select(a => a.Amount).Sum();

			TotalPayments += payTotal;
			Credits += credTotal;
			Balance -= (payTotal + credTotal);
		}
        /// <summary>
        /// Negative values are formatted as a leading minus followed by the positive currency
        /// amount. This keeps negatives from taking whatever negative pattern the current culture's
        /// currency format uses, such as parentheses.
        /// </summary>
        public string CurrencyDisplay(decimal value)
        {
            if (value < 0)
            {
                return string.Format("-{0:C}", -value);
            }

            return value.ToString("C");
        }
        
		/// <summary>
		/// The value is formatted with CurrencyDisplay, and " /hr" is appended. For example, 150
		/// gives the currency form of 150 followed by " /hr".
		/// </summary>
		public string RateDisplay(decimal value)
		{
			string rateStr = string.Empty;

			if (value - Math.Truncate(value) != 0)
			{
				rateStr = CurrencyDisplay(value);
			}
			else
			{
				rateStr = CurrencyDisplay(Math.Truncate(value));
			}

			return rateStr + " /hr";
		}
		public decimal MatterDebitsCredits { get; set; }
		public bool ShowTax
		{
			get
			{
				return Tax > 0;
			}
		}
		public bool ShowDiscount
		{
			get
			{
				return DiscountTotal > 0;
			}
		}
		public bool ShowInterest
		{
			get
			{
				return Interest > 0;
			}
		}
		/// <summary>
		/// The subtotal line is shown only when something is added to or taken from it. With no
		/// tax, discount or interest it would repeat the total.
		/// </summary>
		public bool ShowSubTotal
		{
			get
			{
				return ShowTax || ShowDiscount || ShowInterest;
			}
		}
		/// <summary>
		/// Flags are checked in a fixed order: refund first, then reversal, then credit, with
		/// "Payment" as the fallback. A record with more than one flag set gets the first matching
		/// name.
		/// </summary>
		public string GetPaymentsLineName(PaymentCreditModel line)
		{
			if (line.IsRefund)
			{
				return "Refund";
			}
			else if (line.IsReversal)
			{
				return "Payment Reversal";
			}
			else if (line.IsCredit)
			{
				return "Credit";
			}
			else
			{
				return "Payment";
			}
		}
		public string GetUnallocatedLineName(PaymentUnallocated line)
		{
			return "Unapplied " + (line.IsCredit ? "Credit" : "Payment");
		}
		/// <summary>
		/// Refunds keep their own sign, while every other line is shown negated. A payment of 100
		/// therefore prints as minus 100, because it reduces the amount owed.
		/// </summary>
		public string FormatPaymentsLineAmount(PaymentCreditModel line)
		{
			if (line.IsRefund)
				return CurrencyDisplay(line.Amount);

			return CurrencyDisplay(-line.Amount);
		}
		/// <summary>
		/// With previous balance printing on, the unapplied, refund and transfer terms cancel out
		/// of TotalPaymentsPrint. What remains is the printable payments plus the printable
		/// credits, for example 500 + 30 = 530. Otherwise the stored TotalPayments plus Credits are
		/// used.
		/// </summary>
		public decimal GetPrintValTotalPaid
		{
			get
			{
				decimal retVal = default(decimal);

				if (PrintPreviousBalance)
				{
					retVal = TotalPaymentsPrint
						- (UnallocatedAmountPrint - Refunds - Transfers - RetainerTransfers)
						+ TotalCreditsPrint;
				}
				else
				{
					retVal = (TotalPayments + Credits);
				}

				return retVal;
			}
		}
		/// <summary>
		/// A positive total is negated, so the printed value is always zero or negative. Zero
		/// prints blank unless the grid settings ask for zero payments to be shown.
		/// </summary>
		public string GetPrintValPayCredit
		{
			get
			{
				string retVal = string.Empty;

				decimal val = GetPrintValTotalPaid;

				if (val != 0 || (InvoiceGridSettings != null && InvoiceGridSettings.ShowZeroPayments))
				{
					retVal = val > 0 ? CurrencyDisplay(-(val)) : CurrencyDisplay((val));
				}
				return retVal;

			}
		}

		/// <summary>
		/// This shows the same signed figure as GetPrintValPayCredit minus the retainer-funded
		/// payments. For example, a total of 530 with 100 from retainer prints as minus 430.
		/// </summary>
		public string GetPrintValPayCreditNoRetainer
		{
			get
			{
				string retVal = string.Empty;
				decimal val = GetPrintValTotalPaid - TotalRetainerPaymentsPrint;

				if (val != 0 || (InvoiceGridSettings != null && InvoiceGridSettings.ShowZeroPayments))
				{
					retVal = val > 0 ? CurrencyDisplay(-val) : CurrencyDisplay(val);
				}

				return retVal;
			}
		}

		/// <summary>
		/// Unlike the two figures above, a zero amount here is always blank, whatever
		/// ShowZeroPayments says.
		/// </summary>
		public string GetPrintValPaymentsFromRetainer
		{
			get
			{
				string retval = string.Empty;

				decimal val = TotalRetainerPaymentsPrint;

				if (val != 0)
				{
					retval = val > 0 ? CurrencyDisplay(-val) : CurrencyDisplay(val);
				}

				return retval;
			}
		}

		public string GetPrintValRefund
		{
			get
			{
				string retVal = string.Empty;

				if (Refunds != 0)
				{
					retVal = CurrencyDisplay(Refunds);
				}
				return retVal;
			}
		}
		/// <summary>
		/// This is zero unless the previous balance section is printed. Both
		/// GetPrintValUnallocatedPayment and GetNetPayment then leave unapplied amounts out.
		/// </summary>
		public decimal GetPrintTotalUnallocated
		{
			get
			{
				decimal retVal = default(decimal);
				if (PrintPreviousBalance)
				{
					retVal = UnallocatedAmountPrint;
				}

				return retVal;
			}
		}
		public string GetPrintValUnallocatedPayment
		{
			get
			{
				decimal val = GetPrintTotalUnallocated;

				string retVal = string.Empty;

				if (val != 0)
				{
					retVal = val > 0 ? CurrencyDisplay(-val) : CurrencyDisplay((val));
				}
				return retVal;
			}
		}
		/// <summary>
		/// With previous balance printing on, refunds and transfers are added back and unapplied
		/// amounts taken off. For example, total paid 530, refunds 50, transfers 20 and unapplied
		/// 100 give -530 + 50 + 20 - 100 = -560.
		/// </summary>
		public decimal GetNetPayment
		{
			get
			{
				decimal retVal = -GetPrintValTotalPaid;
				if (PrintPreviousBalance)
				{
					retVal +=
						+ Refunds
						+ Transfers
						+ RetainerTransfers
						- GetPrintTotalUnallocated;
				}
				return retVal;
			}
		}
		public string GetPrintValTransfers
		{
			get
			{
				string retVal = string.Empty;

				if (Transfers != 0)
				{
					retVal = CurrencyDisplay(Transfers);
				}
				return retVal;
			}
		}
		public string GetPrintValRetainerTransfers
		{
			get
			{
				string retVal = string.Empty;

				if (RetainerTransfers != 0)
				{
					retVal = CurrencyDisplay(RetainerTransfers);
				}
				return retVal;
			}
		}
		/// <summary>
		/// The list holds printable payments, then printable credits, then all refunds, then all
		/// transfers, in that order. It is rebuilt on every read.
		/// </summary>
		public List<PaymentCreditModel> GetPaymentsSectionList
		{
			get
			{
				List<PaymentCreditModel> combined = new List<PaymentCreditModel>();

				combined.AddRange(PaymentRecordsPrint);
				combined.AddRange(CreditRecordsPrint);
				combined.AddRange(RefundRecords);
				combined.AddRange(TransferRecords);

				return combined;
			}
		}
		/// <summary>
		/// Any refund, transfer or unapplied record shows the section, even when its amount is
		/// zero. Otherwise it depends on whether the paid figure printed as non-blank.
		/// </summary>
		public bool ShowPaymentSection
		{
			get
			{
				if (!string.IsNullOrEmpty(GetPrintValPayCredit) || RefundRecords.Count > 0 || TransferRecords.Count > 0 ||
					PaymentUnallocatedRecords.Count > 0)
					return true;

				return false;
			}
		}


		/// <summary>
		/// Primary purpose of this routine is to create a placeholder line item that is used to store the flat rate summary.
		/// This prevents the InvoiceReceiver from filtering off the time lineitem when Hide Time Entry in Flat Rate Matters.
		/// </summary>
		public void CreateFlatRateSummary()
		{
			// There must be line items or a positive flat rate fee for anything to happen. The
			// check uses PostFlatRateFeeTotal only when the list is empty.
			if (!LineItems.CollectionIsNullOrEmpty() || PostFlatRateFeeTotal > 0)
			{
				List<LineItemModel> items = new List<LineItemModel>();

				LineItemModel item = new LineItemModel();

				if (!LineItems.CollectionIsNullOrEmpty())
				{
					foreach (var lineitem in LineItems)
					{
						if (lineitem.Class == 1)
						{
							lineitem.HideFromInvoice = true;
						}
					}
					// The copy is taken after the Class 1 items are hidden, so the hidden
					// originals stay in the new list alongside the summary item.
					items = LineItems.ToList();

					IEnumerable<LineItemModel> a = LineItems.Where(x => x.Class == 1);

					if (a.Any())
					{
						item.Quantity = a.Sum(a1 => a1.Quantity);
					}
					else
					{
						item.Quantity = 1M;
					}

					// The flat fee is spread over the hours of the Class 1 items. For example, 2
					// and 3 hours with a fee of 500 give quantity 5 at a price of 100. With no
					// Class 1 items, quantity 1 carries the whole fee.
					item.Price = item.Quantity != 0 ? PostFlatRateFeeTotal / item.Quantity : 0.00M;
				}
				else
				{
					item.Quantity = 1M;
					item.Price = PostFlatRateFeeTotal;
				}
				item.Date = MesaUtilsBase.ParseDate(IssueDate);
				item.Class = 1;
				item.InvoiceId = InvoiceId;
				item.Description = PostFlatRateSummary;
				item.FlatRateAdjustment = 0;
				item.IsNonBillable = false;
				item.HideFromInvoice = false;
				item.IsFlatRateSummary = true;

				// Assigning through SetLineItems recomputes the totals. Because visible Class 1
				// items still exist, the flat-rate top-up in SetLineItemDependentFields does not
				// add the fee a second time.
				items.Add(item);
				SetLineItems(items);
			}
		}

		/// <summary>
		/// The totals are computed before the optional clear. With clear set, the list ends up
		/// empty while SubTotal and the other totals still reflect the items passed in. Passing
		/// null leaves an empty list with zero line totals.
		/// </summary>
		public void SetLineItems(List<LineItemModel> lineItems, bool clear=false)
		{
			_lineItems = lineItems;
			SetLineItemDependentFields();

			if(clear) ClearLineItems();
		}

        /// <summary>
        /// Only the list is replaced here, and the stored totals keep the values from the last
        /// assignment.
        /// </summary>
        public void ClearLineItems()
        {
            _lineItems = new List<LineItemModel>();
        }

		/// <summary>
		/// All four totals are reset to zero first, so each call reflects only the current list.
		/// </summary>
		private void SetLineItemDependentFields()
		{
			_SubTotal = 0.0M;
			_TaxableTotal = 0.0M;
			_TimeTotalAmount = 0.0M;
			_ExpenseTotalAmount = 0.0M;

			if (LineItems != null)
			{
				// SubTotal excludes non-billable items and the flat rate summary placeholder, but
				// TaxableTotal below leaves out only non-billable items and keeps the placeholder
				// when it is marked taxable. Its Total therefore counts toward tax even when it is
				// left out of the subtotal.
				_SubTotal = LineItems.Where(a => ((!a.IsNonBillable) && (!a.IsFlatRateSummary))).Sum(a => a.Total);
				_TaxableTotal = LineItems.Where(a => a.IsTaxable && !a.IsNonBillable).Sum(a => a.Total);
				_TimeTotalAmount = LineItems.Where(a => ((a.Class == 1) && (!a.IsFlatRateSummary))).Sum(a => a.Total);
				_ExpenseTotalAmount = LineItems.Where(a => ((a.Class == 2) && (!a.IsFlatRateSummary))).Sum(a => a.Total);
			}

			// When a flat-rate invoice has no real Class 1 items, the flat fee stands in for time.
			// For example, expenses of 200 with a fee of 1000 give a SubTotal of 1200 and a
			// TimeTotalAmount of 1000. The fee also counts toward taxable only when
			// IsFlatRateTaxable is set.
			if (isFlatRate)
			{
				if (! LineItems.Any(a => ((a.Class == 1) && (!a.IsFlatRateSummary))))
				{
					_SubTotal += PostFlatRateFeeTotal;
					_TimeTotalAmount += PostFlatRateFeeTotal;
					if (IsFlatRateTaxable) _TaxableTotal += PostFlatRateFeeTotal;
				}
			}
		}

		public bool GeneratingStatement { get; set; }

		public bool GeneratingHistoryBill { get; set; }

		public bool ClientLevelStatement { get; set; }

		public Ledger[] TransactionsForStatement { get; set; }
	}
}
