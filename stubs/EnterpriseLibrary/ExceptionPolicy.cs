// Stand-in for the vendor library Microsoft Enterprise Library (exception handling block): logs the exception to the log file.
using System;
using Microsoft.Practices.EnterpriseLibrary.Logging;

namespace Microsoft.Practices.EnterpriseLibrary.ExceptionHandling
{
	public static class ExceptionPolicy
	{
		/// <summary>
		/// Writes the exception under the policy's name; returns false, as a policy whose handler
		/// logs and resumes does not ask the caller to rethrow.
		/// </summary>
		public static bool HandleException(Exception exceptionToHandle, string policyName)
		{
			if (exceptionToHandle == null)
				throw new ArgumentNullException("exceptionToHandle");
			LogFile.Append(policyName, exceptionToHandle.ToString());
			return false;
		}
	}
}
