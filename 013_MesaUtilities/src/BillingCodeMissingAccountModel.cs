/*
 * Holds an object's Guid and name with flags for a missing income account and a missing expense
 * account.
 */
using System;

namespace MesaUtilities
{
    public class BillingCodeMissingAccountModel
    {
        public Guid ObjectId { get; set; }
        public string ObjectName { get; set; }
        public bool MissingIncomeAccount { get; set; }
        public bool MissingExpenseAccount { get; set; }

        public BillingCodeMissingAccountModel()
        {
            // Both flags start true, so a new instance reports both accounts missing until they
            // are cleared.
            this.MissingIncomeAccount = true;
            this.MissingExpenseAccount = true;
        }
    }
}
