/*
 * Contract for editing drop-down values, keyed by an integer object type and an integer item type,
 * and for reading the formulas of a query.
 */
using System.Collections.Generic;
using MesaUtilities;

namespace Mesa
{
    public interface IDataDictionaryModel
    {
        #region Interface methods
        List<SchemaItem> GetFieldsWithDropDownValues();
        List<SchemaItemValue> GetDropDownValues(int objectType, int itemType);
        /// <summary>
        /// Returns every list for one object type at once, grouped under a string key rather than
        /// the integer item type.
        /// </summary>
        Dictionary<string, List<SchemaItemValue>> GetAllDropDownValues(int objectType);
        void SaveDropDownValues(int objectType, int itemType, List<SchemaItemValue> values);
        List<FormulaModel> GetFormulasForQuery(int queryId);
        #endregion
    }
}
