namespace Torlaro
{
    /// <summary>
    /// Error codes the server puts in CBResponse.ErrorCode that the client acts on.
    /// </summary>
    public enum CBError
    {
        /// <summary>The user lacks the rights for the request (same code as a security warning).</summary>
        C_INSUFFICIENT_RIGHTS = CBResponse.ErrorCodeSecurityWarning,
        /// <summary>The request carried no logged-in session.</summary>
        C_NOT_LOGGED_IN = MesaUtilities.ErrorCodes.NotLoggedIn,
        /// <summary>The request's method is not supported by the server.</summary>
        C_UNSUPPORTED_OPERATION = CBResponse.ErrorCodeNotSupported,
        /// <summary>The session is no longer known to the server; the client reconnects.</summary>
        C_INVALID_SESSION = CBResponse.ErrorCodeDisconnected
    }
}
