using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using Mesa;
using Mesa.Config;
using MesaUtilities;
using Microsoft.Office.Interop.Outlook;
using Exception = System.Exception;

namespace DormeNo
{
    /// <summary>
    /// The add-in's running configuration: the per-user settings of OutlookConfig, the connection
    /// taken from the client configuration (last Outlook server and its stored login), the exclude
    /// list, the offline mail folder and the helper that does the server work. The per-mail
    /// choices (upload processing, billing after send) are kept on the mail items themselves.
    /// </summary>
    public class MesaConfiguration
    {
        private readonly OutlookConfig _settings;
        private readonly ThisAddIn _addIn;
        private readonly MesaHelper _crmHelp;

        /// <summary>
        /// Folders whose mail is never scanned or given the add-in's fields.
        /// </summary>
        private static readonly string[] FoldersExcludedFromScan = { "Deleted Items", "Drafts", "Outbox", "Junk E-mail" };

        public MesaConfiguration(ThisAddIn addIn)
        {
            _addIn = addIn;
            _settings = OutlookConfig.Load();
            hshTblExcludeList = new Hashtable(20);

            ConnectionAvailableServer = ClientConfig.Instance.LastOutlookServer ?? string.Empty;
            SavePasswordAfterLogin = ClientConfig.Instance.SavePassword;
            CbServerInfo server = ClientConfig.Instance.GetServerByName(ConnectionAvailableServer);
            ConnectionLoginName = server != null ? server.UserName : string.Empty;
            ConnectionLoginPwd = server != null ? server.Password : string.Empty;

            OfflineMailPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Torlaro"), "OfflineMail") + Path.DirectorySeparatorChar;
            if (!Directory.Exists(OfflineMailPath))
                Directory.CreateDirectory(OfflineMailPath);

            // The helper reads the connection values above when it is made.
            _crmHelp = new MesaHelper(this, addIn);
        }

        public MesaHelper CrmHelp { get { return _crmHelp; } }

        /// <summary>
        /// Excluded e-mail addresses (key) and their ExcludeItem (value).
        /// </summary>
        public Hashtable hshTblExcludeList { get; set; }

        /// <summary>
        /// Set when the server could not be reached, so automatic filing stops until the next login.
        /// </summary>
        public bool AutoAttachDisabled { get; set; }

        public string ConnectionAvailableServer { get; set; }
        public string ConnectionLoginName { get; set; }
        public string ConnectionLoginPwd { get; set; }
        public bool SavePasswordAfterLogin { get; set; }

        /// <summary>
        /// Ends with a directory separator, so a file name can be appended to it directly.
        /// </summary>
        public string OfflineMailPath { get; private set; }

        public bool EnabledAddIn { get { return _settings.EnabledAddIn; } set { _settings.EnabledAddIn = value; } }
        public bool AutoLogin { get { return _settings.AutoLogin; } set { _settings.AutoLogin = value; } }
        public bool WorkOffline { get { return _settings.WorkOffline; } set { _settings.WorkOffline = value; } }
        public bool AutoAttachIncoming { get { return _settings.AutoAttachIncoming; } set { _settings.AutoAttachIncoming = value; } }
        public bool AutoAttachIncomingCC { get { return _settings.AutoAttachIncomingCC; } set { _settings.AutoAttachIncomingCC = value; } }
        public bool AutoAttachOutgoing { get { return _settings.AutoAttachOutgoing; } set { _settings.AutoAttachOutgoing = value; } }
        public bool AutoAttachOutgoingCC { get { return _settings.AutoAttachOutgoingCC; } set { _settings.AutoAttachOutgoingCC = value; } }
        public bool AutoAttachOutgoingBCC { get { return _settings.AutoAttachOutgoingBCC; } set { _settings.AutoAttachOutgoingBCC = value; } }

        public void SaveSettings()
        {
            _settings.Save();
        }

        /// <summary>
        /// Writes the exclude list in the form the server returns it
        /// (&lt;excludes&gt;&lt;exclude desc="" email=""/&gt;...) and saves it for the user.
        /// </summary>
        public void SaveExcludeList()
        {
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("excludes");
                foreach (DictionaryEntry entry in hshTblExcludeList)
                {
                    ExcludeItem item = entry.Value as ExcludeItem;
                    if (item == null)
                        continue;
                    writer.WriteStartElement("exclude");
                    writer.WriteAttributeString("desc", item.Desc);
                    writer.WriteAttributeString("email", item.Email);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            _crmHelp.SaveExcludeList(xml.ToString());
        }

        public void ShowErrMsg(string msg)
        {
            _crmHelp.ShowErrMsg(msg);
        }

        public BulkItemProcessing GetEmailProcessing(MailItem mailItem)
        {
            return (BulkItemProcessing)mailItem.GetUserPropertyInt(OutlookUtils.CBUserProperties.EmailProcessing);
        }

        public void SetEmailProcessing(ref MailItem mailItem, BulkItemProcessing processing)
        {
            mailItem.SetUserProperty(OutlookUtils.CBUserProperties.EmailProcessing, (int)processing);
        }

        public BillingProcessing GetBillingProcessing(MailItem mailItem)
        {
            return (BillingProcessing)mailItem.GetUserPropertyInt(OutlookUtils.CBUserProperties.BillingProcessing);
        }

        /// <summary>
        /// False when the mail holds no billing choice of its own.
        /// </summary>
        public bool TryGetBillingProcessing(MailItem mailItem, out BillingProcessing processing)
        {
            int value;
            bool stored = mailItem.TryGetUserPropertyInt(OutlookUtils.CBUserProperties.BillingProcessing, out value);
            processing = (BillingProcessing)value;
            return stored;
        }

        public void SetBillingProcessing(ref MailItem mailItem, BillingProcessing processing)
        {
            mailItem.SetUserProperty(OutlookUtils.CBUserProperties.BillingProcessing, (int)processing);
        }

        /// <summary>
        /// True once the mail has been queued or filed (it carries the add-in's flag).
        /// </summary>
        public bool MesaFlagExists(MailItem mailItem)
        {
            return mailItem.UserPropertyExists(OutlookUtils.CBUserProperties.Flag);
        }

        public bool ExcludedFolderFromScan(string folderName)
        {
            return Array.IndexOf(FoldersExcludedFromScan, folderName) >= 0;
        }

        /// <summary>
        /// Finds the Outlook mail with the given EntryID; false when there is none.
        /// </summary>
        public bool GetEmailItemWithOutlookId(string entryId, ref MailItem mailItem)
        {
            mailItem = null;
            if (string.IsNullOrEmpty(entryId) || _addIn == null)
                return false;
            try
            {
                mailItem = _addIn.Application.Session.GetItemFromID(entryId, Type.Missing) as MailItem;
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Outlook reports an unknown EntryID by throwing.
            }
            return mailItem != null;
        }
    }
}
