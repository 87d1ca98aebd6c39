/*
 * Image size codes 1 to 3, with None as 0.
 */
namespace MesaUtilities
{
	public enum ImageSize
	{
		None = 0,
		Sixteen = 1,
		ThirtyTwo = 2,
		FourtyEight = 3
	}
}
