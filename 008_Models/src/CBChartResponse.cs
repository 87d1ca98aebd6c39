using System;
using Synetra.PublicService;
using System.Data;
using Synetra;

namespace Models
{
	public class CBChartResponse
	{
		public DataTable ChartDataTable { get; set; }
		public DataTable ChartRawDataTable { get; set; }
		public SynetraChartSettingsBase ChartSettings { get; set; }
	}

	public class CBChartFindResultsResponse
	{
		public Guid resultSetId { get; set; }
		public int resultsCount { get; set; }
	}
}
