using System;
using System.Collections.Generic;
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
            Run(helper => MailActions.Upload(helper, helper.GetOpenWindowEmail(Globals.ThisAddIn), AttachmentMethod.Manual, null, Guid.Empty));
        }

        private void BtnAttach_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper =>
            {
                IList<cbMailItem> mails = helper.GetOpenWindowEmail(Globals.ThisAddIn);
                NameGuidType record = MailActions.PickRecord(helper, mails);
                if (record != null)
                    MailActions.Upload(helper, mails, AttachmentMethod.ManualPlusLinked, record, Guid.Empty);
            });
        }

        private void BtnRelate_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper => MailActions.Upload(helper, helper.GetOpenWindowEmail(Globals.ThisAddIn), AttachmentMethod.ManualForceRelationship, null, Guid.Empty));
        }

        private void BtnBilling_Click(object sender, RibbonControlEventArgs e)
        {
            Run(helper => MailActions.OpenBilling(Globals.ThisAddIn, helper.GetOpenWindowEmail(Globals.ThisAddIn), false));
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
