/*
 * Stores the state of a date range choice and persists it as XML. The state covers a simple
 * preset, explicit start and end strings, advanced period, count and unit options, and wildcard
 * month, day and year.
 */
using System.Xml.Serialization;
using System.IO;

namespace MesaUtilities
{
    public class DateRangeSettings
    {
        public DateRangeTabType tabType { get; set; }
        public DateRangePeriod period { get; set; }
        public DateRange simpleValue { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public DateRangeAdvPeriod advancedPeriod { get; set; }
        public int advancedValue { get; set; }
        public DateUnits advancedUnits { get; set; }
        public bool advancedIncludeToday { get; set; }
        public bool advancedExcludeYear { get; set; }
        public int wildCardMonth { get; set; }
        public int wildCardDay { get; set; }
        public int wildCardYear { get; set; }

        /// <summary>
        /// This property is get-only, so the XML serializer skips it. After deserializing, its
        /// value is worked out again from the stored fields.
        /// </summary>
        public bool IsAdvancedWildcard { get { return GetIsAdvancedWildcard(); } }

        /// <summary>
        /// True only when all three hold: the Advanced tab is active, units are Months, and the
        /// year is excluded. For example, Advanced with Days returns false whatever
        /// advancedExcludeYear is.
        /// </summary>
        public bool GetIsAdvancedWildcard()
        {
            return (tabType == DateRangeTabType.Advanced && advancedUnits == DateUnits.Months && advancedExcludeYear);
        }

        private static XmlSerializer _serializer = new XmlSerializer(typeof(DateRangeSettings));

        public string Serialize()
        {
            using (var writer = new StringWriter())
            {
                _serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        public static DateRangeSettings Deserialize(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return new DateRangeSettings();

            using (var reader = new StringReader(xml))
            {
                return _serializer.Deserialize(reader) as DateRangeSettings;
            }
        }
    }
}
