/*
 * A fixed-size modal dialog with two masked text boxes; its OK and Cancel buttons close it with
 * their DialogResult, and the caller reads OldPassword and NewPassword after ShowDialog returns
 * OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolvoTro
{
    /// <summary>
    /// Asks for the current and the new password; the main window changes it through the API.
    /// </summary>
    public class ChangePasswordForm : Form
    {
        private readonly TextBox txtOldPassword = new TextBox { UseSystemPasswordChar = true };
        private readonly TextBox txtNewPassword = new TextBox { UseSystemPasswordChar = true };

        public ChangePasswordForm()
        {
            Text = "Change Password";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(320, 110);
            Controls.Add(new Label { Text = "Current password:", AutoSize = true, Location = new Point(12, 15) });
            txtOldPassword.SetBounds(130, 12, 178, 20);
            Controls.Add(new Label { Text = "New password:", AutoSize = true, Location = new Point(12, 45) });
            txtNewPassword.SetBounds(130, 42, 178, 20);
            // Setting DialogResult on the buttons is what closes the dialog, so no click handler
            // is needed.
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            btnOK.SetBounds(152, 76, 75, 23);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(233, 76, 75, 23);
            Controls.AddRange(new Control[] { txtOldPassword, txtNewPassword, btnOK, btnCancel });
            // Enter presses OK and Escape presses Cancel.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public string OldPassword
        {
            // Read from the text box, so the value stays available after the dialog closes, until
            // the form is disposed.
            get { return txtOldPassword.Text; }
        }

        public string NewPassword
        {
            get { return txtNewPassword.Text; }
        }
    }
}
