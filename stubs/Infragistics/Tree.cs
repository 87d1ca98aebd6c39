// Stand-in for the Infragistics WinForms controls, written from the callers in 002, 011 and 012:
// Infragistics.Win.UltraWinTree, a TreeView whose nodes are found by key and carry a three-state check.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// Imitates a keyed tree with a three-state check on top of the WinForms TreeView. Node
    /// collections wrap the base TreeNodeCollection so nodes can be looked up by key. Checks made
    /// by the user or in code, through OnAfterCheck or CheckedState, all end in the one AfterCheck
    /// event.
    /// </summary>
    public enum NodeStyle { Default, CheckBox }
    public enum SelectType { Default, None }
    public enum SortType { Default, Ascending }
    public enum ScrollBounds { ScrollToLastItem, ScrollToFill }

    public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node) { TreeNode = node; }
        public UltraTreeNode TreeNode { get; }
    }

    /// <summary>Settings for the tree's nodes.</summary>
    public class Override
    {
        public NodeStyle NodeStyle { get; set; }
        public SelectType SelectionType { get; set; }
        public SortType Sort { get; set; }
        public int NodeSpacingAfter { get; set; }
        public int NodeSpacingBefore { get; set; }
    }

    /// <summary>A node found by its key; CheckedState also holds Indeterminate.</summary>
    public class UltraTreeNode : TreeNode
    {
        private CheckState checkedState;

        public UltraTreeNode(string key)
        {
            Nodes = new TreeNodesCollection(base.Nodes);
            Name = key ?? string.Empty;
        }

        public string Key => Name;
        public new TreeNodesCollection Nodes { get; }
        public new UltraTreeNode Parent => base.Parent as UltraTreeNode;
        internal UltraTree Control => TreeView as UltraTree;

        public CheckState CheckedState
        {
            get => checkedState;
            set
            {
                if (checkedState == value) return;
                checkedState = value;
                bool check = value == CheckState.Checked;
                if (Checked != check) Checked = check;
                else Control?.RaiseAfterCheck(this);
            }
        }

        internal void SyncFromCheckBox() { if (Checked != (checkedState == CheckState.Checked)) checkedState = Checked ? CheckState.Checked : CheckState.Unchecked; }
    }

    /// <summary>The child nodes of a tree or node, found by key or index.</summary>
    public class TreeNodesCollection : IEnumerable<UltraTreeNode>, IEnumerable
    {
        private readonly TreeNodeCollection nodes;
        internal TreeNodesCollection(TreeNodeCollection nodes) { this.nodes = nodes; }

        public int Count => nodes.Count;
        public UltraTreeNode this[int index] => (UltraTreeNode)nodes[index];
        public UltraTreeNode this[string key] => Find(key) ?? throw new ArgumentException("No node with key " + key);
        public bool Exists(string key) => Find(key) != null;
        private UltraTreeNode Find(string key)
        {
            foreach (TreeNode n in nodes) if (n.Name == key) return (UltraTreeNode)n;
            return null;
        }

        public UltraTreeNode Add(UltraTreeNode node) { nodes.Add(node); return node; }
        public void Insert(int index, UltraTreeNode node) => nodes.Insert(index, node);
        public void Remove(UltraTreeNode node) => nodes.Remove(node);
        public void RemoveAt(int index) => nodes.RemoveAt(index);
        public void Clear() => nodes.Clear();
        public IEnumerator<UltraTreeNode> GetEnumerator() { foreach (TreeNode n in nodes) yield return (UltraTreeNode)n; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The tree control: checking a node (by the user or in code) raises AfterCheck.</summary>
    public class UltraTree : TreeView, ISupportInitialize
    {
        private Override treeOverride = new Override();

        public UltraTree() { Nodes = new TreeNodesCollection(base.Nodes); }

        public new TreeNodesCollection Nodes { get; }
        public new event AfterNodeChangedEventHandler AfterCheck;
        public ScrollBounds ScrollBounds { get; set; }
        public Color NodeConnectorColor { get => LineColor; set => LineColor = value; }
        public Color ImageTransparentColor { get; set; }

        public Override Override
        {
            get => treeOverride;
            // Only assigning a whole Override applies NodeStyle and Sort in this stub, so setting
            // them on the existing Override object changes nothing. In Infragistics, such changes
            // take effect on the tree.
            set
            {
                treeOverride = value ?? new Override();
                CheckBoxes = treeOverride.NodeStyle == NodeStyle.CheckBox;
                Sorted = treeOverride.Sort == SortType.Ascending;
            }
        }

        internal void RaiseAfterCheck(UltraTreeNode node) => AfterCheck?.Invoke(this, new NodeEventArgs(node));

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            if (e.Node is UltraTreeNode node)
            {
                node.SyncFromCheckBox();
                RaiseAfterCheck(node);
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);
            if (treeOverride.SelectionType == SelectType.None && e.Action != TreeViewAction.Unknown) e.Cancel = true;
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}
