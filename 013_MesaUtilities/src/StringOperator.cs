/*
 * Text comparison operators; Invalid is -1, and the values jump from 1 to 13.
 */
namespace MesaUtilities
{
    public enum StringOperator
    {
        Invalid = -1,

        // Normal operators
        StartsWith = 0,
        DoesNotStartWith = 1,
        ExactMatch = 13,
        EndsWith = 14,
        Contains = 15,
        DoesNotContain = 16
    };
}
