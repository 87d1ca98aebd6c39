/*
 * Holds what a receipt for an online payment shows: the processor, card and bill details, company
 * branding, and charge lines whose amounts add up to the total. The constructor stamps the time,
 * sets a default logo path and starts an empty line list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;

namespace Domain.GalreTec
{
    public class OnlinePaymentReceipt
    {
        public PaymentProcessor ProcessedBy { get; set; }

        public string PaymentMethod { get; set; }

        public string LastFourOfCardNumber { get; set; }

        public DateTime Date { get; set; }

        public Guid CurrentBillId { get; set; }

        public string BillDescription { get; set; }

        public string ReferenceNumber { get; set; }

        public string CompanyName { get; set; }

        public string CompanyLogo { get; set; }

        public List<OnlinePaymentReceiptLine> Lines { get; set; }

        /// <summary>
        /// Computed on every read and never stored, so editing Lines changes it at once; lines of
        /// 10.50 and 4.25 give 14.75.
        /// </summary>
        public decimal TotalChargeAmount
        {
            get
            {
                if(Lines.CollectionIsNullOrEmpty())
                {
                    return 0.00m;
                }

                return Lines.Sum(x => x.Amount);
            }
        }

        public OnlinePaymentReceipt()
        {
            // DateTime.Now gives the machine's local time, not UTC.
            this.Date = DateTime.Now;

            this.CompanyLogo = "~/Content/images/CB_logo.png";
            // An empty list lets callers add lines without a null check.
            this.Lines = new List<OnlinePaymentReceiptLine>();
        }
    }

    public class OnlinePaymentReceiptLine
    {
        public string Description { get; set; }
        public decimal Amount { get; set; }
    }
}
