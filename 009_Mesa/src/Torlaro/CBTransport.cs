/*
 * Sends typed CBRequest objects to a remote ICBRequestResponseSvc over a .NET Remoting HTTP
 * channel and turns transport failures into CBResponse errors. Request checks the request type and
 * lets VerifyTransport read the SSL flag from configuration.xml beside URL while that flag is
 * still unknown. It then connects lazily and forwards the call; on any exception it drops the
 * proxy and retries once before reporting. Connect registers one process-wide client channel whose
 * sink chain runs the binary formatter, then HttpErrorMessageSinkProvider's sink, then
 * ResponseClosingSinkProvider's. HttpErrorMessageSink checks each synchronous reply by its
 * Content-Type header or its first body line and throws RemotingException when the reply is not a
 * binary payload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting;
using System.Text;
using System.Windows.Forms;
using Torlaro;
using Torlaro.RequestResponseParameters;
using Mesa;
using MesaUtilities;
using SchemaItem = MesaUtilities.SchemaItem;
using Mesa.Config;
using System.Xml;

namespace Torlaro
{
    /// <summary>
    /// Client-side implementation of ICBRequestResponseSvc that checks the server's published
    /// settings and then forwards typed requests to torlaroServer.
    /// </summary>
    public class CBTransport : ICBRequestResponseSvc
    {
        #region Private Fields

        /// <summary>
        /// Close resets this to Guid.Empty; outside Close it is only read and written through
        /// CurrentUserId.
        /// </summary>
        private Guid currentUserId = Guid.Empty;
        private string remoteServer = string.Empty;
        private string instanceName = string.Empty;
        /// <summary>
        /// Starts at 80; the Port setter never lets it drop to zero or below.
        /// </summary>
        private int port = 80;
        /// <summary>
        /// Always ends in "remote.rem" once set through URL, and VerifyTransport derives the
        /// configuration address from it.
        /// </summary>
        private string url = string.Empty;
        /// <summary>
        /// The mode that was asked for; it only takes effect when Connect copies it into modeUsed.
        /// </summary>
        private TransportMode mode = TransportMode.RemoteHttpErrorSink;
        /// <summary>
        /// Holds the enum default until the first Connect, and Close compares it with RemoteHttp
        /// before sending Stop.
        /// </summary>
        private TransportMode modeUsed;
        /// <summary>
        /// Remoting proxy, null until Connect runs; Request sets it back to null after any
        /// exception so that the next attempt reconnects.
        /// </summary>
        private ICBRequestResponseSvc torlaroServer;
        /// <summary>
        /// Three states: null means the server configuration has not given a value yet.
        /// VerifyTransport sets it to true or false. If the downloaded XML has no SSL element, it
        /// stays null and the download is repeated on the next Request.
        /// </summary>
        private bool? _useSecureSocketLayer;

        #endregion Private Fields

        #region Properties

        public Guid CurrentUserId
        {
            get
            {
                return this.currentUserId;
            }
            set
            {
                this.currentUserId = value;
            }
        }

        public string RemoteServer
        {
            get
            {
                return this.remoteServer;
            }
            set
            {
                // Null is stored as an empty string and other values are trimmed, so " host "
                // becomes "host".
                if (value == null)
                {
                    this.remoteServer = string.Empty;
                }
                else
                {
                    this.remoteServer = value.Trim();
                }
            }
        }

        public string InstanceName
        {
            get
            {
                return this.instanceName;
            }
            set
            {
                if (value == null)
                {
                    this.instanceName = string.Empty;
                }
                else
                {
                    this.instanceName = value.Trim();
                }
            }
        }

        public int Port
        {
            get
            {
                return this.port;
            }
            set
            {
                // Zero or negative values are ignored, and the port keeps its previous value.
                if (value > 0)
                {
                    this.port = value;
                }
            }
        }

        public string URL
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = MesaUtilsBase.ParseString(value);

                if (!this.url.ToLower().EndsWith("remote.rem"))
                {
                    this.url = this.url + "remote.rem";
                }
            }
        }

        public TransportMode Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                // A new value is only used after the next Connect, which happens once
                // torlaroServer has been reset to null.
                this.mode = value;
            }
        }

        public TransportMode ModeUsed
        {
            get
            {
                return modeUsed;
            }

            set
            {
                modeUsed = value;
            }
        }

        #endregion Properties

        #region Constructors

        public CBTransport(TransportMode transportMode)
        {
            // Only the mode is set here; server, instance, port and URL keep their defaults until
            // the caller assigns them, and URL must be set before the first Request.
            this.mode = transportMode;
        }

        #endregion Constructors

        #region Public Methods

        public void Close()
        {
            try
            {
                this.currentUserId = Guid.Empty;

                // Stop is sent only when a proxy exists and the last Connect used RemoteHttp; with
                // the default RemoteHttpErrorSink mode, only the user id is cleared.
                if (this.torlaroServer != null && this.modeUsed == TransportMode.RemoteHttp)
                {
                    this.SetServerState(ServiceState.Stop);
                }
            }
            catch (System.Exception exc)
            {
                // Errors are passed to the handler and not rethrown, so Close never throws to its
                // caller.
                CustomExceptionHandler.HandleException(exc);
            }
        }

        public bool IsSSLEnabled()
        {
            // Compares the nullable flag with true, so an unread (null) flag reports false in the
            // same way as an explicit false.
            if (this._useSecureSocketLayer == true)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Verifies the specified error if needed.
        /// </summary>
        /// <param name="err">The error.</param>
        /// <returns></returns>
        public bool VerifyTransport(ref string err)
        {
            // The download runs only while the flag is unknown; once true or false has been
            // cached, later calls return at once.
            if (!this._useSecureSocketLayer.HasValue)
            {
                try
                {
                    WebClient myWebClient = new WebClient();

                    string theUrl = this.URL.Replace("remote.rem", "configuration.xml");
                    string configXml = myWebClient.DownloadString(theUrl);

                    XmlDocument xDoc = new XmlDocument();
                    // With no resolver, DTDs and external entities in the downloaded XML are not
                    // fetched while it is parsed.
                    xDoc.XmlResolver = null;
                    xDoc.LoadXml(configXml);
                    XmlNodeList nList = xDoc.GetElementsByTagName("SSL");
                    // Only the first SSL element counts; its text is parsed with false as the
                    // fallback for text that does not parse.
                    if (nList.Count > 0)
                    {
                        this._useSecureSocketLayer = MesaUtilsBase.ParseBoolean(nList.Item(0).InnerText, false);
                    }
                }
                catch (Exception)
                {
                    // Any failure, whether in the download or the XML parse, caches false, so a
                    // failed lookup is not retried.
                    this._useSecureSocketLayer = false;
                }
            }

            return true;
        }

        /// <summary>
        /// Registers the client HTTP channel once per process (binary formatter, the error sink,
        /// then the sink that closes each reply) and gets the server object at URL.
        /// </summary>
        private void Connect()
        {
            // The lock and the static flag make sure the named channel is registered only once per
            // process, even with several CBTransport instances or threads; a second registration
            // under the same name would throw.
            lock (ChannelLock)
            {
                if (!channelRegistered)
                {
                    // The order of the providers sets the client sink chain: the formatter
                    // serializes first, then the error sink sees the raw reply stream before the
                    // formatter deserializes it, and the closing sink sits below the error sink.
                    IClientChannelSinkProvider sinkProvider = new BinaryClientFormatterSinkProvider();
                    sinkProvider.Next = new HttpErrorMessageSinkProvider();
                    sinkProvider.Next.Next = new ResponseClosingSinkProvider();
                    Hashtable properties = new Hashtable();
                    properties["name"] = "CBTransportHttp";
                    // The false argument turns off channel security for this registration.
                    ChannelServices.RegisterChannel(new HttpClientChannel(properties, sinkProvider), false);
                    channelRegistered = true;
                }
            }

            // Activator.GetObject only builds a proxy and does not contact the server, so an
            // unreachable server surfaces on the first forwarded call inside Request.
            this.torlaroServer = (ICBRequestResponseSvc)Activator.GetObject(typeof(ICBRequestResponseSvc), this.URL);
            // Records the mode that was actually connected with; Close relies on this rather than
            // on the current Mode.
            this.modeUsed = this.mode;
        }

        /// <summary>
        /// Static, so the lock and the flag are shared by every CBTransport in the process.
        /// </summary>
        private static readonly object ChannelLock = new object();
        private static bool channelRegistered;

        private bool IsSecureSocketLayerUnAvailable(Exception e)
        {
            // Looks at the exception itself, then at only one level of InnerException, and matches
            // only a WebException whose status is TrustFailure.
            WebException we = e as WebException;
            if (we == null)
            {
                we = e.InnerException as WebException;
            }

            if (we != null && we.Status == WebExceptionStatus.TrustFailure)
            {
                return true;
            }

            return false;
        }

        private RequestType GetRequestType(CBRequest cbRequest)
        {
            // A null request or a failing getter gives InvalidMin, which Request rejects.
            RequestType rqType = RequestType.InvalidMin;
            try
            {
                // A null request leaves InvalidMin in place, so Request rejects it.
                if (cbRequest != null)
                {
                    rqType = cbRequest.RequestType;
                }
            }
            catch (System.Exception exc)
            {
                CustomExceptionHandler.HandleException(exc);
            }

            return rqType;
        }

        public string SetServerState(ServiceState serviceState)
        {
            string servRetVal = string.Empty;
            try
            {
                // Without a proxy this returns an empty string and makes no connection attempt.
                if (this.torlaroServer != null)
                {
                    servRetVal = this.torlaroServer.SetServerState(serviceState);
                }
            }
            catch (Exception exc)
            {
                // Failures are handled here and give back an empty string, so callers such as
                // Close cannot tell "no reply" from "call failed" by the result.
                CustomExceptionHandler.HandleException(exc);
            }

            return servRetVal;
        }

        public bool Request(CBRequest cbRequest, ref CBResponse cbResponse)
        {
            // Starts with firstTry set to true, which allows one automatic retry after an
            // exception.
            return this.Request(cbRequest, ref cbResponse, true);
        }

        /// <summary>
        /// Executes a requests for the specified cb request.
        /// </summary>
        /// <param name="cbRequest">The cb request.</param>
        /// <param name="cbResponse">The cb response.</param>
        /// <param name="firstTry">if set to <c>true</c> [first try].</param>
        /// <returns></returns>
        private bool Request(CBRequest cbRequest, ref CBResponse cbResponse, bool firstTry)
        {
            bool retVal = false;

            try
            {
                // A null request returns false and leaves cbResponse as the caller passed it.
                if (cbRequest == null)
                {
                    return retVal;
                }

                RequestMethodId requestId = cbRequest.RequestMethodId;

                RequestType rqstType = this.GetRequestType(cbRequest);

                // Rejected early, before any network work, so the InvalidMin/InvalidMax case in the
                // switch below is not reached from here.
                if (rqstType == RequestType.InvalidMin || rqstType == RequestType.InvalidMax)
                {
                    return false;
                }

                // always verify that the torlaro respond is accessible;
                string err = string.Empty;
                string errMessage = string.Empty;
                // VerifyTransport runs on every call, including the retry, but it only downloads
                // while the SSL flag is still unknown.
                if (!this.VerifyTransport(ref err))
                {
                    errMessage = string.Format("Unable to connect to the server.{0}{1}More Information: {2}", Environment.NewLine, Environment.NewLine, err);
                    cbResponse = new CBResponse(112233, errMessage);
                    return retVal;
                }

                // Connects lazily, both on the first call and again after the catch block has
                // cleared the proxy.
                if (this.torlaroServer == null)
                {
                    this.Connect();
                }

                // The six listed request types are forwarded as is, and the server's return value
                // becomes the result; any other value leaves the result false and cbResponse
                // unchanged.
                switch (rqstType)
                {
                    case RequestType.Login:
                    case RequestType.Get:
                    case RequestType.Set:
                    case RequestType.Run:
                    case RequestType.Admin:
                    case RequestType.Logout:
                        retVal = this.torlaroServer.Request(cbRequest, ref cbResponse);
                        break;
                    case RequestType.InvalidMin:
                    case RequestType.InvalidMax:
                        cbResponse = new CBResponse(112233, "Invalid request type specified.");
                        break;
                }
            }
            catch (System.Exception exc)
            {
                // The proxy is dropped before anything else so that the retry, or the next call,
                // goes through Connect again; channel registration is skipped there because the
                // static flag is already set.
                this.torlaroServer = null;

                // Only the first failure is retried, and it is retried silently; the exception
                // from the first attempt is never reported. A second failure falls through with
                // firstTry false to build the error response.
                if (firstTry)
                {
                    return this.Request(cbRequest, ref cbResponse, false);
                }

                CustomExceptionHandler.HandleException(exc);

                string errMsg = exc.Message;

                // This case-insensitive match on the formatter's message marks a reply that could
                // not be deserialized as binary; the caller gets the shared InvalidServer
                // response, and the connection settings are logged.
                if (errMsg.ToLower().Contains("the input stream is not a valid binary format"))
                {
                    cbResponse = CBResponse.InvalidServer;
                    this.WriteInvalidServerException();
                }
                else
                {
                    // The inner message is appended after a period and two spaces, so "Outer" with
                    // an inner "Inner" becomes "Outer.  Inner".
                    if (exc.InnerException != null)
                    {
                        errMsg = errMsg + "." + "  " + exc.InnerException.Message;
                    }

                    cbResponse = new CBResponse(112233, errMsg);
                }
            }

            // On every path through the catch block the result is false; only a forwarded call
            // that returns normally can make it true.
            return retVal;
        }

        private void WriteInvalidServerException()
        {
            StringBuilder sb = new StringBuilder();
            // Builds one block with the server, instance, port and URL, each on its own line, for
            // the log entry.
            sb.AppendLine("***Invalid Server Exception***");
            sb.AppendFormat("Server: {0}", this.RemoteServer);
            sb.AppendLine();
            sb.AppendFormat("Instance: {0}", this.InstanceName);
            sb.AppendLine();
            sb.AppendFormat("Port: {0}", this.Port);
            sb.AppendLine();
            sb.AppendFormat("URL: {0}", this.URL);

            // The block is logged only when client logging is turned on; otherwise nothing is
            // written.
            if (ClientConfig.Instance.Logging)
            {
                CustomExceptionHandler.HandleException(sb.ToString());
            }
        }

        #endregion Public Methods
    }

    /// <summary>
    /// https://msdn.microsoft.com/en-us/library/78eyks4k.aspx
    /// </summary>
    /// <remarks>
    /// This Sink is needed to determine if a ServerException was thrown
    /// The result is an HTTP 500 error, but the response body contains the ServerException object.
    /// Set the useHeaders parameter to false if you do not want to rely on the information in the HttpResponseHeaders.
    /// If you set the parameter to false, add elements to the child channel providerData collection,
    /// which specifies the error messages to trap in the response stream.
    /// </remarks>
    public class HttpErrorMessageSinkProvider : IClientChannelSinkProvider
    {
        #region Properties

        /// <summary>
        /// Connect sets this to the response-closing provider; CreateSink calls through it, so it
        /// must be set before any sink is created.
        /// </summary>
        public IClientChannelSinkProvider Next
        {
            get
            {
                return this.next;
            }
            set
            {
                this.next = value;
            }
        }

        #endregion Properties

        #region Constructors

        public HttpErrorMessageSinkProvider()
        {
        }

        /// <summary>
        /// This overload reads channel configuration: header checks are turned off only when
        /// useHeaders is exactly the string "false", and in that case the "data" property of each
        /// provider data entry becomes an extra error prefix.
        /// </summary>
        public HttpErrorMessageSinkProvider(System.Collections.IDictionary properties, System.Collections.ICollection providerData)
        {
            if (properties["useHeaders"] != null
                && (string)properties["useHeaders"] == "false")
            {
                this.useHeaders = false;
                foreach (System.Runtime.Remoting.Channels.SinkProviderData pd in providerData)
                {
                    // Assumes a single string as much simpler to set in the config file
                    string key = (string)pd.Properties["data"];
                    // Entries without a "data" string are skipped instead of adding a null prefix.
                    if (key != null)
                        this.errors.Add(key);
                }
            }
        }

        #endregion Constructors

        #region Public Methods

        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            // In header mode the sink gets null for the error list because it never reads it; in
            // body mode it gets this provider's list, which may be empty.
            if (this.useHeaders)
            {
                return new HttpErrorMessageSink(next.CreateSink(channel, url, remoteChannelData),
                    this.useHeaders, null);
            }
            else
            {
                return new HttpErrorMessageSink(next.CreateSink(channel, url,
                    remoteChannelData), this.useHeaders, this.errors);
            }
        }

        #endregion Public Methods

        #region Private Fields

        private IClientChannelSinkProvider next;
        /// <summary>
        /// Holds the configured prefixes; it starts empty and is filled only by the configuration
        /// constructor.
        /// </summary>
        private ArrayList errors = new ArrayList();
        /// <summary>
        /// Defaults to header checks, which is what the parameterless constructor used by Connect
        /// leaves in place.
        /// </summary>
        private bool useHeaders = true;

        #endregion Private Fields
    }

    public class HttpErrorMessageSink : IClientChannelSink, IMessageSink
    {
        #region Private Fields

        /// <summary>
        /// Built only when header checks are off: the known prefixes come first, then the
        /// configured ones.
        /// </summary>
        private ArrayList allErrors;
        private const string CONTENT_TYPE = "Content-Type";
        private const string BINARY_PAYLOAD = "application/octet-stream";
        private IClientChannelSink nextSink;
        private bool useHeaders;

        /// <summary>
        /// Compared with the first line of the reply as prefixes, with both sides uppercased, so
        /// "&lt;html&gt;" in a reply matches "&lt;HTML&gt;".
        /// </summary>
        private string[] knownErrors = { "System.Runtime.Remoting.RemotingException", "<HTML>" };

        #endregion Private Fields

        #region Properties

        public IMessageSink NextSink
        {
            get
            {
                return (IMessageSink)this.nextSink;
            }
        }

        public IDictionary Properties
        {
            get
            {
                return this.nextSink.Properties;
            }
        }

        public IClientChannelSink NextChannelSink
        {
            get
            {
                return this.nextSink;
            }
        }

        #endregion Properties

        #region Constructors

        public HttpErrorMessageSink(object next, bool useHeaders, ArrayList errors)
        {
            // Assigns the next sink in the chain.
            this.nextSink = next as IClientChannelSink;
            this.useHeaders = useHeaders;
            if (!useHeaders)
            {
                this.allErrors = new ArrayList(this.knownErrors);
                // In body mode the provider always passes its own list, so the range added here is
                // never null.
                this.allErrors.AddRange(errors);
            }
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// The IMessageSink members return null and do nothing; messages travel through the
        /// IClientChannelSink methods below.
        /// </summary>
        public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
        {
            return null; // Do nothing.
        }

        public IMessage SyncProcessMessage(IMessage msg)
        {
            return null; // Do nothing.
        }

        /// <summary>
        /// The method called to allow additional processing of the request stream before the message is serialized and transmitted to the server.
        /// </summary>
        /// <param name="sinkStack">A stack of sinks wanting to receive the response.</param>
        /// <param name="msg">The message.</param>
        /// <param name="headers">The headers that need to be processed before serialization and transmission.</param>
        /// <param name="stream">A stream that contains the serialized message.</param>
        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack,
            IMessage msg, ITransportHeaders headers, Stream stream)
        {
            // Asynchronous requests and responses pass straight through without any checks; only
            // the synchronous ProcessMessage inspects replies.
            this.nextSink.AsyncProcessRequest(sinkStack, msg, headers, stream);
        }

        public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders,
            Stream requestStream, out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            // The call goes to the next sink first, and the check below only inspects the reply
            // that comes back.
            this.nextSink.ProcessMessage(msg, requestHeaders, requestStream,
                out responseHeaders, out responseStream);

            if (this.useHeaders)
            {
                // The first Content-Type header decides: an exact match on
                // "application/octet-stream" passes, and any other value throws with the body
                // text. If there is no Content-Type header at all, the reply passes unchecked.
                foreach (System.Collections.DictionaryEntry entry in responseHeaders)
                {
                    if ((string)entry.Key == CONTENT_TYPE)
                    {
                        if ((string)entry.Value == BINARY_PAYLOAD)
                        {
                            /* Success - received payload */
                            return; // All is OK.
                        }
                        else
                        {
                            // Throws an exception if the message does not indicate success.
                            throw new RemotingException(new StreamReader(responseStream).ReadToEnd());
                        }
                    }
                }
            }
            else
            {
                // The whole reply is copied into memory, one byte at a time, because the network
                // stream cannot be rewound after its first line has been read.
                MemoryStream copyStream = new MemoryStream();
                int b;
                while ((b = responseStream.ReadByte()) != -1)
                {
                    copyStream.WriteByte((byte)b);
                }

                copyStream.Seek(0, SeekOrigin.Begin);
                StreamReader sr = new StreamReader(copyStream);
                try
                {
                    // Only the first line is tested against the prefixes; an empty body gives null
                    // and skips the test.
                    string s = sr.ReadLine();
                    if (s != null)
                    {
                        foreach (string msg1 in this.allErrors)
                        {
                            if (s.ToUpper().StartsWith(msg1.ToUpper()))
                            {
                                // ReadLine has removed the line break, so the exception message is
                                // the first line joined directly to the rest of the body.
                                throw new RemotingException(s + sr.ReadToEnd());
                            }
                        }

                        // Returning inside the try still runs the finally block, so the caller
                        // gets the rewound copy on every path.
                        return;
                    }
                }

                finally
                {
                    // set the response stream back to the begining to continue to decode
                    copyStream.Seek(0, SeekOrigin.Begin);
                    // Because responseStream is an out parameter, this replaces the consumed
                    // network stream with the rewound copy, and the formatter above decodes from
                    // the first byte.
                    responseStream = copyStream;
                }
            }
        }

        /// <summary>
        /// The method called to allow additional processing of the response stream before the message is deserialized and the server object receives the message.
        /// </summary>
        /// <param name="sinkStack">A stack of sinks wanting to receive the response.</param>
        /// <param name="state">The state information pushed onto the stack by <see cref="AsyncProcessRequest" />.</param>
        /// <param name="headers">The headers that need to be processed before deserialization.</param>
        /// <param name="stream">The response stream.</param>
        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack,
            object state, ITransportHeaders headers, Stream stream)
        {
            this.nextSink.AsyncProcessResponse(sinkStack, state, headers, stream);
        }

        /// <summary>
        /// Passes straight through, so the request stream comes from the next sink in the chain.
        /// </summary>
        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            return this.nextSink.GetRequestStream(msg, headers);
        }

        #endregion Public Methods
    }
}
