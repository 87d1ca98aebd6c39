/*
 * Whether a workflow time amount is added or subtracted; Invalid is 0.
 */
namespace MesaUtilities
{
    public enum WorkflowTimeOperator
    {
        Invalid = 0,
        Add = 1,
        Subtract = 2
    }
}
