/*
 * A WinForms compose window that writes and sends one email as a new message, a reply, a reply-all
 * or a forward of OriginalMessage. The constructor creates an EMailMessage bound to the API object
 * and shows its sender in the header. On Load the form fills the body with a signature and, for
 * non-new messages, a quoted header of the original, then sets recipients, subject and the format
 * combo. While composing, mailHeader holds recipients, subject and attachments and htmlEditor
 * holds the body. Send copies all of these into the message. OriginalMessage, MessageType and an
 * HTML Body are read only once, at Load.
 */
namespace Mesa
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Windows.Forms;

    using MesaUtilities;

    using Infragistics.Win.UltraWinToolbars;
    using Infragistics.Win.UltraWinEditors;

    public class EMailForm2 : Form
    {
        #region Private variables

        /// <summary>
        /// The outgoing message. Send overwrites its subject, body, sender, recipients and
        /// attachments from the UI, while RelateAction, ObjectsToRelate and OriginalEmailId pass
        /// straight through to it.
        /// </summary>
        private EMailMessage message = null;

        /// <summary>
        /// Set only after a successful Send, so that the FormClosing handler lets the form close
        /// without asking.
        /// </summary>
        private bool mailSent = false;

        /// <summary>
        /// Starts as New, and LoadContent forces it back to New whenever originalMessage is null.
        /// </summary>
        private MessageTypes messageType = MessageTypes.New;

        private MRUFormPosition mruPosition;

        /// <summary>
        /// HTML staged for the editor. The Body setter writes here in HTML mode, and LoadContent
        /// extends it and loads it into htmlEditor.
        /// </summary>
        private string innerHtml = string.Empty;

        #endregion

        #region Public Variables

        public int CaseItem = 0;

        #endregion

        #region Form Constructor

        public EMailForm2(MesaApiUi mesaApiUI)
        {
            // Called before InitializeComponent so the controls it creates are drawn with visual
            // styles.
            Application.EnableVisualStyles();

            InitializeComponent();
            
            // Gives the editor an empty document right away; LoadContent replaces it with the real
            // body during Load.
            htmlEditor.LoadHtml("<html><head></head><body></body></html>");
            
            message = new EMailMessage(mesaApiUI);
            // The header starts out showing the message's default sender; SetSender can change
            // both later.
            mailHeader.SenderAddress = message.SenderAddress;
            
            mruPosition = new MRUFormPosition(this, "EMailForm");
        }

        #endregion


        #region Form Event Handlers

        private void EMailForm2_Load(object sender, EventArgs e)
        {
            // Hides the editor's own Save and Field tools, which have no use in this window.
            htmlEditor.ShowTool("mnuSave", false);
            htmlEditor.ShowTool("mnuField", false);
            
            // LoadContent must run first because it resets MessageType to New when there is no
            // original, and LoadHeader dereferences originalMessage for any other type.
            // LoadMessageFormat comes last and selects HTML without triggering a toggle.
            LoadContent();
            LoadHeader();
            LoadMessageFormat();
        }
        
        /// <summary>
        /// The To, Cc and Bcc buttons all open the same dialog, which edits the whole recipient
        /// list and not only the one field clicked.
        /// </summary>
        private void mailHeader_ToButtonClick(object sender, EventArgs e)
        {
            ShowAddressBook();
        }

        private void mailHeader_CcButtonClick(object sender, EventArgs e)
        {
            ShowAddressBook();
        }
        
        private void mailHeader_BccButtonClick(object sender, EventArgs e)
        {
            ShowAddressBook();
        }

        private void toolAddressBook_Click(object sender, EventArgs e)
        {
            ShowAddressBook();
        }

        private void mailHeader_SubjectChanged(object source, SubjectChangedEventArgs e)
        {
            // The window title follows the subject, e.g. "RE: Budget".
            Text = e.Subject;
        }

        /// <summary>
        /// Wired to htmlEditor.DocumentLoaded, so it runs each time a document finishes loading.
        /// </summary>
        private void htmlEditor_ReadyStateComplete(object sender, EventArgs e)
        {
            htmlEditor.SuspendLayout();
            
            InitializeEditor();
            
            htmlEditor.ResumeLayout();
        }

        private void EMailForm2_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!mailSent)
            {
                // Cancelling keeps the form open when the user declines; after a successful Send
                // this prompt is skipped.
                e.Cancel = !ConfirmedExit();        
            }
        }

        #endregion


        #region Private methods

        private void LoadContent()
        {
            // Without an original there is nothing to reply to or forward, so even a caller-set
            // Reply becomes New.
            if (originalMessage == null)
            {
                MessageType = MessageTypes.New;
            }
            
            // A new message with no Body set beforehand gets an empty HTML skeleton, so
            // InsertIntoHtml always has a document to work on.
            if (MessageType == MessageTypes.New && 
                string.IsNullOrEmpty(innerHtml))
            {
                innerHtml = "<html><head></head><body></body></html>";
            }

            string signatureLine = BuildSignatureLine();

            // New message: the signature is added to the caller's or the empty body, and an empty
            // signature leaves the body unchanged. Reply or forward: the body is replaced by the
            // original's body with the signature-plus-quote block inserted, this time with the
            // flag false.
            if (MessageType == MessageTypes.New && 
                !string.IsNullOrEmpty(signatureLine))
            {
                innerHtml = MesaUtils.InsertIntoHtml(innerHtml, signatureLine, true);
            }
            else if (MessageType != MessageTypes.New)
            {
                innerHtml = MesaUtils.InsertIntoHtml(originalMessage.Body, signatureLine, false);
            }

            htmlEditor.LoadHtml(innerHtml);
        }

        private void LoadHeader()
        {
            // New messages keep whatever recipients and subject the caller set.
            if (MessageType != MessageTypes.New)
            {
                string subject = string.Empty;

                RecipientCollection recipients = new RecipientCollection();
                    
                switch (MessageType)
                {
                    case MessageTypes.Reply:
                        // Reply goes only to the original sender, as To.
                        recipients.Add(originalMessage.SenderAddress, 
                                        originalMessage.SenderName, 
                                        RecipientType.To);
                        subject = "RE:";
                        break;
                    case MessageTypes.ReplyAll:
                        // Reply-all copies every To and Cc recipient of the original, skips Bcc,
                        // then adds the original sender as To.
                        for (int i = 0; i < originalMessage.Recipients.Count; i++)
                        {
                            if (originalMessage.Recipients[i].Type != RecipientType.Bcc)
                            {
                                recipients.Add(originalMessage.Recipients[i]);
                            }
                        }
                        
                        recipients.Add(originalMessage.SenderAddress, 
                                        originalMessage.SenderName, 
                                        RecipientType.To);
                        subject = "RE:";
                        break;
                    // Forward carries over the original attachments but no recipients; the empty
                    // collection is still passed to UpdateRecipients.
                    case MessageTypes.Forward:
                        AddAttachments(originalMessage.Attachments);
                        subject = "FW:";
                        break;
                }

                UpdateRecipients(recipients);
                    
                // Strips any run of leading "re:"/"fw:" prefixes, case-insensitively. "Re: FW:
                // Budget" becomes "FW: Budget", then "Budget", and with the prefix below the
                // subject reads "RE: Budget".
                string body = originalMessage.Subject;
                while (body.ToLower().StartsWith("re:") || 
                        body.ToLower().StartsWith("fw:"))
                {
                    body = body.Remove(0, 3).Trim();
                }
                
                Subject = string.Format("{0} {1}", subject, body);
            }
        }

        private string BuildSignatureLine()
        {
            // Only a new message with no signature yields nothing. A reply or forward always gets
            // the quoted header, even without a signature.
            if (MessageType == MessageTypes.New &&
                string.IsNullOrEmpty(message.Signature))
            {
                return string.Empty;
            }
            else
            {
                // Writes the converted text back into message.Signature. Later calls find no
                // newlines left, so repeating the conversion changes nothing.
                message.Signature = message.Signature.Replace(Environment.NewLine, "<br>");

                StringBuilder builder = new StringBuilder();

                // Two line breaks put the signature below where the user starts typing.
                builder.AppendFormat("<font face=Arial size=2><br><br>{0}</font>{1}",
                                     message.Signature, Environment.NewLine);

                if (MessageType == MessageTypes.New)
                {
                    return builder.ToString();
                }
                else
                {
                    // The quoted From line shows the address when the sender has no display name.
                    string name = originalMessage.SenderName;
                    if (string.IsNullOrEmpty(name))
                    {
                        name = originalMessage.SenderAddress;
                    }

                    builder.AppendFormat("<hr size=2 width='100%' align=center tabindex=-1>{0}",Environment.NewLine);
                    builder.AppendFormat("<font face=Arial size=2>{0}", Environment.NewLine);

                    // Names, addresses and the subject are HTML-encoded so characters such as < or
                    // & show as text and are not read as markup.
                    builder.AppendFormat("<b>From:</b> {0} [mailto:{1}]<br>{2}", WebUtility.HtmlEncode(name),
                        WebUtility.HtmlEncode(originalMessage.SenderAddress), Environment.NewLine);
                    
                    // DateTime.MinValue means no date, so the Sent line is left out.
                    if (originalMessage.Date != DateTime.MinValue)
                    {
                        builder.AppendFormat("<b>Sent:</b> {0}<br>{1}",
                                             originalMessage.Date.ToString(),
                                             Environment.NewLine);
                    }

                    // To and Cc recipients are collected separately, joined with "; ", and shown
                    // by name when there is one, otherwise by address. A To list of Ann plus an
                    // unnamed recipient becomes "Ann; " followed by that recipient's address.
                    StringBuilder toField = new StringBuilder();
                    StringBuilder ccField = new StringBuilder();
                    StringBuilder field = null;
                    EmailRecipient recipient = null;
                    for (int i = 0; i < originalMessage.Recipients.Count; i++)
                    {
                        recipient = originalMessage.Recipients[i];
                        field = null;

                        if (recipient.Type == RecipientType.To)
                        {
                            field = toField;
                        }
                        else if (recipient.Type == RecipientType.Cc)
                        {
                            field = ccField;
                        }

                        // Bcc and any other recipient type leave field null and are skipped, so
                        // hidden recipients never appear in the quote.
                        if (field == null)
                        {
                            continue;
                        }

                        if (field.Length > 0)
                        {
                            field.Append("; ");
                        }

                        if (!string.IsNullOrEmpty(recipient.Name))
                        {
                            field.Append(WebUtility.HtmlEncode(recipient.Name));
                        }
                        else
                        {
                            field.Append(WebUtility.HtmlEncode(recipient.Address));
                        }
                    }

                    // The To and Cc lines appear only when at least one recipient of that type
                    // exists.
                    if (toField.Length > 0)
                    {
                        builder.AppendFormat("<b>To:</b> {0}<br>{1}", toField.ToString(), 
                                             Environment.NewLine);
                    }

                    if (ccField.Length > 0)
                    {
                        builder.AppendFormat("<b>Cc:</b> {0}<br>{1}", ccField.ToString(), 
                                             Environment.NewLine);
                    }

                    builder.AppendFormat("<b>Subject:</b> {0}<br>{1}", WebUtility.HtmlEncode(originalMessage.Subject),
                                         Environment.NewLine);
                    builder.Append("</font>");

                    return builder.ToString();
                }
            }
        }
        
        private void InitializeEditor()
        {
            if (MessageType == MessageTypes.New)
            {
                Font font = new Font("Arial", 10f);
            }
        }
        
        /// <summary>
        /// Each edit command asks the editor first, so clicking a tool that doesn't apply right now
        /// does nothing.
        /// </summary>
        private void EditUndo()
        {
            if (htmlEditor.CanUndo())
            {
                htmlEditor.Undo();
            }
        }

        private void EditRedo()
        {
            if (htmlEditor.CanRedo())
            {
                htmlEditor.Redo();
            }
        }

        private void EditCut()
        {
            if (htmlEditor.CanCut())
            {
                htmlEditor.Cut();
            }
        }

        private void EditCopy()
        {
            if (htmlEditor.CanCopy())
            {
                htmlEditor.Copy();
            }
        }

        private void EditPaste()
        {
            if (htmlEditor.CanPaste())
            {
                htmlEditor.Paste();
            }
        }

        private void FilePrint()
        {
            htmlEditor.Print();
        }

        private void ShowAddressBook()
        {

            // The dialog starts from the header's current recipients. Only OK writes its list back
            // to the header, Cancel leaves the header as it was, and the using block disposes the
            // dialog either way.
            using (SelectMesaAddressForm selectMesaAddressForm = new SelectMesaAddressForm(message.MesaApiUI))
            {
                selectMesaAddressForm.Recipients.Clear();
                selectMesaAddressForm.Recipients.AddRange(mailHeader.Recipients);
                selectMesaAddressForm.UseChecks = false;

                if (DialogResult.OK == selectMesaAddressForm.ShowDialog())
                {
                    mailHeader.UpdateRecipients(selectMesaAddressForm.Recipients);
                }
            }
        }

        private void LoadMessageFormat()
        {
            // The combo items are keyed by the enum values, so GetMessageFormat can parse the
            // selected value back. HTML is then selected through SetMessageFormat, which does not
            // fire a toggle.
            ComboBoxTool formatTool = GetFormatTool();
            if (formatTool != null)
            {
                formatTool.ValueList.ValueListItems.Clear();
                formatTool.ValueList.ValueListItems.Add(MessageFormats.HTML, "HTML");
                formatTool.ValueList.ValueListItems.Add(MessageFormats.PlainText, "Plain Text");

                SetMessageFormat(MessageFormats.HTML);
            }
        }

        private void ToggleMessageFormat()
        {
            // A null Tag marks a change made by the user. Changes made through SetMessageFormat
            // set Tag and are ignored here.
            if (GetFormatTool() != null && GetFormatTool().Tag == null)
            {
                // Reads the value the user just picked. Switching to plain text with existing text
                // asks first, and "No" restores HTML without touching the editor.
                MessageFormats currentFormat = GetMessageFormat();

                if (currentFormat == MessageFormats.PlainText && !string.IsNullOrEmpty(htmlEditor.InnerText))
                {
                    DialogResult answer = MesaUtils.ShowMsgBoxQuestionYesNo("Formatted text will be changed to plain text. Are you sure you want to continue?");
                    if (answer == DialogResult.No)
                    {
                        SetMessageFormat(MessageFormats.HTML);
                        return;
                    }
                }

                ChangeEditorControl();
            }
        }

        private void ChangeEditorControl()
        {
            // HTML: hides the plain editor and replaces the whole document with the plain text.
            // PlainText: copies InnerText, which drops all formatting, and shows the plain editor.
            // A round trip through plain text therefore loses formatting.
            switch (MessageFormat)
            {
                case MessageFormats.HTML:
                    htmlEditor.ShowPlainTextEditor(false);
                    htmlEditor.SelectAll();
                    htmlEditor.ReplaceSelection(htmlEditor.PlainTextEditorText);
                    htmlEditor.ClearSelection();
                    htmlEditor.Focus();
                    htmlEditor.Visible = true;
                    break;
                    
                case MessageFormats.PlainText:
                    htmlEditor.PlainTextEditorText = htmlEditor.InnerText;
                    htmlEditor.ShowPlainTextEditor(true);
                    break;
            }
        }

        /// <summary>
        /// Returns HTML when the tool is missing, and ParseEnumerator is given HTML as its fallback
        /// value.
        /// </summary>
        private MessageFormats GetMessageFormat()
        {
            ComboBoxTool formatTool = GetFormatTool();
            if (formatTool == null)
                return MessageFormats.HTML;

            return MesaUtilsBase.ParseEnumerator<MessageFormats>(formatTool.Value, MessageFormats.HTML);
        }

        private void SetMessageFormat(MessageFormats msgFormat)
        {
            ComboBoxTool formatTool = GetFormatTool();
            if (formatTool != null)
            {
                // Tag is set only while Value is assigned, so the ToolValueChanged handler sees a
                // programmatic change and does not toggle the editor. It is cleared afterwards so
                // user changes are handled again.
                formatTool.Tag = true;
                formatTool.Value = msgFormat;
                formatTool.Tag = null;
            }
        }
        
        private void Exit()
        {
            Close();
        }

        /// <summary>
        /// Only OK returns true, and only then does the form close unsent.
        /// </summary>
        private bool ConfirmedExit()
        {
            DialogResult result = MesaUtils.ShowMsgBoxQuestionOKCancel(string.Format("Do you want to close message \"{0}\"", Text));

            return (result == DialogResult.OK);
        }

        #endregion

        #region Public methods

        public void SetSender(string address)
        {
            SetSender(address, string.Empty);
        }

        /// <summary>
        /// Updates both the header display and the message. Send copies the header's address into
        /// the message again, so the header is what finally counts.
        /// </summary>
        public void SetSender(string address,string name)
        {
            mailHeader.SenderAddress = address;
            message.SenderAddress = address;
            message.SenderName = name;
        }

        /// <summary>
        /// Passes the header's current list with one more recipient back to the header.
        /// </summary>
        public void AddRecipient(EmailRecipient recipient)
        {
            RecipientCollection recipients = mailHeader.Recipients;
            recipients.Add(recipient);
            
            UpdateRecipients(recipients);
        }

        /// <summary>
        /// Unlike AddRecipient, this hands the header a collection holding only this one recipient.
        /// </summary>
        public void UpdateRecipients(EmailRecipient recipient)
        {
            RecipientCollection recipients = new RecipientCollection();
            recipients.Add(recipient);
            
            UpdateRecipients(recipients);
        }

        public void UpdateRecipients(RecipientCollection recipients)
        {
            mailHeader.UpdateRecipients(recipients);
        }

        /// <summary>
        /// Wraps the path in a one-element array and returns the first attachment the header
        /// created, or null when it returned null or an empty collection.
        /// </summary>
        public EmailAttachment AddAttachment(string filePath)
        {

            string[] attachments = new string[] { filePath };

            AttachmentCollection collection = mailHeader.AddAttachments(attachments);

            if (collection != null && collection.Count > 0)
            {
                return collection[0];
            }

            return null;
        }

        public void AddAttachment(EmailAttachment attachment)
        {
            var attachments = new AttachmentCollection();
            attachments.Add(attachment);

            AddAttachments(attachments);
        }

        public void AddAttachments(AttachmentCollection attachments)
        {
            mailHeader.AddAttachments(attachments);
        }
        
        #endregion
        
        #region ToolBar and Menu event processing

        /// <summary>
        /// The BCC and From check marks are synced with the header's visibility just before the
        /// View menu opens, because ToolClick flips visibility without touching the checks.
        /// </summary>
        private void toolbarsManagerStandard_BeforeToolDropdown(object sender, BeforeToolDropdownEventArgs e)
        {
            switch(e.Tool.Key)
            {
                case "toolView":
                    CheckTool("toolBCC", mailHeader.BccVisible);
                    CheckTool("toolFrom", mailHeader.FromVisible);
                    break;
            }
        }
        /// <summary>
        /// Returns null when the key is missing or the tool is not a ComboBoxTool; every caller
        /// checks for null.
        /// </summary>
        private ComboBoxTool GetFormatTool()
        {
            ComboBoxTool tool = null;
            if (toolbarsManagerStandard.Tools.Exists("toolMessageFormat"))
            {
                tool = toolbarsManagerStandard.Tools["toolMessageFormat"] as ComboBoxTool;
            }

            return tool;
        }

        /// <summary>
        /// Missing tools, or tools that are not state buttons, are silently skipped.
        /// </summary>
        private void CheckTool(string key, bool isChecked)
        {
            StateButtonTool tool = null;
            if (toolbarsManagerStandard.Tools.Exists(key))
            {
                tool = toolbarsManagerStandard.Tools[key] as StateButtonTool;
            }
            if (tool != null)
            {
                tool.Checked = isChecked;
            }
        }
        
        /// <summary>
        /// Dispatches toolbar and menu clicks by tool key; a key without a case here does nothing.
        /// </summary>
        private void toolbarsManagerStandard_ToolClick(object sender, ToolClickEventArgs e)
        {
            switch (e.Tool.Key)
            {
                case "toolSend": Send(); break;
                case "toolAddresses": toolAddressBook_Click(sender, e); break;
                case "toolInsertFile": mailHeader.Attach(); break;
                case "toolUndo": EditUndo(); break;
                case "toolRedo": EditRedo(); break;
                case "toolCut": EditCut(); break;
                case "toolCopy": EditCopy(); break;
                case "toolPaste": EditPaste(); break;
                case "toolPrint": FilePrint(); break;
                case "toolExit": Exit(); break;
                // Only the header's visibility is flipped here; the check mark catches up the next
                // time the View menu drops down.
                case "toolBCC": mailHeader.BccVisible = !mailHeader.BccVisible; break;
                case "toolFrom": mailHeader.FromVisible = !mailHeader.FromVisible; break;
            }
        }

        /// <summary>
        /// Sends what the form shows (the sender as the header has it); the form closes once the
        /// server took the message, and stays open showing the error otherwise.
        /// </summary>
        private void Send()
        {
            // Any recipient type counts, so a message with only Bcc recipients can be sent.
            if (mailHeader.Recipients.Count == 0)
            {
                MesaUtils.ShowErrMsg("Please add at least one recipient.");
                return;
            }
            // Everything is copied fresh from the UI on each attempt. The lists are cleared first,
            // so a retry after a failed send does not duplicate recipients or attachments.
            message.Subject = Subject;
            message.Body = Body;
            message.SenderAddress = mailHeader.SenderAddress;
            message.Recipients.Clear();
            message.Recipients.AddRange(mailHeader.Recipients);
            message.Attachments.Clear();
            message.Attachments.AddRange(mailHeader.Attachments);
            // An empty or null error string means the send succeeded; anything else is shown and
            // the form stays open for another try.
            string error = message.Send();
            if (!string.IsNullOrEmpty(error))
            {
                MesaUtils.ShowErrMsg(error);
                return;
            }
            // Must be set before Close so the FormClosing handler skips the exit prompt.
            mailSent = true;
            Close();
        }

        /// <summary>
        /// Only the format combo is handled. Programmatic changes to it also arrive here and are
        /// filtered out by the Tag check in ToggleMessageFormat.
        /// </summary>
        private void toolbarsManagerStandard_ToolValueChanged(object sender, ToolEventArgs e)
        {
            switch (e.Tool.Key)
            {
                case "toolMessageFormat":
                    ToggleMessageFormat();
                    break;
            }
        }

        #endregion

        #region Designer
        /// <summary>
        /// Builds the controls and toolbar tools. The handler hookups near the end connect
        /// mailHeader, htmlEditor, the toolbar manager and the form's Load and FormClosing events
        /// to the methods above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar1 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("Main");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuFile = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuFile");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuEdit = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuEdit");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool toolView = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("toolView");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuInsert = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuInsert");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuFormat = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuFormat");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuTable = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuTable");
            Infragistics.Win.UltraWinToolbars.UltraToolbar ultraToolbar2 = new Infragistics.Win.UltraWinToolbars.UltraToolbar("UltraToolbar1");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolSend = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolSend");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolInsertFile = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolInsertFile");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolAddresses = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolAddresses");
            Infragistics.Win.UltraWinToolbars.ComboBoxTool toolMessageFormat = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("toolMessageFormat");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolSave = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolSave");
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool toolPrint = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolPrint");
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool toolPrintPreview = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolPrintPreview");
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool toolUndo = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolUndo");
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool toolRedo = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolRedo");
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool toolHyperlink = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolHyperlink");
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool toolTable = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolTable");
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool toolNew = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolNew");
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool toolExit = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolExit");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuFile1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuFile");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolSave1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolSave");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolPrint1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolPrint");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolExit1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolExit");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolCut = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolCut");
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool toolCopy = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolCopy");
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool toolPaste = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolPaste");
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuEdit1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuEdit");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolUndo1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolUndo");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolRedo1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolRedo");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolCut1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolCut");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolCopy1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolCopy");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolPaste1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolPaste");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuInsert1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuInsert");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolInsertFile1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolInsertFile");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolHyperlink1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolHyperlink");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolInsertFile2 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolInsertFile");
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuFormat1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuFormat");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuTable1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuTable");
            Infragistics.Win.UltraWinToolbars.ButtonTool toolSend1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolSend");
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool toolAddresses1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("toolAddresses");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool toolOptions = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("toolOptions");
            Infragistics.Win.UltraWinToolbars.StateButtonTool toolBCC = new Infragistics.Win.UltraWinToolbars.StateButtonTool("toolBCC", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool toolFrom = new Infragistics.Win.UltraWinToolbars.StateButtonTool("toolFrom", "");
            Infragistics.Win.UltraWinToolbars.ComboBoxTool toolMessageFormat1 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("toolMessageFormat");
            Infragistics.Win.ValueList valueList18 = new Infragistics.Win.ValueList(0);
            Infragistics.Win.UltraWinToolbars.PopupMenuTool toolView1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("toolView");
            Infragistics.Win.UltraWinToolbars.StateButtonTool toolBCC1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("toolBCC", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool toolFrom1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("toolFrom", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool toolBCC2 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("toolBCC", "");
            Infragistics.Win.UltraWinToolbars.StateButtonTool toolFrom2 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("toolFrom", "");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EMailForm2));
            this.panelEditor = new System.Windows.Forms.Panel();
            this.htmlEditor = new Mesa.HtmlEditorCtrl();
            this.plainTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._EMailForm2_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.toolbarsManagerStandard = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._EMailForm2_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._EMailForm2_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._EMailForm2_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.mailHeader = new Mesa.MailHeader();
            this.panelEditor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.plainTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarsManagerStandard)).BeginInit();
            this.SuspendLayout();
            // 
            // panelEditor
            // 
            this.panelEditor.BackColor = System.Drawing.Color.Transparent;
            this.panelEditor.Controls.Add(this.htmlEditor);
            this.panelEditor.Controls.Add(this.plainTextEditor);
            this.panelEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEditor.Location = new System.Drawing.Point(0, 185);
            this.panelEditor.Name = "panelEditor";
            this.panelEditor.Size = new System.Drawing.Size(672, 281);
            this.panelEditor.TabIndex = 0;
            // 
            // htmlEditor
            // 
            this.htmlEditor.BackColor = System.Drawing.Color.White;
            this.htmlEditor.BodyHtml = "";
            this.htmlEditor.BodyText = null;
            this.htmlEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.htmlEditor.EditorBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.htmlEditor.EditorForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.htmlEditor.FontName = null;
            this.htmlEditor.FontSize = Mesa.FontSize.NA;
            this.htmlEditor.HideFieldStyleSheet = true;
            this.htmlEditor.HideMainMenu = true;
            this.htmlEditor.Location = new System.Drawing.Point(0, 0);
            this.htmlEditor.MesaApiUi = null;
            this.htmlEditor.Name = "htmlEditor";
            this.htmlEditor.ObjectType = -1;
            this.htmlEditor.PlainTextEditorText = "";
            this.htmlEditor.Size = new System.Drawing.Size(672, 281);
            this.htmlEditor.TabIndex = 1;
            // 
            // plainTextEditor
            // 
            this.plainTextEditor.Location = new System.Drawing.Point(0, 0);
            this.plainTextEditor.Name = "plainTextEditor";
            this.plainTextEditor.Size = new System.Drawing.Size(100, 21);
            this.plainTextEditor.TabIndex = 5;
            // 
            // _EMailForm2_Toolbars_Dock_Area_Left
            // 
            this._EMailForm2_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._EMailForm2_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
            this._EMailForm2_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._EMailForm2_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._EMailForm2_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 50);
            this._EMailForm2_Toolbars_Dock_Area_Left.Name = "_EMailForm2_Toolbars_Dock_Area_Left";
            this._EMailForm2_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 416);
            this._EMailForm2_Toolbars_Dock_Area_Left.ToolbarsManager = this.toolbarsManagerStandard;
            // 
            // toolbarsManagerStandard
            // 
            this.toolbarsManagerStandard.DesignerFlags = 1;
            this.toolbarsManagerStandard.DockWithinContainer = this;
            this.toolbarsManagerStandard.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.toolbarsManagerStandard.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbarsManagerStandard.LockToolbars = true;
            this.toolbarsManagerStandard.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
            this.toolbarsManagerStandard.ShowFullMenusDelay = 500;
            this.toolbarsManagerStandard.ShowQuickCustomizeButton = false;
            this.toolbarsManagerStandard.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.OfficeXP;
            ultraToolbar1.DockedColumn = 0;
            ultraToolbar1.DockedRow = 0;
            ultraToolbar1.IsMainMenuBar = true;
            ultraToolbar1.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            mnuFile,
            mnuEdit,
            toolView,
            mnuInsert,
            mnuFormat,
            mnuTable});
            ultraToolbar1.Text = "Main";
            ultraToolbar2.DockedColumn = 0;
            ultraToolbar2.DockedRow = 1;
            toolSend.InstanceProps.IsFirstInGroup = true;
            toolInsertFile.InstanceProps.IsFirstInGroup = true;
            toolMessageFormat.InstanceProps.IsFirstInGroup = true;
            ultraToolbar2.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            toolSend,
            toolInsertFile,
            toolAddresses,
            toolMessageFormat});
            ultraToolbar2.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
            ultraToolbar2.Text = "Tools";
            this.toolbarsManagerStandard.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            ultraToolbar1,
            ultraToolbar2});
            appearance18.Image = ((object)(resources.GetObject("appearance18.Image")));
            toolSave.SharedProps.AppearancesSmall.Appearance = appearance18;
            toolSave.SharedProps.Caption = "Save";
            toolSave.SharedProps.Visible = false;
            appearance19.Image = ((object)(resources.GetObject("appearance19.Image")));
            toolPrint.SharedProps.AppearancesSmall.Appearance = appearance19;
            toolPrint.SharedProps.Caption = "Print";
            appearance20.Image = ((object)(resources.GetObject("appearance20.Image")));
            toolPrintPreview.SharedProps.AppearancesSmall.Appearance = appearance20;
            toolPrintPreview.SharedProps.Caption = "Print Preview";
            appearance21.Image = ((object)(resources.GetObject("appearance21.Image")));
            toolUndo.SharedProps.AppearancesSmall.Appearance = appearance21;
            toolUndo.SharedProps.Caption = "Undo";
            appearance22.Image = ((object)(resources.GetObject("appearance22.Image")));
            toolRedo.SharedProps.AppearancesSmall.Appearance = appearance22;
            toolRedo.SharedProps.Caption = "Redo";
            appearance23.Image = ((object)(resources.GetObject("appearance23.Image")));
            toolHyperlink.SharedProps.AppearancesSmall.Appearance = appearance23;
            toolHyperlink.SharedProps.Caption = "Insert Hyperlink";
            toolHyperlink.SharedProps.Visible = false;
            appearance24.Image = ((object)(resources.GetObject("appearance24.Image")));
            toolTable.SharedProps.AppearancesSmall.Appearance = appearance24;
            toolTable.SharedProps.Caption = "Insert Table";
            appearance25.Image = ((object)(resources.GetObject("appearance25.Image")));
            toolNew.SharedProps.AppearancesSmall.Appearance = appearance25;
            toolNew.SharedProps.Caption = "New E-mail Message";
            toolExit.SharedProps.Caption = "Exit";
            mnuFile1.SharedProps.Caption = "File";
            toolPrint1.InstanceProps.IsFirstInGroup = true;
            toolExit1.InstanceProps.IsFirstInGroup = true;
            mnuFile1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            toolSave1,
            toolPrint1,
            toolExit1});
            appearance26.Image = ((object)(resources.GetObject("appearance26.Image")));
            toolCut.SharedProps.AppearancesSmall.Appearance = appearance26;
            toolCut.SharedProps.Caption = "Cut";
            appearance27.Image = ((object)(resources.GetObject("appearance27.Image")));
            toolCopy.SharedProps.AppearancesSmall.Appearance = appearance27;
            toolCopy.SharedProps.Caption = "Copy";
            appearance28.Image = ((object)(resources.GetObject("appearance28.Image")));
            toolPaste.SharedProps.AppearancesSmall.Appearance = appearance28;
            toolPaste.SharedProps.Caption = "Paste";
            mnuEdit1.SharedProps.Caption = "Edit";
            toolCut1.InstanceProps.IsFirstInGroup = true;
            mnuEdit1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            toolUndo1,
            toolRedo1,
            toolCut1,
            toolCopy1,
            toolPaste1});
            mnuInsert1.SharedProps.Caption = "Insert";
            mnuInsert1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            toolInsertFile1,
            toolHyperlink1});
            appearance29.Image = global::SolvoTro.Properties.Resources.Clip_Large;
            toolInsertFile2.SharedProps.AppearancesLarge.Appearance = appearance29;
            appearance30.Image = global::SolvoTro.Properties.Resources.Clip_Small;
            toolInsertFile2.SharedProps.AppearancesSmall.Appearance = appearance30;
            toolInsertFile2.SharedProps.Caption = "File...";
            mnuFormat1.SharedProps.Caption = "Format";
            mnuFormat1.SharedProps.Visible = false;
            mnuTable1.SharedProps.Caption = "Table";
            mnuTable1.SharedProps.Visible = false;
            appearance14.Image = ((object)(resources.GetObject("appearance14.Image")));
            toolSend1.SharedProps.AppearancesSmall.Appearance = appearance14;
            toolSend1.SharedProps.Caption = "Send";
            toolSend1.SharedProps.Category = "Toolbar";
            toolSend1.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
            appearance3.Image = global::SolvoTro.Properties.Resources.AddressBook_Small;
            toolAddresses1.SharedProps.AppearancesSmall.Appearance = appearance3;
            toolAddresses1.SharedProps.Caption = "Address Book";
            toolAddresses1.SharedProps.Category = "Toolbar";
            toolOptions.SharedProps.Caption = "Options";
            toolOptions.SharedProps.Category = "Toolbar";
            toolOptions.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            toolBCC,
            toolFrom});
            toolMessageFormat1.SharedProps.Category = "Toolbar";
            toolMessageFormat1.ValueList = valueList18;
            toolView1.SharedProps.Caption = "View";
            toolView1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            toolBCC1,
            toolFrom1});
            toolBCC2.SharedProps.Caption = "BCC";
            toolBCC2.SharedProps.Category = "Toolbar";
            toolFrom2.SharedProps.Caption = "From";
            toolFrom2.SharedProps.Category = "Toolbar";
            this.toolbarsManagerStandard.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            toolSave,
            toolPrint,
            toolPrintPreview,
            toolUndo,
            toolRedo,
            toolHyperlink,
            toolTable,
            toolNew,
            toolExit,
            mnuFile1,
            toolCut,
            toolCopy,
            toolPaste,
            mnuEdit1,
            mnuInsert1,
            toolInsertFile2,
            mnuFormat1,
            mnuTable1,
            toolSend1,
            toolAddresses1,
            toolOptions,
            toolMessageFormat1,
            toolView1,
            toolBCC2,
            toolFrom2});
            // 
            // _EMailForm2_Toolbars_Dock_Area_Right
            // 
            this._EMailForm2_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._EMailForm2_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
            this._EMailForm2_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._EMailForm2_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._EMailForm2_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(672, 50);
            this._EMailForm2_Toolbars_Dock_Area_Right.Name = "_EMailForm2_Toolbars_Dock_Area_Right";
            this._EMailForm2_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 416);
            this._EMailForm2_Toolbars_Dock_Area_Right.ToolbarsManager = this.toolbarsManagerStandard;
            // 
            // _EMailForm2_Toolbars_Dock_Area_Top
            // 
            this._EMailForm2_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._EMailForm2_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
            this._EMailForm2_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._EMailForm2_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._EMailForm2_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._EMailForm2_Toolbars_Dock_Area_Top.Name = "_EMailForm2_Toolbars_Dock_Area_Top";
            this._EMailForm2_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(672, 50);
            this._EMailForm2_Toolbars_Dock_Area_Top.ToolbarsManager = this.toolbarsManagerStandard;
            // 
            // _EMailForm2_Toolbars_Dock_Area_Bottom
            // 
            this._EMailForm2_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._EMailForm2_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
            this._EMailForm2_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._EMailForm2_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._EMailForm2_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 466);
            this._EMailForm2_Toolbars_Dock_Area_Bottom.Name = "_EMailForm2_Toolbars_Dock_Area_Bottom";
            this._EMailForm2_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(672, 0);
            this._EMailForm2_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.toolbarsManagerStandard;
            // 
            // mailHeader
            // 
            this.mailHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(157)))), ((int)(((byte)(185)))), ((int)(((byte)(235)))));
            this.mailHeader.BccVisible = true;
            this.mailHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.mailHeader.FromVisible = true;
            this.mailHeader.Location = new System.Drawing.Point(0, 50);
            this.mailHeader.Name = "mailHeader";
            this.mailHeader.SenderAddress = "";
            this.mailHeader.Size = new System.Drawing.Size(672, 135);
            this.mailHeader.Subject = "";
            this.mailHeader.TabIndex = 0;
            this.mailHeader.ToButtonClick += new System.EventHandler(this.mailHeader_ToButtonClick);
            this.mailHeader.BccButtonClick += new System.EventHandler(this.mailHeader_BccButtonClick);
            this.mailHeader.CcButtonClick += new System.EventHandler(this.mailHeader_CcButtonClick);
            this.mailHeader.SubjectChanged += new MailHeader.SubjectChangedEventHandler(this.mailHeader_SubjectChanged);
            this.htmlEditor.DocumentLoaded += new HtmlEditorCtrl.DocumentLoadedDelegate(this.htmlEditor_ReadyStateComplete);
            this.toolbarsManagerStandard.BeforeToolDropdown += new BeforeToolDropdownEventHandler(this.toolbarsManagerStandard_BeforeToolDropdown);
            this.toolbarsManagerStandard.ToolValueChanged += new ToolEventHandler(this.toolbarsManagerStandard_ToolValueChanged);
            this.toolbarsManagerStandard.ToolClick += new ToolClickEventHandler(this.toolbarsManagerStandard_ToolClick);
            // 
            // EMailForm2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(672, 466);
            this.Controls.Add(this.panelEditor);
            this.Controls.Add(this.mailHeader);
            this.Controls.Add(this._EMailForm2_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._EMailForm2_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._EMailForm2_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._EMailForm2_Toolbars_Dock_Area_Bottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(268, 294);
            this.Name = "EMailForm2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Untitled Message";
            this.Load += new System.EventHandler(this.EMailForm2_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EMailForm2_FormClosing);
            this.panelEditor.ResumeLayout(false);
            this.panelEditor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.plainTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.toolbarsManagerStandard)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Designer variables

        private System.ComponentModel.IContainer components = null;

        private Panel panelEditor;

        private MailHeader mailHeader;

        private UltraToolbarsManager toolbarsManagerStandard;

        private UltraToolbarsDockArea _EMailForm2_Toolbars_Dock_Area_Left;

        private UltraToolbarsDockArea _EMailForm2_Toolbars_Dock_Area_Right;

        private UltraToolbarsDockArea _EMailForm2_Toolbars_Dock_Area_Top;

        private UltraToolbarsDockArea _EMailForm2_Toolbars_Dock_Area_Bottom;

        /// <summary>
        /// The Body property reads and writes plain text through this control's
        /// PlainTextEditorText, not through plainTextEditor.
        /// </summary>
        private HtmlEditorCtrl htmlEditor;

        private UltraTextEditor plainTextEditor;
        #endregion

        #region Properties
        
        /// <summary>
        /// The source message for reply, reply-all and forward; while it is null, LoadContent
        /// treats the form as a new message.
        /// </summary>
        private EMailMessage originalMessage = null;
        public EMailMessage OriginalMessage
        {
            get { return originalMessage; }
            set { originalMessage = value; }
        }

        /// <summary>
        /// No field backs this value: it is the format combo's current value. The private setter
        /// goes through SetMessageFormat, so setting it does not convert the editor.
        /// </summary>
        public MessageFormats MessageFormat 
        {
            get { return GetMessageFormat(); }
            private set { SetMessageFormat(value); }
        }

        public string Subject
        {
            get { return mailHeader.Subject; }
            set { mailHeader.Subject = value; }
        }

        /// <summary>
        /// Reads from whichever editor matches the current format. In HTML mode the setter only
        /// stages innerHtml, which reaches the screen when LoadContent runs at Load, so setting it
        /// after Load changes nothing visible.
        /// </summary>
        public string Body
        {
            get
            {
                switch (MessageFormat)
                {
                    case MessageFormats.HTML:
                        return htmlEditor.GetRawHtml();

                    case MessageFormats.PlainText:
                        return htmlEditor.PlainTextEditorText;

                    default:
                        return string.Empty;
                }
            }
            set
            {
                switch (MessageFormat)
                {
                    case MessageFormats.HTML:
                        innerHtml = value;
                        break;

                    case MessageFormats.PlainText:
                        htmlEditor.PlainTextEditorText = value;
                        break;
                }
            }
        }

        /// <summary>
        /// Can differ from the address shown in the header until Send copies the header's value
        /// into the message.
        /// </summary>
        public string SenderAddress
        {
            get { return message.SenderAddress; }
        }

        public string SenderName
        {
            get { return message.SenderName; }
        }

        /// <summary>
        /// This value and the two after it go straight to the message, and Send leaves them as the
        /// caller set them.
        /// </summary>
        public RelateAction RelateAction
        {
            get { return message.RelateAction; }
            set { message.RelateAction = value; }
        }

        public List<Guid> ObjectsToRelate
        {
            get { return message.ObjectsToRelate; }
            set { message.ObjectsToRelate = value; }
        }

        public Guid OriginalEmailId
        {
            get { return message.OriginalEmailId; }
            set { message.OriginalEmailId = value; }
        }

        /// <summary>
        /// Read during Load, where LoadContent may overwrite it with New.
        /// </summary>
        public MessageTypes MessageType
        {
            get { return messageType; }
            set { messageType = value; }
        }

        #endregion
       
    }
}
