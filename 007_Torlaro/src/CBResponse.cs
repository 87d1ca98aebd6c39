using System;

namespace Torlaro  
{
  /// <summary>
  /// Encapsulates the error handling for the request/response messaging between the SOLVOTRO and MESA service
  /// </summary>
  [Serializable]
	public class CBResponse : CBRequestBase
  {
    /// <summary>
    /// Signifies a disconnected error
    /// </summary>
    public const int ErrorCodeDisconnected = 111;

    /// <summary>
    /// Signifies an invalid server and/or port setting (e.g. http://localhost:8521)
    /// </summary>
    public const int ErrorCodeInvalidServer = 99;

    /// <summary>
    /// Signifies a security warning
    /// </summary>
    public const int ErrorCodeSecurityWarning = 42;

    /// <summary>
    /// Signifies the command request is unsupported
    /// </summary>
    public const int ErrorCodeNotSupported = 102;

    /// <summary>
    /// Shared static instances; callers who change ErrorText or ErrorCode on them change them for
    /// every later user.
    /// </summary>
    public static readonly CBResponse Disconnected = new CBResponse(ErrorCodeDisconnected,
      "You have been disconnected from the server. Please log out and then log back in.");

    public static readonly CBResponse InvalidServer = new CBResponse(ErrorCodeInvalidServer,
      "The server you are connecting to is invalid.  This is typically caused by incorrectly entering the URL/port of the server. Please check these settings and verify the server is up and running.");

    private string _errorText = string.Empty;
    private int _errorCode = 0;

    /// <summary>
    /// Default error code 0 and empty text, which is read as no error.
    /// </summary>
    public CBResponse()
		{
    }

    public CBResponse(int errorCode, string errorText)
    {
      _errorText = errorText;
      _errorCode = errorCode;

    }

    public string ErrorText
    {
          get { return _errorText; }
          // Every non-empty error text set here is also echoed to the console.
          set 
          {
            _errorText = value;
            if (!string.IsNullOrEmpty(_errorText))
            {
              Console.WriteLine(_errorText);
            }
          }
    }

    public int ErrorCode
    {
          get { return _errorCode; }
          set { _errorCode = value; }
    }

  }


}
