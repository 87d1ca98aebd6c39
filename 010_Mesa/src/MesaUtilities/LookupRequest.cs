/*
 * Holds the settings for one lookup: which object types and sub-types to search, find text,
 * limits, date options, and a LookupData object that some members write through to. Object types
 * are the keys of hshTblSearchObjects, and each value is either null or an ArrayList of sub-type
 * ints that GetSubTypes creates on first use. AddObjectType, AddObjectSubType, LookupObjectType
 * and LoadObjectTypes fill that table. GetSearchObjectTypeString, GetObjectTypeString and
 * GetFirstObjectType read it back, the first as an O.type/O.subtype condition and the second in
 * the same semicolon-and-comma layout that LoadObjectTypes parses.
 */
using System;
using System.Collections;
using System.Text;

namespace MesaUtilities
{
    public class LookupRequest
	{
		#region Fields

		/// <summary>
		/// The LookupData constructor overload replaces this with the caller's instance, so
		/// ShowObject, Clear, CopyFrom and AddObjectType then change the caller's object.
		/// </summary>
		public LookupData LookupDataRet = new LookupData();
		/// <summary>
		/// Hashtable enumeration order is not insertion order, so the string builders and
		/// GetFirstObjectType visit types in an unspecified order.
		/// </summary>
		public Hashtable hshTblSearchObjects = new Hashtable();
		public Hashtable forcedObjectTypes = new Hashtable();

		private int sysItemTypeSet = 0;
		private int initialItemType = 0;
		private bool _showHistory = false;
		private int _historyObjectType = 0;
        private LookupType lookupType = LookupType.Find;
        private int maxCount = 0;
		private int maxSelections = 0;
		private int initialObjectType = 0;
		private int initialSubType = -1;
		private int forcedObjectType = 0;
		private int forcedReturnType = 0;
		private int lastResultCount = 0;
		private string findText = string.Empty;
		private bool findInactive = false;
		/// <summary>
		/// Only the FindInactive setter sets this to true, and nothing here resets it to false, so
		/// it records that the value was set explicitly rather than left at its default.
		/// </summary>
		public bool FindInactiveSpecified = false;

		private bool displayLookup = false;
		public DateTime StartDate = DateTime.MinValue;
		public DateTime EndDate = DateTime.MinValue;
		public int Month = 0;
		public int Day = 0;
		public int Year = 0;

		private CustomDateDirection _customDateDirection = CustomDateDirection.Invalid;
		private int _customDateAmount = 0;
		private DateUnits _customDateUnit = DateUnits.None;

		#endregion

		#region Properties

		/// <summary>
		/// With no LookupDataRet the getter returns Guid.Empty and the setter drops the value.
		/// </summary>
		public Guid ShowObject
		{
			get
			{
				Guid g = Guid.Empty;
				if (LookupDataRet != null)
					g = LookupDataRet.ShowObject;
				return g;
			}
			set
			{
				if (LookupDataRet != null)
					LookupDataRet.ShowObject = value;
			}
		}

		public bool ShowHistory
		{
			get
			{
				return _showHistory;
			}
			set
			{
				_showHistory = value;
			}
		}

		public int HistoryObjectType
		{
			get
			{
				return _historyObjectType;
			}
			set
			{
				_historyObjectType = value;
			}
		}

		/// <summary>
		/// Counts object types only; sub-types inside the lists are not counted.
		/// </summary>
		public int SearchObjectCount
		{
			get
			{
				if (hshTblSearchObjects != null)
					return hshTblSearchObjects.Count;
                return 0;
			}
		}

		public int InitialItemType
		{
			get
			{
				return initialItemType;
			}
			set
			{
				initialItemType = value;
			}
		}

		public LookupType LookupType
		{
			get
			{
				return lookupType;
			}
			set
			{
				lookupType = value;
			}
		}

		public int MaxCount
		{
			get
			{
				return maxCount;
			}
			set
			{
				maxCount = value;
			}
		}

		public int MaxSelections
		{
			get
			{
				return maxSelections;
			}
			set
			{
				maxSelections = value;
			}
		}

		public int InitialObjectType
		{
			get
			{
				return initialObjectType;
			}
			set
			{
				initialObjectType = value;
			}
		}

		public int InitialSubType
		{
			get
			{
				return initialSubType;
			}
			set
			{
				initialSubType = value;
			}
		}

		public int ForcedObjectType
		{
			get
			{
				return forcedObjectType;
			}
			set
			{
				forcedObjectType = value;
			}
		}

		public int ForcedReturnType
		{
			get
			{
				return forcedReturnType;
			}
			set
			{
				forcedReturnType = value;
			}
		}

