/*
 * Holds one field's label, type classification and item identifiers, usually filled from a row of
 * field information. The row constructor derives FieldType from the item type, bulk type, data
 * type and validations columns. FieldID combines object type, parent item and item type into one
 * id. Instances sort by label, and the shared Empty instance serves other code as the "no field"
 * entry.
 */
using System;
using MesaApi;
using System.Data;
using Mesa;
using MesaUtilities;
using Domain;
namespace ElneVik
{
    /// <summary>
    /// Represent a CB field
    /// </summary>
    [Serializable()]
    public class CBFieldInfo : IComparable<CBFieldInfo>
    {
        private string _label = string.Empty;
        private FieldType _fieldType;
        private int _lookupType;
        /// <summary>
        /// Starts at -1, and the DataRow constructor never sets it, so a field built from a row
        /// keeps -1 unless ParentItem is assigned.
        /// </summary>
        private int _parentItem = -1;
        private int _itemType = 0;
        private int _objectType;
        public CBFieldInfo()
        {

        }
        /// <summary>
        /// Every named column must exist in the row's table, or the DataRow indexer throws.
        /// Unparsable values fall back to 0, or to -1 for bulktype, which is cast to ItemCtrlType
        /// unchecked.
        /// </summary>
        public CBFieldInfo(DataRow dr)
        {
            _label = MesaUtilsBase.ParseString(dr["label"]);
            _objectType = MesaUtilsBase.ParseInteger(dr["objecttype"], 0);
            _itemType = MesaUtilsBase.ParseInteger(dr["itemtype"], 0);
            _lookupType = MesaUtilsBase.ParseInteger(dr["lookuptype"], 0);
            int bulkType = MesaUtilsBase.ParseInteger(dr["bulktype"], -1);
            string ctsDataType = MesaUtilsBase.ParseString(dr["ctsdatatype"]);
            int validations = MesaUtilsBase.ParseInteger(dr["validations"], 0);
            _fieldType = MesaUtilsBase.FieldTypeGet(_itemType, (ItemCtrlType)bulkType, MesaUtilsBase.GetType(ctsDataType), validations);
        }
        private Domain.CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;
        /// <summary>
        /// Represents an empty Field
        /// </summary>
        public static CBFieldInfo Empty = new CBFieldInfo();
        #region Properties
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        public FieldType FieldType
        {
            get { return _fieldType; }
            set { _fieldType = value; }
        }
        public int LookupType
        {
            get { return _lookupType; }
            set { _lookupType = value; }
        }
        public int ParentItem
        {
            get
            {
                return _parentItem;
            }
            set
            {
                _parentItem = value;
            }
        }
        public int ItemType
        {
            get
            {
                return _itemType;
            }
            set
            {
                _itemType = value;
            }
        }
        public int ObjectType
        {
            get
            {
                return _objectType;
            }
            set
            {
                _objectType = value;
            }
        }
        /// <summary>
        /// A string that contains the cb field id.
        /// </summary>
        public string FieldID
        {
            get
            {
                // Recomputed on every read, so changing ObjectType, ParentItem or ItemType changes
                // the id, and with it any dictionary key built from it earlier.
                return MesaSchema.Instance.BuildFieldId(_objectType, _parentItem, _itemType);
            }
        }

        #endregion
        public override string ToString()
        {
            return _label;
        }

        #region IComparable<CBFieldInfo> Members

        /// <summary>
        /// A null other returns 1, so nulls sort first. Labels use culture-sensitive
        /// string.Compare, so Empty, with label "", sorts before any non-empty label.
        /// </summary>
        public int CompareTo(CBFieldInfo other)
        {
            if (other == null)
                return 1;
            return string.Compare(_label, other.Label);
        }
        #endregion
    }
}
