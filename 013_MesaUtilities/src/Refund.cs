/*
 * Plain data holders for a refund, the distributions it is split into and the payments it draws
 * on, each linked back to the refund by RefundId. A distribution or payment counts as posted once
 * PostedInvoice holds a non-empty Guid. A payment's unapplied total is worked out from its applied
 * amounts rather than stored.
 */
using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    public class Refund
    {
        public Guid RefundId { get; set; }
        public string RefundName { get; set; }
        public decimal RefundAmount { get; set; }
        public DateTime RefundDate { get; set; }
        public Guid ClientId { get; set; }
        public string ClientName { get; set; }
        public Guid BillableObjectId { get; set; }
        public string BillableObjectName { get; set; }
        public string RefundType { get; set; }
        public Guid CheckId { get; set; }
        public int AccountId { get; set; }
        public bool HasBankAccount { get; set; }
        public string ReferenceNumber { get; set; }
        public string Notes { get; set; }
        public List<RefundDistribution> Distributions { get; set; }
        public List<RefundPayment> Payments { get; set; }
        public List<Guid> ToBeDeleted { get; set; }
        public string PlaidTransactionId { get; set; }
        public bool ToBePrinted { get; set; }
        public bool IsReconciled { get; set; }

        /// <summary>
        /// Distributions and Payments start as empty lists so callers can add to them at once;
        /// ToBeDeleted is not created here and stays null until set.
        /// </summary>
        public Refund()
        {
            PlaidTransactionId = string.Empty;
            Distributions = new List<RefundDistribution>();
            Payments = new List<RefundPayment>();
            ToBePrinted = false;
            IsReconciled = false;
        }
    }
    public class RefundDistribution
    {
        public Guid Id { get; set; }
        public Guid RefundId { get; set; }
        public int UnallocatedId { get; set; }
        public bool IsCredit { get; set; }
        public decimal Amount { get; set; }
        public Guid PostedInvoice { get; set; }
        /// <summary>
        /// True once PostedInvoice differs from Guid.Empty; the constructor sets it empty, so a new
        /// distribution starts unposted.
        /// </summary>
        public bool IsPosted
        {
            get
            {
                return PostedInvoice != Guid.Empty;
            }
        }
        public bool IsLocked { get; set; }

        public RefundDistribution()
        {
            Amount = 0;
            PostedInvoice = Guid.Empty;
        }
    }

    public class RefundPayment
    {
        public Guid PaymentId { get; set; }
        public int UnallocatedId { get; set; }
        public int PrepaidAccountId { get; set; }
        public Guid RefundId { get; set; }
        public CBPaymentClass PaymentClass { get; set; }
        public bool IsCredit { get; set; }
        public string PaymentType { get; set; }
        public string ObjectType { get; set; }
        public string PaymentTypeDescription { get; set; }
        public Guid BillableObjectId { get; set; }
        public string BillableObjectName { get; set; }
        public Guid ClientId { get; set; }
        public string ClientName { get; set; }
        public DateTime PaymentDate { get; set; }
        public decimal PaymentTotalAmount { get; set; }
        public decimal PaymentApplied { get; set; }
        public decimal PaymentBalance { get; set; }
        public decimal PaymentAppliedToRefund { get; set; }
        /// <summary>
        /// Only a strictly positive amount counts as applied; zero or a negative amount gives
        /// false.
        /// </summary>
        public bool IsPaymentApplied { get { return PaymentAppliedToRefund > 0; } }
        public Guid? RefundDistributionId { get; set; }
        public Guid PostedInvoice { get; set; }
        public bool IsPosted
        {
            get
            {
                return PostedInvoice != Guid.Empty;
            }
        }
        /// <summary>
        /// Adds back the share applied to this refund before subtracting what has been applied, so
        /// that share still counts as available. Example: total 100, applied 60 of which 20 is for
        /// this refund, gives 100 - (60 - 20) = 60.
        /// </summary>
        public decimal PaymentTotalUnapplied
        {
            get
            {
                return PaymentTotalAmount - (PaymentApplied - PaymentAppliedToRefund);
            }
        }
        public bool IsLocked { get; set; }

        public RefundPayment()
        {

        }
    }
}
