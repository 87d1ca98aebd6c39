/*
 * Composes and sends one email message through MailKit and MimeKit. Host, port, credentials,
 * subject and sender can be pulled from app settings. Merge values set by key fill "<<key>>"
 * placeholders in Body and Subject, with the app setting of the same key as fallback. Send opens a
 * connected client through GetSmtpClient and has GetMailMessage turn Recipients, Attachments,
 * Sender, Subject and Body into a MimeMessage. It then sends that message and disconnects. Merging
 * rewrites Body and Subject in place, so it has to run before Send. Sender must be set, directly
 * or by LoadFromAppSettings, because GetMailMessage uses it as both Sender and From.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MimeKit;
using MailKit.Net.Smtp;
using MailKit;
using MailKit.Security;
using System.Threading;

namespace MesaUtilities
{
    public class CBMail
    {
        /// <summary>
        /// Whether the body goes out as HTML; the Body setter keeps it in step with the text until
        /// IsBodyHtml is assigned.
        /// </summary>
        private bool isBodyHtml;
        /// <summary>
        /// Becomes true on the first IsBodyHtml assignment and nothing resets it, which switches
        /// off automatic detection for the rest of the object's life.
        /// </summary>
        private bool isBodyHtmlSpecified;
        private bool _bulk;
        /// <summary>
        /// Merge field values by key, read by GetValue during GetMailMergeResults; keys are
        /// case-sensitive because the default dictionary comparer is used.
        /// </summary>
        private Dictionary<string, string> mergeValues = new Dictionary<string, string>();
        public MailboxAddress Sender;
        private string body = string.Empty;
        public RecipientCollection Recipients = new RecipientCollection();
        public AttachmentCollection Attachments = new AttachmentCollection();
        public string Subject = string.Empty;
        public string Host = string.Empty;
        /// <summary>
        /// SMTP port used by GetSmtpClient unless LoadFromAppSettings or the caller replaces it.
        /// </summary>
        public int Port = 25;
        public string UserName = string.Empty;
        public string Password = string.Empty;
        /// <summary>
        /// Makes GetSmtpClient upgrade the connection with STARTTLS instead of staying on a plain
        /// connection.
        /// </summary>
        public bool UseTLS;

        /// <summary>
        /// Setting Body guesses the HTML flag only until IsBodyHtml has been set explicitly. The
        /// guess does not count as specified, so each later body is detected again. Assigning
        /// null throws.
        /// </summary>
        public string Body
        {
            get
            {
                return body;
            }

            set
            {
                // Detection matches "<HTML" in any letter case anywhere in the text. A body
                // starting "<html lang=en>" sets the flag, while a fragment such as "<p>Hi</p>"
                // leaves it false and goes out as plain text.
                body = value;

                //If the IsBodyHTML property is specified we will always preserve it as whatever it was automatically set to.
                if (!isBodyHtmlSpecified)
                {
                    //We will not allow the IsBodyHtml value to be set to false if IsBodyHtml has not been specified.
                    if(body.ToUpper().Contains("<HTML"))
                    {
                        //This email is formatted with HTML.
                        isBodyHtml = true;
                    }else
                    {
                        isBodyHtml = false;
                    }
                }
            }
        }
        /// <summary>
        /// An assigned value wins over detection both in the Body setter and in GetMailMessage, so
        /// an explicit false sends even a full HTML document as plain text.
        /// </summary>
        public bool IsBodyHtml {

            get
            {
                return isBodyHtml;
            }

            set
            {
                isBodyHtml = value;
                isBodyHtmlSpecified = true;
            }
        }
        
        /// <summary>
        /// When true, GetMailMessage adds a "Precedence: bulk" header to the message.
        /// </summary>
        public bool Bulk
        {
            get
            {
                return _bulk;
            }

            set
            {
                _bulk = value;
            }
        }

        public CBMail()
        {
            isBodyHtml = false;
        }

        /// <summary>
        /// Each setting overwrites its field only when GetSafeAppSetting reports success, so a
        /// missing key keeps whatever the field already held.
        /// </summary>
        public void LoadFromAppSettings()
        {
            string value = string.Empty;
            if (MesaUtilsBase.GetSafeAppSetting("MailServerName", ref value))
            {
                Host = value;
            }

            if (MesaUtilsBase.GetSafeAppSetting("MailPort", ref value))
            {
                Port = MesaUtilsBase.ParseInteger(value, Port);
            }

            if (MesaUtilsBase.GetSafeAppSetting("MailUserId", ref value))
            {
                UserName = value;
            }

            if (MesaUtilsBase.GetSafeAppSetting("MailPassword", ref value))
            {
                Password = value;
            }

            if (MesaUtilsBase.GetSafeAppSetting("Subject", ref value))
            {
                Subject = value;
            }

            // set up the sender.
            string sendername = string.Empty;
            string senderaddress = string.Empty;
            if (MesaUtilsBase.GetSafeAppSetting("SenderName", ref value))
            {
                sendername = value;
            }

            if (MesaUtilsBase.GetSafeAppSetting("SenderAddress", ref value))
            {
                senderaddress = value;
            }

            // A sender is built only from a non-empty SenderAddress. SenderName alone creates
            // nothing, and a name equal to the address is dropped by GetAddress.
            if (!string.IsNullOrEmpty(senderaddress))
            {
                Sender = GetAddress(senderaddress, sendername);
            }

        }

        /// <summary>
        /// A fresh dictionary drops every merge value, so later merges fall back to app settings
        /// for each key.
        /// </summary>
        public void ClearMergeValues()
        {
            mergeValues = new Dictionary<string, string>();
        }

        public void SetMergeValue(string key, string value)
        {
            // An empty key is ignored and nothing is stored.
            if (!string.IsNullOrEmpty(key) && mergeValues != null)
            {
                // Check for the merge line break replacements and put in the appropriate HTML line break.
                if (!string.IsNullOrEmpty(value))
                {
                    // Line breaks are first folded into one marker and only then expanded. Where
                    // Environment.NewLine is "\r\n", the text "a\r\nb" therefore becomes
                    // "a<br/>\r\nb" with a single break, not one break for the "\r" and another
                    // for the "\n".
                    string replacement = "**CBLINEBREAK**";
                    value = value.Replace(Environment.NewLine, replacement);
                    value = value.Replace("\n", replacement);
                    value = value.Replace("\r", replacement);
                    value = value.Replace(replacement, "<br/>" + Environment.NewLine);
                }

                // A repeated key overwrites the earlier value.
                if (mergeValues.ContainsKey(key))
                {
                    mergeValues[key] = value;
                }
                else
                {
                    mergeValues.Add(key, value);
                }
            }
        }

        /// <summary>
        /// A non-empty merge value wins. An empty or missing one falls through to the app setting
        /// of the same key. If that also fails, the result is an empty string, which deletes the
        /// placeholder from the text.
        /// </summary>
        private string GetValue(string key)
        {
            string output = string.Empty;
            string safevalue = string.Empty;
            if (mergeValues != null && mergeValues.ContainsKey(key))
            {
                safevalue = mergeValues[key];
                if (!string.IsNullOrEmpty(safevalue))
                {
                    output = safevalue;
                }
            }

            // proceed to the AppSetting if no mergeValues.
            if (string.IsNullOrEmpty(output))
            {
                if (MesaUtilsBase.GetSafeAppSetting(key, ref safevalue))
                {
                    output = safevalue;
                }
            }

            return output;
        }

        /// <summary>
        /// The template is loaded through the Body setter, so HTML detection runs on the file
        /// contents before merging. An empty name clears Body, skips merging and leaves Subject
        /// untouched.
        /// </summary>
        public void MailMerge(string fileName)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                Body = MesaUtilsBase.ReadHtmlTemplateFile(fileName);
                MailMerge();
            }
            else
            {
                Body = string.Empty;
            }
        }

        public void MailMerge()
        {
            // Subject is merged with the same values as Body, so "<<Name>>" in either gets the
            // same text.
            Body = GetMailMergeResults(Body);
            Subject = GetMailMergeResults(Subject);
        }

        /// <summary>
        /// Only the first "&lt;&lt;" and the first "&gt;&gt;" after it are paired on each pass.
        /// Every occurrence of that field is then replaced at once. The loop stops when no pair
        /// remains. A null message throws.
        /// </summary>
        public string GetMailMergeResults(string message)
        {
            // An empty message is returned unchanged.
            if (message.Length > 0)
            {
                int start = 0;
                int end = 0;
                string searchString = string.Empty;
                string mergeKey = string.Empty;
                string safevalue = string.Empty;
                // Escaped brackets are turned back into "<<" and ">>" first, so a placeholder
                // saved by an HTML editor as "&lt;&lt;Name&gt;&gt;" is still found.
                message = message.Replace("&lt;&lt;", "<<").Replace("&gt;&gt;", ">>"); // handle HTML replacements, if any.
                // Only the lowercase hex form "%3c%3c" is matched here; "%3C%3C" stays as it is.
                message = message.Replace("%3c%3c", "<<").Replace("%3e%3e", ">>"); // handle HTML replacements, if any.

                do
                {
                    safevalue = string.Empty;
                    // Each pass searches again from the start, because the previous replacement
                    // has shifted the text.
                    start = message.IndexOf("<<");
                    if (start >= 0)
                    {
                        end = message.IndexOf(">>", start);
                        if ((end >= 0) && (start < message.Length) && ((end + 2) <= message.Length) && (end > start))
                        {
                            // For "Dear <<Name>>," start is 5 and end is 11, so the field is the 8
                            // characters "<<Name>>". The key, with two brackets cut from each
                            // side, is "Name".
                            searchString = message.Substring(start, (end - start + 2));
                            mergeKey = searchString.Substring(2, searchString.Length - 4);
                            safevalue = GetValue(mergeKey);
                            // Replace swaps every copy of the field in one go, so the next search
                            // moves on to a different field.
                            message = message.Replace(searchString, safevalue);
                        }
                        else
                        {
                            // A "<<" with no ">>" after it ends the merge and leaves the text from
                            // that point unchanged.
                            break;
                        }
                    }
                } while (start >= 0);
            }

            return message;
        }

        /// <summary>
        /// This method will build the Smtp Object and then call it to Delivery the email.
        /// </summary>
        public void Send()
        {
            // The client returned here is connected, and authenticated where the server offers it.
            // It is disconnected and disposed once Send finishes.
            using (SmtpClient smtpClient = GetSmtpClient())
            {
                // The message is built only after the connection is open. The using block disposes
                // the client even if building or sending throws.
                MimeMessage msg = GetMailMessage();
                Send(smtpClient, msg);
                // Passing true sends the SMTP QUIT command before the connection closes.
                smtpClient.Disconnect(true, new CancellationToken());
            }
        }

        /// <summary>
        /// Takes a client the caller has already connected, so several messages can go over one
        /// connection from GetSmtpClient without reconnecting.
        /// </summary>
        public void Send(MailKit.Net.Smtp.SmtpClient client, MimeKit.MimeMessage message)
        {
            client.Send(message, new System.Threading.CancellationToken(), null);
        }

        public SmtpClient GetSmtpClient()
        {
            var smtpclient = new SmtpClient();

            // With StartTls, MailKit fails the connect when the server does not offer STARTTLS
            // rather than falling back to plain text. None never encrypts.
            if (UseTLS)
            {
                smtpclient.Connect(Host, Port, SecureSocketOptions.StartTls, new CancellationToken());
            }
            else
            {
                smtpclient.Connect(Host, Port, SecureSocketOptions.None, new CancellationToken());
            }

            // Authentication is attempted whenever the server offers it, including with empty
            // UserName and Password.
            if(!smtpclient.IsAuthenticated && smtpclient.Capabilities.HasFlag(SmtpCapabilities.Authentication))
            {
                smtpclient.Authenticate(UserName, Password, new CancellationToken());
            }
            
            // The caller owns the returned client and has to disconnect and dispose it.
            return smtpclient;

        }

        public MimeMessage GetMailMessage()
        {
            MimeMessage msg = new MimeMessage();
            var builder = new BodyBuilder();

            if (_bulk)
            {
                msg.Headers.Add("Precedence", "bulk");
            }
            

            EmailRecipient recipient = null;
            // Recipients with an empty address are skipped. Each other one goes to Cc or Bcc by
            // its Type, and any other type, To included, lands in To.
            for (int i = 0; i < this.Recipients.Count; i++)
            {
                recipient = this.Recipients[i];
                if (recipient.Address.Length > 0)
                {
                    switch (recipient.Type)
                    {
                        case RecipientType.Cc:
                            msg.Cc.Add(GetAddress(recipient.Address, recipient.Name));
                            break;
                        case RecipientType.Bcc:
                            msg.Bcc.Add(GetAddress(recipient.Address, recipient.Name));
                            break;
                        case RecipientType.To:
                        default:
                            msg.To.Add(GetAddress(recipient.Address, recipient.Name));
                            break;
                    }
                }
            }

            if (this.Attachments != null && this.Attachments.Count > 0)
            {
                EmailAttachment attachment = null;
                MesaFile hold_MesaFile = null;
                Stream stream = null;
                string hold_Filename = string.Empty;
                MimePart attach = null;

                for (int i = 0; i < this.Attachments.Count; i++)
                {
                    attachment = this.Attachments[i];
                    // FileData is tried as a MesaFile, then as a Stream, then as a file path taken
                    // from its ToString, and only the first match is used.
                    hold_MesaFile = attachment.FileData as MesaFile;
                    hold_Filename = string.Empty;
                    stream = null;

                    if (hold_MesaFile == null)
                    {
                        stream = attachment.FileData as Stream;

                        if (stream == null)
                        {
                            // Lastly, check for attachment that has a path in the "FileData" field.
                            hold_Filename = attachment.FileData.ToString();
                        }
                    }

                    // The MesaFile contents are Base64 text; a value that is not valid Base64
                    // makes Convert.FromBase64String throw out of GetMailMessage.
                    if (hold_MesaFile != null)
                    {
                        // attachment is coming from the database.
                        stream = new MemoryStream(Convert.FromBase64String(hold_MesaFile.FileContentsUTF));
                    }

                    // A path is read fully into memory at once. A path that does not exist leaves
                    // both sources empty, and the attachment is skipped.
                    if (!string.IsNullOrEmpty(hold_Filename) && File.Exists(hold_Filename))
                    {
                        attach = new MimePart()
                        {
                            Content = new MimeContent(new MemoryStream(File.ReadAllBytes(hold_Filename)), ContentEncoding.Default)
                        };
                        attach.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment);
                        attach.ContentTransferEncoding = ContentEncoding.Base64;
                        attach.FileName = Path.GetFileName(hold_Filename);
                    }
                    else if (stream != null)
                    {
                        // A caller-supplied stream is wrapped directly, with no copy made here, so
                        // it has to stay readable until the message is sent.
                        attach = new MimePart()
                        {
                            Content = new MimeContent(stream, ContentEncoding.Default),
                            ContentTransferEncoding = ContentEncoding.Base64,
                            FileName = attachment.FileName
                        };
                    }
                    else
                    {
                        // no valid attachment found, do not add it.
                        continue;
                    }

                    // The attachment's FileName is applied to every source, so for a path it
                    // replaces the name taken from the path.
                    attach.FileName = attachment.FileName;
                    
                    // A content ID makes the part inline, so an HTML body can show it through a
                    // "cid:" reference to the same ID.
                    if (!string.IsNullOrEmpty(attachment.CID))
                    {
                        attach.ContentDisposition = new ContentDisposition(ContentDisposition.Inline);
                        attach.ContentId = attachment.CID;
                        attach.ContentType.Name = attachment.FileName;
                    }
                    builder.Attachments.Add(attach);

                }
            }
            msg.Sender = Sender;
            msg.From.Add(Sender);
            msg.Subject = Subject;
            if (isBodyHtmlSpecified && isBodyHtml)
            {
                // This email has had it's isHTML field specified, go with what the value the user has submitted.
                builder.HtmlBody = this.Body;
            }
            else if (!isBodyHtmlSpecified && Body.ToUpper().Contains("<HTML"))
            {
                // This email does not have its isHTML value specified but it appears the message has embedded HTML
                builder.HtmlBody = this.Body;
            }
            else
            {
                // This message appears to be plain text.
                builder.TextBody = this.Body;
            }

            // ToMessageBody combines the chosen body with the collected parts into the message's
            // MIME structure.
            msg.Body = builder.ToMessageBody();

            return msg;
        }

        public static MimeKit.MailboxAddress GetAddress(string emailAddress, string name = null)
        {
            if (string.IsNullOrEmpty(emailAddress))
            {
                throw new Exception("No valid e-mail address was provided.");
            }
            else if(string.IsNullOrEmpty(name) || name == emailAddress)
            {
                return new MailboxAddress(string.Empty, emailAddress.Trim());
            }
            else
            {
                return new MailboxAddress(name.Trim(), emailAddress.Trim());
            }
        }
    }
}
