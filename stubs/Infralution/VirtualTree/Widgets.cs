// Stand-in for Infralution VirtualTree (the widgets that paint and click the tree), written from the product's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Infralution.Controls;
using Infralution.Controls.VisualStyles;

namespace Infralution.Controls.VirtualTree
{
    /// <summary>The area of the tree that holds the column headers or the rows.</summary>
    public class PanelWidget : Widget
    {
        internal PanelWidget(VirtualTree tree)
            : base(null)
        {
            Tree = tree;
        }

        public VirtualTree Tree { get; private set; }

        internal override Control Host
        {
            get { return Tree; }
        }

        internal override Style GetStyle()
        {
            return Tree.RowStyle;
        }
    }

    public class ColumnHeaderWidget : Widget
    {
        public ColumnHeaderWidget(Widget parentWidget, Column column)
            : base(parentWidget)
        {
            Column = column;
            Tree = column.Tree;
        }

        public Column Column { get; private set; }

        public VirtualTree Tree { get; private set; }

        internal override Control Host
        {
            get { return Tree; }
        }

        internal override Style GetStyle()
        {
            return Tree.HeaderStyle;
        }

        protected override void PaintBackground(Graphics graphics, Style style, bool printing)
        {
            HeaderRenderer.DrawBackground(graphics, RtlTranslateRect(Bounds), style.BackColor);
        }

        protected override void PaintForeground(Graphics graphics, Style style, bool printing)
        {
            int border = style.BorderWidth + 1;
            Rectangle rect = Bounds;
            if (Column.Icon != null && rect.X + Column.Icon.Width + border < Bounds.Right)
            {
                Rectangle iconRect = RtlTranslateRect(new Rectangle(rect.X + border, rect.Y + (rect.Height - Column.Icon.Height) / 2, Column.Icon.Width, Column.Icon.Height));
                DrawingUtilities.DrawIcon(graphics, Column.Icon, iconRect.X, iconRect.Y, printing);
                rect.X += Column.Icon.Width + border;
                rect.Width -= Column.Icon.Width + border;
            }
            Icon icon = Column.SortDirection == ListSortDirection.Ascending ? Tree.SortAscendingIcon : Tree.SortDescendingIcon;
            if (Tree.SortColumn == Column && icon != null)
            {
                Rectangle iconRect = new Rectangle(rect.Right - border - icon.Width, rect.Y + (rect.Height - icon.Height) / 2, icon.Width, icon.Height);
                if (iconRect.X > rect.X && !printing)
                {
                    iconRect = RtlTranslateRect(iconRect);
                    DrawingUtilities.DrawIcon(graphics, icon, iconRect.X, iconRect.Y, printing);
                    rect.Width -= icon.Width + border;
                }
            }
            rect.X += border;
            rect.Width -= border;
            style.DrawString(graphics, Column.Caption, RtlTranslateRect(rect), printing);
        }

        /// <summary>A press on the right edge resizes the column; else it starts a click or a move.</summary>
        protected override void OnLeftMouseDown(MouseEventArgs e)
        {
            Point p = Tree.ToLogical(e.Location);
            if (Column.Resizable && p.X >= Bounds.Right - 4)
                Tree.BeginColumnResize(Column, p.X);
            else
                Tree.BeginHeaderPress(Column);
        }

        public override void OnRightMouseDown(MouseEventArgs e)
        {
            Tree.ShowHeaderContextMenu(Column);
        }
    }

    public class RowWidget : Widget
    {
        private readonly Dictionary<Column, CellWidget> _cells = new Dictionary<Column, CellWidget>();
        private RowData _rowData;

        public RowWidget(PanelWidget panelWidget, Row row)
            : base(panelWidget)
        {
            Tree = panelWidget.Tree;
            Row = row;
        }

        public VirtualTree Tree { get; private set; }

        public Row Row { get; private set; }

        internal override Control Host
        {
            get { return Tree; }
        }

        internal RowData RowData
        {
            get { return _rowData ?? (_rowData = Tree.GetRowDataFor(Row)); }
        }

        /// <summary>Position among the shown rows, for odd and even styles.</summary>
        internal int DisplayIndex;
        internal Rectangle ExpanderBounds;
        internal Rectangle IconBounds;

