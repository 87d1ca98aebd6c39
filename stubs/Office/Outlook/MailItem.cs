// Stand-in for the Outlook host (Microsoft.Office.Interop.Outlook), written from the add-in's
// calls: mail and note items with their recipients, attachments and user properties, kept in
// memory. Sending files the item in Sent Items; no mail leaves the machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// A mail message. It gets its EntryID when it is first saved, sent, delivered or moved.
    /// </summary>
    public class MailItem : ItemEvents_10_Event
    {
        /// <summary>Outlook's date for "none", read from SentOn and ReceivedTime of an unsent item.</summary>
        private static readonly DateTime NoDate = new DateTime(4501, 1, 1);
        private Inspector inspector;
        private string htmlBody = string.Empty;
        private ItemEvents_10_CloseEventHandler close;

        internal MailItem(NameSpace session)
        {
            Session = session;
            Recipients = new Recipients();
            Attachments = new Attachments();
            UserProperties = new UserProperties();
            CreationTime = LastModificationTime = DateTime.Now;
            SentOn = ReceivedTime = NoDate;
            Subject = Body = SenderName = SenderEmailAddress = string.Empty;
            SenderEmailType = "SMTP";
            BodyFormat = OlBodyFormat.olFormatPlain;
            Importance = OlImportance.olImportanceNormal;
            Sensitivity = OlSensitivity.olNormal;
            InternetCodepage = 65001;
        }

        public event ItemEvents_10_OpenEventHandler Open;
        event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close { add { close += value; } remove { close -= value; } }

        public NameSpace Session { get; private set; }
        public object Parent { get; private set; }
        public string EntryID { get; private set; }
        public Recipients Recipients { get; private set; }
        public Attachments Attachments { get; private set; }
        public UserProperties UserProperties { get; private set; }

        public string Subject { get; set; }
        public string Body { get; set; }

        /// <summary>Setting an HTML body makes the item an HTML message.</summary>
        public string HTMLBody
        {
            get { return htmlBody; }
            set
            {
                htmlBody = value ?? string.Empty;
                BodyFormat = OlBodyFormat.olFormatHTML;
            }
        }

        public OlBodyFormat BodyFormat { get; set; }
        public OlImportance Importance { get; set; }
        public OlSensitivity Sensitivity { get; set; }

        /// <summary>The host sets the sender of a mail it delivers; Send sets the current user.</summary>
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderEmailType { get; set; }

        public bool Sent { get; private set; }
        public DateTime SentOn { get; set; }
        public DateTime ReceivedTime { get; private set; }
        public string ReceivedByName { get; private set; }
        public DateTime CreationTime { get; private set; }
        public DateTime LastModificationTime { get; private set; }
        public bool AutoForwarded { get; set; }
        public bool HasCoverSheet { get; set; }
        public bool IsIPFax { get; set; }
        public int InternetCodepage { get; set; }

        public string To { get { return Recipients.Text(OlMailRecipientType.olTo); } set { Recipients.SetText(OlMailRecipientType.olTo, value); } }
        public string CC { get { return Recipients.Text(OlMailRecipientType.olCC); } set { Recipients.SetText(OlMailRecipientType.olCC, value); } }
        public string BCC { get { return Recipients.Text(OlMailRecipientType.olBCC); } set { Recipients.SetText(OlMailRecipientType.olBCC, value); } }

        /// <summary>The subject without its reply and forward prefixes.</summary>
        public string ConversationTopic
        {
            get
            {
                string topic = Subject.Trim();
                while (topic.StartsWith("RE:", StringComparison.OrdinalIgnoreCase) || topic.StartsWith("FW:", StringComparison.OrdinalIgnoreCase))
                {
                    topic = topic.Substring(3).TrimStart();
                }
                return topic;
            }
        }

        public int Size
        {
            get { return Encoding.UTF8.GetByteCount(Subject + Body + htmlBody) + Attachments.Cast<Attachment>().Sum(a => a.Data.Length); }
        }

        /// <summary>The item's window; created on first use, shown by Display.</summary>
        public Inspector GetInspector
        {
            get { return inspector ?? (inspector = new Inspector(this)); }
        }

        /// <summary>
        /// An item not yet in a folder is saved in Drafts. An unsent item takes the time it is
        /// first stored as its ReceivedTime (the store's delivery time), as Outlook's drafts do.
        /// </summary>
        public void Save()
        {
            if (Parent == null)
            {
                Move(Session.GetDefaultFolder(OlDefaultFolders.olFolderDrafts));
            }
            LastModificationTime = DateTime.Now;
            if (!Sent && ReceivedTime == NoDate)
            {
                ReceivedTime = LastModificationTime;
            }
        }

        /// <summary>
        /// Writes the message as text: headers and body (the HTML body for olHTML). Outlook's own
        /// binary .msg format is not rebuilt, so olMSG writes the same text form.
        /// </summary>
        public void SaveAs(string Path, object Type = null)
        {
            if (Type is OlSaveAsType && (OlSaveAsType)Type == OlSaveAsType.olHTML)
            {
                File.WriteAllText(Path, htmlBody, Encoding.UTF8);
                return;
            }
            StringBuilder text = new StringBuilder();
            text.AppendLine("From: " + (SenderName.Length > 0 ? SenderName + " <" + SenderEmailAddress + ">" : SenderEmailAddress));
            text.AppendLine("To: " + To);
            if (CC.Length > 0)
            {
                text.AppendLine("Cc: " + CC);
            }
            text.AppendLine("Subject: " + Subject);
            text.AppendLine("Date: " + (Sent ? SentOn : LastModificationTime).ToUniversalTime().ToString("R"));
            foreach (Attachment attachment in Attachments)
            {
                text.AppendLine("Attachment: " + attachment.FileName);
            }
            text.AppendLine();
            text.Append(Body);
            File.WriteAllText(Path, text.ToString(), Encoding.UTF8);
        }

        /// <summary>
        /// Raises the item's Close event (a handler may cancel), saves when asked, and closes its window.
        /// </summary>
        public void Close(OlInspectorClose SaveMode)
        {
            bool cancel = false;
            if (close != null)
            {
                close(ref cancel);
            }
            if (cancel)
            {
                return;
            }
            if (SaveMode == OlInspectorClose.olSave)
            {
                Save();
            }
            CloseWindow();
        }

        /// <summary>
        /// Saves the item as Outlook does before sending, then raises Application.ItemSend (a
        /// handler may cancel); otherwise the item is sent by the current user, its window closes
        /// and it is filed in Sent Items.
        /// </summary>
        public void Send()
        {
            if (Sent)
            {
                throw new COMException("This item has already been sent.");
            }
            Save();
            if (!Session.Application.RaiseItemSend(this))
            {
                return;
            }
            SenderName = Session.CurrentUser.Name;
            SenderEmailAddress = Session.CurrentUser.Address;
            Sent = true;
            SentOn = ReceivedTime = DateTime.Now;
            CloseWindow();
            Move(Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail));
        }

        /// <summary>
        /// Opens the item's window: Inspectors raises NewInspector, then the item raises Open (a
        /// handler may cancel, which closes the window again).
        /// </summary>
        public void Display(object Modal = null)
        {
            Inspectors inspectors = Session.Application.Inspectors;
            if (inspectors.Cast<Inspector>().Contains(GetInspector))
            {
                return;
            }
            inspectors.Open(GetInspector);
            bool cancel = false;
            if (Open != null)
            {
                Open(ref cancel);
            }
            if (cancel)
            {
                CloseWindow();
            }
        }

        public MailItem Move(MAPIFolder DestFldr)
        {
            MAPIFolder from = Parent as MAPIFolder;
            if (from != null)
            {
                from.Items.Take(this);
            }
            DestFldr.Items.Put(this);
            Parent = DestFldr;
            if (EntryID == null)
            {
                EntryID = NameSpace.NewEntryID();
            }
            return this;
        }

        internal void Receive(string receivedByName)
        {
            Sent = true;
            ReceivedByName = receivedByName;
            ReceivedTime = DateTime.Now;
            if (SentOn == NoDate)
            {
                SentOn = ReceivedTime;
            }
        }

        private void CloseWindow()
        {
            if (inspector != null)
            {
                Session.Application.Inspectors.Close(inspector);
                inspector = null;
            }
        }
    }

    /// <summary>
    /// A note; the add-in only tells it apart from mail.
    /// </summary>
    public class NoteItem
    {
        internal NoteItem(NameSpace session)
        {
            Session = session;
            Body = string.Empty;
        }

        public NameSpace Session { get; private set; }
        public string Body { get; set; }

        public void Display(object Modal = null)
        {
            Session.Application.Inspectors.Open(new Inspector(this));
        }
    }

    public class AddressEntry
    {
        internal AddressEntry(string address)
        {
            Address = address;
        }

        public string Address { get; private set; }
    }

    /// <summary>
    /// One addressee; Type holds an OlMailRecipientType number.
    /// </summary>
    public class Recipient
    {
        public Recipient(string name, string address, int type)
        {
            Name = name;
            Address = address;
            Type = type;
        }

        public string Name { get; private set; }
        public string Address { get; private set; }
        public int Type { get; set; }
        public AddressEntry AddressEntry { get { return new AddressEntry(Address); } }

        /// <summary>
        /// "Name &lt;address&gt;" or a bare address.
        /// </summary>
        internal static Recipient Parse(string text, int type)
        {
            text = text.Trim();
            int open = text.LastIndexOf('<');
            int shut = text.LastIndexOf('>');
            if (open >= 0 && shut > open)
            {
                string name = text.Substring(0, open).Trim().Trim('"', '\'');
                string address = text.Substring(open + 1, shut - open - 1).Trim();
                return new Recipient(name.Length > 0 ? name : address, address, type);
            }
            return new Recipient(text, text, type);
        }

        internal string Text
        {
            get { return Name == Address ? Address : Name + " <" + Address + ">"; }
        }
    }

    /// <summary>
    /// The addressees of a mail, 1-based; To, CC and BCC are their texts by type.
    /// </summary>
    public class Recipients : IEnumerable
    {
        private readonly List<Recipient> recipients = new List<Recipient>();

        public int Count { get { return recipients.Count; } }
        public Recipient this[object Index] { get { return recipients[Convert.ToInt32(Index) - 1]; } }

        public Recipient Add(string Name)
        {
            Recipient recipient = Recipient.Parse(Name, (int)OlMailRecipientType.olTo);
            recipients.Add(recipient);
            return recipient;
        }

        internal string Text(OlMailRecipientType type)
        {
            return string.Join("; ", recipients.Where(r => r.Type == (int)type).Select(r => r.Text));
        }

        internal void SetText(OlMailRecipientType type, string text)
        {
            recipients.RemoveAll(r => r.Type == (int)type);
            foreach (string entry in (text ?? string.Empty).Split(';'))
            {
                if (entry.Trim().Length > 0)
                {
                    recipients.Add(Recipient.Parse(entry, (int)type));
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return recipients.ToArray().GetEnumerator();
        }
    }

    /// <summary>
    /// A file attached by value: its bytes are copied when it is added.
    /// </summary>
    public class Attachment
    {
        private readonly Attachments parent;

        internal Attachment(Attachments parent, byte[] data, string fileName, string displayName, int position)
        {
            this.parent = parent;
            Data = data;
            FileName = fileName;
            DisplayName = displayName;
            Position = position;
            PathName = string.Empty;
            Type = OlAttachmentType.olByValue;
        }

        internal byte[] Data { get; private set; }
        public string FileName { get; private set; }
        public string DisplayName { get; set; }
        public string PathName { get; private set; }
        public int Position { get; private set; }
        public OlAttachmentType Type { get; private set; }
        public int Index { get { return parent.IndexOf(this); } }

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, Data);
        }
    }

    /// <summary>
    /// The attachments of a mail, 1-based.
    /// </summary>
    public class Attachments : IEnumerable
    {
        private readonly List<Attachment> attachments = new List<Attachment>();

        public int Count { get { return attachments.Count; } }
        public Attachment this[object Index] { get { return attachments[Convert.ToInt32(Index) - 1]; } }

        /// <summary>Source is the path of the file to attach.</summary>
        public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            string path = (string)Source;
            string fileName = System.IO.Path.GetFileName(path);
            Attachment attachment = new Attachment(this, File.ReadAllBytes(path), fileName,
                DisplayName as string ?? fileName, Position is int ? (int)Position : 0);
            attachments.Add(attachment);
            return attachment;
        }

        internal int IndexOf(Attachment attachment)
        {
            return attachments.IndexOf(attachment) + 1;
        }

        public IEnumerator GetEnumerator()
        {
            return attachments.ToArray().GetEnumerator();
        }
    }

    public class UserProperty
    {
        internal UserProperty(string name, OlUserPropertyType type)
        {
            Name = name;
            Type = type;
            Value = type == OlUserPropertyType.olNumber ? (object)0 : string.Empty;
        }

        public string Name { get; private set; }
        public OlUserPropertyType Type { get; private set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// Named custom properties of an item; the indexer gives null for a name not added.
    /// </summary>
    public class UserProperties : IEnumerable
    {
        private readonly List<UserProperty> properties = new List<UserProperty>();

        public int Count { get { return properties.Count; } }

        public UserProperty this[object Index]
        {
            get
            {
                string name = Index as string;
                return name != null ? Find(name) : properties[Convert.ToInt32(Index) - 1];
            }
        }

        /// <summary>Adding a name that exists gives the existing property.</summary>
        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null)
        {
            UserProperty property = Find(Name);
            if (property == null)
            {
                property = new UserProperty(Name, Type);
                properties.Add(property);
            }
            return property;
        }

        private UserProperty Find(string Name)
        {
            return properties.Find(p => string.Equals(p.Name, Name, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator GetEnumerator()
        {
            return properties.ToArray().GetEnumerator();
        }
    }
}
