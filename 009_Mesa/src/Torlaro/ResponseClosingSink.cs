/*
 * Wraps the next client channel sink and passes every call on to it. A synchronous reply is read
 * whole into memory, and the transport's stream is closed before the copy goes back up the chain.
 * Async requests and replies pass through without copying. The provider must have Next set before
 * the channel asks it for a sink.
 */
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace Torlaro
{
    /// <summary>
    /// Mono's HTTP client channel never closes a reply stream, so each remoting call keeps one of
    /// the two connections allowed per server and the third call waits forever. This sink reads
    /// the reply into memory and closes the transport's stream.
    /// </summary>
    public class ResponseClosingSinkProvider : IClientChannelSinkProvider
    {
        public IClientChannelSinkProvider Next { get; set; }

        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            // Each sink wraps the one the next provider in the chain builds for the same channel
            // and url.
            return new ResponseClosingSink(Next.CreateSink(channel, url, remoteChannelData));
        }
    }

    public class ResponseClosingSink : IClientChannelSink
    {
        private readonly IClientChannelSink nextSink;

        public ResponseClosingSink(IClientChannelSink next)
        {
            this.nextSink = next;
        }

        public IClientChannelSink NextChannelSink { get { return this.nextSink; } }

        public IDictionary Properties { get { return this.nextSink.Properties; } }

        public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,
            out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            this.nextSink.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);
            // The whole reply sits in memory, so the transport stream can be closed at once.
            MemoryStream copy = new MemoryStream();
            responseStream.CopyTo(copy);
            responseStream.Close();
            // Rewind the copy, or the formatter above would read from its end and find nothing.
            copy.Position = 0;
            responseStream = copy;
        }

        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers, Stream stream)
        {
            this.nextSink.AsyncProcessRequest(sinkStack, msg, headers, stream);
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state, ITransportHeaders headers, Stream stream)
        {
            // Async replies are handed up unbuffered; this sink closes nothing on this path.
            sinkStack.AsyncProcessResponse(headers, stream);
        }

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            return this.nextSink.GetRequestStream(msg, headers);
        }
    }
}
