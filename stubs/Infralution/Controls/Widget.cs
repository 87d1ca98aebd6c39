// Stand-in for Infralution VirtualTree (Infralution.Controls.Widget), written from the product's callers.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infralution.Controls
{
    /// <summary>
    /// A painted, clickable part of a control (a header, a row, a cell). Bounds are in
    /// left-to-right client coordinates; RtlTranslateRect maps them for right-to-left controls.
    /// </summary>
    public abstract class Widget
    {
        protected Widget(Widget parentWidget)
        {
            ParentWidget = parentWidget;
        }

        internal Widget ParentWidget { get; private set; }

        internal abstract Control Host { get; }

        public Rectangle Bounds { get; internal set; }

        protected Rectangle RtlTranslateRect(Rectangle rect)
        {
            Control host = Host;
            if (host == null || host.RightToLeft != RightToLeft.Yes)
                return rect;
            return new Rectangle(host.ClientSize.Width - rect.Right, rect.Y, rect.Width, rect.Height);
        }

        internal abstract Style GetStyle();

        internal virtual void Paint(Graphics graphics, bool printing)
        {
            Style style = GetStyle();
            PaintBackground(graphics, style, printing);
            PaintForeground(graphics, style, printing);
        }

        protected virtual void PaintBackground(Graphics graphics, Style style, bool printing)
        {
            using (Brush brush = new SolidBrush(style.BackColor))
                graphics.FillRectangle(brush, RtlTranslateRect(Bounds));
        }

        protected virtual void PaintForeground(Graphics graphics, Style style, bool printing)
        {
        }

        protected virtual void OnLeftMouseDown(MouseEventArgs e)
        {
        }

        public virtual void OnRightMouseDown(MouseEventArgs e)
        {
        }

        public virtual void OnDoubleClick(EventArgs e)
        {
        }

        internal void MouseDown(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
                OnLeftMouseDown(e);
            else if (e.Button == MouseButtons.Right)
                OnRightMouseDown(e);
        }
    }
}
