/*
 * Reacts to the activity context menu built by ActivityContextMenuBuilder, switching on that
 * builder's tag constants. OnOpening rebuilds the visible entries from the tabular view's current
 * selection each time the menu opens. OnContextMenuOptionSelected maps a clicked entry's tag to a
 * call on that view. Open, add and delete requests go straight to the view. Complete, Remove and
 * Set Active/Inactive work through the API object of the view's tree and then reload the list.
 */
using System;
using System.Windows.Forms;
using MesaUtilities;
using Mesa;
using Domain;
using ElneVik;

namespace SolvoTro
{
    internal class ActivityContextMenuHandler : ContextMenuHandlerBase, IContextMenuHandler
    {
        public ActivityContextMenuHandler(TabularViewBase tabularView)
        {
            _tabularView = tabularView;
            return;
        }

        public MesaUtilities.TabularViewType ViewType
        {
            get { return (_tabularView.ViewType); }
        }

        /// <summary>
        /// Returns quietly when the view is missing or the sender is not a menu item.
        /// </summary>
        public void OnContextMenuOptionSelected(object sender, EventArgs e)
        {
            if (_tabularView == null) return;
            ToolStripMenuItem mnu = sender as ToolStripMenuItem;
            if (mnu == null) return;
            switch (MesaUtilsBase.ParseString(mnu.Tag))
            {
                case ActivityContextMenuBuilder.MNU_ADDAPPOINTMENT:
                    _tabularView.AddActivity(ActivityFields.ClassAppointment);
                    break;
                case ActivityContextMenuBuilder.MNU_ADDTASK:
                    _tabularView.AddActivity(ActivityFields.ClassTask);
                    break;
                case ActivityContextMenuBuilder.MNU_OPEN:
                    _tabularView.OpenActivity();
                    break;
                case ActivityContextMenuBuilder.MNU_COMPLETE:
                    CompleteActivity();
                    break;
                case ActivityContextMenuBuilder.MNU_REMOVE:
                    // A related list's item is unlinked from the item the list shows.
                    ChangeSelected(id => _tabularView.TabularVirtualTree.MesaApiUi.MesaObjectRelate(_tabularView.TabularVirtualTree.RelatedTo, id, false));
                    break;
                case ActivityContextMenuBuilder.MNU_DELETE:
                // Both delete entries lead to the same DeleteItem call; the two tags differ only
                // in which one OnOpening shows.
                case ActivityContextMenuBuilder.MNU_BATCHDELETE:
                    _tabularView.DeleteItem();
                    break;
                case ActivityContextMenuBuilder.MNU_ACTIVE:
                case ActivityContextMenuBuilder.MNU_INACTIVE:
                    // The shared case recovers which entry was clicked from its tag: Set Inactive
                    // gives true and Set Active gives false. The lambda passed to ChangeSelected
                    // captures this flag.
                    bool inactive = MesaUtilsBase.ParseString(mnu.Tag) == ActivityContextMenuBuilder.MNU_INACTIVE;
                    ChangeSelected(id => _tabularView.TabularVirtualTree.MesaApiUi.MesaObjectSetInactive(id, inactive));
                    break;
                case ActivityContextMenuBuilder.MNU_PROPERTIES:
                    _tabularView.ShowProperties();
                    break;
            }
        }

        /// <summary>Completes the selected activity as its form's Complete does, then reloads the list.</summary>
        private void CompleteActivity()
        {
            MesaApiUi mesaApiUi = _tabularView.TabularVirtualTree.MesaApiUi;
            MesaObject mesaObj = null;
            // Only the first selected row is read, so this relies on OnOpening enabling Complete
            // only when a single activity row is selected.
            string error = mesaApiUi.MesaObjectGet(TabularViewBase.RowId(_tabularView.SelectedDataRows()[0]), ref mesaObj);
            // An empty error string means the fetch succeeded; otherwise the error is shown and
            // nothing is completed.
            if (error.Length > 0)
            {
                MesaUtils.ShowFormatedErrMsg("Unable to retrieve the activity.", error);
                return;
            }
            // The completion dialog takes a MesaActivity, so one is populated from the fetched
            // object.
            MesaActivity activity = new MesaActivity();
            activity.Populate(mesaObj);
            using (CompleteActivity completeActivity = new CompleteActivity(mesaApiUi, activity))
            {
                // The list is reloaded only when the dialog ends with OK; a cancelled dialog
                // leaves the list as it is.
                if (completeActivity.ShowDialog(_tabularView) == DialogResult.OK)
                    _tabularView.HardRefresh();
            }
        }

