/*
 * Represents a journal entry as a header with dates, reference, memo and type plus a list of line
 * items, and derives its debit, credit and difference totals from those items each time they are
 * read. Ids to delete are kept in a separate list beside the items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    public class JournalEntry
    {
        public int EntryId { get; set; }
        public string TypeName { get; set; }
        public string RefNum { get; set; }
        public bool IsFinishedLoading { get; set; }
        public DateTime EntryDate { get; set; }
        public string ClosingDate { get; set; }
        public Guid EntryAccountGuid { get; set; }
        public string EntryDateString
        {
            get
            {
                // Short date pattern of the current culture; the time part is dropped.
                return this.EntryDate.ToShortDateString();
            }
        }
        public DateTime LastModified { get; set; }
        public string LastModifiedString
        {
            get
            {
                return this.LastModified.ToShortDateString();
            }
        }
        public decimal DebitTotal
        {
            get
            {
                // Summed from LineItems on every read, so it follows changes to the items; a
                // LineItems set to null would make Sum throw.
                return this.LineItems.Sum(x => x.Debit);
            }
        }
        public decimal CreditTotal
        {
            get
            {
                return this.LineItems.Sum(x => x.Credit);
            }
        }
        public string DebitTotalString
        {
            get
            {
                return this.DebitTotal.ToString("C");
            }
        }
        public string CreditTotalString
        {
            get
            {
                return this.CreditTotal.ToString("C");
            }
        }
        public string UnbalancedTotalString
        {
            get
            {
                // Credit minus debit, so heavier debits show negative: credits of 100 and debits
                // of 120 give -20 in currency format, and zero means the entry balances.
                return (this.CreditTotal - this.DebitTotal).ToString("C");
            }
        }
        public string Memo { get; set; }
        public List<JournalEntryLineItem> LineItems { get; set; }
        public List<int> DeleteIds { get; set; }
        public JournalEntryTypes Type { get; set; }

        /// <summary>
        /// Type starts as JournalEntryTypes.None and both lists start empty.
        /// </summary>
        public JournalEntry()
        {
            this.LineItems = new List<JournalEntryLineItem>();
            this.DeleteIds = new List<int>();
            this.Type = JournalEntryTypes.None;
        }
    }
}
