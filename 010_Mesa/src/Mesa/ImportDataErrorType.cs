/*
 * Import data error kinds, where None is -1 and an invalid date format is 0.
 */
namespace Mesa
{
	public enum ImportDataErrorType
	{
		None                  = -1,
		InvalidDateFormat     = 0,		
	}
}
