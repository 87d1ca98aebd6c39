using System;

namespace Mesa
{
    /// <summary>
    /// Information in response to the Get System info request
    /// </summary>
	public class AboutInfo
	{
		/// <summary>
		/// Plain data holder for the system info response. No values are checked.
		/// </summary>
		public string Version { get; set; }
		public DateTime BuildDate { get; set; }
		public string Location { get; set; }
		public string Server { get; set; }
		public string Instance { get; set; }
		public string LoginName { get; set; }
		public bool ReadOnly { get; set; }
		public string ConnectionType { get; set; }
        public string SSLSeal { get; set; }
	}
}
