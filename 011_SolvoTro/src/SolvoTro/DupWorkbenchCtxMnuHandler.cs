/*
 * Acts on the workbench context menu. A click reads the chosen item's Tag and calls the matching
 * merge, group or ungroup action on the workbench. Opening enables or disables items from the
 * current selection. The tag-to-item dictionary is built once, on the first Opening, and reused
 * after that, so later strips are never indexed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace SolvoTro
{
    internal class DupWorkbenchCtxMnuHandler : IContextMenuHandler
    {
        DuplicatesWorkbench _dupsWorkbench;
        Dictionary<string, ToolStripMenuItem> _itemDictionary;

        public DupWorkbenchCtxMnuHandler(DuplicatesWorkbench dupsWorkbench)
        {
            _dupsWorkbench = dupsWorkbench;
        }

        public MesaUtilities.TabularViewType ViewType
        {
            get
            {
                return MesaUtilities.TabularViewType.DuplicatesWorkbench;
            }
        }

        public void OnContextMenuOptionSelected(object sender, EventArgs e)
        {
            // Without a workbench there is nothing to act on, so the click is ignored.
            if (_dupsWorkbench == null)
                return;

            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem == null)
                return;

            // A tag matching none of the constants falls to the default case and does nothing.
            string tag = MesaUtilities.MesaUtilsBase.ParseString(menuItem.Tag);
            switch (tag)
            {
                case DupWorkbenchCtxMnu.MNU_MERGE_WIZARD: _dupsWorkbench.MergeSelectedItems();  break;
                case DupWorkbenchCtxMnu.MNU_GROUP: _dupsWorkbench.GroupSelected(); break;
                case DupWorkbenchCtxMnu.MNU_UNGROUP: _dupsWorkbench.UngroupSelected(); break;
                default: break;
            }
        }

        /// <summary>
        /// Relies on CreateItemsCollection having run first, as OnOpening ensures. A key missing
        /// from the dictionary is ignored.
        /// </summary>
        protected void EnableMenuItem(ContextMenuStrip contextMenu, string mnuKey, bool enable)
        {
            if (_itemDictionary.ContainsKey(mnuKey))
            {
                _itemDictionary[mnuKey].Enabled = enable;
            }
        }

        /// <summary>
        /// Returns at once after the first call. A repeated tag would make Add throw, because
        /// Dictionary.Add rejects duplicate keys.
        /// </summary>
        protected void CreateItemsCollection(ContextMenuStrip contextMenu)
        {
            if (_itemDictionary != null)
                return;
            _itemDictionary = new Dictionary<string, ToolStripMenuItem>();
            for (int i = 0; i < contextMenu.Items.Count; i++)
            {
                if (contextMenu.Items[i] is ToolStripMenuItem)
                {
                    ToolStripMenuItem item1 = contextMenu.Items[i] as ToolStripMenuItem;
                    if (item1 != null)
                        _itemDictionary.Add(MesaUtilities.MesaUtilsBase.ParseString(item1.Tag), item1);
                }
            }
        }

        public void OnOpening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip contextMenu = sender as ContextMenuStrip;
            if (contextMenu == null)
                return;

            CreateItemsCollection(contextMenu);
            // Merge and group need at least two selected rows. With one row selected both stay
            // disabled, and with three both are enabled.
            bool enableMergeGroupMenus = (_dupsWorkbench.SelectedRowsCount > 1);
            EnableMenuItem(contextMenu, DupWorkbenchCtxMnu.MNU_MERGE_WIZARD, enableMergeGroupMenus);
            EnableMenuItem(contextMenu, DupWorkbenchCtxMnu.MNU_GROUP, enableMergeGroupMenus);
            // Whether ungrouping is possible is left to the workbench's CanUngroup.
            EnableMenuItem(contextMenu, DupWorkbenchCtxMnu.MNU_UNGROUP, _dupsWorkbench.CanUngroup());
        }
    }
}
