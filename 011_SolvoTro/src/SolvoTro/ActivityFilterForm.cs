/*
 * A dialog shows an ActivityFilter as three checked lists, two check boxes and a date selector. It
 * writes everything back into the same filter object only when OK is clicked. The filter stores
 * each list as a comma-separated string of ids. AddChoice checks an item whose id appears in that
 * string, and CheckedIds rebuilds the string from the checked items. Cancel closes without
 * touching the filter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// Edits an activity list's filter: the activity types, priorities and scheduled-for users to
    /// list (nothing checked means no restriction), inactive and completed activities, and the date
    /// range. The filter changes only on OK.
    /// </summary>
    public class ActivityFilterForm : Form
    {
        /// <summary>
        /// The caller's own filter object, edited in place, so the caller sees the changes after
        /// OK.
        /// </summary>
        private readonly ActivityFilter _filter;
        private readonly CheckedListBox lstTypes = new CheckedListBox();
        private readonly CheckedListBox lstPriorities = new CheckedListBox();
        private readonly CheckedListBox lstUsers = new CheckedListBox();
        private readonly CheckBox chkInactive = new CheckBox();
        private readonly CheckBox chkCompleted = new CheckBox();
        /// <summary>
        /// Passed by ref to ToDateSelector, which may hand back a different instance. The form adds
        /// whatever the field holds after that call.
        /// </summary>
        private Mesa.DateSelectorCtrl2 dateSelector = new Mesa.DateSelectorCtrl2();
        private readonly Button btnOK = new Button();
        private readonly Button btnCancel = new Button();

        public ActivityFilterForm(Mesa.MesaApiUi mesaApiUi, ActivityFilter filter)
        {
            _filter = filter;
            Text = "Activity Filter";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ClientSize = new Size(570, 300);
            AddList("Types:", lstTypes, 12);
            AddList("Priorities:", lstPriorities, 200);
            AddList("Scheduled for:", lstUsers, 388);

            // Task types and appointment types, as the activity forms list them.
            foreach (int activityClass in new[] { ActivityFields.ClassTask, ActivityFields.ClassAppointment })
                foreach (CBKeyValuePair subType in MesaApi.OutlookRequestManager.Instance.GetSubTypesForObjectType((int)ObjectType.Activity, activityClass, true))
                    AddChoice(lstTypes, subType.Key, subType.Value, filter.SubtypeFilter);
            // Ids are the enum's integer values as text, so a priority with value 2 is stored as
            // "2". Invalid is left out.
            foreach (MesaObjectPriority priority in Enum.GetValues(typeof(MesaObjectPriority)))
                if (priority != MesaObjectPriority.Invalid)
                    AddChoice(lstPriorities, ((int)priority).ToString(), priority.ToString(), filter.PriorityFilter);
            LookupData users = mesaApiUi.UserObjects.GetUserListWithContactNames(false);
            for (int i = 0; i < users.Count; i++)
                AddChoice(lstUsers, users.Get(i).GuidId.ToString(), users.Get(i).Name, filter.UserIDs);

            chkInactive.Text = "Show inactive";
            chkInactive.SetBounds(12, 160, 170, 20);
            chkInactive.Checked = filter.FindInactive;
            chkCompleted.Text = "Show completed";
            chkCompleted.SetBounds(200, 160, 170, 20);
            chkCompleted.Checked = filter.FindCompleted;
            Label lblDates = new Label { Text = "Dates:", AutoSize = true, Location = new Point(12, 195) };
            dateSelector.SetBounds(12, 212, 250, 48);
            // Activities take no wildcard dates (see ActivityFilter.ToDateSelector).
            dateSelector.AllowWildcard = false;
            // Called after AllowWildcard is set and before the selector is added to the form.
            _filter.ToDateSelector(ref dateSelector);
            btnOK.Text = "OK";
            btnOK.SetBounds(402, 266, 75, 23);
            // OK has no DialogResult of its own; OnOK sets it only after the filter is written.
            btnOK.Click += OnOK;
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.SetBounds(483, 266, 75, 23);
            Controls.AddRange(new Control[] { chkInactive, chkCompleted, lblDates, dateSelector, btnOK, btnCancel });
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        private void AddList(string caption, CheckedListBox list, int left)
        {
            Controls.Add(new Label { Text = caption, AutoSize = true, Location = new Point(left, 10) });
            list.CheckOnClick = true;
            list.SetBounds(left, 28, 170, 120);
            Controls.Add(list);
        }

        /// <summary>Adds an item, checked when its id is in the filter's comma-separated list.</summary>
        private static void AddChoice(CheckedListBox list, string id, string text, string selected)
        {
            // Spaces are removed before the split, so "3, 7" checks ids "3" and "7". A null string
            // checks nothing.
            bool isChecked = Array.IndexOf((selected ?? string.Empty).Replace(" ", string.Empty).Split(','), id) >= 0;
            list.Items.Add(new Choice { Id = id, Text = text }, isChecked);
        }

        private static string CheckedIds(CheckedListBox list)
        {
            List<string> ids = new List<string>();
            foreach (Choice choice in list.CheckedItems)
                ids.Add(choice.Id);
            // Checked ids 1 and 3 give "1,3". With nothing checked the result is empty, which
            // means no restriction.
            return string.Join(",", ids.ToArray());
        }

        private void OnOK(object sender, EventArgs e)
        {
            // Each list replaces its whole setting, so ids in the old filter that are not in the
            // list are dropped.
            _filter.SubtypeFilter = CheckedIds(lstTypes);
            _filter.PriorityFilter = CheckedIds(lstPriorities);
            _filter.UserIDs = CheckedIds(lstUsers);
            _filter.FindInactive = chkInactive.Checked;
            _filter.FindCompleted = chkCompleted.Checked;
            _filter.FromDateSelector(dateSelector);
            DialogResult = DialogResult.OK;
            Close();
        }

        private class Choice
        {
            /// <summary>
            /// Id is what the filter stores; Text is what the list shows through ToString.
            /// </summary>
            public string Id;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }
    }
}
