/*
 * A borderless popup form that shows one object's field values as a two-column table of labels and
 * read-only values. Initialize stores the API object and the two IDs, builds one row per field
 * that the API lists for the object type, and then points the table at the object. Choosing fields
 * rebuilds the table through that same path. The popup closes when it loses activation, on Escape,
 * or after Go to item, but _disableAutoClose holds it open while one of its own modal dialogs is
 * showing. Custom hit-testing lets the bottom edge resize the form even though it has no border.
 */
using Domain;
using Mesa;
using MesaApi;
using SolvoTro.Properties;
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Utils = MesaUtilities.MesaUtilsBase;

namespace SolvoTro {
    // 1026 = Name
    public class QuickView : Form {
        private bool _showGoto = false;
        private int _objectType = 0;
        /// <summary>
        /// Passed on only to the hierarchy dialog.
        /// </summary>
        private int _itemType = -1;
        private Image _image = null;
        private MesaApiUi _mesaApiUi = null;
        private Guid _objectID = Guid.Empty;
        private Guid _parentObjectID = Guid.Empty;
        private MRUFormPosition _mruSize = null;
        /// <summary>
        /// True while a modal child dialog is open, so that handing activation to that dialog does
        /// not close this popup.
        /// </summary>
        private bool _disableAutoClose = false;
        private LookupCtrl _lookupCtrl = null;
        /// <summary>
        /// Builds the single fallback row when the API returns no quick-view fields.
        /// </summary>
        private const int FIELDTYPE_NAME = 1026;
        private IContainer components = null;
        private ToolStrip toolStrip;
        private ToolStripButton tsbChooseCols;
        private ToolStripLabel toolStripLabelRowCount;
        private ToolStripLabel toolStripLabelCount;
        private CBTableLayout tableCtrl;
        private ToolStripButton tsbClear;
        private ToolStripButton tsbGoTo;
        private ToolStripButton tsbHierarchy;
        /// <summary>
        /// Used only to resolve the parent schema item for a label's tooltip.
        /// </summary>
        private CBRestRequestManager _requestManager = OutlookRequestManager.Instance; 

        public event OpenObjectHandler OpenObject;

        /// <summary>
        /// Loads no data; Initialize must follow. The size memory is keyed per object type, so
        /// object type 5 uses "QuickView_5", and the location is not restored.
        /// </summary>
        public QuickView(LookupCtrl lookup, int objectType, int itemType) {
            InitializeComponent();
            this.tsbGoTo.Visible = false;
            _objectType = objectType;
            _itemType = itemType;
            _image = Resources.Grip;
            this.toolStrip.Renderer = new CBToolStripRenderer();
            _mruSize = new MRUFormPosition(this, String.Format("QuickView_{0}", _objectType.ToString()));
            _mruSize.IgnoreLocation = true;
            _lookupCtrl = lookup;
        }

        public bool ShowGotoOption {
            get { return _showGoto; }
            set {
                _showGoto = value;
                this.tsbGoTo.Visible = _showGoto;
            }
        }
        /// <summary>
        /// _mesaApiUi and _objectType must be set before BuildTableLayout reads them, and rows must
        /// exist before the table is initialized and moved to the object. With a null API, no rows
        /// are built.
        /// </summary>
        public void Initialize(MesaApiUi mesaApiUi, Guid parentObjectID, Guid objectID) {
            _mesaApiUi = mesaApiUi;
            _objectID = objectID;
            _parentObjectID = parentObjectID;
            BuildTableLayout();
            this.tableCtrl.Initialize(mesaApiUi);
            this.tableCtrl.SetCurrentItem(objectID);

        }

        public void ShowClearTool(bool OnOff) {
            this.tsbClear.Visible = OnOff;
        }

        protected override CreateParams CreateParams {
            get {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= 0x20000; // CS_DROPSHADOW
                return cp;
            }
        }

        protected override void WndProc(ref Message m) {
            switch (m.Msg) {
                case 0x84: // WM_NCHITTEST
                    // LParam packs screen coordinates, which are converted to client coordinates
                    // for the grip tests.
                    Point pos = new Point(WindowsHeader.LOWORD(m.LParam), WindowsHeader.HIWORD(m.LParam));
                    Point p = this.PointToClient(pos);
                    // The bottom-right rectangle lies inside the bottom strip, so it is tested
                    // first or the corner would report plain bottom.
                    if (BottomRightGripBounds.Contains(p)) {
                        m.Result = (IntPtr)0x11;    // bottom right
                        return;
                    } else if (BottomGripBounds.Contains(p)) {
                        m.Result = (IntPtr)0x0F;      // bottom
                        return;
                    }
                    break;
                // WM_NCACTIVATE with WParam 0 means the window is being deactivated, so clicking
                // elsewhere dismisses the popup.
                case 0x86:
                    if ((int)m.WParam == 0 && !_disableAutoClose) {
                        Close();
                    }
                    break;
            }
            base.WndProc(ref m);
        }

