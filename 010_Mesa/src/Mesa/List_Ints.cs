/*
 * Serializable named list of integers, adding no members of its own.
 */
using System;
using System.Collections.Generic;

namespace Mesa
{
	[Serializable()]
	public class List_Ints : List<int>
	{
		public List_Ints()
		{ }
	}
}
