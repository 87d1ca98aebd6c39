/*
 * Holds one vendor bill line: issue date, type, number, description, original amount, balance due
 * and a payment amount, all plain settable values.
 */
using System;

namespace MesaUtilities
{
    public class VendorBillForCheck
    {
        public DateTime IssueDate { get; set; }
        public string IssueDateString
        {
            get
            {
                // Fixed pattern of two-digit month, two-digit day and four-digit year; the slash
                // is the culture's date separator.
                return this.IssueDate.ToString("MM/dd/yyyy");
            }
        }
        public string Type { get; set; }
        public string BillNumber { get; set; }
        public string Description { get; set; }
        public decimal OriginalAmount { get; set; }
        public decimal BalanceDue { get; set; }
        public decimal Payment { get; set; }

        public VendorBillForCheck()
        {

        }
    }
}
