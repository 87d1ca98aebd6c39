/*
 * Chart page kinds, where Invalid is -1 and All is 0.
 */
namespace Mesa
{
	public enum ChartPageType
	{
		Invalid       = -1,
		All           = 0,
		Homepage      = 49,
		Dashboard     = 65,
	}
}
