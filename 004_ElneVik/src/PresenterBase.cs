using System;
using System.Collections.Generic;
using System.Linq;
using ElneVik;
using PrivaNo;
using Mesa;
using Domain;
using MesaApi;
using MesaUtilities;

namespace ElneVik
{
    /// <summary>
    /// Parent class for all the presenters here
    /// handles generic interactions with the model
    /// </summary>
    public class PresenterBase : IFormPresenter
    {
        /// <summary>
        /// The related form that this class is presenting for
        /// </summary>
        private IFormView _view;

        /// <summary>
        /// The request manager is taken from the shared singleton at construction, so every
        /// presenter queries the same instance for table names and schema items.
        /// </summary>
        private CBRestRequestManager _requestManager = OutlookRequestManager.Instance;

        /// <summary>
        /// The model of the data that we are presenting
        /// </summary>
        protected PrivaNo.IFormModel _model;

        /// <summary>
        /// Flag to show that we're currently running the validate which
        /// means we can't start it again until it has finished
        /// </summary>
        protected bool _isValidating = false;

        /// <summary>
        /// Formula fields keyed by item type; filled by InitializeFormulaFields and used to mark
        /// controls read-only and report formula errors.
        /// </summary>
        private Dictionary<int, FormulaModel> _formulaFields = new Dictionary<int, FormulaModel>();

        /// <summary>
        /// The contact's guid id
        /// </summary>
        public Guid ObjectId
        {
            // Throws if no model was set, which happens when the constructor found no table name
            // and the type is not opportunity or forecast would still get an ItemsModel, so _model
            // is always set after construction.
            get { return _model.ObjectId; }
        }

        /// <summary>
        /// The contact's Object Type
        /// </summary>
        public int ObjectType
        {
            get { return this._model.ObjectType; }
        }

        /// <summary>
        /// The contact's name
        /// </summary>
        public string Name
        {
            get
            {
                return _model.Name;
            }
            set
            {
                // The name goes through SaveName rather than a plain property so the model applies
                // its own name handling, then only the Name control is reloaded.
                _model.SaveName(value);
                // Reloading just this field keeps the rest of the form's unsaved edits on screen.
                _view.LoadControls((int)ObjectField.Name);
            }
        }

        /// <summary>
        /// The contact's subtype
        /// </summary>
        public int SubType
        {
            get { return _model.SubType; }
            set
            {
                _model.SubType = value;
                _view.LoadControls((int)ObjectField.Class);
            }
        }

        /// <summary>
        /// Whether the contact has been deactivated
        /// </summary>
        public bool Inactive
        {
            get { return _model.Inactive; }
            set { _model.Inactive = value; }
        }

        /// <summary>
        /// Gets the current user's access level
        /// </summary>
        public int AccessLevel
        {
            get { return _model.AccessLevel; }
        }

        /// <summary>
        /// Returns whether the current user can edit this object or not
        /// </summary>
        public bool CanEdit
        {
            get { return _model.CanEdit; }
            set { _model.CanEdit = value; }
        }

        /// <summary>
        /// Converts the item that is being presented into a name guid type
        /// </summary>
        /// <returns></returns>
        public NameGuidType ToNameGuidType()
        {
            NameGuidType nameGuidType = null;
            // Returns null when no object is loaded, so callers must check before using the
            // result.
            if (ObjectId != Guid.Empty)
            {
                nameGuidType = new NameGuidType(Name, ObjectId, ObjectType, SubType, Inactive);
            }
            return nameGuidType;
        }
        /// <summary>
        /// Returns whether we've got an item loaded on the form or not
        /// </summary>
        public bool ObjectLoaded
        {
            get
            {
                return (ObjectId != Guid.Empty);
            }
        }

        /// <summary>
        /// The view that is representing the data
        /// </summary>
        public IFormView View
        {
            get
            {
                return this._view;
            }
            set
            {
                this._view = value;
            }
        }

        /// <summary>
        /// The model object that we're displaying
        /// </summary>
        public IFormModel Model
        {
            get { return this._model; }
            set
            {
                // Event handlers are attached each time a model is assigned; assigning the same
                // model twice subscribes twice and the load handlers would run twice.
                this._model = value;
                this._model.GetDataNoWaitCompleted += OnDataLoaded;
                this._model.ErrorRaised += OnErrorRaised;
            }
        }

