/*
 * Carries workflow form data: WF_SaveFieldValues bundles an action id, a status id and an array of
 * WF_Field. Each field has an id, a label, a string value, a type, read-only and required flags
 * and optional dropdown values. WF_SubissionResult returns a message with an error flag.
 */
using MesaUtilities;
namespace Models
{
    public class WF_Field
    {
        public string FieldId { get; set; }
        public string Label { get; set; }
        /// <summary>
        /// Value is kept as a string whatever DataType or FieldType says.
        /// </summary>
        public string Value { get; set; }
        public string DataType { get; set; }
        public CBWFfieldTypes FieldType { get; set; }
        public bool Readonly { get; set; }
        public bool Required { get; set; }

        public DropDownValue[] DropDownValues { get; set; }
    }
    public enum CBWFfieldTypes
    {
        /// <summary>
        /// Explicit numbers fix each kind from -1 to 10.
        /// </summary>
        INVALID = -1,
        LABEL = 0,
        TEXT = 1,
        DATE = 2,
        DATETIME = 3,
        RADIO = 4,
        CHECKBOX = 5,
        DROPDOWN = 6,
        LOOKUP = 7,
        MEMO = 8,
        LINK = 9,
        ACTION = 10,
    }
    public class WF_FieldsData
    {
        public string DisplayText { get; set; }
        public string Value { get; set; }

        public bool IsSeparator { get; set; }
    }
    public class WF_SaveFieldValues
    {
        public int ActionId { get; set; }
        public int StatusId { get; set; }
        public WF_Field[] Fields { get; set; }

    }
    public class WF_SubissionResult
    {
        public string Message { get; set; }

        public bool IsError { get; set; }
    }
}
