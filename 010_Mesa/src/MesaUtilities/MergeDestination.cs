/*
 * Output target of a merge: File is 0 and Email is 1.
 */
namespace MesaUtilities
{
	/// <summary>
	/// MergeDestination is used when serializing settings for the mail merge wizard.
	/// </summary>
	public enum MergeDestination
	{
		File  = 0,
		Email = 1
	}
}
