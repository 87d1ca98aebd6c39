/*
 * Synchronization state; Invalid is -1, so Synchronized takes the default 0.
 */
namespace MesaUtilities
{
	public enum SyncStatus
	{
		Invalid = -1,
		Synchronized = 0,
		NotPushed = 1,
		OutOfSync = 2
	}
}
