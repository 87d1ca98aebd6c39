namespace MesaUtilities
{
    /// <summary>
    /// Object type numbers of the schema that code names directly. Numbers the *Fields classes
    /// (GenericFields.cs) hold are taken from them.
    /// </summary>
    public enum ObjectType
    {
        Contact = ContactFields.ObjectType,
        Folder = 20,
        File = 21,
        Candidate = 36
    }

    /// <summary>
    /// Item (field) types code names directly: an expandable address is a lookup of the address
    /// object.
    /// </summary>
    public enum ItemType
    {
        ExpandableAddress = AddressFields.ObjectType
    }

    /// <summary>
    /// The object type of an unposted fund.
    /// </summary>
    public enum UnpostedFundType
    {
        Invoice = InvoiceFields.ObjectType,
        Payment = PaymentFields.ObjectType,
        PaymentReversal = 49,
        Refund = RefundFields.ObjectType,
        TrustTransaction = 59,
        Deposit = 60
    }
}
