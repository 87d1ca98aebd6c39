/*
 * WCF client proxy whose download and upload calls pass straight through to the service channel
 * that ClientBase opens.
 */
using System;
using System.IO;
using System.ServiceModel;

namespace MesaUtilities
{
    public class CBStreamingClientProxy : ClientBase<IStreamingCBService>, IStreamingCBService
    {
        public Stream Download(Guid attachmentId)
        {
            return this.Channel.Download(attachmentId);
        }

        public void Upload(StreamingUpload request)
        {
            this.Channel.Upload(request);
        }
    }
}
