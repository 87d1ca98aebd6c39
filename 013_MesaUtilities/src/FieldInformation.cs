using System;

namespace MesaUtilities
{
    /// <summary> Holds information about an specific item type field. </summary>
    public class FieldInformation
    {
        /// <summary> Holds the field ID which uniquely identifies the field. This id is in the form of ObjecType:ItemType (ex 1:1500 for a Card: First Name). If we don't recieve a Id			
        /// we set it to get the fieldId after receiving the object type and item type. We need to do this because we can retrieve FieldInformation objects
        /// with different Ids but same values (we only care about ObjectType and ItemType) </summary>
        public string FieldId
        {
            get
            {
                // With no explicit id, one is derived from the object and item type, for example
                // "1:1500". Two instances with equal types therefore compare equal by id.
                if (string.IsNullOrEmpty(_fieldId))
                    return string.Format("{0}:{1}", ObjectType, ItemType);
                else
                    return _fieldId;
            }
            set { _fieldId = value; }
        }

        /// <summary> The type of the object. </summary>
        public int ObjectType { get; set; }
        /// <summary> The type of the item. </summary>
        public int ItemType { get; set; }
        /// <summary> The caption of the item. </summary>
        public string Label { get; set; }
        /// <summary> A flag to indicates whether the field is required or not. </summary>
        public bool Required { get; set; }
        /// <summary> A flag to indicates whether the field is read only or not. </summary>
        public bool ReadOnly { get; set; }
        /// <summary> A flag to indicates if the field is a memo type. </summary>
        public bool IsNote { get; set; }
        /// <summary> The data type of the field. </summary>
        public String DataType { get; set; }
        /// <summary> Flags if the item type is part of the bulk group. </summary>
        public ItemCtrlType BulkType { get; set; }
        /// <summary> The lookup type. This property is used only for Lookups. </summary>
        public int LookupType { get; set; }
        /// <summary> The field adjustor type. </summary>
        public FieldAdjustors Adjustment { get; set; }
        /// <summary> The drop down values for a field. This property is used only for dropdown fields (the corresponding ItemCtrlType is set to dropdown when having values). </summary>
        public DropDownValue[] DropDownValues { get; set; }
        /// <summary> A flag to indicate if this is a formula type or not. </summary>
        public bool IsFormula { get; set; }
        /// <summary> The type of the tagging. </summary>
        public int TaggingType { get; set; }
        /// <summary> The highlight tag type to display the unread tags in a different background color </summary>
        public int HighlightTagType { get; set; }
        /// <summary> The CTS data type of the field. </summary>
        public String CtsDataType { get; set; }
        /// <summary> The validation flags for the field. </summary>
        public int Validations { get; set; }
        /// <summary> The display value of this field. </summary>
        public string DisplayText { get; set; }
        /// <summary> The raw/value of this field. </summary>
        public string Value { get; set; }
        /// <summary> A flag to indicate if the field has auto incrementing values. </summary>
        public bool IsAutoIncrement { get; set; }
        /// <summary> The length of the value. </summary>
        public int AutoIncrementLength { get; set; }
        /// <summary> The max value. </summary>	
        public int AutoIncrementCurrentMax { get; set; }
        /// <summary> The format string of the auto increment value. </summary>
        public string FormatString { get; set; }
        /// <summary> A flag to indicate if this field is an html editor (Basically means it's a note field that allows html content). </summary>
        public bool IsHTMLEditor { get; set; }
        /// <summary> The width of the column in the grid. </summary>
        public string ColumnWidth { get; set; }
        /// <summary> The custo label of this field. </summary>
        public string CustomLabel { get; set; }
        /// <summary> The horizontal alignment setting. </summary>
        public HorizontalAlignment Alignment { get; set; }

        /// <summary> Lookup Chains </summary>
        public string LookupChain { get; set; }

        /// <summary> Indicates a custom field's column name </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Starts empty, not null, so the getter falls back to the derived id until a value is
        /// assigned.
        /// </summary>
        private string _fieldId = string.Empty;
        private string _reportingColumn = string.Empty;
        private string _reportingField = string.Empty;

        /// <summary>
        /// Defaults to the Generic control type and no adjustment.
        /// </summary>
        public FieldInformation()
        {
            BulkType = ItemCtrlType.Generic;
            Adjustment = FieldAdjustors.None;
        }

        public string ToReportingColumn()
        {
            // Computed once and cached. A later change to FieldId, ObjectType or ItemType does not
            // refresh it.
            if (string.IsNullOrEmpty(_reportingColumn)) 
                _reportingColumn = MesaUtilsBase.FieldIdToReportingColumn(this.FieldId);
            return _reportingColumn;
        }

        public string ToReportingField()
        {
            // Cached on first call like the reporting column, and never recomputed.
            if (string.IsNullOrEmpty(_reportingField)) 
                _reportingField = MesaUtilsBase.FieldIdToReportingField(this.FieldId);
            return _reportingField;
        }
    }
}
