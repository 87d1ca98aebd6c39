/*
 * String keys for card and billing fields, as stored in PaymentProcessorSettings.RequiredFields.
 */
namespace MesaUtilities
{
    public class LawPayFields
    {
        public const string CardholderName = "name";
        public const string CardNumber = "number";
        public const string ExpirationMonth = "exp_month";
        public const string ExpirationYear = "exp_year";
        public const string CardCVV = "cvv";
        public const string AddressLine1 = "address1";
        public const string AddressLine2 = "address2";
        public const string City = "city";
        public const string State = "state";
        /// <summary>
        /// The key ValidateZipCode adds and removes.
        /// </summary>
        public const string ZipCode = "postal_code";
        public const string EmailAddress = "email";
        public const string PhoneNumber = "phone";
    }
}
