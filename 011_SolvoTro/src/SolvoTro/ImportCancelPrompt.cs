/*
 * A fixed dialog with two radio buttons, one to keep an import and one to clear it. The caller
 * shows it, checks the dialog result, then reads the choice with GetCancelOptions.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolvoTro
{
    /// <summary>
    /// Asked when the duplicates workbench of an import is cancelled: keep the imported items or
    /// clear the import.
    /// </summary>
    public class ImportCancelPrompt : Form
    {
        public enum ImportCancelDuplicateOptions
        {
            KeepImport,
            ClearImport
        }

        private readonly RadioButton rbKeep = new RadioButton();
        private readonly RadioButton rbClear = new RadioButton();

        public ImportCancelPrompt(string name)
        {
            Text = "Cancel Duplicate Checking";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(360, 130);
            // The name passed in is put unchanged into both option texts.
            rbKeep.Text = string.Format("Keep the imported {0} items", name);
            // Keep starts checked, and both radio buttons share one parent, so exactly one of them
            // is checked at any time.
            rbKeep.Checked = true;
            rbKeep.SetBounds(12, 12, 336, 22);
            rbClear.Text = string.Format("Clear the import (delete the imported {0} items)", name);
            rbClear.SetBounds(12, 40, 336, 22);
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            btnOK.SetBounds(192, 95, 75, 23);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(273, 95, 75, 23);
            Controls.AddRange(new Control[] { rbKeep, rbClear, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public ImportCancelDuplicateOptions GetCancelOptions()
        {
            // Anything other than Clear being checked maps to KeepImport. The answer does not
            // reflect OK or Cancel, so the dialog result has to be checked separately.
            return rbClear.Checked ? ImportCancelDuplicateOptions.ClearImport : ImportCancelDuplicateOptions.KeepImport;
        }
    }
}
