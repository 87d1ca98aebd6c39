using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using System.IO;


namespace MesaUtilities
{
    /*******************************************************************
     * The Email class contains email info for CB, such as sender,
     * recipients, subject, time, etc.  Currently, the object is being 
     * serialized to an xml file when a user receives emails in Outlook.
     * If the object changes in the future, there may be a conversion 
     * problem when the client loads an existing object (the Deserialize
     * currently handles legacy 6.7 files).  Since the new confirm email
     * process (email address abposts) uses the objects and also uploads
     * it to CB in the API (InsertPacketEmail), a new properties that
     * affects the email processing will cause issues with the server
     * since the Web API will need to accept the object too.  The API 
     * will ignore extra properties that are on the email object, but
     * will error out if there is a datatype mismatch between the Web API
     * object and what the client is sending.
     *
     * Multilocation updates potentially effect this object since DateTimes
     * are very time zone sensitive.  This object expects DateTime values
     * to be in UTC since that is the default time zone for .net objects.
     * The following properties are in UTC:
     *   - CreationTime
     *   - LastModificationTime
     *   - ReceivedTime
     *   - SentOn
     * 
     ********************************************************************/
    [Serializable]
    public class Email
    {
        /// <summary>
        /// Dates after this cap are treated as invalid by VerifyOutlookDate and replaced with
        /// DateTime.MinValue, so a stored value is never later than 1 Jan 4500.
        /// </summary>
        private readonly DateTime TOOLARGE = new DateTime(4500, 1, 1);

        // *** local variables ***
        private BulkItemProcessing _emailProcessing;
        private EMailDirection _eMailDirection;
        private string _conversationTopic = string.Empty;
        private bool _autoForwarded = false;
        private DateTime _creationTime = DateTime.MinValue;
        private string _outlookEntryID = string.Empty;
        private bool _hasCoversheet = false;
        private MailImportance _importance = MailImportance.Normal;
        private int _internetCodePage = -1;
        private bool _isMSG = false;
        private bool _isIPFax = false;
        private DateTime _lastModificationTime = DateTime.MinValue;
        private DateTime _receivedTime = DateTime.MinValue;
        private DateTime _sentOn = DateTime.MinValue;
        private EmailRecipient _sender = null;
        private string _senderEMailType = string.Empty;
        private MailSensitivity _sensitivity;
        private long _size = 0;
        private string _subject = string.Empty;
        private MailBodyFormat _bodyFormat;
        private RecipientCollection _recipients = new RecipientCollection();
        private string _bodyPlainText = string.Empty;
        private string _bodyHtml = string.Empty;
        private List<EmailAttachmentInfo> _attachments = new List<EmailAttachmentInfo>();


        // *** properties ***
        /// <summary>
        /// Represents the email in template_mail
        /// </summary>
        public string ObjectId { get; set; }

        public BulkItemProcessing EmailProcessing
        {
            get { return _emailProcessing; }
            set { _emailProcessing = value; }
        }

        public EMailDirection EMailDirection
        {
            get { return _eMailDirection; }
            set { _eMailDirection = value; }
        }

        /// <summary>
        /// Email was auto-forwarded by another mail server.
        /// </summary>
        public bool AutoForwarded
        {
            get { return _autoForwarded; }
            set { _autoForwarded = value; }
        }

        public string ConversationTopic
        {
            get { return _conversationTopic; }
            set { _conversationTopic = value; }
        }

        /// <summary>
        /// UTC
        /// </summary>
        public DateTime CreationTime
        {
            get { return _creationTime; }
            // The setter runs VerifyOutlookDate, so an out-of-range date is stored as
            // DateTime.MinValue instead of raising an error.
            set { _creationTime = VerifyOutlookDate(value); }
        }

        public string OutlookEntryID
        {
            get { return _outlookEntryID; }
            set { _outlookEntryID = value; }
        }

        /// <summary>
        /// Require confirmation coversheet to be displayed.
        /// </summary>
        public bool HasCoversheet
        {
            get { return _hasCoversheet; }
            set { _hasCoversheet = value; }
        }

