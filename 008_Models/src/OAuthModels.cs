/*
 * Types for an OAuth authorize round trip: a request holding authorize and redirect URLs with
 * extra parameters, a result holding the state id and redirect URL, and a view model reporting the
 * outcome.
 */
using System;
using MesaUtilities;
using Newtonsoft.Json;

namespace Models
{
    public class OAuthResult
    {
        public bool Success { get; set; }
        public Guid StateId { get; set; }
        public string SingleRedirectUrl { get; set; }
        public string Error { get; set; }
    }

    public class OAuthViewModel
    {
        public bool Success { get; set; }
        public string Name { get; set; }
        public string Error { get; set; }
        public string EventData { get; set; }
        public string Function { get; set; }
    }

    public class OAuthRequest
    {
        public string Name { get; set; }
        public string AuthorizeUrl { get; set; }
        public string RedirectUrl { get; set; }
        public CBKeyValuePairCollection RequestParameters { get; set; }

        public OAuthRequest(string name)
        {
            Name = name;
            RequestParameters = new CBKeyValuePairCollection();
        }

        /// <summary>
        /// Recreates the collection if it was set to null and ignores null or empty keys. Any
        /// casing of redirect_uri or state is dropped, so "State" is ignored and neither can be
        /// supplied through this list. Other keys keep their original case.
        /// </summary>
        public void AddParameter(string key, string value)
        {
            if (this.RequestParameters == null)
            {
                this.RequestParameters = new CBKeyValuePairCollection();
            }
            if (!string.IsNullOrEmpty(key))
            {
                var k = key.ToLower();
                if (k == "redirect_uri" || k == "state")
                {
                    return;
                }
                this.RequestParameters.Add(key, value);
            }
        }
    }
}
