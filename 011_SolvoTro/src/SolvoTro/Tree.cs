using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Mesa;
using MesaUtilities;

namespace SolvoTro
{
    //
    // Summary:
    //     HierarchyNode represents a single node in the Hierarchy graph. Knows how to
    //     render itself and its children.
    public class HierarchyNode
    {
        private int _nestLevel;
        private Guid _objectID;
        private Guid _parentID;
        private string _name = string.Empty;
        private bool _hasChildren = false;
        private bool _expanded = false;
        private int _error = -1;

        // These are calculated as we walk the tree
        private HierarchyNode _parent = null;
        private int _domainWidth;
        private int _domainOffset;
        private IList _children;
        private Rectangle _clientRect;
        private Rectangle _expandRect;

        //
        // Summary:
        //     Constructor that reads the node from a data row
        //
        // Parameters:
        //   dataRow:
        //     Source data
        public HierarchyNode(DataRow dataRow)
        {
            // Without a nestlevel column the level stays 0.
            if (dataRow.Table.Columns.Contains("nestlevel"))
            {
                _nestLevel = MesaUtilsBase.ParseInteger(
                    dataRow["nestlevel"], -1);
            }
            Initialize(dataRow);
        }

        //
        // Summary:
        //     Overloaded constructor that allows the caller to override the nest level of the new node.
        //
        // Parameters:
        //   level:
        //     Override value for nest level.
        //
        //   dataRow:
        //     Source data
        public HierarchyNode(int level, DataRow dataRow)
        {
            this._nestLevel = level;
            Initialize(dataRow);
        }

        //
        // Summary:
        //     Common initializer
        //
        // Parameters:
        //   dataRow:
        //     DR that is the source for this node's setup
        private void Initialize(DataRow dataRow)
        {
            _objectID = MesaUtilsBase.ParseGuid(dataRow["objectid"]);
            _parentID = MesaUtilsBase.ParseGuid(dataRow["parentid"]);
            _name = MesaUtilsBase.ParseString(dataRow["name"]);

            int count = MesaUtilsBase.ParseInteger(
                dataRow["childrencount"], -1);
            // Zero or negative counts leave HasChildren false. It comes from the row, not from
            // Children, so the expander can show before any children are loaded.
            if (count > 0)
            {
                _hasChildren = true;
            }
            _error = MesaUtilsBase.ParseInteger(
                dataRow["error"], -1);
        }

        //
        // Summary:
        //     Basic equality comparer
        //
        // Parameters:
        //   p:
        //     Object to compare.
        public bool Equals(HierarchyNode p)
        {
            if (p == null)
            {
                return false;
            }
            // Identity is ObjectID only, matching GetHashCode, so nodes built from different rows
            // for the same object compare equal.
            return (p.ObjectID == ObjectID);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            HierarchyNode objEntry = obj as HierarchyNode;
            if (objEntry == null)
            {
                return false;
            }
            return ObjectID == objEntry.ObjectID;
        }

        public override int GetHashCode()
        {
            return ObjectID.GetHashCode();
        }

        public override string ToString()
        {
            return _name;
        }

        //
        // Summary:
        //     Read only nest level for this object
        public int Level
        {
            get { return _nestLevel; }
        }

        //
        // Summary:
        //     Read only Object ID
        public Guid ObjectID
        {
            get { return _objectID; }
        }

        //
        // Summary:
        //     Read only Parent ID
        public Guid ParentID
        {
            get { return _parentID; }
        }

        public int Error
        {
            get { return _error; }
        }

        //
        // Summary:
        //     This object's parent, if any.
        public HierarchyNode Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        //
        // Summary:
        //     Horizontal offset of the starting domain
        public int DomainOffset
        {
            get { return _domainOffset; }
            set { _domainOffset = value; }
        }

        //
        // Summary:
        //     Current domain width of the control/child
        public int DomainWidth
        {
            get { return _domainWidth; }
            set { _domainWidth = value; }
        }

