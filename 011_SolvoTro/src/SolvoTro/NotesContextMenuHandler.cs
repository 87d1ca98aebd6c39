/*
 * Handles the notes context menu built by NotesContextMenuBuilder. OnOpening empties the menu,
 * adds back Add Note, and, when rows are selected, also adds Delete, Details and Properties with
 * separators. OnContextMenuOptionSelected maps the clicked entry's tag to one call on the tabular
 * view: Add creates a note, Delete deletes, Details opens the item and Properties shows its
 * properties.
 */
using System;
using System.Windows.Forms;
using MesaUtilities;
using Mesa;
using Domain;
using ElneVik;

namespace SolvoTro
{
    internal class NotesContextMenuHandler : ContextMenuHandlerBase, IContextMenuHandler
    {
        public NotesContextMenuHandler(TabularViewBase tabularView)
        {
            _tabularView = tabularView;
            return;
        }

        public MesaUtilities.TabularViewType ViewType
        {
            get { return (_tabularView.ViewType); }
        }

        /// <summary>
        /// Returns without action when the view is missing or the sender is not a menu item.
        /// </summary>
        public void OnContextMenuOptionSelected(object sender, EventArgs e)
        {
            if (_tabularView == null) return;
            ToolStripMenuItem mnu = sender as ToolStripMenuItem;
            if (mnu == null) return;

            switch (MesaUtilsBase.ParseString(mnu.Tag))
            {
                case NotesContextMenuBuilder.MNU_ADD:
                    _tabularView.CreateNewNote();
                    break;
                case NotesContextMenuBuilder.MNU_DELETE:
                    _tabularView.DeleteItem();
                    break;
                case NotesContextMenuBuilder.MNU_DETAILS:
                    _tabularView.OpenItem();
                    break;
                case NotesContextMenuBuilder.MNU_PROPERTIES:
                    _tabularView.ShowProperties();
                    break;
            }
        }

        public void OnOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ContextMenuStrip mnu = sender as ContextMenuStrip;
            if (mnu == null) return;

            // CreateItemsCollection receives the builder's entries before the menu is cleared;
            // AddMenuItem then names, by tag, the ones to show.
            this.ResetMenuSeparators();
            this.CreateItemsCollection(mnu);
            mnu.Items.Clear();

            AddMenuItem(mnu, NotesContextMenuBuilder.MNU_ADD);
            // With no selection only Add Note is shown.
            if (_tabularView.SelectedRowsCount == 0) return;
            AddMenuSeparator(mnu);
            AddMenuItem(mnu, NotesContextMenuBuilder.MNU_DELETE);
            AddMenuSeparator(mnu);
            AddMenuItem(mnu, NotesContextMenuBuilder.MNU_DETAILS);
            AddMenuItem(mnu, NotesContextMenuBuilder.MNU_PROPERTIES);
        }
    }
}
