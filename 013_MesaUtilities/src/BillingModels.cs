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
    }

    /// <summary>
    /// A billing product (time code, expense or product).
    /// </summary>
    [Serializable]
    public class ProductModel
    {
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
    /// General online payment settings; SelectedOptions holds option bits (4: partial payments).
    /// </summary>
    [Serializable]
    public class GeneralPaymentObjectSettings
    {
        public int SelectedOptions { get; set; }
    }
}
