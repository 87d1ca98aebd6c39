using System;
using System.Windows.Forms;

using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
using MesaUtilities;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Mesa
{
	/// <summary>
	/// Static entry points that log exceptions through the "Handle and Resume Policy" entry in the
	/// Enterprise Library exception handling configuration, and can also show and rethrow them.
	/// </summary>
	public class CustomExceptionHandler
	{
		/// <summary>
		/// Must match a policy name in the exception handling configuration, or
		/// ExceptionPolicy.HandleException fails on every call.
		/// </summary>
		private const string exceptionPolicyName = "Handle and Resume Policy";

		#region Public Interface

		/// <summary>
		/// Handles the specified exception as setup in the Exception Handling config file.
		/// </summary>
		/// <param name="sender">Object where event handler is attached.</param>
		/// <param name="args">Event args.</param>
		public static void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs args)
		{
			// Only logs, never shows or rethrows; the message is passed to an overload that does
			// not use it for logging.
			string message = "An unexpected application error was encountered.";
			HandleException(message, args.Exception);
		}

		/// <summary>
		/// Handles the specified exception as setup in the Exception Handling config file.
		/// </summary>
		/// <param name="error">Error message to append to exception message.</param>
		public static void HandleException(string error)
		{
			// A null or empty message is ignored entirely, so nothing is logged for it.
			if (!String.IsNullOrEmpty(error))
			{
				Exception ex = new Exception(error);
				HandleException(ex);
			}
		}

		/// <summary>
		/// Handles (logs) the specified exception.
		/// </summary>
		/// <param name="ex">Exception to handle.</param>
		public static void HandleException(Exception ex)
		{
			// base overload call
			HandleException(String.Empty, ex);
		}

		/// <summary>
		/// Handles specified exception and allows calling code to specify if the handler should
		/// rethrow or display the exception metadata to the end user.
		/// </summary>
		/// <param name="ex">Exception to handle.</param>
		/// <param name="rethrow">Specify if exception is rethrown.</param>
		/// <param name="showError">Specify if the error message is shown to the user.</param>
		public static void HandleException(Exception ex, bool rethrow, bool showError)
		{
			// base overload call
			HandleException(String.Empty, ex, rethrow, showError);
		}

		/// <summary>
		/// Handles specified exception and allows calling code to specify if the handler should rethrow.
		/// </summary>
		/// <param name="message">Error message to append to exception message.</param>
		/// <param name="ex">Exception to handle.</param>
		/// <param name="rethrow">Specify if exception is rethrown.</param>
		public static void HandleException(string message, Exception ex, bool rethrow)
		{
			// base overload call
			HandleException(message, ex, rethrow, false);
		}

		/// <summary>
		/// Handles specified exception and allows calling code to specify if the handler should rethrow.
		/// </summary>
		/// <param name="ex">Exception to handle.</param>
		/// <param name="rethrow">Specify if exception is rethrown.</param>
		public static void HandleException(Exception ex, bool rethrow)
		{
			// base overload call
			HandleException(ex, rethrow, false);
		}

		/// <summary>
		/// Handles specified exception and (maybe) displays the exception metadata on top of
		/// specified additional exception details.  Allows calling code to specify if the handler 
		/// should rethrow or display the error.
		/// </summary>
		/// <param name="message">Error message to append to exception message.</param>
		/// <param name="ex">Exception to handle.</param>
		/// <param name="rethrow">Specify if exception is rethrown.</param>
		/// <param name="showError">Show error message in messagebox.</param>
		public static void HandleException(string message, Exception ex, bool rethrow, bool showError)
		{
			// Avoid handling thread aborted exceptions here, bad things happen when dealing
			// with them (mainly causing system to abort since they are rethrown very (too) often).
			if (ex is System.Threading.ThreadAbortException)
				return;

			SecurityException secEx = null;
			// check if we are dealing with a security exception
			bool isSecurityException = SecurityException.IsSecurityException(ex, out secEx);
			// Security exceptions and DoNotLogException are shown or rethrown but never logged;
			// secEx is set only when the check finds a security exception.
			bool logEx = secEx == null && !(ex is DoNotLogException);

			try
			{
				// handle all exceptions thrown from the UI tier
				// make sure we do not log the custom security exception that we manually throw
				if (ex != null)
				{
					// Logging happens before the message box, so the entry is written even if
					// showing the error fails.
					if (logEx)
						ExceptionPolicy.HandleException(ex, exceptionPolicyName);

					// make sure we are allowed to show the exception
					if (showError)
					{
						string msgError = string.Empty;
						string msgTitle = string.Empty;
						// The "ERROR: " prefix is added only for exceptions that were logged, so
						// security and DoNotLog messages appear without it.
						if (logEx)
							msgTitle = "ERROR: ";

						if (string.IsNullOrEmpty(message))
							msgError = string.Format("{0}{1}", msgTitle, ex.Message);
						else
							msgError = string.Format("{0}{1}{2}{2}Details: {3}", msgTitle, message, Environment.NewLine, ex.Message);
						MesaUtils.ShowErrMsg(msgError);
					}
				}
			}
			catch(Exception exe)
			{
				// Only the message of a logging or display failure survives; its type and stack
				// trace are lost. With rethrow set, the throw in finally replaces this exception.
				throw new Exception(exe.Message);
			}
			finally
			{
				// if rethrow == true, throw the original exception again
				if (rethrow)
				{
					// The security exception is thrown in preference to ex. "throw ex" restarts
					// the stack trace at this method.
					if (secEx != null)
						throw secEx;
					else if (ex != null)
						throw ex;
				}
			}
		}

		/// <summary>
		/// Handles (logs) the specified exception.
		/// </summary>
		/// <param name="message">Error message (not used for logging).</param>
		/// <param name="ex">Exception to handle.</param>
		public static void HandleException(string message, Exception ex)
		{
			//Don't handle thread aborts, exceptions in finally blocks cause system to abort
			//	since they are rethrown too many times.
			if (ex is System.Threading.ThreadAbortException)
				return;

			SecurityException secEx = null;
			// The security exception takes the place of ex, so the DoNotLog check and the logging
			// below apply to it.
			if (SecurityException.IsSecurityException(ex, out secEx))
				ex = secEx;

			try
			{
				// make sure we do not log the custom security exception that we manually throw
				if (ex != null)
				{
					if (!(ex is DoNotLogException))
						ExceptionPolicy.HandleException(ex, exceptionPolicyName);
				}
			}
			catch(Exception exe)
			{
				// A failure in the logging policy is written to a fixed local file and swallowed,
				// so this overload never throws from logging.
				MesaUtilsBase.WriteToDebugLog(exe.ToString(), "C:\\users\\public\\CbDebugLog.txt");
			}
		}

		/// <summary>
		/// Returns the code carried by a DoNotLogException, 42 for a security exception, and -1 for
		/// anything else, including null.
		/// </summary>
		public static int GetErrorCode(Exception ex)
		{
			DoNotLogException loggableEx = ex as DoNotLogException;
			if (loggableEx != null)
			{
				return loggableEx.ErrorCode;
			}
			// The DoNotLogException check comes first, so its own code wins if an exception passes
			// both tests.
			if (SecurityException.IsSecurityException(ex))
				return 42;

			return -1;
		}

		public static void WriteLog(string message)
		{
			Logger.Write(message);
		}

		#endregion Public Interface
	}
}
