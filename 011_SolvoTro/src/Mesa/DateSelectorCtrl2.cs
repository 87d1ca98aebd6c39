/*
 * Picks a date range from one combo of named ranges, whose items are RangeItem wrappers. A detail
 * panel shows the date pickers, the relative-range fields or the wildcard fields, depending on the
 * range chosen. StartDate and EndDate read the pickers for DateRange.DateRange, and otherwise
 * resolve the range through MesaUtilsBase with the custom fields and FirstDayOfWeek. Any change of
 * range or detail text raises DateChanged, except while UpdateDate holds _loading. FillRanges
 * rebuilds the list whenever the future or wildcard flags change, and keeps the current choice
 * when it is still offered.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    public delegate void DateChangeEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Picks a date range: a named range (this week, last month, ...), a range between two dates
    /// (DateRange.DateRange), a relative range (DateRange.Custom: last/next n units) or a
    /// wildcard date (DateRange.Wildcard: day, month and year, 0 meaning any).
    /// </summary>
    public class DateSelectorCtrl2 : UserControl
    {
        private readonly ComboBox cboRange = new ComboBox();
        private readonly DateTimePicker dtStart = new DateTimePicker();
        private readonly DateTimePicker dtEnd = new DateTimePicker();
        private readonly ComboBox cboDirection = new ComboBox();
        private readonly NumericUpDown numAmount = new NumericUpDown();
        private readonly ComboBox cboUnit = new ComboBox();
        private readonly NumericUpDown numDay = new NumericUpDown();
        private readonly NumericUpDown numMonth = new NumericUpDown();
        private readonly NumericUpDown numYear = new NumericUpDown();
        private readonly Panel pnlDetail = new Panel();
        /// <summary>
        /// These two flags filter the ranges FillRanges lists, and both start allowed.
        /// </summary>
        private bool _allowFuture = true;
        private bool _allowWildcard = true;
        /// <summary>
        /// While this is set, OnDateChanged stays silent.
        /// </summary>
        private bool _loading;

        public event DateChangeEventHandler DateChanged;

        public DateSelectorCtrl2()
        {
            cboRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cboRange.Dock = DockStyle.Top;
            pnlDetail.Dock = DockStyle.Fill;
            dtStart.SetBounds(0, 0, 95, 20);
            dtEnd.SetBounds(100, 0, 95, 20);
            dtStart.Format = dtEnd.Format = DateTimePickerFormat.Short;
            cboDirection.DropDownStyle = cboUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            // Items are boxed enum values, so SelectedItem casts straight back to
            // CustomDateDirection.
            cboDirection.Items.AddRange(new object[] { CustomDateDirection.Last, CustomDateDirection.Next, CustomDateDirection.LastAndToday, CustomDateDirection.NextAndToday });
            // DateUnits.None is never listed, and CustomDateUnit reports None only when no unit is
            // selected.
            foreach (DateUnits unit in Enum.GetValues(typeof(DateUnits)))
                if (unit != DateUnits.None)
                    cboUnit.Items.Add(unit);
            cboDirection.SetBounds(0, 0, 70, 21);
            numAmount.SetBounds(75, 0, 45, 20);
            numAmount.Maximum = 9999;
            cboUnit.SetBounds(125, 0, 70, 21);
            numDay.SetBounds(0, 0, 45, 20);
            numMonth.SetBounds(50, 0, 45, 20);
            numYear.SetBounds(100, 0, 60, 20);
            numDay.Maximum = 31;
            numMonth.Maximum = 12;
            numYear.Maximum = 9999;
            pnlDetail.Controls.AddRange(new Control[] { dtStart, dtEnd, cboDirection, numAmount, cboUnit, numDay, numMonth, numYear });
            Controls.Add(pnlDetail);
            // The Fill panel is added before the Top combo so that the combo takes the top strip
            // and the panel fills the rest.
            Controls.Add(cboRange);
            // The list is filled before SelectedIndexChanged is hooked, so building it raises no
            // DateChanged.
            FillRanges();
            cboRange.SelectedIndexChanged += delegate { ShowDetail(); OnDateChanged(); };
            // Every detail control raises DateChanged when its text changes, even while that
            // control is hidden.
            foreach (Control c in pnlDetail.Controls)
                c.TextChanged += delegate { OnDateChanged(); };
            // The setters ignore values outside the pickers' MinDate and MaxDate.
            StartDate = DateTime.Today;
            EndDate = DateTime.Today;
            ShowDetail();
        }

        private void FillRanges()
        {
            // The choice is remembered so a rebuilt list can reselect it. If the range is filtered
            // out, nothing stays selected and the range reads as Invalid.
            DateRange current = CurrentDateRange;
            cboRange.Items.Clear();
            foreach (DateRange range in Enum.GetValues(typeof(DateRange)))
            {
                // Invalid, and any range with no display text, is never offered.
                if (range == DateRange.Invalid || MesaUtilsBase.GetDateRangeText(range).Length == 0)
                    continue;
                if (!_allowWildcard && range == DateRange.Wildcard)
                    continue;
                // Besides Future and TodayAndFuture, every range whose name starts with "Next"
                // counts as a future range.
                if (!_allowFuture && (range == DateRange.Future || range == DateRange.TodayAndFuture || range.ToString().StartsWith("Next")))
                    continue;
                cboRange.Items.Add(new RangeItem(range));
            }
            CurrentDateRange = current;
        }

        private void ShowDetail()
        {
            DateRange range = CurrentDateRange;
            // When ShowDateRange is false, choosing DateRange.DateRange shows no pickers. Changing
            // ShowDateRange only takes effect at the next ShowDetail call.
            dtStart.Visible = dtEnd.Visible = range == DateRange.DateRange && ShowDateRange;
            cboDirection.Visible = numAmount.Visible = cboUnit.Visible = range == DateRange.Custom;
            numDay.Visible = numMonth.Visible = numYear.Visible = range == DateRange.Wildcard;
        }

        private void OnDateChanged()
        {
            if (!_loading && DateChanged != null)
                DateChanged(this, EventArgs.Empty);
        }

        public bool ShowDateRange { get; set; } = true;
        public DayOfWeek FirstDayOfWeek { get; set; } = DayOfWeek.Sunday;
        public DateRange InitialDateRange { get; set; }

        public bool AllowFutureDateRanges
        {
            get { return _allowFuture; }
            set { _allowFuture = value; FillRanges(); }
        }

        public bool AllowWildcard
        {
            get { return _allowWildcard; }
            set { _allowWildcard = value; FillRanges(); }
        }

        public DateRange CurrentDateRange
        {
            get { return cboRange.SelectedItem == null ? DateRange.Invalid : ((RangeItem)cboRange.SelectedItem).Range; }
            set
            {
                // Clearing first means a value with no item, such as Invalid, leaves nothing
                // selected. Each selection change raises SelectedIndexChanged, which raises
                // DateChanged unless _loading is set.
                cboRange.SelectedIndex = -1;
                foreach (RangeItem item in cboRange.Items)
                    if (item.Range == value)
                        cboRange.SelectedItem = item;
                ShowDetail();
            }
        }

        public bool IsDateWildcard
        {
            get { return CurrentDateRange == DateRange.Wildcard; }
            set
            {
                // Passing false only clears the choice when the wildcard is currently chosen; any
                // other range is kept.
                if (value)
                    CurrentDateRange = DateRange.Wildcard;
                else if (IsDateWildcard)
                    CurrentDateRange = DateRange.Invalid;
            }
        }

        public DateTime? StartDate
        {
            get
            {
                // The start is the picked day at midnight.
                if (CurrentDateRange == DateRange.DateRange)
                    return dtStart.Value.Date;
                DateTime? start, end;
                Resolve(out start, out end);
                return start;
            }
            // The value is stored with any time it carries, but the DateRange getter strips that
            // time.
            set { if (value.HasValue && value.Value >= dtStart.MinDate && value.Value <= dtStart.MaxDate) dtStart.Value = value.Value; }
        }

        public DateTime? EndDate
        {
            get
            {
                if (CurrentDateRange == DateRange.DateRange)
                    return dtEnd.Value.Date.AddDays(1).AddMilliseconds(-1);
                DateTime? start, end;
                Resolve(out start, out end);
                return end;
            }
            set { if (value.HasValue && value.Value >= dtEnd.MinDate && value.Value <= dtEnd.MaxDate) dtEnd.Value = value.Value; }
        }

        private void Resolve(out DateTime? start, out DateTime? end)
        {
            // Only Custom uses the direction, amount and unit. Every other range, Wildcard
            // included, goes to GetDateRange.
            if (CurrentDateRange == DateRange.Custom)
                MesaUtilsBase.GetCustomDateRange(CustomDateDirection, CustomDateAmount, CustomDateUnit, FirstDayOfWeek, out start, out end);
            else
                MesaUtilsBase.GetDateRange(CurrentDateRange, FirstDayOfWeek, out start, out end);
        }

        public CustomDateDirection CustomDateDirection
        {
            // No selection reads as CustomDateDirection.Invalid.
            get { return cboDirection.SelectedItem == null ? CustomDateDirection.Invalid : (CustomDateDirection)cboDirection.SelectedItem; }
            set { cboDirection.SelectedItem = value; }
        }

        public int CustomDateAmount
        {
            get { return (int)numAmount.Value; }
            // NumericUpDown throws for values outside its Minimum and Maximum, so the value is
            // clamped to 0..9999 first. For example, 12000 becomes 9999.
            set { numAmount.Value = Math.Max(0, Math.Min(9999, value)); }
        }

        public DateUnits CustomDateUnit
        {
            get { return cboUnit.SelectedItem == null ? DateUnits.None : (DateUnits)cboUnit.SelectedItem; }
            set { cboUnit.SelectedItem = value; }
        }

        /// <summary>
        /// Each wildcard part is clamped to its control's range, and 0 means any.
        /// </summary>
        public int Day { get { return (int)numDay.Value; } set { numDay.Value = Math.Max(0, Math.Min(31, value)); } }
        public int Month { get { return (int)numMonth.Value; } set { numMonth.Value = Math.Max(0, Math.Min(12, value)); } }
        public int Year { get { return (int)numYear.Value; } set { numYear.Value = Math.Max(0, Math.Min(9999, value)); } }

        /// <summary>Shows the range given, without raising DateChanged.</summary>
        public void UpdateDate(DateRange dateRange)
        {
            // The finally block makes sure a throwing setter cannot leave DateChanged silenced.
            _loading = true;
            try { CurrentDateRange = dateRange; }
            finally { _loading = false; }
        }

        /// <summary>The chosen range as text.</summary>
        public override string Text
        {
            get
            {
                switch (CurrentDateRange)
                {
                    case DateRange.DateRange:
                        return string.Format("{0:d} - {1:d}", dtStart.Value, dtEnd.Value);
                    case DateRange.Custom:
                        return MesaUtilsBase.GetCustomDateRangeText(CustomDateDirection, CustomDateAmount, CustomDateUnit);
                    case DateRange.Wildcard:
                        return string.Format("{0}/{1}/{2}", Month == 0 ? "*" : Month.ToString(), Day == 0 ? "*" : Day.ToString(), Year == 0 ? "*" : Year.ToString());
                    default:
                        return MesaUtilsBase.GetDateRangeText(CurrentDateRange);
                }
            }
            // The setter does nothing, so any text assigned is discarded.
            set { }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // InitialDateRange is applied at load only when nothing is selected yet, and it goes
            // through UpdateDate so it raises no DateChanged.
            if (CurrentDateRange == DateRange.Invalid && InitialDateRange != DateRange.Invalid)
                UpdateDate(InitialDateRange);
        }

        /// <summary>
        /// The combo shows each item's ToString text, while Range carries the value that
        /// CurrentDateRange reads and matches.
        /// </summary>
        private class RangeItem
        {
            public RangeItem(DateRange range) { Range = range; }
            public DateRange Range { get; private set; }
            public override string ToString() { return MesaUtilsBase.GetDateRangeText(Range); }
        }
    }
}
