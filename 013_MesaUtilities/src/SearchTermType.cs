/*
 * How a search term combines: OR is 0, AND is 1, NOT is -1.
 */
namespace MesaUtilities
{
    public enum SearchTermType
    {
        OR = 0,
        AND = 1,
        NOT = -1
    };
}
