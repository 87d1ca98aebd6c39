/*
 * Handles the main window's ribbon buttons. Every mail action goes through Run, which asks
 * MailActions.ReadyHelper for a helper, skips the action when none comes back, and turns any
 * exception into a logged error message. The three filing buttons differ only in the attachment
 * method and in whether a record is picked first. Properties is the only handler outside Run: it
 * checks the configuration itself and opens its dialog modally.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mesa;
using MesaUtilities;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;
using ZenreZo.Models;
using Exception = System.Exception;

namespace DormeNo
{
    /// <summary>
    /// The main window's ribbon: files the selected mail into Torlaro (alone, linked to a chosen
    /// record, or then related with find-and-link), removes it again, makes a contact from its
    /// sender, opens a billing entry, scans the current folder, and opens the add-in's properties.
    /// </summary>
    public partial class CBExplorerRibbon
    {
        private void BtnUpload_Click(object sender, RibbonControlEventArgs e)
        {
            // Files the selection with the manual method and no record.
            Run(helper => helper.UploadSelectedMessages(Globals.ThisAddIn, AttachmentMethod.Manual, null));
        }

        private void BtnAttach_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper =>
            {
                // A null record means the picker was cancelled, so nothing is uploaded.
                NameGuidType record = MailActions.PickRecord(helper, helper.GetSelectedEmails(Globals.ThisAddIn));
                if (record != null)
                    helper.UploadSelectedMessages(Globals.ThisAddIn, AttachmentMethod.ManualPlusLinked, record);
            });
        }

        private void BtnRelate_Click(object sender, RibbonControlEventArgs e)
        {
            // Uses the force-relationship method, again with no preset record.
            Run(helper => helper.UploadSelectedMessages(Globals.ThisAddIn, AttachmentMethod.ManualForceRelationship, null));
        }

        private void BtnRemove_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper =>
            {
                // The call returns error text; null or empty means the removal went through.
                string error = helper.RemoveCrmMessage(Globals.ThisAddIn);
                if (!string.IsNullOrEmpty(error))
                    Globals.ThisAddIn.ShowErrMsg(error);
            });
        }

        /// <summary>
        /// Creates a contact from the first selected mail's sender and files the mail linked to it.
        /// </summary>
        private void BtnNewContact_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper =>
            {
                IList<cbMailItem> mails = helper.GetSelectedEmails(Globals.ThisAddIn);
                if (mails.Count == 0)
                {
                    MesaUtils.ShowFormatedErrMsg("Please select an email item.");
                    return;
                }
                // Only the first selected mail is used, even when several are selected.
                MailItem mail = mails[0].MailItem;
                Dictionary<string, object> fieldsToSave = null;
                // AddNew fills fieldsToSave through the ref argument, and it is passed on to
                // Upload. A null contact ends the click without filing anything.
                NameGuidType contact = helper.Worker.AddNew(4, mail.SenderName, helper.GetSenderEmailAddress(mail, EMailDirection.Incoming), ref fieldsToSave);
                // Guid.Empty is passed because no billing entry belongs to this upload.
                if (contact != null)
                    MailActions.Upload(helper, new List<cbMailItem> { mails[0] }, AttachmentMethod.Manual, contact, Guid.Empty, fieldsToSave);
            });
        }

        private void BtnBilling_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper => MailActions.OpenBilling(Globals.ThisAddIn, helper.GetSelectedEmails(Globals.ThisAddIn), false));
        }

        private void BtnScan_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper =>
            {
                // The active explorer's current folder is scanned. Its entry id and store id go in
                // as single-item lists that are paired by position.
                MAPIFolder folder = Globals.ThisAddIn.Application.ActiveExplorer().CurrentFolder;
                Scan scan = new Scan(Globals.ThisAddIn, Globals.ThisAddIn.CurrentConfiguration);
                scan.StartScan(new ArrayList { folder.EntryID }, new ArrayList { folder.StoreID });
            });
        }

        private void BtnProperties_Click(object sender, RibbonControlEventArgs e)
        {
            ThisAddIn addIn = Globals.ThisAddIn;
            if (addIn.CurrentConfiguration == null)
            {
                addIn.ShowErrMsg("Torlaro Outlook Add In Configuration invalid. Unable to perform the process");
                return;
            }
            // The using block disposes the form once the modal dialog returns.
            using (PropertiesForm form = new PropertiesForm(addIn.CurrentConfiguration))
            {
                form.ShowDialog();
            }
        }

        /// <summary>
        /// Shared wrapper for mail actions, so each handler needs no error handling of its own.
        /// </summary>
        private static void Run(Action<MesaHelper> action)
        {
            ThisAddIn addIn = Globals.ThisAddIn;
            try
            {
                MesaHelper helper = MailActions.ReadyHelper(addIn);
                // A null helper ends the click here without running the action.
                if (helper != null)
                    action(helper);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                addIn.ShowErrMsg("ERROR: " + ex.Message);
            }
        }
    }
}
