/*
 * Filter for trust transactions: all, by client, billable, or trust account.
 */
using System.Resources;

namespace MesaUtilities.TrustTransactions
{
    public enum TrustTransactionFilterType
    {
        All = 0,
        Client = 1,
        Billable = 2,
        TrustAccount = 3
    }
}
