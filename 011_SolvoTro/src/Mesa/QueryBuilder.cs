/*
 * Edits a list of query conditions in a grid and either stores them as a saved query or, in search
 * mode, only hands them back. The constructor builds the six grid columns and hooks the grid
 * events that keep the field cell holding a Field object. OnLoad reads an existing stored query
 * into the grid. OnSave commits the current edit and, outside search mode, saves through
 * StoredQuerySave. Conditions turns rows into Condition objects, using ConditionValues to flatten
 * each value into three strings. The status and classes read at load are carried unchanged into
 * the save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FindObject;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// Columns of the query builder's condition grid.
    /// </summary>
    internal enum Columns
    {
        /// <summary>
        /// Each value is the index of the column added at the same position in the constructor's
        /// AddRange, so changing either order breaks the row reads in Conditions and the Field
        /// checks in the grid handlers.
        /// </summary>
        Logical = 0,
        OpenGroup = 1,
        Field = 2,
        Operator = 3,
        Value = 4,
        CloseGroup = 5
    }

    /// <summary>
    /// Opens the query builder for an object type.
    /// </summary>
    public interface IQueryBuilderInvoker
    {
        void ShowDialog(MesaApiUi mesaApiUI, int objectType);
    }

    /// <summary>
    /// Builds and saves a stored query (data view query) of an object type: a grid of conditions
    /// (and/or, groups, field, operator, value), its description and whether it is public. After
    /// a save QueryID holds the stored query's id, else -1. As a search's condition dialog
    /// (search true) it has no description and saves nothing: OK leaves the rows in Conditions.
    /// </summary>
    public class QueryBuilder : Form
    {
        private readonly MesaApiUi _mesaApiUi;
        private readonly QueryObject _queryObject;
        private readonly FindObject.FindObject _find;
        private readonly TextBox txtDescription = new TextBox();
        private readonly CheckBox chkPublic = new CheckBox();
        private readonly DataGridView dgvConditions = new DataGridView();
        private readonly DataGridViewComboBoxColumn colField = new DataGridViewComboBoxColumn();
        /// <summary>
        /// This and _classes keep their defaults for a new query; for a loaded query
        /// DataViewQueryRead replaces them, and OnSave passes them back as they are.
        /// </summary>
        private ActiveObjects _status = ActiveObjects.Active;
        private string _classes = string.Empty;
        /// <summary>
        /// This stays -1 until a stored query is read successfully or a save returns an id.
        /// </summary>
        private int _queryID = -1;
        private readonly bool _search;

        /// <summary>
        /// The type-only overload wraps the type in a new QueryObject, so it starts with that
        /// object's description and stored query id.
        /// </summary>
        public QueryBuilder(MesaApiUi mesaApiUi, int objectType, bool search = false) : this(mesaApiUi, new QueryObject(mesaApiUi, objectType), search)
        {
        }

        public QueryBuilder(MesaApiUi mesaApiUi, QueryObject queryObject, bool search = false)
        {
            _mesaApiUi = mesaApiUi;
            _queryObject = queryObject;
            _search = search;
            // The finder's Fields fill the field column and match labels back to fields; the same
            // finder is passed to DataViewQueryRead.
            _find = new FindObject.FindObject(queryObject.ObjectType, mesaApiUi);
            Text = search ? "Search" : "Query Builder";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(640, 360);
            // In search mode, the description box and Public check are created and set up but
            // never added, so they stay hidden and unused.
            if (!search)
                Controls.AddRange(new Control[] { new Label { Text = "Description:", AutoSize = true, Location = new Point(10, 13) }, txtDescription, chkPublic });
            txtDescription.SetBounds(90, 10, 400, 20);
            txtDescription.Text = queryObject.Description;
            chkPublic.Text = "Public";
            chkPublic.SetBounds(500, 10, 100, 20);

            DataGridViewComboBoxColumn colLogical = new DataGridViewComboBoxColumn { HeaderText = "And/Or", Width = 60 };
            colLogical.Items.AddRange("And", "Or");
            DataGridViewTextBoxColumn colOpen = new DataGridViewTextBoxColumn { HeaderText = "(", Width = 30 };
            colField.HeaderText = "Field";
            colField.Width = 170;
            colField.DisplayMember = "Label";
            colField.ValueMember = "Self";
            // The field column holds Field objects with Label shown; Conditions and the editing
            // handler both expect a Field in this cell.
            colField.ValueType = typeof(Field);
            foreach (Field field in _find.Fields)
                colField.Items.Add(field);
            QueryBuilderOpColumn colOperator = new QueryBuilderOpColumn { HeaderText = "Operator", Width = 130 };
            QueryBuilderValueColumn colValue = new QueryBuilderValueColumn { HeaderText = "Value", Width = 170 };
            DataGridViewTextBoxColumn colClose = new DataGridViewTextBoxColumn { HeaderText = ")", Width = 30 };
            dgvConditions.Columns.AddRange(new DataGridViewColumn[] { colLogical, colOpen, colField, colOperator, colValue, colClose });
            // Search mode starts the grid at y 10 with height 305, and save mode at y 40 with
            // height 275; both end at 315, above the buttons at 325.
            dgvConditions.SetBounds(10, search ? 10 : 40, 620, search ? 305 : 275);
            dgvConditions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvConditions.Tag = mesaApiUi;
            // Mono's combo box cell makes the form's binding context on its first edit, and the grid's
            // rebind then ends that edit: the context is made here.
            BindingContext = new BindingContext();
            // Cell value errors are swallowed instead of raising an exception, so an unmatched
            // value in a combo cell does not break the grid.
            dgvConditions.DataError += delegate(object s, DataGridViewDataErrorEventArgs e) { e.ThrowException = false; };
            // Mono's combo box cell keeps the chosen field's label: the field itself is put back (for a
            // field chosen in the new row Mono reports no change, so also when the cell is left).
            DataGridViewCellEventHandler putFieldBack = delegate(object s, DataGridViewCellEventArgs e)
            {
                // Only a string in a Field cell of a real row is treated; header events (row -1)
                // and other columns give null.
                string label = e.RowIndex < 0 || e.ColumnIndex != (int)Columns.Field ? null : dgvConditions[e.ColumnIndex, e.RowIndex].Value as string;
                if (label != null)
                    dgvConditions[e.ColumnIndex, e.RowIndex].Value = _find.Fields.Find(f => f.Label == label);
            };
            dgvConditions.CellValueChanged += putFieldBack;
            dgvConditions.CellLeave += putFieldBack;
            // Mono's combo box cell looks its label up among the fields and selects none: the cell's field is selected.
            dgvConditions.EditingControlShowing += delegate(object s, DataGridViewEditingControlShowingEventArgs e)
            {
                // The cell already holds a Field, so it is selected directly in the editing combo
                // box.
                if (dgvConditions.CurrentCell.ColumnIndex == (int)Columns.Field)
                    ((ComboBox)e.Control).SelectedItem = dgvConditions.CurrentCell.Value;
            };

            // The same handler serves both modes; only its caption changes between OK and Save.
            Button btnSave = new Button { Text = search ? "OK" : "Save" };
            btnSave.SetBounds(474, 325, 75, 23);
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSave.Click += OnSave;
            Button btnCancel = new Button { Text = "Close", DialogResult = DialogResult.Cancel };
            btnCancel.SetBounds(555, 325, 75, 23);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Controls.AddRange(new Control[] { dgvConditions, btnSave, btnCancel });
            CancelButton = btnCancel;
        }

        public int ObjectType
        {
            get { return _queryObject.ObjectType; }
        }

        public int QueryID
        {
            get { return _queryID; }
        }

        /// <summary>The grid's rows with a field and an operator, as conditions.</summary>
        public List<Condition> Conditions
        {
            get
            {
                List<Condition> conditions = new List<Condition>();
                foreach (DataGridViewRow row in dgvConditions.Rows)
                {
                    // The grid's blank new row is never a condition.
                    if (row.IsNewRow)
                        continue;
                    Field rowField = row.Cells[(int)Columns.Field].Value as Field;
                    Operator op = row.Cells[(int)Columns.Operator].Value as Operator;
                    // Rows without a field, without an operator, or set to Operator.Empty are
                    // dropped silently rather than reported.
                    if (rowField == null || op == null || op == Operator.Empty)
                        continue;
                    // A row with no value gets an empty QueryBuilderValue, so ConditionValues
                    // always has an object to read.
                    QueryBuilderValue value = row.Cells[(int)Columns.Value].Value as QueryBuilderValue ?? new QueryBuilderValue();
                    string value1, value2, value3;
                    ConditionValues(value, out value1, out value2, out value3);
                    Condition condition = new Condition(rowField, op, value1, value2, value3,
                        !"Or".Equals(row.Cells[(int)Columns.Logical].Value));
                    // Group counts are the text length of the cell, so "((" counts 2 and a null
                    // cell counts 0; any characters count, not just parentheses.
                    condition.OpenedGroups = Convert.ToString(row.Cells[(int)Columns.OpenGroup].Value).Length;
                    condition.ClosedGroups = Convert.ToString(row.Cells[(int)Columns.CloseGroup].Value).Length;
                    conditions.Add(condition);
                }
                return conditions;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A negative stored id means a new query, so the grid starts empty and _queryID stays
            // -1.
            if (_queryObject.StoredQueryID < 0)
                return;
            List<Condition> conditions;
            string error = _mesaApiUi.DataViewQueryRead(_queryObject.StoredQueryID, _find, out conditions, out _status, out _classes);
            if (!string.IsNullOrEmpty(error))
            {
                MesaUtils.ShowErrMsg(error);
                // After a read error, the grid stays empty and _queryID stays -1.
                return;
            }
            _queryID = _queryObject.StoredQueryID;
            foreach (Condition condition in conditions)
            {
                QueryBuilderValue value = new QueryBuilderValue();
                value.Text = condition.Value;
                // Rows are rebuilt from each condition: NarrowResults maps to "And", and the group
                // counts become repeated brackets, so 2 opened groups give "((". Only the value's
                // Text is restored.
                dgvConditions.Rows.Add(condition.NarrowResults ? "And" : "Or", new string('(', condition.OpenedGroups),
                    condition.Field, condition.Operator, value, new string(')', condition.ClosedGroups));
            }
        }

        private void OnSave(object sender, EventArgs e)
        {
            // Committing the cell being edited first lets Conditions see its latest value.
            dgvConditions.EndEdit();
            if (!_search)
            {
                if (txtDescription.Text.Trim().Length == 0)
                {
                    MesaUtils.ShowErrMsg("Enter a description for the query.");
                    return;
                }
                // The current id goes in by ref, and whatever id comes back is recorded on the
                // form and on the QueryObject, along with the trimmed description.
                int queryId = _queryID;
                Guid handle;
                _mesaApiUi.StoredQuerySave(ref queryId, ObjectType, txtDescription.Text.Trim(), _status, _classes, chkPublic.Checked,
                    Conditions, false, out handle);
                _queryID = queryId;
                _queryObject.StoredQueryID = queryId;
                _queryObject.Description = txtDescription.Text.Trim();
            }
            // In search mode, this is the only effect of OK; the caller reads Conditions
            // afterwards.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>The condition's value strings for the kind of value edited.</summary>
        private static void ConditionValues(QueryBuilderValue value, out string value1, out string value2, out string value3)
        {
            // Text is the default for value1 and stays when no other kind of value applies.
            value1 = value.Text;
            value2 = string.Empty;
            value3 = string.Empty;
            // Date values take three forms. A wildcard gives month, day and year. A custom date
            // gives amount, unit and direction as integers, for example amount 7 gives value1 "7".
            // An explicit range gives start and end in the sortable "s" format.
            if (value.IsDateValue)
            {
                if (value.IsDateWildcard)
                {
                    value1 = value.Month.ToString();
                    value2 = value.Day.ToString();
                    value3 = value.Year.ToString();
                }
                else if (value.IsCustomDate)
                {
                    value1 = value.CustomDateAmount.ToString();
                    value2 = ((int)value.CustomDateUnit).ToString();
                    value3 = ((int)value.CustomDateDirection).ToString();
                }
                else if (value.DateRange == DateRange.DateRange)
                {
                    value1 = value.StartDate.ToString("s");
                    value2 = value.EndDate.ToString("s");
                }
                else
                    value1 = ((int)value.DateRange).ToString();
            }
            else if (value.OwnerID != Guid.Empty)
                value1 = value.OwnerID.ToString();
            else if (value.LookupID != Guid.Empty)
                value1 = value.LookupID.ToString();
            else if (value.ActiveStatus != -1)
                value1 = value.ActiveStatus.ToString();
            else if (value.Classes.Length > 0)
                value1 = value.Classes;
        }
    }
}
