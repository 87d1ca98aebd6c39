/*
 * Shows a case's status (field 1245) in a disabled combo and changes it through the controller.
 * ReopenCase acts only when the combo text does not begin with "close" in any letter case: it
 * clears fields 1459 and 1460, sets the status to "New" through SetStatus and clears the object's
 * inactive flag. SetStatus writes the field, mirrors the stored value into the combo, saves, then
 * adds a related-history entry describing the change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MesaUtilities;
using Mesa;
using ElneVik;

namespace SolvoTro
{
    public partial class Plugin_Case : WinViewBase, ICaseFormView
    {
        /// <summary>
        /// True only while SetStatusNoChange is assigning the combo value.
        /// </summary>
        private bool avoidStatusChangeEvent = false;

        private const string DEFAULTCLOSETEXT = "Closed - Resolved";
        private const string STARTSWITHMEANSCLOSED = "close";

        public Plugin_Case()
        {
            InitializeComponent();
        }

        public void CloseCase()
        {
        }

        public void ReopenCase()
        {
            if (!IsOpen())
            {
                // These are set before SetStatus runs, so they are already in the controller when
                // SetStatus saves.
                Controller.SetValue(1459, null, true);
                Controller.SetValue(1460, null, true);

                SetStatus("New", String.Empty, false);
                MesaApiUi.MesaObjectSetInactive(Controller.ObjectId, false);
            }
            return;
        }

        string GetStatus()
        {
            string status = MesaUtilsBase.ParseString(Controller.GetValue(1245));
            return status;
        }

        void SetStatus(string status, string notes, bool settingInactive)
        {
            string oldStatus = GetStatus().ToLower();
            string newStatus = status.ToLower();
            DateTime changeTime = DateTime.Now;

            // When ValidAPI(true) fails, nothing is written, saved or logged, and the cursor is
            // left unchanged.
            if (!ValidAPI(true))
                return;

            Cursor.Current = Cursors.WaitCursor;
            // set in Controller and Save
            Controller.SetValue(1245, status);
            // Re-reading field 1245 makes the combo show the value the controller holds rather
            // than the raw argument.
            SetStatusNoChange(GetStatus());

            MesaObjectSave();

            string appliedStatus = status;
            if (appliedStatus.Length == 0)
                appliedStatus = " <none> ";
            string relatedHistoryText = String.Format("Case status set to {3}{2} on {0} by {1}.",
                MesaUtils.GetDateTimeFormatted(changeTime),
                MesaApiUi.MyInformation.UserName,
                settingInactive ? " and set to inactive" : string.Empty,
                appliedStatus);

            // notes must not be null; a non-empty note goes on its own line after the summary.
            if (notes.Length > 0)
                relatedHistoryText += "\r\nNote:   " + notes;

            Controller.Model.CreateRelatedHistory("Status Change", relatedHistoryText);

            Cursor.Current = Cursors.Default;

        }

        private List<string> GetClosingStatusList()
        {
            List<string> closeStatusList = null;

            // If no dropdown values come back, the method returns null rather than an empty list.
            List<SchemaItemValue> allSchemaList = MesaApiUi.GetDropDownValues(DesignedForObjectType, 1245);

            if (allSchemaList != null)
            {
                closeStatusList = new List<string>(allSchemaList.Count);
                SchemaItemValue allSchemaListItem = null;

                for (int iSchema = 0; iSchema < allSchemaList.Count; iSchema++)
                {
                    allSchemaListItem = allSchemaList[iSchema];
                    string checkValue = allSchemaListItem.Label;
                    // This is a case-insensitive prefix match: "Closed - Resolved" qualifies,
                    // "Reclosed" does not.
                    if (checkValue.ToLower().StartsWith(STARTSWITHMEANSCLOSED))
                        closeStatusList.Add(checkValue); 
                }

            }

            return closeStatusList;

        }

        private void SetStatusNoChange(string status)
        {
            avoidStatusChangeEvent = true;
            ultraCboStatus.Value = status;
            avoidStatusChangeEvent = false;

        }

        

        private bool IsOpen()
        {
            // Judged from the combo text rather than field 1245, using the same prefix rule as
            // GetClosingStatusList.
            return !ultraCboStatus.Text.ToLower().StartsWith(STARTSWITHMEANSCLOSED);
        }

    }
}
