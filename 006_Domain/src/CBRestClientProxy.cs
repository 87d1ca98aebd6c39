/*
 * Creates a WCF client for ICBService and forwards each Request call to the service channel.
 * GetProxy picks where the endpoint settings come from. An empty address falls back to the
 * application's configuration. Any other address gets a WebHttpBinding built in code plus
 * CBRestJsonBehavior. Both paths return a proxy whose Request sends a CBAPIRequest and returns the
 * CBAPIResponse.
 */
using System.Xml;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;


namespace Domain
{
	public class CBRestClientProxy : ClientBase<ICBService>, ICBService
	{
        public static CBRestClientProxy GetProxy(string remoteAddress)
        {
            // A null or empty address uses the parameterless constructor, so ClientBase takes the
            // binding and address from the client endpoint configured for ICBService.
            if (string.IsNullOrEmpty(remoteAddress))
            {
                return new CBRestClientProxy();
            }
            else
            {
                WebHttpBinding binding = new WebHttpBinding();
                binding.Name = "webHttpBindingDev";
                // The size and reader quotas are all raised to int.MaxValue so that large or
                // deeply nested replies are not rejected by WCF's much smaller defaults.
                binding.MaxBufferSize = int.MaxValue;
                binding.MaxReceivedMessageSize = 2147483647;
                binding.ReaderQuotas = new XmlDictionaryReaderQuotas();
                binding.ReaderQuotas.MaxDepth = int.MaxValue;
                binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                binding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
                binding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
                EndpointAddress endpointAddr = new EndpointAddress(remoteAddress);
                CBRestClientProxy proxy = new CBRestClientProxy(binding, endpointAddr);
                // WebHttpBinding needs WebHttpBehavior on the endpoint to map operations onto
                // web-style HTTP requests; CBRestJsonBehavior also carries the known types.
                proxy.Endpoint.Behaviors.Add(new CBRestJsonBehavior());
                return proxy;
            }
            
        }
        public CBRestClientProxy()
		{
		}


        public CBRestClientProxy(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress): base(binding, remoteAddress)
        {
            
        }

        /// <summary>
        /// The Channel property creates the channel on first use, so the first call also opens the
        /// connection.
        /// </summary>
        public CBAPIResponse Request(CBAPIRequest request)
        {
            return Channel.Request(request);
        }
    }
}
