/*
 * Carries a node to GetChildPolicy handlers and returns their answer. ChildPolicy starts as Normal
 * and is the only settable member; DrawElement reads it after the event to decide whether to
 * expand the node.
 */
using System;

namespace SolvoTro
{
    public class OrgChartGetChildPolicyEventArgs : System.EventArgs
    {
        public OrgChartGetChildPolicyEventArgs( HierarchyNode node )
        { 
            m_node = node;
            m_childPolicy = OrgChartChildPolicy.Normal;
        }

        // Public properties
        //
        private OrgChartChildPolicy m_childPolicy;
        public OrgChartChildPolicy ChildPolicy
        {
            get { return m_childPolicy; }
            set { m_childPolicy = value; }
        }

        private HierarchyNode m_node;
        public HierarchyNode Node
        {
            get { return m_node; }
        }
    }
}
