/*
 * Relative month values starting at 13, above RecurrenceMonth's 1 to 12.
 */
using System.Resources;

namespace MesaUtilities
{
    public enum WildCardMonthAddons
    {
        ThisMonth = 13,
        LastMonth = 14,
        NextMonth = 15
    }
}