		public int LastResultCount
		{
			get
			{
				return lastResultCount;
			}
			set
			{
				lastResultCount = value;
			}
		}

		public string FindText
		{
			get
			{
				return findText;
			}
			set
			{
				findText = value;
			}
		}

		public bool FindInactive
		{
			get
			{
				return findInactive;
			}
			set
			{
				findInactive = value;
				FindInactiveSpecified = true;
			}
		}

		public bool DisplayLookup
		{
			get
			{
				return displayLookup;
			}
			set
			{
				displayLookup = value;
			}
		}

		public CustomDateDirection CustomDateDirection
		{
			get
			{
				return _customDateDirection;
			}
			set
			{
				_customDateDirection = value;
			}
		}

		public int CustomDateAmount
		{
			get
			{
				return _customDateAmount;
			}
			set
			{
				_customDateAmount = value;
			}
		}

		public DateUnits CustomDateUnit
		{
			get
			{
				return _customDateUnit;
			}
			set
			{
				_customDateUnit = value;
			}
		}

		/// <summary>
		/// Both direction and unit must be set; the amount is not checked, so an amount of 0 still
		/// counts as a custom date.
		/// </summary>
		public bool IsCustomDate
		{
			get
			{
				return _customDateDirection != CustomDateDirection.Invalid && _customDateUnit != DateUnits.None;
			}
		}

		#endregion

		#region Basic Operations

		public LookupRequest()
		{
			LookupDataRet = new LookupData();
		}

		/// <summary>
		/// The source's sub-type lists are cloned by CopyFrom, so later edits to either request do
		/// not affect the other.
		/// </summary>
		public LookupRequest(LookupRequest lookupRequest)
		{
			this.LookupDataRet = new LookupData();
			CopyFrom(lookupRequest);
		}

		/// <summary>
		/// The given object is stored, not copied.
		/// </summary>
		public LookupRequest(LookupData lookupDataToFill)
		{
			LookupDataRet = lookupDataToFill;
		}

		/// <summary>
		/// Only these fields are reset; MaxCount, MaxSelections, ForcedReturnType, DisplayLookup,
		/// FindInactive, the history, date and custom-date settings keep their values, and
		/// lookupType becomes Undefined rather than the Find default.
		/// </summary>
		public void Clear()
		{
			this.hshTblSearchObjects.Clear();
			this.initialObjectType = 0;
			this.initialItemType = 0;
			this.lastResultCount = 0;
			this.forcedObjectType = 0;
			this.lookupType = LookupType.Undefined;
			this.findText = string.Empty;
			LookupDataRet.Clear();
		}

		#endregion

		#region Auto Generate Lookup Options

		/// <summary>
		/// Negative values are clamped, so setting -3 stores 0.
		/// </summary>
		public int SysItemTypeSet
		{
			get
			{
				return sysItemTypeSet;
			}
			set
			{
				sysItemTypeSet = value;
				if (sysItemTypeSet < 0)
					sysItemTypeSet = 0;
			}
		}

		public void CopyFrom(LookupData lookupData)
		{
			LookupDataRet.CopyFrom(lookupData);
		}

		public void LookupObjectType(int mesaObjType)
		{
			// Passing true makes the given type replace any earlier set.
			LookupObjectType(mesaObjType, true);
		}

		// Initial lookup
		public void LookupObjectType(int mesaObjType, bool clearFirst)
		{
			// Only the type table and initialObjectType are reset here, unlike the params
			// overload, which runs the full Clear.
			if (clearFirst)
			{
				this.hshTblSearchObjects.Clear();
				this.initialObjectType = 0;
			}
			AddObjectType(mesaObjType);
		}

		// Initial lookup
		public void LookupObjectType(int mesaObjType, bool clearFirst, params int[] objSubTypes)
		{
			if (clearFirst) Clear();
			// Types below 1 are rejected here, although AddObjectType rejects only 0; when
			// clearFirst is true the request stays cleared.
			if (mesaObjType < 1) return;
			this.AddObjectType(mesaObjType);

			if (objSubTypes != null)
			{
				// A single sub-type goes through AddObjectSubType, which ignores negative values.
				if (objSubTypes.Length == 1)
				{
					this.AddObjectSubType(mesaObjType, objSubTypes[0]);
				}
				else if (objSubTypes.Length > 1)
				{
					// The type was just added, so GetSubTypes creates its list; negatives and
					// duplicates are skipped, so sub-types 2, 2, -1, 5 give the list [2, 5].
					ArrayList alSubTypes = GetSubTypes(mesaObjType);
					if (alSubTypes != null)
					{
						for (int i = 0; i < objSubTypes.Length; i++)
						{
							if (objSubTypes[i] >= 0 && !alSubTypes.Contains(objSubTypes[i]))
								alSubTypes.Add(objSubTypes[i]);
						}
					}
				}
			}
		}

