using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Text;

namespace MesaUtilities
{
    /// <summary>
    /// Values defining the recurrence rule made by the user while scheduling an activity
    /// </summary>
    public class RecurrenceSettings
    {
        /// <summary>
        /// Only the nullable recurrence parts start as null; ToString skips the end clause while
        /// EndType stays null.
        /// </summary>
        public RecurrenceSettings()
        {
            MonthlyType = null;
            YearlyType = null;
            MonthOfRecurrence = null;
            EndType = null;
            WeekIndex = null;
            EndOccurrences = null;
            NeedsToGetUpdated = false;
        }

        public Guid ActivityId { get; set; }
        /// <summary>
        /// Time when the first activity instance will start (unless it is an All Day Event)
        /// </summary>
        public DateTime ActivityStartTime { get; set; }
        /// <summary>
        /// Time when the first activity instance will end (unless it is an All Day Event)
        /// </summary>
        public DateTime ActivityEndTime { get; set; }

        /// <summary>
        /// Indicates if it is an All Day Event
        /// </summary>
        public bool AllDayEvent { get; set; }

        /// <summary>
        /// In case of all day events, this defines the first day when the activity could happen.
        /// In case of regular activities, this defines the first activity day which could be also different that the day when the activity will start with respect to the selected reccurrence pattern
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// Specifies how to repeat an event.
        /// </summary>
        public RepeatType RepeatType { get; set; }

        /// <summary>
        /// Represents how often an event is to recur.  A
        /// RecurrenceType of Daily and Interval = 7 means every 7 days aka weekly. 
        /// </summary>
        public int Interval { get; set; }
        /// <summary>
        /// (Yearly) Specifies the month of the year on which a yearly event occurs. 
        /// This element should not be used for other recurrence types. 
        /// </summary>
        public RecurrenceMonth? MonthOfRecurrence { get; set; }
        /// <summary>
        /// The days on which an event occurs, as a comma separated list of day codes.
        /// </summary>
        /// <remarks>repeat: 0=Sun,1=Mon,2=Tue,3=Wed,4=Thu,5=Fri,6=Sat</remarks>
        public string RepeatDays { get; set; }
        /// <summary>
        /// (Monthly).  Indicates when an event should recur.
        /// Its value can be:
        /// DayOfMonth: Recur on a given numbered day in a month (e.g. The 20th day of every month).
        /// DayOfWeek: Recur on a given weekday in a given week in a month (e.g. The third Thursday of every month).
        /// </summary>
        public RepeatMonthlyType? MonthlyType { get; set; }

        /// <summary>
        /// (Yearly) If the RepeatType is set to Yearly, the events recurrence pattern based on this value.
        /// </summary>
        public RepeatYearlyType? YearlyType { get; set; }
        public WeekIndex? WeekIndex { get; set; }
        public RecurrenceEndType? EndType { get; set; }
        /// <summary>
        /// Date on which the recurrence ends.
        /// This property is only valid if EndType is OnDate.
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// Number of times an event should occur before the recurrence ends.
        /// This property is only valid if EndType is Occurrences.
        /// </summary>
        public int? EndOccurrences { get; set; }

        /// <summary>
        /// Identifies if RepeatDays should be applied on UTC or local date
        /// </summary>
        /// <returns>A value from -1 to 1:
        /// <para>-1 means it applies to local date since UTC occurrence dates are one day before</para>
        /// <para>0 means it applies to local date since UTC occurrence dates are the same</para>
        /// <para>1 means it applies to local date since UTC occurrence dates are one day after</para>
        /// </returns>
        public int UTCLocalDuration { get; set; }

        /// <summary>
        /// Determines if the recurrence properties need to be validated depending on the local date of the occurrences
        /// </summary>
        public bool NeedsToGetUpdated { get; set; }

