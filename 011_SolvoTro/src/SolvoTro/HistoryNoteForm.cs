/*
 * A fixed dialog with a multiline note box and OK/Cancel buttons that set the dialog result. The
 * caller reads the typed text from Results after ShowDialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolvoTro
{
    /// <summary>
    /// Asks for the text of a history note; Results holds it after OK.
    /// </summary>
    public class HistoryNoteForm : Form
    {
        private readonly TextBox txtNote = new TextBox();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public HistoryNoteForm(string caption)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(360, 200);
            txtNote.Multiline = true;
            txtNote.ScrollBars = ScrollBars.Vertical;
            txtNote.SetBounds(10, 10, 340, 145);
            btnOK.Text = "OK";
            btnOK.DialogResult = DialogResult.OK;
            btnOK.SetBounds(194, 165, 75, 23);
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(275, 165, 75, 23);
            Controls.AddRange(new Control[] { txtNote, btnOK, btnCancel });
            // The note box leaves AcceptsReturn false, so pressing Enter in it presses OK instead
            // of starting a new line.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public string Results
        {
            // Returns the text exactly as typed, without trimming. It is filled even when the
            // dialog was cancelled, so check the dialog result first.
            get { return txtNote.Text; }
        }
    }
}
