/*
 * Holds an outgoing e-mail's fields and passes them to the MesaApiUi object it was built with. The
 * constructor fills the sender address, sender name and signature from that object's user
 * settings. When a setting can't be read, each field falls back to empty, or to a default footer
 * for the signature. Callers then set the subject, body, recipients, attachments, relate action
 * and GUIDs to relate. Send passes all of these to the server in one call and returns its error
 * text.
 */
#region
using MesaApi;

using MesaUtilities;

using System;
using System.Collections.Generic;

#endregion

namespace Mesa
{
    public class EMailMessage
    {
        public DateTime Date
        {
            get { return date; }
            set { date = value; }
        }

        public Guid MailId
        {
            get { return mailId; }
            set { mailId = value; }
        }

        public List<Guid> ObjectsToRelate
        {
            get { return objectsToRelate; }

            set
            {
                // Null clears the current list instead of storing null, so the getter never
                // returns null. A non-null list is kept by reference, so the caller's later edits
                // to it show through here.
                if (value == null)
                {
                    objectsToRelate.Clear();
                }
                else
                {
                    objectsToRelate = value;
                }
            }
        }

        public RelateAction RelateAction
        {
            get { return relateAction; }
            set { relateAction = value; }
        }

        public AttachmentCollection Attachments
        {
            get { return attachments; }
        }

        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        public string Body
        {
            get { return body; }
            set { body = value; }
        }

        public string SenderName
        {
            get { return senderName; }
            set { senderName = value; }
        }

        public string SenderAddress
        {
            get { return senderAddress; }
            set { senderAddress = value; }
        }

        public string Signature
        {
            get { return signature; }
            set { signature = value; }
        }

        public RecipientCollection Recipients
        {
            get { return recipients; }
        }

        public MesaApiUi MesaApiUI
        {
            get { return mesaApiUI; }
        }

        public Guid OriginalEmailId
        {
            get { return originalEmailId; }
            set { originalEmailId = value; }
        }

        private string subject = string.Empty;
        private string body = string.Empty;
        private string senderName = string.Empty;
        private string senderAddress = string.Empty;
        private string signature = string.Empty;
        private RecipientCollection recipients = new RecipientCollection();
        private AttachmentCollection attachments = new AttachmentCollection();
        /// <summary>
        /// Task is the relate action unless a caller changes it before Send.
        /// </summary>
        private RelateAction relateAction = RelateAction.Task;
        /// <summary>
        /// Each instance gets a fresh GUID at construction.
        /// </summary>
        private Guid mailId = Guid.NewGuid();
        private Guid originalEmailId = Guid.Empty;

        private DateTime date = DateTime.MinValue;
        public string MessageDirectory = string.Empty;
        private List<Guid> objectsToRelate = new List<Guid>();
        private MesaApiUi mesaApiUI = null;

        /// <summary>
        /// Initialize reads user settings at once, so a null mesaApiUI throws here.
        /// </summary>
        public EMailMessage(MesaApiUi mesaApiUI)
        {
            this.mesaApiUI = mesaApiUI;

            Initialize();
        }

        /// <summary>
        /// Sends the message through the server, which files it for the items to relate. Gives the
        /// error message, empty when it was sent.
        /// </summary>
        public string Send()
        {
            // The fifth argument is always empty; signature, date, the two ids and
            // MessageDirectory are not passed.
            return mesaApiUI.SendEmailMessage(subject, body, senderName, senderAddress, string.Empty, recipients, attachments, relateAction, objectsToRelate);
        }

        private void Initialize()
        {
            // A false result sets the field to empty, whatever the ref argument received.
            if (!mesaApiUI.GetUserSetting("SMTPFrom", ref senderAddress))
                SenderAddress = string.Empty;

            if (!mesaApiUI.GetUserSetting("SMTPName", ref senderName))
                SenderName = string.Empty;

            // A missing signature falls back to two blank lines, a dash separator line and a
            // footer line.
            if (!mesaApiUI.GetUserSetting("MailSignature", ref signature))
            {
                Signature = Environment.NewLine + Environment.NewLine + "--------------------------------------------" +
                            Environment.NewLine + "EMail powered by Sample Suite - http://www.samplesuite.example";
            }
        }
    }
}
