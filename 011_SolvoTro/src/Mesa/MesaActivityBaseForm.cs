using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using MesaUtilities;
using System.Drawing;
using System.Linq;

namespace Mesa
    {
#if DUPLICATE // Mesa.ActivityDialogResult in SolvoTroContracts.cs (the fuller copy) builds
    public enum ActivityDialogResult
        {
        None,
        SendToMe,
        SendToAttendees,
        SendToUsers
        }
#endif

    public class MesaActivityBaseForm : Form
        {
        #region Members

        private bool loading = true;
        private int subType = 0;
        private int selectedSubType = -1;
        private readonly string SENDTOKEY = "mnuSendTo_";

        protected MesaApiUi mesaApiUi = null;
        protected bool createNew = false;

        protected List<MesaUtilities.SchemaSubType> SubTypes = null;
        private ActivityDialogResult activityDialogResult = ActivityDialogResult.None;

        public ActivityDialogResult ActivityDialogResult { get => activityDialogResult; set => activityDialogResult = value; }
        public MesaActivity CurrentActivity = null;
        public MesaActivityWorker ActivityWorker = new MesaActivityWorker();
        protected bool setttingPercentComplete = false;

        protected DataRow dataRowForReturn = null;
        private DataTable securityTable = null;
        private bool ignoreSecurityEvents = false;
        private Guid _relatedActivity = Guid.Empty;
        private bool _sendToVisible = true;
        private bool _cancelVisible = false;

        public Guid RelatedActivity
            {
            set
                {
                _relatedActivity = value;
                }
            }

        /// <summary>
        /// Setting null is ignored. Otherwise the lookup is added to the control's additional
        /// scheduled-for list rather than replacing ScheduledFor.
        /// </summary>
        public LookupData ScheduledFor
            {
            get
                {
                return contactSchedulerCtrl.ScheduledFor;
                }
            set
                {
                if (value != null)
                    {
                    contactSchedulerCtrl.additionalScheduleFor = value;
                    }
                }
            }

        public bool SendToVisible { get => _sendToVisible; set => _sendToVisible = value; }
        public bool CancelVisible { get => _cancelVisible; set => _cancelVisible = value; }

        /// <summary>
        /// True only when both the activity and its underlying object exist. Methods that reach
        /// mesaObj check this first.
        /// </summary>
        private bool ValidActivity
            {
            get
                {
                return (CurrentActivity != null && CurrentActivity.mesaObj != null);
                }
            }


        #endregion

        #region Constructor

        private MesaActivityBaseForm()
            {
            InitializeComponent();
            ultraToolbarsManager1.ToolClick += OnToolClick;
            }
        public MesaActivityBaseForm
            (
            MesaApiUi mesaApiUi,
            int subType
            )
            : this()
            {
            this.mesaApiUi = mesaApiUi;
            this.subType = subType;
            // Send To is enabled only when mail is configured. Visibility is set separately in
            // UpdateRibbonOptions.
            if (mesaApiUi != null)
                {
                ToolBase toolBase = null;
                if (GetToolBase("mnuSendTo", ref toolBase))
                    {
                    toolBase.SharedProps.Enabled = mesaApiUi.MailConfigured;
                    }          
                }
            }


        #endregion

        #region FormEvent Methods

        /// <summary>
        /// The order matters. The owner list must be filled before UpdateRibbonSecurity sets the
        /// owner value, and taskCombo must be assigned before InitTaskTypeList uses it. loading is
        /// cleared only after every list is filled.
        /// </summary>
        protected void FormLoad()
            {
            ultraToolbarsManager1.DrawFilter = new FlatButtonGroup();
            FillRibbonOwnerList();

            LoadSecurityData(false);
            UpdateRibbonSecurity();
            UpdateRibbonOptions();

            taskCombo = (PopupGalleryTool)ultraToolbarsManager1.Tools["ultracboTaskType"];
            InitTaskTypeList();
            InitStatusList();
            InitPriorityList();

            loading = false;

            }

        /// <summary>
        /// Complete and Delete are hidden for a new activity, since it has not been saved yet.
        /// </summary>
        private void UpdateRibbonOptions()
            {
            ToolBase toolBase = null;
            if (GetToolBase("ultraChkComplete", ref toolBase))
                {
                toolBase.SharedProps.Visible = !createNew;
                }
            if (GetToolBase("ultraBtnDelete", ref toolBase))
                {
                toolBase.SharedProps.Visible = !createNew;
                }
            if (GetToolBase("mnuSendTo", ref toolBase))
                {
                toolBase.SharedProps.Visible = _sendToVisible;
                }
            if (GetToolBase("ultraBtnCancel", ref toolBase))
                {
                toolBase.SharedProps.Visible = _cancelVisible;
                }
            }

        /// <summary>
        /// Save and Close saves the activity and closes the form as Updated, Cancel closes it,
        /// Delete deletes the activity and closes the form as Deleted; the security buttons set
        /// the activity's security. Checking Complete opens the completion dialog; once it is
        /// done the form closes as Completed, and if it is cancelled the button is unchecked again.
        /// </summary>
        private void OnToolClick(object sender, ToolClickEventArgs e)
            {
            if (!loading && ValidActivity)
                {
                switch (e.Tool.Key)
                    {
                    case "ultraBtnSaveAndClose":
                        if (SaveActivity())
                            {
                            CloseAs(ActivityDialogResult.Updated, DialogResult.OK);
                            }
                        return;
                    case "ultraBtnCancel":
                        CloseAs(ActivityDialogResult.NoUpdate, DialogResult.Cancel);
                        return;
                    case "ultraBtnDelete":
                        string error = mesaApiUi.MesaObjectDelete(CurrentActivity.ObjectId);
                        if (error.Length > 0)
                            {
                            MesaUtils.ShowFormatedErrMsg("Unable to delete the activity.", error);
                            return;
                            }
                        CloseAs(ActivityDialogResult.Deleted, DialogResult.OK);
                        return;
                    case "ultracboTaskType":
                        // A type picked from the gallery; UpdateActivity gives it to the activity.
                        GalleryToolItem picked = ((PopupGalleryTool)e.Tool).SelectedItem;
                        if (picked != null)
                            {
                            SetTaskType(MesaUtilsBase.ParseInteger(picked.Key, -1));
                            }
                        return;
                    }
                if (!ignoreSecurityEvents && e.Tool.Key.StartsWith("Security_"))
                    {
                    UpdateActivitySecurity(e.Tool.Key);
                    }
                }
            StateButtonTool checkTool = e.Tool as StateButtonTool;
            if (loading || e.Tool.Key != "ultraChkComplete" || checkTool == null || !checkTool.Checked || !ValidActivity)
                {
                return;
                }
            using (CompleteActivity completeActivity = new CompleteActivity(mesaApiUi, CurrentActivity))
                {
                if (completeActivity.ShowDialog(this) != DialogResult.OK)
                    {
                    checkTool.Checked = false;
                    return;
                    }
                }
            CloseAs(ActivityDialogResult.Completed, DialogResult.OK);
            }

        private void CloseAs(ActivityDialogResult activityResult, DialogResult result)
            {
            ActivityDialogResult = activityResult;
            DialogResult = result;
            Close();
            }

        /// <summary>
        /// Copies the form into the activity and saves it. A new activity is created first
        /// under its subject and type, then gets its scheduled for/by people and the activity it
        /// follows up as relations. Errors are shown and leave the form open.
        /// </summary>
        private bool SaveActivity()
            {
            MesaApi api = mesaApiUi;
            UpdateActivity();
            string error = CurrentActivity.SaveActivityChangesToObject();
            bool isNew = CurrentActivity.ObjectId == Guid.Empty;
            if (error.Length == 0 && isNew)
                {
                string name = CurrentActivity.Subject;
                Guid id = Guid.Empty;
                error = api.CreateNewObject(ActivityFields.ObjectType, ref name, ref id, CurrentActivity.TaskType);
                CurrentActivity.mesaObj.ObjectId = id;
                }
            if (error.Length == 0)
                {
                error = api.MesaObjectSave(ref CurrentActivity.mesaObj);
                }
            if (error.Length == 0 && isNew)
                {
                foreach (string relations in contactSchedulerCtrl.RelationStrings)
                    {
                    error += api.MesaObjectSetMultipleRelationships(CurrentActivity.GetNameGuidType(), relations);
                    }
                if (_relatedActivity != Guid.Empty)
                    {
                    error += api.MesaObjectRelate(CurrentActivity.ObjectId, _relatedActivity, true);
                    }
                }
            if (error.Length > 0)
                {
                MesaUtils.ShowFormatedErrMsg("Unable to save the activity.", error);
                return false;
                }
            return true;
            }

        /// <summary>Fills the form with the activity and shows it.</summary>
        private DialogResult ShowActivityDialog(IWin32Window owner)
            {
            FormLoad();
            ShowActivity();
            return ShowDialog(owner);
            }

        /// <summary>
        /// Opens a saved activity in the form.
        /// </summary>
        /// <returns>An error message, or empty when the form was shown.</returns>
        public string OpenActivity(IWin32Window owner, Guid activityId, ref DialogResult res)
            {
            res = DialogResult.Cancel;
            CurrentActivity = MesaObjectToActivity(activityId);
            if (!ValidActivity)
                {
                return "Not a valid activity object";
                }
            contactSchedulerCtrl.InitControl(CurrentActivity.mesaObj.GetNameGuidType(), mesaApiUi);
            CurrentActivity.RequireDates = IsAppointment(CurrentActivity.TaskType);
            res = ShowActivityDialog(owner);
            return string.Empty;
            }

        #endregion

        #region Private Methods

        /// <summary>
        /// Always returns a non-null activity when the user is logged in, even if the fetch fails.
        /// In that case mesaObj may still be unset, so callers test ValidActivity. Returns null
        /// when not logged in.
        /// </summary>
        protected MesaActivity MesaObjectToActivity
            (
            Guid mesaObjId
            )
            {
            MesaActivity activity = null;

            if ((mesaApiUi == null) || (!mesaApiUi.LoggedIn))
                {
                MesaUtils.ShowErrMsg("User not logged in.");
                }
            else
                {
                MesaObject mesaObj = null;
                activity = new MesaActivity();

                if (Guid.Empty != mesaObjId)
                    {
                    // The wait cursor is restored right after the fetch, before any error message
                    // is shown.
                    Cursor.Current = Cursors.WaitCursor;
                    string errMsg = mesaApiUi.MesaObjectGet(mesaObjId, ref mesaObj);
                    Cursor.Current = Cursors.Default;
                    // Treat a reported error or a missing object as a failure, so neither a
                    // partial object nor a silent null is populated.
                    if ((errMsg.Length > 0) || (mesaObj == null))
                        {
                        MesaUtils.ShowFormatedErrMsg("Unable to retrieve the activity.", errMsg);
                        return activity;
                        }
                    activity.Populate(mesaObj);
                    }
                else
                    {
                    // A new object carries the form's subType, which sets the default task type
                    // for new items.
                    mesaObj = new MesaObject(Guid.Empty, "", MesaUtilities.ActivityFields.ObjectType, subType);
                    activity.mesaObj = mesaObj;
                    }
                }

            return activity;
            }

        /// <summary>
        /// An activity counts as completed only when CompletionDateTime holds a DateTime; a null or
        /// any other value means open.
        /// </summary>
        protected bool IsCompletedActivity()
            {
            return (CurrentActivity != null && CurrentActivity.CompletionDateTime is DateTime);
            }

        private void InitPriorityList()
            {
            ultracboPriority.Items.Clear();
            Array priorityList = Enum.GetValues(typeof(MesaObjectPriority));
            foreach (MesaObjectPriority item in priorityList)
                {
                ultracboPriority.Items.Add((int)item, item.ToString());
                }
            // The first priority is selected only when the enum produced at least one item; an
            // empty list would make SelectedIndex 0 invalid.
            if (ultracboPriority.Items.Count == 0)
                {
                return;
                }
            ultracboPriority.SelectedIndex = 0;
            }

        private void InitStatusList()
            {
            try
                {
                ultracboStatus.BeginUpdate();
                ultracboStatus.Items.Clear();

                // Each item's data value is the SchemaItemValue itself, but ShowActivity and
                // UpdateActivity match and store the status by its display text.
                List<SchemaItemValue> statuses = mesaApiUi.GetDropDownValues(ActivityFields.ObjectType, GenericFields.Status);
                if (statuses != null && statuses.Count > 0)
                    {
                    SchemaItemValue status = null;
                    ValueListItem firstStatus = null;
                    ValueListItem toAdd = null;
                    for (int i = 0; i < statuses.Count; i++)
                        {
                        status = statuses[i];
                        toAdd = ultracboStatus.Items.Add(status, status.Label);
                        // The selection is overwritten on each match, so the last "In Progress"
                        // entry wins. If there is none, the first status is used.
                        if (i == 0 || MesaUtilsBase.StringsAreEqual(status.Label, "In Progress"))
                            {
                            firstStatus = toAdd;
                            }
                        }
                    if (firstStatus != null)
                        {
                        ultracboStatus.SelectedItem = firstStatus;
                        }
                    }
                }
            finally
                {
                ultracboStatus.EndUpdate();
                }
            }

        /// <summary>
        /// The gallery stays disabled when there are no subtypes, so an empty list cannot be
        /// opened.
        /// </summary>
        private void InitTaskTypeList()
            {
            taskCombo.Items.Clear();
            if (SubTypes != null && SubTypes.Count > 0)
                {
                foreach (SchemaSubType item in SubTypes)
                    {
                    taskCombo.Items.Add(new GalleryToolItem(item.Id.ToString(), item.Name));
                    }
                }
            taskCombo.SharedProps.Enabled = (taskCombo.Items.Count > 0);
            }

        /// <summary>
        /// Only subtypes that exist in the gallery and are not negative are accepted. Otherwise
        /// selectedSubType stays -1, and UpdateActivity then leaves TaskType untouched.
        /// </summary>
        private void SetTaskType(int subType)
            {
            if (subType >= 0 && taskCombo.Items.Exists(subType.ToString()))
                {
                selectedSubType = subType;
                SetRollOverSetting(subType);
                GalleryToolItem item = taskCombo.Items[subType.ToString()];
                taskCombo.SharedProps.Caption = item.Title;
                }
            }

        private void SetRollOverSetting(int subType)
            {
            bool doRoll = GetRollOverSetting(subType);
            }

        protected virtual void ShowActivity()
            {
            if (ActivityWorker != null && CurrentActivity == null)
                {
                return;
                }
            loading = true;
            // loading is raised so that handlers fired by filling the controls can tell that these
            // changes did not come from the user.
            SetTaskType(CurrentActivity.TaskType);
            this.ultracboStatus.Text = CurrentActivity.ActivityStatus;
            this.ultracboPriority.Value = (int)CurrentActivity.Priority;

            StateButtonTool checkTool = ultraToolbarsManager1.Tools["ultraChkComplete"] as StateButtonTool;
            if (checkTool != null)
                {
                checkTool.Checked = IsCompletedActivity();
                }

            this.ultratxtSubject.Text = CurrentActivity.Subject;
            this.ultraTextDescription.Text = CurrentActivity.Description;

            ultraColorActivityColor.Color = MesaUtils.GetSafeColor(CurrentActivity.ActivityColor);

            SetCaption();
            UpdateActivity();
            // Filling the controls must finish before this call, so that the values just displayed
            // become the saved baseline.
            CurrentActivity.SaveActivityChangesToObject();
            loading = false;
            }

        protected virtual void UpdateActivity()
            {
            if (CurrentActivity == null)
                {
                return;
                }

            int emailOptions = 0;
            object startDateTime;
            object endDateTime;
            DateTime dtRemind = DateTime.MinValue;
            bool allDayEvent = false;
            bool popupEnabled = false;
            bool emailEnabled = false;
            bool rollOver = false;

            // The form shows no date or reminder controls, so these keep the activity's values.
            startDateTime = CurrentActivity.StartDateTime;
            endDateTime = CurrentActivity.EndDateTime;
            dtRemind = CurrentActivity.ReminderDateTime;
            allDayEvent = CurrentActivity.AllDayEvent;
            popupEnabled = CurrentActivity.PopupEnabled;
            emailEnabled = CurrentActivity.EmailEnabled;
            emailOptions = CurrentActivity.EmailOptions;
            rollOver = CurrentActivity.RollOver;

            // Level 3 means the reminder on/off state or its time differs from the values about to
            // be written. Level 2 means only the scheduled people changed. Level 1 means neither
            // changed. The checks must run before the assignments below, because they compare old
            // against new.
            if (CurrentActivity.PopupEnabled != (DateTime.MinValue != dtRemind) ||
                !CurrentActivity.ReminderDateTime.Equals(dtRemind))
                {
                CurrentActivity.ReminderRefreshLevel = 3;
                }
            else if (contactSchedulerCtrl.RelationshipsChanged)
                {
                CurrentActivity.ReminderRefreshLevel = 2;
                }
            else
                {
                CurrentActivity.ReminderRefreshLevel = 1;
                }

            CurrentActivity.SetDateRange(startDateTime, endDateTime, false);
            CurrentActivity.PopupEnabled = popupEnabled;
            CurrentActivity.EmailEnabled = emailEnabled;
            CurrentActivity.ReminderDateTime = dtRemind;
            CurrentActivity.AllDayEvent = allDayEvent;
            CurrentActivity.EmailOptions = emailOptions;
            CurrentActivity.RollOver = rollOver;
            CurrentActivity.RemindScheduledFor = CurrentActivity.PopupEnabled || CurrentActivity.EmailEnabled;
            CurrentActivity.ScheduledForCount = contactSchedulerCtrl.ScheduledFor.Count;
            // Only edited fields are copied back, so a value the control cannot show exactly does
            // not overwrite the stored one.
            if (ultraColorActivityColor.Modified)
                {
                CurrentActivity.ActivityColor = ultraColorActivityColor.Color.ToArgb();
                }
            if (ultratxtSubject.Modified)
                {
                CurrentActivity.Subject = ultratxtSubject.Text;
                }
            if (ultraTextDescription.Modified)
                {
                CurrentActivity.Description = ultraTextDescription.Text;
                }
            // A value of -1 means no type was chosen from the gallery.
            if (selectedSubType >= 0)
                {
                CurrentActivity.TaskType = selectedSubType;
                }
            CurrentActivity.ActivityStatus = ultracboStatus.Text;
            CurrentActivity.Priority = (MesaObjectPriority)MesaUtilsBase.ParseInteger(ultracboPriority.Value, (int)CurrentActivity.Priority);
            }

        /// <summary>
        /// Creates a new appointment with all of the properties pre-set.
        /// </summary>
        /// <returns>null if there was an error</returns>
        public string CreateNew
            (
            IWin32Window owner,
            string subject,
            string location,
            DateTime startDateTime,
            DateTime endDateTime,
            bool allDayEvent,
            string description,
            bool reminderSet,
            int reminderMinutesBeforeStart,
            DateTime reminderTime,
            ref DialogResult res
            )
            {
            // Nothing assigns this before it is returned, so callers always receive an empty
            // string. The dialog outcome is reported through res.
            string newMesaGuid = string.Empty;
            bool isAppointment = IsAppointment(subType);
            Guid objectId = Guid.Empty;
            // Cancel is preset so that res is already Cancel when the activity cannot be created
            // and no dialog is shown.
            res = DialogResult.Cancel;
            // An empty id creates a new, unsaved object instead of loading an existing one.
            CurrentActivity = MesaObjectToActivity(objectId);

            if (ValidActivity)
                {
                object calendarStart = null;
                object calendarEnd = null;
                NameGuidType nameGuidType = CurrentActivity.mesaObj.GetNameGuidType();
                contactSchedulerCtrl.InitControl(nameGuidType, mesaApiUi);
                contactSchedulerCtrl.SetInitialScheduledBy(mesaApiUi.MyInformation.UserId);
                string strAutoSchedule = string.Empty;
                mesaApiUi.GetUserSetting("AutoScheduleFor", ref strAutoSchedule);
                // Scheduling for the current user is on by default. It is turned off only when the
                // saved setting parses as false.
                if (MesaUtilsBase.ParseBoolean(strAutoSchedule, true))
                    {
                    contactSchedulerCtrl.SetInitialScheduledFor(mesaApiUi.MyInformation.UserId);
                    }

                string task_status = MesaUtilsBase.ParseString(mesaApiUi.GetDefaultValue(ActivityFields.ObjectType, GenericFields.Status));
                // If no default status is configured, use "In Progress", which is the same value
                // InitStatusList prefers.
                if (string.IsNullOrEmpty(task_status))
                    {
                    task_status = "In Progress";
                    }
                ultracboStatus.Text = task_status;
                CurrentActivity.ActivityStatus = task_status;

                createNew = true;
                CurrentActivity.RequireDates = isAppointment;
                calendarStart = startDateTime;
                calendarEnd = endDateTime;
                CurrentActivity.RollOver = GetRollOverSetting(subType);
                CurrentActivity.SetDateRange(calendarStart, calendarEnd, true);
                CurrentActivity.TaskType = subType;
                CurrentActivity.ActivityColor = mesaApiUi.GetUsersPersonalColor().ToArgb();
                CurrentActivity.Subject = subject;
                CurrentActivity.Location = location;
                CurrentActivity.AllDayEvent = allDayEvent;
                CurrentActivity.Description = description;
                // An all-day event ends on the day it starts, regardless of the end passed in.
                if (CurrentActivity.AllDayEvent)
                    {
                    CurrentActivity.EndDateTime = CurrentActivity.StartDateTime;
                    }

                // The saved defaults are applied first so that an explicit reminder from the
                // caller can replace them.
                RetrieveReminderOptions();
                if (reminderSet)
                    {
                    CurrentActivity.PopupEnabled = reminderSet;
                    DateTime dtCurrentStart = MesaUtilsBase.ParseDate(CurrentActivity.StartDateTime);
                    // A reminder 30 minutes before a 9:00 start gives 8:30. A reminderTime other
                    // than DateTime.MaxValue overrides this offset.
                    CurrentActivity.ReminderDateTime = dtCurrentStart.AddMinutes(-1 * reminderMinutesBeforeStart);
                    if (reminderTime != DateTime.MaxValue)
                        {
                        CurrentActivity.ReminderDateTime = reminderTime;
                        }
                    }

                res = ShowActivityDialog(owner);
                }
            return newMesaGuid;
            }

        /// <summary>
        /// Reads the per-type roll-over flag stored as "RollSubType_&lt;type&gt;" in the Calendar
        /// settings. Only the exact string "True" counts as enabled, so "true" or a missing value
        /// returns false.
        /// </summary>
        private bool GetRollOverSetting
            (
            int taskType
            )
            {
            bool rollOver = false;
            string taskTypeAsString = taskType.ToString();
            string rollSubSetting = "RollSubType_" + taskTypeAsString;
            string rt = string.Empty;
            mesaApiUi.RegistryGetKeyValue("Calendar", rollSubSetting, ref rt);
            if (rt == "True")
                {
                rollOver = true;
                }
            else
                {
                rollOver = false;
                }
            return rollOver;
            }

        /// <summary>
        /// Creates a new activity from an existing activity.
        /// </summary>
        /// <param name="copyFrom">The activity to be copied from.  All of the attributes of this activity are duplicated.</param>
        /// <param name="subject">The subject.  If the subject is null, the subject from the copyFrom activity will be used.</param>
        /// <param name="startDateTime">The start date.  If this is not a DateTime, the date from the copyFrom activity will be used.</param>
        /// <param name="endDateTime">The end date.  If this is not a DateTime, the date from the copyFrom activity will be used.</param>
        /// <returns>null if there was an error</returns>
        public string NewActivity
            (
            IWin32Window owner,
            MesaActivity activity,
            LookupData scheduledBy,
            LookupData scheduledFor,
            string subject,
            object startDateTime,
            object endDateTime,
            ref DialogResult res
            )
            {
            string newMesaGuid = string.Empty;
            // The appointment check uses the source activity's type, not the form's subType.
            bool isAppointment = IsAppointment(activity.TaskType);
            Guid objectId = Guid.Empty;
            res = DialogResult.Cancel;

            CurrentActivity = MesaObjectToActivity(objectId);
            if (!ValidActivity)
                {
                // Unlike CreateNew, this returns a message and never shows the dialog when no
                // object could be created.
                return "Not a valid activity object";
                }
            contactSchedulerCtrl.InitControl(CurrentActivity.mesaObj.GetNameGuidType(), mesaApiUi);
            contactSchedulerCtrl.ScheduledBy = scheduledBy;
            contactSchedulerCtrl.ScheduledFor = scheduledFor;
            createNew = true;
            CurrentActivity.RequireDates = isAppointment;

            CurrentActivity.Subject = activity.Subject;
            if (subject != null)
                {
                CurrentActivity.Subject = subject;
                }
            CurrentActivity.Location = activity.Location;
            CurrentActivity.Description = activity.Description;

            object calendarStart;
            object calendarEnd;
            // Both dates must be DateTime values for the caller's range to be used. If either one
            // is not, both are taken from the source activity so the range stays consistent.
            if ((startDateTime is DateTime) && (endDateTime is DateTime))
                {
                calendarStart = startDateTime;
                calendarEnd = endDateTime;
                }
            else
                {
                calendarStart = activity.StartDateTime;
                calendarEnd = activity.EndDateTime;
                }

            CurrentActivity.SetDateRange(calendarStart, calendarEnd, true);
            CurrentActivity.AllDayEvent = activity.AllDayEvent;
            CurrentActivity.TaskType = activity.TaskType;
            CurrentActivity.Priority = activity.Priority;
            CurrentActivity.ActivityColor = activity.ActivityColor;
            CurrentActivity.PopupEnabled = activity.PopupEnabled;
            CurrentActivity.EmailEnabled = activity.EmailEnabled;
            CurrentActivity.EmailOptions = activity.EmailOptions;
            RetrieveReminderOptions();

            res = ShowActivityDialog(owner);
            return newMesaGuid;
            }

        public bool IsAppointment
            (
            int activitySubType
            )
            {
            bool isAppointment = MesaActivityWorker.ActivitySubTypeIsAppointmentType(mesaApiUi, activitySubType);
            return isAppointment;
            }

        /// <summary>
        /// The date must be derived first, because popup and email defaults are only applied when a
        /// reminder time exists. An EmailOptions value above zero turns email on; a missing or
        /// unparsable value leaves it off.
        /// </summary>
        private void RetrieveReminderOptions()
            {
            RetrieveReminderDateOption();
            if (CurrentActivity.ReminderDateTime != DateTime.MinValue)
                {
                string prVal = string.Empty;
                mesaApiUi.RegistryGetKeyValue("Calendar", "PopupReminder", ref prVal);
                CurrentActivity.PopupEnabled = MesaUtilsBase.ParseBoolean(prVal, false);
                int val = 0;
                // prVal still holds the popup value here. If the EmailOptions lookup fails, val
                // stays 0 and email is disabled.
                if (mesaApiUi.RegistryGetKeyValue("Calendar", "EmailOptions", ref prVal))
                    {
                    val = MesaUtilsBase.ParseInteger(prVal, 0);
                    }
                CurrentActivity.EmailEnabled = (val > 0);
                CurrentActivity.EmailOptions = val;
                }
            }

        /// <summary>
        /// Derives the reminder time from the saved per-user span and the activity's start. If the
        /// start cannot be parsed as a date, the reminder is left unchanged.
        /// </summary>
        private void RetrieveReminderDateOption()
            {
            bool isAppointment = IsAppointment(CurrentActivity.TaskType);
            string prVal = string.Empty;
            if (isAppointment)
                {
                mesaApiUi.RegistryGetKeyValue("Calendar", "AppointmentReminder", ref prVal);
                }
            else
                {
                mesaApiUi.RegistryGetKeyValue("Calendar", "TaskReminder", ref prVal);
                }
            TimeSpan reminderSpan = MesaUtilsBase.ParseTimeSpan(prVal);
            // Use the built-in default when the saved setting is missing or unreadable: 15 minutes
            // before an appointment, or 8:00 on the day of a task.
            if (reminderSpan == TimeSpan.MinValue)
                {
                if (isAppointment)
                    {
                    reminderSpan = new TimeSpan(0, 15, 0);   // Default of 15 minutes
                    }
                else
                    {
                    reminderSpan = new TimeSpan(8, 0, 0);    // Default of 8 AM
                    }
                }
            // ParseTimeSpan returns TimeSpan.MinValue when it cannot parse, and the block above
            // replaces that with a default. So this test only fails if that sentinel is still
            // present.
            if (reminderSpan > TimeSpan.MinValue)
                {
                DateTime dtCurrentStart = MesaUtilsBase.ParseDate(CurrentActivity.StartDateTime);
                if (dtCurrentStart != DateTime.MinValue)
                    {
                    // An appointment reminder is an offset before the start, so 15 minutes before
                    // a 10:00 start gives 9:45. A task reminder is a time of day on the start
                    // date, so an 8-hour span on a start of 14:30 gives 8:00 that same day.
                    if (isAppointment)
                        {
                        CurrentActivity.ReminderDateTime = dtCurrentStart - reminderSpan;
                        }
                    else
                        {
                        CurrentActivity.ReminderDateTime = dtCurrentStart.Date + reminderSpan;
                        }
                    }
                }
            }

        /// <summary>
        /// The caption is "&lt;subject&gt; - Appointment" or "&lt;subject&gt; - Task", followed by
        /// " (Completed)" when completed. With no subject, only the type is shown.
        /// </summary>
        public void SetCaption()
            {
            string subject = CurrentActivity.Subject;
            string caption = string.Empty;
            if (IsAppointment(CurrentActivity.TaskType))
                {
                caption = "Appointment";
                }
            else
                {
                caption = "Task";
                }
            if (IsCompletedActivity())
                {
                caption += " (Completed)";
                }
            if (string.IsNullOrEmpty(subject))
                {
                ultraToolbarsManager1.Ribbon.Caption = caption;
                }
            else
                {
                ultraToolbarsManager1.Ribbon.Caption = string.Format("{0} - {1}", subject, caption);
                }
            }

        #endregion

        #region Security Methods

        private void FillRibbonOwnerList()
            {
            ComboBoxTool cboSecurityOwner = null;
            if (GetToolComboBox("Security_Owner", out cboSecurityOwner))
                {
                mesaApiUi.FillOwnerList(cboSecurityOwner);
                cboSecurityOwner.ValueList.SortStyle = ValueListSortStyle.Ascending;
                }
            }

        private void UpdateRibbonSecurity()
            {
            AccessLevel access = AccessLevel.Invalid;
            Guid ownerId = Guid.Empty;
            if (ValidActivity)
                {
                access = CurrentActivity.AccessLevel;
                ownerId = CurrentActivity.OwnerId;
                }
            UpdateRibbonSecurity(access, ownerId);
            EnableRibbonSecurity();
            }

        private void UpdateRibbonSecurity
            (
            AccessLevel accessLevel,
            Guid ownerId
            )
            {
            UpdateRibbonSecurity(accessLevel);
            UpdateRibbonSecurity(ownerId);
            }

        /// <summary>
        /// ignoreSecurityEvents suppresses tool handlers while the checks are set from code.
        /// Default clears all four buttons; any other level checks exactly one of them.
        /// </summary>
        private void UpdateRibbonSecurity
            (
            AccessLevel accessLevel
            )
            {
            ignoreSecurityEvents = true;

            StateButtonTool btnSecPublic = null;
            StateButtonTool btnSecPrivate = null;
            StateButtonTool btnSecReadOnly = null;
            StateButtonTool btnSecCustom = null;
            if (GetToolStateButton("Security_Public", out btnSecPublic) &&
                GetToolStateButton("Security_Private", out btnSecPrivate) &&
                GetToolStateButton("Security_ReadOnly", out btnSecReadOnly) &&
                GetToolStateButton("Security_Custom", out btnSecCustom))
                {
                switch (accessLevel)
                    {
                    case AccessLevel.Public:
                        btnSecPublic.Checked = true;
                        break;
                    case AccessLevel.ReadOnly:
                        btnSecReadOnly.Checked = true;
                        break;
                    case AccessLevel.Private:
                        btnSecPrivate.Checked = true;
                        break;
                    case AccessLevel.Custom:
                        btnSecCustom.Checked = true;
                        break;
                    case AccessLevel.Invalid:
                        btnSecPublic.Checked = false;
                        btnSecPrivate.Checked = false;
                        btnSecReadOnly.Checked = false;
                        btnSecCustom.Checked = false;
                        break;
                    default:
                        break;
                    }
                }

            ignoreSecurityEvents = false;
            }

        /// <summary>
        /// An empty owner id clears the text, because an empty Guid is not an owner in the list.
        /// </summary>
        private void UpdateRibbonSecurity
            (
            Guid ownerId
            )
            {
            ignoreSecurityEvents = true;
            ComboBoxTool cboOwner = null;
            if (GetToolComboBox("Security_Owner", out cboOwner))
                {
                if (ownerId == Guid.Empty)
                    {
                    cboOwner.Text = string.Empty;
                    }
                else
                    {
                    cboOwner.Value = ownerId;
                    }
                }
            ignoreSecurityEvents = false;
            }

        /// <summary>
        /// Every security tool is disabled unless there is a valid activity and the current user
        /// may edit security for its owner.
        /// </summary>
        private void EnableRibbonSecurity()
            {
            bool enabled = false;
            if (ValidActivity)
                {
                enabled = mesaApiUi.AllowedToEditSecurity(CurrentActivity.OwnerId);
                }
            ToolBase toolBase;
            toolBase = null;
            if (GetToolBase("Security_Owner", ref toolBase))
                {
                toolBase.SharedProps.Enabled = enabled;
                }
            if (GetToolBase("Security_Public", ref toolBase))
                {
                toolBase.SharedProps.Enabled = enabled;
                }
            if (GetToolBase("Security_Private", ref toolBase))
                {
                toolBase.SharedProps.Enabled = enabled;
                }
            if (GetToolBase("Security_ReadOnly", ref toolBase))
                {
                toolBase.SharedProps.Enabled = enabled;
                }
            if (GetToolBase("Security_Custom", ref toolBase))
                {
                toolBase.SharedProps.Enabled = enabled;
                }
            if (GetToolBase("Security_SetAccessList", ref toolBase))
                {
                toolBase.SharedProps.Enabled = enabled;
                }
            }

        /// <summary>
        /// Only a button that ends up checked changes the access level. These levels drop any
        /// custom access table, both on the activity and in the cached copy.
        /// </summary>
        private void UpdateActivitySecurity
            (
            string key
            )
            {
            StateButtonTool btn = null;
            ComboBoxTool cbo = null;
            switch (key)
                {
                case "Security_Owner":
                    if (GetToolComboBox(key, out cbo))
                        {
                        CurrentActivity.OwnerId = cbo.Value.ParseGuid();
                        }
                    break;
                case "Security_Public":
                    if (GetToolStateButton(key, out btn) && btn.Checked)
                        {
                        CurrentActivity.AccessLevel = AccessLevel.Public;
                        CurrentActivity.SecurityTable = null;
                        securityTable = null;
                        }
                    break;
                case "Security_ReadOnly":
                    if (GetToolStateButton(key, out btn) && btn.Checked)
                        {
                        CurrentActivity.AccessLevel = AccessLevel.ReadOnly;
                        CurrentActivity.SecurityTable = null;
                        securityTable = null;
                        }
                    break;
                case "Security_Private":
                    if (GetToolStateButton(key, out btn) && btn.Checked)
                        {
                        CurrentActivity.AccessLevel = AccessLevel.Private;
                        CurrentActivity.SecurityTable = null;
                        securityTable = null;
                        }
                    break;
                default:
                    break;
                }
            }

        /// <summary>
        /// Returns false instead of throwing when the key is not in the toolbar collection.
        /// </summary>
        private bool GetToolBase
            (
            string toolKey,
            ref ToolBase toolBaseItem
            )
            {
            toolBaseItem = null;
            if (ultraToolbarsManager1.Tools.Exists(toolKey))
                {
                toolBaseItem = ultraToolbarsManager1.Tools[toolKey];
                }
            return toolBaseItem != null;
            }

        /// <summary>
        /// Also returns false when the tool exists but is not a ComboBoxTool.
        /// </summary>
        private bool GetToolComboBox
            (
            string toolKey,
            out ComboBoxTool comboBox
            )
            {
            comboBox = null;
            ToolBase toolBase = null;
            if (GetToolBase(toolKey, ref toolBase))
                {
                comboBox = toolBase as ComboBoxTool;
                }
            return comboBox != null;
            }

        private bool GetToolStateButton
            (
            string toolKey,
            out StateButtonTool stateButton
            )
            {
            stateButton = null;
            ToolBase toolBase = null;
            if (GetToolBase(toolKey, ref toolBase))
                {
                stateButton = toolBase as StateButtonTool;
                }
            return stateButton != null;
            }

        /// <summary>
        /// For a saved activity, the custom access table is fetched once and only on request; it
        /// comes from the fourth table of the full-object result. For a new activity still at
        /// Default, the type's default access, owner and table are applied. If no defaults exist,
        /// it becomes Public, owned by the current user.
        /// </summary>
        private void LoadSecurityData
            (
            bool fullData
            )
            {
            if (ValidActivity)
                {
                DataSet securityData = null;
                if (CurrentActivity.mesaObj.ObjectId != Guid.Empty)
                    {
                    if (fullData && CurrentActivity.AccessLevel == AccessLevel.Custom && securityTable == null)
                        {
                        securityData = mesaApiUi.GetFullObjectWithSecurity(CurrentActivity.mesaObj.ObjectId);
                        if (securityData != null && securityData.Tables.Count >= 4)
                            {
                            securityTable = securityData.Tables[3];
                            }
                        }
                    }
                else
                    {
                    if (CurrentActivity.AccessLevel == AccessLevel.Invalid)
                        {
                        securityData = mesaApiUi.GetDefaultSecurityByType(ActivityFields.ObjectType);
                        // At least two tables are needed, because the second one supplies the
                        // access table, and the first table must have a row to read access and
                        // owner from.
                        if (securityData != null && securityData.Tables.Count >= 2 && securityData.Tables[0].Rows.Count > 0)
                            {
                            CurrentActivity.AccessLevel = (AccessLevel)securityData.Tables[0].Rows[0]["access"];
                            CurrentActivity.OwnerId = securityData.Tables[0].Rows[0]["owner"].ParseGuid();
                            CurrentActivity.SecurityTable = securityData.Tables[1];
                            }
                        else
                            {
                            CurrentActivity.AccessLevel = AccessLevel.Public;
                            CurrentActivity.OwnerId = mesaApiUi.MyInformation.UserId;
                            CurrentActivity.SecurityTable = null;
                            }
                        securityTable = CurrentActivity.SecurityTable;
                        }
                    }
                }
            }

        internal bool VerifySecurityChange
            (
            ref LookupData changedObjects
            )
            {
            bool proceed = true;
            return proceed;
            }

        #endregion


        #region Windows Form Designer generated code

        protected Infragistics.Win.UltraWinToolbars.UltraToolbarsManager ultraToolbarsManager1;
        private Infragistics.Win.UltraWinToolbars.PopupGalleryTool taskCombo;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MesaActivityBaseForm_Toolbars_Dock_Area_Left;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MesaActivityBaseForm_Toolbars_Dock_Area_Right;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MesaActivityBaseForm_Toolbars_Dock_Area_Top;
        private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _MesaActivityBaseForm_Toolbars_Dock_Area_Bottom;
        protected System.Windows.Forms.Panel panel;
        protected UltraButton buttonShowDetails;
        protected ContactSchedulerCtrl contactSchedulerCtrl;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor ultracboStatus;
        private Infragistics.Win.UltraWinEditors.UltraComboEditor ultracboPriority;
        private System.Windows.Forms.Label label9;
        private Infragistics.Win.UltraWinEditors.UltraColorPicker ultraColorActivityColor;
        private System.Windows.Forms.Label label7;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor ultraTextDescription;
        private System.Windows.Forms.Label label5;
        protected Infragistics.Win.UltraWinEditors.UltraTextEditor ultratxtSubject;
        private System.Windows.Forms.Label label1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
            {
            if (disposing)
                {
                if (components != null)
                    {
                    components.Dispose();
                    }
                }
            base.Dispose(disposing);
            }


        #region Code generated by the Windows Form Designer

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinToolbars.OptionSet _SecurityStatusOptionSet = new Infragistics.Win.UltraWinToolbars.OptionSet("Security");
            Infragistics.Win.UltraWinToolbars.RibbonTab ribbonTab1 = new Infragistics.Win.UltraWinToolbars.RibbonTab("Home");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup1 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("ribbonGroup1");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraBtnSaveAndClose = new Infragistics.Win.UltraWinToolbars.ButtonTool("ultraBtnSaveAndClose");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraBtnCancel = new Infragistics.Win.UltraWinToolbars.ButtonTool("ultraBtnCancel");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraBtnDelete = new Infragistics.Win.UltraWinToolbars.ButtonTool("ultraBtnDelete");
            Infragistics.Win.UltraWinToolbars.StateButtonTool ultraChkComplete = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ultraChkComplete", "");
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuSendTo = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuSendTo");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup2 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("ribbonGroup2");
            Infragistics.Win.UltraWinToolbars.PopupGalleryTool ultracboTaskType = new Infragistics.Win.UltraWinToolbars.PopupGalleryTool("ultracboTaskType");
            Infragistics.Win.UltraWinToolbars.RibbonGroup ribbonGroup3 = new Infragistics.Win.UltraWinToolbars.RibbonGroup("ribbonGroup3");
            Infragistics.Win.UltraWinToolbars.ComboBoxTool cboSecurityOwner = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Security_Owner");
            Infragistics.Win.UltraWinToolbars.StateButtonTool btnSecPublic = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Security_Public", "Security");
            Infragistics.Win.UltraWinToolbars.StateButtonTool btnSecPrivate = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Security_Private", "Security");
            Infragistics.Win.UltraWinToolbars.StateButtonTool btnSecReadOnly = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Security_ReadOnly", "Security");
            Infragistics.Win.UltraWinToolbars.StateButtonTool btnSecCustom = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Security_Custom", "Security");
            Infragistics.Win.UltraWinToolbars.ButtonTool btnSecSetAccess = new Infragistics.Win.UltraWinToolbars.ButtonTool("Security_SetAccessList");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraBtnSaveAndClose1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ultraBtnSaveAndClose");
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraBtnCancel1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ultraBtnCancel");
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraBtnDelete1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("ultraBtnDelete");
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupGalleryTool ultraComboBoxGalleryTool5 = new Infragistics.Win.UltraWinToolbars.PopupGalleryTool("ultracboTaskType");
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ComboBoxTool cboSecurityOwner1 = new Infragistics.Win.UltraWinToolbars.ComboBoxTool("Security_Owner");
            Infragistics.Win.ValueList valueList1 = new Infragistics.Win.ValueList(0);
            Infragistics.Win.UltraWinToolbars.StateButtonTool btnSecPublic1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Security_Public", "Security");
            Infragistics.Win.UltraWinToolbars.StateButtonTool btnSecPrivate1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Security_Private", "Security");
            Infragistics.Win.UltraWinToolbars.StateButtonTool btnSecReadOnly1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Security_ReadOnly", "Security");
            Infragistics.Win.UltraWinToolbars.StateButtonTool btnSecCustom1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("Security_Custom", "Security");
            Infragistics.Win.UltraWinToolbars.ButtonTool btnSecSetAccess1 = new Infragistics.Win.UltraWinToolbars.ButtonTool("Security_SetAccessList");
            Infragistics.Win.Appearance appearance35 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.StateButtonTool ultraChkComplete1 = new Infragistics.Win.UltraWinToolbars.StateButtonTool("ultraChkComplete", "");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.PopupMenuTool mnuSendTo1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("mnuSendTo");
            Infragistics.Win.Appearance appearance42 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraBtnSend = new Infragistics.Win.UltraWinToolbars.ButtonTool("mnuSendToMe");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraBtnSendAll = new Infragistics.Win.UltraWinToolbars.ButtonTool("mnuSendToAttendees");
            Infragistics.Win.UltraWinToolbars.ButtonTool ultraBtnSendAllUsers = new Infragistics.Win.UltraWinToolbars.ButtonTool("mnuSendToUsers");
            Infragistics.Win.UltraWinToolbars.ButtonTool mnuSendToMe = new Infragistics.Win.UltraWinToolbars.ButtonTool("mnuSendToMe");
            Infragistics.Win.UltraWinToolbars.ButtonTool mnuSendToAttendees = new Infragistics.Win.UltraWinToolbars.ButtonTool("mnuSendToAttendees");
            Infragistics.Win.UltraWinToolbars.ButtonTool mnuSendToUsers = new Infragistics.Win.UltraWinToolbars.ButtonTool("mnuSendToUsers");
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MesaActivityBaseForm));
            this.panel = new System.Windows.Forms.Panel();
            this.buttonShowDetails = new Infragistics.Win.Misc.UltraButton();
            this.contactSchedulerCtrl = new Mesa.ContactSchedulerCtrl();
            this.ultracboStatus = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.ultracboPriority = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this.label9 = new System.Windows.Forms.Label();
            this.ultraColorActivityColor = new Infragistics.Win.UltraWinEditors.UltraColorPicker();
            this.label7 = new System.Windows.Forms.Label();
            this.ultraTextDescription = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.label5 = new System.Windows.Forms.Label();
            this.ultratxtSubject = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.label1 = new System.Windows.Forms.Label();
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
            this.panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultracboStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultracboPriority)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraColorActivityColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextDescription)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultratxtSubject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // panel
            // 
            this.panel.Controls.Add(this.buttonShowDetails);
            this.panel.Controls.Add(this.contactSchedulerCtrl);
            this.panel.Controls.Add(this.ultracboStatus);
            this.panel.Controls.Add(this.ultracboPriority);
            this.panel.Controls.Add(this.label9);
            this.panel.Controls.Add(this.ultraColorActivityColor);
            this.panel.Controls.Add(this.label7);
            this.panel.Controls.Add(this.ultraTextDescription);
            this.panel.Controls.Add(this.label5);
            this.panel.Location = new System.Drawing.Point(12, 213);
            this.panel.Name = "panel";
            this.panel.Size = new System.Drawing.Size(589, 324);
            this.panel.TabIndex = 2;
            // 
            // buttonShowDetails
            // 
            this.buttonShowDetails.Location = new System.Drawing.Point(1, 302);
            this.buttonShowDetails.Name = "buttonShowDetails";
            this.buttonShowDetails.Size = new System.Drawing.Size(105, 23);
            this.buttonShowDetails.TabIndex = 3;
            this.buttonShowDetails.Text = "Show Details >>";
            // 
            // contactSchedulerCtrl
            // 
            this.contactSchedulerCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.contactSchedulerCtrl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
            this.contactSchedulerCtrl.Location = new System.Drawing.Point(1, 206);
            this.contactSchedulerCtrl.Name = "contactSchedulerCtrl";
            this.contactSchedulerCtrl.ReadOnly = false;
            this.contactSchedulerCtrl.Size = new System.Drawing.Size(588, 90);
            this.contactSchedulerCtrl.TabIndex = 2;
            // 
            // ultracboStatus
            // 
            this.ultracboStatus.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ultracboStatus.Location = new System.Drawing.Point(152, 301);
            this.ultracboStatus.Name = "ultracboStatus";
            this.ultracboStatus.Size = new System.Drawing.Size(140, 21);
            this.ultracboStatus.TabIndex = 5;
            // 
            // ultracboPriority
            // 
            this.ultracboPriority.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ultracboPriority.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this.ultracboPriority.Location = new System.Drawing.Point(340, 301);
            this.ultracboPriority.Name = "ultracboPriority";
            this.ultracboPriority.Size = new System.Drawing.Size(73, 21);
            this.ultracboPriority.TabIndex = 7;
            // 
            // label9
            // 
            this.label9.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label9.Location = new System.Drawing.Point(293, 305);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(42, 13);
            this.label9.TabIndex = 6;
            this.label9.Text = "Priority:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraColorActivityColor
            // 
            this.ultraColorActivityColor.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ultraColorActivityColor.DefaultColor = System.Drawing.Color.Black;
            this.ultraColorActivityColor.Location = new System.Drawing.Point(451, 301);
            this.ultraColorActivityColor.Name = "ultraColorActivityColor";
            this.ultraColorActivityColor.Size = new System.Drawing.Size(134, 21);
            this.ultraColorActivityColor.TabIndex = 9;
            this.ultraColorActivityColor.Text = "Black";
            // 
            // label7
            // 
            this.label7.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(415, 305);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(34, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "Color:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraTextDescription
            // 
            this.ultraTextDescription.AcceptsReturn = true;
            this.ultraTextDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.ultraTextDescription.Location = new System.Drawing.Point(1, 110);
            this.ultraTextDescription.Multiline = true;
            this.ultraTextDescription.Name = "ultraTextDescription";
            this.ultraTextDescription.Scrollbars = System.Windows.Forms.ScrollBars.Both;
            this.ultraTextDescription.Size = new System.Drawing.Size(585, 90);
            this.ultraTextDescription.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.label5.Location = new System.Drawing.Point(110, 305);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(40, 13);
            this.label5.TabIndex = 4;
            this.label5.Text = "Status:";
            // 
            // ultratxtSubject
            // 
            this.ultratxtSubject.Location = new System.Drawing.Point(81, 159);
            this.ultratxtSubject.MaxLength = 255;
            this.ultratxtSubject.Name = "ultratxtSubject";
            this.ultratxtSubject.ShowOverflowIndicator = true;
            this.ultratxtSubject.Size = new System.Drawing.Size(515, 21);
            this.ultratxtSubject.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 160);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(53, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Subject:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _MesaActivityBaseForm_Toolbars_Dock_Area_Left
            // 
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Left.InitialResizeAreaExtent = 8;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 154);
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Left.Name = "_MesaActivityBaseForm_Toolbars_Dock_Area_Left";
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(8, 553);
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Left.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // ultraToolbarsManager1
            // 
            this.ultraToolbarsManager1.DesignerFlags = 1;
            this.ultraToolbarsManager1.DockWithinContainer = this;
            this.ultraToolbarsManager1.DockWithinContainerBaseType = typeof(System.Windows.Forms.Form);
            this.ultraToolbarsManager1.Office2007UICompatibility = false;
            _SecurityStatusOptionSet.AllowAllUp = false;
            this.ultraToolbarsManager1.OptionSets.Add(_SecurityStatusOptionSet);
            this.ultraToolbarsManager1.Ribbon.ApplicationMenu.Visible = false;
            this.ultraToolbarsManager1.Ribbon.Caption = "TorlaroActivityBaseForm";
            ribbonTab1.Caption = "Home";
            ribbonGroup1.Caption = "Actions";
            ultraBtnSaveAndClose.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ultraBtnCancel.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ultraBtnDelete.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ultraChkComplete.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            mnuSendTo.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            ultraBtnSaveAndClose,
            ultraBtnCancel,
            ultraBtnDelete,
            ultraChkComplete,
            mnuSendTo});
            ribbonGroup2.Caption = "Type";
            ultracboTaskType.InstanceProps.PreferredSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Large;
            ribbonGroup2.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            ultracboTaskType});
            ribbonGroup3.Caption = "Item Security";
            cboSecurityOwner.InstanceProps.Width = 225;
            btnSecPublic.InstanceProps.ButtonGroup = "1";
            btnSecPublic.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Normal;
            btnSecPublic.ToolbarDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonToolbarDisplayStyle.Glyph;
            btnSecPrivate.Checked = true;
            btnSecPrivate.InstanceProps.ButtonGroup = "1";
            btnSecPrivate.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Normal;
            btnSecPrivate.ToolbarDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonToolbarDisplayStyle.Glyph;
            btnSecReadOnly.InstanceProps.ButtonGroup = "1";
            btnSecReadOnly.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Normal;
            btnSecReadOnly.ToolbarDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonToolbarDisplayStyle.Glyph;
            btnSecCustom.InstanceProps.ButtonGroup = "2";
            btnSecCustom.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Normal;
            btnSecCustom.ToolbarDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonToolbarDisplayStyle.Glyph;
            btnSecSetAccess.InstanceProps.ButtonGroup = "2";
            btnSecSetAccess.InstanceProps.MinimumSizeOnRibbon = Infragistics.Win.UltraWinToolbars.RibbonToolSize.Normal;
            ribbonGroup3.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            cboSecurityOwner,
            btnSecPublic,
            btnSecPrivate,
            btnSecReadOnly,
            btnSecCustom,
            btnSecSetAccess});
            ribbonTab1.Groups.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonGroup[] {
            ribbonGroup1,
            ribbonGroup2,
            ribbonGroup3});
            this.ultraToolbarsManager1.Ribbon.NonInheritedRibbonTabs.AddRange(new Infragistics.Win.UltraWinToolbars.RibbonTab[] {
            ribbonTab1});
            this.ultraToolbarsManager1.Ribbon.QuickAccessToolbar.Visible = false;
            this.ultraToolbarsManager1.Ribbon.Visible = true;
            this.ultraToolbarsManager1.ShowFullMenusDelay = 500;
            appearance22.Image = ((object)(resources.GetObject("appearance22.Image")));
            ultraBtnSaveAndClose1.SharedPropsInternal.AppearancesLarge.Appearance = appearance22;
            ultraBtnSaveAndClose1.SharedPropsInternal.Caption = "Save and Close";
            appearance23.Image = ((object)(resources.GetObject("appearance23.Image")));
            ultraBtnCancel1.SharedPropsInternal.AppearancesLarge.Appearance = appearance23;
            ultraBtnCancel1.SharedPropsInternal.Caption = "Cancel";
            appearance24.Image = ((object)(resources.GetObject("appearance24.Image")));
            ultraBtnDelete1.SharedPropsInternal.AppearancesLarge.Appearance = appearance24;
            ultraBtnDelete1.SharedPropsInternal.Caption = "Delete";
            appearance26.Image = ((object)(resources.GetObject("appearance26.Image")));
            ultraComboBoxGalleryTool5.SharedPropsInternal.AppearancesLarge.Appearance = appearance26;
            ultraComboBoxGalleryTool5.SharedPropsInternal.Caption = "Task Type";
            ultraComboBoxGalleryTool5.ShowPreviewInRibbon = false;
            cboSecurityOwner1.SharedPropsInternal.Caption = "Owner";
            cboSecurityOwner1.ValueList = valueList1;
            btnSecPublic1.OptionSetKey = "Security";
            btnSecPublic1.SharedPropsInternal.Caption = "Public";
            btnSecPublic1.ToolbarDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonToolbarDisplayStyle.Glyph;
            btnSecPrivate1.Checked = true;
            btnSecPrivate1.OptionSetKey = "Security";
            btnSecPrivate1.SharedPropsInternal.Caption = "Private";
            btnSecPrivate1.ToolbarDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonToolbarDisplayStyle.Glyph;
            btnSecReadOnly1.OptionSetKey = "Security";
            btnSecReadOnly1.SharedPropsInternal.Caption = "Read Only";
            btnSecReadOnly1.ToolbarDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonToolbarDisplayStyle.Glyph;
            btnSecCustom1.OptionSetKey = "Security";
            btnSecCustom1.SharedPropsInternal.Caption = "Custom";
            btnSecCustom1.ToolbarDisplayStyle = Infragistics.Win.UltraWinToolbars.StateButtonToolbarDisplayStyle.Glyph;
            appearance35.Image = global::SolvoTro.Properties.Resources.Security32;
            btnSecSetAccess1.SharedPropsInternal.AppearancesLarge.Appearance = appearance35;
            appearance36.Image = global::SolvoTro.Properties.Resources.Security16;
            btnSecSetAccess1.SharedPropsInternal.AppearancesSmall.Appearance = appearance36;
            btnSecSetAccess1.SharedPropsInternal.Caption = "Set Access List";
            appearance2.Image = ((object)(resources.GetObject("appearance2.Image")));
            ultraChkComplete1.SharedPropsInternal.AppearancesLarge.Appearance = appearance2;
            ultraChkComplete1.SharedPropsInternal.Caption = "Complete";
            appearance42.Image = global::SolvoTro.Properties.Resources.Paper_Plane;
            mnuSendTo1.SharedPropsInternal.AppearancesLarge.Appearance = appearance42;
            mnuSendTo1.SharedPropsInternal.Caption = "Send to...";
            mnuSendTo1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            ultraBtnSend,
            ultraBtnSendAll,
            ultraBtnSendAllUsers});
            mnuSendToMe.SharedPropsInternal.Caption = "Me";
            mnuSendToMe.SharedPropsInternal.Category = "SendTo";
            mnuSendToAttendees.SharedPropsInternal.Caption = "All Attendees";
            mnuSendToAttendees.SharedPropsInternal.Category = "SendTo";
            mnuSendToUsers.SharedPropsInternal.Caption = "All Users";
            mnuSendToUsers.SharedPropsInternal.Category = "SendTo";
            this.ultraToolbarsManager1.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            ultraBtnSaveAndClose1,
            ultraBtnCancel1,
            ultraBtnDelete1,
            ultraComboBoxGalleryTool5,
            cboSecurityOwner1,
            btnSecPublic1,
            btnSecPrivate1,
            btnSecReadOnly1,
            btnSecCustom1,
            btnSecSetAccess1,
            ultraChkComplete1,
            mnuSendTo1,
            mnuSendToMe,
            mnuSendToAttendees,
            mnuSendToUsers});
            // 
            // _MesaActivityBaseForm_Toolbars_Dock_Area_Right
            // 
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Right.InitialResizeAreaExtent = 8;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(621, 154);
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Right.Name = "_MesaActivityBaseForm_Toolbars_Dock_Area_Right";
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(8, 553);
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Right.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _MesaActivityBaseForm_Toolbars_Dock_Area_Top
            // 
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Top.Name = "_MesaActivityBaseForm_Toolbars_Dock_Area_Top";
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(629, 154);
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // _MesaActivityBaseForm_Toolbars_Dock_Area_Bottom
            // 
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(219)))), ((int)(((byte)(255)))));
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Bottom.InitialResizeAreaExtent = 8;
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 707);
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Bottom.Name = "_MesaActivityBaseForm_Toolbars_Dock_Area_Bottom";
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(629, 8);
            this._MesaActivityBaseForm_Toolbars_Dock_Area_Bottom.ToolbarsManager = this.ultraToolbarsManager1;
            // 
            // MesaActivityBaseForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(216)))), ((int)(((byte)(228)))), ((int)(((byte)(248)))));
            this.ClientSize = new System.Drawing.Size(629, 715);
            this.Controls.Add(this.panel);
            this.Controls.Add(this.ultratxtSubject);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._MesaActivityBaseForm_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._MesaActivityBaseForm_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._MesaActivityBaseForm_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._MesaActivityBaseForm_Toolbars_Dock_Area_Bottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(591, 344);
            this.Name = "MesaActivityBaseForm";
            this.Text = "TorlaroActivityBaseForm";
            this.panel.ResumeLayout(false);
            this.panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultracboStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultracboPriority)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraColorActivityColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraTextDescription)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultratxtSubject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ultraToolbarsManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion
        }
    }
