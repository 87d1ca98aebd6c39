using System;
using PrivaNo;


namespace ElneVik
{
    /// <summary>
    /// Presenter that keeps a contact's first, middle, last and full name in step whenever one of
    /// them is edited on the form.
    /// </summary>
    public class ContactPresenter : PresenterBase
    {
        public ContactPresenter(IFormView view) : base(view) { }
        #region Private Methods
        /// <summary>
        /// Splits a full name into first, middle and last and writes all four name fields back;
        /// with forceDefault false it runs even when fullName is empty, which clears the parts.
        /// </summary>
        private void ParseName(string fullName, bool forceDefault = true)
        {
            // If we don't have a full name then calculate it based on first middle last
            if (string.IsNullOrEmpty(fullName) && forceDefault)
            {
                // An empty full name is rebuilt from the current Name before parsing, so opening a
                // contact with no full name and no name parts still fills the parts.
                fullName = MesaUtilities.MesaUtilsBase.ParseName(this.Name, false);
            }
            if (!string.IsNullOrEmpty(fullName) || !forceDefault)
            {
                string firstName = string.Empty;
                string middleName = string.Empty;
                string lastName = string.Empty;
                // Parse the name to get the first middle last
                string prefixlessName = MesaUtilities.MesaUtilsBase.ParseName(fullName, out firstName, out middleName, out lastName);
                // Update the values for first middle last
                SetValue((int)Mesa.ContactField.FirstName, firstName, true);
                SetValue((int)Mesa.ContactField.MiddleName, middleName, true);
                SetValue((int)Mesa.ContactField.LastName, lastName, true);
                // Update the full name value
                SetValue((int)Mesa.ContactField.FullName, fullName, true);
                // Update the name property
                Name = prefixlessName;
            }
        }
        /// <summary>
        /// Rebuilds the name from edited parts; the stored full name is only reformatted when it
        /// still contains a comma.
        /// </summary>
        private void ParseName(string firstName, string middleName, string lastName)
        {
            string updatedName = MesaUtilities.MesaUtilsBase.ParseName(firstName, middleName, lastName, true);
            // Get the full name for this contact
            string fullName = GetValueString((int)Mesa.ContactField.FullName);
            // The comma test must read the stored full name before it is overwritten below.
            int commaIndex = fullName.IndexOf(",");
            // If there is a comma that means that the full name was not modified by the user so we will parse the name
            fullName = MesaUtilities.MesaUtilsBase.ParseName(firstName, middleName, lastName, commaIndex >= 0);
            SetValue((int)Mesa.PersonField.FirstName, firstName);
            SetValue((int)Mesa.PersonField.MiddleName, middleName);
            SetValue((int)Mesa.PersonField.LastName, lastName);
            this.Name = updatedName;
            SetValue((int)Mesa.ContactField.FullName, fullName, true);
        }
        #endregion

        #region PresenterBase Overrides
        public override bool Validate(int objectType, int itemType, object value)
        {
            // The _isValidating guard stops the SetValue calls inside ParseName from re-entering
            // Validate and recursing; the finally always clears it, even on an exception.
            if (this.ObjectType == objectType && !_isValidating)
            {
                try
                {
                    _isValidating = true;
                    string newValue = MesaUtilities.MesaUtilsBase.ParseString(value);
                    switch (itemType)
                    {
                        // Each name-part case swaps in the new value for its own part and reads
                        // the other two from the model, since the new value has not been stored
                        // yet.
                        case (int)Mesa.PersonField.LastName:
                            {
                                string fullname, middle, last = string.Empty;
                                fullname = GetValueString((int)Mesa.PersonField.FirstName);
                                middle = GetValueString((int)Mesa.PersonField.MiddleName);
                                last = newValue;
                                ParseName(fullname, middle, last);
                                return true;
                            }
                        case (int)Mesa.PersonField.MiddleName:
                            {
                                string fullname, middle, last = string.Empty;
                                fullname = GetValueString((int)Mesa.PersonField.FirstName);
                                middle = newValue;
                                last = GetValueString((int)Mesa.PersonField.LastName);
                                ParseName(fullname, middle, last);
                                return true;
                            }
                        case (int)Mesa.PersonField.FirstName:
                            {
                                string fullname, middle, last = string.Empty;
                                fullname = newValue;
                                middle = GetValueString((int)Mesa.PersonField.MiddleName);
                                last = GetValueString((int)Mesa.PersonField.LastName);
                                ParseName(fullname, middle, last);
                                return true;
                            }
                        // Display name and full name are both treated as a full-name edit;
                        // forceDefault false lets an empty entry clear the parts instead of being
                        // rebuilt.
                        case (int)Mesa.ContactField.DisplayName:
                        case (int)Mesa.ContactField.FullName:
                            {
                                newValue = MesaUtilities.MesaUtilsBase.ParseName(newValue, false);
                                ParseName(newValue, false);
                                return true;
                            }
                    }
                }
                finally
                {
                    _isValidating = false;
                }
            }
            // Other object types, re-entrant calls and unhandled fields fall through to the base
            // rules.
            return base.Validate(objectType, itemType, value);
        }

        public override void AfterOpenItem()
        {
            string fullname = GetValueString((int)Mesa.ContactField.FullName);
            // Only a contact with neither a full name nor any name part is derived on open, from
            // its Name; saved name parts and an existing full name are left as the user saved them.
            if (String.IsNullOrEmpty(fullname) && String.IsNullOrEmpty(GetValueString((int)Mesa.ContactField.FirstName)
                + GetValueString((int)Mesa.ContactField.MiddleName) + GetValueString((int)Mesa.ContactField.LastName)))
            {
                ParseName(fullname);
            }
            base.AfterOpenItem();
        }
        #endregion
    }
}
