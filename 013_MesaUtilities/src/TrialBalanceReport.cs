/*
 * A trial balance report: it sums debit and credit balances across its line items and formats each
 * total as currency. A total of zero or below shows as an empty string. LineItems has no
 * initializer, so it must be assigned before any total is read.
 */
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class TrialBalanceReport
    {
        public string EndDate { get; set; }
        public bool ShowZeroBal { get; set; }
        public decimal TotalDebitBalance
        {
            get
            {
                return LineItems.Sum(x => x.DebitBalance);
            }
        }
        public decimal TotalCreditBalance
        {
            get
            {
                return LineItems.Sum(x => x.CreditBalance);
            }
        }

        public string TotalDebitBalanceString
        {
            get
            {
                // Tests > 0, while the per-line strings test != 0, so a negative total prints
                // empty here.
                if (TotalDebitBalance > 0)
                    return string.Format("{0:C}", TotalDebitBalance);
                else
                    return string.Empty;
            }
        }

        public string TotalCreditBalanceString
        {
            get
            {
                if (TotalCreditBalance > 0)
                    return string.Format("{0:C}", TotalCreditBalance);
                else
                    return string.Empty;
            }
        }

        public List<TrialBalanceReportLines> LineItems { get; set; }
    }
}
