/*
 * Kinds of statement, from transaction history to history bill, each with a display label in a
 * Description attribute; numbered from 1, so 0 matches no member.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum StatementType
    {
        [Description("Transaction History")]
        TransactionHistory = 1,

        [Description("Open Items with Payments")]
        OpenItemsWithPayment = 2,

        [Description("Statement of Account")]
        StatementOfAccount = 3,

        [Description("History Bill")]
        HistoryBill = 4
    }
}
