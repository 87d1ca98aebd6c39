using System;
using System.Collections.Generic;
using System.Linq;

namespace MesaUtilities.InvoiceModels
{
    /// <summary>
    /// One billing entry on an invoice. Class 1 is time, 2 expense, anything else a product.
    /// Total is Quantity times Price, plus any flat rate adjustment.
    /// </summary>
    [Serializable]
    public class LineItemModel
    {
        public Guid InvoiceId { get; set; }
        public int Class { get; set; }
        public DateTime Date { get; set; }
        public string Username { get; set; }
        public string ProductName { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal FlatRateAdjustment { get; set; }
        public bool IsNonBillable { get; set; }
        public bool IsTaxable { get; set; }
        public bool HideFromInvoice { get; set; }
        public bool IsFlatRateSummary { get; set; }
        public List<BasicField> AdditionalFields { get; set; }
        public string ID { get; set; }
        public int InvoicePos { get; set; }
        public Guid User { get; set; }
        public Guid ProductId { get; set; }
        public Guid LinkedObjectId { get; set; }
        public string LinkedObjectName { get; set; }
        public Guid VendorId { get; set; }
        public Guid VendorBillId { get; set; }
        public int? AccountId { get; set; }
        public bool IsFlatRate { get; set; }
        public decimal ActualQuantity { get; set; }
        public decimal ActualPrice { get; set; }
        public decimal CreditQuantity { get; set; }
        public decimal Adjustment { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public BillingRateTypes RateType { get; set; }
        public Guid SourceRateTableId { get; set; }
        /// <summary>
        /// The grid's editable cells of this entry; those with ValueChanged are saved.
        /// </summary>
        public List<LineItemGridField> GridFields { get; set; } = new List<LineItemGridField>();

        /// <summary>
        /// A timer runs while the entry has a start time and no end time yet.
        /// </summary>
        public bool HasActiveTimer()
        {
            return StartTime != DateTime.MinValue && EndTime == DateTime.MinValue;
        }

        /// <summary>
        /// The display value of the additional field whose FieldId is the number as text, empty
        /// when there is none.
        /// </summary>
        public string GetAdditionalField(int fieldId)
        {
            if (MesaUtilsBase.CollectionIsNullOrEmpty(AdditionalFields))
                return string.Empty;
            BasicField field = AdditionalFields.FirstOrDefault(f => f != null && f.FieldId == fieldId.ToString());
            return field == null ? string.Empty : field.DisplayValue;
        }

        /// <summary>
        /// The entry's value of an additional field, by field id.
        /// </summary>
        public string GetFieldValue(string fieldId)
        {
            return GetFieldValue(new GridColumn { FieldId = fieldId });
        }

        /// <summary>
        /// A value formatted by data type: with no format, DateTime takes "d", Decimal "C2" and
        /// Int32 "N0"; a value that does not parse is returned as text.
        /// </summary>
        public string GetFieldValue(object value, string dataType, string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                if (MesaUtilsBase.StringsAreEqual(dataType, "DateTime"))
                    format = "d";
                else if (MesaUtilsBase.StringsAreEqual(dataType, "Decimal"))
                    format = "C2";
                else if (MesaUtilsBase.StringsAreEqual(dataType, "Int32"))
                    format = "N0";
            }
            if (!string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(dataType))
            {
                bool success = true;
                switch (Type.GetTypeCode(MesaUtilsBase.GetType(dataType)))
                {
                    case TypeCode.DateTime:
                        DateTime dt = MesaUtilsBase.ParseDate(value, ref success);
                        if (success)
                            return dt.ToString(format);
                        break;
                    case TypeCode.Decimal:
                        decimal dec = MesaUtilsBase.ParseDecimal(value, out success);
                        if (success)
                            return dec.ToString(format);
                        break;
                    case TypeCode.Int32:
                        int i = MesaUtilsBase.ParseInteger(value, ref success);
                        if (success)
                            return i.ToString(format);
                        break;
                }
            }
            return MesaUtilsBase.ParseString(value);
        }

        public decimal Total
        {
            get { return Math.Round(Quantity * Price, 2) + FlatRateAdjustment; }
        }

        /// <summary>
        /// The entry's value for a grid column, as text: an additional field when the column names
        /// an item type or a field id, else the property its DataField names, formatted by the
        /// column's data type and format.
        /// </summary>
        public string GetFieldValue(GridColumn column)
        {
            if (column == null)
                return string.Empty;

            object value = null;
            if (column.ItemType > 0 || !string.IsNullOrEmpty(column.FieldId))
            {
                string fieldId = column.ItemType > 0 ? column.ItemType.ToString() : column.FieldId;
                BasicField field = AdditionalFields == null ? null
                    : AdditionalFields.FirstOrDefault(f => f != null && (f.FieldId == fieldId || (column.ItemType > 0 && f.ItemType == column.ItemType)));
                if (field != null)
                    value = field.DisplayValue;
            }
            else if (!string.IsNullOrEmpty(column.DataField))
            {
                System.Reflection.PropertyInfo prop = typeof(LineItemModel).GetProperty(column.DataField);
                if (prop != null)
                    value = prop.GetValue(this, null);
            }

            if (!string.IsNullOrEmpty(column.Format))
            {
                if (value is DateTime)
                    return ((DateTime)value).ToString(column.Format);
                if (value is decimal)
                    return ((decimal)value).ToString(column.Format);
                if (value is int)
                    return ((int)value).ToString(column.Format);
            }
            return MesaUtilsBase.ParseString(value);
        }
    }

