/*
 * Models the fields, operators and conditions of a data-view search and turns them into
 * comma-separated argument strings. A Field is built either from an object type and item type or
 * from a DataRow. From those it derives an id, a search chain built from its tree chain, display
 * labels, a data type and top-level lookup properties. A Condition joins a Field, an Operator and
 * up to three values, escapes and expands them, and writes them out in query or stored-query form.
 * Commas inside a value are sent as %2C so each value stays one field. ExprEvalOperator ranks AND,
 * OR and an opening parenthesis by weight.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Xml.Serialization;

using MesaUtilities;

namespace FindObject
{
	/// <summary>
	/// Summary description for Field.
	/// </summary>
	[Serializable]
	public class Field: IComparable
	{
		/// <summary>
		/// ToDataViewArgs writes 0 for Delete and 1 for every other state.
		/// </summary>
		public enum EditingState
		{
			UnChanged= 0,
			Create= 1,
			Update= 2,
			Delete= 3
		};

		/// <summary>
		/// One shared default instance: its ids are 0 or -1, and its id and chains are empty.
		/// Setting its properties changes it for every holder.
		/// </summary>
		public static readonly Field Empty = new Field();	
	
		/// <summary>
		/// Built only by UpdateFieldId, as "[objecttype],item" or "[objecttype],parent,item". The
		/// ObjectType, ParentItem and ItemType setters rebuild it.
		/// </summary>
		private string _fieldId= string.Empty;

		private bool _selected;
		private int _position = 0;

		private string _displayAs = null;
		/// <summary>
		/// Keeps the value read from the row, so GetOrgDisplayAs still returns it after DisplayAs
		/// is changed.
		/// </summary>
		private string _orgDisplayAs = null;

		private int _objecttype;
		private int _nodeobjecttype;
		private int _fieldobjecttype;
		private int _lookupType;
		private int _itemCtrlType;
		private DataType _dataType= null;

		private Field.EditingState _editingState= Field.EditingState.UnChanged;
		
		/// <summary>
		/// These stay -1 unless SetTopLevelProperties runs, and only the DataRow constructor calls
		/// it.
		/// </summary>
		private int _topLevelCtrlType= -1;
		private int _topLevelLookupType= -1;
		private int _topLevelParentItem= -1;

		// Fields extracted from the tree chain
		private string _schemaLabel = string.Empty;
		private string _fullLabel = string.Empty;
		private string _chain = string.Empty;
		/// <summary>
		/// Comma-separated path: bracketed items such as "[5]" are object types and plain items are
		/// item ids. _chain is derived from it by BuildSearchChain.
		/// </summary>
		private string _treeChain = string.Empty;

		/// <summary>
		/// -1 means the field has no parent item. UpdateFieldId, SimpleFieldID and BuildSearchChain
		/// each switch format on it.
		/// </summary>
		private int _fieldparentitem = -1;
		private int _fielditemtype = -1;
		private int _subType = -1;
		
		private bool _bDouble = false;
		private bool _bInteger = false;
		private bool _bDecimal = false;

		public Field()
		{
		}

		/// <summary>
		/// The data type comes from the static GetType. For example, an _integer item with a
		/// positive object type gives typeof(int), whose name "Int32" sets _bInteger.
		/// </summary>
		public Field(int objectType, int itemType):this(objectType, itemType, GetType(objectType, itemType))
		{
		}
		public Field(int objectType):this(objectType, (int) Mesa.EItemType._itemtype)
		{
		}

		/// <summary>
		/// _objecttype stays 0 here and _fieldparentitem stays -1. For objectType 5, the tree chain
		/// is "[5]", BuildSearchChain pops that single item to give an empty _chain, and the id is
		/// "[5],itemType".
		/// </summary>
		public Field(int objectType, int itemType, Type dataType)
		{
			_nodeobjecttype = objectType;
			_fieldobjecttype = objectType;
			_fielditemtype = itemType;

			// Generate the TreeChain
			_treeChain = string.Format("[{0}]", _fieldobjecttype);

			// SetLabel runs while _displayAs is still null, so both labels come out empty.
			_chain = BuildSearchChain();
			SetLabel();

			SchemaItem schemaItem = new SchemaItem();
			if(schemaItem != null)
			{
				_itemCtrlType = schemaItem.CtrlType;
				_lookupType = schemaItem.LookupType;
			}
			// Must follow the _itemCtrlType assignment, because SetDataType switches to the lookup
			// type when the control type is _object.
			SetDataType(dataType);

			// Combine the parents item type
			UpdateFieldId();
		}


		/// <summary>
		/// A column missing from the row reads as -1 through helperGetValue. A null row leaves the
		/// field at its defaults.
		/// </summary>
		public Field(DataRow data)
		{
			if(data != null)
			{
				// SET DISPLAY AS FIRST!!!!
				if(data.Table.Columns.Contains("displayas"))
				{
					_displayAs = MesaUtilsBase.ParseString(data["displayas"]);
					_orgDisplayAs = _displayAs;	
				}

				_objecttype = helperGetValue(data, "objecttype");
				_fieldobjecttype = helperGetValue(data, "fieldobjecttype");
				_fieldparentitem = helperGetValue(data, "fieldparentitem");
				_fielditemtype = helperGetValue(data, "fielditemtype");

				// Generate the field Id
				UpdateFieldId();
				// Needs _fieldparentitem and _fieldobjecttype already set, since it falls back on
				// them.
				SetNodeObjectType(data);
				SetLookupType(data);
				// The control type must be known before SetDataType and SetTopLevelProperties,
				// which both branch on it.
				SetItemCtrlType(data);
				// BuildSearchChain reads _fieldparentitem, so the chain is built only after the
				// ids.
				SetChain(data);					
				_selected = MesaUtilsBase.ParseBoolean(helperGetValue(data, "selected"), false);

				SetLabel();

				// The column holds a type name such as "Int32" or "DateTime". Without it, the type
				// is derived from ObjectType and ItemType.
				if(data.Table.Columns.Contains("datatype"))
				{
					SetDataType(MesaUtilsBase.ParseString(data["datatype"]));
				}
				else
				{
					SetDataType();
				}
				
				// Set the Top Level properties
				SetTopLevelProperties();
			}
		}

		#region Properties
		/// <summary>
		/// Combines id and search chain with ';'. For example, "[5],7;" when the chain is empty.
		/// </summary>
		public string Key
		{
			get
			{
				return string.Format("{0};{1}", _fieldId, _chain);
			}
		}

		public string FieldId
		{
			get
			{
				return _fieldId;
			}
		}

		public Field.EditingState EditorState
		{
			get
			{
				return _editingState;
			}
			set
			{
				_editingState= value;
			}
		}

		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				_selected = value;
			}
		}

		public int Position
		{
			get
			{
				return _position;
			}
			set
			{
				_position = value;
			}
		}

		/// <summary>
		/// Tree chain plus item type, for example "[5],7". Equals and != compare only this value.
		/// </summary>
		public string FullFieldId
		{
			get
			{
				return string.Format("{0},{1}", _treeChain, _fielditemtype);
			}
		}
		/// <summary>
		/// Gives "objtype:item", or for a lookup "toplookup:item,objtype:parent". Then the chain
		/// items follow in reverse order, with each "a:b" swapped to "b:a". Example: object type 5,
		/// item 7 and chain "[3],12:3" give "5:7,3:12,[3]".
		/// </summary>
		public string SimpleFieldID
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				
				if(_fieldparentitem != -1)
				{
					sb.AppendFormat("{0}:{1}", _topLevelLookupType, _fielditemtype);
					sb.AppendFormat(",{0}:{1}", _fieldobjecttype, _fieldparentitem);
				}
				else
				{
					sb.AppendFormat("{0}:{1}", _fieldobjecttype, _fielditemtype);
				}
				
				if(_chain.Length > 0)
				{
					StringBuilder sbChain = new StringBuilder();
					string[] items = _chain.Split(new char[] {','});
					foreach(string item in items)
					{
						if(sbChain.Length > 0)
							sbChain.Append(",");

						// Bracketed items are kept as they are. Plain items without exactly one
						// ':' are dropped.
						if(item.StartsWith("["))
						{
							sbChain.Append(item);
						}
						else
						{
							string[] ids = item.Split(new char[] {':'});
							if(ids.Length == 2)
								sbChain.AppendFormat("{0}:{1}", ids[1], ids[0]);
						}
					}

					if(sbChain.Length > 0)
					{
						string[] ids = sbChain.ToString().Split(new char[] {','});
						// The builder is cleared and refilled in reverse. Each entry gets a
						// leading comma so it can be appended straight after sb.
						sbChain.Length = 0;
						for(int x=ids.Length-1; x >=0; x--)
						{
							sbChain.AppendFormat(",{0}", ids[x]);
						}
						sb.Append(sbChain);
					}
				}
				return sb.ToString();
			}
		}
	
		public int TopObjectType
		{
			get
			{
				return _objecttype;
			}
		}

		public string TreeChain
		{
			get
			{
				return _treeChain;
			}
			// Rebuilds the search chain but not the id or the labels.
			set
			{
				_treeChain= value;
				_chain= BuildSearchChain();
			}
		}

		public int ObjectType
		{
			get
			{
				return _fieldobjecttype;
			}
			set
			{
				_fieldobjecttype= value;
				UpdateFieldId();
			}
		}

		public int ParentItem
		{
			get
			{
				return _fieldparentitem;
			}
			// The id is rebuilt but _chain is not, although BuildSearchChain depends on the parent
			// item. ToReportingArgs rebuilds the chain before using it.
			set
			{
				_fieldparentitem= value;
				UpdateFieldId();
			}
		}

		public int ItemType
		{
			get
			{
				return _fielditemtype;
			}
			set
			{
				_fielditemtype= value;
				UpdateFieldId();
			}
		}

		public int NodeObjectType
		{
			get
			{
				return _nodeobjecttype;
			}
			set
			{
				_nodeobjecttype= value;
			}
		}

		public int TopLevelCtrlType
		{
			get
			{
				return _topLevelCtrlType;
			}
		}

		public int TopLevelLookupType
		{
			get
			{
				return _topLevelLookupType;
			}
		}

		public int TopLevelParentItem
		{
			get
			{
				return _topLevelParentItem;
			}
		}
		
		public string Chain
		{
			get
			{
				return _chain;
			}
			// A value set here is replaced the next time TreeChain is set or ToReportingArgs runs.
			set
			{
				_chain = value;
			}
		}

		public int LookupType
		{
			get
			{
				return _lookupType;
			}
		}

		public int CtrlType
		{
			get
			{
				return _itemCtrlType;
			}
		}

		public int SubType
		{
			get
			{
				return _subType;
			}
		}

		public DataType DataType
		{
			get
			{
				return _dataType;
			}
		}

		/// <summary>
		/// Holds the display name as of the last SetLabel call. Setting DisplayAs does not refresh
		/// it.
		/// </summary>
		public string Label
		{
			get
			{
				return _schemaLabel;
			}
		}

		public string FullLabel
		{
			get
			{
				return _fullLabel;
			}
		}

		public string DisplayAs
		{
			set
			{
				_displayAs= value;
			}

			get
			{
				return _displayAs;
			}
		}

		public Field Self
		{
			get
			{
				return this;
		}
		}

		#endregion
	
		#region Public Methods
		public bool IsDouble()
		{
			return _bDouble;
		}

		public bool IsInteger()
		{
			return _bInteger;
		}

		public bool IsDecimal()
		{
			return _bDecimal;
		}

		/// <summary>
		/// True when any one of the three flags set by SetDataType(string) is set.
		/// </summary>
		public bool IsNumeric()
		{
			return (_bDecimal || _bDouble || _bInteger);
		}

		public bool IsDateWithTime()
		{
			return false;
		}
		#endregion

		#region Override/Helpers
		/// <summary>
		/// Two nulls are equal and one null is unequal. Otherwise the result comes from Equals,
		/// which compares FullFieldId.
		/// </summary>
		public static bool operator == (Field lhs, Field rhs)
		{
			if (((object)lhs) == null)
			{
				return (((object)rhs) == null);
			}

			if (((object)rhs) == null)
			{
				return (((object)lhs) == null);
			}

			return lhs.Equals(rhs);
		}

		/// <summary>
		/// Requires the exact same runtime type. Two fields with the same tree chain and item type
		/// are equal even if their parent items differ.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || this.GetType() != obj.GetType())
			{
				return false;
			}

			return (this.FullFieldId == ((Field) obj).FullFieldId);
		}

		/// <summary>
		/// Mirrors ==: a null on only one side is unequal, and otherwise FullFieldId is compared.
		/// </summary>
		public static bool operator != (Field lhs, Field rhs)
		{
			if (((object)lhs) == null)
			{
				return (((object)rhs) != null);
			}

			if (((object)rhs) == null)
			{
				return (((object)lhs) != null);
			}
			return (lhs.FullFieldId != rhs.FullFieldId);
		}

		public override int GetHashCode()
		{			
			return base.GetHashCode();
		}

		#region IComparable Interface

		/// <summary>
		/// Orders by ToString(). Names that start with '[' sort after all others, and names within
		/// each group use string.CompareTo. A null or non-Field argument throws ArgumentException.
		/// </summary>
		public int CompareTo(object obj)
		{
			if(obj  is Field)
			{
				string myName = this.ToString();
				string itemName = ((Field) obj).ToString();
				if(myName.Length > 0 && myName[0] == '[' && itemName.Length > 0 && itemName[0] == '[')
				{
					return myName.CompareTo(itemName);
				}
				else if(myName.Length > 0 && myName[0] == '[')
				{
					return 1;
				}
				else if(itemName.Length > 0 && itemName[0] == '[')
				{
					return -1;
				}
				
				return myName.CompareTo(itemName);
			}
			else
			{
				throw new ArgumentException("Object is not a Field");
			}
		}
		#endregion

		public string GetOrgDisplayAs()
		{
			return _orgDisplayAs;
		}

		/// <summary>
		/// Prefers a non-empty DisplayAs, then the full label, otherwise an empty string.
		/// </summary>
		public override string ToString()
		{
			if(string.IsNullOrEmpty(_displayAs) == false)
			{
				return _displayAs;
			}
			if(_fullLabel != null)
			{
				return _fullLabel;
			}
			return string.Empty;
		}

		#region String creators
		/// <summary>
		/// Four fields: tree chain, object type, parent item and item type. Commas in the chain
		/// become %2C so it stays one field, for example "[5]%2C12,5,-1,7".
		/// </summary>
		public string FullFieldIdToCSV()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("{0},{1},{2},{3}", _treeChain.Replace(",", "%2C"), _fieldobjecttype, 
				_fieldparentitem, _fielditemtype);

			return sb.ToString();
		}

		public string ToArgs()
		{
			return _fieldId.Replace(",", "%2C");
		}
		
		/// <summary>
		/// The chain is rebuilt first so it reflects the current tree chain and parent item. It is
		/// appended without escaping, so its items become extra fields, for example "5,-1,7" when
		/// the chain is empty.
		/// </summary>
		public string ToReportingArgs()
		{
			StringBuilder sb = new StringBuilder();

			sb.AppendFormat("{0},{1},{2}", ObjectType, ParentItem, ItemType);
			
			_chain= BuildSearchChain();
			if(Chain.Length > 0)
			{
				sb.AppendFormat(",{0}", Chain);
			}
			
			return sb.ToString();
		}

		/// <summary>
		/// Seven fields. The tree chain and display name are %2C-escaped, a null display name
		/// becomes empty, and the last field is 0 for a deleted field and 1 otherwise.
		/// </summary>
		public string ToDataViewArgs()
		{
			return string.Format("{0},{1},{2},{3},{4},{5},{6}", 
					_nodeobjecttype, 
					_fieldobjecttype, 
					_fieldparentitem, 
					_fielditemtype,
					_treeChain.Replace(",", "%2C"), 
					(_displayAs ?? string.Empty).Replace(",", "%2C"),
					EditorState == EditingState.Delete ? 0 : 1);
		}
		#endregion
		
		public bool IsObjectField()
		{								// If it's an item or an Alias for it
			// True for _itemtype itself, or for any item type in the inclusive range
			// _itemtype_exists through _itemtype_like.
			return ((_fielditemtype == (int)Mesa.EItemType._itemtype)
							|| (_fielditemtype >= (int)Mesa.EItemType._itemtype_exists && _fielditemtype <= (int)Mesa.EItemType._itemtype_like));
		}
		/// <summary>
		/// Order matters: the old node object type is copied into the field object type before
		/// being replaced by the argument. The field id is not rebuilt.
		/// </summary>
		public void SetAsEmptyMarker(int nodeobjecttype)
		{
			_fieldobjecttype = _nodeobjecttype;
			_chain = string.Empty;
			_nodeobjecttype = nodeobjecttype;
			_fielditemtype = -1;
			_subType= -1;
		}

		/// <summary>
		/// Scans back to the last bracketed item and parses it, returning -1 if there is none. Each
		/// plain item after it replaces the result with a SchemaItem's LookupType. So "[5]" gives
		/// 5, and "12,7" gives -1.
		/// </summary>
		public static int GetFieldNodeObjectType(string treeChain)
		{
			int baseObjectType = -1;
			int lookObjectType= -1;
			string[] items = treeChain.Split(new char[] {','});
			int x;
			for(x=items.Length-1; x >=0; x--)
			{
				if(items[x].StartsWith("["))
				{
					break;
				}
			}
			
			if(x<0) 
				return -1;

			// The post-increment moves the loop start past the bracketed item just parsed.
			baseObjectType = MesaUtilsBase.ParseInteger(helperRemoveBrakets(items[x++]), -1);
			for(; x < items.Length; x++)
			{
				lookObjectType= MesaUtilsBase.ParseInteger(items[x], -1);
				SchemaItem schemaItem = new SchemaItem();
				if(schemaItem != null)
				{
					baseObjectType = schemaItem.LookupType;
				}
			}
			return baseObjectType;			
		}
	
		/// <summary>
		/// True for four control types; IsLookup accepts only _object.
		/// </summary>
		public bool IsForeignKey()
		{
			return ((_itemCtrlType == (int)Mesa.EItemCtrlType._object 
				|| _itemCtrlType == (int)Mesa.EItemCtrlType._edit_popup 
				|| _itemCtrlType== (int)Mesa.EItemCtrlType._text_wrap_popup)
				|| _itemCtrlType== (int)Mesa.EItemCtrlType._code_to_text);
		}

		public bool IsLookup()
		{
			return (_itemCtrlType == (int)Mesa.EItemCtrlType._object);
		}
		#endregion

		#region Private Members

		/// <summary>
		/// Tested in order: an object field wins over a lookup, and a lookup wins over differing
		/// node and field object types (extended). Anything else is a node.
		/// </summary>
		private int FieldType
		{
			get
			{
				if(IsObjectField())
				{
					return (int) DataviewFieldType.field_Field;
				}
				else if(IsLookup())
				{
					return (int) DataviewFieldType.field_LookupField;
				}
				else if(_nodeobjecttype != _fieldobjecttype)
				{
					return (int) DataviewFieldType.field_ExtendedField;
				}
				
				return (int) DataviewFieldType.field_Node;
			}
		}

		/// <summary>
		/// Drops the last comma item: "[5],12" gives "[5]", and a single item gives "".
		/// </summary>
		private string PopLastFromTreeChain(string treeChain)
		{
			string[] items = treeChain.Split(new char[] {','});
			StringBuilder retVal = new StringBuilder();
			for(int i=0; i <items.Length-1; i++)
			{
				string item = items[i];
				if(retVal.Length > 0)
				{
					retVal.AppendFormat(",{0}", item);
				}
				else
				{
					retVal.AppendFormat("{0}", item);
				}
			}
			return retVal.ToString();
		}

		/// <summary>
		/// Walks from the end and drops any bracketed item that directly precedes a plain item. The
		/// stack enumerates in the original order. Example: "[5],12:5,[3],8:3" gives "12:5,8:3",
		/// and "[5],[3],8:3" gives "[5],8:3".
		/// </summary>
		private string PackLookupChain(string chain)
		{
			bool prevWasObjectType= false;
			string[] items= chain.Split(new char[] {','});
			Stack stack= new Stack();

			for(int i= items.Length-1; i >=0; i--)
			{
				string item= items[i];
				bool bIsObjectType= item.StartsWith("[");
				
				if(prevWasObjectType && bIsObjectType)
				{
					prevWasObjectType= false;
				}
				else
				{
					if(!bIsObjectType)
					{
						prevWasObjectType= true;
					}
					
					stack.Push(item);
				}
			}

			StringBuilder sb= new StringBuilder();

			foreach(string item in stack)
			{
				if(sb.Length > 0)
				{
					sb.AppendFormat(",{0}", item);
				}
				else
				{
					sb.AppendFormat("{0}", item);
				}
			}
		
			return sb.ToString();
		}

		/// <summary>
		/// Tags each plain item with the current object type as "item:type"; plain items before any
		/// bracket stay untagged. The result is packed, and then its last item is popped unless
		/// there is no parent item and it does not start with a bracket. Tree "[5],12" gives "12:5"
		/// with no parent and "" with one.
		/// </summary>
		private string BuildSearchChain()
		{
			string chain= _treeChain;
			string[] items = _treeChain.Split(new char[] {','});
			int currentLookup = -1;

			StringBuilder sb = new StringBuilder();
			for(int x= 0; x < items.Length; x++)
			{
				string item = items[x];
				bool bIsObjectType= item.StartsWith("[");
				if(bIsObjectType)
				{
					currentLookup = MesaUtilsBase.ParseInteger(item.Replace("[", "").Replace("]", ""), -1);
				}
				else if(currentLookup != -1)
				{
					int id = MesaUtilsBase.ParseInteger(item, -1);
					item = string.Format("{0}:{1}", item, currentLookup);
					SchemaItem schemaItem = new SchemaItem();
					if(schemaItem != null)
					{
						// After a plain item, the object type used for tagging the next item
						// becomes this SchemaItem's LookupType.
						currentLookup = schemaItem.LookupType;
					}
				}
				
				if(sb.Length > 0)
				{
					sb.AppendFormat(",{0}", item);
				}
				else
				{
					sb.AppendFormat("{0}", item);
				}
			}

			chain= PackLookupChain(sb.ToString());
			items = chain.Split(new char[] {','});
			
			if(_fieldparentitem == -1 && items[0].StartsWith("[") == false)
			{
				return chain;
			}

			return PopLastFromTreeChain(chain);
		}
		
		/// <summary>
		/// Returns the last item parsed as an integer, or -1 when the chain has fewer than two
		/// items.
		/// </summary>
		private int GetFieldNodeItemType()
		{
			string[] items = _treeChain.Split(new char[] {','});
			int x= items.Length-1;
			if(x > 0)
			{
				return MesaUtilsBase.ParseInteger(items[x], -1);
			}
				return -1;
		}

		/// <summary>
		/// Called whenever one of the three ids changes, so that FieldId, Key and ToArgs stay in
		/// step.
		/// </summary>
		private void UpdateFieldId()
		{
			// If the field has a Parent Item, then it's a lookup field
			if(_fieldparentitem != -1)
			{ // [classstudentlookup],221287361,1026
				_fieldId = string.Format("[{0}],{1},{2}", 
					_fieldobjecttype, _fieldparentitem, _fielditemtype);
			}
			else
			{ // [students],1026
				_fieldId = string.Format("[{0}],{1}", _fieldobjecttype, _fielditemtype);
			}
		}

		private bool IsExtendedField()
		{
			// True only when there is no lookup type and the node object type differs from the
			// field object type and is _extendedschema.
			return (_lookupType == -1 && _nodeobjecttype != _fieldobjecttype 
				&& _nodeobjecttype == (int)Mesa.EObjectType._extendedschema);
		}

		/// <summary>
		/// The value comes from the row column if present. Otherwise a lookup field takes the
		/// object type from a SchemaItem, and any other field uses its own field object type.
		/// </summary>
		private void SetNodeObjectType(DataRow data)
		{
			_nodeobjecttype = helperGetValue(data, "nodeobjecttype");
			if(_nodeobjecttype == -1)
			{
				// Not in the DataRow
				if(_fieldparentitem != -1)
				{
					// It's a Lookup Field
					SchemaItem schemaItem = new SchemaItem();
					if(schemaItem != null)
					{
						_nodeobjecttype = schemaItem.ObjectType;
					}
				}
				else
				{
					_nodeobjecttype = _fieldobjecttype;
				}
			}
		}
		
		/// <summary>
		/// The row column takes precedence, and a SchemaItem's LookupType is used only when the
		/// column gave -1.
		/// </summary>
		private void SetLookupType(DataRow data)
		{
			_lookupType = helperGetValue(data, "lookuptype");
			if(_lookupType == -1)
			{
				SchemaItem schemaItem = new SchemaItem();
				if(schemaItem != null)
				{
					_lookupType = schemaItem.LookupType;
				}
			}
		}

		/// <summary>
		/// Same fallback scheme as SetLookupType, applied to the control type.
		/// </summary>
		private void SetItemCtrlType(DataRow data)
		{
			_itemCtrlType = helperGetValue(data, "ctrltype");
			if(_itemCtrlType == -1)
			{
				SchemaItem schemaItem = new SchemaItem();
				if(schemaItem != null)
				{
					_itemCtrlType = schemaItem.CtrlType;
				}
			}
		}

		/// <summary>
		/// Example: control type _edit_popup, no parent item, item 7 and lookup type -1 give a
		/// top-level parent item of 7 and a top-level lookup type of _extendedschema. Other control
		/// types keep the raw values.
		/// </summary>
		private void SetTopLevelProperties()
		{
			_topLevelParentItem = _fieldparentitem;
			if(_topLevelParentItem <= 0)
			{
				switch((Mesa.EItemCtrlType)_itemCtrlType)
				{
					case Mesa.EItemCtrlType._edit_popup:
					case Mesa.EItemCtrlType._text_wrap_popup:
					case Mesa.EItemCtrlType._code_to_text:
						_topLevelParentItem = _fielditemtype;
						break;
				}
			}

			_topLevelCtrlType = _itemCtrlType;
			
			_topLevelLookupType = _lookupType;
			if(_topLevelLookupType <= 0)
			{
				switch ((Mesa.EItemCtrlType) _topLevelCtrlType)
				{
					case Mesa.EItemCtrlType._edit_popup:
						_topLevelLookupType = (int) Mesa.EObjectType._extendedschema;
						break;
					case Mesa.EItemCtrlType._text_wrap_popup:
						_topLevelLookupType = (int) Mesa.EObjectType._schedule;
						break;
					case Mesa.EItemCtrlType._code_to_text:
						_topLevelLookupType = (int) Mesa.EObjectType._activity;
						break;
				}
			}
		}

		/// <summary>
		/// Without a treechain column, both the tree chain and the search chain end up empty.
		/// </summary>
		private void SetChain(DataRow data)
		{
			_treeChain = string.Empty;
			if(data.Table.Columns.Contains("treechain"))
			{
				_treeChain = MesaUtilsBase.ParseString(data["treechain"]);
			}
			_chain = BuildSearchChain();
		}
		
		private string GetLabelChainText()
		{
			if(string.IsNullOrEmpty(_treeChain))
				return string.Empty;
			
			StringBuilder sb = new StringBuilder();
			string[] items= _treeChain.Split(new char[] {','});
			if(items.Length < 2)
				return string.Empty;
			
			SchemaItem schemaItem;
			int objecttype= MesaUtilsBase.ParseInteger(items[0].Replace("[", "").Replace("]", ""), -1);
			for(int i=1; i < items.Length; i++)
			{
				string item= items[i];
				if(item.StartsWith("["))
				{
					string searchString= item;
					searchString= item.Replace("[", "").Replace("]", "");
					objecttype= MesaUtilsBase.ParseInteger(searchString, -1);
				}
				else
				{
					int searchid= MesaUtilsBase.ParseInteger(item, -1);
					schemaItem = new SchemaItem();
					if(schemaItem != null)
					{
						objecttype= schemaItem.LookupType;
					}
				}
			}
			return sb.ToString();
		}

		#region SetLable

		/// <summary>
		/// Full label equals the label unless both the display name and the tree chain are
		/// non-empty, in which case the chain text is prefixed.
		/// </summary>
		public void SetLabel()
		{
			// The client keeps no schema labels here: the field is labelled by the name it is displayed as.
			_schemaLabel = _displayAs ?? string.Empty;
			_fullLabel = _schemaLabel;
			if(!string.IsNullOrEmpty(_schemaLabel) && _treeChain != string.Empty)
			{
				_fullLabel = string.Format("{0}{1}", GetLabelChainText(), _schemaLabel);
			}
		}

		#endregion

		#region Static Members
		/// <summary>
		/// Returns string unless both ids are positive. Listed item types map to int or DateTime;
		/// others are asked of the schema, and a null answer falls back to string.
		/// </summary>
		private static Type GetType(int objectType, int itemType)
		{
			Type retVal= typeof(string);
		
			if(objectType > 0 && itemType > 0)
			{
	
				switch((Mesa.EItemType)itemType)
				{ // int
					case Mesa.EItemType._admissionnumber:
					case Mesa.EItemType._bit_on_off:
					case Mesa.EItemType._integer:
						retVal = typeof(int);
						break;
					case Mesa.EItemType._date_marking:
					case Mesa.EItemType._datewithtime:
						retVal = typeof(DateTime);
						break;					
					default:
						retVal = Mesa.MesaSchema.Instance.ItemCtsTypeGet(objectType, itemType);
						break;
				}
			}
			
			if(retVal == null)
				retVal = typeof(string);

			return retVal;
		}
		#endregion

		private static string helperRemoveBrakets(string value)
		{
			return value.Replace("[", "").Replace("]", "");
		}
		/// <summary>
		/// -1 serves as the "absent" value: it is returned for a missing column and used as the
		/// parse fallback.
		/// </summary>
		private int helperGetValue(DataRow dataRow, string columnName)
		{
			int retVal = -1;
			if(dataRow.Table.Columns.Contains(columnName))
			{
				retVal = MesaUtilsBase.ParseInteger(dataRow[columnName], -1);
			}
			return retVal;
		}

		private void SetDataType()
		{
			SetDataType(GetType(ObjectType, ItemType));
		}

		/// <summary>
		/// Passes the CLR type name, such as "Int32" or "DateTime", to the string overload.
		/// </summary>
		private void SetDataType(Type dataType)
		{
			SetDataType(dataType.Name);
		}

		/// <summary>
		/// Compared lowercased. Numeric names set a numeric flag but still use the string data
		/// type, and an _object control type then overrides the result with the lookup type.
		/// </summary>
		private void SetDataType(string dataType)
		{
			switch (dataType.ToLower())
			{
				case "datetime":
					_dataType= DataTypeDate.Singleton;
					break;
				case "boolean":
					_dataType= DataTypeBoolean.Singleton;
					break;
				case "double":
					_bDouble = true;
					_dataType= DataTypeString.Singleton;
					break;
				case "int64":
				case "int32":
				case "integer":
					_bInteger = true;
					_dataType= DataTypeString.Singleton;
					break;
				case "decimal":
					_bDecimal = true;
					_dataType= DataTypeString.Singleton;
					break;
				default:
					_dataType= DataTypeString.Singleton;
					break;
			}

			if(_itemCtrlType == (int) Mesa.EItemCtrlType._object)
			{
				_dataType = DataTypeLookup.Singleton;
			}
		}
		#endregion		
	}

	/*********************************************************************************/
	public class Operator
	{
		/// <summary>
		/// Operator code -1 with no description text and no data type.
		/// </summary>
		public static readonly Operator Empty = new Operator(-1, "", null);

		private int _op;
		private string _description;
		private DataType _datatype;

		public Operator(int op, string description, DataType datatype)
		{
			_op= op;
			_description= description;
			_datatype= datatype;
		}

		public override string ToString()
		{
			return _description;
		}

		public string ToArgs()
		{
			return _op.ToString();
		}

		#region Public Properties
		public string Label
		{
			get
			{
				return ToString();
			}
		}

		public int Value
		{
			get
            {
				return _op;
			}
		}

		public Operator Self
		{
			get
			{
				return this;
			}
		}

		public DataType DataType
		{
			get
			{
				return _datatype;
			}
		}

		#endregion

		#region Helpers
		public int Op
		{
			get
			{
				return _op;
			}
		}

		public string Description
		{
			set
			{
				_description= value;
		}

			get
			{
				return _description;
			}
		}
		#endregion

		#region Helper Methods
		/// <summary>
		/// True only for the exists and not_exists operator codes.
		/// </summary>
		public static bool IsExistanceOperator(Operator op)
		{
			switch(op.Op)
			{
				case (int) DataViewOperators.exists:
				case (int) DataViewOperators.not_exists:
					return true;
			}

			return false;
		}
		#endregion
	}

	/*********************************************************************************/
	public class LogicalOperator
	{
		/// <summary>
		/// A label and value pair with no behaviour of its own.
		/// </summary>
		private string _label;
		private int _value;

		public LogicalOperator(string label, int value)
		{
			_label= label;
			_value= value;
		}

		public string Label
		{
			get
			{
				return _label;
			}
		}

		public int Value
		{
			get
			{
				return _value;
			}
		}
	}

	/*********************************************************************************/
	[Serializable]
	public class Condition
	{
		private Field _field;
		private Operator _operator;
		/// <summary>
		/// The meaning of the three values depends on the operator. For n_days they are direction,
		/// count and units; for other date conditions they are start, end and range name.
		/// </summary>
		private string _value;
		private string _value2= string.Empty;
		private string _value3= string.Empty;

		private bool _bNarrowResults= false;

		/// <summary>
		/// Stored only as the last two fields of ToStoredQueryArgs.
		/// </summary>
		private int _openedGroups= 0;
		private int _closedGroups= 0;

		public Condition(Field field, Operator op, string value, string value2, string value3,
						bool bNarrowResults)
		{
			_field= field;
			_operator= op;
			_value= value;
			_value2= value2;
			_value3= value3;
			_bNarrowResults= bNarrowResults;

			_openedGroups= 0;
			_closedGroups= 0;
		}

		#region Public Properties
		public Field Field
		{
			get
			{
				return _field;
			}
		}

		public Operator Operator
		{
			get
			{
				return _operator;
			}
		}

		public string Value
		{
			get
			{
				return _value;
			}
		}

		public string Value2
		{
			get
			{
				return _value2;
			}
		}

		public string Value3
		{
			get
			{
				return _value3;
			}
		}

		public bool NarrowResults
		{
			get
			{
				return _bNarrowResults;
			}
			set
			{
				_bNarrowResults= value;
			}
		}

		public int OpenedGroups
		{
			set
			{
				_openedGroups= value;
			}
			get
			{
				return _openedGroups;
			}
		}

		public int ClosedGroups
		{
			set
			{
				_closedGroups= value;
			}
			get
			{
				return _closedGroups;
			}
		}
		#endregion

		#region Public Methods
		public string ToArgs()
		{
			return ToArgs(null);
		}
		/// <summary>
		/// A null field gives an empty string. Otherwise the value is escaped for LIKE and given
		/// wildcards, or expanded to a date range, before six comma fields are written.
		/// </summary>
		public string ToArgs(TimeZone userTimeZone)
		{
			if (_field == null)
			{
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder();
			
			if(_field.ObjectType == (int) Mesa.EObjectType._name 
				&& _field.ItemType == (int) Mesa.EItemType._itemtype)
			{
				// Writes back to _value, so later calls, including ToStoredQueryArgs, see the
				// parsed name.
				_value= MesaUtilsBase.ParseName(_value, true);
			}
			
			string value1= _value;
			string value2= string.Empty;
			string value3= string.Empty;

			// A value wrapped in single quotes is treated as literal: the quotes are stripped and
			// no wildcard or date handling applies.
			bool bIsString= value1.StartsWith("'") && value1.EndsWith("'") && value1.Length > 1;
			
			// '[' is escaped first so the brackets added for '_' and '%' are not escaped again.
			// For example, "a_b%" becomes "a[_]b[%]".
			value1= value1.Replace("[", "[[]");
			value1= value1.Replace("_", "[_]");
			value1= value1.Replace("%", "[%]");

			if(bIsString == false)
			{
				if((_field.ItemType < (int) Mesa.EItemType._itemtype_exists || _field.ItemType > (int) Mesa.EItemType._itemtype_like)
					&& _field.DataType is DataTypeString
					&& (_operator.Op == (int) DataViewOperators.like || _operator.Op == (int) DataViewOperators.not_like))
				{
					// For a like or not_like operator, '*' becomes '%' and a trailing '%' is added
					// unless the value already ends with one or the field is a lookup. For
					// example, "Sm*th" becomes "Sm%th%".
					value1= value1.Replace("*", "%");
					if(!value1.EndsWith("%") && !_field.IsLookup())
					{
						value1 += "%";
					}				
				}
				else if(_field.DataType is DataTypeDate)
				{
					ExpandDateRange(userTimeZone, out value1, out value2, out value3);
				}
			}
			else 
			{
				value1= value1.Replace("'", "");
			}

			// Double fields send the unescaped original value.
			if(_field.IsDouble())
			{
				value1= _value;
			}

			string operatorValue= _operator.ToArgs();
			// n_days is sent as an inclusive between, because ExpandDateRange has already turned
			// it into a start and end date.
			if(_operator.Op == (int) DataViewOperators.n_days) operatorValue= ((int) DataViewOperators.between_inc).ToString();

			sb.AppendFormat("{0},{1},{2},{3},{4},{5}", 
				_field.Chain.Replace(",", "%2C"), _field.ToArgs(),
				operatorValue,
				EncodeSpecialChars(value1),
				EncodeSpecialChars(value2),
				EncodeSpecialChars(value3));
			return sb.ToString();
		}

		/// <summary>
		/// Eleven fields with raw, unescaped-for-LIKE values. Only commas and semicolons are
		/// encoded, and narrowing is written as 1 or 0.
		/// </summary>
		public string ToStoredQueryArgs()
		{
			return string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8},{9},{10}", 
				EncodeSpecialChars(_field.TreeChain),
				_field.ObjectType, _field.ParentItem, _field.ItemType,
				_operator.ToArgs(),
				EncodeSpecialChars(_value),
				EncodeSpecialChars(_value2),
				EncodeSpecialChars(_value3),
				_bNarrowResults ? 1 : 0,
				_openedGroups, _closedGroups 
				);
		}
		#endregion

		#region Helpers
		/// <summary>
		/// The outputs start as the raw values and change only when both ends of the range were
		/// computed. They then become sortable "s" timestamps (yyyy-MM-ddTHH:mm:ss), and value3 is
		/// cleared.
		/// </summary>
		private void ExpandDateRange(TimeZone userTimeZone, out string value1, out string value2, out string value3)
		{
			value1= _value;
			value2= _value2;
			value3= _value3;

			// DateTime.MinValue marks an end that was not computed.
			DateTime? calcStartTime= DateTime.MinValue;
			DateTime? calcEndTime= DateTime.MinValue;


			if(_field.DataType is DataTypeDate)
			{
				if(_operator.Op == (int) DataViewOperators.n_days)
				{
					CustomDateDirection cdd= MesaUtilsBase.ParseEnumerator(_value, CustomDateDirection.Invalid);
					int cdv= MesaUtilsBase.ParseInteger(_value2, 0);
					DateUnits cdu= MesaUtilsBase.ParseEnumerator(_value3, DateUnits.None);
					if(cdd != CustomDateDirection.Invalid && cdu != DateUnits.None)
					{ 
						MesaUtilsBase.GetCustomDateRange(cdd, cdv, cdu, DayOfWeek.Sunday, out calcStartTime, out calcEndTime);
					}
				}
				else
				{
					DateRange dr= MesaUtilsBase.ParseEnumerator(_value3, DateRange.Invalid);
					
					// For backward compatibility!
					if(dr == DateRange.Last29Days)
						dr= DateRange.DateRange;

					if(dr == DateRange.DateRange)
					{
						calcStartTime= MesaUtilsBase.ParseDate(_value);
						calcEndTime= MesaUtilsBase.ParseDate(_value2);
					}
					else if(dr != DateRange.Invalid && dr != DateRange.DateRange)
					{
						MesaUtilsBase.GetDateRange(dr, DayOfWeek.Sunday, out calcStartTime, out calcEndTime);
					}
				}

				if(calcStartTime != DateTime.MinValue && calcEndTime != DateTime.MinValue)
				{
					if(_field.IsDateWithTime())
					{
						if(userTimeZone == null)
						{
							calcStartTime= calcStartTime.Value.ToUniversalTime();
							calcEndTime= calcEndTime.Value.ToUniversalTime();
						}
						else
						{
							calcStartTime= userTimeZone.ToUniversalTime(calcStartTime.Value);
							calcEndTime= userTimeZone.ToUniversalTime(calcEndTime.Value);
						}
					}
					value1= calcStartTime.Value.ToString("s");
					value2= calcEndTime.Value.ToString("s");
					value3= string.Empty;
				}
			}
		}

		/// <summary>
		/// For example, "a,b;c" becomes "a%2Cb%3Bc". DecodeSpecialChars reverses this.
		/// </summary>
		public static string EncodeSpecialChars(string value)
		{
			return value.Replace(",", "%2C").Replace(";", "%3B");
		}

		public static string DecodeSpecialChars(string value)
		{
			return value.Replace("%2C", ",").Replace("%3B", ";");
		}
		#endregion		
	}

	/*********************************************************************************/
	public class ExprEvalOperator
	{
		/// <summary>
		/// The private constructor means only the three static instances exist.
		/// </summary>
		private string _symbol= string.Empty;
		private int _weight= 0;

		private ExprEvalOperator(string symbol, int weight)
		{
			_symbol= symbol;
			_weight= weight;
		}

		/// <summary>
		/// Compares weights: And (2) against Or (1) gives 1, and Or against OpenParenthesis (100)
		/// gives -1.
		/// </summary>
		public int ComparePrecedence(ExprEvalOperator op)
		{
			if(_weight == op._weight)
			{
				return 0;
			}
			else if(_weight < op._weight)
			{
				return -1;
			}

			return 1;
		}

		public override string ToString()
		{
			return _symbol;
		}

		public static ExprEvalOperator And= new ExprEvalOperator("AND", 2);
		public static ExprEvalOperator Or= new ExprEvalOperator("OR", 1);
		public static ExprEvalOperator OpenParenthesis= new ExprEvalOperator("(", 100);
	}
}
