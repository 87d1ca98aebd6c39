/*
 * Holds one line of a journal entry: the account, optional client-or-vendor and matter ids, debit
 * and credit amounts with currency text, a description and reconciliation data. Whether the line
 * is deposited is derived from DepositId rather than stored.
 */
using System;

namespace MesaUtilities
{
    public class JournalEntryLineItem
    {
        public Guid EntryAccountGuid { get; set; }
        public int EntryAccountId { get; set; }
        public int EntryId { get; set; }
        public Guid? ClientOrVendorId { get; set; }
        public Guid? MatterId { get; set; }
        public string MatterName { get; set; }
        public int AccountId { get; set; }
        public string AccountName { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public string DebitString
        {
            get
            {
                // Currency text in the current culture, recomputed on each read.
                return this.Debit.ToString("C");
            }
        }
        public string CreditString
        {
            get
            {
                return this.Credit.ToString("C");
            }
        }
        public string Description { get; set; }
        public Guid? DepositId { get; set; }
        public bool IsDeposited
        {
            get
            {
                // Both null and Guid.Empty count as not deposited; any other Guid counts as
                // deposited.
                if (this.DepositId != null && this.DepositId != Guid.Empty)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public bool IsReconciled { get; set; }
        public string PlaidTransactionId { get; set; }

        public JournalEntryLineItem()
        {

        }
    }
}
