/*
 * Batch job states 1 to 7. Invalid is 0, the value a default-initialized field holds.
 */
using Mesa;

namespace MesaUtilities
{
	public enum BatchJobState
	{
		Invalid    = 0,
		Submitted  = 1,
		Scheduled  = 2,
		Ready      = 3,
		Starting   = 4,
		Running    = 5,
		Terminated = 6,
		Completed  = 7
	}
}
