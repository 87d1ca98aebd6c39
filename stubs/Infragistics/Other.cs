// Stand-in for the Infragistics WinForms controls, written from the callers in 002, 011 and 012:
// tool tips, the calendar combo, the progress bar and the tab control, over their WinForms
// counterparts (ToolTip, DateTimePicker, ProgressBar, TabControl).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolTip
{
    /// <summary>The tip text shown for one control.</summary>
    public class UltraToolTipInfo
    {
        public string ToolTipText { get; set; }
    }

    /// <summary>Shows each control's UltraToolTipInfo when the mouse rests on it.</summary>
    public class UltraToolTipManager : Component
    {
        private readonly ToolTip toolTip = new ToolTip();

        public UltraToolTipManager() { }
        public UltraToolTipManager(IContainer container) : this() { container?.Add(this); }

        public Control ContainingControl { get; set; }
        public ToolTipDisplayStyle DisplayStyle { get => toolTip.IsBalloon ? ToolTipDisplayStyle.BalloonTip : ToolTipDisplayStyle.Default; set => toolTip.IsBalloon = value == ToolTipDisplayStyle.BalloonTip; }

        public void SetUltraToolTip(Control control, UltraToolTipInfo info)
        {
            if (control == null) return;
            toolTip.SetToolTip(control, info?.ToolTipText);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace Infragistics.Win.UltraWinSchedule.CalendarCombo
{
    /// <summary>A quick-pick button under the calendar (Today).</summary>
    public class DateButton
    {
        public string Caption { get; set; }
    }
}

namespace Infragistics.Win.UltraWinSchedule
{
    public class DateButtonsCollection : List<CalendarCombo.DateButton> { }

    /// <summary>A date picker whose Value may be null (shown empty) and whose Format is a date format string.</summary>
    public class UltraCalendarCombo : DateTimePicker, ISupportInitialize
    {
        private string format;
        private bool isNull, setting;

        public UltraCalendarCombo()
        {
            base.Format = DateTimePickerFormat.Custom;
            isNull = true;
            CustomFormat = " ";
            FitCalendarFont();
            // Mono's drop-down calendar changes the value only when another day is picked than the one it
            // shows: picking that day in an empty combo sets it too.
            if (typeof(DateTimePicker).GetField("month_calendar", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(this) is MonthCalendar calendar)
                calendar.DateSelected += (s, e) => { if (isNull) Value = e.Start; };
        }

        public DateButtonsCollection DateButtons { get; } = new DateButtonsCollection();
        public int NonAutoSizeHeight { get; set; }
        public bool ReadOnly { get => !Enabled; set => Enabled = !value; }
        public bool DroppedDown { get; private set; }
        protected override void OnDropDown(EventArgs e) { DroppedDown = true; base.OnDropDown(e); }
        protected override void OnCloseUp(EventArgs e) { DroppedDown = false; base.OnCloseUp(e); }

        /// <summary>A DateTime, or null when no date is picked; "" and DBNull read as null.</summary>
        public new object Value
        {
            get => isNull ? null : (object)base.Value;
            set
            {
                DateTime date;
                if (value is DateTime d) date = d;
                else if (value == null || value is DBNull || !DateTime.TryParse(value.ToString(), CultureInfo.CurrentCulture, DateTimeStyles.None, out date)) { SetNull(true); return; }
                if (date < MinDate) date = MinDate;
                if (date > MaxDate) date = MaxDate;
                bool wasNull = isNull;
                DateTime before = base.Value;
                setting = true;
                try { SetNull(false); base.Value = date; }
                finally { setting = false; }
                if (wasNull && before == date) base.OnValueChanged(EventArgs.Empty);
            }
        }

        public new string Format
        {
            get => format;
            set { format = value; if (!isNull) CustomFormat = string.IsNullOrEmpty(value) ? null : Pattern(value); }
        }

        /// <summary>The culture's pattern a standard format string ("d", "f", ...) names; DateTimePicker takes custom formats only.</summary>
        private static string Pattern(string format) =>
            format.Length == 1 ? CultureInfo.CurrentCulture.DateTimeFormat.GetAllDateTimePatterns(format[0])[0] : format;

        private void SetNull(bool value)
        {
            bool changed = isNull != value;
            isNull = value;
            CustomFormat = value ? " " : string.IsNullOrEmpty(format) ? CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern : Pattern(format);
            if (changed && value) base.OnValueChanged(EventArgs.Empty);
        }

        /// <summary>A date picked by the user ends the empty state.</summary>
        protected override void OnValueChanged(EventArgs e)
        {
            if (isNull && !setting) SetNull(false);
            base.OnValueChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back) { Value = null; e.Handled = true; }
            base.OnKeyDown(e);
        }

        /// <summary>Mono's DateTimePicker gives its calendar the editor's font again on a font change.</summary>
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); FitCalendarFont(); }

        /// <summary>
        /// Mono's drop-down calendar makes its day rows Font.Height high and draws no day name or day whose
        /// text is taller: the calendar gets the nearest larger size of the editor's font whose text fits.
        /// </summary>
        private void FitCalendarFont()
        {
            using (var bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
                for (float size = Font.SizeInPoints; ; size += 0.25f)
                {
                    var font = new Font(Font.FontFamily, size, Font.Style);
                    if (g.MeasureString("30", font).Height <= font.Height || size >= Font.SizeInPoints + 4) { CalendarFont = font; return; }
                    font.Dispose();
                }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace Infragistics.Win.UltraWinProgressBar
{
    /// <summary>A progress bar that draws its Text over the bar; "[Percent]" stands for the percentage.</summary>
    public class UltraProgressBar : ProgressBar
    {
        private string text = string.Empty;
        public override string Text
        {
            get => text;
            set { text = value ?? string.Empty; Invalidate(); }
        }
        public new int Value { get => base.Value; set { base.Value = value; Invalidate(); } }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg != 0x000F || text.Length == 0) return;
            int range = Maximum - Minimum;
            int percent = range <= 0 ? 0 : (base.Value - Minimum) * 100 / range;
            using (Graphics g = CreateGraphics())
                TextRenderer.DrawText(g, text.Replace("[Percent]", percent + "%"), Font, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}

namespace Infragistics.Win.UltraWinTabControl
{
    /// <summary>A tab control.</summary>
    public class UltraTabControl : TabControl { }
}
