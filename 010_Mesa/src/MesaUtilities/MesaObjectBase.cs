/*
 * Wraps one record, held as an ADO.NET DataSet, in typed properties and tracks what has changed
 * since the last commit. A single-row "properties" table holds the scalar fields, and the "items"
 * and "itemsbulk" tables hold typed value rows. Getters read that row through GetPropertyColumn,
 * and setters write it through SetPropertyColumn, with ObjectId, ObjectType, SubType and Name also
 * cached in fields. SetOldValues snapshots the scalar fields, and HasChanges and
 * GetNewUpdateResults compare against that snapshot and against the DataSet's own row states. The
 * expected cycle is: build or load the object, edit it, call GetNewUpdateResults to package the
 * changes, then call UpdateFromUpdateResults to accept them as the new baseline.
 */
using System;
using System.Data;

namespace MesaUtilities
{
    /// <summary>
    /// Mesa class for all objects.
    /// </summary>
    [Serializable]
    public class MesaObject
    {
        /// <summary>
        /// The type is cached in objectType. A cached value of 0 or below counts as "not loaded",
        /// so the getter re-reads the "type" column on each call until a positive int is found. It
        /// returns 0 when the column is missing or DBNull.
        /// </summary>
        public int ObjectType
        {
            get
            {
                if (objectType < 1)
                {
                    object typeValue = GetPropertyColumn("type");
                    if (typeValue is int)
                        objectType = (int)typeValue;
                }
                return objectType;
            }
            set
            {
                // The column is written before the cache, so the DataSet row and the field agree.
                // When tblProps is null the write is skipped, but the cache still takes the value.
                SetPropertyColumn("type", value);
                objectType = value;
            }
        }

        /// <summary>
        /// Get the sub type of this Mesa Object.
        /// </summary>
        public int SubType
        {
            get
            {
                // Same lazy rule as ObjectType: a subtype of 0 or below is treated as unknown and
                // re-read from the "subtype" column each time.
                if (subType < 1)
                {
                    object SubTypeValue = GetPropertyColumn("subtype");
                    if (SubTypeValue is int)
                        subType = (int)SubTypeValue;
                }
                return subType;
            }
            set
            {
                SetPropertyColumn("subtype", value);
                subType = value;
            }
        }

        /// <summary>
        /// Get if the Mesa Object is inactive.
        /// </summary>
        public bool Inactive
        {
            get
            {
                // Not cached. The raw cell, which may be null or DBNull, goes to
                // MesaUtilsBase.ParseBoolean with false as the second argument.
                object InactiveValue = GetPropertyColumn("inactive");
                return MesaUtilsBase.ParseBoolean(InactiveValue, false);
            }
            set
            {
                SetPropertyColumn("inactive", value);
            }
        }

        /// <summary>
        /// Get the created Datetime of this Mesa Object.
        /// </summary>
        public DateTime Created
        {
            get
            {
                // Gives DateTime.MinValue when the cell holds no DateTime, for example when it is
                // DBNull on a freshly built object. GetCreatedDateString formats that value as is.
                DateTime createdDate = DateTime.MinValue;
                object createdValue = GetPropertyColumn("created");
                if (createdValue is DateTime)
                    createdDate = Convert.ToDateTime(createdValue);
                return createdDate;
            }
            set
            {
                SetPropertyColumn("created", value);
            }
        }

        /// <summary>
        /// Get the last time this object was modified.
        /// </summary>
        public DateTime Modified
        {
            get
            {
                DateTime modifiedDate = DateTime.MinValue;
                object modifiedValue = GetPropertyColumn("modified");
                if (modifiedValue is DateTime)
                    modifiedDate = Convert.ToDateTime(modifiedValue);
                return modifiedDate;
            }
            set
            {
                SetPropertyColumn("modified", value);
            }
        }

        /// <summary>
        /// Get the Guid of the owner of this Mesa Object.
        /// </summary>
        public Guid OwnerId
        {
            get
            {
                // Reads the "OwnerId" column, which VerifyPropertiesTable creates as "ownerid".
                // Column lookups by name fall back to a case-insensitive match, so both spellings
                // reach the same column. Gives Guid.Empty when the cell holds no Guid.
                Guid guidOwner = Guid.Empty;
                object guidValue = GetPropertyColumn("OwnerId");
                if (guidValue is Guid)
                    guidOwner = (Guid)guidValue;
                return guidOwner;
            }
            set
            {
                SetPropertyColumn("OwnerId", value);
            }
        }

        /// <summary>
        /// Get the USer ID of the person who created this Mesa Object.
        /// </summary>
        public Guid CreatorId
        {
            get
            {
                // Read-only. VerifyPropertiesTable never adds a "CreatorId" column, so a value
                // exists only when a loaded DataSet already carried one. Otherwise
                // GetPropertyColumn returns null.
                return MesaUtilsBase.ParseGuid(GetPropertyColumn("CreatorId"));
            }
        }

        public string OwnerName
        {
            get
            {
                // Anything other than a string cell, including DBNull, yields string.Empty.
                string ownerName = string.Empty;
                object valueObj = GetPropertyColumn("OwnerName");
                if (valueObj is string)
                    ownerName = valueObj.ToString();
                return ownerName;
            }
            set
            {
                SetPropertyColumn("OwnerName", value);
            }
        }

        public AccessLevel Access
        {
            get
            {
                // The column stores a plain int, and unboxing it straight to the enum works
                // because the cast goes through the boxed int. Missing or DBNull cells give
                // AccessLevel.Invalid.
                AccessLevel acc = AccessLevel.Invalid;
                object valueObj = GetPropertyColumn("access");
                if (valueObj is int)
                    acc = (AccessLevel)valueObj;
                return acc;
            }
            set
            {
                SetPropertyColumn("access", (int)value);
            }
        }

