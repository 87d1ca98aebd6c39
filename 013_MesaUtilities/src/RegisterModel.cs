/*
 * Describes one row of an account register: date as text, debit and credit with currency text, the
 * transaction's type, object reference and memo, and a running balance. Flags tell whether the row
 * is a journal entry and whether it is matched.
 */
using System;

namespace MesaUtilities
{
    public class RegisterModel
    {
        public string Date { get; set; }
        public decimal Debit { get; set; }
        public decimal Credit { get; set; }
        public string DebitString
        { 
            get
            {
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
        public string Type { get; set; }
        public NameGuidType TransactionObject { get; set; }
        public int ObjectIntId { get; set; }
        public bool IsJournalEntry { get; set; }
        public Guid TransactionObjectId { get; set; }
        public string Memo { get; set; }
        /// <summary>
        /// Stored per row and not computed here from Debit or Credit.
        /// </summary>
        public decimal RunningBalance { get; set; }
        public string RunningBalanceString
        {
            get
            {
                return this.RunningBalance.ToString("C");
            }
        }
        public Guid? CreatedWithId { get; set; }
        public int CreatedWithType { get; set; }
        public JournalEntryTypes JournalEntryType { get; set; }
        public bool IsMatched { get; set; }

        public string RefNum { get; set; }
        public string Payee { get; set; }

        /// <summary>
        /// A new row is not a journal entry, has JournalEntryTypes.None, ObjectIntId 0, balance 0
        /// and is not matched; CreatedWithId stays null.
        /// </summary>
        public RegisterModel()
        {
            this.IsJournalEntry = false;
            this.ObjectIntId = 0;
            this.RunningBalance = 0;
            this.JournalEntryType = JournalEntryTypes.None;
            this.IsMatched = false;
        }
    }
}
