/*
 * Models one row of a budget-versus-actual report that can nest child rows, and rolls the row's
 * figures up with all of its descendants. TotalParentChildAmount walks ChildLines level by level
 * to gather every descendant into one flat list, then hands that list to GetChildAmount.
 * GetChildAmount sums this row's per-period actual, budget and over-budget strings with the
 * matching period of each descendant, and also reports the next level down, which is what drives
 * the walk. The row's own GLActualVsBudgetValues and GLActualVsBudgetAccountTotals are read on
 * every call, not cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class BudgetWithSubAccountsLineItem
    {
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public int ParentAccountId { get; set; }
        public string ParentAccountName { get; set; }
        public bool IsParent { get; set; }
        public bool IsRowEmpty { get; set; }
        public bool IsRowBudgetEmpty { get; set; }
        /// <summary>
        /// Direct children only; deeper rows hang off each child's own ChildLines. The constructor
        /// starts it as an empty list.
        /// </summary>
        public List<BudgetWithSubAccountsLineItem> ChildLines { get; set; }

        public int AccountSubtypeId { get; set; }
        public string AccountSubtypeName { get; set; }
        public bool IsIncome { get; set; }

        public string TotalsName { get; set; }

        public List<GLBudgetDetails> GLBudgetDetails { get; set; }
        public List<GLActualVsBudgetValues> GLActualVsBudgetValues { get; set; }
        public List<GLBudgetParentChildTotals> GLBudgetParentChildTotals { get; set; }
        public List<GLBudgetPrefillData> GLBudgetPrefillData { get; set; }
        public List<GLActualVsBudgetTotals> GLActualVsBudgetTotals { get; set; }
        /// <summary>
        /// Per-account totals, looked up by AccountId in GetChildAmount. The constructor leaves it
        /// null; on this row null just skips the grand total, but every child row passed to
        /// GetChildAmount needs it set, since its Where call runs on each child unconditionally.
        /// </summary>
        public List<GLActualVsBudgetTotals> GLActualVsBudgetAccountTotals { get; set; }
        public string PreFillAmount { get; set; }

        public decimal AccountAmount { get; set; }
        public decimal Amount
        {
            get
            {
                // Gated on GLActualVsBudgetValues rather than on AccountAmount itself; the
                // constructor makes that list non-null, so 0 comes back only if the list was later
                // set to null.
                if (GLActualVsBudgetValues != null)
                {
                    return AccountAmount;
                }
                return 0;
                    
            }
        }
        public string AmountString
        {
            get
            {
                // Formatted as currency by the current culture on every read.
                return Amount.ToString("C");
            }
        }
        public bool IsUncategorized { get; set; }
        /// <summary>
        /// Walks ChildLines level by level, at most 21 levels counting the first, and returns the
        /// totals for this row combined with the children of every level walked.
        /// </summary>
        public List<GLBudgetParentChildTotals> TotalParentChildAmount
        {
            get
            {
                decimal totalParentChildAmount = 0;
                int currentPlace = 0;
                List<BudgetWithSubAccountsLineItem> currentLevelChildren = null;
                List<GLBudgetParentChildTotals> totals = null;
                decimal currentChildAmount = 0;

                // Flat list of every descendant gathered by the walk; it starts with the direct
                // children so the first level is counted even when nothing lies below it.
                List<BudgetWithSubAccountsLineItem> allLevelChildren = new List<BudgetWithSubAccountsLineItem>();
                if (this.ChildLines != null)
                {
                    allLevelChildren.AddRange(this.ChildLines);
                }

                // First pass over the direct children: only its next-level output is kept, to seed
                // the loop; its totals are replaced by later calls.
                GetChildAmount(this.ChildLines, out currentLevelChildren, out currentChildAmount,out totals);
                
                totalParentChildAmount += currentChildAmount;
                // Each pass moves one level down, and GetChildAmount returns a null next level
                // when no row at the current level has children, which ends the loop; the counter
                // caps it at 20 passes. Example: parent, A, A1, A1a in a chain gives passes adding
                // [A1] then [A1a], then a null next level, leaving the flat list as [A, A1, A1a].
                while (currentLevelChildren != null && currentLevelChildren.Count > 0 && currentPlace < 20)
                {
                    currentPlace++;
                    List<BudgetWithSubAccountsLineItem> TempCurrentLevelChildAccount = new List<BudgetWithSubAccountsLineItem>(currentLevelChildren);
                    // This level is appended to the flat list before the call overwrites
                    // currentLevelChildren with the level below.
                    allLevelChildren.AddRange(TempCurrentLevelChildAccount);
                    GetChildAmount(TempCurrentLevelChildAccount, out currentLevelChildren, out currentChildAmount, out totals);
                    totalParentChildAmount += currentChildAmount;
                }

                // The result comes from this final call only: the whole flattened tree is treated
                // as one level, so each period's figure from this row is added to the same-index
                // figure of every descendant at any depth.
                GetChildAmount(allLevelChildren, out currentLevelChildren, out currentChildAmount, out totals);

                // Never null: GetChildAmount always assigns a new list, which stays empty when
                // this row has no children or GLActualVsBudgetValues is null.
                return totals;

            }
            
        }

        /// <summary>
        /// totals gets one entry per element of this row's GLActualVsBudgetValues, followed by a
        /// single grand-total entry when this row's own account totals are found. nextLevelChildren
        /// is the concatenation, in order, of the ChildLines of each child that has any, or null
        /// when none do. childAmount is set to 0 and not changed further.
        /// </summary>
        public void GetChildAmount(List<BudgetWithSubAccountsLineItem> childLines, out List<BudgetWithSubAccountsLineItem> nextLevelChildren, out decimal childAmount, out List<GLBudgetParentChildTotals> totals)
        {
            nextLevelChildren = null;
            childAmount = 0;
            totals = new List<GLBudgetParentChildTotals>();
            int currentPlace = 0;
            int prevLevelAccountId = 0;
            int childlevelAccountId = 0;
            // Child account ids already added to grand_total; it lives across all periods, so a
            // child account's totals are added once even though the child loop runs once per
            // period. With three periods and one child, the child's account total enters
            // grand_total in the first period and is skipped in the other two.
            List<int> referecedAccountIds = new List<int>();
            
            GLBudgetParentChildTotals grand_total = new GLBudgetParentChildTotals();
            List<GLActualVsBudgetTotals> current_account_level_totals = new List<GLActualVsBudgetTotals>();

            // Used only when this row has no values; otherwise each period overwrites it, and the
            // grand-total step uses the interval of the last period.
            Interval BudgetInterval = Interval.Monthly;

            if (childLines != null && childLines.Count > 0)
            {
                if (childLines.Where(x => x.ChildLines != null && x.ChildLines.Count > 0).Any())
                {

                    nextLevelChildren = new List<BudgetWithSubAccountsLineItem>();
                    foreach (var item in childLines.Where(x => x.ChildLines != null && x.ChildLines.Count > 0))
                    {
                        
                        nextLevelChildren.AddRange(item.ChildLines);
                    }
                }

                // When this row has no values, no totals are produced at all, even if children
                // have values.
                if (this.GLActualVsBudgetValues != null)
                {
                    foreach (GLActualVsBudgetValues prevValue in this.GLActualVsBudgetValues) //Previous level amounts,will be parent if any childs
                    {
                        GLBudgetParentChildTotals GLBudgetParentChildTotalsValue = new GLBudgetParentChildTotals();

                        // The interval comes from this row's value and is applied to the child
                        // values too, whatever their own BudgetInterval; an interval other than
                        // the three handled adds nothing for this period.
                        BudgetInterval = prevValue.BudgetInterval;
                        prevLevelAccountId = prevValue.AccountId;
                        //Previous Level Amounts
                        if (BudgetInterval == Interval.Monthly)
                        {
                            GLBudgetParentChildTotalsValue.ActualTotal += MesaUtilsBase.ParseDecimal(prevValue.MonthlyActual, 0);
                            GLBudgetParentChildTotalsValue.BudgetTotal += MesaUtilsBase.ParseDecimal(prevValue.MonthlyBudget, 0);
                            GLBudgetParentChildTotalsValue.OverBudgetTotal += MesaUtilsBase.ParseDecimal(prevValue.MonthlyOverBudget, 0);
                        }
                        else if (BudgetInterval == Interval.Quaterly)
                        {
                            GLBudgetParentChildTotalsValue.ActualTotal += MesaUtilsBase.ParseDecimal(prevValue.QuarterlyActual, 0);
                            GLBudgetParentChildTotalsValue.BudgetTotal += MesaUtilsBase.ParseDecimal(prevValue.QuarterlyBudget, 0);
                            GLBudgetParentChildTotalsValue.OverBudgetTotal += MesaUtilsBase.ParseDecimal(prevValue.QuarterlyOverbud, 0);
                        }
                        else if (BudgetInterval == Interval.Yearly)
                        {
                            GLBudgetParentChildTotalsValue.ActualTotal += MesaUtilsBase.ParseDecimal(prevValue.YearlyActual, 0);
                            GLBudgetParentChildTotalsValue.BudgetTotal += MesaUtilsBase.ParseDecimal(prevValue.YearlyBudget, 0);
                            GLBudgetParentChildTotalsValue.OverBudgetTotal += MesaUtilsBase.ParseDecimal(prevValue.YearlyOverbud, 0);

                        }

                        // currentPlace is the index of the current period of this row, and each
                        // child's value at that same index is added, so every child that has
                        // values needs at least as many entries as this row.
                        foreach (BudgetWithSubAccountsLineItem childLine in childLines)
                        {
                            List<GLActualVsBudgetTotals> AccountTotal;
                            if (childLine.GLActualVsBudgetValues.Count() > 0)
                            {
                                GLActualVsBudgetValues childValue = childLine.GLActualVsBudgetValues[currentPlace];
                                childlevelAccountId = childValue.AccountId;

                                //Initial Child Level Amounts
                                
                                if (BudgetInterval == Interval.Monthly)
                                {
                                    GLBudgetParentChildTotalsValue.ActualTotal += MesaUtilsBase.ParseDecimal(childValue.MonthlyActual, 0);
                                    GLBudgetParentChildTotalsValue.BudgetTotal += MesaUtilsBase.ParseDecimal(childValue.MonthlyBudget, 0);
                                    GLBudgetParentChildTotalsValue.OverBudgetTotal += MesaUtilsBase.ParseDecimal(childValue.MonthlyOverBudget, 0);
                                }
                                else if (BudgetInterval == Interval.Quaterly)
                                {
                                    GLBudgetParentChildTotalsValue.ActualTotal += MesaUtilsBase.ParseDecimal(childValue.QuarterlyActual, 0);
                                    GLBudgetParentChildTotalsValue.BudgetTotal += MesaUtilsBase.ParseDecimal(childValue.QuarterlyBudget, 0);
                                    GLBudgetParentChildTotalsValue.OverBudgetTotal += MesaUtilsBase.ParseDecimal(childValue.QuarterlyOverbud, 0);
                                }
                                else if(BudgetInterval == Interval.Yearly)
                                {
                                    GLBudgetParentChildTotalsValue.ActualTotal += MesaUtilsBase.ParseDecimal(childValue.YearlyActual, 0);
                                    GLBudgetParentChildTotalsValue.BudgetTotal += MesaUtilsBase.ParseDecimal(childValue.YearlyBudget, 0);
                                    GLBudgetParentChildTotalsValue.OverBudgetTotal += MesaUtilsBase.ParseDecimal(childValue.YearlyOverbud, 0);
                                }


                            }
                            // Looked up on every period, but the referecedAccountIds check below
                            // lets only the first find count; when several entries share the id,
                            // only the first one is used.
                            AccountTotal = childLine.GLActualVsBudgetAccountTotals.Where(x => x.AccountId == childlevelAccountId).ToList();
                            if (AccountTotal.Count() > 0 && !referecedAccountIds.Contains(childlevelAccountId))
                            {
                                referecedAccountIds.Add(childlevelAccountId);
                                if (BudgetInterval == Interval.Monthly)
                                {
                                    grand_total.ActualTotal += MesaUtilsBase.ParseDecimal(AccountTotal[0].MonthlyActualTotal, 0);
                                    grand_total.BudgetTotal += MesaUtilsBase.ParseDecimal(AccountTotal[0].MonthlyBudgetTotal, 0);
                                    grand_total.OverBudgetTotal += MesaUtilsBase.ParseDecimal(AccountTotal[0].MonthlyOverBudTotal, 0);
                                }
                                else if (BudgetInterval == Interval.Quaterly)
                                {
                                    grand_total.ActualTotal += MesaUtilsBase.ParseDecimal(AccountTotal[0].QuarterlyActualTotal, 0);
                                    grand_total.BudgetTotal += MesaUtilsBase.ParseDecimal(AccountTotal[0].QuarterlyBudgetTotal, 0);
                                    grand_total.OverBudgetTotal += MesaUtilsBase.ParseDecimal(AccountTotal[0].QuarterlyOverBudTotal, 0);
                                }
                                else if (BudgetInterval == Interval.Yearly)
                                {
                                    grand_total.ActualTotal += MesaUtilsBase.ParseDecimal(AccountTotal[0].YearlyActualTotal, 0);
                                    grand_total.BudgetTotal += MesaUtilsBase.ParseDecimal(AccountTotal[0].YearlyBudgetTotal, 0);
                                    grand_total.OverBudgetTotal += MesaUtilsBase.ParseDecimal(AccountTotal[0].YearlyOverBudTotal, 0);
                                }
                            }
                        }

                        // Percent of budget: actual 150 against budget 200 gives 75; a budget of
                        // zero or below yields 0 instead of dividing.
                        if (GLBudgetParentChildTotalsValue.BudgetTotal > 0)
                        {
                            GLBudgetParentChildTotalsValue.PerOfBudgetTotal = GLBudgetParentChildTotalsValue.ActualTotal / GLBudgetParentChildTotalsValue.BudgetTotal * 100;
                        }
                        else
                        {
                            GLBudgetParentChildTotalsValue.PerOfBudgetTotal = 0;
                        }

                        // Entries are appended in the order of this row's values, so index i in
                        // the result matches index i of GLActualVsBudgetValues.
                        totals.Add(GLBudgetParentChildTotalsValue);
                        currentPlace++;
                    }
                    
                    if (this.GLActualVsBudgetAccountTotals != null)
                    {
                        // Only the AccountId of the last value from the loop is looked up here.
                        current_account_level_totals = this.GLActualVsBudgetAccountTotals.Where(x => x.AccountId == prevLevelAccountId).ToList();
                    }

                    // Without this row's own account totals the grand total is dropped, including
                    // the child account totals added to it above.
                    if (current_account_level_totals.Count() > 0)
                    {
                        if (BudgetInterval == Interval.Monthly)
                        {
                            grand_total.ActualTotal += MesaUtilsBase.ParseDecimal(current_account_level_totals[0].MonthlyActualTotal, 0);
                            grand_total.BudgetTotal += MesaUtilsBase.ParseDecimal(current_account_level_totals[0].MonthlyBudgetTotal, 0);
                            grand_total.OverBudgetTotal += MesaUtilsBase.ParseDecimal(current_account_level_totals[0].MonthlyOverBudTotal, 0);
                        }
                        else if (BudgetInterval == Interval.Quaterly)
                        {
                            grand_total.ActualTotal += MesaUtilsBase.ParseDecimal(current_account_level_totals[0].QuarterlyActualTotal, 0);
                            grand_total.BudgetTotal += MesaUtilsBase.ParseDecimal(current_account_level_totals[0].QuarterlyBudgetTotal, 0);
                            grand_total.OverBudgetTotal += MesaUtilsBase.ParseDecimal(current_account_level_totals[0].QuarterlyOverBudTotal, 0);
                        }
                        else if (BudgetInterval == Interval.Yearly)
                        {
                            grand_total.ActualTotal += MesaUtilsBase.ParseDecimal(current_account_level_totals[0].YearlyActualTotal, 0);
                            grand_total.BudgetTotal += MesaUtilsBase.ParseDecimal(current_account_level_totals[0].YearlyBudgetTotal, 0);
                            grand_total.OverBudgetTotal += MesaUtilsBase.ParseDecimal(current_account_level_totals[0].YearlyOverBudTotal, 0);
                        }
                        // Same percent rule as the per-period entries, applied to the combined
                        // sums.
                        if (grand_total.BudgetTotal > 0)
                        {
                            grand_total.PerOfBudgetTotal = grand_total.ActualTotal / grand_total.BudgetTotal * 100;
                        }
                        else
                        {
                            grand_total.PerOfBudgetTotal = 0;
                        }

                        // It sits after the per-period entries and is told apart from them only by
                        // its position.
                        totals.Add(grand_total);
                    }
                }
            }
        }

        /// <summary>
        /// GLBudgetPrefillData, GLActualVsBudgetTotals and GLActualVsBudgetAccountTotals are not
        /// created here and stay null until assigned.
        /// </summary>
        public BudgetWithSubAccountsLineItem()
        {
            this.ChildLines = new List<BudgetWithSubAccountsLineItem>();
            this.GLBudgetDetails = new List<GLBudgetDetails>();
            this.GLActualVsBudgetValues = new List<GLActualVsBudgetValues>();
            this.GLBudgetParentChildTotals = new List<GLBudgetParentChildTotals>();
            this.IsIncome = false;
            this.IsRowEmpty = false;
            this.IsRowBudgetEmpty = false;
            this.AccountSubtypeId = 0;
        }

    }
}
