/*
 * Wraps a time-only DateTimePicker whose check box marks whether a value is present. Setting Value
 * raises the loading flag, so values loaded by code do not fire ValueChanged. Only the user's own
 * edits reach subscribers.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MesaUtilities;

namespace Mesa
{
    /// <summary>
    /// A time-of-day field editor. Value is the time as a DateTime, or null when it is empty
    /// (the check box of the picker is cleared).
    /// </summary>
    public class TimeControl : UserControl
    {
        private DateTimePicker picker;
        private bool loading;

        public event EventHandler ValueChanged;

        public TimeControl()
        {
            picker = new DateTimePicker();
            picker.Dock = DockStyle.Fill;
            picker.Format = DateTimePickerFormat.Time;
            picker.ShowUpDown = true;
            picker.ShowCheckBox = true;
            picker.Checked = false;
            picker.ValueChanged += new EventHandler(OnPickerChanged);
            Controls.Add(picker);
        }

        public bool ReadOnly
        {
            get { return !picker.Enabled; }
            set { picker.Enabled = !value; }
        }

        [Browsable(false)]
        public object Value
        {
            // When checked, returns the whole DateTime, date part included. Unchecked means empty
            // and gives null.
            get { return picker.Checked ? (object)picker.Value : null; }
            set
            {
                loading = true;
                try
                {
                    // Whatever ParseDate turns into DateTime.MinValue counts as empty. The picker
                    // is unchecked, and the time it shows is left unchanged.
                    DateTime time = MesaUtilsBase.ParseDate(value);
                    picker.Checked = time != DateTime.MinValue;
                    if (picker.Checked) picker.Value = time;
                }
                finally
                {
                    loading = false;
                }
            }
        }

        public void Clear()
        {
            Value = null;
        }

        /// <summary>
        /// Both the check box and the time spinner raise the picker's ValueChanged, so either kind
        /// of user edit is passed on.
        /// </summary>
        private void OnPickerChanged(object sender, EventArgs e)
        {
            if (!loading && ValueChanged != null) ValueChanged(this, EventArgs.Empty);
        }
    }
}
