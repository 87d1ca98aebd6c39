using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mesa;
using MesaUtilities;
using ZenreZo.Models;

namespace DormeNo
{
    /// <summary>
    /// What the explorer and read ribbons do with the mail they are given: the checks before any
    /// server work, queued upload with an optional link, picking the record to link and opening
    /// the billing entry.
    /// </summary>
    internal static class MailActions
    {
        /// <summary>
        /// The helper when the add-in is configured and online; otherwise null, the reason having
        /// been shown.
        /// </summary>
        internal static MesaHelper ReadyHelper(ThisAddIn addIn)
        {
            if (addIn.CurrentConfiguration == null)
            {
                addIn.ShowErrMsg("Torlaro Outlook Add In Configuration invalid. Unable to perform the process");
                return null;
            }
            if (!addIn.VerifyOnline(true))
                return null;
            return addIn.CurrentConfiguration.CrmHelp;
        }

        /// <summary>
        /// Queues the mail under a new upload id and sends that batch.
        /// </summary>
        internal static void Upload(MesaHelper helper, IList<cbMailItem> mails, AttachmentMethod attachmentMethod, NameGuidType linkTo,
            Guid billingEntryGuid, Dictionary<string, object> fieldsToSave = null)
        {
            if (mails.Count == 0)
            {
                MesaUtils.ShowFormatedErrMsg("Please select an email item.");
                return;
            }
            Guid uploadId = Guid.NewGuid();
            foreach (cbMailItem mail in mails)
                helper.QueueMessageForUpload(mail.MailItem, mail.MailDirection, uploadId);
            helper.UploadQueuedMessages(uploadId, attachmentMethod, linkTo, billingEntryGuid, fieldsToSave);
        }

        /// <summary>
        /// The record the user picks to link the mail to, or null when cancelled.
        /// </summary>
        internal static NameGuidType PickRecord(MesaHelper helper, IList<cbMailItem> mails)
        {
            using (LinkToRecordForm form = new LinkToRecordForm(helper, mails))
            {
                return form.ShowDialog() == DialogResult.OK ? form.Value : null;
            }
        }

        /// <summary>
        /// Opens the billing entry for the mail after the same checks the compose window makes.
        /// </summary>
        internal static void OpenBilling(ThisAddIn addIn, IList<cbMailItem> mails, bool afterSend)
        {
            MesaHelper helper = addIn.CurrentConfiguration.CrmHelp;
            if (!helper.LoggedIn())
            {
                MesaUtils.ShowFormatedErrMsg("You must be logged in to create Billing record.");
                return;
            }
            if (helper.BillableType == null)
            {
                MesaUtils.ShowFormatedErrMsg("A billable item is not defined for your application. Please contact technical support at 555-555-0100 for assistance.");
                return;
            }
            if (mails == null || mails.Count == 0)
            {
                MesaUtils.ShowFormatedErrMsg("Could not get email(s) to attach.");
                return;
            }
            using (BillingForm form = new BillingForm(addIn, addIn.CurrentConfiguration, mails, afterSend))
            {
                form.ShowDialog();
            }
        }
    }
}
