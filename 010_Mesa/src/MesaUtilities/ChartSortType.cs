/*
 * Chart sort order: ascending, descending or custom.
 */
namespace MesaUtilities
{
	public enum ChartSortType
	{
		Ascending = 0,
		Descending = 1,
		Custom = 2
	}
}
