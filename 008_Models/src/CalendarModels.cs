/*
 * Calendar filter and section models. CalendarFilterInfo gathers search text, type, class, user
 * and linked-object filters, timeline and view options, date bounds kept as strings, and a fixed
 * list of date-range choices. It starts as Both, CurrentUser, a week view, a horizontal week
 * timeline and weekends shown. CalendarSectionInfo holds one section's label and start dates and
 * packs sections into a delimited string through its ToArgs methods.
 */
using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace Models
{
    /// <summary>
    /// Calendar filter state. Type defaults to Both and user to CurrentUser.
    /// </summary>
    public class CalendarFilterInfo
    {
        public string SearchFor { get; set; }

        /// <summary>
        /// Backed by _typeFilter, so a new instance reads ActivityTypeFilter.Both until it is set.
        /// </summary>
        public ActivityTypeFilter TypeFilter
        {
            get
            {
                return this._typeFilter;
            }
            set
            {
                this._typeFilter = value;
            }
        }

        public List<int> ClassFilter { get; set; }
        /// <summary>
        /// Backed by _userFilter, so a new instance reads ActivityUserFilter.CurrentUser until it
        /// is set.
        /// </summary>
        public ActivityUserFilter UserFilter
        {
            get
            {
                return this._userFilter;
            }
            set
            {
                this._userFilter = value;
            }
        }

        public TimelineLayout TimelineLayout { get; set; }
        public CalendarViewType ViewType { get; set; }
        public TimelineRange TimelineRange { get; set; }
        public List<Guid> LinkedFilter { get; set; }
        public string MinDate { get; set; }
        public string MinDateAllDay { get; set; }
        public string MaxDate { get; set; }
        public string MaxDateAllDay { get; set; }
        public bool FindCompleted { get; set; }
        public bool FindInactive { get; set; }
        public bool IncludeWeekends { get; set; }
        public bool NewFilter { get; set; }
        public bool SaveFilter { get; set; }
        public int Timer { get; set; }

        // Date range selector //
        public int ActivityDateRangeSelected { get; set; }
        public string ActivityDateRangeStartDate { get; set; }
        public string ActivityDateRangeEndDate { get; set;  }

        private ActivityTypeFilter _typeFilter = ActivityTypeFilter.Both;
        private ActivityUserFilter _userFilter = ActivityUserFilter.CurrentUser;
        /// <summary>
        /// A public field, filled anew for each instance. The ids run 0, 2, 4, 3, 5, 9, neither
        /// contiguous nor sorted, so an option must be found by optionId, not by position.
        /// </summary>
        public IEnumerable<ActivityDateRangeOption> ActivityDateRangeOptions = new List<ActivityDateRangeOption>()
        {
            new ActivityDateRangeOption(){ optionId = 0, optionVal = "Is within" },
            new ActivityDateRangeOption(){ optionId = 2, optionVal = "Is after" },
            new ActivityDateRangeOption(){ optionId = 4, optionVal = "Is on or after" },
            new ActivityDateRangeOption(){ optionId = 3, optionVal = "Is before" },
            new ActivityDateRangeOption(){ optionId = 5, optionVal = "Is on or before" },
            new ActivityDateRangeOption(){ optionId = 9, optionVal = "Custom" },
        };
        public class ActivityDateRangeOption
        {
            public int optionId { get; set; }
            public string optionVal { get; set; }
        }

        #region ****************** constructor ****************

        /// <summary>
        /// The field initializers have already set both filters. The constructor sets the remaining
        /// defaults and leaves ClassFilter and LinkedFilter null.
        /// </summary>
        public CalendarFilterInfo()
        {
            this.IncludeWeekends = true;
            this.TimelineRange = TimelineRange.Week;
            this.TimelineLayout = TimelineLayout.Horizontal;
            this.ViewType = CalendarViewType.Week;
        }
        #endregion
    }

    public class CalendarSectionInfo
    {
        #region ****************** properties ****************

        public string Label { get; set; }
        public string StartDate { get; set; }
        public string StartDateUTC { get; set; }
        public bool IsToday { get; set; }

        #endregion

        #region *********** public methods ******************
        /// <summary>
        /// Returns "start;utc". A null StartDate or StartDateUTC is replaced by an empty string on
        /// the object itself, so calling this changes its state; with both null the result is ";".
        /// </summary>
        public string ToArgs()
        {
            if (this.StartDate == null)
                this.StartDate = String.Empty;

            if (this.StartDateUTC == null)
                this.StartDateUTC = String.Empty;
            
            return String.Format("{0};{1}", this.StartDate, this.StartDateUTC);
        }
        #endregion
        #region *********** public static methods ******************

        /// <summary>
        /// Joins each non-null section's ToArgs output with a trailing '|' and skips null entries;
        /// a null array gives an empty string. Example: sections ("a","b") and ("c",null) give
        /// "a;b|c;|", and the second section's StartDateUTC becomes empty.
        /// </summary>
        public static string ToArgs(CalendarSectionInfo[] sectionList)
        {
            StringBuilder finalString = new StringBuilder();
            if (sectionList != null)
            {
                CalendarSectionInfo info;
                for (int i = 0; i < sectionList.Length; i++)
                {
                    info = sectionList[i];
                    if (info != null)
                    {
                        finalString.AppendFormat("{0}|", info.ToArgs());
                    }
                }
            }
            return finalString.ToString();
        }
        #endregion

    }
}
