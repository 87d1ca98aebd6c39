/*
 * Paints a cell holding a SchemaRelationship as that relationship's ToString text across the full
 * cell bounds. The as-cast yields null for null or any other value type, and then the foreground
 * is left blank.
 */
using System.Drawing;

using Infralution.Controls;
using Infralution.Controls.VirtualTree;

using MesaUtilities;

namespace SolvoTro
{
    class RelationshipCellWidget : CellWidget
    {
        public RelationshipCellWidget(RowWidget rowWidget, Column column)
            : base(rowWidget, column)
        {
        } // ctor

        protected override void PaintForeground(Graphics graphics, Style style, bool printing)
        {
            Rectangle rect = Bounds;

            SchemaRelationship relationship = CellData.Value as SchemaRelationship;
            if (relationship != null)
                PaintText(graphics, rect, style, relationship.ToString(), printing);
        }
    } // class RelationshipCellWidget
} // namespace SolvoTro
