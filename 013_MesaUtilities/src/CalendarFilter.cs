/*
 * Carries calendar query options and sends them to and from XML. The options are which users and
 * subtypes to include, whether inactive or completed items are found, and how results are sorted.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace MesaUtilities
{
    [Serializable()]
    public class CalendarFilter : Filter
    {
        /// <summary>
        /// The serializer is built for CalendarFilter, so the XML root is this type's element. The
        /// Filter base adds no properties to it.
        /// </summary>
        private static XmlSerializer _serializer = new XmlSerializer(typeof(CalendarFilter));

        public bool FindInactive { get; set; }
        public bool FindCompleted { get; set; }

        public string UserIds { get; set; }
        public string Subtypes { get; set; }
        
        public string SortColumn { get; set; }
        public bool SortDescending { get; set; }

        public bool UseLinkedObjectFilter { get; set; }

        public string Serialize()
        {
            using (var writer = new StringWriter())
            {
                _serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Null or empty input gives default settings, with every flag false and every string null.
        /// </summary>
        public static CalendarFilter Deserialize(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return new CalendarFilter();

            using (var reader = new StringReader(xml))
            {
                return _serializer.Deserialize(reader) as CalendarFilter;
            }
        }
    }
}
