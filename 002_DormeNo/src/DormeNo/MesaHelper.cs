/*
 * Connects an Outlook add-in to a remote server and runs a file-based queue of mail uploads. Login
 * runs on a BackgroundWorker while a modal progress dialog blocks the UI thread. A successful
 * login saves settings, loads the exclude list into the shared configuration and creates the
 * FileUploader. QueueMessageForUpload writes each selected mail as a serialized data file and a
 * .msg copy, both named by a CRC id, into OfflineMailPath or into a per-upload subfolder.
 * UploadQueuedMessages hands that folder to the uploader, and UploadCrmMessage uploads one file,
 * links it to contacts and writes status text back into the mail item's user properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using GotDotNet.XPath;
using Mesa;
using Mesa.Config;
using MesaApi;
using Microsoft.Office.Interop.Outlook;
using MesaUtilities;
using ZenreZo.Models;
using PrivaNo;
using Torlaro;
using Domain;
using Exception = System.Exception;

namespace DormeNo
{
    /// <summary>
    /// Hides the type from COM clients, even though the assembly drives Outlook through COM
    /// interop.
    /// </summary>
    [ComVisible(false)]
    public class MesaHelper
    {
        #region Constant
        /// <summary>
        /// User-facing texts. GetStandardErrors returns ErrorInvalidConfigurationObject.
        /// LookupContacts and QueueMessageForUpload throw ErrorAddInNotEnabled.
        /// </summary>
        public static readonly string ErrorInvalidMesaWorkerOrNotLoggedIn = "Invalid Torlaro add-in helper object or a current user is not logged in.";
        public static readonly string ErrorInvalidOutlookInstance = "The Outlook instance was not set.  Unable to perform work.";
        public static readonly string ErrorInvalidConfigurationObject = "Invalid configuration object.  Unable to perform work.";
        public static readonly string ErrorAddInNotEnabled = "Torlaro add-in is not enabled.\n\nIf you want to enable it, go to CB Properties, select the 'Enable add-in' option and press Apply.";
        public static readonly string ErrorCannotLogInAddInNotEnabled = "Torlaro add-in is not enabled.\n\nSelect the 'Enable add-in' option and press Apply.";
        #endregion

        #region Variables
        /// <summary>
        /// Suffixes of the queue folder. QueueMessageForUpload writes id + EmailOffLineExtension
        /// with an id + EmailMSGExtension copy. RemoveMessageFileWithId deletes the
        /// EmailOffLineExtension and EmailExtension files for an id, and
        /// RemoveDeleteMarkerFileWithId deletes the EmailDeleteExtension marker.
        /// </summary>
        public const string EmailMSGExtension = ".msg";
        public const string EmailOffLineExtension = ".m16_offline";
        public const string EmailDeleteExtension = ".m16_delete";
        public const string EmailExtension = ".m16";
        private const string FailedUploadExtension = ".bad";
        /// <summary>
        /// Name of the subfolder, created beside a file, that RenameFileAfterFailedUpload moves
        /// that file into.
        /// </summary>
        private const string FailedUploadDirectorName = "Failed";
        /// <summary>
        /// Status texts written into the mail item's Contact property. SetContactName treats
        /// EmailOfflineText as a placeholder that any other value may replace without force.
        /// UploadCrmMessage writes EmailRelatedText as a fallback link and EmailUploadFailed on an
        /// exception.
        /// </summary>
        private const string EmailRelatedText = "(related)";
        private const string EmailOfflineText = "(processing)";
        private const string EmailUploadFailed = "(upload failed)";
        /// <summary>
        /// Settings and state shared with the rest of the add-in, including the exclude table.
        /// SetUpConfiguration accepts null, and several methods here return early on null before
        /// touching it.
        /// </summary>
        private MesaConfiguration currentConfiguration = null;
        /// <summary>
        /// The request manager singleton, used for field reads, result sets, the navigation bar and
        /// upload finalization, separately from the worker's own calls.
        /// </summary>
        private CBRestRequestManager _requestManager = null;
        /// <summary>
        /// Holds the server session and credentials. LoggedIn, VerifyOnline and every upload path
        /// read its state.
        /// </summary>
        public AddinWorker _worker = null;
        /// <summary>
        /// Exists only between a successful PerformLogin and the next Logout. UploadQueuedMessages
        /// and ClearUploadQueue call into it.
        /// </summary>
        private FileUploader _fileUploader = null;
        /// <summary>
        /// Missing.Value, passed for the optional COM arguments of UserProperties.Add in
        /// CreateCustomFields.
        /// </summary>
        private object omissing;
        /// <summary>
        /// Set by SetBillableType after a successful Login. It is null when no navigation tab is
        /// billable.
        /// </summary>
        private SchemaObject _BillableType;
        /// <summary>
        /// Written by PerformLogin on the worker thread and read by Login after the dialog closes.
        /// An empty value means no error was recorded.
        /// </summary>
        private string _logginError;
        /// <summary>
        /// Created anew by each Login call so that OnLoginCompleted can close the dialog from the
        /// same run.
        /// </summary>
        private LoggingProgress _loggingProgress;
        private bool shuttingDown;
        #endregion

        #region Properties

        public AddinWorker Worker
        {
            get { return _worker; }
        }
        public SchemaObject BillableType { get { return _BillableType; } }
        #endregion

        /// <summary>
        /// The worker must exist before SetUpConfiguration runs, because that method copies the
        /// stored credentials into _worker. Swapping these two lines would dereference a null
        /// worker.
        /// </summary>
        public MesaHelper(MesaConfiguration currentConfiguration, ThisAddIn outlookApp)
        {
            _requestManager = MesaApi.OutlookRequestManager.Instance;
            _worker = new AddinWorker(outlookApp, currentConfiguration);
            SetUpConfiguration(currentConfiguration);
        }

        #region Common
        /// <summary>
        /// Runs on the BackgroundWorker thread started by Login. Its only result is _logginError,
        /// which is empty when login succeeded or was skipped because the add-in is disabled.
        /// </summary>
        private void PerformLogin(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Ends any previous session and stops the old uploader first. A failed attempt
                // therefore always leaves the helper logged out with no uploader.
                this.Logout();
                _logginError = GetStandardErrors();
                if (!string.IsNullOrEmpty(_logginError))
                    return;
                // A disabled add-in returns with no error text, so Login returns an empty string
                // even though LoggedIn stays false.
                if(!currentConfiguration.EnabledAddIn)
                    return;

                Cursor.Current = Cursors.WaitCursor;

                if (currentConfiguration.hshTblExcludeList != null)
                    currentConfiguration.hshTblExcludeList.Clear();
                if (currentConfiguration.hshTblExcludeList != null)
                    currentConfiguration.hshTblExcludeList.Clear();

                // The server and login name are read with Length. A null value throws here, and
                // the catch below turns the exception message into the login result.
                if (currentConfiguration.ConnectionAvailableServer.Length <= 0 ||
                    currentConfiguration.ConnectionLoginName.Length <= 0)
                {
                    _logginError = "The Torlaro Outlook Add-in connection was not possible at this time.  Check to see if it is configured to identify the Torlaro server it needs to connect into.  Configure your Torlaro Client to connect to your server first, then use the Outlook CB Properties to set the server you need to connect into from the Outlook Application.";
                    return;
                }

                // The credentials are copied again on every attempt because PromptLogin may have
                // just changed them in the configuration.
                _worker.LoginName = this.currentConfiguration.ConnectionLoginName;
                _worker.LoginPwd = this.currentConfiguration.ConnectionLoginPwd;
                _worker.Server = this.currentConfiguration.ConnectionAvailableServer;
               _worker.Login();

                // A failed login sets _logginError. Settings are only saved, and the
                // uploader only created, once the worker reports a live session.
                if(!this.LoggedIn())
                {
                    _logginError = "Unable to log in to the Torlaro server.  Check the user name, password and server, then try again.";
                    return;
                }

                // The order matters: settings are saved, then the exclude list is read through the
                // now-live session, then the uploader is created on OfflineMailPath and fed the
                // files already waiting in the base directory.
                currentConfiguration.SaveSettings();
                this.GetExcludeList();
                _fileUploader = new FileUploader(this, this.currentConfiguration.OfflineMailPath);
                // Guid.Empty makes GetUploadDirectory resolve to OfflineMailPath itself rather
                // than to a per-upload subfolder.
                this.UploadQueuedMessages(Guid.Empty /* This will upload the emails sitting in the base directory */);
                this.currentConfiguration.AutoAttachDisabled = false;
            }
            catch (Exception ex)
            {
                // Any exception becomes the text that Login returns, and it is also passed to the
                // shared handler.
                _logginError = ex.Message;
                CustomExceptionHandler.HandleException(ex);
            }
        }
        /// <summary>
        /// Closing a form that has not been shown yet does nothing, so if the work finishes before
        /// ShowDialog has displayed the dialog, the Shown handler closes it as soon as it appears.
        /// Without that handler the modal dialog would never close. The dialog result ends the
        /// modal loop too, which Close alone does not under Mono once another dialog has closed.
        /// </summary>
        private void OnLoginCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if(_loggingProgress != null)
            {
                _loggingProgress.Shown += (loggingSender, loggingEventArgs) => _loggingProgress.Close();
                _loggingProgress.DialogResult = DialogResult.OK;
                _loggingProgress.Close();
            }
        }
        /// <summary>
        /// Shows the progress dialog modally while PerformLogin runs. BackgroundWorker raises
        /// RunWorkerCompleted through the synchronization context of the thread that started it, so
        /// OnLoginCompleted closes the dialog on the UI thread and ShowDialog returns. The dialog
        /// is created before the worker starts so the completion handler never sees null. Returns
        /// the error text, or an empty string.
        /// </summary>
        public string Login()
        {
            _loggingProgress = new LoggingProgress();
            var worker = new BackgroundWorker();
            worker.DoWork += this.PerformLogin;
            worker.RunWorkerCompleted += this.OnLoginCompleted;
            worker.RunWorkerAsync();
            _loggingProgress.ShowDialog();

            // The billable type is looked up only after an error-free run. This includes the
            // disabled-add-in case, which leaves _logginError empty.
            if (string.IsNullOrEmpty(_logginError))
                SetBillableType();

            return _logginError;
        }
        /// <summary>
        /// Returns true only when the user confirms the dialog and the login that follows reports
        /// no error. Offline mode, a disabled add-in, Cancel or a failed login all return false.
        /// </summary>
        public bool PromptLogin(bool reconnect)
        {
            if(this.currentConfiguration.WorkOffline)
                return false;
            if (!this.currentConfiguration.EnabledAddIn)
                return false;

            Assembly assembly = Assembly.GetExecutingAssembly();
            LoginForm frmLogin = new LoginForm();
            frmLogin.ListAvailableServers();
            frmLogin.AvailableServer = this.currentConfiguration.ConnectionAvailableServer;
            // Shows the executing assembly's version together with the last write time of its file
            // on disk.
            frmLogin.VersionInfo = String.Format("{0} - {1}", assembly.GetName().Version.ToString(), File.GetLastWriteTime(assembly.Location));                
            frmLogin.SavePassword = currentConfiguration.SavePasswordAfterLogin;
            frmLogin.ShowReConnectMsg = reconnect;
            // Prefills the stored user name and password so that a reconnect needs only a
            // confirmation.
            if (this.currentConfiguration.ConnectionLoginName != null)
                frmLogin.UserName = this.currentConfiguration.ConnectionLoginName;
            if (this.currentConfiguration.ConnectionLoginPwd != null)
                frmLogin.UserPassword = this.currentConfiguration.ConnectionLoginPwd;

            if (frmLogin.ShowDialog() == DialogResult.OK)
            {
                string userName = frmLogin.UserName;
                string userPwd = frmLogin.UserPassword;
                string availableServer = frmLogin.AvailableServer;
                bool savePassword = frmLogin.SavePassword;

                // The entered values go into the configuration before Login, because PerformLogin
                // reads its credentials from there.
                this.currentConfiguration.ConnectionLoginName = userName;
                this.currentConfiguration.ConnectionLoginPwd = userPwd;
                this.currentConfiguration.ConnectionAvailableServer = availableServer;
                this.currentConfiguration.SavePasswordAfterLogin = savePassword;
                // The returned server entry is kept so that a failed login can remove it again
                // through RemoveServerFromConfiguration.
                var newServerConfig = ClientConfig.UpdateConfiguration(availableServer, userName, userPwd, savePassword);
                // The server actually used for login is replaced by ClientConfig's
                // LastOutlookServer, not the raw text from the form.
                this.currentConfiguration.ConnectionAvailableServer = ClientConfig.Instance.LastOutlookServer;
                var loginMessage = this.Login();
                if (String.IsNullOrEmpty(loginMessage))
                {
                    // The client configuration is persisted only after a successful login. A
                    // failure removes the new server entry and shows the message instead.
                    ClientConfig.Instance.Save();
                    return true;
                }
                else
                {
                    if (newServerConfig != null)
                        ClientConfig.RemoveServerFromConfiguration(newServerConfig);

                    MesaUtils.ShowErrMsg(loginMessage);
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Stores Missing.Value and the configuration. A null configuration leaves the worker's
        /// credentials unset.
        /// </summary>
        private void SetUpConfiguration(MesaConfiguration currentConfiguration)
        {
            this.omissing = Missing.Value;
            this.currentConfiguration = currentConfiguration;

            if (currentConfiguration != null)
            {
                _worker.LoginName = currentConfiguration.ConnectionLoginName;
                _worker.LoginPwd = currentConfiguration.ConnectionLoginPwd;
                _worker.Server = currentConfiguration.ConnectionAvailableServer;
            }
        }
        public bool LoggedIn() { return _worker.LoggedIn; }
        /// <summary>
        /// Stops the uploader before dropping the reference. PerformLogin creates a fresh uploader
        /// after the next successful login.
        /// </summary>
        public void Logout()
        {
            this._worker.Logout();
            if (_fileUploader != null)
            {
                _fileUploader.Stop();
                _fileUploader = null;
            }
        }

        /// <summary>
        /// Returns the first blocking problem or an empty string. The Work Offline check applies
        /// only while the add-in is enabled, so a disabled, offline setup returns empty here.
        /// </summary>
        private string GetStandardErrors()
        {
            if (this.currentConfiguration == null)
                return MesaHelper.ErrorInvalidConfigurationObject;
            if (this.currentConfiguration.EnabledAddIn)
            {
                if (this.currentConfiguration.WorkOffline)
                    return "Unable to interact with a server while 'Work Offline' is enabled.";
            }

            return string.Empty;
        }

        /// <summary>
        ///  Obtain all the exclude list.
        /// </summary>
        public void GetExcludeList()
        {
            // With a null configuration or a disabled add-in, the existing table is left
            // untouched.
            if (this.currentConfiguration == null)
                return;
            if (!this.currentConfiguration.EnabledAddIn)
                return;

            // The table is replaced before the login check, so a logged-out call leaves it empty
            // rather than stale. The 20 is only an initial capacity.
            this.currentConfiguration.hshTblExcludeList = new Hashtable(20);

            if (!this.LoggedIn())
                return;

            string excludeListAsString = string.Empty;
            excludeListAsString = _worker.GetExcludeList();
                
            // A response of ten characters or fewer is treated as holding no entries and is not
            // parsed.
            if (excludeListAsString.Length > 10)
            {
                string excludeEmailAddress = string.Empty;
                string excludeEmailDesc = string.Empty;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(excludeListAsString);

                XmlAttribute attr = null;
                // Each exclude element found at any depth under an excludes element contributes
                // its desc and email attributes. A missing attribute counts as an empty string.
                XmlNodeList nodeListExcludes = doc.SelectNodes("//excludes/exclude");
                for (int i = 0; i < nodeListExcludes.Count; i++)
                {
                    excludeEmailDesc = String.Empty;
                    excludeEmailAddress = String.Empty;
                    attr = nodeListExcludes[i].Attributes["desc"];
                    if (attr != null)
                        excludeEmailDesc = attr.InnerText;

                    attr = nodeListExcludes[i].Attributes["email"];
                    if (attr != null)
                        excludeEmailAddress = attr.InnerText;

                    string excludeEmail = excludeEmailAddress;
                    // Entries with an empty email are dropped, and for a repeated address the
                    // first entry wins. Hashtable compares the string keys case-sensitively, so
                    // "A@x" and "a@x" are kept as two entries.
                    if (excludeEmail.Length > 0 && !this.currentConfiguration.hshTblExcludeList.ContainsKey(excludeEmail))
                    {
                        ExcludeItem excludedObject = new ExcludeItem(excludeEmailDesc, excludeEmailAddress);
                        this.currentConfiguration.hshTblExcludeList.Add(excludedObject.Email, excludedObject);
                    }
                } //for

            }//if

        }

        public bool ShuttingDown { get { return this.shuttingDown; } }
        public string OfflineMailPath { get { return this.currentConfiguration.OfflineMailPath; } }
        #endregion
        #region Support for emailTo call to extract contact names and ids

        /// <summary>
        /// Parses lines of the form address TAB name TAB id. For example,
        /// "a@x\tAnn\t7\nb@y\tBob\t9\n" with emailAddressToFind "b@y" gives contactNames "Ann;Bob",
        /// contactIds "7;9" and senderName "Bob". The return value is always an empty string.
        /// </summary>
        private string GetContactInfo(string emailContactInformation, string emailAddressToFind, ref string contactNames, ref string senderName, ref string contactIds)
        {
            string returnMessage = string.Empty;

            // Empty input returns before any ref argument is assigned, so the caller's values stay
            // as they were.
            if (emailContactInformation.Length == 0)
                return returnMessage;

            if (emailAddressToFind.Length == 0)
                return returnMessage;

            StringBuilder strNames = new StringBuilder(255);
            StringBuilder strIds = new StringBuilder(255);

            string contactName = string.Empty;
            string contactId = string.Empty;
            // Trailing newlines are stripped so that Split yields no empty last entry. A blank
            // line in the middle still splits into a single part and fails the three-part check
            // below.
            while(emailContactInformation.EndsWith("\n"))
                emailContactInformation = emailContactInformation.Remove(emailContactInformation.Length - 1, 1);  

            string[] names = emailContactInformation.Split('\n');
            if (names.Length > 0)
            {
                for (int i = 0; i < names.Length; i++)
                {
                    string[] namePairs = names[i].Split('\t');
                    if (namePairs.Length > 2)
                    {
                        contactName = namePairs[1];
                        if(contactName.Length > 0)
                        {
                            // The sender match is an exact, case-sensitive comparison, and a later
                            // matching line overwrites an earlier one.
                            if (namePairs[0] == emailAddressToFind)
                                senderName = contactName;
                            if (strNames.Length > 0)
                                strNames.Append(";");
                            strNames.Append(contactName);
                        }

                        // Ids are appended independently of names. A line with an empty name still
                        // adds its id, so the two lists can differ in length.
                        contactId = namePairs[2];
                        if (contactId.Length > 0)
                        {
                            if (strIds.Length > 0)
                                strIds.Append(";");
                            strIds.Append(contactId);
                        }
                    }
                }
            }

            contactNames = strNames.ToString();
            contactIds = strIds.ToString();

            return returnMessage;
        }

        #endregion

        #region Methods used by the AddIn

        public void SaveExcludeList(string settings)
        {
            this._worker.SaveExcludeList(settings);
        }

        /// <summary>
        /// Throws rather than returning an empty list when the add-in is disabled.
        /// </summary>
        public List<EmailAddress> LookupContacts()
        {
            if (!this.currentConfiguration.EnabledAddIn)
                throw new Exception(ErrorAddInNotEnabled);
            return this._worker.FindItems();
        }

        /// <summary>
        /// Tries to reach a logged-in state before server work. When logged out and auto-login
        /// applies, it logs in silently if both a name and a password are stored, and otherwise
        /// prompts. Any other logged-out case prompts, and PromptLogin itself gives up when offline
        /// or disabled. The result is the worker's state afterwards. UploadCrmMessage,
        /// RemoveCrmMessage and QueueMessageForUpload call this, so they can show login UI.
        /// </summary>
        public bool VerifyOnline()
        {
            if (!this._worker.LoggedIn && this.currentConfiguration.AutoLogin && !this.currentConfiguration.WorkOffline &&
                !String.IsNullOrEmpty(this.currentConfiguration.ConnectionAvailableServer))
            {
                if (!String.IsNullOrEmpty(this.currentConfiguration.ConnectionLoginName) && !String.IsNullOrEmpty(this.currentConfiguration.ConnectionLoginPwd))
                    this.Login();
                else
                    this.PromptLogin(false);
            }
            else if(!_worker.LoggedIn)
            {
                this.PromptLogin(false);
            }
            // Login's error text is discarded here, so callers learn only whether the session is
            // now live.
            return _worker.LoggedIn;
        }
        /// <summary>
        /// Like VerifyOnline, but it ignores AutoLogin and Work Offline and tries even when already
        /// logged in. Stored credentials lead to a silent Login, and missing ones to the dialog.
        /// </summary>
        public bool AttemptLogin()
        {
            if (!string.IsNullOrEmpty(this.currentConfiguration.ConnectionLoginName) && !string.IsNullOrEmpty(this.currentConfiguration.ConnectionLoginPwd))
                this.Login();
            else
                this.PromptLogin(false);
            return this._worker.LoggedIn;
        }

        #region Methods to handle custom field Mesa flag

        /// <summary>
        /// Deletes the file for an id from the base queue directory only. For example, id 12345
        /// with offlineVersion true targets OfflineMailPath\12345 + EmailOffLineExtension. Files in
        /// per-upload subfolders are not touched.
        /// </summary>
        private void RemoveMessageFileWithId(int crmMailId, bool offlineVersion)
        {
            string sendPath = string.Empty;
            var fileName = String.Empty;
            if (offlineVersion)
            {
                fileName = string.Format("{0}{1}", crmMailId, EmailOffLineExtension);
            }
            else
                fileName = String.Format("{0}{1}", crmMailId, EmailExtension);

            sendPath = Path.Combine(this.currentConfiguration.OfflineMailPath, fileName);
            try
            {
                if (sendPath.Length > 0 && File.Exists(sendPath))
                {
                    // Waits 200 ms before each delete of an existing file. UploadCrmMessage can
                    // call this several times for one message, adding that delay each time.
                    Thread.Sleep(200);
                    if (ClientConfig.Instance.Logging)
                        CustomExceptionHandler.HandleException("Deleting file at path: " + sendPath);
                    File.Delete(sendPath);
                }
            }
            catch (Exception ex)
            {
                // A failed delete is reported in a message box and does not throw, so callers
                // carry on.
                ShowErrMsg("Unable to delete an offline email file.\r\n\r\nReason: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the path by plain concatenation. For example, OfflineMailPath "C:\q\" and id 42
        /// give "C:\q\42" + EmailDeleteExtension. CreateMarkForDeletionFile builds the same name,
        /// so the two agree.
        /// </summary>
        private void RemoveDeleteMarkerFileWithId(int crmMailId)
        {
            string sendPath = string.Empty;
            sendPath = string.Format("{0}{1}{2}", this.currentConfiguration.OfflineMailPath, crmMailId, EmailDeleteExtension);
            try
            {
                if (sendPath.Length > 0 && File.Exists(sendPath))
                {
                    if (ClientConfig.Instance.Logging)
                        CustomExceptionHandler.HandleException("Deleting file: " + sendPath);
                    File.Delete(sendPath);
                }
            }
            catch (Exception ex)
            {
                ShowErrMsg("Unable to delete an email marker file.\r\n\r\nReason: " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the id as the item's Flag property, with 0 stored as an empty string so that
        /// GetMesaFlag then reports no flag. RemoveCrmMessage relies on this to clear an item.
        /// Errors, including a null item, are logged and swallowed.
        /// </summary>
        private void SetFlag(ref MailItem mailItem, int uniqueId)
        {
            try{
                string idAsString = uniqueId.ToString().Trim();
                if (idAsString == "0")
                    idAsString = String.Empty;
                mailItem.SetUserProperty(OutlookUtils.CBUserProperties.Flag, idAsString);
            }
            catch(Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }
        /// <summary>
        /// Overwrites the Contact property only when forced, when it is empty, or when it holds the
        /// EmailOfflineText placeholder and the new value differs. For example, a current
        /// "(related)" is kept when an unforced "(no match)" arrives.
        /// </summary>
        private void SetContactName(ref MailItem mailItem, bool forceOverwrite, string nameValue)
        {
            try
            {
                string value = mailItem.GetUserPropertyString(OutlookUtils.CBUserProperties.Contact);
                if (forceOverwrite || value.Length == 0 || (value == EmailOfflineText && nameValue != EmailOfflineText))
                    mailItem.SetUserProperty(OutlookUtils.CBUserProperties.Contact, nameValue);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }
        /// <summary>
        /// UploadCrmMessage writes 1 after a non-empty upload id and 0 otherwise, and
        /// RemoveCrmMessage resets it to 0.
        /// </summary>
        private void SetMesaServerId(ref MailItem mailItem, int serverId)
        {
            try
            {
                mailItem.SetUserProperty(OutlookUtils.CBUserProperties.ServerId, serverId);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// A date is stored in the current culture's short date format. A null date stores an empty
        /// string.
        /// </summary>
        private void SetBilled( ref MailItem mailItem, DateTime? date)
        {
            try
            {
                if(date.HasValue)
                    mailItem.SetUserProperty(OutlookUtils.CBUserProperties.BilledDate, date.Value.ToShortDateString());
                else
                    mailItem.SetUserProperty(OutlookUtils.CBUserProperties.BilledDate, "");
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }



        /// <summary>
        /// Marks a queued item only while its ServerId is 0, that is not yet recorded as uploaded.
        /// Items already marked 1 keep their contact text. The id is stored as-is, without
        /// SetFlag's mapping of 0 to empty.
        /// </summary>
        private void SetCustomFieldsIfOfflineStatus(ref MailItem mailItem, int uniqueId)
        {
            try
            {
                if(mailItem.GetUserPropertyInt(OutlookUtils.CBUserProperties.ServerId) == 0)
                {
                    if (ClientConfig.Instance.Logging)
                        CustomExceptionHandler.HandleException("Set Custom Offline status START ");
                    mailItem.SetUserProperty(OutlookUtils.CBUserProperties.Flag, uniqueId.ToString());
                    mailItem.SetUserProperty(OutlookUtils.CBUserProperties.Contact, String.Empty);
                    mailItem.SetUserProperty(OutlookUtils.CBUserProperties.ServerId, 0);
                    if (ClientConfig.Instance.Logging)
                        CustomExceptionHandler.HandleException("Set Custom Offline status END ");
                }
             }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
        }

        /// <summary>
        /// Returns true only for a non-blank flag, which is trimmed. If reading throws, the flag is
        /// reset to empty and the method returns false.
        /// </summary>
        private bool GetMesaFlag(MailItem mailItem, ref string mesaFlag)
        {
            bool valueExists = false;
            try
            {
                mesaFlag = mailItem.GetUserPropertyString(OutlookUtils.CBUserProperties.Flag).Trim();
                valueExists = !string.IsNullOrEmpty(mesaFlag);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                valueExists = false;
                mesaFlag = string.Empty;
            }
            return valueExists;
        }
        /// <summary>
        /// Returns true whenever the read did not throw, even when the id read is 0. On failure,
        /// serverId keeps the caller's value.
        /// </summary>
        private bool GetMesaServerId(MailItem mailItem, ref int serverId)
        {
            bool valueExists = false;
            try
            {
                serverId = mailItem.GetUserPropertyInt(OutlookUtils.CBUserProperties.ServerId);
                valueExists = true;
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
            return valueExists;
        }
        /// <summary>
        /// Returns true whenever the read did not throw, even for an empty contact. On failure,
        /// mesaContact keeps the caller's value.
        /// </summary>
        private bool GetMesaContact(MailItem mailItem, ref string mesaContact)
        {
            bool valueExists = false;
            try
            {
                mesaContact = mailItem.GetUserPropertyString(OutlookUtils.CBUserProperties.Contact);
                valueExists = true;
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
            }
            return valueExists;
        }
        #endregion

        #endregion
        #region Common Private Functions
        /// <summary>
        /// The disconnect error text is replaced with reconnect instructions. Every message is
        /// logged before it is shown.
        /// </summary>
        public void ShowErrMsg(string msg)
        {
            if(msg == CBResponse.Disconnected.ErrorText)
                msg = "The Torlaro Outlook add-in has lost connection to your Torlaro server.  To re-establish connection, open the Torlaro Properties dialog from Outlook and select the login button.  E-mails will not be attached while you are disconnected.";
            CustomExceptionHandler.HandleException(msg);
            MesaUtils.ShowFormatedErrMsg(msg);
        }

        /// <summary>
        /// Collects candidate addresses for each mail, skipping null entries and mails whose
        /// processing is AvoidUpload. Each mail is filtered separately, so an address shared by two
        /// mails appears twice in the result.
        /// </summary>
        public List<string> GetValidEmailAddresses(IList<cbMailItem> mails)
        {
            List<string> emailAddresses = new List<string>(mails.Count);
            foreach (cbMailItem mailItem in mails)
            {
                if (mailItem == null) continue;

                // The processing mode is passed on to GetEmailInformation, so it also shapes the
                // Email built for each mail.
                var emailProcesing = currentConfiguration.GetEmailProcessing(mailItem.MailItem);

                if (BulkItemProcessing.AvoidUpload == emailProcesing) continue;

                var senderEmailAddress = GetSenderEmailAddress(mailItem.MailItem, mailItem.MailDirection);

                Email email = _worker.GetEmailInformation(mailItem.MailItem, mailItem.MailDirection, emailProcesing, senderEmailAddress);

                emailAddresses.AddRange(GetValidEmailAddresses(email));
            }

            return emailAddresses;
        }

        /// <summary>
        /// Seeds a seen-set with excluded addresses and the user's own addresses, so neither is
        /// ever returned. It then adds the sender of incoming mail and the recipients that
        /// ShouldAttach accepts. For example, incoming from s@y, To me@x and t@y, Cc c@z, with
        /// AutoAttachIncomingCC set, gives [s@y, c@z]. Matching is case-sensitive.
        /// </summary>
        private List<string> GetValidEmailAddresses(Email emailInfo)
        {
            var emailAddresses = new List<string>();

            // A null Email is rejected before the seen-set is built.
            if (emailInfo == null)
                throw new ArgumentException("Couldn't find email addresses because email information was invalid.", "emailInfo");

            var emailsAlreadyAdded = new Dictionary<string, bool>();
            if (this.currentConfiguration.hshTblExcludeList != null)
            {
                string excludeEmail = string.Empty;
                IDictionaryEnumerator excludeFileEntryPointer = this.currentConfiguration.hshTblExcludeList.GetEnumerator();
                while (excludeFileEntryPointer.MoveNext())
                {
                    excludeEmail = MesaUtilsBase.ParseString(excludeFileEntryPointer.Key);
                    if (!string.IsNullOrEmpty(excludeEmail))
                        emailsAlreadyAdded.Add(excludeEmail, true);
                }
            }
            // The user's own addresses are added only when not already excluded, because
            // Dictionary.Add throws on a duplicate key.
            List<EmailAddress> otherEmailAddresses = this._worker.GetUserEmailAddresses();
            if (otherEmailAddresses != null)
            {
                EmailAddress emailAddress = null;
                for (int index = 0; index < otherEmailAddresses.Count; index++)
                {
                    emailAddress = otherEmailAddresses[index];
                    if (!string.IsNullOrEmpty(emailAddress.Address) && !emailsAlreadyAdded.ContainsKey(emailAddress.Address))
                        emailsAlreadyAdded.Add(emailAddress.Address, true);
                }
            }
            

            // Only incoming mail contributes its sender. For outgoing mail the sender is the user,
            // whose addresses are already in the seen-set.
            if(emailInfo.EMailDirection == EMailDirection.Incoming)
            {
                if (!string.IsNullOrEmpty(emailInfo.Sender.Address) && !emailsAlreadyAdded.ContainsKey(emailInfo.Sender.Address))
                {
                    emailAddresses.Add(emailInfo.Sender.Address);
                    emailsAlreadyAdded.Add(emailInfo.Sender.Address, true);
                }
            }

            EmailRecipient emailRecipient = null;
            for (int index = 0; index < emailInfo.Recipients.Count; index++)
            {
                emailRecipient = emailInfo.Recipients[index];
                // The seen-set also stops a recipient listed twice, for example in both To and Cc,
                // from being added twice.
                if (!string.IsNullOrEmpty(emailRecipient.Address) && !emailsAlreadyAdded.ContainsKey(emailRecipient.Address) && ShouldAttach(emailInfo.EMailDirection, emailRecipient.Type))
                {
                    emailAddresses.Add(emailRecipient.Address);
                    emailsAlreadyAdded.Add(emailRecipient.Address, true);
                }
            }
            return emailAddresses;
        }

        /// <summary>
        /// Incoming mail attaches only Cc recipients, and only when AutoAttachIncomingCC is set, so
        /// its To recipients never count. Outgoing mail always attaches To, and attaches Cc and Bcc
        /// per their settings. Any other direction or type returns false.
        /// </summary>
        private bool ShouldAttach(EMailDirection mailDirection, RecipientType recipType)
        {
            if (mailDirection == EMailDirection.Incoming)
            {
                if (recipType == RecipientType.Cc)
                    return currentConfiguration.AutoAttachIncomingCC;
            }
            else if (mailDirection == EMailDirection.Outgoing)
            {
                if (recipType == RecipientType.To) return true;
                if (recipType == RecipientType.Cc)
                    return currentConfiguration.AutoAttachOutgoingCC;
                if (recipType == RecipientType.Bcc)
                    return currentConfiguration.AutoAttachOutgoingBCC;
            }
            return false;
        }

        /// <summary>
        /// Reads a delete marker XML file. The enterprise_server_id node must exist, although its
        /// parsed value is overwritten. A positive delete_email_id is removed on the server, and
        /// its marker, offline file and base upload file are deleted. For example, delete_email_id
        /// "77" deletes id 77 everywhere.
        /// </summary>
        public void ProcessDeleteFile(string messageFile)
        {
            try
            {
                string strEnterprisePrimaryKey = string.Empty;
                int entPrimaryKey = 0;
                XmlDocument doc = new XmlDocument();
                doc.Load(messageFile);
                XmlNode actionNode = doc.SelectSingleNode("/crmemail/hdr/enterprise_server_id");
                if (actionNode != null)
                {
                    strEnterprisePrimaryKey = actionNode.InnerText;
                    if (strEnterprisePrimaryKey.Length > 0)
                        entPrimaryKey = MesaUtilsBase.ParseInteger(strEnterprisePrimaryKey, 0);

                    actionNode = doc.SelectSingleNode("/crmemail/hdr/delete_email_id");
                    if (actionNode != null)
                    {
                        strEnterprisePrimaryKey = actionNode.InnerText;
                        if (strEnterprisePrimaryKey.Length > 0)
                        {
                            entPrimaryKey = MesaUtilsBase.ParseInteger(strEnterprisePrimaryKey, 0);
                            // A missing, empty or unparsable id parses as 0 and skips every
                            // removal.
                            if (entPrimaryKey > 0)
                            {
                                this._worker.RemoveEmailWithUniqueId(entPrimaryKey);
                                this.RemoveDeleteMarkerFileWithId(entPrimaryKey);
                                this.RemoveMessageFileWithId(entPrimaryKey, true);       //Remove the offline Marker file
                                this.RemoveMessageFileWithId(entPrimaryKey, false);      //Remove the on-line Marked for Upload file
 
                            }//if
                        }//if
                    }//if
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                ShowErrMsg("Unable to process the delete marker file.\r\n\r\nReason: " + ex.Message);

            }
        }
        #endregion

        #region Methods used for email communications
        /// <summary>
        /// Defines the four custom user properties by adding them to one mail item per folder and
        /// saving it. Failures are logged and shown through the configuration.
        /// </summary>
        public void CreateCustomFields(ThisAddIn outlookApplication, NameSpace outlookNameSpace)
        {
            if (outlookNameSpace == null) return;
            if (currentConfiguration == null) return;

            string folderName = string.Empty;
            try
            {
                // Visits only the direct subfolders of each top-level store folder. Deeper folders
                // are not scanned.
                foreach (object obj in outlookNameSpace.Folders)
                {
                    foreach (MAPIFolder subFolder in ((MAPIFolder)obj).Folders)
                    {
                        folderName = subFolder.Name;
                        // Folders whose default item type is not mail, and folders the
                        // configuration excludes by name, are skipped.
                        if ((subFolder.DefaultItemType != Microsoft.Office.Interop.Outlook.OlItemType.olMailItem) ||
                            (currentConfiguration.ExcludedFolderFromScan(folderName))
                            )
                            continue;

                        if (subFolder.Items.Count > 0)
                        {
                            foreach (object obj2 in subFolder.Items)
                            {
                                MailItem mailItem = obj2 as MailItem;
                                // Only the first item is ever touched. The loop breaks after
                                // updating it, and also breaks at once when that first item is not
                                // a MailItem.
                                if (mailItem == null)
                                    break;
                                mailItem.UserProperties.Add(OutlookUtils.GetPropertyKey(OutlookUtils.CBUserProperties.Flag),
                                    OlUserPropertyType.olText, this.omissing, this.omissing);
                                mailItem.UserProperties.Add(OutlookUtils.GetPropertyKey(OutlookUtils.CBUserProperties.Contact),
                                    OlUserPropertyType.olText, this.omissing, this.omissing);
                                mailItem.UserProperties.Add(OutlookUtils.GetPropertyKey(OutlookUtils.CBUserProperties.ServerId),
                                     OlUserPropertyType.olNumber, this.omissing, this.omissing);
                                mailItem.UserProperties.Add(OutlookUtils.GetPropertyKey(OutlookUtils.CBUserProperties.BilledDate),
                                      OlUserPropertyType.olText, this.omissing, this.omissing);
                                mailItem.Save();
                                // Releases the item's COM reference once it has been saved.
                                if (Marshal.IsComObject(mailItem))
                                    Marshal.ReleaseComObject(mailItem);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                this.currentConfiguration.ShowErrMsg("Unable to create email custom fields.\r\n\r\nReason:  " +
                    ex.Message);
            }
        }

        /// <summary>
        /// Uploads a single queued file whose name is the mail's CRC id. Returns the server object
        /// id, or Guid.Empty when the upload is skipped or fails. A file name that does not parse
        /// as a non-zero integer throws (CRC ids may be negative).
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public Guid UploadCrmMessage(string xmlEmailFile, bool forceUpload, NameGuidType linkToEmail,
            Dictionary<string, object> fieldsToSave = null, long? parentItemId = null)
        {
            if (ClientConfig.Instance.Logging)
                CustomExceptionHandler.HandleException("started UploadCrmMessage. forcedUpload set to: " + forceUpload);

            Guid crmEmailObjectId = Guid.Empty;
            // These early returns give Guid.Empty and leave the file where it is.
            if (currentConfiguration == null || currentConfiguration.WorkOffline || !currentConfiguration.EnabledAddIn)
                return crmEmailObjectId;

            // May show a login dialog. The Synchronized attribute locks on this instance, so other
            // synchronized calls wait while the prompt is open.
            if (!this.VerifyOnline())
                return crmEmailObjectId;

            if (!File.Exists(xmlEmailFile))
                return crmEmailObjectId;

            MailItem mailItem = null;
            // The file name without its extension must parse as a non-zero integer. For example,
            // "-1234567.m16_offline" gives id -1234567.
            int crmEmailUniqueId =
                MesaUtilsBase.ParseInteger(Path.GetFileNameWithoutExtension(xmlEmailFile), 0);
            if (crmEmailUniqueId == 0)
                throw new Exception(String.Format("{0} is not a valid CRC value.", xmlEmailFile));

            // Clears any pending delete marker for the id before the message is uploaded again.
            this.RemoveDeleteMarkerFileWithId(crmEmailUniqueId);
            
            // A file that cannot be deserialized, or whose sender or direction is unknown, throws
            // to the caller and does not reach the catch below.
            Email email = Email.Deserialize(xmlEmailFile);

            if (email == null)
                throw new Exception("Unable to upload an offline email file because it was invalid.");

            DateTime dtSentOn = DateTime.MinValue;

            if (String.IsNullOrEmpty(email.Sender.Address))
                throw new Exception("Unknown email sender.");
            if (email.EMailDirection == EMailDirection.Unknown)
                throw new Exception("Unknown email direction.");

            // Received time is used by default. Outgoing mail uses SentOn instead when it is set,
            // since the nested if applies only to the outgoing branch.
            dtSentOn = email.ReceivedTime;
            if(email.EMailDirection == EMailDirection.Outgoing)
            if (email.SentOn != DateTime.MinValue)
                dtSentOn = email.SentOn;

            // The lookup result is only logged. When no item is found, mailItem stays null, the
            // upload still happens, and the mail-item updates that follow fail inside their own
            // try blocks.
            bool bf =currentConfiguration.GetEmailItemWithOutlookId(email.OutlookEntryID, ref mailItem);
            if (ClientConfig.Instance.Logging)
                CustomExceptionHandler.HandleException("return value for currentConfiguration.GetEmailItemWithOutlookId: " + bf);
            {
                try
                {
                    int countRecipients = 0;
                    string bestLink = string.Empty;

                    // The addresses are computed before the forceUpload check because auto-linking
                    // uses them after a forced upload too.
                    List<string> emailAddresses = GetValidEmailAddresses(email);
                    // Unforced uploads stop early in three cases: incoming mail from an excluded
                    // sender is marked "(excluded)", and mail with no candidate addresses or none
                    // known to the server is marked "(not found)". Each case deletes the local
                    // files and returns Guid.Empty.
                    if (!forceUpload)
                    {
                        if ((EMailDirection.Incoming == email.EMailDirection && currentConfiguration.hshTblExcludeList.ContainsKey(email.Sender.Address)))
                        {
                            RemoveMessageFileWithId(crmEmailUniqueId, true);
                            RemoveMessageFileWithId(crmEmailUniqueId, false);
                            if (mailItem != null)
                            {
                                SetFlag(ref mailItem, crmEmailUniqueId);
                                SetContactName(ref mailItem, false, "(excluded)");
                                if (Marshal.IsComObject(mailItem))
                                    Marshal.ReleaseComObject(mailItem);
                            }
                            if (ClientConfig.Instance.Logging)
                                CustomExceptionHandler.HandleException("Email Appears to be deleted already. NOT GOOD ");

                            return Guid.Empty;
                        }

                        if (emailAddresses == null || emailAddresses.Count == 0)
                        {
                            SetContactName(ref mailItem, true, "(not found)");
                            RemoveMessageFileWithId(crmEmailUniqueId, true);
                            RemoveMessageFileWithId(crmEmailUniqueId, false);
                            return Guid.Empty;
                        }

                        if (!_worker.EmailAddressExists(emailAddresses))
                        {
                            SetContactName(ref mailItem, true, "(not found)");
                            if (mailItem != null && Marshal.IsComObject(mailItem))
                                Marshal.ReleaseComObject(mailItem);
                            RemoveMessageFileWithId(crmEmailUniqueId, true);
                            RemoveMessageFileWithId(crmEmailUniqueId, false);
                            return Guid.Empty;
                        }
                    }

                    // A failed upload may return Guid.Empty. The code below still runs, and
                    // SetMesaServerId then records 0.
                    crmEmailObjectId = _worker.UploadEmail(email, xmlEmailFile, crmEmailUniqueId, dtSentOn);
                    if (ClientConfig.Instance.Logging)
                    {
                        CustomExceptionHandler.HandleException("Response for UploadEmail(MesaHelper:1119) is " + crmEmailObjectId);
                    }
                    
                    // Auto-linking happens only when the server setting equals "False", ignoring
                    // case. Any other value leaves countRecipients at 0, which later pushes the
                    // fallback text to "(no match)".
                    if (emailAddresses != null && _worker.GetServerSetting("DisableAutoEmailAttach").Equals("False", StringComparison.CurrentCultureIgnoreCase))
                    {
                        countRecipients = emailAddresses.Count;
                        bestLink = _worker.LinkToEmail(crmEmailObjectId, emailAddresses);
                    }

                    // Links to an explicit target as well. The target's name becomes the status
                    // text only when auto-linking found nothing, and extra fields are saved only
                    // when a target is given.
                    if (linkToEmail != null)
                    {
                        _worker.LinkToEmail(crmEmailObjectId, linkToEmail.GuidId);
                        if (string.IsNullOrEmpty(bestLink))
                            bestLink = linkToEmail.Name;
                        if (fieldsToSave != null)
                            _worker.LinkFieldsToEmail(crmEmailObjectId, fieldsToSave);
                    }

                    // Finalization reenters a synchronized method. The monitor is reentrant, so
                    // this call does not block on the lock already held.
                    if (parentItemId != null)
                        this.FinalizeCrmMessageUpload(crmEmailObjectId, parentItemId.Value);

                    // Fallback status text when no link name was found. Incoming mail with
                    // candidates uses the sender's linked items when the sender is a candidate,
                    // else "(related)". Zero candidates gives "(no match)". Outgoing mail needs
                    // more than one candidate for "(related)". For example, outgoing to one known
                    // address with no link gives "(no match)".
                    if (EMailDirection.Incoming == email.EMailDirection)
                    {
                        if (string.IsNullOrEmpty(bestLink))
                        {
                            if (countRecipients > 0)
                            {
                                if (emailAddresses.Contains(email.Sender.Address))
                                {
                                    string strLinkedObjects = _worker.GetLinkedItems(email.Sender.Address);
                                    if(!string.IsNullOrEmpty(strLinkedObjects))
                                        bestLink = strLinkedObjects;
                                }
                                if(string.IsNullOrEmpty(bestLink))
                                    bestLink = EmailRelatedText;
                            }
                            else
                            {
                                bestLink = "(no match)";
                            }
                        }
                    }
                    else if (EMailDirection.Outgoing == email.EMailDirection)
                    {
                        if (string.IsNullOrEmpty(bestLink))
                        {
                            if (countRecipients > 1)
                            {
                                bestLink = EmailRelatedText;
                            }
                            else
                            {
                                bestLink = "(no match)";
                            }
                        }
                    }

                    // The server-id property records only whether the upload returned an object
                    // id: 1 if it did, 0 if not.
                    int actionHappened = 1;
                    if (Guid.Empty == crmEmailObjectId)
                        actionHappened = 0;
                    // This write is not forced, so an item that already shows a real contact text
                    // keeps it.
                    SetContactName(ref mailItem, false, bestLink);
                    SetFlag(ref mailItem, crmEmailUniqueId);
                    SetMesaServerId(ref mailItem, actionHappened);
                    if (ClientConfig.Instance.Logging)
                        CustomExceptionHandler.HandleException("Directory to write mailItem.save()" + Directory.GetCurrentDirectory());
                    // Saves and then releases until the COM reference count reaches zero.
                    if(mailItem != null)
                    {
                        mailItem.Save();
                        // Releases every COM reference count on the item (when it is a COM
                        // object), and the forced collection frees RCWs still held elsewhere, so
                        // Outlook lets go of the item.
                        if (Marshal.IsComObject(mailItem))
                            while (Marshal.ReleaseComObject(mailItem) != 0) { }
                    }
                    // Drops the local reference and forces a collection, so that runtime-callable
                    // wrappers held elsewhere are finalized too.
                    mailItem = null;
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
                catch (Exception ex)
                {
                    // Forces the failure text onto the item. crmEmailObjectId may already hold a
                    // non-empty id from the upload, and that value is still returned.
                    SetContactName(ref mailItem, true, EmailUploadFailed);
                    CustomExceptionHandler.HandleException(ex, true);
                }
                // Runs after both success and failure and deletes only OfflineMailPath\id +
                // EmailExtension. The input file itself stays unless it is that base-directory
                // file.
                RemoveMessageFileWithId(crmEmailUniqueId, false);

            }
            return crmEmailObjectId;
        }

        /// <summary>
        /// Synchronized on this instance, like UploadCrmMessage, which calls it while holding the
        /// same lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void FinalizeCrmMessageUpload(Guid emailObjectId, long parentItemId)
        {
            _requestManager.FinalizeCrmMessageUpload(emailObjectId, parentItemId);
        }

        /// <summary>
        /// Moves a queued file into the Failed subfolder and logs a message naming the mail.
        /// </summary>
        public void RenameFileAfterFailedUpload(string xmlEmailFile, MailItem mailItem, Exception ex)
        {
            var subject = string.Empty;
            if (mailItem != null)
            {
                subject = mailItem.Subject;
            }
            else
            {
                subject = GetSubject(xmlEmailFile);
            }

            // Falls back to the file path as the subject. The generic message below is therefore
            // used only when the path is empty too, as it is when QueueMessageForUpload fails, in
            // which case nothing is moved.
            if (string.IsNullOrEmpty(subject))
            {
                subject = xmlEmailFile;
            }

            var msg = string.Empty;
            if (!String.IsNullOrEmpty(subject))
                msg = string.Format("The message [{0}] could not be uploaded", subject);
            else
                msg = "The message could not be uploaded";

            RenameFileAfterFailedUpload(xmlEmailFile);
            CustomExceptionHandler.HandleException(msg, ex);
        }

        /// <summary>
        /// Moves a file into a Failed folder beside it, replacing any same-named file there. For
        /// example, C:\q\abc\123.m16_offline goes to C:\q\abc\Failed\123.m16_offline. The folder is
        /// created even when the source does not exist, and the return value is always an empty
        /// string.
        /// </summary>
        private string RenameFileAfterFailedUpload(string xmlFilePath)
        {
            string resultExplanation = string.Empty;
            if (string.IsNullOrEmpty(xmlFilePath))
                return resultExplanation;
            string directoryPath = Path.GetDirectoryName(xmlFilePath);
            string fileName = Path.GetFileName(xmlFilePath);
            string failedUploadDirectoryName = directoryPath + "\\" + FailedUploadDirectorName;
            if (!Directory.Exists(failedUploadDirectoryName))
                Directory.CreateDirectory(failedUploadDirectoryName);

            string renameTo = failedUploadDirectoryName + "\\" + fileName;

            try
            {
                if (File.Exists(xmlFilePath))
                {
                    // File.Move does not overwrite an existing target, so any earlier failed copy
                    // is deleted first.
                    if (File.Exists(renameTo)) File.Delete(renameTo);

                    File.Move(xmlFilePath, renameTo);
                }
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex, true);
            }
            return resultExplanation;
        }

        /// <summary>
        /// Reads the file forward only until the first node matching //crmemail/hdr/Subject. A
        /// missing file, a missing node or a read error gives an empty string.
        /// </summary>
        public string GetSubject(string xmlFilePath)
        {
            string subject = string.Empty;
            if (File.Exists(xmlFilePath))
            {
                XPathReader xmlReader = null;
                try
                {
                    string xPathQuery = "//crmemail/hdr/Subject";
                    xmlReader = new XPathReader(xmlFilePath, xPathQuery);
                    if (xmlReader.ReadUntilMatch())
                    {
                        subject = xmlReader.ReadString();
                    }
                }
                catch (Exception ex)
                {
                    CustomExceptionHandler.HandleException(ex);
                }
                finally
                {
                    // The reader is closed even when matching threw.
                    if (xmlReader != null)
                        xmlReader.Close();
                }
            }
            return subject;
        }

        /// <summary>
        /// Opens the find-and-link dialog for the given email object ids. A null or empty list
        /// returns without showing anything.
        /// </summary>
        public void RelateMessages(List<Guid> emailsToLink)
        {
            if (emailsToLink == null || emailsToLink.Count <= 0)
                return;

            Cursor.Current = Cursors.Default;
            // Clears a server result set held under a fixed id before the dialog opens.
            _requestManager.ClearResultSet(MesaUtilsBase.ParseGuid("99999999-9999-9999-9999-999999999999"));
            // The using block disposes the form after either ShowDialog branch, including the
            // early return.
            using (FindAndLink findAndLink = new FindAndLink(_worker.MesaApiUi, 4))
            {
                findAndLink.ParentObjectList = emailsToLink;
                NativeWindow ownerWindow = null;
                try
                {
                    // When the process has a main window, wraps its handle as the dialog owner so
                    // the dialog stays in front of it. Without a handle, or if the lookup throws,
                    // the dialog gets a taskbar button instead.
                    IntPtr mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
                    if (IntPtr.Zero != mainWindowHandle)
                    {
                        ownerWindow = new NativeWindow();
                        ownerWindow.AssignHandle(mainWindowHandle);
                    }
                }
                catch (Exception ex)
                {
                    CustomExceptionHandler.HandleException(ex);
                    ownerWindow = null;
                }

                if (ownerWindow != null)
                {
                    findAndLink.ShowDialog(ownerWindow);
                    return;
                }
                findAndLink.ShowInTaskbar = true;
                findAndLink.ShowDialog();
            }
        }

        /// <summary>
        /// Removes every selected mail that carries a non-zero flag from the server, deletes its
        /// local files and clears its fields. Returns an error text, or an empty string on success
        /// and also when the session could not be established.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public string RemoveCrmMessage(ThisAddIn outlookApplication)
        {
            string errorMsg = string.Empty;
            if (!currentConfiguration.EnabledAddIn)
            {
                return "The Add-in is not enabled  Unable to remove the selected item.";
            }

            Cursor.Current = Cursors.WaitCursor;
            Explorer outlookExplorer = null;
            string mesaFlag = string.Empty;
            int numberOfEmailsWorkedOn = 0;
            int totalEmailsToWorkOn = 0;
            int uniqueId = 0;
            // The online state is checked once. Past the early return below it is always true, so
            // each flagged item goes to the server-side remove.
            bool online = VerifyOnline();
            MailItem mailItem = null;
            if (!online)
            {
                return errorMsg;
            }
            try
            {
                outlookExplorer = outlookApplication.Application.ActiveExplorer();
                if (outlookExplorer.Selection.Count <= 0)
                {
                    errorMsg = "Please select an email item to remove from the Torlaro system.";
                    return errorMsg;
                }
                // Outlook's Selection collection is 1-based, so the loop runs from 1 to Count
                // inclusive. Items that are not mail are skipped.
                for (int index = 1; index <= outlookExplorer.Selection.Count; index++)
                {
                    mailItem = outlookExplorer.Selection[index] as MailItem;

                    if (mailItem != null)
                    {
                        try
                        {
                            uniqueId = 0;
                            // A missing, blank or unparsable flag parses as 0 and only shows an
                            // information message.
                            if (this.GetMesaFlag(mailItem, ref mesaFlag)) {
                                uniqueId = MesaUtilsBase.ParseInteger(mesaFlag, 0);
                            }
                            if (uniqueId != 0)
                            {
                                numberOfEmailsWorkedOn++;
                                if (online)
                                {
                                    this._worker.RemoveEmailWithUniqueId(uniqueId);
                                }
                                else
                                {
                                    errorMsg = CreateMarkForDeletionFile(uniqueId, totalEmailsToWorkOn);
                                    if (errorMsg.Length != 0) return errorMsg;
                                }

                                if (errorMsg.Length == 0)
                                {
                                    this.RemoveMessageFileWithId(uniqueId, true);
                                    RemoveMessageFileWithId(uniqueId, false);
                                    // Fetches the same item again by EntryID to clear its three
                                    // fields, then closes both references with olSave so the
                                    // changes are written.
                                    MailItem mailItem2 = outlookApplication.Application.GetNamespace("MAPI").GetItemFromID(mailItem.EntryID, Type.Missing) as MailItem;
                                    this.SetFlag(ref mailItem2, 0);
                                    this.SetContactName(ref mailItem2, true, String.Empty);
                                    this.SetMesaServerId(ref mailItem2, 0);
                                    mailItem.Close(OlInspectorClose.olSave);
                                    mailItem2.Close(OlInspectorClose.olSave);
                                }
                            }
                            else
                            {
                                MesaUtils.ShowInfoMsg("The message did not exist in torlaro, no action performed.");
                            }
                        }
                        catch (Exception ex)
                        {
                            // An error on one item is shown, and the loop continues with the next
                            // item.
                            CustomExceptionHandler.HandleException(ex);
                            MesaUtils.ShowFormatedErrMsg("Torlaro was not able to remove the email from Torlaro: ", ex.Message);
                        }
                    
                    }//if outlook mail
                }//for
            }
            catch (Exception ex)
            {
                errorMsg = "Unable to properly remove a message from the Torlaro system.\r\n\r\nReason: " + ex.Message;
            }
            Cursor.Current = Cursors.Default;
            return errorMsg;
        }

        /// <summary>
        /// Asks the worker to write a delete marker named like RemoveDeleteMarkerFileWithId
        /// expects. Returns the error text, or an empty string.
        /// </summary>
        private string CreateMarkForDeletionFile(int uniqueId, int serverId)
        {
            string resultOfwork = string.Empty;
            string fileName = string.Format("{0}{1}{2}", this.currentConfiguration.OfflineMailPath, uniqueId, EmailDeleteExtension);
            try
            {
                AddinWorker.CreateMarkForDeletionFile(uniqueId, serverId, fileName);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                resultOfwork = "Unable to create a marker file.\r\n\r\nReason: " + ex.Message;
            }
            return resultOfwork;
        }

        public void UploadSelectedMessages(ThisAddIn outlookApplication, AttachmentMethod attachmentMethod, NameGuidType objectToLinkTo)
        {
            UploadSelectedMessages(outlookApplication, attachmentMethod, objectToLinkTo, Guid.Empty);
        }

        /// <summary>
        /// Queues every selected mail and then starts an upload of that batch. Errors are reported
        /// once for the whole batch, and the cursor is restored in the finally block.
        /// </summary>
        public void UploadSelectedMessages(ThisAddIn outlookApplication, AttachmentMethod attachmentMethod, NameGuidType objectToLinkTo, Guid billingEntryGuid)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // A forced manual relationship needs the server, so it is refused outright while
                // Work Offline is on.
                if (attachmentMethod == AttachmentMethod.ManualForceRelationship && currentConfiguration.WorkOffline)
                    throw new Exception("Unable to relate e-mails while working offline");

                IList<cbMailItem> selectedEmails = GetSelectedEmails(outlookApplication);

                Guid uploadId = Guid.Empty;

                // Automatic uploads use the base directory. Any other method gets a fresh Guid, so
                // its files land in their own subfolder and upload as one batch with the link
                // target.
                if (attachmentMethod != AttachmentMethod.Automatic)
                    uploadId = Guid.NewGuid();

                foreach (var mailItem in selectedEmails)
                    this.QueueMessageForUpload(mailItem.MailItem, mailItem.MailDirection, uploadId);

                UploadQueuedMessages(uploadId, attachmentMethod, objectToLinkTo, billingEntryGuid);
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException("Unable to attach the selected message(s).", ex, false, true);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Returns the explorer selection as mail items with a direction. Items in a folder named
        /// exactly "Sent Items" are outgoing, and any item with an empty ReceivedByName is outgoing
        /// too. Items with the same EntryID are added once, items without an EntryID always, and
        /// non-mail items not at all.
        /// </summary>
        public IList<cbMailItem> GetSelectedEmails(ThisAddIn outlookApplication)
        {
            Explorer explorer = outlookApplication.Application.ActiveExplorer();
            if (explorer == null)
                throw new Exception("Unable to get the active Outlook explorer window.");

            var currentFolder = explorer.CurrentFolder;
            if (currentFolder == null)
                throw new Exception("Unable to get the current Outlook folder.");

            EMailDirection emailDirection = EMailDirection.Incoming;
            if (currentFolder.Name == "Sent Items")
                emailDirection = EMailDirection.Outgoing;
            List<cbMailItem> selectedEmails = new List<cbMailItem>();

            var processedMailIds = new HashSet<string>();
            if (explorer.Selection.Count > 0)
            {
                for (int index = 1; index <= explorer.Selection.Count; index++)
                {
                    MailItem mailItem = explorer.Selection[index] as MailItem;

                    if (mailItem == null)
                        continue;

                    EMailDirection mailItemDirection = emailDirection;
                    if (string.IsNullOrEmpty(mailItem.ReceivedByName))
                        mailItemDirection = EMailDirection.Outgoing;

                    if (mailItem.EntryID != null)
                    {
                        if (!processedMailIds.Contains(mailItem.EntryID))
                        {
                            processedMailIds.Add(mailItem.EntryID);
                            selectedEmails.Add(new cbMailItem(mailItem, mailItemDirection));
                        }
                    }
                    else
                    {
                        selectedEmails.Add(new cbMailItem(mailItem, mailItemDirection));
                    }
                }
            }
            else
            {
                selectedEmails = new List<cbMailItem>();
            }

            return selectedEmails;
        }

        /// <summary>
        /// Returns the mail open in the active inspector, always as outgoing. The direct cast
        /// throws when the open item is not a MailItem, and a missing inspector throws as well.
        /// </summary>
        public IList<cbMailItem> GetOpenWindowEmail(ThisAddIn outlookApplication)
        {
            List<cbMailItem> mailItems = new List<cbMailItem>();

            var processedMailIds = new HashSet<string>();
            MailItem openWindowMail = null;
            Inspector inspector = outlookApplication.Application.ActiveInspector();
            if (inspector != null)
            {
                openWindowMail = (MailItem)inspector.CurrentItem;
            }
            else
            {
                throw new Exception("Unable to get the active Outlook inspector window.");
            }

            if (openWindowMail != null)
            {
                mailItems.Add(new cbMailItem(openWindowMail, EMailDirection.Outgoing));
                if (openWindowMail.EntryID != null)
                {
                    processedMailIds.Add(openWindowMail.EntryID);
                }
            }

            return mailItems;
        }

        /// <summary>
        /// This is the function that takes a prepared MailItem object and form a CrmMailItem object that 
        /// gets written out to a file for processing by CRM
        /// </summary>
        /// <param name="mailItem"></param>
        public void QueueMessageForUpload(MailItem mailItem, EMailDirection emailDirection, Guid uploadId)
        {
            // This check is outside the try, so a disabled add-in or null configuration throws to
            // the caller.
            if (currentConfiguration == null || !currentConfiguration.EnabledAddIn)
                throw new Exception(MesaHelper.ErrorAddInNotEnabled);

            try
            {

                BulkItemProcessing processing = currentConfiguration.GetEmailProcessing(mailItem);

                if (BulkItemProcessing.AvoidUpload == processing) return;


                // May prompt for a login. Work Offline still lets the files be written, so offline
                // mail waits in the queue until a later upload.
                bool online = this.VerifyOnline();
                if (ClientConfig.Instance.Logging)
                    CustomExceptionHandler.HandleException("creating offline file. currentConfiguration.WorkOffline is setting set to: " + currentConfiguration.WorkOffline);
                if (online || currentConfiguration.WorkOffline)
                {
                    // Offline queueing always uses the base directory. A per-upload folder would
                    // not be picked up by the base-directory upload that PerformLogin starts.
                    if (currentConfiguration.WorkOffline)
                    {
                        uploadId = Guid.Empty;
                        if (ClientConfig.Instance.Logging)
                            CustomExceptionHandler.HandleException("Clear out the upload ID because we are working offline currently " + currentConfiguration.WorkOffline);
                    }
                    // Throws when sender or date data is missing. The catch below then only logs,
                    // because it passes an empty path.
                    int crmEmailUniqueId = this.GetCrcValue(mailItem, emailDirection);
                    var uploadDirectory = GetUploadDirectory(uploadId, true);
                    if (ClientConfig.Instance.Logging)
                        CustomExceptionHandler.HandleException("Files will be saved to directory: " + uploadDirectory);
                    string emailOfflineFileName = crmEmailUniqueId + EmailOffLineExtension;
                    string msgFileName = crmEmailUniqueId + EmailMSGExtension;
                    var m16Path = Path.Combine(uploadDirectory, emailOfflineFileName);
                    if (ClientConfig.Instance.Logging)
                        CustomExceptionHandler.HandleException("Complete M16 path: " + m16Path);
                    var msgPath = Path.Combine(uploadDirectory, msgFileName);
                    if (ClientConfig.Instance.Logging)
                        CustomExceptionHandler.HandleException("Complete MSG path: " + msgPath);
                    if(ClientConfig.Instance.Logging)
                        CustomExceptionHandler.HandleException("about to save: " + m16Path);
                    // Existing files are left as they are, so queueing the same mail twice, which
                    // gives the same CRC id, does not rewrite them.
                    if (!File.Exists(m16Path))
                    {
                        var bestSenderEmailAddress = GetSenderEmailAddress(mailItem, emailDirection);

                        Email emailInfo = this._worker.GetEmailInformation(mailItem, emailDirection, processing, bestSenderEmailAddress);
                        if (ClientConfig.Instance.Logging)
                            CustomExceptionHandler.HandleException("Generated CBEmail from microsoft email object: ");

                        emailInfo.Serialize(m16Path);
                        if (ClientConfig.Instance.Logging)
                            CustomExceptionHandler.HandleException("Saved: " + m16Path);


                    }
                    else
                    {
                        if (ClientConfig.Instance.Logging)
                            CustomExceptionHandler.HandleException("Did not create M16 file because file at specified location already exists: " + m16Path);
                    }
                    // The .msg copy is saved with Outlook's SaveAs in its own format, beside the
                    // data file and under the same id.
                    if (!File.Exists(msgPath))
                    {
                        if (ClientConfig.Instance.Logging)
                            CustomExceptionHandler.HandleException("about to save: " + msgPath);
                        mailItem.SaveAs(msgPath, OlSaveAsType.olMSG);
                        if (ClientConfig.Instance.Logging)
                            CustomExceptionHandler.HandleException("Just saved: " + msgPath);
                    }
                    else
                    {
                        if (ClientConfig.Instance.Logging)
                            CustomExceptionHandler.HandleException("Did not create MSG file because file at specified location already exists: " + msgPath);
                    }
                    // Clears any stale delete marker for the id, then marks the item with the id
                    // if it has not been uploaded yet.
                    RemoveDeleteMarkerFileWithId(crmEmailUniqueId);
                    SetCustomFieldsIfOfflineStatus(ref mailItem, crmEmailUniqueId);
                }
            }
            catch (Exception ex)
            {
                this.RenameFileAfterFailedUpload(string.Empty, mailItem, ex);
            }

        }

        /// <summary>
        /// Incoming mail uses the lower-cased sender address. Outgoing mail uses the current user's
        /// address entry, which is not lower-cased. When the result is empty, the recipients are
        /// scanned for the originator type, and the last match wins, trimmed and lower-cased.
        /// </summary>
        public string GetSenderEmailAddress(MailItem mailItem, EMailDirection emailDirection)
        {
            string senderEmailAddress = string.Empty;
            if (emailDirection == EMailDirection.Incoming)
                senderEmailAddress = mailItem.SenderEmailAddress.ToLower();
            else if (emailDirection == EMailDirection.Outgoing)
                senderEmailAddress = mailItem.Session.CurrentUser.AddressEntry.Address;

            if (senderEmailAddress.Length == 0)
            {
                foreach (Recipient recipObj in mailItem.Recipients)
                {
                    if (recipObj.Type == (int)OlMailRecipientType.olOriginator)
                    {
                        senderEmailAddress = recipObj.Address.Trim().ToLower();
                    }
                }
            }
            return senderEmailAddress;
        }

        /// <summary>
        /// Computes the queue id from two inputs. Incoming mail uses the sender and SentOn, and
        /// outgoing mail uses the To line without apostrophes and ReceivedTime. Outgoing mail with
        /// a null To, or any empty address, throws.
        /// </summary>
        private int GetCrcValue(MailItem mailItem, EMailDirection emailDirection)
        {
            if (ClientConfig.Instance.Logging)
                CustomExceptionHandler.HandleException("Generate CRC value");
            int mesaFlag = 0;
            string emailSearch = string.Empty;
            string sndrEmailAddr = string.Empty;
            DateTime emailSearchTransmitDate = DateTime.MinValue;

            if (emailDirection == EMailDirection.Incoming)
            {
                sndrEmailAddr = mailItem.SenderEmailAddress;
                emailSearchTransmitDate = mailItem.SentOn;
            }
            else if (emailDirection == EMailDirection.Outgoing && mailItem.To != null)
            {
                sndrEmailAddr = mailItem.To.Replace("'", String.Empty);
                emailSearchTransmitDate = mailItem.ReceivedTime;
            }

            // The date and time follow the current culture, so the same mail yields a different
            // search string under another culture. The string is never empty, so the check below
            // depends on the address and the configuration.
            emailSearch = String.Format("#{0} {1}#", emailSearchTransmitDate.ToShortDateString(), emailSearchTransmitDate.ToLongTimeString());
            if (currentConfiguration != null && !string.IsNullOrEmpty(sndrEmailAddr) && !string.IsNullOrEmpty(emailSearch))
            {
                if (!this._worker.GetCRC32(sndrEmailAddr, emailSearch, ref mesaFlag))
                    throw new Exception("A unique CRC value could not be created for a CRM email.");
            }
            else
            {
                throw new Exception("Could not obtain information needed to upload the e-mail to Torlaro.");
            }

            if (ClientConfig.Instance.Logging)
                CustomExceptionHandler.HandleException("Generated CRC value: " + mesaFlag);
            return mesaFlag;
        }

        public void UploadQueuedMessages(Guid uploadId)
        {
            UploadQueuedMessages(uploadId, AttachmentMethod.Automatic, null);
        }

        public void UploadQueuedMessages(Guid uploadId, AttachmentMethod attachmentMethod, NameGuidType objectToLinkTo)
        {
            UploadQueuedMessages(uploadId, attachmentMethod, objectToLinkTo, Guid.Empty, null, null);
        }
        /// <summary>
        /// Returns silently when logged out, disabled or offline, which leaves the files queued for
        /// a later call. Otherwise the work runs asynchronously on the uploader.
        /// </summary>
        public void UploadQueuedMessages(Guid uploadId, AttachmentMethod attachmentMethod, NameGuidType objectToLinkTo, Guid billingEntryGuid, Dictionary<string, object> fieldsToSave = null, long? parentItemId = null)
        {
            if (!_worker.LoggedIn) return;
            if (!currentConfiguration.EnabledAddIn) return;
            if (currentConfiguration.WorkOffline) return;
            _fileUploader.UploadAsync(uploadId, attachmentMethod, objectToLinkTo, billingEntryGuid, fieldsToSave, parentItemId);
        }

        /// <summary>
        /// The base directory, Guid.Empty, is never cleared through this method.
        /// </summary>
        public void ClearUploadQueue(Guid uploadId)
        {
            if (uploadId != Guid.Empty)
                _fileUploader.ClearTemporaryUploadDirectory(uploadId);
        }

        public string GetUploadDirectory(Guid uploadId)
        {
            return GetUploadDirectory(uploadId, true);
        }
        /// <summary>
        /// Guid.Empty maps to OfflineMailPath itself. Any other id maps to a subfolder named with
        /// the Guid's default hyphenated string, for example
        /// C:\q\1b4e28ba-2fa1-11d2-883f-0016d3cca427. Both overloads are called with ensureExists
        /// set to true.
        /// </summary>
        public string GetUploadDirectory(Guid uploadId, bool ensureExists)
        {
            if (ClientConfig.Instance.Logging)
                CustomExceptionHandler.HandleException("Generating Upload Directory with uploadID: " + uploadId);
            string uploadDirectory = string.Empty;
            if (uploadId != Guid.Empty)
                uploadDirectory = Path.Combine(currentConfiguration.OfflineMailPath, uploadId.ToString());
            else
                uploadDirectory = currentConfiguration.OfflineMailPath;
            if (ensureExists && !Directory.Exists(uploadDirectory))
            {
                Directory.CreateDirectory(uploadDirectory);
                if (ClientConfig.Instance.Logging)
                    CustomExceptionHandler.HandleException("path: " + uploadId + " Created");
            }

            return uploadDirectory;
        }

        #endregion
        /// <summary>
        /// Loads both items, writes each one's id into a field of the other, then saves the billing
        /// entry before the email. If the first save throws, the second is never attempted.
        /// </summary>
        public void LinkBillingEntryAndEmail(Guid billingEntryGuid, Guid emailGuid)
        {
            ItemsModel billingEntry = new ItemsModel();
            billingEntry.Initialize(_worker.MesaApiUi);
            billingEntry.GetDataWait(billingEntryGuid);
            billingEntry.SetValue(3297, emailGuid);

            ItemsModel email = new ItemsModel();
            email.Initialize(_worker.MesaApiUi);
            email.GetDataWait(emailGuid);
            email.SetValue(1632, billingEntryGuid);

            billingEntry.Save(new Dictionary<string, object>());
            email.Save(new Dictionary<string, object>());
        }

        /// <summary>
        /// When an inspector shows a mail with a To line, that raw To text is returned as the only
        /// entry, without the filtering of GetValidEmailAddresses. Otherwise the explorer selection
        /// goes through GetValidEmailAddresses without EntryID de-duplication.
        /// </summary>
        public List<string> SelectedMails(ThisAddIn outlookApplication)
        {
            MailItem openWindowMail = null;
            Inspector inspector = null;
            inspector = outlookApplication.Application.ActiveInspector();
            if (inspector != null)
            {
                openWindowMail = (MailItem)inspector.CurrentItem;
                if (openWindowMail != null && openWindowMail.To != null)
                {
                    return new List<string>() { openWindowMail.To };
                }
            }
            var selectedEmails = new List<cbMailItem>(outlookApplication.Application.ActiveExplorer().Selection.Count);
            foreach (object selectedItem in outlookApplication.Application.ActiveExplorer().Selection)
            {
                MailItem mailItem = selectedItem as MailItem;
                if (mailItem != null)
                {
                    MAPIFolder folder = outlookApplication.Application.ActiveExplorer().CurrentFolder;
                    if (folder != null)
                    {
                        EMailDirection emailDirection = EMailDirection.Incoming;
                        if (folder.Name == "Sent Items")
                            emailDirection = EMailDirection.Outgoing;

                        EMailDirection mailItemDirection = emailDirection;
                        // Only incoming items with an empty ReceivedByName are flipped to
                        // outgoing. Items in a folder named "Sent Items" are already outgoing.
                        if (emailDirection == EMailDirection.Incoming && string.IsNullOrEmpty(mailItem.ReceivedByName))
                            mailItemDirection = EMailDirection.Outgoing;
                        else
                            mailItemDirection = emailDirection;

                        selectedEmails.Add(new cbMailItem(mailItem, mailItemDirection));
                    }
                }
            }
            return GetValidEmailAddresses(selectedEmails);
        }

        #region Billing Code handling
        /// <summary>
        /// Reads the price field of the product with the given id as display text. Text that does
        /// not parse gives 0.
        /// </summary>
        public decimal GetBillingCodePrice(string productID)
        {
            Guid prodId = MesaUtilsBase.ParseGuid(productID);

            string displayValue = MesaUtilsBase.ParseString(_requestManager.GetFieldValue(prodId, ProductFields.ObjectType, ProductFields.Price));

            return MesaUtilsBase.ParseDecimal(displayValue, decimal.Zero);

        }

        public List<CBKeyValueDescription> CBGetBillingCodes()
        {
            return CBGetBillingCodes(-1);
        }
        /// <summary>
        /// Builds a list that always starts with a "Select..." entry with an empty key. A failure
        /// or a missing login shows a message and returns the entries gathered so far, which is at
        /// least that placeholder.
        /// </summary>
        public List<CBKeyValueDescription> CBGetBillingCodes(int subType)
        {
            List<CBKeyValueDescription> products = new List<CBKeyValueDescription>();
            products.Add(new CBKeyValueDescription("", "Select...", ""));

            if (LoggedIn())
            {
                try
                {
                    // The parameterless overload passes -1 as the sub-type. The filter result then
                    // fixes how many rows the list request fetches.
                    FilterResult filterResult = MesaApi.OutlookRequestManager.Instance.FilterItemList((int)MesaUtilities.ObjectTypes.BillingCode, -1, -1, Guid.Empty, subType, 0, null, -1, "", false);


                    if (filterResult.RowCount > 0)
                    {
                        ObjectListRequest listRequest = new ObjectListRequest();
                        listRequest.ObjectType = (int)MesaUtilities.ObjectTypes.BillingCode;
                        listRequest.ResultsId = filterResult.ResultsId;
                        // Fetches every filtered row in a single page starting at index 1, so no
                        // paging loop is needed.
                        listRequest.PageSize = filterResult.RowCount;
                        listRequest.StartIndex = 1;
                        listRequest.Fields = new List<int>() { 1211, 3103, 3102 };
                        listRequest.PropertyFields = new List<MesaUtilities.ObjectField>() { MesaUtilities.ObjectField.ProductType };

                        var listResult = MesaApi.OutlookRequestManager.Instance.ObjectListRequest(listRequest);
                        if (listResult != null && !MesaUtilsBase.CollectionIsNullOrEmpty(listResult.Objects))
                        {
                            ProductModel product;
                            foreach (BasicObject item in listResult.Objects)
                            {
                                product = GetProduct(item);
                                // Products with type 2 are left out. A type that does not parse
                                // becomes -1 and is kept.
                                if (product != null && product.ProductType != 2)
                                {
                                    products.Add(new CBKeyValueDescription {Key = product.ObjectId.ToString(), Value = product.Name, Description = product.Description});
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ShowErrMsg("Unable to delete an email marker file.\r\n\r\nReason: " + ex.Message);
                }
            }
            else
            {
                ShowErrMsg("Unable to retrieve Billing Codes. User not logged in");
            }

            return products;
        }
        /// <summary>
        /// Maps a list row to a ProductModel. An unparsable type gives -1, an unparsable price
        /// gives 0, and an unparsable taxable flag gives false.
        /// </summary>
        private static ProductModel GetProduct(BasicObject productData)
        {
            if (productData != null)
            {
                return new ProductModel()
                {
                    ProductType = MesaUtilsBase.ParseInteger(productData.GetDataValue((int)ObjectField.ProductType), -1),
                    Description = productData.GetDisplayValue((int)ObjectField.Description),
                    IsTaxable = MesaUtilsBase.ParseBoolean(productData.GetDisplayValue((int)ObjectField.Taxable), false),
                    Name = productData.Name,
                    ObjectId = productData.ObjectId,
                    Price = MesaUtilsBase.ParseDecimal(productData.GetDisplayValue((int)ObjectField.Price), decimal.Zero)
                };
            }
            return null;
        }
        #endregion


        #region Support for LandingPage
        /// <summary>
        /// Returns attachable entries for the addresses, sorted by link level and then by name. For
        /// example, (2,B), (1,Z), (1,A) become A, Z, B, and with links excluded only A and Z
        /// remain.
        /// </summary>
        public List<Attachable> GetAttachables(List<string> emailAddresses, List<int> linkedTypes)
        {
            List<Attachable> attachables = new List<Attachable>();
            Attachable attachable = null;
            List<LinkedObject> linkedObjects = this._worker.MesaApiUi.EmailAddressGetAllLinkedItems(emailAddresses, linkedTypes);
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(linkedObjects))
            {
                linkedObjects.Sort(delegate(LinkedObject p1, LinkedObject p2) { return (p1.LinkedLevel.CompareTo(p2.LinkedLevel) == 0) ? p1.Name.CompareTo(p2.Name) : p1.LinkedLevel.CompareTo(p2.LinkedLevel); });
                // Only the registry text "true", in any case, includes deeper link levels. Any
                // other value, or none, keeps level 1 only.
                string strIncludeLinks = _requestManager.GetServerRegistryValue("OLAddin", "IncludeLinkedObjects", "");
                bool includeLinks = false;
                if (!string.IsNullOrEmpty(strIncludeLinks))
                {
                    includeLinks = strIncludeLinks.ToLower() == "true" ? true : false;
                }

                LinkedObject item;
                for (int i = 0; i < linkedObjects.Count; i++)
                {
                    item = linkedObjects[i];
                    //If include links is false and the object if linkedlevel 1 then we add he linked item if not linkedLevel =1...add it any way
                    if (includeLinks || (!includeLinks && item.LinkedLevel == 1))
                    {
                        attachable = new Attachable();
                        attachable.Id = item.ObjectId;
                        attachable.Name = item.Name;
                        attachable.AdditionalInfo = string.Empty;
                        // The schema is requested once per item. Only the first returned entry's
                        // singular name is used.
                        SchemaObject[] objects = _requestManager.GetObjectTypeList(true, new int[] { item.ObjectType });
                        if (objects != null)
                        {
                            attachable.ObjectName = objects[0].SingularName;
                        }
                        attachable.ObjectType = item.ObjectType;
                        attachable.BeginGroup = false;
                        attachable.LinkedLevel = item.LinkedLevel;
                        attachables.Add(attachable);
                    }
                }
            }

            return attachables;
        }

        /// <summary>
        /// Keeps only linked objects of the billable type. BillableType is set by a successful
        /// Login, and while it is null any returned object makes the Id access throw.
        /// </summary>
        public List<NameGuidType> GetLinkedObjectList(List<string> emails, List<int> linkedTypes)
        {
            List<NameGuidType> linkableObjects = new List<NameGuidType>();
            List<LinkedObject> linkedObjects = _worker.MesaApiUi.EmailAddressGetAllLinkedItems(emails, linkedTypes);
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(linkedObjects))
            {
                LinkedObject linkedObject;
                for (int index = 0; index < linkedObjects.Count; index++)
                {
                    linkedObject = linkedObjects[index];
                    if (linkedObject.ObjectType == this.BillableType.Id)
                    {
                        linkableObjects.Add(new NameGuidType() { GuidId = linkedObject.ObjectId, Name = linkedObject.Name, Type = linkedObject.ObjectType });
                    }
                }
            }

            return linkableObjects;
        }

        #endregion

        #region Support for Landing Page
        /// <summary>
        /// Each call creates its own tray icon, and CBBalloonTipClosed disposes it once its balloon
        /// closes.
        /// </summary>
        public void CBShowNotification(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon, Icon trayIcon)
        {
            NotifyIcon notification = new NotifyIcon();
            notification.Visible = true;
            notification.Icon = trayIcon;
            notification.ShowBalloonTip(timeout, tipTitle, tipText, tipIcon);
            notification.BalloonTipClosed += CBBalloonTipClosed;
        }
        private void CBBalloonTipClosed(object sender, EventArgs e)
        {
            NotifyIcon icon = sender as NotifyIcon;
            icon.Dispose();
        }

        /// <summary>
        /// Takes the first navigation-bar object type flagged billable and keeps only its id. When
        /// no tab is billable, or the id is not positive, BillableType becomes null.
        /// </summary>
        private void SetBillableType()
        {
            SchemaObject tmpEl = null;
            int billableObjectType = 0;
            List<CBTabBarOption> objectList = _requestManager.GetNavigationBar().ObjectTypes;
            foreach (CBTabBarOption tabBar in objectList)
            {
                if (tabBar.IsBillable)
                {
                    billableObjectType = tabBar.ObjectType;
                    break;
                }
            }
            if (billableObjectType > 0)
            {
                tmpEl = new SchemaObject();
                tmpEl.Id = billableObjectType;
                _BillableType = tmpEl;
                return;
            }
            this._BillableType = tmpEl;
        }
        #endregion
    }
}
