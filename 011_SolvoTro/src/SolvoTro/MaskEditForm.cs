/*
 * A fixed dialog with an editable country-code combo and a free-text number box. The caller fills
 * SelectedCountry and PhoneNumber, shows the dialog and reads both back after OK. No mask or check
 * is applied to either value here.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mesa;

namespace SolvoTro
{
    /// <summary>
    /// Edits a phone number and its country code outside the masked field, so a number that does
    /// not fit the mask can still be entered.
    /// </summary>
    public class MaskEditForm : Form
    {
        private readonly ComboBox cboCountry = new ComboBox();
        private readonly TextBox txtNumber = new TextBox();
        private MesaApiUi _mesaApiUi;

        public MaskEditForm()
        {
            Text = "Phone Number";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(300, 110);
            Controls.Add(new Label { Text = "Country code:", AutoSize = true, Location = new Point(12, 15) });
            cboCountry.SetBounds(110, 12, 178, 21);
            Controls.Add(new Label { Text = "Number:", AutoSize = true, Location = new Point(12, 45) });
            txtNumber.SetBounds(110, 42, 178, 20);
            Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
            btnOK.SetBounds(132, 78, 75, 23);
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(213, 78, 75, 23);
            Controls.AddRange(new Control[] { cboCountry, txtNumber, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public void SetApi(MesaApiUi mesaApiUi)
        {
            _mesaApiUi = mesaApiUi;
        }

        public string SelectedCountry
        {
            // The combo keeps its default editable style, so this returns whatever was typed, not
            // only a listed entry.
            get { return cboCountry.Text; }
            set
            {
                // A non-empty code that is not in the list is added first so it appears as an
                // entry; a null or empty value is not added.
                if (!string.IsNullOrEmpty(value) && !cboCountry.Items.Contains(value))
                    cboCountry.Items.Add(value);
                // Assigned even when empty, which clears any text shown before.
                cboCountry.Text = value;
            }
        }

        public string PhoneNumber
        {
            get { return txtNumber.Text; }
            set { txtNumber.Text = value; }
        }
    }
}
