/*
 * Lays out a scrollable two-column form of label and field rows, with geometry computed and
 * painted by hand rather than by a layout panel. AddRow builds a TableRow with a fixed-width label
 * cell and a field cell whose control CreateControl picks from the schema item for the field ID.
 * Assigning a cell's Control adds it to this view's Controls. On each layout pass OnLayout derives
 * column widths from the first row and stacks the rows; each row then positions its cells, which
 * move and size their controls. OnPaintBackground fills row backgrounds and draws borders,
 * GetValues merges extra values into the base view's values, and Save, New and FieldsToSave
 * delegate to the controller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using MesaUtilities;
using ElneVik;
using Domain;

namespace SolvoTro
{
    public class CBTableLayout : Mesa.WinViewBase
    {
        #region .: Properties :.

        private Dictionary<string, object> _moreFieldValues;
        /// <summary>
        ///Field values to be read/set when the view is loaded/saved for this table layout only.
        ///These will be read before the values are send to the derived view
        ///(e.g. context guid may not be used by some derived views, but you could stick it on)
        /// </summary>
        public Dictionary<string, object> MoreFieldValues
        {
            get { return _moreFieldValues; }
            set { _moreFieldValues = value; }
        }

        public override bool SupportsCustomization
        {
            // Fixed at false; no setter or field changes it.
            get { bool c = false; return c; }
        }

        /// <summary>
        /// Shared request manager, used to look up schema items by field ID when building rows and
        /// by object and item type when measuring them.
        /// </summary>
        private CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;

        /// <summary>
        /// When true, LoadControls sets Controller.CanEdit to true before loading.
        /// </summary>
        private bool _forceEditRights = false;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ForceEditRights
        {
            get { return _forceEditRights; }
            set { _forceEditRights = value; }
        }
       

        /// <summary>
        /// Makes the next LoadControls close the attached QuickNew dialog instead of loading
        /// fields.
        /// </summary>
        private bool _closing = false;

        public bool Closing
        {
            get { return _closing; }
            set { _closing = value; }
        }

        private QuickNew _quickNew;

        public QuickNew QuickNew
        {
            get { return _quickNew; }
            set { _quickNew = value; }
        }


        #region .: Private Vars :.
        /// <summary>
        /// Controls snapshotted by Reset and removed later by CleanUpControls.
        /// </summary>
        private List<Control> _controlsToRemove = new List<Control>();
        private bool _border = false;
        private int _cellPadding = 0;
        private int _cellSpacing = 0;
        /// <summary>
        /// Width reserved for a vertical scroll bar; it stays 0 until OnLoad measures it, so
        /// layouts before load use the full width.
        /// </summary>
        private int _vScrollBarWidth = 0;
        private bool _alternateRowBackColor = false;
        private Color _rowBackColor = Color.Transparent;
        private Color _rowBackColor2 = Color.Transparent;
        private List<TableRow> _rows = new List<TableRow>();
        /// <summary>
        /// Computed column widths indexed by cell position and filled by CalcCellWidth from the
        /// first row, so a row can hold at most 32 cells.
        /// </summary>
        private int[] _cellWidth = new int[32];
        /// <summary>
        /// Passed as the subtype to Controller.New and NewAndLink; nothing shown here changes it
        /// from 0.
        /// </summary>
        private int _subType = 0;
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region .: Public Properties :.
        public List<TableRow> Rows
        {
            get { return _rows; }
        }

        public bool Border
        {
            get { return _border; }
            set { _border = value; }
        }

        public int CellPadding
        {
            get { return _cellPadding; }
            set { _cellPadding = value; }
        }

        public int CellSpacing
        {
            get { return _cellSpacing; }
            set { _cellSpacing = value; }
        }

        public int[] CellWidth
        {
            get { return _cellWidth; }
        }

        public bool AlternateRowBackColor
        {
            get { return _alternateRowBackColor; }
            set { _alternateRowBackColor = value; }
        }

        public Color RowBackColor
        {
            get { return _rowBackColor; }
            set { _rowBackColor = value; }
        }
        
        public Color RowBackColor2
        {
            get { return _rowBackColor2; }
            set { _rowBackColor2 = value; }
        }

        public NameGuidType LoadedItem
        {
            get 
            {
                // Builds a fresh NameGuidType from the controller on each read.
                NameGuidType ngt = Controller.ToNameGuidType();
                return ngt;
            }
        }
        #endregion
        #endregion
        #region .: Constructors :.
        public CBTableLayout()
            : base()
        {
            InitializeComponent();
            // OnLoad measures the scroll bar width only while this is true.
            AutoScroll = true;
        }
        #endregion
        #region .: Control Processing :.

        public override void LoadControls()
        {
            // When the view is closing and belongs to a QuickNew dialog, the dialog is closed with
            // OK and nothing is loaded.
            if (_closing && _quickNew != null)
            {
                _quickNew.DialogResult = DialogResult.OK;
                _quickNew.Close();
            }
            else
            {
                // Set before base.LoadControls so the forced edit right is already in place while
                // the controls load.
                if (_forceEditRights)
                    Controller.CanEdit = true;
                base.LoadControls();
            }
        }

        public void RecalcLayout()
        {
            // This first height is overwritten at the end of the method by the accumulated total.
            Height = Rows.Count * TableRow.DEFAULT_HEIGHT + 2;
            int extraHeight = 0;
            // Each row adds DEFAULT_HEIGHT and a multi-value lookup adds one more. For example,
            // three rows with one such lookup give 4 × 23 = 92, so Height becomes 94 with the
            // 2-pixel border allowance.
            for (int i = 0; i < Rows.Count; i++)
            {
                extraHeight += TableRow.DEFAULT_HEIGHT;
                if (Rows.Count > i && Rows[i].Cells[1] != null && Rows[i].Cells[1].Control is Mesa.CBFieldControl)
                {
                    Mesa.CBFieldControl ctrl = Rows[i].Cells[1].Control as Mesa.CBFieldControl;
                    if (ctrl != null)
                    {
                        // Looks up the schema item for the control's object and item type. When
                        // none is found, the defaults below (string type, control type -1, no
                        // validations) are used to classify the field.
                        SchemaItem item = _requestManager.ItemGet(ctrl.ObjectType, ctrl.ItemType);

                        Type CTSType = typeof(string);
                        int CtrlType = -1;
                        int Validations = 0;
                        if (item != null)
                        {
                            CTSType = item.GetCtsType();
                            Validations = item.Validations;
                            CtrlType = item.CtrlType;
                        }
                    
                        // OnLayout doubles a row by checking the control's own ControlType rather
                        // than the schema, so the height computed here matches the laid-out rows
                        // only while both classifications agree.
                        bool isMulti = MesaUtilsBase.FieldTypeGet(ctrl.ItemType, (ItemCtrlType)CtrlType, CTSType, Validations) == FieldType.LookupCollection;
                        if (isMulti)
                        {
                            extraHeight += TableRow.DEFAULT_HEIGHT;//assume it adds 1
                        }
                    }
                }
            }
            Height = extraHeight + 2;
        }

        public void New()
        {
            // Starts a new record of the view's designed object type through the controller.
            Controller.New(DesignedForObjectType, _subType);
        }

        public void NewAndLink(Guid objectToLinkTo, int typeToLinkTo)
        {
            Controller.NewAndLink(DesignedForObjectType, _subType, objectToLinkTo, typeToLinkTo);
        }

        /// <summary>
        /// Combines the MoreFieldValues with the normal getvalues()
        /// </summary>
        /// <returns></returns>
        public override Dictionary<string, object> GetValues()
        {
            // Base values take precedence. An extra value is added only when its key is missing,
            // so duplicates in MoreFieldValues never overwrite field values.
            Dictionary<string, object> ret = base.GetValues();
            if(MoreFieldValues != null)
            {
                foreach(KeyValuePair<string, object> pair in MoreFieldValues)
                {
                    //convert from namegty
                    if(pair.Value is NameGuidType)
                    {
                        // NameGuidType entries are stored as their Guid under the same key; for
                        // example, a context item contributes only its GuidId.
                        Guid val = ((NameGuidType)pair.Value).GuidId;
                        if (!ret.ContainsKey(pair.Key))
                            ret.Add(pair.Key, val);
                    }
                    else
                    {
                        if (!ret.ContainsKey(pair.Key))
                            ret.Add(pair.Key, pair.Value);
                    }
                }
            }
            return ret;
        }
    
        public void Save()
        {
            Controller.Save();
        }

        public Dictionary<string, object> FieldsToSave()
        {
            Dictionary<string, object> values = Controller.FieldsToSave();
            return values;
        }

        public void Reset()
        {
            // Clears the rows and records the current controls without removing them. A caller can
            // add the new rows first and then call CleanUpControls to drop the old ones; controls
            // added after this call are not in the snapshot.
            _controlsToRemove.Clear();
            Rows.Clear();
            foreach (Control c in this.Controls)
                _controlsToRemove.Add(c);
        }

        public void CleanUpControls()
        {
            this.SuspendLayout();
            // Removed controls are not disposed here.
            foreach (Control c in _controlsToRemove)
                Controls.Remove(c);
            this.ResumeLayout();
        }

        public void RemoveAllControls()
        {
            // Removes every row and child control at once, unlike the deferred Reset and
            // CleanUpControls pair.
            Rows.Clear();
            Controls.Clear();
        }

        private Control CreateControl(string fieldID)
        {
            Control ctrl = null;
            
            // Returns null when the field ID has no schema item; AddRow then drops the row.
            SchemaItem item = _requestManager.ItemGetFromFieldId(fieldID);
            if (item != null)
            {
                // Class fields get a class selector initialized with the view's object type, and
                // it is returned immediately, skipping the checks below.
                if (item.ItemType == (int)ObjectField.Class)
                {
                    Mesa.MesaClassSelector cs = new Mesa.MesaClassSelector();
                    cs.FieldId = fieldID;
                    cs.Initialize(null,DesignedForObjectType, MesaApiUi);
                    ctrl = cs;
                    return ctrl;
                }
                // Item types below SystemRefreshDate are shown with a property label and the phone
                // formatted-number field gets a phone control. Everything else is chosen by the
                // item's control type, with CBFieldControl as the fallback.
                if (item.ItemType < (int)ItemType.SystemRefreshDate)
                {
                    Mesa.CBPropertyLabel label = new Mesa.CBPropertyLabel();
                    ctrl = label;
                }
                else
                    if (item.ObjectType == PhoneFields.ObjectType && item.ItemType == PhoneFields.FormattedNumber)
                {
                    Mesa.PhoneControl phone = new Mesa.PhoneControl();
                    ctrl = phone;
                }
                else
                {
                    switch (item.CtrlType)
                    {
                        case (int)ItemCtrlType.Lookup:
                            LookupCtrl lookup = new LookupCtrl();
                            // The lookup is created with the hierarchy, linked-item and goto
                            // options turned off.
                            lookup.AllowHierarchy = false;
                            lookup.AllowFromLinked = false;
                            lookup.AllowGoto = false;
                            ctrl = lookup;
                            break;
                        case (int)ItemCtrlType.Phone:
                            Mesa.PhoneControl phone = new Mesa.PhoneControl();
                            ctrl = phone;
                            break;
                        case (int)ItemCtrlType.Email:
                            Mesa.EmailControl email = new Mesa.EmailControl();
                            ctrl = email;
                            break;                       
                        default:
                            ctrl = new Mesa.CBFieldControl();
                            break;
                    }
                }
            }
            return ctrl;
        }

        public void AddRow(string labelText, int labelWidth, string fieldID, int tabIndex)
        {
            TableRow row = new TableRow(this);
            TableCell cell = new TableCell(row);
            // The label cell gets the fixed width, while the second cell keeps width -1 so
            // CalcCellWidth gives it the remaining space.
            cell.Width = labelWidth;
            Mesa.CBLabel label = new Mesa.CBLabel();
            label.TabStop = false;
            label.Text = labelText;
            // Assigning Control adds the label to this view's Controls right away, which is why
            // the failure branch must remove it again.
            cell.Control = label;
            row.Cells.Add(cell);

            cell = new TableCell(row);
            row.Cells.Add(cell);
            Control ctrl = CreateControl(fieldID);
            if (ctrl != null)
            {
                ctrl.TabIndex = tabIndex;

                ICBControl cbCtrl = ctrl as ICBControl;
                // Controls implementing ICBControl receive the field ID.
                if (cbCtrl != null)
                    cbCtrl.FieldId = fieldID;


                cell.Control = ctrl;
                // The row joins Rows only when a field control exists; otherwise the row and its
                // empty second cell are discarded.
                Rows.Add(row);
            }
            else
            {
                Controls.Remove(label);
                // The label is disposed since no row references it.
                label.Dispose();
            }
        }
        #endregion
        #region .: Layout :.

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // Offsets drawing by AutoScrollPosition, which is negative when scrolled, so the
            // painted rows and border follow the scroll offset.
            e.Graphics.TranslateTransform(this.AutoScrollPosition.X, this.AutoScrollPosition.Y);

            if (Border)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ActiveBorder, ButtonBorderStyle.Solid);

            foreach (TableRow row in Rows)
                row.Paint(e);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            // Column widths must exist before the rows lay out their cells, since TableRow.Layout
            // reads CellWidth.
            CalcCellWidth();

            int x = 1;
            int y = 1;

            // Rows start at (1, 1) and span the full width minus the 2-pixel border, whether or
            // not a scroll bar is reserved.
            Size s = new Size(Width - 2, TableRow.DEFAULT_HEIGHT);
            TableRow row = null;
            for (int i = 0; i < Rows.Count; i++)
            {
                row = Rows[i];
                row.Location = new Point(x, y);
                row.Size = s;

                if(row.Cells.Count > 1 && row.Cells[1] != null && row.Cells[1].Control is Mesa.CBFieldControl)
                {
                    Mesa.CBFieldControl ctrl = (Mesa.CBFieldControl)row.Cells[1].Control;
                    // A multi-value lookup field gets a double-height row (46 pixels instead of
                    // 23), which pushes later rows down by that amount.
                    if (ctrl.ControlType == FieldType.LookupCollection)
                    {
                        row.Size = new System.Drawing.Size(Width - 2, TableRow.DEFAULT_HEIGHT * 2);
                    }
                }

                row.Layout(e);

                y += row.Size.Height;
                row.BackColor = _rowBackColor;
                // With alternation, even rows use RowBackColor2, odd rows use RowBackColor, and
                // the field control takes the row's color; this expects every row to have a second
                // cell with a control.
                if (AlternateRowBackColor)
                {
                    row.BackColor = (i % 2 == 0 ? _rowBackColor2 : _rowBackColor);
                    row.Cells[1].Control.BackColor = row.BackColor;
                }
            }
            // Runs after every layout pass, not only the first.
            if (Controller != null)
                Controller.AfterViewInitialized();
        }

        private int TableWidth
        {
            get
            {
                // Width minus the 2-pixel border and the measured scroll bar width; used only to
                // share out column widths.
                int ret = Width - (2 + _vScrollBarWidth);
                return ret;
            }
        }

        private void CalcCellWidth()
        {
            // With no rows, CellWidth keeps its previous values.
            if (Rows.Count == 0)
                return;

            TableRow row = Rows[0];
            int colWithWidthSet = 0;
            int totalWidth = TableWidth;
            int remainingWidth = totalWidth;
            TableCell cell = null;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                cell = row.Cells[i];
                if (cell.Width != -1)
                {
                    colWithWidthSet++;
                    remainingWidth -= cell.Width;
                }
            }

            // Fixed-width cells are subtracted first and the rest is shared among cells with width
            // -1; Math.Max avoids division by zero when every cell is fixed. For example, a
            // TableWidth of 294 with a 100-pixel label and one auto cell gives 194 per auto
            // column.
            int widthPerColumn = remainingWidth / Math.Max(1, row.Cells.Count - colWithWidthSet);
            int spread = 0;
            for (int i = 0; i < row.Cells.Count; i++)
            {
                cell = row.Cells[i];
                // The last column gets whatever the others leave, absorbing integer-division
                // remainders (294 − 100 = 194). A fixed width set on the last cell is replaced by
                // this remainder.
                if (i + 1 == row.Cells.Count)
                {
                    CellWidth[i] = totalWidth - spread;
                }
                else
                {
                    CellWidth[i] = cell.Width == -1 ? widthPerColumn : cell.Width;
                    spread += CellWidth[i];
                }
            }
        }
        private void OnLoad(object sender, EventArgs e)
        {
            if (AutoScroll)
            {
                // A throwaway scroll bar is created only to read its default width, then disposed.
                using (VScrollBar vsb = new VScrollBar())
                    _vScrollBarWidth = vsb.Width;
            }
        }
        private void OnResize(object sender, EventArgs e)
        {
            // Repaints the whole control so the hand-drawn rows and borders follow the new size.
            Refresh();
        }
        #endregion
        #region .: Windows Form Designer generated code :.
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CBTableLayout
            // 
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Name = "CBTableLayout";
            this.Size = new System.Drawing.Size(313, 137);
            this.Load += new System.EventHandler(this.OnLoad);
            this.Resize += new System.EventHandler(this.OnResize);
            this.ResumeLayout(false);
        }

        #endregion
    }

    public class TableRow
    {
        #region .: Private Vars :.
        private CBTableLayout _parent;
        private Point _location;
        private Size _size;
        private List<TableCell> _cells = new List<TableCell>();
        private Color _backColor = Color.White;
        #endregion
        #region .: Public Properties :.
        public List<TableCell> Cells
        {
            get { return _cells; }
        }

        public Size Size
        {
            get { return _size; }
            set { _size = value; }
        }

        /// <summary>
        /// Height of a normal row in pixels. It is public and static, so changing it affects every
        /// layout and RecalcLayout.
        /// </summary>
        public static int DEFAULT_HEIGHT = 23;

        public Point Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public CBTableLayout Parent
        {
            get { return _parent; }
        }

        public Rectangle ClientRectangle
        {
            get
            {
                Rectangle rectangle = new Rectangle(Location, Size);
                return rectangle;
            }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }
        #endregion 
        #region .: Constructors :.
        public TableRow(CBTableLayout parent)
            : base()
        {
            _parent = parent;
        }        
        #endregion
        #region .: Layout :.
        public void Paint(PaintEventArgs pe)
        {
            // Fills the row background first so cell borders are drawn on top of it.
            Brush brush = new SolidBrush(_backColor);
            pe.Graphics.FillRectangle(brush, ClientRectangle);
            brush.Dispose();
            foreach (TableCell cell in Cells)
                cell.Paint(pe);
        }

        public void Layout(LayoutEventArgs e)
        {
            int x = Location.X;
            int y = Location.Y;
            TableCell cell = null;
            // Cells are placed left to right, each taking the parent's width for its column index
            // and the row's full height; each setter moves or resizes the cell's control
            // immediately.
            for (int i = 0; i < Cells.Count; i++)
            {
                cell = Cells[i];
                cell.Location = new Point(x, y);
                cell.Size = new Size(Parent.CellWidth[i], Size.Height);
                x += cell.Size.Width;
            }
        }
        #endregion
    }

    public class TableCell
    {
        #region .: Private Vars :.
        private TableRow _parent;
        /// <summary>
        /// -1 means no fixed width, so CalcCellWidth gives this column a share of the leftover
        /// width.
        /// </summary>
        private int _width = -1;

        private Control _control;
        private Size _size;
        private Point _location;
        private int _validatorWidth = 0;
        #endregion
        #region .: Public Properties :.
        public Control Control
        {
            get { return _control; }

            set
            {
                _control = value;
                // The control is added to the owning table layout's Controls on assignment;
                // assigning again does not remove the previous control.
                _parent.Parent.Controls.Add(_control);
            }
        }

        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }
        #endregion
        #region .: Constructors :.
        public TableCell(TableRow parent)
            : base()
        {
            _parent = parent;
        }
        #endregion
        #region .: Layout :.
        public void Paint(PaintEventArgs pe)
        {
            // Draws a cell outline only when the owning layout has Border on.
            if (_parent.Parent.Border)
                ControlPaint.DrawBorder(pe.Graphics, ClientRectangle, SystemColors.ActiveBorder, ButtonBorderStyle.Solid);
        }

        public Size Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
                // The control is shrunk to leave room for the validator, padding on both sides and
                // a 1-pixel inset on each side. For example, a 194×23 cell with padding 0 and a
                // 16-pixel validator gives a 176×21 control.
                if (_control != null)
                    _control.Size = new Size(Size.Width - _validatorWidth - _parent.Parent.CellPadding * 2 - 2,
                        Size.Height - 2);
            }
        }

        public Point Location
        {
            get
            {
                return _location;
            }
            set
            {
                _location = value;
                // The control sits inside the cell, after the left padding plus 1 pixel and 1
                // pixel below the top.
                if (_control != null)
                    _control.Location = new Point(_location.X + _parent.Parent.CellPadding + 1, _location.Y + 1);
            }
        }

        public Rectangle ClientRectangle
        {
            get
            {
                Rectangle rectangle = new Rectangle(Location, Size);
                return rectangle;
            }
        }
        #endregion
        #region .: Validation :.
        /// <summary>
        /// Width reserved at the right of the cell for a validator icon; it takes effect the next
        /// time Size is set.
        /// </summary>
        public int ValidatorWidth
        {
            get { return _validatorWidth; }
            set { _validatorWidth = value; }
        }
        #endregion
    }
}