    /// <summary>
    /// Line items grouped by a grid column's value; a group may hold second-level groups.
    /// </summary>
    [Serializable]
    public class LineItemGroup
    {
        public string GroupName { get; set; }
        public string GroupColumnName { get; set; }
        public string QtyColumnLabel { get; set; }
        public string PriceColumnLabel { get; set; }
        public string AmountColumnLabel { get; set; }
        public List<LineItemModel> LineItems { get; set; } = new List<LineItemModel>();
        public List<LineItemGroup> LineItemGroups { get; set; } = new List<LineItemGroup>();
    }

    /// <summary>
    /// A summary row of hours and fees (staff summary, phase table); Rate is fees per hour.
    /// </summary>
    [Serializable]
    public class StaffSummaryLineItem
    {
        public string Name { get; set; }
        public bool IsNonBillable { get; set; }
        public decimal Hours { get; set; }
        public decimal Fees { get; set; }
        public decimal Rate { get; set; }
        public List<BasicField> AdditionalFields { get; set; }

        public void AddField(string fieldId, string displayValue)
        {
            if (AdditionalFields == null)
                AdditionalFields = new List<BasicField>();
            AdditionalFields.Add(new BasicField { FieldId = fieldId, DisplayValue = displayValue });
        }
    }

    [Serializable]
    public class PhaseTableSummaryLineItem : StaffSummaryLineItem
    {
    }

    /// <summary>
    /// Expenses of one product summed.
    /// </summary>
    [Serializable]
    public class ExpenseLineItem
    {
        public string Name { get; set; }
        public decimal Charges { get; set; }
    }

    /// <summary>
    /// A trust or retainer account as it stands on an invoice.
    /// </summary>
    [Serializable]
    public class InvoiceTrustModel
    {
        public int TrustAccountId { get; set; }
        public bool IsRetainer { get; set; }
        public decimal TrustReplenishmentRequired { get; set; }
        public bool IsDefault { get; set; }
        public int LiabilityAccountId { get; set; }
        public List<TrustTransactionLineItem> TransactionLineItems { get; set; }
    }

    /// <summary>
    /// A trust transaction that pays an invoice from a trust account.
    /// </summary>
    [Serializable]
    public class TrustTransactionLineItem
    {
        public int TrustAccountId { get; set; }
    }

