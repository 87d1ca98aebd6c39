/*
 * Dialog that marks a MesaActivity complete. The two-argument constructor fills the type label,
 * subject, scheduler and status list, and builds the follow-up menu. OnLoad then restores the
 * history option and the last used status from the registry, overriding the status chosen earlier,
 * and OnClosing writes both back. OK stamps the completion time and status on the activity, saves
 * it through UpdateActivityItems and, if the option is on, writes one history record per distinct
 * contact. The follow-up menu opens a new appointment or task form seeded from this activity.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MesaUtilities;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace Mesa
{
    public partial class CompleteActivity : System.Windows.Forms.Form
    {

        /// <summary>
        /// Menu shown under the Follow Up button; the constructor builds it.
        /// </summary>
        private PopupContextMenu _popupFollowUp = null;
        private DateTime _completionDate;
        private int _defaultActitivityType = 1;

        public DateTime CompletionDate
        {
            get { return _completionDate; }
        }

        /// <summary>
        /// Set only by the two-argument constructor. The Load, Closing and OK handlers all call
        /// through it, so that constructor must be the one used.
        /// </summary>
        private MesaApiUi _mesaApiUi;
        private Guid _objectId;
        private MesaActivity _activity;
        private bool _bUpdateItems = true;

        public bool UpdateItems
        {
            get { return _bUpdateItems; }
            set { _bUpdateItems = value; }
        }

        public CompleteActivity()
        {
            InitializeComponent();
        }

        public CompleteActivity(MesaApiUi mesaApiUi, MesaActivity activity)
            : this()
        {
            _mesaApiUi = mesaApiUi;
            _activity = activity;
            _objectId = activity.ObjectId;
            // The label shows Appointment when the activity's task type counts as an appointment
            // type, and Task for anything else.
            lblType.Text = MesaActivityWorker.ActivitySubTypeIsAppointmentType(mesaApiUi, activity.TaskType) ? "Appointment" : "Task";
            tbxSubject.Text = activity.Subject;
            contactSchedulerCtrl.InitControl(activity.GetNameGuidType(), mesaApiUi);
            InitStatusList();
            // Follow Up... drops down the two kinds of follow-up activity.
            _popupFollowUp = new PopupContextMenu();
            foreach (ContextMenuArgsHelper item in new[] { new ContextMenuArgsHelper("Appointment", OnFollowupAppointment), new ContextMenuArgsHelper("Task", OnFollowupTask) })
                _popupFollowUp.MenuItems.Add(item.Text, item.Click);
            // Opens the menu at the button's left edge, offset down by the button's height so it
            // appears just below the button.
            splitbtnFollowUp.Click += delegate { _popupFollowUp.Show(splitbtnFollowUp, new System.Drawing.Point(0, splitbtnFollowUp.Height)); };
        }

        /// <summary>
        /// The first status is selected by default, then any label equal to Completed or Complete
        /// takes over, with the last such label winning: Open, Complete, Completed selects
        /// Completed. The finally block pairs EndUpdate with BeginUpdate even when loading the
        /// values throws.
        /// </summary>
        private void InitStatusList()
        {
            try
            {
                // Clear the lists
                cbxStatus.BeginUpdate();
                cbxStatus.Items.Clear();

                List<SchemaItemValue> statusValues = _mesaApiUi.GetDropDownValues(2, 1245);
                if ((statusValues != null) && (statusValues.Count > 0))
                {
                    // Add the SchemaItemValues to the list control.
                    SchemaItemValue schemaItemValue = null;
                    ValueListItem first = null;
                    ValueListItem newItem = null;
                    for (int n = 0; n < statusValues.Count; ++n)
                    {
                        schemaItemValue = statusValues[n];
                        newItem = this.cbxStatus.Items.Add(schemaItemValue, schemaItemValue.Label);
                        if (n == 0 ||
                            MesaUtilities.MesaUtilsBase.StringsAreEqual(schemaItemValue.Label, "Completed") ||
                            MesaUtilities.MesaUtilsBase.StringsAreEqual(schemaItemValue.Label, "Complete"))
                        {
                            first = newItem;
                        }
                    }

                    if (first != null)
                    {
                        cbxStatus.SelectedItem = first;
                    }
                    else
                    {
                        cbxStatus.Text = _activity.ActivityStatus; // Default to current status.
                    }
                }
            }
            finally
            {
                this.cbxStatus.EndUpdate();
            }
        }

        /// <summary>
        /// Adds each entry's id to the list. A user entry is swapped for that user's contact id,
        /// and empty or already present ids are skipped. For example, a scheduling user whose
        /// contact is also listed as a recipient adds one id, not two. Returns how many ids were
        /// added.
        /// </summary>
        private static int CreateHistoryEntriesAppendToListHelper(MesaApiUi mesaApiUi, ref List<Guid> objectList,
            LookupData ld)
        {
            int numAdded = 0;

            NameGuidType nameGuidType;
            for (int n = 0; n < ld.Count; ++n)
            {
                nameGuidType = ld[n];
                Guid id = nameGuidType.GuidId;
                if ((int)SchemaObjectType.User == nameGuidType.Type)
                {
                    // Retrieve the contact for this user
                    id = mesaApiUi.UserObjects.GetContactIdFromUser(nameGuidType.GuidId);
                }
                if (id == Guid.Empty)
                {
                    continue;
                }
                if (!objectList.Contains(id))
                {
                    objectList.Add(id);
                    numAdded++;
                }
            }

            return numAdded;
        }

        /// <summary>
        /// Gathers the distinct contacts from both sides of the scheduler, then asks for one
        /// history record per contact with the given name and regarding text. A failed record does
        /// not stop the rest. The result is false if any call returned an error string. The same
        /// Guid variable is passed by reference to every call.
        /// </summary>
        public static bool CreateHistoryEntries(MesaApiUi mesaApiUi, string newMesaObjName, string regarding,
            ContactSchedulerCtrl scheduler)
        {
            bool bSuccess = true;
            Guid guid;
            guid = new Guid();

            // Find the number of contacts.
            List<Guid> listObjectId = new List<Guid>();
            CreateHistoryEntriesAppendToListHelper(mesaApiUi, ref listObjectId, scheduler.ScheduledBy);
            CreateHistoryEntriesAppendToListHelper(mesaApiUi, ref listObjectId, scheduler.ScheduledFor);

            foreach (Guid contactId in listObjectId)
            {
                string errorString = mesaApiUi.MesaObjectCreateHistory(newMesaObjName, regarding,
                    contactId, ref guid);
                if (!String.IsNullOrEmpty(errorString))
                {
                    bSuccess = false;
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Returns true without saving when updates are turned off or the activity reports no
        /// change. Otherwise the fields are written into the activity's object first and that
        /// object is saved second. An error string from either stage returns false; an error in the
        /// first stage also skips the object save.
        /// </summary>
        private bool UpdateActivityItems()
        {
            // Save the object changes.
            if (!_bUpdateItems)
            {
                return true;
            }

            if (!_activity.Changed())
            {
                return true;
            }

            string errorString = _activity.SaveActivityChangesToObject(); // Save activity fields.

            if (!String.IsNullOrEmpty(errorString))
            {
                return false;
            }

            // Save the activity object.
            errorString = _mesaApiUi.MesaObjectSave(ref _activity.mesaObj);
            if (!String.IsNullOrEmpty(errorString))
            {
                return false;
            }

            return true; // Successfully updated the activity.
        }

        /// <summary>
        /// Stamps the activity completed now with the chosen status, saves it, and makes the
        /// history entries when asked. The form stays open if the activity cannot be saved.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            // The completion time and status are set on the activity before the save, so they stay
            // set even when the save fails and the dialog remains open.
            _completionDate = DateTime.Now;
            _activity.CompletionDateTime = _completionDate;
            _activity.ActivityStatus = cbxStatus.Text;
            if (!UpdateActivityItems())
            {
                MesaUtils.ShowErrMsg("Unable to save the completed activity.");
                return;
            }
            // A failure here only shows a message. The activity is already saved by this point,
            // and the dialog still closes with OK.
            if (cbxCreateHistory.Checked && !CreateHistoryEntries(_mesaApiUi, tbxSubject.Text, tbxNotes.Text, contactSchedulerCtrl))
            {
                MesaUtils.ShowErrMsg("Unable to create the history entries.");
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void OnCancel(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Because the designer turns on KeyPreview, Escape reaches this handler from any
            // control and cancels like the Cancel button.
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        /// <summary>
        /// 1 opens an appointment form and 2 opens a task form; any other value returns false
        /// without showing anything.
        /// </summary>
        private bool ShowFollowup(int activityType)
        {
            MesaActivityBaseForm form;
            switch (activityType)
            {
                case 1:
                    form = new MesaAppointmentForm(_mesaApiUi);
                    break;
                case 2:
                    form = new MesaTaskForm(_mesaApiUi);
                    break;
                default:
                    return false;

            }

            DateTime now = DateTime.Now;
            DialogResult result = DialogResult.Cancel;
            string followUpPrefix = string.Empty;
            string followUpSubject = "FOLLOW UP: ";
            // A FollowUpPrefix registry value replaces the default prefix. A subject that already
            // starts with the prefix is kept as is, so repeated follow-ups do not stack it: Call
            // client becomes FOLLOW UP: Call client, which then stays unchanged.
            if (_mesaApiUi.RegistryGetKeyValue("Calendar", "FollowUpPrefix", ref followUpPrefix))
                followUpSubject = followUpPrefix;

            string subject = string.Empty;
            if( _activity.Subject.StartsWith(followUpSubject) )
                subject = _activity.Subject;
            else 
                subject = followUpSubject + _activity.Subject;
            form.RelatedActivity = _activity.mesaObj.Id;
            // Overwrites the task type on this dialog's own activity before passing it to the new
            // form. The new activity starts now, ends one hour later and reuses both scheduler
            // lists. Any error text is shown and reported as false.
            _activity.TaskType = activityType;
            string error = form.NewActivity(this, _activity, contactSchedulerCtrl.ScheduledBy, contactSchedulerCtrl.ScheduledFor, subject, now, now.AddHours(1), ref result);
            if (error.Length > 0)
            {
                MesaUtils.ShowErrMsg(error);
                return false;
            }
            return true;
        }

        protected void OnFollowupAppointment(object sender, EventArgs args)
        {
            this.ShowFollowup(1);
        }

        protected void OnFollowupTask(object sender, EventArgs args)
        {
            this.ShowFollowup(2);
        }

        private void OnLoad(object sender, EventArgs e)
        {
            string value = string.Empty;
            // Any CompletionHistory value other than No, including a missing one, turns the
            // history option on, and the notes box is enabled only while it is on.
            _mesaApiUi.RegistryGetKeyValue("Activities", "CompletionHistory", ref value);
            cbxCreateHistory.Checked = false; // Make sure the option is off if 'No'.
            if ("No" != value)
                cbxCreateHistory.Checked = true; // Turn the option on. Default to 'Yes' if not in registry.
            tbxNotes.Enabled = cbxCreateHistory.Checked;
            // Load runs after the constructor, so a stored CompletionStatus replaces the status
            // chosen in InitStatusList.
            _mesaApiUi.RegistryGetKeyValue("Activities", "CompletionStatus", ref value);
            if (!String.IsNullOrEmpty(value))
                cbxStatus.Text = value; // Restore status to last use status.
        }

        /// <summary>
        /// Runs on every close, whether OK or Cancel, so the option and status text are remembered
        /// even for a cancelled dialog.
        /// </summary>
        private void OnClosing(object sender, FormClosingEventArgs e)
        {
            _mesaApiUi.RegistrySetKeyValue("Activities", "CompletionHistory", cbxCreateHistory.Checked ? "Yes" : "No");
            _mesaApiUi.RegistrySetKeyValue("Activities", "CompletionStatus", cbxStatus.Text); // Set completion status.
        }

        private void cbxCreateHistory_CheckedChanged(object sender, EventArgs e)
        {
            tbxNotes.Enabled = cbxCreateHistory.Checked;
        }
    }

    /// <summary>
    /// Pairs a menu caption with its click handler so the constructor can add the follow-up items
    /// in one loop.
    /// </summary>
    internal class ContextMenuArgsHelper
    {
        string _text;
        EventHandler _click;
        public ContextMenuArgsHelper(string text, EventHandler click)
        {
            _text = text;
            _click = click;
        }
        public string Text { get { return _text; } }
        public EventHandler Click { get { return _click; } }
    }
}
