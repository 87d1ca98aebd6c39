/*
 * Holds transaction rows with a stored count and splits them into two views by the IsPTO and IsPOT
 * flags. Each view is a fresh filtered list built on every read, and the two counts are taken from
 * those views. Each row carries its payment and billable ids, date, amount and the trust bank,
 * liability and operating accounts involved.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class TransactionsForTrustBankTransfer
    {
        public List<TransactionForTrustBankTransfer> Transactions { get; set; }
        /// <summary>
        /// Stored separately; it need not equal Transactions.Count or the sum of the two view
        /// counts.
        /// </summary>
        public int TransactionsCount { get; set; } = 0;

        public int PTOCount
        {
            get
            {
                // Builds the whole filtered list just to count it, so each read walks Transactions
                // once.
                return this.PTOTransactions.Count();
            }
        }
        public int POTCount
        {
            get
            {
                return this.POTTransactions.Count();
            }
        }
        public List<TransactionForTrustBankTransfer> PTOTransactions
        {
            get
            {
                // A null Transactions yields an empty list instead of throwing, so both counts
                // read 0 then. The flags are independent, so a row with both set shows in both
                // views and a row with neither in none; rows flagged PTO, POT, both and neither
                // give counts of 2 and 2.
                if (this.Transactions != null)
                {
                    return this.Transactions.Where(x => x.IsPTO).ToList();
                }
                else
                {
                    return new List<TransactionForTrustBankTransfer>();
                }
                
            }

        }
        public List<TransactionForTrustBankTransfer> POTTransactions
        {
            get
            {
                if (this.Transactions != null)
                {
                    // Same rule as PTOTransactions, on the IsPOT flag; edits to the returned list
                    // do not change Transactions.
                    return this.Transactions.Where(x => x.IsPOT).ToList();
                }
                else
                {
                    return new List<TransactionForTrustBankTransfer>();
                }
            }
        }


        public TransactionsForTrustBankTransfer()
        {
            this.Transactions = new List<TransactionForTrustBankTransfer>();
        }
    }
    public class TransactionForTrustBankTransfer
    {
        public Guid TransactionId { get; set; }
        public Guid PaymentId { get; set; }
        public Guid BillableId { get; set; }
        public string BillableName { get; set; }
        public string Date { get; set; }
        public string Reference { get; set; }
        public string Notes { get; set; }
        public decimal Amount { get; set; }
        public string AmountFormatted
        {
            get
            {
                return this.Amount.ToString("C");
            }
        }
        public bool IsTransferred { get; set; }
        public int TrustBankAccountId { get; set; }
        public string TrustBankAccountName { get; set; }
        public int LiabilityAccountId { get; set; }
        public string LiabilityAccountName { get; set; }
        public int OperatingAccountId { get; set; }
        public string OperatingAccountName { get; set; }
        public bool IsPTO { get; set; }
        public bool IsPOT { get; set; }

        /// <summary>
        /// Both flags start false, so a new row shows in neither view until one is set.
        /// </summary>
        public TransactionForTrustBankTransfer()
        {
            this.BillableId = Guid.Empty;
            this.Amount = 0;
            this.IsTransferred = false;
            this.IsPTO = false;
            this.IsPOT = false;
        }

    }

}