    /// <summary>
    /// The statement of account section printed with an invoice.
    /// </summary>
    [Serializable]
    public class StatementOfAccount
    {
        public StatementOfAccount()
        {
            Invoices = new List<MesaUtilities.Invoice>();
        }

        /// <summary>
        /// The open invoices of one billable object (e.g. a matter), named and labelled by its type.
        /// </summary>
        public StatementOfAccount(List<MesaUtilities.Invoice> invoices, string name, string objectLabel)
        {
            Invoices = invoices ?? new List<MesaUtilities.Invoice>();
            Name = name;
            ObjectLabel = objectLabel;
        }

        public List<MesaUtilities.Invoice> Invoices { get; set; }
        public string Name { get; set; }
        public string ObjectLabel { get; set; }

        /// <summary>
        /// A copy with its own invoice list.
        /// </summary>
        public StatementOfAccount Clone()
        {
            return new StatementOfAccount(new List<MesaUtilities.Invoice>(Invoices), Name, ObjectLabel);
        }
    }

    /// <summary>
    /// The remittance copy printed with an invoice.
    /// </summary>
    [Serializable]
    public class RemittanceCopy
    {
        public RemittanceCopy()
        {
        }

        public RemittanceCopy(StatementOfAccount statementOfAccount)
        {
            StatementOfAccount = statementOfAccount;
        }

        public StatementOfAccount StatementOfAccount { get; set; }
    }

    /// <summary>
    /// One editable grid cell of a line item: its field (item type), its value as text, and
    /// whether the user changed it.
    /// </summary>
    [Serializable]
    public class LineItemGridField
    {
        public int ItemType { get; set; }
        public string Value { get; set; }
        public bool ValueChanged { get; set; }
    }

    /// <summary>
    /// How an invoice's line items are laid out.
    /// </summary>
    [Serializable]
    public class LineItemConfig
    {
        public int Class { get; set; }
        public int Description { get; set; }
        public int IsTaxable { get; set; }
        public int IsFlatRate { get; set; }
        public int Price { get; set; }
        public int ActualPrice { get; set; }
        public int ProductId { get; set; }
        public int Quantity { get; set; }
        public int ActualQuantity { get; set; }
        public int CreditQuantity { get; set; }
        public int Date { get; set; }
        public int User { get; set; }
        public int Total { get; set; }
        public int IsNonBillable { get; set; }
        public int HideFromInvoice { get; set; }
        public int LinkedObjectId { get; set; }
        public int AccountId { get; set; }
    }

    /// <summary>
    /// Which fields a time or expense entry carries: the field numbers of its staff category,
    /// client and company, each -1 where the entry has no such field.
    /// </summary>
    [Serializable]
    public class LineItemFields
    {
        public int StaffCategory { get; set; } = -1;
        public int Client { get; set; } = -1;
        public int Company { get; set; } = -1;

        // The entry fields (ProductLineItemFields) an entry list reads.
        public const int TextField = ProductLineItemFields.Description;
        public const int BillingAmount = ProductLineItemFields.Total;
        public const int FlatBillingAmount = ProductLineItemFields.FlatRateAdjustment;
        public const int Price = ProductLineItemFields.Price;
        public const int Quantity = ProductLineItemFields.Quantity;
        public const int ActualQuantity = ProductLineItemFields.ActualQuantity;
        public const int AssignedProduct = ProductLineItemFields.Product;
        public const int AssignedTransaction = ProductLineItemFields.Invoice;
        public const int User = ProductLineItemFields.User;
        public const int Date = ProductLineItemFields.EntryDate;
        public const int NonBillable = ProductLineItemFields.NonBillable;
        public const int StartTime = ProductLineItemFields.StartTime;
        public const int EndTime = ProductLineItemFields.EndTime;
        public const int HideFromInvoice = ProductLineItemFields.HideFromInvoice;
    }

    /// <summary>
    /// The columns of an invoice's line item grid and whether zero payments are shown.
    /// </summary>
    [Serializable]
    public class InvoiceGridSettings
    {
        public List<GridColumn> Columns { get; set; } = new List<GridColumn>();
        public bool ShowZeroPayments { get; set; }
    }

