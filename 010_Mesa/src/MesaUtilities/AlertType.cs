/*
 * Alert kinds, of which Email is the only one defined.
 */
using Mesa;

namespace MesaUtilities
{
	public enum AlertType
	{
    /// <summary>
	/// The alert is for on E-mail.  Params are:
	/// 
	///    param1 = recipient
	///    param2 = "Subject" (fixed value)
	///    param3 = message
	/// </summary>
		Email    = 0,
	}
}
