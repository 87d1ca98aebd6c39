/*
 * Flattens a vendor bill or a trust bank transfer into a row whose columns are already formatted
 * display strings, not numbers or dates.
 */
using MesaUtilities;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Models
{
    /// <summary>
    /// Class used by screen to create custom check and receipt rows
    /// </summary>
    public class CheckReceiptRow
    {
        public string Date { get; set; }
        public string Type { get; set; }
        public string RefNumber { get; set; }
        public string Description { get; set; }
        public string OriginalAmount { get; set; }
        public string BalanceDue { get; set; }
        public string Amount { get; set; }

        /// <summary>
        /// Dates use MM/dd/yyyy. OriginalAmount and BalanceDue use F2, which has no group
        /// separators, while Amount uses N2, which has them. In en-US, 1234.5 gives "1234.50" for
        /// F2 and "1,234.50" for N2, and both follow the current culture.
        /// </summary>
        public static CheckReceiptRow GetReceiptRow(VendorBillForCheck bill)
        {
            return new CheckReceiptRow
            {
                Date = bill.IssueDate.ToString("MM/dd/yyyy"),
                Type = bill.Type,
                RefNumber = bill.BillNumber,
                Description = bill.Description,
                OriginalAmount = bill.OriginalAmount.ToString("F2"),
                BalanceDue = bill.BalanceDue.ToString("F2"),
                Amount = bill.Payment.ToString("N2")
            };
        }

        /// <summary>
        /// A transfer has no original amount or balance, so those columns stay null, and Type is a
        /// fixed label.
        /// </summary>
        public static CheckReceiptRow GetReceiptRow(TransactionForTrustBankTransfer transfer)
        {
            var row = new CheckReceiptRow
            {
                Type = "Trust Bank Transfer",
                RefNumber = transfer.Reference,
                Description = transfer.BillableName,
                Amount = transfer.Amount.ToString("N2"),
            };
            var date = MesaUtilsBase.ParseDate(transfer.Date);
            // Date is set only when the parsed value differs from DateTime.MinValue; otherwise it
            // is left null.
            if (date != DateTime.MinValue)
            {
                row.Date = date.ToString("MM/dd/yyyy");
            }
            return row;
        }
    }
}
