/*
 * Carries the options for listing past bill entries: a date range kept as strings, which entries
 * and groups to include, the view mode, the summary switches and an optional billable id.
 */
using System;

namespace MesaUtilities.InvoiceModels
{
    public class BillHistoryEntryFilter
    {
        public string StartEntryDate { get; set; }
        public string EndEntryDate { get; set; }

        /// <summary>
        /// System preference "billEntriesByDateText", "Entry Date (EntryDate)" etc.
        /// </summary>
        public string DateSettingText { get; set; }
        public BillEntrySettings BillEntrySettings { get; set; }
        public HistoryBillGroup HistoryBillGroup { get; set; }
        public StatementView ViewAs { get; set; }
        public bool ShowTimeKeeperSummary { get; set; }
        public bool ShowPhaseSummary { get; set; }
        public bool ShowExpenseSummary { get; set; }
        public Guid? BillableId { get; set; }
        public string InvView { get; set; }

        /// <summary>
        /// Defaults are BillEntrySettings.All, HistoryBillGroup.TimeExpense and StatementView.Both,
        /// so a filter left otherwise unset still selects entries; the dates, BillableId and
        /// InvView stay null until assigned.
        /// </summary>
        public BillHistoryEntryFilter()
        {
            this.BillEntrySettings = BillEntrySettings.All;
            this.HistoryBillGroup = HistoryBillGroup.TimeExpense;
            this.ViewAs = StatementView.Both;
        }
    }
}
