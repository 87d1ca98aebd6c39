/*
 * Recipient flags that can be combined; for example, Users | Contacts gives 6.
 */
using System;

namespace MesaUtilities
{
	[Flags]
	public enum EmailOptions
	{
		JustMe     = 1,
		Users      = 2,
		Contacts   = 4
	}
}
