/*
 * Adapts a Windows Forms context menu to the IPopupItem interface so it can be opened as a popup
 * directly below the control that requests it.
 */
using Infragistics.Win;
using System;
using System.Windows.Forms;

namespace Mesa
{
    public class PopupContextMenu : ContextMenu, IPopupItem
    {
        public PopupContextMenu()
        {
            Closed += OnClosed;
        }

        // IPopupItem members.
        public virtual bool IsDisplayed
        {
            get
            {
                // Reports false in every case, whatever the menu's actual state.
                bool b = false;
                return b;
            }
        }
        public virtual void Show(PopupInfo info)
        {
            // The point is relative to the source control, so a 24-pixel-tall control gets the
            // menu at (0, 24), its bottom-left corner.
            Show(info.SourceControl, new System.Drawing.Point(0, info.SourceControl.Height));

        }
        public virtual void Close()
        {
        }
        Control IPopupItem.SourceControl
        {
            // Hands back the control that ContextMenu records as displaying the menu.
            get { return SourceControl; }
        }
        // Occurs after control has closed.
        public event EventHandler Closed;
        private void OnClosed(object sender, EventArgs args)
        {
        }
    }

}