        /// <summary>
        /// Base constructor to setup 
        /// </summary>
        /// <param name="view"></param>
        public PresenterBase(IFormView view)
        {
            this._view = view;
            //
            // don't bother setting a model if this view can't have a real CB object opened in it
            if (!String.IsNullOrEmpty(_requestManager.ObjectGetTableName(this._view.DesignedForObjectType)))
            {
                // Phones get their own table model even though they also have a table name.
                if (_view.DesignedForObjectType == (int)RelationshipBasedMesaObjectTypeEnums.GTPhone)
                {
                    Model = new PhoneTableModel();
                }
                else
                {
                    this.Model = new TableModel(_view.DesignedForObjectType);
                }
            }
            else
            {
                // if this looks like an opportunity or forecast, use the forecast model
                if (this._view.DesignedForObjectType == (int)RelationshipBasedMesaObjectTypeEnums.Opportunity
                    || this._view.DesignedForObjectType == (int)RelationshipBasedMesaObjectTypeEnums.Forecast)
                {
                    this.Model = new ForecastModel();
                }
                else
                {
                    this.Model = new ItemsModel();
                }
            }
        }

        /// <summary>
        /// Gets the presenter to use to open a given form
        /// </summary>
        /// <param name="view"></param>
        /// <param name="mesaApi"></param>
        /// <returns></returns>
        public static IFormPresenter GetPresenter(IFormView view, object mesaApi)
        {
            IFormPresenter presenter = null;
            if (view != null)
            {
                // pick the presenter that matches the form's object type
                switch (view.DesignedForObjectType)
                {
                    case (int)RelationshipBasedMesaObjectTypeEnums.Contact:
                        presenter = new ContactPresenter(view);
                        break;
                    case (int)RelationshipBasedMesaObjectTypeEnums.Case:
                        presenter = new CasePresenter(view);
                        break;
                    case (int)RelationshipBasedMesaObjectTypeEnums.Contract:
                        presenter = new ContractPresenter(view);
                        break;
                    case (int)RelationshipBasedMesaObjectTypeEnums.Asset:
                        presenter = new AssetPresenter(view);
                        break;
                    // if this looks like an opportunity or forecast, use the forecast presenter
                    case (int)RelationshipBasedMesaObjectTypeEnums.Opportunity:
                    case (int)RelationshipBasedMesaObjectTypeEnums.Forecast:
                        presenter = new ForecastPresenter(view);
                        break;
                    // if this looks like a sales or line item, use the sales presenter
                    case (int)RelationshipBasedMesaObjectTypeEnums.Sale:
                    case (int)RelationshipBasedMesaObjectTypeEnums.SaleItem:
                        presenter = new SalesPresenter(view);
                        break;
                    default:
                        presenter = new PresenterBase(view);
                        break;
                }
            }
            if (presenter != null)
            {
                // Initialize runs here, after construction, because it needs the model the
                // constructor created; a null view yields a null presenter and no initialization.
                presenter.Initialize(mesaApi);
            }
            return presenter;
        }

        /// <summary>
        /// Initializes the presenter from the relevant MesaApi instance
        /// </summary>
        /// <param name="mesaApi"></param>
        public virtual void Initialize(object mesaApi)
        {
            // The model must be initialized before formula fields and drop-downs are read, since
            // both are fetched through it.
            this._model.Initialize(mesaApi);
            InitializeFormulaFields();
            InitializeDropDowns();
        }

        /// <summary>
        /// Initializes dictionary of fields which are designated as formula fields
        /// from the schema
        /// </summary>
        private void InitializeFormulaFields()
        {
            _formulaFields.Clear();

            List<FormulaModel> formulaFields = this._model.GetFormulaFields(this._view.DesignedForObjectType);
            if (formulaFields != null)
            {
                for (int i = 0; i < formulaFields.Count; i++)
                {
                    FormulaModel field = formulaFields[i];
                    // Duplicate item types keep the first formula definition and skip later ones
                    // instead of throwing.
                    if (!_formulaFields.ContainsKey(field.ItemType))
                    {
                        _formulaFields.Add(field.ItemType, field);
                    }
                }
            }
        }

        private Dictionary<string, List<SchemaItemValue>> _dropDownValues;
        /// <summary>
        /// Loads the drop down values for the object type of the view
        /// </summary>
        private void InitializeDropDowns()
        {
            // May be null; GetDropDownValues checks for that before looking up a key.
            this._dropDownValues = this._model.GetAllDropDownValues(_view.DesignedForObjectType);
        }

