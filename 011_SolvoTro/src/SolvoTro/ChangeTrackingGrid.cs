/*
 * Virtual grid that lists the audit-log changes of one object, driven by an AuditLogPresenter
 * limited to that object's ID. The filter and column dialogs open modally with the grid ID as
 * their key. An accepted filter is passed to the presenter, and accepted columns cause a reload.
 * During cell painting, the new-value column is tinted green and the old-value column red.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infralution.Controls.VirtualTree;

namespace SolvoTro
{
    class ChangeTrackingGrid : VirtualGrid
    {
        private readonly Color
            _COLOR_LIGHTGREEN = Color.FromArgb(221, 255, 221),
            _COLOR_LIGHTRED = Color.FromArgb(255, 227, 227);
        private readonly Color
            _COLOR_LIGHTBROWN = Color.FromArgb(243, 236, 199),
            _COLOR_LIGHTBLUE = Color.FromArgb(216, 228, 248);

        public ChangeTrackingGrid(Form parentForm, Guid objectID)
            : base(parentForm)
        {
            // Key handed to the filter and column dialogs.
            _gridID = "ChangeTracking";
            AuditLogPresenter presenter = new AuditLogPresenter(this);
            presenter.SetSingleObjectId(objectID);
            this._presenter = presenter;
        }

        public void DisplayFilter()
        {
            AuditLogFilterForm form = new AuditLogFilterForm();
            try
            {
                form.Initialize(_mesaApi, _gridID);
                // The filter changes only on OK and only when the presenter is an
                // AuditLogPresenter; the dialog is disposed in every case.
                bool accepted = form.ShowDialog(this) == DialogResult.OK;

                if (accepted)
                {
                    AuditLogPresenter auditLogPresenter = _presenter as AuditLogPresenter;

                    if (auditLogPresenter != null)
                    {
                        auditLogPresenter.Filter = form.Filter;
                    }
                }
            }
            finally
            {
                if (form != null)
                {
                    form.Dispose();
                }
            }
        }


        public void ChooseColumns()
        {
            VirtualGridChooseColumns dlg = new VirtualGridChooseColumns();
            try
            {
                // The dialog receives the presenter's column list, and an accepted choice reloads
                // the grid.
                dlg.Initialize(_mesaApi, _presenter.Columns, _gridID);
                bool accepted = dlg.ShowDialog() == DialogResult.OK;

                if (accepted)
                {
                    this.Reload();
                }
            }
            finally
            {
                if (dlg != null)
                {
                    dlg.Dispose();
                }
            }
        }

        public void Reload()
        {
            _presenter.Reload();
        }

        protected override void OnGetCellData(Infralution.Controls.VirtualTree.Row row, Infralution.Controls.VirtualTree.Column column, Infralution.Controls.VirtualTree.CellData cellData)
        {
            // The styles are changed before the base call handles the cell; all other columns pass
            // through unchanged.
            switch (column.Name)
            {
                case "newvaluetext":
                    SetCellBackColor(cellData, _COLOR_LIGHTGREEN, _COLOR_LIGHTGREEN);
                    break;
                case "oldvaluetext":
                    SetCellBackColor(cellData, _COLOR_LIGHTRED, _COLOR_LIGHTRED);
                    break;
                default:
                    break;
            }
            base.OnGetCellData(row, column, cellData);
        }


        private void SetCellBackColor(CellData cellData, Color color1, Color color2)
        {
            // Copies the existing odd-row and even-row styles and changes only their back color,
            // so the cell's other style settings are kept. Both row parities get the same color.
            Infralution.Controls.Style oddStyle = new Infralution.Controls.Style(cellData.OddStyle);
            Infralution.Controls.Style evenStyle = new Infralution.Controls.Style(cellData.EvenStyle);

            oddStyle.BackColor = color1;
            evenStyle.BackColor = color2;

            cellData.OddStyle = oddStyle;
            cellData.EvenStyle = evenStyle;
        }
    }
}
