/*
 * Copy-map operations numbered 0 to 3, in the same order as CRUD_Operation's Create, Read, Update
 * and Delete.
 */
namespace Mesa
{
	public enum CopyMapOp
	{
		/// <summary>
		/// Create new object and set default property values.
		/// </summary>
		Create     = 0,
	
		/// <summary>
		/// Read (copy) property from source to destination object.  Only valid when Create also
		/// specified.
		/// </summary>
		Read       = 1,

		/// <summary>
		/// Update (copy) property from source to destination object and update to destination
		/// record.
		/// </summary>
		Update     = 2,

		/// <summary>
		/// Delete destination record.
		/// </summary>
		Delete     = 3
	}
}
