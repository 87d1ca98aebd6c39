/*
 * A transaction row for an item's transaction list, plus the view model that holds a list of such
 * rows with totals and display flags. Raw values (dates, decimals) sit beside read-only string
 * properties that format them with the current culture, so a view can bind to the strings without
 * formatting anything itself. Each nullable amount's string falls back to Total when it has no
 * value. The constructor sets an explicit starting state that callers then fill in.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class CBItemTransaction
    {
        public DateTime Date { get; set; }

        /// <summary>
        /// Uses the current thread culture's short date pattern, so the same Date can render
        /// differently per culture.
        /// </summary>
        public string DateString { get { return Date.ToShortDateString() ; } }

        public string Type { get; set; }

        public string EntryNumber { get; set; }

        public CBKeyValuePair ParentObject { get; set; }
        
        public NameGuidType TransactionObject { get; set; }

        /// <summary>
        /// if not null then the transaction is a journal entry
        /// </summary>
        public int? JournalEntryId { get; set; }

        public bool IsJournalEntry { get; set; }

        public string Category { get; set; }

        public decimal Total { get; set; }

        /// <summary>
        /// The "C" format applies the current culture's currency symbol and decimals; for example,
        /// 1234.5 shows as "$1,234.50" under en-US.
        /// </summary>
        public string TotalString { get { return Total.ToString("C"); } }

        public string Method { get; set; }

        public DateTime? DueDate { get; set; }

        /// <summary>
        /// Empty rather than null when there is no due date, so a bound view shows a blank cell.
        /// </summary>
        public string DueDateString
        {
            get
            {
                if (DueDate.HasValue)
                {
                    return DueDate.Value.ToShortDateString();
                }

                return string.Empty;
            }
        }

        public decimal? Balance { get; set; }

        /// <summary>
        /// Falls back to Total when Balance is null. For example, with Balance null and Total 120.5
        /// this returns 120.5 as currency; with Balance 0 it returns 0 as currency, not the Total.
        /// </summary>
        public string BalanceString
        {
            get
            {
                if (Balance.HasValue)
                {
                    return  Balance.Value.ToString("C");
                }
                else
                {
                    return Total.ToString("C");
                }
            }
        }

        /// <summary>
        /// An int rather than a bool; the constructor sets it to -1.
        /// </summary>
        public int IsPosted { get; set; }

        public decimal? RemainingDue { get; set; }

        /// <summary>
        /// Follows the same fallback rule as BalanceString: a null RemainingDue shows Total
        /// instead.
        /// </summary>
        public string RemainingDueString { get
            {
                if(RemainingDue.HasValue)
                {
                    return RemainingDue.Value.ToString("C");
                }
                else
                {
                    return Total.ToString("C");
                }
            }
        }

        /// <summary>
        /// Sets strings to empty and nullable amounts to null, so the formatted properties take
        /// their fallback paths until callers assign values.
        /// </summary>
        public CBItemTransaction()
        {
            DueDate = null;
            Balance = null;
            Category = string.Empty;
            Method = string.Empty;
            IsJournalEntry = false;
            JournalEntryId = null;
            IsPosted = -1;
            RemainingDue = null;
        }
        
    }

    public class TransactionTabViewModel
    {
        public List<CBItemTransaction> Transactions { get; set; }

        public decimal TotalBalance { get; set ; }

        public decimal GrandTotal { get; set; }

        public string InvoiceObjectName { get; set; }

        public string InvoiceObjectSingularName { get; set; }

        public bool UsePreBills { get; set; }

        public bool ShowTransactionTab { get; set; }

        public TransactionTabViewModel()
        {
            // Starts with an empty list, so callers can add rows without a null check unless they
            // replace the list.
            Transactions = new List<CBItemTransaction>();
        }
    }
}
