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
    }

    /// <summary>
    /// Totals of one account segment of a profit and loss report.
    /// </summary>
    [Serializable]
    public class AccountReportAcctSegmentTotals
    {
        public bool IsIncome { get; set; }
        public int AccSubTypeId { get; set; }
    }

    /// <summary>
    /// An account with its opening balance, for the general ledger report.
    /// </summary>
    [Serializable]
    public class AccountOpeningBal
    {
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
        public decimal MonthlyActual { get; set; }
        public decimal MonthlyBudget { get; set; }
        public decimal MonthlyOverBudget { get; set; }
        public decimal QuarterlyActual { get; set; }
        public decimal QuarterlyBudget { get; set; }
        public decimal QuarterlyOverbud { get; set; }
        public decimal YearlyActual { get; set; }
        public decimal YearlyBudget { get; set; }
        public decimal YearlyOverbud { get; set; }
    }

    /// <summary>
    /// One account's actual and budget totals per interval.
    /// </summary>
    [Serializable]
    public class GLActualVsBudgetTotals
    {
        public int AccountId { get; set; }
        public decimal MonthlyActualTotal { get; set; }
        public decimal MonthlyBudgetTotal { get; set; }
        public decimal MonthlyOverBudTotal { get; set; }
        public decimal QuarterlyActualTotal { get; set; }
        public decimal QuarterlyBudgetTotal { get; set; }
        public decimal QuarterlyOverBudTotal { get; set; }
        public decimal YearlyActualTotal { get; set; }
        public decimal YearlyBudgetTotal { get; set; }
        public decimal YearlyOverBudTotal { get; set; }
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