        /// <summary>
        /// Snapshot value that SetOldValues fills. It is compared with Name in HasChanges and
        /// GetNewUpdateResults to decide whether a rename is reported.
        /// </summary>
        public string OldName
        {
            get
            {
                return _oldName;
            }
            set
            {
                _oldName = value;
            }
        }

        public int OldSubType
        {
            get
            {
                return _oldSubType;
            }
            set
            {
                _oldSubType = value;
            }
        }

        public bool OldInactive
        {
            get
            {
                return _oldInactive;
            }
            set
            {
                _oldInactive = value;
            }
        }

        public MesaObjectPriority Priority
        {
            get
            {
                // Medium is the fallback when the "priority" cell is empty, so an object whose
                // priority was never set reads the same as one set to Medium.
                MesaObjectPriority priorityVal = MesaObjectPriority.Medium;
                object valueObj = GetPropertyColumn("priority");
                if (valueObj is int)
                    priorityVal = (MesaObjectPriority)valueObj;
                return priorityVal;
            }
            set
            {
                SetPropertyColumn("priority", (int)value);
            }
        }

        public MesaObjectPriority OldPriority
        {
            get
            {
                return _oldPriority;
            }
            set
            {
                _oldPriority = value;
            }
        }

        public Guid ObjectId
        {
            get
            {
                // Cached in objectId. Guid.Empty means "not loaded", so the "objectid" column is
                // consulted until a non-empty Guid is found.
                if (Guid.Empty == objectId)
                {
                    object objectIdValue = GetPropertyColumn("objectid");
                    if (objectIdValue is Guid)
                        objectId = (Guid)objectIdValue;
                }
                return objectId;
            }
            set
            {
                SetPropertyColumn("objectid", value);
                objectId = value;
            }
        }

        public string Name
        {
            get
            {
                // An empty cached name triggers a read of the "name" column. A name set to
                // string.Empty is therefore re-read from the row on every call.
                if (0 == mesaObjName.Length)
                {
                    object nameValue = GetPropertyColumn("name");
                    if (nameValue is string)
                        mesaObjName = nameValue.ToString();
                }
                return mesaObjName;
            }
            set
            {
                // The value must not be null, because its Length is read first. Longer names are
                // cut to 255 characters: a 300-character name keeps characters 0 to 254 and drops
                // the last 45.
                if (value.Length > 255)
                    value = value.Substring(0, 255);
                SetPropertyColumn("name", value);
                mesaObjName = value;
            }
        }

        /// <summary>
        /// Alias for ObjectId, including its lazy load from the "objectid" column.
        /// </summary>
        public Guid Id
        {
            get
            {
                return ObjectId;
            }
        }

        public bool NameChanged
        {
            get
            {
                bool nameChanged = false;
                // Gives false unless the cell holds a bool, so DBNull reads as false.
                object valueObj = GetPropertyColumn("NameChanged");
                if (valueObj is bool)
                    nameChanged = Convert.ToBoolean(valueObj);
                return nameChanged;
            }
            set
            {
                SetPropertyColumn("NameChanged", value);
            }
        }

        /// <summary>
        /// The MaintenanceParm properties pass raw object values straight to and from their
        /// typeless columns, with no conversion. DBNull comes back as DBNull.Value.
        /// </summary>
        public object MaintenanceParm1
        {
            get
            {
                return GetPropertyColumn("MaintenanceParm1");
            }
            set
            {
                SetPropertyColumn("MaintenanceParm1", value);
            }
        }

        public object MaintenanceParm2
        {
            get
            {
                return GetPropertyColumn("MaintenanceParm2");
            }
            set
            {
                SetPropertyColumn("MaintenanceParm2", value);
            }
        }

        public object MaintenanceParm3
        {
            get
            {
                return GetPropertyColumn("MaintenanceParm3");
            }
            set
            {
                SetPropertyColumn("MaintenanceParm3", value);
            }
        }

        /// <summary>
        /// Get the value of a column of the properties row, null if not available.
        /// </summary>
        private object GetPropertyColumn(string columnName)
        {
            object propertyValue = null;
            // Returns null when the column name is empty, tblProps is null, the table has no row
            // or the column does not exist. Only row 0 is ever read.
            if (columnName.Length > 0 && tblProps != null && tblProps.Rows.Count > 0 && tblProps.Columns.Contains(columnName))
            {
                // A cell that was never set yields DBNull.Value, not null. Callers use "is" type
                // checks, so DBNull falls through to their defaults.
                propertyValue = tblProps.Rows[0][columnName];
            }
            return propertyValue;
        }

        /// <summary>
        /// Set the value of a column of the properties row if it differs from the current value.
        /// </summary>
        private void SetPropertyColumn(string columnName, object propertyValue)
        {
            // Unlike GetPropertyColumn, this does not check that the column exists before indexing
            // into row 0.
            if (columnName.Length > 0 && tblProps != null && tblProps.Rows.Count > 0)
            {
                // Writing only when the value differs keeps an unchanged row in the Unchanged
                // state. Assigning "A" over an existing "A" adds nothing to GetChanges, so
                // HasChanges stays false.
                if (!tblProps.Rows[0][columnName].Equals(propertyValue))
                    tblProps.Rows[0][columnName] = propertyValue;
            }
        }

        /// <summary>
        /// Public, and replaced wholesale by InitTables, Copy(MesaObject) and the DataSet
        /// constructor. Code that swaps it directly must call VerifyPropertiesTable, or tblProps
        /// keeps pointing at the old table.
        /// </summary>
        public DataSet DSMesaObject = null;

        /// <summary>
        /// Points at the "properties" table inside DSMesaObject, and VerifyPropertiesTable
        /// re-points it. When it is null, every property getter returns its default and every
        /// setter does nothing.
        /// </summary>
        private DataTable tblProps = null;
        /// <summary>
        /// Set only through SetSecurity, and only for AccessLevel.Private. SetOldValues clears it,
        /// so it counts as a pending change only until the next snapshot.
        /// </summary>
        private DataTable securityTable = null;

