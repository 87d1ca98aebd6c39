/*
 * Takes a card payment against a bill, charges it through Stripe or the LawPay API, and records
 * the result in the billing data. GetSettings decides which processor is active and which trust
 * and operating accounts it can take, and it also serves callers outside a charge. ChargeCard
 * drives one charge. ValidatePayment first works out, into a PaymentProccessingDetails object, how
 * the amount splits between unpaid bills, trust deposits and retainer deposits.
 * SendToPaymentProcessor then charges the card, AddChargeToTorlaro saves the deposits and the
 * payment credit, and SaveLog stores the PaymentProcessorLogItem held in _log, which these steps
 * fill in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using RESTClient = RestSharp.RestClient;
using Method = RestSharp.Method;
using HttpBasicAuthenticator = RestSharp.Authenticators.HttpBasicAuthenticator;
using IAuthenticator = RestSharp.Authenticators.IAuthenticator;
using Mesa;
using MesaUtilities.EntityFramework;
using MesaUtilities.InvoiceModels;
using MesaUtilities;
using Newtonsoft.Json;
using Stripe;

namespace Domain.GalreTec
{
    /// <summary>
    /// Holds an ICBRequestManager for settings and data access plus the log item of the charge in
    /// progress, so one instance handles one charge at a time; the static members work without a
    /// caller-supplied instance.
    /// </summary>
    public class OnlinePaymentProcessor
    {
        /// <summary>
        /// Source of server settings, object settings, object lists, trust balances and entity
        /// saves for every step below.
        /// </summary>
        ICBRequestManager _requestManager;
        /// <summary>
        /// API key passed to the Stripe charge call when the settings are live; the account
        /// actually charged is chosen separately through the Stripe_UserId setting.
        /// </summary>
        const string STRIPE_LIVE_KEY = "<STRIPE_LIVE_SECRET_KEY>";
        /// <summary>
        /// API key passed to the Stripe charge call instead when the settings are not live.
        /// </summary>
        const string STRIPE_TEST_KEY = "<STRIPE_TEST_SECRET_KEY>";

        /// <summary>The LawPay (chargeio) API that merchant details, charges and voids go to.</summary>
        public static string LawPayApiUrl { get; set; } = "https://api.chargeio.com/v1";

        /// <summary>
        /// Only stores the request manager; _log starts as an empty item until ChargeCard replaces
        /// it.
        /// </summary>
        public OnlinePaymentProcessor(ICBRequestManager requestManager)
        {
            _requestManager = requestManager;
        }

        /// <summary>
        /// Log of the charge in progress; ValidatePayment, SendToPaymentProcessor and ChargeCard
        /// fill in its amounts, processor names and flags, and SaveLog writes it.
        /// </summary>
        PaymentProcessorLogItem _log = new PaymentProcessorLogItem();

        /// <summary>
        /// Builds the processor settings, optionally for one invoice, and works out which processor
        /// and account types can be used. ActiveProcessor None is the Stripe path: it becomes
        /// Disabled unless a Stripe user ID and a public key are both set. LawPay becomes Disabled
        /// when it is not authorized; otherwise AccountType gains the Trust and Operating flags for
        /// each account ID configured in the live or test set, so with both configured it carries
        /// both flags. Any other processor value is returned as loaded.
        /// </summary>
        public static async Task<PaymentProcessorSettings> GetSettings(ICBRequestManager requestManager, bool includeRequiredFields = true, Guid? invoiceId = null)
        {
            List<int> customFieldIds = new List<int>();
            // The invoice's billable and billable-client lookup field IDs are passed along so
            // object settings can be read for that invoice; the client lookup is added only when
            // the billable lookup is configured (greater than zero).
            if (invoiceId.HasValue && invoiceId.Value != Guid.Empty)
            {
                int invoiceBillableLookup = requestManager.GetServerSettingInt("InvoiceBillableLookup", -1);
                int billableClientLookup = -1;
                if (invoiceBillableLookup > 0)
                {
                    customFieldIds.Add(invoiceBillableLookup);
                    billableClientLookup = requestManager.GetServerSettingInt("BillableClientLookup", -1);
                    if (billableClientLookup > 0)
                    {
                        customFieldIds.Add(billableClientLookup);
                    }
                }
            }

            // With no invoice ID, customFieldIds is an empty array.
            PaymentProcessorSettings ret = requestManager.GetObjectSettings<PaymentProcessorSettings>(invoiceId, customFieldIds.ToArray());
            if (ret.ActiveProcessor == PaymentProcessor.None)
            {
                var stripeSettings = requestManager.GetServerSettings<StripeSettings>();
                ret.PublicKey = stripeSettings.UserPublicKey;
                if (string.IsNullOrEmpty(stripeSettings.UserId) || string.IsNullOrEmpty(ret.PublicKey))
                {
                    ret.ActiveProcessor = PaymentProcessor.Disabled;
                }
                else
                {
                    ret.IsLive = stripeSettings.IsLive;
                    // Stripe gets a single account type, Trust or Operating, never both flags.
                    ret.AccountType = stripeSettings.UseTrustAccount ? PaymentProcessorAccountType.Trust : PaymentProcessorAccountType.Operating;
                    if (stripeSettings.ValidateZipCode)
                    {
                        // Set only when zip validation is on; otherwise RequiredFields stays as
                        // GetObjectSettings returned it.
                        ret.RequiredFields = new string[] { "postal_code" };
                    }
                    ret.CompanyInfo = stripeSettings.CompanyName;
                    ret.CompanyLogo = stripeSettings.CompanyLogo;
                }
            }
            else if (ret.ActiveProcessor == PaymentProcessor.LawPay)
            {
                var lawPaySettings = requestManager.GetServerSettings<LawPaySettings>();
                // Unauthorized LawPay is reported as Disabled, which SendToPaymentProcessor
                // refuses to charge.
                if (!lawPaySettings.IsAuthorized)
                {
                    ret.ActiveProcessor = PaymentProcessor.Disabled;
                }
                else
                {
                    ret.PublicKey = lawPaySettings.Keys.PublicKey;
                    ret.IsLive = lawPaySettings.IsLive;
                    // Live and test use separate secret keys and separate account IDs; the two
                    // branches differ only in which set they read.
                    if (ret.IsLive)
                    {
                        if (!string.IsNullOrEmpty(ret.GeneralSettings.LawPaySettings.TrustAccountLive))
                        {
                            // Flags are ORed onto whatever AccountType the loaded settings already
                            // had.
                            ret.AccountType = ret.AccountType | PaymentProcessorAccountType.Trust;
                        }
                        if (!string.IsNullOrEmpty(ret.GeneralSettings.LawPaySettings.OperatingAccountLive))
                        {
                            ret.AccountType = ret.AccountType | PaymentProcessorAccountType.Operating;
                        }
                        // Fetching required fields costs a merchant API call, which
                        // ValidatePayment avoids by passing false.
                        if (includeRequiredFields)
                        {
                            ret.RequiredFields = await GetLawPayRequiredFields(lawPaySettings.Keys.SecretKeyLive, ret.GeneralSettings.LawPaySettings.TrustAccountLive, ret.GeneralSettings.LawPaySettings.OperatingAccountLive);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(ret.GeneralSettings.LawPaySettings.TrustAccountTest))
                        {
                            ret.AccountType = ret.AccountType | PaymentProcessorAccountType.Trust;
                        }
                        if (!string.IsNullOrEmpty(ret.GeneralSettings.LawPaySettings.OperatingAccountTest))
                        {
                            ret.AccountType = ret.AccountType | PaymentProcessorAccountType.Operating;
                        }
                        if (includeRequiredFields)
                        {
                            ret.RequiredFields = await GetLawPayRequiredFields(lawPaySettings.Keys.SecretKeyTest, ret.GeneralSettings.LawPaySettings.TrustAccountTest, ret.GeneralSettings.LawPaySettings.OperatingAccountTest);
                        }
                    }
                    ret.CompanyInfo = lawPaySettings.CompanyName;
                    ret.CompanyLogo = lawPaySettings.CompanyLogo;
                }
            }
            return ret;
        }

        /// <summary>
        /// Asks the LawPay merchant endpoint which card fields each of the two account IDs requires
        /// and returns their union. Example: a trust account requiring "name,postal_code" and an
        /// operating account requiring "postal_code,cvv" give name, postal_code, cvv. A successful
        /// reply with no merchant accounts, or with no matching IDs, gives an empty array; a failed
        /// reply throws LawPayException.
        /// </summary>
        private static async Task<string[]> GetLawPayRequiredFields(string secretKey, string account1, string account2)
        {
            // The secret key is the basic-auth user name with an empty password, the same scheme
            // used below for charges and voids.
            RestSharp.IRestClient client = new RestSharp.RestClientTls12(LawPayApiUrl + "/merchant")
            {
                Authenticator = new HttpBasicAuthenticator(secretKey, string.Empty),
            };
            RestSharp.IRestRequest request = new RestSharp.RestRequest(Method.GET);
            var r = await client.ExecuteTaskAsync(request);
            if (r.StatusCode.IsSuccessStatusCode())
            {
                var merchantDetails = JsonConvert.DeserializeObject<LawPayMerchantDetails>(r.Content);
                if (!MesaUtilsBase.CollectionIsNullOrEmpty(merchantDetails.MerchantAccounts))
                {
                    string[] account1Fields = new string[0];
                    string[] account2Fields = new string[0];
                    for (int i = 0; i < merchantDetails.MerchantAccounts.Count; i++)
                    {
                        var account = merchantDetails.MerchantAccounts[i];
                        if (!string.IsNullOrEmpty(account.RequiredFieldsString))
                        {
                            // Because of the else-if, when both IDs are equal only account1's
                            // fields are taken, which yields the same union.
                            if (account.ID == account1)
                            {
                                account1Fields = account.RequiredFieldsString.Split(',');
                            }
                            else if (account.ID == account2)
                            {
                                account2Fields = account.RequiredFieldsString.Split(',');
                            }
                        }
                    }
                    // Union keeps first-seen order and drops duplicates that appear in both
                    // accounts' lists.
                    return account1Fields.Union(account2Fields).ToArray();
                }
            }
            else
            {
                // The response body is reported when present; otherwise the transport error
                // message and exception are reported.
                if (!string.IsNullOrEmpty(r.Content))
                {
                    throw new LawPayException("loading LawPay configuration", (int)r.StatusCode, r.Content);
                }
                throw new LawPayException("loading LawPay configuration", r.ErrorMessage, r.ErrorException);
            }
            return new string[0];
        }

        /// <summary>
        /// Steps run in a fixed order: validate, charge, record, log. A failure while recording is
        /// logged with ChargeWasSuccessful true and TorlaroUpdated false, which marks a charge
        /// taken but not recorded. That path does not reverse the card charge.
        /// </summary>
        public async Task<OnlinePaymentReceipt> ChargeCard(PaymentToProcess payment)
        {
            try
            {
                // A fresh log for every call, so amounts and flags from an earlier charge on this
                // instance are not carried over.
                _log = new PaymentProcessorLogItem();
                // Validation throws before any card is charged, so a failure here leaves nothing
                // on the card to reverse.
                PaymentProccessingDetails details = await ValidatePayment(payment);
                var receipt = await SendToPaymentProcessor(payment, details);
                // Set only after the processor returned a receipt, so the saved log can tell a
                // charge that was taken from one never attempted.
                _log.ChargeWasSuccessful = true;
                AddChargeToTorlaro(details, receipt.Date);
                _log.TorlaroUpdated = true;
                SaveLog();
                return receipt;
            }
            catch (Exception ex)
            {
                // The same log object is saved with whatever flags were set before the failure,
                // and the exception is then rethrown unchanged.
                _log.Messages = ex.Message;
                SaveLog();
                throw;
            }
        }

        /// <summary>
        /// Working data for one charge. ValidatePayment and GetCurrentBillDetails build it, the
        /// send methods and AddChargeToTorlaro read it, and GetLawPayReceipt also writes the two
        /// reference numbers into it.
        /// </summary>
        private class PaymentProccessingDetails
        {
            public string BillTypeSingularName { get; set; }
            public string BillTypePluralName { get; set; }

            public Guid BillableId { get; set; }
            public Guid ClientId { get; set; }
            public Guid CurrentBillId { get; set; }
            public string CurrentBillName { get; set; }
            public decimal CurrentBillBalance { get; set; }
            public bool CurrentBillIsPosted { get; set; }

            /// <summary>
            /// Replenishment needed by the default trust account alone, or 0 when there is none;
            /// used for the single-account outstanding balance.
            /// </summary>
            public decimal TrustReplenishment
            {
                get
                {
                    if (TrustAccount != null)
                    {
                        return TrustAccount.TrustReplenishmentRequired;
                    }
                    return 0;
                }
            }

            public InvoiceTrustModel TrustAccount { get; set; }
            /// <summary>
            /// Trust accounts and retainer accounts that each still need a positive replenishment;
            /// both lists are always set by ValidatePayment, possibly empty.
            /// </summary>
            public List<InvoiceTrustModel> TrustAccountsForReplenishment { get; set; }
            public List<InvoiceTrustModel> RetainerAccountsForReplenishment { get; set; }
            /// <summary>
            /// The totals are computed only when more than one account needs replenishment;
            /// otherwise they stay 0.
            /// </summary>
            public decimal TotalTrustReplenishmentRequired { get; set; }
            public decimal TotalRetainerReplenishmentRequired { get; set; }
            public bool hasMultipleAccounts { get; set; }
            public string ChargeDescription { get; set; }

            public PaymentProcessorSettings Settings { get; set; }

            public List<PaymentCreditDistribution> BillsToPay { get; set; }
            /// <summary>
            /// OperatingChargeAmount is the part applied to bills and TrustChargeAmount the rest of
            /// the payment; AmountToDepositToTrust and AmountToOperating are the trust and retainer
            /// deposit amounts derived from those and the account type.
            /// </summary>
            public decimal OperatingChargeAmount { get; set; }
            public decimal TrustChargeAmount { get; set; }
            public decimal TotalChargeAmount { get; set; }
            public decimal AmountToDepositToTrust { get; set; }
            public decimal AmountToOperating { get; set; }

            /// <summary>
            /// Authorization codes from LawPay charges, added to the payment credit and the trust
            /// notes; nothing on the Stripe path sets them.
            /// </summary>
            public string PaymentReferenceNumber { get; set; }
            public string TrustReferenceNumber { get; set; }
        }

        /// <summary>
        /// Checks the payment and works out where its money goes, throwing ValidationException or
        /// ArgumentNullException on any broken rule before a card is charged. The order matters:
        /// the bill details must load before the billable ID drives the trust lookups, and the
        /// settings must load before the account-type split.
        /// </summary>
        private async Task<PaymentProccessingDetails> ValidatePayment(PaymentToProcess payment)
        {
            var ret = new PaymentProccessingDetails();
            bool usePrebills = _requestManager.GetServerSettingBool(MesaSysSettingsKeys.UsePrebills, false);

            if (payment == null)
            {
                throw new ArgumentNullException("payment", "Invalid payment details specified.");
            }
            // Zero and negative amounts are rejected here, so later code can assume a positive
            // total.
            if (payment.AmountInDollars <= 0)
            {
                throw new ValidationException("Please enter a valid payment amount.");
            }
            _log.TotalAmount = payment.AmountInDollars;

            if (string.IsNullOrEmpty(payment.Token))
            {
                throw new ArgumentNullException("token", "Missing payment token information.");
            }

            // The first entry of this object type list supplies the singular and plural bill names
            // used in messages.
            var schFees = _requestManager.GetObjectTypeList(true, 30);
            var fees = schFees[0];
            ret.BillTypeSingularName = fees.SingularName;
            ret.BillTypePluralName = fees.Name;

            // A missing or unparsable invoice ID that yields Guid.Empty is rejected.
            ret.CurrentBillId = payment.MainInvoiceId.ParseGuid();
            if (ret.CurrentBillId == Guid.Empty)
            {
                throw new ValidationException($"Unable to determine the {ret.BillTypeSingularName.ToLower()} to pay.");
            }
            _log.BillId = ret.CurrentBillId;
            // If no invoice comes back, the details keep their defaults: balance 0, not posted and
            // an empty billable ID.
            GetCurrentBillDetails(ref ret);
            // When pre-bills are in use, only posted bills can be paid.
            if (usePrebills && !ret.CurrentBillIsPosted)
            {
                throw new ValidationException("Cannot apply payment to a pre bill");
            }
            // Without a billable, the AR balance and other bills cannot be looked up, so the
            // payment is limited to this bill and its balance.
            if (ret.BillableId == Guid.Empty)
            {
                payment.PayOnlyThisInvoice = true;
            }

            ret.TrustAccount = GetDefaultTrustAccount(ret.BillableId, ret.CurrentBillId);


            bool multipleAccounts = false;

            ret.TrustAccountsForReplenishment = TrustAccountsForReplenishment(ret.BillableId, ret.CurrentBillId);
            ret.RetainerAccountsForReplenishment = RetainerAccountsForReplenishment(ret.BillableId, ret.CurrentBillId);
            // Multiple-account mode starts at two accounts needing replenishment, counting trust
            // and retainer accounts together; one trust plus one retainer account also counts.
            if (ret.TrustAccountsForReplenishment.Count() + ret.RetainerAccountsForReplenishment.Count() > 1)
            {
                multipleAccounts = true;
            }

            ret.hasMultipleAccounts = multipleAccounts;

            if (multipleAccounts)
            {
                if (ret.TrustAccountsForReplenishment.Count() > 0)
                {
                    ret.TotalTrustReplenishmentRequired = ret.TrustAccountsForReplenishment.Sum(x => x.TrustReplenishmentRequired);
                }
                if (ret.RetainerAccountsForReplenishment.Count() > 0)
                {
                    ret.TotalRetainerReplenishmentRequired = ret.RetainerAccountsForReplenishment.Sum(x => x.TrustReplenishmentRequired);
                }
            }
            // Required fields are skipped here because only the processor, the live flag, the
            // account types and the account IDs are needed.
            ret.Settings = await GetSettings(_requestManager, includeRequiredFields: false, invoiceId: ret.CurrentBillId);
            // The processor and account type are logged as enum names.
            _log.ProcessorName = ret.Settings.ActiveProcessor.ToString();
            _log.AccountTypeName = ret.Settings.AccountType.ToString();
            ret.ChargeDescription = $"Payment for {ret.CurrentBillName}";

            ret.OperatingChargeAmount = 0;
            ret.TotalChargeAmount = payment.AmountInDollars;
            ret.BillsToPay = new List<PaymentCreditDistribution>();

            // Paying one bill: the whole amount goes to that bill as operating money, so
            // TrustChargeAmount ends at 0.
            if (payment.PayOnlyThisInvoice)
            {
                // Example: with a balance of 200, an amount of 250 throws and an amount of 200
                // passes.
                if (payment.AmountInDollars > ret.CurrentBillBalance)
                {
                    throw new ValidationException($"Unable to process your payment.  The payment amount exceeds the {ret.BillTypeSingularName.ToLower()}'s current balance of {ret.CurrentBillBalance.ToString("C2")}.");
                }
                ret.BillsToPay.Add(new PaymentCreditDistribution()
                {
                    InvoiceId = ret.CurrentBillId,
                    Amount = payment.AmountInDollars
                });
                ret.OperatingChargeAmount = payment.AmountInDollars;
            }
            else
            {
                // Paying across bills: the ceiling is a positive AR balance plus the required
                // replenishment.
                var arBalance = _requestManager.GetBillableArBalance(ret.BillableId);
                decimal outstandingAmount;

                // A zero or negative AR balance adds nothing, so a credit balance does not reduce
                // the replenishment that can be paid.
                if (!multipleAccounts)
                {
                    outstandingAmount = arBalance > 0 ? arBalance + ret.TrustReplenishment : ret.TrustReplenishment;
                }
                else
                {
                    outstandingAmount = arBalance > 0 ? arBalance + ret.TotalTrustReplenishmentRequired + ret.TotalRetainerReplenishmentRequired : ret.TotalTrustReplenishmentRequired + ret.TotalRetainerReplenishmentRequired;
                }


                // Example: AR 300 and a default-account replenishment of 200 allow up to 500; AR
                // -50 with no replenishment gives 0 and throws here.
                if (outstandingAmount <= 0)
                {
                    throw new ValidationException($"There are no outstanding {ret.BillTypePluralName.ToLower()} to pay.");
                }

                if (payment.AmountInDollars > outstandingAmount)
                {
                    throw new ValidationException($"Unable to process your payment.  The payment amount exceeds the outstanding balance of {outstandingAmount.ToString("C2")}.");
                }
                // Bills take at most the AR balance; with an amount of 450 and AR 300, totalPaid
                // is at most 300 and the rest becomes the trust portion below.
                ret.BillsToPay = GetBillsToPay(ret.BillableId, arBalance, payment.AmountInDollars, out decimal totalPaid);
                ret.OperatingChargeAmount = totalPaid;
            }

            // Whatever was not applied to bills is the trust portion. Example: 450 paid with 300
            // applied to bills gives 150.
            ret.TrustChargeAmount = payment.AmountInDollars - ret.OperatingChargeAmount;

            // The retainer total, capped at the charge (Trust) or the trust portion
            // (TrustWithOperatingFlag), goes to operating, and the rest of the charge (Trust) or of the
            // trust portion (TrustWithOperatingFlag) goes to trust, floored at zero. Example:
            // Trust type, total 450, retainer total 100 gives 100 to operating and 350 to trust.
            // Any other account type leaves both at zero.
            if (multipleAccounts)
            {
                if (ret.Settings.AccountType == PaymentProcessorAccountType.Trust)
                {
                    ret.AmountToOperating = Math.Min(ret.TotalRetainerReplenishmentRequired, ret.TotalChargeAmount);
                    ret.AmountToDepositToTrust = ret.TotalChargeAmount - ret.AmountToOperating < 0 ? 0 : ret.TotalChargeAmount - ret.AmountToOperating;
                }
                else if (ret.Settings.AccountType == PaymentProcessorAccountType.Both)
                {
                    ret.AmountToOperating = Math.Min(ret.TotalRetainerReplenishmentRequired, ret.TrustChargeAmount);
                    ret.AmountToDepositToTrust = ret.TrustChargeAmount - ret.AmountToOperating < 0 ? 0 : ret.TrustChargeAmount - ret.AmountToOperating;
                }
            }

            // The log records the bill and trust split, not the deposit amounts.
            _log.OperatingAmount = ret.OperatingChargeAmount;
            _log.TrustAmount = ret.TrustChargeAmount;

            // With one account, the default trust account decides. A retainer sends the money to
            // AmountToOperating and any other account to AmountToDepositToTrust; the Trust type
            // uses the full charge, Both uses only the trust portion, and Operating leaves both at
            // zero.
            if (!multipleAccounts)
            {
                if (ret.TrustAccount != null && ret.TrustAccount.IsRetainer && ret.Settings.AccountType == PaymentProcessorAccountType.Trust)
                {
                    ret.AmountToOperating = ret.TotalChargeAmount;
                }
                else if (ret.TrustAccount != null && ret.TrustAccount.IsRetainer && ret.Settings.AccountType == PaymentProcessorAccountType.Both)
                {
                    ret.AmountToOperating = ret.TrustChargeAmount;
                }
                else if (ret.Settings.AccountType == PaymentProcessorAccountType.Trust)
                {
                    ret.AmountToDepositToTrust = ret.TotalChargeAmount;
                }
                else if (ret.Settings.AccountType == PaymentProcessorAccountType.Both)
                {
                    ret.AmountToDepositToTrust = ret.TrustChargeAmount;
                }
            }
            // Any money headed to trust or to a retainer requires the Trust flag in AccountType
            // and a default trust account, because AddChargeToTorlaro deposits into TrustAccount.
            // Example: an Operating type with a trust portion of 150 throws here.
            if (ret.TrustChargeAmount > 0 || ret.AmountToDepositToTrust > 0 || ret.AmountToOperating > 0)
            {
                if (!((int)ret.Settings.AccountType).EnumHasSetting(PaymentProcessorAccountType.Trust))
                {
                    throw new ValidationException("This merchant is not setup to accept Trust payments.  Please contact them if you wish to replenish your trust account.");
                }
                if (ret.TrustAccount == null)
                {
                    throw new ValidationException("Unable to determine the trust account to add your payment to.");
                }
            }

            return ret;
        }

        /// <summary>
        /// None is the Stripe path; Disabled or any other value is refused before a card is
        /// touched.
        /// </summary>
        private async Task<OnlinePaymentReceipt> SendToPaymentProcessor(PaymentToProcess payment, PaymentProccessingDetails details)
        {
            if (details.Settings.ActiveProcessor == PaymentProcessor.None)
            {
                return SendToStripe(details, payment);
            }
            else if (details.Settings.ActiveProcessor == PaymentProcessor.LawPay)
            {
                return await SendToLawPay(details, payment);
            }
            else
            {
                throw new Exception("This merchant has not authorized credit card transactions.");
            }
        }

        /// <summary>
        /// Creates one Stripe charge for the whole amount on the connected account and builds the
        /// receipt. The amount is sent in cents through an int cast that drops fractions, so 12.345
        /// becomes 1234. The single charge carries both the operating and trust portions; the split
        /// appears only in the receipt lines.
        /// </summary>
        private OnlinePaymentReceipt SendToStripe(PaymentProccessingDetails details, PaymentToProcess payment)
        {
            var serviceSettings = new ChargeCreateOptions
            {
                Amount = (int)(details.TotalChargeAmount * 100),
                Currency = "usd",
                Description = details.ChargeDescription,
                Source = payment.Token,
            };

            // The connected account that receives the charge, sent as StripeAccount on the request
            // options.
            string connectedUserId = _requestManager.GetServerSetting("Stripe_UserId");
            string stripeKey = STRIPE_LIVE_KEY;
            if (!details.Settings.IsLive)
            {
                stripeKey = STRIPE_TEST_KEY;
            }

            var _requestOptions = new RequestOptions
            {
                ApiKey = stripeKey,
                StripeAccount = connectedUserId
            };
            var serviceCharge = new ChargeService();
            // Adds TLS 1.2 to the process-wide protocol set, keeping the protocols already
            // enabled, before the call.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            Charge charge = serviceCharge.Create(serviceSettings, _requestOptions);
            // A charge that carries a failure message is turned into an exception, so ChargeCard
            // logs and rethrows it.
            if (!string.IsNullOrEmpty(charge.FailureMessage))
            {
                throw new Exception(charge.FailureMessage);
            }

            return new OnlinePaymentReceipt()
            {
                ProcessedBy = PaymentProcessor.None,
                Date = charge.Created,
                BillDescription = details.ChargeDescription,
                LastFourOfCardNumber = charge.PaymentMethodDetails?.Card?.Last4,
                PaymentMethod = charge.PaymentMethodDetails?.Card?.Brand,
                CurrentBillId = details.CurrentBillId,
                Lines = GetLines(details)
            };
        }

        /// <summary>
        /// Builds the receipt lines from the bill and trust portions. When both are positive and
        /// the account type is not Both, one combined line is returned because a single account
        /// received everything: 300 to bills plus 150 to trust gives one line of 450. Otherwise a
        /// line is added for each positive portion, so Both with the same split gives lines of 300
        /// and 150, and an all-zero split gives no lines.
        /// </summary>
        private List<OnlinePaymentReceiptLine> GetLines(PaymentProccessingDetails details)
        {
            List<OnlinePaymentReceiptLine> lines = new List<OnlinePaymentReceiptLine>();
            if (details.TrustChargeAmount > 0 && details.OperatingChargeAmount > 0 && details.Settings.AccountType != PaymentProcessorAccountType.Both)
            {
                lines.Add(new OnlinePaymentReceiptLine()
                {
                    Description = "Outstanding Balance and Trust Replenishment",
                    Amount = details.TotalChargeAmount
                });
            }
            else
            {
                if (details.OperatingChargeAmount > 0)
                {
                    lines.Add(new OnlinePaymentReceiptLine()
                    {
                        Description = "Outstanding Balance",
                        Amount = details.OperatingChargeAmount
                    });
                }
                if (details.TrustChargeAmount > 0)
                {
                    lines.Add(new OnlinePaymentReceiptLine()
                    {
                        Description = "Trust Replenishment",
                        Amount = details.TrustChargeAmount
                    });
                }
            }
            return lines;
        }

        /// <summary>
        /// Picks the LawPay accounts from the live or test settings and makes one or two charges.
        /// With only one account configured, the whole amount goes to it in one charge. With both
        /// configured, the operating account is charged with payment.Token and the trust account
        /// with payment.Token2. If the second charge fails, the first is voided and the exception
        /// is rethrown.
        /// </summary>
        private async Task<OnlinePaymentReceipt> SendToLawPay(PaymentProccessingDetails details, PaymentToProcess payment)
        {
            // The secret keys are read from server settings here, not from the settings object
            // built by GetSettings.
            var tmp = _requestManager.GetServerSettings<LawPayKeys>();
            string secretKey = string.Empty;
            string account1 = string.Empty;
            string account2 = string.Empty;
            string account3 = string.Empty;
            var multipleAccounts = details.hasMultipleAccounts;
            bool useTrustAccount = false;

            if (details.Settings.IsLive)
            {
                secretKey = tmp.SecretKeyLive;
                // No operating account means only trust is used and useTrustAccount is set; no
                // trust account means only operating is used; with both set, account2 is operating
                // and account3 is trust. When neither is set, account1 stays empty and the final
                // else throws.
                if (string.IsNullOrEmpty(details.Settings.GeneralSettings.LawPaySettings.OperatingAccountLive))
                {
                    account1 = details.Settings.GeneralSettings.LawPaySettings.TrustAccountLive;
                    useTrustAccount = true;
                }
                else if (string.IsNullOrEmpty(details.Settings.GeneralSettings.LawPaySettings.TrustAccountLive))
                {
                    account1 = details.Settings.GeneralSettings.LawPaySettings.OperatingAccountLive;
                }
                else
                {
                    account2 = details.Settings.GeneralSettings.LawPaySettings.OperatingAccountLive;
                    account3 = details.Settings.GeneralSettings.LawPaySettings.TrustAccountLive;
                }
            }
            else
            {
                secretKey = tmp.SecretKeyTest;
                if (string.IsNullOrEmpty(details.Settings.GeneralSettings.LawPaySettings.OperatingAccountTest))
                {
                    account1 = details.Settings.GeneralSettings.LawPaySettings.TrustAccountTest;
                    useTrustAccount = true;
                }
                else if (string.IsNullOrEmpty(details.Settings.GeneralSettings.LawPaySettings.TrustAccountTest))
                {
                    account1 = details.Settings.GeneralSettings.LawPaySettings.OperatingAccountTest;
                }
                else
                {
                    account2 = details.Settings.GeneralSettings.LawPaySettings.OperatingAccountTest;
                    account3 = details.Settings.GeneralSettings.LawPaySettings.TrustAccountTest;
                }
            }

            if (string.IsNullOrEmpty(secretKey))
            {
                throw new Exception("This merchant has not authorized credit card transactions.");
            }
            // Two-account path; it needs AccountType Both and a second token for the trust charge.
            if (!string.IsNullOrEmpty(account2) && !string.IsNullOrEmpty(account3))
            {
                if (details.Settings.AccountType != PaymentProcessorAccountType.Both)
                {
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                }
                if (string.IsNullOrEmpty(payment.Token2))
                {
                    throw new Exception("Unable to process payment to trust.");
                }
                if (multipleAccounts)
                {
                    // In multiple-account mode the operating charge also carries the retainer
                    // share held in AmountToOperating. The SendToLawPay overload returns null for
                    // a zero amount, so either charge may be null.
                    LawPayCharge paymentCharge = await SendToLawPay(secretKey, payment.Token, account2, details.OperatingChargeAmount + details.AmountToOperating);
                    try
                    {
                        // A retainer default account gets no trust charge, because the retainer
                        // share already went into the operating charge.
                        LawPayCharge trustCharge = (details.TrustAccount == null || !details.TrustAccount.IsRetainer) ? await SendToLawPay(secretKey, payment.Token2, account3, details.AmountToDepositToTrust) : null;
                        return GetLawPayReceipt(details, paymentCharge, trustCharge);
                    }
                    catch (Exception)
                    {
                        // A null operating charge means nothing was charged, so there is nothing
                        // to void.
                        if (paymentCharge != null)
                        {
                            await VoidLawPayTransaction(secretKey, paymentCharge.Id, "Voiding operating charge because trust charge failed.");
                        }
                        throw;
                    }
                }
                else
                {
                    // Single-account mode: without a retainer, operating gets the bill portion and
                    // trust gets the trust portion; with a retainer the whole amount goes to
                    // operating and no trust charge is made.
                    LawPayCharge charge1 = null;
                    if (details.TrustAccount == null || !details.TrustAccount.IsRetainer)
                    {
                        charge1 = await SendToLawPay(secretKey, payment.Token, account2, details.OperatingChargeAmount);
                    }
                    else
                    {
                        charge1 = await SendToLawPay(secretKey, payment.Token, account2, details.TotalChargeAmount);
                    }

                    try
                    {
                        LawPayCharge charge2 = null;
                        if (details.TrustAccount == null || !details.TrustAccount.IsRetainer)
                        {
                            charge2 = await SendToLawPay(secretKey, payment.Token2, account3, details.TrustChargeAmount);
                        }
                        return GetLawPayReceipt(details, charge1, charge2);
                    }
                    catch (Exception)
                    {
                        if (charge1 != null)
                        {
                            await VoidLawPayTransaction(secretKey, charge1.Id, "Voiding operating charge because trust charge failed.");
                        }
                        throw;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(account1))
            {
                // The checks run in order. A trust portion with only an operating account is a
                // ValidationException; after that, the account type must match the configured
                // account: Trust for trust-only and Operating for operating-only.
                if (details.TrustChargeAmount > 0 && !useTrustAccount)
                {
                    throw new ValidationException("This merchant is not setup to accept Trust payments.  Please contact them if you wish to replenish your trust account.");
                }
                else if (useTrustAccount && details.Settings.AccountType != PaymentProcessorAccountType.Trust)
                {
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                }
                else if (!useTrustAccount && details.Settings.AccountType != PaymentProcessorAccountType.Operating)
                {
                    throw new Exception("This merchant is not properly configured to process credit card transactions.");
                }
                // One charge for the full amount, whether it covers bills, trust or both.
                var charge = await SendToLawPay(secretKey, payment.Token, account1, details.TotalChargeAmount);
                return GetLawPayReceipt(details, charge, null);
            }
            else
            {
                throw new Exception("Unable to determine the account to use for this transaction.");
            }
        }

        /// <summary>
        /// Builds the LawPay receipt from whichever charge exists and takes the card details from
        /// charge1 when it is present. With two charges, both authorization codes are joined as
        /// "A1, B2"; with one, its code serves as both the payment and the trust reference. The
        /// date is the charge's create date, or the current UTC time when the reply has none.
        /// </summary>
        private OnlinePaymentReceipt GetLawPayReceipt(PaymentProccessingDetails details, LawPayCharge charge1, LawPayCharge charge2)
        {
            LawPayCharge responseCharge = null;
            if (charge1 != null)
            {
                responseCharge = charge1;
            }
            else
            {
                responseCharge = charge2;
            }

            var receipt = new OnlinePaymentReceipt()
            {
                ProcessedBy = PaymentProcessor.LawPay,
                BillDescription = details.ChargeDescription,
                CurrentBillId = details.CurrentBillId,
                LastFourOfCardNumber = responseCharge.PaymentMethod.CardNumber,
                PaymentMethod = responseCharge.PaymentMethod.CardType,
                Lines = GetLines(details)
            };
            if (charge1 != null && charge2 != null)
            {
                // These writes to details feed AddChargeToTorlaro, which runs after the receipt is
                // returned.
                details.PaymentReferenceNumber = charge1.AuthorizationCode;
                details.TrustReferenceNumber = charge2.AuthorizationCode;
                receipt.ReferenceNumber = $"{charge1.AuthorizationCode}, {charge2.AuthorizationCode}";
            }
            else
            {
                details.PaymentReferenceNumber = responseCharge.AuthorizationCode;
                details.TrustReferenceNumber = responseCharge.AuthorizationCode;
                receipt.ReferenceNumber = responseCharge.AuthorizationCode;
            }
            if (responseCharge.CreateDate.HasValue)
            {
                receipt.Date = responseCharge.CreateDate.Value;
            }
            else
            {
                receipt.Date = DateTime.UtcNow;
            }
            return receipt;
        }

        /// <summary>
        /// Posts one charge to the LawPay charges endpoint. Amounts of zero or less skip the
        /// request and return null, which callers treat as no charge; a non-success status throws
        /// LawPayException with the response body.
        /// </summary>
        private async Task<LawPayCharge> SendToLawPay(string secretKey, string token, string accountId, decimal amountInDollars)
        {
            if (amountInDollars > 0)
            {
                RestSharp.IRestClient client = new RestSharp.RestClientTls12(LawPayApiUrl + "/charges")
                {
                    Authenticator = new HttpBasicAuthenticator(secretKey, string.Empty),
                };
                RestSharp.IRestRequest request = new RestSharp.RestRequest(Method.POST);
                var chargeRequest = new LawPayChargeRequest(token, accountId, amountInDollars);
                request.AddJsonBody(chargeRequest);
                var r = await client.ExecuteTaskAsync(request);
                if (!r.StatusCode.IsSuccessStatusCode())
                {
                    throw new LawPayException("charging your card", (int)r.StatusCode, r.Content);
                }
                // The success body is read as a LawPayCharge, whose Id, authorization code, card
                // details and create date feed the receipt and any void.
                return JsonConvert.DeserializeObject<LawPayCharge>(r.Content);
            }
            return null;
        }

        /// <summary>
        /// Voids a LawPay transaction by ID and returns true, or throws; it rejects an empty ID or
        /// secret key before sending any request. SendToLawPay uses it to undo the operating charge
        /// when the trust charge fails.
        /// </summary>
        private async Task<bool> VoidLawPayTransaction(string secretKey, string transactionid, string reference = "")
        {
            if (string.IsNullOrEmpty(transactionid))
            {
                throw new ArgumentNullException("transactionid", "Unable to void the transaction without an ID.");
            }
            if (string.IsNullOrEmpty(secretKey))
            {
                throw new Exception("This merchant has not authorized credit card transactions.");
            }
            RestSharp.IRestClient client = new RestSharp.RestClientTls12($"{LawPayApiUrl}/transactions/{transactionid}/void")
            {
                Authenticator = new HttpBasicAuthenticator(secretKey, string.Empty),
            };
            RestSharp.IRestRequest request = new RestSharp.RestRequest(Method.POST);

            // With a reference, a JSON body carrying it is added; without one, only the JSON
            // content-type header is set and no body is added.
            if (!string.IsNullOrEmpty(reference))
            {
                request.AddJsonBody(new { Reference = reference });
            }
            else
            {
                request.AddHeader("Content-Type", "application/json");
            }
            var r = await client.ExecuteTaskAsync(request);
            if (!r.StatusCode.IsSuccessStatusCode())
            {
                throw new LawPayException("voiding a transaction", (int)r.StatusCode, r.Content);
            }
            return true;

        }

        /// <summary>
        /// Records a completed charge: trust and retainer deposits as account transactions, then
        /// the bill portion as a payment credit. It runs after the card was charged, so ChargeCard
        /// logs any exception here as charged but not recorded.
        /// </summary>
        private void AddChargeToTorlaro(PaymentProccessingDetails details, DateTime paymentDate)
        {
            // The second argument is null; all saves below go through this helper.
            var helper = new BillingHelper(_requestManager, null);

            // The note uses the processor's enum name, which is None on the Stripe path.
            string paymentNote = $"Payment through {details.Settings.ActiveProcessor.ToString()}.";

            if (details.hasMultipleAccounts)
            {
                // The two-account LawPay path makes no trust charge when the default trust
                // account is a retainer, so nothing is deposited to trust then.
                var amountToDepositToTrust = (details.Settings.ActiveProcessor == PaymentProcessor.LawPay && details.Settings.AccountType == PaymentProcessorAccountType.Both && details.TrustAccount != null && details.TrustAccount.IsRetainer) ? 0 : details.AmountToDepositToTrust;
                // Deposits are made in list order while the running remainder covers each
                // account's full required amount. Example: with 350 to deposit and two accounts
                // needing 200 each, the first leaves 150 and is saved for 200, and the second
                // leaves -50 and is skipped. Once negative, the remainder only falls, so no later
                // account is saved; partial deposits are never made.
                foreach (var account in details.TrustAccountsForReplenishment)
                {
                    var type = TrustTransactionTypes.TrustDeposit.GetEnumDescription();
                    string note = paymentNote;
                    if (!string.IsNullOrEmpty(details.TrustReferenceNumber))
                    {
                        note += " Reference #: " + details.TrustReferenceNumber;
                    }
                    int? accountId = null;
                    // The bank account ID is set to a fixed value only when accounting is both
                    // included and turned on; otherwise it stays null.
                    if (helper.Settings.MainSettings.IncludeAccounting && helper.Settings.MainSettings.AccountingTurnedOn)
                    {
                        accountId = -2;
                    }
                    amountToDepositToTrust = amountToDepositToTrust - account.TrustReplenishmentRequired;
                    if (amountToDepositToTrust >= 0)
                    {
                        helper.SaveTransaction(new AccountTransaction
                        {
                            TransactionType = type,
                            MatterId = details.BillableId,
                            PostedDate = paymentDate,
                            CreditAmount = account.TrustReplenishmentRequired,
                            MethodType = "Credit Card",
                            TrustAccountId = account.TrustAccountId,
                            BankAccountId = accountId
                        }, note);
                    }

                }
                // Retainer accounts draw on AmountToOperating the same way, all or nothing per
                // account, and are flagged as retainer transactions.
                var amountToOperating = details.AmountToOperating;
                foreach (var account in details.RetainerAccountsForReplenishment)
                {
                    var type = TrustTransactionTypes.TrustDeposit.GetEnumDescription();
                    string note = paymentNote;
                    if (!string.IsNullOrEmpty(details.TrustReferenceNumber))
                    {
                        note += " Reference #: " + details.TrustReferenceNumber;
                    }
                    int? accountId = null;
                    if (helper.Settings.MainSettings.IncludeAccounting && helper.Settings.MainSettings.AccountingTurnedOn)
                    {
                        accountId = -1;
                    }
                    amountToOperating = amountToOperating - account.TrustReplenishmentRequired;
                    if (amountToOperating >= 0)
                    {
                        helper.SaveTransaction(new AccountTransaction
                        {
                            TransactionType = type,
                            MatterId = details.BillableId,
                            PostedDate = paymentDate,
                            CreditAmount = account.TrustReplenishmentRequired,
                            MethodType = "Credit Card",
                            TrustAccountId = account.TrustAccountId,
                            BankAccountId = accountId,
                            IsRetainerTrustAccount = true
                        }, note);
                    }
                }
            }
            else
            {
                // Single-account mode: a non-retainer default account gets one deposit of
                // AmountToDepositToTrust, and a retainer gets AmountToOperating as a retainer
                // deposit.
                if (details.AmountToDepositToTrust > 0 && !details.TrustAccount.IsRetainer)
                {
                    var type = TrustTransactionTypes.TrustDeposit.GetEnumDescription();
                    string note = paymentNote;
                    if (!string.IsNullOrEmpty(details.TrustReferenceNumber))
                    {
                        note += " Reference #: " + details.TrustReferenceNumber;
                    }
                    int? accountId = null;
                    if (helper.Settings.MainSettings.IncludeAccounting && helper.Settings.MainSettings.AccountingTurnedOn)
                    {
                        accountId = -2;
                    }
                    helper.SaveTransaction(new AccountTransaction
                    {
                        TransactionType = type,
                        MatterId = details.BillableId,
                        PostedDate = paymentDate,
                        CreditAmount = details.AmountToDepositToTrust,
                        MethodType = "Credit Card",
                        TrustAccountId = details.TrustAccount.TrustAccountId,
                        BankAccountId = accountId
                    }, note);
                }
                else if (details.TrustAccount != null && details.TrustAccount.IsRetainer && details.AmountToOperating > 0)
                {
                    var type = TrustTransactionTypes.TrustDeposit.GetEnumDescription();
                    string note = paymentNote;
                    if (!string.IsNullOrEmpty(details.TrustReferenceNumber))
                    {
                        note += " Reference #: " + details.TrustReferenceNumber;
                    }
                    int? accountId = null;
                    if (helper.Settings.MainSettings.IncludeAccounting && helper.Settings.MainSettings.AccountingTurnedOn)
                    {
                        accountId = -1;
                    }
                    helper.SaveTransaction(new AccountTransaction
                    {
                        TransactionType = type,
                        MatterId = details.BillableId,
                        PostedDate = paymentDate,
                        CreditAmount = details.AmountToOperating,
                        MethodType = "Credit Card",
                        TrustAccountId = details.TrustAccount.TrustAccountId,
                        BankAccountId = accountId,
                        IsRetainerTrustAccount = true
                    }, note);
                }
            }
            // Only the bill portion becomes a payment credit, spread over BillsToPay, with each
            // distribution dated with the payment date.
            if (details.OperatingChargeAmount > 0)
            {
                var payment = new PaymentCredit
                {
                    DateReceived = paymentDate,
                    BillableObjectId = details.BillableId,
                    ClientId = details.ClientId,
                    Amount = details.OperatingChargeAmount,
                    Notes = paymentNote,
                    Distributions = details.BillsToPay,
                    ReferenceNumber = details.PaymentReferenceNumber
                };
                foreach (var dist in payment.Distributions)
                {
                    dist.DistributionDate = payment.DateReceived;
                }
                // Operating and Both record a card payment into the account named by the
                // billable's PaymentAccountId setting, or else the client's, with -1 when neither
                // gives a number. The Trust type records the payment as drawn from the default
                // trust account, as a retainer or as a trust account.
                if (details.Settings.AccountType == PaymentProcessorAccountType.Operating || details.Settings.AccountType == PaymentProcessorAccountType.Both)
                {
                    payment.PaymentCreditType = "Credit Card";
                    int accountId = -1;
                    if (details.BillableId != Guid.Empty)
                    {
                        accountId = _requestManager.GetObjectThenSystemSetting(details.BillableId, "AccountingSettings", "PaymentAccountId").ParseInteger(-1);
                    }
                    else if (details.ClientId != Guid.Empty)
                    {
                        accountId = _requestManager.GetObjectThenSystemSetting(details.ClientId, "AccountingSettings", "PaymentAccountId").ParseInteger(-1);
                    }
                    payment.AccountId = accountId;
                }
                else if (details.TrustAccount.IsRetainer && details.Settings.AccountType == PaymentProcessorAccountType.Trust)
                {
                    payment.PaymentCreditType = "Retainer Account";
                    payment.PaymentCreditTypeCategory = PaymentTypeCategories.TrustAccount;
                    payment.TrustAccountId = details.TrustAccount.TrustAccountId;
                    payment.AccountId = details.TrustAccount.LiabilityAccountId;
                }
                else if (details.Settings.AccountType == PaymentProcessorAccountType.Trust)
                {
                    payment.PaymentCreditType = "Trust Account";
                    payment.PaymentCreditTypeCategory = PaymentTypeCategories.TrustAccount;
                    payment.TrustAccountId = details.TrustAccount.TrustAccountId;
                    payment.AccountId = -5;
                }

                string resultMessage = "";
                helper.SavePaymentCredit(payment, ref resultMessage);
                // The QuickbooksAdd call runs only after a save that returned no message and only
                // when its setting is on; its exceptions are swallowed, so they cannot mark the
                // charge as unrecorded.
                if (string.IsNullOrEmpty(resultMessage))
                {
                    if (_requestManager.GetServerSettingBool("QuickBooks_AutoPaymentToQuickBooks", false))
                    {
                        try
                        {
                            _requestManager.QuickbooksAdd(48, payment.Id);
                        }
                        catch
                        {
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Loads the balance, name, billable, client and posted flag of the bill in CurrentBillId
        /// through one object list request. The field IDs come from server settings plus fixed IDs:
        /// the value of 3053 is read as the balance and 3009 as the posted flag. When no object is
        /// returned, nothing is set.
        /// </summary>
        private void GetCurrentBillDetails(ref PaymentProccessingDetails details)
        {
            int billableLookup = _requestManager.GetServerSettingInt("InvoiceBillableLookup", -1);
            int clientLookupType = _requestManager.GetServerSettingInt("PaymentClientType", -1);
            // clientLookup is chosen below: client type 4 reads the bill-to contact field, and any
            // other value, including the -1 default, reads the bill-to company field.
            int clientLookup = -1;

            //Default to Company Lookup
            if (clientLookupType == 4)
            {
                clientLookup = _requestManager.GetServerSettingInt("Invoice_BillToContactField", -1);
            }
            else
            {
                clientLookup = _requestManager.GetServerSettingInt("Invoice_BillToCompanyField", -1);
            }
            var r = new ObjectListRequest
            {
                ObjectIds = new List<Guid> { details.CurrentBillId },
                ObjectType = 30,
                Fields = new List<int>() { 3053, billableLookup, clientLookup, 3009 }
            };
            var resultObject = _requestManager.ObjectListRequest(r);
            if (resultObject != null && !resultObject.Objects.CollectionIsNullOrEmpty())
            {
                var invoice = resultObject.Objects[0];
                details.CurrentBillBalance = invoice.GetDataValue(3053).ParseDecimal(0);
                details.CurrentBillName = invoice.Name;
                // An empty billable ID here makes ValidatePayment restrict the payment to this
                // bill.
                details.BillableId = invoice.GetDataValue(billableLookup).ParseGuid();
                details.ClientId = invoice.GetDataValue(clientLookup).ParseGuid();
                details.CurrentBillIsPosted = invoice.GetDataValue(3009).ParseBoolean(false);
            }
        }

        /// <summary>
        /// Spreads up to the AR balance of a payment across the billable's open bills and reports
        /// the total applied. Bills are paid in the order GetNewPayment returns them, or newest
        /// issue date first when PaymentProcessor_PayNewToOld is on; unposted bills are dropped
        /// when pre-bills are used. Example: AR 300, a payment of 450 and bills with balances of
        /// 100 and 250 give 100 and 200, with totalPaid 300.
        /// </summary>
        private List<PaymentCreditDistribution> GetBillsToPay(Guid billableId, decimal arBalance, decimal paymentAmount, out decimal totalPaid)
        {
            totalPaid = 0;
            var distributions = new List<PaymentCreditDistribution>();
            // A zero or negative AR balance or amount returns an empty list with totalPaid 0.
            if (arBalance > 0 && paymentAmount > 0)
            {
                // Bills never get more than the AR balance, even when the payment is larger.
                decimal amountToApplyToWip = Math.Min(arBalance, paymentAmount);

                bool payNewToOld = _requestManager.GetServerSettingBool("PaymentProcessor_PayNewToOld", false);
                bool usePrebills = _requestManager.GetServerSettingBool(MesaSysSettingsKeys.UsePrebills, false);
                var newPayment = _requestManager.GetNewPayment(billableId, false);
                if (!newPayment.Invoices.CollectionIsNullOrEmpty())
                {
                    if (usePrebills)
                    {
                        newPayment.Invoices.RemoveAll(x => x.IsPosted == false);
                    }
                    if (newPayment.Invoices.Count > 0)
                    {
                        if (payNewToOld)
                        {
                            newPayment.Invoices = newPayment.Invoices.OrderByDescending(i => i.IssueDate).ToList();
                        }
                        PaymentInvoice bill;
                        decimal amountToPay = 0;
                        for (int i = 0; i < newPayment.Invoices.Count; i++)
                        {
                            bill = newPayment.Invoices[i];

                            // Each bill gets its full balance or whatever remains, whichever is
                            // less; bills with a zero or negative balance produce no distribution.
                            if (amountToApplyToWip >= bill.AmountBalance)
                            {
                                amountToPay = bill.AmountBalance;
                            }
                            else
                            {
                                amountToPay = amountToApplyToWip;
                            }
                            if (amountToPay > 0)
                            {
                                totalPaid += amountToPay;
                                amountToApplyToWip -= amountToPay;
                                distributions.Add(new PaymentCreditDistribution()
                                {
                                    InvoiceId = bill.Id,
                                    Amount = amountToPay
                                });
                            }
                            // The arithmetic above keeps the remainder at zero or more; this check
                            // throws if that invariant ever breaks.
                            if (amountToApplyToWip < 0)
                            {
                                throw new Exception("Error calculating bills to pay.");
                            }
                            // Stops as soon as the amount is used up; if the bills run out first,
                            // totalPaid falls short of the AR share and ValidatePayment treats the
                            // rest as trust.
                            if (amountToApplyToWip == 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return distributions;
        }

        /// <summary>
        /// Returns the replenishment that the default trust account for a billable and invoice
        /// needs, or 0 when no default is found; it builds a throwaway instance to reach the
        /// private lookup.
        /// </summary>
        public static decimal GetTrustReplenishment(ICBRequestManager requestManager, Guid billableId, Guid invoiceId)
        {
            var billingHelper = new OnlinePaymentProcessor(requestManager);
            var trustAccount = billingHelper.GetDefaultTrustAccount(billableId, invoiceId);
            if (trustAccount != null)
            {
                return trustAccount.TrustReplenishmentRequired;
            }
            return 0;
        }

        /// <summary>
        /// Picks the account whose ID matches the billable's TorlaroTrustAccountToUse setting, then
        /// falls back to the one flagged IsDefault; returns null if the list is empty or neither
        /// matches.
        /// </summary>
        private InvoiceTrustModel GetDefaultTrustAccount(Guid billableId, Guid invoiceId)
        {
            var resultTrustAccounts = new List<InvoiceTrustModel>();
            resultTrustAccounts = _requestManager.GetTrustAccountsWithCalculatedBal(billableId, invoiceId, true, false);

            if (!MesaUtilsBase.CollectionIsNullOrEmpty(resultTrustAccounts))
            {
                int trustAccountId;
                InvoiceTrustModel retainer = null;
                // A missing or non-numeric setting fails TryParse and goes straight to the
                // IsDefault fallback.
                if (int.TryParse(_requestManager.GetObjectSetting(billableId, "PaymentProcessor", "TorlaroTrustAccountToUse"), out trustAccountId))
                {
                    retainer = resultTrustAccounts.FirstOrDefault(x => x.TrustAccountId == trustAccountId);
                }
                if (retainer == null)
                {
                    retainer = resultTrustAccounts.FirstOrDefault(x => x.IsDefault == true);
                }
                if (retainer != null)
                {
                    return retainer;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the non-null accounts from the lookup that still need a positive replenishment;
        /// a null or empty lookup result gives an empty list, never null.
        /// </summary>
        private List<InvoiceTrustModel> TrustAccountsForReplenishment(Guid billableId, Guid invoiceId)
        {
            var resultTrustAccounts = new List<InvoiceTrustModel>();
            resultTrustAccounts = _requestManager.GetTrustAccountsWithCalculatedBal(billableId, invoiceId, false, true);
            var resultList = new List<InvoiceTrustModel>();
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(resultTrustAccounts))
            {
                foreach (var acct in resultTrustAccounts)
                {
                    if (acct != null)
                    {
                        resultList.Add(acct);
                    }
                }
            }
            return resultList.Where(x => x.TrustReplenishmentRequired > 0).ToList();
        }
        /// <summary>
        /// Same filtering as TrustAccountsForReplenishment, over the lookup called with both flags
        /// false; ValidatePayment treats these as the retainer accounts.
        /// </summary>
        private List<InvoiceTrustModel> RetainerAccountsForReplenishment(Guid billableId, Guid invoiceId)
        {
            var resultTrustAccounts = new List<InvoiceTrustModel>();
            resultTrustAccounts = _requestManager.GetTrustAccountsWithCalculatedBal(billableId, invoiceId, false, false);
            var resultList = new List<InvoiceTrustModel>();
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(resultTrustAccounts))
            {
                foreach (var acct in resultTrustAccounts)
                {
                    if (acct != null)
                    {
                        resultList.Add(acct);
                    }
                }
            }
            return resultList.Where(x => x.TrustReplenishmentRequired > 0).ToList();
        }

        /// <summary>
        /// Stamps the log with the current UTC time unless a timestamp is already set, then saves
        /// it. All exceptions are swallowed, so a failed log save never replaces the payment result
        /// or the exception ChargeCard rethrows.
        /// </summary>
        private void SaveLog()
        {
            try
            {
                if (_log != null)
                {
                    if (!_log.timestamp.HasValue)
                    {
                        _log.timestamp = DateTime.UtcNow;
                    }
                    _requestManager.SaveEntity(_log);
                }

            }
            catch
            {
                //ignore
            }
        }
    }
}
