/*
 * Which entries a rate table change reaches: only new, unbilled, or unposted; Count holds 4.
 */
namespace MesaUtilities.RateTableModels
{
    public enum RateTableChangeOption
    {
        OnlyNew = 1,
        Unbilled = 2,
        Unposted = 3,
        Count = 4
    }
}
