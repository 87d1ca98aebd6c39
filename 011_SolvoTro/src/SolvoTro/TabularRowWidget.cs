/*
 * A row widget that reports right-mouse-down and double-click to the owning tree's Fire methods
 * before the base handling runs. It also lets an optional plug-in, given at construction, paint
 * over the standard row background using the row's bounds, row, style and printing flag.
 */
using System.Drawing;
using System.Windows.Forms;

using Infralution.Controls;
using Infralution.Controls.VirtualTree;

namespace SolvoTro
{
    class TabularRowWidget : RowWidget
    {
        private IRowPaintBackground _paintBackgroundPlugIn;

        public TabularRowWidget(IRowPaintBackground paintBackgroundPlugIn, PanelWidget panelWidget, Row row)
            : base(panelWidget, row)
        {
            _paintBackgroundPlugIn = paintBackgroundPlugIn;
        } // TabularRowWidget

        // overriding this to call FireRightMouseClick on the tree
        public override void OnRightMouseDown(MouseEventArgs e)
        {
            TabularVirtualTree ttree = Tree as TabularVirtualTree;
            if (ttree != null)
            {
                // The tree is notified before base.OnRightMouseDown runs; when the tree is not a
                // TabularVirtualTree only the base handling happens.
                ttree.FireRightMouseClick(Row, e);
            }
            base.OnRightMouseDown(e);
        } // OnRightMouseDown

        // overriding this to call FireRowDoubleClick on the tree
        public override void OnDoubleClick(System.EventArgs e)
        {
            TabularVirtualTree ttree = Tree as TabularVirtualTree;
            if (ttree != null)
            {
                // Same order as the right click: the tree is told first, then the base
                // double-click handling runs.
                ttree.FireRowDoubleClick(Row, e);
            }
            base.OnDoubleClick(e);
        } // OnDoubleClick

        protected override void PaintBackground(Graphics graphics, Style style, bool printing)
        {
            base.PaintBackground(graphics, style, printing);

            // The base background is painted first, so the plug-in draws on top of it; a null
            // plug-in leaves the standard background alone.
            if (_paintBackgroundPlugIn != null)
            {
                _paintBackgroundPlugIn.PaintBackground(graphics, Bounds, Row, style, printing);
            }
        } // PaintBackground
    }
} // namespace SolvoTro
