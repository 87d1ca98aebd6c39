/*
 * Paints a column header's foreground in layers from left to right: a pin icon when the column is
 * pinned and active (on screen only), then the column's own icon, then a sort arrow at the right
 * edge, and finally the caption. Each icon that fits narrows a working copy of the bounds, so the
 * caption is drawn in the space left over. Every icon position and the caption rectangle pass
 * through RtlTranslateRect, so right-to-left layouts are mirrored.
 */
using System.Drawing;
using System.Windows.Forms;

using Infralution.Controls;
using Infralution.Controls.VirtualTree;

namespace SolvoTro
{ 
    public class CustomColumnHeaderWidget : ColumnHeaderWidget
    {
        public CustomColumnHeaderWidget(Widget parentWidget, Column column) : base(parentWidget, column)
        { 
        }

        protected override void PaintForeground(Graphics graphics, Style style, bool printing)
        {
            // Gap between the header edge and the icons; a border width of 1 gives 2 pixels.
            int spacing = style.BorderWidth + 1;
            // Rectangle is a struct, so narrowing rect for each icon leaves Bounds itself
            // unchanged.
            Rectangle rect = Bounds;

            // Draw pinned icon
            if (Column.Pinned && Column.Active && !printing)
            {
                Icon icon = Tree.PinIcon;
                int x = icon.Width + spacing;
                // The pin is skipped unless the icon plus spacing is narrower than the whole
                // header, e.g. a 16-pixel icon with spacing 2 needs a header wider than 18.
                if (x < Bounds.Width)
                {
                    Rectangle iconRect = new Rectangle(rect.X + spacing + 1, rect.Y, icon.Width, icon.Height);
                    // Centres the icon vertically; a 20-pixel header with a 16-pixel icon gives an
                    // offset of 2.
                    iconRect.Y += (rect.Height - icon.Height) / 2;
                    iconRect = RtlTranslateRect(iconRect);

                    DrawingUtilities.DrawIcon(graphics, icon, iconRect.X, iconRect.Y, printing);

                    // indent the string to leave room for icon
                    rect.X += (x + 1);
                    rect.Width -= x;
                }
            }

            // draw custom icon
            Icon customIcon = Column.Icon;
            if (customIcon != null)
            {
                int x = customIcon.Width + spacing;
                // Tested against rect.X, which may already be shifted past the pin, so the custom
                // icon is dropped if it would run past the header's right edge.
                if ((rect.X + x) < Bounds.Right)
                {
                    Rectangle iconRect = new Rectangle(rect.X + spacing, rect.Y, customIcon.Width, customIcon.Height);
                    iconRect.Y += (rect.Height - customIcon.Height) / 2;
                    iconRect = RtlTranslateRect(iconRect);

                    DrawingUtilities.DrawIcon(graphics, customIcon, iconRect.X, iconRect.Y, printing);

                    // indent the string to leave room for icon
                    rect.X += x;
                    rect.Width -= x;
                }
            }


            // Draw sort icon
            if (Column.Active && Tree.SortColumn == Column)
            {
                Icon icon = (Column.SortDirection != System.ComponentModel.ListSortDirection.Ascending) ? Tree.SortDescendingIcon :
                             Tree.SortAscendingIcon;

                Rectangle iconRect = new Rectangle(rect.X, rect.Y, icon.Width, icon.Height);
                iconRect.Y += (rect.Height - icon.Height) / 2;
                // Right-aligns the arrow; a right edge of 200 with spacing 2 and a 16-pixel icon
                // puts it at x 181.
                iconRect.X = rect.Right - spacing - icon.Width - 1;

                // When the arrow would start at or before the caption start, or when printing, the
                // caption keeps its full width.
                if (iconRect.X > rect.X && !printing)
                {
                    iconRect = RtlTranslateRect(iconRect);

                    // 11.1 Sorting Revert
                    TabularVirtualTree ttree = Tree as TabularVirtualTree;
                    // The width reduction below sits outside this check, so the caption leaves the
                    // arrow's gap even when sorting is disabled and no arrow is drawn.
                    if (ttree != null && ttree.DisableSort == false)
                    {
                        DrawingUtilities.DrawIcon(graphics, icon, iconRect.X, iconRect.Y, printing);
                    }
                    // indent the string to leave room for icon
                    rect.Width -= (icon.Width + spacing);
                }
            }

            // Draw caption
            style.DrawString(graphics, Column.Caption, RtlTranslateRect(rect), printing);
        } // PaintForeground
    } // CustomColumnHeaderWidget
} // SolvoTro
