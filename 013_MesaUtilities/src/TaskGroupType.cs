/*
 * Grouping key kinds for tasks; Text is -1, and 0 names no member.
 */
namespace MesaUtilities
{
    public enum TaskGroupType
    {
        Text = -1,
        Date = 1,
        DateWithTime = 2,
        DateConditional = 3,
        Priority = 4
    }
}
