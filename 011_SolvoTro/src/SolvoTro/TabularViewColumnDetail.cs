/*
 * Holds the settings of one tabular-view column, built either from explicit values or from a
 * DataRow whose missing columns fall back to -1 or an empty string. Both constructors derive a
 * field ID from the field object type, parent item and item type. The string "fieldID;chain"
 * serves as Key and as the basis for equality, while sorting goes by Position alone. ToArgs
 * flattens the column into a comma-separated record.
 */
using System;
using System.Data;
using Mesa;
using MesaUtilities;
using Domain;
using MesaApi;

namespace SolvoTro
{
	/// <summary>
	/// Describes a column shown in a tabular view.
	/// </summary>
	public class TabularViewColumnDetail : IComparable, IEquatable<TabularViewColumnDetail>
    {
		// Declarations
		private int _objecttype;
		private int _fieldobjecttype;
        private int _fieldparentitem;
		private int _fielditemtype;
		private string _fieldID;
        private int _format;
        private int _position;

		private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;

        public TabularViewColumnDetail(int objecttype, int fieldobjecttype, int fieldparentitem, int fielditemtype, string fieldchain, int position, bool pinned, int format)
		{
			_objecttype = objecttype;
			_fieldobjecttype = fieldobjecttype;
			_fieldparentitem = fieldparentitem;
			_fielditemtype = fielditemtype;
            _chain = fieldchain;
			// The ID is fixed here; its three inputs have no setters, so Key cannot drift after
			// construction.
			_fieldID = MesaSchema.Instance.BuildFieldId(_fieldobjecttype, _fieldparentitem, _fielditemtype);
            _position = position;
            _format = format;
		}

		public TabularViewColumnDetail(System.Data.DataRow row)
		{
			// Each lookup returns -1 when the row's table lacks that column, so a row with only
			// some of these columns still constructs.
			_objecttype = GetIntValue(row, "objecttype");
			_fieldobjecttype = GetIntValue(row, "fieldobjecttype");
            _fieldparentitem = GetIntValue(row, "fieldparentitem");
			_fielditemtype = GetIntValue(row, "fielditemtype");
            _chain = GetStrValue(row, "chain");
            _fieldID = MesaSchema.Instance.BuildFieldId(_fieldobjecttype, _fieldparentitem, _fielditemtype);
            _position = GetIntValue(row, "position");
            _format = GetIntValue(row, "format");
		}

		public int FieldObjectType
		{
			get { return _fieldobjecttype; }
		}

		public int ObjectType
		{
			get { return _objecttype; }
		}

		public int FieldParentItem
		{
			get { return _fieldparentitem; }
		}

		public int ItemType
		{
			get { return _fielditemtype; }
        }

        /// <summary>
        /// Position and Format are settable but absent from ToString, so changing them alters sort
        /// order or ToArgs output but never equality or Key.
        /// </summary>
        public int Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public int Format
        {
            get { return _format; }
            set { _format = value; }
        }

        /// <summary>
        /// Defaults to 2; neither constructor sets it and ToArgs does not write it.
        /// </summary>
        private int _decimalPlaces = 2;
        public int DecimalPlaces
        {
            get { return _decimalPlaces; }
            set { _decimalPlaces = value; }
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            if (obj is TabularViewColumnDetail)
            {
                TabularViewColumnDetail temp = (TabularViewColumnDetail)obj;
                // Orders ascending by position only, so two columns at the same position compare
                // as 0 even if their fields differ.
                return this._position.CompareTo(temp._position);
            }

            throw new ArgumentException("Object is not a ReportInfo");
        }
        
		public bool Equals(TabularViewColumnDetail columnToCompare)
		{
			if ( columnToCompare != null )
				return MesaUtilsBase.StringsAreEqual(this.ToString(), columnToCompare.ToString());

			return false;
        }

        private string _chain = string.Empty;

        public string ToArgs()
        {
            // Writes objecttype, position, fieldobjecttype, parentitem, itemtype, chain and
            // format, ending with ';'. Commas in the chain become %2C so the record keeps seven
            // fields; for example, chain "a,b" is written "a%2Cb". A null chain is written empty.
            return string.Format("{0},{1},{2},{3},{4},{5},{6};",
                this._objecttype, this._position, this._fieldobjecttype, this._fieldparentitem, this._fielditemtype, (_chain == null ? string.Empty : _chain.Replace(",", "%2C")), this._format);
        }

        public override string ToString()
        {
            return string.Format("{0};{1}", this._fieldID, this._chain);
        }

        public string Key
        {
            get { return this.ToString(); }
        }

        #region Private Methods

        /// <summary>
        /// Get the int value from the data row
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnname"></param>
        /// <returns></returns>
        private int GetIntValue(DataRow row, string columnname)
        {
            // -1 is both the missing-column result and the fallback handed to ParseInteger.
            if (row.Table.Columns.Contains(columnname))
                return MesaUtilsBase.ParseInteger(row[columnname], -1);

            return -1;
        }

        /// <summary>
        /// Get the string value for this item
        /// </summary>
        /// <param name="row"></param>
        /// <param name="columnname"></param>
        /// <returns></returns>
        private string GetStrValue(DataRow row, string columnname)
        {
            // An absent column yields string.Empty rather than null.
            if (row.Table.Columns.Contains(columnname))
                return MesaUtilsBase.ParseString(row[columnname]);
            
            return string.Empty;
        }

        #endregion

        #endregion

    }
}
