using System;
using System.Globalization;

namespace MesaUtilities
{
    public static class DateMethods
    {
        /// <summary>
        /// The date as ISO 8601 text, e.g. 2020-05-31T14:05:00.
        /// </summary>
        public static string ToIsoString(DateTime date)
        {
            return date.ToString("s", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// As ToIsoString(DateTime); null for no date.
        /// </summary>
        public static string ToIsoString(DateTime? date)
        {
            return date.HasValue ? ToIsoString(date.Value) : null;
        }
    }
}
