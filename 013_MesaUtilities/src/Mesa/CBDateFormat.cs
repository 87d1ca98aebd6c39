/*
 * Pairs a CBDateFormatValue with a standard .NET date format specifier and uses it to turn loosely
 * typed values into date text. The constructor resolves the specifier once, FormatDate applies it,
 * and Parse turns a raw value or an existing instance into an instance. Equality and hashing use
 * the enum value alone, so separate instances for one value act as the same dictionary key. The
 * static instances at the end feed the two format lists.
 */
using System;
using System.Collections.Generic;
using MesaUtilities;

namespace Mesa
{
    [Serializable]
    public class CBDateFormat : IEquatable<CBDateFormat>
    {
        private CBDateFormatValue _value;

        public CBDateFormatValue Value
        {
            get { return _value; }
        }

        public string FormatString
        {
            get { return _formatString; }
        }

        private string _formatString = string.Empty;

        public CBDateFormat(CBDateFormatValue value)
        {
            _value = value;
            _formatString = GetDateFormatString(_value);
        }

        /// <summary>
        /// Returns the format string for a given CBDateFormatValue
        /// </summary>
        public static string GetDateFormatString(CBDateFormatValue dateFormat)
        {
            // Each case maps to a single-letter standard specifier whose output follows the
            // current culture. Default and any unlisted value get an empty string, which
            // FormatDate treats as the plain DateTime.ToString form.
            switch (dateFormat)
            {
                case CBDateFormatValue.FullDateTime:
                    return "f";
                case CBDateFormatValue.GeneralDateTime:
                    return "g";
                case CBDateFormatValue.YearAndMonth:
                    return "Y";
                case CBDateFormatValue.MonthAndDay:
                    return "M";
                case CBDateFormatValue.LongDate:
                    return "D";
                case CBDateFormatValue.ShortDate:
                    return "d";
                default:
                    return string.Empty;
            }
        }

        public string FormatDate(object date)
        {
            DateTime value = MesaUtilsBase.ParseDate(date);
            // A DateTime.MinValue result from ParseDate is taken as no date and yields an empty
            // string rather than formatted text.
            if (value != DateTime.MinValue)
            {
                if (!string.IsNullOrEmpty(_formatString))
                    return value.ToString(_formatString);
                else
                    return value.ToString();
            }
            return string.Empty;
        }

        public static CBDateFormat Parse(object val)
        {
            // An existing instance is returned as is; any other input goes through
            // ParseEnumerator. A Default result leaves format null, so callers must handle a null
            // return.
            CBDateFormat format = val as CBDateFormat;
            if (format == null)
            {
                CBDateFormatValue formatValue = MesaUtilsBase.ParseEnumerator(val, CBDateFormatValue.Default);
                if (formatValue != CBDateFormatValue.Default)
                    format = new CBDateFormat(formatValue);
            }
            return format;
        }

        public override string ToString()
        {
            return MesaUtilsBase.GetEnumDescription(this._value);
        }

        //Return a Hashcode based on the format value, since CBDateFormat is being used as the key for a dictionary.
        public override int GetHashCode()
        {
            // Consistent with Equals, which also compares only the enum value, so equal instances
            // always share a hash code.
            return _value.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            CBDateFormat otherObj = obj as CBDateFormat;
            return Equals(otherObj);
        }

        public bool Equals(CBDateFormat obj)
        {
            if (obj == null)
                return false;
            return this.Value.Equals(obj.Value);
        }

        // Properties that can be used for these formats - do not reorder these
        public static CBDateFormat ShortDate = new CBDateFormat(CBDateFormatValue.ShortDate);
        public static CBDateFormat LongDate = new CBDateFormat(CBDateFormatValue.LongDate);
        public static CBDateFormat MonthAndDay = new CBDateFormat(CBDateFormatValue.MonthAndDay);
        public static CBDateFormat YearAndMonth = new CBDateFormat(CBDateFormatValue.YearAndMonth);
        public static CBDateFormat GeneralDateAndTime = new CBDateFormat(CBDateFormatValue.GeneralDateTime);
        /// <summary>
        /// These instances must stay above the arrays below: static field initializers run in
        /// textual order, so an array placed earlier would hold null for each instance not yet
        /// created.
        /// </summary>
        public static CBDateFormat FullDateAndTime = new CBDateFormat(CBDateFormatValue.FullDateTime);

        // List of date formats
        public static CBDateFormat[] DateFormats = new CBDateFormat[] { ShortDate, LongDate, MonthAndDay, YearAndMonth };

        // List of date and time formats
        public static CBDateFormat[] DateTimeFormats = new CBDateFormat[] { GeneralDateAndTime, FullDateAndTime, ShortDate, LongDate, MonthAndDay, YearAndMonth };
    }
}