        //holds the name of the mesa object if it was not available when the mesaObject was created
        private string mesaObjName = string.Empty;

        /// <summary>
        /// Caches backed by the properties row. SetClassMembersFromDataSet refreshes them, but only
        /// from cells holding the expected type.
        /// </summary>
        private int objectType = 0;
        private int subType = 0;

        /// <summary>
        /// Snapshot fields: SetOldValues fills them, and HasChanges and GetNewUpdateResults compare
        /// them with the current values.
        /// </summary>
        public AccessLevel OldAccess = AccessLevel.Invalid;
        public Guid OldOwnerId = Guid.Empty;
        private string _oldName = string.Empty;
        private int _oldSubType = 0;
        private bool _oldInactive = false;
        private MesaObjectPriority _oldPriority = MesaObjectPriority.Medium;
        private Guid objectId = Guid.Empty;

        /// <summary>
        /// MinValue means "no new date requested". HasChanges treats any later value as a pending
        /// change, and SetOldValues resets both to MinValue.
        /// </summary>
        public DateTime NewCreateDate = DateTime.MinValue;
        public DateTime NewModifiedDate = DateTime.MinValue;
        /// <summary>
        /// -1 means "no new subtype". Any value of 0 or above makes HasChanges report a change
        /// until GetNewUpdateResults copies it into the results.
        /// </summary>
        public int NewSubType = -1;

        /// <summary>
        /// Constructor for MesaObject.  The dataset created will be empty.
        /// </summary>
        public MesaObject()
        {
            // The new DataSet has no tables, so tblProps stays null. Property reads then return
            // defaults and writes are ignored until InitTables, VerifyTables or
            // VerifyPropertiesTable builds the properties table.
            DSMesaObject = new DataSet("MesaObject");
            SetClassMembersFromDataSet();
        }

        /// <summary>
        /// This constructor will create member variables the order: objectId, object type, sub type
        /// from the row that is set to true in the DataTable.
        /// </summary>
        /// <param name="dsPopulatedMesaObj">The DataSet to </param>
        public MesaObject(DataSet dsPopulatedMesaObj)
        {
            if (DSMesaObject != null)
                DSMesaObject.Tables.Clear();
            // Works on a copy, so edits and AcceptChanges here leave the caller's DataSet and its
            // row states untouched.
            DSMesaObject = dsPopulatedMesaObj.Copy();
            // Adds any missing properties table, columns or row before the cached fields are read
            // from it.
            VerifyPropertiesTable();
            SetClassMembersFromDataSet();
            // Loaded data becomes the baseline, including a properties row that
            // VerifyPropertiesTable may just have added. A freshly loaded object therefore has no
            // DataSet changes.
            DSMesaObject.AcceptChanges();
        }

        public MesaObject(Guid mesaObjId, string objName, int mesaObjType, int subType, bool inactive, bool initItemsTables)
        {
            // Init builds the tables and accepts them. SetClassMembersFromDataSet then snapshots
            // the values, so the new object starts with HasChanges false.
            Init(mesaObjId, objName, mesaObjType, subType, inactive, initItemsTables);
            SetClassMembersFromDataSet();
        }

        public MesaObject(Guid mesaObjId, string objName, int mesaObjType, int subType, bool initItemsTables)
        {
            Init(mesaObjId, objName, mesaObjType, subType, false, initItemsTables);
            SetClassMembersFromDataSet();
        }

        /// <summary>
        /// MesaObject constructor that takes objectid, object name, object type,
        /// sub type as parameters.  This constructor will create a dataset with the values properly inserted in the name - value pair 
        /// format.
        /// </summary>
        /// <param name="mesaObjId">The ID of the Mesa Object</param>
        /// <param name="objName">The name of the Mesa Object</param>
        /// <param name="mesaObjType">The type of Mesa Object.  These types can be seen in Mesa.MesaType.</param>
        /// <param name="subType">The sub type of the Mesa Object.</param>
        public MesaObject(Guid mesaObjId, string objName, int mesaObjType, int subType)
        {
            // Equivalent to the six-argument constructor with inactive false and both item tables
            // created.
            Init(mesaObjId, objName, mesaObjType, subType, false, true);
            SetClassMembersFromDataSet();
        }

        /// <summary>
        /// Clones the Mesa Object
        /// </summary>
        /// <returns>Returns a cloned Mesa Object with no changes</returns>
        public MesaObject Copy()
        {
            // The constructor copies the DataSet again and accepts its changes. The identity
            // fields are then reassigned through the setters, which write the properties row only
            // where a value differs from what the row already holds.
            MesaObject newMesaObj = new MesaObject(DSMesaObject.Copy());
            newMesaObj.ObjectId = objectId;
            newMesaObj.Name = this.Name;
            newMesaObj.ObjectType = this.ObjectType;
            newMesaObj.SubType = this.SubType;
            newMesaObj.Inactive = this.Inactive;
            return newMesaObj;
        }

        /// <summary>
        /// Copy the passed in Mesa Object to the current one.
        /// </summary>
        /// <param name="mesaObjSrc"></param>
        public void Copy(MesaObject mesaObjSrc)
        {
            if (mesaObjSrc != null)
            {
                // DataSet.Clone copies the table structure but no rows. VerifyPropertiesTable then
                // adds a fresh empty properties row, and the item tables of the result start
                // empty.
                DSMesaObject = mesaObjSrc.DSMesaObject.Clone();
                VerifyPropertiesTable();
                // objectId and objectType are assigned to their fields only, with no column write.
                // Name, SubType and Inactive go through setters that fill the new properties row.
                this.objectId = mesaObjSrc.ObjectId;
                this.Name = mesaObjSrc.Name;
                this.objectType = mesaObjSrc.ObjectType;
                this.SubType = mesaObjSrc.SubType;
                this.Inactive = mesaObjSrc.Inactive;
                SetClassMembersFromDataSet();
                // Takes a snapshot of the source object, not of this one. This object's snapshot
                // was already refreshed by SetClassMembersFromDataSet on the line above.
                mesaObjSrc.SetOldValues();
                // Makes the values just written the baseline of the cloned DataSet, so they do not
                // show up in GetChanges.
                DSMesaObject.AcceptChanges();
            }
        }

