/*
 * Converts between field ids and field names and maps BasicField and BasicObject records into
 * CBGridRowItem and CBGridRow grid rows. Field ids separate their parts with ':' and ',', while
 * field names use '_' and '.'. The string extensions read a comma-separated list of "a:b" pairs,
 * either into BasicField objects or into an integer dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MesaUtilities;
using Models;

namespace Domain.Concrete
{
    public static class CBDataAdapterExtensions
    {
        /// <summary>
        /// Each character is swapped on its own, so "3:7,2:5" becomes "3_7.2_5". FieldNameToFieldId
        /// swaps them back, which gives the same id again only if the id held no '_' or '.' of its
        /// own.
        /// </summary>
        private static string FieldIdToFieldName(string fieldId)
        {
            return fieldId.Replace(':', '_').Replace(',', '.');
        }

        private static string FieldNameToFieldId(string fieldName)
        {
            return fieldName.Replace('_', ':').Replace('.', ',');
        }

        public static string GetFieldName(this BasicField basicField)
        {
            if (!string.IsNullOrEmpty(basicField.FieldId))
            {
                return FieldIdToFieldName(basicField.FieldId);
            }
            return "";
        }

        /// <summary>
        /// A FieldId takes precedence and is converted. DataField is used only when FieldId is null
        /// or empty, and it is returned as it stands, without conversion.
        /// </summary>
        public static string GetFieldName(this GridColumn gridColumn)
        {
            if (string.IsNullOrEmpty(gridColumn.FieldId))
            {
                if (string.IsNullOrEmpty(gridColumn.DataField))
                {
                    return "";
                }
                return gridColumn.DataField;
            }
            else
            {
                return FieldIdToFieldName(gridColumn.FieldId);
            }
        }

        public static CBGridRowItem ToCBGridRowItem(this BasicField basicField)
        {
            return new CBGridRowItem
            {
                FieldId = basicField.FieldId,
                FieldName = basicField.GetFieldName(),
                DataValue = basicField.DataValue,
                DisplayValue = basicField.DisplayValue,
                IsUTC = basicField.IsUTC,
                ItemType = basicField.ItemType,
                LookupType = basicField.LookupType
            };
        }

        /// <summary>
        /// Each field becomes one row item, in the order of Fields. Every converted row starts with
        /// ChangeStatus None.
        /// </summary>
        public static CBGridRow ToCBGridRow(this BasicObject basicObject)
        {
            return new CBGridRow
            {
                ObjectId = basicObject.ObjectId,
                RowItems = basicObject.Fields.Select(f => f.ToCBGridRowItem()).ToList(),
                ChangeStatus = (int)CBGridChangeStatus.None
            };
        }

        public static List<CBGridRow> ToCBGridRowList(this List<BasicObject> objects)
        {
            return objects.Select(o => o.ToCBGridRow()).ToList();
        }

        /// <summary>
        /// Entries with no ':' or with ':' as their first character are dropped, because IndexOf
        /// must be greater than zero. For example, "3:7,bad,:4" yields one field with LookupType 3
        /// and ItemType 7. Any part after the second is ignored.
        /// </summary>
        public static List<BasicField> ToBasicFieldList(this string fieldId)
        {
            return fieldId
                .Split(',')
                .Where(id => id.IndexOf(':') > 0)
                .Select(id =>
                {
                    var parts = id.Split(':');
                    return new BasicField
                    {
                        LookupType = MesaUtilsBase.ParseInteger(parts[0]),
                        ItemType = MesaUtilsBase.ParseInteger(parts[1])
                    };
                })
                .ToList();
        }

        /// <summary>
        /// Uses the same filtering as ToBasicFieldList. The first part of each pair becomes the
        /// key, so two pairs that parse to the same key, such as "3:7,3:8", make ToDictionary throw
        /// an ArgumentException.
        /// </summary>
        public static Dictionary<int, int> ToFieldDictionary(this string fieldId)
        {
            return fieldId.Split(',').Where(id => id.IndexOf(':') > 0).Select(id => id.Split(':')).ToDictionary(strings => MesaUtilsBase.ParseInteger(strings[0]), strings => MesaUtilsBase.ParseInteger(strings[1]));
        }
    }
}
