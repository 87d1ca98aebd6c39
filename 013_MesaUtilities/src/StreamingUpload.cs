/*
 * WCF message for an upload. Session, object, file path and size travel as headers, and the file
 * content is the streamed message body.
 */
using System;
using System.IO;
using System.ServiceModel;

namespace MesaUtilities
{
    [MessageContract]
    public class StreamingUpload
    {
        [MessageHeader]
        public Guid SessionId { get; set; }

        [MessageHeader]
        public Guid ObjectId { get; set; }

        [MessageHeader]
        public string FilePath { get; set; }

        [MessageHeader]
        public long FileSize { get; set; }

        [MessageBodyMember]
        public Stream Data { get; set; }
    }
}
