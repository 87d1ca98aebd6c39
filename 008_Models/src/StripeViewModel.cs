/*
 * Stripe connection and invoice payment models: the authorization callback values, a common result
 * with error fields, connection state, and an invoice with its amount.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MesaUtilities;
using Newtonsoft.Json;

namespace Models
{
    public class StripeAuthorization
    {
        public string Code { get; set; }
        public string Scope { get; set; }
        public string State { get; set; }
        public string Error { get; set; }
        public string Error_Description { get; set; }
    }

    public class StripeResult
    {
        public string Error { get; set; }
        public string ErrorType { get; set; }
        public string ErrorCode { get; set; }
        public bool Success { get; set; }
    }

    public class StripeState
    {
        public Guid State { get; set; }
        public string Customer { get; set; }
        public string ConnectionString { get; set; }

        /// <summary>
        /// Each new state gets a fresh random Guid from Guid.NewGuid.
        /// </summary>
        public StripeState()
        {
            this.State = Guid.NewGuid();
        }
    }

    public class StripeInvoice : StripeResult
    {
        public string InvoiceId { get; set; }
        public string InvoiceName { get; set; }
        public int AmountInCents { get; set; }
        /// <summary>
        /// Dividing by a decimal keeps the cents: 12345 gives 123.45, where integer division would
        /// give 123.
        /// </summary>
        public decimal Amount => this.AmountInCents / new decimal(100);
        public StripeSettings Settings { get; set; }
    }
}