        /// <summary>Changes each selected activity (an error message stops it), then reloads the list.</summary>
        private void ChangeSelected(Func<Guid, string> change)
        {
            foreach (System.Data.DataRow dataRow in _tabularView.SelectedDataRows())
            {
                string error = change(TabularViewBase.RowId(dataRow));
                // For example, with three rows selected and the second failing, the first stays
                // changed, the error is shown, the third is never tried, and the list is still
                // reloaded below.
                if (error.Length > 0)
                {
                    MesaUtils.ShowErrMsg(error);
                    break;
                }
            }
            _tabularView.HardRefresh();
        }

        public void OnOpening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ContextMenuStrip mnu = sender as ContextMenuStrip;
            bool singleItem;
            if (mnu == null) return;

            // The menu's entries are handed to CreateItemsCollection before Items.Clear empties
            // the menu. The AddMenuItem calls below then name, by tag, the entries to show this
            // time.
            this.ResetMenuSeparators();
            this.CreateItemsCollection(mnu);
            mnu.Items.Clear();

            AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_ADDAPPOINTMENT);
            AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_ADDTASK);

            // With nothing selected, the menu keeps just the two Add entries.
            if (_tabularView.SelectedRowsCount > 0)
            {
                AddMenuSeparator(mnu);

                AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_OPEN);
                singleItem = false;
                // singleItem holds only for exactly one selected row whose object type is 2. It
                // picks the Open caption and decides whether Complete or Reopen is enabled.
                if (_tabularView.SelectedRowsCount == 1)
                {
                    if (_tabularView.GetSelectedRowObjectType() == 2)
                    {
                        singleItem = true;
                    }
                }
                // Caption example: one activity row gives "Open Activity", one row of another type
                // gives "Open", and three rows give "Replace Fields".
                if (singleItem)
                {
                    SetMenuItemText(ActivityContextMenuBuilder.MNU_OPEN, "Open Activity");
                }
                else if (_tabularView.SelectedRowsCount == 1)
                {
                    SetMenuItemText(ActivityContextMenuBuilder.MNU_OPEN, "Open");
                }
                else
                {
                    SetMenuItemText(ActivityContextMenuBuilder.MNU_OPEN, "Replace Fields");
                }
                // Complete and Reopen exclude each other, chosen by IsSelectedRowComplete. Either
                // one stays disabled unless singleItem holds, which CompleteActivity needs because
                // it reads only the first row.
                if (_tabularView.IsSelectedRowComplete())
                {
                    AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_REOPEN);
                    EnableMenuItem(mnu, ActivityContextMenuBuilder.MNU_REOPEN, singleItem);
                }
                else
                {
                    AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_COMPLETE);
                    EnableMenuItem(mnu, ActivityContextMenuBuilder.MNU_COMPLETE, singleItem);
                }
                AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_SENDTO);

                if (_tabularView.ViewType == MesaUtilities.TabularViewType.RelatedTab)
                {
                    AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_REMOVE);
                }
                else
                {
                    // Batch Delete?
                    int batchThreshold = _tabularView.GetBatchDeletionThreshold();
                    // Up to the threshold the plain Delete entry is shown, and above it Batch
                    // Delete. For example, with a threshold of 50, 50 rows give Delete and 51 give
                    // Batch Delete.
                    AddMenuItem(mnu, ((_tabularView.SelectedRowsCount <= batchThreshold) ? ActivityContextMenuBuilder.MNU_DELETE : ActivityContextMenuBuilder.MNU_BATCHDELETE));
                }
                // With several rows both state entries are offered, since the rows may differ. A
                // single row gets only the entry that flips its current state.
                if (_tabularView.SelectedRowsCount > 1)
                {
                    AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_ACTIVE);
                    AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_INACTIVE);
                }
                else
                {
                    if (_tabularView.IsSelectedRowActive())
                    {
                        AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_INACTIVE);
                    }
                    else
                    {
                        AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_ACTIVE);
                    }
                }
                AddMenuSeparator(mnu);
                AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_SECURITY);
                AddMenuItem(mnu, ActivityContextMenuBuilder.MNU_PROPERTIES);
                // Properties is listed for any selection but is enabled only when exactly one row
                // is selected.
                EnableMenuItem(mnu, ActivityContextMenuBuilder.MNU_PROPERTIES, (_tabularView.SelectedRowsCount == 1));
            }
        }
    }
}
