using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mesa
{
    /// <summary>
    /// Borderless pop-up list of the formula operators; a click picks one (Selected) and closes
    /// it, as does leaving it. It is disposed rather than closed: Mono refuses Close() while
    /// another modal form (the formula editor) is the active one.
    /// </summary>
    public class FormulaEditorOperatorsView : Form, IFormulaEditorOperatorsView
    {
        private readonly FormulaEditorPresenter _presenter;
        private readonly ListBox lstOperators = new ListBox();

        public event FormulaEditorOperatorsSelected Selected;

        public FormulaEditorOperatorsView(FormulaEditorPresenter presenter)
        {
            _presenter = presenter;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            Height = 110;
            lstOperators.Dock = DockStyle.Fill;
            lstOperators.Click += OnOperatorClick;
            Controls.Add(lstOperators);
            Load += delegate { _presenter.LoadOperators(this); };
            Deactivate += delegate { Dispose(); };
        }

        public void LoadOperators(List<FormulaOperator> operators)
        {
            lstOperators.Items.Clear();
            foreach (FormulaOperator op in operators)
                lstOperators.Items.Add(op);
        }

        private void OnOperatorClick(object sender, EventArgs e)
        {
            FormulaOperator op = lstOperators.SelectedItem as FormulaOperator;
            if (op == null)
                return;
            if (Selected != null)
                Selected(op);
            Dispose();
        }
    }
}
