/*
 * A dialog that builds its controls in code and creates a CopyMapPresenter with itself as the
 * view. Object types and the field map arrive through LoadObjectTypes and LoadFieldMap. When the
 * user changes either object-type combo, the pair goes back through SetObjectTypes. A target
 * picked in the grid is written straight into the FieldMapItem kept in that row's Tag. Save asks
 * the presenter to save and closes the dialog with OK only when no exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CBMailMerge;
using ElneVik;

namespace Mesa
{
    /// <summary>
    /// Edits the copy map of a source and a target object type: one grid row per source field,
    /// whose target is picked by label from the target fields CopyMapPresenter offers for it. Save writes
    /// the map through the presenter.
    /// </summary>
    public class CopyMapView : Form, ICopyMapView
    {
        private readonly CopyMapPresenter _presenter;
        private readonly ComboBox cbxSource = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly ComboBox cbxTarget = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly DataGridView grdMap = new DataGridView();
        /// <summary>
        /// While this flag is set, OnObjectTypeChanged is ignored, so filling the two combos does
        /// not send SetObjectTypes a half-set pair.
        /// </summary>
        private bool _loading;

        public CopyMapView(MesaApiUi mesaApiUi)
        {
            InitializeComponent();
            _presenter = new CopyMapPresenter(this);
            _presenter.Initialize(mesaApiUi);
        }

        #region ICopyMapView

        public void LoadObjectTypes(List<ObjectTypeInfo> objectTypes, int sourceObjectType, int targetObjectType)
        {
            _loading = true;
            foreach (ComboBox combo in new[] { cbxSource, cbxTarget })
            {
                combo.Items.Clear();
                combo.Items.AddRange(objectTypes.ToArray());
            }
            // FindIndex gives -1 for a type that is not in the list, which leaves that combo with
            // no selection.
            cbxSource.SelectedIndex = objectTypes.FindIndex(t => t.ObjectType == sourceObjectType);
            cbxTarget.SelectedIndex = objectTypes.FindIndex(t => t.ObjectType == targetObjectType);
            _loading = false;
        }

        public void LoadFieldMap(List<FieldMapItem> fieldMap)
        {
            grdMap.Rows.Clear();
            foreach (FieldMapItem mapItem in fieldMap)
            {
                // Rows.Add returns the new row's index. The Tag keeps the FieldMapItem so
                // OnTargetChanged can update it.
                DataGridViewRow row = grdMap.Rows[grdMap.Rows.Add(mapItem.Source.Label)];
                row.Tag = mapItem;
                DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)row.Cells[1];
                foreach (CBFieldInfo target in _presenter.GetTargetFields(mapItem.Source))
                    cell.Items.Add(target.Label);
                // Cell values are labels, and the label is what OnTargetChanged uses to find the
                // CBFieldInfo again.
                cell.Value = mapItem.Target.Label;
            }
        }

        #endregion

        private void OnObjectTypeChanged(object sender, EventArgs e)
        {
            if (_loading)
                return;
            ObjectTypeInfo source = cbxSource.SelectedItem as ObjectTypeInfo;
            ObjectTypeInfo target = cbxTarget.SelectedItem as ObjectTypeInfo;
            // A combo with no selection is sent as -1.
            _presenter.SetObjectTypes(source != null ? source.ObjectType : -1, target != null ? target.ObjectType : -1);
        }

        private void OnTargetChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only real rows of the "Copies to" column are handled, so header row -1 and column 0
            // are skipped.
            if (e.RowIndex < 0 || e.ColumnIndex != 1)
                return;
            FieldMapItem mapItem = (FieldMapItem)grdMap.Rows[e.RowIndex].Tag;
            string label = Convert.ToString(grdMap.Rows[e.RowIndex].Cells[1].Value);
            // The loop does not stop at a match, so when several target fields share a label, the
            // last one wins.
            foreach (CBFieldInfo target in _presenter.GetTargetFields(mapItem.Source))
            {
                if (target.Label == label)
                    mapItem.Target = target;
            }
        }

        private void OnSave(object sender, EventArgs e)
        {
            // EndEdit commits an edit still open in a cell, so its target reaches the FieldMapItem
            // before Save.
            grdMap.EndEdit();
            try
            {
                _presenter.Save();
                // Setting DialogResult closes the modal form. After an exception the form stays
                // open with the error shown.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                CustomExceptionHandler.HandleException(ex);
                MesaUtilities.MesaUtils.ShowErrMsg(ex.Message);
            }
        }

        /// <summary>
        /// The grid commits each cell edit as soon as it becomes dirty, so picking a target raises
        /// CellValueChanged without leaving the cell.
        /// </summary>
        private void InitializeComponent()
        {
            Text = "Copy Map";
            ClientSize = new Size(520, 420);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;

            Controls.Add(new Label { Text = "Copy from:", Left = 12, Top = 15, Width = 80 });
            cbxSource.SetBounds(95, 12, 160, 21);
            cbxSource.SelectedIndexChanged += OnObjectTypeChanged;
            Controls.Add(new Label { Text = "Copy to:", Left = 268, Top = 15, Width = 80 });
            cbxTarget.SetBounds(350, 12, 160, 21);
            cbxTarget.SelectedIndexChanged += OnObjectTypeChanged;
            Controls.AddRange(new Control[] { cbxSource, cbxTarget });

            grdMap.SetBounds(12, 45, 496, 330);
            grdMap.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            grdMap.AllowUserToAddRows = grdMap.AllowUserToDeleteRows = false;
            grdMap.RowHeadersVisible = false;
            grdMap.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            grdMap.Columns.Add(new DataGridViewTextBoxColumn { HeaderText = "Field", ReadOnly = true });
            grdMap.Columns.Add(new DataGridViewComboBoxColumn { HeaderText = "Copies to" });
            grdMap.CurrentCellDirtyStateChanged += delegate { if (grdMap.IsCurrentCellDirty) grdMap.CommitEdit(DataGridViewDataErrorContexts.Commit); };
            grdMap.CellValueChanged += OnTargetChanged;
            Controls.Add(grdMap);

            Button btnSave = new Button { Text = "Save", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnSave.SetBounds(352, 386, 75, 23);
            btnSave.Click += OnSave;
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnCancel.SetBounds(433, 386, 75, 23);
            Controls.AddRange(new Control[] { btnSave, btnCancel });
            CancelButton = btnCancel;
        }
    }
}
