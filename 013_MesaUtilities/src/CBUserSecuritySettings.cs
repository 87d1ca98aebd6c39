/*
 * Holds ten on/off permission flags for a user. It converts them to and from an XML string with
 * one serializer, built once for this type and shared by every instance.
 */
using System.Xml.Serialization;
using System.IO;

namespace MesaUtilities
{
    public class CBUserSecuritySettings
    {
        private static XmlSerializer _serializer = new XmlSerializer(typeof(CBUserSecuritySettings));

        public bool Import { get; set; }
        public bool MailMerge { get; set; }
        public bool Export { get; set; }
        public bool ManageUsers { get; set; }
        public bool Customize { get; set; }
        public bool ActivityReports { get; set; }
        public bool AuditLog { get; set; }
        public bool DatabaseStatistics { get; set; }
        public bool ServerMonitor { get; set; }
        public bool ReportingPrinting { get; set; }

        public string Serialize()
        {
            using (var writer = new StringWriter())
            {
                _serializer.Serialize(writer, this);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Null or empty input gives a new instance with every flag false, not an error. XML that
        /// is not well formed makes the serializer throw.
        /// </summary>
        public static CBUserSecuritySettings Deserialize(string xml)
        {
            if (string.IsNullOrEmpty(xml))
                return new CBUserSecuritySettings();

            using (var reader = new StringReader(xml))
            {
                return _serializer.Deserialize(reader) as CBUserSecuritySettings;
            }
        }

    }
}
