using System;
using System.Runtime.Serialization;

namespace Mesa
{
    /// <summary>
    /// Thrown when a request that needs a session is built before the API has logged in.
    /// </summary>
    [Serializable]
    public class NotLoggedInException : Exception
    {
        public NotLoggedInException() : base("User not logged in.") { }
        public NotLoggedInException(string message) : base(message) { }
        protected NotLoggedInException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
