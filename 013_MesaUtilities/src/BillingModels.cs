using System;
using System.Collections.Generic;

namespace MesaUtilities
{
    /// <summary>
    /// A column of a grid: the data it shows (a property named by DataField, a field id, or an
    /// item type), its label and format, and its grouping level ("1", "2" or none).
    /// </summary>
    [Serializable]
    public class GridColumn
    {
        public string Label { get; set; }
        public string DataField { get; set; }
        public string DataType { get; set; }
        public string Format { get; set; }
        public string FieldId { get; set; }
        public int ItemType { get; set; }
        public string GroupLevel { get; set; }
        public string GridFieldName { get; set; }
        public string Width { get; set; }
        public string Hide { get; set; }
        public string Printable { get; set; }
        public string LabelAlign { get; set; }
        public string ValueAlign { get; set; }
        public bool Linkable { get; set; }
        public string LinkNameProperty { get; set; }
        public string LinkTypeProperty { get; set; }
        public string SortProperty { get; set; }
        public bool Filterable { get; set; }
        public bool Required { get; set; }
        public bool Clickable { get; set; }
        public bool? IsDetail { get; set; }
        public bool HideFromGroupRow { get; set; }

        public GridColumn Copy()
        {
            return (GridColumn)MemberwiseClone();
        }

        /// <summary>
        /// A copy of this column in which every argument that is given (not null) replaces the
        /// copied value. labelText is the Label, horizontalAlignment the LabelAlign,
        /// valueAlignment the ValueAlign, and recipeSortOrder the ItemType of a column that has
        /// no field id.
        /// </summary>
        public GridColumn CopyWithAdditions(string fieldId = null, bool? linkable = null, bool? filterable = null,
            string dataField = null, string dataType = null, string format = null, string groupLevel = null,
            string printable = null, string labelText = null, string horizontalAlignment = null, string width = null,
            string valueAlignment = null, bool? required = null, bool? clickable = null, bool? hideFromGroupRow = null,
            string gridFieldName = null, string hide = null, int? recipeSortOrder = null, string linkNameProperty = null,
            string linkTypeProperty = null, string sortProperty = null, bool? isDetail = null)
        {
            var column = Copy();
            if (fieldId != null) column.FieldId = fieldId;
            if (linkable != null) column.Linkable = linkable.Value;
            if (filterable != null) column.Filterable = filterable.Value;
            if (dataField != null) column.DataField = dataField;
            if (dataType != null) column.DataType = dataType;
            if (format != null) column.Format = format;
            if (groupLevel != null) column.GroupLevel = groupLevel;
            if (printable != null) column.Printable = printable;
            if (labelText != null) column.Label = labelText;
            if (horizontalAlignment != null) column.LabelAlign = horizontalAlignment;
            if (width != null) column.Width = width;
            if (valueAlignment != null) column.ValueAlign = valueAlignment;
            if (required != null) column.Required = required.Value;
            if (clickable != null) column.Clickable = clickable.Value;
            if (hideFromGroupRow != null) column.HideFromGroupRow = hideFromGroupRow.Value;
            if (gridFieldName != null) column.GridFieldName = gridFieldName;
            if (hide != null) column.Hide = hide;
            if (recipeSortOrder != null) column.ItemType = recipeSortOrder.Value;
            if (linkNameProperty != null) column.LinkNameProperty = linkNameProperty;
            if (linkTypeProperty != null) column.LinkTypeProperty = linkTypeProperty;
            if (sortProperty != null) column.SortProperty = sortProperty;
            if (isDetail != null) column.IsDetail = isDetail;
            return column;
        }
    }

    /// <summary>
    /// A billing product (time code, expense or product).
    /// </summary>
    [Serializable]
    public class ProductModel
    {
        public Guid ObjectId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int ProductType { get; set; }
        public bool IsTaxable { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// The chosen income and expense accounts; Key holds the account id.
        /// </summary>
        public CBKeyValuePair IncomeAccount { get; set; }
        public CBKeyValuePair ExpenseAccount { get; set; }
        public int? ExpenseType { get; set; }
        public int? Category { get; set; }
        public string LEDESCode { get; set; }
    }

    /// <summary>
    /// The time and expense entry settings, each stored as a setting named
    /// "TimeExpenseSettings_" and the property name. The default codes are ids as text.
    /// </summary>
    [Serializable]
    [SettingsDataObject]
    public class TimeExpenseSettings
    {
        [SettingData("TimeExpenseSettings_AlwaysShowAllTimeInputFields")]
        public bool AlwaysShowAllTimeInputFields { get; set; }

        [SettingData("TimeExpenseSettings_ShowCreditHours")]
        public bool ShowCreditHours { get; set; }

        [SettingData("TimeExpenseSettings_ShowDocument")]
        public bool ShowDocument { get; set; }

        [SettingData("TimeExpenseSettings_ShowPrivateNotes")]
        public bool ShowPrivateNotes { get; set; }

        [SettingData("TimeExpenseSettings_ShowBillingCodeDropDown")]
        public bool ShowBillingCodeDropDown { get; set; }

        [SettingData("TimeExpenseSettings_BillingCodeDropDownLabel")]
        public string BillingCodeDropDownLabel { get; set; }

        [SettingData("TimeExpenseSettings_BillingCodeClass")]
        public int BillingCodeClass { get; set; }

        [SettingData("TimeExpenseSettings_ShowSecondaryCodeDropDown")]
        public bool ShowSecondaryCodeDropDown { get; set; }

        [SettingData("TimeExpenseSettings_SecondaryCodeDropDownLabel")]
        public string SecondaryCodeDropDownLabel { get; set; }

        [SettingData("TimeExpenseSettings_SecondaryCodeClass")]
        public int SecondaryCodeClass { get; set; }

        [SettingData("TimeExpenseSettings_RequireSecondaryCode")]
        public bool RequireSecondaryCode { get; set; }

        [SettingData("TimeExpenseSettings_RoundQtyMethod")]
        public string RoundQtyMethod { get; set; }

        [SettingData("TimeExpenseSettings_RoundQtyMinHours")]
        public decimal RoundQtyMinHours { get; set; }

        [SettingData("TimeExpenseSettings_RoundAllBills")]
        public bool RoundAllBills { get; set; }

        [SettingData("TimeExpenseSettings_DefaultTimeCode")]
        public string DefaultTimeCode { get; set; }

        [SettingData("TimeExpenseSettings_DefaultSecondaryCode")]
        public string DefaultSecondaryCode { get; set; }

        [SettingData("TimeExpenseSettings_DefaultHardCostExpenseCode")]
        public string DefaultHardCostExpenseCode { get; set; }

        [SettingData("TimeExpenseSettings_DefaultSoftCostExpenseCode")]
        public string DefaultSoftCostExpenseCode { get; set; }
    }

    /// <summary>
    /// The template an invoice is printed with.
    /// </summary>
    [Serializable]
    public class InvoiceTemplate
    {
    }

    /// <summary>
    /// The general online payment settings of one object (or the firm's), with the LawPay
    /// accounts they pay into.
    /// </summary>
    public class GeneralPaymentObjectSettings : GeneralPaymentSettings
    {
        public LawPaySettings LawPaySettings { get; set; }
    }
}
