using System;

namespace MesaUtilities
{
    /// <summary>
    /// An error code: its message number, the HTTP status it answers with, and its severity.
    /// </summary>
    public partial class AppErrorCode
    {
        public string Code { get; private set; }
        public int HttpStatus { get; private set; }
        public MessageSeverityType Severity { get; private set; }

        public AppErrorCode(string code, int httpStatus, MessageSeverityType severity)
        {
            Code = code;
            HttpStatus = httpStatus;
            Severity = severity;
        }
    }

    public enum MessageSeverityType
    {
        Information,
        Warning,
        Error,
        Exception
    }

    /// <summary>
    /// Message texts; "{p}" stands for the name to put in.
    /// </summary>
    public static class CBMessages
    {
        public const string MissingArgument = "The argument {p} is missing.";
    }
}
