/*
 * What a chart plots: object count, subtotal, average or nothing.
 */
namespace MesaUtilities
{
	public enum ChartData 
	{
		ObjectCount = 0,
		SubTotal    = 1,
        Average     = 2,
		None        = 3
	}
}
