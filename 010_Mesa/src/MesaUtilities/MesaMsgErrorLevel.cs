/*
 * Message severity, from Error (0) through Information (2).
 */
namespace MesaUtilities
{
  /// <summary>
  /// A list of the possible error message levels
  /// </summary>
	public enum MesaMsgErrorLevel
	{
		Error				= 0,
		Warning				= 1,
		Information			= 2
	}
}
