// Stand-in for Infralution VirtualTree (the VirtualTree control), written from the product's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Infralution.Controls;

namespace Infralution.Controls.VirtualTree
{
    /// <summary>
    /// A virtual tree/grid painted on a plain control. Rows are made on demand: the children of a
    /// row come from GetChildren (the root's default to DataSource), whether a row can expand from
    /// GetChildPolicy, and what a shown row and cell display from GetRowData and GetCellData.
    /// Widgets (headers, rows, cells) paint and take the clicks; subclasses supply their own
    /// through CreateColumnHeaderWidget, CreateRowWidget and CreateCellWidget.
    /// </summary>
    public class VirtualTree : Control, ISupportInitialize
    {
        private readonly Row _root;
        private readonly RowSelectionList _selection;
        private readonly Style _rowOddStyle;
        private readonly Style _rowEvenStyle;
        private readonly Panel _vertPanel;
        private readonly VScrollBar _vScroll;
        private readonly HScrollBar _hScroll;
        private readonly PanelWidget _headerPanel;
        private readonly PanelWidget _rowPanel;
        private readonly Dictionary<Row, RowWidget> _rowWidgets = new Dictionary<Row, RowWidget>();
        private readonly Dictionary<Column, ColumnHeaderWidget> _headerWidgets = new Dictionary<Column, ColumnHeaderWidget>();
        private readonly List<KeyValuePair<Column, Rectangle>> _columnLayout = new List<KeyValuePair<Column, Rectangle>>();
        private readonly HashSet<Control> _hookedEditors = new HashSet<Control>();
        private object _dataSource;
        private bool _showRootRow = true;
        private bool _autoFitColumns;
        private bool _vScrollShown;
        private bool _hScrollShown;
        private bool _initializing;
        private bool _updatingScrollBars;
        private bool _dragSelecting;
        private int _topRowIndex;
        private int _hOffset;
        private int _totalColumnWidth;
        private int _headerHeight = -1;
        private Row _focusRow;
        private Row _anchorRow;
        private Column _sortColumn;
        private Column _selectedColumn;
        private Column _mainColumn;
        private Column _resizeColumn;
        private Column _pressedColumn;
        private int _resizeStartX;
        private int _resizeStartWidth;
        private Row _editRow;
        private Column _editColumn;
        private Control _editControl;
        private string _editOriginal;
        private BorderStyle _borderStyle = BorderStyle.FixedSingle;

        internal readonly Style RowStyle;
        internal readonly Style HeaderStyle;
        internal readonly Style SelectedStyle;

        public VirtualTree()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            RowStyle = new Style { BackColor = SystemColors.Window, ForeColor = SystemColors.WindowText, Font = Font };
            _rowOddStyle = new Style(RowStyle);
            _rowEvenStyle = new Style(RowStyle);
            HeaderStyle = new Style { BackColor = SystemColors.Control, ForeColor = SystemColors.ControlText, Font = Font, BorderWidth = 1 };
            SelectedStyle = new Style(RowStyle) { BackColor = SystemColors.Highlight, ForeColor = SystemColors.HighlightText };
            Columns = new ColumnList(this);
            _selection = new RowSelectionList(this);
            _root = new Row(this, null, null, 0);
            _headerPanel = new PanelWidget(this);
            _rowPanel = new PanelWidget(this);
            AllowMultiSelect = true;
            ShowColumnHeaders = true;
            TrackVertScroll = true;
            EnableDragSelect = true;
            IndentWidth = 16;
            _topRowIndex = 0;

            _vScroll = new VScrollBar { Dock = DockStyle.Fill };
            _vScroll.Scroll += OnVScroll;
            _vertPanel = new Panel { Dock = DockStyle.Right, Width = SystemInformation.VerticalScrollBarWidth, Visible = false };
            _vertPanel.Controls.Add(_vScroll);
            _hScroll = new HScrollBar { Dock = DockStyle.Bottom, Visible = false };
            _hScroll.Scroll += delegate(object sender, ScrollEventArgs e)
            {
                EndEdit(true);
                _hOffset = e.NewValue;
                LayoutEditorNow();
                Invalidate();
            };
            Controls.Add(_vertPanel);
            Controls.Add(_hScroll);
            Padding = new Padding(1);

