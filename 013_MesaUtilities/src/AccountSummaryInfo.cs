/*
 * Carries one account summary's figures: period dates, previous balance, period credits and
 * debits, and closing balance. Each decimal amount has a separate string twin for display, and
 * dates are held only as strings. Nothing links the twins, so setting an amount leaves its
 * formatted text unchanged.
 */
#region Usings
using System;

#endregion

namespace MesaUtilities {
    public class AccountSummaryInfo {
        public String CurrentPeriodStartDate {
            get;
            set;
        }
        public String CurrentPeriodEndDate {
            get;
            set;
        }
        public decimal PreviousBalance {
            get;
            set;
        }
        public String PreviousBalanceFormatted {
            get;
            set;
        }
        public String PreviousBalanceDate {
            get;
            set;
        }
        public decimal CurrentPeriodCredits {
            get;
            set;
        }
        public decimal CurrentPeriodDebits {
            get;
            set;
        }
        public String CurrentPeriodCreditsFormatted {
            get;
            set;
        }
        public String CurrentPeriodDebitsFormatted {
            get;
            set;
        }
        /// <summary>
        /// Stored as given; nothing here derives it from the previous balance, credits and debits.
        /// </summary>
        public decimal BalanceAsOfEndDate {
            get;
            set;
        }
        public String BalanceAsOfEndDateFormatted {
            get;
            set;
        }
    }
}