        /// <summary>
        /// Compares the recurrence pattern only; ActivityId, times, AllDayEvent, RepeatType and
        /// UTCLocalDuration are not compared. A null argument throws, and a null RepeatDays on this
        /// instance throws once every earlier field matches.
        /// </summary>
        public bool Equals(RecurrenceSettings rec)
        {
            //if rec is pointing to same recurrence object, it means they are already equal.
            if (this == rec)
            {
                return true;
            }

            if (MonthlyType == rec.MonthlyType
                    && YearlyType == rec.YearlyType
                    && MonthOfRecurrence == rec.MonthOfRecurrence
                    && EndType == rec.EndType
                    && WeekIndex == rec.WeekIndex
                    && EndOccurrences == rec.EndOccurrences
                    && Interval == rec.Interval
                    && EndDate.CompareTo(rec.EndDate) == 0
                    && StartDate.CompareTo(rec.StartDate) == 0
                    && RepeatDays.Equals(rec.RepeatDays))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Field-by-field copy; NeedsToGetUpdated is not carried over and keeps the constructor
        /// value of false.
        /// </summary>
        public RecurrenceSettings Copy()
        {
            return new RecurrenceSettings()
            {
                ActivityId = ActivityId,
                ActivityStartTime = ActivityStartTime,
                ActivityEndTime = ActivityEndTime,
                AllDayEvent = AllDayEvent,
                StartDate = StartDate,
                RepeatType = RepeatType,
                Interval = Interval,
                MonthOfRecurrence = MonthOfRecurrence,
                RepeatDays = RepeatDays,
                MonthlyType = MonthlyType,
                YearlyType = YearlyType,
                WeekIndex = WeekIndex,
                UTCLocalDuration = UTCLocalDuration,
                EndType = EndType,
                EndOccurrences = EndOccurrences,
                EndDate = EndDate
            };
        }

        /// <summary>
        /// Determines the RepeatDays of a Local Time Zone repeating recurrence based on either a UTC or Local date
        /// </summary>
        /// <remarks>
        /// This is necessary because each timezone has different duration in minutes, and could happen that a 
        /// repeating recurrence is scheduled at 11:00PM Saturday in one timezone, but because of the difference
        /// with UTC zone, it actually happens at 03:00AM Sunday
        /// </remarks>
        public void SetLocalDuration(TimeZoneInfo timeZone = null)
        {
            // All day events carry no time of day, so no UTC day shift applies to them.
            if (AllDayEvent)
                return;
            if (RepeatType == RepeatType.Daily || (RepeatType == RepeatType.Yearly && YearlyType != RepeatYearlyType.DayMonthOfYear))
            { // There is no reason to calculate the duration if it is not going to affect any repeating on a Day
                return;
            }

            // UTCLocalDuration is only recomputed when a time zone is given; otherwise the stored
            // value is reused to shift the days.
            if (timeZone != null)
            {
                // Reset first so a StartDate that lands on the same UTC day yields 0. For example,
                // 23:00 local at UTC-5 is 04:00 UTC on the next day, giving 1.
                UTCLocalDuration = 0;
                DateTime localDate = this.StartDate;
                // ConvertTimeToUtc throws if StartDate has Kind Local and the zone is not the
                // machine's local zone, or if the time does not exist in that zone.
                DateTime utcDate = TimeZoneInfo.ConvertTimeToUtc(localDate, timeZone);
                //if utcDate falls in the next day then the UTC is ahead of the timezone, which means that the local date falls before the UTC
                if (utcDate.Date > localDate.Date)
                {
                    UTCLocalDuration = 1;
                }
                //if utcDate falls in the previous day then the UTC is behind of the timezone, which means that the local date falls after the UTC
                else if (utcDate.Date < localDate.Date)
                {
                    UTCLocalDuration = -1;
                }
            }

            // Day-of-month recurrences have no weekday list to shift, but the duration above is
            // still stored for them.
            if (RepeatType == RepeatType.Monthly && MonthlyType.HasValue && MonthlyType.Value == RepeatMonthlyType.DayOfMonth)
                return; //there is no need to calculate the repeatdays if it will no be affected by the timezone

            // Codes outside 0 to 6 or not numeric are dropped here, so they are also gone from the
            // rewritten RepeatDays.
            List<RepeatDays> days = GetRepeatDaysList();
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(days))
            {
                StringBuilder list = new StringBuilder();
                for (int i = 0; i < days.Count; i++)
                {
                    // A shift is at most one day, so the result stays between -1 and 7; the two
                    // checks below wrap it. For example, Sat (6) + 1 becomes 0 (Sun), and Sun (0)
                    // - 1 becomes 6 (Sat).
                    int day = (int)days[i] + UTCLocalDuration;

                    //Applying the Repeat Days value to the Local Date
                    if (day < 0)
                        day = 6; //This is for Sunday-to-Saturday duration
                    else if (day > 6)
                        day = 0; //This is for Saturday-to-Sunday duration

                    if (list.Length > 0)
                        list.Append(",");

                    list.Append(day);
                }

                // This rewrites RepeatDays in place, so each call with a nonzero duration shifts
                // the days again. When the parsed list is empty, RepeatDays is left unchanged.
                RepeatDays = list.ToString();
            }
        }

        /// <summary>
        /// Returns the valid day codes in stored order, duplicates included; a null or empty
        /// RepeatDays gives an empty list.
        /// </summary>
        public List<RepeatDays> GetRepeatDaysList()
        {
            List<RepeatDays> days = new List<RepeatDays>();
            if (!string.IsNullOrEmpty(RepeatDays))
            {
                foreach (string repdays in RepeatDays.Split(new char[] { ',' }))
                {
                    // Unparsable entries map to -1 and are then dropped by the range check below.
                    int day = MesaUtilsBase.ParseInteger(repdays, -1);
                    if (day >= 0 && day <= 6)
                    {
                        RepeatDays d = (RepeatDays)day;
                        days.Add(d);
                    }
                }
            }

            return days;
        }

