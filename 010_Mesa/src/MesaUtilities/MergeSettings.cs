/*
 * Merge choices by oldest create date or newest modified date, with None as -1.
 */
namespace MesaUtilities
{
	public enum MergeSettings
	{
		None                       = -1,
		MergeToOldestCreateDate    = 0,
		MergeToNewestModifiedDate  =1
	}
}
