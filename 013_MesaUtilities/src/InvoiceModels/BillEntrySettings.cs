/*
 * Filter choice for bill entries: all of them, only billed, or only unbilled.
 */
namespace MesaUtilities.InvoiceModels
{
    public enum BillEntrySettings
    {
        All = 0,
        Billed = 1,
        Unbilled = 2
    }
}