        /// <summary>
        /// Builds text such as "Monday, March 3, 2025 9:00 AM - 10:00 AM on Monday and Friday
        /// repeats every 2 weeks 5 times." using the current culture's formats.
        /// </summary>
        public override string ToString()
        {
            StringBuilder recurrenceText = new StringBuilder();

            if (AllDayEvent)
            {
                recurrenceText.AppendFormat("{0:D}", ActivityStartTime);
            }
            else
            {
                // Equal start and end times print a single time instead of a range.
                if (ActivityStartTime == ActivityEndTime)
                    recurrenceText.AppendFormat("{0:D} {0:t}", ActivityStartTime);
                else
                    recurrenceText.AppendFormat("{0:D} {0:t} - {1:t}", ActivityStartTime, ActivityEndTime);
            }

            string repeatDays = GetRepeatDaysString();
            string repeatText = string.Empty;
            string repeatOrdinal = string.Empty;
            switch (RepeatType)
            {
                case RepeatType.Daily:
                    repeatText = "day";
                    break;

                case RepeatType.Weekly:
                    repeatText = "week";
                    if (!string.IsNullOrEmpty(repeatDays))
                    {
                        recurrenceText.AppendFormat(" on {0}", repeatDays);
                    }

                    break;

                case RepeatType.Monthly:
                    repeatText = "month";
                    if (MonthlyType == RepeatMonthlyType.DayOfWeek && !string.IsNullOrEmpty(repeatDays))
                    {
                        // WeekIndex and the day names print as their enum names. A null WeekIndex
                        // prints as an empty string.
                        repeatOrdinal = string.Format(" on the {0} {1}", WeekIndex, repeatDays);
                    }
                    break;

                case RepeatType.Yearly:
                    repeatText = "year";
                    if (YearlyType == RepeatYearlyType.DayMonthOfYear && !string.IsNullOrEmpty(repeatDays))
                    {
                        repeatOrdinal = string.Format(" on the {0} {1} of {2}", WeekIndex, repeatDays, MonthOfRecurrence);
                    }
                    break;

                default:
                    break;
            }

            // An Interval of 0 or less prints no "repeats every" part at all.
            if (Interval > 1)
                recurrenceText.AppendFormat(" repeats every {0:N0} {1}s", Interval, repeatText);
            else if (Interval == 1)
                recurrenceText.AppendFormat(" repeats every {0}", repeatText);

            recurrenceText.Append(repeatOrdinal);

            if (EndType != null)
            {
                // A null EndOccurrences passes this check and formats as an empty count, giving "
                // times.".
                if (EndType == RecurrenceEndType.Occurrences && (EndOccurrences == null || EndOccurrences != 0))
                    recurrenceText.AppendFormat(" {0:N0} times.", EndOccurrences);
                else if (EndType == RecurrenceEndType.OnDate && EndDate != DateTime.MinValue)
                    recurrenceText.AppendFormat(" until {0:D}.", EndDate);
            }

            return recurrenceText.ToString();
        }

        #region << Private Methods >>

        /// <summary>
        /// Joins the day names as "Mon", "Mon and Tue" or "Mon, Tue, and Wed"; the comma before
        /// "and" appears only for three or more days.
        /// </summary>
        private string GetRepeatDaysString()
        {
            StringBuilder days = new StringBuilder();
            List<RepeatDays> rdays = GetRepeatDaysList();
            if (!MesaUtilsBase.CollectionIsNullOrEmpty(rdays))
            {
                for (int i = 0; i < rdays.Count; i++)
                {
                    RepeatDays d = rdays[i];
                    if (i > 0)
                    {
                        if (i == rdays.Count - 1)
                        {
                            if (i == 1)
                                days.Append(" and ");
                            else
                                days.Append(", and ");
                        }
                        else
                            days.Append(", ");
                    }
                    days.Append(d.ToString());
                }
            }

            return days.ToString();
        }
        #endregion << Private Methods >>
    }

    public class OccurrenceModel
    {
        public Guid activityId { get; set; }
        public string activityName { get; set; }
        /// <summary>
        /// List of event dates for an activity occurrence. This is used by clients that need to create more than one event per activity.
        /// </summary>
        public List<string> eventDates { get; set; }
        public DateTime activityStart { get; set; }
        public DateTime activityEnd { get; set; }
        public DateTime occurrenceStartDate { get; set; }
        /// <summary>
        /// Derived from the first instance's length. For example, a 90 minute activity starting at
        /// 14:00 ends at 15:30.
        /// </summary>
        public DateTime occurrenceEndDate
        {
            get
            {
                var span = this.activityEnd - this.activityStart;
                return this.occurrenceStartDate.AddMinutes(span.TotalMinutes);
            }
        }

        public ActivityEventType type { get; set; }

        /// <summary>
        /// Every new occurrence defaults to the Occurrence event type.
        /// </summary>
        public OccurrenceModel()
        {
            type = ActivityEventType.Occurrence;
        }
    }
}
