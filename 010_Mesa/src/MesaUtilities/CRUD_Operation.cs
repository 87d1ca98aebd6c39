/*
 * Create, read, update and delete codes 0 to 3, with Invalid as -1.
 */
using Mesa;

namespace MesaUtilities
{
	public enum CRUD_Operation: int
	{
		Invalid      = -1,
		Create       =  0,
		Read         =  1,
		Update       =  2,
		Delete       =  3
	}
}
