/*
 * Declares a WCF contract that streams an attachment down by its Guid and accepts uploads by JSON
 * POST to /api/upload.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;

namespace MesaUtilities
{
    [ServiceContract]
    public interface IStreamingCBService
    {
        [OperationContract]
        Stream Download(Guid attachmentId);

        /// <summary>
        /// IsOneWay means the caller gets no reply or fault back from Upload.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        [WebInvoke(Method = "POST",
        ResponseFormat = WebMessageFormat.Json,
        RequestFormat = WebMessageFormat.Json,
        UriTemplate="/api/upload")]
        void Upload(StreamingUpload request);
    }
}
