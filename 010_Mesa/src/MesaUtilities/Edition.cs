/*
 * Product editions numbered from 0, with None as -1.
 */
using Mesa;

namespace MesaUtilities
{
	public enum Edition
	{
		None         = -1,
		Professional = 0,
		Enterprise   = 1,
		Mail         = 2
	}
}