        /// <summary>
        /// Initialize this view after it has been constructed
        /// </summary>
        public virtual void AfterViewInitialized()
        {
        }

        /// <summary>
        /// Clear all the controls of any old values
        /// </summary>
        public virtual void Reset()
        {
        }

        /// <summary>
        /// Do any cleanup for opening a new item
        /// </summary>
        public virtual void AfterOpenItem()
        {
        }

        /// <summary>
        /// Delete the currently loaded contact
        /// </summary>
        public virtual void Delete()
        {
        }

        /// <summary>
        /// Open a contact from the list panel
        /// </summary>
        public virtual void Open()
        {
        }

        /// <summary>
        /// Alert the view that the user's options have been changed and they may need to refresh
        /// </summary>
        public virtual void UserOptionsChanged()
        {
        }

        /// <summary>
        /// Presenter actions that can be invoked using a global key. Return
        /// true to indicate that the action should be handled.
        /// </summary>
        /// <param name="actionKey"></param>
        /// <returns></returns>
        public virtual bool DoActionByKey(string actionKey)
        {
            return false;
        }

        /// <summary>
        /// A name guid object has been changed so update all links (present and future)
        /// </summary>
        /// <param name="updateDetails"></param>
        public virtual void Update(object updateDetails)
        {
            NameGuidTypeChange changeDetails = updateDetails as NameGuidTypeChange;
            if (changeDetails != null && changeDetails.NameType != null)
            {
                // Only applies the change when it is about the object currently loaded; changes to
                // other objects are ignored here.
                if (this.ObjectId == changeDetails.NameType.GuidId)
                {
                    // the current object is the one being updated - so change this loaded object's details
                    if (changeDetails.HasChanged(NameGuidTypeChanges.NameChanged))
                    {
                        Name = changeDetails.NameType.Name;
                    }
                    if (changeDetails.HasChanged(NameGuidTypeChanges.SubtypeChanged))
                    {
                        SubType = changeDetails.NameType.SubType;
                    }
                    if (changeDetails.HasChanged(NameGuidTypeChanges.InactiveChanged))
                    {
                        Inactive = changeDetails.NameType.Inactive;
                    }
                }
            }
        }

        /// <summary>
        /// Sets current presenter item
        /// </summary>
        /// <param name="objectID"></param>
        public void SetCurrentItem(Guid objectID)
        {
            // Loading is asynchronous; OnDataLoaded fires when the model raises
            // GetDataNoWaitCompleted.
            this._model.GetDataNoWait(objectID);
        }

        /// <summary>
        /// Loads the default Notes/Price for a given type
        /// </summary>
        /// <param name="objectType"></param>
        public void LoadDefaultValues(int objectType)
        {
            this._model.LoadDefaultValues(objectType);
        }

        /// <summary>
        /// Gets the value as a guid
        /// </summary>
        /// <returns></returns>
        public Guid GetValueGuid(int itemType)
        {
            object value = this.GetValue(itemType);
            NameGuidType nameGuidType = value as NameGuidType;
            if (nameGuidType != null)
            {
                return nameGuidType.GuidId;
            }
            // Non-NameGuidType values are parsed as a guid, covering values stored as strings or
            // raw guids.
            return MesaUtilsBase.ParseGuid(value);
        }

        /// <summary>
        /// Gets the value as a string
        /// </summary>
        /// <returns></returns>
        public string GetValueString(int itemType)
        {
            return MesaUtilsBase.ParseString(this.GetValue(itemType));
        }

        /// <summary>
        /// Gets a value for a given field
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public object GetValue(int itemType)
        {
            return this._model.GetValue(itemType);
        }

        public object GetValue(int objectType, int parentItemType, int itemType)
        {
            return this._model.GetValue(objectType, parentItemType, itemType);
        }

