using System;
using System.Collections.Generic;

namespace ElneVik
{
    /// <summary>
    /// Interface for the outlook views that we need to use
    /// </summary>
    public interface IFormView
    {
        /// <summary>
        /// Gets or sets the IOutlookPresenter object that is controlling this view.
        /// </summary>
        IFormPresenter Controller { get; set; }

        /// <summary>
        /// Gets the object type that this form was designed to represent
        /// </summary>
        int DesignedForObjectType { get; set; }

        /// <summary>
        /// User friendly way of showing errors to the user
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="message"></param>
        void ShowError(Exception ex, string message);

        /// <summary>
        /// Ask the user a Yes/No question and return the result
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        bool PromptYesNo(string message);

        /// <summary>
        /// Presenter to call when it has a new Object ID to set as the current object
        /// </summary>
        /// <param name="objectID"></param>
        void SetCurrentItem(Guid objectID);

        /// <summary>
        /// Tells the view to reload all the control values from the Presenter's data
        /// </summary>
        void LoadControls();

        /// <summary>
        /// Tells the view to reload the given control's data
        /// </summary>
        /// <param name="itemTypes"></param>
        void LoadControls(params int[] itemTypes);

        /// <summary>
        /// Clears all the controls in the form.
        /// </summary>
        void ClearControls();

        /// <summary>
        /// Get the value for a given control on the form
        /// </summary>
        object GetValue(int fieldType);

        /// <summary>
        /// Get the value for a given control on the form
        /// </summary>
        object GetValue(String fieldId);

        /// <summary>
        /// Gets all the values for controls in the form
        /// </summary>
        /// <returns></returns>
        Dictionary<String, object> GetValues();

        /// <summary>
        /// Opens an email to the given email address
        /// </summary>
        /// <param name="emailAddress"></param>
        void SendEmail(String emailAddress);

        /// <summary>
        /// opens the given object inside the Desktop or browser if web and open
        /// a window for it.
        /// </summary>
        /// <param name="objectID"></param>
        void OpenObject(Guid objectID);

        /// <summary>
        /// opens the given attachment inside the Desktop or browser if web and open
        /// a window for it.
        /// </summary>
        /// <param name="attachmentId"></param>
        void OpenAttachment(Guid attachmentId);

        /// <summary>
        /// Asks the user to change the linked objects to the given types
        /// </summary>
        /// <param name="linkedType"></param>
        /// <param name="numAdded"></param>
        /// <param name="numRemoved"></param>
        /// <param name="numTotal"></param>
        /// <returns></returns>
        bool ChangeLinkedObjects(int linkedType, out int numAdded, out int numRemoved, out int numTotal);

        /// <summary>
        /// Tells the view if a control exists
        /// </summary>
        /// <param name="fieldType"></param>
        /// <returns></returns>
        bool ControlExists(int fieldType);

        /// <summary>
        /// Tells the view if a control exists
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        bool ControlExists(string fieldId);
    }
}