        protected override void OnPaint(PaintEventArgs e) {
            // border
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ActiveBorder, ButtonBorderStyle.Solid);
            // Places the grip image 2 px in from the bottom-right corner, inside the border.
            e.Graphics.DrawImage(_image, new Point(this.Width - _image.Width - 2, this.Height - _image.Height - 2));
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e) {
            this.tableCtrl.AutoScroll = false;
            base.OnResize(e);
            // The border and grip are drawn relative to the current size, so the whole form is
            // repainted.
            this.Invalidate();
            this.tableCtrl.AutoScroll = true;
        }

        private string GetDataValue(DataRow dataRow, string columnName) {
            // A missing column gives an empty string instead of an exception.
            if (dataRow.Table.Columns.Contains(columnName)) {
                return MesaUtilsBase.ParseString(dataRow[columnName]);
            } else {
                return String.Empty;
            }
        }

        /// <summary>
        /// Expects exactly three comma-separated parts, the first possibly bracketed. For example
        /// "[2],15,1026" gives ancestorLevel 2 and parentType 15, and the label of that schema item
        /// is returned. Unparsable parts become -1, and any other shape returns empty.
        /// </summary>
        private string GetParentItemLabel(string fieldID) {
            string retVal = string.Empty;
            string[] parts = fieldID.Split(',');
            if (parts.Length == 3) {
                int ancestorLevel = Utils.ParseInteger(parts[0].Replace("[", String.Empty).Replace("]", String.Empty), -1);
                int parentType = Utils.ParseInteger(parts[1], -1);
                int fieldType = Utils.ParseInteger(parts[1], -1);
                SchemaItem schemaItem = _requestManager.ItemGet(ancestorLevel, parentType);
                if (schemaItem != null) {
                    retVal = schemaItem.Label;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds a label cell 120 px wide, then a value cell bound to the same field ID. The
        /// tooltip reads "Parent.Label" only when a parent label is found.
        /// </summary>
        private void BuildTableRow(string fieldID) {
            TableRow tableRow = new TableRow(this.tableCtrl);
            TableCell tableCell = new TableCell(tableRow);
            tableCell.Width = 120;

            FieldLabel fieldLable = new FieldLabel();
            fieldLable.FieldId = fieldID;
            string parentItemLabel = GetParentItemLabel(fieldID);
            if (parentItemLabel.Length > 0) {
                fieldLable.ShowTooltip = true;
                fieldLable.ToolTipText = String.Format("{0}.{1}", parentItemLabel, fieldLable.Text);
            }
            tableCell.Control = fieldLable;
            tableRow.Cells.Add(tableCell);

            tableCell = new TableCell(tableRow);
            tableRow.Cells.Add(tableCell);

            CBReadOnlyField fieldCtrl = new CBReadOnlyField();
            fieldCtrl.FieldId = fieldID;
            tableCell.Control = fieldCtrl;
            

            tableCtrl.Rows.Add(tableRow);
        }

        private void BuildTableRow(DataRow dataRow) {
            // A row without a "fieldid" column yields an empty field ID.
            string fieldID = GetDataValue(dataRow, "fieldid");
            BuildTableRow(fieldID);
        }

        /// <summary>
        /// Returns with no rows if there is no API, no DataSet, or not exactly one table. The
        /// styling here replaces the designer's transparent, non-alternating defaults.
        /// </summary>
        private void BuildTableLayout() {
            if (_mesaApiUi == null) { return; }
            DataSet fields = _mesaApiUi.QuickViewGetFields(_objectType, QuickFormType.QuickView);
            if (fields == null) { return; }
            if (fields.Tables.Count != 1) { return; }
            this.tableCtrl.CellPadding = 0;
            this.tableCtrl.CellSpacing = 0;
            this.tableCtrl.Border = false;
            this.tableCtrl.RowBackColor = Color.FloralWhite;
            this.tableCtrl.RowBackColor2 = Color.Bisque;
            this.tableCtrl.AlternateRowBackColor = true;

            // An empty field list falls back to a single Name row, so the popup is never blank.
            if (fields.Tables[0].Rows.Count == 0) {
                string nameField = MesaSchema.Instance.BuildFieldId(_objectType, FIELDTYPE_NAME);
                BuildTableRow(nameField);
            } else {
                foreach (DataRow dataRow in fields.Tables[0].Rows) {
                    BuildTableRow(dataRow);
                }
            }
            CalcLabelColumnWidth();
        }

        /// <summary>
        /// Starts at 120 px and grows to the widest label plus 10 px. Labels measuring 95 and 143.6
        /// give max(120, 95 + 10, 143 + 10) = 153. The result is set on the first row's label cell.
        /// </summary>
        private void CalcLabelColumnWidth() {
            if (this.tableCtrl.Rows.Count > 0 && this.tableCtrl.Rows[0].Cells.Count > 0) {
                int width = 120;
                using (Graphics g = this.tableCtrl.CreateGraphics()) {
                    foreach (TableRow row in this.tableCtrl.Rows) {
                        if (row.Cells.Count > 0 && row.Cells[0].Control != null) {
                            SizeF sz = g.MeasureString(row.Cells[0].Control.Text, this.Font);
                            width = Math.Max(width, (int)sz.Width + 10);
                        }
                    }
                }
                this.tableCtrl.Rows[0].Cells[0].Width = width;
            }
        }

        /// <summary>
        /// A 16 px strip across the full client width at the bottom.
        /// </summary>
        private Rectangle BottomGripBounds {
            get {
                Rectangle bottomGripBounds = this.ClientRectangle;
                bottomGripBounds.Y = bottomGripBounds.Bottom - 16;
                bottomGripBounds.Height = 16;
                return bottomGripBounds;
            }
        }

        /// <summary>
        /// The rightmost 8 px of the bottom strip; a 328 px client width gives X 320 to 328.
        /// </summary>
        private Rectangle BottomRightGripBounds {
            get {
                Rectangle bottomRightGripBounds = BottomGripBounds;
                bottomRightGripBounds.X = bottomRightGripBounds.Width - 8;
                bottomRightGripBounds.Width = 8;
                return bottomRightGripBounds;
            }
        }

        /// <summary>
        /// Clears the table, rebuilds it through Initialize with the stored IDs, then cleans up
        /// controls and repaints.
        /// </summary>
        private void ReloadTableLayout() {
            this.tableCtrl.Reset();
            Initialize(_mesaApiUi, _parentObjectID, _objectID);
            this.tableCtrl.CleanUpControls();
            this.tableCtrl.Refresh();
        }

        private void OnChooseFields(object sender, EventArgs e) {
            // Held open across the modal dialog; the table is rebuilt only when the dialog returns
            // OK.
            _disableAutoClose = true;
            using (QuickColumns qc = new QuickColumns(_mesaApiUi, _objectType, QuickFormType.QuickView)) {
                if (qc.ShowDialog() == DialogResult.OK) {
                    ReloadTableLayout();
                }
            }
            _disableAutoClose = false;
        }

        private void OnShowHierarchy(object sender, EventArgs e) {
            _disableAutoClose = true;
            using(HierarchyView hv = new HierarchyView()) {
                hv.Initialize(_mesaApiUi, _objectType, _objectID, _parentObjectID, _itemType);
                // Opens the hierarchy dialog at this popup's top-left corner.
                hv.Location = new Point(this.Location.X, this.Location.Y);
                hv.ShowDialog(this);
            }
            _disableAutoClose = false;
        }
        private void OnLookupClear(object sender, EventArgs e) {
            _lookupCtrl.PromptForClear();
        }

        /// <summary>
        /// Notifies the lookup control, if present, and any OpenObject subscribers, then closes the
        /// popup.
        /// </summary>
        private void OnGotoObject(object sender, EventArgs e) {
            if (_lookupCtrl != null) {
                _lookupCtrl.OpenObject(_objectID);
            }
            if (OpenObject != null) {
                OpenObject(_objectID);
            }
            this.Close();
        }

        private void OnKeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape) {
                this.Close();
            }
        }
        

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// tsbHierarchy gets its Click handler through its constructor. KeyPreview lets Escape
        /// reach OnKeyDown even when a child control has focus. The table colours set here are
        /// overwritten by BuildTableLayout.
        /// </summary>
        private void InitializeComponent() {
            toolStrip = new System.Windows.Forms.ToolStrip();
            tsbChooseCols = new System.Windows.Forms.ToolStripButton();
            toolStripLabelRowCount = new System.Windows.Forms.ToolStripLabel();
            toolStripLabelCount = new System.Windows.Forms.ToolStripLabel();
            tsbClear = new System.Windows.Forms.ToolStripButton();
            tsbGoTo = new System.Windows.Forms.ToolStripButton();
            tsbHierarchy = new System.Windows.Forms.ToolStripButton("Hierarchy", null, OnShowHierarchy);
            tableCtrl = new CBTableLayout();
            toolStrip.SuspendLayout();
            SuspendLayout();
            // 
            // toolStrip
            // 
            toolStrip.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            toolStrip.AutoSize = false;
            toolStrip.Dock = System.Windows.Forms.DockStyle.None;
            toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { tsbChooseCols, toolStripLabelRowCount, toolStripLabelCount, tsbClear, tsbGoTo, tsbHierarchy });
            toolStrip.Location = new System.Drawing.Point(13, 9);
            toolStrip.Name = "toolStrip";
            toolStrip.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
            toolStrip.Size = new System.Drawing.Size(303, 25);
            toolStrip.TabIndex = 4;
            toolStrip.Text = "toolStrip1";
            // 
            // tsbChooseCols
            // 
            tsbChooseCols.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            tsbChooseCols.Image = Resources.CustomizeCols;
            tsbChooseCols.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsbChooseCols.Name = "tsbChooseCols";
            tsbChooseCols.Size = new System.Drawing.Size(23, 22);
            tsbChooseCols.Text = "Choose Fields";
            tsbChooseCols.Click += new EventHandler(OnChooseFields);
            // 
            // toolStripLabelRowCount
            // 
            toolStripLabelRowCount.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            toolStripLabelRowCount.Name = "toolStripLabelRowCount";
            toolStripLabelRowCount.Size = new System.Drawing.Size(0, 22);
            // 
            // toolStripLabelCount
            // 
            toolStripLabelCount.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            toolStripLabelCount.Name = "toolStripLabelCount";
            toolStripLabelCount.Size = new System.Drawing.Size(0, 22);
            // 
            // tsbClear
            // 
            tsbClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            tsbClear.Image = Resources.Clear;
            tsbClear.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsbClear.Name = "tsbClear";
            tsbClear.Size = new System.Drawing.Size(23, 22);
            tsbClear.Text = "Clear Lookup";
            tsbClear.Click += new EventHandler(OnLookupClear);
            // 
            // tsbGoTo
            // 
            tsbGoTo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            tsbGoTo.Image = Resources.Goto;
            tsbGoTo.ImageTransparentColor = System.Drawing.Color.Magenta;
            tsbGoTo.Name = "tsbGoTo";
            tsbGoTo.Size = new System.Drawing.Size(23, 22);
            tsbGoTo.Text = "Go to item";
            tsbGoTo.Click += new EventHandler(OnGotoObject);
            // 
            // tableCtrl
            // 
            tableCtrl.AlternateRowBackColor = false;
            tableCtrl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tableCtrl.AutoScroll = true;
            tableCtrl.BackColor = System.Drawing.Color.Transparent;
            tableCtrl.Border = false;
            tableCtrl.Caption = "";
            tableCtrl.CellPadding = 0;
            tableCtrl.CellSpacing = 0;
            tableCtrl.Closing = false;
            tableCtrl.Controller = null;
            tableCtrl.DataChanged = false;
            tableCtrl.DesignedForObjectType = -1;
            tableCtrl.DesignerName = "";
            tableCtrl.FormDataHolderId = 0;
            tableCtrl.FormDataId = 0;
            tableCtrl.Location = new System.Drawing.Point(13, 39);
            tableCtrl.ManualUpdates = false;
            tableCtrl.MoreFieldValues = null;
            tableCtrl.Name = "tableCtrl";
            tableCtrl.PagerControl = false;
            tableCtrl.PrimarySubType = 0;
            tableCtrl.QuickNew = null;
            tableCtrl.RowBackColor = System.Drawing.Color.Transparent;
            tableCtrl.RowBackColor2 = System.Drawing.Color.Transparent;
            tableCtrl.Size = new System.Drawing.Size(303, 171);
            tableCtrl.SubType = 0;
            tableCtrl.TabIndex = 6;
            tableCtrl.WatchingObjectType = 0;
            // 
            // QuickView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(328, 222);
            Controls.Add(toolStrip);
            Controls.Add(tableCtrl);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            KeyPreview = true;
            MinimumSize = new System.Drawing.Size(328, 100);
            Name = "QuickView";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "QuickView";
            KeyDown += new KeyEventHandler(OnKeyDown);
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
            ResumeLayout(false);
        }
    }
}
