/*
 * Presents a report's rows as a list backed by a page cache and adds computed address columns. The
 * constructor stores the query arguments and maps VirtualFieldHandler-tagged methods by name.
 * Initialize then builds a ReportDataPageRetriever from those arguments and wraps it in a cache of
 * DataPageCacheType; the indexer, RetrieveElement and Count read through that cache. The static
 * GetVirtualFields derives Custom_City_State names from expandable address fields into lists
 * shared by every instance. SetupVirtualFieldHandlers turns those names into delegate-backed
 * fields, and AddVirtualFields turns them into the underlying City, State and Zipcode fields.
 * Handlers read the row at Position, which the indexer sets on every read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;

using MesaUtilities;
using Mesa;

namespace GartaTec
{
	[Serializable]
	public class VirtualRecordset : IList  
	{
		/// <summary>
		/// Shared by every instance. GetVirtualFields clears and refills both collections, so the
		/// last call applies to all recordsets, and SetupVirtualFieldHandlers reads _virtualFields.
		/// </summary>
		protected static List<string> _virtualFields = new List<string>();
		protected static Dictionary<string, CustomAddressFieldInfo> _addressFields = new Dictionary<string, CustomAddressFieldInfo>();

		public static string NotValidValue = "#######";

		private ReportDataPageRetriever _retriever = null;
		protected IRetrieverDataAccess _dataAccess = null;
		private int _objecttype = 0;
		private int _queryID = 0;
		private Guid _relatedTo = Guid.Empty;
		private string _excludeObjects = string.Empty;
		private string _fromLinked = string.Empty;
		private Guid _resultset = Guid.Empty;
		private Guid _criteria = Guid.Empty;
		private Guid _criteria2 = Guid.Empty;
		private DateTime _startDate;
		private DateTime _endDate; 
		private ActiveObjects _status;
		private string _sortByArgs = string.Empty;
		private string _sortOrderArgs = string.Empty;
		private List<ReportField> _requestedFields = null;
		private Guid _objectID = Guid.Empty;
		private List<FindObject.Condition> _conditions = new List<FindObject.Condition>();
		/// <summary>
		/// Rows per page, passed to the page cache constructor in Initialize; changing PageSize
		/// afterwards has no effect until Initialize runs again.
		/// </summary>
		private int _pagesize = 500;
		/// <summary>
		/// Row index that virtual field handlers read from; the indexer sets it before each fetch
		/// so a handler sees the row just requested.
		/// </summary>
		protected int _position = 0;
		private IReportLoadingNotifiable _loadingSubscriber = null;
		private bool _loadOnBackgnd = false;
		private bool _returnRelatedCount = true;
		// data page cache object
		protected IDataPageCache _pageCache = null;
		/// <summary>
		/// Must name a type that implements IDataPageCache and has a constructor taking the
		/// retriever and an int page size, because Initialize creates it through Activator.
		/// </summary>
		private Type _dataPageCacheType = typeof(ReportDataPageCache);
		
		protected List<FindObject.Field> _findFieldList = null;
		/// <summary>
		/// Maps a VirtualFieldHandler name to its tagged method; filled once by
		/// InitVirtualFieldHandlerMap.
		/// </summary>
		private Dictionary<string, MethodInfo> _mapVirtualFieldHandler = new Dictionary<string, MethodInfo>();
		
		public VirtualRecordset(IRetrieverDataAccess dataAccess, 
			int objecttype,
			List<ReportField> requestedFields,
			int queryID,
			List<FindObject.Field> findFieldList,
			Guid objectID,
			Guid resultset, 
			Guid relatedTo, 
			string excludeObjects, 
			string fromLinked, 
			Guid criteria,
			Guid criteria2,
			DateTime startDate,
			DateTime endDate,
			ActiveObjects status,
			string sortByArgs,
			string sortOrderArgs)
		{
			_dataAccess = dataAccess;
			_objecttype = objecttype;
			// Copies the caller's list so that fields added later by AddField or AddVirtualField
			// do not change it; findFieldList, by contrast, is kept by reference.
			_requestedFields = new List<ReportField>();
			_requestedFields.AddRange(requestedFields);
			_findFieldList = findFieldList;
			_queryID = queryID;
			_objectID = objectID;
			_resultset = resultset;
			_relatedTo = relatedTo;
			_excludeObjects = excludeObjects;
			_fromLinked = fromLinked;
			_criteria = criteria;
			_criteria2 = criteria2;
			_startDate = startDate;
			_endDate = endDate;
			_status = status;
			_sortByArgs = sortByArgs;
			_sortOrderArgs = sortOrderArgs;

			// GetType() returns the runtime type, so tagged public methods of subclasses are
			// mapped as well.
			InitVirtualFieldHandlerMap();
		}

		// Static method to populate virtualfield list
		public static List<string> GetVirtualFields(List<FindObject.Field> fields)
		{
			// Both static collections are reset first, so the returned list holds only names
			// derived from these fields, and it is _virtualFields itself, not a copy.
			_virtualFields.Clear();
			_addressFields.Clear();

			for (int i = 0; i < fields.Count; i++)
			{
				FindObject.Field field = fields[i];

				if( ! IsFieldAllowed(field))
				{
					continue;
				}

				if(field.TopLevelLookupType == (int)ItemType.ExpandableAddress)
				{
					int actItemType = -1;
					int actObjectType = -1;

					// Build unique name to identity multiple address blocks
					StringBuilder name = new StringBuilder();
					// Example: ObjectType 3, ParentItem 12 and Chain "5:40" give name f_3_12 and
					// lookupName f_40_5 (item type before object type). The key is then
					// f_3_12_f_40_5, with the fields Custom_City_State_f_3_12_f_40_5 and
					// Custom_City_State_Zipcode_f_3_12_f_40_5.
					name.AppendFormat("f_{0}_{1}",field.ObjectType, field.ParentItem);

					StringBuilder lookupName = new StringBuilder();

					string chain = field.Chain.Trim();
					if (chain != string.Empty)
					{
						// A chain that does not split into exactly two colon-separated parts
						// leaves both types at -1, and the key is the bare name, such as f_3_12.
						string[] parts = chain.Split(new char[] { ':' });
						if (parts.Length == 2)
						{
							actItemType = MesaUtilsBase.ParseInteger(parts[1], -1);
							actObjectType = MesaUtilsBase.ParseInteger(parts[0], -1);
							lookupName.AppendFormat("f_{0}_{1}", actItemType, actObjectType);
						}
					}

					StringBuilder buildCustomAddressFieldName = new StringBuilder();

					if (lookupName.Length > 0)
					{
						buildCustomAddressFieldName.AppendFormat("{0}_{1}", name.ToString(), lookupName.ToString());
					}
					else
					{
						buildCustomAddressFieldName.AppendFormat("{0}", name.ToString());
					}

					// Several find fields in the same address block produce the same key, so each
					// block adds its two names only once.
					if (!_addressFields.ContainsKey(buildCustomAddressFieldName.ToString()))
					{
						CustomAddressFieldInfo addrInfo = new CustomAddressFieldInfo(field.ObjectType, field.ParentItem, actItemType, actObjectType);

						_addressFields.Add(buildCustomAddressFieldName.ToString(), addrInfo);

						// City State Zipcode
						string cityStateZipcode = string.Format("Custom_City_State_Zipcode_{0}", buildCustomAddressFieldName);
						
						// Larger area first if city-state-zip and city-state are selected
						string cityState = string.Format("Custom_City_State_{0}", buildCustomAddressFieldName);
						_virtualFields.Add(cityState);

						_virtualFields.Add(cityStateZipcode);

					}

				}
			}
			
			return _virtualFields;
		}
		
		public virtual void AddVirtualFields(List<string> repFields)
		{
				// Each name is parsed back into its types; a name without _f_ yields -1 for every
				// type and adds nothing.
				foreach (string field in repFields)
				{
					string name = string.Empty;
					int obType;
					int itType;
					int topLkObType;
					int topLkItType;

					ParseCustomAddressColumnName(field, out name, 
						out obType,
						out itType, 
						out topLkObType,
						out topLkItType);

					// Custom_City_State_f_3_12_f_40_5 parses to 3, 12, 40 and 5 and calls
					// AddAddressFields(40, 5, 3, 12); Custom_City_State_f_3_12 calls
					// AddAddressFields(3, 12).
					if(topLkObType != -1)
					{
						AddAddressFields(topLkObType, topLkItType, obType, itType);
					}
					else if(obType != -1)
					{
						AddAddressFields(obType, itType);
					}
				}
					
		}

		/// <summary>
		/// Empty until Initialize has built the retriever.
		/// </summary>
		public Guid ResultsetID { get { return _retriever == null ? Guid.Empty : _retriever.ResultsetID; } }
		public Guid Criteria { get { return _criteria; } }
		public int Position { get { return _position; } set { _position = value; } }
		public IReportLoadingNotifiable LoadingSubscriber { get { return _loadingSubscriber; } set { _loadingSubscriber = value; } }
		public bool LoadOnBackgnd { get { return _loadOnBackgnd; } set { _loadOnBackgnd = value; } }
		public int PageSize { get { return _pagesize; } set { _pagesize = value; } }
		public bool ReturnRelatedCount { get { return _returnRelatedCount; } set { _returnRelatedCount = value; } } 
		public List<ReportField> RequestedFields { get { return _requestedFields; } set { _requestedFields = value; } }
		public IRetrieverDataAccess RetriverDataAccess
		{
			get { return _dataAccess; } 
			set 
			{ 
				_dataAccess = value;
				// The setter also passes the new access object to the retriever, which exists only
				// after Initialize.
				_retriever.DataAccess = _dataAccess;
			} 
		}

		public void UpdateCachedDataPages(Guid objectID, string columnName, object value)
		{
			// Without a page cache, the update is reported through CustomExceptionHandler rather
			// than thrown.
			if (_pageCache != null)
				_pageCache.UpdateCachedDataPages(objectID, columnName, value);
			else
			{
				CustomExceptionHandler.HandleException("VirtualRecordset.UpdateCachedDataPages _pageCache is NULL");
			}
		}

		public void Initialize()
		{
			try
			{
				// Takes the constructor arguments plus LoadOnBackgnd and ReturnRelatedCount, so
				// those two properties, like LoadingSubscriber and PageSize, must be set before
				// Initialize.
				_retriever = new ReportDataPageRetriever(_dataAccess, 
					_objecttype,
					_requestedFields, 
					_queryID,
					_findFieldList,
					_objectID,
					_resultset,
					_relatedTo,
					_excludeObjects,
					_fromLinked,
					_criteria,
					_criteria2,
					_startDate,
					_endDate,
					_status,
					_sortByArgs,
					_sortOrderArgs,
					_loadOnBackgnd,
					_returnRelatedCount);

				_retriever.LoadingSubscriber = _loadingSubscriber;

				// If any step throws, the exception goes to CustomExceptionHandler and no new
				// cache is assigned; after a failed first call, Count reads 0 and RetrieveElement
				// returns a null row.
				_pageCache = (IDataPageCache) Activator.CreateInstance(_dataPageCacheType, new object[] { _retriever, _pagesize});
			}
			catch (Exception ex)
			{
				CustomExceptionHandler.HandleException(ex);
			}
		}

		/// <summary>
		/// Example: an empty chain or "5:40" is allowed, while "[7]", "[7],3,12" or any chain
		/// containing a comma is not.
		/// </summary>
		public static bool IsFieldAllowed(FindObject.Field field)
		{
			if (field.Chain.Length == 0)
			{
				return true;
			}

			//Has the Custom field being moved ?
			//Chain section is made up of multiple tokens denoting what object structure it has moved through
			//Firstly the Custom will take the form [XX] where XX is the object type and it count as a token
			//We simply check for this.
			string[] chain = field.Chain.Split(',');
			//Custom fields are always at the end of the chain,
			//If the last [token] or [link obj type in this case] 
			//is not this custom field then 
			//we have a movement a case of shallow copy where we onyl want to retrieve what is specifically selected
			if(chain.Length==1 && !chain[0].StartsWith("["))
			{
				return true;
			}

			return false;
		}

		public void RetrieveElement(int position, out DataRow dataRow)
		{
			dataRow = null;
			// Leaves dataRow null when no cache exists yet; unlike the indexer, it does not change
			// Position.
			if (_pageCache == null)
				return;
			// Reads the row at the position argument and does not move the cursor.
			_pageCache.RetrieveElement(position, out dataRow);
		}

		public Type DataPageCacheType
		{
			get
			{
				return _dataPageCacheType;
			}
			set
			{
				_dataPageCacheType = value;
			}
		}

		private void AddAddressFields(int objecttype, int itemtype)
		{
			// Any -1 means the column name did not parse, so nothing is added.
			if(objecttype==-1 || itemtype==-1 )
			{
				return;
			}
			AddField("City", objecttype,itemtype, AddressFields.City);
			AddField("State", objecttype,itemtype, AddressFields.State);
			AddField("Zipcode", objecttype,itemtype, AddressFields.Zip);
		}

		private void AddAddressFields(int objecttype, int itemtype
										,int objecttype2, int itemtype2)
		{
			if(objecttype==-1 || itemtype==-1 || objecttype2==-1
				|| itemtype2==-1 )
			{
				return;
			}
			// Example: (40, 5, 3, 12) gives tree chain "[40],5,12" and adds Company City, Company
			// State and Company Zipcode under object type 3 and parent item 12.
			string treechain = string.Format("[{0}],{1},{2}",objecttype,itemtype,itemtype2);

			AddField("Company City", objecttype2,itemtype2, AddressFields.City, treechain);
			AddField("Company State", objecttype2,itemtype2, AddressFields.State, treechain);
			AddField("Company Zipcode", objecttype2,itemtype2, AddressFields.Zip, treechain);
		}

		public static void ParseCustomAddressColumnName(string columnName, out string name, out int objecttype, out int itemttype, out int topLookupObjectType, out int topLookupItemType)
		{
			name = string.Empty;
			objecttype = -1;
			itemttype = -1;
			topLookupObjectType = -1;
			topLookupItemType = -1;

			// Every output starts at -1 or empty, so a name without _f_ returns them unchanged.
			int index = columnName.IndexOf("_f_");

			if (index == -1)
				return;

			// Same as Substring(0, index): the text before the first _f_, such as
			// Custom_City_State.
			name = columnName.Substring(0, (columnName.Length) - (columnName.Length - index));

			string nameItem = columnName.Substring((index + 1), (columnName.Length - (index + 1)));

			// Example: the tail f_3_12_f_40_5 becomes 3_12_40_5 and splits into four parts, giving
			// 3, 12, 40 and 5 in output order. The tail f_3_12 gives two parts and leaves the
			// lookup outputs at -1. Any other part count leaves every type at -1.
			nameItem = nameItem.Replace("f_", "");

			string[] parts = nameItem.Split(new Char[] { '_' });

			if (parts.Length == 2)
			{
				objecttype = MesaUtilsBase.ParseInteger(parts[0], -1);
				itemttype = MesaUtilsBase.ParseInteger(parts[1], -1);
			}

			if (parts.Length == 4)
			{
				objecttype = MesaUtilsBase.ParseInteger(parts[0], -1);
				itemttype = MesaUtilsBase.ParseInteger(parts[1], -1);
				topLookupObjectType = MesaUtilsBase.ParseInteger(parts[2], -1);
				topLookupItemType = MesaUtilsBase.ParseInteger(parts[3], -1);
			}
		}

		private string GetAddressColumnName(string fieldName, int fielditemtype)
		{
			string colName = string.Empty;

			string name;
			int obType;
			int itType;
			int topLkObType;
			int topLkItType;

			ParseCustomAddressColumnName( fieldName,  out name, 
					out obType,out itType, 
					out topLkObType,out topLkItType);

			if (obType != -1 && itType != -1)
			{
				// Example: Custom_City_State_f_3_12 with the city item type gives f_3_12_ followed
				// by that type; when lookup parts exist, the next step replaces this with the same
				// text plus _f_40_5. If the name did not parse, an empty string is returned.
				colName = string.Format("f_{0}_{1}_{2}", obType, itType, fielditemtype);
			}

			if (topLkObType != -1 && topLkItType != -1)
			{
				colName = string.Format("f_{0}_{1}_{2}_f_{3}_{4}", obType, itType, fielditemtype, topLkObType, topLkItType);
			}

			return colName;
		}

		private string GetCityColumnName(string columName)
		{
			return GetAddressColumnName(columName, AddressFields.City);
		}

		private string GetStateColumnName(string columName)
		{
			return GetAddressColumnName(columName, AddressFields.State);
		}

		private string GetZipcodeColumnName(string columName)
		{
			return GetAddressColumnName(columName, AddressFields.Zip);
		}

		[VirtualFieldHandler("Custom_City_State_Zipcode")]
		public object OnCityStateZip(ReportField field)
		{
			string val;

			DataRow dataRow;
			
			// Reads the row at Position, which the indexer has just set, and joins city, state and
			// zip with single spaces; if a column is missing, the DataRow indexer throws.
			_pageCache.RetrieveElement(_position, out dataRow);

			string cityColName = GetCityColumnName(field.Name);
			string stateColName = GetStateColumnName(field.Name);
			string zipColName = GetZipcodeColumnName(field.Name);

			val = string.Format("{0} {1} {2}",	dataRow[cityColName].ToString(), 
												dataRow[stateColName].ToString(), 
												dataRow[zipColName].ToString());
			
			return val;
		}

		[VirtualFieldHandler("Custom_City_State")]
		public object OnCityState(ReportField field)
		{
			string val;
			
			DataRow dataRow;
			
			_pageCache.RetrieveElement(_position, out dataRow);
			
			string cityColName = GetCityColumnName(field.Name);
			string stateColName = GetStateColumnName(field.Name);
			
			val = string.Format("{0} {1}",	dataRow[cityColName].ToString(), 
											dataRow[stateColName].ToString());
			
			return val;
		} 
		private void InitVirtualFieldHandlerMap()
		{
			// GetMethods lists only public methods, so a handler must be public; two methods
			// tagged with the same name make Dictionary.Add throw during construction.
			MethodInfo[] methods = GetType().GetMethods();
			foreach(MethodInfo method in methods)
			{
				object[] attrs = method.GetCustomAttributes(false);
				for(int i=0; i < attrs.Length; i++)
				{
					if (attrs[i] is VirtualFieldHandler)
					{
						_mapVirtualFieldHandler.Add(((VirtualFieldHandler)attrs[i]).Name, method);
					}
				}
			}
		}
		protected void SetupVirtualFieldHandlers()
		{
			foreach(string vfield in _virtualFields)
			{
				// The handler name is the text before the first _f_, so Custom_City_State_f_3_12
				// uses the Custom_City_State handler, while the full name becomes the field name.
				int index = vfield.IndexOf("_f_");
				string name = vfield;
				
				if (index != -1)
				{
					name = vfield.Substring(0, index);
                }

				Debug.Assert(_mapVirtualFieldHandler.ContainsKey(name));
				if (_mapVirtualFieldHandler.ContainsKey(name))
				{
					MethodInfo mi = _mapVirtualFieldHandler[name];
					// Binds the handler to this instance and appends a string field to
					// RequestedFields; AddVirtualField appends without checking whether the name
					// already exists.
					AddVirtualField(vfield, 
						typeof(string), 
						(GetFieldValueEventHandler)Delegate.CreateDelegate(typeof(GetFieldValueEventHandler), this, mi));
				}
			}
		}

		public void Reload(List<ReportField> requestedFields)
		{
			if (_pageCache == null)
				return;
			// Does nothing before Initialize has created the cache.
			_pageCache.Reload(requestedFields);
		}

		public Guid RelatedToObject { get { return _objectID; } set { _objectID = value; } }
		public List<FindObject.Field> FindFieldList { set { _findFieldList = value; } }
		
		public int QueryID { get { return _queryID; } set { _queryID = value; } }
		public ReportDataPageRetriever DataPageRetriever { get { return _retriever; } }
		private DateTime StartDate { get { return _startDate; } }
		private DateTime EndDate { get { return _endDate; } }

		#region IList Members

		public int Add(object value)
		{
			return -1;
		}

		public void Clear()
		{

		}

		public bool Contains(object value)
		{
			bool result = false;

			// Each probe goes through the indexer, which fetches the row and moves Position, and
			// compares with == on object, which is reference equality.
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i] == value)
				{
					result = true;
					break;
				}
			}

			return result;
		}

		public int IndexOf(object value)
		{
			int result = -1;

			for (int i = 0; i < this.Count; i++)
			{
				if (this[i] == value)
				{
					result = i;
					break;
				}
			}

			return result;
		}

		public void Insert(int index, object value)
		{

		}

		public bool IsFixedSize
		{
			get { return true; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public void Remove(object value)
		{
			this.RemoveAt(IndexOf(value));
		}

		public void RemoveAt(int index)
		{

		}

		public object this[int index]
		{
			get
			{
				_position = index;

				DataRow dataRow;

				_pageCache.RetrieveElement(_position, out dataRow);

				return dataRow;
			}
			set
			{

			}
		}

		#endregion

		#region ICollection Members

		public void CopyTo(Array array, int index)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public int Count
		{
			// Zero until Initialize has created the cache; after that, the cache reports the row
			// count.
			get { return _pageCache != null ? _pageCache.Count : 0; }
		}

		public bool IsSynchronized
		{
			get { return false; }
		}

		public object SyncRoot
		{
			get { return this; }
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		#endregion


		//add virtual column such as profile progress
		public bool AddVirtualField(string fieldname, Type fieldType, int parenttype, int objecttype, int itemtype, GetFieldValueEventHandler callback)
		{
			ReportField rep;

			try
			{
				// The caller supplies the parent, object and item types; on failure, the error is
				// reported, false is returned and RequestedFields is left unchanged.
				rep=new ReportField(fieldname, fieldType, parenttype,objecttype,itemtype, callback);
				this._requestedFields.Add(rep);
			}
			catch(Exception exc)
			{
				CustomExceptionHandler.HandleException(exc);
				return false;
			}
			return true;
		}

		protected bool AddVirtualField(string fieldname, Type fieldType, GetFieldValueEventHandler callback)
		{
			ReportField rep;

			try
			{
				// Uses -1 for the parent, object and item types, the form
				// SetupVirtualFieldHandlers uses for every handler-backed field.
				rep=new ReportField(fieldname, fieldType, -1,-1,-1, callback);
				this._requestedFields.Add(rep);
			}
			catch(Exception exc)
			{
				CustomExceptionHandler.HandleException(exc);
				return false;
			}
			return true;
		}

		public ReportField AddField(string fieldname, int objecttype, int parentitem, int itemtype)
		{
			return AddField(fieldname, objecttype, parentitem, itemtype, string.Empty);
		}
		
		public ReportField AddField(string fieldname, int objecttype, int parentitem, int itemtype, string treeChain)
		{
			ReportField rep;

			try
			{
				rep=new ReportField(fieldname, typeof(String), objecttype, parentitem, itemtype, null);
				rep.TreeChain = treeChain;	

				// If a field with the same ColumnName already exists, null is returned instead of
				// the new field, so a null result means either the field was already present or
				// construction failed.
				foreach (ReportField field in this._requestedFields)
				{
					if (field.ColumnName == rep.ColumnName)
					{
						// skip -- this field is already in the list
						return null;
					}
				}

				if( ! this._requestedFields.Contains(rep) )
				{
					this._requestedFields.Add(rep);
				}
			}
			catch(Exception exc)
			{
				CustomExceptionHandler.HandleException(exc);
				return null;
			}
			return rep;
		}

		public bool AddActivityField(string fieldname, Type fieldType)
		{
			ReportField rep;

			try
			{
				// Adds a field with -1 types and no callback.
				rep=new ReportField(fieldname, fieldType, -1,-1,-1, null);
				this._requestedFields.Add(rep);
			}
			catch(Exception exc)
			{
				CustomExceptionHandler.HandleException(exc);
				return false;
			}
			return true;
		}

		#region support methods
		public void Close()
		{
			// Forwards to the retriever, so Close and IsClosed require Initialize to have run.
			_retriever.Close();
		}

		public bool IsClosed()
		{
			return _retriever.IsClosed;
		}
		#endregion

		/// <summary>
		/// Holds the types parsed from an expandable address field in GetVirtualFields, stored
		/// under that field's key in _addressFields.
		/// </summary>
		protected class CustomAddressFieldInfo
		{
			int _objectType = -1;
			int _itemType = -1;
			int _topLookupObjectType = -1;
			int _topLookupItemType = -1;

			public CustomAddressFieldInfo(int objectType, int itemType, int topLookupObjectType, int topLookupItemType)
			{
				_objectType = objectType;
				_itemType = itemType;
				_topLookupObjectType = topLookupObjectType;
				_topLookupItemType = topLookupItemType;
			}

			public int ObjectType { get { return _objectType; } }
			public int ItemType { get { return _itemType; } }
			public int TopLookupObjectType { get { return _topLookupObjectType; } }
			public int TopLookupItemType { get { return _topLookupItemType; } }
			
		}
	}

	/// <summary>
	/// Marks a public method as the value source for virtual fields whose names start with Name
	/// followed by _f_; InitVirtualFieldHandlerMap collects these methods by reflection.
	/// </summary>
	public class VirtualFieldHandler : Attribute
	{
		private string name = null;
		public VirtualFieldHandler(string name)
		{
			this.name = name;
		}
		public string Name { get { return name; } }
		public override string ToString()
		{
			return this.Name;
		}
	}
}
