/*
 * Holds one billing entry row of an approval grid and turns any grid column into display text,
 * plus two filter objects that carry query settings with preset defaults. A column is resolved in
 * GetFieldValue(GridColumn), which routes to an item-type lookup in AdditionalFields, to a
 * colon-named field lookup, or to a property read by reflection. Every route ends in
 * GetFieldValue(object, string, string), which picks a default format from the data type, parses
 * the raw value and formats it. Sorting uses the same path, except that the Class column yields
 * its raw number instead of its name.
 */
using MesaUtilities.InvoiceModels;
using System;
using System.Collections.Generic;
using System.Linq;
namespace MesaUtilities
{
    public class TimeEntriesApprovalLine
    {
        public string ClientName { get; set; }
        public Guid? ClientId { get; set; }
        public int? ClientObjectType { get; set; }
        public Guid billableObjectId { get; set; }
        public string billableObjectName { get; set; }
        public DateTime? billingEntryDate { get; set; }
        public Guid billingEntryId { get; set; }
        public int? billingEntrySubType { get; set; }
        public string billingEntryName { get; set; }
        public string InvoiceName { get; set; }
        public Guid? InvoiceId { get; set; }
        public string InvoiceStatus { get; set; }
        public string billingEntryDescription { get; set; }
        public string billingProductName { get; set; }
        public bool? billingEntryIsNonBillable { get; set; }
        public Guid? billingEntryUserId { get; set; }
        public string billingEntryUserName { get; set; }
        public DateTime? billingStartTime { get; set; }
        public DateTime? billingEndTime { get; set; }
        public decimal? billingQuantity { get; set; }
        public decimal? billingActual { get; set; }
        public decimal? billingPrice { get; set; }
        public bool? billingEntryIsFlatRate { get; set; }
        public decimal? billingEntryAmount { get; set; }
        public bool? billingEntryIsTaxable { get; set; }
        public bool? billingEntryIsHidden { get; set; }
        public string billingEntryApprovedBy { get; set; }
        public Guid? billingPrimaryCodeId { get; set; }
        public string billingPrimaryCodeName { get; set; }
        public Guid? billingSecondaryCodeId { get; set; }
        public string billingSecondaryCodeName { get; set; }
        public decimal? creditQuantity { get; set; }
        public int rowCount { get; set; }
        public int billingInvoicePos { get; set; }
        public List<BasicField> AdditionalFields { get; set; }

        /// <summary>
        /// Matches fieldId against each entry's FieldId as a string (12 matches "12"), skipping
        /// null entries, and returns the DisplayValue of the first match. An empty or null list
        /// gives an empty string, but a list with no matching entry gives null from FirstOrDefault.
        /// </summary>
        public string GetAdditionalField(int fieldId)
        {
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(AdditionalFields))
            {
                var retVal = AdditionalFields.Where(a => null != a && a.FieldId == fieldId.ToString()).Select(a => a.DisplayValue).FirstOrDefault();
                return retVal;
            }
            return string.Empty;
        }

        /// <summary>
        /// Chooses the lookup by precedence. A positive ItemType wins, then a non-empty FieldId,
        /// and only then DataField. The column's DataType and Format are passed on unchanged in
        /// every case, and a null column yields an empty string.
        /// </summary>
        public string GetFieldValue(GridColumn column)
        {
            if (column == null)
            {
                return string.Empty;
            }
            if (column.ItemType > 0)
            {
                return GetFieldValue(column.ItemType, column.DataType, column.Format);
            }
            else if (!string.IsNullOrEmpty(column.FieldId))
            {
                return GetFieldValue(column.FieldId, column.DataType, column.Format);
            }
            return GetFieldValue(column.DataField, column.DataType, column.Format);
        }

        /// <summary>
        /// Numeric kind of the entry; ClassName maps 1 to "Time", 2 to "Expense" and every other
        /// value, 0 included, to "Product".
        /// </summary>
        public int Class { get; set; }

