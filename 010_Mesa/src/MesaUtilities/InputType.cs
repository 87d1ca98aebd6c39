/*
 * Input data kinds. None is -1, and the nine real kinds run from 0 to 8.
 */
using System;

using Mesa;

namespace MesaUtilities
{
	public enum InputType
	{
		None     = -1,
		String   = 0,
		Memo     = 1,
		Int      = 2,
		Double   = 3,
		Decimal  = 4,
		DateTime = 5,
		Date     = 6,
		Time     = 7,
		Boolean  = 8
	}
}