        /// <summary>
        /// Sets a value for a given field
        /// Always call Validate on this object after, to update all the related fields
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="newValue"></param>
        public void SetValue(int itemType, object newValue)
        {
            this.SetValue(itemType, newValue, false);
        }
        public void SetValue(string fieldId, object newValue)
        {
            this._model.SetValue(fieldId, newValue);
        }
        public void SetValue(int itemType, object newValue, bool loadControl)
        {
            // The field id combines this presenter's object type with the item type, so this
            // overload only targets fields of the loaded object.
            string fieldId = MesaSchema.Instance.BuildFieldId(this.ObjectType, itemType);
            this._model.SetValue(fieldId, newValue);
            if (loadControl)
            {
                // With loadControl set, Validate runs first so the model holds the parsed value
                // before the control is redrawn from it.
                Validate(this.ObjectType, itemType, newValue);
                this._view.LoadControls(new int[] { itemType });
            }
        }

        /// <summary>
        /// Clear all the input values
        /// </summary>
        public void ClearValues()
        {
            this._model.Clear();
        }

        /// <summary>
        /// Cancel any requests that are in progress
        /// </summary>
        public void CancelAllRequests()
        {
            this._model.CancelAllRequests();
        }

        /// <summary>
        /// Gets notified that the data has been loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnDataLoaded(object sender, EventArgs e)
        {
            // load the controls with the data
            this._view.LoadControls();

            // Cleanup after the object is loaded
            this.AfterOpenItem();
        }
        /// <summary>
        /// Gets notified that there has been an error retrieving the data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnErrorRaised(object sender, ExceptionRaisedEventArgs e)
        {
            // send the error out to the view (the view then picks the best way to show it to the user)
            this._view.ShowError(e.Exception, e.Message);
        }

        /// <summary>
        /// Updates the current loaded objects
        /// </summary>
        public virtual bool Save()
        {
            // Nothing is saved when no object is loaded; the caller gets false.
            if (this._model.ObjectId != Guid.Empty)
            {
                Dictionary<string, object> dicItemsToChange = this._view.GetValues();

                // make the call to save the changes
                return this._model.Save(dicItemsToChange);
            }
            return false;
        }

        /// <summary>
        /// Gets the dictionary of fields and new values that will be saved.
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<string, object> FieldsToSave()
        {
            return this._view.GetValues();
        }

        /// <summary>
        /// Refreshes all the controls on the view
        /// </summary>
        public void RefreshControls()
        {
            this._view.LoadControls();
        }

        /// <summary>
        /// Saves the current form and refreshes it from the server
        /// </summary>
        public void SaveAndRefreshFromServer()
        {
            // save the data from the current form
            this.Save();

            // reopen the current object
            Guid objectId = this.ObjectId;
            // The id is read after Save so the reload uses whatever object is current at that
            // point; the reload happens even if Save returned false.
            this.SetCurrentItem(objectId);
        }

        /// <summary>
        /// Creates a new item of the given type with the values on the form
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="subType"></param>
        public void New(int objectType, int subType)
        {
            // get the current item's name, or use "New Item" if no name is given
            string name = MesaUtilsBase.ParseString(this._view.GetValue((int)ObjectField.Name));
            // Name falls back from the form, to the model, to the literal "New Item", so a new
            // item is never created with an empty name.
            if (String.IsNullOrEmpty(name))
            {
                name = this._model.Name;
            }
            if (String.IsNullOrEmpty(name))
            {
                name = "New Item";
            }
            // Form values are captured before New resets the model, so the user's input is carried
            // into the new item.
            Dictionary<string, object> valuesToSave = this._view.GetValues();

            this._model.New(objectType, name, subType);
            if (!this._model.Save(valuesToSave))
            {
                // A failed save leaves the item flagged as modified so the unsaved state is not
                // lost.
                this._model.SetModified();
            }
        }

        /// <summary>
        /// Creates a new item of the given type linked to the given object
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="subType"></param>
        /// <param name="objectToLinkTo"></param>
        /// <param name="typeToLinkTo"></param>
        public void NewAndLink(int objectType, int subType, Guid objectToLinkTo, int typeToLinkTo)
        {
            string name = this.Name;
            if (String.IsNullOrEmpty(name))
            {
                name = "New Item";
            }
            this._model.NewAndLink(objectType, name, subType, objectToLinkTo, typeToLinkTo);
            // Save returns false when the new item has no guid yet, which also leaves the item
            // flagged as modified.
            if (!this.Save())
            {
                this._model.SetModified();
            }
        }

        /// <summary>
        /// Creates a new object of the given type, save it to the server so we have a
        /// unique Guid for use.
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public Guid NewPlaceholder(int objectType)
        {
            return this._model.NewPlaceholder(objectType);
        }

