// Stand-in for Infralution VirtualTree (Column, the tree's column list), written from the product's callers.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

namespace Infralution.Controls.VirtualTree
{
    public class Column
    {
        private string _caption;
        private int _width = 100;
        private bool _visible = true;
        private Icon _icon;

        public Column()
        {
            Sortable = true;
            Movable = true;
            Resizable = true;
            Selectable = true;
        }

        internal VirtualTree Tree { get; set; }

        public string Name { get; set; }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; Changed(); }
        }

        public int Width
        {
            get { return _width; }
            set
            {
                if (_width == value)
                    return;
                _width = value;
                Changed();
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; Changed(); }
        }

        public Icon Icon
        {
            get { return _icon; }
            set { _icon = value; Changed(); }
        }

        /// <summary>True while the column is shown in a tree.</summary>
        public bool Active
        {
            get { return Tree != null && Visible; }
        }

        public bool Sortable { get; set; }
        public bool Movable { get; set; }
        public bool Resizable { get; set; }
        public bool Selectable { get; set; }
        /// <summary>
        /// Pinned is only stored here: the stub's tree lays every shown column out in list order
        /// and scrolls them all alike, whereas VirtualTree keeps pinned columns in place while the
        /// others scroll.
        /// </summary>
        public bool Pinned { get; set; }
        public ColumnAutoSizePolicy AutoSizePolicy { get; set; }
        public ListSortDirection SortDirection { get; set; }

        private void Changed()
        {
            if (Tree != null)
                Tree.Columns.RaiseListChanged(ListChangedType.ItemChanged, Tree.Columns.IndexOf(this), -1);
        }
    }

    /// <summary>The tree's columns, in display order; every change is reported to the tree.</summary>
    public class ColumnList : Collection<Column>
    {
        private readonly VirtualTree _tree;

        internal ColumnList(VirtualTree tree)
        {
            _tree = tree;
        }

        protected override void InsertItem(int index, Column item)
        {
            base.InsertItem(index, item);
            item.Tree = _tree;
            RaiseListChanged(ListChangedType.ItemAdded, index, -1);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Tree = null;
            base.RemoveItem(index);
            RaiseListChanged(ListChangedType.ItemDeleted, index, -1);
        }

        protected override void SetItem(int index, Column item)
        {
            this[index].Tree = null;
            base.SetItem(index, item);
            item.Tree = _tree;
            RaiseListChanged(ListChangedType.ItemChanged, index, -1);
        }

        protected override void ClearItems()
        {
            foreach (Column column in this)
                column.Tree = null;
            base.ClearItems();
            RaiseListChanged(ListChangedType.Reset, -1, -1);
        }

        internal void Move(int oldIndex, int newIndex)
        {
            Column column = this[oldIndex];
            Items.RemoveAt(oldIndex);
            Items.Insert(newIndex, column);
            RaiseListChanged(ListChangedType.ItemMoved, newIndex, oldIndex);
        }

        internal void RaiseListChanged(ListChangedType type, int newIndex, int oldIndex)
        {
            _tree.ColumnListChanged(this, new ListChangedEventArgs(type, newIndex, oldIndex));
        }
    }
}
