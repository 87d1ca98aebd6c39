/*
 * Data shapes for payments, credits, vendor bill payments, bank-transaction matches and the LawPay
 * card service, mostly plain property bags that callers or JSON deserialization fill. The LawPay
 * response types use JsonProperty attributes so Newtonsoft maps the service's snake_case keys onto
 * them. LawPayChargeRequest instead uses snake_case property names directly and converts dollars
 * to cents in its constructor. LawPayException puts the failing action and the response into its
 * message. PlaidMatchModel is the shape SavePlaidTransactionMatch builds to link one saved object
 * to a bank transaction.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;
using Newtonsoft.Json;

namespace Domain
{
    /// <summary>
    /// A payment or credit with its distributions, as the billing helper saves it.
    /// </summary>
    public class PaymentCredit
    {
        public Guid Id { get; set; }
        public bool IsCredit { get; set; }
        public Guid ClientId { get; set; }
        public Guid BillableObjectId { get; set; }
        public DateTime DateReceived { get; set; }
        public decimal Amount { get; set; }
        public string Notes { get; set; }
        public string ReferenceNumber { get; set; }
        public string PaymentCreditType { get; set; }
        public PaymentTypeCategories PaymentCreditTypeCategory { get; set; }
        public int AccountId { get; set; }
        public int? LiabilityAccountId { get; set; }
        public int TrustAccountId { get; set; }
        public bool IsTrustAccount { get; set; }
        public bool IsRetainerAccount { get; set; }
        public Guid TransactionId { get; set; }
        public bool TransactionPosted { get; set; }
        public Guid? TrustBankTransferId { get; set; }
        public Guid DepositId { get; set; }
        public Guid ReversalId { get; set; }
        public bool IsDeposited { get; set; }
        public bool IsReconciled { get; set; }
        public bool IsPastClosingDate { get; set; }
        public decimal AppliedCreditPrePaidAmount { get; set; }
        public decimal TotalPrepaidAmount { get; set; }
        public string PlaidTransactionId { get; set; }
        // SavePaymentCredit reads both lists without a null check (OnlinePaymentProcessor leaves PaymentsUnallocated unset).
        public List<PaymentCreditDistribution> Distributions { get; set; } = new List<PaymentCreditDistribution>();
        /// <summary>
        /// Unlike Distributions and PaymentsUnallocated, Invoices has no initializer, so it stays
        /// null until a caller sets it.
        /// </summary>
        public List<PaymentInvoice> Invoices { get; set; }
        public List<PaymentUnallocated> PaymentsUnallocated { get; set; } = new List<PaymentUnallocated>();
        public List<int> PaymentsUnallocatedDeletedIds { get; set; }
        public List<Guid> ToBeDeleted { get; set; }
    }

    /// <summary>
    /// An open bill that a new payment can be applied to.
    /// </summary>
    public class PaymentInvoice
    {
        public Guid Id { get; set; }
        public bool IsPosted { get; set; }
        public DateTime IssueDate { get; set; }
        public decimal AmountBalance { get; set; }
    }

    /// <summary>
    /// Which client and billable object fields payments and credits are linked through.
    /// </summary>
    public class PaymentSettings
    {
        public bool ClientEnabled { get; set; }
        public int ClientObjectType { get; set; }
        public bool BillableObjectEnabled { get; set; }
        public int BillableObjectType { get; set; }
        public int BillableObjectFieldId { get; set; }
        public int CreditBillableObjectFieldId { get; set; }
        public bool RefundBillableObjectEnabled { get; set; }
        public int RefundBillableObjectFieldId { get; set; }
    }

    public class VendorBillPaymentSettings
    {
        public bool AllowUnappliedVendorPayment { get; set; }
        public string ClosingDate { get; set; }
        public int DefaultAccountId { get; set; }
        public string VendorLabel { get; set; }
    }

    public class PaymentTypesFilter
    {
    }

    public class PaymentHistoryByInvoice
    {
    }

    public class TrustReplenishment
    {
    }

    public class PlaidTransactionModel
    {
    }

    public class PlaidTransactionExistsModel
    {
    }

    public class PlaidMatchModel
    {
        public string PlaidTransactionId { get; set; }
        /// <summary>
        /// SavePlaidTransactionMatch fills this with -999 when the caller has no account, which
        /// SaveReconciledCheck always passes.
        /// </summary>
        public int MatchedAccountId { get; set; }
        /// <summary>
        /// SavePlaidTransactionMatch fills this with exactly one entry holding the saved object's
        /// id, object type and name.
        /// </summary>
        public List<NameGuidType> CBObjects { get; set; }
    }

    /// <summary>
    /// The merchant record LawPay (api.chargeio.com) returns, with its accounts.
    /// </summary>
    public class LawPayMerchantDetails
    {
        /// <summary>
        /// Newtonsoft maps the service's merchant_accounts key onto this property, and the list
        /// stays null when that key is absent.
        /// </summary>
        [JsonProperty("merchant_accounts")]
        public List<LawPayMerchantAccount> MerchantAccounts { get; set; }
    }

    public class LawPayMerchantAccount
    {
        [JsonProperty("id")]
        public string ID { get; set; }

        [JsonProperty("required_payment_fields")]
        public string RequiredFieldsString { get; set; }
    }

    /// <summary>
    /// The body of a LawPay charge: the card token, the account and the amount in cents.
    /// </summary>
    public class LawPayChargeRequest
    {
        public LawPayChargeRequest(string token, string accountId, decimal amountInDollars)
        {
            method = token;
            account_id = accountId;
            // The cast truncates toward zero after scaling, so 19.99 becomes 1999 and 12.345
            // becomes 1234. Amounts that scale beyond the int range, about 21.4 million dollars,
            // throw OverflowException.
            amount = (int)(amountInDollars * 100);
        }

        /// <summary>
        /// These properties carry no JsonProperty attribute, so they serialize under their own
        /// names, giving exactly the keys method, account_id and amount.
        /// </summary>
        public string method { get; set; }
        public string account_id { get; set; }
        public int amount { get; set; }
    }

    /// <summary>
    /// A charge as LawPay returns it.
    /// </summary>
    public class LawPayCharge
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("authorization_code")]
        public string AuthorizationCode { get; set; }

        /// <summary>
        /// This is nullable, so a null or missing created value deserializes without error.
        /// </summary>
        [JsonProperty("created")]
        public DateTime? CreateDate { get; set; }

        [JsonProperty("method")]
        public LawPayPaymentMethod PaymentMethod { get; set; }
    }

    public class LawPayPaymentMethod
    {
        [JsonProperty("number")]
        public string CardNumber { get; set; }

        [JsonProperty("card_type")]
        public string CardType { get; set; }
    }

    /// <summary>
    /// A failed LawPay call, with what was being done and what LawPay answered.
    /// </summary>
    public class LawPayException : Exception
    {
        /// <summary>
        /// For example, the action "charging card", status 402 and a response body give the message
        /// "An error occurred while charging card: (402) " followed by that body.
        /// </summary>
        public LawPayException(string action, int statusCode, string content)
            : base($"An error occurred while {action}: ({statusCode}) {content}")
        {
            StatusCode = statusCode;
        }

        /// <summary>
        /// This overload never sets StatusCode, which keeps its default of 0, unlike errors built
        /// from an HTTP response.
        /// </summary>
        public LawPayException(string action, string errorMessage, Exception innerException)
            : base($"An error occurred while {action}: {errorMessage}", innerException)
        {
        }

        public int StatusCode { get; }
    }

    /// <summary>
    /// Because the class is internal, the extension method is visible only inside this assembly.
    /// </summary>
    internal static class HttpStatusCodeExtensions
    {
        /// <summary>
        /// True for the 2xx status codes.
        /// </summary>
        public static bool IsSuccessStatusCode(this System.Net.HttpStatusCode statusCode)
        {
            // Both bounds are inclusive, so 200 and 299 count as success while 199 and 300 do not;
            // for example, 204 passes and 302 fails.
            return (int)statusCode >= 200 && (int)statusCode <= 299;
        }
    }
}