        /// <summary>
        /// Initialized the MesaObject to passed in parameters.
        /// </summary>
        /// <param name="mesaObjId">Mesa object ID</param>
        /// <param name="objName">Mesa object name</param>
        /// <param name="mesaObjType">Mesa object type</param>
        /// <param name="subType">Mesa database subtype - used for size currently (larde, moderate, small)</param>
        public void Init(Guid mesaObjId, string objName, int mesaObjType, int subType, bool inactive, bool initializeItemsTables)
        {
            // Replaces DSMesaObject with a new DataSet, so any previous tables, rows and pending
            // changes are discarded.
            InitTables(initializeItemsTables);

            // The id and type go into the cached fields only. The "objectid" and "type" cells stay
            // DBNull, and the getters keep returning the cached values because those are non-empty
            // and positive.
            objectId = mesaObjId;
            this.Name = objName;
            this.objectType = mesaObjType;
            this.SubType = subType;
            this.Inactive = inactive;
            // Accepting here makes the initial name, subtype and inactive flag part of the
            // baseline, not pending changes.
            DSMesaObject.AcceptChanges();
        }

        // get the old values
        // user can use this to set DataSet Tables to null
        public void SetOldValues()
        {
            // Captures the current values as the comparison baseline. It also drops the pending
            // security table and the requested create and modified dates, so they count as changed
            // only once.
            _oldSubType = SubType;
            _oldPriority = Priority;
            _oldInactive = Inactive;
            _oldName = Name;
            OldAccess = Access;
            OldOwnerId = OwnerId;
            securityTable = null;
            NewModifiedDate = DateTime.MinValue;
            NewCreateDate = DateTime.MinValue;
        }

        /// <summary>
        /// Clear out the Mesa Object, setting all values to default.
        /// </summary>
        public void Clear()
        {
            // Each setter writes the properties row when it exists and updates the caches.
            // ObjectId set to Guid.Empty and ObjectType set to 0 leave the caches in their "reload
            // from column" state.
            Name = string.Empty;
            ObjectId = Guid.Empty;
            ObjectType = 0;
            SubType = 0;
            Access = AccessLevel.Invalid;
            Priority = MesaObjectPriority.Medium;
            OldSubType = 0;
            OldPriority = MesaObjectPriority.Medium;
            OldInactive = false;
            _oldName = string.Empty;
            OldAccess = AccessLevel.Invalid;
            OldOwnerId = Guid.Empty;
            securityTable = null;
            // DataSet.Clear removes every row from every table, including the properties row, so
            // later property reads fall back to defaults. DSMesaObject must not be null here,
            // because AcceptChanges below runs without the check.
            if (DSMesaObject != null)
                DSMesaObject.Clear();
            DSMesaObject.AcceptChanges();
        }

        private void SetClassMembersFromDataSet()
        {
            SetClassMembersFromDataSet(true);
        }

