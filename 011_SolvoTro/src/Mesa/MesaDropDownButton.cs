/*
 * Draws a push button with a small down-pointing triangle near its right edge and, on click, shows
 * the button's ContextMenuStrip just below it. The toolbars manager and popup key can be set in
 * either order, because each setter calls Attach, which hands the button to the manager only once
 * both are present.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

namespace Mesa
{
    /// <summary>
    /// A button with a drop-down arrow that opens the popup menu tool PopupItemKey of its toolbars
    /// manager below itself.
    /// </summary>
    public class MesaDropDownButton : Button
    {
        /// <summary>
        /// Together with _popupItemKey, this must be set before Attach does anything; either may
        /// stay null with no effect.
        /// </summary>
        private UltraToolbarsManager _provider;
        private string _popupItemKey;

        public string PopupItemKey
        {
            get { return _popupItemKey; }
            set { _popupItemKey = value; Attach(); }
        }

        public UltraToolbarsManager PopupItemProvider
        {
            get { return _provider; }
            set { _provider = value; Attach(); }
        }

        /// <summary>
        /// This runs from both setters, so setting one value again attaches once more with the
        /// current pair; an empty key or a null manager is skipped silently.
        /// </summary>
        private void Attach()
        {
            if (_provider != null && !string.IsNullOrEmpty(_popupItemKey))
                _provider.SetContextMenuUltra(this, _popupItemKey);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // The base click runs first, so Click handlers fire before the menu opens; without a
            // ContextMenuStrip the button acts as a plain button.
            if (ContextMenuStrip != null)
                ContextMenuStrip.Show(this, new Point(0, Height));
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            // For a 80×23 button, x = 68 and y = 10, giving a 6-pixel-wide, 3-pixel-tall triangle
            // with corners (68,10), (74,10) and (71,13), drawn over the base painting.
            int x = Width - 12, y = Height / 2 - 1;
            pevent.Graphics.FillPolygon(SystemBrushes.ControlText, new[] { new Point(x, y), new Point(x + 6, y), new Point(x + 3, y + 3) });
        }
    }
}