            SortAscendingIcon = DrawingUtilities.MakeIcon(g => g.FillPolygon(Brushes.DimGray, new[] { new Point(4, 10), new Point(12, 10), new Point(8, 5) }));
            SortDescendingIcon = DrawingUtilities.MakeIcon(g => g.FillPolygon(Brushes.DimGray, new[] { new Point(4, 6), new Point(12, 6), new Point(8, 11) }));
            ExpandIcon = DrawingUtilities.MakeIcon(g => DrawBox(g, true));
            CollapseIcon = DrawingUtilities.MakeIcon(g => DrawBox(g, false));
            PinIcon = DrawingUtilities.MakeIcon(g => { g.FillEllipse(Brushes.IndianRed, 5, 2, 6, 6); g.DrawLine(Pens.DimGray, 8, 8, 8, 14); });
        }

        private static void DrawBox(Graphics g, bool plus)
        {
            g.FillRectangle(Brushes.White, 4, 4, 8, 8);
            g.DrawRectangle(Pens.Gray, 4, 4, 8, 8);
            g.DrawLine(Pens.Black, 6, 8, 10, 8);
            if (plus)
                g.DrawLine(Pens.Black, 8, 6, 8, 10);
        }

        #region Events

        public event GetCellDataHandler GetCellData;
        public event GetRowDataHandler GetRowData;
        public event GetChildrenHandler GetChildren;
        public event GetChildPolicyHandler GetChildPolicy;
        public event SetCellValueHandler SetCellValue;
        public event SelectionChangingHandler SelectionChanging;
        public event EventHandler SelectionChanged;

        #endregion

        #region Properties

