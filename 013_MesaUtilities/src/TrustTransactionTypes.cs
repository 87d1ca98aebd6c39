/*
 * Kinds of trust account transaction; every member except Invalid has a display label in a
 * Description attribute.
 */
using System.ComponentModel;
using System.Resources;

namespace MesaUtilities
{
    public enum TrustTransactionTypes
    {
        /// <summary>
        /// Invalid has no Description, so code that reads the attribute gets none for -1; Deposit
        /// at 0 is the default value.
        /// </summary>
        Invalid = -1,
        [Description("Deposit")]
        Deposit = 0,
        [Description("Disburse Funds")]
        Disburse = 1,
        [Description("Refund")]
        Refund = 2,
        [Description("Transfer")]
        Transfer = 3,
        [Description("Apply Payment To Invoice")]
        ApplyToInvoice = 4,
        [Description("Pay To Account")]
        PayToAccount = 5,
        /// <summary>
        /// The Description labels mark 6 and 7 as reversals of PayToAccount at 5 and ApplyToInvoice
        /// at 4.
        /// </summary>
        [Description("Reversal of Pay To Account")]
        ToAccountReversal = 6,
        [Description("Reversal of Apply To Invoice")]
        ToInvoiceReversal = 7,
        [Description("Trust Deposit")]
        TrustDeposit = 8,
        [Description("Payment Deposit")]
        PaymentDeposit = 9,
        [Description("Payment Withdrawal")]
        PaymentWithdrawal = 10,
        [Description("Given Back To Client")]
        GivenBackToClient = 11,
        [Description("Received From Client")]
        ReceivedFromClient = 12,
        [Description("Withdrawal")]
        Withdrawal = 13
    };
}