        public MailImportance Importance
        {
            get { return _importance; }
            set { _importance = value; }
        }

        public int InternetCodePage
        {
            get { return _internetCodePage; }
            set { _internetCodePage = value; }
        }

        public bool IsMSG
        {
            get { return _isMSG; }
            set { _isMSG = value; }
        }

        public bool IsIPFax
        {
            get { return _isIPFax; }
            set { _isIPFax = value; }
        }

        /// <summary>
        /// UTC
        /// </summary>
        public DateTime LastModificationTime
        {
            get { return _lastModificationTime; }
            set { _lastModificationTime = VerifyOutlookDate(value); }
        }

        /// <summary>
        /// UTC
        /// </summary>
        public DateTime ReceivedTime
        {
            get { return _receivedTime; }
            set { _receivedTime = VerifyOutlookDate(value); }
        }

        /// <summary>
        /// UTC
        /// </summary>
        public DateTime SentOn
        {
            get { return _sentOn; }
            set { _sentOn = VerifyOutlookDate(value); }
        }

        public EmailRecipient Sender
        {
            get
            {
                // The sender is created on first read, so callers never see null here even when
                // the sender was set to null.
                if (_sender == null) _sender = new EmailRecipient();
                return _sender;
            }
            set { _sender = value; }
        }

        public string SenderEMailType
        {
            get { return _senderEMailType; }
            set { _senderEMailType = value; }
        }

        public MailSensitivity Sensitivity
        {
            get { return _sensitivity; }
            set { _sensitivity = value; }
        }

        public long Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        /// <summary>
        /// There was an error processing this message.
        /// </summary>
        public bool Error { get; set; }

        public string ErrorMessage { get; set; }


        // *** message part properties ***

        public MailBodyFormat BodyFormat
        {
            get { return _bodyFormat; }
            set { _bodyFormat = value; }
        }

        public RecipientCollection Recipients
        {
            get { return _recipients; }
            set
            {
                // Setting null empties the existing collection instead of storing null, so
                // Recipients is never null.
                if (value != null)
                    _recipients = value;
                else
                    _recipients.Clear();
            }
        }

        public string BodyPlainText
        {
            get { return _bodyPlainText; }
            set { _bodyPlainText = value; }
        }


        public string BodyHtml
        {
            get { return _bodyHtml; }
            set { _bodyHtml = value; }
        }

        public List<EmailAttachmentInfo> Attachments
        {
            get { return _attachments; }
            set
            {
                // Setting null empties the existing list instead of storing null, so Attachments
                // is never null.
                if (value != null)
                    _attachments = value;
                else
                    _attachments.Clear();
            }
        }

        // ******** METHODS *********

        public Email()
        {
        }

        /// <summary>
        /// A null message leaves every field at its default; a non-null one is always treated as an
        /// outgoing, normally processed email.
        /// </summary>
        public Email(CBMail mailMessage)
        {
            if (mailMessage != null)
            {
                _emailProcessing = BulkItemProcessing.Normal;
                _eMailDirection = MesaUtilities.EMailDirection.Outgoing;
                _sender = new EmailRecipient(mailMessage.Sender);
                _subject = mailMessage.Subject;
                // The recipient collection is shared with the message, not copied, so later
                // changes to either are seen by both.
                _recipients = mailMessage.Recipients;

                if (mailMessage.IsBodyHtml)
                {
                    _bodyFormat = MailBodyFormat.HTML;
                    _bodyHtml = mailMessage.Body;
                }
                else
                {
                    _bodyFormat = MailBodyFormat.Plain;
                    _bodyPlainText = mailMessage.Body;
                }
            }
        }

        /// <summary>
        /// DateTime.MinValue counts as "no date" and is passed through; any other value later than
        /// TOOLARGE becomes MinValue.
        /// </summary>
        private DateTime VerifyOutlookDate(DateTime dateToVerify)
        {
            if (dateToVerify != DateTime.MinValue && dateToVerify > TOOLARGE)
            {
                // Date is too large.
                return DateTime.MinValue;
            }
            else
            {
                return dateToVerify;
            }
        }

