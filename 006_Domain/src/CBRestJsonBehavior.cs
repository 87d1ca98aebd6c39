/*
 * Replaces the WCF client formatters of a WebHttpBehavior with one that writes each operation's
 * single request argument as JSON and reads the reply from JSON. The formatter is built per
 * operation from its WebInvokeAttribute and its message description, and it writes the body
 * through JsonBodyWriter.
 */
using System;
using System.Net;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Web;
using System.Xml;

namespace Domain
{
    /// <summary>
    /// WebHttpBehavior whose client formatter writes the JSON request body and reads the JSON reply
    /// with DataContractJsonSerializer and the CBAPIKnownTypes (Mono's WCF writes a bare JSON body
    /// with the XML serializer and fails, and reads replies without the service's known types).
    /// </summary>
    public class CBRestJsonBehavior : WebHttpBehavior
    {
        protected override IClientMessageFormatter GetRequestClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            // Request and reply each get their own formatter instance, built the same way.
            return new JsonClientFormatter(operationDescription, endpoint.Address.Uri);
        }

        protected override IClientMessageFormatter GetReplyClientFormatter(OperationDescription operationDescription, ServiceEndpoint endpoint)
        {
            return new JsonClientFormatter(operationDescription, endpoint.Address.Uri);
        }

        private class JsonClientFormatter : IClientMessageFormatter
        {
            private readonly DataContractJsonSerializer _serializer;
            private readonly DataContractJsonSerializer _replySerializer;
            private readonly Uri _to;
            private readonly string _method;

            public JsonClientFormatter(OperationDescription operation, Uri address)
            {
                // The operation must carry WebInvokeAttribute, because its UriTemplate and Method
                // set the target and the HTTP verb.
                WebInvokeAttribute invoke = operation.Behaviors.Find<WebInvokeAttribute>();
                // The request type is the first body part of the first message, and the reply type
                // is the return value of the second message. Both serializers know the
                // CBAPIKnownTypes.
                _serializer = new DataContractJsonSerializer(operation.Messages[0].Body.Parts[0].Type, CBAPIKnownTypes.GetKnownTypes(null));
                _replySerializer = new DataContractJsonSerializer(operation.Messages[1].Body.ReturnValue.Type, CBAPIKnownTypes.GetKnownTypes(null));
                // A trailing slash on the address is trimmed before the template is appended as
                // text, so the address "svc/" with the template "/Run" gives "svc/Run". Template
                // variables are not filled in.
                _to = new Uri(address.ToString().TrimEnd('/') + invoke.UriTemplate);
                _method = invoke.Method;
            }

            public Message SerializeRequest(MessageVersion messageVersion, object[] parameters)
            {
                // Only parameters[0] is written, and any further arguments are ignored.
                Message message = Message.CreateMessage(messageVersion, null, new JsonBodyWriter(_serializer, parameters[0]));
                message.Headers.To = _to;
                // Marking the body format as JSON makes the web encoder write JSON text rather
                // than XML.
                message.Properties[WebBodyFormatMessageProperty.Name] = new WebBodyFormatMessageProperty(WebContentFormat.Json);
                HttpRequestMessageProperty http = new HttpRequestMessageProperty { Method = _method };
                http.Headers[HttpRequestHeader.ContentType] = "application/json";
                message.Properties[HttpRequestMessageProperty.Name] = http;
                return message;
            }

            public object DeserializeReply(Message message, object[] parameters)
            {
                using (XmlDictionaryReader reader = message.GetReaderAtBodyContents())
                {
                    // The parameters array is not used here; the whole body is read as the reply
                    // type.
                    return _replySerializer.ReadObject(reader);
                }
            }
        }

        private class JsonBodyWriter : BodyWriter
        {
            private readonly DataContractJsonSerializer _serializer;
            private readonly object _body;

            /// <summary>
            /// base(true) marks the writer as buffered, so the body may be written more than once.
            /// </summary>
            public JsonBodyWriter(DataContractJsonSerializer serializer, object body) : base(true)
            {
                _serializer = serializer;
                _body = body;
            }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                _serializer.WriteObject(writer, _body);
            }
        }
    }
}
