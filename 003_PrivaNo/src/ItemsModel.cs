using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MesaUtilities;
using Mesa;
using System.ComponentModel;

namespace PrivaNo
{
    /// <summary>
    /// This is going to be a catch all model object that can manage forms even when there isn't an object backing it.
    /// </summary>
    public class ItemsModel : IFormModel
    {
        #region Fields
        private const int NameItemType = 1026;
        private const int PhoneNumberItemType = 1035;
        private const int EmailAddressItemType = 1259;
        private const int SubTypeDefaultItemType = 20;
        private const int HistoryObjectType = 18;
        private const int DefaultAccessLevel = 4;
        bool _canEdit = false;
        bool _isPlaceHolder;
        BackgroundWorker _getDataWorker;
        protected Mesa.MesaApi _mesaApi;
        Domain.CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;
        DataSet _objectData;
        Guid _idToLoad = Guid.Empty;
        int[] linkedTypes = { 53, 7, 58 };
        #endregion

        #region Constructor
        public ItemsModel()
        {
            _getDataWorker = new BackgroundWorker();
            _getDataWorker.WorkerSupportsCancellation = true;
            _getDataWorker.DoWork += GetData;
            _getDataWorker.RunWorkerCompleted += DataRetrieved;
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised when the data has been retrieved.
        /// </summary>
        [Description("Raised when the data has been retrieved.")]
        public event GetDataCompletedEventHandler GetDataNoWaitCompleted;
        /// <summary>
        /// Raised when there is an error retrieving data.
        /// </summary>
        [Description("Raised when there is an error retrieving data.")]
        public event ExceptionRaisedEventHandler ErrorRaised;
        #endregion

        #region Properties
        public Guid ObjectId
        {
            get { return MesaUtilsBase.ParseGuid(GetProperty(ObjectField.ObjectID)); }
            // The Id and Type setters ignore values on purpose; Id is set through SetValue in New
            // or NewAndLink, and Type comes from the loaded data.
            set { } // Can't set the ObjectId this way
        }
        public int ObjectType
        {
            get { return MesaUtilsBase.ParseInteger(GetProperty(ObjectField.ObjectType), 0); }
            set { } // Can't set the Object Type this way
        }
        public string Name
        {
            get { return MesaUtilsBase.ParseString(GetProperty(NameItemType)); }
            set { SetValue(NameItemType, value); }
        }
        public int SubType
        {
            get { return MesaUtilsBase.ParseInteger(GetProperty(ObjectField.Class), 0); }
            set { SetValue((int)ObjectField.Class, value); }
        }
        public bool Inactive
        {
            get { return MesaUtilsBase.ParseBoolean(GetProperty(ObjectField.Status), false); }
            set { SetValue((int)ObjectField.Status, value); }
        }
        /// <summary>
        /// Falls back to DefaultAccessLevel when there is no data or the access column is empty.
        /// </summary>
        public int AccessLevel { get { return MesaUtilsBase.ParseInteger(GetProperty(ObjectField.AccessLevel), DefaultAccessLevel); } }
        public bool CanEdit
        {
            get { return _canEdit; }
            set
            {
                _canEdit = value;
            }
        }
        #endregion

        #region Initialize
        public void Initialize(object mesaApi)
        {
            _mesaApi = mesaApi as Mesa.MesaApi;
        }
        #endregion

        #region Data Retrieval
        /// <summary>
        /// Use this call to retrieve the object data for this model. This call IS blocking, it WILL NOT return until the call to the server
        /// to retrieve the data has been completed. It is recommended that this only be used where asynchronous calls are not available.
        /// This will clear the current data, so if there are unsaved changes that will be lost.
        /// </summary>        
        public void GetDataWait(Guid objectId)
        {
            try
            {
                if (objectId != Guid.Empty)
                {
                    _objectData = _mesaApi.GetObjectData(objectId, out _canEdit);
                    // The dates are converted to local time before AcceptChanges, so the converted
                    // values become the baseline and Save converts only rows the user changed back
                    // to UTC.
                    ConvertObjectDates(ref _objectData, true);
                    if (_objectData != null)
                    {
                        _objectData.AcceptChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                if (this.ErrorRaised != null)
                {
                    ErrorRaised(this, new ExceptionRaisedEventArgs(ex));
                }
            }
        }
        /// <summary>
        /// This method is used to retrieve all data about this object.  This is PREFERRED over making calls to get other data 
        /// about the object.
        /// This will clear the current data, so if there are unsaved changes that will be lost.
        /// </summary>        
        public void GetDataNoWait(Guid objectId)
        {
            // While the worker is busy, only the most recent id is kept in _idToLoad; earlier ids
            // passed during the same busy period are overwritten and never loaded.
            if (_getDataWorker.IsBusy)
            {
                // If this is called multiple times with different items (ie: the user skipping up and down the list)
                // we want to cancel the last thread and make a call to start another so we are always getting the latest data
                // but this prevents queuing up a bunch of calls that don't need to be made. We don't need to VIEW all the data
                // we just want to get the latest data
                _idToLoad = objectId;
                _getDataWorker.CancelAsync();
            }
            else
            {
                // Clearing _idToLoad here means that if this run is later cancelled by
                // CancelAllRequests, DataRetrieved sees an empty id and does not restart.
                _idToLoad = Guid.Empty;
                _getDataWorker.RunWorkerAsync(objectId);
            }
        }
        /// <summary>
        /// The worker thread does all the work.
        /// </summary>        
        private void GetData(object sender, DoWorkEventArgs e)
        {
            Guid objectId = MesaUtilsBase.ParseGuid(e.Argument);
            DataSet dsResults = null;
            if (objectId != Guid.Empty)
            {
                // This runs on the worker thread and writes _canEdit through ref while the UI
                // thread may read CanEdit, so CanEdit can change before DataRetrieved runs.
                dsResults = _mesaApi.GetObjectData(objectId, out _canEdit);
                ConvertObjectDates(ref dsResults, true);
            }
            e.Result = dsResults;
            // Cancellation is checked only after the server call returns, so a cancelled fetch
            // still finishes its round trip; setting e.Cancel makes DataRetrieved discard the
            // result instead of replacing _objectData.
            e.Cancel = this._getDataWorker.CancellationPending;
        }
        private void DataRetrieved(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (this.ErrorRaised != null)
                {
                    ErrorRaised(this, new ExceptionRaisedEventArgs(e.Error));
                }
            }
            else if (e.Cancelled)
            {
                // If the idToLoad is empty then it was cancelled from a call to this.CancelAllRequests(), which means
                // we don't want the latest data. Otherwise we want to start another call to get the latest data
                if (_idToLoad != Guid.Empty)
                {
                    // A fetch for the newest requested id starts only once the previous worker has
                    // finished, so a rapid series of requests results in at most one running and
                    // one pending load, never a queue.
                    GetDataNoWait(_idToLoad);
                }
            }
            else
            {
                // This replaces the whole DataSet and discards any unsaved edits; AcceptChanges
                // then marks the loaded and date-converted rows as unchanged, so the local-time
                // conversion itself is not sent back as a change.
                _objectData = e.Result as DataSet;
                if (_objectData != null)
                {
                    _objectData.AcceptChanges();
                }
                if (this.GetDataNoWaitCompleted != null)
                {
                    GetDataNoWaitCompleted(this, new EventArgs());
                }
            }
        }
        #endregion

        #region Formulas and Drop Down Values
        /// <summary>
        /// Use this function to get a list of formulas
        /// </summary>        
        public List<FormulaModel> GetFormulaFields(int objectType)
        {
            return _mesaApi.ReadFormulas(objectType);
        }
        /// <summary>
        /// Use this function rather than Schema.GetAllDropDownvalues. This is because this calls the web services, which will have the correct
        /// values for the schema as of the last web services call rather than whatever is the current schema (from an older object getting
        /// the schema) which isn't updated until this call is made.
        /// </summary>        
        public Dictionary<string, List<SchemaItemValue>> GetAllDropDownValues(int objectType)
        {
            return _mesaApi.GetAllDropDownValues(objectType);
        }
        #endregion

        #region Load Default Values
        /// <summary>
        /// If there isn't a sub type, use this call to load the default values. This overwrites any existing values.
        /// WARNING: THIS CALL SHOULD NOT BE MADE IF YOU ARE NOT USING IT TO CREATE A NEW OBJECT.   
        /// </summary>        
        public void LoadDefaultValues(int objectType)
        {
            DataTable defaultValues = _mesaApi.GetDefaultValues(objectType, false);
            // Defaults are applied only when the server returns rows; a placeholder is created
            // first so that SetValue has a DataSet to write into.
            if (defaultValues != null && defaultValues.Rows.Count > 0)
            {
                if (_objectData == null)
                {
                    NewPlaceholder(objectType);
                }
                DataRow dr = null;
                int itemType = 0, valueType = 0;
                object itemValue = null;
                bool hasValuetype = defaultValues.Columns.Contains("valuetype");
                for (int i = 0; i < defaultValues.Rows.Count; i++)
                {
                    dr = defaultValues.Rows[i];
                    itemType = MesaUtilsBase.ParseInteger(dr["itemtype"], 0);
                    // The subtype default is skipped here because the subtype is chosen when the
                    // object is created; item type 0, or a value that does not parse, is skipped
                    // too.
                    if (itemType != SubTypeDefaultItemType && itemType > 0)
                    {
                        itemValue = dr["value"];
                        if (hasValuetype)
                        {
                            valueType = MesaUtilsBase.ParseInteger(dr["valuetype"], -1);
                            // A positive valuetype marks a lookup default, which is wrapped in a
                            // NameGuidType so that SetValue writes the object id, type and name.
                            if (valueType > 0)
                            {
                                itemValue = new NameGuidType()
                                {
                                    GuidId = MesaUtilsBase.ParseGuid(itemValue),
                                    Name = MesaUtilsBase.ParseString(dr["valuename"]),
                                    Type = valueType
                                };
                            }
                        }
                        SetValue(itemType, itemValue);
                    }
                }
            }
        }
        #endregion

        #region Cancel All Requests
        /// <summary>
        /// This method prevents any further calls to GetDataNoWaitCompleted() from being called.
        /// You might want to use this when leaving a form to cancel pending requests
        /// </summary>        
        public void CancelAllRequests()
        {
            // Because _idToLoad is emptied before the cancel, a running fetch completes as
            // cancelled and DataRetrieved neither raises GetDataNoWaitCompleted nor starts another
            // load.
            _idToLoad = Guid.Empty;
            _getDataWorker.CancelAsync();
        }
        #endregion

        #region Get Value
        /// <summary>
        /// Use this call to see if this item has a value
        /// </summary>        
        public bool HasValue(int itemType)
        {
            return !MesaUtilsBase.ValueIsEmpty(GetValue(itemType));
        }
        /// <summary>
        /// Use this call if you want to get a property value (or a field that is also a property)
        /// </summary>        
        public object GetValue(ObjectField propertyType)
        {
            return GetValue((int)propertyType);
        }
        /// <summary>
        /// Use this call to get an unprepared value. These are the values you will get back if there is no data.  ie: you will get nulls if there is no phone number value like it is done by default.
        /// If you want to use the type prepared values, like: String.Empty instead of null for phone numbers, then call GetValue(string itemType) instead.
        /// </summary>        
        public object GetValue(int itemType)
        {
            return GetValue(ObjectType, -1, itemType);
        }
        /// <summary>
        /// Use this call to get a value from the object.
        /// </summary>        
        public object GetValue(int objectType, int parentItemType, int itemType)
        {
            DataRow dataRow = null;
            return GetValue(objectType, parentItemType, itemType, out dataRow);
        }
        /// <summary>
        /// Get the value from the dataSet for this item and return the datarow we retrieved this from (in case you want to get other information out) - primaryKey is useful if this is a Lookup that needs to go get more objects (a lookup is just links)
        /// </summary>        
        private object GetValue(int objectType, int parentItemType, int itemType, out DataRow dataRow)
        {
            dataRow = null;
            object returnObject = null;
            string tableName = string.Empty, columnName = string.Empty, primaryColumn = String.Empty, itemTypeStr = string.Empty;
            GetDataTableInformation(objectType, itemType, out tableName, out columnName, out primaryColumn);
            // For linked items the row is found by the parent item type, while the column comes
            // from the child item type.
            if (parentItemType > 0)
            {
                itemTypeStr = parentItemType.ToString();
            }
            else
            {
                itemTypeStr = itemType.ToString();
            }
            // The column must exist in the table and the table must have rows; otherwise the value
            // stays null and, for lookups, becomes NameGuidType.Empty below.
            if (MesaUtilsBase.DSHasTableAndRowCount(_objectData, tableName, columnName))
            {
                if (!String.IsNullOrEmpty(primaryColumn) && !String.IsNullOrEmpty(itemTypeStr))
                {
                    string filter = string.Empty;
                    DataRow[] rows = null;
                    // The filter is built from an integer key, so no quoting is needed; with
                    // several matching rows only the first one is used.
                    filter = string.Format("{0} = {1}", primaryColumn, itemTypeStr);
                    rows = _objectData.Tables[tableName].Select(filter);
                    if (rows != null && rows.Length > 0)
                    {
                        dataRow = rows[0];
                    }
                }
                else
                {
                    dataRow = _objectData.Tables[tableName].Rows[0];
                }
                if (dataRow != null)
                {
                    returnObject = dataRow[columnName];
                }
            }
            // Lookups never return a raw Guid: the result is the role object, a NameGuidType built
            // from the row, a private marker, or NameGuidType.Empty.
            if (tableName == "Lookups")
            {
                // This is a lookup, get the object out and replace the returnObject with it (or null)
                Guid objectId = MesaUtilsBase.ParseGuid(returnObject);
                returnObject = null;
                if (objectId != Guid.Empty)
                {
                    returnObject = _mesaApi.UserObjects.GetRoleObject(objectId);
                    if (returnObject == null)
                    {
                        // Even if we don't have it due to security, we should be able to get a NameGuidType
                        int tempObjectType = MesaUtilsBase.ParseInteger(dataRow["objecttype"], 0);
                        returnObject = new NameGuidType(MesaUtilsBase.ParseString(dataRow["name"]), objectId, tempObjectType);
                    }
                }
                else if (dataRow != null)
                {
                    // We have a record with no name, this happens when Task Relates to has the Private Role
                    objectId = new Guid("99999999-9999-9999-9999-999999999999");
                    SchemaItem schemaItem = _requestManager.ItemGet(objectType, itemType);
                    int lookupType = -1;
                    if (schemaItem != null)
                    {
                        lookupType = schemaItem.LookupType;
                    }
                    returnObject = new NameGuidType("PRIVATE", objectId, lookupType);
                }
                if (returnObject == null)
                {
                    returnObject = NameGuidType.Empty;
                }
            }
            else if (tableName == "PhoneNumbers" && dataRow != null)
            {
                // A phone row is read as the PhoneNumber that the phone control shows and that
                // SetValue compares and writes back (ToDataRow).
                returnObject = new PhoneNumber(dataRow, MesaSchema.Instance);
            }
            else if (itemType == (int)ObjectField.Creator || itemType == (int)ObjectField.Owner)
            {
                // Needs to be converted from groupId to Guid (NameGuidType)
                Guid roleId = MesaUtilsBase.ParseGuid(returnObject);
                // If the role is not found, the return value is whatever GetRoleObject returned
                // for that role, not the raw Guid.
                if (roleId != Guid.Empty)
                {
                    returnObject = _mesaApi.UserObjects.GetRoleObject(roleId);
                }
            }
            return returnObject;
        }
        private void GetDataTableInformation(int objectType, int itemType, out string tableName, out string columnName, out string primaryColumn)
        {
            primaryColumn = String.Empty;
            _requestManager.ItemGetTableInformation(objectType, itemType, out tableName, out columnName);
            // The request manager's table information has priority; properties and the
            // control-type defaults below are used only when it has no table or column.
            if (String.IsNullOrEmpty(tableName) || String.IsNullOrEmpty(columnName))
            {
                // Not a field, see if it is a property                
                if (Mesa.MesaSchema.ItemIsProperty(itemType))
                {
                    // It's a property
                    tableName = "Properties";
                    columnName = this.GetProperyColumn(itemType);
                }
                else
                {
                    // It's not a field or a property, get what kind of item we are going to be working with
                    // Assume fields, unless it is something else
                    primaryColumn = "type";
                    // Items that are not fields and not properties are matched by control type;
                    // Textbox and standard fields are keyed by "type", while lookups, phones and
                    // emails are keyed by "itemtype".
                    switch (_requestManager.ItemCtrlTypeGet(objectType, itemType))
                    {
                        case (int)ItemCtrlType.Memo:
                            tableName = "BulkFields";
                            columnName = "valtext";
                            break;
                        case (int)ItemCtrlType.Lookup:
                            tableName = "Lookups";
                            columnName = "objectid";
                            primaryColumn = "itemtype";
                            break;
                        case (int)ItemCtrlType.Phone:
                            tableName = "PhoneNumbers";
                            columnName = "phonevalue";
                            primaryColumn = "itemtype";
                            break;
                        case (int)ItemCtrlType.Email:
                            tableName = "EmailAddresses";
                            columnName = "address";
                            primaryColumn = "itemtype";
                            break;
                        default:
                            // Fields
                            tableName = "Fields";
                            columnName = "val";
                            break;
                    }
                }
            }
            else
            {
                // It's a field, always has a field type
                primaryColumn = "itemtype";
            }
        }
        /// <summary>
        /// Returns an empty string for item types that are not listed, which makes GetProperty
        /// return null and the property getters fall back to their defaults.
        /// </summary>
        private string GetProperyColumn(int itemType)
        {
            switch (itemType)
            {
                case (int)ObjectField.Class:
                    return "subtype";
                case (int)ObjectField.ObjectID:
                    return "objectid";
                case (int)ObjectField.ObjectType:
                    return "type";
                case (int)ObjectField.Created:
                    return "created";
                case (int)ObjectField.Modified:
                    return "modified";
                case (int)ObjectField.Owner:
                    return "ownerid";
                case (int)ObjectField.Creator:
                    return "creatorid";
                case (int)ObjectField.Status:
                    return "inactive";
                case (int)ObjectField.ImportId:
                    return "importid";
                case (int)ObjectField.AccessLevel:
                    return "access";
                case (int)ObjectField.OtherKey:
                    return "otherkey";
                case NameItemType:
                    return "name";
                default:
                    return String.Empty;
            }
        }
        /// <summary>
        /// Use this call to get a property
        /// </summary>        
        private object GetProperty(ObjectField propertyType)
        {
            return GetProperty((int)propertyType);
        }
        /// <summary>
        /// Gets a property value (type 1-999) from the DataSet for this Model.
        /// </summary>        
        private object GetProperty(int propertyType)
        {
            return GetProperty(_objectData, propertyType);
        }
        /// <summary>
        /// Gets a property value (type 1-999) from the passed DataSet.
        /// </summary>        
        private object GetProperty(DataSet objectData, int propertyType)
        {
            object propValue = null;
            string column = this.GetProperyColumn(propertyType);
            // Properties always come from the first row of Properties; a missing table, column or
            // row gives null rather than an exception.
            if (!string.IsNullOrEmpty(column) && MesaUtilsBase.DSHasTableAndRowCount(objectData, "Properties", column))
            {
                propValue = objectData.Tables["Properties"].Rows[0][column];
            }
            return propValue;
        }
        #endregion

        #region Date Conversion 
        /// <summary>
        /// Use toLocal = true to convert to local time from UTC, false to convert to UTC time
        /// </summary>        
        private void ConvertObjectDates(ref DataSet dsResults, bool toLocal)
        {
            // Start with the fields
            int objectType = 0, itemType = 0;
            DataRow dr = null;
            object value = null;
            string tableName = null, columnName = null;
            List<int> itemTypeList = null;
            DataTable table = null;
            if (MesaUtilsBase.DSHasTableAndRowCount(dsResults, "Fields", "type", "val"))
            {
                // The object type is read from the DataSet being converted, because during a
                // background load _objectData still holds the previous record; if that value is
                // missing, the current model's type is used.
                objectType = MesaUtilsBase.ParseInteger(GetProperty(dsResults, (int)ObjectField.ObjectType), 0);
                if (objectType <= 0)
                {
                    objectType = this.ObjectType;
                }
                DataTable fields = dsResults.Tables["Fields"];
                for (int i = 0; i < fields.Rows.Count; i++)
                {
                    dr = fields.Rows[i];
                    // Deleted rows throw when their current values are read, so they are skipped;
                    // the same check appears in every loop below.
                    if (dr.RowState != DataRowState.Deleted)
                    {
                        itemType = MesaUtilsBase.ParseInteger(dr["type"], 0);
                        if (_mesaApi.Schema.ItemCtsTypeGet(objectType, itemType) == typeof(DateTime))
                        {
                            value = dr["val"];
                            if (ConvertDate(ref value, objectType, itemType, toLocal))
                            {
                                dr["val"] = value;
                            }
                        }
                    }
                }
            }
            // Now for the related items
            tableName = string.Empty; columnName = string.Empty; itemTypeList = null;
            // The related-item tables of the types in linkedTypes are converted as well; a row
            // whose column is not a date is left unchanged, because ConvertDate returns false when
            // parsing yields MinValue.
            for (int i = 0; i < this.linkedTypes.Length; i++)
            {
                objectType = this.linkedTypes[i];
                // Get the various item types that this object has
                itemTypeList = _requestManager.ItemsGetByCtsType(objectType);
                if (itemTypeList != null)
                {
                    for (int t = 0; t < itemTypeList.Count; t++)
                    {
                        itemType = itemTypeList[t];
                        _requestManager.ItemGetTableInformation(objectType, itemType, out tableName, out columnName);
                        if (MesaUtilsBase.DSHasTableAndRowCount(dsResults, tableName, columnName))
                        {
                            for (int r = 0; r < dsResults.Tables[tableName].Rows.Count; r++)
                            {
                                dr = dsResults.Tables[tableName].Rows[r];
                                if (dr.RowState != DataRowState.Deleted)
                                {
                                    value = dr[columnName];
                                    if (ConvertDate(ref value, objectType, itemType, toLocal))
                                    {
                                        dr[columnName] = value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            table = null;
            string[] columns = { "created", "modified" };
            // And finally the created and modified columns in all the tables
            for (int t = 0; t < dsResults.Tables.Count; t++)
            {
                table = dsResults.Tables[t];
                if (table.Rows.Count > 0)
                {
                    // See if we have a created and / or modified column
                    for (int c = 0; c < columns.Length; c++)
                    {
                        columnName = columns[c];
                        if (table.Columns.Contains(columnName))
                        {
                            for (int i = 0; i < table.Rows.Count; i++)
                            {
                                dr = table.Rows[i];
                                if (dr.RowState != DataRowState.Deleted)
                                {
                                    value = dr[columnName];
                                    // The created and modified columns of every table are
                                    // converted using the Created item's date rules, with object
                                    // type 0, whatever the table's own object type.
                                    if (ConvertDate(ref value, 0, (int)ObjectField.Created, toLocal))
                                    {
                                        dr[columnName] = value;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns true if value is converted, which will need to be saved back to the dr passed to this function.
        /// </summary>        
        private bool ConvertDate(ref object value, int objectType, int itemType, bool local)
        {
            // Values that do not parse as a date return MinValue, and then the value is left as it
            // is and the method returns false, so the caller never writes the row back.
            DateTime dateValue = MesaUtilsBase.ParseDate(value);
            if (dateValue != DateTime.MinValue)
            {
                if (_requestManager.IsDateWithTime(objectType, itemType))
                {
                    // Convert to local or UTC time for saving with timezone
                    if (local)
                    {
                        // The "s" sortable format has no offset, so the stored string alone does
                        // not show whether it is local or UTC; the direction depends only on which
                        // path wrote it.
                        value = dateValue.ToLocalTime().ToString("s");
                    }
                    else
                    {
                        value = dateValue.ToUniversalTime().ToString("s");
                    }
                }
                else
                {
                    // Date without timezone information
                    value = dateValue.Date.ToString("s");
                }
                return true;
            }
            return false;
        }
        #endregion
        #region Save Object
        /// <summary>
        /// This method is for use when saving an item, since this DataSet has all the values.
        /// If there are no changes, this method does nothing.
        /// </summary>       
        public bool Save(Dictionary<string, object> values)
        {
            // A placeholder has no server object behind it (see NewPlaceholder), so it is never
            // saved and Save returns false without touching the DataSet.
            if (_isPlaceHolder)
            {
                // We don't want to save Placeholders since it's just a place for the user to select from a list and still see all relevant information
                return false;
            }
            try
            {
                SaveValuesToDataSet(values);
                // Now save it back to the server
                bool wasUpdated = SaveChangesToServer();
                // AcceptChanges runs after the server save so later saves send only new edits; if
                // SaveObject throws, this line is skipped and the pending changes stay for a
                // retry.
                _objectData.AcceptChanges();
                // Return that it was saved or not
                return wasUpdated;
            }
            catch (Exception ex)
            {
                if (ErrorRaised != null)
                {
                    ErrorRaised(this, new ExceptionRaisedEventArgs(ex, "Unable to save the item"));
                }                
            }
            return false;
        }
        /// <summary>
        /// Use this call to create a new object.  The subtype cannot be changed once this call is made.
        /// </summary>        
        public void New(int objectType, string objectName, int subType)
        {
            Guid objectId = Guid.Empty;
            _mesaApi.MesaObjectInsertUpdate(objectType, objectName, ref objectId, subType);
            // objectId is filled in by the insert through ref; writing it into the properties
            // gives later saves and links the new server id.
            SetValue((int)ObjectField.ObjectID, objectId);
            _isPlaceHolder = false;
            // The user who creates an item may edit it.
            _canEdit = true;
        }
        /// <summary>
        /// Creates a new item and links it to the object defined by objectId.
        /// </summary>        
        public void NewAndLink(int objectType, string objectName, int subType, Guid objectToLinkTo, int typeToLinkTo)
        {
            NameGuidType ngt = _mesaApi.CreateNewRelated(objectType, objectName, typeToLinkTo, objectToLinkTo);
            if (ngt != null)
            {
                SetValue((int)ObjectField.ObjectID, ngt.GuidId);
            }
            // The placeholder flag is cleared even when CreateNewRelated returns null, and then
            // the Id is left unchanged.
            _isPlaceHolder = false;
            _canEdit = true;
        }
        /// <summary>
        /// This call will create a placeholder item, that can't be saved. This is useful when you want to have something selected
        /// that can update other fields (ie: a Contact that fills in other fields when selected on Location)
        /// Calling New() or NewAndLink() after this will make a valid Item that can be saved.
        /// </summary>        
        public Guid NewPlaceholder(int objectType)
        {
            // The returned transaction id is used only to request the blank object; the
            // placeholder's ObjectId comes from that DataSet.
            Guid transactionId = Guid.NewGuid();
            _objectData = _mesaApi.GetNewBlankObject(transactionId, objectType);
            _isPlaceHolder = true;
            return transactionId;
        }
        #endregion
        #region Set Value        
        /// <summary>
        /// Use this call to set a value. You could also set the value directly on the GetObjectData DataSet for this Model.
        /// This call saves time since you don't have to check to see if the item exists before setting a value (like you would if you had to create the item in the Data Set and then set it)
        /// </summary>        
        public bool SetValue(int itemType, object newValue)
        {
            DataRow dataRow = null;
            // GetValue is called with the out row so that the write below updates the existing row
            // instead of adding a duplicate.
            object oldValue = GetValue(ObjectType, -1, itemType, out dataRow);
            // A null oldValue forces the write even when the new value is empty as well, so the
            // first set of an item always goes through the save path below.
            if (ValueChanged(ObjectType, itemType, oldValue, newValue) || oldValue == null)
            {
                if (MesaSchema.ItemIsProperty(itemType))
                {
                    SavePropertyValue(itemType, newValue, dataRow);
                }
                else
                {
                    // Phone and Email control types, like any other unlisted type, fall through
                    // without saving here but still return true; those items are written only
                    // through the string fieldId overload.
                    switch (_requestManager.ItemCtrlTypeGet(ObjectType, itemType))
                    {
                        case (int)ItemCtrlType.Memo:
                            SaveBulkFieldValue(itemType, newValue, dataRow);
                            break;
                        case (int)ItemCtrlType.Lookup:
                            SaveLookupValue(itemType, newValue, dataRow);
                            break;
                        case (int)ItemCtrlType.Generic:
                            SaveFieldValue(itemType, newValue, dataRow);
                            break;
                        default:
                            break;
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// This call takes the value passed and parses out the value to get the right table, column and item type
        /// and then calls the appropriate save value command.
        /// </summary>
        /// <param name="fieldId">fieldId needs to be: [ItemType] or Phone/Address/Lookup:[itemType]:[column] or Lookup:objectType:itemtype[:column] - [ItemType] can also have the notation of [PartialColumn:[ItemType] at the end of it</param>
        public void SetValue(string fieldId, object newValue)
        {
            int parentItemType = 0;
            SetValue(fieldId, newValue, out parentItemType);
        }
        /// <summary>
        /// Will clear all the Data from this Model. Use MesaLogout first, otherwise this will clear all the Data from the MesaApi and that will probably lead to unexpected results.
        /// </summary>
        public void Clear()
        {
            if (_objectData != null)
            {
                _objectData.Clear();
            }
        }
        /// <summary>
        /// Returns a True / False value depending on if(f) the value changed from what it was (the first time a field is set, it is considered to have changed so if you save just the single field that you selected, other fields on that item won't be saved)
        /// This version also passes out the parentItemType so you would then know if you need to call the overload SetValue where you pass parentItemType and do not pass a fieldId.
        /// </summary>
        private bool SetValue(string fieldId, object newValue, out int parentItemType)
        {
            int objectType = 0, itemType = 0;
            object oldValue = null;
            SchemaItem item = null;
            bool valueChanged = false;
            DataRow dr = null;
            ItemCtrlType ctrlType = (ItemCtrlType)(-1);
            _requestManager.ParseFieldId(fieldId, out objectType, out itemType, out parentItemType);
            item = _requestManager.ItemGetFromFieldId(fieldId);
            if (item == null)
            {
                return valueChanged;
            }
            // Phone and email items are stored on a linked object, so the lookup moves to that
            // object's type and to its fixed value item before reading the old value.
            if (item.CtrlType == (int)ItemCtrlType.Phone)
            {
                // This is to get from PhoneNumber to the phone number field
                objectType = item.LookupType;
                itemType = PhoneNumberItemType;
            }
            else if (item.CtrlType == (int)ItemCtrlType.Email)
            {
                // This is to get from Address to the email field
                objectType = item.LookupType;
                itemType = EmailAddressItemType;
            }

            // Get it to see if it has changed
            oldValue = GetValue(objectType, parentItemType, itemType, out dr);

            if (ValueChanged(objectType, itemType, oldValue, newValue))
            {
                if (newValue is PhoneNumber)
                {
                    if (dr == null)
                    {
                        // A missing phone row is created here, so a PhoneNumber value always has a
                        // row to write into; the changed flag is whatever ToDataRow reports.
                        dr = AddLinkedItem(objectType, parentItemType);
                    }
                    valueChanged = ((PhoneNumber)newValue).ToDataRow(ref dr);
                }
                else if (parentItemType > 0)
                {
                    valueChanged = SaveLinkedItemValue(objectType, parentItemType, itemType, newValue, dr);
                }
                else if (MesaSchema.ItemIsProperty(itemType))
                {
                    SavePropertyValue(itemType, newValue, dr);
                }
                else
                {
                    ctrlType = (ItemCtrlType)_requestManager.ItemCtrlTypeGet(objectType, itemType);
                    switch (ctrlType)
                    {
                        case ItemCtrlType.Memo:                        
                            SaveBulkFieldValue(itemType, newValue, dr);
                            break;
                        case ItemCtrlType.Lookup:
                            SaveLookupValue(itemType, newValue, dr);
                            break;
                        case ItemCtrlType.Generic:
                            SaveFieldValue(itemType, newValue, dr);
                            break;
                    }
                }
            }
            else if (parentItemType > 0 && dr != null && !MesaUtilsBase.ValueIsEmpty(newValue))
            {
                // This is a linked item and doesn't currently exist
                valueChanged = true;
            }
            return valueChanged;
        }
        #endregion

        #region SaveValuesToDataSet
        private void SaveValuesToDataSet(Dictionary<string, object> values)
        {
            // Keyed by parent item type: a parent is true if any of its fields was set. A false
            // entry tells RemoveEmptyLinkedItems to delete that linked row.
            Dictionary<int, bool> linkedItemsWithChanges = new Dictionary<int, bool>();
            int parentItemType;
            bool wasSet = false;
            foreach (string key in values.Keys)
            {
                wasSet = SetValue(key, values[key], out parentItemType);
                if (parentItemType > 0)
                {
                    if (!linkedItemsWithChanges.ContainsKey(parentItemType))
                    {
                        linkedItemsWithChanges.Add(parentItemType, wasSet);
                    }
                    else if (wasSet)
                    {
                        // If something was changed, we want to save the linked item, but not if false by default
                        linkedItemsWithChanges[parentItemType] = true;
                    }
                }
            }
            // This has to run after every key is processed, because a linked row is deleted only
            // when no field of its parent was set in the whole dictionary.
            RemoveEmptyLinkedItems(linkedItemsWithChanges);
        }
        #endregion

        #region Value Changed        
        /// <summary>
        /// Call this function to figure out if a value has changed and needs to be saved.
        /// </summary>        
        public bool ValueChanged(int objectType, int parentItemType, int itemType, object newValue)
        {
            object oldValue = GetValue(objectType, parentItemType, itemType);
            return ValueChanged(objectType, itemType, oldValue, newValue);
        }
        private bool ValueChanged(int objectType, int itemType, object oldValue, object newValue)
        {
            // Need to convert certain types to their real c# value
            if (itemType == (int)ObjectField.Class)
            {
                oldValue = MesaUtilsBase.ParseInteger(oldValue, 0);
                newValue = MesaUtilsBase.ParseInteger(newValue, 0);
            }
            Type valType = _mesaApi.Schema.ItemCtsTypeGet(objectType, itemType);
            if (valType == typeof(bool))
            {
                oldValue = MesaUtilsBase.ParseBoolean(oldValue, false);
                newValue = MesaUtilsBase.ParseBoolean(newValue, false);
            }

            // Ok, to convert NameGuidTypes to Guid, since we should already have a type
            if (oldValue is NameGuidType)
                oldValue = ((NameGuidType)oldValue).GuidId;
            if (newValue is NameGuidType)
                newValue = ((NameGuidType)newValue).GuidId;

            // Now if they are both empty, then it hasn't changed
            if (MesaUtilsBase.ValueIsEmpty(oldValue))
            {
                return !MesaUtilsBase.ValueIsEmpty(newValue);
            }
            else if (MesaUtilsBase.ValueIsEmpty(newValue))
            {
                return true;
            }

            // Now convert them to same type, if they are the same type anyway, no extra processing used, it's just a check
            Type yesType = oldValue.GetType();
            Type noType = newValue.GetType();
            // When the two runtime types differ, each one not already of the schema type is
            // converted to it; if that conversion fails, ChangeType throws out of the save.
            if (yesType != noType)
            {
                if (yesType != valType)
                {
                    oldValue = Convert.ChangeType(oldValue, valType);
                }
                if (noType != valType)
                {
                    newValue = Convert.ChangeType(newValue, valType);
                }
            }
            // object.Equals compares by value for boxed primitives and strings, so 5 and 5 are
            // equal even after boxing.
            if (!object.Equals(oldValue, newValue))
                return true;
            return false;
        }
        #endregion
        #region Save Value To Data Set
        private bool SaveLinkedItemValue(int objectType, int parentItemType, int itemType, object newValue, DataRow dataRow)
        {
            // This would be from a phone number, email or list (lookups are not saved this way)
            bool valueNotEmpty = !MesaUtilsBase.ValueIsEmpty(newValue);
            // If we don't have a data row and there's no new value, we won't count it as a change.
            if (dataRow == null && valueNotEmpty)
            {
                // Add the new item, because this is the first time that this had a value
                dataRow = AddLinkedItem(objectType, parentItemType);
            }
            if (dataRow != null)
            {
                // Fill in the appropriate information
                string tableName = string.Empty, columnName = string.Empty;
                _requestManager.ItemGetTableInformation(objectType, itemType, out tableName, out columnName);
                if (dataRow.Table.Columns.Contains(columnName))
                {
                    // A column that is not in the table is skipped silently. The return value
                    // shows only whether the new value is non-empty, not whether anything was
                    // written.
                    dataRow[columnName] = newValue;
                }
            }
            return valueNotEmpty;
        }
        private DataRow AddLinkedItem(int objectType, int itemType)
        {
            DataRow dr = null;
            string tableName = _requestManager.ObjectGetTableName(objectType);
            if (!string.IsNullOrEmpty(tableName))
            {
                // Get the primary column
                SchemaObject schemaObject = _requestManager.GetSchemaObject(objectType);
                string primaryColumn = string.Empty;
                if (schemaObject != null)
                {
                    primaryColumn = schemaObject.PrimaryColumn;
                }
                // The row is created in the linked type's own table and gets a new Guid key, the
                // relatedid of this object and a generated name, before it is added.
                dr = _objectData.Tables[tableName].NewRow();
                // Need to set the primary column
                dr[primaryColumn] = Guid.NewGuid();
                dr["name"] = this.GetNewItemName(itemType); // Some logic to name it based on type
                dr["itemtype"] = itemType;
                // This uses the current ObjectId, so on a placeholder that has not yet been saved,
                // the link points at whatever Id the blank object carries.
                dr["relatedid"] = this.ObjectId;
                _objectData.Tables[tableName].Rows.Add(dr);
            }
            return dr;
        }
        private string GetNewItemName(int fieldType)
        {
            string newItemName = _requestManager.ItemLabelGet(ObjectType, fieldType);
            string ownerName = this.Name;
            if (!string.IsNullOrEmpty(ownerName))
            {
                // Append the owner name
                newItemName = newItemName + " for " + ownerName;
            }
            return newItemName;
        }
        private void SavePropertyValue(int itemType, object newValue, DataRow dataRow)
        {
            if (dataRow != null)
            {
                // Properties always exist
                string columnName = this.GetProperyColumn(itemType);
                dataRow[columnName] = newValue;
            }
        }
        /// <summary>
        /// We don't know that all the datarows exist, even if they have a value previously.
        /// </summary>        
        private void SaveBulkFieldValue(int itemType, object newValue, DataRow dataRow)
        {
            if (MesaUtilsBase.ValueIsEmpty(newValue))
            {
                // If empty value and we have a data row, delete it
                if (dataRow != null)
                {
                    // Clearing a value deletes its row instead of storing an empty value; before
                    // AcceptChanges, an added row is removed outright, while an existing row is
                    // sent to the server as a deletion.
                    dataRow.Delete();
                }
                // No need to save if it was empty already
            }
            else
            {
                if (dataRow == null)
                {
                    // An empty array adds a row with column defaults, and objectid and type are
                    // filled in right after, so the Select in GetValue finds it next time.
                    dataRow = _objectData.Tables["BulkFields"].Rows.Add(new object[] { });
                    dataRow["objectid"] = this.ObjectId;
                    dataRow["type"] = itemType;
                }
                if (dataRow != null)
                {
                    dataRow["valtext"] = newValue;
                }
            }
        }
        private void SaveLookupValue(int itemType, object newValue, DataRow dataRow)
        {
            if (MesaUtilsBase.ValueIsEmpty(newValue))
            {
                // If empty value and we have a data row, delete it
                if (dataRow != null)
                {
                    dataRow.Delete();
                }
                // No need to save if it was empty already
            }
            else
            {
                if (dataRow == null)
                {
                    // A new lookup row is keyed only by itemtype; the object id, type and name
                    // come from the value set below.
                    dataRow = _objectData.Tables["Lookups"].Rows.Add(new object[] { });
                    dataRow["itemtype"] = itemType;
                }
                if (dataRow != null)
                {
                    NameGuidType ngt = newValue as NameGuidType;
                    if (ngt != null)
                    {
                        dataRow["objectid"] = ngt.GuidId;
                        dataRow["objecttype"] = ngt.Type;
                        dataRow["name"] = ngt.Name;
                    }
                    else
                    {
                        // Assume it is a guid
                        dataRow["objectid"] = newValue;
                    }
                }
            }
        }
        private void SaveFieldValue(int itemType, object newValue, DataRow dataRow)
        {
            if (MesaUtilsBase.ValueIsEmpty(newValue))
            {
                // If empty value and we have a data row, delete it
                if (dataRow != null)
                {
                    dataRow.Delete();
                }
                // No need to save if it was empty already
            }
            else
            {
                if (dataRow == null)
                {
                    dataRow = _objectData.Tables["Fields"].Rows.Add(new object[] { });
                    dataRow["objectid"] = this.ObjectId;
                    dataRow["type"] = itemType;
                }
                if (dataRow != null)
                {
                    dataRow["val"] = newValue;
                }
            }
        }
        private void RemoveEmptyLinkedItems(Dictionary<int, bool> linkedItemsWithChanges)
        {
            int objectType = 0;
            string tableName = string.Empty;
            DataTable dt = null;
            DataRow dr = null;
            int itemTypeToRemove = -1;
            for (int i = 0; i < this.linkedTypes.Length; i++)
            {
                objectType = this.linkedTypes[i];
                tableName = _requestManager.ObjectGetTableName(objectType);
                if (MesaUtilsBase.DSHasTableAndRowCount(_objectData, tableName))
                {
                    dt = _objectData.Tables[tableName];
                    for (int r = 0; r < dt.Rows.Count; r++)
                    {
                        dr = dt.Rows[r];
                        // Rows added in this pass are kept even when not marked changed, and
                        // already deleted rows cannot be deleted again.
                        if (dr.RowState != DataRowState.Deleted && dr.RowState != DataRowState.Added)
                        {
                            itemTypeToRemove = MesaUtilsBase.ParseInteger(dr["itemtype"], -1);
                            // Rows whose parent item type was not in the saved dictionary are left
                            // alone, so linked items that are not on the form survive the save.
                            if (itemTypeToRemove >= 0 && linkedItemsWithChanges.ContainsKey(itemTypeToRemove))
                            {
                                // Only delete if it was false
                                if (linkedItemsWithChanges[itemTypeToRemove] == false)
                                {
                                    dr.Delete();
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// If there are changes (the dataset has changes that haven't been saved to the server) then this call saves those
        /// to the server. If there aren't any changes, it returns False
        /// </summary>        
        private bool SaveChangesToServer()
        {
            if (_objectData != null && _objectData.HasChanges())
            {
                // GetChanges returns a copy holding only the modified rows, so the UTC conversion
                // below changes that copy and leaves the local-time values in _objectData
                // untouched.
                DataSet dsChanged = _objectData.GetChanges();
                // This must run before SaveObject, because the server expects UTC for
                // date-with-time items, while _objectData keeps local time for display.
                ConvertObjectDates(ref dsChanged, false);
                string newName;
                _mesaApi.SaveObject(ObjectId, ObjectType, dsChanged, out newName);
                if (!String.IsNullOrEmpty(newName))
                {
                    // The server may return a normalised name; it goes through SetValue, so the
                    // property row changes locally after AcceptChanges has already run in Save.
                    this.Name = newName;
                }
                return true;
            }
            return false;
        }
        #region Save Non-Field Property Changes
        /// <summary>
        /// Saves the modified time to the server. This is used when saving things only specific to this Object (ie: Notes or Attachments) that aren't included in the standard fields
        /// since we don't want to call GetObject or UpdateObject for those and they may not be included in those calls anyway.
        /// </summary>        
        public void SetModified()
        {
            if (_isPlaceHolder)
            {
                return;
            }
            else
            {                
                // Uses local time; whether the server expects UTC here cannot be seen from this
                // code.
                _mesaApi.MesaObjectSetModifiedTime(this.ObjectId, DateTime.Now);
            }
        }
        /// <summary>
        /// This method Saves only the name back to the server. This is called from certain models that are opened in Modal dialogs that doesn't have the ability to save the name back since
        /// it can't track who opened the form. This way a name can be saved back without a full save.
        /// </summary>        
        public void SaveName(string newName)
        {
            // SetValue runs before the server call, so a placeholder also gets the name locally
            // but not on the server.
            if (Name != newName)
            {
                Name = newName;
                if (!_isPlaceHolder)
                {
                    _mesaApi.MesaObjectSetName(this.ObjectId, this.ObjectType, newName);
                }
            }
        }
        /// <summary>
        /// This method Saves only the SubType back to the server. This is called from certain models that are opened in Modal dialogs that doesn't have the ability to save the SubType back since
        /// it can't track who opened the form. This way a SubType can be saved back without a full save.
        /// </summary>        
        public void SaveSubType(int newSubType)
        {
            if (SubType != newSubType)
            {
                SubType = newSubType;
                if (!_isPlaceHolder)
                {
                    _mesaApi.MesaObjectSetSubType(this.ObjectId, newSubType);
                }
            }
        }
        #endregion
        #region Create Related History
        /// <summary>
        /// This method will create a related history object.
        /// </summary>
        /// <param name="name">The name of the history item</param>
        /// <param name="regarding">The regarding of the history item</param>
        public void CreateRelatedHistory(string name, string regarding)
        {
            if (String.IsNullOrEmpty(name))
            {
                // Due to display problems if this is empty, we need some name for this.
                SchemaObject[] objectDefinitions = _requestManager.GetObjectTypeList(true, HistoryObjectType);
                // This assumes the history type list has at least one entry; an empty array throws
                // here.
                name = string.Format("New {0}", objectDefinitions[0].SingularName);
            }
            // After the defaulting above, name is always non-empty, so a history entry is always
            // created.
            if (!String.IsNullOrEmpty(name) || !string.IsNullOrEmpty(regarding))
            {
                Guid newId = Guid.Empty;
                _mesaApi.MesaObjectCreateHistory(name, regarding, ObjectId, ref newId);
            }
        }
        #endregion
        #region Custom Actions
        /// <summary>
        /// If this object has a custom action defined in the ClassesSupported method call we can call those functions here
        /// </summary>        
        public bool ExecuteCustomAction(CustomActions action)
        {
            // No classes supported on web interface. We also don't support
            // customactions at this level from this code.
            return false;
        }
        public object GetCustomActionInformation(CustomActions action, CustomActionStep step)
        {
            // No classes supported on web interface 
            return null;
        }
        #endregion
        #region Unrelate
        /// <summary>
        /// Unrelates this object from any of the specified type
        /// </summary>        
        public void UnrelateFromType(int objectType)
        {
            _mesaApi.MesaObjectUnrelateFromType(this.ObjectId, objectType, true);
        }
        #endregion
        #region ToNameGuidType
        /// <summary>
        /// Call this to return a NameGuidType that represents this object
        /// </summary>        
        public NameGuidType ToNameGuidType()
        {
            NameGuidType ngt = null;
            if (this.ObjectId != Guid.Empty)
            {
                ngt = new NameGuidType(this.Name, this.ObjectId, this.ObjectType, this.SubType, this.Inactive);
            }
            return ngt;
        }
        #endregion
        #region GetAllFields
        /// <summary>
        /// Call this to return a DataTable with all the fields ["type"], ["label"], ["valuetype"] and ["value"]
        /// </summary>        
        public DataTable GetAllFields()
        {
            DataTable dtValues = null;
            bool objectHasBulkFields = false;
            bool objectHasLookups = false;
            // The table is built only when Fields exists; otherwise null is returned. Bulk fields
            // and lookups are appended as rows with "type", "val" and "label" in the copy, and the
            // model's data is not changed.
            if (MesaUtilsBase.DSHasTable(_objectData, "Fields"))
            {
                dtValues = _objectData.Tables["Fields"].Copy();
                dtValues.Columns.Add("label", typeof(string));
                int itemType = 0;
                DataRow dr = null;
                // Add it to the dictionary with the rowFilter to pass back
                for (int i = 0; i < dtValues.Rows.Count; i++)
                {
                    dr = dtValues.Rows[i];
                    if (dr.RowState == DataRowState.Deleted)
                        continue;
                    itemType = MesaUtilsBase.ParseInteger(dr["type"], 0);
                    if (itemType > 0)
                    {
                        dr["label"] = _requestManager.ItemLabelGet(this.ObjectType, itemType);
                    }
                }
                // Passing 0 as the row count requirement includes tables that exist but have no
                // rows; the loop then adds nothing.
                objectHasBulkFields = MesaUtilsBase.DSHasTableAndRowCount(_objectData, "BulkFields", 0);
                if (objectHasBulkFields)
                {
                    DataRow dr2 = null;
                    DataTable dtBulkFields = _objectData.Tables["BulkFields"];
                    for (int i = 0; i < dtBulkFields.Rows.Count; i++)
                    {
                        dr2 = dtBulkFields.Rows[i];
                        if (dr2.RowState == DataRowState.Deleted)
                            continue;
                        dr = dtValues.Rows.Add(new object[] { });
                        itemType = MesaUtilsBase.ParseInteger(dr2["type"], 0);
                        dr["type"] = itemType;
                        dr["val"] = dr2["valtext"];
                        if (itemType > 0)
                        {
                            dr["label"] = _requestManager.ItemLabelGet(this.ObjectType, itemType);
                        }
                    }
                }
                objectHasLookups = MesaUtilsBase.DSHasTableAndRowCount(_objectData, "Lookups", 0);
                if (objectHasLookups)
                {
                    string strName = string.Empty;
                    DataRow dr2 = null;
                    DataTable dtLookups = _objectData.Tables["Lookups"];
                    for (int i = 0; i < dtLookups.Rows.Count; i++)
                    {
                        dr2 = dtLookups.Rows[i];
                        if (dr2.RowState == DataRowState.Deleted)
                            continue;
                        dr = dtValues.Rows.Add(new object[] { });
                        itemType = MesaUtilsBase.ParseInteger(dr2["itemtype"], 0);
                        // Lookups are shown as "name [guid]", for example "Main Office [<guid>]",
                        // because the copied table has only one value column.
                        strName = string.Format("{0} [{1}]", dr2["name"], dr2["objectid"]);
                        dr["type"] = itemType;
                        dr["val"] = strName;
                        if (itemType > 0)
                        {
                            dr["label"] = _requestManager.ItemLabelGet(this.ObjectType, itemType);
                        }
                    }
                }
            }
            return dtValues;
        }
        #endregion
    }
}
