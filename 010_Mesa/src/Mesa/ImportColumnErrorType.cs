/*
 * Import column error kinds, with None as -1 meaning no error.
 */
namespace Mesa
{
	public enum ImportColumnErrorType
	{
		None		= -1,
		Duplicate   = 0,
		Blank       = 1
	}
}