        /// <summary>
        /// Reutrns the attachment at the given index.
        /// </summary>
        /// <param name="index">0-based by default. This is index of iteration of the Attachment collection.</param>
        /// <returns>Attachment. This is probably not the ID of the attachment.</returns>
        public EmailAttachmentInfo GetAttachmentByIndex(int index)
        {
            // This matches on the attachment's Index property, not its position in the list, so
            // the result can differ from _attachments[index].
            foreach (EmailAttachmentInfo attachment in _attachments)
            {
                if (attachment.Index == index)
                {
                    return attachment;
                }
            }
            return null;
        }

        public EmailAttachmentInfo GetAttachmentByFileName(string fileName)
        {
            foreach (EmailAttachmentInfo attachment in _attachments)
            {
                if (MesaUtilsBase.StringsAreEqual(fileName, attachment.FileName))
                {
                    return attachment;
                }
            }
            return null;
        }

        /// <summary>
        /// Lookup falls back in order: exact CID match, then an index parsed from a "_n_" CID, then
        /// a file name taken from before the '@'. The first step that finds a candidate decides the
        /// result, even if that result is null.
        /// </summary>
        public EmailAttachmentInfo GetAttachmentByCID(string CID)
        {
            for (int ctr = 0; ctr < _attachments.Count; ctr++)
            {
                EmailAttachmentInfo attachment = _attachments[ctr];
                if (MesaUtilsBase.StringsAreEqual(CID, attachment.CID))
                {
                    return attachment;
                }
            }

            int index = GetAttachmentIndexFromCID(CID);
            // A parsed index returns straight away, even if no attachment has that index, so the
            // file-name fallback is skipped.
            if (index >= 0)
            {
                return GetAttachmentByIndex(index);
            }

            string fileName = GetFileNameFromCID(CID);
            if (!string.IsNullOrEmpty(fileName))
            {
                return GetAttachmentByFileName(fileName);
            }
            
            return null;
        }

