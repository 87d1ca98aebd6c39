/*
 * Workflow trigger events; None is -1, and ObjectCreation is the default 0.
 */
namespace MesaUtilities
{
    public enum WorkflowTrigger
    {
        None = -1,
        ObjectCreation = 0,
        ObjectModified = 1,
        ActivityScheduleSet = 2,
        ImportFinished = 3
    }
}
