// Stand-in for Infralution VirtualTree (Row, RowSelectionList), written from the product's callers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Infralution.Controls.VirtualTree
{
    /// <summary>
    /// One node of the tree. Child rows are made on demand, by index, from the list that
    /// GetChildren hands back, so a long list is only read where it is shown.
    /// </summary>
    public class Row
    {
        private readonly VirtualTree _tree;
        private IList _childItems;
        private bool _childrenLoaded;
        private Dictionary<int, Row> _children = new Dictionary<int, Row>();
        private bool _expanded;
        internal RowChildPolicy? Policy;

        /// <summary>The expanded child rows by child index, in order.</summary>
        internal SortedList<int, Row> ExpandedChildren = new SortedList<int, Row>();

        internal Row(VirtualTree tree, Row parentRow, object item, int childIndex)
        {
            _tree = tree;
            ParentRow = parentRow;
            Item = item;
            ChildIndex = childIndex;
            Level = parentRow == null ? 0 : parentRow.Level + 1;
            _expanded = parentRow == null;
        }

        public object Item { get; private set; }

        public Row ParentRow { get; private set; }

        internal int ChildIndex { get; private set; }

        internal int Level { get; private set; }

        /// <summary>Position of the row in the expanded tree; the root row is 0.</summary>
        public int RowIndex
        {
            get
            {
                if (ParentRow == null)
                    return 0;
                int index = ParentRow.RowIndex + 1 + ChildIndex;
                foreach (KeyValuePair<int, Row> pair in ParentRow.ExpandedChildren)
                {
                    if (pair.Key >= ChildIndex)
                        break;
                    index += pair.Value.VisibleDescendantCount;
                }
                return index;
            }
        }

        public bool Selected
        {
            get { return _tree.SelectedRows.Contains(this); }
            set { _tree.SetRowSelected(this, value); }
        }

        /// <summary>True when every parent row is expanded (and the root row, if this is it, is shown).</summary>
        public bool Visible
        {
            get
            {
                for (Row parent = ParentRow; parent != null; parent = parent.ParentRow)
                {
                    if (!parent.Expanded)
                        return false;
                }
                return ParentRow != null || _tree.ShowRootRow;
            }
        }

        public bool Expanded
        {
            get { return _expanded; }
        }

        public void Expand()
        {
            if (_expanded || !HasChildren)
                return;
            _expanded = true;
            ParentRow.ExpandedChildren[ChildIndex] = this;
            _tree.RowsChanged();
        }

        internal void Collapse()
        {
            if (!_expanded || ParentRow == null)
                return;
            _expanded = false;
            ParentRow.ExpandedChildren.Remove(ChildIndex);
            _tree.RowsChanged();
        }

        internal IList ChildItems
        {
            get
            {
                if (!_childrenLoaded)
                {
                    _childrenLoaded = true;
                    _childItems = _tree.GetChildItems(this);
                }
                return _childItems;
            }
        }

        internal int ChildCount
        {
            get
            {
                if (ParentRow != null && _tree.GetChildPolicyFor(this) == RowChildPolicy.NoChildren)
                    return 0;
                IList items = ChildItems;
                return items == null ? 0 : items.Count;
            }
        }

        internal bool HasChildren
        {
            get { return ChildCount > 0; }
        }

        internal Row GetChild(int index)
        {
            Row row;
            if (!_children.TryGetValue(index, out row))
            {
                row = new Row(_tree, this, ChildItems[index], index);
                _children[index] = row;
            }
            return row;
        }

        internal int VisibleDescendantCount
        {
            get
            {
                if (!_expanded)
                    return 0;
                int count = ChildCount;
                foreach (Row row in ExpandedChildren.Values)
                    count += row.VisibleDescendantCount;
                return count;
            }
        }

        /// <summary>The shown descendant at the offset (0 = first child), or null past the end.</summary>
        internal Row FindVisible(int offset)
        {
            int next = 0;
            foreach (KeyValuePair<int, Row> pair in ExpandedChildren)
            {
                int gap = pair.Key - next;
                if (offset < gap)
                    return GetChild(next + offset);
                offset -= gap;
                if (offset == 0)
                    return pair.Value;
                offset--;
                int descendants = pair.Value.VisibleDescendantCount;
                if (offset < descendants)
                    return pair.Value.FindVisible(offset);
                offset -= descendants;
                next = pair.Key + 1;
            }
            int index = next + offset;
            return index < ChildCount ? GetChild(index) : null;
        }

        /// <summary>
        /// Asks for the children again; rows whose items are still there stay expanded.
        /// </summary>
        internal void Reload()
        {
            List<Row> expanded = ExpandedChildren.Values.ToList();
            _childrenLoaded = false;
            _children = new Dictionary<int, Row>();
            ExpandedChildren = new SortedList<int, Row>();
            Policy = null;
            IList items = ChildItems;
            foreach (Row old in expanded)
            {
                int index = items == null ? -1 : items.IndexOf(old.Item);
                if (index < 0)
                    continue;
                Row row = GetChild(index);
                row._expanded = true;
                row.ExpandedChildren = old.ExpandedChildren;
                ExpandedChildren[index] = row;
                row.Reload();
            }
        }

        /// <summary>The items from the root down to this row, to find it again after a reload.</summary>
        internal List<object> Path
        {
            get
            {
                List<object> path = new List<object>();
                for (Row row = this; row.ParentRow != null; row = row.ParentRow)
                    path.Insert(0, row.Item);
                return path;
            }
        }

        internal Row FindPath(List<object> path)
        {
            Row row = this;
            foreach (object item in path)
            {
                IList items = row.ChildItems;
                int index = items == null ? -1 : items.IndexOf(item);
                if (index < 0)
                    return null;
                row = row.GetChild(index);
            }
            return row;
        }
    }

    public class RowSelectionList
    {
        private readonly VirtualTree _tree;
        internal List<Row> Rows = new List<Row>();

        internal RowSelectionList(VirtualTree tree)
        {
            _tree = tree;
        }

        public int Count
        {
            get { return Rows.Count; }
        }

        public Row this[int index]
        {
            get { return Rows[index]; }
        }

        public void Clear()
        {
            _tree.SetSelection(new List<Row>(), null);
        }

        internal bool Contains(Row row)
        {
            return Rows.Contains(row);
        }
    }
}