        public string ClassName
        {
            get
            {
                switch (Class)
                {
                    case 1:
                        return "Time";
                    case 2:
                        return "Expense";
                    default:
                        return "Product";
                }
            }
        }

        /// <summary>
        /// For the Class column this returns the number, such as "2", rather than "Expense", so
        /// rows order by the numeric kind instead of alphabetically by name. Every other column
        /// sorts on its formatted display value.
        /// </summary>
        public string GetFieldValueForSorting(GridColumn column)
        {
            if (column == null)
            {
                return string.Empty;
            }
            if (column.DataField == "Class")
            {
                return Class.ToString();
            }
            return GetFieldValue(column);
        }

        /// <summary>
        /// Resolves a field by name with no type or format, so only the name-based defaults below
        /// can apply formatting.
        /// </summary>
        public string GetFieldValue(string fieldName)
        {
            return GetFieldValue(fieldName, string.Empty, string.Empty);
        }

        public string GetFieldValue(string fieldName, string dataType, string format)
        {
            if (string.IsNullOrEmpty(fieldName))
            {
                return string.Empty;
            }
            // These defaults apply only when no format is given, and then they replace any
            // dataType the caller passed. For example, a "Quantity" value of 2.5 becomes Decimal
            // with "F", which prints "2.50" in a culture with two decimal digits.
            if (string.IsNullOrEmpty(format))
            {
                switch (fieldName)
                {
                    case "Date":
                        dataType = "DateTime";
                        format = "d";
                        break;
                    case "Quantity":
                    case "ActualQuantity":
                        dataType = "Decimal";
                        format = "F";
                        break;
                    case "Price":
                    case "Total":
                        dataType = "Decimal";
                        format = "C2";
                        break;
                }
            }
            object val = string.Empty;
            // A name containing a colon is treated as an additional field id and must equal
            // FieldId exactly. If the list is empty, such a name falls to the reflection lookup
            // instead, which finds no property and leaves the empty-string value.
            if (fieldName.Contains(':') && !MesaUtilsBase.CollectionIsNullOrEmpty(AdditionalFields))
            {
                BasicField field = AdditionalFields.FirstOrDefault(f => f.FieldId == fieldName);
                if (field != null)
                {
                    val = field.DisplayValue;
                }
            }
            else
            {
                // The property is looked up on this object's own type and read from it; an unknown
                // name leaves the value as an empty string.
                System.Reflection.PropertyInfo fieldProp = GetType().GetProperty(fieldName);
                if (fieldProp != null)
                {
                    val = fieldProp.GetValue(this);
                }
            }
            // Class is checked after the lookup so that it returns the readable name rather than
            // formatting the integer.
            if ("Class".Equals(fieldName))
            {
                return ClassName;
            }
            else
            {
                return GetFieldValue(val, dataType, format);
            }
        }

        public string GetFieldValue(int itemType)
        {
            return GetFieldValue(itemType, string.Empty, string.Empty);
        }

