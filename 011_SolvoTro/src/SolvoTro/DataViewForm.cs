/*
 * Lets a user with administrator rights choose which fields an item type's search data view shows.
 * The tree on the left holds the root type, linked item types and lookup nodes. Selecting a node
 * loads that node's fields into the fields grid. Checking a box or editing display text there runs
 * UpdatePreviewFields, which keeps _previewFields as the working list, each entry tagged Create,
 * Update, Delete or UnChanged. The preview grid shows that list coloured by state, and IsDirty
 * over it enables Apply. Apply, OK and a Yes when switching type send the entries that are not
 * UnChanged to DataViewSave, and closing then fires DataViewChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MesaApi;
using Mesa;
using SolvoTro.Properties;
using Infralution.Controls;
using Infralution.Controls.VirtualTree;
using FindObject;
using MesaUtilities;


namespace SolvoTro
{
    /// <summary>
    /// Data view form.
    /// </summary>
    public partial class DataViewForm : Form
    {
        /// <summary>
        /// Row colours for edit states: green for Create, yellow for Update, red for Delete, chosen
        /// in GetEditingColor.
        /// </summary>
        private readonly Color _lightGreen = Color.FromArgb(221, 255, 221);
        private readonly Color _lightRed = Color.FromArgb(255, 227, 227);
        private readonly Color _lightYellow = Color.FromArgb(255, 255, 170);

        /// <summary>
        /// Set from FindObject each time the preview loads; when true, UpdateResetButton disables
        /// Reset.
        /// </summary>
        private bool _isDefaultDataView = false;

        /// <summary>
        /// Working copy of the view's fields for the current root type, each with an EditorState.
        /// It feeds the preview grid, sets which field-grid rows show checked, shapes the tree in
        /// BuildTree and decides what SaveFields sends. LoadPreviewFields replaces this list object
        /// instead of refilling it, so don't keep references to it across a reload.
        /// </summary>
        private List<Field> _previewFields = new List<Field>();

        /// <summary>
        /// Made once in the constructor and handed to every colSelected and colDisplay cell that
        /// gets an editor.
        /// </summary>
        private CellEditor _checkboxEditor;
        private CellEditor _textboxEditor;

        /// <summary>
        /// Fields of the node selected in the tree, and the data source of the fields grid.
        /// LoadFieldList clears and refills it.
        /// </summary>
        private List<Field> _fields = new List<Field>();
        private MesaApiUi _mesaApiUi;
        /// <summary>
        /// Built in BuildTree from the root type and the preview fields; AddChildren reads its
        /// children.
        /// </summary>
        private DataViewTreeNodeList _treeNodeList;
        /// <summary>
        /// Set by SaveFields and by OnReset. It backs Changed and decides whether OnFormClosing
        /// fires the change notice.
        /// </summary>
        private bool _bDataViewChanged = false;
        private ToolTip _toolTipResetButton;
        private ToolTip _toolTipAddButton;
        private MRUFormPosition _mruPosition;
        /// <summary>
        /// Tree chains of lookup nodes already in the tree, so AppendLookupFieldsToTree never adds
        /// the same lookup twice. BuildTree clears it.
        /// </summary>
        private List<string> _lookupFieldsLoaded = new List<string>();
        /// <summary>
        /// Type that SaveFields writes to. Only OnObjectTypeChanged sets it, after any save prompt,
        /// so a Yes in that prompt still saves to the previous type.
        /// </summary>
        private int _curObjectType;
        /// <summary>
        /// Re-entry guard for OnObjectTypeChanged, because restoring the old selection after Cancel
        /// raises that handler again.
        /// </summary>
        private bool _objectItemChanging;
        /// <summary>
        /// Last accepted item in the root type combo, restored when the user cancels the save
        /// prompt.
        /// </summary>
        private Infragistics.Win.ValueListItem _saveSelectedItem;
        /// <summary>
        /// The address rows' icon, made once on their first row data request, because each icon
        /// made from GetHicon holds a native handle that nothing releases.
        /// </summary>
        private Icon _addressIcon;

        /// <summary>
        /// Mesa user interface api.
        /// </summary>
        /// <param name="mesaApiUi"></param>
        public DataViewForm(MesaApiUi mesaApiUi)
        {
            _mesaApiUi = mesaApiUi;
            InitializeComponent();
            _bDataViewChanged = false;

            // Both tooltips are given the designer's components container, so the form's Dispose
            // releases them.
            _toolTipResetButton = new ToolTip(components);
            _toolTipResetButton.SetToolTip(btnReset, "Sets Data View back to default.");

            _toolTipAddButton = new ToolTip(components);
            _toolTipAddButton.SetToolTip(btnAdd, "Links item to currently selected Data View tree node.");

            // A 13 by 13 checkbox that keeps its own size instead of stretching to the cell.
            CheckBox checkbox = new CheckBox();
            checkbox.Name = "TreeCheckBox";
            checkbox.FlatStyle = FlatStyle.System;
            checkbox.Size = new Size(13, 13);
            _checkboxEditor = new CellEditor();
            _checkboxEditor.Control = checkbox;
            _checkboxEditor.DisplayMode = CellEditorDisplayMode.Always;
            _checkboxEditor.UseCellHeight = false;
            _checkboxEditor.UseCellWidth = false;

            // A borderless textbox sized to the cell, used for the display text column.
            TextBox textbox = new TextBox();
            textbox.BorderStyle = BorderStyle.None;
            _textboxEditor = new CellEditor();
            _textboxEditor.Control = textbox;
            _textboxEditor.DisplayMode = CellEditorDisplayMode.Always;
            _textboxEditor.UseCellHeight = true;
            _textboxEditor.UseCellWidth = true;

            // The fields grid holds no rows of its own. It asks these handlers for children, child
            // policy, cell data and row data, and reports edits through SetCellValue.
            _vrtFields.GetCellData += new GetCellDataHandler(OnVirtualTreeGetCellData);
            _vrtFields.SetCellValue += new SetCellValueHandler(OnVirtualTreeSetCellValue);
            _vrtFields.GetChildPolicy += new GetChildPolicyHandler(OnVirtualTreeGetChildPolicy);
            _vrtFields.GetChildren += new GetChildrenHandler(OnVirtualTreeGetChildren);
            _vrtFields.GetRowData += new GetRowDataHandler(OnVirtualTreeGetRowData);

            // The preview grid takes its rows from the DataSource set in LoadPreview and only asks
            // for cell and row data, which carry the state colours.
            _vrtPreview.GetCellData += new GetCellDataHandler(OnPreviewGetCellData);
            _vrtPreview.GetRowData += new GetRowDataHandler(OnPreviewGetRowData);

            _mruPosition = new MRUFormPosition(this, "DataView");

            //To get the OwnerDrawn to work
            tvwTree.DrawMode = TreeViewDrawMode.OwnerDrawText;
            // Owner-drawn text lets OnTreeViewDrawNode put an item-type image before lookup labels
            // and paint the selection itself.
            tvwTree.DrawNode += new DrawTreeNodeEventHandler(OnTreeViewDrawNode);
        }

        /// <summary>
        /// Widens the node's bounds by 16 pixels, the width of the image OnTreeViewDrawNode draws
        /// before lookup labels.
        /// </summary>
        private Rectangle NodeBounds(TreeNode node)
        {
            // Set the node bounds
            Rectangle bounds = new Rectangle(node.Bounds.X, node.Bounds.Y,
               node.Bounds.Width + 16, node.Bounds.Height);

            return bounds;
        }

        /// <summary>
        /// Lookup nodes first get the node object type's 16-pixel image on a white square at the
        /// left, and their text moves right by n = 16. A selected node gets a Highlight background
        /// from x + n and white text. Setting DrawDefault to false keeps the control from drawing
        /// the node text again.
        /// </summary>
        private void OnTreeViewDrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            Brush brush = Brushes.Black;

            // Each node's Tag is a DataViewTreeNodeInfo, set wherever a node is added.
            DataViewTreeNodeInfo nodeInfo = (DataViewTreeNodeInfo) e.Node.Tag;

            bool bLookup = IsLookupNode(nodeInfo.TreeChain);

            int n = 0;

            if(bLookup)
            { 
                Rectangle r = new Rectangle(e.Bounds.X, e.Bounds.Y, 16, e.Bounds.Height);

                //Draw an icon
                Bitmap bitmap = _mesaApiUi.ImageManager.GetImage(nodeInfo.NodeObjectType, ImageSize.Sixteen) as Bitmap;

                using (Brush b = new SolidBrush(e.Node.BackColor))
                {
                    //Fill in white behind the icon.
                    e.Graphics.FillRectangle(Brushes.White, r);
                }
                   
                e.Graphics.DrawImage(bitmap, r);

                n = 16;
            }

            bool selected = (e.State & TreeNodeStates.Selected) != 0;
            
            //Font
            if (selected)
            {
                using (Brush b = new SolidBrush(SystemColors.Highlight))
                {
                    Rectangle r = new Rectangle(e.Bounds.X+n, e.Bounds.Y, e.Bounds.Width+n, e.Bounds.Height);
                    e.Graphics.FillRectangle(b, r);
                }
                brush = Brushes.White;
            }
            
            // Falls back to the tree's font when the node has none of its own.
            Font font = e.Node.NodeFont;
            
            if (font == null)
            {
                font = ((TreeView)sender).Font;
            }

            // Nodes that are not on screen can arrive with zero-height bounds, and their text is
            // skipped.
            if (e.Bounds.Height != 0)
            {
                e.Graphics.DrawString(e.Node.Text, font, brush, e.Bounds.X+n, e.Bounds.Y);
            }

            //Draw the borders.
            e.DrawDefault = false;
        }

        /// <summary>
        /// UnChanged and any other state give White, which SetCellStyle and SetRowStyle take as
        /// "keep the default look".
        /// </summary>
        private Color GetEditingColor(Field.EditingState state)
        {
            switch (state)
            {
                case Field.EditingState.Create:
                    return _lightGreen;
                case Field.EditingState.Update:
                    return _lightYellow;
                case Field.EditingState.Delete:
                    return _lightRed;
                default:
                    return Color.White;
            }
        }

        /// <summary>
        /// Builds new odd and even styles from the cell's current ones and gives them the state
        /// colour. A cell whose field is UnChanged keeps its styles untouched.
        /// </summary>
        private void SetCellStyle(CellData cellData, Field field)
        {
            Style oddStyle = new Style(cellData.OddStyle);
            Style evenStyle = new Style(cellData.EvenStyle);
            Color color = GetEditingColor(field.EditorState);
            if (color != Color.White)
            {
                oddStyle.BackColor = color;
                evenStyle.BackColor = color;
                cellData.OddStyle = oddStyle;
                cellData.EvenStyle = evenStyle;
            }
        }

        /// <summary>
        /// Same as SetCellStyle but for the whole row, so the preview row is coloured beyond its
        /// text cell.
        /// </summary>
        private void SetRowStyle(RowData rowData, Field field)
        {
            Style oddStyle = new Style(rowData.OddStyle);
            Style evenStyle = new Style(rowData.EvenStyle);
            Color color = GetEditingColor(field.EditorState);
            if (color != Color.White)
            {
                oddStyle.BackColor = color;
                evenStyle.BackColor = color;
                rowData.OddStyle = oddStyle;
                rowData.EvenStyle = evenStyle;
            }
        }

        /// <summary>
        /// Preview text comes from Field.ToString and the colour from the field's edit state.
        /// </summary>
        private void OnPreviewGetCellData(object sender, GetCellDataEventArgs e)
        {
            Field field = e.Row.Item as Field;

            if (field == null)
                return;

            // Update the cell data for this item
            CellData cellData = e.CellData;
            e.CellData.Value = field.ToString();
            SetCellStyle(cellData, field);
        }

        private void OnPreviewGetRowData(object sender, GetRowDataEventArgs e)
        {
            Field field = e.Row.Item as Field;

            if (field == null)
                return;

            // Update the cell data for this item
            RowData rowData = e.RowData;
            SetRowStyle(rowData, field);
        }

        /// <summary>
        /// Returns false when not logged in or when no type is chosen. In that case the preview
        /// grid keeps its earlier DataSource.
        /// </summary>
        private bool LoadPreview()
        {
            if (!LoadPreviewFields())
                return false;

            _vrtPreview.DataSource = _previewFields;
            return true;
        }

        /// <summary>
        /// The Clear runs before the type check, so when the type is not valid the current preview
        /// list is left empty. When the type is valid, the list FindObject builds takes the place
        /// of _previewFields.
        /// </summary>
        private bool LoadPreviewFields()
        {
            if (_mesaApiUi == null || !_mesaApiUi.LoggedIn)
                return false;

            _previewFields.Clear();

            // Get the object type
            int nObjecttype = MesaUtilsBase.ParseInteger(cbxObjType.Value, -1);

            // Set the data source
            if (nObjecttype != -1)
            {
                FindObject.FindObject fo = new FindObject.FindObject(nObjecttype, _mesaApiUi);
                _previewFields = fo.Fields;
                _isDefaultDataView = fo.IsDefaultDataView;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the chain that a lookup or address field's sub-fields are asked for with.
        /// Bracketed entries are linked item types, and bare entries are lookup field item types.
        /// Example: with root type 10, an empty chain and an address field of ItemType 25, the
        /// result is "[10],25". With chain "[10],[20]" and the same field, the result is
        /// "[10],[20],25". Other fields get only their chain, or "[root]".
        /// </summary>
        string BuildLookupChain(Field field)
        {
            StringBuilder sb = new StringBuilder();

            // Expects a non-null TreeChain. A blank chain means the field belongs to the root
            // type.
            if (field.TreeChain.Trim().Length == 0)
            {
                sb.AppendFormat("[{0}]", RootObjectType);
            }
            else
            {
                sb.Append(field.TreeChain);
            }

            if ((field != null) &&
                ((field.CtrlType == SchemaItem.MESA_CTRL_TYPE_LOOKUP) ||
                  (field.CtrlType == SchemaItem.MESA_CTRL_TYPE_ADDRESS)))
            {
                // Add a comma
                if (sb.Length > 0)
                {
                    sb.Append(",");
                }

                sb.Append(field.ItemType.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// The root row's children are _fields. An address row's sub-fields are fetched when it
        /// expands. GetChildPolicy gives every other row no children.
        /// </summary>
        private void OnVirtualTreeGetChildren(object sender, GetChildrenEventArgs e)
        {
            // For the root, send the children through
            if (e.Row.ParentRow == null)
            {
                e.Children = _fields;
            }
            else
            {
                Field field = e.Row.Item as Field;

                if (field == null)
                    return;

                switch (field.CtrlType)
                {
                    case SchemaItem.MESA_CTRL_TYPE_ADDRESS:
                        e.Children = GetAddressFields(field);
                        break;
                }
            }
        }

        /// <summary>
        /// Fetches the fields under this field's lookup chain and stamps each one with the parent's
        /// ObjectType and with its ItemType as ParentItem. UpdateSelected then checks those already
        /// in the preview.
        /// </summary>
        private List<Field> GetLookupFields(Field field)
        {
            List<Field> list = new List<Field>();

            _mesaApiUi.DataViewGetObjectFields(RootObjectType, field.LookupType, BuildLookupChain(field), ref list);

            for (int i = 0; i < list.Count; i++)
            {
                list[i].ObjectType = field.ObjectType;
                list[i].ParentItem = field.ItemType;
            }

            UpdateSelected(list);

            return list;
        }

        /// <summary>
        /// Same as GetLookupFields, except that entries with the address-state ItemType are
        /// dropped. They are collected first and removed afterwards, because the list can't change
        /// inside the indexing loop. Remove matches with Field.Equals.
        /// </summary>
        private List<Field> GetAddressFields(Field field)
        {
            List<Field> nonemptyfields = new List<Field>();

            _mesaApiUi.DataViewGetObjectFields(RootObjectType, field.LookupType, BuildLookupChain(field), ref nonemptyfields);

            List<Field> fields = new List<Field>();

            for (int i = 0; i < nonemptyfields.Count; i++)
            {
                nonemptyfields[i].ObjectType = field.ObjectType;
                nonemptyfields[i].ParentItem = field.ItemType;

                if (nonemptyfields[i].ItemType == SchemaItem.MESA_INT_TYPE_ADDRESS_STATE)
                {
                    fields.Add(nonemptyfields[i]);
                }
            }

            foreach (Field f in fields)
            {
                nonemptyfields.Remove(f);
            }

            UpdateSelected(nonemptyfields);

            return nonemptyfields;
        }

        /// <summary>
        /// Same fetch, stamping and selection marking as GetLookupFields, with nothing filtered
        /// out.
        /// </summary>
        private List<Field> GetPhoneFields(Field field)
        {
            List<Field> list = new List<Field>();

            _mesaApiUi.DataViewGetObjectFields(RootObjectType, field.LookupType, BuildLookupChain(field), ref list);

            for (int i = 0; i < list.Count; i++)
            {
                list[i].ObjectType = field.ObjectType;
                list[i].ParentItem = field.ItemType;
            }

            UpdateSelected(list);

            return list;
        }

        /// <summary>
        /// Only direct children of the root row that are address fields may expand. Variable leaves
        /// the count to GetChildren. Everything else, address sub-fields included, has no children,
        /// so the grid never goes deeper than two levels.
        /// </summary>
        private void OnVirtualTreeGetChildPolicy(object sender, GetChildPolicyEventArgs e)
        {
            if (e.Row == null)
                e.ChildPolicy = RowChildPolicy.NoChildren;
            else
                if (e.Row.ParentRow != _vrtFields.RootRow)
                    e.ChildPolicy = RowChildPolicy.NoChildren;
                else
                {
                    // Does the row have children?
                    Field field = e.Row.Item as Field;
                    if ((field != null) &&
                      (field.CtrlType == SchemaItem.MESA_CTRL_TYPE_ADDRESS))
                        e.ChildPolicy = RowChildPolicy.Variable;
                    else
                        e.ChildPolicy = RowChildPolicy.NoChildren;
                }
        }

        /// <summary>
        /// This is the preview change state machine. If the field is selected and absent, it
        /// becomes Added and is appended. If selected and present, an Added entry stays Added and
        /// any other becomes None, or Modified when DisplayAs differs from the original. If
        /// unselected, an Added entry is removed and any other entry becomes Deleted. If
        /// unselected and absent, nothing changes. The match uses Field.Equals through Contains
        /// and IndexOf.
        /// </summary>
        void UpdatePreviewFields(Field field)
        {
            // f is the preview's own entry equal to field, which may be a different object from
            // the grid row, so state and text are written to f.
            Field f = null;

            // Does this field exist?
            if (_previewFields.Contains(field))
            {
                int index = _previewFields.IndexOf(field);
                
                if (index != -1)
                {
                    f = _previewFields[index];
                }
            }

            if (field.Selected)
            {
                // Does this field exist?
                if (f == null)
                {
                    field.EditorState = Field.EditingState.Create;
                    _previewFields.Add(field);
                }
                else if (f.EditorState == Field.EditingState.Create)
                {
                    // An Added field stays Added until it is saved; only its display text is taken.
                    f.DisplayAs = field.DisplayAs;
                }
                else
                {
                    // Reset to UnChanged, then marked Update again if the new text differs from
                    // the original. Typing the original text back therefore returns the entry to
                    // UnChanged.
                    f.EditorState = Field.EditingState.UnChanged;

                    // Check display as
                    f.DisplayAs = field.DisplayAs;

                    if (field.DisplayAs != field.GetOrgDisplayAs())
                    {
                        f.EditorState = Field.EditingState.Update;
                    }
                }
            }
            else
            {
                if (f != null)
                {
                    if (f.EditorState == Field.EditingState.Create)
                    {
                        // Removing an entry that was never saved drops it outright, since there is
                        // nothing to delete on save.
                        _previewFields.Remove(field);
                    }
                    else
                    {
                        // The entry stays in the list, marked Delete, so SaveFields sends the
                        // removal. UpdateSelected shows Delete entries as unchecked.
                        f.EditorState = Field.EditingState.Delete;
                    }
                }
            }

            // Sorts with Field's own comparison so the preview keeps a stable order after an add.
            _previewFields.Sort();

            _vrtPreview.UpdateRows();
        }

        /// <summary>
        /// Only checkbox and display text edits are taken. Each one updates the row's field, runs
        /// the preview state machine and refreshes Apply.
        /// </summary>
        private void OnVirtualTreeSetCellValue(object sender, SetCellValueEventArgs e)
        {
            // Check for selected checkbox
            if (e.Column == colSelected)
            {
                Field field = e.Row.Item as Field;

                if (field != null)
                {
                    // A value that can't be read as a boolean counts as unchecked.
                    field.Selected = MesaUtilsBase.ParseBoolean(e.NewValue, false);
                    UpdatePreviewFields(field);
                    UpdateApplyButton();
                }
            }
            // Check for display as
            if (e.Column == colDisplay)
            {
                Field field = e.Row.Item as Field;

                if (field != null)
                {
                    field.DisplayAs = MesaUtilsBase.ParseString(e.NewValue);
                    UpdatePreviewFields(field);
                    UpdateApplyButton();
                }
            }
        }

        /// <summary>
        /// Gets value whether the data view has changed.
        /// </summary>
        public bool Changed
        {
            get { return _bDataViewChanged; }
        }

        /// <summary>
        /// Address rows are group rows. They get only a label, with no checkbox and no display
        /// editor, and their sub-fields are chosen instead.
        /// </summary>
        void OnVirtualTreeGetCellData(object sender, GetCellDataEventArgs e)
        {
            // Get the item
            Field field = e.Row.Item as Field;

            if (field == null)
                return;

            if (e.Column == colSelected)
            {
                if (field.CtrlType != SchemaItem.MESA_CTRL_TYPE_ADDRESS)
                {
                    e.CellData.Editor = _checkboxEditor;

                    e.CellData.Value = field.Selected;
                }
            }
            else if (e.Column == colName)
            {
                e.CellData.Value = field.Label;
            }
            else if ((e.Column == colDisplay) && (field.CtrlType != SchemaItem.MESA_CTRL_TYPE_ADDRESS))
            {
                e.CellData.Editor = _textboxEditor;
                e.CellData.Value = field.DisplayAs;
            }
        }

        /// <summary>
        /// Address rows show the image manager's 16-pixel image for type 53, turned into an Icon
        /// once and reused from _addressIcon.
        /// </summary>
        private void OnVirtualTreeGetRowData(object sender, GetRowDataEventArgs e)
        {
            // Get the item
            Field field = e.Row.Item as Field;

            if (field == null)
                return;

            if (field.CtrlType == SchemaItem.MESA_CTRL_TYPE_ADDRESS)
            {
                if (_addressIcon == null)
                {
                    Bitmap bitmap = _mesaApiUi.ImageManager.GetImage(53, ImageSize.Sixteen) as Bitmap;
                    _addressIcon = Icon.FromHandle(bitmap.GetHicon());
                }
                e.RowData.Icon = _addressIcon;
            }
        }

        /// <summary>
        /// Unboxes the combo value directly, so it needs a selected type whose value is an int.
        /// </summary>
        private int RootObjectType
        {
            get { return (int)cbxObjType.Value; }
        }

        /// <summary>
        /// Updates what fields should be selected or not.
        /// </summary>
        /// <param name="list"></param>
        private void UpdateSelected(List<Field> list)
        {
            int i = 0;
            while (i < list.Count)
            {
                int index = _previewFields.IndexOf(list[i]);
                if ((index != -1) && (_previewFields[index].EditorState != Field.EditingState.Delete))
                {
                    list[i].Selected = true;
                }
                i++;
            }
        } 

        /// <summary>
        /// Clears _fields and has the api fill it for the node's type and chain under the current
        /// root. It then marks the selection and rebinds the grid.
        /// </summary>
        private void LoadFieldList(int objecttype, string treechain)
        {
            _fields.Clear();
            _mesaApiUi.DataViewGetObjectFields
                (
                    RootObjectType, 
                    objecttype,
                    treechain,
                    ref _fields
                );

            UpdateSelected(_fields);
            _vrtFields.DataSource = _fields;
        }

        /// <summary>
        /// Empties the grid first, so when no node, or no node info, is selected the grid stays
        /// empty.
        /// </summary>
        private void LoadFieldList()
        {
            _fields.Clear();
            _vrtFields.DataSource = _fields;

            if (tvwTree.SelectedNode == null)
                return;
            DataViewTreeNodeInfo nodeInfo = (DataViewTreeNodeInfo)tvwTree.SelectedNode.Tag;

            if (nodeInfo != null)
                LoadFieldList(nodeInfo.NodeObjectType, nodeInfo.TreeChain);
        }

        /// <summary>
        /// Looks only at the chain's last comma-separated entry. Examples: "" gives false,
        /// "[10],[20]" gives false, "[10],25" gives true.
        /// </summary>
        private bool IsLookupNode(string chain)
        {
            if(chain == string.Empty) return false;

            string[] list = chain.Split(new char[] {','});

            int lastField = list.Length-1;

            if(list[lastField].StartsWith("["))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the label of the chain's schema item, or "Lookup" when the api finds none.
        /// </summary>
        private string GetLookupFieldLabel(string chain)
        {
            //Get chain schemaitem
            SchemaItem item = _mesaApiUi.DataViewGetItemFromChain(chain);

            if(item != null)
           {
                return item.Label;
            }

            return "Lookup";
        }

        /// <summary>
        /// Recursively adds tree nodes for the node list's children of this node. Lookup nodes get
        /// the field label and the lookup image, and are recorded in _lookupFieldsLoaded. Linked
        /// item nodes get "[name]" and their type's image.
        /// </summary>
        private void AddChildren(TreeNode node)
        {
            List<DataViewTreeNodeInfo> list = _treeNodeList.GetChildren((DataViewTreeNodeInfo)node.Tag);

            foreach (DataViewTreeNodeInfo info in list)
            {
                //Check if it is a lookup
                TreeNode n = node.Nodes.Add(IsLookupNode(info.TreeChain) ? GetLookupFieldLabel(info.TreeChain) : 
                                            string.Format("[{0}]", info.ToString()));
                
                if (IsLookupNode(info.TreeChain))
                {
                    // The lookup image is the last one, appended in BuildTree, so this depends on
                    // BuildTree having set the ImageList before calling here.
                    n.ImageIndex = tvwTree.ImageList.Images.Count - 1;
                    n.SelectedImageIndex = n.ImageIndex;

                    //Add to lookup fields loaded
                    _lookupFieldsLoaded.Add(info.TreeChain);
                }
                else
                {
                    n.ImageIndex = _mesaApiUi.ImageManager.GetImageIndex(info.NodeObjectType, ImageSize.Sixteen);
                    n.SelectedImageIndex = n.ImageIndex;
                }               
              
                n.Tag = info;
                AddChildren(n);
            }
        }

        /// <summary>
        /// Sends every preview entry that is not UnChanged under _curObjectType and marks the view
        /// changed for the closing notice. It reads the selected node's info, so a node has to be
        /// selected.
        /// </summary>
        private void SaveFields()
        {
            TreeNode treeNode = tvwTree.SelectedNode;

            DataViewTreeNodeInfo nodeInfo = (DataViewTreeNodeInfo)treeNode.Tag;
            string chain = nodeInfo.TreeChain.Replace("[", "").Replace("]","");

            // Save each added, removed or changed list
            List<Field> fields = new List<Field>();
            foreach (Field field in _previewFields)
            {
                if (field.EditorState != Field.EditingState.UnChanged)
                {

                    fields.Add(field);
                }
            }
            _mesaApiUi.DataViewSave(_curObjectType, fields);
            _bDataViewChanged = true;
        }

        /// <summary>
        /// Adds the info of every descendant of node to list, depth first, parent before children.
        /// The node's own info is not added.
        /// </summary>
        private void AppendChildren(TreeNode node, ref List<DataViewTreeNodeInfo> list)
        {
            // Go through each child node and add the
            foreach (TreeNode treeNode in node.Nodes)
            {
                list.Add((DataViewTreeNodeInfo)treeNode.Tag);
                AppendChildren(treeNode, ref list);
            }
        }

        /// <summary>
        /// Adds one child node under the selected node for each lookup field in _fields, unless a
        /// node with that chain was already added. With no node selected, LoadFieldList leaves
        /// _fields empty, so nothing is added.
        /// </summary>
        private void AppendLookupFieldsToTree()
        {
            TreeNode treeNode = tvwTree.SelectedNode;

            foreach (Field field in _fields)
            {
                if (field.IsLookup())
                {
                    DataViewTreeNodeInfo nodeInfo = new DataViewTreeNodeInfo(_mesaApiUi, RootObjectType, field.LookupType, BuildLookupChain(field));

                    if (!_lookupFieldsLoaded.Contains(nodeInfo.TreeChain))
                    {
                        TreeNode t = treeNode.Nodes.Add(field.Label);
                        t.ImageIndex = tvwTree.ImageList.Images.Count - 1;
                        t.SelectedImageIndex = t.ImageIndex;

                        t.Tag = nodeInfo;
                        _lookupFieldsLoaded.Add(nodeInfo.TreeChain);
                    }
                }
            }
        }

        /// <summary>
        /// OnNodeSelect(sender, e) to select and show the selected node.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNodeSelect(object sender, TreeViewEventArgs e)
        {
            // The fields load first because the lookup nodes come from _fields.
            LoadFieldList();
            AppendLookupFieldsToTree();
            UpdateNewNodeButton();
        }

        /// <summary>
        /// Add is enabled only for linked item nodes, since lookup nodes can't take linked items.
        /// With no node selected, the button keeps its state.
        /// </summary>
        private void UpdateNewNodeButton()
        {
            if (tvwTree.SelectedNode == null)
                return;

            DataViewTreeNodeInfo nodeInfo = (DataViewTreeNodeInfo)tvwTree.SelectedNode.Tag;
            if (nodeInfo != null)
            {
                //Loookups are not added.
                btnAdd.Enabled = !IsLookupNode(nodeInfo.TreeChain);
            }
            else
            {
                btnAdd.Enabled = false;
            }
        }

        /// <summary>
        /// Compares chains of direct children only.
        /// </summary>
        private bool TreeNodeExists(TreeNode selectedNode, DataViewTreeNodeInfo nodeInfo)
        {
            // Check children of tree view node for a match
            foreach (TreeNode node in selectedNode.Nodes)
            {
                DataViewTreeNodeInfo info = (DataViewTreeNodeInfo)node.Tag;

                if (info.TreeChain == nodeInfo.TreeChain)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// True when any preview entry is not UnChanged. Adding a linked node alone doesn't change
        /// the preview, so Apply stays disabled until a field under that node is checked.
        /// </summary>
        private bool IsDirty()
        {
            int i = 0;
            while (i < _previewFields.Count)
            {
                if (_previewFields[i].EditorState != Field.EditingState.UnChanged)
                    return true;
                i++;
            }
            return false;
        }

        private void UpdateApplyButton()
        {
            btnApply.Enabled = IsDirty();
        }

        private void UpdateResetButton()
        {
            btnReset.Enabled = !_isDefaultDataView;
        }

        /// <summary>
        /// Appends ",[type]" for the related type to the selected node's chain. Example: selected
        /// "[10]" and related type 20 give "[10],[20]". Nothing is added under lookup nodes, or
        /// when a child with that chain already exists.
        /// </summary>
        void OnTreeNewNode(object sender, EventArgs e)
        {
            if (tvwTree.SelectedNode == null)
                return;

            int objecttype = (int)cbxRelatedObjType.Value;

            DataViewTreeNodeInfo nodeInfo = (DataViewTreeNodeInfo)tvwTree.SelectedNode.Tag;

            if (!IsLookupNode(nodeInfo.TreeChain))
            {
                // Build a tree chain for the related item
                StringBuilder sb = new StringBuilder();
                sb.Append(nodeInfo.TreeChain);
                sb.AppendFormat(",[{0}]", objecttype.ToString());

                DataViewTreeNodeInfo info = new DataViewTreeNodeInfo(_mesaApiUi, RootObjectType, objecttype, sb.ToString());

                // Check whether this node already exists...
                if (!TreeNodeExists(tvwTree.SelectedNode, info))
                {
                    TreeNode treeNode = tvwTree.SelectedNode.Nodes.Add(string.Format("[{0}]", info.ToString()));
                    treeNode.SelectedImageIndex = treeNode.ImageIndex = _mesaApiUi.ImageManager.GetImageIndex(info.NodeObjectType, ImageSize.Sixteen);
                    treeNode.Tag = info;

                    treeNode.Parent.Expand();
                    UpdateApplyButton();
                }
            }
        }

        /// <summary>
        /// Closes with a message unless the user is logged in and holds administrator rights.
        /// Otherwise it fills the related type list and then the root type list.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            string error = string.Empty;

            if (_mesaApiUi == null || !_mesaApiUi.LoggedIn)
            {
                error = "User not logged in.";
            }
            else
            {
                if (!_mesaApiUi.VerifyUserPermission(UserPermissions.Administrator))
                {
                    error = "You do not have rights to edit the search data views.";
                }
            }

            if (!String.IsNullOrEmpty(error))
            {
                MesaUtils.ShowErrMsg(error);
                Close();
                return;
            }

            LoadDropDownRelatedObjTypes();
            LoadDropDownObjTypes();
        }

        /// <summary>
        /// Removes three types from the related list, walking backwards so RemoveAt doesn't shift
        /// items still to be checked.
        /// </summary>
        private void LoadDropDownRelatedObjTypes()
        {
            if (_mesaApiUi != null && _mesaApiUi.LoggedIn)
                _mesaApiUi.FillObjectTypeList(ref cbxRelatedObjType, false, HideModes.FindWindow, ShowModes.All);

            // Remove types...
            for (int i = cbxRelatedObjType.Items.Count - 1; i >= 0; i--)
            {
                int objType = MesaUtilsBase.ParseInteger(cbxRelatedObjType.Items[i].DataValue, -1);

                if (objType == 58 ||
                   objType == 53 ||
                   objType == 7)
                {
                    cbxRelatedObjType.Items.RemoveAt(i);
                }
            }
            

            // Set to case...
            cbxRelatedObjType.Value = 4;
        }

        private void LoadDropDownObjTypes()
        {
            if (_mesaApiUi != null && _mesaApiUi.LoggedIn)
                _mesaApiUi.FillObjectTypeList(ref cbxObjType, false, HideModes.FindWindow, ShowModes.All);

            // Set to case...
            cbxObjType.Value = 4;
        }

        /// <summary>
        /// Saves, then reloads the fields, the preview and the tree, so every entry's state is read
        /// again from the saved view.
        /// </summary>
        private void Apply()
        {
            // Save the fields...
            SaveFields();

            // Reload the field list...
            LoadFieldList();
            LoadPreview();
            BuildTree();
            UpdateApplyButton();
            UpdateResetButton();
        }

        void OnApply(object sender, EventArgs e)
        {
            Apply();
        }

        void OnCancel(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Saves only when something is pending. Closing still fires the notice if an earlier Apply
        /// or Reset marked the view changed.
        /// </summary>
        private void ApplyAndClose()
        {
            if (IsDirty())
                SaveFields();
            Close();
        }

        private void OnOK(object sender, EventArgs e)
        {
            ApplyAndClose();
        }

        /// <summary>
        /// After confirmation, clears the stored view for the type, reloads everything and marks
        /// the view changed so closing sends the notice.
        /// </summary>
        private void OnReset(object sender, EventArgs e)
        {
            if (MesaUtils.ShowMsgBoxQuestionYesNo("Are you sure you want to go back to the default data view?") == DialogResult.Yes)
            {
                int objecttype = (int)cbxObjType.Value;
                _mesaApiUi.DataViewClear(objecttype);

                LoadData();
                _bDataViewChanged = true;
            }
        }

        /// <summary>
        /// The root node and lookup nodes only beep. For a linked item node, every preview field
        /// whose chain starts with the node's chain is unchecked, including fields of deeper nodes
        /// since their chains extend it, and then the node and its subtree are removed.
        /// </summary>
        void OnTreeKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                TreeNode node = tvwTree.SelectedNode;

                if (node.Parent == null)
                {
                    System.Media.SystemSounds.Beep.Play();
                }
                else
                {
                    DataViewTreeNodeInfo nodeInfo = (DataViewTreeNodeInfo)node.Tag;

                    if (IsLookupNode(nodeInfo.TreeChain))
                    {
                        System.Media.SystemSounds.Beep.Play();
                    }
                    else
                    {
                        // Unselect any selected fields
                        for (int i = _previewFields.Count - 1; i >= 0; i--)
                        {
                            Field field = _previewFields[i];
                            if (field != null && field.TreeChain.StartsWith(nodeInfo.TreeChain))
                            {
                                field.Selected = false;
                                UpdatePreviewFields(field);
                            }
                        }
                        // Refreshes the fields grid so its checkboxes match the fields just
                        // unchecked.
                        _vrtFields.UpdateRows();

                        tvwTree.Nodes.Remove(tvwTree.SelectedNode);
                        UpdateApplyButton();
                    }
                }
            }
        }

        /// <summary>
        /// Builds the node list from the root type and the current preview fields. With no root,
        /// the tree stays empty.
        /// </summary>
        private void BuildTree()
        {
            tvwTree.Nodes.Clear();
            _lookupFieldsLoaded.Clear();
            int objecttype = (int)cbxObjType.Value;
            _treeNodeList = new DataViewTreeNodeList(_mesaApiUi, objecttype, _previewFields);

            if (_treeNodeList.Root == null)
                return;

            // Create an image list
            tvwTree.ImageList = _mesaApiUi.ImageManager.GetImageList(ImageSize.Sixteen);
            // Appended last so that Images.Count - 1 is the lookup image used by AddChildren and
            // AppendLookupFieldsToTree.
            System.Drawing.Image lookupImage = Resources.LookupT;
            tvwTree.ImageList.Images.Add(lookupImage);
            

            // Build a root node from the type
            tvwTree.BeginUpdate();
            TreeNode treeNode = tvwTree.Nodes.Add(_treeNodeList.Root.ToString());
            treeNode.SelectedImageIndex = treeNode.ImageIndex = _mesaApiUi.ImageManager.GetImageIndex(_treeNodeList.Root.NodeObjectType, ImageSize.Sixteen);
            
            treeNode.Tag = _treeNodeList.Root;
            AddChildren(treeNode);
            // Setting SelectedNode raises AfterSelect, so OnNodeSelect loads the root's fields
            // against the fresh preview.
            tvwTree.SelectedNode = treeNode;
            tvwTree.ExpandAll();
            tvwTree.EndUpdate();

            UpdateApplyButton();
        }

        /// <summary>
        /// The preview has to load before BuildTree, which builds the nodes from _previewFields.
        /// </summary>
        private void LoadData()
        {
            LoadFieldList();
            LoadPreview();
            BuildTree();
            UpdateResetButton();
        }

        void OnObjectTypeChanged(object sender, EventArgs e)
        {
            if (_objectItemChanging)
                return;

            _objectItemChanging = true;

            try
            {
                // If the item is dirty, prompt if a save should be applied
                if (IsDirty())
                {
                    // Cancel restores the previous item, and the guard ignores the event this
                    // raises. Yes saves to _curObjectType, which still holds the old type. No
                    // drops the changes.
                    DialogResult result = MesaUtils.ShowMsgBoxQuestionYesNoCancel("Do you want to save current changes?");

                    if (result == DialogResult.Cancel)
                    {
                        cbxObjType.SelectedItem = _saveSelectedItem;
                        return;
                    }
                    else if (result == DialogResult.Yes)
                        SaveFields();
                }
                
                _saveSelectedItem = cbxObjType.SelectedItem;

                _curObjectType = RootObjectType;
                LoadData();
            }
            finally
            {
                // Cleared in finally so the handler works again even if loading throws.
                _objectItemChanging = false;
            }
        }

        private void OnCellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                UpdateApplyButton();
            }
        }

        /// <summary>
        /// Applies the check state to every field of the current node and runs each one through the
        /// preview state machine.
        /// </summary>
        private void OnSelectDeselectAllChanged(object sender, EventArgs e)
        {
            bool check = cbxSelectDeselectAll.Checked;

            foreach (Field field in _fields)
            {
                field.Selected = check;

                UpdatePreviewFields(field);
            }

            _vrtFields.UpdateRows();
            UpdateApplyButton();
        }

        /// <summary>
        /// With KeyPreview on, the form sees keys before its controls. Escape cancels, and Return
        /// saves pending changes and closes.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            if (e.KeyCode == Keys.Return)
                ApplyAndClose();
        }

        /// <summary>
        /// Sends one notice for the root type shown at close if anything was saved or reset during
        /// the session.
        /// </summary>
        private void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            // Notify...
            if (_bDataViewChanged)
                _mesaApiUi.FireDataViewChanged((int)cbxObjType.Value);
        }

        /// <summary>
        /// Cancels every selection change so the preview stays a display-only list.
        /// </summary>
        private void OnPreviewSelectionChanging(object sender, SelectionChangingEventArgs e)
        {
            e.Cancel = true;
        }
    }
}
