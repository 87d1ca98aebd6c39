using System;
namespace MesaUtilities
{
	/// <summary>
	/// Saved filter for an accounting report; the sort direction defaults to ascending and the
	/// filter is not the default one.
	/// </summary>
	public class AccountingReportsFilterSettings
	{
		/// <summary>
		/// The user defined name of the settings. The PortalReport name + SettingsId makes a unique composite key
		/// </summary>
		public string Name { get; set; }
		/// <summary>
		/// The unique identifier of report settings. Used as part of the composite key 
		/// </summary>
		public int SettingsId { get; set; }
		/// <summary>
		/// The Id of the AccountReport this based on
		/// </summary>
		public int ReportId { get; set; }
		/// <summary>
		/// If this report is the default report settings, this is true
		/// </summary>
		public bool IsDefault { get; set; }
		/// <summary>
		/// The list of Account Id's for the financial report. This value should only be set to use the alias Accounts
		/// </summary>
		public string AccountsString { get; set; }
		/// <summary>
		/// The specific qualified actionkey for the report
		/// </summary>
		public string ReportActionkey { get; set; }
		/// <summary>
		/// The list of Account Id's for the financial report.
		/// </summary>
		public string[] Accounts { get; set; }
		/// <summary>
		/// Whether or not to show financial accounts with a zero balance
		/// </summary>
		public bool ShowZeroBalance { get; set; }
		/// <summary>
		/// The business object field to sort the list of transactions by
		/// </summary>
		public string SortBy { get; set; }
		/// <summary>
		/// The sort direction, Asc or Desc
		/// </summary>
		public ReportSortDirection SortDirection { get; set; }
		/// <summary>
		/// The Segment Id to base the filter off of
		/// </summary>
		public int SegmentId { get; set; }
		/// <summary>
		/// The Segment Value available using the SegmentId that narrows the search down
		/// </summary>
		public string SegmentValue { get; set; }
		/// <summary>
		/// Holds the date range settings for the report
		/// </summary>
		public DateRangeSettings DateRange { get; set; }
		/// <summary>
		/// Deserializes the xml, and sets the DateRange property with the resulting object
		/// </summary>
		/// <param name="xml">The serialized DateRangeSettings to be deserialized</param>
		public void DeserializeDateRange(string xml)
		{
			this.DateRange = DateRangeSettings.Deserialize(xml);
		}
		/// <summary>
		/// Holds the segment data for the report
		/// </summary>
		public AccountSegmentData SegmentData { get; set; }
		/// <summary>
		/// Deserializes the xml, and sets the SegmentData property with the resulting object
		/// </summary>
		/// <param name="xml">The xml to be deserialized</param>
		public void DeserializeSegmentData(string xml)
		{
			this.SegmentData = AccountSegmentData.Deserialize(xml);
		}
		/// <summary>
		/// Splits the accounts passed in by the pipe seperator and sets it to the Accounts Property
		/// as a string[]
		/// </summary>
		public void SplitAccounts(string savedAccounts)
		{
			// savedAccounts must be non-null. An empty string gives an array with one empty entry,
			// not an empty array.
			this.Accounts = savedAccounts.Split('|');
		}
		public AccountingReportsFilterSettings()
		{
			this.SortDirection = ReportSortDirection.ASC;
			this.IsDefault = false;
		}
	}
}
