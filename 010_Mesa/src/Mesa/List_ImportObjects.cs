/*
 * Serializable named list of ImportObject items, adding no members of its own.
 */
using System;
using System.Collections.Generic;

namespace Mesa
{
	[Serializable()]
	public class List_ImportObjects : List<ImportObject>
	{
		public List_ImportObjects()
		{ }
	}
}