		public void LookupItemType(int itemType)
		{
			this.initialItemType = itemType;
		}

		// Additional lookup as options on toolbar
		public void AddObjectType(int mesaObjType)
		{
			// Negative types are stored, but the string builders skip keys that are not above 0.
			if (mesaObjType == 0) return;
			if (!hshTblSearchObjects.Contains(mesaObjType))
			{
				// ObjectType holds the type while it is the only one and drops to 0 once a second
				// one is added: add 5 gives 5, then add 7 gives 0; adding 5 again skips this
				// block.
				if (hshTblSearchObjects.Count == 0)
					LookupDataRet.ObjectType = mesaObjType;
				else if (hshTblSearchObjects.Count > 0)
					LookupDataRet.ObjectType = 0;
				hshTblSearchObjects.Add(mesaObjType, null);
			}
		}

		// Additional sub type lookup as options on the menu
		public void AddObjectSubType(int mesaObjType, int mesaObjSubType)
		{
			// A type of 0 gets past this check, but AddObjectType ignores it and GetSubTypes then
			// returns null, so the sub-type is dropped.
			if (mesaObjType < 0)
				return;

			AddObjectType(mesaObjType);

			// Sub-type 0 is kept; GetSearchObjectTypeString turns it into a match on a null or
			// zero subtype.
			if (mesaObjSubType >= 0)
			{
				ArrayList alSubTypes = GetSubTypes(mesaObjType);
				if (alSubTypes != null
					&& !alSubTypes.Contains(mesaObjSubType))
					alSubTypes.Add(mesaObjSubType);
			}
		}

		/// <summary>
		/// Only the table is reset, not initialObjectType; for "3,1,2;8" type 3 gets sub-types [1,
		/// 2], type 8 keeps a null list, and LookupDataRet.ObjectType ends at 0 because two types
		/// were added.
		/// </summary>
		public void LoadObjectTypes(string typeString)
		{
			if (hshTblSearchObjects != null)
				hshTblSearchObjects.Clear();
			else
				hshTblSearchObjects = new Hashtable();

			if (typeString != null && typeString.Length > 0)
			{
				string[] objTypes = typeString.Split(';');
				string[] types = null;
				int objType = 0;
				int subType = 0;
				int index = 0;
				for (int i = 0; i < objTypes.Length; i++)
				{
					types = objTypes[i].Split(',');
					if (types.Length > 0)
					{
						objType = MesaUtilities.MesaUtilsBase.ParseInteger(types[0], 0);
						// A type that parses to 0 is not added, so its sub-types are dropped as
						// well.
						AddObjectType(objType);
						index = 1;
						while (index < types.Length)
						{
							subType = MesaUtilities.MesaUtilsBase.ParseInteger(types[index++], 0);
							AddObjectSubType(objType, subType);
						}

					}
				}
			}
		}

		/// <summary>
		/// Returns null for a type not in the table; a null value is replaced in place with a new
		/// list, so callers append straight into the stored list.
		/// </summary>
		private ArrayList GetSubTypes(int mesaObjType)
		{
			object objSubType = null;
			if (hshTblSearchObjects.Contains(mesaObjType))
			{
				objSubType = hshTblSearchObjects[mesaObjType];
				if (objSubType == null)
				{
					hshTblSearchObjects[mesaObjType] = new ArrayList(4);
					objSubType = hshTblSearchObjects[mesaObjType];
				}
			}
			return objSubType as ArrayList;
		}

		public void CopyFrom(LookupRequest from)
		{
			// Clear runs first, so any field not copied below keeps this instance's value, or its
			// reset value if Clear resets it.
			this.Clear();
			this.initialObjectType = from.InitialObjectType;
			this.initialItemType = from.InitialItemType;
			this.lastResultCount = from.LastResultCount;
			this.forcedObjectType = from.ForcedObjectType;
			this.lookupType = from.LookupType;
			this.displayLookup = from.DisplayLookup;
			this.findText = from.FindText;
			// The sub-type ArrayLists are cloned as well, so each request keeps its own lists.
			// Adding a subtype to one request does not change the other.
			this.hshTblSearchObjects = (Hashtable)from.hshTblSearchObjects.Clone();
			foreach (object key in from.hshTblSearchObjects.Keys)
				if (from.hshTblSearchObjects[key] is ArrayList)
					this.hshTblSearchObjects[key] = ((ArrayList)from.hshTblSearchObjects[key]).Clone();
			// The data is copied into this request's own LookupDataRet, which may be an object
			// shared through the LookupData constructor.
			this.CopyFrom(from.LookupDataRet);
		}

