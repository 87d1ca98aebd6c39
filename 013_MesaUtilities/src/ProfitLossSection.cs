/*
 * Represents one section of a profit and loss report: a named group of account line items plus any
 * per-segment totals for it. The current and comparison totals are summed from the line items on
 * every read. The display name and the sort order both come from the SectionName enum value. The
 * three-argument constructor turns null arguments into empty lists, so its totals read 0 instead
 * of throwing.
 */
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class ProfitLossSection
    {
        public List<AccountReportWithSubAccountsLineItem> LineItems { get; set; }

        public List<AccountReportAcctSegmentTotals> AccountSegmentTotals { get; set; }

        public ProfitLossSectionNames SectionName { get; set; }

        public int AccountSubTypeId { get; set; }

        /// <summary>
        /// sorting order of label
        /// </summary>
        public int Order
        {
            get
            {
                // The enum's underlying number; ProfitLossReport sorts its sections by it, so
                // renumbering the enum changes the report order.
                return (int)SectionName;
            }
        }
        /// <summary>
        /// Name of profit and loss section
        /// Ex: Income, Expense, Cost of Goods Sold
        /// </summary>
        public string Name
        {
            get
            {
                return MesaUtilsBase.GetEnumDescription(SectionName);
            }
        }

        /// <summary>
        /// Total section amount
        /// </summary>
        public decimal SectionTotal
        {
            get
            {
                // Throws if LineItems has been set to null after construction; an empty list gives
                // 0.
                return LineItems.Sum(x => x.TotalAmount);
            }
        }

        /// <summary>
        /// Total section amount earlier than the SectionTotal.
        /// Used in comparison with the SectionTotal to 
        /// get the percentage change or the difference
        /// </summary>
        public decimal ComparisonAmountSectionTotal
        {
            get
            {
                // Sums TotalComparisonAmount, the earlier-period amount of each line item.
                return LineItems.Sum(x => x.TotalComparisonAmount);
            }
        }

        public decimal ComparisonAmountSectionTotalDiff
        {
            get
            {
                // Same sign rules as the report-level differences. Both negative gives the
                // positive gap (-5 vs -8 gives 3); mixed signs add the values (100 vs -30 gives
                // 70).
                if (SectionTotal >= 0 && ComparisonAmountSectionTotal >= 0)
                    return SectionTotal - ComparisonAmountSectionTotal;
                else
                    if (SectionTotal < 0 && ComparisonAmountSectionTotal < 0)
                    return SectionTotal > ComparisonAmountSectionTotal ? SectionTotal - ComparisonAmountSectionTotal : ComparisonAmountSectionTotal - SectionTotal;
                else
                    if (SectionTotal < 0 || ComparisonAmountSectionTotal < 0)
                    return SectionTotal + ComparisonAmountSectionTotal;
                else
                    return SectionTotal - ComparisonAmountSectionTotal;
            }
        }

        public ProfitLossSection()
        {
            // Leaves AccountSegmentTotals null, unlike the three-argument constructor.
            LineItems = new List<AccountReportWithSubAccountsLineItem>();
        }

        public ProfitLossSection(ProfitLossSectionNames sectionName, List<AccountReportWithSubAccountsLineItem> lineItems, List<AccountReportAcctSegmentTotals> accountReportAcctSegmentTotals)
        {
            // Both lists start empty so null arguments still leave usable lists. Non-null
            // arguments are kept by reference, so later changes to the caller's list change the
            // totals.
            LineItems = new List<AccountReportWithSubAccountsLineItem>();
            AccountSegmentTotals = new List<AccountReportAcctSegmentTotals>();
            SectionName = sectionName;

            if (lineItems != null)
                LineItems = lineItems;

            if (accountReportAcctSegmentTotals != null)
                AccountSegmentTotals = accountReportAcctSegmentTotals;
        }
     }
}
