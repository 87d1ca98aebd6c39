/*
 * Serializable named list of FieldExpression items, adding no members of its own.
 */
using System;
using System.Collections.Generic;
namespace Mesa
{
	[Serializable()]
	public class List_FieldExpression : List<FieldExpression>
	{
		public List_FieldExpression()
		{ }
	}
}
