using System;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace MesaUtilities
{
    /// <summary>
    /// Base class of all date ranges. This type should be use for serializing and deserializing
    /// date ranges.
    /// </summary>
    public abstract class DateRangeInfo
    {
        public abstract DateRangeType RangeType { get; }

        /// <summary>
        /// Returns the date range according to the settings of the this object relative
        /// to the specified local date and time.
        /// </summary>
        public abstract void GetDateRange(DateTime localDateTime, out DateTime startDateUtc, out DateTime endDateUtc, out DateTime startDate, out DateTime endDate);


        /// <summary>
        /// Returns the date range according to the settings of the this object relative
        /// to the specified local date and time.
        /// </summary>
        public void GetDateRange(DateTime localDateTime, out DateTime startDateUtc, out DateTime endDateUtc)
        {
            // The local-time results are discarded. This overload exists for callers that need
            // only the UTC bounds.
            DateTime startDate, endDate;
            GetDateRange(localDateTime, out startDateUtc, out endDateUtc, out startDate, out endDate);
        }
    }

    /// <summary>
    /// This class represents the most simple form of a date range. That is a constant range from
    /// the start date (included) to the end date (excluded).
    /// </summary>
    public class DateRangeInfoConstant : DateRangeInfo
    {
        public override DateRangeType RangeType { get { return DateRangeType.Constant; } }


        public DateRangeConstant DateRange { get; set; }

        /// <summary>
        /// Every output is set to DateTime.MinValue whatever the value of DateRange, so callers
        /// must treat MinValue as no range.
        /// </summary>
        public override void GetDateRange(DateTime localDateTime, out DateTime startDateUtc, out DateTime endDateUtc, out DateTime startDate, out DateTime endDate)
        {
            startDate = DateTime.MinValue;
            endDate = DateTime.MinValue;
            startDateUtc = DateTime.MinValue;
            endDateUtc = DateTime.MinValue;
        }
    }
}
