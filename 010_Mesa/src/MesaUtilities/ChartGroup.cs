/*
 * How chart data is grouped: by class, item value or date range.
 */
namespace MesaUtilities
{
	public enum ChartGroup
	{
		Class = 0,
		ItemValue = 1,
		DateRange = 2
	}

}
