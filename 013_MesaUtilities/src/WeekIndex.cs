/*
 * Week position, First to Fourth as 1 to 4, with Last as 5.
 */
namespace MesaUtilities
{
    public enum WeekIndex
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Last = 5
    }
}
