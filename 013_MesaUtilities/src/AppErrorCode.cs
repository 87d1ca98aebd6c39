using System;

namespace MesaUtilities
{
    /// <summary>
    /// This class represents a single error code
    /// </summary>
    public partial class AppErrorCode
    {
        /// <summary>
        /// Status 400.
        /// Description: The request is invalid. The client should not repeat the request without 
        /// modifications, 
        /// and there is nothing Service can do to make the request succeed.
        /// Invalid see MSG99999.
        /// </summary>
        public static AppErrorCode BadRequest = new AppErrorCode("99999", 400, MessageSeverityType.Exception);

        /// <summary>
        /// Status 401.
        /// Description: Your request was not properly authorized.
        /// Unauthorized see MSG01520.
        /// </summary>
        public static AppErrorCode NotAuthorized = new AppErrorCode("01520", 401, MessageSeverityType.Exception);
    }
}