        /// <summary>
        /// The whole source is lower-cased, so the CID returned is lower case; "cid:Image1@X" gives
        /// "image1@x". A source without the "cid:" prefix gives an empty string.
        /// </summary>
        public static string GetCIDFromSource(string imageSource)
        {
            if (!string.IsNullOrEmpty(imageSource))
            {
                string cid = "cid:";
                string lowerSource = imageSource.ToLower();
                if (lowerSource.StartsWith(cid))
                {
                    return lowerSource.Substring(cid.Length);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Parses the CID property (which contains the attachment Index value) from the CID.
        /// </summary>
        /// <param name="CID"></param>
        /// <returns></returns>
        private static int GetAttachmentIndexFromCID(string CID)
        {
            // Only a CID shaped like "_12_..." yields a number; "_12_abc" gives 12. A missing
            // second underscore, "__", or text that does not parse gives -1.
            if (!string.IsNullOrEmpty(CID))
            {
                if (CID.StartsWith("_"))
                {
                    int startIndex = 1;
                    int nextUnderline = CID.IndexOf('_', startIndex);
                    if (nextUnderline > startIndex)
                    {
                        return
                            MesaUtilsBase.ParseInteger(CID.Substring(startIndex, nextUnderline - startIndex), -1);
                    }
                }
            }
            return -1;
        }

        // CID should be image001.png@... but can have an underline instead of the period
        private static string GetFileNameFromCID(string CID)
        {
            // "image001.png@01D2" gives "image001.png"; a CID with no '@' gives an empty string.
            if (!string.IsNullOrEmpty(CID))
            {
                int atIndex = CID.IndexOf('@');
                if (atIndex >= 0)
                {
                    return CID.Substring(0, atIndex);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds an email info object for the ABPOST XML file.
        /// </summary>
        /// <returns></returns>
        public CBEmailInfo GetEmailInfo(Guid emailId)
        {
            // Recipients are sorted into To, CC and BCC arrays; a group with no recipients leaves
            // that array unset, and the same goes for Attachments.
            var info = new CBEmailInfo();
            info.EmailId = emailId.ToString();
            info.Direction = this.EMailDirection.ToString();
            info.CreationDateTime = DateMethods.ToIsoString(this.CreationTime);
            info.Subject = this.Subject;
            info.Sender = GetAddress(this.Sender);
            List<CBEmailAddress> toRecipients = new List<CBEmailAddress>();
            List<CBEmailAddress> ccRecipients = new List<CBEmailAddress>();
            List<CBEmailAddress> bccRecipients = new List<CBEmailAddress>();
            List<CBEmailAddress> recipientList = null;            
            for(int ctr = 0; ctr < this.Recipients.Count; ctr++)
            {
                EmailRecipient recipient = this.Recipients[ctr];
                switch(recipient.Type)
                {
                    case RecipientType.To:
                        recipientList = toRecipients;
                        break;
                    case RecipientType.Cc:
                        recipientList = ccRecipients;
                        break;
                    case RecipientType.Bcc:
                        recipientList = bccRecipients;
                        break;
                    default:
                        break;
                }
                // recipientList is kept from the previous loop pass when a type matches no case,
                // so such a recipient goes into the prior group; a first recipient of that kind
                // throws, because the list is still null.
                recipientList.Add(GetAddress(recipient));
            }

            if(toRecipients.Count > 0)
            {
                info.To = toRecipients.ToArray();
            }
            if(ccRecipients.Count > 0)
            {
                info.CC = ccRecipients.ToArray();
            }
            if(bccRecipients.Count > 0)
            {
                info.BCC = bccRecipients.ToArray();
            }
            if(this.Attachments.Count > 0)
            {
                info.Attachments = new CBEmailAttachmentInfo[this.Attachments.Count];
                for(int ctr = 0; ctr < this.Attachments.Count; ctr++)
                {
                    info.Attachments[ctr] = this.Attachments[ctr].GetAttachmentInfo();
                }
            }

            return info;
        }

        private CBEmailAddress GetAddress(EmailRecipient recipient)
        {
            var address = new CBEmailAddress();
            address.DisplayName = recipient.Name;
            address.EmailAddress = recipient.Address;
            return address;
        }


        // ****** DESERIALIZE/SERIALIZE METHODS *******
        // These methods are used by the email processing module to convert the
        // *.msg file that Outlook creates into a new Email object.  The 
        // Outlook VBA code cannot serialize the .Net Email object so it was
        // decided to save out the Email object to an XML file instead of 
        // trying to save in the *.msg Outlook file format (MAPI).  The extended
        // info that's needed for CB is generally lost when going from Outlook
        // to .Net with a serialized XML file as the interface between the two.
        // We now serialize the .Net Email object, wich is shared with 
        // Express Classic, and deserialize it in this module.
        private static XmlSerializer _emailSerializer = new XmlSerializer(typeof(Email));

        /// <summary>
        /// Any failure of the current XML format, or a missing file, falls through to the legacy
        /// parser, which can upgrade the file on disk.
        /// </summary>
        public static Email Deserialize(string filePath)
        {
            Email email = null;

            try
            {
                // NOTE: XmlTextReader did not serialize _bodyText, 6-5-2018.
                if (File.Exists(filePath))
                {
                    // The stream has to be closed before FromLegacyFile runs, because that parser
                    // rewrites the same path.
                    using (Stream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                    {
                        email = _emailSerializer.Deserialize(fs) as Email;
                    }
                }
            }
            catch
            {
                email = null;
            }

            if (email == null) // Empty or bad serialization, try legacy model
            {
                // When the file does not exist, this call throws from the legacy reader;
                // exceptions from here are not caught.
                email = FromLegacyFile(filePath);
            }
            return email;
        }

        public void Serialize(string filePath)
        {
            FileInfo file = new FileInfo(filePath);
            // Creates the parent folder so the writer does not fail on a new path; it does nothing
            // if the folder already exists.
            file.Directory.Create();

            // A null encoding makes the writer use UTF-8.
            using (XmlTextWriter writer = new XmlTextWriter(filePath, null))
            {
                writer.Formatting = Formatting.Indented;
                _emailSerializer.Serialize(writer, this);
            }
        }

        /// <summary>
        /// Parses the 6.7 email saved file into an email object.
        /// The user saves emails in 6.7 manually, so this parsing is is a band-aid for now.
        /// In the future, we may choose to import those mails into 7.0 directly.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static Email FromLegacyFile(string filePath)
        {
            // Sender is set explicitly so the legacy address and name fields have an object to
            // fill.
            Email email = new Email();
            email.Sender = new EmailRecipient();

            // Attachments inside the legacy file are written out to the same folder as the file
            // itself.
            string dir = Path.GetDirectoryName(filePath);

            // deserialize the XML file saved in the confirm archive folder
            using (XmlTextReader reader = new XmlTextReader(filePath))
            {

                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Element names are matched without regard to case. The misspelled
                        // "outllookentryid" is read the same as the correct spelling so files
                        // using either name still load.
                        switch(reader.Name.ToLower())
                        {
                            case "senderemailaddress":
                            case "from":
                                email.Sender.Address = reader.ReadString();
                                break;
                            case "sendername":
                                email.Sender.Name = reader.ReadString();
                                break;
                            case "subject":
                                email.Subject = reader.ReadString();
                                break;
                            case "creationtime":
                                email.CreationTime = MesaUtilsBase.ParseDate(reader.ReadString());
                                break;
                            case "lastmodificationtime":
                                {
                                    email.LastModificationTime = MesaUtilsBase.ParseDate(reader.ReadString());
                                    break;                                    
                                }
                            case "receivedtime":
                                {
                                    email.ReceivedTime = MesaUtilsBase.ParseDate(reader.ReadString());
                                    break;
                                }
                            case "date":
                            case "senton":
                                {
                                    email.SentOn = MesaUtilsBase.ParseDate(reader.ReadString());
                                    break;
                                }
                            case "bodytexthtml":
                                {
                                    email.BodyHtml = reader.ReadString();
                                    break;
                                }
                            case "bodytext":
                                {
                                    email.BodyPlainText = reader.ReadString();
                                    break;
                                }
                            case "autoforwarded":
                                {
                                    email.AutoForwarded = MesaUtilsBase.ParseBoolean(reader.ReadString(), false);
                                    break;
                                }
                            case "conversationtopic":
                                {
                                    email.ConversationTopic = reader.ReadString();
                                    break;
                                }
                            case "outllookentryid":
                            case "outlookentryid":
                                {
                                    email.OutlookEntryID = reader.ReadString();
                                    break;
                                }
                            case "senderemailtype":
                                {
                                    email.SenderEMailType = reader.ReadString();
                                    break;
                                }
                            case "hascoversheet":
                                {
                                    email.HasCoversheet = MesaUtilsBase.ParseBoolean(reader.ReadString(), false);
                                    break;
                                }
                            case "internetcodepage":
                                {
                                    email.InternetCodePage = MesaUtilsBase.ParseInteger(reader.ReadString(), -1);
                                    break;
                                }
                            case "size":
                                {
                                    email.Size = MesaUtilsBase.ParseInteger(reader.ReadString(), 0);
                                    break;
                                }
                            case "importance":
                            case "sensitivity":
                            case "bodyformat":
                            case "emailprocessing":
                            case "emaildirection":
                                {
                                    // The original element name is passed on; ProcessEnumerator
                                    // compares it through StringsAreEqual.
                                    ProcessEnumerator(reader.Name, reader.ReadString(), ref email);
                                    break;
                                }
                            case "recipient":
                                {
                                    email.Recipients.Add(GetRecipient(reader));
                                    break;
                                }
                            case "attachment":
                                {
                                    email.Attachments.Add(SaveAttachment(reader, dir));
                                    break;
                                }
                        }
                    }
                }
            }

            // email objects from legacy system are not datetime safe at all
            email.ToUtc();

            // must save the email now to upgrade the format automatically
            email.Serialize(filePath);

            return email;
        }

        /// <summary>
        /// Legacy values are Outlook enum names such as "olImportanceHigh". An unrecognized value
        /// leaves the property unchanged, and the last two fields fall back to Normal or Unknown.
        /// </summary>
        private static void ProcessEnumerator(string name, string value, ref Email email)
        {
            // Purpose: to convert the enumerator strings into a .Net enumerator on an email object.
            // Issue: If Outlook adds new enumerators in their Outlook object library, this class will need to be updated
            if (MesaUtilsBase.StringsAreEqual(name, "Importance"))
            {
                switch (value)
                {
                    case "olImportanceLow":
                        email.Importance = MailImportance.Low;
                        break;
                    case "olImportanceNormal":
                        email.Importance = MailImportance.Normal;
                        break;
                    case "olImportanceHigh":
                        email.Importance = MailImportance.High;
                        break;
                }
            }
            else if (MesaUtilsBase.StringsAreEqual(name, "Sensitivity"))
            {
                switch (value)
                {
                    case "olNormal":
                        email.Sensitivity = MailSensitivity.Normal;
                        break;
                    case "olPersonal":
                        email.Sensitivity = MailSensitivity.Personal;
                        break;
                    case "olPrivate":
                        email.Sensitivity = MailSensitivity.Private;
                        break;
                    case "olConfidential":
                        email.Sensitivity = MailSensitivity.Confidential;
                        break;
                }
            }
            else if (MesaUtilsBase.StringsAreEqual(name, "BodyFormat"))
            {
                switch (value)
                {
                    case "olFormatUnspecified":
                        email.BodyFormat = MailBodyFormat.Unspecified;
                        break;
                    case "olFormatPlain":
                        email.BodyFormat = MailBodyFormat.Plain;
                        break;
                    case "olFormatHTML":
                        email.BodyFormat = MailBodyFormat.HTML;
                        break;
                    case "olFormatRichText":
                        email.BodyFormat = MailBodyFormat.RichText;
                        break;
                }
            }
            else if (MesaUtilsBase.StringsAreEqual(name, "EmailProcessing"))
            {
                email.EmailProcessing = MesaUtilsBase.ParseEnumerator<BulkItemProcessing>(value, BulkItemProcessing.Normal);
            }
            else if (MesaUtilsBase.StringsAreEqual(name, "EmailDirection"))
            {
                email.EMailDirection = MesaUtilsBase.ParseEnumerator<EMailDirection>(value, MesaUtilities.EMailDirection.Unknown);
            }
        }

        /// <summary>
        /// Reads child elements until the closing Recipient tag. Unlike the main loop, these names
        /// are case-sensitive, and an unparseable Type defaults to To.
        /// </summary>
        private static EmailRecipient GetRecipient(XmlTextReader reader)
        {
            // NOTE: The 6.7 model may support PR_RECIPIENT_ENTRYID currently.
            EmailRecipient r = new EmailRecipient();
            while(reader.Read())
            {
                if(reader.NodeType == XmlNodeType.Element)
                {
                    switch(reader.Name)
                    {
                        case "Address":
                            {
                                r.Address = reader.ReadString();
                                break;
                            }
                        case "Name":
                            {
                                r.Name = reader.ReadString();
                                break;
                            }
                        case "Type":
                            {
                                r.Type = MesaUtilsBase.ParseEnumerator<RecipientType>(reader.ReadString(), RecipientType.To);
                                break;
                            }
                    }
                }
                // The closing tag is checked on every read, so the loop stops at the Recipient end
                // tag and the outer loop resumes after it.
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // NOTE: This condition only worked here. 6.3.2017.
                    if(MesaUtilsBase.StringsAreEqual(reader.Name, "Recipient"))
                    {
                        break;
                    }

                }
            }
            return r;
        }

        /// <summary>
        /// Collects attachment fields until the closing Attachment tag. "id" and "index" both set
        /// Index, and the AttachmentText payload is written to disk as it is reached.
        /// </summary>
        private static EmailAttachmentInfo SaveAttachment(XmlTextReader reader, string attachmentDirectory)
        {
            var attachment = new EmailAttachmentInfo();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name.ToLower())
                    {
                        case "displayname":
                            {
                                attachment.DisplayName = reader.ReadString();
                                break;
                            }
                        case "filename":
                            {
                                attachment.FileName = reader.ReadString();
                                break;
                            }
                        case "id":
                        case "index":
                            {
                                attachment.Index = MesaUtilsBase.ParseInteger(reader.ReadString(), -1);
                                break;
                            }
                        case "attachmenttext":
                            {
                                // write the attachment to the hard drive
                                SaveAttachmentToDisk(reader, attachment, attachmentDirectory);
                                break;
                            }
                    }
                }
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // NOTE: This condition only worked here. 6.3.2017.
                    if (MesaUtilsBase.StringsAreEqual(reader.Name, "Attachment"))
                    {
                        break;
                    }

                }
            }
            return attachment;
        }

