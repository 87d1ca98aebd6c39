/*
 * Holds a matter's billing dashboard figures: stored fee and expense parts plus four read-only
 * totals. The totals are summed afresh on every read, so updating a part changes its total at
 * once, with nothing cached.
 */
using System;

namespace MesaUtilities {
    public class MatterDashboard {
        public decimal CurrentWIP {
            get {
                // Adding 0.00m gives the sum a scale of at least two decimal places. For example,
                // FeesWIP 5 and ExpenseWIP 3 yield 8.00, which prints as "8.00" rather than "8".
                return 0.00m + (FeesWIP + ExpenseWIP);
            }
        }

        public decimal FeesWIP { get; set; }
        public decimal ExpenseWIP  { get; set; }

        public decimal TotalBilled {
            get {
                return 0.00m + (TotalFee + TotalExpense);
            }
        }

        public decimal TotalFee { get; set; }
        public decimal TotalExpense { get; set; }

        public DateTime? BillingStartDate { get; set; }
        public DateTime? BillingEndDate { get; set; }

        public decimal TotalPaid {
            get {
                // Unallocated payments count toward the total alongside fee and expense payments;
                // TotalRefunded is not subtracted here or in any other total.
                return 0.00m + (FeePaid + ExpensePaid + UnallocatedPayments);
            }
        }

        public decimal UnallocatedPayments { get; set; }

        public decimal FeePaid { get; set; }
        public decimal ExpensePaid { get; set; }

        public decimal TotalCredits {
            get {
                return 0.00m + (FeeCredited + ExpenseCredited + UnallocatedCredits);
            }
        }
        public decimal UnallocatedCredits { get; set; }
        public decimal FeeCredited { get; set; }
        public decimal ExpenseCredited { get; set; }

        public decimal TotalHours { get; set; }
        public decimal TotalWritten { get; set; }
        public decimal TotalRefunded { get; set; }

        public Boolean UsePreBills { get; set; }
        public String ObjectName { get; set; }
        public Guid ObjectId { get; set; }
        public String InvoiceObjectTypeName { get; set; }

        #region Constructors
        public MatterDashboard() {

        }
        #endregion
    }
}
