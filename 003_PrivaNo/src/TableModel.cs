/*
 * Form model for a single object whose data is fetched on a BackgroundWorker into a DataSet and
 * then read and written field by field. Each field maps to a table and column (Entity, Lookups,
 * PhoneNumbers or EmailAddresses), and only the first row of that table is used. Until a DataSet
 * is loaded, SetValue and GetValue work on an in-memory dictionary keyed by field id. Save
 * compares each supplied value with the current one and sends only changed fields in one
 * UpdateEntity call. Initialize must run before any call that reaches the API, GetDataNoWait
 * included.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using MesaApi;
using MesaUtilities;
using Mesa;
using Domain;
using ItemTypes = MesaUtilities.SchemaItem.ItemTypes;

namespace PrivaNo
{
	public class TableModel : IFormModel
	{
		#region [---- private variables -----]
		/// <summary>
		/// Set by the worker thread from GetObjectData on each load.
		/// </summary>
		private bool _canEdit;
		private int _objectType;
		BackgroundWorker _getDataWorker;
		/// <summary>
		/// Id requested while a load was running; Guid.Empty means nothing is waiting.
		/// </summary>
		private Guid _idToLoad;
		private DataSet _objectData;
		private Mesa.MesaApi _mesaApi;
		/// <summary>
		/// Holds values set before any DataSet is loaded; GetValue reads it only while _objectData
		/// is null.
		/// </summary>
		private Dictionary<string,object> _values = new Dictionary<string, object>();
		private Guid _curObjectID = Guid.Empty;
		private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;
		#endregion

		#region [---- Constructor ----]
		public TableModel(int objectType)
		{
			_objectType = objectType;

			_getDataWorker = new BackgroundWorker();
			_getDataWorker.WorkerSupportsCancellation = true;
			_getDataWorker.DoWork += new DoWorkEventHandler(GetData);
			_getDataWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(DataRetrieved);
		}
		#endregion [-- End of Constructor --]

		#region [---- Public Properties ----]
		public Guid ObjectId
		{
			get { return _curObjectID; }
		}

		public int ObjectType
		{
			get { return _objectType; }
		}

		public string Name
		{
			get { return string.Empty; }
			set { }
		}

		public int SubType
		{
			get { return -1; }
			set { }
		}

		public bool Inactive
		{
			get { return false; }
			set { }
		}

		public int AccessLevel
		{
			get { return (int)SecurityRights.View; }
		}

		public bool CanEdit
		{
			get { return _canEdit; }
			set { _canEdit = value; }
		}

		#endregion [---- End of Public Properties ----]

		#region [---- Public Events ----]
		public event GetDataCompletedEventHandler GetDataNoWaitCompleted;
		public event ExceptionRaisedEventHandler ErrorRaised;
		#endregion [---- End of Public Events ----]

		#region [---- Public Methods ----]
		/// <summary>
		/// Function to perform final initalizations on the model.
		/// </summary>
		/// <param name="mesaApi">MesaApi object to use</param>
		public void Initialize(object mesaApi)
		{
			// The cast yields null for any object that is not a Mesa.MesaApi.
			_mesaApi = mesaApi as Mesa.MesaApi;
		}

		public void GetDataNoWait(Guid objectId)
		{
			// Always keep track of the current object, regardless of whether this asynch
			// thread finished being executed.  Someone may have asked for an updated object
			// in the mean time
			_curObjectID = objectId;
			// Example: a request for A, then B while A is loading, cancels A; when A completes as
			// cancelled, DataRetrieved sees B waiting and starts it.
			if (_getDataWorker.IsBusy == true)
			{
				// If we are currently executing along this thread, cancel that operation
				// and get the new one the next time around
				_idToLoad = objectId;
				_getDataWorker.CancelAsync();
			}
			else
			{
				// Clearing the pending id keeps DataRetrieved from starting another load when this
				// one ends.
				_idToLoad = Guid.Empty;
				_getDataWorker.RunWorkerAsync(objectId);
			}
		}

		public List<FormulaModel> GetFormulaFields(int objectType)
		{
			return _mesaApi.ReadFormulas(objectType);
		}

		public Dictionary<string, List<SchemaItemValue>> GetAllDropDownValues(int objectType)
		{
			return _mesaApi.GetAllDropDownValues(objectType);
		}

		public void LoadDefaultValues(int objectType)
		{
		}

		public void CancelAllRequests()
		{
			// With no pending id, a cancelled load ends in DataRetrieved without restarting, still
			// raising GetDataNoWaitCompleted and leaving the old DataSet in place.
			_idToLoad = Guid.Empty;
			_getDataWorker.CancelAsync();
		}

		public object GetValue(int itemType)
		{
			return GetValue(ObjectType, -1, itemType);
		}

		public object GetValue(int objectType, int parentItemType, int itemType)
		{
			DataRow dataRow = null;
			return GetValue(objectType, parentItemType, itemType, out dataRow);
		}

		public bool ValueChanged(int objectType, int parentItemType, int itemType, object newValue)
		{
			object oldValue = GetValue(objectType, parentItemType, itemType);
			return this.ValueChanged(objectType, itemType, oldValue, newValue);
		}

		public bool HasValue(int itemType)
		{
			object val = GetValue(itemType);
			return !MesaUtilsBase.ValueIsEmpty(val);
		}

		public bool SetValue(int itemType, object newValue)
		{
			return true;
		}

		public void Clear()
		{
		}

		public void SetValue(string fieldId, object newValue)
		{
			// Before a load the value goes into the dictionary, replacing any earlier one; after a
			// load it is written into the first row of the mapped table, and nothing happens when
			// that table or column is absent.
			if (_objectData == null)
			{
				if (_values.ContainsKey(fieldId) == true)
				{
					_values[fieldId] = newValue;
				}
				else
				{
					_values.Add(fieldId, newValue);
				}
			}
			else
			{
				string tableName;
				string columnName;
				int objectType = 0;
				int parentType = 0;
				int itemType = 0;
				_requestManager.ParseFieldId(fieldId, out objectType, out itemType, out parentType);

				this.GetDataTableInformation(objectType, itemType, out tableName, out columnName);
				if (MesaUtilsBase.DSHasTableAndRowCount(_objectData, tableName, columnName))
				{
					DataRow row = _objectData.Tables[tableName].Rows[0];
					if (row != null)
					{
						row[columnName] = newValue;
					}
				}
			}
		}

		public virtual void AddFieldToSave(ArrayList arrayFieldData, string fieldId, object newValue)
		{
			FieldData fd = new FieldData(
					fieldId,
					newValue);
				arrayFieldData.Add(fd);
		}

		public virtual bool Save(Dictionary<string, object> values)
		{
			DataRow row = null;
			object newValue;
			object oldValue;
			int fieldObjectType = 0;
			int fieldParentType = 0;
			int fieldItemType = 0;
			EntityData ed = new EntityData(_objectType, _curObjectID);
			foreach (string fieldId in values.Keys)
			{
				newValue = values[fieldId];
				_requestManager.ParseFieldId(fieldId, out fieldObjectType, out fieldItemType, out fieldParentType);
				// The old value comes from the loaded row, or from the dictionary before any load.
				oldValue = GetValue(fieldObjectType, fieldParentType, fieldItemType, out row);
				// Example: for {A: unchanged, B: new text}, only B is added, UpdateEntity runs
				// once and Save returns true; with nothing changed no call is made and Save
				// returns false.
				if (ValueChanged(fieldObjectType, fieldItemType, oldValue, newValue) == true)
				{
					// Virtual so a subclass can expand one field into several, as PhoneTableModel
					// does for phone numbers.
					AddFieldToSave(ed.ArrayFieldData, fieldId, newValue);
				}
			}

			if (ed.ArrayFieldData.Count > 0)
			{
				_mesaApi.UpdateEntity(ed);
				return true;
			}

			return false;
		}

		public void SetModified()
		{
			_mesaApi.MesaObjectSetModifiedTime(this.ObjectId, DateTime.Now);
		}

		public void SaveName(string newName)
		{
		}

		public void SaveSubType(int newSubType)
		{
		}

		public void New(int objectType, string objectName, int subType)
		{
		}

		/// <summary>
		/// Creates a related placeholder entity for the current object and reloads the data on success
		/// </summary>
		/// <param name="objectType">Type to make new item</param>
		/// <param name="objectName">Name of the new item</param>
		/// <param name="subType">SubType of new item</param>
		/// <param name="objectToLinkTo">Object the new item is linked to</param>
		/// <param name="typeToLinkTo">Type of the object the new item is linked to</param>
		public void NewAndLink(int objectType, string objectName, int subType, Guid objectToLinkTo, int typeToLinkTo)
		{
			// Only an empty result string triggers the reload, which runs asynchronously;
			// GetDataNoWaitCompleted signals when it is done.
			if (_mesaApi.CreateRelatedEntityPlaceholder(_objectType, _curObjectID, objectToLinkTo) == string.Empty)
			{
				// Requery the data
				this.GetDataNoWait(_curObjectID);
			}
		}

		public Guid NewPlaceholder(int objectType)
		{
			// Only the id changes here: nothing is sent to the server and any loaded DataSet is
			// kept.
			_curObjectID = Guid.NewGuid();
			return _curObjectID;
		}
		#endregion [---- End of Public Methods ----]

		#region [---- private Methods ----]
		#region [-- Event Handling --]
		/// <summary>
		/// The worker thread loads the item's data: its row of the type's table ("Entity") and its
		/// lookup, phone and e-mail rows.
		/// </summary>
		private void GetData(object sender, DoWorkEventArgs e)
		{
			e.Result = _mesaApi.GetObjectData(MesaUtilsBase.ParseGuid(e.Argument), out _canEdit);
			// Cancellation is checked only after the fetch returns, so a pending request waits for
			// it; marking the result cancelled makes DataRetrieved skip reading it.
			e.Cancel = _getDataWorker.CancellationPending;
		}

		private void DataRetrieved(object sender, RunWorkerCompletedEventArgs e)
		{
			// On error the handler raises ErrorRaised, drops the loaded data and still raises
			// GetDataNoWaitCompleted.
			if (e.Error != null)
			{
				if (ErrorRaised != null)
				{
					ErrorRaised(this, new ExceptionRaisedEventArgs(e.Error));
				}
				_objectData = null;
			}
			else if (e.Cancelled == true)
			{
				if (_idToLoad != Guid.Empty)
				{
					// Returning early keeps GetDataNoWaitCompleted from firing until the latest
					// requested id has loaded.
					this.GetDataNoWait(_idToLoad);
					return;
				}
			}
			else
			{
				// A pending id can still be set here if the cancel arrived after GetData checked
				// for it; the finished result is then discarded.
				if (_idToLoad != Guid.Empty)
				{
					this.GetDataNoWait(_idToLoad);
					return;
				}
				_objectData = e.Result as DataSet;
				if (_objectData != null)
				{
					// AcceptChanges marks the loaded rows unchanged, so later SetValue writes are
					// the only pending row changes.
					_objectData.AcceptChanges();
				}
			}

			if (this.GetDataNoWaitCompleted != null)
			{
				this.GetDataNoWaitCompleted(this, new EventArgs());
			}
		}
		#endregion [-- End of Event Handling --]

		private object GetValue(string tableName, string columnName, out DataRow dataRow)
		{
			dataRow = null;
			object val = null;
			// When MesaUtilsBase.DSHasTableAndRowCount rejects the table and column, null is
			// returned with no row.
			if (MesaUtilsBase.DSHasTableAndRowCount(_objectData, tableName, columnName))
			{
				// Only the first row is read, so a Lookups, PhoneNumbers or EmailAddresses field
				// yields its first entry.
				dataRow = _objectData.Tables[tableName].Rows[0];
				if (dataRow != null)
				{
					val = dataRow[columnName];
				}
			}
			return val;
		}

		public virtual object GetValue(int objectType, int parentItemType, int itemType, out DataRow dataRow)
		{
			dataRow = null;
			object val = null;
			string tableName;
			string columnName;
			if (_objectData == null)
			{
				// Before a load, values come only from the dictionary under the field id built
				// from all three numbers, and null when none was set.
				string fieldId = MesaSchema.Instance.BuildFieldId(objectType, parentItemType, itemType);
				if (_values.ContainsKey(fieldId) == true)
				{
					return _values[fieldId];
				}

				return val;
			}

			tableName = string.Empty;
			columnName = string.Empty;
			this.GetDataTableInformation(objectType, itemType, out tableName, out columnName);
			val = GetValue(tableName, columnName, out dataRow);

			if (val != null)
			{
				// Owner and record manager columns hold a Guid that is swapped for the matching
				// role object; an empty Guid leaves the raw value.
				switch ((ItemTypes)itemType)
				{
					case ItemTypes.Account_Owner:
					case ItemTypes.Account_RecordManager:
						Guid accountGuid = MesaUtilsBase.ParseGuid(val);
						if (accountGuid != Guid.Empty)
						{
							val = _mesaApi.UserObjects.GetRoleObject(accountGuid);
						}
						break;
				}
			}

			return val;
		}


		private void GetDataTableInformation(int objectType, int itemType, out string tableName, out string columnName)
		{
			// Lookup, phone and e-mail items have fixed tables and columns; any other item takes
			// its column name from the request manager while the table is always Entity.
			ItemCtrlType ctrlType = (ItemCtrlType)(_requestManager.ItemCtrlTypeGet(objectType, itemType));
			switch (ctrlType)
			{
				case ItemCtrlType.Lookup:
					tableName = "Lookups";
					columnName = "objectid";
					break;
				case ItemCtrlType.Phone:
					tableName = "PhoneNumbers";
					columnName = "phonevalue";
					break;
				case ItemCtrlType.Email:
					tableName = "EmailAddresses";
					columnName = "address";
					break;
				default:
					_requestManager.ItemGetTableInformation(objectType, itemType, out tableName, out columnName);
					tableName = "Entity";
					break;
			}
		}

		public virtual Type GetDataType(int objectType, int itemType)
		{
			// ValueChanged converts mismatched values to this schema type before comparing them.
			return _mesaApi.Schema.ItemCtsTypeGet(objectType, itemType);
		}

		public void CreateRelatedHistory(string name, string regarding)
		{
			// Fix up the name
			if (string.IsNullOrEmpty(name) == true)
			{
				// With no name given, the default becomes "New " plus the singular name of the
				// first History type returned.
				SchemaObject[] types = _requestManager.GetObjectTypeList(true, (int)ObjectTypes.History);
				name = string.Format("New {0}", types[0].SingularName);
			}
			if (string.IsNullOrEmpty(name) == false || string.IsNullOrEmpty(regarding) == false)
			{
				Guid historyId = Guid.Empty;
				// The history is tied to the current object id; the returned history id is not
				// used.
				_mesaApi.MesaObjectCreateHistory(name, regarding, ObjectId, ref historyId);
			}
		}

		public bool ExecuteCustomAction(CustomActions action)
		{
			return false;
		}
		public object GetCustomActionInformation(CustomActions action, CustomActionStep step)
		{
			return null;
		}

		private bool ValueChanged(int objectType, int itemType, object oldValue, object newValue)
		{
			// Check for Integer values first
			if (itemType == (int)ObjectField.Class)
			{
				// Class values compare as integers, with 0 passed as the fallback for anything
				// that does not parse.
				oldValue = MesaUtilsBase.ParseInteger(oldValue, 0);
				newValue = MesaUtilsBase.ParseInteger(newValue, 0);
			}
			// Name/Guid pairs compare by their Guid only, so a change of name alone does not
			// count.
			if (oldValue is NameGuidType)
			{
				oldValue = (oldValue as NameGuidType).GuidId;
			}
			if (newValue is NameGuidType)
			{
				newValue = (newValue as NameGuidType).GuidId;
			}
			// Check for nulls/empty
			if (MesaUtilsBase.ValueIsEmpty(oldValue))
			{
				// With an empty old value, the result is a change exactly when the new value is
				// not empty.
				if (!MesaUtilsBase.ValueIsEmpty(newValue))
					return true;
				else
					return false;
			}
			else if (MesaUtilsBase.ValueIsEmpty(newValue))
			{
				// We know that the old one not empty, as checked above
				return true;
			}
			// None are empty

			// Compare types - if they are not the same, make them the same
			Type oldType = oldValue.GetType();
			Type newType = newValue.GetType();
			// Example: old 5.0 as Double and new "5" as string with a Double schema type both
			// become 5.0, so there is no change; a value Convert.ChangeType cannot convert throws
			// out of Save.
			if (oldType != newType)
			{
				Type sqlType = this.GetDataType(objectType, itemType);
				if (oldType != sqlType)
				{
					oldValue = Convert.ChangeType(oldValue, sqlType);
				}
				if (newType != sqlType)
				{
					newValue = Convert.ChangeType(newValue, sqlType);
				}
			}
			return !object.Equals(oldValue, newValue);
		}

		public void UnrelateFromType(int objectType)
		{
			_mesaApi.MesaObjectUnrelateFromType(ObjectId, objectType, true);
		}
		#endregion [---- End of private Methods ----]
	}
}
