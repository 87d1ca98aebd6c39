/*
 * Account classification values, with None as 0 and five categories numbered 1 to 5.
 */
namespace MesaUtilities
{
    public enum qbClassification
    {
        None = 0,
        Asset = 1,
        Equity = 2,
        Expense = 3,
        Liability = 4,
        Revenue = 5
    }
}
