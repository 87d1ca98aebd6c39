/*
 * Field indexes of a bulk item: type, image value and text value.
 */
using System;

namespace MesaUtilities
{
    public enum MesaObjectItemBulkField
    {
        Type    = 0,
        ValImage = 1,
        ValText = 2
    }

}
