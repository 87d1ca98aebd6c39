// Stand-in for the vendor library Microsoft Enterprise Library (logging block): Logger.Write writes to a log file.
namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
	public static class Logger
	{
		public static void Write(object message)
		{
			Write(message, "General");
		}

		public static void Write(object message, string category)
		{
			LogFile.Append(category, message == null ? string.Empty : message.ToString());
		}
	}
}
