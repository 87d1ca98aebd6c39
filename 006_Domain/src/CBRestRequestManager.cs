using System.Threading;
using Models;


namespace Domain
{
    /// <summary>
    /// Sends API requests through a REST proxy built from ServerAddress, which must be set before
    /// Request is called.
    /// </summary>
    public class CBRestRequestManager : CBRestRequestManagerBase
    {
        public CBRestRequestManager(UserData userData) : base(userData)
        {
            
        }

        public string ServerAddress { get; set; }

        private CBRestClientProxy GetProxy()
        {
            return CBRestClientProxy.GetProxy(ServerAddress);
        }

        public override CBAPIResponse Request(CBAPIRequest request)
        {
            // A new proxy is created and disposed for each request, so no connection is shared
            // between calls. Under Mono the web request finishes reading a reply through the
            // caller's synchronization context; on the UI thread, which waits for the reply, that
            // would stall until the call times out, so the call runs without it.
            SynchronizationContext callerContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            try
            {
                using (var proxy = GetProxy())
                {
                    CBAPIResponse cbAPIResponse = null;
                    cbAPIResponse = proxy.Request(request);

                    return cbAPIResponse;
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(callerContext);
            }
        }
    }
}
