/*
 * Groupings of time and expense entries on a history bill, each with a display label in its
 * Description attribute.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum HistoryBillGroup
    {
        [Description("History Bill")]
        TimeExpense = 0,

        [Description("Exhibit B by Code")]
        TimeExpense_Code = 1,

        [Description("Exhibit B by Date")]
        TimeExpense_Date = 2
    }
}
