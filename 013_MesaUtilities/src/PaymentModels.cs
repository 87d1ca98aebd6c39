using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A payment, credit or refund as it stands on an invoice.
    /// </summary>
    [Serializable]
    public class PaymentCreditModel
    {
        public Guid PaymentId { get; set; }
        public Guid InvoiceId { get; set; }
        public DateTime DateReceived { get; set; }
        public decimal Amount { get; set; }
        public string Notes { get; set; }
        public bool IsCredit { get; set; }
        public bool IsRefund { get; set; }
        public bool IsReversal { get; set; }
        public bool FromRetainer { get; set; }
        public bool ShouldPrint { get; set; }
    }

    /// <summary>
    /// The part of a payment or credit not yet applied to an invoice.
    /// </summary>
    [Serializable]
    public class PaymentUnallocated
    {
        /// <summary>
        /// The unallocated record's number; null for one not saved yet.
        /// </summary>
        public int? Id { get; set; }
        public decimal Amount { get; set; }
        public bool IsCredit { get; set; }
        public decimal Balance { get; set; }
        public Guid PaymentId { get; set; }
        public DateTime EntryDate { get; set; }
        public int? AccountId { get; set; }
        public int? LiabilityAccountId { get; set; }
        public Guid? ObjectId { get; set; }
        public Guid? PrevObjectId { get; set; }
        public string ObjectType { get; set; }
        public Guid? TrustMatterId { get; set; }
        public bool IsRefunded { get; set; }
        public bool IsUnallocationLocked { get; set; }
        public bool UpdatePrepaidAccountId { get; set; }
        public bool WasTrustDeposit { get; set; }
        public bool WasRetainerDeposit { get; set; }
        public List<PaymentCreditDistribution> Distributions { get; set; } = new List<PaymentCreditDistribution>();
    }

    /// <summary>
    /// An amount of a payment distributed from its unallocated part.
    /// </summary>
    [Serializable]
    public class PaymentCreditDistribution
    {
        public int? PaymentUnallocatedId { get; set; }
        public decimal Amount { get; set; }
        public Guid Id { get; set; }
        public Guid PaymentCreditId { get; set; }
        public Guid InvoiceId { get; set; }
        public Guid? BillableId { get; set; }
        public bool IsCredit { get; set; }
        public bool IsLocked { get; set; }
        public bool IsManuallyAllocated { get; set; }
        public bool UpdateAllocations { get; set; }
        public DateTime DistributionDate { get; set; }
        public bool PaymentDistributionDateIsLocked { get; set; }
        public decimal TaxAllocation { get; set; }
        public decimal InterestAllocation { get; set; }
        public List<PaymentDistributionAllocation> Allocations { get; set; } = new List<PaymentDistributionAllocation>();
    }

    /// <summary>
    /// Unallocated funds that can pay off an invoice: client-wide or on the matter, payment or
    /// credit.
    /// </summary>
    [Serializable]
    public class PaymentUnallocatedPayoffModel
    {
        public bool IsCredit { get; set; }
        public bool IsClientUnallocated { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal Balance { get; set; }
    }

    /// <summary>
    /// The open balance of invoice entries of one kind (entry type, billing code, user, account),
    /// which a payment is spread over.
    /// </summary>
    [Serializable]
    public class InvoiceEntryAggregate
    {
        public int EntryType { get; set; }
        public AllocationCategory AllocationCategory { get; set; }
        public bool IsTaxAggregate { get; set; }
        public bool IsInterestAggregate { get; set; }
        public Guid BillingCodeId { get; set; }
        public Guid UserId { get; set; }
        public int AccountId { get; set; }
        public int AccountSource { get; set; }
        public Guid SourceId { get; set; }
        public decimal Balance { get; set; }
    }

    /// <summary>
    /// The part of a payment given to one invoice entry aggregate.
    /// </summary>
    [Serializable]
    public class PaymentDistributionAllocation
    {
        public Guid Id { get; set; }
        public Guid PaymentDistributionId { get; set; }
        public int AllocationType { get; set; }
        public AllocationCategory AllocationCategory { get; set; }
        public Guid BillingCodeId { get; set; }
        public Guid UserId { get; set; }
        public int AccountId { get; set; }
        public int AccountSource { get; set; }
        public Guid SourceId { get; set; }
        public decimal EntryBalance { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// The open balance of vendor bill entries of one account and billing code.
    /// </summary>
    [Serializable]
    public class VendorBillEntryAggregate
    {
        public Guid BillingCodeId { get; set; }
        public int AccountId { get; set; }
        public int AccountSource { get; set; }
        public Guid SourceId { get; set; }
        public decimal Balance { get; set; }
    }

    /// <summary>
    /// The part of a vendor bill payment given to one vendor bill entry aggregate.
    /// </summary>
    [Serializable]
    public class VendorBillPaymentAllocation
    {
        public Guid BillingCodeId { get; set; }
        public int AccountId { get; set; }
        public int AccountSource { get; set; }
        public Guid SourceId { get; set; }
        public decimal EntryBalance { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// A check's payment of one vendor bill.
    /// </summary>
    [Serializable]
    public class VendorBillPaymentDistribution
    {
        public Guid Id { get; set; }
        public Guid VendorBillId { get; set; }
        public decimal Amount { get; set; }
    }
}
