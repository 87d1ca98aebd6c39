using System.Collections.Generic;

namespace Models
{
    /// <summary>
    /// The payment types the server lists for a payment types filter.
    /// </summary>
    public class PaymentTypes : List<PaymentType>
    {
    }
}
