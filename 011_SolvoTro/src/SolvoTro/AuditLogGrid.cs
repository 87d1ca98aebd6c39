/*
 * Puts audit log records in a virtual grid whose loading, filtering and column layout are handled
 * by an AuditLogPresenter created for it. The filter and column-chooser dialogs both receive the
 * grid ID, and only an OK result changes anything: a new filter goes to the presenter, and chosen
 * columns trigger a reload. Cell colours are set per column while cells are drawn.
 */
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Mesa;
using Microsoft.Win32;
using MesaUtilities;
using Infralution.Controls;
using Infralution.Controls.VirtualTree;

namespace SolvoTro
{
    /// <summary>
    /// Represents AuditLogGrid.
    /// </summary>
    public class AuditLogGrid : VirtualGrid
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parentForm">The form instance in which this grid resides.</param>
        public AuditLogGrid(Form parentForm) : base( parentForm )
        {
            // Set before the presenter is created. The same ID is passed to both dialogs.
            _gridID = "AuditLog";
            _presenter = new AuditLogPresenter( this );
        }

        /// <summary>
        /// Displays audit log filter.
        /// </summary>
        public void DisplayFilter()
        {
            using (AuditLogFilterForm dialog = new AuditLogFilterForm())
            {
                dialog.Initialize(_mesaApi, _gridID);
                // Cancelling the dialog leaves the presenter's current filter as it is.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    AuditLogPresenter presenter = _presenter as AuditLogPresenter;
                    // The presenter is held through its base type, so the cast with as yields null
                    // if it is not an AuditLogPresenter, and the chosen filter is then dropped.
                    if (presenter != null)
                    {
                        presenter.Filter = dialog.Filter;
                    }
                }
            }
        }

        /// <summary>
        /// Reloads this grid.
        /// </summary>
        public void Reload()
        {
            _presenter.Reload();
        }

        /// <summary>
        /// Displays the choose columns dialog.
        /// </summary>
        public void ChooseColumns()
        {
            using (VirtualGridChooseColumns dialog = new VirtualGridChooseColumns())
            {
                dialog.Initialize(_mesaApi, _presenter.Columns, _gridID);
                // Reloading on OK shows the columns picked in the dialog; a cancel leaves the grid
                // unchanged.
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    Reload();
                }
            }
        }

        protected override void OnGetCellData(Infralution.Controls.VirtualTree.Row row, Infralution.Controls.VirtualTree.Column column, Infralution.Controls.VirtualTree.CellData cellData)
        {
            // The second argument colours odd rows and the third colours even rows. The value
            // columns use one colour for both, so they stay solid; every other column alternates
            // light brown and white.
            switch (column.Name)
            {
                case "newvaluetext":
                    SetCellBackColor(cellData, _COLOR_LIGHTGREEN, _COLOR_LIGHTGREEN);
                    break;
                case "oldvaluetext":
                    SetCellBackColor(cellData, _COLOR_LIGHTRED, _COLOR_LIGHTRED);
                    break;
                default:
                    SetCellBackColor(cellData, _COLOR_LIGHTBROWN, Color.White);
                    break;
            }

            // The styles are set before the base call so that the base receives cell data that
            // already carries them.
            base.OnGetCellData(row, column, cellData);
        }

        private void SetCellBackColor(CellData cellData, System.Drawing.Color color1, System.Drawing.Color color2)
        {            
            Infralution.Controls.Style oddStyle = new Infralution.Controls.Style(cellData.OddStyle);
            Infralution.Controls.Style evenStyle = new Infralution.Controls.Style(cellData.EvenStyle);
            oddStyle.BackColor = color1;
            evenStyle.BackColor = color2;
            cellData.OddStyle = oddStyle;
            cellData.EvenStyle = evenStyle;
        }

        private readonly System.Drawing.Color _COLOR_LIGHTGREEN = System.Drawing.Color.FromArgb(221, 255, 221);
        private readonly System.Drawing.Color _COLOR_LIGHTRED = System.Drawing.Color.FromArgb(255, 227, 227);
        private readonly System.Drawing.Color _COLOR_LIGHTBROWN = System.Drawing.Color.FromArgb(243, 236, 199);
        private readonly System.Drawing.Color _COLOR_LIGHTBLUE = System.Drawing.Color.FromArgb(216, 228, 248);
    }
}
