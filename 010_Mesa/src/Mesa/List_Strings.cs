/*
 * Serializable named list of strings, adding no members of its own.
 */
using System;
using System.Collections.Generic;
namespace Mesa
{
	[Serializable()]
	public class List_Strings : List<string>
	{
		public List_Strings()
		{ }
	}
}
