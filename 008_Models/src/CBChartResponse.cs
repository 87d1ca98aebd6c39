/*
 * Data holders for chart replies. One carries the chart table, a raw data table and the chart
 * settings; the other carries a result set Guid and a count.
 */
using System;
using System.Data;
using Mesa;

namespace Models
{
	public class CBChartResponse
	{
		public DataTable ChartDataTable { get; set; }
		public DataTable ChartRawDataTable { get; set; }
		public MesaChartSettingsBase ChartSettings { get; set; }
	}

	public class CBChartFindResultsResponse
	{
		public Guid resultSetId { get; set; }
		public int resultsCount { get; set; }
	}
}
