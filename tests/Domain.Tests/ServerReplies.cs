using System;
using System.Collections.Generic;
using System.Linq;
using Domain;

namespace Domain.Tests
{
    /// <summary>
    /// The request manager the web app holds, with the server's replies given in memory: each
    /// request method name answers with the values of its reply; a method with no answer gets an
    /// empty reply. Server settings are answered from Settings.
    /// </summary>
    internal class ServerReplies : CBRestRequestManagerBase
    {
        public readonly Dictionary<string, Func<CBAPIRequest, object[]>> Answers = new Dictionary<string, Func<CBAPIRequest, object[]>>();
        public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
        public readonly List<CBAPIRequest> Sent = new List<CBAPIRequest>();

        public ServerReplies() : base(null)
        {
            Answers["Get_GetServerSetting"] = r => new object[] { Settings.TryGetValue((string)r[0], out string v) ? v : null };
        }

        public void Answer(string method, params object[] values)
        {
            Answers[method] = r => values;
        }

        public CBAPIRequest SentRequest(string method)
        {
            return Sent.Last(r => r.RequestMethod == method);
        }

        public override CBAPIResponse Request(CBAPIRequest request)
        {
            Sent.Add(request);
            var response = new CBAPIResponse();
            if (Answers.TryGetValue(request.RequestMethod, out var answer))
            {
                foreach (object value in answer(request))
                {
                    response.Add(value);
                }
            }
            return response;
        }
    }
}
