namespace Models
{
    /// <summary>
    /// One payment type a deposit can take payments of.
    /// </summary>
    public class PaymentType
    {
    }
}
