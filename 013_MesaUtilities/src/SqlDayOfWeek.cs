/*
 * Weekdays numbered Monday 1 to Sunday 7, unlike RepeatDays, where Sunday is 0.
 */
namespace MesaUtilities
{
    public enum SqlDayOfWeek
    {
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6,
        Sunday = 7
    }
}
