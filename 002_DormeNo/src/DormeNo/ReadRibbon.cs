using System;
using System.Collections.Generic;
using System.Linq;
using Mesa;
using MesaUtilities;
using Microsoft.Office.Tools.Ribbon;
using ZenreZo.Models;
using Exception = System.Exception;

namespace DormeNo
{
    /// <summary>
    /// The ribbon of an opened mail: files that mail into Torlaro (alone, linked to a chosen record,
    /// or then related with find-and-link) and opens a billing entry for it.
    /// </summary>
    public partial class ReadRibbon
    {
        private void BtnUpload_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper => MailActions.Upload(helper, OpenMail(helper), AttachmentMethod.Manual, null, Guid.Empty));
        }

        private void BtnAttach_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper =>
            {
                IList<cbMailItem> mails = OpenMail(helper);
                NameGuidType record = MailActions.PickRecord(helper, mails);
                if (record != null)
                    MailActions.Upload(helper, mails, AttachmentMethod.ManualPlusLinked, record, Guid.Empty);
            });
        }

        private void BtnRelate_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper => MailActions.Upload(helper, OpenMail(helper), AttachmentMethod.ManualForceRelationship, null, Guid.Empty));
        }

        private void BtnBilling_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper => MailActions.OpenBilling(Globals.ThisAddIn, OpenMail(helper), false));
        }

        /// <summary>
        /// The mail of the open window, received or sent as the explorer tells them apart (a mail
        /// with no receiver was sent from here).
        /// </summary>
        private static IList<cbMailItem> OpenMail(MesaHelper helper)
        {
            return helper.GetOpenWindowEmail(Globals.ThisAddIn).Select(m => new cbMailItem(m.MailItem,
                string.IsNullOrEmpty(m.MailItem.ReceivedByName) ? EMailDirection.Outgoing : EMailDirection.Incoming)).ToList();
        }

        private static void Run(Action<MesaHelper> action)
        {
            ThisAddIn addIn = Globals.ThisAddIn;
            try
            {
                MesaHelper helper = MailActions.ReadyHelper(addIn);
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
