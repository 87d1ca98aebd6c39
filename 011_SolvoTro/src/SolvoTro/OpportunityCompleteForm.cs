/*
 * A fixed dialog that edits a CompleteSaleSettings object. Its texts and start values come from
 * the settings, and OnOK writes the answers back into that same object before closing with OK.
 * Cancel closes without touching the settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mesa;

namespace SolvoTro
{
    /// <summary>
    /// Completes a sale: the result (won/lost), an optional status, whether the item is set
    /// inactive and whether it leaves all forecasts. Settings carries the answers after OK.
    /// </summary>
    public class OpportunityCompleteForm : Form
    {
        private readonly CompleteSaleSettings _settings;
        private readonly RadioButton rbWon = new RadioButton();
        private readonly RadioButton rbLost = new RadioButton();
        private readonly TextBox txtStatus = new TextBox();
        private readonly CheckBox chkInactive = new CheckBox();
        private readonly CheckBox chkRemoveForecasts = new CheckBox();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public OpportunityCompleteForm(CompleteSaleSettings settings)
        {
            // A null argument gets fresh default settings, so the labels below never read from
            // null. In that case the caller has to take the object from Settings.
            _settings = settings ?? new CompleteSaleSettings();
            Text = "Complete " + _settings.SaleTypeName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(320, 200);
            rbWon.Text = "Won";
            rbWon.Checked = true;
            rbWon.SetBounds(12, 12, 120, 20);
            rbLost.Text = "Lost";
            rbLost.SetBounds(140, 12, 120, 20);
            // The label shows the settings' status field name followed by a colon.
            Label lblStatus = new Label { Text = _settings.StatusFieldName + ":", AutoSize = true, Location = new Point(12, 45) };
            txtStatus.SetBounds(100, 42, 205, 20);
            txtStatus.Text = _settings.Status;
            chkInactive.Text = "Set " + _settings.SaleTypeName + " inactive";
            chkInactive.SetBounds(12, 75, 290, 20);
            chkInactive.Checked = _settings.SetInactive;
            chkRemoveForecasts.Text = "Remove from all " + _settings.ForecastName;
            chkRemoveForecasts.SetBounds(12, 100, 290, 20);
            // Hidden when the settings say the remove-from-forecasts option is not shown.
            chkRemoveForecasts.Visible = _settings.ShowRemoveFromForecasts;
            btnOK.Text = "OK";
            btnOK.SetBounds(150, 165, 75, 23);
            // OK has no DialogResult of its own; OnOK sets it after copying the answers.
            btnOK.Click += OnOK;
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(231, 165, 75, 23);
            Controls.AddRange(new Control[] { rbWon, rbLost, lblStatus, txtStatus, chkInactive, chkRemoveForecasts, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        public CompleteSaleSettings Settings
        {
            get { return _settings; }
        }

        private void OnOK(object sender, EventArgs e)
        {
            // Won starts checked, so the result is Lost only when the user chose Lost.
            _settings.Results = rbWon.Checked ? "Won" : "Lost";
            _settings.Status = txtStatus.Text;
            _settings.SetInactive = chkInactive.Checked;
            // A hidden checkbox always counts as unchecked, so nothing is removed from forecasts
            // when the option was not offered.
            _settings.RemoveFromAllForecasts = chkRemoveForecasts.Visible && chkRemoveForecasts.Checked;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
