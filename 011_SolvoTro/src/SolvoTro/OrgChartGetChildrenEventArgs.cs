/*
 * Carries a node to GetChildren handlers, which set Children. It stays null unless a handler sets
 * it, and OrgChartCtrl assigns whatever it holds to the node's Children.
 */
using System;
using System.Collections;

namespace SolvoTro
{
    public class OrgChartGetChildrenEventArgs : System.EventArgs
    {
        public OrgChartGetChildrenEventArgs( HierarchyNode node )
        { 
            m_node = node;
        }

        // Public properties
        //
        private IList m_children;
        public IList Children
        {
            get { return m_children; }
            set { m_children = value; }
        }

        private HierarchyNode m_node;
        public HierarchyNode Node
        {
            get { return m_node; }
        }
    }
}