    /// <summary>
    /// Which bill-to fields an invoice prints.
    /// </summary>
    [Serializable]
    public class BillToFieldsSettings
    {
        public bool UseClientSettings { get; set; }
        public bool defaultedToMatterClientName { get; set; }
        public string BillToContactName { get; set; }
        public string BillToCompanyName { get; set; }
        public string BillToPhoneNumber { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }

        public bool NamesAreEmpty
        {
            get { return string.IsNullOrEmpty(BillToContactName) && string.IsNullOrEmpty(BillToCompanyName); }
        }

        public bool AddressIsEmpty
        {
            get
            {
                return string.IsNullOrEmpty(Address1) && string.IsNullOrEmpty(Address2) && string.IsNullOrEmpty(Address3)
                    && string.IsNullOrEmpty(City) && string.IsNullOrEmpty(State) && string.IsNullOrEmpty(Zip) && string.IsNullOrEmpty(Country);
            }
        }
    }

    /// <summary>
    /// The trust settings an invoice is processed with: the level below which trust is refilled,
    /// and the minimum balance to refill to.
    /// </summary>
    [Serializable]
    public class InvoiceSettings
    {
        public decimal TrustRefillLevel { get; set; }
        public decimal TrustMinBalance { get; set; }
        public string CaseLabel { get; set; }
        public string CaseAlternateDisplayFieldId { get; set; }
        /// <summary>
        /// Item types of the invoice's additional fields, comma separated.
        /// </summary>
        public string AdditionalFields { get; set; }
        /// <summary>
        /// Full field ids of the invoice's additional fields, semicolon separated.
        /// </summary>
        public string AdditionalFieldIds { get; set; }
        public int InvoiceBillableObjectFieldId { get; set; }
        public int TermsField { get; set; }
        public int DueDateField { get; set; }
        /// <summary>
        /// The invoice's bill-to contact and company lookups, and the contact and company fields
        /// that give the bill-to name, phone and email.
        /// </summary>
        public int BillToContactField { get; set; }
        public int BillToCompanyField { get; set; }
        public int BillToContactField_Name { get; set; }
        public int BillToContactField_Phone { get; set; }
        public int BillToContactField_Email { get; set; }
        public int BillToCompanyField_Name { get; set; }
        public bool GroupPayments { get; set; }
        public bool GroupStaffSummaryByRate { get; set; }
        public bool UsePrebillTemplate { get; set; }
        public bool PrintCoverPage { get; set; }
        public bool PrintPreviousBalance { get; set; }
        public bool PrintTrustTransactions { get; set; }
        public bool PrintRetainerTransactions { get; set; }
        public bool PrintStaffSummary { get; set; }
        public bool PrintExpenseSummary { get; set; }
        public bool PrintMatterStatementOfAccount { get; set; }
        public bool PrintMatterRemittanceCopy { get; set; }

        /// <summary>
        /// The id of a bill-to contact's field, read through the invoice's contact lookup.
        /// </summary>
        public string GetContactFieldId(int contactField)
        {
            return MesaUtilsBase.GetFieldId(InvoiceFields.ObjectType, BillToContactField, ContactFields.ObjectType, contactField);
        }

        /// <summary>
        /// The id of a bill-to company's field, read through the invoice's company lookup.
        /// </summary>
        public string GetCompanyFieldId(int companyField)
        {
            return MesaUtilsBase.GetFieldId(InvoiceFields.ObjectType, BillToCompanyField, CompanyFields.ObjectType, companyField);
        }

        /// <summary>
        /// The id of a field of the bill-to company's address (e.g. 1027 for line 1), read through
        /// the company lookup and the company's address lookup.
        /// </summary>
        public string GetCompanyAddressFieldId(int addressField)
        {
            return string.Format("{0}:{1},{2}", AddressFields.ObjectType, addressField, GetCompanyFieldId(CompanyFields.Address));
        }
    }
}
