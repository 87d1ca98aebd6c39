/*
 * Handles the attachments context menu built by AttachmentsContextMenuBuilder. OnOpening empties
 * the menu and adds back, by tag, either just Add Attachment or the full list with separators,
 * depending on whether rows are selected. OnContextMenuOptionSelected turns a clicked entry's tag
 * into one call on the tabular view given to the constructor, so all attachment work happens in
 * that view.
 */
using System;
using System.Windows.Forms;
using MesaUtilities;
using Mesa;
using Domain;
using ElneVik;

namespace SolvoTro
{
    internal class AttachmentsContextMenuHandler : ContextMenuHandlerBase, IContextMenuHandler
    {
        public AttachmentsContextMenuHandler(TabularViewBase tabularView)
        {
            _tabularView = tabularView;
            return;
        }

        public MesaUtilities.TabularViewType ViewType
        {
            get { return (_tabularView.ViewType); }
        }

        /// <summary>
        /// Does nothing when there is no view or the sender is not a menu item. Details opens the
        /// item through OpenItem, while Open goes to OpenAttachment.
        /// </summary>
        public void OnContextMenuOptionSelected(object sender, EventArgs e)
        {
            if (_tabularView == null) return;
            ToolStripMenuItem mnu = sender as ToolStripMenuItem;
            if (mnu == null) return;

            switch (MesaUtilsBase.ParseString(mnu.Tag))
            {
                case AttachmentsContextMenuBuilder.MNU_ADD:
                    _tabularView.AddNewAttachment();
                    break;
                case AttachmentsContextMenuBuilder.MNU_OPEN:
                    _tabularView.OpenAttachment();
                    break;
                case AttachmentsContextMenuBuilder.MNU_SAVEAS:
                    _tabularView.SaveAttachment();
                    break;
                case AttachmentsContextMenuBuilder.MNU_REPLACE:
                    _tabularView.ReplaceAttachment();
                    break;
                case AttachmentsContextMenuBuilder.MNU_DELETE:
                    _tabularView.DeleteItem();
                    break;
                case AttachmentsContextMenuBuilder.MNU_DETAILS:
                    _tabularView.OpenItem();
                    break;
                case AttachmentsContextMenuBuilder.MNU_PROPERTIES:
                    _tabularView.ShowProperties();
                    break;
            }
        }

        public void OnOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ContextMenuStrip mnu = sender as ContextMenuStrip;
            if (mnu == null) return;

            // The entries are handed to CreateItemsCollection before the menu is cleared, so the
            // AddMenuItem calls below can name, by tag, which of the builder's entries to show.
            this.ResetMenuSeparators();
            this.CreateItemsCollection(mnu);
            mnu.Items.Clear();

            AddMenuItem(mnu, AttachmentsContextMenuBuilder.MNU_ADD);
            // With no selection only Add Attachment is shown.
            if (_tabularView.SelectedRowsCount == 0)
            {
                mnu.Visible = true;
            }
            else
            {
                // Both branches set the menu visible. With a selection, the two separators split
                // the entries into the same three groups the builder uses.
                mnu.Visible = true;

                AddMenuItem(mnu, AttachmentsContextMenuBuilder.MNU_OPEN);
                AddMenuItem(mnu, AttachmentsContextMenuBuilder.MNU_SAVEAS);
                AddMenuSeparator(mnu);
                AddMenuItem(mnu, AttachmentsContextMenuBuilder.MNU_REPLACE);
                AddMenuItem(mnu, AttachmentsContextMenuBuilder.MNU_DELETE);
                AddMenuSeparator(mnu);
                AddMenuItem(mnu, AttachmentsContextMenuBuilder.MNU_DETAILS);
                AddMenuItem(mnu, AttachmentsContextMenuBuilder.MNU_PROPERTIES);
            }
        }
    }
}