        internal CellWidget GetCellWidget(Column column)
        {
            CellWidget cell;
            if (!_cells.TryGetValue(column, out cell))
            {
                cell = Tree.CreateCellWidgetFor(this, column);
                _cells[column] = cell;
            }
            return cell;
        }

        internal IEnumerable<CellWidget> CellWidgets
        {
            get { return _cells.Values; }
        }

        internal override Style GetStyle()
        {
            if (Row.Selected && (Tree.SelectionMode != SelectionMode.Cell || Tree.SelectedColumn == null))
                return Tree.SelectedStyle;
            return DisplayIndex % 2 == 0 ? RowData.EvenStyle : RowData.OddStyle;
        }

        internal override void Paint(Graphics graphics, bool printing)
        {
            base.Paint(graphics, printing);
            foreach (CellWidget cell in _cells.Values)
            {
                if (cell.Bounds.Width > 0)
                    cell.Paint(graphics, printing);
            }
        }

        /// <summary>Tree lines, the expand/collapse button and the row's icon.</summary>
        protected override void PaintForeground(Graphics graphics, Style style, bool printing)
        {
            if (Tree.LineStyle != LineStyle.None && ExpanderBounds.Width > 0)
            {
                using (Pen pen = new Pen(SystemColors.GrayText))
                {
                    pen.DashStyle = Tree.LineStyle == LineStyle.Dotted ? DashStyle.Dot : DashStyle.Solid;
                    int top = Bounds.Top, bottom = Bounds.Bottom, middle = Bounds.Top + Bounds.Height / 2;
                    int x = ExpanderBounds.X + ExpanderBounds.Width / 2;
                    bool first = Tree.DisplayLevel(Row) == 0 && Row.ParentRow != null && Row.ChildIndex == 0 && !Tree.ShowRootRow;
                    bool last = Row.ParentRow == null || Row.ChildIndex == Row.ParentRow.ChildCount - 1;
                    DrawLine(graphics, pen, x, first ? middle : top, x, last ? middle : bottom);
                    DrawLine(graphics, pen, x, middle, ExpanderBounds.Right, middle);
                    for (Row parent = Row.ParentRow; parent != null && Tree.DisplayLevel(parent) >= 0; parent = parent.ParentRow)
                    {
                        x -= Tree.IndentWidth;
                        if (parent.ParentRow != null && parent.ChildIndex < parent.ParentRow.ChildCount - 1)
                            DrawLine(graphics, pen, x, top, x, bottom);
                    }
                }
            }
            Icon icon = Row.Expanded ? Tree.CollapseIcon : Tree.ExpandIcon;
            if (ExpanderBounds.Width > 0 && icon != null && Row.HasChildren)
            {
                Rectangle r = RtlTranslateRect(ExpanderBounds);
                DrawingUtilities.DrawIcon(graphics, icon, r.X + (r.Width - icon.Width) / 2, r.Y + (r.Height - icon.Height) / 2, printing);
            }
            if (IconBounds.Width > 0 && RowData.Icon != null)
            {
                Rectangle r = RtlTranslateRect(IconBounds);
                DrawingUtilities.DrawIcon(graphics, RowData.Icon, r.X, r.Y + (r.Height - RowData.Icon.Height) / 2, printing);
            }
        }

        private void DrawLine(Graphics graphics, Pen pen, int x1, int y1, int x2, int y2)
        {
            Rectangle r = RtlTranslateRect(Rectangle.FromLTRB(Math.Min(x1, x2), y1, Math.Max(x1, x2), y2));
            graphics.DrawLine(pen, x1 == x2 ? r.X : r.Left, r.Top, x1 == x2 ? r.X : r.Right, r.Bottom);
        }

        protected override void OnLeftMouseDown(MouseEventArgs e)
        {
            OnLeftMouseDown(e, Tree.EnableDragSelect);
        }

        /// <summary>Expands or collapses on the button, else selects the row (Ctrl toggles, Shift extends).</summary>
        public virtual void OnLeftMouseDown(MouseEventArgs e, bool dragSelect)
        {
            if (ExpanderBounds.Contains(Tree.ToLogical(e.Location)) && Row.HasChildren)
            {
                Tree.ToggleExpanded(Row);
                return;
            }
            Tree.SelectFromClick(Row, Control.ModifierKeys, dragSelect);
        }

