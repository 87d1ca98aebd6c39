/*
 * Edits a formula in a text box with buttons for fields, operators and rollups, and routes
 * validation, saving and rollup insertion through FormulaEditorPresenter, which gets this form as
 * its view. The presenter loads the formula when the form loads. OK accepts only a formula the
 * presenter finds valid. When the save returns a processing handle, a modal progress dialog runs
 * before this dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Mesa
{
    /// <summary>
    /// Formula editor dialog: the formula text box with its fields, operators and rollup pickers.
    /// OK validates the arithmetic, saves the formula and shows the recalculation's progress.
    /// </summary>
    public class FormulaEditorView : Form, IFormulaEditorView
    {
        private readonly FormulaEditorPresenter _presenter;
        private FormulaTextBox txtFormula;
        private Button btnFields, btnOperators, btnRollup, btnValidate, btnOK, btnCancel;
        private Label lblResult;

        public FormulaEditorView(FormulaEditorPresenter presenter)
        {
            presenter.View = this;
            // Assigned before InitializeComponent, which hands _presenter to the formula text box;
            // swapping these lines would give the box a null presenter.
            _presenter = presenter;
            InitializeComponent();
        }

        #region IFormulaEditorView
        public List<FormulaField> Fields { get { return txtFormula.Fields; } }

        public string Formula { get { return txtFormula.Text; } }

        public void LoadView()
        {
            txtFormula.Load();
        }

        public void DisplayError(Exception ex)
        {
            lblResult.ForeColor = Color.Red;
            lblResult.Text = ex.Message;
        }
        #endregion

        /// <summary>
        /// Shows the presenter's verdict on the formula's arithmetic; true when it is valid.
        /// </summary>
        public bool ValidateFormula()
        {
            string error = _presenter.ValidateExpression(Formula);
            // A null or empty error from the presenter means valid; any other text is shown in red
            // as the reason.
            lblResult.ForeColor = string.IsNullOrEmpty(error) ? Color.DarkGreen : Color.Red;
            lblResult.Text = string.IsNullOrEmpty(error) ? "The formula is valid." : error;
            return string.IsNullOrEmpty(error);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _presenter.LoadFormula();
        }

        private void OnRollup(object sender, EventArgs e)
        {
            FormulaRollupPresenter rollup = new FormulaRollupPresenter(_presenter.ObjectType, _presenter.ItemType, _presenter.MesaApiUi);
            using (FormulaRollupView view = new FormulaRollupView(rollup))
            {
                if (view.ShowDialog(this) == DialogResult.OK)
                    txtFormula.InsertField(rollup.Aggregate, rollup.AggregateFieldId, rollup.FieldName, rollup.StoredQueryId);
            }
        }

        private void OnOK(object sender, EventArgs e)
        {
            // An invalid formula leaves the dialog open, with the error already shown in
            // lblResult.
            if (!ValidateFormula())
                return;
            try
            {
                Guid processingHandle = _presenter.Save();
                DialogResult = DialogResult.OK;
                // Guid.Empty means there is no processing to follow, so the dialog closes as soon
                // as this handler returns; otherwise the progress dialog is shown modally first.
                if (processingHandle != Guid.Empty)
                {
                    using (FormulaProgress progress = new FormulaProgress(_presenter.MesaApiUi, processingHandle))
                        progress.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                // When Save throws, DialogResult is never set, so the dialog stays open with the
                // message in lblResult.
                CustomExceptionHandler.HandleException(ex);
                DisplayError(ex);
            }
        }

        private Button AddButton(string text, int left, int top, EventHandler click)
        {
            Button button = new Button { Text = text, Left = left, Top = top, Width = 100 };
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            Text = "Formula Editor";
            ClientSize = new Size(560, 300);
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = MaximizeBox = false;

            btnFields = AddButton("Fields...", 12, 12, delegate { txtFormula.DisplayFields(); });
            btnOperators = AddButton("Operators...", 118, 12, delegate { txtFormula.DisplayOperators(); });
            btnRollup = AddButton("Rollup...", 224, 12, OnRollup);
            btnValidate = AddButton("Validate", 448, 12, delegate { ValidateFormula(); });

            Panel frame = new Panel { Left = 12, Top = 45, Width = 536, Height = 170, BorderStyle = BorderStyle.Fixed3D };
            txtFormula = new FormulaTextBox { Name = "txtFormula", Dock = DockStyle.Fill, Presenter = _presenter, ButtonFields = btnFields, ButtonOperators = btnOperators };
            frame.Controls.Add(txtFormula);
            Controls.Add(frame);

            lblResult = new Label { Left = 12, Top = 222, Width = 536, Height = 36 };
            Controls.Add(lblResult);

            btnOK = AddButton("OK", 342, 264, OnOK);
            btnCancel = AddButton("Cancel", 448, 264, null);
            btnCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }
    }
}
