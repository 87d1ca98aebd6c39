/*
 * Builds a profit and loss statement from account line items. The constructor splits the items
 * into Income and Expenses sections, plus COGS, other income and other expense sections chosen by
 * subtype, and can attach per-segment totals to each section. It then orders the sections by their
 * enum value. The computed properties fetch section totals by name through GetSectionTotalByName
 * and its comparison counterpart, then combine them into gross profit, operating income and net
 * income for the current and the comparison period. Nothing is cached: each read re-sums the line
 * items of the sections involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class ProfitLossReport
    {
        //LineItems
        public List<ProfitLossSection> Sections { get; set; }

        /// <summary>
        /// Holds the amount for each segment
        /// </summary>
        public List<ProfitLossAccountSegments> AccountSegmentInfo { get; set; }

        public DateTime? StartDate { get; set; }

        public DateTime? EndDate { get; set; }
    
        /// <summary>
        /// Total Income for the date range
        /// </summary>
        public decimal TotalIncome
        {
            get
            {
                // Uses the first Income section. Returns 0 when the report has none, as after the
                // parameterless constructor.
                return GetSectionTotalByName(ProfitLossSectionNames.Income);
            }
        }

        /// <summary>
        /// Earlier period used in comparison with TotalIncome to 
        /// calculate the percentage change or difference.
        /// </summary>
        public decimal TotalComparisonIncome
        {
            get
            {
                // Sums each Income line item's TotalComparisonAmount instead of its TotalAmount.
                return GetComparisonSectionTotalByName(ProfitLossSectionNames.Income);
            }
        }

        /// <summary>
        /// returns the difference of TotalIncome and TotalComparisonIncome
        /// </summary>
        public decimal TotalIncomeDiff
        {
            get
            {
                // Sign-aware difference. If both values are non-negative it subtracts (120 vs 100
                // gives 20). If both are negative it returns the gap as a positive number (-5 vs
                // -8 gives 3, -10 vs -4 gives 6). If the signs differ it adds them (100 vs -30
                // gives 70). Each comparison reads the totals again, and each read re-sums the
                // line items.
                if (TotalIncome >= 0 && TotalComparisonIncome >= 0)
                    return TotalIncome - TotalComparisonIncome;
                else
                    if (TotalIncome < 0 && TotalComparisonIncome < 0)
                    return TotalIncome > TotalComparisonIncome ? TotalIncome - TotalComparisonIncome : TotalComparisonIncome - TotalIncome;
                else
                    if (TotalIncome < 0 || TotalComparisonIncome < 0)
                    return TotalIncome + TotalComparisonIncome;
                else
                    return TotalIncome - TotalComparisonIncome;
            }
        }

        // Non-operation Revenue
        public decimal TotalOtherIncome
        {
            get
            {
                // Comes from the OtherIncome section, which only exists when some line item has
                // the Income_Other subtype; otherwise this is 0.
                return GetSectionTotalByName(ProfitLossSectionNames.OtherIncome);
            }
        }

        public decimal TotalComparisonOtherIncome
        {
            get
            {
                // Comparison-period counterpart of TotalOtherIncome, summed from
                // TotalComparisonAmount.
                return GetComparisonSectionTotalByName(ProfitLossSectionNames.OtherIncome);
            }
        }

        /// <summary>
        /// Holds the total expenses for the date range
        /// </summary>
        public decimal TotalExpenses
        {
            get
            {
                // Only items with no subtype and IsIncome false fall in the Expenses section; COGS
                // and other expenses are kept apart.
                return GetSectionTotalByName(ProfitLossSectionNames.Expenses);
            }
        }

        public decimal TotalComparisonExpenses
        {
            get
            {
                // Comparison-period counterpart of TotalExpenses.
                return GetComparisonSectionTotalByName(ProfitLossSectionNames.Expenses);
            }
        }

        /// <summary>
        /// returns the difference of TotalExpenses and TotalComparisonExpenses
        /// </summary>
        public decimal TotalExpensesDiff
        {
            get
            {
                // Same sign rules as TotalIncomeDiff; for example 50 now and -20 before gives 30.
                if (TotalExpenses >= 0 && TotalComparisonExpenses >= 0)
                    return TotalExpenses - TotalComparisonExpenses;
                else
                    if (TotalExpenses < 0 && TotalComparisonExpenses < 0)
                    return TotalExpenses > TotalComparisonExpenses ? TotalExpenses - TotalComparisonExpenses : TotalComparisonExpenses - TotalExpenses;
                else
                    if (TotalExpenses < 0 || TotalComparisonExpenses < 0)
                    return TotalExpenses + TotalComparisonExpenses;
                else
                    return TotalExpenses - TotalComparisonExpenses;
            }
        }

        // Non-Operating Expense
        public decimal TotalOtherExpense
        {
            get
            {
                // Comes from the OtherExpenses section, built only from items with the
                // Expense_Other subtype.
                return GetSectionTotalByName(ProfitLossSectionNames.OtherExpenses);
            }
        }

        public decimal TotalComparisonOtherExpense
        {
            get
            {
                // Comparison-period counterpart of TotalOtherExpense.
                return GetComparisonSectionTotalByName(ProfitLossSectionNames.OtherExpenses);
            }
        }

        /// <summary>
        /// Holds the total cost of goods
        /// </summary>
        public decimal TotalCOGS
        {
            get
            {
                // 0 unless some line item has the Expense_COGS subtype. GrossProfit and
                // NetOperatingIncome both branch on this value.
                return GetSectionTotalByName(ProfitLossSectionNames.COGS);
            }
        }

        public decimal TotalComparisonCOGS
        {
            get
            {
                // Comparison-period counterpart of TotalCOGS; it drives GrossComparisonProfit
                // separately from the current period.
                return GetComparisonSectionTotalByName(ProfitLossSectionNames.COGS);
            }
        }

        /// <summary>
        /// returns the difference of TotalCOGS and TotalComparisonCOGS
        /// </summary>
        public decimal TotalCOGSDiff
        {
            get
            {
                // Same sign rules as TotalIncomeDiff, applied to the COGS totals.
                if (TotalCOGS >= 0 && TotalComparisonCOGS >= 0)
                    return TotalCOGS - TotalComparisonCOGS;
                else
                    if (TotalCOGS < 0 && TotalComparisonCOGS < 0)
                    return TotalCOGS > TotalComparisonCOGS ? TotalCOGS - TotalComparisonCOGS : TotalComparisonCOGS - TotalCOGS;
                else
                    if (TotalCOGS < 0 || TotalComparisonCOGS < 0)
                    return TotalCOGS + TotalComparisonCOGS;
                else
                    return TotalCOGS - TotalComparisonCOGS;
            }
        }

        /// <summary>
        /// Total Income - Total Expense
        /// </summary>
        public decimal NetIncome
        {
            get
            {
                // Other income adds, and COGS subtracts along with both expense totals. Example:
                // income 1000, other income 50, expenses 400, other expense 20 and COGS 300 give
                // 1050 - 720 = 330.
                return (TotalIncome + TotalOtherIncome) - (TotalExpenses + TotalOtherExpense + TotalCOGS);
            }
        }

        /// <summary>
        /// Earlier period used in comparison with NetIncome to 
        /// calculate the percentage change or difference.
        /// </summary>
        public decimal NetComparisonIncome
        {
            get
            {
                // Same formula as NetIncome, built entirely from the comparison totals.
                return (TotalComparisonIncome + TotalComparisonOtherIncome) - (TotalComparisonExpenses + TotalComparisonOtherExpense + TotalComparisonCOGS);
            }
        }

        /// <summary>
        /// returns the difference of NetIncome and NetComparisonIncome
        /// </summary>
        public decimal NetIncomeDiff
        {
            get
            {
                // Same sign rules as TotalIncomeDiff; for example -200 now and -50 before gives
                // -50 - (-200) = 150.
                if (NetIncome >= 0 && NetComparisonIncome >= 0)
                    return NetIncome - NetComparisonIncome;
                else
                    if (NetIncome < 0 && NetComparisonIncome < 0)
                    return NetIncome > NetComparisonIncome ? NetIncome - NetComparisonIncome : NetComparisonIncome - NetIncome;
                else
                    if (NetIncome < 0 || NetComparisonIncome < 0)
                    return NetIncome + NetComparisonIncome;
                else
                    return NetIncome - NetComparisonIncome;
            }
        }

        /// <summary>
        /// Gross Profit - Expense        
        /// </summary>
        public decimal NetOperatingIncome
        {
            // Example: income 1000, COGS 300 and expenses 400 give 700 - 400 = 300; with COGS 0
            // the result is 1000 - 400 = 600. Other income and other expenses never enter this
            // figure.
            get
            {
                // GrossProfit is 0 whenever there is no COGS, so the calculation falls back to
                // income minus expenses. The check is on COGS itself, so income equal to COGS
                // still uses GrossProfit.
                if (TotalCOGS != 0)
                    return GrossProfit - TotalExpenses;
                else
                    return TotalIncome - TotalExpenses;
            }
        }

        public decimal NetOperatingComparisonIncome
        {
            get
            {
                // Tests the comparison COGS on its own, so one period can use gross profit while
                // the other falls back to income minus expenses.
                if (TotalComparisonCOGS != 0)
                    return GrossComparisonProfit - TotalComparisonExpenses;
                else
                    return TotalComparisonIncome - TotalComparisonExpenses;
            }
        }

        /// <summary>
        /// returns the difference of NetOperatingIncome and Comparison NetOperatingIncome
        /// </summary>
        public decimal NetOperatingIncomeDiff
        {
            get
            {
                // Same sign rules as TotalIncomeDiff, applied to the operating income figures.
                if (NetOperatingIncome >= 0 && NetOperatingComparisonIncome >= 0)
                    return NetOperatingIncome - NetOperatingComparisonIncome;
                else
                    if (NetOperatingIncome < 0 && NetOperatingComparisonIncome < 0)
                    return NetOperatingIncome > NetOperatingComparisonIncome ? NetOperatingIncome - NetOperatingComparisonIncome : NetOperatingComparisonIncome - NetOperatingIncome;
                else
                    if (NetOperatingIncome < 0 || NetOperatingComparisonIncome < 0)
                    return NetOperatingIncome + NetOperatingComparisonIncome;
                else
                    return NetOperatingIncome - NetOperatingComparisonIncome;
            }
        }

        /// <summary>
        /// Total Income - Cost of Goods Sold
        /// </summary>
        public decimal GrossProfit
        {
            // Example: income 1000 and COGS 300 give 700. A negative COGS total is still non-zero
            // and is subtracted.
            get
            {
                // Reports 0 rather than the total income when there is no COGS, so the gross
                // profit line stays empty for businesses without cost of goods.
                if (TotalCOGS != 0)
                    return TotalIncome - TotalCOGS;
                else
                    return 0;
            }
        }

        public decimal GrossComparisonProfit
        {
            get
            {
                // Uses the comparison COGS, independent of whether the current period has any.
                if (TotalComparisonCOGS != 0)
                    return TotalComparisonIncome - TotalComparisonCOGS;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Returns the difference of GrossProfit and GrossComparisonProfit
        /// </summary>
        public decimal GrossProfitDiff
        {
            get
            {
                // Same sign rules as TotalIncomeDiff. Because a period without COGS reports 0
                // here, the difference can come from one period alone.
                if (GrossProfit >= 0 && GrossComparisonProfit >= 0)
                    return GrossProfit - GrossComparisonProfit;
                else
                    if (GrossProfit < 0 && GrossComparisonProfit < 0)
                    return GrossProfit > GrossComparisonProfit ? GrossProfit - GrossComparisonProfit : GrossComparisonProfit - GrossProfit;
                else
                    if (GrossProfit < 0 || GrossComparisonProfit < 0)
                    return GrossProfit + GrossComparisonProfit;
                else
                    return GrossProfit - GrossComparisonProfit;
            }
        }

        public ProfitLossReport()
        {
            // Neither constructor sets AccountSegmentInfo, so it stays null until assigned.
            Sections = new List<ProfitLossSection>();
        }

        /// <summary>
        /// segmentTotals is optional. When it is null, every section gets an empty segment-total
        /// list; otherwise each section gets the subset of segment totals matching its own items.
        /// </summary>
        public ProfitLossReport(List<AccountReportWithSubAccountsLineItem> models, List<AccountReportAcctSegmentTotals> segmentTotals = null)
        {
            Sections = new List<ProfitLossSection>();

            // With null or empty models no section is added and every total reads 0.
            if (models != null && models.Count > 0)
            {
                // add amounts
                var incomeLineItems = models.Where(x => x.IsIncome && x.AccountSubtypeId <= 0).ToList();
                // Income holds items flagged IsIncome that have no subtype (an id of zero or
                // below). The segment totals are filtered by the same two tests.
                var incomeSection = new ProfitLossSection(ProfitLossSectionNames.Income, incomeLineItems, null);
                // The Income and Expenses sections are added even when no item matches them, so
                // for non-empty models both always exist and may total 0.
                if (segmentTotals != null)
                    Sections.Add(new ProfitLossSection(ProfitLossSectionNames.Income, incomeLineItems, segmentTotals.Where(x => x.IsIncome && x.AccSubTypeId <= 0).ToList()));
                else
                    Sections.Add(incomeSection);

                // add expenses
                var expenseLineItems = models.Where(x => !x.IsIncome && x.AccountSubtypeId <= 0).ToList();
                // Every item without a subtype that is not flagged IsIncome lands here, so the two
                // main sections split the subtype-free items between them.
                var expenseSection = new ProfitLossSection(ProfitLossSectionNames.Expenses, expenseLineItems, null);
                if (segmentTotals != null)
                    Sections.Add(new ProfitLossSection(ProfitLossSectionNames.Expenses, expenseLineItems, segmentTotals.Where(x => !x.IsIncome && x.AccSubTypeId <= 0).ToList()));
                else
                    Sections.Add(expenseSection);

                // add the subtypes
                foreach (var subtype in models.Where(x => x.AccountSubtypeId > 0).GroupBy(x => x.AccountSubtypeId).ToList())
                {
                    // Each group holds every item that shares one positive subtype id, and those
                    // items form one section.
                    var subtypeLineItems = subtype.ToList();
                    if (subtype.Key > 0)
                    {
                        // A subtype that matches none of the three cases falls through the switch,
                        // so its items are left out of every section and total.
                        switch (MesaUtilsBase.ParseEnumerator(subtype.Key, default(AccountSubtypes)))
                        {
                            case AccountSubtypes.Expense_COGS:
                                // COGS segment totals are picked by subtype id alone, without the
                                // IsIncome test used for the two main sections.
                                var cogsSection = new ProfitLossSection(ProfitLossSectionNames.COGS, subtypeLineItems, null);

                                if (segmentTotals == null)
                                    Sections.Add(cogsSection);
                                else
                                    Sections.Add(new ProfitLossSection(ProfitLossSectionNames.COGS, subtypeLineItems, segmentTotals.Where(x => x.AccSubTypeId == (int)AccountSubtypes.Expense_COGS).ToList()));
                                break;

                            case AccountSubtypes.Income_Other:
                                // Items with the Income_Other subtype go here whatever their
                                // IsIncome flag says.
                                var otherIncomeSection = new ProfitLossSection(ProfitLossSectionNames.OtherIncome, subtypeLineItems, null);

                                if (segmentTotals == null)
                                    Sections.Add(otherIncomeSection);
                                else
                                    Sections.Add(new ProfitLossSection(ProfitLossSectionNames.OtherIncome, subtypeLineItems, segmentTotals.Where(x => x.AccSubTypeId == (int)AccountSubtypes.Income_Other).ToList()));
                                break;

                            case AccountSubtypes.Expense_Other:
                                // Items with the Expense_Other subtype go here whatever their
                                // IsIncome flag says.
                                var otherExpenseSection = new ProfitLossSection(ProfitLossSectionNames.OtherExpenses, subtypeLineItems, null);

                                if (segmentTotals == null)
                                    Sections.Add(otherExpenseSection);
                                else
                                    Sections.Add(new ProfitLossSection(ProfitLossSectionNames.OtherExpenses, subtypeLineItems, segmentTotals.Where(x => x.AccSubTypeId == (int)AccountSubtypes.Expense_Other).ToList()));
                                break;
                        }
                    }
                }
            }

            // Order is the enum's numeric value, so the report follows the numbering of
            // ProfitLossSectionNames rather than the order sections were added.
            Sections = Sections.OrderBy(x => x.Order).ToList();
        }

        /// <summary>
        /// Get total amount by Section.SectionName
        /// </summary>
        public decimal GetSectionTotalByName(ProfitLossSectionNames sectionName)
        {
            // With no matching section the result is 0. If several sections share the name, only
            // the first one in sorted order counts.
            if (Sections.Where(x => x.SectionName == sectionName).Any())
            {
                return Sections
                        .Where(x => x.SectionName == sectionName)
                        .Select(x => x.SectionTotal)
                        .FirstOrDefault();
            }

            return 0;
        }
        /// <summary>
        /// Get totalComparison Amount by Section.SectionName
        /// </summary>
        public decimal GetComparisonSectionTotalByName(ProfitLossSectionNames sectionName)
        {
            // Same lookup as GetSectionTotalByName, but returns the section's comparison-period
            // total.
            if (Sections.Where(x => x.SectionName == sectionName).Any())
            {
                return Sections
                        .Where(x => x.SectionName == sectionName)
                        .Select(x => x.ComparisonAmountSectionTotal)
                        .FirstOrDefault();
            }

            return 0;
        }

    }

    /// <summary>
    /// Plain holder for one segment value's amounts: an id pair, a label and three result figures.
    /// </summary>
    public class ProfitLossAccountSegments
    {
        public string Label { get; set; }

        public int SegmentId { get; set; }

        public int SegmentValueId { get; set; }

        public decimal AccountSegmentAmount { get; set; }

        public decimal GrossProfit { get; set; }

        public decimal NetIncome { get; set; }

        public decimal NetOperatingIncome { get; set; }

        /// <summary>
        /// The parameters share the property names, so this. is needed to reach the properties; the
        /// amounts stay 0 and Label stays null.
        /// </summary>
        public ProfitLossAccountSegments(int SegmentId, int SegmentValueId)
        {
            this.SegmentId = SegmentId;
            this.SegmentValueId = SegmentValueId;
        }

        public ProfitLossAccountSegments()
        {

        }
    }
}
