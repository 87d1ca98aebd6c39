/*
 * Runs an Outlook add-in's per-message toolbar, its send and receive hooks, and the cleanup that
 * releases its COM references. When an inspector opens a mail item, OutlookInspectors_NewInspector
 * attaches EventMailItemOpen. OutlookApp_MailItemOpen then checks the session, detaches that
 * handler and builds the toolbar in InitCRMToolBar. The toolbar's click handlers toggle one
 * per-item processing mode and a separate billing mode, both stored through currentConfiguration,
 * and refresh the button faces to match. Outlook_ItemSend and Outlook_ItemReceived queue messages
 * for upload through CrmHelp and may open the billing dialog. Shared state lives in
 * currentConfiguration, the button fields and outlookMailItem.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.XPath;
using Office = Microsoft.Office.Core;
using Microsoft.Office.Tools;
using MesaUtilities;
using Outlook = Microsoft.Office.Interop.Outlook;
using ZenreZo.Models;
using Domain;

namespace DormeNo
{
    public partial class OutlookAddIn
    {
        /// <summary>
        /// Only its null check in Outlook_ItemSend is shown here; while it is null, outgoing mail
        /// is never queued for upload.
        /// </summary>
        private Outlook.MAPIFolder outlookSentItemsFolder = null;
        private Outlook.MAPIFolder outlookInboxFolder = null;
        private Outlook.NameSpace outlookNamespace = null;

        private Outlook.Explorers outlookExplorers = null;
        private Outlook.Inspectors outlookInspectors = null;

        private Outlook.ItemEvents_10_CloseEventHandler EventCloseInspector;

        /// <summary>
        /// The mail item from the most recent inspector that held a mail item;
        /// OutlookApp_MailItemOpen reads it to detach its handler and build the toolbar, so a newer
        /// inspector replaces it.
        /// </summary>
        public Outlook.MailItem outlookMailItem = null;
        /// <summary>
        /// Attached to each new mail item's Open event in OutlookInspectors_NewInspector and
        /// detached again once the toolbar has been built for that item.
        /// </summary>
        public Outlook.ItemEvents_10_OpenEventHandler EventMailItemOpen;
        public Outlook.ExplorerEvents_10_ActivateEventHandler EventExplorerActivate;

        /// <summary>
        /// The four button fields are set by InitCRMToolBar and setVisible and read by the state
        /// helpers, so they always refer to the most recently initialised inspector's bar, or are
        /// null.
        /// </summary>
        public Microsoft.Office.Core.CommandBarButton cmdBarBtnSelectAddresses = null;
        public Microsoft.Office.Core.CommandBarButton cmdBarBtnNoUpload = null;
        public Microsoft.Office.Core.CommandBarButton cmdBarBtnPrivate = null;
        public Microsoft.Office.Core.CommandBarButton cmdBarBtnDoBilling = null;
        /// <summary>
        /// The click delegates are kept in fields rather than created inline, so the objects passed
        /// to the Click events stay referenced by the add-in.
        /// </summary>
        private Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler EventSelectAddressesCrm;
        private Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler EventNoUploadCrm;
        private Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler EventMakePrivateCrm;
        private Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler EventDoBillingCrm;

        /// <summary>
        /// Holds the add-in settings and the per-item processing store; most handlers read it, and
        /// the AutoAttachDisabled flag on it is switched on here whenever the connection or login
        /// fails.
        /// </summary>
        private MesaConfiguration currentConfiguration;

        /// <summary>
        /// Passed wherever a COM method takes an optional argument that is left at its default.
        /// </summary>
        private object omissing = System.Reflection.Missing.Value;
        /// <summary>
        /// Shared request manager, used here for server registry values and session checks.
        /// </summary>
        private CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;

        /// <summary>
        /// Re-entry guard for CBBNoUpload_Click, so a second click that arrives while the first is
        /// being handled is ignored.
        /// </summary>
        private bool processingNoUpload = false;

        private Microsoft.Office.Core.CommandBars commandBars;

        /// <summary>
        /// Message prefix shared by the three toolbar click handlers' error reports.
        /// </summary>
        private const string ErrorsEmailSelection = "An error occurred while selecting email addresses.\r\n\r\nReason: ";


        public OutlookAddIn()
        {
        }

        public MesaConfiguration CurrentConfiguration
        {
            get
            {
                return currentConfiguration;
            }

            set
            {
                currentConfiguration = value;
            }
        }

        /// <summary>
        /// Builds or reuses the named toolbar on the item's inspector and configures its four
        /// buttons. All button fields are cleared first, so when the add-in is disabled, missing or
        /// the item is already sent, the state helpers find null buttons and change nothing. Each
        /// button is looked up by its Tag and added only when absent, so reopening an item reuses
        /// the same controls rather than adding duplicates. Any failure is reported through
        /// ShowErrMsg and leaves the toolbar partly built.
        /// </summary>
        private void InitCRMToolBar(object outlookItem)
        {
            this.cmdBarBtnSelectAddresses = null;
            this.cmdBarBtnNoUpload = null;
            this.cmdBarBtnPrivate = null;
            this.cmdBarBtnDoBilling = null;
            if (this.currentConfiguration == null || this.currentConfiguration.EnabledAddIn == false) { return; }

            Outlook.Inspector myInspector = null;
            Microsoft.Office.Core.CommandBars outlookCommandBars = null;
            Microsoft.Office.Core.CommandBar myCommandBar = null;
            Microsoft.Office.Core.CommandBars currentInspectorCommandBars = null;
            bool RemoveAddInButtons = false;
            Outlook.MailItem myItem = null;

            // A full garbage collection runs before any new COM objects are taken from Outlook.
            System.GC.Collect();
            try
            {
                myItem = (Outlook.MailItem)outlookItem;
                myInspector = myItem.GetInspector;
                // The active explorer's command bars are checked for the same bar name. If the
                // lookup throws, RemoveAddInButtons is set and the buttons and bar built below are
                // deleted again at the end of this method.
                currentInspectorCommandBars = outlookApp.Application.ActiveExplorer().CommandBars;
                try
                {
                    Microsoft.Office.Core.CommandBar childBar = currentInspectorCommandBars["TorlaroOutlookAddin"];
                }
                catch
                {
                    RemoveAddInButtons = true;
                }
                // The inspector's own bars are searched next. When the indexer throws because no
                // bar has this name, the catch adds one at the top of the window and looks it up
                // again.
                outlookCommandBars = myInspector.CommandBars;
                try
                {
                    myCommandBar = outlookCommandBars["TorlaroOutlookAddin"];
                }
                catch
                {
                    outlookCommandBars.Add("TorlaroOutlookAddin", Microsoft.Office.Core.MsoBarPosition.msoBarTop, omissing, omissing);
                    myCommandBar = outlookCommandBars["TorlaroOutlookAddin"];
                }

                // A sent item only has the bar hidden; the button fields stay null.
                if (myItem.Sent)
                {
                    myCommandBar.Visible = false;
                }
                else if (myCommandBar != null) //Get the list of command bars in the current inspector
                {
                    myCommandBar.Visible = true;
                    // FindControl searches by the Tag value, which is why each button's Tag is set
                    // to the same string further down.
                    this.cmdBarBtnSelectAddresses = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.FindControl(omissing, omissing, "CrmSelectAddresses", omissing, omissing));

                    if (this.cmdBarBtnSelectAddresses == null)
                    {
                        this.cmdBarBtnSelectAddresses = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlButton, omissing, omissing, omissing, omissing));
                    }

                    this.cmdBarBtnSelectAddresses.DescriptionText = "Lookup and Select Torlaro Addresses";
                    this.cmdBarBtnSelectAddresses.BeginGroup = true;
                    this.cmdBarBtnSelectAddresses.Caption = "CB Addresses";
                    // FaceId selects the icon; SetProcessingButtonStates and
                    // SetBillingButtonStates later switch the faces between 174 and 220 to show
                    // which mode is on.
                    this.cmdBarBtnSelectAddresses.FaceId = 229;
                    this.cmdBarBtnSelectAddresses.Tag = "CrmSelectAddresses";
                    this.cmdBarBtnSelectAddresses.TooltipText = "Lookup and Select Torlaro Addresses";
                    this.cmdBarBtnSelectAddresses.Style = Microsoft.Office.Core.MsoButtonStyle.msoButtonIconAndCaption;
                    // OnAction names the COM add-in that owns the control, so Office routes clicks
                    // back to it.
                    this.cmdBarBtnSelectAddresses.OnAction = "!<DormeNo.Connect>";
                    this.EventSelectAddressesCrm = new Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler(this.cmdBarBtnSelectAddresses_Click);
                    this.cmdBarBtnSelectAddresses.Click += this.EventSelectAddressesCrm;
                    // Every button is created hidden; only the bar itself is shown by the code
                    // here.
                    this.cmdBarBtnSelectAddresses.Visible = false;

                    this.cmdBarBtnNoUpload = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.FindControl(omissing, omissing, "cmdBarBtnNoUpload", omissing, omissing));

                    if (this.cmdBarBtnNoUpload == null)
                    {
                        this.cmdBarBtnNoUpload = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlButton, omissing, omissing, omissing, omissing));
                    }

                    this.cmdBarBtnNoUpload.DescriptionText = "Specify to not upload the new email to the Torlaro server.";
                    this.cmdBarBtnNoUpload.BeginGroup = true;
                    this.cmdBarBtnNoUpload.Caption = "No Torlaro Upload";
                    this.cmdBarBtnNoUpload.FaceId = 230;
                    this.cmdBarBtnNoUpload.Tag = "cmdBarBtnNoUpload";
                    this.cmdBarBtnNoUpload.TooltipText = "Specify to not upload the new email to the Torlaro server.";
                    this.cmdBarBtnNoUpload.Style = Microsoft.Office.Core.MsoButtonStyle.msoButtonIconAndCaption;
                    this.cmdBarBtnNoUpload.OnAction = "!<DormeNo.Connect>";
                    this.EventNoUploadCrm = new Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler(this.CBBNoUpload_Click);
                    this.cmdBarBtnNoUpload.Click += this.EventNoUploadCrm;
                    this.cmdBarBtnNoUpload.Visible = false;
                    // The button is put in the up state, so pressed or unpressed appearance plays
                    // no part; the mode is shown by FaceId alone.
                    this.cmdBarBtnNoUpload.State = Microsoft.Office.Core.MsoButtonState.msoButtonUp;

                    this.cmdBarBtnPrivate = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.FindControl(omissing, omissing, "cmdBarBtnPrivate", omissing, omissing));

                    if (this.cmdBarBtnPrivate == null)
                    {
                        this.cmdBarBtnPrivate = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlButton, omissing, omissing, omissing, omissing));
                    }


                    this.cmdBarBtnPrivate.DescriptionText = "Set the message as private in the Torlaro system.";
                    this.cmdBarBtnPrivate.BeginGroup = true;
                    this.cmdBarBtnPrivate.Caption = "CB Private";
                    this.cmdBarBtnPrivate.FaceId = 174;
                    this.cmdBarBtnPrivate.Tag = "cmdBarBtnPrivate";
                    this.cmdBarBtnPrivate.TooltipText = "Set the message as private in the Torlaro system.";
                    this.cmdBarBtnPrivate.Style = Microsoft.Office.Core.MsoButtonStyle.msoButtonIconAndCaption;
                    this.cmdBarBtnPrivate.OnAction = "!<DormeNo.Connect>";
                    this.EventMakePrivateCrm = new Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler(this.CBBMakePrivate_Click);
                    this.cmdBarBtnPrivate.Click += this.EventMakePrivateCrm;
                    this.cmdBarBtnPrivate.Visible = false;
                    this.cmdBarBtnPrivate.State = Microsoft.Office.Core.MsoButtonState.msoButtonUp;

                    this.cmdBarBtnDoBilling = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.FindControl(omissing, omissing, "cmdBarBtnDoBilling", omissing, omissing));
                    if (this.cmdBarBtnDoBilling == null)
                    {
                        this.cmdBarBtnDoBilling = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.Controls.Add(Microsoft.Office.Core.MsoControlType.msoControlButton, omissing, omissing, omissing, omissing));
                    }

                    this.cmdBarBtnDoBilling.DescriptionText = "Open billing dialog to make time entry after email is sent.";
                    this.cmdBarBtnDoBilling.BeginGroup = true;
                    this.cmdBarBtnDoBilling.Caption = "Open attach dialog upon sending email";
                    this.cmdBarBtnDoBilling.FaceId = 174;
                    this.cmdBarBtnDoBilling.Tag = "cmdBarBtnDoBilling";
                    this.cmdBarBtnDoBilling.TooltipText = "Open billing dialog to make time entry after email is sent.";
                    this.cmdBarBtnDoBilling.Style = Microsoft.Office.Core.MsoButtonStyle.msoButtonIconAndCaption;
                    this.cmdBarBtnDoBilling.OnAction = "!<DormeNo.Connect>";
                    this.EventDoBillingCrm = new Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler(this.CBBNDoBilling_Click);
                    this.cmdBarBtnDoBilling.Click += this.EventDoBillingCrm;
                    this.cmdBarBtnDoBilling.Visible = false;
                    this.cmdBarBtnDoBilling.State = Microsoft.Office.Core.MsoButtonState.msoButtonUp;

                    // The server setting is compared case-insensitively. For example, "True" marks
                    // this item for billing and switches the billing face to 220, while "",
                    // "false" or "yes" leave the item's billing mode as it is.
                    string doBillingSettings = _requestManager.GetServerRegistryValue("OLAddin", "DoBillingAfterSend", "");

                    if (!string.IsNullOrEmpty(doBillingSettings) && doBillingSettings.ToLower() == "true")
                    {
                        currentConfiguration.SetBillingProcessing(ref myItem, BillingProcessing.DoBilling);
                        this.SetBillingButtonStates(myItem);
                    }

                    // Refreshes the No Upload and Private faces from the item's stored processing
                    // mode, which may already be set if the item was opened before.
                    this.SetProcessingButtonStates(myItem);

                    // Runs when the explorer lacked the bar; the controls are removed only after
                    // the item's billing and processing modes have been written.
                    if (RemoveAddInButtons)
                    {
                        cmdBarBtnSelectAddresses.Delete();
                        cmdBarBtnNoUpload.Delete();
                        cmdBarBtnPrivate.Delete();
                        cmdBarBtnDoBilling.Delete();
                        myCommandBar.Delete();
                    }
                }
            }
            catch (Exception e)
            {
                this.ShowErrMsg("ERROR:  Unable to properly initialize the toolbar.\r\n\r\nReason: " + e.Message);
            }
        }

        /// <summary>
        /// Dispatches on the type of item the new inspector shows. For a mail item it keeps a
        /// reference in outlookMailItem and defers toolbar setup to the item's Open event. Note
        /// items get no handling, and any other item type has the bar hidden if it exists.
        /// </summary>
        private void OutlookInspectors_NewInspector(Microsoft.Office.Interop.Outlook.Inspector Inspector)
        {
            try
            {
                if (Inspector.CurrentItem is Microsoft.Office.Interop.Outlook.MailItem)
                {
                    outlookMailItem = (Outlook.MailItem)Inspector.CurrentItem;
                    outlookMailItem.Open += EventMailItemOpen;
                    AddToolbar(Inspector);
                }
                else if (Inspector.CurrentItem is Microsoft.Office.Interop.Outlook.NoteItem)
                {
                    return;
                }
                else
                {
                    setVisible(Inspector);
                }
            }
            catch (Exception e)
            {
                Mesa.CustomExceptionHandler.HandleException(e, true);
                this.ShowErrMsg("ERROR:  Unable to properly initialize the Torlaro add-in window controls.\r\n\r\nReason: " + e.Message);                
            }
        }
        /// <summary>
        /// Releases the COM references held by the add-in in order, from the mail item out to the
        /// application object. It then forces a collection and waits for finalizers, so the runtime
        /// wrappers are cleaned up before the method returns.
        /// </summary>
        public void UninitialiseHandler()
        {
            try
            {
                DisposeObject(outlookMailItem);
                DisposeObject(outlookExplorers);
                DisposeObject(outlookInspectors);
                DisposeObject(outlookNamespace);
                DisposeObject(outlookApp);
            }
            catch (Exception e)
            {
                Mesa.CustomExceptionHandler.HandleException(e);
                this.ShowErrMsg("ERROR:  Unable to properly remove the Torlaro add-in window controls" + e.Message);
            }
            finally
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();
            }
        }
        /// <summary>
        /// Calls Marshal.ReleaseComObject on a non-null argument and swallows any exception, so a
        /// single failed release does not stop UninitialiseHandler from releasing the rest.
        /// </summary>
        private void DisposeObject(Object outlookApplication)
        {
            try
            {
                if (!(outlookApplication == null))
                {
                    Marshal.ReleaseComObject(outlookApplication);
                }
            }
            catch (Exception e)
            { }
            finally
            {
                outlookApplication = null;
            }
        }

        /// <summary>
        /// Removes the add-in's bar from the active inspector as that inspector closes; cancel is
        /// never changed, so the close always goes ahead.
        /// </summary>
        public void OutlookInspectorsClose(ref bool cancel)
        {
            DeleteAddinButtons();
        }

        /// <summary>
        /// Looks up the bar by name on the active inspector and deletes it. A failed lookup or
        /// delete goes to the exception handler and is shown as an error message.
        /// </summary>
        private void DeleteAddinButtons()
        {
            Microsoft.Office.Core.CommandBar myCommandBar = null;
            Microsoft.Office.Interop.Outlook.Inspector myInspector = null;

            try
            {
                myInspector = outlookApp.Application.ActiveInspector();
                if (myInspector != null)
                {
                    myCommandBar = myInspector.CommandBars["TorlaroOutlookAddin"];
                    if (myCommandBar != null) myCommandBar.Delete();
                }
            }
            catch (Exception e)
            {
                Mesa.CustomExceptionHandler.HandleException(e);
                this.ShowErrMsg("ERROR: " + e.Message);
            }
        }
        // set visibility of crm button
        public void setVisible(Microsoft.Office.Interop.Outlook.Inspector Inspector)
        {
            // Each lookup below has its own try block, so a button that cannot be found or cast
            // does not stop the others or the bar from being hidden.
            Microsoft.Office.Core.CommandBars outlookCommandBars = null;
            Microsoft.Office.Core.CommandBar myCommandBar = null;
            Microsoft.Office.Interop.Outlook.Inspector myInspector = null;
            try
            {
                myInspector = Inspector;
                if (myInspector != null)
                {
                    outlookCommandBars = myInspector.CommandBars;
                    try
                    {
                        myCommandBar = outlookCommandBars["TorlaroOutlookAddin"];
                    }
                    catch
                    {
                        // A missing bar means nothing to hide; the button fields are left as they
                        // were.
                        myCommandBar = null;
                    }
                    if (myCommandBar != null)
                    {
                        try
                        {
                            this.cmdBarBtnSelectAddresses = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.FindControl(omissing, omissing, "CrmSelectAddresses", omissing, omissing));
                            if (this.cmdBarBtnSelectAddresses != null) this.cmdBarBtnSelectAddresses.Visible = false;
                        }
                        catch
                        { }
                        try
                        {
                            this.cmdBarBtnNoUpload = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.FindControl(omissing, omissing, "cmdBarBtnNoUpload", omissing, omissing));
                            if (this.cmdBarBtnNoUpload != null) this.cmdBarBtnNoUpload.Visible = false;
                        }
                        catch
                        { }
                        try
                        {
                            this.cmdBarBtnPrivate = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.FindControl(omissing, omissing, "cmdBarBtnPrivate", omissing, omissing));
                            if (this.cmdBarBtnPrivate != null) this.cmdBarBtnPrivate.Visible = false;
                        }
                        catch
                        { }
                        try
                        {
                            this.cmdBarBtnDoBilling = ((Microsoft.Office.Core.CommandBarButton)myCommandBar.FindControl(omissing, omissing, "cmdBarBtnDoBilling", omissing, omissing));
                            if (this.cmdBarBtnDoBilling != null) this.cmdBarBtnDoBilling.Visible = false;
                        }
                        catch
                        { }
                        // The bar is hidden last, after all four buttons have been handled.
                        myCommandBar.Visible = false;
                    }
                }
            }
            catch (Exception e)
            {
                // A failure here is handled with showError set to true.
                Mesa.CustomExceptionHandler.HandleException(e, false, showError: true);
            }
        }
        // show error message
        public void ShowErrMsg(string msg)
        {
            // Falls back to the utility formatter when no configuration is loaded yet, so errors
            // raised during startup still reach the user.
            if (this.currentConfiguration != null)
            {
                this.currentConfiguration.ShowErrMsg(msg);
            }
            else
            {
                MesaUtilities.MesaUtils.ShowFormatedErrMsg(msg);
            }
        }

        // check if this email need to be processed
        private void Outlook_ItemSend(object mailItem, ref bool Cancel)
        {
            // Decides per outgoing item whether to upload it and whether to open the billing
            // dialog afterwards. Cancel is never set, so the send always goes ahead.
            try
            {
                var item = mailItem as Outlook.MailItem;
                if (item == null) return;

                // When the connectivity check fails, auto-attach is switched off for later sends
                // and this method returns at once, before the billing mode is read, so no billing
                // dialog opens for this item.
                if (!currentConfiguration.AutoAttachDisabled)
                {
                    if (!Globals.ThisAddIn.VerifyOnline(false))
                    {
                        currentConfiguration.AutoAttachDisabled = true;
                        return;
                    }
                }

                BillingProcessing b;

                // An explicit per-item billing mode wins. Otherwise the server setting decides,
                // e.g. "TRUE" gives DoBilling and a missing value gives Normal.
                if (!currentConfiguration.TryGetBillingProcessing(item, out b))
                {
                    string doBillingSettings = _requestManager.GetServerRegistryValue("OLAddin", "DoBillingAfterSend", "");
                    b = (!string.IsNullOrEmpty(doBillingSettings) && doBillingSettings.ToLower() == "true") ? BillingProcessing.DoBilling : BillingProcessing.Normal;
                }

                // When uploading is not possible or not wanted, only the billing dialog is
                // offered, as long as the item is marked for billing.
                if (currentConfiguration == null || !currentConfiguration.EnabledAddIn || !currentConfiguration.AutoAttachOutgoing || outlookSentItemsFolder == null || currentConfiguration.CrmHelp == null)
                {
                    if (b == BillingProcessing.DoBilling) OpenBilling(item);
                    return;
                }

                if (currentConfiguration.AutoAttachDisabled)
                {
                    if (b == BillingProcessing.DoBilling) OpenBilling(item);
                    return;
                }

                // The item is queued as outgoing and the queue is flushed at once, so the upload
                // happens during the send.
                currentConfiguration.CrmHelp.QueueMessageForUpload(item, EMailDirection.Outgoing, Guid.Empty);
                currentConfiguration.CrmHelp.UploadQueuedMessages(Guid.Empty);
                // A failed login after the upload attempt turns off auto-attach, so later sends
                // skip the upload and only go to billing.
                if (!currentConfiguration.CrmHelp.LoggedIn())
                {
                    currentConfiguration.AutoAttachDisabled = true;
                }
                if (b == BillingProcessing.DoBilling)
                {
                    OpenBilling(item);
                }
            }
            catch (Exception e)
            {
                Mesa.CustomExceptionHandler.HandleException(e);
            }
        }

        // adding toolbar and processing this emails
        private void OutlookApp_MailItemOpen(ref bool cancel)
        {
            try
            {
                // When VerifyOnline fails, the Open handler stays attached and the toolbar is not
                // built, so the next Open of the item tries again.
                if (this.CurrentConfiguration.CrmHelp.VerifyOnline())
                {
                    try
                    {
                        // A session that is invalid, or a check that throws, both lead to a fresh
                        // login attempt before the toolbar is built.
                        if (!_requestManager.CheckIsValidSession(_requestManager.UserData.SessionId))
                        {
                            this.CurrentConfiguration.CrmHelp.AttemptLogin();
                        }
                    }
                    catch (Exception)
                    {
                        this.CurrentConfiguration.CrmHelp.AttemptLogin();
                    }
                    // Detaching before the build means the toolbar is set up once per item, even
                    // if the item raises Open again.
                    outlookMailItem.Open -= EventMailItemOpen;
                    InitCRMToolBar(outlookMailItem);
                }
            }
            catch (Exception e)
            {
                ShowErrMsg("ERROR:  Unable to login.\r\n\r\nReason: " + e.Message);
            }
        }

        /// <summary>
        /// Reads the flag straight from currentConfiguration, so it needs the configuration to be
        /// set.
        /// </summary>
        private bool EnabledAddIn
        {
            get
            {
                return this.currentConfiguration.EnabledAddIn;
            }
        }

        /// <summary>
        /// Takes a comma-separated list of entry IDs for newly received items and uploads the mail
        /// items among them as incoming messages. It runs only when a configuration with CrmHelp
        /// exists, the add-in is enabled and incoming auto-attach is on and not disabled.
        /// </summary>
        private void Outlook_ItemReceived(string mailList)
        {
            try
            {
                if (currentConfiguration != null &&
                    currentConfiguration.CrmHelp != null &&
                    outlookApp != null &&
                    currentConfiguration.EnabledAddIn &&
                    currentConfiguration.AutoAttachIncoming &&
                    !currentConfiguration.AutoAttachDisabled)
                {

                    // A failed connectivity check only sets the flag; this batch is still
                    // processed, and the guard above skips later batches.
                    if (!Globals.ThisAddIn.VerifyOnline(false))
                    {
                        currentConfiguration.AutoAttachDisabled = true;
                    }

                    // Split always returns at least one element, so an empty list yields one empty
                    // ID, which fails to resolve and is skipped.
                    string[] messageIDs = mailList.Split(',');
                    if (messageIDs.Length > 0)
                    {
                        string folderName = string.Empty;
                        Outlook.MailItem item = null;
                        outlookApp.Application.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox).ToString();
                        // The inbox's store ID is passed with each entry ID to GetItemFromID.
                        folderName = outlookApp.Application.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox).StoreID.ToString();
                        for (int cnter = 0; cnter < messageIDs.Length; cnter++)
                        {
                            // The inbox store ID is passed with every entry ID, so items from
                            // other stores may fail to resolve. Those and non-mail items are
                            // skipped.
                            try
                            {
                                item = outlookApp.Application.Session.GetItemFromID(messageIDs[cnter].ToString(), folderName) as Outlook.MailItem;
                            }
                            catch (Exception)
                            {
                                item = null;
                            }
                            if (item != null)
                            {
                                currentConfiguration.CrmHelp.QueueMessageForUpload(item, EMailDirection.Incoming, Guid.Empty);
                            }
                            // Login is checked after each item. For example, with "A,B,C" and the
                            // login lost after A, A is queued, the loop stops and B and C are not
                            // queued.
                            if (!currentConfiguration.CrmHelp.LoggedIn())
                            {
                                currentConfiguration.AutoAttachDisabled = true;
                                break;
                            }
                        }
                        // Runs after the loop even when it stopped early, so items queued before
                        // the break are still sent.
                        currentConfiguration.CrmHelp.UploadQueuedMessages(Guid.Empty);
                    }
                }
            }
            catch (Exception e)
            {
                Mesa.CustomExceptionHandler.HandleException(e);
            }
        }

        /// <summary>
        /// Toggles the active item between AvoidUpload and Normal. An item marked MakePrivate
        /// becomes AvoidUpload, because the item stores only one processing mode at a time.
        /// </summary>
        private void CBBNoUpload_Click(Microsoft.Office.Core.CommandBarButton button, ref bool Cancel)
        {
            if (!processingNoUpload)
            {
                processingNoUpload = true;
                Microsoft.Office.Interop.Outlook.Inspector myInspector = null;
                Microsoft.Office.Interop.Outlook.MailItem myMailItem = null;

                try
                {
                    myInspector = outlookApp.Application.ActiveInspector();

                    // Assumes the active inspector shows a mail item; a failed cast goes to the
                    // catch below.
                    myMailItem = (Outlook.MailItem)myInspector.CurrentItem;
                    MesaUtilities.BulkItemProcessing emailProcessing = this.currentConfiguration.GetEmailProcessing(myMailItem);

                    if (MesaUtilities.BulkItemProcessing.AvoidUpload == emailProcessing)
                    {
                        emailProcessing = MesaUtilities.BulkItemProcessing.Normal;
                    }
                    else
                    {
                        emailProcessing = MesaUtilities.BulkItemProcessing.AvoidUpload;
                    }

                    this.currentConfiguration.SetEmailProcessing(ref myMailItem, emailProcessing);
                    this.SetProcessingButtonStates(myMailItem);
                }
                catch (Exception e)
                {
                    Mesa.CustomExceptionHandler.HandleException(e);
                    this.ShowErrMsg(ErrorsEmailSelection + e.Message);
                }
                // Cleared after the catch rather than in a finally block; because the catch takes
                // every Exception, the guard is still reset when the toggle fails.
                processingNoUpload = false;
            }
        }

        /// <summary>
        /// Opens the address picker, pre-filled with the item's To, CC and BCC and its processing
        /// mode. Only when the dialog returns OK are the addresses and the chosen mode written back
        /// and the faces refreshed; any other result leaves the item unchanged.
        /// </summary>
        private void cmdBarBtnSelectAddresses_Click(Microsoft.Office.Core.CommandBarButton button, ref bool Cancel)
        {
            Microsoft.Office.Interop.Outlook.Inspector myInspector = null;
            Microsoft.Office.Interop.Outlook.MailItem myMailItem = null;

            try
            {
                if (this.currentConfiguration == null)
                {
                    this.ShowErrMsg("Torlaro Outlook Add In Configuration invalid. Unable to perform the process");
                }
                else
                {
                    // The result of VerifyOnline is not checked, so the dialog opens whether or
                    // not the connection check succeeds.
                    currentConfiguration.CrmHelp.VerifyOnline();

                    myInspector = outlookApp.Application.ActiveInspector();

                    myMailItem = (Outlook.MailItem)myInspector.CurrentItem;
                    MesaUtilities.BulkItemProcessing emailProcessing = this.currentConfiguration.GetEmailProcessing(myMailItem);

                    var crmForm = new Mesa.SelectMesaAddressForm(currentConfiguration.CrmHelp.Worker.MesaApiUi);

                    crmForm.AddressesTo = myMailItem.To;
                    crmForm.AddressesCC = myMailItem.CC;
                    crmForm.AddressesBcc = myMailItem.BCC;
                    crmForm.EmailProcessingFlag = emailProcessing;
                    if (DialogResult.OK == crmForm.ShowDialog())
                    {
                        myMailItem.To = crmForm.AddressesTo;
                        myMailItem.CC = crmForm.AddressesCC;
                        myMailItem.BCC = crmForm.AddressesBcc;
                        this.currentConfiguration.SetEmailProcessing(ref myMailItem, crmForm.EmailProcessingFlag);
                        this.SetProcessingButtonStates(myMailItem);
                    }

                    crmForm = null;
                }
            }
            catch (Exception e)
            {
                Mesa.CustomExceptionHandler.HandleException(e);
                this.ShowErrMsg(ErrorsEmailSelection + e.Message);
            }
        }

        /// <summary>
        /// Toggles the active item between MakePrivate and Normal. An item marked AvoidUpload
        /// becomes MakePrivate, which replaces that mode.
        /// </summary>
        private void CBBMakePrivate_Click(Microsoft.Office.Core.CommandBarButton button, ref bool Cancel)
        {
            Microsoft.Office.Interop.Outlook.Inspector myInspector = null;
            Microsoft.Office.Interop.Outlook.MailItem myMailItem = null;
            try
            {
                if (this.currentConfiguration == null)
                {
                    this.ShowErrMsg("Torlaro Outlook Add In Configuration invalid. Unable to perform the process");
                }
                else
                {
                    myInspector = outlookApp.Application.ActiveInspector();
                    myMailItem = (Outlook.MailItem)myInspector.CurrentItem;
                    MesaUtilities.BulkItemProcessing emailProcessing = this.currentConfiguration.GetEmailProcessing(myMailItem);
                    if (MesaUtilities.BulkItemProcessing.MakePrivate != emailProcessing)
                    {
                        emailProcessing = MesaUtilities.BulkItemProcessing.MakePrivate;
                    }
                    else { emailProcessing = MesaUtilities.BulkItemProcessing.Normal; }
                    this.currentConfiguration.SetEmailProcessing(ref myMailItem, emailProcessing);
                    this.SetProcessingButtonStates(myMailItem);
                }
            }
            catch (Exception e)
            {
                Mesa.CustomExceptionHandler.HandleException(e);
                this.ShowErrMsg(ErrorsEmailSelection + e.Message);
            }
        }

        /// <summary>
        /// Toggles the item's billing mode between DoBilling and Normal. This mode is stored apart
        /// from the upload mode, so the two can be combined.
        /// </summary>
        private void CBBNDoBilling_Click(Microsoft.Office.Core.CommandBarButton button, ref bool Cancel)
        {
            Microsoft.Office.Interop.Outlook.Inspector myInspector = null;
            Microsoft.Office.Interop.Outlook.MailItem myMailItem = null;
            try
            {
                myInspector = outlookApp.Application.ActiveInspector();
                myMailItem = (Outlook.MailItem)myInspector.CurrentItem;
                BillingProcessing emailProcessing = this.currentConfiguration.GetBillingProcessing(myMailItem);

                if (BillingProcessing.DoBilling != emailProcessing)
                {
                    emailProcessing = BillingProcessing.DoBilling;
                }
                else
                {
                    emailProcessing = BillingProcessing.Normal;
                }
                this.currentConfiguration.SetBillingProcessing(ref myMailItem, emailProcessing);
                SetBillingButtonStates(myMailItem);
            }
            catch (Exception e)
            {
                Mesa.CustomExceptionHandler.HandleException(e);
                this.ShowErrMsg(ErrorsEmailSelection + e.Message);
            }
        }

        /// <summary>
        /// Shows the item's processing mode on the two mode buttons: the active mode's button gets
        /// face 220 and the other 174, and Normal gives both 174. It does nothing when either
        /// button or the item is null, and any other enum value leaves the faces unchanged.
        /// </summary>
        private void SetProcessingButtonStates(Microsoft.Office.Interop.Outlook.MailItem mailItem)
        {
            if (this.currentConfiguration == null)
            {
                this.ShowErrMsg("Torlaro Outlook Add In Configuration invalid. Unable to perform the process");
                return;
            }
            if (cmdBarBtnNoUpload != null && cmdBarBtnPrivate != null && mailItem != null)
            {
                switch (this.currentConfiguration.GetEmailProcessing(mailItem))
                {
                    case BulkItemProcessing.AvoidUpload:
                        this.cmdBarBtnNoUpload.FaceId = 220;
                        this.cmdBarBtnPrivate.FaceId = 174;
                        break;
                    case BulkItemProcessing.MakePrivate:
                        this.cmdBarBtnNoUpload.FaceId = 174;
                        this.cmdBarBtnPrivate.FaceId = 220;
                        break;
                    case BulkItemProcessing.Normal:
                        this.cmdBarBtnNoUpload.FaceId = 174;
                        this.cmdBarBtnPrivate.FaceId = 174;
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the billing button face to 220 for DoBilling and to 174 for Normal, and does
        /// nothing when the button or the item is null.
        /// </summary>
        private void SetBillingButtonStates(Microsoft.Office.Interop.Outlook.MailItem mailItem)
        {
            if (this.currentConfiguration == null)
            {
                this.ShowErrMsg("Torlaro Outlook Add In Configuration invalid. Unable to perform the process");
                return;
            }
            if (cmdBarBtnDoBilling != null && mailItem != null)
            {
                var state = currentConfiguration.GetBillingProcessing(mailItem);

                switch (state)
                {
                    case BillingProcessing.Normal:
                        this.cmdBarBtnDoBilling.FaceId = 174;
                        break;
                    case BillingProcessing.DoBilling:
                        this.cmdBarBtnDoBilling.FaceId = 220;
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the billing form modally for a single sent item, treated as outgoing. Three checks
        /// run first, each showing a message and returning: the user must be logged in, a billable
        /// type must be defined, and the item must be non-null.
        /// </summary>
        private void OpenBilling(Outlook.MailItem mailItem)
        {
            if (!CurrentConfiguration.CrmHelp.LoggedIn())
            {
                MesaUtilities.MesaUtils.ShowFormatedErrMsg("You must be logged in to create Billing record.");
                return;
            }

            if (CurrentConfiguration.CrmHelp.BillableType == null)
            {
                MesaUtilities.MesaUtils.ShowFormatedErrMsg("A billable item is not defined for your application. Please contact technical support at 555-555-0100 for assistance.");
                return;
            }

            if (mailItem == null)
            {
                MesaUtilities.MesaUtils.ShowFormatedErrMsg("Could not get email(s) to attach.");
                return;
            }

            var mailItems = new[] { new cbMailItem(mailItem, EMailDirection.Outgoing) };
            BillingForm form = new BillingForm(outlookApp, CurrentConfiguration, mailItems, true);
            form.ShowDialog();
        }
        /// <summary>
        /// Returns for a null inspector; for a mail item it reads the item's Sent flag. Any
        /// exception raised here is shown in a plain message box rather than through ShowErrMsg.
        /// </summary>
        private void AddToolbar(Microsoft.Office.Interop.Outlook.Inspector inspector)
        {
            try
            {
                if (inspector == null) return;
                if (inspector.CurrentItem is Microsoft.Office.Interop.Outlook.MailItem)
                {
                    var mailItem = (Outlook.MailItem)inspector.CurrentItem;

                    var result = mailItem.Sent;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
