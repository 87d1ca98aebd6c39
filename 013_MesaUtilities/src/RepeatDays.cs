/*
 * Days of the week numbered Sunday 0 to Saturday 6, matching System.DayOfWeek.
 */
namespace MesaUtilities
{
    public enum RepeatDays
    {
        Sunday = 0,  
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6
    }
}