        //
        // Summary:
        //     A collection, if any, of HierarchyNodes
        public IList Children
        {
            get { return _children; }
            set { _children = value; }
        }

        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; }
        }

        public bool HasChildren
        {
            get { return _hasChildren; }
        }

        //
        // Summary:
        //     Just a convenience property
        public int ChildCount
        {

            get
            {
                // A null Children list counts as 0, independent of HasChildren.
                return _children == null ? 0 : _children.Count;
            }
        }


        //
        // Summary:
        //     Layout rectangle for this instance
        public Rectangle ClientRect
        {
            get { return _clientRect; }
        }

        //
        // Summary:
        //     Just the expander box.
        public Rectangle ExpandRect
        {
            get { return _expandRect; }
        }

        public void CalcLayout2(int pos)
        {
            _clientRect.Width = 150;
            _clientRect.Height = 25;

            int xpos = 0;

            if (Parent != null)
            {
                // Width of the whole sibling row. For 3 children it is 150*3 + 20*2 = 490, centred
                // under the parent's midpoint. Parent.ClientRect is read, so the parent must be
                // laid out first.
                int width = (_clientRect.Width * Parent.ChildCount) + (20 * (Parent.ChildCount - 1));
                xpos = (Parent.ClientRect.X + (Parent.ClientRect.Width / 2)) - (width / 2);
                // With the parent at X 400, the centre is 475 and the row starts at 230, so pos 1
                // lands at 400.
                xpos = xpos + (pos * (_clientRect.Width + 20));
            }
            else
            {
                // A root is centred in the DomainWidth the caller assigned.
                xpos = (DomainWidth - _clientRect.Width) / 2;
            }
            // Clamped so a wide sibling row never starts left of the control edge.
            _clientRect.X = Math.Max(0, xpos);

            // Rows are 25 high with 20 above each: level 0 sits at Y 20, level 1 at 65 and level 2
            // at 110.
            _clientRect.Y = 20 * (Level + 1) + (Level * _clientRect.Height);

            // The 9x9 expander sits left of the box with a 4 pixel gap and is
            // centred vertically at Y+8. It never overlaps ClientRect.
            _expandRect = new Rectangle(ClientRect.X - 13, ClientRect.Y +
                ((ClientRect.Height - 9) / 2), 9, 9);
        }

        public void CalcLayout(int pos)
        {
            _clientRect.Width = 150;
            _clientRect.Height = 25;

            int xpos = 0;

            if (Parent != null)
            {
                // Splits the parent's domain evenly among its children with integer division, so
                // 1000 across 3 children gives 333 each and 1 pixel stays unused.
                // Parent.ChildCount must be non-zero, and the parent must be laid out first
                // because its DomainWidth and DomainOffset are read here.
                DomainWidth = Parent.DomainWidth / Parent.ChildCount;
                DomainOffset = Parent.DomainOffset + (pos * DomainWidth);
                xpos = Parent.DomainOffset + (pos * (_clientRect.Width + 20));
            }
            // Takes the larger of the packed position (170 per sibling: a 150 box plus a 20 gap)
            // and the position centred in the domain. With a parent domain of 900 at 0 and 3
            // children, child 2 gets max(340, 600+75) = 675. With a domain of 300 it gets max(340,
            // 200-25) = 340, so narrow domains never overlap.
            _clientRect.X = Math.Max(xpos, DomainOffset + ((DomainWidth -
                _clientRect.Width) / 2));
            _clientRect.Y = 20 * (Level + 1) + (Level * _clientRect.Height);

            _expandRect = new Rectangle(ClientRect.X - 13, ClientRect.Y +
                ((ClientRect.Height - 9) / 2), 9, 9);
        }

        public bool DidClick(HierarchyClickEventArgs e)
        {
            // Process the expander box first
            if (_expandRect.Contains(e.Point))
            {
                // An expander hit on a node without children falls through to the box test, which
                // misses because the expander lies outside ClientRect.
                if (HasChildren)
                {
                    e.HitResult = HierarchyHitResult.ExpandCollapse;
                    // Expanded is flipped inside the hit test, so every call made for one click
                    // toggles it again.
                    Expanded = !Expanded;

                    return true;
                }
            }

            // Test for bounds op the client rect (for main box interaction)
            if (_clientRect.Contains(e.Point))
            {
                e.HitResult = HierarchyHitResult.Box;
                return true;
            }
            return false;
        }

        public bool DidMove(HierarchyMouseMovedEventArgs e)
        {
            // Test for bounds op the client rect (for main box interaction)
            if (_clientRect.Contains(e.Point))
            {
                // Only the box is reported on mouse move; the expander is not hit-tested here.
                e.HitResult = HierarchyHitResult.Box;
                return true;
            }
            return false;
        }
    }

    public class HierarchyClickEventArgs
    {
        public Point _pt;
        /// <summary>
        /// HitResult keeps the enum's default until a hit test assigns it.
        /// </summary>
        public HierarchyHitResult _hitResult;

        // Summary:
        //     Overloaded constructor that allows for an initial point to be set
        public HierarchyClickEventArgs(Point pt)
        {
            _pt = pt;
        }

        //
        // Summary:
        //     Point from mouse event.
        public Point Point
        {
            get { return _pt; }
        }

        //
        // Summary:
        //     Part of mouse routine in which the hit test places the result
        public HierarchyHitResult HitResult
        {
            get { return _hitResult; }
            set { _hitResult = value; }
        }
    }

    public class HierarchyMouseMovedEventArgs
    {
        public Point _pt;
        public HierarchyHitResult _hitResult;

        // Summary:
        //     Overloaded constructor that allows for an initial point to be set
        public HierarchyMouseMovedEventArgs(Point pt)
        {
            _pt = pt;
        }

        //
        // Summary:
        //     Point from mouse event.
        public Point Point
        {
            get { return _pt; }
        }

        //
        // Summary:
        //     Part of mouse routine in which the hit test places the result
        public HierarchyHitResult HitResult
        {
            get { return _hitResult; }
            set { _hitResult = value; }
        }
    }
}
