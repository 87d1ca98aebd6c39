using System.Collections.Generic;
using System.Drawing;
using Infralution.Controls;
using Infralution.Controls.VirtualTree;
using Infralution.Controls.VisualStyles;


namespace SolvoTro
{
  /// <summary>
  /// Column header that draws the column icon, a sort arrow and, for secondary sort columns, the
  /// column's position in the sort.
  /// </summary>
  public class VirtualGridHeaderWidget : ColumnHeaderWidget
  {
    /// <summary>
    /// List order is sort priority: entry i is shown as sort position i + 1.
    /// </summary>
    private List<Mesa.TorlaroSortCriteria> _sortCriteria;

    public VirtualGridHeaderWidget(Widget parentWidget, Column column, List<Mesa.TorlaroSortCriteria> sortCriteria)
      : base(parentWidget, column) {
      _sortCriteria = sortCriteria;
    }

    protected override void PaintForeground(Graphics graphics, Style style, bool printing) {
      int border = style.BorderWidth + 1;
      Rectangle rect = Bounds;
      Icon icon = base.Column.Icon;
      if (icon != null) {
        // calculate the end of the icon
        int iconEnd = rect.X + icon.Width + border;
        // The icon is skipped when it would reach the header's right edge.
        if (iconEnd < Bounds.Right) {
          Rectangle iconRect = new Rectangle(rect.X + border, rect.Y, icon.Width, icon.Height);

          // adjust vertical position to center
          iconRect.Y += (rect.Height - icon.Height) / 2;

          // adjust for RTL
          iconRect = RtlTranslateRect(iconRect);

          // Paint the foreground image
          DrawingUtilities.DrawIcon(graphics, icon, iconRect.X, iconRect.Y, printing);
          // Shrink the area so the sort arrow and caption start after the icon.
          rect.X += icon.Width + border;
          rect.Width -= icon.Width + border;
        }
      }

      // Becomes the 1-based position of this column in the sort; stays -1 if no criterion names
      // it.
      int sortOrderIndex = -1;
      for (int i = 0; i < _sortCriteria.Count; i++) {
        if (Column.Name == _sortCriteria[i].SortColumn) {
          sortOrderIndex = i + 1;
          break;
        }
      }

      // draw the sort column indicator if required
      if (Column.Active && sortOrderIndex > 0) {
        icon = (base.Column.SortDirection == System.ComponentModel.ListSortDirection.Ascending)
          ? base.Tree.SortAscendingIcon
          : base.Tree.SortDescendingIcon;
        // The arrow sits 16 px further left than border and 1 px alone would place it, leaving
        // room for the position number, e.g. Right 200, border 2, icon 16: X = 200 - 2 - 16 - 1 -
        // 16 = 165.
        Rectangle sortRect = new Rectangle(rect.X, rect.Y, icon.Width, icon.Height);

        // adjust vertical position to center
        sortRect.Y += (rect.Height - icon.Height) / 2;

        // align to the right with a border
        sortRect.X = rect.Right - border - icon.Width - 1 - 8 - 8;

        // make sure it doesn't overlap the end of the text
        if (sortRect.X > rect.X && !printing) {
          // adjust for RTL
          sortRect = RtlTranslateRect(sortRect);

          // Paint the foreground image
          DrawingUtilities.DrawIcon(graphics, icon, sortRect.X, sortRect.Y, printing);
          rect.Width -= (icon.Width + border);

          // The primary sort column shows only the arrow; positions 2 and up also get a number.
          if ( sortOrderIndex > 1 ) {
            graphics.DrawString(sortOrderIndex.ToString(), style.Font, Brushes.DarkGray, sortRect.X + sortRect.Width, 2);
          }
        }
      }
      // Draw the caption text
      style.DrawString(graphics, Column.Caption, RtlTranslateRect(rect), printing);
    }
  }

}
