/*
 * Holds a list of segment information and converts it to and from an XML string through one
 * XmlSerializer shared by all instances. Serialize writes the whole object into a StringWriter.
 * Deserialize turns a null or empty string into a new empty instance instead of parsing it.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace MesaUtilities
{    
    public class AccountSegmentData
    {
        public List<SegmentInformation> SegmentInformation { get; set; }

        public string Serialize()
        {
            using (StringWriter stringWriter = new StringWriter())
            {
                _serializer.Serialize(stringWriter, this);
                return stringWriter.ToString();
            }
        }

        public static AccountSegmentData Deserialize(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return new AccountSegmentData();
            }

            using (StringReader stringReader = new StringReader(xml))
            {
                // The as cast gives null instead of throwing if the parsed result is not this
                // type.
                return _serializer.Deserialize(stringReader) as AccountSegmentData;
            }
        }

        /// <summary>
        /// Built once when the type is first used, then shared by every Serialize and Deserialize
        /// call.
        /// </summary>
        private static XmlSerializer _serializer = new XmlSerializer(typeof(AccountSegmentData));

        public AccountSegmentData()
        {
            // XmlSerializer builds objects through this constructor, so the list exists before
            // parsed elements are added to it.
            this.SegmentInformation = new List<SegmentInformation>();
        }
    }
}
