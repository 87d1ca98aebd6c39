/*
 * Gives RestClient constructors that first change the process-wide ServicePointManager protocol
 * list. This affects every HTTP connection the AppDomain opens afterwards, not just this client.
 */
using RestSharp;
using System.Net;

namespace RestSharp
{
    public class RestClientTls12 : RestClient
    {
        public RestClientTls12()
        {
            SetSecurityLevel();
        }
        public RestClientTls12(string baseUrl) : base(baseUrl)
        {
            SetSecurityLevel();
        }

        public RestClientTls12(System.Uri baseUrl) : base(baseUrl)
        {
            SetSecurityLevel();
        }

        private void SetSecurityLevel() 
        {
            // TLS 1.1 and 1.2 are OR'd into the current set, keeping any protocols already
            // enabled. SSL3 is then cleared.
            ServicePointManager.SecurityProtocol = (ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls11) | SecurityProtocolType.Tls12;
            ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Ssl3;
        }
    }
}
