/*
 * Builds the deleted-items log window in code: a toolbar with Refresh and Filter, the paged grid,
 * and a Close button. The buttons act only through the nested grid, which owns the presenter and
 * passes reload and filter requests on to it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SolvoTro
{
    /// <summary>
    /// The deleted-items log: who deleted which item and when, paged by DeleteLogPresenter and
    /// filtered by user and dates like the audit log. Opened from the audit log form.
    /// </summary>
    public class DeleteLogView : Form
    {
        private readonly DeleteLogGrid _grid;

        public DeleteLogView(object mesaApi)
        {
            Text = "Deleted Items Log";
            ClientSize = new Size(718, 316);
            ShowIcon = false;
            ShowInTaskbar = false;
            MinimizeBox = false;
            ToolStrip toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            // The handlers read _grid only when clicked, so assigning _grid further down is early
            // enough.
            toolStrip.Items.Add(new ToolStripButton("Refresh", Properties.Resources.Refresh, delegate { _grid.Reload(); }) { DisplayStyle = ToolStripItemDisplayStyle.Image });
            toolStrip.Items.Add(new ToolStripButton("Filter", Properties.Resources.ActivityFilter, delegate { _grid.DisplayFilter(); }) { DisplayStyle = ToolStripItemDisplayStyle.Image });
            Button btnClose = new Button { Text = "&Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            // Closing with this button, or with Escape through CancelButton, first closes the
            // grid's result set on the server.
            btnClose.Click += delegate { _grid.CloseResults(); Close(); };
            _grid = new DeleteLogGrid(this) { Dock = DockStyle.Fill };
            // The Fill grid is added first so it is docked last and takes only the room the
            // toolbar and the bottom button leave.
            Controls.Add(_grid);
            Controls.Add(toolStrip);
            Controls.Add(btnClose);
            CancelButton = btnClose;
            _grid.Initialize(mesaApi);
        }

        private class DeleteLogGrid : VirtualGrid
        {
            public DeleteLogGrid(Form parentForm) : base(parentForm)
            {
                // The grid id also keys the filter dialog's stored settings.
                _gridID = "DeleteLog";
                _presenter = new DeleteLogPresenter(this);
            }

            public void Reload()
            {
                _presenter.Reload();
            }

            public void DisplayFilter()
            {
                using (AuditLogFilterForm dialog = new AuditLogFilterForm())
                {
                    dialog.Initialize(_mesaApi, _gridID);
                    // Only an OK answer replaces the presenter's filter; Cancel keeps the current
                    // one.
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        ((DeleteLogPresenter)_presenter).Filter = dialog.Filter;
                }
            }
        }
    }
}
