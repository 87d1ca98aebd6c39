/*
 * Keeps an activity's values as plain fields that can be edited apart from the MesaObject behind
 * them. Populate copies the object's header properties and item-table values in.
 * SaveActivityChangesToObject copies them back, adding missing item rows and writing only values
 * that differ. Changed compares the fields against a fresh Populate of the same object, so both of
 * these depend on ItemValues listing the same items. Setting a date recomputes TimeLessState, and
 * SetDateRange can fill in or repair a start and end pair; ActivityToDataRow, ToICal and
 * GetNameGuidType hand the state on as a data row, a calendar record or a name and Guid object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;

using MesaUtilities;


namespace Mesa
{
	/// <summary>
	/// MesaActivity is used by the activity auto pop up component.
	/// This class maintains the state of an activity until the popup displays the next
	/// appointment that needs to be shown.
	/// </summary>
	public class MesaActivity
	{
        public int ScheduledForCount = 0;
        public int ScheduledWithCount = 0;
        public int ScheduledByCount = 0;

        public bool RemindScheduledFor
        {
            get { return remindScheduledFor; }
            set { remindScheduledFor = value; }
        }


        public bool Inactive = false;
		public string ActivityStatus = string.Empty;
		public MesaObjectPriority Priority = MesaObjectPriority.Medium;

        /// <summary>
        /// 00: start & end, 01: end, 10: start, 11: neither
        /// </summary>
        public int TimeLessState = 0;
		public bool RequireDates = false;
		public int TaskType = 0;
		public int PercentComplete = 0;
		
		public string Subject = string.Empty;
		public string Description = string.Empty;
		/// <summary>Invalid until set, so a new activity takes its type's default security.</summary>
		public AccessLevel AccessLevel = AccessLevel.Invalid;
		public Guid ObjectId
		{
			get
			{
                if (mesaObj != null)
                    return mesaObj.ObjectId;
				return Guid.Empty;
			}
		}
        public Guid OwnerId = Guid.Empty;
        public DataTable SecurityTable = null;
		public object CompletionDateTime = System.DBNull.Value;
		public string Location = string.Empty;


		public bool AllDayEvent = false;

		public int ActivityColor
        {
            get { return activityColor; }
            set { activityColor = value; }
		}
		public bool PopupEnabled = false;
		public bool EmailEnabled = false;
		public Int32 EmailOptions = 0;
		public DateTime ReminderDateTime = DateTime.MinValue;

		/// <summary>
		/// Only raises the level: a value at or below the current one is ignored. With the level at
		/// 2, setting 1 leaves it at 2.
		/// </summary>
		public int ReminderRefreshLevel
		{
            get { return reminderRefreshLevel; }
			set { 
				if (value > reminderRefreshLevel) reminderRefreshLevel = value;
			}
		}

		public bool RollOver = false;
		/// <summary>
		/// Setting either date through its property recomputes TimeLessState; code that assigns the
		/// backing fields directly must call SetTimelessState itself, as SetDateRange does.
		/// </summary>
		public object StartDateTime
		{
            get { return startDateTime; }
			set
			{
                startDateTime = value;
                SetTimelessState();
			}
		}
		public object EndDateTime
		{
            get { return endDateTime; }
			set
			{
                endDateTime = value;
                SetTimelessState();
			}
		}
		public MesaObject mesaObj = null;
        /// <summary>
        /// Black as an ARGB integer. It is the starting ActivityColor and the default Populate
        /// passes when parsing the stored color.
        /// </summary>
        private static int DEFAULTCOLOR = Color.Black.ToArgb();
        private int activityColor = DEFAULTCOLOR;
        private int reminderRefreshLevel = 0;
        private object startDateTime = DBNull.Value;
        private object endDateTime = DBNull.Value;
        private bool remindScheduledFor = true;



        public MesaActivity()
        {
        }

        /// <summary>
        /// Stores each argument only when it is null or a DateTime; anything else, DBNull.Value
        /// included, leaves the current value. Returns true unless verification is requested and a
        /// date is still not a DateTime afterwards.
        /// </summary>
        public bool SetDateRange(Object startDateTime, Object endDateTime, bool verifyDatesExistAndNoOverlap)
        {
            bool returnVal = true;

            if (startDateTime == null || startDateTime is DateTime)
            {
                this.startDateTime = startDateTime;
            }

            if (endDateTime == null || endDateTime is DateTime)
            {
                this.endDateTime = endDateTime;
            }

            // Verification fills a null date from the other one and pulls an end before the start
            // up to the start. Start 10:00 with end 09:00 becomes 10:00 to 10:00 and returns true,
            // while a null start with an end still at DBNull.Value returns false.
            if (verifyDatesExistAndNoOverlap)
            {
                if (this.startDateTime == null && this.endDateTime is DateTime && this.endDateTime != null)
                    this.startDateTime = this.endDateTime;
                if (this.endDateTime == null && this.startDateTime is DateTime && this.startDateTime != null)
                    this.endDateTime = this.startDateTime;

                if (this.startDateTime is DateTime && EndDateTime is DateTime && (DateTime)this.endDateTime < (DateTime)this.startDateTime)
                {
                    // Repair the dates because they are not valid
                    this.endDateTime = this.startDateTime;
                }

                if (!(this.startDateTime is DateTime) || !(this.endDateTime is DateTime))
                    returnVal = false;
                else if ((DateTime)this.endDateTime < (DateTime)this.startDateTime)
                    returnVal = false;
            }

            // The fields were written directly, bypassing the property setters, so the timeless
            // state is refreshed here.
            SetTimelessState();

            return returnVal;
        }

        /// <summary>
        /// Only null counts as a missing date. DBNull.Value, the dates' initial value, and any
        /// other non-null object count as present.
        /// </summary>
        private void SetTimelessState()
        {
            TimeLessState = 0;
            if (StartDateTime == null)
            {
                if (EndDateTime != null)
                    TimeLessState = 1;
                else
                    TimeLessState = 3;
            }
            else if (EndDateTime == null)
            {
                TimeLessState = 2;
            }
        }

		/// <summary>
		/// Binds the activity to mesaObj, which must not be null, and copies its header properties
		/// and item values into the fields. RemindScheduledFor passes true and ActivityColor passes
		/// black as their Parse defaults.
		/// </summary>
		public void Populate(MesaObject mesaObj)
		{
			this.mesaObj = mesaObj;
			Subject = mesaObj.Name;
			TaskType = mesaObj.SubType;
			Priority = mesaObj.Priority;
			OwnerId = mesaObj.OwnerId;
			AccessLevel = mesaObj.Access;
			Inactive = mesaObj.Inactive;
			Description = mesaObj.GetDataRowVal(GenericFields.Description).ParseString();
			ActivityStatus = mesaObj.GetDataRowVal(GenericFields.Status).ParseString();
			Location = mesaObj.GetDataRowVal(ActivityFields.Location).ParseString();
			// A date the object does not hold reads as null, the missing date of TimeLessState.
			StartDateTime = mesaObj.GetDataRowVal(ActivityFields.StartDate) as DateTime?;
			EndDateTime = mesaObj.GetDataRowVal(ActivityFields.EndDate) as DateTime?;
			// A missing completion date is kept as DBNull.Value rather than null, the form
			// ActivityToDataRow writes to the row.
			CompletionDateTime = mesaObj.GetDataRowVal(ActivityFields.CompletionDate) ?? DBNull.Value;
			AllDayEvent = mesaObj.GetDataRowVal(ActivityFields.AllDayEvent).ParseBoolean();
			RollOver = mesaObj.GetDataRowVal(ActivityFields.RollForward).ParseBoolean();
			ActivityColor = mesaObj.GetDataRowVal(ActivityFields.Color).ParseInteger(DEFAULTCOLOR);
			PopupEnabled = mesaObj.GetDataRowVal(ActivityFields.ReminderEnabled).ParseBoolean();
			EmailEnabled = mesaObj.GetDataRowVal(ActivityFields.EmailReminderEnabled).ParseBoolean();
			EmailOptions = mesaObj.GetDataRowVal(ActivityFields.EmailReminderOptions).ParseInteger();
			ReminderDateTime = mesaObj.GetDataRowVal(ActivityFields.ReminderDateTime).ParseDate();
			PercentComplete = mesaObj.GetDataRowVal(ActivityFields.PercentComplete).ParseInteger();
			RemindScheduledFor = mesaObj.GetDataRowVal(ActivityFields.RemindScheduledFor).ParseBoolean(true);
		}

		/// <summary>
		/// The values the activity keeps in its object's items table, by item type.
		/// </summary>
		private Dictionary<int, object> ItemValues()
		{
			// SaveActivityChangesToObject and Changed both use this, so they cover the same items.
			// An item added here must also be read in Populate, or Changed compares it against its
			// default instead of the stored value. Dates pass through as DateTime?, so a date that
			// is not a DateTime becomes null.
			return new Dictionary<int, object>
			{
				{ GenericFields.Description, Description }, { GenericFields.Status, ActivityStatus },
				{ ActivityFields.Location, Location }, { ActivityFields.StartDate, StartDateTime as DateTime? },
				{ ActivityFields.EndDate, EndDateTime as DateTime? }, { ActivityFields.CompletionDate, CompletionDateTime },
				{ ActivityFields.AllDayEvent, AllDayEvent }, { ActivityFields.RollForward, RollOver },
				{ ActivityFields.Color, ActivityColor }, { ActivityFields.ReminderEnabled, PopupEnabled },
				{ ActivityFields.EmailReminderEnabled, EmailEnabled }, { ActivityFields.EmailReminderOptions, EmailOptions },
				{ ActivityFields.ReminderDateTime, ReminderDateTime }, { ActivityFields.PercentComplete, PercentComplete },
				{ ActivityFields.RemindScheduledFor, RemindScheduledFor }
			};
		}

        /// <summary>
        /// Checks startDateTime for DBNull.Value or null
        /// </summary>
        /// <returns></returns>
		public bool EmptyStartDate()
		{
            Boolean emptyDate = true;

            emptyDate = (DBNull.Value == this.startDateTime || this.startDateTime == null);

            return emptyDate;
		}

		/// <summary>
		/// Copies the activity into mesaObj; the caller saves the object. Only differing values
		/// are written, so an unchanged object keeps no pending changes.
		/// </summary>
		public string SaveActivityChangesToObject()
		{
            // Returns an empty string on success or the exception's message, including when no
            // mesaObj is bound; nothing is rethrown. Steps completed before a failure stay applied
            // to mesaObj.
            string saveStatus = string.Empty;
            try
            {
                mesaObj.Name = Subject;
                mesaObj.SubType = TaskType;
                mesaObj.Priority = Priority;
                mesaObj.Inactive = Inactive;
                mesaObj.SetSecurity(AccessLevel, OwnerId, SecurityTable);
                foreach (KeyValuePair<int, object> item in ItemValues())
                {
                    // Null values are stored as DBNull.Value. A missing item row is added with the
                    // item type and value as its first two columns, and an existing row is written
                    // only when Equals reports a difference. On boxed values Equals also compares
                    // type, so a value of another type than the stored one is written even when it
                    // reads the same.
                    object val = item.Value ?? DBNull.Value;
                    DataRow dr = mesaObj.GetDataRow(item.Key);
                    if (dr == null)
                        mesaObj.DSMesaObject.Tables["items"].Rows.Add(item.Key, val);
                    else if (!dr[1].Equals(val))
                        dr[1] = val;
                }
            }
            catch (Exception ex)
            {
                saveStatus = ex.Message;
            }

            return saveStatus;
		}

        /// <summary>
        /// True when a value differs from the one mesaObj holds, which is what Populate loaded
        /// or SaveActivityChangesToObject last copied in.
        /// </summary>
        public bool Changed()
        {
            // With no object bound there is nothing to compare against, so the activity counts as
            // changed.
            if (mesaObj == null)
                return true;
            // Re-reads mesaObj into a throwaway activity, so both sides pass through the same
            // Populate conversions and ItemValues keys. SecurityTable, the reminder level and the
            // scheduled counts are not compared.
            MesaActivity loaded = new MesaActivity();
            loaded.Populate(mesaObj);
            Dictionary<int, object> loadedItems = loaded.ItemValues();
            foreach (KeyValuePair<int, object> item in ItemValues())
            {
                if (!object.Equals(item.Value, loadedItems[item.Key]))
                    return true;
            }
            return Subject != loaded.Subject || TaskType != loaded.TaskType || Priority != loaded.Priority
                || Inactive != loaded.Inactive || OwnerId != loaded.OwnerId || AccessLevel != loaded.AccessLevel;
        }

		public string VerifyAppointment(bool createRecurrence)
		{
			string errorMessage = string.Empty;

			// DBNull.Value dates fail this check just as null ones do.
			if (!(this.StartDateTime is DateTime) || !(this.EndDateTime is DateTime))
			{
				errorMessage = "ERROR:  The activity start and stop date must be specified to create a recurring activity.  Please set these values to continue.";
			}

			return errorMessage;
		}

		public string ActivityToDataRow(ref DataRow dr, bool setRecurringObject)
        {
            string errMsg = string.Empty;
            try
            {
                // A null row is left alone. When either date is null the row is deleted rather
                // than updated, but DBNull.Value dates do not trigger this and are written as they
                // are.
                if (dr != null)
                {
                    if (this.StartDateTime == null || this.EndDateTime == null)
                    {
                        dr.Delete();
                    }
                    else
                    {
                        dr.BeginEdit();
						// Update common fields
						dr["ownerid"] = this.mesaObj.OwnerId;
						dr["objectid"] = this.mesaObj.ObjectId;
						dr["name"] = this.mesaObj.Name;
						dr["access"] = this.AccessLevel;
						dr["color"] = this.ActivityColor;
						dr["inactive"] = this.mesaObj.Inactive;
						dr["priority"] = this.mesaObj.Priority;
						dr["subtype"] = this.mesaObj.SubType;
						dr["alldayevent"] = this.AllDayEvent;
						dr["completiondate"] = this.CompletionDateTime;
                        if (this.StartDateTime == null) this.startDateTime = DBNull.Value;
                        if (this.EndDateTime == null) this.EndDateTime = DBNull.Value;
						dr["startdate"] = this.StartDateTime;
						dr["enddate"] = this.EndDateTime;
                        // alertenabled is written only when the row's table has that column, so
                        // tables without it still take the rest of the update.
                        if (dr.Table.Columns.Contains("alertenabled"))
                        {
                            dr["alertenabled"] = this.PopupEnabled;
                        }

                        dr.EndEdit();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported through ShowFormatedErrMsg; the returned string is not set
                // here.
                MesaUtils.ShowFormatedErrMsg("Unable to properly update the data row for an activity.", ex.Message);
            }

            return errMsg;
        }

        public NameGuidType GetNameGuidType()
        {
            NameGuidType retObj = null;
            if (mesaObj != null)
                retObj = this.mesaObj.GetNameGuidType();
            return retObj;
        }

        public ICal ToICal()
        {
            ICal iCal = new ICal();
            iCal.ActivityId = this.ObjectId;
            iCal.Subject = this.Subject;
            iCal.Location = this.Location;
            iCal.Description = this.Description;

            // Each date goes through ParseDate. DateTime.MinValue is left as it is, and any other
            // value is converted to UTC; ToUniversalTime treats a value of unspecified kind as
            // local time.
            DateTime tempDateTime = MesaUtilsBase.ParseDate(this.startDateTime);
            if (tempDateTime != DateTime.MinValue)
                tempDateTime = tempDateTime.ToUniversalTime();
            iCal.StartDate = tempDateTime;

            tempDateTime = MesaUtilsBase.ParseDate(this.endDateTime);
            if (tempDateTime != DateTime.MinValue)
                tempDateTime = tempDateTime.ToUniversalTime();
            iCal.EndDate = tempDateTime;

            iCal.AllDayEvent = this.AllDayEvent;

            // The reminder is copied only when the popup reminder is enabled; otherwise
            // ReminderAbsolute keeps the ICal default.
            if (this.PopupEnabled)
            {
                tempDateTime = MesaUtilsBase.ParseDate(this.ReminderDateTime);
                if (tempDateTime != DateTime.MinValue)
                    tempDateTime = tempDateTime.ToUniversalTime();
                iCal.ReminderAbsolute = tempDateTime;
            }

            return iCal;
        }


    }
}
