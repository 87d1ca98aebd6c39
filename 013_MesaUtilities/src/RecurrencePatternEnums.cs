/*
 * Recurrence settings: how often a pattern repeats, and how monthly and yearly repeats pick their
 * day; each enum here starts at 1.
 */
using System;

namespace MesaUtilities
{
    public enum RepeatMonthlyType
    {
        DayOfMonth = 1,
        DayOfWeek = 2
    }

    public enum RepeatType
    {
        Daily = 1,
        Weekly = 2,
        Monthly = 3,
        Yearly = 4
    }

    public enum RepeatYearlyType
    {
        MonthOfYear = 1,
        DayMonthOfYear = 2
    }
}
