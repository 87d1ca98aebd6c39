/*
 * Holds one transfer record with its amount, date, client and billable object, plus optional
 * payment and transaction ids.
 */
using System;

namespace MesaUtilities
{
    public class Transfer
    {
        public Guid TransferId { get; set; }
        public string TransferName { get; set; }
        public decimal TransferAmount { get; set; }
        public DateTime TransferDate { get; set; }
        public Guid ClientId { get; set; }
        public string ClientName { get; set; }
        public Guid BillableObjectId { get; set; }
        public string BillableObjectName { get; set; }
        public string TransferType { get; set; }
        public string ReferenceNumber { get; set; }
        public string Notes { get; set; }
        public Guid PaymentId { get; set; }
        public Guid TransactionId { get; set; }

        public Transfer() { }

        /// <summary>
        /// Copies a payment or transaction id only when one is given and is not Guid.Empty;
        /// otherwise the property keeps its default Guid.Empty, so null and an empty Guid end up
        /// the same.
        /// </summary>
        public Transfer(Guid transferId, Guid? paymentId = null, Guid? transactionId = null)
        {
            TransferId = transferId;
            if (paymentId.HasValue && paymentId != null && paymentId != Guid.Empty)
            {
                PaymentId = paymentId.Value;
            }
            if (transactionId.HasValue && transactionId != null && transactionId.Value != Guid.Empty)
            {
                TransactionId = transactionId.Value;
            }
        }
    }
}
