/*
 * Lookup kinds. Undefined is 0, so a LookupType field that is never assigned reads as Undefined.
 */
using Mesa;

namespace MesaUtilities
{
	public enum LookupType
	{
		/// <summary>
		/// No lookup chosen (the state after a reset)
		/// </summary>
		Undefined     = 0,

		/// <summary>
		/// Find lookup
		/// </summary>
		Find          = 1,
		
		/// <summary>
		/// FindRelated lookup
		/// </summary>
		FindRelated   = 2,

		/// <summary>
		/// RelateObject lookup
		/// </summary>
		RelateObjects = 3
	}
}
