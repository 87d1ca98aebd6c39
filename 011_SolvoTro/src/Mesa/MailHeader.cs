/*
 * Presents the header of an email message as a WinForms user control with From, To, Cc, Bcc,
 * Subject and attachment rows. Addresses live only as delimited text in the To, Cc and Bcc
 * editors: reading Recipients rebuilds one shared collection from that text, and UpdateRecipients
 * writes a collection back as semicolon-joined text. Attachments go from the file dialog through
 * AddAttachments into both the list view, where each item is tagged with its EmailAttachment, and
 * the attachments collection, and deletion removes them from both. Button clicks and subject edits
 * are passed on as the control's own events. Showing or hiding a row calls ResizeControl so the
 * height fits the visible rows.
 */
using Infragistics.Win.UltraWinEditors;
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Mesa
{
    /// <summary>
    /// Summary description for MailHeader.
    /// </summary>
    public class MailHeader : System.Windows.Forms.UserControl
    {
        #region event handlers
        /// <summary>
        /// Event handler for the To button click event.
        /// </summary>
        private EventHandler toButtonClicked;
        /// <summary>
        /// Event handler for the Cc button click event.
        /// </summary>
        private EventHandler ccButtonClicked;
        /// <summary>
        /// Event handler for the Bcc button click event.
        /// </summary>
        private EventHandler bccButtonClicked;
        /// <summary>
        /// Event handler for when the subject changes.
        /// </summary>
        private SubjectChangedEventHandler subjectChanged;

        /// <summary>
        /// Delegate for when the subject changes.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        public delegate void SubjectChangedEventHandler(object source, SubjectChangedEventArgs e);
        
        #endregion

        /// <summary>
        /// Gets the collection of destination email addresses.
        /// </summary>
        public RecipientCollection Recipients
        {
            get
            {
                // Clearing before parsing keeps repeated reads from piling up duplicates; every
                // read returns the same collection instance, so a reference a caller kept from an
                // earlier read is rebuilt too.
                recipients.Clear();
                ParseRecipients();
                return recipients;
            }
        }

        /// <summary>
        /// Gets/sets whether the Bcc row should be visible.
        /// </summary>
        public bool BccVisible
        {
            get { return panelBcc.Visible; }
            set 
            { 
                // Resizing after the change lets the height reflect the new state of the Bcc row.
                panelBcc.Visible = value; 
                ResizeControl();
            }
        }

        /// <summary>
        /// Gets/sets whether the From row should be visbible.
        /// </summary>
        public bool FromVisible
        {
            get { return panelFrom.Visible; }
            set 
            { 
                panelFrom.Visible = value; 
                ResizeControl();
            }
        }

        /// <summary>
        /// Gets/sets the sender's email address.
        /// </summary>
        public string SenderAddress
        {
            get { return txtFrom.Text; }
            set 
            { 
                txtFrom.Text = value; 
                // Reads the text back from the editor, so setting null or an empty string hides
                // the From row and any other value shows it.
                FromVisible = !String.IsNullOrEmpty(txtFrom.Text);
            }
        }

        /// <summary>
        /// Gets/sets the message subject.
        /// </summary>
        public string Subject
        {
            get { return txtSubject.Text; }
            // Assigning here goes through the editor, so txtSubject_TextChanged can raise
            // SubjectChanged for changes made in code as well as by typing.
            set { txtSubject.Text = value; }
        }

        /// <summary>
        /// Gets the collection of email attachments.
        /// </summary>
        public AttachmentCollection Attachments
        {
            // Returns the live collection; items added to it directly get no list view entry and
            // do not make the attachments row appear, unlike AddAttachments.
            get { return attachments; }
        }

        #region event stuff
        /// <summary>
        /// Creates the event for when the To button is clicked.
        /// </summary>
        public event EventHandler ToButtonClick
        {
            // The explicit accessors store subscribers in the private delegate fields that the
            // On... methods invoke.
            add { toButtonClicked += value; }
            remove {toButtonClicked -= value; }
        }

        /// <summary>
        /// Creates the event for when the Cc button is clicked.
        /// </summary>
        public event EventHandler CcButtonClick
        {
            add { ccButtonClicked += value; }
            remove { ccButtonClicked -= value; }
        }        
        
        /// <summary>
        /// Creates the event for when the Bcc button is clicked.
        /// </summary>
        public event EventHandler BccButtonClick
        {
            add { bccButtonClicked += value; }
            remove { bccButtonClicked -= value; }
        }
        
        /// <summary>
        /// Creates the event for when the subject changes.
        /// </summary>
        public event SubjectChangedEventHandler SubjectChanged
        {
            add { subjectChanged += value; }
            remove { subjectChanged -= value; }
        }             

        /// <summary>
        /// Callback for when the To button is clicked.
        /// </summary>
        private void OnToButtonClicked()
        {
            // Copying to a local first means a handler removed after the null check cannot leave a
            // null delegate to call.
            EventHandler handler = toButtonClicked;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Callback for when the Cc button is clicked.
        /// </summary>
        private void OnCcButtonClicked()
        {
            EventHandler handler = ccButtonClicked;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Callback for when the Bcc button is clicked.
        /// </summary>
        private void OnBccButtonClicked()
        {
            EventHandler handler = bccButtonClicked;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Callback for when the subject changes.
        /// </summary>
        private void OnSubjectChanged()
        {
            SubjectChangedEventHandler handler = subjectChanged;
            if (handler != null)
            {
                // The event args carry the editor text as it is at the moment of the change.
                handler(this, new SubjectChangedEventArgs(txtSubject.Text));
            }
        }
        #endregion

        /// <summary>
        /// Callback for when the control is loaded.
        /// </summary>
        private void MailHeader_Load(object sender, EventArgs e)
        {
            // Sets the first height from the designer state, where the From and Attachments rows
            // start hidden.
            ResizeControl();
        }

        #region event handlers for child controls (Infragistics stuff)
        /// <summary>
        /// Event handler for when the Attach button is clicked.
        /// </summary>
        private void btnAttach_Click(object sender, EventArgs e)
        {
            Attach();
        }

        /// <summary>
        /// Event handler for when the To button is clicked.
        /// </summary>
        private void btnTo_Click(object sender, EventArgs e)
        {
            OnToButtonClicked();
        }

        /// <summary>
        /// Event handler for when the Cc button is clicked.
        /// </summary>
        private void btnCc_Click(object sender, EventArgs e)
        {
            OnCcButtonClicked();
        }

        /// <summary>
        /// Event handler for when the Bcc button is clicked.
        /// </summary>
        private void btnBcc_Click(object sender, EventArgs e)
        {
            OnBccButtonClicked();
        }

        /// <summary>
        /// Event handler for when the subject text changes.
        /// </summary>
        private void txtSubject_TextChanged(object sender, EventArgs e)
        {
            OnSubjectChanged();
        }
        
        /// <summary>
        /// Event handler for when the key is up
        /// </summary>
        private void lvAttachments_KeyUp(object sender, KeyEventArgs e)
        {
            // if the key was the delete key, delete the selected attachments.
            if (e.KeyCode == Keys.Delete)
            {
                // Reacts on key release, so one press of Delete removes the selection once.
                DeleteSelectedAttachments();
            }
        }

        /// <summary>
        /// Event handler for when the Delete menu item is clicked.
        /// </summary>
        private void toolDelete_Click(object sender, EventArgs e)
        {
            DeleteSelectedAttachments();
        }

        /// <summary>
        /// Event handler for when the Select All menu item is clicked.
        /// </summary>
        private void toolSelectAll_Click(object sender, EventArgs e)
        {
            SelectAllAttachments();
        }

        /// <summary>
        /// Event handler for when the context menu opens.
        /// </summary>
        private void attachContextMenu_Opening(object sender, CancelEventArgs e)
        {
            // The Delete item is recomputed each time the menu opens, so it follows the current
            // selection.
            ToggleToolDeleteEnabled();
        }
        #endregion

        /// <summary>
        /// Not an independent store: the Recipients getter clears and refills it from the editor
        /// text.
        /// </summary>
        private RecipientCollection recipients = new RecipientCollection();
        /// <summary>
        /// Kept in step with the items in lvAttachments by AddAttachments and
        /// DeleteSelectedAttachments.
        /// </summary>
        private AttachmentCollection attachments = new AttachmentCollection();
        
        /// <summary>
        /// Every other member depends on the child controls that InitializeComponent creates.
        /// </summary>
        public MailHeader()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resize the control to fit the visible control.
        /// </summary>
        private void ResizeControl()
        {
            // Sums the heights of the visible direct children, the top-docked row panels. For
            // example, with To, Cc, Bcc and Subject showing it gives 4 × 27 = 108, and showing the
            // 46-high attachments row as well gives 154; with nothing visible the height becomes
            // 0.
            int height = 0;
            foreach (Control control in this.Controls)
            {
                if (control.Visible)
                {
                    height += control.Height;
                }
            }
            this.Height = height;
        }

        #region public methods
        /// <summary>
        /// Open the insert file dialog and gets attachments.
        /// </summary>
        public void Attach()
        {
            // The dialog allows multiple selection, so FileNames can hold several paths;
            // cancelling adds nothing.
            DialogResult result = insertFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                string[] filePaths = insertFileDialog.FileNames;
                AddAttachments(filePaths);
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Check whether the attachments panel should be visible.
        /// </summary>
        private void CheckAttachmentsVisibility()
        {
            // The row is only ever turned on here; it stays visible once shown.
            if (!panelAttachments.Visible && lvAttachments.Items.Count > 0)
            {
                panelAttachments.Visible = true;
                ResizeControl();
            }
        }

        /// <summary>
        /// Delete the attachments that are selected in the attachment list view.
        /// </summary>
        private void DeleteSelectedAttachments()
        {
            // for each attachment selected in the list view,
            // remove it from the message and the list view
            foreach (ListViewItem item in lvAttachments.SelectedItems)
            {
                // The Tag holds the EmailAttachment set in AddAttachments; an item without one is
                // still removed from the list.
                EmailAttachment attachment = item.Tag as EmailAttachment;
                if (attachment != null)
                {
                    Attachments.Remove(attachment);
                }
                
                lvAttachments.Items.Remove(item);
            }
        }

        /// <summary>
        /// Select all attachments in the attachment list view.
        /// </summary>
        private void SelectAllAttachments()
        {
            // for each item in the list view, set it to selected.
            foreach (ListViewItem item in lvAttachments.Items)
            {                
                // Only changes selection in the list; the attachment collection is untouched.
                item.Selected = true;
            }
        }

        /// <summary>
        /// Check whether the Delete menu item should be enabled.
        /// </summary>
        private void ToggleToolDeleteEnabled()
        {
            // if there are no selected attachments, disable the context menu Delete item            
            if (lvAttachments.SelectedItems.Count == 0)
            {
                // Leaves the menu in a state that cannot reach DeleteSelectedAttachments with
                // nothing selected.
                toolDelete.Enabled = false;
            }
            // otherwise, enable
            else
            {
                toolDelete.Enabled = true;
            }
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Pairs each path with its bare file name, for example a path ending in report.pdf becomes
        /// name report.pdf with the full path kept, then passes the batch to the collection
        /// overload and returns only this batch. A null array returns an empty collection and
        /// changes nothing on screen.
        /// </summary>
        internal AttachmentCollection AddAttachments(string[] filePaths)
        {
            AttachmentCollection curAttach = new AttachmentCollection();
            
            // get the filename from the path
            if (filePaths != null)
            {
                string filePath = string.Empty;
                string fileName = string.Empty;

                for (int i = 0; i < filePaths.Length; i++)
                {
                    filePath = filePaths[i];
                    fileName = Path.GetFileName(filePath);
                    curAttach.Add(fileName, filePath);
                }
                // Picks the AttachmentCollection overload, which updates the list view and the
                // message collection.
                AddAttachments(curAttach);
            }
           
            return curAttach;
        }

        /// <summary>
        /// The parameter shadows the attachments field, which is why the message collection is
        /// reached through this.Attachments. Each attachment gets a list item with image index 0
        /// and its file name as text.
        /// </summary>
        internal void AddAttachments(AttachmentCollection attachments)
        {
            foreach (EmailAttachment attachment in attachments)
            {
                ListViewItem item = new ListViewItem(attachment.FileName, 0);
                if (item != null)
                {

                    // add a ListViewItem for the attachment, storing the EmailAttachment
                    // in the Tag to make it easier to get when we delete the attachment
                    lvAttachments.Items.Add(item);
                    // The tag links the item back to its attachment so DeleteSelectedAttachments
                    // can remove the same object from the collection.
                    item.Tag = attachment;

                    // add to the attachment collection for the message
                    this.Attachments.Add(attachment);
                }

                
            }
            
            // Runs once after the whole batch, so the row appears if the list now has any items.
            CheckAttachmentsVisibility();
        }

        /// <summary>
        /// Fill the recipient collection from the To, Cc and Bcc text boxes.
        /// </summary>
        private void ParseRecipients()
        {
            string recipAddress = string.Empty;

            string[] toString = txtTo.Text.Split(' ', ';', ',');
            string[] ccString = txtCc.Text.Split(' ', ';', ',');
            string[] bccString = txtBcc.Text.Split(' ', ';', ',');

            // The collection is filled in order: all To, then Cc, then Bcc. Addresses are not
            // checked or deduplicated, so a repeated address gives repeated entries.
            for (int i = 0; i < toString.Length; i++)
            {
                recipAddress = toString[i];

                // only add to our collection if it's not a null string
                if (!string.IsNullOrEmpty(recipAddress))
                {
                    // add to new recipient list
                    recipients.Add(new EmailRecipient
                                    (recipAddress, RecipientType.To));
                }
            }

            // Same handling as the To loop, tagging entries as Cc.
            for (int i = 0; i < ccString.Length; i++)
            {
                recipAddress = ccString[i];

                // only add to our collection if it's not a null string
                if (!string.IsNullOrEmpty(recipAddress))
                {
                    // add to new recipient list
                    recipients.Add(new EmailRecipient
                                    (recipAddress, RecipientType.Cc));
                }
            }

            // Same handling again, tagging entries as Bcc.
            for (int i = 0; i < bccString.Length; i++)
            {
                recipAddress = bccString[i];

                // only add to our collection if it's not a null string
                if (!string.IsNullOrEmpty(recipAddress))
                {
                    // add to new recipient list
                    recipients.Add(new EmailRecipient
                                    (recipAddress, RecipientType.Bcc));
                }
            }
        }

        /// <summary>
        /// Initialize the controls with the values in the recipient collection.
        /// </summary>
        /// <param name="recipients"></param>
        internal void UpdateRecipients(RecipientCollection recipients)
        {
            //Clear txtboxes or the email will just "grow" everytime it's reloaded, or re-saved
            txtTo.Text = string.Empty;
            // Emptying all three editors first keeps the later appends from adding to whatever
            // text was there.
            txtCc.Text = string.Empty;
            txtBcc.Text = string.Empty;

            UltraTextEditor txtBox = null;

            foreach (EmailRecipient recip in recipients)
            {
                // figure out if the recipient type should go in the To, Cc or Bcc list
                switch (recip.Type)
                {
                    // The recipient's type chooses the editor to append to.
                    case RecipientType.To:
                        txtBox = txtTo;
                        break;

                    case RecipientType.Cc:
                        txtBox = txtCc;
                        break;

                    case RecipientType.Bcc:
                        txtBox = txtBcc;
                        break;
                }

                // delimit if necessary
                if (!string.IsNullOrEmpty(txtBox.Text))
                    txtBox.Text += ";";           // delimit recipient email addresses w/a semicolon

                // add recipient
                txtBox.Text += recip.Address;
            }

            // make Bcc visible if there are Bcc recipeints
            if (BccVisible == false && !string.IsNullOrEmpty(txtBcc.Text))
            {
                // Turns the Bcc row on but never off. For example, To a, To b and Bcc c give txtTo
                // "a;b" and txtBcc "c" and show the row; since ';' is a separator, ParseRecipients
                // reads the same three back.
                BccVisible = true;
            }
        }        
        #endregion

        /// <summary>
        /// Builds the row panels, all docked to the top and 27 high except the 46-high attachments
        /// row, with From and Attachments hidden. The panels are added in reverse order because the
        /// last top-docked control added sits highest, giving From, To, Cc, Bcc, Subject,
        /// Attachments from top to bottom. It also wires the click, text, key, menu-opening and
        /// Load handlers; btnFrom gets no click handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MailHeader));
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            this.panelFrom = new System.Windows.Forms.Panel();
            this.txtFrom = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.btnFrom = new Infragistics.Win.Misc.UltraButton();
            this.panelTo = new System.Windows.Forms.Panel();
            this.txtTo = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.btnTo = new Infragistics.Win.Misc.UltraButton();
            this.panelCc = new System.Windows.Forms.Panel();
            this.txtCc = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.btnCc = new Infragistics.Win.Misc.UltraButton();
            this.panelSubject = new System.Windows.Forms.Panel();
            this.txtSubject = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.ultraLblSubject = new Infragistics.Win.Misc.UltraLabel();
            this.btnBcc = new Infragistics.Win.Misc.UltraButton();
            this.txtBcc = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.panelBcc = new System.Windows.Forms.Panel();
            this.panelAttachments = new System.Windows.Forms.Panel();
            this.lvAttachments = new System.Windows.Forms.ListView();
            this.AttachHeader = new System.Windows.Forms.ColumnHeader();
            this.attachContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.btnAttach = new Infragistics.Win.Misc.UltraButton();
            this.insertFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.panelFrom.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtFrom)).BeginInit();
            this.panelTo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtTo)).BeginInit();
            this.panelCc.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCc)).BeginInit();
            this.panelSubject.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSubject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBcc)).BeginInit();
            this.panelBcc.SuspendLayout();
            this.panelAttachments.SuspendLayout();
            this.attachContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelFrom
            // 
            this.panelFrom.BackColor = System.Drawing.Color.Transparent;
            this.panelFrom.Controls.Add(this.txtFrom);
            this.panelFrom.Controls.Add(this.btnFrom);
            this.panelFrom.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelFrom.Location = new System.Drawing.Point(0, 0);
            this.panelFrom.Name = "panelFrom";
            this.panelFrom.Size = new System.Drawing.Size(680, 27);
            this.panelFrom.TabIndex = 0;
            this.panelFrom.Visible = false;
            // 
            // txtFrom
            // 
            this.txtFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFrom.Location = new System.Drawing.Point(73, 3);
            this.txtFrom.Name = "txtFrom";
            this.txtFrom.Size = new System.Drawing.Size(604, 21);
            this.txtFrom.TabIndex = 1;
            // 
            // btnFrom
            // 
            appearance1.TextHAlignAsString = "Center";
            this.btnFrom.Appearance = appearance1;
            this.btnFrom.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Flat;
            this.btnFrom.ImageTransparentColor = System.Drawing.Color.Empty;
            this.btnFrom.Location = new System.Drawing.Point(3, 3);
            this.btnFrom.Name = "btnFrom";
            this.btnFrom.ShowFocusRect = false;
            this.btnFrom.ShowOutline = false;
            this.btnFrom.Size = new System.Drawing.Size(64, 21);
            this.btnFrom.TabIndex = 0;
            this.btnFrom.Text = "From:";
            this.btnFrom.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            // 
            // panelTo
            // 
            this.panelTo.Controls.Add(this.txtTo);
            this.panelTo.Controls.Add(this.btnTo);
            this.panelTo.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTo.Location = new System.Drawing.Point(0, 27);
            this.panelTo.Name = "panelTo";
            this.panelTo.Size = new System.Drawing.Size(680, 27);
            this.panelTo.TabIndex = 1;
            // 
            // txtTo
            // 
            this.txtTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTo.Location = new System.Drawing.Point(73, 3);
            this.txtTo.Name = "txtTo";
            this.txtTo.Size = new System.Drawing.Size(604, 21);
            this.txtTo.TabIndex = 1;
            // 
            // btnTo
            // 
            appearance2.Image = resources.GetObject("appearance2.Image");
            appearance2.TextHAlignAsString = "Left";
            this.btnTo.Appearance = appearance2;
            this.btnTo.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.btnTo.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnTo.Location = new System.Drawing.Point(3, 3);
            this.btnTo.Name = "btnTo";
            this.btnTo.Size = new System.Drawing.Size(64, 21);
            this.btnTo.TabIndex = 0;
            this.btnTo.Text = "To...";
            this.btnTo.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnTo.Click += new System.EventHandler(this.btnTo_Click);
            // 
            // panelCc
            // 
            this.panelCc.Controls.Add(this.txtCc);
            this.panelCc.Controls.Add(this.btnCc);
            this.panelCc.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCc.Location = new System.Drawing.Point(0, 54);
            this.panelCc.Name = "panelCc";
            this.panelCc.Size = new System.Drawing.Size(680, 27);
            this.panelCc.TabIndex = 2;
            // 
            // txtCc
            // 
            this.txtCc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCc.Location = new System.Drawing.Point(73, 3);
            this.txtCc.Name = "txtCc";
            this.txtCc.Size = new System.Drawing.Size(604, 21);
            this.txtCc.TabIndex = 1;
            // 
            // btnCc
            // 
            appearance3.Image = resources.GetObject("appearance3.Image");
            appearance3.TextHAlignAsString = "Left";
            this.btnCc.Appearance = appearance3;
            this.btnCc.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.btnCc.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCc.Location = new System.Drawing.Point(3, 3);
            this.btnCc.Name = "btnCc";
            this.btnCc.Size = new System.Drawing.Size(64, 21);
            this.btnCc.TabIndex = 0;
            this.btnCc.Text = "Cc...";
            this.btnCc.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnCc.Click += new System.EventHandler(this.btnCc_Click);
            // 
            // panelSubject
            // 
            this.panelSubject.BackColor = System.Drawing.Color.Transparent;
            this.panelSubject.Controls.Add(this.txtSubject);
            this.panelSubject.Controls.Add(this.ultraLblSubject);
            this.panelSubject.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelSubject.Location = new System.Drawing.Point(0, 108);
            this.panelSubject.Name = "panelSubject";
            this.panelSubject.Size = new System.Drawing.Size(680, 27);
            this.panelSubject.TabIndex = 4;
            // 
            // txtSubject
            // 
            this.txtSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSubject.Location = new System.Drawing.Point(73, 3);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.Size = new System.Drawing.Size(604, 21);
            this.txtSubject.TabIndex = 1;
            this.txtSubject.TextChanged += new System.EventHandler(this.txtSubject_TextChanged);
            // 
            // ultraLblSubject
            // 
            appearance4.TextHAlignAsString = "Center";
            appearance4.TextVAlignAsString = "Middle";
            this.ultraLblSubject.Appearance = appearance4;
            this.ultraLblSubject.Location = new System.Drawing.Point(3, 3);
            this.ultraLblSubject.Name = "ultraLblSubject";
            this.ultraLblSubject.Size = new System.Drawing.Size(64, 21);
            this.ultraLblSubject.TabIndex = 0;
            this.ultraLblSubject.Text = "Subject:";
            // 
            // btnBcc
            // 
            appearance5.Image = resources.GetObject("appearance5.Image");
            appearance5.TextHAlignAsString = "Left";
            this.btnBcc.Appearance = appearance5;
            this.btnBcc.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.btnBcc.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnBcc.Location = new System.Drawing.Point(3, 3);
            this.btnBcc.Name = "btnBcc";
            this.btnBcc.Size = new System.Drawing.Size(64, 21);
            this.btnBcc.TabIndex = 0;
            this.btnBcc.Text = "Bcc...";
            this.btnBcc.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnBcc.Click += new System.EventHandler(this.btnBcc_Click);
            // 
            // txtBcc
            // 
            this.txtBcc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtBcc.Location = new System.Drawing.Point(73, 3);
            this.txtBcc.Name = "txtBcc";
            this.txtBcc.Size = new System.Drawing.Size(604, 21);
            this.txtBcc.TabIndex = 1;
            // 
            // panelBcc
            // 
            this.panelBcc.Controls.Add(this.txtBcc);
            this.panelBcc.Controls.Add(this.btnBcc);
            this.panelBcc.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelBcc.Location = new System.Drawing.Point(0, 81);
            this.panelBcc.Name = "panelBcc";
            this.panelBcc.Size = new System.Drawing.Size(680, 27);
            this.panelBcc.TabIndex = 3;
            // 
            // panelAttachments
            // 
            this.panelAttachments.Controls.Add(this.lvAttachments);
            this.panelAttachments.Controls.Add(this.btnAttach);
            this.panelAttachments.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelAttachments.Location = new System.Drawing.Point(0, 135);
            this.panelAttachments.Name = "panelAttachments";
            this.panelAttachments.Size = new System.Drawing.Size(680, 46);
            this.panelAttachments.TabIndex = 5;
            this.panelAttachments.Visible = false;
            // 
            // lvAttachments
            // 
            this.lvAttachments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvAttachments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.AttachHeader});
            this.lvAttachments.ContextMenuStrip = this.attachContextMenu;
            this.lvAttachments.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lvAttachments.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.lvAttachments.Location = new System.Drawing.Point(73, 3);
            this.lvAttachments.Name = "lvAttachments";
            this.lvAttachments.Size = new System.Drawing.Size(604, 40);
            this.lvAttachments.TabIndex = 1;
            this.lvAttachments.UseCompatibleStateImageBehavior = false;
            this.lvAttachments.View = System.Windows.Forms.View.SmallIcon;
            this.lvAttachments.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lvAttachments_KeyUp);
            // 
            // AttachHeader
            // 
            this.AttachHeader.Width = 200;
            // 
            // attachContextMenu
            // 
            this.attachContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolDelete,
            this.toolStripSeparator1,
            this.toolSelectAll});
            this.attachContextMenu.Name = "attachContextMenu";
            this.attachContextMenu.Size = new System.Drawing.Size(123, 54);
            this.attachContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.attachContextMenu_Opening);
            // 
            // toolDelete
            // 
            this.toolDelete.Name = "toolDelete";
            this.toolDelete.Size = new System.Drawing.Size(122, 22);
            this.toolDelete.Text = "Delete";
            this.toolDelete.Click += new System.EventHandler(this.toolDelete_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(119, 6);
            // 
            // toolSelectAll
            // 
            this.toolSelectAll.Name = "toolSelectAll";
            this.toolSelectAll.Size = new System.Drawing.Size(122, 22);
            this.toolSelectAll.Text = "Select All";
            this.toolSelectAll.Click += new System.EventHandler(this.toolSelectAll_Click);
            // 
            // btnAttach
            // 
            this.btnAttach.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            this.btnAttach.Location = new System.Drawing.Point(3, 3);
            this.btnAttach.Name = "btnAttach";
            this.btnAttach.Size = new System.Drawing.Size(64, 21);
            this.btnAttach.TabIndex = 0;
            this.btnAttach.Text = "Attach...";
            this.btnAttach.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            this.btnAttach.Click += new System.EventHandler(this.btnAttach_Click);
            // 
            // insertFileDialog
            // 
            this.insertFileDialog.Filter = "All files (*.*)|*.*";
            this.insertFileDialog.Multiselect = true;
            this.insertFileDialog.Title = "Insert File";
            // 
            // MailHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
            this.Controls.Add(this.panelAttachments);
            this.Controls.Add(this.panelSubject);
            this.Controls.Add(this.panelBcc);
            this.Controls.Add(this.panelCc);
            this.Controls.Add(this.panelTo);
            this.Controls.Add(this.panelFrom);
            this.Name = "MailHeader";
            this.Size = new System.Drawing.Size(680, 250);
            this.Load += new System.EventHandler(this.MailHeader_Load);
            this.panelFrom.ResumeLayout(false);
            this.panelFrom.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtFrom)).EndInit();
            this.panelTo.ResumeLayout(false);
            this.panelTo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtTo)).EndInit();
            this.panelCc.ResumeLayout(false);
            this.panelCc.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtCc)).EndInit();
            this.panelSubject.ResumeLayout(false);
            this.panelSubject.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtSubject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txtBcc)).EndInit();
            this.panelBcc.ResumeLayout(false);
            this.panelBcc.PerformLayout();
            this.panelAttachments.ResumeLayout(false);
            this.attachContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panelFrom;
        private Infragistics.Win.Misc.UltraButton btnFrom;
        /// <summary>
        /// Also backs SenderAddress, whose value decides whether the From row shows.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtFrom;
        private System.Windows.Forms.Panel panelTo;
        /// <summary>
        /// Its text is the only store of To addresses and is parsed on every read of Recipients.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtTo;
        private Infragistics.Win.Misc.UltraButton btnTo;
        private System.Windows.Forms.Panel panelCc;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtCc;
        private Infragistics.Win.Misc.UltraButton btnCc;
        private System.Windows.Forms.Panel panelSubject;
        /// <summary>
        /// Its TextChanged handler is what raises the SubjectChanged event.
        /// </summary>
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtSubject;
        private Infragistics.Win.Misc.UltraButton btnBcc;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor txtBcc;
        /// <summary>
        /// Toggled through BccVisible, which also resizes the control.
        /// </summary>
        private System.Windows.Forms.Panel panelBcc;
        /// <summary>
        /// Shown by CheckAttachmentsVisibility once the list has items.
        /// </summary>
        private System.Windows.Forms.Panel panelAttachments;
        private Infragistics.Win.Misc.UltraButton btnAttach;
        /// <summary>
        /// Set up with multiple selection and an all-files filter for Attach.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog insertFileDialog;
        /// <summary>
        /// Each item's Tag holds the EmailAttachment it shows.
        /// </summary>
        private System.Windows.Forms.ListView lvAttachments;
        /// <summary>
        /// Owns the context menu created with it in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ColumnHeader AttachHeader;
        private System.Windows.Forms.ContextMenuStrip attachContextMenu;
        /// <summary>
        /// Enabled only while attachments are selected, set each time the menu opens.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem toolDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolSelectAll;
        private Infragistics.Win.Misc.UltraLabel ultraLblSubject;
    }
}
