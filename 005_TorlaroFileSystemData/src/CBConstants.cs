/*
 * Holds the numeric ids that record writers use to name accounting object types and their
 * attributes. Several ids are aliases of constants in the base field classes, so both sides always
 * agree, while the rest are fixed numbers. Each nested class groups the attribute numbers of one
 * object type, and the vendor bill payment and check groups share a print flag through aliases.
 */
using MesaUtilities;

namespace Torlaro.FileSystem.Data
{
    /// <summary>
    /// Object type and attribute numbers (Attribute_Info.attn_id) of the accounting objects that the
    /// billing helpers write. Numbers the base part already names are taken from it; the others
    /// follow its scheme (object type N, attributes N01, N02, ...): the server's schema must hold them.
    /// </summary>
    public static class CBConstants
    {
        public static class ObjectType
        {
            /// <summary>
            /// These aliases stay equal to the base part's numbers, so a change belongs in
            /// ContactFields or TransactionFields, not here.
            /// </summary>
            public const int Contact = ContactFields.ObjectType;
            public const int AccountTransaction = TransactionFields.ObjectType;
            public const int Vendor = 54;
            public const int VendorBillPayment = 56;
            public const int VendorBillPaymentDistribution = 57;
            /// <summary>61: RefundFields.ToBePrinted (6112) is the check's attribute.</summary>
            public const int Check = 61;
        }

        public static class BaseContactField
        {
            /// <summary>The notes attribute that every object shares.</summary>
            public const int ObjectNotes = 1211;
        }

        /// <summary>
        /// Check attributes run from 6101 to 6115, and 6112 is borrowed from RefundFields rather
        /// than written out.
        /// </summary>
        public static class CheckField
        {
            /// <summary>
            /// This is the same number as BaseContactField.ObjectNotes, so notes on a check use the
            /// shared attribute.
            /// </summary>
            public const int ObjectNotes = BaseContactField.ObjectNotes;
            public const int CheckDate = 6101;
            public const int Amount = 6102;
            public const int CheckNumber = 6103;
            public const int PayableTo = 6104;
            public const int Address = 6105;
            public const int AccountId = 6106;
            public const int VendorId = 6107;
            public const int ClientId = 6108;
            public const int TrustBankTransferId = 6109;
            public const int VendorBillPaymentId = 6110;
            public const int TrustTransactionId = 6111;
            public const int ToBePrinted = RefundFields.ToBePrinted;
            public const int RefundId = 6113;
            public const int ShowOnRegister = 6114;
            public const int Voided = 6115;
        }

        /// <summary>
        /// Payment attributes run from 5601 to 5607 under object type 56, and ToBePrinted is added
        /// from the check.
        /// </summary>
        public static class VendorBillPaymentField
        {
            public const int Amount = 5601;
            public const int DateReceived = 5602;
            public const int VendorBillPaymentType = 5603;
            public const int ReferenceNumber = 5604;
            public const int AccountId = 5605;
            public const int VendorId = 5606;
            public const int VendorBillPaymentCheckId = 5607;
            /// <summary>
            /// This chains to CheckField.ToBePrinted and from there to RefundFields.ToBePrinted, so
            /// payment, check and refund all write one attribute number.
            /// </summary>
            public const int ToBePrinted = CheckField.ToBePrinted;
        }

        public static class VendorBillPaymentDistributionField
        {
            /// <summary>
            /// Distribution attributes run from 5701 to 5704 under object type 57.
            /// </summary>
            public const int Amount = 5701;
            public const int PaymentDate = 5702;
            public const int VendorBillId = 5703;
            public const int VendorBillPaymentId = 5704;
        }

        public static class InvoiceItemField
        {
            /// <summary>
            /// An invoice item's amount is stored in the product line item's Total attribute.
            /// </summary>
            public const int Amount = ProductLineItemFields.Total;
            public const int RemainingBalance = 3294;
        }

        public static class AcctTransField
        {
            /// <summary>
            /// Every transaction field here is an alias of TransactionFields, so their numbers come
            /// from that class.
            /// </summary>
            public const int CreditAmount = TransactionFields.CreditAmount;
            public const int DebitAmount = TransactionFields.DebitAmount;
            public const int Voided = TransactionFields.Voided;
        }
    }
}
