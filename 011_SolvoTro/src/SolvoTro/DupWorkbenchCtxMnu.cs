/*
 * Builds the context menu for the duplicates workbench: a Merge Wizard item, a separator, then
 * "Not a Duplicate" and "Group As Duplicates" items. Each item carries a string Tag that the
 * handler switches on, all three share one click handler, and the strip's Opening event is hooked
 * so item enabled states can be set just before the menu shows.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SolvoTro
{
    internal class DupWorkbenchCtxMnu : ContextMenuCreatorBase
    {
        /// <summary>
        /// These values are both the Tag of each item and the dictionary keys and switch cases the
        /// handler uses, so each must stay unique.
        /// </summary>
        public const string MNU_MERGE_WIZARD = "mnuMergeWizard";
        public const string MNU_GROUP = "mnuGroup";
        public const string MNU_UNGROUP = "mnuUngroup";

        public DupWorkbenchCtxMnu()
        {
        }

        public ContextMenuStrip CreateContextMenu(IContextMenuHandler handler)
        {
            // Stored before any item exists, so it is in place before any click can reach the
            // shared handler.
            _handler = handler;
            ContextMenuStrip contextMenu = new ContextMenuStrip();

            // Create menu items
            ToolStripMenuItem menuItem = new ToolStripMenuItem();
            menuItem.Text = "Merge Wizard...";
            menuItem.Tag = MNU_MERGE_WIZARD;
            menuItem.Click += OnOptionSelected;
            contextMenu.Items.Add(menuItem);

            // The separator is not a ToolStripMenuItem, so the handler's tag dictionary skips it.
            ToolStripSeparator separator = new ToolStripSeparator();
            contextMenu.Items.Add(separator);

            menuItem = new ToolStripMenuItem();
            menuItem.Text = "Not a Duplicate";
            menuItem.Image = Properties.Resources.Ungroup;
            menuItem.Tag = MNU_UNGROUP;
            menuItem.Click += OnOptionSelected;
            contextMenu.Items.Add(menuItem);

            menuItem = new ToolStripMenuItem();
            menuItem.Text = "Group As Duplicates";
            menuItem.Image = Properties.Resources.Group;
            menuItem.Tag = MNU_GROUP;
            menuItem.Click += OnOptionSelected;
            contextMenu.Items.Add(menuItem);

            contextMenu.Opening += OnOpening;

            return contextMenu;
        }
    }
}
