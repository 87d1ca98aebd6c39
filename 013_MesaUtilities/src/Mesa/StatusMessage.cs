/*
 * Represents one progress update read from XML: its time, processed and total counts, sub-process
 * id and text. It also batches such updates together with a count and a completion flag.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Mesa
{
    [Serializable]
    public class StatusMessage
    {
        [XmlAttribute]
        public DateTime Time { get; set; }
        [XmlAttribute]
        public Int64 Processed { get; set; }
        [XmlAttribute]
        public Int64 Total { get; set; }
        [XmlAttribute]
        public Guid SubProcessId { get; set; }
        [XmlAttribute]
        public String Message { get; set; }

        public override string ToString()
        {
            return this.Message;
        }

        /// <summary>
        /// Built once when the type initializes and reused by every Deserialize call.
        /// </summary>
        static XmlSerializer _serializer = new XmlSerializer(typeof (StatusMessage));

        public static StatusMessage Deserialize(String xml)
        {
            // Null or empty input yields a blank message (zero counts, Guid.Empty, null Message)
            // instead of throwing. Malformed XML throws from the serializer.
            if (String.IsNullOrEmpty(xml)) {
                return new StatusMessage();
            } else {
                using (StringReader stringReader = new StringReader(xml)) {
                    return _serializer.Deserialize(stringReader) as StatusMessage;
                }
            }
        }

    }

    public class ReceivedMessageStatus
    {
        public StatusMessage[] StatusMessages { get; set; }
        public int Count { get; set; }
        // Not in XML -- When the client requests StatusMessages, indicate if we're done.
        public bool IsComplete { get; set; }
    }
}
