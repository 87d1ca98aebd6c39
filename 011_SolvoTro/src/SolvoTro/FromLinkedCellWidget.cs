/*
 * Paints a cell whose value is a LinkedFromValue: its icon, if it has one, at the cell's top-left
 * corner, then the value's text in the remaining width. A cell holding any other value or null
 * paints no foreground.
 */
using System.Drawing;

using Infralution.Controls;
using Infralution.Controls.VirtualTree;

namespace SolvoTro
{
    class FromLinkedCellWidget : CellWidget
    {
        public FromLinkedCellWidget(RowWidget rowWidget, Column column)
            : base(rowWidget, column)
        {
        } // ctor

        protected override void PaintForeground(Graphics graphics, Style style, bool printing)
        {
            Rectangle rect = Bounds;

            LinkedFromValue linkValue = CellData.Value as LinkedFromValue;
            if (linkValue != null)
            {
                if (linkValue.Icon != null)
                {
                    DrawingUtilities.DrawIcon(graphics, linkValue.Icon, rect.X, rect.Y, printing);
                    // The text start moves right by the icon width and the width shrinks by the
                    // same amount, so the text still ends at the cell's right edge.
                    rect.X = rect.X + linkValue.Icon.Width;
                    rect.Width = rect.Width - linkValue.Icon.Width;
                }

                PaintText(graphics, rect, style, linkValue.ToString(), printing);
            }
        } // PaintForeground
    } // class FromLinkedCellWidget
} // namespace 
