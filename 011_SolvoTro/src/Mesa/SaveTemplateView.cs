/*
 * A fixed dialog collects a merge template's name and details and hands every action to a
 * SaveTemplatePresenter, which it creates. The presenter reads and writes the fields through the
 * ISaveTemplateView members and drives the view through the enable, busy-indicator, section-list
 * and CloseView methods. The constructor builds a two-column table of captions and controls first,
 * then creates the presenter, then wires name changes, Save and Cancel to it. The view itself
 * holds no logic beyond mapping properties to controls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Dialog that names a mail-merge template and sets its details (subject, sender, section,
    /// description, security) before SaveTemplatePresenter saves it.
    /// </summary>
    public class SaveTemplateView : Form, ISaveTemplateView
    {
        private readonly SaveTemplatePresenter _presenter;
        private readonly TextBox txtName = new TextBox();
        private readonly TextBox txtSubject = new TextBox();
        private readonly TextBox txtSenderName = new TextBox();
        private readonly TextBox txtSenderEmail = new TextBox();
        private readonly ComboBox cboSection = new ComboBox();
        private readonly TextBox txtDescription = new TextBox();
        private readonly CheckBox chkPublic = new CheckBox();
        private readonly CheckBox chkProtected = new CheckBox();
        private readonly Label lblAuthor = new Label();
        private readonly Label lblModified = new Label();
        private readonly Label lblBusy = new Label();
        private readonly Button btnSave = new Button();
        private readonly Button btnCancel = new Button();
        private readonly TableLayoutPanel layout = new TableLayoutPanel();
        /// <summary>
        /// Has no control behind it; the value is only stored for whoever reads ObjectType.
        /// </summary>
        private int _objectType;

        public SaveTemplateView(MesaApiUi mesaApiUi, MergeTemplateInfo templateInfo)
        {
            Text = "Save Template";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(380, 330);
            layout.Dock = DockStyle.Top;
            layout.Height = 290;
            layout.ColumnCount = 2;
            AddRow("Name:", txtName);
            AddRow("Subject:", txtSubject);
            AddRow("Sender name:", txtSenderName);
            AddRow("Sender e-mail:", txtSenderEmail);
            AddRow("Section:", cboSection);
            AddRow("Description:", txtDescription);
            chkPublic.Text = "Public";
            chkProtected.Text = "Protected";
            AddRow(string.Empty, chkPublic);
            AddRow(string.Empty, chkProtected);
            AddRow("Author:", lblAuthor);
            AddRow("Modified:", lblModified);
            lblBusy.Dock = DockStyle.Bottom;
            btnSave.Text = "Save";
            btnCancel.Text = "Cancel";
            btnSave.Location = new Point(210, 298);
            btnCancel.Location = new Point(295, 298);
            // The buttons sit at absolute positions below the 290-pixel table, inside the
            // 330-pixel client area.
            Controls.AddRange(new Control[] { layout, btnSave, btnCancel, lblBusy });
            // Enter clicks Save and Escape clicks Cancel, so both keys go through the presenter
            // handlers wired below.
            AcceptButton = btnSave;
            CancelButton = btnCancel;
            // Created once every control exists. The handlers below all call _presenter, so they
            // are wired only after it is assigned.
            _presenter = new SaveTemplatePresenter(this, mesaApiUi, templateInfo);
            txtName.TextChanged += delegate { _presenter.NameDidChange(); };
            btnSave.Click += delegate { _presenter.SaveNoWait(); };
            btnCancel.Click += delegate { _presenter.Cancel(); };
            // Author and modified date stay hidden until AuthorInfo or the presenter turns them
            // on.
            ShowDetails(false);
        }

        private void AddRow(string label, Control control)
        {
            // Each call adds a caption and a control, which the two-column table places into the
            // next row.
            control.Dock = DockStyle.Fill;
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            layout.Controls.Add(control);
        }

        /// <summary>Shows the author and modified date (Save As of an existing template).</summary>
        public bool AuthorInfo
        {
            // Reads the label's Visible, which WinForms reports as false while the form itself is
            // not shown.
            get { return lblAuthor.Visible; }
            set { ShowDetails(value); }
        }

        public MergeTemplateInfo Template
        {
            get { return _presenter.Template; }
        }

        public string TemplateName { get { return txtName.Text; } set { txtName.Text = value; } }
        public string MailSubject { get { return txtSubject.Text; } set { txtSubject.Text = value; } }
        public int ObjectType { get { return _objectType; } set { _objectType = value; } }
        public string SenderName { get { return txtSenderName.Text; } set { txtSenderName.Text = value; } }
        public string SenderEmail { get { return txtSenderEmail.Text; } set { txtSenderEmail.Text = value; } }
        /// <summary>
        /// Sets Text rather than the selection, so a section that is not in the list can still be
        /// shown or typed.
        /// </summary>
        public string TabSection { get { return cboSection.Text; } set { cboSection.Text = value; } }
        public string Description { get { return txtDescription.Text; } set { txtDescription.Text = value; } }
        public bool Public { get { return chkPublic.Checked; } set { chkPublic.Checked = value; } }
        public bool Protected { get { return chkProtected.Checked; } set { chkProtected.Checked = value; } }
        public string Author { set { lblAuthor.Text = value; } }
        public string LastModified { set { lblModified.Text = value; } }

        public void ShowBusyIndicator(string message)
        {
            lblBusy.Text = message;
            // Only the text and cursor change; controls stay enabled unless the presenter also
            // calls EnableEditing.
            UseWaitCursor = true;
        }

        public void HideBusyIndicator()
        {
            lblBusy.Text = string.Empty;
            UseWaitCursor = false;
        }

        public void EnableSecurityControls(bool enable)
        {
            chkPublic.Enabled = chkProtected.Enabled = enable;
        }

        public void EnableEditing(bool enable)
        {
            // Disables or enables every input in the table. Labels are skipped so captions, author
            // and date stay readable. The buttons sit outside the table and are not affected.
            foreach (Control c in layout.Controls)
                if (!(c is Label))
                    c.Enabled = enable;
        }

        public void EnableSave(bool enable)
        {
            btnSave.Enabled = enable;
        }

        public void ShowDetails(bool show)
        {
            lblAuthor.Visible = lblModified.Visible = show;
        }

        public void LoadSections(List<string> sectionList)
        {
            cboSection.Items.Clear();
            // A null list leaves the section combo empty.
            if (sectionList != null)
                cboSection.Items.AddRange(sectionList.ToArray());
        }

        public void CloseView(bool success)
        {
            // Success gives OK, and anything else gives Cancel, to the code that showed the
            // dialog.
            DialogResult = success ? DialogResult.OK : DialogResult.Cancel;
            Close();
        }
    }
}
