/*
 * Collects a recipient, subject and body for one mail in a modal dialog. The constructor builds
 * every control by hand and fills the To box from the address passed in. After OK the caller reads
 * UseCBMail, EmailAddress and EmailSubject. When CRM sending is not chosen, OnOKClick copies a
 * non-empty body to the clipboard before closing, so the caller's mail program can get it by
 * paste. The body itself is never exposed as a property.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mesa
{
    /// <summary>
    /// Asks for the subject and body of a mail to one address. With "Send with the CRM mail"
    /// checked (only offered when mail is configured on the server) the caller sends it through the
    /// CRM; otherwise the body is put on the clipboard for the mail program the caller starts.
    /// </summary>
    public class EMailExternalForm : Form
    {
        /// <summary>
        /// May be null, and then the CRM mail option stays disabled.
        /// </summary>
        private MesaApiUi _mesaApiUi;
        private Label lblTo;
        private TextBox txtTo;
        private Label lblSubject;
        private TextBox txtSubject;
        private TextBox txtBody;
        private CheckBox chkUseCBMail;
        private Button btnOK;
        private Button btnCancel;

        public EMailExternalForm(string emailAddress, MesaApiUi mesaApiUi)
        {
            _mesaApiUi = mesaApiUi;

            lblTo = new Label();
            lblTo.Text = "To:";
            lblTo.Location = new Point(8, 11);
            lblTo.AutoSize = true;
            txtTo = new TextBox();
            txtTo.Location = new Point(70, 8);
            txtTo.Size = new Size(402, 20);
            txtTo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtTo.Text = emailAddress;

            lblSubject = new Label();
            lblSubject.Text = "Subject:";
            lblSubject.Location = new Point(8, 37);
            lblSubject.AutoSize = true;
            txtSubject = new TextBox();
            txtSubject.Location = new Point(70, 34);
            txtSubject.Size = new Size(402, 20);
            txtSubject.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            txtBody = new TextBox();
            txtBody.Multiline = true;
            txtBody.AcceptsReturn = true;
            txtBody.ScrollBars = ScrollBars.Vertical;
            txtBody.Location = new Point(8, 62);
            txtBody.Size = new Size(464, 220);
            txtBody.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            chkUseCBMail = new CheckBox();
            chkUseCBMail.Text = "Send with the CRM mail";
            chkUseCBMail.Location = new Point(8, 292);
            chkUseCBMail.AutoSize = true;
            chkUseCBMail.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            // Enabled only when an API object was given and it reports mail as configured. A
            // disabled box cannot be clicked and starts unchecked, so UseCBMail is then always
            // false.
            chkUseCBMail.Enabled = _mesaApiUi != null && _mesaApiUi.MailConfigured;

            btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.Location = new Point(316, 290);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // OK has no DialogResult of its own because OnOKClick must do its clipboard step
            // before it sets the result and closes the form.
            btnOK.Click += new EventHandler(OnOKClick);

            btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(397, 290);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            Text = "Send E-mail";
            ClientSize = new Size(480, 322);
            Controls.AddRange(new Control[] { lblTo, txtTo, lblSubject, txtSubject, txtBody, chkUseCBMail, btnOK, btnCancel });
            // No AcceptButton is set, so Enter never closes the dialog and the multiline body can
            // take new lines. Escape cancels through CancelButton.
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
        }

        public bool UseCBMail
        {
            get { return chkUseCBMail.Checked; }
        }

        public string EmailAddress
        {
            // Trimmed, so spaces typed around the address are dropped. An empty box gives an empty
            // string, not null.
            get { return txtTo.Text.Trim(); }
        }

        public string EmailSubject
        {
            get { return txtSubject.Text; }
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            // Skipped for an empty body because Clipboard.SetText rejects an empty string. With
            // CRM mail chosen the clipboard is left as it was.
            if (!UseCBMail && txtBody.Text.Length > 0)
            {
                Clipboard.SetText(txtBody.Text);
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
