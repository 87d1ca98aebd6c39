/*
 * Shows a checkable, reorderable list of object types and reports each check change or move to its
 * settings presenter as a name, a checked state and a position. The host calls Initialize to hand
 * over the API and parent presenter before Display, which initializes the presenter for an object
 * type. LoadTypeList fills the list, and the _loading flag keeps the list's own check events from
 * reaching the presenter while it does.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FindObject;
using SolvoTro.MobileLayout;
using MesaUtilities;

namespace SolvoTro.MobileLayout
{
    public partial class ObjectTypesView : UserControl, IObjectTypesView, ISettingsView
    {
        #region fields
        /// <summary>
        /// True only while LoadTypeList adds items, so that setting item.Checked there is not
        /// reported by OnItemChecked.
        /// </summary>
        private bool _loading;
        private Mesa.MesaApiUi _mesaApi;
        private ISettingsPresenter _presenter;
        #endregion

        public ObjectTypesView(Type typePresenter)
        {
            // The presenter type needs a constructor that takes this view. It is created before
            // InitializeComponent, so the controls do not exist yet at that point.
            _presenter = (ISettingsPresenter)Activator.CreateInstance(typePresenter, this);
            this.InitializeComponent();
            this.Visible = false;
        }

        #region IObjectTypesView class interface
        public ISettingsPresenter Presenter
        {
            get
            {
                return _presenter;
            }
            set
            {
                _presenter = value;
            }
        }

        public string Title { get; set; }

        public void Display(int objectType)
        {
            // This uses the API stored by Initialize, which must therefore run before the first
            // Display.
            _presenter.Initialize(_mesaApi, objectType);
            Visible = true;
        }

        public void Dismiss()
        {
            Visible = false;
        }
        #endregion
        public void Initialize(Mesa.MesaApiUi mesaApi, OptionsPresenter parentPresenter)
        {
            if (_presenter != null)
                _presenter.OptionsPresenter = parentPresenter;
            _mesaApi = mesaApi;
        }

        public void LoadTypeList(List<MobileSchemaObject> list)
        {
            _loading = true;
            listView.Items.Clear();
            listView.SmallImageList = _mesaApi.ImageManager.GetImageList(ImageSize.Sixteen);
            foreach (MobileSchemaObject typeObj in list)
            {
                SchemaObject schemaObj = (SchemaObject)typeObj;
                // The trimmed type name is both the item's key and its text. The key, read back as
                // item.Name, is what the handlers send to the presenter.
                ListViewItem item = listView.Items.Add(schemaObj.Name.Trim(), schemaObj.Name.Trim(), -1);
                item.Checked = typeObj.Selected;
                // Tag records the state the type was loaded with: 1 for checked, 0 for unchecked.
                typeObj.Tag = item.Checked ? 1 : 0;
                item.ImageIndex = _mesaApi.ImageManager.GetImageIndex(schemaObj.Id, ImageSize.Sixteen);
                item.Tag = typeObj;
            }
            _loading = false;
        }

        public List<SchemaObject> GetSelectedTypes()
        {
            List<SchemaObject> selected = new List<SchemaObject>();
            foreach (ListViewItem item in listView.Items)
            {
                if (item.Checked)
                {
                    MobileSchemaObject so = (MobileSchemaObject)item.Tag;
                    if (so != null)
                        selected.Add(so.SchemaObject);
                }
            }
            return selected;
        }

        #region helper methods
        private ListViewItem GetSelectedItem()
        {
            return listView.SelectedItems.Count > 0
                ? listView.SelectedItems[0]
                : null;
        }

        private int GetSelectedIndex()
        {
            ListViewItem item = GetSelectedItem();
            return item != null ? item.Index : -1;
        }
        #endregion
        #region event handlers
        void OnButtonMoveUp(object sender, EventArgs e)
        {
            int index = GetSelectedIndex();
            // Index 0 (already first) and -1 (nothing selected) leave the list unchanged.
            if (index > 0)
            {
                ListViewItem item = listView.Items[index];
                listView.Items.Remove(item);
                listView.Items.Insert(index - 1, item);

                // The presenter receives the item's new position after the move.
                _presenter.UpdateField(item.Name, item.Checked, index - 1);
            }
            listView.Focus();
        }

        void OnButtonMoveDown(object sender, EventArgs e)
        {
            int index = GetSelectedIndex();
            // Nothing selected, or the last item selected, leaves the list unchanged. With 3
            // items, only indexes 0 and 1 can move down.
            if (index != -1 && (index + 1) < listView.Items.Count)
            {
                ListViewItem item = listView.Items[index];
                item.ImageIndex = listView.Items[index + 1].ImageIndex;
                listView.Items.Remove(item);
                listView.Items.Insert(index + 1, item);

                _presenter.UpdateField(item.Name, item.Checked, index + 1);
            }
            listView.Focus();
        }

        private void CheckCurrentItem(bool bChecked)
        {
            ListViewItem item = GetSelectedItem();
            if (item != null)
            {
                // Setting Checked raises ItemChecked, so the presenter learns of this change
                // through OnItemChecked.
                item.Checked = bChecked;
                listView.Focus();
            }
        }

        void OnButtonShow(object sender, EventArgs e)
        {
            CheckCurrentItem(true);
        }

        void OnButtonHide(object sender, EventArgs e)
        {
            CheckCurrentItem(false);
        }

        void OnItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Checks set by LoadTypeList are ignored. Only clicks in the list and the
            // Select/Deselect buttons reach the presenter.
            if (_loading)
                return;
            ListViewItem item = e.Item;
            _presenter.UpdateField(item.Name, item.Checked, item.Index);
        }
        #endregion
    }
}
