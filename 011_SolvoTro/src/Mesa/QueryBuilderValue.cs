/*
 * Copies the editing control's current value into a plain object. Only the parts that match the
 * control's active modes are copied, and everything else keeps the constructor's defaults.
 * ToString yields the text.
 */
using System;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// The value of a query builder condition as edited in its grid cell: text, a date (range,
    /// relative range or wildcard), an owner, a lookup item, an active status or classes.
    /// </summary>
    public class QueryBuilderValue
    {
        public QueryBuilderValue()
        {
            // These defaults mean "not set": empty text and classes, ActiveStatus -1 and
            // DateRange.Invalid.
            Text = string.Empty;
            Classes = string.Empty;
            ActiveStatus = -1;
            DateRange = DateRange.Invalid;
        }

        /// <summary>Takes the value the editing control holds now.</summary>
        public QueryBuilderValue(QueryBuilderValueCtrl ctl) : this()
        {
            Text = ctl.Text;
            // Date fields are copied only in date-selector mode. Otherwise DateRange stays Invalid
            // and the dates stay default(DateTime).
            IsDateValue = ctl.DateSelector;
            if (IsDateValue)
            {
                IsDateWildcard = ctl.IsDateWildcard;
                DateRange = ctl.DateRange;
                Month = ctl.Month;
                Day = ctl.Day;
                Year = ctl.Year;
                StartDate = ctl.StartDate;
                EndDate = ctl.EndDate;
                CustomDateDirection = ctl.CustomDateDirection;
                CustomDateAmount = ctl.CustomDateAmount;
                CustomDateUnit = ctl.CustomDateUnit;
            }
            // Each selector flag copies only its own field, so OwnerID and LookupID stay
            // Guid.Empty when their selectors are off.
            if (ctl.OwnerSelector)
                OwnerID = ctl.GetRoleID();
            if (ctl.LookupField)
                LookupID = ctl.GetSelectedLookupID();
            if (ctl.ActiveStatusSelector)
                ActiveStatus = ctl.GetActiveStatus();
            if (ctl.ClassSelector)
                Classes = ctl.GetSelectedClasses();
        }

        public string Text { get; set; }
        public bool IsDateValue { get; set; }
        public bool IsDateWildcard { get; set; }
        public DateRange DateRange { get; set; }
        public int Month { get; set; }
        public int Day { get; set; }
        public int Year { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public CustomDateDirection CustomDateDirection { get; set; }
        public int CustomDateAmount { get; set; }
        public DateUnits CustomDateUnit { get; set; }
        public Guid OwnerID { get; set; }
        public Guid LookupID { get; set; }
        public int ActiveStatus { get; set; }
        public string Classes { get; set; }

        public bool IsCustomDate
        {
            // True only for a date value whose range is Custom, the case the CustomDate fields
            // describe. A Custom range on a non-date value does not count.
            get { return IsDateValue && DateRange == DateRange.Custom; }
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
