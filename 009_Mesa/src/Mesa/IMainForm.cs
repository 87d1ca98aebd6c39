using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Operations on the main application window that other components can call: sessions, opening
    /// items, linking, email and find results.
    /// </summary>
    public interface IMainForm
    {
        void LogMeOut();
        void DoReconnect();
        void Exit();

        void OpenItem(NameGuidType itemToOpen);
        /// <summary>
        /// Link from the item specified by objectToLinkTo to a new item
        /// </summary>
        /// <param name="objectType">The type of the new item to create</param>
        /// <param name="objectToLinkTo">The item to link the new item to</param>
        /// <returns>The new item that was created</returns>
        NameGuidType LinkNewItem(int objectType, NameGuidType objectToLinkTo);
        void SendEmail(List<Guid> relations, EmailRecipient recipient, string subject);
        /// <summary>
        /// Lets the main window track a modeless form that has been opened.
        /// </summary>
        void NonModalFormOpened(Form openedForm);
        /// <summary>
        /// Shows the stored result set identified by resultSetId for the given object type.
        /// </summary>
        void ShowFindResults(int objectType, Guid resultSetId);
    }
}
