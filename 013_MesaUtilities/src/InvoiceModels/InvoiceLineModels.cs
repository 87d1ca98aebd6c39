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
    }

    /// <summary>
    /// The remittance copy printed with an invoice.
    /// </summary>
    [Serializable]
    public class RemittanceCopy
    {
    }

    /// <summary>
    /// How an invoice's line items are laid out.
    /// </summary>
    [Serializable]
    public class LineItemConfig
    {
    }

    /// <summary>
    /// Which fields a time or expense entry carries.
    /// </summary>
    [Serializable]
    public class LineItemFields
    {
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
    }
}
