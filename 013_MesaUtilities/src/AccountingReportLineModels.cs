using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// One account's line of an accounting report (profit and loss, general ledger), amounts
    /// including its sub-accounts.
    /// </summary>
    [Serializable]
    public class AccountReportWithSubAccountsLineItem
    {
        public bool IsIncome { get; set; }
        /// <summary>
        /// Zero or less for an account that has no subtype.
        /// </summary>
        public int AccountSubtypeId { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalComparisonAmount { get; set; }
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public string ParentAccountName { get; set; }
        public string Account { get; set; }
        public bool IsUncategorized { get; set; }
        public decimal Amount { get; set; }
        public string AmountString { get; set; }
        public decimal ComparisonAmount { get; set; }
        public string ComparisonAmountString { get; set; }
        public decimal ComparisonAmountDiff { get; set; }
        public decimal TotalComparisonAmountDiff { get; set; }
        public decimal AllOthersAmount { get; set; }
        public List<ProfitLossAccountSegments> SegmentTotalPerAccount { get; set; }
        public List<AccountReportWithSubAccountsLineItem> ChildLines { get; set; }
        public string TransactionType { get; set; }
        public string TransactionDate { get; set; }
        public string Payee { get; set; }
        public string RefNumber { get; set; }
        public string TransactionNotes { get; set; }
    }

    /// <summary>
    /// Totals of one account segment of a profit and loss report.
    /// </summary>
    [Serializable]
    public class AccountReportAcctSegmentTotals
    {
        public bool IsIncome { get; set; }
        public int AccSubTypeId { get; set; }
        public int SegmentValueId { get; set; }
        public decimal SegmentTotal { get; set; }
    }

    /// <summary>
    /// An account with its opening balance, for the general ledger report.
    /// </summary>
    [Serializable]
    public class AccountOpeningBal
    {
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public int ParentAccountId { get; set; }
        public decimal Balance { get; set; }
        public string BalanceString { get; set; }
        public List<AccountOpeningBal> ChildItems { get; set; }
    }

    /// <summary>
    /// One account's actual and budget amounts for the budget interval (monthly, quarterly or
    /// yearly column set).
    /// </summary>
    [Serializable]
    public class GLActualVsBudgetValues
    {
        public int AccountId { get; set; }
        public Interval BudgetInterval { get; set; }
        public string MonthlyActual { get; set; }
        public string MonthlyBudget { get; set; }
        public string MonthlyOverBudget { get; set; }
        public string MonthlyPercentOfBudget { get; set; }
        public string QuarterlyActual { get; set; }
        public string QuarterlyBudget { get; set; }
        public string QuarterlyOverbud { get; set; }
        public string QuarterlyPerOfBud { get; set; }
        public string YearlyActual { get; set; }
        public string YearlyBudget { get; set; }
        public string YearlyOverbud { get; set; }
        public string YearlyPerOfBud { get; set; }
    }

    /// <summary>
    /// One account's actual and budget totals per interval.
    /// </summary>
    [Serializable]
    public class GLActualVsBudgetTotals
    {
        public int AccountId { get; set; }
        public string MonthlyActualTotal { get; set; }
        public string MonthlyBudgetTotal { get; set; }
        public string MonthlyOverBudTotal { get; set; }
        public string MonthlyPerOfBudTotal { get; set; }
        public string QuarterlyActualTotal { get; set; }
        public string QuarterlyBudgetTotal { get; set; }
        public string QuarterlyOverBudTotal { get; set; }
        public string QuarterlyPerOfBudTotal { get; set; }
        public string YearlyActualTotal { get; set; }
        public string YearlyBudgetTotal { get; set; }
        public string YearlyOverBudTotal { get; set; }
        public string YearlyPerOfBudTotal { get; set; }
    }

    /// <summary>
    /// A parent account's totals including its children; PerOfBudgetTotal is actual as a percent
    /// of budget.
    /// </summary>
    [Serializable]
    public class GLBudgetParentChildTotals
    {
        public decimal ActualTotal { get; set; }
        public decimal BudgetTotal { get; set; }
        public decimal OverBudgetTotal { get; set; }
        public decimal PerOfBudgetTotal { get; set; }
    }

    /// <summary>
    /// The budget amounts entered for one account.
    /// </summary>
    [Serializable]
    public class GLBudgetDetails
    {
    }

    /// <summary>
    /// Amounts offered to prefill a budget.
    /// </summary>
    [Serializable]
    public class GLBudgetPrefillData
    {
    }
}
