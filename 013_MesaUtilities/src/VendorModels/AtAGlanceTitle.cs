/*
 * Summary titles; UNBILLED is 1, and OVERDUE to UNPOSTED follow as 2 to 5.
 */
namespace MesaUtilities.VendorModels
{
  public enum AtAGlanceTitle
  {
		UNBILLED = 1,
    OVERDUE,
		OPEN,
		PAID,
		UNPOSTED
	}
}
