/*
 * Store names two scopes, Machine = 1 and User = 2; default(Store), which is 0, matches neither.
 */
using Microsoft.Win32;

namespace MesaSecurity
{
	public enum Store
	{
		Machine = 1,
		User = 2
	}
}
