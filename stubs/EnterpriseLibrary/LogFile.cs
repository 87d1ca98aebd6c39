// Stand-in for the vendor library Microsoft Enterprise Library (logging block): appends entries to one log file.
using System;
using System.IO;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
	/// <summary>
	/// The file every entry goes to: EnterpriseLibrary.log in the temp folder.
	/// </summary>
	internal static class LogFile
	{
		private static readonly object sync = new object();

		internal static readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "EnterpriseLibrary.log");

		internal static void Append(string category, string message)
		{
			string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}{3}", DateTime.Now, category, message, Environment.NewLine);
			lock (sync)
				File.AppendAllText(Path, line);
		}
	}
}
