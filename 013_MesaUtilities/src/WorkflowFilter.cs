/*
 * Selects non-workflow items, workflow items, or both.
 */
namespace MesaUtilities
{
    public enum WorkflowFilter
    {
        NonWorkflow = 0,
        Workflow = 1,
        Both = 2
    }
}
