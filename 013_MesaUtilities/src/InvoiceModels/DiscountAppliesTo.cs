/*
 * Which entries a discount covers; Both is 0 and so the default.
 */
namespace MesaUtilities.InvoiceModels
{
    public enum DiscountAppliesTo
    {
        Both = 0,
        Time = 1,
        Expense = 2
    }
}
