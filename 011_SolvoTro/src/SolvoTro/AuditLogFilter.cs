using System;
using System.Text;
using MesaUtilities;

namespace SolvoTro
{
    /// <summary>
    /// Represents AuditLogFilter.
    /// </summary>
    public class AuditLogFilter
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AuditLogFilter()
        {
            // A new filter has no user filter and covers all dates. Both stored dates are
            // DateTime.MinValue until a Range filter sets them.
            this.User = Guid.Empty;
            this.DateRange = DateRange.All;
            this.StartDate = DateTime.MinValue;
            this.EndDate = DateTime.MinValue;
            this.CustomDateUnit = DateUnits.None;
            this.CustomDateAmount = 0;
        }

        /// <summary>
        /// Converts this AuditLogFilter to a comma-separated string of arguments.
        /// </summary>
        /// <returns></returns>
        public string ToArgs()
        {
            // Output is "user,range" plus a tail that depends on the range kind. Custom adds unit,
            // amount and direction (5 fields), Range adds start and end (4 fields), and every
            // other kind stays at 2 fields. FromArgs accepts a tail only when the field count
            // matches exactly.
            StringBuilder args = new StringBuilder();
            args.AppendFormat("{0},{1}", this.User, (int)this.DateRange);
            if (this.DateRange == DateRange.Custom)
            {
                args.AppendFormat(",{0},{1},{2}", (int)this.CustomDateUnit, this.CustomDateAmount, (int)this.CustomDateDirection);
            }
            else if (this.DateRange == DateRange.DateRange)
            {
                // For Range, the StartDate and EndDate getters return the stored dates, so the
                // values written here are the ones the user set.
                args.AppendFormat(",{0},{1}", this.StartDate, this.EndDate);
            }

            return args.ToString();
        }

        /// <summary>
        /// Parses a comma-separated string of arguments to AuditLogFilter.
        /// </summary>
        /// <param name="value"></param>
        public void FromArgs(string value)
        {
            // With fewer than two fields, User and DateRange keep their current values. A tail of
            // the wrong length is ignored, so dates and custom values also keep their previous
            // values.
            string[] args = value.Split( ',' );
            if( args.Length > 1 )
            {
                this.User = MesaUtilsBase.ParseGuid( args[0] );
                this.DateRange = MesaUtilsBase.ParseEnumerator<DateRange>( args[ 1 ], DateRange.All );
            }
            if (this.DateRange == DateRange.DateRange)
            {
                if (args.Length == 4)
                {
                    this.StartDate = MesaUtilsBase.ParseDate(args[2]);
                    this.EndDate = MesaUtilsBase.ParseDate(args[3]);
                }
            }
            else if (this.DateRange == DateRange.Custom)
            {
                if (args.Length == 5)
                {
                    this.CustomDateUnit = MesaUtilsBase.ParseEnumerator(args[2], DateUnits.None);
                    // An amount that cannot be parsed becomes -1.
                    this.CustomDateAmount = MesaUtilsBase.ParseInteger(args[3], -1);
                    this.CustomDateDirection = MesaUtilsBase.ParseEnumerator(args[4], CustomDateDirection.Last);
                }
            }
        }

        /// <summary>
        /// Filter by user.
        /// </summary>
        public Guid User
        {
            get;
            set;
        }

        /// <summary>
        /// A date range filter.
        /// </summary>
        public DateRange DateRange
        {
            get;
            set;
        }

        /// <summary>
        /// A date to begin the filter range.
        /// </summary>
        public DateTime StartDate
        {
            // The getter returns the start of the effective range, not the stored value. It is
            // MinValue for All and None, and it is computed for presets and Custom. Only a Range
            // filter returns what the setter stored.
            get 
            {
                DateTime? startDate, endDate;
                this.GetDateRange(out startDate, out endDate);
                return startDate.Value;
            }
            set
            {
                this._startDate = value;
            }
        }

        /// <summary>
        /// A date to end the filter range.
        /// </summary>
        public DateTime EndDate
        {
            get 
            {
                DateTime? startDate, endDate;
                this.GetDateRange(out startDate, out endDate);
                return  endDate.Value;
            }
            set
            {
                this._endDate = value;
            }
        }

        public void GetDateRange( out DateTime? startDate, out DateTime? endDate )
        {
            // All and None leave both ends at DateTime.MinValue.
            startDate = DateTime.MinValue;
            endDate = DateTime.MinValue;

            if((this.DateRange != DateRange.All) && (this.DateRange != DateRange.Invalid))
            {
                if (this.DateRange == DateRange.DateRange)
                {
                    startDate = this._startDate;
                    endDate = this._endDate;
                }
                else if (this.DateRange == DateRange.Custom)
                {
                    MesaUtilsBase.GetCustomDateRange(this.CustomDateDirection, this.CustomDateAmount, this.CustomDateUnit, DayOfWeek.Sunday, out startDate, out endDate);
                }
                else
                {
                    MesaUtilsBase.GetDateRange(this.DateRange, DayOfWeek.Sunday, out startDate, out endDate);
                }
            }
        }

        /// <summary>
        /// A flag to determine if custom filter uses past or future dates.
        /// </summary>
        public CustomDateDirection CustomDateDirection
        {
            get;
            set;
        }

        /// <summary>
        /// A custom filter date unit of measure, such as days, weeks, months.
        /// </summary>
        public DateUnits CustomDateUnit
        {
            get;
            set;
        }

        /// <summary>
        /// A number to represent custom filter unit of measure, such as 10 weeks.
        /// </summary>
        public int CustomDateAmount
        {
            get;
            set;
        }

        private DateTime _startDate = DateTime.MinValue;
        private DateTime _endDate = DateTime.MinValue;
    }
}
