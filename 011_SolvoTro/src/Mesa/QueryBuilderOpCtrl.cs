/*
 * A drop-down lists the operators of one data type (string, date, lookup or boolean), taken from
 * that type's singleton operator list, and reports the one picked. Setting OperatorType reloads
 * the list. SelectOperator matches by Op value rather than by reference, so an operator built
 * elsewhere still selects this list's own instance. The grid editing subclass turns every
 * selection change into a dirty-cell notice, so the DataGridView picks up the new operator.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FindObject;

namespace Mesa
{
    /// <summary>
    /// Picks the operator of a query condition from the operators of the field's data type.
    /// </summary>
    public class QueryBuilderOpCtrl : UserControl
    {
        public enum OperatorTypeEnum
        {
            String,
            Date,
            Lookup,
            Boolean
        }

        protected readonly ComboBox comboOperator = new ComboBox();
        private OperatorTypeEnum _operatorType = OperatorTypeEnum.String;

        public QueryBuilderOpCtrl()
        {
            comboOperator.Dock = DockStyle.Fill;
            // DropDownList stops free typing, so SelectedItem is either an Operator from the
            // loaded list or null.
            comboOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // Every index change goes through the virtual hook, including the reset to -1 in
            // SelectOperator, so subclasses see changes made in code as well as user picks.
            comboOperator.SelectedIndexChanged += delegate { OnOperatorChanged(EventArgs.Empty); };
            Controls.Add(comboOperator);
            // Loads the String operators at construction to match the field's default, so the list
            // is filled before OperatorType is ever set.
            LoadOperators();
        }

        public OperatorTypeEnum OperatorType
        {
            get { return _operatorType; }
            set
            {
                // Skips the reload only when the type is unchanged and a list is already loaded. A
                // reload clears the items, and with them the current selection.
                if (_operatorType == value && comboOperator.Items.Count > 0)
                    return;
                _operatorType = value;
                LoadOperators();
            }
        }

        public Operator SelectedOperator
        {
            // Callers get Operator.Empty instead of null when nothing is selected.
            get { return comboOperator.SelectedItem as Operator ?? Operator.Empty; }
        }

        private void LoadOperators()
        {
            List<Operator> operators;
            switch (_operatorType)
            {
                case OperatorTypeEnum.Date:
                    operators = DataTypeDate.Singleton.Operators;
                    break;
                case OperatorTypeEnum.Lookup:
                    operators = DataTypeLookup.Singleton.Operators;
                    break;
                case OperatorTypeEnum.Boolean:
                    operators = DataTypeBoolean.Singleton.Operators;
                    break;
                // Any value not named above, String included, falls back to the string operators.
                default:
                    operators = DataTypeString.Singleton.Operators;
                    break;
            }
            comboOperator.Items.Clear();
            foreach (Operator op in operators)
                comboOperator.Items.Add(op);
        }

        /// <summary>Selects the operator with the same id, if the list holds one.</summary>
        public void SelectOperator(Operator op)
        {
            // Clears the selection first, so a null op, or one with no match, leaves nothing
            // selected rather than the previous choice.
            comboOperator.SelectedIndex = -1;
            if (op == null)
                return;
            foreach (Operator item in comboOperator.Items)
            {
                // Compares Op values, and the first matching item wins.
                if (item.Op == op.Op)
                {
                    comboOperator.SelectedItem = item;
                    return;
                }
            }
        }

        protected virtual void OnOperatorChanged(EventArgs e)
        {
        }
    }

    /// <summary>
    /// Grid cell editor of the query builder's operator column.
    /// </summary>
    public class OpEditingControl : QueryBuilderOpCtrl, IDataGridViewEditingControl
    {
        private bool _valueChanged;

        public DataGridView EditingControlDataGridView { get; set; }
        public int EditingControlRowIndex { get; set; }

        public object EditingControlFormattedValue
        {
            // The grid reads and writes the cell as an Operator. Writing anything else passes null
            // to SelectOperator and clears the selection.
            get { return SelectedOperator; }
            set { SelectOperator(value as Operator); }
        }

        public bool EditingControlValueChanged
        {
            get { return _valueChanged; }
            set { _valueChanged = value; }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursors.Default; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            Font = dataGridViewCellStyle.Font;
        }

        public bool EditingControlWantsInputKey(Keys key, bool dataGridViewWantsInputKey)
        {
            // Masks off modifier bits so that, for example, Shift+Up is still treated as Up.
            switch (key & Keys.KeyCode)
            {
                // Up and Down stay with the combo so they move through the operators. Other keys
                // go to the grid whenever it wants them.
                case Keys.Up:
                case Keys.Down:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        protected override void OnOperatorChanged(EventArgs e)
        {
            // The flag plus the dirty-cell notice is how the grid learns that the edit changed the
            // value.
            _valueChanged = true;
            // The grid reference is null until the grid assigns it, and before then a change only
            // sets the flag.
            if (EditingControlDataGridView != null)
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }
    }
}
