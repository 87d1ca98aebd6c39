/*
 * Time or expense product kind; numbering starts at 1, so the default 0 is unnamed.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum ProductTypes
    {
        [Description("Time")]
        Time = 1,

        [Description("Expense")]
        Expense = 2
    }
}
