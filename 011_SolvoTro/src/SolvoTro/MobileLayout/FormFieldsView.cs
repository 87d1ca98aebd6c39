/*
 * Hosts one field-list settings editor. The constructor builds the presenter type it is given,
 * passing this control as its view, and the control forwards combo, sort and check events to that
 * presenter. Initialize must run before Display or LoadItemTypes, because both use the stored API
 * object. Check changes are filtered through the presenter's SingleSelection and SelectAtLeastOne
 * rules before UpdateField is called, and the move buttons report the new positions of both
 * swapped rows. FieldsVirtualTree swaps in FieldsCellWidget for the name column, and that widget
 * draws icons after the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mesa;

using MesaUtilities;
using FindObject;

namespace SolvoTro.MobileLayout
{
    public partial class FormFieldsView : UserControl, IFormFieldsView, ISettingsView
    {
        private MesaApiUi _mesaApi;
        private bool _clearChecks = false;
        private ISettingsPresenter _presenter;

        public FormFieldsView(Type typePresenter)
        {
            // The presenter type needs a public constructor taking one argument that this control
            // can be passed as. It is created before InitializeComponent, so its constructor
            // cannot touch the controls, which are still null at that point.
            _presenter = (ISettingsPresenter)Activator.CreateInstance(typePresenter, this);
            InitializeComponent();
            // Stays hidden until Display is called.
            this.Visible = false;
            cbxObjectType.SelectionChanged += new EventHandler(cbxObjectType_SelectionChanged);
            radioDescending.Click += new EventHandler(OnSortChanged);
            radioAscending.Click += new EventHandler(OnSortChanged);
        }

        private void OnSortChanged(object sender, EventArgs e)
        {
            _presenter.SortOrderDidChange();
        }

        public ISettingsPresenter Presenter
        {
            get { return _presenter; }
            set { _presenter = value; }
        }


        private void cbxObjectType_SelectionChanged(object sender, EventArgs e)
        {
            if (cbxObjectType.SelectedItem != null)
            {
                // A DataValue that is not an integer reaches the presenter as -1.
                int objectType = MesaUtilsBase.ParseInteger(cbxObjectType.SelectedItem.DataValue, -1);
                _presenter.ObjectTypeDidChange(objectType);
            }
        }

        public void Initialize(MesaApiUi mesaApi, OptionsPresenter parentPresenter)
        {
            _presenter.OptionsPresenter = parentPresenter;
            _mesaApi = mesaApi;
        }

        public void Display(int objectType)
        {
            // Runs on every Display, and each presenter decides whether to reload:
            // DescriptionLinePresenter skips an unchanged type, and ObjectTypesPresenter loads
            // only once.
            _presenter.Initialize(_mesaApi, objectType);
            Visible = true;
        }

        public void Dismiss()
        {
            Visible = false;
        }

        public void LoadItemTypes(List<SchemaObject> objectList)
        {
            cbxObjectType.Items.Clear();
            foreach (SchemaObject schemaObject in objectList)
            {
                // Each entry's data value is the schema object's Id, which SelectItemType and the
                // selection handler parse back.
                var item = cbxObjectType.Items.Add(schemaObject.Id, schemaObject.Name);
                item.Appearance.Image = _mesaApi.ImageManager.GetImage(schemaObject.Id, ImageSize.Sixteen);
            }
        }

        public void SelectItemType(int objectType)
        {
            for (int i = 0; i < cbxObjectType.Items.Count; i++)
            { 
                var item = cbxObjectType.Items[i];
                // Compares each entry's parsed id with the requested type. If none matches, the
                // current selection is left as it is.
                if (MesaUtilsBase.ParseInteger(item.DataValue, -1) == objectType)
                {
                    cbxObjectType.SelectedIndex = i;
                }
            }
        }

        public int SortAscDesc
        {
            get 
            {
                // 0 means ascending. Setting any other value selects descending, and the getter
                // reports 1 whenever ascending is not checked.
                if (radioAscending.Checked)
                    return 0;
                return 1;
            }
            set
            {
                if (value == 0)
                    radioAscending.Checked = true;
                else
                    radioDescending.Checked = true;
            }
        }

        public void LoadFields(List<FindObject.Field> fields)
        {
            listView.Items.Clear();
            foreach (Field field in fields)
            {
                // The key argument becomes the item's Name, so SimpleFieldID is what UpdateField
                // later receives. Tag keeps the Field itself.
                ListViewItem item = listView.Items.Add(field.SimpleFieldID, field.FullLabel, -1);
                item.Checked = field.Selected;
                item.Tag = field;
             }
            listView.Update();
        }

        public void ShowButtons(bool onOff)
        {
            // ShowButtons(false) hides the move, show and hide buttons together, as the
            // description line editor does.
            buttonMoveUp.Visible = onOff;
            buttonMoveDown.Visible = onOff;
            buttonHide.Visible = onOff;
            buttonShow.Visible = onOff;
        }

        public void ShowHideShowButtons(bool onOff)
        {
            buttonHide.Visible = onOff;
            buttonShow.Visible = onOff;
        }

        public void ShowAscDesc(bool OnOff)
        {
            radioAscending.Visible = OnOff;
            radioDescending.Visible = OnOff;
        }

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        private ListViewItem GetSelectedItem()
        {
            if (listView.SelectedItems.Count > 0)
            {
                ListViewItem item = listView.SelectedItems[0];
                return item;
            }
            return null;
        }

        private int GetSelectedIndex()
        {
            ListViewItem item = GetSelectedItem();
            if (item != null) return item.Index;
            return -1;
        }

        private int CheckCount
        {
            // Counts checked rows. Inside ItemCheck this is the count before the pending change,
            // because WinForms raises ItemCheck before it updates Checked.
            get 
            {
                int count = 0;

                foreach (ListViewItem item in listView.Items)
                {  
                    if (item.Checked)
                        count++;
                }
                return count;
            }
        }

        private void ClearChecks()
        {
            // Raises the flag so the ItemCheck events fired by these unchecks bypass the
            // at-least-one rule and still reach the presenter as deselections.
            _clearChecks = true;
            foreach (ListViewItem item in listView.Items)
            {
                if (item.Checked)
                    item.Checked = false;
            }
            _clearChecks = false;
        }

        private void OnItemCheck(object sender, ItemCheckEventArgs e)
        {
            // When the presenter requires at least one selection, unchecking the only checked row
            // is reverted and nothing is reported. Example: A is checked and B is not; unchecking
            // A sees CheckCount 1, so A stays checked.
            if (_presenter.SelectAtLeastOne && e.NewValue == CheckState.Unchecked && CheckCount == 1 && !_clearChecks)
                e.NewValue = CheckState.Checked;
            else
            {
                // With single selection, checking B while A is the one checked row first clears A,
                // reported as UpdateField(A, false), and then reports B as checked. ClearChecks
                // skips B because B is not checked yet.
                if (_presenter.SingleSelection && e.NewValue == CheckState.Checked && CheckCount == 1)
                {
                    ClearChecks();
                }
                ListViewItem item = listView.Items[e.Index];
                _presenter.UpdateField(item.Name, (e.NewValue == CheckState.Checked),item.Index);
            }
        }
        
        private void OnButtonMoveUp(object sender, EventArgs e)
        {
            int selIndex = GetSelectedIndex();
            // Row 0 cannot move up. After the remove and insert, the moved item sits at selIndex-1
            // and the row it passed sits at selIndex, and both are sent with these new positions.
            // Example: moving row 3 reports the item at 2 and the displaced row at 3.
            if (selIndex > 0)
            {
                ListViewItem item = listView.Items[selIndex];
                listView.Items.Remove(item);
                listView.Items.Insert(selIndex-1, item);
                listView.Items[selIndex-1].EnsureVisible();
                _presenter.UpdateField(item.Name, item.Checked, item.Index);
                _presenter.UpdateField(listView.Items[selIndex].Name, listView.Items[selIndex].Checked, selIndex);
            }
            listView.Focus();
        }

        private void OnButtonMoveDown(object sender, EventArgs e)
        {
            int selIndex = GetSelectedIndex();
            // -1 means nothing is selected, and the last row cannot move down.
            if (selIndex != -1 && selIndex + 1 < listView.Items.Count)
            {
                ListViewItem item = listView.Items[selIndex];
                // The moved item takes the image index of the row it passes before the two are
                // swapped.
                item.ImageIndex = listView.Items[selIndex + 1].ImageIndex;
                listView.Items.Remove(item);
                listView.Items.Insert(selIndex + 1, item);
                listView.Items[selIndex + 1].EnsureVisible();
                _presenter.UpdateField(item.Name, item.Checked, item.Index);
                _presenter.UpdateField(listView.Items[selIndex].Name, listView.Items[selIndex].Checked, selIndex);
            }
            listView.Focus();
        }

        private void CheckCurrentItem(bool bChecked)
        {
            ListViewItem item = GetSelectedItem();
            if (item != null)
            {
                // Setting Checked raises ItemCheck, so Show and Hide go through the same selection
                // rules and presenter updates as a mouse click.
                item.Checked = bChecked;
                listView.Focus();
            }
        }

        private void OnButtonShow(object sender, EventArgs e)
        {
            CheckCurrentItem(true);
        }

        private void OnButtonHide(object sender, EventArgs e)
        {
            CheckCurrentItem(false);
        }
    }

    internal class FieldsVirtualTree : Infralution.Controls.VirtualTree.VirtualTree
    {
        protected override Infralution.Controls.VirtualTree.CellWidget CreateCellWidget(Infralution.Controls.VirtualTree.RowWidget rowWidget, Infralution.Controls.VirtualTree.Column column)
        {
            // Only the column named "colName" gets the custom widget; every other column keeps the
            // default.
            if (column.Name == "colName")
            {
                return new FieldsCellWidget(rowWidget, column);
            }
            else return base.CreateCellWidget(rowWidget, column);
        }
    }

    internal class FieldsCellWidget : Infralution.Controls.VirtualTree.CellWidget
    {
        /// <summary>
        /// Loaded once and shared by every cell widget.
        /// </summary>
        static System.Drawing.Image _imageLookup = Properties.Resources.LookupT;
        static System.Drawing.Image _imageAddress = Properties.Resources.AddressField;

        public FieldsCellWidget(Infralution.Controls.VirtualTree.RowWidget rowWidget, Infralution.Controls.VirtualTree.Column column)
            : base(rowWidget, column)
        {
        }

        protected override void PaintForeground(System.Drawing.Graphics graphics, Infralution.Controls.Style style, bool printing)
        {
            Field field = Row.Item as Field;
            string strValue = MesaUtilsBase.ParseString(CellData.Value);
            // The text is painted first. Each 16x16 icon is then placed 2 pixels past the text
            // width measured in the tree font.
            PaintText(graphics, Bounds, style, strValue, printing);

            // The address icon is drawn for CtrlType 4, and the lookup icon for fields where
            // IsLookup is true.
            if (field.CtrlType == 4)
            {
                System.Drawing.SizeF size = graphics.MeasureString(strValue, Tree.Font);
                System.Drawing.Rectangle rectDest = new System.Drawing.Rectangle(Bounds.X + (int)size.Width + 2, Bounds.Y, 16, 16);
                graphics.DrawImage(_imageAddress, rectDest);
            }

            if (field.IsLookup())
            {
                System.Drawing.SizeF size = graphics.MeasureString(strValue, Tree.Font);
                System.Drawing.Rectangle rectDest = new System.Drawing.Rectangle(Bounds.X + (int)size.Width + 2, Bounds.Y, 16, 16);
                graphics.DrawImage(_imageLookup, rectDest);
            }
        }
    }
}
