using MesaUtilities;

namespace Domain
{
    /// <summary>
    /// Object type numbers of the records the integrations create. Where GenericFields holds the
    /// same object, its number is used.
    /// </summary>
    public enum EntityType
    {
        Activities = ActivityFields.ObjectType,
        Companies = CompanyFields.ObjectType,
        Contacts = ContactFields.ObjectType,
        Emails = EmailAddressFields.ObjectType,
        CallRecord = CallFields.ObjectType,
        EmploymentHistory = EmploymentHistoryFields.ObjectType,
        Employer = EmployerFields.ObjectType,
        Addresses = AddressFields.ObjectType,
        Phones = PhoneFields.ObjectType,
        Notes = 12,
        Industries = 39,
        CandidateTag = 40
    }

    /// <summary>
    /// Field numbers of a call record, as the phone integration writes them.
    /// </summary>
    public enum CallRecordFields
    {
        Note = CallFields.Notes,
        PhoneNumber = CallFields.PhoneNumber,
        Result = CallFields.Results,
        NextActionDate = CallFields.ScheduledFollowUp,
        CallDate = CallFields.OriginalCallDate,
        TimeLength = CallFields.Duration,
        CompanyName = CallFields.Callee,
        ContactName = CallFields.ContactName,
        ContactPosition = CallFields.ContactTitle,
        ContactEmail = CallFields.Email,
        ContactAddress = CallFields.Address,
        AppearanceTime = CallFields.ActualFollowUp
    }

    public enum NotesFields
    {
        Description = 1201
    }

    /// <summary>
    /// Object type numbers of the accounting objects.
    /// </summary>
    public enum CBObjectTypes
    {
        Invoice = InvoiceFields.ObjectType,
        Transaction = TransactionFields.ObjectType,
        PaymentCredit = PaymentFields.ObjectType,
        ConsolidatedBill = ConsolidatedBillFields.ObjectType,
        Deposit = 49,
        CommandTask = 70
    }

    /// <summary>
    /// Object types of the trust register collections.
    /// </summary>
    public enum CollectionType
    {
        Transactions = TransactionFields.ObjectType,
        TrustChecks = 60
    }

    public enum TrustCheckFields
    {
        PaidTo = 6001,
        ToBePrinted = 6112
    }

    /// <summary>
    /// Field numbers of the accounting objects.
    /// </summary>
    public enum CBObjectFieldNumbers
    {
        InvoiceInterestAmount = 3015,
        PaymentDepositId = PaymentFields.Deposit,
        PaymentCreditReversedPaymentId = PaymentFields.Reversal,
        TransactionDeposit = TransactionFields.Deposit,
        ObjectDeposit = 4950,
        ObjectCommandTask = 4960,
        DepositAmount = 7101,
        DepositDate = 7102,
        DepositFromAccountId = 7103,
        DepositReferenceNumber = 7104,
        DepositToAccountId = 7105,
        TransferDate = 7001,
        TransferFromAccountId = 7002,
        TransferToAccountId = 7003,
        TransferSourceAccountId = 7004,
        TransferLiabilityAccountId = 7005,
        TransferOperatingSourceAccount = 7006,
        TransferOnScreenAmount = 7007,
        TransferPaymentType = 7008,
        TransferReferenceNumber = 7009,
        TransferToBePrinted = 7010,
        TransferCheckId = 7011,
        TransferCommandStatement = 7012
    }

    public enum CBBillingPaymentField
    {
        BillingPayment_Amount = PaymentFields.Amount,
        BillingPayment_DateReceived = PaymentFields.DateReceived,
        BillingPayment_PaymentType = PaymentFields.PaymentType,
        BillingPayment_ReferenceNumber = PaymentFields.ReferenceNumber,
        BillingPayment_AccountLink = PaymentFields.Account,
        BillingPayment_ReversalLink = PaymentFields.Reversal,
        BillingPayment_TrustTransactionId = PaymentFields.Transaction,
        BillingPayment_Notes = PaymentFields.Notes
    }

    public enum CBBillingPaymentDistributionField
    {
        BillingPaymentDistribution_Amount = PaymentDistributionFields.Amount,
        BillingPaymentDistribution_DateApplied = PaymentDistributionFields.DistributionDate,
        BillingPaymentDistribution_LinkedInvoice = PaymentDistributionFields.Invoice,
        BillingPaymentDistribution_Payment = PaymentDistributionFields.Payment,
        BillingPaymentDistribution_LinkedClient = 3334
    }

    public enum CBBillingCreditMemoField
    {
        BillingCreditMemo_Amount = CreditFields.Amount,
        BillingCreditMemo_CreditDateReceived = CreditFields.DateIssued,
        BillingCreditMemo_CreditMemoType = CreditFields.CreditType,
        BillingCreditMemo_ReferenceNumber = CreditFields.ReferenceNumber,
        BillingCreditMemo_Notes = CreditFields.Notes
    }

    public enum CBBillingCreditMemoDistributionField
    {
        BillingCreditMemoDistribution_Amount = CreditDistributionFields.Amount,
        BillingCreditMemoDistribution_DateApplied = CreditDistributionFields.DistributionDate,
        BillingCreditMemoDistribution_LinkedInvoice = CreditDistributionFields.Invoice,
        BillingCreditMemoDistribution_Credit = CreditDistributionFields.Credit,
        BillingCreditMemoDistribution_LinkedClient = 5034
    }

    public enum CBContactBillingField
    {
        BillingPayment_LinkedClient = PaymentFields.Contact,
        BillingCreditMemo_LinkedClient = CreditFields.Contact
    }

    public enum CBClientBillingField
    {
        BillingPayment_ClientLink = PaymentFields.Company,
        BillingCreditMemo_ClientLink = CreditFields.Company
    }

    public enum CBTrustTransactionField
    {
        TrsnactionLinkedField_LinkedReversal = TransactionFields.Reversal
    }

    public enum AccountClassifications
    {
        Cash = 1,
        TrustIOLTA = 2
    }

    /// <summary>
    /// Business view numbers that e-billing settings read their values from.
    /// </summary>
    public enum BusinessViews
    {
        CompanyView = CompanyFields.ObjectType,
        TimeEntryViewWithNarrative = 1002
    }

    /// <summary>
    /// Object types of the e-billing setting values (EbillSettingsValue.ObjectType).
    /// </summary>
    public static class BillingObjectType
    {
        public const short Invoice = InvoiceFields.ObjectType;
        public const short TimeKeeper = 1003;
    }

    /// <summary>
    /// The object types whose fields the e-bill settings reader requests with the invoice: the invoice
    /// itself and its billing entries (line items).
    /// </summary>
    public static class BasicObjectTypes
    {
        public const short INVOICE = BillingObjectType.Invoice;
        public const short BILLING_ENTRY = ProductLineItemFields.ObjectType;
    }

    /// <summary>
    /// Activity class ids, sent as text in the activity filters.
    /// </summary>
    public static class ActivityClasses
    {
        public const int Event = 1;
        public const int ToDo = 2;
    }

    /// <summary>
    /// Error codes of CBAPIResponse.ErrorCode.
    /// </summary>
    public enum CBAPIErrors
    {
        None = 0,
        ValidationFailure = 1
    }

    /// <summary>
    /// Whether payments are linked to the bill-to contact or the company (the PaymentClientType
    /// server setting holds the object type).
    /// </summary>
    public enum PaymentClientType
    {
        Person = ContactFields.ObjectType
    }
}
