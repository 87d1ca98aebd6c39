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
        Candidate = 36,
        Client = CompanyFields.ObjectType,
        Matter = MatterFields.ObjectType,
        Address = AddressFields.ObjectType,
        Attachment = AttachmentFields.ObjectType,
        Invoice = InvoiceFields.ObjectType,
        InvoiceLedger = ProductLineItemFields.ObjectType,
        Ledger = ProductLineItemFields.ObjectType,
        Activity = ActivityFields.ObjectType,
        /// <summary>Notes are type 14 (TorlaroNote creates them).</summary>
        Note = 14,
        Phone = PhoneFields.ObjectType,
        Product = ProductFields.ObjectType,
        /// <summary>
        /// The object whose name is a person's name, shown first-name first (LookupCtrl): a contact.
        /// </summary>
        Attribute = ContactFields.ObjectType
    }

    /// <summary>
    /// Item (field) types code names directly: an expandable address is a lookup of the address
    /// object.
    /// </summary>
    public enum ItemType
    {
        ExpandableAddress = AddressFields.ObjectType,
        /// <summary>
        /// Item types below this one are the system properties every object has (ObjectField);
        /// the objects' own fields start at 1000 (CompanyFields.IsClient is 1003).
        /// </summary>
        SystemRefreshDate = 1000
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

namespace MesaUtilities
{
    /// <summary>
    /// Object types the client API and the screens name directly. Numbers the *Fields classes
    /// (GenericFields.cs) hold are taken from them: a billing code is a product, a time entry a
    /// product line item.
    /// </summary>
    public enum ObjectTypes
    {
        None = 0,
        Company = CompanyFields.ObjectType,
        Opportunity = OpportunityFields.ObjectType,
        EntityPhone = PhoneFields.ObjectType,
        BillingCode = ProductFields.ObjectType,
        TimeEntry = ProductLineItemFields.ObjectType,
        Link = 5,
        History = 8,
        Chart = 9,
        Resource = 10,
        DataHound = 11,
        DataList = 12,
        Planner = 13
    }

    /// <summary>
    /// Item types of the schema.
    /// </summary>
    public static class MesaItemType
    {
        /// <summary>
        /// Reserved item types every object can hold, beside the ObjectField ones: ExtendedData
        /// is an object's own XML definition (a chart's, for example).
        /// </summary>
        public enum Reserved
        {
            ExtendedData = 13
        }
    }
}
