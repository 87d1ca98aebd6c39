/*
 * Chart aggregation modes, numbered in the same order as ChartData.
 */
namespace Mesa
{
	public enum ChartAggregate
	{
		Count   = 0,
		Sum     = 1,
        Average = 2,
        None    = 3
	}
}
