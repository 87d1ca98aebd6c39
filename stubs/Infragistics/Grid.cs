// Stand-in for the Infragistics WinForms controls, written from the callers in 002, 011 and 012:
// Infragistics.Win.UltraWinGrid. UltraGrid and UltraDropDown are DataGridViews bound to their
// DataSource; bands, columns, rows and cells are views over the DataGridView's columns and rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public enum Activation { AllowEdit, Disabled }
    public enum AutoFitStyle { None, ResizeAllColumns }
    public enum CellClickAction { Default, RowSelect, EditAndSelectText }
    public enum HeaderClickAction { Default, SortMulti }
    public enum RowSizing { Default, AutoFree }
    public enum ScrollBounds { ScrollToLastItem, ScrollToFill }
    public enum ScrollStyle { Default, Immediate }
    public enum Scrollbars { Default, None, Automatic }
    public enum ViewStyleBand { Default, OutlookGroupBy }

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);
    public delegate void InitializeRowEventHandler(object sender, InitializeRowEventArgs e);
    public delegate void CellEventHandler(object sender, CellEventArgs e);
    public delegate void CancelableCellEventHandler(object sender, CancelableCellEventArgs e);
    public delegate void RowSelectedEventHandler(object sender, RowSelectedEventArgs e);

    public class InitializeLayoutEventArgs : EventArgs
    {
        public InitializeLayoutEventArgs(UltraGridLayout layout) { Layout = layout; }
        public UltraGridLayout Layout { get; }
    }

    public class InitializeRowEventArgs : EventArgs
    {
        public InitializeRowEventArgs(UltraGridRow row) { Row = row; }
        public UltraGridRow Row { get; }
    }

    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(UltraGridCell cell) { Cell = cell; }
        public UltraGridCell Cell { get; }
    }

    public class CancelableCellEventArgs : CancelEventArgs
    {
        public CancelableCellEventArgs(UltraGridCell cell) { Cell = cell; }
        public UltraGridCell Cell { get; }
    }

    public class RowSelectedEventArgs : EventArgs
    {
        public RowSelectedEventArgs(UltraGridRow row) { Row = row; }
        public UltraGridRow Row { get; }
    }

    /// <summary>The row selector area at the left of a row.</summary>
    public class RowSelectorUIElement : UIElement
    {
        internal RowSelectorUIElement(Control control, Rectangle rect) : base(control, rect) { }
    }

    /// <summary>The grid's surface; finds the row selector or the cell area under a point.</summary>
    internal class GridUIElement : UIElement
    {
        private readonly DataGridView grid;
        internal GridUIElement(DataGridView grid) : base(grid, grid.ClientRectangle) { this.grid = grid; }
        /// <summary>
        /// Only a hit on a row header gives a deeper element here. Any other point in the client
        /// area gives this surface element itself, and a point outside gives null. Infragistics
        /// instead returns the cell, header or other element under the point.
        /// </summary>
        public override UIElement ElementFromPoint(Point point)
        {
            DataGridView.HitTestInfo hit = grid.HitTest(point.X, point.Y);
            if (hit.Type == DataGridViewHitTestType.RowHeader) return new RowSelectorUIElement(grid, grid.GetRowDisplayRectangle(hit.RowIndex, false));
            return grid.ClientRectangle.Contains(point) ? this : null;
        }
    }

    public class UltraGridOverride
    {
        public Appearance ActiveRowAppearance { get; set; }
        public Appearance ActiveCellAppearance { get; set; }
        public Appearance CardAreaAppearance { get; set; }
        public Appearance CellAppearance { get; set; }
        public Appearance GroupByRowAppearance { get; set; }
        public Appearance HeaderAppearance { get; set; }
        public Appearance RowAppearance { get; set; }
        public Appearance TemplateAddRowAppearance { get; set; }
        public Appearance HotTrackRowAppearance { get; set; } = new Appearance();
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public UIElementBorderStyle BorderStyleCell { get; set; }
        public UIElementBorderStyle BorderStyleRow { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public int CellPadding { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
        public HeaderStyle HeaderStyle { get; set; }
        public RowSizing RowSizing { get; set; }
        public int RowSizingAutoMaxLines { get; set; }
    }

    /// <summary>A column of a band: the DataGridView column of that name.</summary>
    public class UltraGridColumn
    {
        internal UltraGridColumn(DataGridViewColumn column) { Column = column; }
        internal DataGridViewColumn Column { get; }
        public string Key => Column.DataPropertyName.Length > 0 ? Column.DataPropertyName : Column.Name;
        internal int Index => Column.Index;
        public int Width { get => Column.Width; set { Column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet; Column.Width = value; } }
        public bool Hidden { get => !Column.Visible; set => Column.Visible = !value; }
        public DefaultableBoolean CellMultiLine
        {
            get => Column.DefaultCellStyle.WrapMode == DataGridViewTriState.True ? DefaultableBoolean.True : DefaultableBoolean.Default;
            set => Column.DefaultCellStyle.WrapMode = value == DefaultableBoolean.True ? DataGridViewTriState.True : DataGridViewTriState.NotSet;
        }
        public Activation CellActivation
        {
            get => activation;
            set { activation = value; Column.ReadOnly = value != Activation.AllowEdit; }
        }
        private Activation activation;
    }

    public class ColumnsCollection : IEnumerable<UltraGridColumn>, IEnumerable
    {
        private readonly UltraGridBase grid;
        internal ColumnsCollection(UltraGridBase grid) { this.grid = grid; }
        public int Count => grid.Columns.Count;
        public UltraGridColumn this[int index] => grid.ColumnOf(grid.Columns[index]);
        public UltraGridColumn this[string key] => Find(key) ?? throw new ArgumentException("No column " + key);
        public bool Exists(string key) => Find(key) != null;
        private UltraGridColumn Find(string key)
        {
            foreach (DataGridViewColumn c in grid.Columns)
                if (string.Equals(c.DataPropertyName, key, StringComparison.OrdinalIgnoreCase) || string.Equals(c.Name, key, StringComparison.OrdinalIgnoreCase)) return grid.ColumnOf(c);
            return null;
        }
        public IEnumerator<UltraGridColumn> GetEnumerator() { foreach (DataGridViewColumn c in grid.Columns) yield return grid.ColumnOf(c); }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The band of the bound list: its columns and settings.</summary>
    public class UltraGridBand
    {
        private UltraGridBase grid;
        /// <summary>
        /// A band built this way belongs to no grid, so Columns gives null, ColHeadersVisible reads
        /// true and ignores writes, and parentIndex is dropped. In Infragistics such a band has its
        /// own columns collection.
        /// </summary>
        public UltraGridBand(string key, int parentIndex) { Key = key; }
        internal UltraGridBand(UltraGridBase grid) { this.grid = grid; Key = string.Empty; }
        public string Key { get; }
        public UltraGridOverride Override { get; internal set; } = new UltraGridOverride();
        public ColumnsCollection Columns => grid == null ? null : new ColumnsCollection(grid);
        public bool ColHeadersVisible { get => grid?.ColumnHeadersVisible ?? true; set { if (grid != null) grid.ColumnHeadersVisible = value; } }
    }

    public class BandsCollection : IEnumerable<UltraGridBand>, IEnumerable
    {
        private readonly List<UltraGridBand> bands = new List<UltraGridBand>();
        internal BandsCollection(UltraGridBand band) { bands.Add(band); }
        public int Count => bands.Count;
        public UltraGridBand this[int index] => bands[index];
        public IEnumerator<UltraGridBand> GetEnumerator() => bands.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => bands.GetEnumerator();
    }

    /// <summary>Takes the bands the designer saved: their settings go to the grid's band.</summary>
    public class BandsSerializer
    {
        private readonly UltraGridLayout layout;
        internal BandsSerializer(UltraGridLayout layout) { this.layout = layout; }
        /// <summary>
        /// Only the saved band's Override is kept, and it is placed on the grid's one band; the
        /// band's key and columns are not carried over. Infragistics builds the grid's bands from
        /// the bands the designer adds here.
        /// </summary>
        public void Add(UltraGridBand band) { layout.Bands[0].Override = band.Override; }
    }

    public class GroupByBox
    {
        public bool Hidden { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public Appearance Appearance { get; set; }
        public Appearance BandLabelAppearance { get; set; }
        public Appearance PromptAppearance { get; set; }
    }

    /// <summary>The grid's layout: band, override settings and look.</summary>
    public class UltraGridLayout
    {
        private readonly UltraGridBase grid;
        private AutoFitStyle autoFitStyle;
        private Scrollbars scrollbars;
        private Appearance appearance;

        internal UltraGridLayout(UltraGridBase grid)
        {
            this.grid = grid;
            Bands = new BandsCollection(new UltraGridBand(grid));
            BandsSerializer = new BandsSerializer(this);
        }

        public BandsCollection Bands { get; }
        public BandsSerializer BandsSerializer { get; }
        public UltraGridOverride Override => Bands[0].Override;
        public GroupByBox GroupByBox { get; } = new GroupByBox();
        public UIElement UIElement => new GridUIElement(grid);
        public Appearance Appearance
        {
            get => appearance ?? (appearance = new Appearance());
            set { appearance = value; if (value != null && !value.BackColor.IsEmpty) grid.BackgroundColor = value.BackColor; }
        }
        public UIElementBorderStyle BorderStyle
        {
            get => borderStyle;
            set { borderStyle = value; grid.BorderStyle = value == UIElementBorderStyle.None ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
        }
        private UIElementBorderStyle borderStyle;
        public DefaultableBoolean CaptionVisible { get; set; }
        public int MaxColScrollRegions { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public ScrollStyle ScrollStyle { get; set; }
        public ViewStyleBand ViewStyleBand { get; set; }
        public AutoFitStyle AutoFitStyle
        {
            get => autoFitStyle;
            set { autoFitStyle = value; grid.AutoSizeColumnsMode = value == AutoFitStyle.ResizeAllColumns ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None; }
        }
        public Scrollbars Scrollbars
        {
            get => scrollbars;
            set
            {
                scrollbars = value;
                grid.ScrollBars = value == Scrollbars.None ? ScrollBars.None : ScrollBars.Both;
            }
        }

        /// <summary>Puts the override's settings on the DataGridView.</summary>
        internal void Apply()
        {
            UltraGridOverride o = Override;
            if (o.CellClickAction == CellClickAction.RowSelect) grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            if (o.RowSizing == RowSizing.AutoFree) grid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            if (o.CellAppearance != null && !o.CellAppearance.BackColor.IsEmpty) grid.DefaultCellStyle.BackColor = o.CellAppearance.BackColor;
            if (o.ActiveRowAppearance != null && !o.ActiveRowAppearance.BackColor.IsEmpty) grid.DefaultCellStyle.SelectionBackColor = o.ActiveRowAppearance.BackColor;
            if (o.ActiveRowAppearance != null && !o.ActiveRowAppearance.ForeColor.IsEmpty) grid.DefaultCellStyle.SelectionForeColor = o.ActiveRowAppearance.ForeColor;
            // Hot-track colors here overwrite the selected-row colors set just above, so they show
            // on the selected row. In Infragistics, HotTrackRowAppearance applies to the row under
            // the mouse pointer.
            if (o.HotTrackRowAppearance != null && !o.HotTrackRowAppearance.BackColor.IsEmpty) grid.DefaultCellStyle.SelectionBackColor = o.HotTrackRowAppearance.BackColor;
            if (o.HotTrackRowAppearance != null && !o.HotTrackRowAppearance.ForeColor.IsEmpty) grid.DefaultCellStyle.SelectionForeColor = o.HotTrackRowAppearance.ForeColor;
        }
    }

    /// <summary>A cell: the value of one column in one row.</summary>
    public class UltraGridCell
    {
        internal UltraGridCell(UltraGridRow row, UltraGridColumn column) { Row = row; Column = column; }
        public UltraGridRow Row { get; }
        public UltraGridColumn Column { get; }
        internal DataGridViewCell Cell => Row.GridRow.Cells[Column.Index];
        public object Value { get => Cell.Value; set => Cell.Value = value; }
        public Activation Activation =>
            Row.Activation == Activation.Disabled ? Activation.Disabled
            : Row.Activation != Activation.AllowEdit ? Row.Activation : Column.CellActivation;
    }

    public class CellsCollection : IEnumerable<UltraGridCell>, IEnumerable
    {
        private readonly UltraGridRow row;
        internal CellsCollection(UltraGridRow row) { this.row = row; }
        public int Count => row.GridRow.Cells.Count;
        public UltraGridCell this[int index] => new UltraGridCell(row, row.Grid.ColumnOf(row.Grid.Columns[index]));
        public UltraGridCell this[string key] => new UltraGridCell(row, row.Grid.DisplayLayout.Bands[0].Columns[key]);
        public bool Exists(string key) => row.Grid.DisplayLayout.Bands[0].Columns.Exists(key);
        public IEnumerator<UltraGridCell> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A row: the DataGridView row showing one item of the bound list.</summary>
    public class UltraGridRow
    {
        private Activation activation;
        private Appearance rowSelectorAppearance;

        internal UltraGridRow(UltraGridBase grid, DataGridViewRow row) { Grid = grid; GridRow = row; Cells = new CellsCollection(this); }
        internal UltraGridBase Grid { get; }
        internal DataGridViewRow GridRow { get; }

        public CellsCollection Cells { get; }
        internal int Index => GridRow.Index;
        internal object ListObject => GridRow.DataBoundItem;
        public object Tag { get; set; }
        public int Height { get => GridRow.Height; set => GridRow.Height = value; }
        public bool Selected { get => GridRow.Selected; set => GridRow.Selected = value; }
        public Activation Activation
        {
            get => activation;
            set { activation = value; GridRow.ReadOnly = value != Activation.AllowEdit; }
        }
        /// <summary>The look of the row selector; its image is drawn there.</summary>
        public Appearance RowSelectorAppearance
        {
            get
            {
                if (rowSelectorAppearance == null)
                {
                    rowSelectorAppearance = new Appearance();
                    rowSelectorAppearance.Changed += (s, e) => Grid.InvalidateRow(Index);
                }
                return rowSelectorAppearance;
            }
            set { rowSelectorAppearance = value; Grid.InvalidateRow(Index); }
        }
        internal bool HasRowSelectorAppearance => rowSelectorAppearance != null;

        public void Activate()
        {
            foreach (DataGridViewCell c in GridRow.Cells)
                if (c.Visible) { Grid.CurrentCell = c; return; }
        }
    }

    public class RowsCollection : IEnumerable<UltraGridRow>, IEnumerable
    {
        private readonly UltraGridBase grid;
        internal RowsCollection(UltraGridBase grid) { this.grid = grid; }
        public int Count => grid.GridRows.Count - (grid.AllowUserToAddRows ? 1 : 0);
        public UltraGridRow this[int index] => grid.RowOf(grid.GridRows[index]);
        public IEnumerator<UltraGridRow> GetEnumerator() { for (int i = 0; i < Count; i++) yield return this[i]; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SelectedRowsCollection : IEnumerable<UltraGridRow>, IEnumerable
    {
        private readonly UltraGridBase grid;
        internal SelectedRowsCollection(UltraGridBase grid) { this.grid = grid; }
        private List<UltraGridRow> List
        {
            get
            {
                var rows = new List<UltraGridRow>();
                var seen = new HashSet<int>();
                foreach (DataGridViewRow r in grid.SelectedRows) if (!r.IsNewRow && seen.Add(r.Index)) rows.Add(grid.RowOf(r));
                // When rows are not selected whole, a row with any selected cell also counts as a
                // selected row here. In Infragistics, Selected.Rows holds only rows selected as
                // rows, and selected cells are kept apart from them.
                if (grid.SelectionMode != DataGridViewSelectionMode.FullRowSelect)
                    foreach (DataGridViewCell c in grid.SelectedCells)
                        if (c.RowIndex >= 0 && !grid.GridRows[c.RowIndex].IsNewRow && seen.Add(c.RowIndex)) rows.Add(grid.RowOf(grid.GridRows[c.RowIndex]));
                return rows;
            }
        }
        public int Count => List.Count;
        public UltraGridRow this[int index] => List[index];
        public IEnumerator<UltraGridRow> GetEnumerator() => List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Selected
    {
        internal Selected(UltraGridBase grid) { Rows = new SelectedRowsCollection(grid); }
        public SelectedRowsCollection Rows { get; }
    }

    /// <summary>
    /// A DataGridView bound to DataSource. Binding raises InitializeLayout once and InitializeRow
    /// for each row; rows, cells and columns are found by index or key.
    /// </summary>
    public abstract class UltraGridBase : DataGridView, ISupportInitialize
    {
        private readonly Dictionary<DataGridViewColumn, UltraGridColumn> columns = new Dictionary<DataGridViewColumn, UltraGridColumn>();
        private bool layoutPending;

        protected UltraGridBase()
        {
            DisplayLayout = new UltraGridLayout(this);
            Rows = new RowsCollection(this);
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            RowHeadersWidth = 24;
            BackgroundColor = SystemColors.Window;
            // Its own binding context binds the rows as soon as DataSource is set, before the grid is shown.
            BindingContext = new BindingContext();
        }

        public UltraGridLayout DisplayLayout { get; }
        public new RowsCollection Rows { get; }
        public ImageList ImageList { get; set; }
        public event InitializeLayoutEventHandler InitializeLayout;
        public event InitializeRowEventHandler InitializeRow;

        public new object DataSource
        {
            get => base.DataSource;
            set
            {
                columns.Clear();
                layoutPending = true;
                base.DataSource = value;
            }
        }

        internal DataGridViewRowCollection GridRows => base.Rows;

        internal UltraGridColumn ColumnOf(DataGridViewColumn column)
        {
            if (!columns.TryGetValue(column, out UltraGridColumn c)) columns[column] = c = new UltraGridColumn(column);
            return c;
        }

        internal UltraGridRow RowOf(DataGridViewRow row)
        {
            if (!(row.Tag is UltraGridRow r) || r.GridRow != row) row.Tag = r = new UltraGridRow(this, row);
            return r;
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            base.OnDataBindingComplete(e);
            if (layoutPending && Columns.Count > 0)
            {
                layoutPending = false;
                // A bound table's column captions head the columns, before the layout's own captions.
                if (base.DataSource is DataTable table)
                    foreach (DataGridViewColumn column in Columns)
                        if (table.Columns.Contains(column.DataPropertyName)) column.HeaderText = table.Columns[column.DataPropertyName].Caption;
                DisplayLayout.Apply();
                InitializeLayout?.Invoke(this, new InitializeLayoutEventArgs(DisplayLayout));
            }
            if (e.ListChangedType == ListChangedType.Reset || e.ListChangedType == ListChangedType.ItemAdded)
                foreach (UltraGridRow row in Rows) InitializeRow?.Invoke(this, new InitializeRowEventArgs(row));
        }

        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            base.OnCellValueChanged(e);
            if (e.RowIndex >= 0 && e.RowIndex < Rows.Count) InitializeRow?.Invoke(this, new InitializeRowEventArgs(Rows[e.RowIndex]));
        }

        protected override void OnRowPostPaint(DataGridViewRowPostPaintEventArgs e)
        {
            base.OnRowPostPaint(e);
            if (!RowHeadersVisible || e.RowIndex < 0 || e.RowIndex >= GridRows.Count) return;
            if (!(GridRows[e.RowIndex].Tag is UltraGridRow row) || !row.HasRowSelectorAppearance) return;
            Image img = row.RowSelectorAppearance.GetImage(ImageList);
            if (img == null) return;
            int size = Math.Min(16, Math.Min(RowHeadersWidth - 4, e.RowBounds.Height - 2));
            e.Graphics.DrawImage(img, new Rectangle(e.RowBounds.X + 2, e.RowBounds.Y + (e.RowBounds.Height - size) / 2, size, size));
        }
    }

    /// <summary>The grid control: editing raises BeforeCellActivate and AfterCellUpdate.</summary>
    public class UltraGrid : UltraGridBase
    {
        public UltraGrid() { Selected = new Selected(this); }

        public Selected Selected { get; }
        public event CellEventHandler AfterCellUpdate;
        public event CancelableCellEventHandler BeforeCellActivate;

        public UltraGridRow ActiveRow
        {
            get => CurrentRow == null || CurrentRow.IsNewRow ? null : RowOf(CurrentRow);
            set { if (value == null) CurrentCell = null; else value.Activate(); }
        }

        public UltraGridCell ActiveCell => CurrentCell == null || CurrentCell.RowIndex < 0 ? null
            : new UltraGridCell(RowOf(CurrentCell.OwningRow), ColumnOf(CurrentCell.OwningColumn));

        /// <summary>Removes the selected rows from the bound list (no prompt is shown).</summary>
        public void DeleteSelectedRows(bool displayPrompt)
        {
            if (displayPrompt && MessageBox.Show(FindForm(), "Delete the selected rows?", Text, MessageBoxButtons.YesNo) != DialogResult.Yes) return;
            var rows = new List<UltraGridRow>(Selected.Rows);
            if (rows.Count == 0 && ActiveRow != null) return;
            rows.Sort((a, b) => b.Index.CompareTo(a.Index));
            foreach (UltraGridRow row in rows)
            {
                object item = row.ListObject;
                if (item is DataRowView view) view.Delete();
                else if (base.DataSource is IList list && !list.IsReadOnly && !list.IsFixedSize) list.Remove(item);
                else if (!row.GridRow.IsNewRow && base.DataSource == null) GridRows.Remove(row.GridRow);
            }
        }

        /// <summary>
        /// BeforeCellActivate is raised here only when a cell starts editing, and cancelling it
        /// cancels the edit. In Infragistics it is raised before a cell becomes active, whether or
        /// not the cell is then edited.
        /// </summary>
        protected override void OnCellBeginEdit(DataGridViewCellCancelEventArgs e)
        {
            base.OnCellBeginEdit(e);
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            var args = new CancelableCellEventArgs(new UltraGridCell(RowOf(GridRows[e.RowIndex]), ColumnOf(Columns[e.ColumnIndex])));
            BeforeCellActivate?.Invoke(this, args);
            UltraGridCell cell = args.Cell;
            if (args.Cancel || cell.Activation != Activation.AllowEdit) e.Cancel = true;
        }

        protected override void OnCellValueChanged(DataGridViewCellEventArgs e)
        {
            base.OnCellValueChanged(e);
            if (e.RowIndex < 0 || e.ColumnIndex < 0) return;
            // The new value updates its bound row at once, so the table holds it as a change.
            (GridRows[e.RowIndex].DataBoundItem as DataRowView)?.EndEdit();
            AfterCellUpdate?.Invoke(this, new CellEventArgs(new UltraGridCell(RowOf(GridRows[e.RowIndex]), ColumnOf(Columns[e.ColumnIndex]))));
        }
    }

    /// <summary>A read-only list grid used as a drop-down; choosing a row raises RowSelected.</summary>
    public class UltraDropDown : UltraGridBase
    {
        public UltraDropDown()
        {
            ReadOnly = true;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            RowHeadersVisible = false;
        }

        public event RowSelectedEventHandler RowSelected;

        public UltraGridRow SelectedRow
        {
            get => SelectedRows.Count > 0 ? RowOf(SelectedRows[0]) : null;
            set
            {
                if (value == null) { ClearSelection(); CurrentCell = null; }
                else { value.Activate(); value.Selected = true; }
            }
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            base.OnSelectionChanged(e);
            RowSelected?.Invoke(this, new RowSelectedEventArgs(SelectedRow));
        }
    }
}