        public override void OnRightMouseDown(MouseEventArgs e)
        {
            if (!Row.Selected)
                Tree.SelectFromClick(Row, Keys.None, false);
        }

        public override void OnDoubleClick(EventArgs e)
        {
            if (Row.HasChildren)
                Tree.ToggleExpanded(Row);
        }
    }

    public class CellWidget : Widget
    {
        private CellData _cellData;

        public CellWidget(RowWidget rowWidget, Column column)
            : base(rowWidget)
        {
            RowWidget = rowWidget;
            Column = column;
        }

        public RowWidget RowWidget { get; private set; }

        public Column Column { get; private set; }

        public Row Row
        {
            get { return RowWidget.Row; }
        }

        public VirtualTree Tree
        {
            get { return RowWidget.Tree; }
        }

        internal override Control Host
        {
            get { return Tree; }
        }

        public CellData CellData
        {
            get { return _cellData ?? (_cellData = Tree.GetCellDataFor(RowWidget, Column)); }
        }

        public bool Selectable
        {
            get { return Column.Selectable; }
        }

        public bool Editing
        {
            get { return Tree.IsEditing(Row, Column); }
        }

        /// <summary>The editor's control while this cell is being edited, else null.</summary>
        public Control EditorControl
        {
            get { return Editing && CellData.Editor != null ? CellData.Editor.Control : null; }
        }

        internal override Style GetStyle()
        {
            bool selected = Row.Selected && (Tree.SelectionMode != SelectionMode.Cell || Tree.SelectedColumn == null || Tree.SelectedColumn == Column);
            if (selected)
                return Tree.SelectedStyle;
            return RowWidget.DisplayIndex % 2 == 0 ? CellData.EvenStyle : CellData.OddStyle;
        }

        /// <summary>Only a cell whose colour differs from its row's paints its background.</summary>
        protected override void PaintBackground(Graphics graphics, Style style, bool printing)
        {
            if (style.BackColor != RowWidget.GetStyle().BackColor)
                base.PaintBackground(graphics, style, printing);
        }

        protected override void PaintForeground(Graphics graphics, Style style, bool printing)
        {
            object value = CellData.Value;
            if (CellData.Editor != null && CellData.Editor.Control is CheckBox)
            {
                Rectangle box = RtlTranslateRect(new Rectangle(Bounds.X + (Bounds.Width - 13) / 2, Bounds.Y + (Bounds.Height - 13) / 2, 13, 13));
                if (value is bool)
                    ControlPaint.DrawCheckBox(graphics, box, ButtonState.Flat | ((bool)value ? ButtonState.Checked : ButtonState.Normal));
                return;
            }
            PaintText(graphics, Bounds, style, Convert.ToString(value), printing);
        }

        protected void PaintText(Graphics graphics, Rectangle rect, Style style, string text, bool printing)
        {
            rect.Inflate(-2, 0);
            style.DrawString(graphics, text, RtlTranslateRect(rect), printing);
        }

        /// <summary>Places the editor's control over the cell, or hides it when the cell is not shown.</summary>
        protected virtual void LayoutEditor()
        {
            Control control = EditorControl;
            if (control == null)
                return;
            bool visible = Row.Visible && Column.Visible && Bounds != Rectangle.Empty;
            if (visible)
            {
                CellEditor editor = CellData.Editor;
                Rectangle cell = RtlTranslateRect(Bounds);
                int width = editor.UseCellWidth ? cell.Width : control.Width;
                int height = editor.UseCellHeight ? cell.Height : control.Height;
                control.Bounds = new Rectangle(cell.X, cell.Y + (cell.Height - height) / 2, width, height);
            }
            control.Visible = visible;
        }

        internal void DoLayoutEditor()
        {
            LayoutEditor();
        }

        protected override void OnLeftMouseDown(MouseEventArgs e)
        {
            RowWidget.OnLeftMouseDown(e, Tree.EnableDragSelect);
            if (Tree.SelectionMode == SelectionMode.Cell)
                Tree.SelectedColumn = Selectable ? Column : null;
            if (CellData.Editor != null && CellData.Editor.Control != null && Row.Selected)
                Tree.BeginEdit(this);
        }

        /// <summary>A right press on a cell is its row's (it selects the row before the context menu shows).</summary>
        public override void OnRightMouseDown(MouseEventArgs e)
        {
            RowWidget.OnRightMouseDown(e);
        }
    }
}
