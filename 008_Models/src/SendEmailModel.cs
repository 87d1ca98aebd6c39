/*
 * Email dialog data. EmailDialogModel carries the sender, recipient and signature for an object's
 * email dialog. SendEmailModel carries the message to send: recipient lists, subject, body,
 * format, template id and attachments.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Web;

namespace Models{
    public class EmailDialogModel {
        public Guid ObjectId { get; set; }
        public int ObjectType { get; set; }
        public string SenderName { get; set; }
        public string SenderEmail { get; set; }
        public string RecipientEmail { get; set; }
        public string Signature { get; set; }
    }

    public class SendEmailModel {
        public Guid ObjectId { get; set; }
        public int ObjectType { get; set; }
        public int TemplateId { get; set; }
        public string EmailFromAddress { get; set; }
        public string EmailFromName { get; set; }
        public string[] EmailTo { get; set; }
        public string[] EmailCc { get; set; }
        public string[] EmailBcc { get; set; }
        public string EmailSubject { get; set; }
        public string EmailMessage { get; set; }
        public EmailFormatTypes EmailFormat { get; set; }
        /// <summary>
        /// Files uploaded with the request; CBAttachmentIds lists further attachments by id as
        /// strings.
        /// </summary>
        public IEnumerable<HttpPostedFileBase> Attachments { get; set; }
        public string[] CBAttachmentIds { get; set; }
    }
}
