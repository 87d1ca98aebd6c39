/*
 * Offers a resizable dialog for editing long text. The caller sets Title and InputText, shows the
 * form, and reads InputText back when the result is DialogResult.OK. OK and Cancel close the form
 * only through their DialogResult values, with no click handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mesa
{
    /// <summary>
    /// A larger window to edit a memo field's text; InputText holds the text in and out.
    /// </summary>
    public class EditTextForm : Form
    {
        private TextBox txtInput;
        private Button btnOK;
        private Button btnCancel;

        public EditTextForm()
        {
            txtInput = new TextBox();
            txtInput.Multiline = true;
            txtInput.AcceptsReturn = true;
            txtInput.ScrollBars = ScrollBars.Vertical;
            txtInput.Location = new Point(8, 8);
            txtInput.Size = new Size(464, 300);
            txtInput.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(316, 316);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(397, 316);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            ClientSize = new Size(480, 348);
            Controls.Add(txtInput);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            // There is no accept button, so Enter adds a new line in the multiline box instead of
            // pressing OK. Only Escape has a keyboard shortcut, and it cancels.
            AcceptButton = null;
            CancelButton = btnCancel;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
        }

        public string InputText
        {
            get { return txtInput.Text; }
            set { txtInput.Text = value; }
        }

        /// <summary>
        /// Forwards to the form caption, so the caller can set the window title before showing the
        /// form.
        /// </summary>
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }
    }
}
