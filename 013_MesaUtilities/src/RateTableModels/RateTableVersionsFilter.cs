/*
 * Filter for rate table versions: None at 0, Past, or Future.
 */
namespace MesaUtilities.RateTableModels
{
    public enum RateTableVersionsFilter
    {
        None = 0,
        Past = 1,
        Future = 2
    }
}
