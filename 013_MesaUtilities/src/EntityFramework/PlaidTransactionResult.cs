/*
 * Carries transactions and account balances together with a total count and a next offset.
 */
using System.Collections.Generic;

namespace MesaUtilities.EntityFramework
{
    public class PlaidTransactionResult
    {
        public List<PlaidTransaction> Transactions { get; set; }
        public List<PlaidAccountModel> AccountBalances { get; set; }
        public int TotalTransactions { get; set; }
        public int NextOffset { get; set; }
        public PlaidTransactionResult()
        {
            // Both lists start empty, so callers can add to them without null checks unless a
            // setter replaced them.
            Transactions = new List<PlaidTransaction>();
            AccountBalances = new List<PlaidAccountModel>();
        }
    }
}
