/*
 * Plain data carriers for scheduling. ActivityInfo holds an activity's id, its start and end as
 * ordinary and all-day date strings, and the ids linked to it. ScheduleConflict names an activity,
 * gives its dates and all-day flag, and carries its linked items as CBActivityFilterLinkedObject
 * values. Neither class parses or checks its dates.
 */
using System;

namespace MesaUtilities
{
    public class ActivityInfo
    {
        public Guid activityId { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public string startDateAllDay { get; set; }
        public string endDateAllDay { get; set; }
        public Guid[] linkedIds { get; set; }

    }

    public class ScheduleConflict
    {
        public Guid activityId { get; set; }

        public string activityName { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }

        /// <summary>
        /// All Day Event
        /// </summary>
        public bool allDayEvent { get; set; }

        public CBActivityFilterLinkedObject[] linkedItems { get; set; }

    }

}
