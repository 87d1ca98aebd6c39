/*
 * Data holders for a general ledger report. GeneralLedgerReport carries the line items,
 * per-account opening balances, a date range and a zero-balance flag. GeneralLedgerSection groups
 * line items under a category, a type and an optional subtype, and derives its total and a
 * currency string from those items.
 */
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class GeneralLedgerReport
    {
        public bool ShowZeroBal { get; set; }

        public List<AccountReportWithSubAccountsLineItem> Items { get; set; }   // data pulled from sql with all accounts; includes the amount by sub-accounts

        public List<AccountOpeningBal> AccountOpeningBal { get; set; }  // new list of accounts with the openingBalAmount 

        public DateRangeSettings DateRange { get; set; }

        public GeneralLedgerReport()
        {
            Items = new List<AccountReportWithSubAccountsLineItem>();   
            AccountOpeningBal = new List<AccountOpeningBal>();
            ShowZeroBal = false;
        }
    }

    public class GeneralLedgerSection
    {
        public List<AccountReportWithSubAccountsLineItem> Items { get; set; }

        public string Category { get; set; }

        public int TypeId { get; set; }

        public string TypeName { get; set; }

        public bool IsTrustSubtype { get; set; }

        public int? SubtypeId { get; set; }

        public string SubtypeName { get; set; }

        /// <summary>
        /// Total section amount
        /// </summary>
        public decimal SectionTotal
        {
            get
            {
                // Sums TotalAmount over Items on every read. Throws if Items is null, which can
                // happen when the list constructor is given null.
                return Items.Sum(x => x.TotalAmount);
            }
        }
        /// <summary>
        /// Total section amount string
        /// </summary>
        public string SectionTotalString
        {
            get
            {
                // The C format uses the current culture's currency symbol, decimals and negative
                // pattern.
                return string.Format("{0:C}", SectionTotal);
            }
        }

        public GeneralLedgerSection()
        {
            Items = new List<AccountReportWithSubAccountsLineItem>();
            SubtypeId = null;
        }

        public GeneralLedgerSection(List<AccountReportWithSubAccountsLineItem> models)
        {
            // Keeps the caller's list by reference, so later changes to that list show up in
            // SectionTotal.
            Items = models;

            SubtypeId = null;
        }
    }
}
