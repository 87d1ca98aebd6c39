/*
 * Ascending is 0 and so the default, Descending is 1, and none is -1.
 */
namespace MesaUtilities
{
    public enum SortDirection
    {
        Ascending,
        Descending,
        none = -1
    }
}
