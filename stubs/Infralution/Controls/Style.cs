// Stand-in for Infralution VirtualTree (Infralution.Controls.Style), written from the product's callers.
using System.Drawing;

namespace Infralution.Controls
{
    /// <summary>
    /// Paint style of a widget. A style made from another one takes every value it does not set
    /// itself from that parent.
    /// </summary>
    public class Style
    {
        private readonly Style _parent;
        private Color _backColor;
        private Color _foreColor;
        private Font _font;
        private int? _borderWidth;

        public Style()
        {
        }

        public Style(Style parent)
        {
            _parent = parent;
        }

        public Color BackColor
        {
            get { return _backColor.IsEmpty && _parent != null ? _parent.BackColor : _backColor; }
            set { _backColor = value; }
        }

        internal Color ForeColor
        {
            get { return _foreColor.IsEmpty && _parent != null ? _parent.ForeColor : _foreColor; }
            set { _foreColor = value; }
        }

        public Font Font
        {
            get { return _font ?? (_parent != null ? _parent.Font : null); }
            set { _font = value; }
        }

        public int BorderWidth
        {
            get { return _borderWidth ?? (_parent != null ? _parent.BorderWidth : 0); }
            set { _borderWidth = value; }
        }

        /// <summary>
        /// Draws one line of text in the rectangle, vertically centred, cut with an ellipsis.
        /// </summary>
        public void DrawString(Graphics graphics, string text, Rectangle rect, bool printing)
        {
            if (string.IsNullOrEmpty(text) || rect.Width <= 0 || rect.Height <= 0)
                return;
            Color color = ForeColor.IsEmpty ? SystemColors.WindowText : ForeColor;
            using (StringFormat format = new StringFormat(StringFormatFlags.NoWrap))
            using (Brush brush = new SolidBrush(color))
            {
                format.LineAlignment = StringAlignment.Center;
                format.Trimming = StringTrimming.EllipsisCharacter;
                graphics.DrawString(text, Font ?? SystemFonts.DefaultFont, brush, rect, format);
            }
        }
    }
}
