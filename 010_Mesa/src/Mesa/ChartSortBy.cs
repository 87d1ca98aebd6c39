/*
 * Sorts a chart by group or by value, numbered from 1.
 */
namespace Mesa
{
	public enum ChartSortBy
	{
		Group = 1,
		Value = 2
	}
}
