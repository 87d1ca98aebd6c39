/*
 * Hard or soft cost kind of an expense; numbering starts at 1, so 0 names no member.
 */
using System.ComponentModel;

namespace MesaUtilities.InvoiceModels
{
    public enum ProductExpenseTypes
    {
        [Description("Hard Cost")]
        HardCost = 1,

        [Description("Soft Cost")]
        SoftCost = 2
    }
}
