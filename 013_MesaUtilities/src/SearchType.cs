/*
 * Search matching modes, numbered 1 to 4, so 0 names no member.
 */
namespace MesaUtilities
{
    public enum SearchType
    {
        AND = 1, 
        OR = 2,
        Exact = 3,
        StartsWith = 4
    }
}