		/// <summary>
		/// For {3: [1, 0], 8: null} this gives roughly ( ( O.type = 3 AND ( O.subtype = 1 OR
		/// O.subtype IS NULL OR O.subtype = 0 ) ) OR ( O.type = 8 ) ), with the types in table
		/// order; with no positive keys it returns an empty string.
		/// </summary>
		public string GetSearchObjectTypeString()
		{
			string typeString = string.Empty;
			int i = 0;
			StringBuilder sbObjectTypes = new StringBuilder(64);
			StringBuilder sbSubTypes = new StringBuilder(64);
			ArrayList alSubTypes = null;
			int subTypeNum = 0;
			IDictionaryEnumerator enumerator = hshTblSearchObjects.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (!(enumerator.Key is int))
					continue;
				i = (int)enumerator.Key;
				if (i > 0)
				{
					if (sbObjectTypes.Length > 0) sbObjectTypes.Append(" OR ");
					
					sbObjectTypes.AppendFormat(" ( O.type = {0} ", i);

					alSubTypes = enumerator.Value as ArrayList;
					if (alSubTypes != null)
					{
						// The builder is shared across types, so it is emptied before each type's
						// list.
						sbSubTypes.Length = 0;// Reuse string builder
						if (alSubTypes.Count > 0)
						{
							sbObjectTypes.Append(" AND ( ");
						}
						for (int j = 0; j < alSubTypes.Count; j++)
						{
							if (!(alSubTypes[j] is int))
								continue;
							subTypeNum = (int)alSubTypes[j];
							if (sbSubTypes.Length > 0)
								sbSubTypes.Append(" OR ");

							// Sub-type 0 matches rows whose subtype is null as well as rows where
							// it equals 0.
							if (subTypeNum == 0)
								sbSubTypes.Append(" O.subtype IS NULL OR ");
							
							sbSubTypes.AppendFormat(" O.subtype = {0} ", subTypeNum);
						}

						// The closing bracket is added only when at least one sub-type was
						// written, matching the " AND ( " opened above for a non-empty list.
						if (sbSubTypes.Length > 0)
						{
							sbSubTypes.Append(" ) ");
							sbObjectTypes.Append(sbSubTypes.ToString());
						}
					}
					
					sbObjectTypes.Append(" ) ");
				}
			}
			if (sbObjectTypes.Length > 0)
			{
				// The outer brackets keep the OR chain together when the caller joins this with
				// other conditions.
				sbObjectTypes.Insert(0, " ( ");
				sbObjectTypes.Append(" ) ");
				typeString = sbObjectTypes.ToString();
			}
			return typeString;
		}

		/// <summary>
		/// For {3: [1, 0], 8: null} this gives "3,1;8" in table order; sub-types of 0 or below are
		/// left out, so reloading the string through LoadObjectTypes loses them.
		/// </summary>
		public string GetObjectTypeString()
		{
			string typeString = string.Empty;
			int i = 0;
			StringBuilder sbObjectTypes = new StringBuilder(64);
			StringBuilder sbSubTypes = new StringBuilder(64);
			ArrayList alSubTypes = null;
			int subTypeNum = 0;
			IDictionaryEnumerator enumerator = hshTblSearchObjects.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (!(enumerator.Key is int))
					continue;
				i = (int)enumerator.Key;
				if (i > 0)
				{
					if (sbObjectTypes.Length > 0) sbObjectTypes.Append(";");
					
					sbObjectTypes.Append(i);

					alSubTypes = enumerator.Value as ArrayList;
					if (alSubTypes != null)
					{
						sbSubTypes.Length = 0;// Reuse string builder
						for (int j = 0; j < alSubTypes.Count; j++)
						{
							if (!(alSubTypes[j] is int))
								continue;
							subTypeNum = (int)alSubTypes[j];
							if (subTypeNum > 0) sbSubTypes.AppendFormat(",{0}", subTypeNum);
						}
						if (sbSubTypes.Length > 0) sbObjectTypes.Append(sbSubTypes.ToString());
					}
				}
			}
			typeString = sbObjectTypes.ToString();
			return typeString;
		}

		/// <summary>
		/// Returns the first int key in table order, which need not be the first type added, and 0
		/// when the table is empty; initialObjectType is not consulted.
		/// </summary>
		public int GetFirstObjectType()
		{
			int type = 0;

			IDictionaryEnumerator enumerator = hshTblSearchObjects.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (!(enumerator.Key is int))
					continue;
				type = (int)enumerator.Key;
				break;
			}
			return type;
		}


		#endregion
	}
}
