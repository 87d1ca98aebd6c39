/*
 * Holds settings for a card payment integration and the data for one payment request.
 * PaymentProcessorSettings counts as active once a processor and public key are set. It keeps an
 * array of required field names from LawPayFields, which ValidateZipCode edits for the postal-code
 * key. StripeSettings derives enabled, authorized and live states from its stored credentials and
 * mode. GeneralPaymentSettings keeps a PaymentOptions flag value in step with three boolean
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities
{
    [SettingsDataObject]
    public class PaymentProcessorSettings
    {
        /// <summary>
        /// A fresh instance is inactive, because the constructor sets ActiveProcessor to None. A
        /// non-empty PublicKey alone is not enough.
        /// </summary>
        public bool Active { get { return ActiveProcessor != PaymentProcessor.None && !String.IsNullOrEmpty(PublicKey); } }
        /// <summary>
        /// Tests bit value 4 of the integer form of GeneralSettings.SelectedOptions.
        /// </summary>
        public bool AllowPartialPayments { get { return ((int)GeneralSettings.SelectedOptions & 4) > 0; }  }
        public string CompanyInfo { get; set; }
        public string CompanyLogo { get; set; }

        [SettingData("PaymentProcessor")]
        public PaymentProcessor ActiveProcessor { get; set; }
        public PaymentProcessorAccountType AccountType { get; set; }

        public string PublicKey { get; set; }

        public bool IsLive { get; set; }
        public GeneralPaymentObjectSettings GeneralSettings { get; set; }

        public bool ValidateZipCode
        {
            get
            {
                // Null and empty arrays read as false.
                if (MesaUtilsBase.CollectionIsNullOrEmpty(RequiredFields)) return false;
                return RequiredFields.Contains(LawPayFields.ZipCode);
            }
            // Does nothing when the value already matches. Otherwise it builds a new array: on
            // appends the zip key, or creates a one-item array when none exists, and off removes
            // the first occurrence. The off branch runs only after the getter found the key, so
            // RequiredFields is non-null there.
            set
            {
                bool update = ValidateZipCode;
                if (value != update)
                {
                    if (value)
                    {
                        if (MesaUtilsBase.CollectionIsNullOrEmpty(RequiredFields))
                        {
                            RequiredFields = new[] { LawPayFields.ZipCode };
                        }
                        else
                        {
                            var reqList = new List<string>(RequiredFields);
                            reqList.Add(LawPayFields.ZipCode);
                            RequiredFields = reqList.ToArray();
                        }
                    }
                    else
                    {
                        if (value == false)
                        {
                            var reqList = new List<string>(RequiredFields);
                            reqList.Remove(LawPayFields.ZipCode);
                            RequiredFields = reqList.ToArray();
                        }
                    }
                }
            }
        }

        public string[] RequiredFields { get; set; }

        public PaymentProcessorSettings()
        {
            // Starts as an empty array, so the getter reads false and the first ValidateZipCode =
            // true creates a one-item array.
            RequiredFields = new string[0];
            ActiveProcessor = PaymentProcessor.None;
            AccountType = PaymentProcessorAccountType.None;
        }
    }

    [SettingsDataObject]
    public class StripeSettings
    {
        public bool SaveKey { get; set; }

        public bool SaveSettings { get; set; }

        /// <summary>
        /// Needs both Torlaro credentials to be non-empty.
        /// </summary>
        public bool StripeEnabled
        {
            get { return !string.IsNullOrEmpty(TorlaroClientId) && !string.IsNullOrEmpty(TorlaroPrivateKey); }
        }

        public bool StripeAuthorized
        {
            get
            {
                // Adds the user id and user public key on top of StripeEnabled, so authorized
                // always implies enabled.
                return StripeEnabled &&
                    !string.IsNullOrEmpty(UserId) && !string.IsNullOrEmpty(UserPublicKey);
            }
        }

        [SettingData("StripeMode")]
        public string StripeMode { get; set; }

        [SettingData("Stripe_UserId")]
        public string UserId { get; set; }

        [SettingData("Stripe_UserPublicKey")]
        public string UserPublicKey { get; set; }

        public string TorlaroClientId { get; set; }

        public string TorlaroPrivateKey { get; set; }

        [SettingData("Stripe_CompanyName")]
        public string CompanyName { get; set; }

        [SettingData("Stripe_CompanyLogo")]
        public string CompanyLogo { get; set; }

        [SettingData("Stripe_ValidateZipCode")]
        public bool ValidateZipCode { get; set; }

        [SettingData("Stripe_UseTrustAccount")]
        public bool UseTrustAccount { get; set; }

        /// <summary>
        /// Carries the same setting key as GeneralPaymentSettings.PayNewToOld.
        /// </summary>
        [SettingData("PaymentProcessor_PayNewToOld")]
        public bool PayNewToOld { get; set; }

        /// <summary>
        /// A plain flag, true from the constructor, unlike the bit-derived AllowPartialPayments on
        /// PaymentProcessorSettings.
        /// </summary>
        public bool AllowPartialPayments { get; set; }

        [SettingData("PaymentProcessor")]
        public PaymentProcessor ActiveProcessor { get; set; }

        public bool IsLive
        {
            // Case-insensitive, so "live" and "LIVE" both count. A null or any other mode reads as
            // not live.
            get { return string.Equals("Live", StripeMode, StringComparison.InvariantCultureIgnoreCase); }
        }

        public StripeSettings()
        {
            AllowPartialPayments = true;
        }
    }

    /// <summary>
    /// One payment request as plain values with no checks. The amount is a decimal in dollars and
    /// the two tokens are passed along as given.
    /// </summary>
    public class PaymentToProcess
    {
        public string MainInvoiceId { get; set; }

        public decimal AmountInDollars { get; set; }

        public string Token { get; set; }

        public string Token2 { get; set; }

        public string EmailAddress { get; set; }

        public bool PayOnlyThisInvoice { get; set; }
    }

    [SettingsDataObject]
    public class GeneralPaymentSettings
    {
        [SettingData("PaymentProcessor_PaymentOptions")]
        public PaymentOptions SelectedOptions
        {
            // Each read rebuilds the flags from the three booleans and overwrites the backing
            // field. Bits other than Outstanding, CurrentInvoice and Custom that came in through
            // the setter do not survive a read.
            get
            {
                _selectedOptions = PaymentOptions.None;
                if (OutstandingBalance)
                {
                    _selectedOptions |= PaymentOptions.Outstanding;
                }
                if (CurrentCharges)
                {
                    _selectedOptions |= PaymentOptions.CurrentInvoice;
                }
                if (OtherAmount)
                {
                    _selectedOptions |= PaymentOptions.Custom;
                }
                return _selectedOptions;
            }
            set
            {
                // Splits the value into the three booleans. Outstanding | Custom sets
                // OutstandingBalance and OtherAmount true and CurrentCharges false.
                _selectedOptions = value;
                OutstandingBalance = MesaUtilsBase.EnumHasSetting((int)_selectedOptions, PaymentOptions.Outstanding);
                CurrentCharges = MesaUtilsBase.EnumHasSetting((int)_selectedOptions, PaymentOptions.CurrentInvoice);
                OtherAmount = MesaUtilsBase.EnumHasSetting((int)_selectedOptions, PaymentOptions.Custom);
            }
        }

        /// <summary>
        /// Scratch storage only; the three booleans hold the real state.
        /// </summary>
        private PaymentOptions _selectedOptions;

        public bool OutstandingBalance { get; set; }

        public bool CurrentCharges { get; set; }

        public bool OtherAmount { get; set; }

        [SettingData("PaymentProcessor_PayNewToOld")]
        public bool PayNewToOld { get; set; }

        [SettingData("PaymentProcessor_PayButtonByDefault")]
        public bool PayButtonByDefault { get; set; }

        public GeneralPaymentSettings()
        {
            // Going through the setter clears all three booleans.
            SelectedOptions = PaymentOptions.None;
        }
    }
}
