/*
 * Whether matters, clients, or neither keep an old default rate table.
 */
namespace MesaUtilities.RateTableModels
{
    public enum KeepOldDefaultRateTableOptions
    {
        None = 0,
        Matters = 1,
        Clients = 2
    }
}