        /// <summary>
        /// Does the item have a value
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public bool HasValue(int itemType)
        {
            return this._model.HasValue(itemType);
        }

        /// <summary>
        /// Validates the given control
        /// </summary>
        /// <param name="controlToValidate"></param>
        /// <returns></returns>
        public virtual bool ValidateControl(ICBControl controlToValidate)
        {
            bool success = true;
            if (controlToValidate != null)
            {
                // The result of Validate is ignored, so this always returns true.
                Validate(controlToValidate.ObjectType, controlToValidate.ItemType, controlToValidate.Value);
            }
            return success;
        }

        /// <summary>
        /// Validates the given value for the given object type and item type
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="itemType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual bool Validate(int objectType, int itemType, object value)
        {
            // Values for other object types are accepted without checks; the flag stops re-entry
            // when saving a value triggers another validation.
            if (objectType == ObjectType && !_isValidating)
            {
                string newText;
                int intValue;
                try
                {
                    _isValidating = true;
                    switch (itemType)
                    {
                        case (int)ObjectField.Name:
                            newText = MesaUtilsBase.ParseString(value);
                            Model.SaveName(newText);
                            return true;

                        case (int)ObjectField.Class:
                            intValue = MesaUtilsBase.ParseInteger(value, 0);
                            Model.SaveSubType(intValue);
                            return true;
                    }
                }
                finally
                {
                    // Cleared in finally so an exception from the model cannot leave validation
                    // blocked for good.
                    _isValidating = false;
                }
            }
            return true;
        }

        public virtual void ValueDidChange(ICBControl control)
        {
            // do nothing
            return;
        }

        /// <summary>
        /// Checks if the Modifier has been modified
        /// </summary>
        /// <param name="cbControl"></param>
        /// <returns></returns>
        public bool ControlModified(ICBControl cbControl)
        {
            if (cbControl == null)
            {
                throw new ArgumentNullException("cbControl");
            }
            return this.Model.ValueChanged(cbControl.ObjectType, cbControl.ParentItemType, cbControl.ItemType, cbControl.Value);
        }

        /// <summary>
        /// Builds an alpha numeric ID from the loaded object's guid and returns it
        /// </summary>
        /// <param name="limitSize"></param>
        /// <param name="uppercase"></param>
        /// <returns></returns>
        public string GenerateId(int limitSize, bool uppercase)
        {
            string randomString = string.Empty;
            if (this.ObjectLoaded)
            {
                randomString = this.ObjectId.ToString().Replace("-", String.Empty);
                // A limit of zero or less, or one not shorter than the 32 hex digits, keeps the
                // full string; for example a limit of 8 keeps the first 8 digits.
                if (limitSize > 0 && limitSize < randomString.Length)
                {
                    randomString = randomString.Substring(0, limitSize);
                }
                if (uppercase)
                {
                    randomString = randomString.ToUpper();
                }
            }
            return randomString;
        }

        public virtual bool IsReadOnly(ICBControl cbControl)
        {
            // Forms designed for object type 1 are always read-only.
            if (_view.DesignedForObjectType == 1)
            {
                return true;
            }

            if (_formulaFields.ContainsKey(cbControl.ItemType))
            {
                return true;
            }

            SchemaItem si = _requestManager.ItemGet(cbControl.ObjectType, cbControl.ItemType);
            // Items with a positive tagging type are treated as read-only; a missing schema item
            // is editable.
            return (si != null && si.TaggingType > 0);
        }

        public List<SchemaItemValue> GetDropDownValues(int objectType, int itemType)
        {
            // Returns null when drop-downs were not loaded, the item type is zero or negative, or
            // no list exists for the key.
            if (_dropDownValues != null && itemType > 0)
            {
                string dropDownKey = SchemaItemValue.GetDropDownKey(objectType, itemType);
                if (_dropDownValues.ContainsKey(dropDownKey))
                {
                    return _dropDownValues[dropDownKey];
                }
            }
            return null;
        }

        public int GetFormulaError(ICBControl cbControl)
        {
            int error = 0;
            if (_formulaFields.ContainsKey(cbControl.ItemType))
            {
                // Zero means no formula error, and is also returned for fields that are not
                // formula fields.
                error = _formulaFields[cbControl.ItemType].Error;
            }
            return error;
        }
    }
}
