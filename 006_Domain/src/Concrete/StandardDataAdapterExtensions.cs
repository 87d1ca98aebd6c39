/*
 * Converts server objects into StandardGridRow values for the standard grid adapter. Each object
 * becomes one row holding its ObjectId and one row item per field, in field order, and
 * ToStandardGridRowList maps a whole list.
 */
using MesaUtilities;
using Models;
using System.Collections.Generic;
using System.Linq;

namespace Domain.Concrete
{
    public static class StandardDataAdapterExtensions
    {
        public static StandardGridRowItem ToStandardGridRowItem(this BasicField basicField)
        {
            // FieldName comes from GetFieldName; the other properties map one to one.
            return new StandardGridRowItem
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

        public static StandardGridRow ToStandardGridRow(this BasicObject basicObject)
        {
            // Every converted row starts with ChangeStatus 0.
            return new StandardGridRow
            {
                ObjectId = basicObject.ObjectId,
                RowItems = basicObject.Fields.Select((BasicField f) => f.ToStandardGridRowItem()).ToList(),
                ChangeStatus = 0
            };
        }

        public static List<StandardGridRow> ToStandardGridRowList(this List<BasicObject> objects)
        {
            return objects.Select((BasicObject o) => o.ToStandardGridRow()).ToList();
        }
    }
}
