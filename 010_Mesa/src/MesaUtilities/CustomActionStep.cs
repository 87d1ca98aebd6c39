/*
 * Custom action step codes 1, 2, 3 and 5, with Invalid as 0.
 */
namespace MesaUtilities
{
	public enum CustomActionStep
	{
		Invalid			=0,
		TakeOwnership	=1,
		GenerateHistory	=2,
		SetItem			=3,
		SetInactive		=5		
	}
}
