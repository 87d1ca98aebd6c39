// Stand-in for Infralution VirtualTree (enums, event arguments, row and cell data), written from the product's callers.
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Infralution.Controls;

namespace Infralution.Controls.VirtualTree
{
    public enum RowChildPolicy { NoChildren, Variable }

    public enum CellEditorDisplayMode { WhenEditing, Always }

    public enum SelectionMode { One, Cell }

    /// <summary>None draws no tree lines; it is the default, for flat lists.</summary>
    public enum LineStyle { None, Solid, Dotted }

    /// <summary>Manual keeps the column's Width; it is the default.</summary>
    public enum ColumnAutoSizePolicy { Manual, WithContent, FillEmptySpace }

    /// <summary>Display data of a row, asked for through GetRowData when the row is shown.</summary>
    public class RowData
    {
        internal RowData(Style oddStyle, Style evenStyle)
        {
            OddStyle = oddStyle;
            EvenStyle = evenStyle;
        }

        public Style OddStyle { get; set; }
        public Style EvenStyle { get; set; }
        public Icon Icon { get; set; }
    }

    /// <summary>Display data of a cell, asked for through GetCellData when the cell is shown.</summary>
    public class CellData
    {
        internal CellData(Style oddStyle, Style evenStyle)
        {
            OddStyle = oddStyle;
            EvenStyle = evenStyle;
        }

        public object Value { get; set; }
        public Style OddStyle { get; set; }
        public Style EvenStyle { get; set; }
        public CellEditor Editor { get; set; }
    }

    /// <summary>
    /// A control that edits a cell in place. A CheckBox toggles the cell's value on a click; any
    /// other control edits its Text and hands the new value on through SetCellValue.
    /// </summary>
    public class CellEditor
    {
        public CellEditor()
        {
            UseCellWidth = true;
            UseCellHeight = true;
        }

        public Control Control { get; set; }
        public CellEditorDisplayMode DisplayMode { get; set; }
        public bool UseCellHeight { get; set; }
        public bool UseCellWidth { get; set; }
    }

    public class GetCellDataEventArgs : System.EventArgs
    {
        public GetCellDataEventArgs(Row row, Column column, CellData cellData)
        {
            Row = row;
            Column = column;
            CellData = cellData;
        }

        public Row Row { get; private set; }
        public Column Column { get; private set; }
        public CellData CellData { get; private set; }
    }

    public class GetRowDataEventArgs : System.EventArgs
    {
        public GetRowDataEventArgs(Row row, RowData rowData)
        {
            Row = row;
            RowData = rowData;
        }

        public Row Row { get; private set; }
        public RowData RowData { get; private set; }
    }

    public class GetChildrenEventArgs : System.EventArgs
    {
        public GetChildrenEventArgs(Row row, IList children)
        {
            Row = row;
            Children = children;
        }

        public Row Row { get; private set; }
        public IList Children { get; set; }
    }

    public class GetChildPolicyEventArgs : System.EventArgs
    {
        public GetChildPolicyEventArgs(Row row, RowChildPolicy childPolicy)
        {
            Row = row;
            ChildPolicy = childPolicy;
        }

        public Row Row { get; private set; }
        public RowChildPolicy ChildPolicy { get; set; }
    }

    public class SetCellValueEventArgs : System.EventArgs
    {
        public SetCellValueEventArgs(Row row, Column column, object newValue)
        {
            Row = row;
            Column = column;
            NewValue = newValue;
        }

        public Row Row { get; private set; }
        public Column Column { get; private set; }
        public object NewValue { get; private set; }
    }

    public class SelectionChangingEventArgs : CancelEventArgs
    {
    }

    public delegate void GetCellDataHandler(object sender, GetCellDataEventArgs e);
    public delegate void GetRowDataHandler(object sender, GetRowDataEventArgs e);
    public delegate void GetChildrenHandler(object sender, GetChildrenEventArgs e);
    public delegate void GetChildPolicyHandler(object sender, GetChildPolicyEventArgs e);
    public delegate void SetCellValueHandler(object sender, SetCellValueEventArgs e);
    public delegate void SelectionChangingHandler(object sender, SelectionChangingEventArgs e);
}
