/*
 * Event handlers for the Outlook compose-window ribbon. On load, a server registry setting decides
 * the initial state of the billing checkbox. The address buttons open a recipient selection form
 * filled from the active inspector's mail item, and copy the form's values back only when it
 * closes with OK. The two checkboxes each flip a per-item flag: they read the flag from the
 * current mail item through CurrentConfiguration, then write the flipped value back through the
 * matching Set method.
 */
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Ribbon;
using Mesa;
using System;
using System.Windows.Forms;
using MesaApi;
using MesaUtilities;

namespace DormeNo
{
    /// <summary>
    /// Handles email composition-related events
    /// </summary>
    public partial class DraftRibbon
    {
        #region Plugin Events

        /// <summary>
        /// Handles the DraftRibbon load event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DraftRibbon_Load(object sender, RibbonUIEventArgs e)
        {
            ThisAddIn myPlugin = Globals.ThisAddIn;
            try
            {
                // The registry value is upper-cased and compared with "TRUE", so "true" or "True"
                // checks the box, while an empty value or anything else, such as "yes", leaves it
                // unchecked.
                string reg = _requestManager.GetServerRegistryValue("OLAddin", "DoBillingAfterSend", "");
                if (!String.IsNullOrEmpty(reg) &&  reg.ToUpper() == "TRUE")
                {
                    DoBillingCheck.Checked = true;

                }
                else
                {
                    DoBillingCheck.Checked = false;
                }

            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles clicking on the "CB Address" - button, which forces the application to show the address selection screen prior to sending email.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSelectAddresses_Click(object sender, RibbonControlEventArgs e)
        {
            Inspector inspector = null;
            MailItem addressItem = null;
            ThisAddIn myPlugin = Globals.ThisAddIn;
            
            try
            {
                // Without a configuration, CrmHelp cannot be reached, so the handler stops here
                // with a message; when VerifyOnline returns false it returns without showing any
                // message of its own.
                if (myPlugin.CurrentConfiguration == null)
                {
                    myPlugin.ShowErrMsg("Torlaro Outlook Add In Configuration invalid. Unable to perform the process");
                    return;
                }
                if (!myPlugin.CurrentConfiguration.CrmHelp.VerifyOnline())
                {
                    return;
                }

                inspector = myPlugin.Application.ActiveInspector();

                // If there is no active inspector, or its item is not a MailItem, this line throws
                // and the catch block below reports the error.
                addressItem = (MailItem)inspector.CurrentItem;

                // The item's current processing flag is handed to the form so the user can see and
                // change it alongside the recipients.
                BulkItemProcessing procVal = myPlugin.CurrentConfiguration.GetEmailProcessing(addressItem);

                SelectMesaAddressForm form = new SelectMesaAddressForm(myPlugin.CurrentConfiguration.CrmHelp.Worker.MesaApiUi);
                form.AddressesTo = addressItem.To;
                form.AddressesCC = addressItem.CC;
                form.AddressesBcc = addressItem.BCC;
                form.EmailProcessingFlag = procVal;

                // Recipients and the processing flag are written back only on OK; cancelling
                // leaves the mail item exactly as it was.
                if(DialogResult.OK == form.ShowDialog())
                {
                    addressItem.To = form.AddressesTo;
                    addressItem.CC = form.AddressesCC;
                    addressItem.BCC = form.AddressesBcc;
                    myPlugin.CurrentConfiguration.SetEmailProcessing(ref addressItem, form.EmailProcessingFlag);
                }
                form = null;
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
                // The error is passed to the shared exception handler first, then shown to the
                // user with the ErrorsEmailSelection prefix.
                myPlugin.ShowErrMsg(ErrorsEmailSelection + ex.Message);
            }
        }

        /// <summary>
        /// Handles clicking on the "no Torlaro Upload" - checkbox, which toggles whether the new email is uploaded to the server
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoUploadBox_Click(object sender, RibbonControlEventArgs e)
        {
            ThisAddIn myPlugin = Globals.ThisAddIn;

            // Acts as a reentrancy guard: a click that arrives while an earlier one is still being
            // handled is ignored.
            if (processingNoUpload == true)
            {
                return;
            }
            else
            {
                processingNoUpload = true;
            }

            Inspector inspector = null;
            MailItem currentMessageItem = null;
                        
            try
            {
                inspector = myPlugin.Application.ActiveInspector();
                currentMessageItem = (MailItem)inspector.CurrentItem;

                BulkItemProcessing procVal = myPlugin.CurrentConfiguration.GetEmailProcessing(currentMessageItem);
                // The checkbox's own Checked state is not read; the flag stored on the item
                // decides the toggle. AvoidUpload becomes Normal, and every other value becomes
                // AvoidUpload.
                if (BulkItemProcessing.AvoidUpload == procVal)
                {
                    procVal = BulkItemProcessing.Normal;
                }
                else
                {
                    procVal = BulkItemProcessing.AvoidUpload;
                }
                myPlugin.CurrentConfiguration.SetEmailProcessing(ref currentMessageItem, procVal);


            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
                myPlugin.ShowErrMsg(ErrorsEmailSelection + ex.Message);
            }

            // The guard is cleared after the try/catch, so a caught exception does not leave later
            // clicks ignored.
            processingNoUpload = false;
        }

        /// <summary>
        /// Handles clicking on the "Open Attach Dialog" - checkbox, which forces the application to either open (or not open) the attachment wizard after the email is sent!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OpenDialogBox_Click(object sender, RibbonControlEventArgs e)
        {
            Inspector inspector = null;
            MailItem currentMessageItem = null;
            ThisAddIn myPlugin = Globals.ThisAddIn;
            
            try
            {
                myPlugin.VerifyOnline(true);

                inspector = myPlugin.Application.ActiveInspector();
                currentMessageItem = (MailItem)inspector.CurrentItem;
                BillingProcessing currentSetting = myPlugin.CurrentConfiguration.GetBillingProcessing(currentMessageItem);

                // The toggle is asymmetric. Any value other than DoBilling, including Normal,
                // becomes DoBilling, and only DoBilling switches back to Normal.
                if (BillingProcessing.DoBilling != currentSetting)
                {
                    currentSetting = BillingProcessing.DoBilling;
                }
                else
                {
                    currentSetting = BillingProcessing.Normal;
                }
                myPlugin.CurrentConfiguration.SetBillingProcessing(ref currentMessageItem, currentSetting);

            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
                myPlugin.ShowErrMsg(ErrorsEmailSelection + ex.Message);
            }
        }

        /// <summary>
        /// This second button sits in the Torlaro group on the built-in new-mail tab. It forwards
        /// to the same handler, so both address buttons behave identically.
        /// </summary>
        private void button1_Click(object sender, RibbonControlEventArgs e)
        {
            this.BtnSelectAddresses_Click(sender, e);
        }
        #endregion
    }
}