        public ColumnList Columns { get; private set; }

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                _topRowIndex = FirstIndex;
                UpdateRows();
            }
        }

        public Row RootRow
        {
            get { return _root; }
        }

        public bool ShowRootRow
        {
            get { return _showRootRow; }
            set
            {
                _showRootRow = value;
                RowsChanged();
            }
        }

        public bool AllowMultiSelect { get; set; }
        public bool TrackVertScroll { get; set; }
        public bool EnableDragSelect { get; set; }
        /// <summary>
        /// Both row-resize settings are only stored in this stub, where every row takes the fixed
        /// RowHeight; VirtualTree lets the user drag row borders to change row heights when they
        /// are set.
        /// </summary>
        public bool AllowIndividualRowResize { get; set; }
        public bool AllowRowResize { get; set; }
        public bool AllowUserPinnedColumns { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public int IndentWidth { get; set; }
        /// <summary>
        /// LineStyle is only stored here, and the stub draws no connecting lines between parent and
        /// child rows; VirtualTree draws its tree lines in this style.
        /// </summary>
        public LineStyle LineStyle { get; set; }
        public SelectionMode SelectionMode { get; set; }
        public ContextMenuStrip HeaderContextMenu { get; set; }
        public Icon ExpandIcon { get; set; }
        public Icon CollapseIcon { get; set; }
        public Icon SortAscendingIcon { get; set; }
        public Icon SortDescendingIcon { get; set; }
        public Icon PinIcon { get; set; }

        public bool AutoFitColumns
        {
            get { return _autoFitColumns; }
            set
            {
                _autoFitColumns = value;
                RowsChanged();
            }
        }

        public Style RowEvenStyle
        {
            get { return _rowEvenStyle; }
        }

        /// <summary>Height of the header row; 0 hides the headers.</summary>
        public int HeaderHeight
        {
            get { return ShowColumnHeaders ? (_headerHeight < 0 ? Font.Height + 8 : _headerHeight) : 0; }
            set
            {
                _headerHeight = value;
                RowsChanged();
            }
        }

        /// <summary>The column that shows the tree's indent, lines, expand buttons and row icons.</summary>
        public Column MainColumn
        {
            get { return _mainColumn != null && Columns.Contains(_mainColumn) ? _mainColumn : Columns.FirstOrDefault(c => c.Visible); }
            set
            {
                _mainColumn = value;
                Invalidate();
            }
        }

        public BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set
            {
                _borderStyle = value;
                Padding = new Padding(value == BorderStyle.None ? 0 : 1);
                Invalidate();
            }
        }

        public Panel VertScrollBarPanel
        {
            get { return _vertPanel; }
        }

        /// <summary>Setting it shows the arrow; only a click on a header raises OnSortColumnChanged.</summary>
        public Column SortColumn
        {
            get { return _sortColumn; }
            set
            {
                _sortColumn = value;
                Invalidate();
            }
        }

        public Column SelectedColumn
        {
            get { return _selectedColumn; }
            set
            {
                _selectedColumn = value;
                Invalidate();
            }
        }

        public RowSelectionList SelectedRows
        {
            get { return _selection; }
        }

        public Row SelectedRow
        {
            get
            {
                if (_focusRow != null && _selection.Contains(_focusRow))
                    return _focusRow;
                return _selection.Count > 0 ? _selection[0] : null;
            }
            set
            {
                if (value == null)
                {
                    _selection.Clear();
                    return;
                }
                _anchorRow = value;
                SetSelection(new List<Row> { value }, value);
            }
        }

        public object SelectedItem
        {
            get { return SelectedRow != null ? SelectedRow.Item : null; }
        }

        public IList SelectedItems
        {
            get { return new ArrayList(_selection.Rows.Select(r => r.Item).ToList()); }
        }

        /// <summary>RowIndex of the first row shown.</summary>
        public int TopRowIndex
        {
            get { return _topRowIndex; }
            set
            {
                int top = ClampTop(value);
                if (top == _topRowIndex)
                    return;
                _topRowIndex = top;
                UpdateScrollBars();
                LayoutEditorNow();
                Invalidate();
            }
        }

        #endregion

        #region Rows

        /// <summary>The shown row at the RowIndex (0 is the root row), or null.</summary>
        public Row GetRow(int rowIndex)
        {
            if (rowIndex < 0)
                return null;
            return rowIndex == 0 ? _root : _root.FindVisible(rowIndex - 1);
        }

        /// <summary>Asks for the rows again (children, row and cell data), keeping expansion and selection.</summary>
        public void UpdateRows()
        {
            EndEdit(true);
            List<List<object>> selected = _selection.Rows.Select(r => r.Path).ToList();
            List<object> focus = _focusRow != null ? _focusRow.Path : null;
            int count = _selection.Count;
            _root.Reload();
            _rowWidgets.Clear();
            _selection.Rows = selected.Select(p => _root.FindPath(p)).Where(r => r != null).ToList();
            _focusRow = _anchorRow = focus != null ? _root.FindPath(focus) : null;
            RowsChanged();
            if (_selection.Count != count && SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>Asks for the row and cell data of the shown rows again.</summary>
        public void UpdateRowData()
        {
            _rowWidgets.Clear();
            Invalidate();
        }

        public void SelectAllRows()
        {
            if (!AllowMultiSelect)
                return;
            List<Row> rows = new List<Row>();
            for (int i = FirstIndex; i < VisibleRowCount; i++)
                rows.Add(GetRow(i));
            SetSelection(rows, SelectedRow ?? rows.FirstOrDefault());
        }

        internal int FirstIndex
        {
            get { return ShowRootRow ? 0 : 1; }
        }

        internal int VisibleRowCount
        {
            get { return 1 + _root.VisibleDescendantCount; }
        }

        internal int DisplayLevel(Row row)
        {
            return row.Level - (ShowRootRow ? 0 : 1);
        }

        /// <summary>True when rows may have children, so the main column keeps room for the buttons.</summary>
        private bool Hierarchical
        {
            get { return GetChildren != null || GetChildPolicy != null || ShowRootRow || _root.ExpandedChildren.Count > 0; }
        }

        internal IList GetChildItems(Row row)
        {
            IList children = null;
            if (row.ParentRow == null)
            {
                IListSource source = _dataSource as IListSource;
                children = source != null ? source.GetList() : _dataSource as IList;
            }
            if (GetChildren != null)
            {
                GetChildrenEventArgs args = new GetChildrenEventArgs(row, children);
                GetChildren(this, args);
                children = args.Children;
            }
            return children;
        }

        internal RowChildPolicy GetChildPolicyFor(Row row)
        {
            if (row.Policy == null)
            {
                GetChildPolicyEventArgs args = new GetChildPolicyEventArgs(row, RowChildPolicy.Variable);
                if (GetChildPolicy != null)
                    GetChildPolicy(this, args);
                row.Policy = args.ChildPolicy;
            }
            return row.Policy.Value;
        }

        internal RowData GetRowDataFor(Row row)
        {
            RowData rowData = new RowData(_rowOddStyle, _rowEvenStyle);
            OnGetRowData(row, rowData);
            return rowData;
        }

        internal CellData GetCellDataFor(RowWidget rowWidget, Column column)
        {
            CellData cellData = new CellData(rowWidget.RowData.OddStyle, rowWidget.RowData.EvenStyle);
            OnGetCellData(rowWidget.Row, column, cellData);
            return cellData;
        }

        protected virtual void OnGetRowData(Row row, RowData rowData)
        {
            if (GetRowData != null)
                GetRowData(this, new GetRowDataEventArgs(row, rowData));
        }

        protected virtual void OnGetCellData(Row row, Column column, CellData cellData)
        {
            if (GetCellData != null)
                GetCellData(this, new GetCellDataEventArgs(row, column, cellData));
        }

        internal void ToggleExpanded(Row row)
        {
            EndEdit(true);
            if (row.Expanded)
                row.Collapse();
            else
                row.Expand();
        }

        internal void RowsChanged()
        {
            UpdateScrollBars();
            LayoutEditorNow();
            Invalidate();
        }

        #endregion

        #region Selection

        internal void SelectFromClick(Row row, Keys modifiers, bool dragSelect)
        {
            if (AllowMultiSelect && (modifiers & Keys.Shift) != 0 && _anchorRow != null && _anchorRow.Visible)
            {
                SelectRange(_anchorRow, row);
                return;
            }
            if (AllowMultiSelect && (modifiers & Keys.Control) != 0)
            {
                List<Row> rows = new List<Row>(_selection.Rows);
                if (!rows.Remove(row))
                    rows.Add(row);
                _anchorRow = row;
                SetSelection(rows, row);
                return;
            }
            _anchorRow = row;
            _dragSelecting = dragSelect && AllowMultiSelect;
            SetSelection(new List<Row> { row }, row);
        }

        private void SelectRange(Row from, Row to)
        {
            int a = from.RowIndex, b = to.RowIndex;
            List<Row> rows = new List<Row>();
            for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++)
                rows.Add(GetRow(i));
            SetSelection(rows, to);
        }

        internal void SetRowSelected(Row row, bool selected)
        {
            List<Row> rows = new List<Row>(_selection.Rows);
            if (selected)
            {
                if (!AllowMultiSelect)
                    rows.Clear();
                if (!rows.Contains(row))
                    rows.Add(row);
            }
            else
            {
                rows.Remove(row);
            }
            SetSelection(rows, selected ? row : (_focusRow == row ? null : _focusRow));
        }

        /// <summary>Replaces the selection; SelectionChanging may cancel it.</summary>
        internal void SetSelection(List<Row> rows, Row focus)
        {
            bool same = new HashSet<Row>(_selection.Rows).SetEquals(rows);
            if (!same)
            {
                if (SelectionChanging != null)
                {
                    SelectionChangingEventArgs args = new SelectionChangingEventArgs();
                    SelectionChanging(this, args);
                    if (args.Cancel)
                        return;
                }
                _selection.Rows = rows;
            }
            _focusRow = focus;
            if (focus != null)
                EnsureVisible(focus);
            Invalidate();
            if (!same && SelectionChanged != null)
                SelectionChanged(this, EventArgs.Empty);
        }

        private void EnsureVisible(Row row)
        {
            if (!row.Visible)
                return;
            int index = row.RowIndex;
            if (index < _topRowIndex)
                TopRowIndex = index;
            else if (index >= _topRowIndex + RowsPerPage)
                TopRowIndex = index - RowsPerPage + 1;
        }

        #endregion

        #region Widgets and layout

        protected virtual ColumnHeaderWidget CreateColumnHeaderWidget(Widget parentWidget, Column column)
        {
            return new ColumnHeaderWidget(parentWidget, column);
        }

        protected virtual RowWidget CreateRowWidget(PanelWidget panelWidget, Row row)
        {
            return new RowWidget(panelWidget, row);
        }

        protected virtual CellWidget CreateCellWidget(RowWidget rowWidget, Column column)
        {
            return new CellWidget(rowWidget, column);
        }

        internal CellWidget CreateCellWidgetFor(RowWidget rowWidget, Column column)
        {
            return CreateCellWidget(rowWidget, column);
        }

        private RowWidget GetRowWidget(Row row)
        {
            RowWidget widget;
            if (!_rowWidgets.TryGetValue(row, out widget))
            {
                widget = CreateRowWidget(_rowPanel, row);
                _rowWidgets[row] = widget;
            }
            return widget;
        }

        private ColumnHeaderWidget GetHeaderWidget(Column column)
        {
            ColumnHeaderWidget widget;
            if (!_headerWidgets.TryGetValue(column, out widget))
            {
                widget = CreateColumnHeaderWidget(_headerPanel, column);
                _headerWidgets[column] = widget;
            }
            return widget;
        }

        internal int RowHeight
        {
            get { return Math.Max(18, Font.Height + 4); }
        }

        private Rectangle ContentRect
        {
            get
            {
                Rectangle r = ClientRectangle;
                r = new Rectangle(r.X + Padding.Left, r.Y + Padding.Top, r.Width - Padding.Horizontal, r.Height - Padding.Vertical);
                if (_vScrollShown)
                    r.Width -= _vertPanel.Width;
                if (_hScrollShown)
                    r.Height -= _hScroll.Height;
                return r;
            }
        }

        private Rectangle RowsRect
        {
            get
            {
                Rectangle r = ContentRect;
                int header = HeaderHeight;
                return new Rectangle(r.X, r.Y + header, r.Width, Math.Max(0, r.Height - header));
            }
        }

        private int RowsPerPage
        {
            get { return Math.Max(1, RowsRect.Height / RowHeight); }
        }

        private int ClampTop(int top)
        {
            int max = Math.Max(FirstIndex, VisibleRowCount - RowsPerPage);
            return Math.Max(FirstIndex, Math.Min(max, top));
        }

        internal Point ToLogical(Point p)
        {
            return RightToLeft == RightToLeft.Yes ? new Point(ClientSize.Width - 1 - p.X, p.Y) : p;
        }

        /// <summary>Left edge and width of each shown column, after auto-fit, fill and scrolling.</summary>
        private void LayoutColumns()
        {
            Rectangle area = ContentRect;
            List<Column> shown = Columns.Where(c => c.Visible).ToList();
            int[] widths = shown.Select(c => c.AutoSizePolicy == ColumnAutoSizePolicy.WithContent ? Math.Max(c.Width, ContentWidth(c)) : c.Width).ToArray();
            int total = widths.Sum();
            if (AutoFitColumns && total > 0)
            {
                int used = 0;
                for (int i = 0; i < widths.Length; i++)
                {
                    widths[i] = i == widths.Length - 1 ? area.Width - used : widths[i] * area.Width / total;
                    used += widths[i];
                }
            }
            else
            {
                int fill = shown.FindIndex(c => c.AutoSizePolicy == ColumnAutoSizePolicy.FillEmptySpace);
                if (fill >= 0 && total < area.Width)
                    widths[fill] += area.Width - total;
            }
            _totalColumnWidth = widths.Sum();
            _columnLayout.Clear();
            int x = area.X - (AutoFitColumns ? 0 : _hOffset);
            for (int i = 0; i < shown.Count; i++)
            {
                _columnLayout.Add(new KeyValuePair<Column, Rectangle>(shown[i], new Rectangle(x, 0, widths[i], 0)));
                x += widths[i];
            }
        }

        /// <summary>Widest text of the column among the shown rows.</summary>
        private int ContentWidth(Column column)
        {
            int width = 0;
            for (int i = 0; i < RowsPerPage; i++)
            {
                Row row = GetRow(_topRowIndex + i);
                if (row == null)
                    break;
                RowWidget rowWidget = GetRowWidget(row);
                string text = Convert.ToString(rowWidget.GetCellWidget(column).CellData.Value);
                int indent = column == MainColumn ? (Math.Max(0, DisplayLevel(row)) + 1) * IndentWidth : 0;
                width = Math.Max(width, TextRenderer.MeasureText(text, Font).Width + indent + 6);
            }
            return width;
        }

        private void LayoutRow(RowWidget rowWidget, int rowIndex, int y)
        {
            Rectangle area = RowsRect;
            int height = RowHeight;
            rowWidget.Bounds = new Rectangle(area.X, y, area.Width, height);
            rowWidget.DisplayIndex = rowIndex - FirstIndex;
            rowWidget.ExpanderBounds = Rectangle.Empty;
            rowWidget.IconBounds = Rectangle.Empty;
            foreach (CellWidget cell in rowWidget.CellWidgets.ToList())
                cell.Bounds = Rectangle.Empty;
            Column main = MainColumn;
            foreach (KeyValuePair<Column, Rectangle> pair in _columnLayout)
            {
                Rectangle cell = new Rectangle(pair.Value.X, y, pair.Value.Width, height);
                if (pair.Key == main)
                {
                    int indent = Math.Max(0, DisplayLevel(rowWidget.Row)) * IndentWidth;
                    if (Hierarchical)
                    {
                        rowWidget.ExpanderBounds = new Rectangle(cell.X + indent, y, IndentWidth, height);
                        indent += IndentWidth;
                    }
                    Icon icon = rowWidget.RowData.Icon;
                    if (icon != null)
                    {
                        rowWidget.IconBounds = new Rectangle(cell.X + indent + 1, y, icon.Width, height);
                        indent += icon.Width + 2;
                    }
                    cell.X += indent;
                    cell.Width = Math.Max(0, cell.Width - indent);
                }
                rowWidget.GetCellWidget(pair.Key).Bounds = cell;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            graphics.Clear(RowStyle.BackColor);
            if (_rowWidgets.Count > 1000)
                _rowWidgets.Clear();
            LayoutColumns();
            Rectangle content = ContentRect;
            int header = HeaderHeight;
            if (header > 0)
            {
                graphics.SetClip(new Rectangle(content.X, content.Y, content.Width, header));
                foreach (KeyValuePair<Column, Rectangle> pair in _columnLayout)
                {
                    ColumnHeaderWidget widget = GetHeaderWidget(pair.Key);
                    widget.Bounds = new Rectangle(pair.Value.X, content.Y, pair.Value.Width, header);
                    widget.Paint(graphics, false);
                }
                graphics.ResetClip();
            }
            Rectangle rows = RowsRect;
            graphics.SetClip(rows);
            int y = rows.Y;
            for (int index = _topRowIndex; y < rows.Bottom; index++, y += RowHeight)
            {
                Row row = GetRow(index);
                if (row == null)
                    break;
                RowWidget widget = GetRowWidget(row);
                LayoutRow(widget, index, y);
                widget.Paint(graphics, false);
            }
            graphics.ResetClip();
            if (BorderStyle != BorderStyle.None)
                ControlPaint.DrawBorder(graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        private Widget HitTest(Point location)
        {
            Point p = ToLogical(location);
            LayoutColumns();
            Rectangle content = ContentRect;
            int header = HeaderHeight;
            if (p.Y >= content.Y && p.Y < content.Y + header)
            {
                foreach (KeyValuePair<Column, Rectangle> pair in _columnLayout)
                {
                    if (p.X >= pair.Value.X && p.X < pair.Value.Right)
                    {
                        ColumnHeaderWidget widget = GetHeaderWidget(pair.Key);
                        widget.Bounds = new Rectangle(pair.Value.X, content.Y, pair.Value.Width, header);
                        return widget;
                    }
                }
                return null;
            }
            Rectangle rows = RowsRect;
            if (!rows.Contains(p))
                return null;
            int position = (p.Y - rows.Y) / RowHeight;
            Row row = GetRow(_topRowIndex + position);
            if (row == null)
                return null;
            RowWidget rowWidget = GetRowWidget(row);
            LayoutRow(rowWidget, _topRowIndex + position, rows.Y + position * RowHeight);
            foreach (CellWidget cell in rowWidget.CellWidgets)
            {
                if (cell.Bounds.Contains(p))
                    return cell;
            }
            return rowWidget;
        }

        private void UpdateScrollBars()
        {
            if (_updatingScrollBars || _initializing)
                return;
            _updatingScrollBars = true;
            try
            {
                int count = VisibleRowCount;
                for (int pass = 0; pass < 2; pass++)
                {
                    LayoutColumns();
                    _hScrollShown = !AutoFitColumns && _totalColumnWidth > ContentRect.Width;
                    _vScrollShown = count - FirstIndex > RowsPerPage;
                }
                _hScroll.Visible = _hScrollShown;
                _vertPanel.Visible = _vScrollShown;
                _topRowIndex = ClampTop(_topRowIndex);
                _vScroll.Minimum = FirstIndex;
                _vScroll.Maximum = Math.Max(FirstIndex, count - 1);
                _vScroll.LargeChange = RowsPerPage;
                _vScroll.SmallChange = 1;
                _vScroll.Value = _topRowIndex;
                int width = Math.Max(1, ContentRect.Width);
                _hOffset = _hScrollShown ? Math.Max(0, Math.Min(_hOffset, _totalColumnWidth - width)) : 0;
                if (_hScrollShown)
                {
                    _hScroll.Maximum = _totalColumnWidth;
                    _hScroll.LargeChange = width;
                    _hScroll.SmallChange = 16;
                    _hScroll.Value = _hOffset;
                }
            }
            finally
            {
                _updatingScrollBars = false;
            }
        }

        #endregion

        #region Columns, sorting and scrolling

        internal void ColumnListChanged(object sender, ListChangedEventArgs e)
        {
            if (e.ListChangedType != ListChangedType.ItemChanged)
            {
                _headerWidgets.Clear();
                _rowWidgets.Clear();
                if (_sortColumn != null && !Columns.Contains(_sortColumn))
                    _sortColumn = null;
                if (_selectedColumn != null && !Columns.Contains(_selectedColumn))
                    _selectedColumn = null;
            }
            OnColumnsChanged(sender, e);
        }

        protected virtual void OnColumnsChanged(object sender, ListChangedEventArgs e)
        {
            RowsChanged();
        }

        protected virtual void OnSortColumnChanged()
        {
            Invalidate();
        }

        /// <summary>Shows HeaderContextMenu at the mouse.</summary>
        public virtual void ShowHeaderContextMenu(Column column)
        {
            if (HeaderContextMenu != null)
                HeaderContextMenu.Show(this, PointToClient(Cursor.Position));
        }

        /// <summary>Called after the vertical scroll bar moved the rows (thumb tracking only with TrackVertScroll).</summary>
        protected virtual void OnVerticalScroll(object sender, ScrollEventArgs e)
        {
        }

        private void OnVScroll(object sender, ScrollEventArgs e)
        {
            EndEdit(true);
            if (e.Type != ScrollEventType.ThumbTrack || TrackVertScroll)
            {
                _topRowIndex = ClampTop(e.NewValue);
                LayoutEditorNow();
                Invalidate();
            }
            OnVerticalScroll(sender, e);
        }

        internal void BeginColumnResize(Column column, int x)
        {
            _resizeColumn = column;
            _resizeStartX = x;
            _resizeStartWidth = column.Width;
            Capture = true;
        }

        internal void BeginHeaderPress(Column column)
        {
            _pressedColumn = column;
        }

        private void SortByClick(Column column)
        {
            if (_sortColumn == column)
            {
                column.SortDirection = column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }
            else
            {
                column.SortDirection = ListSortDirection.Ascending;
                _sortColumn = column;
            }
            OnSortColumnChanged();
            Invalidate();
        }

        #endregion

        #region Editing

        internal bool IsEditing(Row row, Column column)
        {
            return row != null && _editRow == row && _editColumn == column;
        }

        /// <summary>A CheckBox editor toggles the value at once; other editors are placed over the cell.</summary>
        internal void BeginEdit(CellWidget cell)
        {
            if (IsEditing(cell.Row, cell.Column))
                return;
            EndEdit(true);
            Control control = cell.CellData.Editor.Control;
            if (control is CheckBox)
            {
                object value = cell.CellData.Value;
                RaiseSetCellValue(cell.Row, cell.Column, !(value is bool && (bool)value));
                return;
            }
            if (control.Parent != this)
                Controls.Add(control);
            if (_hookedEditors.Add(control))
            {
                control.Leave += delegate { EndEdit(true); };
                control.KeyDown += OnEditorKeyDown;
            }
            _editOriginal = Convert.ToString(cell.CellData.Value);
            control.Text = _editOriginal;
            _editRow = cell.Row;
            _editColumn = cell.Column;
            _editControl = control;
            LayoutEditorNow();
            control.BringToFront();
            control.Focus();
        }

        private void OnEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
            {
                EndEdit(e.KeyCode == Keys.Enter);
                Focus();
                e.Handled = true;
            }
        }

        internal void EndEdit(bool commit)
        {
            if (_editRow == null)
                return;
            Row row = _editRow;
            Column column = _editColumn;
            Control control = _editControl;
            _editRow = null;
            _editColumn = null;
            _editControl = null;
            control.Visible = false;
            if (commit && control.Text != _editOriginal)
                RaiseSetCellValue(row, column, control.Text);
        }

        private void RaiseSetCellValue(Row row, Column column, object value)
        {
            if (SetCellValue != null)
                SetCellValue(this, new SetCellValueEventArgs(row, column, value));
            _rowWidgets.Remove(row);
            Invalidate();
        }

        private void LayoutEditorNow()
        {
            if (_editRow == null)
                return;
            RowWidget rowWidget = GetRowWidget(_editRow);
            CellWidget cell = rowWidget.GetCellWidget(_editColumn);
            cell.Bounds = Rectangle.Empty;
            int index = _editRow.Visible ? _editRow.RowIndex : -1;
            if (index >= _topRowIndex && index < _topRowIndex + RowsPerPage)
            {
                LayoutColumns();
                LayoutRow(rowWidget, index, RowsRect.Y + (index - _topRowIndex) * RowHeight);
            }
            cell.DoLayoutEditor();
        }

        #endregion

        #region Control overrides

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            Widget widget = HitTest(e.Location);
            CellWidget cell = widget as CellWidget;
            if (_editRow != null && !(cell != null && IsEditing(cell.Row, cell.Column)))
                EndEdit(true);
            if (widget != null)
                widget.MouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point p = ToLogical(e.Location);
            if (_resizeColumn != null)
            {
                _resizeColumn.Width = Math.Max(8, _resizeStartWidth + p.X - _resizeStartX);
                return;
            }
            Widget widget = HitTest(e.Location);
            if (_dragSelecting && e.Button == MouseButtons.Left && _anchorRow != null)
            {
                RowWidget rowWidget = widget is CellWidget ? ((CellWidget)widget).RowWidget : widget as RowWidget;
                if (rowWidget != null)
                    SelectRange(_anchorRow, rowWidget.Row);
            }
            ColumnHeaderWidget header = widget as ColumnHeaderWidget;
            Cursor = header != null && header.Column.Resizable && p.X >= header.Bounds.Right - 4 ? Cursors.VSplit : Cursors.Default;
        }

        /// <summary>Releasing a header press on the same header sorts by it; on another header it moves the column there.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragSelecting = false;
            if (_resizeColumn != null)
            {
                _resizeColumn = null;
                Capture = false;
                return;
            }
            Column pressed = _pressedColumn;
            _pressedColumn = null;
            ColumnHeaderWidget target = pressed != null ? HitTest(e.Location) as ColumnHeaderWidget : null;
            if (target == null)
                return;
            if (target.Column == pressed)
            {
                if (pressed.Sortable)
                    SortByClick(pressed);
            }
            else if (pressed.Movable && target.Column.Movable)
            {
                Columns.Move(Columns.IndexOf(pressed), Columns.IndexOf(target.Column));
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            // Mono reports a right click soon after a click as a double click too; only the left
            // button double-clicks a row.
            if (e.Button != MouseButtons.Left)
                return;
            Widget widget = HitTest(e.Location);
            RowWidget rowWidget = widget is CellWidget ? ((CellWidget)widget).RowWidget : widget as RowWidget;
            if (rowWidget != null)
                rowWidget.OnDoubleClick(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            EndEdit(true);
            TopRowIndex -= Math.Sign(e.Delta) * Math.Max(1, SystemInformation.MouseWheelScrollLines);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Home:
                case Keys.End:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        /// <summary>Arrows, pages, Home and End move the selection (Shift extends it); Left and Right collapse and expand; Ctrl+A selects all.</summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            Row focus = SelectedRow;
            int index = focus != null ? focus.RowIndex : FirstIndex - 1;
            int target;
            switch (e.KeyCode)
            {
                case Keys.Up: target = index - 1; break;
                case Keys.Down: target = index + 1; break;
                case Keys.PageUp: target = index - RowsPerPage; break;
                case Keys.PageDown: target = index + RowsPerPage; break;
                case Keys.Home: target = FirstIndex; break;
                case Keys.End: target = VisibleRowCount - 1; break;
                case Keys.Right:
                    if (focus != null)
                        focus.Expand();
                    return;
                case Keys.Left:
                    if (focus != null && focus.Expanded && focus.ParentRow != null)
                    {
                        focus.Collapse();
                        return;
                    }
                    target = focus != null && focus.ParentRow != null ? focus.ParentRow.RowIndex : index;
                    break;
                case Keys.A:
                    if (e.Control)
                        SelectAllRows();
                    return;
                default:
                    return;
            }
            Row row = GetRow(Math.Max(FirstIndex, Math.Min(VisibleRowCount - 1, target)));
            if (row != null)
                SelectFromClick(row, e.Shift ? Keys.Shift : Keys.None, false);
            e.Handled = true;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            RowsChanged();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            RowStyle.Font = Font;
            HeaderStyle.Font = Font;
            _rowWidgets.Clear();
            RowsChanged();
        }

        public void BeginInit()
        {
            _initializing = true;
        }

        public void EndInit()
        {
            _initializing = false;
            UpdateRows();
        }

        #endregion
    }
}
