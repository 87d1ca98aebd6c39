/*
 * Draws a gray bracket at the left edge of rows that belong to a subgroup, so the rows of one
 * group look joined. The groupmarker value picks the piece: 0 is the start (a vertical line with a
 * top tick), 1 is the end (a vertical line with a bottom tick), and -1 is a plain vertical line.
 * PaintBackground stores the row rectangle in _bounds before calling a draw helper, and the
 * helpers read geometry only from that field.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using Infralution.Controls.VirtualTree;

namespace SolvoTro
{
    internal class WorkbenchRowPaintBackgnd : IRowPaintBackground
    {
        /// <summary>
        /// Overwritten on every paint call, so the helpers always draw within the row currently
        /// being painted.
        /// </summary>
        Rectangle _bounds;
        private const int _groupLeftMargin = 5;
        private const int _groupTopMargin = 5;
        private const int _groupWidth = 5;

        private void DrawGroupStart(Graphics graphics)
        {
            // For a rect with Y=100 and Height=20, the vertical line runs from y=105 to y=125 and
            // the tick runs 5 px right along y=105.
            Point ptTopLeftCorner = new Point(_bounds.X + _groupLeftMargin, _bounds.Y + _groupTopMargin);
            Point ptBottomLeftCorner = new Point(ptTopLeftCorner.X, ptTopLeftCorner.Y + _bounds.Height);
            graphics.DrawLine(Pens.Gray, ptTopLeftCorner, ptBottomLeftCorner);

            Point ptTopRightCorner = new Point(ptTopLeftCorner.X + _groupWidth, ptTopLeftCorner.Y);
            graphics.DrawLine(Pens.Gray, ptTopLeftCorner, ptTopRightCorner);
        }

        private void DrawGroupEnd(Graphics graphics)
        {
            Point ptTopLeftCorner = new Point(_bounds.X + _groupLeftMargin, _bounds.Y);
            // For Y=100 and Height=20, the line runs from y=100 down to y=115, with the tick along
            // y=115, so the bracket closes 5 px above the row bottom.
            Point ptBottomLeftCorner = new Point(ptTopLeftCorner.X, ptTopLeftCorner.Y + _bounds.Height - _groupTopMargin);
            graphics.DrawLine(Pens.Gray, ptTopLeftCorner, ptBottomLeftCorner);
            Point ptBottomRightCorner = new Point(ptBottomLeftCorner.X + _groupWidth, ptBottomLeftCorner.Y);
            graphics.DrawLine(Pens.Gray, ptBottomLeftCorner, ptBottomRightCorner);
        }

        private void DrawGroupMiddle(Graphics graphics)
        {
            // A full-height line with no tick joins the start and end pieces across the middle
            // rows.
            Point ptTopLeftCorner = new Point(_bounds.X + _groupLeftMargin, _bounds.Y);
            Point ptBottomLeftCorner = new Point(ptTopLeftCorner.X, ptTopLeftCorner.Y + _bounds.Height);
            graphics.DrawLine(Pens.Gray, ptTopLeftCorner, ptBottomLeftCorner);
        }

        public void PaintBackground(Graphics graphics, Rectangle rect, Row row, Infralution.Controls.Style style, bool printing)
        {
            DataRow dataRow = row.Item as DataRow;
            if (dataRow == null)
                return;

            // Both columns are needed: subgroupid decides whether to draw and groupmarker decides
            // which piece.
            if ((!dataRow.Table.Columns.Contains("groupmarker")) ||
                (!dataRow.Table.Columns.Contains("subgroupid")))
                return;

            _bounds = rect;

            int subGroupId = MesaUtilities.MesaUtilsBase.ParseInteger(dataRow["subgroupid"], 9999);
            // Rows without a subgroup get no bracket, which matches the separate colouring they
            // get in WorkbenchRowColorStyle.
            if (subGroupId == 9999)
                return;
            // -1 is both the middle marker and the value passed as ParseInteger's fallback. Values
            // other than -1, 0 and 1 draw nothing.
            int groupMarker = MesaUtilities.MesaUtilsBase.ParseInteger(dataRow["groupmarker"], -1);
            switch (groupMarker)
            {
                case -1: DrawGroupMiddle(graphics); break;
                case 0: DrawGroupStart(graphics); break;
                case 1: DrawGroupEnd(graphics); break;
                default: break;
            }
        }
    }
}
