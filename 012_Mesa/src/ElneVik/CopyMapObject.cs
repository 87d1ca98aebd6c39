/*
 * Loads, for one target and source object-type pair, the saved copy map as a list of target and
 * source field-id pairs. It also loads a list of address fields, taken from the field information
 * for type 53, that have an item type above 25. Initialize must run before CopyMap or
 * AddressFields are read, because it performs both loads through the API object it is given.
 * CopyToProcess reads both lists to copy values from a source record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using MesaUtilities;
using MesaApi;

namespace ElneVik
{
    public class CopyMapObject
    {
        private int _targetObjectType;
        private int _sourceObjectType;
        private Mesa.MesaApi _mesaApi;
        private List<CBFieldInfo> _addressFields = new List<CBFieldInfo>();
        private List<FieldIDPair> _list = new List<FieldIDPair>();

        public CopyMapObject(int targetObjectType, int sourceObjectType)
        {
            _targetObjectType = targetObjectType;
            _sourceObjectType = sourceObjectType;
        }

        public List<FieldIDPair> CopyMap
        {
            get { return _list; }
        }

        public List<CBFieldInfo> AddressFields
        {
            get { return _addressFields; }
        }
        /// <summary>
        /// The argument must be a Mesa.MesaApi, because both loads call through the cast result.
        /// </summary>
        public void Initialize(object mesaApiUi)
        {

            _mesaApi = mesaApiUi as Mesa.MesaApi;
            LoadFieldMap();
            LoadAddressFields();
        }

        private void LoadFieldMap()
        {
            DataSet dsCopyMap = null;
            _mesaApi.CopyMapRead(_targetObjectType, _sourceObjectType, ref dsCopyMap);

            // When the data-set check on table 0 fails, no pairs are added.
            if (!MesaUtilsBase.DSHasTableAndRowCount(dsCopyMap, 0, 1))
            {
                return;
            }
            FieldIDPair pair;
            for (int i = 0; i < dsCopyMap.Tables[0].Rows.Count; i++)
            {
                DataRow dr = dsCopyMap.Tables[0].Rows[i];
                // A column missing from the row yields an empty field id in the pair, not an
                // exception.
                pair = new FieldIDPair(GetColumnValueString(dr, "targetfieldid"), GetColumnValueString(dr, "sourcefieldid"));
                _list.Add(pair);
            }
        }

        private void LoadAddressFields()
        {
            // Cleared first so that each call rebuilds the list rather than extending it.
            _addressFields.Clear();
            DataTable dt = _mesaApi.GetFieldInformation(53);
            if (dt != null && dt.Rows.Count > 0)
            {
                CBFieldInfo fi = null;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    fi = new CBFieldInfo(dt.Rows[i]);
                    // Keeps only item types above 25: a field with item type 26 is kept, one with
                    // 25 is not.
                    if (fi.ItemType > 25)
                    {
                        _addressFields.Add(fi);
                    }
                }
            }
        }

        private int GetColumnValueInt(DataRow dataRow, string columnName)
        {
            if (dataRow.Table.Columns.Contains(columnName))
            {
                return MesaUtilsBase.ParseInteger(dataRow[columnName], -1);
            }
            return -1;
        }

        
        private string GetColumnValueString(DataRow dataRow, string columnName)
        {
            if (dataRow.Table.Columns.Contains(columnName))
            {
                return MesaUtilsBase.ParseString(dataRow[columnName]);
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// An immutable pair of one target field id and the source field id whose value is copied into
    /// it.
    /// </summary>
    public class FieldIDPair
    {
        private string _targetFieldID;
        private string _sourceFieldID;
        public FieldIDPair(string targetFieldID, string sourceFieldID)
        {
            _targetFieldID = targetFieldID;
            _sourceFieldID = sourceFieldID;
        }
        public string TargetFieldID
        {
            get { return _targetFieldID; }
        }
        public string SourceFieldID
        {
            get { return _sourceFieldID; }
        }
    }
}
