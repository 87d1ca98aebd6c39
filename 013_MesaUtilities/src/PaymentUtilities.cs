/*
 * Splits a payment amount into per-entry allocations. For invoices, the public AutoAllocateAmount
 * turns a comma-separated category order into a TypeAllocationOrder with Tax fixed first, and it
 * picks an EntryType sort direction. The private overload then sums balances by category, sets a
 * budget for each category, and walks the positive-balance entries, giving each its proportional
 * share of its category budget. Each amount is capped by the entry's balance and by what is left,
 * then rounded to eight places. A final leftover goes to the first allocation that can hold it
 * whole. Vendor bills use a separate two-pass split, with negative balances handled before
 * positive ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities.VendorModels;

namespace MesaUtilities
{
    public class PaymentUtilities
    {
        /// <summary>
        /// Sets the order in which entries are visited; later entries are the ones cut short when
        /// the remaining amount runs out.
        /// </summary>
        private delegate IEnumerable<InvoiceEntryAggregate> SortByType(IEnumerable<InvoiceEntryAggregate> aggregates);

        /// <summary>
        /// This method creates and returns a list of payment distributions
        /// It will determine the amount of payment that will be used to cover the tax balance
        /// The remainder will be allocated in the order requested (default will be Fee's, Expenses, then Taxes)
        /// </summary>
        /// <param name="percentToTax">The percentage of the payment that should go to tax from the firm's preferences</param>
        /// <param name="amountToAllocate">The amount of the payment that is being distributed</param>
        /// <param name="aggregates">List of the aggregates of the loaded entry that should be allocated to</param>
        /// <param name="allocationOrderVal">string value of the integer value representing the allocation order</param>
        /// <param name="isCredit">true only if a credit totaling re-distribution is requested</param>
        /// <returns>A list of PaymentDistribution (allocations) to be applied</returns>
        public static List<PaymentDistributionAllocation> AutoAllocateAmount(decimal percentToTax, decimal amountToAllocate, List<InvoiceEntryAggregate> aggregates
            , string allocationOrderVal, bool isCredit)
        {
            TypeAllocationOrder allocationOrder;
            SortByType sortByType;
            // Credits visit entries by ascending EntryType, payments by descending EntryType.
            if(isCredit)
            {
                sortByType = (invoiceEntryAggregates) => invoiceEntryAggregates.OrderBy(entryObject => entryObject.EntryType);
            }
            else
            {
                sortByType = (invoiceEntryAggregates) => invoiceEntryAggregates.OrderByDescending(entryObject => entryObject.EntryType);
            }
            // Tax always takes the first slot, and the three parsed categories fill the rest. Each
            // must be Fee, Expense, Tax or Interest: an entry parsed as Invalid has no balance
            // total, so the lookup in GetTypeAllocationTotals throws.
            List<AllocationCategory> allocationOrderList = GetAllocationOrderList(allocationOrderVal, isCredit);
            allocationOrder.First = AllocationCategory.Tax;
            allocationOrder.Second = allocationOrderList[0];
            allocationOrder.Third = allocationOrderList[1];
            allocationOrder.Fourth = allocationOrderList[2];
            return AutoAllocateAmount(percentToTax, amountToAllocate, aggregates, allocationOrder, sortByType);
        }

        public static decimal GetAmountToAllocateToTax(decimal percentToTax, decimal amountToAllocate, decimal taxBalance)
        {
            decimal result;

            // percentToTax is multiplied in directly, so it is a fraction. For example, 200 at
            // 0.25 gives 50, which a tax balance of 30 then caps to 30.
            result = amountToAllocate * percentToTax;
            result = GetTypeAllocationTotalForAllocationCategory(taxBalance, result);

            return result;
        }

        /// <summary>
        /// This method creates and returns a list of payment distributions
        /// It will determine the amount of payment that will be used to cover the tax balance
        /// The remainder will be allocated in the order requested (default will be Fee's, Expenses, then Taxes)
        /// </summary>
        /// <param name="percentToTax">The percentage of the payment that should go to tax from the firm's preferences</param>
        /// <param name="amountToAllocate">The amount of the payment that is being distributed</param>
        /// <param name="aggregates">List of the aggregates of the loaded entry that should be allocated to</param>
        /// <param name="allocationOrder">The order of distribution where First is guaranteed for tax, Second, Third and Forth is slotted to respective category</param>
        /// <returns>A list of PaymentDistribution (allocations) to be applied</returns>
        private static List<PaymentDistributionAllocation> AutoAllocateAmount(decimal percentToTax, decimal amountToAllocate, List<InvoiceEntryAggregate> aggregates, TypeAllocationOrder allocationOrder, SortByType sortByType)
        {
            List<PaymentDistributionAllocation> result = new List<PaymentDistributionAllocation>();

            // A null aggregates list yields an empty result.
            if (aggregates != null)
            {
                //Evaluate our entries
                Dictionary<AllocationCategory, decimal> typeBalanceTotals = new Dictionary<AllocationCategory, decimal>()
                {
                    {AllocationCategory.Fee, aggregates.Where(a => a.AllocationCategory == AllocationCategory.Fee).Sum(a => a.Balance)},
                    {AllocationCategory.Expense, aggregates.Where(a => a.AllocationCategory == AllocationCategory.Expense).Sum(a => a.Balance)},
                    {AllocationCategory.Tax, aggregates.Where(a => a.IsTaxAggregate).Sum(a => a.Balance)},
                    {AllocationCategory.Interest, aggregates.Where(a => a.IsInterestAggregate).Sum(a => a.Balance)},
                };

                //Evaluate our payment composition 
                Dictionary<AllocationCategory, decimal> typeAllocationTotals = new Dictionary<AllocationCategory, decimal>();
                // The tax budget is worked out first, and the rest of the payment is then shared
                // among the other three slots.
                decimal amountToAllocateToTax = GetAmountToAllocateToTax(percentToTax, amountToAllocate, typeBalanceTotals[AllocationCategory.Tax]);
                typeAllocationTotals[allocationOrder.First] = amountToAllocateToTax;
                // Example: paying 100 at 0.2, with tax 50, interest 10, expense 30 and fee 40
                // owed, in the order interest, expense, fee. Tax gets min(50, 20) = 20, interest
                // 10 and expense 30. Fee gets the remaining 40, since the fourth slot is not
                // capped by its balance.
                GetTypeAllocationTotals(ref typeAllocationTotals, typeBalanceTotals, amountToAllocate - amountToAllocateToTax, allocationOrder);

                decimal amountToAllocateRemaining = amountToAllocate;

                // Entries with a zero or negative balance get nothing, though their balances still
                // count in the category totals above.
                foreach (InvoiceEntryAggregate aggregate in sortByType(aggregates.Where(entryObject => entryObject.Balance > 0.0M)))
                {
                    if (amountToAllocateRemaining <= 0)
                    {
                        break;
                    }

                    AllocationCategory allocationCategory = aggregate.AllocationCategory;

                    // A category with a zero total is skipped, which also keeps the division below
                    // from dividing by zero.
                    if (typeBalanceTotals.ContainsKey(allocationCategory) && typeBalanceTotals[allocationCategory] != 0)
                    {
                        PaymentDistributionAllocation allocation = new PaymentDistributionAllocation()
                        {
                            BillingCodeId = aggregate.BillingCodeId,
                            UserId = aggregate.UserId,
                            AllocationType = aggregate.EntryType,
                            Amount = 0.0M,
                            AccountId = aggregate.AccountId,
                            AccountSource = aggregate.AccountSource,
                            SourceId = aggregate.SourceId,
                            EntryBalance = aggregate.Balance,
                            AllocationCategory = aggregate.AllocationCategory
                        };

                        // Each entry gets its share of the category budget. Fee entries of 30 and
                        // 10 with a fee budget of 20 receive 30/40×20 = 15 and 10/40×20 = 5.
                        decimal allocationAmount = (aggregate.Balance / typeBalanceTotals[allocationCategory]) * typeAllocationTotals[allocationCategory];

                        if (allocationAmount > aggregate.Balance)
                        {
                            allocationAmount = aggregate.Balance;
                        }
                        if (allocationAmount > amountToAllocateRemaining)
                        {
                            allocationAmount = amountToAllocateRemaining;
                        }

                        // Rounding comes after both caps, to eight decimal places with halves
                        // rounded away from zero. The rounded figure is what is taken off the
                        // remainder.
                        allocationAmount = Math.Round(allocationAmount, 8, MidpointRounding.AwayFromZero);

                        amountToAllocateRemaining -= allocationAmount;

                        // A zero amount produces no allocation.
                        if (allocationAmount > 0.0M)
                        {
                            allocation.Amount += allocationAmount;
                            result.Add(allocation);
                        }
                    }
                }

                // A leftover can come from rounding or from budgets larger than the entries can
                // take. It goes whole to the first allocation, in list order, that can absorb it
                // within its EntryBalance. It is never split, and if no allocation fits, it
                // appears nowhere in the result.
                if (amountToAllocateRemaining > 0.0M)
                {
                    foreach (PaymentDistributionAllocation distributionAllocation in result)
                    {
                        if (distributionAllocation.Amount + amountToAllocateRemaining <= distributionAllocation.EntryBalance)
                        {
                            distributionAllocation.Amount += amountToAllocateRemaining;
                            amountToAllocateRemaining -= amountToAllocateRemaining;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the default allocation order, which will be Fees, Expenses, Taxes
        /// </summary>
        /// <param name="isCredit">true only if a credit totaling re-distribution is requested</param>
        /// <returns>returns a string of the values in the order</returns>
        public static string GetDefaultAllocationOrder(bool isCredit)
        {
            // Tax is left out because AutoAllocateAmount always puts it first. Interest leads in
            // both orders; credits take Fee before Expense, payments Expense before Fee. The
            // categories are written as their integer values.
            if (isCredit)
            {
                return string.Format("{0},{1},{2}", (int)AllocationCategory.Interest, (int)AllocationCategory.Fee, (int)AllocationCategory.Expense);
            }
            else
                return string.Format("{0},{1},{2}", (int)AllocationCategory.Interest, (int)AllocationCategory.Expense, (int)AllocationCategory.Fee);
        }

        /// <summary>
        /// Returns the value of the default allocation order as a list of allocation categories.
        /// </summary>
        /// <returns>A list of 3 allocationCategory enum values</returns>
        public static List<AllocationCategory> GetDefaultAllocationOrderList(bool isCredit)
        {
            // Parses the default string back with ParseEnumerator, falling back to Invalid for any
            // piece it cannot read.
            return GetDefaultAllocationOrder(isCredit).Split(',')
                .Select(x => MesaUtilsBase.ParseEnumerator(x, AllocationCategory.Invalid)).ToList();
        }

        private static List<AllocationCategory> GetAllocationOrderList(string allocationOrderVal, bool isCredit)
        {            
            // Empty input falls back to the default order.
            if (string.IsNullOrEmpty(allocationOrderVal))
            {
                allocationOrderVal = GetDefaultAllocationOrder(isCredit);
            }

            var output = allocationOrderVal.Split(',').
                        Select(x => MesaUtilsBase.ParseEnumerator(x, AllocationCategory.Invalid)).ToList();
            
            // Only the count is checked. "x,y" has two pieces and is replaced by the default,
            // while three pieces pass through even if some parse as Invalid or repeat a category.
            if (output.Count != 3)
            {
                allocationOrderVal = GetDefaultAllocationOrder(isCredit);
                output = allocationOrderVal.Split(',')
                            .Select(x => MesaUtilsBase.ParseEnumerator(x, AllocationCategory.Invalid)).ToList();
            }
            return output;
        }       

        /// <summary>
        /// A null aggregates list makes Sum throw. A zero or negative amount returns an empty list,
        /// because both loops stop at once and the leftover step needs a positive remainder.
        /// </summary>
        public static List<VendorBillPaymentAllocation> AutoAllocateAmountForVendorBill(decimal amountToAllocate,
            List<VendorBillEntryAggregate> aggregates)
        {
            // Totals of the negative and of the positive balances. Each loop below runs only over
            // entries of its own sign, so its total is non-zero whenever it divides.
            decimal negativeTotal = aggregates.Sum(a => a.Balance < 0 ? a.Balance : 0.00M);
            decimal positiveTotal = aggregates.Sum(a => a.Balance > 0 ? a.Balance : 0.00M);

            List<VendorBillPaymentAllocation> result = new List<VendorBillPaymentAllocation>();

            decimal amountToAllocateRemaining = amountToAllocate;

            foreach (var aggregate in aggregates.Where(entryObject => entryObject.Balance < 0.0M))
            {
                if (amountToAllocateRemaining <= 0)
                {
                    break;
                }

                if (amountToAllocate != 0)
                {
                    var allocation = new VendorBillPaymentAllocation()
                    {
                        Amount = 0,
                        AccountId = aggregate.AccountId,
                        AccountSource = aggregate.AccountSource,
                        SourceId = aggregate.SourceId,
                        EntryBalance = aggregate.Balance
                    };

                    // BillingCodeId is copied only when it is not Guid.Empty; otherwise the
                    // allocation keeps its own default.
                    if (aggregate.BillingCodeId != Guid.Empty)
                    {
                        allocation.BillingCodeId = aggregate.BillingCodeId;
                    }

                    // The credit share is the entry's part of all credits times the negated
                    // amount, clamped so it never goes below the entry's own balance. Paying 100
                    // with credits of −20 and −30 gives −40 and −60 before clamping, and −20 and
                    // −30 after.
                    var allocationAmount =
                        (aggregate.Balance / negativeTotal) * ((-1.0M) * Math.Abs(amountToAllocate));

                    allocationAmount = Math.Round(allocationAmount, 8, MidpointRounding.AwayFromZero);
                    if (allocationAmount < aggregate.Balance)
                    {
                        allocationAmount = aggregate.Balance;
                    }

                    if (allocationAmount > amountToAllocateRemaining)
                    {
                        allocationAmount = amountToAllocateRemaining;
                    }

                    // Subtracting a negative amount raises the remainder; in the example above, it
                    // goes from 100 to 150, leaving more for the positive entries.
                    amountToAllocateRemaining -= allocationAmount;

                    if (allocationAmount < 0.0M)
                    {
                        allocation.Amount += allocationAmount;
                        result.Add(allocation);
                    }
                }
            }

            foreach (var aggregate in aggregates.Where(entryObject => entryObject.Balance > 0.0M))
            {
                if (amountToAllocateRemaining <= 0)
                {
                    break;
                }

                if (amountToAllocate != 0)
                {
                    var allocation = new VendorBillPaymentAllocation()
                    {
                        Amount = 0.00M,
                        AccountId = aggregate.AccountId,
                        AccountSource = aggregate.AccountSource,
                        SourceId = aggregate.SourceId,
                        EntryBalance = aggregate.Balance
                    };

                    if (aggregate.BillingCodeId != Guid.Empty)
                    {
                        allocation.BillingCodeId = aggregate.BillingCodeId;
                    }

                    // Positive shares are worked from the original amount, not from the remainder
                    // raised by credits. Entries of 100 and 80 with a payment of 100 receive
                    // 55.55555556 and 44.44444444.
                    var allocationAmount = (aggregate.Balance / positiveTotal) * amountToAllocate;

                    allocationAmount = Math.Round(allocationAmount, 8, MidpointRounding.AwayFromZero);
                    if (allocationAmount > aggregate.Balance)
                    {
                        allocationAmount = aggregate.Balance;
                    }

                    if (allocationAmount > amountToAllocateRemaining)
                    {
                        allocationAmount = amountToAllocateRemaining;
                    }

                    amountToAllocateRemaining -= allocationAmount;

                    if (allocationAmount > 0.0M)
                    {
                        allocation.Amount += allocationAmount;
                        result.Add(allocation);
                    }
                }
            }

            // Any leftover goes whole to the first allocation, credits included, whose amount plus
            // the leftover stays within its EntryBalance. In the example above, 50 is left and no
            // allocation qualifies, so it stays unallocated.
            if (amountToAllocateRemaining > 0.0M)
            {
                foreach (var distributionAllocation in result)
                {
                    if (distributionAllocation.Amount + amountToAllocateRemaining <=
                        distributionAllocation.EntryBalance)
                    {
                        distributionAllocation.Amount += amountToAllocateRemaining;
                        amountToAllocateRemaining -= amountToAllocateRemaining;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Second and Third each take at most their category balance, in that order. Fourth takes
        /// whatever is left, even beyond its own balance.
        /// </summary>
        private static void GetTypeAllocationTotals(ref Dictionary<AllocationCategory, decimal> typeAllocationTotals, Dictionary<AllocationCategory, decimal> typeBalanceTotals, decimal amountToAllocate, TypeAllocationOrder typeAllocationOrder)
        {
            decimal firstAllocation;
            decimal secondAllocation;

            firstAllocation = GetTypeAllocationTotalForAllocationCategory(typeBalanceTotals[typeAllocationOrder.Second], amountToAllocate);
            typeAllocationTotals[typeAllocationOrder.Second] = firstAllocation;
            amountToAllocate -= firstAllocation;

            secondAllocation = GetTypeAllocationTotalForAllocationCategory(typeBalanceTotals[typeAllocationOrder.Third], amountToAllocate);
            typeAllocationTotals[typeAllocationOrder.Third] = secondAllocation;
            amountToAllocate -= secondAllocation;

            typeAllocationTotals[typeAllocationOrder.Fourth] = amountToAllocate;
        }

        private static decimal GetTypeAllocationTotalForAllocationCategory(decimal balance, decimal amountToAllocate)
        {
            decimal result;

            result = 0.0M;

            // Returns the smaller of the two: (30, 70) gives 30 and (50, 20) gives 20. A negative
            // amount passes through unchanged.
            if (amountToAllocate >= balance)
            {
                result = balance;
            }
            else
            {
                result = amountToAllocate;
            }

            return result;
        }

        /// <summary>
        /// Four category slots filled by the public AutoAllocateAmount; First holds the tax bucket.
        /// </summary>
        private struct TypeAllocationOrder
        {
            public AllocationCategory First;
            public AllocationCategory Second;
            public AllocationCategory Third;
            public AllocationCategory Fourth;
        }
    }
}
