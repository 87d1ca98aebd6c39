/*
 * Models for a card payment provider: a charge request, a settings view model with separate test
 * and live accounts for both operating and trust use, and JSON shapes for the provider's account
 * details. The view model converts to and from server settings. Attributes map the provider's
 * snake_case keys to the JSON shapes, and provider accounts reduce to id and name pairs for
 * display.
 */
using MesaUtilities;
using Newtonsoft.Json;

namespace Models
{
    public class LawPayChargeViewModel
    {
        public decimal AmountInDollars { get; set; }
        public string Token { get; set; }
    }

    /// <summary>
    /// Without JsonProperty attributes, Newtonsoft serializes these properties under their own
    /// names, so renaming one changes the JSON keys.
    /// </summary>
    public class LawPayViewModel
    {
        public string errorMessage { get; set; }
        public bool isAuthorized { get; set; }

        public bool isLive { get; set; }
        public string operatingAccountTest { get; set; }
        public string operatingAccountLive { get; set; }
        public string trustAccountTest { get; set; }
        public string trustAccountLive { get; set; }
        public string publicKey { get; set; }
        public string CompanyName { get; set; }
        public string CompanyLogo { get; set; }
        public LawPayAccountViewModel[] testOperatingAccounts { get; set; }
        public LawPayAccountViewModel[] testTrustAccounts { get; set; }
        public LawPayAccountViewModel[] liveOperatingAccounts { get; set; }
        public LawPayAccountViewModel[] liveTrustAccounts { get; set; }
        public bool lawPayAccountIsChanging { get; set; }
        public bool hasObjectLevelSettings { get; set; }

        /// <summary>
        /// True if either the live operating or the live trust array is non-empty according to
        /// CollectionIsNullOrEmpty.
        /// </summary>
        [JsonIgnore]
        public bool HasLiveAccounts
        {
            get
            {
                return !liveOperatingAccounts.CollectionIsNullOrEmpty() || !liveTrustAccounts.CollectionIsNullOrEmpty();
            }
        }

        /// <summary>
        /// Applies the same test to the two test-account arrays.
        /// </summary>
        [JsonIgnore]
        public bool HasTestAccounts
        {
            get
            {
                return !testOperatingAccounts.CollectionIsNullOrEmpty() || !testTrustAccounts.CollectionIsNullOrEmpty();
            }
        }

        /// <summary>
        /// Copies the mode, the four account ids, and the company name and logo. Authorization, the
        /// public key, the account arrays and the two flags are not carried.
        /// </summary>
        public LawPaySettings ToServerSettings()
        {
            return new LawPaySettings()
            {
                IsLive = this.isLive,
                OperatingAccountTest = this.operatingAccountTest,
                TrustAccountTest = this.trustAccountTest,
                OperatingAccountLive = this.operatingAccountLive,
                TrustAccountLive = this.trustAccountLive,
                CompanyName = this.CompanyName,
                CompanyLogo = this.CompanyLogo
            };
        }

        /// <summary>
        /// Only the authorization flag is always copied. When it is false, the other values stay at
        /// their defaults (isLive false, strings null). The account arrays and publicKey are left
        /// null here in every case.
        /// </summary>
        public static LawPayViewModel FromServerSettings(LawPaySettings serverSettings)
        {
            var viewModel = new LawPayViewModel();
            viewModel.isAuthorized = serverSettings.IsAuthorized;
            if (viewModel.isAuthorized)
            {
                viewModel.isLive = serverSettings.IsLive;
                viewModel.operatingAccountTest = serverSettings.OperatingAccountTest;
                viewModel.operatingAccountLive = serverSettings.OperatingAccountLive;
                viewModel.trustAccountTest = serverSettings.TrustAccountTest;
                viewModel.trustAccountLive = serverSettings.TrustAccountLive;
                viewModel.CompanyLogo = serverSettings.CompanyLogo;
                viewModel.CompanyName = serverSettings.CompanyName;
            }
            return viewModel;
        }
    }

    public class LawPayAccountViewModel
    {
        public string id { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// Top-level account details, with snake_case keys mapped through JsonProperty.
    /// </summary>
    public class LawPayInformation
    {
        [JsonProperty("application")]
        public string Application { get; set; }

        [JsonProperty("user")]
        public LawPayUserInformation User { get; set; }

        [JsonProperty("merchant")]
        public LawPayMerchantInformation Merchant { get; set; }

        [JsonProperty("test_accounts")]
        public LawPayAccount[] TestAccounts { get; set; }

        [JsonProperty("live_accounts")]
        public LawPayAccount[] LiveAccounts { get; set; }
    }

    public class LawPayUserInformation
    {
        [JsonProperty("first_name")]
        public string FirstName { get; set; }

        [JsonProperty("last_name")]
        public string LastName { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// This is if the user is the owner of the merchant account
        /// </summary>
        [JsonProperty("owner")]
        public bool Owner { get; set; }

        [JsonProperty("abilities")]
        public string[] Abilities { get; set; }
    }

    public class LawPayMerchantInformation
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("additional_address")]
        public string AdditionalAddress { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }

        [JsonProperty("postal_code")]
        public string PostalCode { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }

        [JsonProperty("timezone")]
        public string TimeZone { get; set; }

        [JsonProperty("website")]
        public string WebSite { get; set; }

        [JsonProperty("support_email")]
        public string SupportEmail { get; set; }

        [JsonProperty("support_phone")]
        public string SupportPhone { get; set; }

        [JsonProperty("email_success_to")]
        public string SuccessEmail { get; set; }

        [JsonProperty("email_failure_to")]
        public string FailureEmail { get; set; }

        [JsonProperty("reference_required")]
        public bool RefrenceRequired { get; set; }

        [JsonProperty("reference_label")]
        public string ReferenceLable { get; set; }
    }

    /// <summary>
    /// One provider account. The trust_account flag marks trust versus operating, and each account
    /// carries its own key pair.
    /// </summary>
    public class LawPayAccount
    {
        [JsonProperty("id")]
        public string ID { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public string Type { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }


        [JsonProperty("recurring_charges_enabled")]
        public bool RecurringChargesEnabled { get; set; }

        [JsonProperty("trust_account")]
        public bool IsTrustAccount { get; set; }

        [JsonProperty("public_key")]
        public string PublicKey { get; set; }

        [JsonProperty("secret_key")]
        public string SecretKey { get; set; }

        /// <summary>
        /// Copies only ID and Name. Type, currency, both flags and both keys are dropped.
        /// </summary>
        public LawPayAccountViewModel ToViewModel()
        {
            return new LawPayAccountViewModel
            {
                id = ID,
                name = Name
            };
        }
    }
}
