/*
 * Runs a modal dialog where the user picks, orders, pins and formats the columns of a tabular
 * view. The constructor takes the field list and the caller's column-detail dictionary. On Load
 * the list view is filled with the current columns checked first and the rest unchecked, each item
 * carrying a TabularViewColumnDetail in its Tag. Buttons, check boxes, the width box and the
 * format pickers edit those Tag objects and the item order in place. On OK the caller's dictionary
 * is rebuilt from the checked items in list order, edited widths go to the per-user registry, and
 * a detail string is sent through MesaApiUi.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MesaUtilities;
using Mesa;
using Domain;
using GartaTec;
using System.Linq;

namespace SolvoTro
{
    public partial class TabularViewChooseColumns : Form
    {
        /// <summary>
        /// Checked items whose detail has this ItemType are left out of the string built by
        /// BuildDetailString and take no position there.
        /// </summary>
        static private int ITEMTYPE_LINKEDFROM = 16;

        private TabularViewInfo _tabularViewInfo = null;
        private List<ReportField> _fields = null;
        /// <summary>
        /// Width text typed for each list item, kept until OK. It is the raw textbox text, parsed
        /// only when SaveColumnsWidth writes it to the registry.
        /// </summary>
        private Dictionary<ListViewItem, string> _widthToSave = new Dictionary<ListViewItem, string>();

        private MesaUtilities.TabularViewType _viewType = MesaUtilities.TabularViewType.ItemExplorer;
        private MesaApiUi _mesaApiUi = null;
        private bool _showViewSize = true;
        /// <summary>
        /// When true, the last from-linked field in _fields is added after the checked columns
        /// whenever the column set is rebuilt.
        /// </summary>
        private bool _showfromlinked = false;
        string _sortby = "";
        string _sortorder = "";
        string _filterOptions = "";
        private Mesa.MesaApi.TabularViewSize _viewSize = Mesa.MesaApi.TabularViewSize.Large;

        /// <summary>
        /// The caller's dictionary, held by reference. It is read at load for which columns are
        /// checked and their formats, then cleared and refilled on OK, so the caller sees the new
        /// selection.
        /// </summary>
        private Dictionary<string, TabularViewColumnDetail> _columnDetail;
        
        /// <summary>
        /// Shared request manager used for schema item lookups, the date-with-time test and default
        /// date formats.
        /// </summary>
        private CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;

        public TabularViewChooseColumns(MesaApiUi mesaApiUi, TabularViewInfo tabularViewInfo, List<ReportField> fields, Mesa.MesaApi.TabularViewSize viewSize, Dictionary<string, TabularViewColumnDetail> columnDetail,
            bool showfromlinked, string sortby, string sortorder, string filterOptions)
        {
            _mesaApiUi = mesaApiUi;
            _tabularViewInfo = tabularViewInfo;
            _fields = fields;
            _viewSize = viewSize;
            _columnDetail = columnDetail;
            _showfromlinked = showfromlinked;
            _sortby = sortby;
            _sortorder = sortorder;
            _filterOptions = filterOptions;
            // Sorts the caller's list in place, so the caller also sees the new order.
            _fields.Sort();
          
            InitializeComponent();

            // Cleared after the designer assigns it, so items show no pin icon; pinned state is
            // still kept as ImageIndex 0 on each item.
            listView.SmallImageList = null;
        }

        /// <summary>
        /// Shows or hides the width textbox and its label together; the getter reports only the
        /// textbox.
        /// </summary>
        public bool ShowColumnWidth
        {
            get
            {
                return textBoxWidth.Visible;
            }
            set
            {
                textBoxWidth.Visible = value;
                labelWidth.Visible = value;
            }
        }

        /// <summary>
        /// Read only in OnLoad, where it decides whether the title names the view size; it has no
        /// effect for RelatedTab views.
        /// </summary>
        public bool ShowViewSize
        {
            get
            {
                return _showViewSize; 
            }
            set
            {
                _showViewSize = value;
            }
        }


        /// <summary>
        /// Decides the dialog title and the registry key used for column widths, so it must be set
        /// before the form loads.
        /// </summary>
        public MesaUtilities.TabularViewType ViewType
        {
            get
            {
                return _viewType;            
            }

            set
            {
                _viewType = value;
            }
        }

        /// <param name="field"> A db field that have a meaningful display string. </param>
        private bool AddToList(ReportField field, bool bChecked, bool bPinned)
        {
            ListViewItem lvi = null;
            string fieldKey = null;

            // Invisible and from-linked fields never get a list item; the return value tells which
            // case happened.
            if (!field.Visible)
                return false;

            if (field.IsFromLinked())
                return false;

            fieldKey = field.ColumnName;

            // The item's Name is the field's ColumnName; it is the registry value name under which
            // the column's width is read and saved.
            lvi = listView.Items.Add(fieldKey, field.Name, -1);

            lvi.Checked = bChecked;

            if (bPinned)
                lvi.ImageIndex = 0;

            if (lvi != null)
            {
                fieldKey = field.Key;
                // The format comes from the existing detail with the same Key, or 0 when the
                // column is not currently shown.
                int format = 0;
                if (_columnDetail.ContainsKey(fieldKey))
                    format = _columnDetail[fieldKey].Format;
                // The Tag keeps the item's current index as its position; positions are renumbered
                // from list order when the column set is rebuilt.
                lvi.Tag = new TabularViewColumnDetail(_tabularViewInfo.ObjectType, field.ObjectType, field.ParentItem, field.ItemType, field.Chain, lvi.Index, bPinned, format);
            }
            return true;
        }

        private ReportField GetFromLinkedField()
        {
            ReportField field = null;

            // Scans from the end, so when several fields are from-linked the last one in the
            // sorted list is returned.
            for (int i = _fields.Count - 1; i >= 0; i--)
            {
                field = _fields[i];
                if (field != null && field.IsFromLinked())
                    return field;
            }
            return null;
        }

        private TabularViewColumnDetail GetColumnDetail(ReportField field, int position)
        {
            TabularViewColumnDetail columnDetail = null;

            // Returns null when either the field or the view info is missing. The result is never
            // pinned, and its format is looked up by ColumnName.
            if (field != null && _tabularViewInfo != null)
            {
                int viewType = _tabularViewInfo.ObjectType;
                string fieldKey = field.ColumnName;
                int format = 0;
                if (_columnDetail.ContainsKey(fieldKey))
                    format = _columnDetail[fieldKey].Format;
                columnDetail = new TabularViewColumnDetail(viewType, field.ObjectType, field.ParentItem, field.ItemType, field.Chain, position, false, format);
            }

            return columnDetail;
        }

        private void LoadDateFormats()
        {
            foreach (CBDateFormat dateFormat in CBDateFormat.DateFormats)
                cbxDateFormat.Items.Add(dateFormat);
        }

        private void LoadDateTimeFormats()
        {
            foreach (CBDateFormat dateFormat in CBDateFormat.DateTimeFormats)
                cbxDateTimeFormat.Items.Add(dateFormat);
        }

        private void LoadFieldList()
        {
            // Removes duplicate keys from the field list; the first field with a given Key wins.
            Dictionary<string, ReportField> dicFields = new Dictionary<string, ReportField>();

            for (int i = 0; i < _fields.Count; i++)
            {
                string key = _fields[i].Key;
                if (!dicFields.ContainsKey(key))
                    dicFields.Add(key, _fields[i]);
            }

            List<TabularViewColumnDetail> fieldsColumnDetail = new List<TabularViewColumnDetail>();

            foreach (KeyValuePair<string, TabularViewColumnDetail> pair in _columnDetail)
                fieldsColumnDetail.Add(pair.Value);
            // Orders the current columns with TabularViewColumnDetail's own comparison, which sets
            // the order of the checked items at the top of the list.
            fieldsColumnDetail.Sort();

            foreach (TabularViewColumnDetail columnDetail in fieldsColumnDetail)
            {
                string key = columnDetail.Key;
                if (dicFields.ContainsKey(key))
                    AddToList(dicFields[key], true, false);
            }

            // Adds every field not currently shown, in sorted field order. For example, with
            // fields A, B, C and a current detail only for C, the list is C checked, then A and B
            // unchecked.
            for (int i = 0; i < _fields.Count; i++)
            {
                string key = _fields[i].Key;
                if (!_columnDetail.ContainsKey(key))
                    AddToList(_fields[i], false, false);
            }
        }


        private void OnLoad(object sender, System.EventArgs e)
        {
            try
            {
                LoadFieldList();
                LoadDateFormats();
                LoadDateTimeFormats();

                // Pin and Unpin stay hidden, so pinning can only come from code; the move buttons
                // still respect pinned items.
                buttonPin.Visible = false;
                buttonUnpin.Visible = false;

                // RelatedTab views always get the plain title; other views name their size only
                // when ShowViewSize is true.
                if (_viewType == MesaUtilities.TabularViewType.RelatedTab)
                    Text = "Choose Columns";
                else if (_showViewSize)
                {
                    switch (_viewSize)
                    {
                        case Mesa.MesaApi.TabularViewSize.Small:
                            Text = "Choose Columns - Condensed View";
                           
                            break;

                        case Mesa.MesaApi.TabularViewSize.Large:

                            Text = "Choose Columns - Large View";
                            break;
                    }
                }
            }
            catch (Exception up)
            {
                // Any failure while filling the lists is passed to the shared handler and the
                // dialog stays open with what was loaded.
                CustomExceptionHandler.HandleException(up);
            }

        }
        /// <summary>
        /// Gets the selected <see cref="ListViewItem"/> in the <see cref="listView"/> or null if none.
        /// </summary>
        /// <returns></returns>
        private ListViewItem GetSelectedItem()
        {
            return listView.SelectedItems.Count > 0 ? listView.SelectedItems[0] : null;
        }
        /// <summary>
        /// The index of the selected <see cref="ListViewItem"/> in <see cref="listView"/> or -1
        /// if none is selected.
        /// </summary>
        /// <returns></returns>
        private int GetSelectedIndex()
        {
            ListViewItem lvi = GetSelectedItem();
            return lvi == null ? -1 : lvi.Index;
        }


        private void OnButtonMoveUp(object sender, System.EventArgs e)
        {
            int i = GetSelectedIndex();
            // The first item cannot move up; focus returns to the list either way so the selection
            // stays active for the keyboard.
            if (i > 0) // Selection is not first
            {
                ListViewItem lvit = listView.Items[i - 1]; // previous item
                ListViewItem lvi = listView.Items[i]; // the selected
                // if this is an unpinned item and the previous one is pinned do nothing
                if (lvi.ImageIndex == -1 && IsItemPinned(lvit))
                {
                    listView.Focus();
                    return;
                }
                listView.Items.Remove(lvi);
                listView.Items.Insert(i - 1, lvi);
            }
            listView.Focus();
        }
    

        private void OnButtonMoveDown(object sender, System.EventArgs e)
        {
            int i = GetSelectedIndex();
            if (i != -1) // There is selection
            {
                if (i + 1 < listView.Items.Count) // When it's not the last one
                {
                    ListViewItem lvi = listView.Items[i];
                    // The moved item takes the pin state of the item it swaps with. For example,
                    // with pinned P at 0 and unpinned U at 1, moving P down leaves U at 0 and P
                    // unpinned at 1, so the pinned block stays at the top.
                    lvi.ImageIndex = listView.Items[i + 1].ImageIndex;
                    listView.Items.Remove(lvi);
                    listView.Items.Insert(i + 1, lvi);
                }
            }
            listView.Focus();
        }

        /// <summary>
        /// Counts checked items in their current state; inside an ItemCheck handler this is the
        /// state before the pending change.
        /// </summary>
        private int CheckCount
        {
            get
            {
                int checkCount = 0;

                foreach (ListViewItem lvi in listView.Items)
                {
                    if (lvi.Checked)
                        checkCount += 1;
                }
                return checkCount;
            }
        }

        private void CheckCurrentItem(bool bChecked)
        {
            ListViewItem lvi = GetSelectedItem();
            if (lvi != null)
            {
                lvi.Checked = bChecked;
                listView.Focus();
            }
        }

        /// <summary>
        /// Returns the index of the first unpinned item, which is one past the end of the pinned
        /// block, or Count + 1 when every item is pinned.
        /// </summary>
        private int GetNextPinnedPosition()
        {
            foreach (ListViewItem lvi in listView.Items) // Find first unpinned
            {
                if (lvi.ImageIndex != 0) // pinned image index is 0
                {
                    return lvi.Index;
                }
            }
            return listView.Items.Count + 1;
        }

        private bool IsItemPinned(ListViewItem lvi)
        {
            // pinned image index is 0
            if (lvi.ImageIndex == 0)
                return true;
            else
                return false;
        }

        private void PinCurrentItem(bool bPinned)
        {
            // Pinning an item that is already pinned does nothing.
            if (bPinned && IsItemPinned(GetSelectedItem()))
                return;

            ListViewItem lvi = GetSelectedItem();
            if (lvi != null)
            {
                if (!bPinned && !IsItemPinned(lvi))
                {
                    listView.Focus();
                    return; // Don't try to unpin current. It's not pinned
                }
                // Pinning moves the item to the end of the pinned block; unpinning uses one less,
                // because removing the item shifts the block up. For example, with P0, P1, U2, U3,
                // unpinning P0 gives position 1 and the list P1, P0, U2, U3, with P0 now the first
                // unpinned item.
                int i = GetNextPinnedPosition();
                if (!bPinned)
                    i -= 1;
                if (i != lvi.Index)
                {
                    listView.Items.Remove(lvi);
                    listView.Items.Insert(i, lvi);
                }
                lvi.ImageIndex = bPinned ? 0 : -1;
                // A pinned column is always shown; unpinning also hides it.
                lvi.Checked = bPinned;
                listView.Focus();
            }
        }

        private void OnButtonShow(object sender, System.EventArgs e)
        {
            CheckCurrentItem(true);
        }

        private void OnButtonHide(object sender, System.EventArgs e)
        {
            CheckCurrentItem(false);
        }

        private void OnButtonPin(object sender, System.EventArgs e)
        {
            PinCurrentItem(true);
        }

        private void OnButtonUnpin(object sender, System.EventArgs e)
        {
            PinCurrentItem(false);
        }

        private void UpdateSelectedColumns()
        {
            // Clears and refills the dictionary passed to the constructor, giving checked items
            // positions 0, 1, 2 in list order. The entries are the same objects held in the item
            // Tags.
            _columnDetail.Clear();

            int position = 0;
            ListViewItem lvi;
            TabularViewColumnDetail temp;
            for (int i = 0; i < listView.Items.Count; i++)
            {
                lvi = listView.Items[i];
                if (lvi.Checked)
                {
                    temp = lvi.Tag as TabularViewColumnDetail;
                    if (temp != null)
                    {
                        temp.Position = position++;
                        _columnDetail.Add(temp.Key, temp);
                    }
                }
            }

            // The from-linked column takes the next position after the checked ones and is skipped
            // if its key is already present.
            if (_showfromlinked)
            {
                ReportField fromLinkedField = GetFromLinkedField();
                if (fromLinkedField != null)
                {
                    TabularViewColumnDetail columnDetail = GetColumnDetail(fromLinkedField, position);
                    string fieldKey = columnDetail.Key;
                    if (!_columnDetail.ContainsKey(fieldKey))
                        _columnDetail.Add(fieldKey, columnDetail);
                }
            }
        }

        /// <summary>
        /// Renumbers positions again while skipping ITEMTYPE_LINKEDFROM items, and writes them onto
        /// the same Tag objects stored in the dictionary.
        /// </summary>
        private string BuildDetailString()
        {
            string ret = String.Empty;

            int position = 0;
            ListViewItem lvi;
            TabularViewColumnDetail columnDetail;
            for (int i = 0; i < listView.Items.Count; i++)
            {
                lvi = listView.Items[i];
                if (lvi.Checked)
                {
                    columnDetail = (TabularViewColumnDetail)lvi.Tag;
                    if (columnDetail.ItemType == ITEMTYPE_LINKEDFROM)
                        continue;

                    columnDetail.Position = position++;
                    ret += columnDetail.ToArgs();
                }
            }
            return ret;
        }

        /// <summary>
        /// Same rebuild as UpdateSelectedColumns, but into a dictionary supplied by the caller; a
        /// Tag that is not a TabularViewColumnDetail throws here instead of being skipped.
        /// </summary>
        public void GetColumnDetail(Dictionary<string, TabularViewColumnDetail> columnDetail)
        {
            columnDetail.Clear();

            int position = 0;
            ListViewItem lvi;
            TabularViewColumnDetail temp;
            for (int i = 0; i < listView.Items.Count; i++)
            {
                lvi = listView.Items[i];
                if (lvi.Checked)
                {
                    temp = (TabularViewColumnDetail)lvi.Tag;
                    temp.Position = position++;
                    columnDetail.Add(temp.Key, temp);
                }
            }

            if (_showfromlinked)
            {
                ReportField fromLinkedField = GetFromLinkedField();
                if (fromLinkedField != null)
                {
                    temp = GetColumnDetail(fromLinkedField, position);
                    string fieldKey = temp.Key;
                    if (!columnDetail.ContainsKey(fieldKey))
                        columnDetail.Add(fieldKey, temp);
                }
            }
        }

        private void OnOK(object sender, System.EventArgs e)
        {
            // In this case nothing is saved, but the button's DialogResult still closes the dialog
            // with OK.
            if (_tabularViewInfo.ID == -1 && _tabularViewInfo.ObjectType != 2)
                return;

            // The dictionary is rebuilt before the detail string, so the positions left on the
            // shared detail objects are those from BuildDetailString.
            UpdateSelectedColumns();
            SaveColumnsWidth();
            _mesaApiUi.TabularViewUpdateDetail(_tabularViewInfo.ID, (int)_viewSize, BuildDetailString());

        }

        private void OnSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Column widths live under the key for the current view type and size.
            TorlaroUserRegistry registry = new TorlaroUserRegistry(GetColWidthRegistryKey());
            ListViewItem lvi = GetSelectedItem();
            if (lvi == null)
                return;

            TabularViewColumnDetail detail = (TabularViewColumnDetail)lvi.Tag;

            // Date type and format are looked up in the field's own object type, or in the parent
            // item's lookup type when the field hangs off a parent item.
            int lookupTable = detail.FieldObjectType;

            if (detail.FieldParentItem > 0)
            {
                SchemaItem parentItem = _requestManager.ItemGet(detail.FieldObjectType, detail.FieldParentItem);
                if (parentItem != null)
                    lookupTable = parentItem.LookupType;
            }


            // Only one of the two format pickers is shown for a date field: the date-and-time list
            // when the field carries a time, otherwise the date-only list.
            bool isFieldDate = _mesaApiUi.Schema.ItemCtsTypeGet(lookupTable, detail.ItemType) == typeof(DateTime);

            labelFormat.Visible = isFieldDate;
            cbxDateTimeFormat.Visible = isFieldDate;
            cbxDateFormat.Visible = isFieldDate;

            if (isFieldDate)
            {
                bool isDateWithTime = _requestManager.IsDateWithTime(lookupTable, detail.ItemType);
                cbxDateTimeFormat.Visible = isDateWithTime;
                cbxDateFormat.Visible = !cbxDateTimeFormat.Visible;

                ComboBox cboFormat = null;
                CBDateFormat dateFormat = CBDateFormat.Parse(detail.Format);

                if (isDateWithTime)
                    cboFormat = cbxDateTimeFormat;
                else
                    cboFormat = cbxDateFormat;

                // An unset or Default format is shown as the default for that field. Setting
                // SelectedItem can raise the picker's change handler, which then writes that value
                // into the column's Format.
                if (dateFormat == null || dateFormat.Value == CBDateFormatValue.Default)
                {
                    dateFormat = _requestManager.GetDefaultDateFormat(lookupTable, detail.ItemType);
                }

                cboFormat.SelectedItem = dateFormat;
            }

            // An unsaved edit for this item takes precedence over the registry, and 100 is shown
            // when neither has a value.
            if (_widthToSave.ContainsKey(lvi))
            {
                textBoxWidth.Text = _widthToSave[lvi];
            }
            else
            {

                int width;


                if (registry.GetRegistryKeyValue(_tabularViewInfo.ObjectType.ToString(), lvi.Name, out width))
                    textBoxWidth.Text = width.ToString();
                else
                    textBoxWidth.Text = "100";
            }
        }

        /// <summary>
        /// Records the current textbox text for the selected item, replacing any earlier edit;
        /// nothing is stored when no item is selected.
        /// </summary>
        private void StoreNewWidth()
        {
            ListViewItem lvi = GetSelectedItem();
            if (lvi == null)
                return;
            if (_widthToSave.ContainsKey(lvi))
            {
                _widthToSave[lvi] = textBoxWidth.Text;
            }
            else
            {
                _widthToSave.Add(lvi, textBoxWidth.Text);
            }

        }

        private string GetColWidthRegistryKey()
        {
            string key = "";

            // The keys the view reads its widths from (TabularViewBaseSlim): custom views and any
            // other type share the empty key.
            switch (_viewType)
            {
                case MesaUtilities.TabularViewType.RelatedTab:
                    key = "RelatedTabs";
                    break;

                case MesaUtilities.TabularViewType.ItemExplorer:
                    // Item Explorer widths are kept apart for the large and condensed views.
                    if (_viewSize == Mesa.MesaApi.TabularViewSize.Large)
                        key = "ItemListLarge";
                    else
                        key = "ItemListCondensed";
                    break;

                case MesaUtilities.TabularViewType.TaskList:
                    key = "TaskList";
                    break;

                case MesaUtilities.TabularViewType.DuplicatesWorkbench:
                    key = "DupWorkbench";
                    break;
            }
            return key;
        }

        private void SaveColumnsWidth()
        {

            // Nothing is written when no width was edited, so untouched columns keep their stored
            // widths.
            if (_widthToSave.Count == 0)
                return;


            TorlaroUserRegistry registry = new TorlaroUserRegistry(GetColWidthRegistryKey());

            foreach (KeyValuePair<ListViewItem, string> pair in _widthToSave)
            {
                // Each width is stored under the view's object type, with the item Name, which is
                // the field's ColumnName, as the value name.
                registry.SetRegistryKeyValue(_tabularViewInfo.ObjectType.ToString(), pair.Key.Name, MesaUtilsBase.ParseString(pair.Value));


            }
        }

        /// <summary>
        /// Validated runs when focus leaves the width box, so an edit is recorded for whichever
        /// item is selected at that moment.
        /// </summary>
        private void OnWidthValidated(object sender, System.EventArgs e)
        {
            StoreNewWidth();
        }

        private void OnItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Stops the last checked item from being unchecked, so at least one column always
            // stays shown; with one checked item, unchecking it leaves it checked.
            if (e.NewValue == CheckState.Unchecked && CheckCount == 1)
                e.NewValue = CheckState.Checked;
        }

        /// <summary>
        /// Writes the chosen date-only format into the selected item's Tag, which is then used in
        /// the dictionary and the detail string on OK.
        /// </summary>
        private void OnDateFormatChanged(object sender, System.EventArgs e)
        {
            ListViewItem lvi = GetSelectedItem();
            if (lvi != null)
            {
                TabularViewColumnDetail detail = (TabularViewColumnDetail)lvi.Tag;
                CBDateFormat dateFormat = cbxDateFormat.SelectedItem as CBDateFormat;
                if (dateFormat != null)
                    detail.Format = (int)dateFormat.Value;
            }
        }

        /// <summary>
        /// Same as the date-only handler, for fields that also carry a time.
        /// </summary>
        private void OnDateTimeFormatChanged(object sender, EventArgs e)
        {
            ListViewItem lvi = GetSelectedItem();
            if (lvi != null)
            {
                TabularViewColumnDetail detail = (TabularViewColumnDetail)lvi.Tag;
                CBDateFormat dateFormat = cbxDateTimeFormat.SelectedItem as CBDateFormat;
                if (dateFormat != null)
                    detail.Format = (int)dateFormat.Value;
            }
        }
    }
};
