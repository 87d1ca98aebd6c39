/*
 * Uploads a local file to a destination path through a streaming client proxy. The open file
 * stream is handed over as the request data, along with its length and the fixed session id held
 * in the field.
 */
using MesaUtilities;
using System;
using System.IO;

namespace Domain
{
    public class CBStreamingManager
    {
        #region sessionId
        private Guid _sessionid = new Guid("A39AE2D4-70B6-4D6F-82B2-488CBCF50E14");
        #endregion

        public void Upload(string sourcePath, string destinationPath)
        {
            // FileShare.ReadWrite lets the source be read while other handles still write to it;
            // the stream and the proxy are both disposed after Upload returns.
            using (FileStream fs = new FileStream(sourcePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (CBStreamingClientProxy proxy = new CBStreamingClientProxy())
                {
                    StreamingUpload request = new StreamingUpload
                    {
                        SessionId = _sessionid,
                        FilePath = destinationPath,
                        Data = fs,
                        FileSize = fs.Length
                    };

                    proxy.Upload(request);
                }
            }
        }
    }
}
