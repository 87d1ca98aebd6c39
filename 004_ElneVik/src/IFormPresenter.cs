using System.Collections.Generic;
using System;
using PrivaNo;
using MesaUtilities;

namespace ElneVik
{
    /// <summary>
    /// Interface object for all the Object to Presenter communication
    /// </summary>
    public interface IFormPresenter
    {
        #region Propert
        /// <summary>
        /// The model that holds the data shown on the form.
        /// </summary>
        IFormModel Model { get; }

        /// <summary>
        /// The contact's guid id
        /// </summary>
        Guid ObjectId { get; }

        /// <summary>
        /// The contact's Object Type
        /// </summary>
        int ObjectType { get; }

        /// <summary>
        /// The contact's name
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The contact's subtype
        /// </summary>
        int SubType { get; set; }

        /// <summary>
        /// Whether the contact has been deactivated
        /// </summary>
        bool Inactive { get; set; }

        /// <summary>
        /// Gets the current user's access level to this object
        /// </summary>
        int AccessLevel { get; }

        /// <summary>
        /// Returns whether the current user can edit this object or not
        /// </summary>
        bool CanEdit { get; set; }


        /// <summary>
        /// Converts the item that is being presented into a name guid type
        /// </summary>
        NameGuidType ToNameGuidType();

        /// <summary>
        /// Returns whether we've got an item loaded on the form or not
        /// </summary>
        bool ObjectLoaded { get; }

        #endregion


        /// <summary>
        /// Function to initialize the presenter
        /// </summary>
        /// <param name="initializer"></param>
        void Initialize(object initializer);

        /// <summary>
        /// Initialize this view after it has been constructed
        /// </summary>
        void AfterViewInitialized();

        /// <summary>
        /// Clear any additional objects
        /// </summary>
        void Reset();

        /// <summary>
        /// Updates the title and cleans up controls just before a new item is opened
        /// </summary>
        void AfterOpenItem();

        /// <summary>
        /// Delete anything from the server
        /// </summary>
        void Delete();

        /// <summary>
        /// Updates all the instances of this contact in the current app
        /// </summary>
        void Update(object updateDetails);

        /// <summary>
        /// Open a contact from the list panel
        /// </summary>
        void Open();

        /// <summary>
        /// Alert the view that the user's options have been changed and we may need
        /// to refresh.
        /// </summary>
        void UserOptionsChanged();

        /// <summary>
        /// Sets the current object to retrieve
        /// </summary>
        /// <param name="objectID"></param>
        void SetCurrentItem(Guid objectID);

        /// <summary>
        /// Looks up the model and sees if the given field has a value
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        bool HasValue(int itemType);

        /// <summary>
        /// Gets a value for the given field from the model
        /// </summary>
        /// <param name="itemType"></param>
        object GetValue(int itemType);

        /// <summary>
        /// Reads a value by object type and parent item type, used for nested fields such as props.
        /// </summary>
        object GetValue(int objectType, int parentItemType, int itemType);

        /// <summary>
        /// Sets a value for a given field
        /// </summary>
        /// <param name="itemType"></param>
        /// <param name="newValue"></param>
        void SetValue(int itemType, object newValue);
        /// <summary>
        /// Passing true validates the value and reloads only that field's control.
        /// </summary>
        void SetValue(int itemType, object newValue, bool loadControl);
        /// <summary>
        /// Writes straight to the model by field id, with no validation or control reload.
        /// </summary>
        void SetValue(string fieldId, object newValue);

        /// <summary>
        /// Loads the default Notes/Price for a given type
        /// </summary>
        /// <param name="objectType"></param>
        void LoadDefaultValues(int objectType);

        /// <summary>
        /// Clears the model on a new click
        /// </summary>
        void ClearValues();

        /// <summary>
        /// Make the call to cancel any outstanding web requests
        /// </summary>
        void CancelAllRequests();

        /// <summary>
        /// Make the call to save the current object
        /// </summary>
        bool Save();

        /// <summary>
        /// Gets the dictionary of fields and new values that will be saved.
        /// </summary>
        /// <returns></returns>
        Dictionary<string, object> FieldsToSave();

        /// <summary>
        /// Saves the current data and refreshes from the server
        /// </summary>
        void SaveAndRefreshFromServer();

        /// <summary>
        /// Open a blank contact
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="subType"></param>
        void New(int objectType, int subType);

        /// <summary>
        /// Open blank new item and linked to the given object
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="subType"></param>
        /// <param name="objectToLinkTo"></param>
        /// <param name="typeToLinkTo"></param>
        void NewAndLink(int objectType, int subType, Guid objectToLinkTo, int typeToLinkTo);

        /// <summary>
        /// Creates a new object of the given type, save it to the server so we have a
        /// unique Guid for use.
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        Guid NewPlaceholder(int objectType);

        /// <summary>
        /// Validates the given control
        /// </summary>
        /// <param name="controlToValidate"></param>
        /// <returns></returns>
        bool ValidateControl(ICBControl controlToValidate);

        /// <summary>
        /// Validates the given value based on objecttype and itemtype
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="itemType"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        bool Validate(int objectType, int itemType, object value);

        /// <summary>
        /// Do something after the value has changed
        /// </summary>
        /// <param name="control"></param>
        /// <returns></returns>
        void ValueDidChange(ICBControl control);

        /// <summary>
        /// Gets error(if error in formula)
        /// </summary>
        /// <param name="control"></param>
        int GetFormulaError(ICBControl control);

        /// <summary>
        /// Checks if the Modifier has been modified
        /// </summary>
        /// <param name="cbControl"></param>
        /// <returns></returns>
        bool ControlModified(ICBControl cbControl);

        /// <summary>
        /// Gets a unique PK id
        /// </summary>
        /// <param name="limitSize"></param>
        /// <param name="uppercase"></param>
        /// <returns></returns>
        string GenerateId(int limitSize, bool uppercase);

        /// <summary>
        /// Sees if the item is read only because of formula filling
        /// </summary>
        /// <param name="cbControl"></param>
        /// <returns></returns>
        bool IsReadOnly(ICBControl cbControl);

        /// <summary>
        /// Gets the dropdowns for a given control
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="itemType"></param>
        /// <returns></returns>
        List<SchemaItemValue> GetDropDownValues(int objectType, int itemType);

        /// <summary>
        /// Returns true when the presenter handled the action for the given key, false to leave it
        /// to the caller.
        /// </summary>
        bool DoActionByKey(string actionKey);
    }
}
