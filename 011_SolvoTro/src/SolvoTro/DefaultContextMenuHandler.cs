/*
 * Handles the generic context menu built by DefaultContextMenuBuilder. OnOpening empties the menu
 * and adds back New, Open, Set As, Delete and Properties as fit the listed object type. It then
 * enables every entry except New only when rows are selected. OnContextMenuOptionSelected first
 * catches the Set As drop-down entries by their SetAs tag prefix and passes the parsed number to
 * the view's SetAs. Other tags each map to one call on the tabular view.
 */
using System;
using System.Windows.Forms;
using MesaUtilities;
using Mesa;
using Domain;
using ElneVik;

namespace SolvoTro
{
    class DefaultContextMenuHandler : ContextMenuHandlerBase, IContextMenuHandler
    {
        CBRestRequestManager _requestManager = MesaApi.OutlookRequestManager.Instance;

        public DefaultContextMenuHandler(TabularViewBase tabularView)
        {
            _tabularView = tabularView;
            return;
        }

        public MesaUtilities.TabularViewType ViewType
        {
            get { return (_tabularView.ViewType); }
        }

        public void OnContextMenuOptionSelected(object sender, EventArgs e)
        {
            if (_tabularView == null) return;
            ToolStripMenuItem mnu = sender as ToolStripMenuItem;
            if (mnu == null) return;
            String tag = MesaUtilsBase.ParseString(mnu.Tag);
            // Set As tags carry a number after the prefix, so they are tested before the switch.
            // For example, SetAs12 becomes 12 and SetAs0 from "<Other>" becomes 0, with -1 given
            // to ParseInteger as the fallback.
            bool menuSetAs = tag.StartsWith("SetAs");

            if (menuSetAs)
            {
                this._tabularView.SetAs(MesaUtilsBase.ParseInteger(tag.Replace("SetAs", String.Empty), -1));
                return;
            }

            switch (tag)
            {
                case DefaultContextMenuBuilder.MNU_OPEN:
                    _tabularView.OpenItem();
                    break;
                case DefaultContextMenuBuilder.MNU_NEW:
                    _tabularView.New();
                    break;
                case DefaultContextMenuBuilder.MNU_DELETE:
                    _tabularView.DeleteItem();
                    break;
                case DefaultContextMenuBuilder.MNU_PROPERTIES:
                    _tabularView.ShowProperties();
                    break;

            }
        }

        public void OnOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ContextMenuStrip mnu = sender as ContextMenuStrip;
            if (mnu == null) return;
            
            ResetMenuSeparators();
            CreateItemsCollection(mnu);
            mnu.Items.Clear();

            // Same empty-table-name test as in the builder, so Properties is added here only for
            // the objects the builder gave it to.
            String tableName = _requestManager.ObjectGetTableName(this._tabularView.ObjectType);

            AddMenuItem(mnu, DefaultContextMenuBuilder.MNU_NEW);
            AddMenuSeparator(mnu);
            AddMenuItem(mnu, DefaultContextMenuBuilder.MNU_OPEN);
            // Set As is offered only for the three object types that can have the drop-down, and
            // not when ShowFromLinked is set on the view.
            bool mayShowSetAs = ((this._tabularView.ObjectType == 53 ||
                this._tabularView.ObjectType == 58 ||
                this._tabularView.ObjectType == 7) && !_tabularView.ShowFromLinked);
            if (mayShowSetAs) AddMenuItem(mnu, DefaultContextMenuBuilder.MNU_SETAS);
            AddMenuItem(mnu, DefaultContextMenuBuilder.MNU_DELETE);
            bool isStandardObject = String.IsNullOrEmpty(tableName);
            if (isStandardObject == true)
            {
                AddMenuSeparator(mnu);
                AddMenuItem(mnu, DefaultContextMenuBuilder.MNU_PROPERTIES);
            }

            // With no selection every item, separators included, is disabled and New alone is
            // re-enabled; with any selection, every item is enabled.
            bool itemSelected = (_tabularView.SelectedRowsCount != 0);
            for (int i = 0; i < mnu.Items.Count; i++)
            {
                mnu.Items[i].Enabled = itemSelected;
                if (MesaUtilsBase.ParseString(mnu.Items[i].Tag) == DefaultContextMenuBuilder.MNU_NEW)
                {
                    mnu.Items[i].Enabled = true;
                }
            }
        }
    }
}
