/*
 * Serializable classes that carry one email's data and have no logic of their own. The header
 * holds the sender and the To, CC and BCC lists as display name and address pairs. Each attachment
 * is listed with an index, a display name, a file name and a size.
 */
using System;

namespace MesaUtilities
{
    /// <summary>
    /// An email's header as the server stores it: sender, recipients, subject, direction, creation
    /// time (ISO text) and attachments.
    /// </summary>
    [Serializable]
    public class CBEmailInfo
    {
        public string EmailId { get; set; }
        public string Direction { get; set; }
        public string CreationDateTime { get; set; }
        public string Subject { get; set; }
        public CBEmailAddress Sender { get; set; }
        /// <summary>
        /// The recipient and attachment arrays have no initializer, so a reader must allow for
        /// null.
        /// </summary>
        public CBEmailAddress[] To { get; set; }
        public CBEmailAddress[] CC { get; set; }
        public CBEmailAddress[] BCC { get; set; }
        public CBEmailAttachmentInfo[] Attachments { get; set; }
    }

    [Serializable]
    public class CBEmailAddress
    {
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
    }

    [Serializable]
    public class CBEmailAttachmentInfo
    {
        public int Index { get; set; }
        public string DisplayName { get; set; }
        public string FileName { get; set; }
        public long FileSize { get; set; }
    }
}
