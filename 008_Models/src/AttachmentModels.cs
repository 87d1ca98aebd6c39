/*
 * Models for file attachments. Attachment describes one stored file with its parent, creator,
 * dates, category, size, revision, and matter and client links. AttachmentFilter and the grid
 * settings classes hold how attachment lists are narrowed, sorted and grouped, and the last class
 * reports a submission message and error flag. Attachment.GetFieldValue is the only method: it
 * renders a raw field value as text according to a named data type.
 */
using System.Collections.Generic;
using System;
using MesaUtilities;
using System.Web;

namespace Models
{
    public class Attachment
    {
        #region ****************** properties ****************
        public Guid AttachmentId { get; set; }
        public string Name { get; set; }
        public string FilePath { get; set; }

        public NameGuidType LinkedParent { get; set; }
        public Guid CreatorId { get; set; }
        public string CreatorName { get; set; }

        public DateTime FileCreateDate { get; set; }
        /// <summary>
        /// Each file date appears both as DateTime and as a separate string, and nothing here keeps
        /// the two in step.
        /// </summary>
        public string JsFileCreateDate { get; set; }
        public DateTime FileModifiedDate { get; set; }
        public string JsFileModifiedDate { get; set; }
        public string Category { get; set; }
        public int FileSize { get; set; }
        public decimal RevisionNumber { get; set; }

        public Guid MatterId { get; set; }
        public string MatterName { get; set; }
        public Guid ClientContactId { get; set; }
        public string ClientContactName { get; set; }
        public Guid ClientCompanyId { get; set; }
        public string ClientCompanyName { get; set; }

        public List<BasicField> AdditionalFields { get; set; }
        #endregion

        #region ****************** Public Methods *************

        /// <summary>
        /// Turns a value into display text. With no format given, DateTime gets "d", Decimal "C2"
        /// and Int32 "N0", and the value is then parsed for its type code and formatted. It falls
        /// back to MesaUtilsBase.ParseString when the value is null, dataType is empty, parsing
        /// fails, or the type code is not one of the five handled below. Example: 1234.5 with
        /// dataType "Decimal" and no format formats as "C2", giving $1,234.50 under a US culture.
        /// </summary>
        public string GetFieldValue(object value, string dataType, string format)
        {
            if (value != null && string.IsNullOrEmpty(format))
            {
                if (MesaUtilsBase.StringsAreEqual(dataType, "DateTime"))
                {
                    format = "d";
                }
                else if (MesaUtilsBase.StringsAreEqual(dataType, "Decimal"))
                {
                    format = "C2";
                }
                else if (MesaUtilsBase.StringsAreEqual(dataType, "Int32"))
                {
                    format = "N0";
                }
            }

            // Double and Int16 get no default format, so with an empty format they skip this block
            // and go straight to ParseString.
            if (value != null && !string.IsNullOrEmpty(format) && !string.IsNullOrEmpty(dataType))
            {
                bool success = true;
                TypeCode typeCode = Type.GetTypeCode(MesaUtilsBase.GetType(dataType));
                switch (typeCode)
                {
                    case TypeCode.DateTime:
                        DateTime dateValue = MesaUtilsBase.ParseDate(value, ref success);
                        if (success) { return dateValue.ToString(format); }
                        break;
                    case TypeCode.Decimal:
                        decimal decimalValue = MesaUtilsBase.ParseDecimal(value, out success);
                        if (success) { return decimalValue.ToString(format); }
                        break;
                    case TypeCode.Double:
                        double doubleValue = MesaUtilsBase.ParseDouble(value, out success);
                        if (success) { return doubleValue.ToString(format); }
                        break;
                    case TypeCode.Int16:
                    // Int16 shares the Int32 path and is parsed and formatted as an int.
                    case TypeCode.Int32:
                        int intValue = MesaUtilsBase.ParseInteger(value, ref success);
                        if (success) { return intValue.ToString(format); }
                        break;
                }
            }

            return MesaUtilsBase.ParseString(value);
        }
        #endregion
    }

    public class AttachmentFilter
    {
        public int ParentType { get; set; }
        public int ParentField { get; set; }
        public string ParentName { get; set; }
        public Guid ParentId { get; set; }
        public string Category { get; set; }
    }

    public class Attachment_GridSettings
    {
        #region ****************** properties ****************

        public Attachment_GridSortSettings SortBy { get; set; }
        public string[] Groups { get; set; }
        public int Timer { get; set; }
        public string RegistryKey { get; set; }

        #endregion
    }

    public class Attachment_GridSortSettings
    {
        #region ****************** properties ****************

        public string DataField { get; set; }
        public string Direction { get; set; }

        #endregion
    }

    public class AddThirdPartyHtmlResumeDocument_SubmissionResult
    {
        public string Message { get; set; }
        public bool IsError { get; set; }
    }
}