        private static void SaveAttachmentToDisk(XmlTextReader reader, EmailAttachmentInfo attachmentInfo, string attachmentDirectory)
        {
            // write the attachment to the hard drive
            string filePath = string.Empty;
            try
            {
                if (!Directory.Exists(attachmentDirectory))
                {
                    // create the directory structure, if necessary
                    Directory.CreateDirectory(attachmentDirectory);
                }

                // The name comes only from Index, as in "3.ma16"; attachments with the same index,
                // including the default -1, overwrite each other's files.
                string uploadFileName = attachmentInfo.GetCbFileNameNew();
                filePath = Path.Combine(attachmentDirectory, uploadFileName);

                // read attachment blob and save to file on disk
                using (FileStream fs = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.Write))
                {
                    // Reads in 100000-byte chunks. A short read means the content is finished; for
                    // example, 250000 bytes takes 3 reads: 100000, 100000 and 50000.
                    int length = 100000;
                    int bytesRead = -1;
                    do
                    {
                        // reader.Value is null so .ReadBinHex isn't able to read data; ReadBase64 must be used
                        byte[] base64 = new byte[length];
                        bytesRead = reader.ReadBase64(base64, 0, length);
                        fs.Write(base64, 0, bytesRead);
                        // FileSize adds up the decoded byte count, not the size of the base64
                        // text.
                        attachmentInfo.FileSize += bytesRead;
                    } while (bytesRead >= length);
                }
            }
            catch
            {
                // could not save file, must have had an error - delete the file
                if (!string.IsNullOrEmpty(filePath) && File.Exists(filePath))
                {
                    // A failed write removes the partial file and marks ErrorSaving, while the
                    // attachment is still added to the email.
                    File.Delete(filePath);
                }
                attachmentInfo.ErrorSaving = true;
            }
        }

