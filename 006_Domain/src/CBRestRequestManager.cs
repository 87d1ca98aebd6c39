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
            // between calls. Mono's WCF client completes a call through the calling thread's
            // synchronization context, which a window's thread blocked in the call never runs: the
            // call is made without it.
            System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;
            System.Threading.SynchronizationContext.SetSynchronizationContext(null);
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
                System.Threading.SynchronizationContext.SetSynchronizationContext(context);
            }
        }
    }
}
