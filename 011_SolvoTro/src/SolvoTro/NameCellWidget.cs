using System.Windows.Forms;

using Infralution.Controls.VirtualTree;

using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// Name cell that keeps the clicked column selected when the tree uses cell selection.
    /// </summary>
    class NameCellWidget : CellWidget
    {
        public NameCellWidget(RowWidget rowWidget, Column column)
            : base(rowWidget, column)
        {
        } // ctor

        // override MouseDown to handle left clicks
        protected override void OnLeftMouseDown(MouseEventArgs e)
        {
            // remember whether the row is already selected
            bool selectedRow = Row.Selected && Tree.SelectedRows.Count == 1;

            // if celll selection is enabled, ensure that the cell is selected
            if (Tree.SelectionMode == Infralution.Controls.VirtualTree.SelectionMode.Cell && Column.Selectable)
                selectedRow &= (Tree.SelectedColumn == Column);

            // let the row widget handle it now
            RowWidget.OnLeftMouseDown(e, Tree.EnableDragSelect);

            // update the selected column 
            if (Tree.SelectionMode == Infralution.Controls.VirtualTree.SelectionMode.Cell)
                Tree.SelectedColumn = Selectable ? Column : null;
        } // OnLeftMouseDown
    } // NameCellWidget
} // namespace
