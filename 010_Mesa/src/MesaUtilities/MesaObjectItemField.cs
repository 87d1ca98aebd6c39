/*
 * Item field indexes, plus a left, center or right horizontal alignment.
 */
using System;

namespace MesaUtilities
{
    public enum MesaObjectItemField
    {
        Type    = 0,
        Val = 1
    }

	public enum MesaObjectListHAlign
	{
		Left = 0,
		Center = 1,
		Right = 2
	}

}