        // ********* DATE/TIME CONVERSION METHODS **********
        // UTC is used as the interface between Outlook and .Net, so serializing
        // the DateTime to XML always produced a local offset in the serialized
        // time.  Only one time zone can be represented in an email object.

        /// <summary>
        /// Converts the DateTime properties from local time to UTC.
        /// </summary>
        public void ToUtc()
        {
            // v7.0.1 convert datetime properties on the Email object to UTC
            if (_creationTime != DateTime.MinValue)
            {
                // ToUniversalTime treats Unspecified and Local values as local time; calling it
                // again on a Local value shifts it a second time.
                _creationTime = _creationTime.ToUniversalTime();
            }
            if (_lastModificationTime != DateTime.MinValue)
            {
                _lastModificationTime = _lastModificationTime.ToUniversalTime();
            }
            if (_receivedTime != DateTime.MinValue)
            {
                _receivedTime = _receivedTime.ToUniversalTime();
            }
            if (_sentOn != DateTime.MinValue)
            {
                _sentOn = _sentOn.ToUniversalTime();
            }
        }

        /// <summary>
        /// This is the inverse of ToUtc; MinValue dates stay unset.
        /// </summary>
        public void ToLocal()
        {
            // v7.0.1 convert datetime properties on the Email object from UTC to current time zone
            if (_creationTime != DateTime.MinValue)
            {
                _creationTime = _creationTime.ToLocalTime();
            }
            if (_lastModificationTime != DateTime.MinValue)
            {
                _lastModificationTime = _lastModificationTime.ToLocalTime();
            }
            if (_receivedTime != DateTime.MinValue)
            {
                _receivedTime = _receivedTime.ToLocalTime();
            }
            if (_sentOn != DateTime.MinValue)
            {
                _sentOn = _sentOn.ToLocalTime();
            }
        }
    }
}
