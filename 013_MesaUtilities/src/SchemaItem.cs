/*
 * Describes one schema item, identified by object type and item type, with its label, control and
 * lookup settings, SQL column details and auto-increment settings. An item is built from
 * constructor arguments or from a data reader row through FromDataReader, which reads only the
 * columns the row has. Either path forces item types 1026 and 1211 to protected. Copy makes a
 * field-by-field clone, and helper methods turn the stored type names into a CLR Type, a SqlDbType
 * or a SQL type string. The lookup tests need control type 3 and a positive lookup type before
 * they check LookupOptions flags, and equality compares only object type and item type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace MesaUtilities
{
    /*
    Class: SchemaItem
    Use: Used by the various classes that handle the schema
    */

    [Serializable]
    public class SchemaItem : IEquatable<SchemaItem>
    {
        /// <summary>
        /// Built through the four-argument constructor, so besides type 0, object 0, an empty label
        /// and lookup type 0, it holds -1 for validations, control type, column length and
        /// precision. It is one shared mutable object, so setting Label or IsProtected on it
        /// changes it for every user.
        /// </summary>
        public static readonly SchemaItem Empty = new SchemaItem(0, 0, string.Empty, 0);

        /// <summary>
        /// Item types code names directly. The link and handle types are the low item types the
        /// field pickers never offer (HTMLEditorFields leaves out the same 1, 2, 4, 5, 6);
        /// ObjectName_Field members are that object's fields.
        /// </summary>
        public enum ItemTypes
        {
            QueryLink = 1,
            DocHandle = 2,
            Attachment = 4,
            Image = 5,
            TextureHandle = 6,
            /// <summary>
            /// These members take their values from ObjectField and PhoneFields, so casting between
            /// this enum and those codes gives the same numbers.
            /// </summary>
            Account_Owner = ObjectField.Owner,
            Account_RecordManager = ObjectField.Creator,
            EntityPhone_Phone = PhoneFields.FormattedNumber,
            EntityPhone_Number = PhoneFields.CleanNumber,
            EntityPhone_Extension = PhoneFields.Extension,
            EntityPhone_MaskID = PhoneFields.PhoneMaskId
        }

        /// <summary>
        /// Control types (CtrlType) of lookup and address items, and the address item that holds
        /// the state.
        /// </summary>
        public const int MESA_CTRL_TYPE_LOOKUP = (int)ItemCtrlType.Lookup;
        public const int MESA_CTRL_TYPE_ADDRESS = (int)ItemCtrlType.Address;
        public const int MESA_INT_TYPE_ADDRESS_STATE = AddressFields.State;

        /// <summary>
        /// Most of these backing fields have read-only properties. After construction they change
        /// only through FromDataReader or the setters on Label, LookupOptions, IsProtected,
        /// ColumnName, IsRequired and TrackChanges.
        /// </summary>
        int _itemtype;
        int _objectType;
        int _lookupOptions;
        string _label = string.Empty;
        /// <summary>
        /// Starts at -1, as does _subType. An item that never receives a lookup type therefore
        /// fails every lookup test, since each test needs a lookup type above 0.
        /// </summary>
        int _lookupType = -1;
        int _subType = -1;
        int _validations;
        int _ctrlType;
        string _ctsDataType = string.Empty;
        bool _isProtected;
        string _tableName = string.Empty;
        string _primaryColumn = string.Empty;
        string _columnName = string.Empty;
        string _sqlDataType = string.Empty;
        int _columnLength = 0;
        int _columnPrecision = 0;
        bool _isRequired = false;
        bool _trackChanges = false;
        string _controlName = string.Empty;
        string _propertyName = string.Empty;

        /// <summary>
        /// Short form for items known only by type, object, label and lookup type. It chains to the
        /// full constructor with -1 for validations, control type, column length and precision,
        /// empty strings for names and false for flags, so types 1026 and 1211 still end up
        /// protected.
        /// </summary>
        public SchemaItem(int type, int objectType, string label, int lookupType)
            : this(type, objectType, label, -1, lookupType, -1, string.Empty, false, string.Empty, string.Empty, string.Empty, -1, -1, false, false, string.Empty, string.Empty) { }

        /// <summary>
        /// Stores every argument as given, and bulkType becomes the control type read by CtrlType.
        /// Sub type, primary column and lookup options are not parameters, so they keep their
        /// initial values of -1, empty and 0.
        /// </summary>
        public SchemaItem(
            int id,
            int objectType,
            string label,
            int validations,
            int lookupType,
            int bulkType,
            string ctsDataType,
            bool isProtected,
            string tablename,
            string columnname,
            string sqldatatype,
            int collength,
            int colprecision,
            bool required,
            bool trackChanges,
            string controlName,
            string propertyName)
        {
            this._itemtype = id;
            this._objectType = objectType;
            this._label = label;
            this._validations = validations;
            this._lookupType = lookupType;
            this._ctrlType = bulkType;
            this._ctsDataType = ctsDataType;
            this._isProtected = isProtected;
            this._tableName = tablename;
            this._columnName = columnname;
            this._sqlDataType = sqldatatype;
            this._columnLength = collength;
            this._columnPrecision = colprecision;
            this._isRequired = required;
            this._trackChanges = trackChanges;
            this._controlName = controlName;
            this._propertyName = propertyName;

            // Runs after the assignments, so it can only raise protection. Item type 1026 or 1211
            // with isProtected false ends up protected, and a true argument is never cleared.
            if (!isProtected)
            {
                if (id == 1026 || id == 1211)
                {
                    this._isProtected = true;
                }
            }
        }

        /// <summary>
        /// Leaves every field at its initializer: empty strings, -1 for lookup and sub type, and 0
        /// or false elsewhere. Copy builds its clone on this constructor.
        /// </summary>
        public SchemaItem() { }

        public SchemaItem(IDataReader dataReader)
        {
            FromDataReader(dataReader);
        }

        /// <summary>
        /// Fills the item from the reader's current row, so the reader must already be positioned
        /// on a row. A null reader returns with nothing changed. Columns missing from the row leave
        /// their fields as they were, so calling this on a filled item overwrites only what the row
        /// supplies.
        /// </summary>
        public void FromDataReader(IDataReader dataReader)
        {
            if (dataReader == null)
                return;

            // Records which column names the row has so each read below can be skipped when its
            // column is absent. The dictionary uses the default case-sensitive comparison, so a
            // column named Label does not match the key label and is skipped.
            Dictionary<string, int> fields = new Dictionary<string, int>(dataReader.FieldCount);

            for (int x = 0; x < dataReader.FieldCount; x++)
            {
                string fieldName = dataReader.GetName(x);

                // When two columns share a name, only the first is recorded. Values are read by
                // name, so the duplicate adds nothing.
                if (!fields.ContainsKey(fieldName))
                {
                    fields.Add(fieldName, x);
                }
            }

            // A type column wins over itemtype, so a row with both ignores itemtype.
            if (fields.ContainsKey("type"))
            {
                _itemtype = MesaUtilsBase.ParseInteger(dataReader["type"], 0);
            }
            else if (fields.ContainsKey("itemtype"))
            {
                _itemtype = MesaUtilsBase.ParseInteger(dataReader["itemtype"], 0);
            }

            if (fields.ContainsKey("label"))
            {
                _label = MesaUtilsBase.ParseString(dataReader["label"]);
            }

            if (fields.ContainsKey("ctsdatatype"))
            {
                _ctsDataType = MesaUtilsBase.ParseString(dataReader["ctsdatatype"]);
            }

            if (fields.ContainsKey("validations"))
            {
                _validations = MesaUtilsBase.ParseInteger(dataReader["validations"], 0);
            }

            // The bulktype column fills the control type, the same field the full constructor
            // fills from its bulkType argument.
            if (fields.ContainsKey("bulktype"))
            {
                _ctrlType = MesaUtilsBase.ParseInteger(dataReader["bulktype"], 0);
            }

            if (fields.ContainsKey("objecttype"))
            {
                _objectType = MesaUtilsBase.ParseInteger(dataReader["objecttype"], 0);
            }

            // The fallback passed here and for subtype is -1, matching those fields' initial
            // values, while the other integer reads pass 0.
            if (fields.ContainsKey("lookuptype"))
            {
                _lookupType = MesaUtilsBase.ParseInteger(dataReader["lookuptype"], -1);
            }

            if (fields.ContainsKey("subtype"))
            {
                _subType = MesaUtilsBase.ParseInteger(dataReader["subtype"], -1);
            }

            if (fields.ContainsKey("protected"))
            {
                _isProtected = MesaUtilsBase.ParseBoolean(dataReader["protected"], false);
            }

            // Must follow both the type and protected reads: a row with type 1211 and protected
            // false still ends up protected. If neither column is present, the check uses the item
            // type the object already had.
            if (!_isProtected)
            {
                if (_itemtype == 1026 || _itemtype == 1211)
                {
                    _isProtected = true;
                }
            }

            if (fields.ContainsKey("tablename"))
            {
                _tableName = MesaUtilsBase.ParseString(dataReader["tablename"]);
            }

            if (fields.ContainsKey("primarycolumn"))
            {
                _primaryColumn = MesaUtilsBase.ParseString(dataReader["primarycolumn"]);
            }

            if (fields.ContainsKey("columnname"))
            {
                _columnName = MesaUtilsBase.ParseString(dataReader["columnname"]);
            }

            if (fields.ContainsKey("sqldatatype"))
            {
                _sqlDataType = MesaUtilsBase.ParseString(dataReader["sqldatatype"]);
            }

            if (fields.ContainsKey("collength"))
            {
                _columnLength = MesaUtilsBase.ParseInteger(dataReader["collength"], 0);
            }

            if (fields.ContainsKey("colprecision"))
            {
                _columnPrecision = MesaUtilsBase.ParseInteger(dataReader["colprecision"], 0);
            }

            if (fields.ContainsKey("required"))
            {
                _isRequired = MesaUtilsBase.ParseBoolean(dataReader["required"], false);
            }

            if (fields.ContainsKey("trackchanges"))
            {
                _trackChanges = MesaUtilsBase.ParseBoolean(dataReader["trackchanges"], false);
            }

            if (fields.ContainsKey("ctrlname"))
            {
                _controlName = MesaUtilsBase.ParseString(dataReader["ctrlname"]);
            }

            if (fields.ContainsKey("propertyname"))
            {
                _propertyName = MesaUtilsBase.ParseString(dataReader["propertyname"]);
            }

            if (fields.ContainsKey("lookupoptions"))
            {
                _lookupOptions = MesaUtilsBase.ParseInteger(dataReader["lookupoptions"], 0);
            }

            // The auto-increment columns set public properties rather than backing fields, and
            // each is read only when its column is present.
            if (fields.ContainsKey("autoincrement"))
            {
                this.AutoIncrement = MesaUtilsBase.ParseBoolean(dataReader["autoincrement"], false);
            }

            if(fields.ContainsKey("autoincrement_amount"))
            {
                this.AutoIncrementAmount = MesaUtilsBase.ParseInteger(dataReader["autoincrement_amount"], 0);
            }

            if (fields.ContainsKey("autoincrement_length"))
            {
                this.AutoIncrementLength = MesaUtilsBase.ParseInteger(dataReader["autoincrement_length"], 0);
            }

            if (fields.ContainsKey("autoincrement_currentmax"))
            {
                this.AutoIncrementCurrMax = MesaUtilsBase.ParseInteger(dataReader["autoincrement_currentmax"], 0);
            }

            if (fields.ContainsKey("autoincrement_lookup"))
            {
                this.AutoIncrementLookup = MesaUtilsBase.ParseInteger(dataReader["autoincrement_lookup"], 0);
            }

            if (fields.ContainsKey("autoincrement_enabledfield"))
            {
                this.AutoIncrementEnabledField = MesaUtilsBase.ParseInteger(dataReader["autoincrement_enabledfield"], 0);
            }
        }

        /// <summary>
        /// Copies the listed fields into a new item from the parameterless constructor, and string
        /// fields share the same references. Lookup options, ObjectPluralName, ObjectSingularName,
        /// FormulaId and TaggingType are not in the list, so the copy holds 0, null, null, 0 and 0
        /// for them. The protection rule is not rerun, but the copied flag already reflects it.
        /// </summary>
        public SchemaItem Copy()
        {
            return new SchemaItem()
            {
                _columnLength = this._columnLength,
                _columnName = this._columnName,
                _columnPrecision = this._columnPrecision,
                _ctrlType = this._ctrlType,
                _ctsDataType = this._ctsDataType,
                _itemtype = this._itemtype,
                _isProtected = this._isProtected,
                _isRequired = this._isRequired,
                _trackChanges = this._trackChanges,
                _label = this._label,
                _lookupType = this._lookupType,
                _objectType = this._objectType,
                _sqlDataType = this._sqlDataType,
                _subType = this._subType,
                _tableName = this._tableName,
                _primaryColumn = this._primaryColumn,
                _validations = this._validations,
                _controlName = this._controlName,
                _propertyName = this._propertyName,
                AutoIncrement = this.AutoIncrement,
                AutoIncrementAmount = this.AutoIncrementAmount,
                AutoIncrementCurrMax = this.AutoIncrementCurrMax,
                AutoIncrementLength = this.AutoIncrementLength,
                AutoIncrementLookup = this.AutoIncrementLookup,
                AutoIncrementEnabledField = this.AutoIncrementEnabledField,
            };
        }

        public int ItemType { get { return _itemtype; } }

        public string Label { get { return _label; } set { _label = value; } }

        public int ObjectType { get { return _objectType; } }

        public int LookupType { get { return _lookupType; } }

        /// <summary>
        /// The getter returns the stored flags only when the control type is 3; for example, stored
        /// flags of 8 with control type 2 read as 0. The setter stores any negative value as 0.
        /// </summary>
        public int LookupOptions
        {
            get
            {
                if(this._ctrlType != 3)
                {
                    return 0;
                }

                return this._lookupOptions;
            }

            set
            {
                if(value < 0)
                {
                    this._lookupOptions = 0;
                    return;
                }

                this._lookupOptions = value;
            }
        }

        public bool AutoIncrement { get; set; }

        public int AutoIncrementLength { get; set; }

        public int AutoIncrementCurrMax { get; set; }

        public int AutoIncrementLookup { get; set; }
        public int AutoIncrementAmount { get; set; }
        public int AutoIncrementEnabledField { get; set; }

        public int SubType { get { return _subType; } }

        public int Validations { get { return _validations; } }

        public int CtrlType { get { return _ctrlType; } }

        public string CtsDataType { get { return _ctsDataType; } }

        public bool IsProtected { get { return _isProtected; } set { _isProtected = value; } }

        public string TableName { get { return _tableName; } }

        public string PrimaryColumn { get { return _primaryColumn; } }

        public string ColumnName { get { return _columnName; } set { _columnName = value; } }

        public string SqlDataType { get { return _sqlDataType; } }

        public int ColumnLength { get { return _columnLength; } }

        public int ColumnPrecision { get { return _columnPrecision; } }

        public bool IsRequired { get { return _isRequired; } set { _isRequired = value; } }

        public bool TrackChanges { get { return this._trackChanges; } set { this._trackChanges = value; } }

        public string ControlName { get { return _controlName; } }

        public string PropertyName { get { return _propertyName; } }

        public string ObjectPluralName { get; set; }

        public string ObjectSingularName { get; set; }

        /// <summary>
        /// FormulaId and TaggingType have private setters and nothing in this class assigns them,
        /// so they read 0 unless set by other means.
        /// </summary>
        public int FormulaId { get; private set; }

        public int TaggingType { get; private set; }

        /// <summary>
        /// Resolves the stored CTS type name through MesaUtilsBase.GetType, and IsNumeric depends
        /// on the result.
        /// </summary>
        public Type GetCtsType()
        {
            return MesaUtilsBase.GetType(this._ctsDataType);
        }

        /// <summary>
        /// Parses the stored SQL type name into SqlDbType, passing NVarChar as the fallback value.
        /// </summary>
        public SqlDbType GetSqlDataType()
        {
            return MesaUtilsBase.ParseEnumerator<SqlDbType>(this._sqlDataType, SqlDbType.NVarChar);
        }

        public override string ToString()
        {
            return this._label;
        }

        /// <summary>
        /// Tracing the code: nvarchar with length 50 gives nvarchar(50), a length of 0 or -1 gives
        /// plain nvarchar, and an empty type name gives an empty string. Precision is never added,
        /// so decimal with length 18 and precision 2 gives decimal(18).
        /// </summary>
        public string GetSqlTypeString()
        {
            if (!string.IsNullOrEmpty(_sqlDataType))
            {
                if (_columnLength > 0)
                {
                    return string.Format("{0}({1})", _sqlDataType, _columnLength);
                }
                else
                {
                    return string.Format("{0}", _sqlDataType);
                }
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Each of the five lookup tests needs control type 3 and a lookup type above 0, then
        /// checks one flag in LookupOptions through MesaUtilsBase.EnumHasSetting. For example,
        /// control type 3, lookup type 12 and Hierarchy set gives true, while the same item with
        /// lookup type -1 gives false.
        /// </summary>
        public bool IsHierarchyLookup()
        {
            return this._ctrlType == 3 && this._lookupType > 0 && MesaUtilsBase.EnumHasSetting<LookupOptions>(this.LookupOptions, MesaUtilities.LookupOptions.Hierarchy);
        }

        public bool IsAutoLinkLookup()
        {
            return this._ctrlType == 3 && this._lookupType > 0 && MesaUtilsBase.EnumHasSetting<LookupOptions>(this.LookupOptions, MesaUtilities.LookupOptions.AutoLink);
        }

        public bool IsAutoUnLinkLookup()
        {
            return this._ctrlType == 3 && this._lookupType > 0 && MesaUtilsBase.EnumHasSetting<LookupOptions>(this.LookupOptions, MesaUtilities.LookupOptions.AutoUnLink);
        }

        public bool IsPopulateOnLink()
        {
            return this._ctrlType == 3 && this._lookupType > 0 && MesaUtilsBase.EnumHasSetting<LookupOptions>(this.LookupOptions, MesaUtilities.LookupOptions.PopulateOnLink);
        }

        public bool IsPopulateAndReplace()
        {
            return this._ctrlType == 3 && this._lookupType > 0 && MesaUtilsBase.EnumHasSetting<LookupOptions>(this.LookupOptions, MesaUtilities.LookupOptions.PopulateAndReplace);
        }

        /// <summary>
        /// Resolves the CTS type first, so the answer depends on the stored name resolving to one
        /// of the four accepted types.
        /// </summary>
        public bool IsNumeric()
        {
            return IsNumeric(this.GetCtsType());
        }

        /// <summary>
        /// True only for decimal, int, double and long. Float, short, byte and a null type all give
        /// false.
        /// </summary>
        public static bool IsNumeric(Type ctsType)
        {
            return ctsType == typeof(decimal) || ctsType == typeof(int) || ctsType == typeof(double) || ctsType == typeof(long);
        }

        #region IEquatable<SchemaItem> Members

        /// <summary>
        /// Two items are equal when their object type and item type match, whatever their labels or
        /// column details. List Contains, IndexOf and Remove use this test.
        /// </summary>
        public bool Equals(SchemaItem other)
        {
            if (other == null)
                return false;

            return (this.ObjectType == other.ObjectType &&
                    this.ItemType == other.ItemType);
        }

        #endregion
    }
}
