// Stand-in for the Infragistics WinForms controls, written from the callers in 002, 011 and 012:
// Infragistics.Win.UltraWinListView over a WinForms ListView; items carry a Value and an image.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinListView
{
    /// <summary>
    /// Mirrors UltraListView on a WinForms ListView: each UltraListViewItem wraps a ListViewItem
    /// whose Tag points back to it, so the collections and events turn WinForms items back into
    /// Ultra items, and only the Details and List views exist.
    /// </summary>
    public enum UltraListViewStyle { Details, List }
    public enum SelectionType { Default, Single }

    public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);
    public delegate void ItemDoubleClickEventHandler(object sender, ItemDoubleClickEventArgs e);

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public ItemSelectionChangedEventArgs(UltraListViewItem[] selectedItems) { SelectedItems = selectedItems; }
        public UltraListViewItem[] SelectedItems { get; }
    }

    public class ItemDoubleClickEventArgs : EventArgs
    {
        public ItemDoubleClickEventArgs(UltraListViewItem item) { Item = item; }
        public UltraListViewItem Item { get; }
    }

    /// <summary>An item that can be found by its key in its collection.</summary>
    public abstract class KeyedSubObjectBase
    {
        public string Key { get; set; }
    }

    /// <summary>An item: its Value is shown by its text (ToString) unless Text is set.</summary>
    public class UltraListViewItem : KeyedSubObjectBase
    {
        private object value;
        private Appearance appearance;

        public UltraListViewItem() { Item = new ListViewItem { Tag = this }; }

        internal ListViewItem Item { get; }
        internal UltraListView Owner { get; set; }

        public object Value { get => value; set { this.value = value; Item.Text = Text; } }
        private string Text => value?.ToString() ?? string.Empty;
        public Appearance Appearance
        {
            get
            {
                if (appearance == null) { appearance = new Appearance(); appearance.Changed += (s, e) => Owner?.ApplyImage(this); }
                return appearance;
            }
            set { appearance = value; Owner?.ApplyImage(this); }
        }
        internal bool HasAppearance => appearance != null;

        public void Activate()
        {
            Item.Focused = true;
            Item.EnsureVisible();
        }
    }

    public class UltraListViewItemsCollection : IEnumerable<UltraListViewItem>, IEnumerable
    {
        private readonly UltraListView owner;
        internal UltraListViewItemsCollection(UltraListView owner) { this.owner = owner; }
        private ListView.ListViewItemCollection Items => owner.BaseItems;

        public int Count => Items.Count;
        public UltraListViewItem this[int index] => (UltraListViewItem)Items[index].Tag;

        public UltraListViewItem Add(UltraListViewItem item)
        {
            item.Owner = owner;
            Items.Add(item.Item);
            owner.ApplyImage(item);
            return item;
        }
        public UltraListViewItem Add(string key, object value) => Add(new UltraListViewItem { Key = key, Value = value });
        public void AddRange(UltraListViewItem[] items)
        {
            owner.BeginUpdate();
            foreach (var i in items) Add(i);
            owner.EndUpdate();
        }
        public void Clear() => Items.Clear();
        public IEnumerator<UltraListViewItem> GetEnumerator() { foreach (ListViewItem i in Items) yield return (UltraListViewItem)i.Tag; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class UltraListViewSelectedItemsCollection : IEnumerable<UltraListViewItem>, IEnumerable
    {
        private readonly UltraListView owner;
        internal UltraListViewSelectedItemsCollection(UltraListView owner) { this.owner = owner; }
        public int Count => owner.BaseSelectedItems.Count;
        public UltraListViewItem this[int index] => (UltraListViewItem)owner.BaseSelectedItems[index].Tag;
        public void Add(UltraListViewItem item) { item.Item.Selected = true; item.Item.Focused = true; }
        public void Clear() { foreach (ListViewItem i in new ArrayList(owner.BaseSelectedItems)) i.Selected = false; }
        public IEnumerator<UltraListViewItem> GetEnumerator() { foreach (ListViewItem i in owner.BaseSelectedItems) yield return (UltraListViewItem)i.Tag; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class UltraListViewItemSettings
    {
        private readonly UltraListView owner;
        private SelectionType selectionType;
        internal UltraListViewItemSettings(UltraListView owner) { this.owner = owner; }
        public DefaultableBoolean AllowEdit { get => owner.LabelEdit ? DefaultableBoolean.True : DefaultableBoolean.False; set => owner.LabelEdit = value == DefaultableBoolean.True; }
        public SelectionType SelectionType { get => selectionType; set { selectionType = value; owner.MultiSelect = value == SelectionType.Default; } }
    }

    public class UltraListViewDetailsSettings
    {
        private readonly UltraListView owner;
        internal UltraListViewDetailsSettings(UltraListView owner) { this.owner = owner; }
        public bool FullRowSelect { get => owner.FullRowSelect; set => owner.FullRowSelect = value; }
        public bool AllowColumnMoving { get => owner.AllowColumnReorder; set => owner.AllowColumnReorder = value; }
        /// <summary>
        /// These two are stored only, so columns can always be resized and no sort indicator is
        /// drawn, whereas Infragistics uses them to allow column sizing and to show sort
        /// indicators.
        /// </summary>
        public bool AllowColumnSizing { get; set; } = true;
        public bool ColumnsShowSortIndicators { get; set; }
    }

    public class UltraListViewListSettings
    {
        private readonly UltraListView owner;
        internal UltraListViewListSettings(UltraListView owner) { this.owner = owner; }
        public bool MultiColumn { get; set; } = true;
        public Size ImageSize { get; set; }
        public ImageList ImageList { get => owner.SmallImageList; set => owner.SmallImageList = value; }
    }

    /// <summary>The list view: selection changes raise ItemSelectionChanged, a double click on an item ItemDoubleClick.</summary>
    public class UltraListView : ListView, ISupportInitialize
    {
        private readonly ColumnHeader mainColumn = new ColumnHeader();
        private UltraListViewStyle view;
        private ImageList ownImages;

        public UltraListView()
        {
            Items = new UltraListViewItemsCollection(this);
            SelectedItems = new UltraListViewSelectedItemsCollection(this);
            ItemSettings = new UltraListViewItemSettings(this);
            ViewSettingsDetails = new UltraListViewDetailsSettings(this);
            ViewSettingsList = new UltraListViewListSettings(this);
            // Details view here has one column with its header hidden, stretched to the width by
            // OnResize, so the column headers and sub-item columns that Infragistics shows in
            // Details view never appear.
            Columns.Add(mainColumn);
            HeaderStyle = ColumnHeaderStyle.None;
            HideSelection = false;
            View = UltraListViewStyle.Details;
        }

        internal ListViewItemCollection BaseItems => base.Items;
        internal SelectedListViewItemCollection BaseSelectedItems => base.SelectedItems;

        public new UltraListViewItemsCollection Items { get; }
        public new UltraListViewSelectedItemsCollection SelectedItems { get; }
        public UltraListViewItemSettings ItemSettings { get; }
        public UltraListViewDetailsSettings ViewSettingsDetails { get; }
        public UltraListViewListSettings ViewSettingsList { get; }
        public new event ItemSelectionChangedEventHandler ItemSelectionChanged;
        public event ItemDoubleClickEventHandler ItemDoubleClick;

        public new UltraListViewStyle View
        {
            get => view;
            set
            {
                view = value;
                base.View = value == UltraListViewStyle.Details ? System.Windows.Forms.View.Details : System.Windows.Forms.View.List;
            }
        }

        /// <summary>Shows the item's appearance image: an index or key into the image list, or an image of its own.</summary>
        internal void ApplyImage(UltraListViewItem item)
        {
            if (!item.HasAppearance) return;
            object image = item.Appearance.Image;
            if (image is int index) item.Item.ImageIndex = index;
            else if (image is string key) item.Item.ImageKey = key;
            else if (image is Image img)
            {
                // An Image object is shown only while the stub's own image list is in use; if a
                // caller has set SmallImageList, the image is dropped, whereas Infragistics draws
                // an appearance image whatever image list is set.
                if (SmallImageList == null || SmallImageList == ownImages)
                {
                    if (ownImages == null) ownImages = new ImageList { ColorDepth = ColorDepth.Depth32Bit, ImageSize = new Size(16, 16) };
                    SmallImageList = ownImages;
                    ownImages.Images.Add(img);
                    item.Item.ImageIndex = ownImages.Images.Count - 1;
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            mainColumn.Width = Math.Max(20, ClientSize.Width - 4);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            var selected = new List<UltraListViewItem>(SelectedItems);
            ItemSelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(selected.ToArray()));
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            ListViewItem hit = GetItemAt(e.X, e.Y);
            if (hit?.Tag is UltraListViewItem item) ItemDoubleClick?.Invoke(this, new ItemDoubleClickEventArgs(item));
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
