/*
 * Time units for workflow timing, minutes to years, with Invalid as 0.
 */
namespace MesaUtilities
{
    public enum WorkflowTimeUnit
    {
        Invalid = 0,
        Minutes = 1,
        Hours = 2,
        Days = 3,
        Weeks = 4,
        Months = 5,
        Years = 6
    }
}
