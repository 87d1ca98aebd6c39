// Stand-in for Infralution VirtualTree (Infralution.Controls.VisualStyles), written from the product's callers.
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Infralution.Controls.VisualStyles
{
    /// <summary>
    /// Paints column header backgrounds: themed where the system offers visual styles, else flat.
    /// </summary>
    public static class HeaderRenderer
    {
        public static void DrawBackground(Graphics graphics, Rectangle rect, Color backColor)
        {
            if (rect.Width <= 0 || rect.Height <= 0)
                return;
            if (VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Header.Item.Normal))
            {
                new VisualStyleRenderer(VisualStyleElement.Header.Item.Normal).DrawBackground(graphics, rect);
                return;
            }
            using (Brush brush = new SolidBrush(backColor))
                graphics.FillRectangle(brush, rect);
            graphics.DrawLine(SystemPens.ControlDark, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
            graphics.DrawLine(SystemPens.ControlDark, rect.Right - 1, rect.Top + 2, rect.Right - 1, rect.Bottom - 3);
        }
    }
}
