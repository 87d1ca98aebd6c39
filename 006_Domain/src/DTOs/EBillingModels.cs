using System;
using System.Collections.Generic;
using System.Globalization;
using MesaUtilities;
using MesaUtilities.EntityFramework;
using MesaUtilities.InvoiceModels;

namespace Domain
{
    /// <summary>
    /// The e-billing settings of the system: every stored e-bill template.
    /// </summary>
    public class EbillSystemSettings
    {
        public List<EBillSetting> Settings { get; set; }
    }

    /// <summary>
    /// One stored e-bill template: the format it writes and the values set for its keys.
    /// </summary>
    public class EBillSetting : IEntityObject
    {
        public int id { get; set; }
        public string Name { get; set; }
        public EBillFormats Format { get; set; }
        public string Extension { get; set; }
        public List<EbillSettingsValue> Settings { get; set; }
    }

    /// <summary>
    /// The stored value of one e-bill key: a fixed text, a server setting key or a field.
    /// </summary>
    public class EbillSettingsValue
    {
        public string Key { get; set; }
        public short ObjectType { get; set; }
        public string FieldId { get; set; }
        public string TextValue { get; set; }
        public string FormatString { get; set; }
        public int? MaxLength { get; set; }
        public bool IsRequired { get; set; }
        public string TorlaroSettingKey { get; set; }
    }

    /// <summary>
    /// One key of an e-bill format with its defaults, and the value function that computes it for
    /// a line item.
    /// </summary>
    public class EBillSettingsValueView : EbillSettingsValue
    {
        private readonly Func<LineItemModel, int, bool, string, string> _valueFunction;

        public EBillSettingsValueView()
        {
        }

        public EBillSettingsValueView(Func<LineItemModel, int, bool, string, string> valueFunction)
        {
            _valueFunction = valueFunction;
        }

        public string FriendlyName { get; set; }
        public string ToolTip { get; set; }
        public string DataType { get; set; }

        /// <summary>
        /// The column name written to the file.
        /// </summary>
        public string DisplayedKey => Key;

        public EBillSettingsValueView Clone()
        {
            var clone = new EBillSettingsValueView(_valueFunction);
            clone.CopyFrom(this);
            clone.FriendlyName = FriendlyName;
            clone.ToolTip = ToolTip;
            clone.DataType = DataType;
            return clone;
        }

        /// <summary>
        /// Takes the stored values of the key; a stored value left empty keeps the default.
        /// </summary>
        public void Merge(EbillSettingsValue setting)
        {
            if (setting == null) return;
            if (setting.ObjectType > 0) ObjectType = setting.ObjectType;
            if (!string.IsNullOrEmpty(setting.FieldId)) FieldId = setting.FieldId;
            if (setting.TextValue != null) TextValue = setting.TextValue;
            if (!string.IsNullOrEmpty(setting.FormatString)) FormatString = setting.FormatString;
            if (setting.MaxLength.HasValue) MaxLength = setting.MaxLength;
            IsRequired = IsRequired || setting.IsRequired;
            TorlaroSettingKey = setting.TorlaroSettingKey;
        }

        /// <summary>
        /// The value of the key for one line item: the value function's result when there is one,
        /// otherwise the base value, formatted with FormatString.
        /// </summary>
        public string ProcessValue(LineItemModel lineItem, int lineItemNumber, bool isDiscountLine, string baseValue)
        {
            string value = _valueFunction != null ? _valueFunction(lineItem, lineItemNumber, isDiscountLine, baseValue) : baseValue;
            return FormatValue(value);
        }

        /// <summary>
        /// Formats a date or decimal value with FormatString; other values, and values that do not
        /// parse, are returned as they are.
        /// </summary>
        public string FormatValue(string value)
        {
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(FormatString) || string.IsNullOrEmpty(DataType))
            {
                return value;
            }
            switch (DataType.ToLower())
            {
                case "datetime":
                    DateTime date;
                    if (DateTime.TryParse(value, out date)) return date.ToString(FormatString, CultureInfo.InvariantCulture);
                    break;
                case "decimal":
                    decimal number;
                    if (decimal.TryParse(value, NumberStyles.Any, CultureInfo.CurrentCulture, out number)) return number.ToString(FormatString, CultureInfo.InvariantCulture);
                    break;
            }
            return value;
        }

        private void CopyFrom(EbillSettingsValue other)
        {
            Key = other.Key;
            ObjectType = other.ObjectType;
            FieldId = other.FieldId;
            TextValue = other.TextValue;
            FormatString = other.FormatString;
            MaxLength = other.MaxLength;
            IsRequired = other.IsRequired;
            TorlaroSettingKey = other.TorlaroSettingKey;
        }
    }

    /// <summary>
    /// The outcome of generating an e-bill: the file, or the validation errors that stopped it.
    /// </summary>
    public class EBillResult
    {
        public EBillResult()
        {
            IsValid = true;
            Errors = new List<EBillValidationError>();
            DistinctErrors = new List<EBillValidationType>();
        }

        public bool IsValid { get; set; }
        public string FileName { get; set; }
        public string FileData { get; set; }
        public string GeneralErrorMessage { get; set; }
        public List<EBillValidationError> Errors { get; set; }
        public List<EBillValidationType> DistinctErrors { get; set; }
    }

    /// <summary>
    /// A kind of e-bill validation failure.
    /// </summary>
    public class EBillValidationType
    {
        public static readonly EBillValidationType Required = new EBillValidationType(1, "Required", "A required value is empty.");
        public static readonly EBillValidationType MaxLength = new EBillValidationType(2, "Max Length", "A value is longer than its maximum length.");
        public static readonly List<EBillValidationType> ValidationTypes = new List<EBillValidationType> { Required, MaxLength };

        public EBillValidationType(int typeId, string name, string description)
        {
            TypeId = typeId;
            Name = name;
            Description = description;
        }

        public int TypeId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }

        public EBillValidationError ToError(int rowIndex, int columnIndex, string key, string displayedKey, int? maxLength = null)
        {
            string message = maxLength.HasValue
                ? $"{displayedKey} is longer than {maxLength.Value} characters."
                : $"{displayedKey} is required.";
            return new EBillValidationError
            {
                ErrorTypeId = TypeId,
                RowIndex = rowIndex,
                ColumnIndex = columnIndex,
                Key = key,
                DisplayedKey = displayedKey,
                Message = message
            };
        }
    }

    /// <summary>
    /// One validation failure at a row and column of an e-bill (-1 for header values).
    /// </summary>
    public class EBillValidationError
    {
        public int ErrorTypeId { get; set; }
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public string Key { get; set; }
        public string DisplayedKey { get; set; }
        public string Message { get; set; }

        public static EBillValidationError Required(int rowIndex, int columnIndex, string displayedKey)
        {
            return EBillValidationType.Required.ToError(rowIndex, columnIndex, displayedKey, displayedKey);
        }

        public static EBillValidationError MaxLength(int rowIndex, int columnIndex, string displayedKey, int maxLength)
        {
            return EBillValidationType.MaxLength.ToError(rowIndex, columnIndex, displayedKey, displayedKey, maxLength);
        }
    }

    /// <summary>
    /// One line item row of an e-bill export.
    /// </summary>
    public class EBillExportRow
    {
        public EBillExportRow()
        {
            Columns = new List<EBillExportColumn>();
        }

        public int RowIndex { get; set; }
        public List<EBillExportColumn> Columns { get; set; }
    }

    public class EBillExportColumn
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public string ColumnValue { get; set; }
    }
}