        /// <summary>
        /// The value comes from GetAdditionalField, so a missing item type arrives here as null or
        /// an empty string and is then handled by ParseString.
        /// </summary>
        public string GetFieldValue(int itemType, string dataType, string format)
        {
            object value = GetAdditionalField(itemType);
            return GetFieldValue(value, dataType, format);
        }
        /// <summary>
        /// With no format, DateTime gets "d", Decimal gets "C2" and Int32 gets "N0". Parsing
        /// happens only when both a format and a dataType are present. For example, "1234.5" with
        /// dataType "Decimal" becomes 1234.5 formatted "C2", which gives "$1,234.50" under an en-US
        /// culture.
        /// </summary>
        public string GetFieldValue(object value, string dataType, string format)
        {
            if (string.IsNullOrEmpty(format))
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
            if (!string.IsNullOrEmpty(format))
            {
                if (!string.IsNullOrEmpty(dataType))
                {
                    // Starts as true because C# requires a variable passed by ref, as to ParseDate
                    // and ParseInteger, to be assigned first.
                    bool success = true;
                    // The branch follows the type code of whatever MesaUtilsBase.GetType returns
                    // for dataType. Int16 is parsed as an int, and any other type code skips
                    // formatting entirely.
                    switch (Type.GetTypeCode(MesaUtilsBase.GetType(dataType)))
                    {
                        case TypeCode.DateTime:
                            DateTime dt = MesaUtilsBase.ParseDate(value, ref success);
                            if (success)
                            {
                                return dt.ToString(format);
                            }
                            break;
                        case TypeCode.Decimal:
                            decimal dec = MesaUtilsBase.ParseDecimal(value, out success);
                            if (success)
                            {
                                return dec.ToString(format);
                            }
                            break;
                        case TypeCode.Double:
                            double dbl = MesaUtilsBase.ParseDouble(value, out success);
                            if (success)
                            {
                                return dbl.ToString(format);
                            }
                            break;
                        case TypeCode.Int16:
                        case TypeCode.Int32:
                            int i = MesaUtilsBase.ParseInteger(value, ref success);
                            if (success)
                            {
                                return i.ToString(format);
                            }
                            break;
                    }
                }
            }
            // This is reached when there is no format or dataType, when the type code has no case,
            // or when parsing failed, so the value is shown unformatted as text.
            return MesaUtilsBase.ParseString(value);
        }
    }

    /// <summary>
    /// Query settings for the time entries approval grid. The paging, sorting and tab fields keep
    /// their type defaults unless the caller sets them.
    /// </summary>
    public class TimeEntriesApprovalFilter
    {
        public Guid? clientId { get; set; }
        public string clientName { get; set; }
        public Guid? userId { get; set; }
        public string userName { get; set; }
        public Guid? billingObjectId { get; set; }
        public string billingObjectName { get; set; }
        public DateTime? entryDateStart { get; set; }
        public DateTime? entryDateEnd { get; set; }
        public int? billableObjectType { get; set; }
        public string billableObjectTypePluralName { get; set; }
        public string billableObjectTypeSingularName { get; set; }
        public int? billableObjectLookupField { get; set; }
        public int? billableObjectClientFieldId { get; set; }
        public int? invoice_StatusFieldId { get; set; }
        public int? isBilled { get; set; }
        public int? isBillable { get; set; }
        public bool isGrouped { get; set; }
        public int panelTab { get; set; }
        public Guid? responsAttId { get; set; }
        public string responsAttName { get; set; }
        public int responsAttType { get; set; }
        public string sortMode { get; set; }
        public bool? sortAsc { get; set; }
        public int pageSize { get; set; }
        public int gridPage { get; set; }

        /// <summary>
        /// The nullable selections start empty, grouping starts on, and the object type and the
        /// client and invoice status field ids get fixed preset numbers.
        /// </summary>
        public TimeEntriesApprovalFilter()
        {
            clientId = null;
            userId = null;
            entryDateStart = null;
            entryDateEnd = null;
            billingObjectId = null;
            billableObjectType = 1001;
            billableObjectClientFieldId = 1025;
            invoice_StatusFieldId = 1000183;
            isGrouped = true;
        }
    }
    public class PrebillApprovalLineItemFilter
    {
        public int? billableObjectType { get; set; }
        public string billableObjectTypePluralName { get; set; }
        public string billableObjectTypeSingularName { get; set; }
        public int? billableObjectLookupField { get; set; }
        public int? billableObjectClientFieldId { get; set; }
        public int? invoice_StatusFieldId { get; set; }
        public Guid invoiceId { get; set; }
        /// <summary>
        /// Uses the same three preset numbers as TimeEntriesApprovalFilter. invoiceId keeps
        /// Guid.Empty until the caller sets it.
        /// </summary>
        public PrebillApprovalLineItemFilter()
        {
            billableObjectType = 1001;
            billableObjectClientFieldId = 1025;
            invoice_StatusFieldId = 1000183;
        }
    }
}
