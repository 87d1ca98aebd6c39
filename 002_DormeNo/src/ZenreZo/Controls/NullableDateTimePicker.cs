/*
 * Gives DateTimePicker an empty state. The new Value and Format properties hide the base ones and
 * track emptiness in _isNull, showing it as a blank custom format. Any user pick or closing the
 * dropdown ends the empty state.
 */
using System;
using System.Windows.Forms;

namespace ZenreZo.Controls
{
    /// <summary>
    /// A date picker that can hold no date: DateTime.MinValue stands for none and shows an empty
    /// box until the user picks a date.
    /// </summary>
    public class NullableDateTimePicker : DateTimePicker
    {
        private bool _isNull;
        /// <summary>
        /// The format the caller wants, kept while the box is blank so it can be restored
        /// afterwards.
        /// </summary>
        private DateTimePickerFormat _format = DateTimePickerFormat.Long;

        public new DateTimePickerFormat Format
        {
            get { return _format; }
            set
            {
                _format = value;
                if (!_isNull)
                    base.Format = value;
            }
        }

        public new DateTime Value
        {
            get { return _isNull ? DateTime.MinValue : base.Value; }
            set
            {
                // Any date outside MinDate..MaxDate marks the picker empty, and DateTime.MinValue
                // counts because it lies below MinDate.
                _isNull = value < MinDate || value > MaxDate;
                if (_isNull)
                {
                    base.Format = DateTimePickerFormat.Custom;
                    CustomFormat = " ";
                }
                else
                {
                    base.Format = _format;
                    base.Value = value;
                }
            }
        }

        protected override void OnValueChanged(EventArgs eventargs)
        {
            // A user change ends the empty state first, so the picked date appears in the stored
            // format.
            if (_isNull)
            {
                _isNull = false;
                base.Format = _format;
            }
            base.OnValueChanged(eventargs);
        }

        protected override void OnCloseUp(EventArgs eventargs)
        {
            if (_isNull)
            {
                _isNull = false;
                base.Format = _format;
            }
            base.OnCloseUp(eventargs);
        }
    }
}
