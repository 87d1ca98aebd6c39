/*
 * Declares a data type by the list of operators it offers.
 */
using System.Collections.Generic;

namespace FindObject
{
    public interface DataType
    {
        List<Operator> Operators { get;}

    }
}
