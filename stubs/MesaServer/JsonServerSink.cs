// Stand-in for the product's server (stubs/MesaServer): a server channel sink placed in front of the
// binary formatter sink. It answers the JSON API (".../crm/api/json/request") and the client's
// "configuration.xml" itself and hands every other request on to .NET Remoting.
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Text;

namespace MesaServer
{
    /// <summary>
    /// The provider needs Next set before CreateSink, since it wraps the sink that Next creates.
    /// That sink lowercases the request URI and drops any query string. It answers the two paths
    /// itself with a completed in-memory reply and no message, and hands every other request
    /// unchanged to the wrapped sink. AsyncProcessResponse throws, so only synchronous processing
    /// is handled.
    /// </summary>
    public class JsonServerSinkProvider : IServerChannelSinkProvider
    {
        private readonly Func<byte[], byte[]> _jsonHandler;

        /// <summary>jsonHandler turns a JSON request body into the JSON reply body.</summary>
        public JsonServerSinkProvider(Func<byte[], byte[]> jsonHandler)
        {
            _jsonHandler = jsonHandler;
        }

        public IServerChannelSinkProvider Next { get; set; }

        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            return new JsonServerSink(Next.CreateSink(channel), _jsonHandler);
        }

        public void GetChannelData(IChannelDataStore channelData)
        {
        }
    }

    public class JsonServerSink : IServerChannelSink
    {
        public const string JsonRequestPath = "/crm/api/json/request";
        public const string ConfigurationPath = "configuration.xml";

        private readonly IServerChannelSink _next;
        private readonly Func<byte[], byte[]> _jsonHandler;

        public JsonServerSink(IServerChannelSink next, Func<byte[], byte[]> jsonHandler)
        {
            _next = next;
            _jsonHandler = jsonHandler;
        }

        public IServerChannelSink NextChannelSink
        {
            get { return _next; }
        }

        public IDictionary Properties
        {
            get { return null; }
        }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg,
            ITransportHeaders requestHeaders, Stream requestStream, out IMessage responseMsg,
            out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            string uri = ((requestHeaders["__RequestUri"] as string) ?? string.Empty).ToLowerInvariant();
            int query = uri.IndexOf('?');
            if (query >= 0)
                uri = uri.Substring(0, query);

            if (uri.EndsWith(JsonRequestPath))
            {
                byte[] reply;
                if (_jsonHandler == null)
                {
                    reply = Encoding.UTF8.GetBytes("{\"ErrorCode\":102,\"ErrorText\":\"This server was built without the JSON API.\"}");
                }
                else
                {
                    MemoryStream body = new MemoryStream();
                    requestStream.CopyTo(body);
                    reply = _jsonHandler(body.ToArray());
                }
                return Answer("application/json; charset=utf-8", reply, out responseMsg, out responseHeaders, out responseStream);
            }

            if (uri.EndsWith("/" + ConfigurationPath))
            {
                // What CBTransport.VerifyTransport reads: whether the server wants SSL.
                byte[] reply = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><Configuration><SSL>false</SSL></Configuration>");
                return Answer("text/xml; charset=utf-8", reply, out responseMsg, out responseHeaders, out responseStream);
            }

            return _next.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream,
                out responseMsg, out responseHeaders, out responseStream);
        }

        private static ServerProcessing Answer(string contentType, byte[] body, out IMessage responseMsg,
            out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            responseMsg = null;
            responseHeaders = new TransportHeaders();
            responseHeaders["Content-Type"] = contentType;
            responseStream = new MemoryStream(body);
            return ServerProcessing.Complete;
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state,
            IMessage msg, ITransportHeaders headers, Stream stream)
        {
            throw new NotSupportedException();
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state,
            IMessage msg, ITransportHeaders headers)
        {
            return null;
        }
    }
}
