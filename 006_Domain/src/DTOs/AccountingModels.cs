/*
 * Declares plain property bags with no methods, constructors or checks, so every value is whatever
 * the filling code assigns. Most classes have no members. The rest describe a budget split into
 * headers and sections, a balance sheet split into four lists of sections with two totals, one
 * page of receivables rows, and a parent reference for a vendor bill. Nothing here initializes the
 * properties, so lists start out null and numbers start at zero.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Domain
{
    public class AccountingSettingsModel
    {
    }

    public class AccountNumberSegmentModel
    {
    }

    public class Reconciliation
    {
    }

    public class ReconciliationReport
    {
    }

    public class ReconcileTransactionFilters
    {
    }

    public class AccountingTransaction
    {
    }

    public class AccountingHomeFilter
    {
    }

    public class AccountingHomeModel
    {
    }

    public class ClientTileData
    {
    }

    public class VendorTileData
    {
    }

    public class TrustTileData
    {
    }

    public class AccountsReceivableResult
    {
    }

    public class AccountsPayableResult
    {
    }

    public class NetIncomeFilter
    {
    }

    public class NetIncomeResult
    {
    }

    public class ExpensesResult
    {
    }

    public class SystemHealthQuery
    {
    }

    public class SystemHealthModel
    {
    }

    public class TAccountsHealthModel
    {
    }

    public class VariableInterestRates
    {
    }

    public class QuickBooksSettings
    {
    }

    public class QuickbooksAuthentication
    {
    }

    public class QuickbooksResult
    {
    }

    /// <summary>
    /// A budget, or a budget against actual figures, by section.
    /// </summary>
    public class GLBudget
    {
        /// <summary>
        /// Both lists have no initializer, so a new GLBudget holds null for each until they are
        /// assigned, and readers must check for null before enumerating them.
        /// </summary>
        public List<GLActualVsBudgetHeader> GLActualVsBudgetHeaders { get; set; }
        public List<GLBudgetSection> GLBudgetSections { get; set; }
    }

    public class GLActualVsBudgetHeader
    {
        public string ColumnHeader { get; set; }
        public string Label { get; set; }
    }

    public class GLBudgetSection
    {
        public string AccountName { get; set; }
        public List<BudgetWithSubAccountsLineItem> LineItems { get; set; }
    }

    public class GLBudgetHeader
    {
    }

    public class BalanceSheetReport
    {
        public List<BalanceSheetSection> Assets { get; set; }
        public List<BalanceSheetSection> Liabilities { get; set; }
        public List<BalanceSheetSection> Equities { get; set; }
        public List<BalanceSheetSection> ProfitAndLoss { get; set; }
        /// <summary>
        /// These totals are stored, not computed. Nothing here sums the section lists into them or
        /// checks that the two sides agree, so each holds whatever was assigned, or 0 by default.
        /// </summary>
        public decimal TotalLeftSide { get; set; }
        public decimal TotalRightSide { get; set; }
    }

    public class BalanceSheetSection
    {
        public string TypeName { get; set; }
        public string SubtypeName { get; set; }
        public bool IsTrustSubtype { get; set; }
        /// <summary>
        /// SectionTotal is also a stored value rather than a sum of Items, so a section with a null
        /// or empty Items list can still carry any total.
        /// </summary>
        public decimal SectionTotal { get; set; }
        public List<AccountReportWithSubAccountsLineItem> Items { get; set; }
    }

    public class ARReportFilter
    {
    }

    /// <summary>
    /// One page of the accounts receivable report.
    /// </summary>
    public class ARReportPartialData
    {
        public List<ARReportPartialRow> Rows { get; set; }
    }

    public class ARReportPartialRow
    {
        public Guid UniqueId { get; set; }
        public Guid InvoicePaymentId { get; set; }
        /// <summary>
        /// InvoicePaymentType and IsPayment are set independently, and no code here keeps them
        /// consistent with each other.
        /// </summary>
        public int InvoicePaymentType { get; set; }
        public bool IsPayment { get; set; }
        public string Name { get; set; }
        public DateTime RelatedDate { get; set; }
        /// <summary>
        /// DaysDiff is not derived from RelatedDate here. An unset RelatedDate is DateTime.MinValue
        /// and an unset DaysDiff is 0.
        /// </summary>
        public int DaysDiff { get; set; }
        public decimal Balance { get; set; }
        public string Originators { get; set; }
        public Guid TimekeeperRowGuid { get; set; }
    }

    public class BillingSystemSettings
    {
    }

    public class BillGenerationSettings
    {
    }

    public class SplitBillSettings
    {
    }

    public class PostInvoiceModel
    {
    }

    public class InvoicesToConsolidate
    {
    }

    public class BillableEventsDashboardFilter
    {
    }

    public class BillableEventModel
    {
    }

    public class VendorBillViewModel
    {
        /// <summary>
        /// ParentId and ParentType form a reference only as a pair, and when unset they are
        /// Guid.Empty and 0.
        /// </summary>
        public Guid ParentId { get; set; }
        public int ParentType { get; set; }
    }
}