        /// <summary>
        /// Refreshes the four cached identity fields from the properties row. A cell of the wrong
        /// type or DBNull leaves the existing cache untouched.
        /// </summary>
        private void SetClassMembersFromDataSet(bool updateOldValues)
        {
            object infoValue = null;
            infoValue = GetPropertyColumn("type");
            if (infoValue is int)
                objectType = (int)infoValue;
            infoValue = GetPropertyColumn("subtype");
            if (infoValue is int)
                subType = (int)infoValue;

            infoValue = GetPropertyColumn("objectid");
            if (infoValue is Guid)
                objectId = (Guid)infoValue;

            infoValue = GetPropertyColumn("name");
            if (infoValue is string)
                mesaObjName = infoValue.ToString();

            // GetNewUpdateResults passes false so the snapshot survives long enough to be compared
            // with the current values.
            if (updateOldValues)
                SetOldValues();
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Get the number of items contained in this Mesa Object
        /// NOTE: this does NOT include the 3 system property rows
        /// </summary>
        public int ItemCount
        {
            get
            {
                int count = 0;
                // Counts value rows only: items plus itemsbulk. The properties table is never
                // counted, and a missing table contributes 0.
                if (DSMesaObject.Tables.Contains("items"))
                    count = DSMesaObject.Tables["items"].Rows.Count;
                if (DSMesaObject.Tables.Contains("itemsbulk"))
                    count += DSMesaObject.Tables["itemsbulk"].Rows.Count;
                return count;
            }
        }

        public int ItemCountNonName
        {
            get
            {
                int count = 0;
                if (DSMesaObject != null && DSMesaObject.Tables.Count > 0)
                {
                    if (DSMesaObject.Tables.Contains("items"))
                    {
                        count = DSMesaObject.Tables["items"].Rows.Count;
                        // A lone items row whose type column equals ObjectField.Name is not
                        // counted. Example: items holding only the name row plus 2 itemsbulk rows
                        // gives 0 + 2 = 2, but a second items row makes it 2 + 2 = 4.
                        if (count == 1)
                        {
                            if (DSMesaObject.Tables["items"].Rows[0][0] is int && ((int)DSMesaObject.Tables["items"].Rows[0][0] == (int)ObjectField.Name))
                            {
                                count = 0;
                            }
                        }
                    }
                    if (DSMesaObject.Tables.Contains("itemsbulk"))
                        count += DSMesaObject.Tables["itemsbulk"].Rows.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Initialize the tables obtained from database
        /// </summary>
        public void InitTables(bool initializeItemsTables)
        {
            // Rebuilds the DataSet from scratch. Properties is added first, then items, then
            // itemsbulk, which gives them the table indexes 0, 1 and 2 that SetAllItemsToSave
            // relies on.
            DSMesaObject = new DataSet("MesaObject");
            VerifyPropertiesTable();
            if (initializeItemsTables)
            {
                // items stores one scalar per row: an int item type plus an untyped value. Values
                // are read positionally, so GetDataRowVal expects "val" at column index 1.
                DataTable items = DSMesaObject.Tables.Add("items");
                if (items != null)
                {
                    items.Columns.Add("type", System.Type.GetType("System.Int32"));
                    items.Columns.Add("val", System.Type.GetType("System.Object"));
                }

                // itemsbulk stores large values: column 1 is binary and column 2 is text.
                // GetDataRowBulkValText reads column index 2.
                DataTable itemsbulk = DSMesaObject.Tables.Add("itemsbulk");
                if (itemsbulk != null)
                {
                    itemsbulk.Columns.Add("type", System.Type.GetType("System.Int32"));
                    itemsbulk.Columns.Add("valimage", System.Type.GetType("System.Byte[]"));
                    itemsbulk.Columns.Add("valtext", System.Type.GetType("System.String"));
                }
            }
            // An empty properties row added by VerifyPropertiesTable becomes an unchanged baseline
            // row.
            DSMesaObject.AcceptChanges();
        }

        public void VerifyTables()
        {
            // Unlike InitTables, this keeps existing tables and rows and only adds what is
            // missing. No AcceptChanges follows, so a properties row it creates stays in the Added
            // state.
            if (DSMesaObject == null)
            {
                InitTables(true);
            }
            else
            {
                VerifyPropertiesTable();
                if (!DSMesaObject.Tables.Contains("items"))
                {
                    DataTable items = DSMesaObject.Tables.Add("items");
                    if (items != null)
                    {
                        items.Columns.Add("type", System.Type.GetType("System.Int32"));
                        items.Columns.Add("val", System.Type.GetType("System.Object"));
                    }
                }
                if (!DSMesaObject.Tables.Contains("itemsbulk"))
                {
                    DataTable itembulk = DSMesaObject.Tables.Add("itemsbulk");
                    if (itembulk != null)
                    {
                        itembulk.Columns.Add("type", System.Type.GetType("System.Int32"));
                        itembulk.Columns.Add("valimage", System.Type.GetType("System.Byte[]"));
                        itembulk.Columns.Add("valtext", System.Type.GetType("System.String"));
                    }
                }
            }
        }

        public int FieldCount
        {
            get
            {
                int count = 0;
                // Reading ValidItemTable and ValidItemBulkTable runs VerifyTables, so this count
                // can create missing tables or even a whole new DataSet as a side effect.
                if (ValidItemTable)
                {
                    count += DSMesaObject.Tables["items"].Rows.Count;
                }

                if (ValidItemBulkTable)
                {
                    count += DSMesaObject.Tables["itemsbulk"].Rows.Count;
                }
                return count;
            }
        }

        /// <summary>
        /// Returns true if DSMesaObject contains a table with the name Items.  The Items table is the standard
        /// place for the actions to store their item/value pairs pulled from the database
        /// </summary>
        public bool ValidItemTable
        {
            get
            {
                bool valid = false;
                try
                {
                    // A read of this property can change the object: VerifyTables may replace a
                    // null DSMesaObject or add missing tables and the properties row.
                    VerifyTables();
                    if (DSMesaObject != null)
                        if (DSMesaObject.Tables.Count > 0)
                            valid = DSMesaObject.Tables["items"] != null;
                }
                catch
                {
                    //ignore
                }
                return valid;
            }
        }

        /// <summary>
        /// Returns true if DSMesaObject contains a table with the name ItemsBulk.  The ItemsBulk table is the standard
        /// place for the actions to store the files/images that are associated with the mesa object.
        /// </summary>
        public bool ValidItemBulkTable
        {
            get
            {
                bool valid = false;
                try
                {
                    VerifyTables();
                    if (DSMesaObject != null)
                        if (DSMesaObject.Tables.Count > 0)
                            valid = DSMesaObject.Tables["itemsbulk"] != null;
                }
                catch
                {
                    //ignore
                }
                return valid;
            }
        }

        public bool ContainsItem(int itemType)
        {
            bool contains = false;
            if (ValidItemTable)
            {
                try
                {
                    // Builds a DataTable.Select expression such as "type = 12" for itemType 12,
                    // matched against the int "type" column.
                    string filter = string.Format("type = {0}", itemType);
                    DataRow[] rows = DSMesaObject.Tables["items"].Select(filter);
                    contains = rows.Length > 0;
                }
                catch
                {
                    // ignore
                }
            }
            return contains;
        }

        /// <summary>
        /// Get the data row with the corresponding itemType
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public DataRow GetDataRow(int itemType)
        {
            DataRow dr = null;
            if (ValidItemTable)
            {
                try
                {
                    string filter = string.Format("type = {0}", itemType);
                    DataRow[] rows = DSMesaObject.Tables["items"].Select(filter);
                    // Returns the first matching row only, and it is the live row, so edits to it
                    // change DSMesaObject directly. Later rows with the same type are never seen.
                    if (rows.Length > 0)
                        return rows[0];
                }
                catch
                {
                    //ignore
                }
            }
            return dr;
        }

        /// <summary>
        /// Get the value (item 1) of the data row with the corresponding itemType
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public object GetDataRowVal(int itemType)
        {
            object val = null;
            try
            {
                DataRow dr = GetDataRow(itemType);
                // Index 1 is the "val" column of the items schema. An empty cell comes back as
                // DBNull.Value, not null.
                if (dr != null)
                    val = dr[1];
            }
            catch
            {
                //ignore
            }
            return val;
        }

        /// <summary>
        /// Get the value of the long text field stored in the ItemBulk table.  Return string.Empty if not found.
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public string GetDataRowBulkValText(int itemType)
        {
            string bulkTextValue = string.Empty;
            if (ValidItemBulkTable)
            {
                try
                {
                    DataRow dr = GetDataRowBulk(itemType);
                    if (dr != null)
                    {
                        Object bulkTextObj = dr[2];  // 0 is itemType, 1 is image value, 2 is text value
                        // DBNull and any non-string value fall back to string.Empty, matching the
                        // missing-row case.
                        if (bulkTextObj != null && bulkTextObj is string)
                            bulkTextValue = (string)bulkTextObj;
                    }
                }
                catch
                {
                    //ignore
                }
            }
            return bulkTextValue;
        }

        public bool RemoveDataRow(DataRow dr, bool bulkTable)
        {
            bool removed = false;
            if (dr != null)
            {
                try
                {
                    // The flag only picks which table's validity check gates the deletion. The row
                    // is deleted from whichever table owns it. Delete marks it Deleted, so it
                    // still appears in GetChanges until AcceptChanges.
                    if (bulkTable && ValidItemBulkTable)
                    {
                        dr.Delete();
                        removed = true;
                    }
                    else if (ValidItemTable)
                    {
                        dr.Delete();
                        removed = true;
                    }
                }
                catch
                {
                    //ignore
                }
            }
            return removed;
        }

        public DataRow GetDataRowBulk(int itemType)
        {
            DataRow dr = null;
            if (ValidItemBulkTable)
            {
                try
                {
                    string filter = string.Format("type = {0}", itemType);
                    DataRow[] rows = DSMesaObject.Tables["itemsbulk"].Select(filter);
                    if (rows.Length > 0)
                        return rows[0];
                }
                catch
                {
                    //ignore
                }
            }
            return dr;
        }

        public void ChangeItemId(int itemIdFrom, int itemIdTo)
        {
            // The bulk table is searched first. If both tables hold a row of itemIdFrom, only the
            // first bulk match is renumbered, and a missing type does nothing.
            DataRow targetRow = GetDataRowBulk(itemIdFrom);
            if (targetRow == null)
                targetRow = GetDataRow(itemIdFrom);
            if (targetRow != null)
                targetRow["type"] = itemIdTo;
        }

        public string GetCreatedDateString()
        {
            // Created falls back to DateTime.MinValue, so an object with no created date still
            // produces a formatted string.
            return Created.ToString(Mesa.CBDateFormat.GeneralDateAndTime.FormatString);
        }

        public string GetModifiedDateString()
        {
            return Modified.ToString(Mesa.CBDateFormat.GeneralDateAndTime.FormatString);
        }

        public string GetDump(ref string dumpText)
        {
            string msg = string.Empty;
            if (DSMesaObject != null)
            {
                try
                {
                    // The XML goes out through dumpText, and the return value is an error message,
                    // empty on success. With a null DSMesaObject, dumpText is left as passed in
                    // and the result is empty.
                    dumpText = DSMesaObject.GetXml();
                }
                catch (Exception e)
                {
                    msg = "ERROR:  Unable to retrieve the a dump of the Mesa object.\r\n\r\nReason: " + e.Message;
                }
            }
            return msg;
        }

        public bool VerifyPropertiesTable()
        {
            bool success = false;
            try
            {
                // DSMesaObject must already exist, because a NullReferenceException here is caught
                // and leaves tblProps null. Existing columns keep their types, and only missing
                // ones are added.
                if (!DSMesaObject.Tables.Contains("properties"))
                {
                    tblProps = DSMesaObject.Tables.Add("properties");
                }
                if (DSMesaObject.Tables.Contains("properties"))
                    tblProps = DSMesaObject.Tables["properties"];
                else
                    tblProps = null;

                if (tblProps != null)
                {
                    if (!tblProps.Columns.Contains("objectid"))
                        tblProps.Columns.Add("objectid", typeof(Guid));
                    if (!tblProps.Columns.Contains("type"))
                        tblProps.Columns.Add("type", typeof(int));
                    if (!tblProps.Columns.Contains("name"))
                        tblProps.Columns.Add("name", typeof(string));
                    if (!tblProps.Columns.Contains("created"))
                        tblProps.Columns.Add("created", typeof(DateTime));
                    if (!tblProps.Columns.Contains("modified"))
                        tblProps.Columns.Add("modified", typeof(DateTime));
                    // Created lower-case, yet read and written as "OwnerId". Name lookups on
                    // DataColumnCollection and DataRow fall back to a case-insensitive match, so
                    // both refer to this column.
                    if (!tblProps.Columns.Contains("ownerid"))
                        tblProps.Columns.Add("ownerid", typeof(Guid));
                    if (!tblProps.Columns.Contains("access"))
                        tblProps.Columns.Add("access", typeof(int));
                    if (!tblProps.Columns.Contains("priority"))
                        tblProps.Columns.Add("priority", typeof(int));
                    if (!tblProps.Columns.Contains("subtype"))
                        tblProps.Columns.Add("subtype", typeof(int));
                    if (!tblProps.Columns.Contains("inactive"))
                        tblProps.Columns.Add("inactive", typeof(bool));
                    if (!tblProps.Columns.Contains("NameChanged"))
                        tblProps.Columns.Add("NameChanged", typeof(bool));
                    if (!tblProps.Columns.Contains("OwnerName"))
                        tblProps.Columns.Add("OwnerName", typeof(string));

                    //the following are general purpose fields that can be used by applications
                    //on a case by case basis (string value, number value, bool value).. for now they
                    //are placeholders.  Each field is based on the database field type (MaintenanceParm1 is sql_variant)
                    if (!tblProps.Columns.Contains("MaintenanceParm1"))
                        tblProps.Columns.Add("MaintenanceParm1", typeof(object));
                    if (!tblProps.Columns.Contains("MaintenanceParm2"))
                        tblProps.Columns.Add("MaintenanceParm2", typeof(object));
                    if (!tblProps.Columns.Contains("MaintenanceParm3"))
                        tblProps.Columns.Add("MaintenanceParm3", typeof(object));

                }
                // The properties row is added only when the table is empty, so a loaded row is
                // never replaced. Every property accessor works on row 0 alone.
                if (tblProps != null && tblProps.Rows.Count == 0)
                {
                    tblProps.Rows.Add(tblProps.NewRow());
                }
            }
            catch
            {
                // Any failure leaves the object in the "no properties table" state, where getters
                // give defaults and setters do nothing. The method then returns false.
                tblProps = null;
            }
            success = (tblProps != null);
            return success;
        }

        /// <summary>
        /// Return true if the Mesa object has changes that need to be committed, false otherwise.
        /// </summary>
        /// <returns></returns>
        public bool HasChanges()
        {
            bool HasChanges = false;
            if (DSMesaObject != null)
                HasChanges = DSMesaObject.HasChanges();
            // Each check runs only while nothing has been found yet. DataSet row changes come
            // first, then each snapshot comparison, then the pending sentinels.
            if (!HasChanges) HasChanges = (OldOwnerId != OwnerId);
            if (!HasChanges) HasChanges = (OldAccess != Access);
            if (!HasChanges) HasChanges = (_oldSubType != SubType);
            if (!HasChanges) HasChanges = (_oldPriority != Priority);
            if (!HasChanges) HasChanges = (_oldInactive != Inactive);
            if (!HasChanges) HasChanges = (_oldName != Name);
            if (!HasChanges) HasChanges = (NewSubType >= 0);
            if (!HasChanges) HasChanges = (NewCreateDate > DateTime.MinValue);
            if (!HasChanges) HasChanges = (NewModifiedDate > DateTime.MinValue);
            // A pending security table counts only for Private access, matching SetSecurity, which
            // stores one only in that case.
            if (!HasChanges && Access == AccessLevel.Private)
                HasChanges = securityTable != null;

            return HasChanges;
        }

        /// <summary>
        /// Reject and any changes made to the underlying object.
        /// </summary>
        public void AbortChanges()
        {
            // RejectChanges restores rows to their state at the last AcceptChanges. The cached
            // fields and the Old snapshot are not touched, so a cached Name or SubType can still
            // hold the edited value.
            if (DSMesaObject != null)
                DSMesaObject.RejectChanges();
        }

        public MesaObjectUpdateResults GetNewUpdateResults()
        {
            // Uses the requested modified date, which stays DateTime.MinValue unless a caller set
            // NewModifiedDate.
            return GetNewUpdateResults(this.NewModifiedDate);
        }

        public MesaObjectUpdateResults GetNewUpdateResults(DateTime forcedModifiedTime)
        {
            // Refreshes the cached id, type, subtype and name from the properties row without
            // overwriting the snapshot, which the comparisons below still need.
            SetClassMembersFromDataSet(false);
            MesaObjectUpdateResults updRes = new MesaObjectUpdateResults(objectType, subType, objectId, forcedModifiedTime);
            updRes.NewCreateTime = NewCreateDate;
            updRes.NewSubType = this.NewSubType;

            // GetChanges returns null when no row is Added, Modified or Deleted. The change flags
            // then stay false and the snapshot is kept, even if a scalar differs from its Old
            // value.
            DataSet dsChanges = DSMesaObject.GetChanges();
            if (dsChanges != null)
            {
                updRes.ChangesToApplyTransferXml = MesaUtilsBase.DataSetToXmlWithSchema(dsChanges);
                // Each flag compares the snapshot with the current value. For example, OldName "A"
                // and Name "B" set NameChanged true and MesaObjName "B".
                if (_oldSubType != SubType)
                {
                    updRes.SubTypeChanged = true;
                    updRes.MesaObjSubType = SubType;
                }
                if (_oldPriority != Priority)
                {
                    updRes.PriorityChanged = true;
                    updRes.MesaObjPriority = (int)Priority;
                }
                if (_oldInactive != Inactive)
                {
                    updRes.InactiveChanged = true;
                    updRes.MesaObjInactive = Inactive;
                }
                if (_oldName != Name)
                {
                    updRes.NameChanged = true;
                    updRes.MesaObjName = Name;
                }
                if (OldAccess != Access)
                {
                    updRes.SecurityChanged = true;
                    updRes.MesaObjAccess = Access;
                }

                // A pending Private security table is serialized even when the access level itself
                // did not change.
                if (Access == AccessLevel.Private && securityTable != null)
                {
                    updRes.SecurityChanged = true;
                    updRes.MesaObjAccess = Access;
                    updRes.SecuritySettings = SecurityProcessor.ConvertSecurityTableToString(securityTable);
                }
                if (OldOwnerId != OwnerId)
                {
                    updRes.SecurityChanged = true;
                    updRes.MesaObjOwnerId = OwnerId;
                }
                // After this, a second call finds no snapshot differences. The DataSet rows stay
                // pending until UpdateFromUpdateResults or another AcceptChanges runs.
                SetOldValues();
            }
            return updRes;
        }

        /// <summary>
        /// Apply the update results of a data push or pull to this Mesa Object
        /// NOTE: this will update the Modified date and clear out the dataset incase it was a data pull
        /// </summary>
        /// <param name="mesaObjUpdResults"></param>
        /// <returns></returns>
        public string UpdateFromUpdateResults(MesaObjectUpdateResults mesaObjUpdResults)
        {
            string error = string.Empty;
            if (mesaObjUpdResults == null)
                return error;
            // Writes the server's modified time into the properties row. AcceptChanges below then
            // folds that write into the baseline, so it never counts as a local change.
            this.Modified = mesaObjUpdResults.NewModifiedTime;
            // Only the cached name is updated, not the "name" column. The Name getter keeps
            // returning this cached value while it is non-empty.
            if (mesaObjUpdResults.NameChanged)
                mesaObjName = mesaObjUpdResults.MesaObjName;
            SetOldValues();
            if (DSMesaObject != null)
                DSMesaObject.AcceptChanges();
            // Returns string.Empty on every path, including a null argument.
            return error;
        }

        public NameGuidType GetNameGuidType()
        {
            return new NameGuidType(Name, ObjectId, ObjectType, SubType, Inactive);
        }

        public MesaObject Clone()
        {
            MesaObject mesaObjNew = new MesaObject();
            // Copy(MesaObject) replaces the new object's empty DataSet with a structural clone of
            // this one plus rebuilt properties, so the item rows are not carried over.
            mesaObjNew.Copy(this);
            return mesaObjNew;
        }

        public void SetAllItemsToSave()
        {
            int i = 0;
            //set all items in items table
            if (MesaUtilsBase.DSHasTableAndRowCount(DSMesaObject, 1, 1))
            {
                i = 0;
                // Index 1 is "items" and index 2 is "itemsbulk" only when the tables were created
                // in InitTables order, with properties first.
                for (; i < DSMesaObject.Tables[1].Rows.Count; i++)
                {
                    // Only Unchanged rows are flagged. SetModified on an Added or Deleted row
                    // would throw, and rows that are already Modified need nothing, so GetChanges
                    // then includes every live row.
                    if (DSMesaObject.Tables[1].Rows[i].RowState == DataRowState.Unchanged)
                        DSMesaObject.Tables[1].Rows[i].SetModified();
                }
            }
            if (MesaUtilsBase.DSHasTableAndRowCount(DSMesaObject, 2, 1))
            {
                i = 0;
                for (; i < DSMesaObject.Tables[2].Rows.Count; i++)
                {
                    if (DSMesaObject.Tables[2].Rows[i].RowState == DataRowState.Unchanged)
                        DSMesaObject.Tables[2].Rows[i].SetModified();
                }
            }
        }

        public void SetSecurity(AccessLevel access, Guid ownerId, DataTable dtSecurity)
        {
            // AccessLevel.Invalid means "leave access and security as they are". Any other level
            // replaces the access, and every non-Private level also drops a stored security table.
            if (access != AccessLevel.Invalid)
            {
                this.Access = access;
                if (access == AccessLevel.Private)
                    securityTable = dtSecurity;
                else
                    securityTable = null;
            }

            // Guid.Empty means "keep the current owner", so this method cannot clear the owner.
            if (ownerId != Guid.Empty)
                this.OwnerId = ownerId;
        }
    }

    /// <summary>
    /// This object contains information about a MesaObject after a data push or pull.
    /// </summary>
    [Serializable]
    public class MesaObjectUpdateResults
    {
        /// <summary>
        /// Filled by MesaObject.GetNewUpdateResults from its cached and snapshot values. The name,
        /// subtype, priority, inactive, access and owner fields are meaningful only when the
        /// matching change flag is set.
        /// </summary>
        public Guid MesaObjId = Guid.Empty;
        public int MesaObjType = 0;
        public string MesaObjName = string.Empty;
        public int MesaObjSubType = 0;
        public bool MesaObjInactive = false;
        public int MesaObjPriority = 0;
        public AccessLevel MesaObjAccess = AccessLevel.Invalid;
        public Guid MesaObjOwnerId = Guid.Empty;

        //transferred across
        public string SecuritySettings = string.Empty;

        //times new times of additions or changes
        public DateTime NewModifiedTime = DateTime.MinValue;
        public DateTime NewCreateTime = DateTime.MinValue;

        /// <summary>
        /// -1 means no subtype change was requested, mirroring MesaObject.NewSubType.
        /// </summary>
        public int NewSubType = -1;

        //xml version of the resulting dataset pushed to AMDB
        //or pulled from AMDB
        //will be null if there were no changes to what's stored in AMDB
        public string ChangesToApplyTransferXml = string.Empty;

        //these are the errors if any that occurred while an update was being called for this object
        public string UpdateErrorMessage = string.Empty;

        //true if the object errored during  the update
        public bool ErroredDuringUpdate = false;

        //true if the object's Modified field was modified on the AMDB during the push/pull
        public bool ModifiedOnUpdate = false;

        /// <summary>
        /// Set only when a DataSet change existed and the matching snapshot comparison found a
        /// difference. SecurityChanged also covers owner changes and a pending Private security
        /// table.
        /// </summary>
        public bool NameChanged = false;
        public bool SubTypeChanged = false;
        public bool InactiveChanged = false;
        public bool PriorityChanged = false;
        public bool SecurityChanged = false;

        public MesaObjectUpdateResults()
        {
        }

        /// <summary>
        /// The creation and subtype request fields keep their defaults, and GetNewUpdateResults
        /// assigns them afterwards.
        /// </summary>
        public MesaObjectUpdateResults(int mesaObjType, int mesaObjSubType, Guid mesaObjId, DateTime newModifiedTime)
        {
            MesaObjType = mesaObjType;
            MesaObjSubType = mesaObjSubType;
            MesaObjId = mesaObjId;
            NewModifiedTime = newModifiedTime;
        }

        /// <summary>
        /// Obtain the Datset from the ChangesToApplyTransferXml.
        /// </summary>
        /// <returns></returns>
        public DataSet GetChangesToApply()
        {
            // Rebuilds the DataSet from the serialized changes that DataSetToXmlWithSchema
            // produced.
            return MesaUtilsBase.XmlToDataSet(ChangesToApplyTransferXml);
        }

        public void ConvertDates(bool local)
        {
            if (local)
            {
                // DateTime.MinValue is the "not set" sentinel and is skipped, so an unset time
                // stays recognisable after either conversion. Only real times are shifted, to
                // local time when local is true and to UTC otherwise.
                if (NewModifiedTime != DateTime.MinValue)
                    NewModifiedTime = NewModifiedTime.ToLocalTime();
                if (NewCreateTime != DateTime.MinValue)
                    NewCreateTime = NewCreateTime.ToLocalTime();
            }
            else
            {
                if (NewModifiedTime != DateTime.MinValue)
                    NewModifiedTime = NewModifiedTime.ToUniversalTime();
                if (NewCreateTime != DateTime.MinValue)
                    NewCreateTime = NewCreateTime.ToUniversalTime();
            }
        }
    }
}
