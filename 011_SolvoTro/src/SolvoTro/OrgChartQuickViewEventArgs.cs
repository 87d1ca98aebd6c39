/*
 * Passes the clicked node to QuickView handlers; OrgChartView reads its ObjectID and ClientRect to
 * place the popup.
 */
using System;

namespace SolvoTro
{
    public class OrgChartQuickViewEventArgs : System.EventArgs
    {
        public OrgChartQuickViewEventArgs(HierarchyNode sender)
        { 
            _sender = sender;
        }

        // Public properties
        //
        private HierarchyNode _sender;
        public HierarchyNode Sender
        {
            get { return _sender; }
        }
    }
}
