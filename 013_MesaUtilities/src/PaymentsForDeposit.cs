/*
 * A list of payment rows with a separate count, and the payment row itself: ids and names for the
 * client and billable item, date, type, reference, notes, amount, and flags such as IsDeposited
 * and PrintOnDepositSlip.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class PaymentsForDeposit
    {
        public List<PaymentForDeposit> Payments { get; set; }
        /// <summary>
        /// Stored, not derived from Payments, so it can differ from Payments.Count.
        /// </summary>
        public int PaymentsCount { get; set; } = 0;

        public PaymentsForDeposit()
        {
            this.Payments = new List<PaymentForDeposit>();
        }
    }
    public class PaymentForDeposit
    {
        public Guid PaymentId { get; set; }
        public Guid ClientId { get; set; }
        public string ClientName { get; set; }
        public Guid BillableId { get; set; }
        public string BillableName { get; set; }
        public string Date { get; set; }
        public string Type { get; set; }
        public string Reference { get; set; }
        public string Notes { get; set; }
        public decimal Amount { get; set; }
        public string AmountFormatted
        {
            get
            {
                // Currency text in the current culture, recomputed on each read.
                return this.Amount.ToString("C");
            }
        }
        public bool IsDeposited { get; set; }
        public int CategoryId { get; set; }
        public bool PrintOnDepositSlip { get; set; }
        public bool MultipleTrustBankTransfers { get; set; }
        public bool IsPayment { get; set; }
        public int? TrustBankAccountId { get; set; }

        /// <summary>
        /// Ids start as Guid.Empty, CategoryId starts at 1 and TrustBankAccountId at null;
        /// IsPayment is left at its default of false.
        /// </summary>
        public PaymentForDeposit()
        {
            this.ClientId = Guid.Empty;
            this.BillableId = Guid.Empty;
            this.Amount = 0;
            this.IsDeposited = false;
            this.CategoryId = 1;
            this.PrintOnDepositSlip = false;
            this.TrustBankAccountId = null;
            this.MultipleTrustBankTransfers = false;
        }    
        
    }
}
