/*
 * Sort orders by rank or label; RANK_DESC is 0 and so the default.
 */
namespace MesaUtilities
{
    /// <summary>
    /// SearchFilterSort
    /// </summary>
    public enum SearchFilterSort
    {
        RANK_DESC,
        RANK_ASC,
        LABEL_DESC,
        LABEL_ASC
    };
}
