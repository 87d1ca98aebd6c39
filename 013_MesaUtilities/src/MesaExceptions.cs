using System;
using System.Runtime.Serialization;

namespace MesaUtilities
{
    /// <summary>
    /// Thrown when the user lacks the rights for an action; shown to the user but not logged.
    /// </summary>
    [Serializable]
    public class SecurityException : Exception
    {
        public SecurityException() { }
        public SecurityException(string message) : base(message) { }
        public SecurityException(string message, Exception innerException) : base(message, innerException) { }
        protected SecurityException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public static bool IsSecurityException(Exception ex)
        {
            SecurityException secEx;
            return IsSecurityException(ex, out secEx);
        }

        /// <summary>
        /// Looks through ex and its inner exceptions for a SecurityException; secEx is the first
        /// one found, or null.
        /// </summary>
        public static bool IsSecurityException(Exception ex, out SecurityException secEx)
        {
            secEx = null;
            for (Exception cur = ex; cur != null && secEx == null; cur = cur.InnerException)
                secEx = cur as SecurityException;
            return secEx != null;
        }
    }

    /// <summary>
    /// An error to show or rethrow without writing it to the log; carries an error code.
    /// </summary>
    [Serializable]
    public class DoNotLogException : Exception
    {
        public int ErrorCode { get; set; }

        public DoNotLogException(string message, int errorCode) : base(message)
        {
            ErrorCode = errorCode;
        }

        protected DoNotLogException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ErrorCode = info.GetInt32("ErrorCode");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ErrorCode", ErrorCode);
        }
    }

    /// <summary>
    /// A value that fails validation, such as text that does not parse as a date.
    /// </summary>
    [Serializable]
    public class ValidationException : Exception
    {
        public ValidationException() { }
        public ValidationException(string message) : base(message) { }
        protected ValidationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Base of the application's own error types; ToString(delimiter) renders the error as text.
    /// </summary>
    [Serializable]
    public class CDException : Exception
    {
        public CDException(string message) : base(message) { }
        protected CDException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public virtual string ToString(string MessageDelimiter)
        {
            return this.Message + MessageDelimiter;
        }
    }

    /// <summary>
    /// A parameter of the procedure an ApplicationError happened in: its name, type and value.
    /// </summary>
    [Serializable]
    public class AppErrorParameter
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public object Value { get; set; }
    }
}
